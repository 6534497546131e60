/*
 * Bottom panel listing the player's skills, built once from UserService.PlayerSkillList minus
 * skills 102, 103 and 104, with one PlayerSkillElementView per skill. Init creates the rows on its
 * first call and only resubscribes them later. Close releases each row's subscriptions, so Init
 * must run again before the rows react to changes. A coroutine polls the coin-per-tap value every
 * 0.2 seconds to update the earnings line, and a user-learning subscription forwards changes to
 * every row. Once the upgrade tutorial is finished, the panel also enables scrolling and shows an
 * animated button that opens the character customisation panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    public class PlayerSkillMenuPanelView : BaseBottomPanelView
    {
        /// <summary>
        /// Rows in creation order; the translation, learning and close handlers all iterate this
        /// list.
        /// </summary>
        public List<PlayerSkillElementView> List = new List<PlayerSkillElementView>();
        public LayoutGroup SkillElementGrid;
        public GameObject SkillElementPrefab;
        public Text CoinTapText;
        public GameObject PlayerCustomButton;

        public Image TextSprite;
        public Text TextTitle;
        public RectTransform PlayerContainer1;
        public RectTransform PlayerContainer2;
        public Image PlayerHead1;
        public Image PlayerBody1;
        public Image PlayerAccessory1;
        public Image PlayerHead2;
        public Image PlayerBody2;
        public Image PlayerAccessory2;

        private ToggleScrollRect _scrollRect;
        private bool _inited;
        private string _earnText;
        /// <summary>
        /// -1 means no coin value has been shown yet, so the first poll always writes the text.
        /// </summary>
        private int _lastCoin = -1;

        public void Init()
        {
            if (!_inited)
            {
                // Rows are created only once; later opens reuse them and restore their
                // subscriptions.
                _inited = true;

                //Skill list
                var skillList = UserService.PlayerSkillList.Where(x => (x.SkillId != 102 && x.SkillId != 104 && x.SkillId != 103));
                List = skillList.Select(x => CreateElementView(x)).ToList();

                //Scroll view
                _scrollRect = gameObject.GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                foreach (var element in List)
                {
                    element.Resubscribe();
                }
            }

            // Added on every Init; a learning change refreshes each row's button background.
            AddDisposable(
                UserService.UserData.Subscribe(() => UserService.UserData.UserLearning, OnUserLearningChanged)
            );

            // Stops any earlier polling loop so that reopening never runs two.
            StopAllCoroutines();
            StartCoroutine(UpdateCoinTapText());

            //Content container
            RectTransform innerContainer = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Resets the content's vertical offset so the list opens at the top.
            innerContainer.anchoredPosition = new Vector2(innerContainer.anchoredPosition.x, 0);

            // Called by name after 0.2 seconds; scrolling stays off until the upgrade tutorial is
            // finished.
            Invoke("UpdateEnableScrollRect", 0.2f);
            UpdateTranslateText();

            //PlayerCustom Button
            PlayerCustomButton.SetActive(UserService.IsTutorialFinished("PlayerSkillUpgrade"));
            if (PlayerCustomButton.activeSelf)
            {
                AnimatedPlayerCustomButton();
            }

        }

        private void AnimatedPlayerCustomButton()
        {
            AssignSprite(PlayerHead2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Head"));
            AssignSprite(PlayerBody2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Body"));
            AssignSprite(PlayerAccessory2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Accessory"));
            AssignSprite(PlayerHead1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Head"));
            AssignSprite(PlayerBody1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Body"));
            AssignSprite(PlayerAccessory1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Accessory"));

            // Each container drops 50 units and tweens back to its starting point over 0.2
            // seconds. Set 1 also starts 6 units to the right and waits 0.1 seconds, so the two
            // figures pop up one after the other.
            PlayerContainer2.anchoredPosition = new Vector2(PlayerContainer2.anchoredPosition.x, PlayerContainer2.anchoredPosition.y - 50.0f);
            PlayerContainer2.DOAnchorPos(new Vector2(PlayerContainer2.anchoredPosition.x, PlayerContainer2.anchoredPosition.y + 50.0f), 0.2f);
            PlayerContainer1.anchoredPosition = new Vector2(PlayerContainer1.anchoredPosition.x + 6.0f, PlayerContainer1.anchoredPosition.y - 50.0f);
            PlayerContainer1.DOAnchorPos(new Vector2(PlayerContainer1.anchoredPosition.x - 6.0f, PlayerContainer1.anchoredPosition.y + 50.0f), 0.2f).SetDelay(0.1f);
        }

        private void AssignSprite(Image img, string imgName)
        {
            // A null name leaves the image as it was, while a name missing from the atlas hides
            // the image.
            if (imgName == null)
            {
                return;
            }

            // Saved because SetNativeSize and the pivot change below move the image.
            var originalPosition = img.rectTransform.anchoredPosition;

            Sprite sprite = ViewManager.MapAtlas.GetSprite(imgName);
            if (sprite == null)
            {
                img.gameObject.SetActive(false);
            }
            else
            {
                img.gameObject.SetActive(true);
                img.sprite = sprite;

                Bounds bounds = sprite.bounds;
                // Converts the sprite's own pivot into a normalized RectTransform pivot: a bounds
                // centre of 0 gives 0.5, and a centre equal to the extent (pivot on the left or
                // bottom edge) gives 0.
                float pivotX = (-bounds.center.x / bounds.extents.x / 2) + 0.5f;
                float pivotY = (-bounds.center.y / bounds.extents.y / 2) + 0.5f;

                img.SetNativeSize();

                //anchor need update because the size is change after SetNativeSize
                img.rectTransform.pivot = new Vector2(pivotX, pivotY);
                img.rectTransform.anchoredPosition = originalPosition;
            }


        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            for(int i = 0, length = List.Count; i < length; ++i)
            {
                List[i].UpdateTranslateText();
            }
            // Clears the cached format so EarnText is translated again, and rewrites the line at
            // once when a value is already known instead of waiting for the next poll.
            _earnText = null;
            if (_lastCoin > -1)
            {
                CoinTapText.text = string.Format(EarnText, _lastCoin);
            }

            // English uses the image title, while other languages use the text title.
            TextTitle.gameObject.SetActive(UserService.IsEnglish() == false);
            TextSprite.gameObject.SetActive(UserService.IsEnglish());
        }

        public void UpdateEnableScrollRect()
        {
            // Only the upgrade tutorial flag controls scrolling; rows call this after each single
            // upgrade.
            _scrollRect.enabled = UserService.IsTutorialFinished("PlayerSkillUpgrade");
        }

        public PlayerSkillElementView CreateElementView(UserSkill userSkill)
        {
            // Parents the row under the grid and resets its scale to 1; Init then binds the skill.
            GameObject element = Instantiate(SkillElementPrefab).gameObject;
            element.transform.SetParent(SkillElementGrid.transform);
            element.transform.localScale = Vector3.one;

            PlayerSkillElementView view = element.GetComponent<PlayerSkillElementView>();
            view.Init(userSkill);
            return view;
        }

        public void OnUserLearningChanged()
        {
            foreach (var element in List)
            {
                element.OnUserLearningChanged();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }

        public override void Close(bool transition = true)
        {
            // Releases each row's subscriptions before the base close.
            foreach (var element in List)
            {
                element.ClearDisposables();
            }
            base.Close(transition);
        }


        public void OnPlayerCustomButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.PlayerCustomPanelView.Show(true);
            ViewManager.PlayerCustomPanelView.Init();
        }

        private string EarnText
        {
            get
            {
                // Lazily translated format string with a {0} slot for the coin amount;
                // UpdateTranslateText resets it.
                if (_earnText == null)
                {
                    _earnText = UserService.GetTranslatedMessage("Earn {0} Coins Per Tap");
                }
                return _earnText;
            }
        }

        private IEnumerator UpdateCoinTapText()
        {
            while (true)
            {
                // Coins per tap is the current upgrade amount times the tap buff, truncated by the
                // int cast: 5 times 1.5 gives 7.5, shown as 7. The text is only rewritten when
                // this number changes.
                int coin = (int)(UserService.CoinTap.CurrentSkillUpgrade.Amount * UserService.CoinTapBuff);
                if (_lastCoin != coin)
                {
                    CoinTapText.text = string.Format(EarnText, coin);
                    _lastCoin = coin;
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
