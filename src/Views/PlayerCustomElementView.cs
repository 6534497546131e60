/*
 * Drives one tile in the player customization list, showing an item's icon, bonus, and either its
 * unlock cost or its claim state. Init stores the UserPlayerCustom and the selection callback,
 * lays the tile out as owned when the item is worn or as unselected otherwise, and scales the icon
 * to fit. SetElementLayout switches among three looks and starts or kills the rotating effect
 * tween, and Select and Deselect both go through it. A click only hands this tile to the callback,
 * so the owner decides which tile is selected.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class PlayerCustomElementView : BaseElementView
    {
        private const string TopInfoMessage = "+{0}%";
        public const string IconStr = "icon_{0}";

        public Image ImageOwnedOrWearBg;
        public Image ImageEffect;
        public GameObject BottomInfo;
        public GameObject TopInfo;
        public GameObject CurrencyInfo;
        public Image ImageCurrency;
        public Text TextCurrency;
        public GameObject OtherInfo;
        public Text TextOtherInfo;
        public Text TextTopInfo;
        public Image ImageIcon;

        public RectTransform RectImageSize;
        public Image ImageBorder;

        public Button BtnClick;
        public Sprite SpriteDefaultBorder;
        public Sprite SpriteSelectedOwnedBorder;
        public Sprite SpriteOwnedBg;
        public Sprite SpriteClaimBg;
        public Color ColorOwnedEffect;
        public Color ColorClaimEffect;

        /// <summary>
        /// Three looks for the tile: None is unselected and shows cost or claim info, while
        /// SelectButNotOwned and Owned show the background and spinning effect in claim or owned
        /// colors.
        /// </summary>
        private enum SelectedIndex
        {
            None = 0,
            SelectButNotOwned = 1,
            Owned = 2,
        }

        private Action<PlayerCustomElementView> _cb;
        private UserPlayerCustom _upc;
        /// <summary>
        /// Null whenever no rotation is running; SetElementLayout relies on that to avoid starting
        /// a second loop and to know what to kill.
        /// </summary>
        private Tweener _effectTweener;

        public void Init(UserPlayerCustom upc, Action<PlayerCustomElementView> cb)
        {
            _upc = upc;

            if (_upc.Wear)
            {
                SetElementLayout(SelectedIndex.Owned);
            }
            else
            {
                SetElementLayout(SelectedIndex.None);
            }

            // Reset first so a scale left by an earlier Init does not carry into the fit below.
            ImageIcon.rectTransform.localScale = Vector3.one;
            // An accessory with no image name shows the player's head, using id 101 or 201
            // depending on UserPlayer.IsMale().
            if (_upc.PlayerCustom.Type == "Accessory" && string.IsNullOrEmpty(_upc.PlayerCustom.ImageName))
            {
                var playerId = UserService.UserPlayer.IsMale() ? 101 : 201;
                var spriteName = string.Format("player_{0}_head_front_3", playerId);
                
                ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(spriteName);
            }
            else
            {
                ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(_upc.PlayerCustom.GetDisplaySpriteName());
            }
            
            ImageIcon.SetNativeSize();

            // Scales the icon so its longer native side matches RectImageSize's width; for
            // example, native 200 by 100 with width 80 gives 0.4 on both axes, keeping the aspect
            // ratio.
            float afterScale = 1f;
            float max = RectImageSize.GetWidth();
            if (ImageIcon.rectTransform.GetWidth() > ImageIcon.rectTransform.GetHeight())
            {
                afterScale = max / ImageIcon.rectTransform.GetWidth();
            }
            else
            {
                afterScale = max / ImageIcon.rectTransform.GetHeight();
            }
            
            ImageIcon.rectTransform.localScale = new Vector3(afterScale, afterScale, 1f);
            
            TopInfo.SetActive(false);
            _cb = cb;

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateOtherInfoText();
        }

        /// <summary>
        /// Writes Claim when the item can be claimed and Locked otherwise; before Init binds an
        /// item it does nothing, so UpdateTranslateText is harmless at any time.
        /// </summary>
        private void UpdateOtherInfoText()
        {
            if (_upc != null)
            {
                if (_upc.CanClaim())
                {
                    TextOtherInfo.text = UserService.GetTranslatedMessage("Claim");
                }
                else
                {
                    TextOtherInfo.text = UserService.GetTranslatedMessage("Locked");
                }
            }
        }

        private void SetElementLayout(SelectedIndex index)
        {
            BtnClick.gameObject.SetActive(true);
            if (index == SelectedIndex.None)
            {
                ImageOwnedOrWearBg.gameObject.SetActive(false);
                ImageBorder.sprite = SpriteDefaultBorder;

                // Leaving the selected looks stops the spin and clears the field, so a later
                // selection starts a fresh rotation.
                if (_effectTweener != null)
                {
                    _effectTweener.Kill();
                    _effectTweener = null;
                }

                // Bonus shown as a percentage; for example, SkillAmount 15 gives "+15%", and zero
                // or less shows nothing.
                if (_upc.PlayerCustom.SkillAmount > 0)
                {
                    TextTopInfo.text = string.Format(TopInfoMessage, _upc.PlayerCustom.SkillAmount);
                }
                else
                {
                    TextTopInfo.text = string.Empty;
                }
            
                // Owned items show no cost or claim info at all.
                if (_upc.IsOwned())
                {
                    BottomInfo.SetActive(false);
                }
                else
                {
                    BottomInfo.SetActive(true);

                    if (_upc.PlayerCustom.IsClaimCustom())
                    {
                        CurrencyInfo.SetActive(false);
                        OtherInfo.SetActive(true);

                        UpdateOtherInfoText();
                    }
                    else
                    {
                        CurrencyInfo.SetActive(true);
                        OtherInfo.SetActive(false);

                        // The currency icon name comes from the unlock type in lower case; for
                        // example, "Coin" gives "icon_coin".
                        var iconStr = string.Format(IconStr, _upc.PlayerCustom.UnlockType.ToLower());
                        ImageCurrency.sprite = ViewManager.UIAtlas.GetSprite(iconStr);
                        TextCurrency.text = Converters.ShortenNumberText(_upc.PlayerCustom.GetIntUnlockValue());
                    }
                }
            }
            else
            {
                ImageOwnedOrWearBg.gameObject.SetActive(true);
            
                if (index == SelectedIndex.SelectButNotOwned)
                {
                    ImageBorder.sprite = SpriteDefaultBorder;
                    ImageOwnedOrWearBg.sprite = SpriteClaimBg;
                    ImageEffect.color = ColorClaimEffect;
                }
                else if (index == SelectedIndex.Owned)
                {
                    ImageBorder.sprite = SpriteSelectedOwnedBorder;
                    ImageOwnedOrWearBg.sprite = SpriteOwnedBg;
                    ImageEffect.color = ColorOwnedEffect;
                }

                BottomInfo.SetActive(false);

                // A spin already running is kept when switching between the two selected looks, so
                // only its color changes.
                if (_effectTweener == null)
                {
                    ImageEffect.rectTransform.localRotation = Quaternion.identity;
                    // Rotates 90 degrees every 2 seconds at constant speed; -1 loops forever, and
                    // Incremental makes each loop continue from where the last ended instead of
                    // jumping back.
                    _effectTweener = ImageEffect.rectTransform.DOLocalRotate(new Vector3(0, 0, 90), 2).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
                }
            }
        }

        public void Deselect()
        {
            SetElementLayout(SelectedIndex.None);
        }
        
        /// <summary>
        /// The selection look depends on ownership, not on whether the item is worn.
        /// </summary>
        public void Select()
        {
            if (_upc.IsOwned())
            {
                SetElementLayout(SelectedIndex.Owned);
            }
            else
            {
                SetElementLayout(SelectedIndex.SelectButNotOwned);
            }
        }

        public UserPlayerCustom GetUserPlayerCustom()
        {
            return _upc;
        }

        /// <summary>
        /// Hands this tile to the callback given to Init; with no callback the click is ignored.
        /// </summary>
        public void OnBtnClick()
        {
            if (_cb != null)
            {
                _cb(this);
            }
        }
    }
}
