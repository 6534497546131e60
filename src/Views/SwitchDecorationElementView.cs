/*
 * Shows one decoration as a row of a switch menu and places its in-use badge and its buy, use and
 * remove buttons according to ownership and to which decoration the target slot holds. Init fills
 * the image, name and price, then Resubscribe watches the decoration's Owned flag and the slot
 * type's DecorationId; a change to either reruns the layout. Controls are moved rather than
 * deactivated: each sits at x 75 when it applies and at x 200 otherwise. Click handlers pass
 * purchases and assignments to UserService without touching the layout themselves.
 */
using DG.Tweening;
using Melsatra;
using System;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class SwitchDecorationElementView : BaseElementView
    {
        public Image DecorationImage;
        public Text DecorationDescriptionText;
        public Text DecorationNameText;
        public GameObject InUseContainer;
        public Button UseButton;
        public Button BuyButton;
        public Image BuyBackground;
        public Text BuyCostText;
        public Image BuyCostIcon;
        public Button RemoveButton;

#region Property

        /// <summary>
        /// The decoration this row shows; its Decoration member carries the catalog data such as
        /// image, price and type.
        /// </summary>
        public UserDecoration UserDecoration { get; set; }

        /// <summary>
        /// The slot type this row can fill; its DecorationId is the decoration now in use there and
        /// is compared with UserDecoration.DecorationId.
        /// </summary>
        public UserDecorationType TargetUserDecorationType { get; set; }

#endregion


        public void Init(UserDecoration userDecoration, UserDecorationType targetUserDecorationType)
        {
            UpdateScrollRect();

            UserDecoration = userDecoration;
            TargetUserDecorationType = targetUserDecorationType;

            // Desk, computer and chair art uses the sprite named by Image plus "_front"; a boss
            // spot tries the bare name first and falls back to "_chair"; every other type uses the
            // bare name.
            switch (UserDecoration.Decoration.DecorationType)
            {
                case "Desk":
                case "Computer":
                case "Chair":
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image + "_front");
                    break;

                case "Boss Spot":
                    Sprite sprite = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image);
                    DecorationImage.sprite = sprite != null ? sprite : ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image + "_chair");
                    break;

                default:
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image);
                    break;
            }

            // Sizes the image from the sprite to fit 24 by 24, so the atlas lookup above must have
            // found a sprite.
            DecorationImage.GetComponent<RectTransform>().SetSize(DecorationImage.sprite.GetSpriteResize(24f, 24f));

            DecorationNameText.text = UserService.GetTranslatedMessage(UserDecoration.Decoration.Name);

            BuyCostText.text = Converters.ShortenNumberText(UserDecoration.Decoration.CurrencyAmount);
            // The icon name is "icon_" plus the lowercased currency type, so "Coin" gives
            // "icon_coin".
            BuyCostIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserDecoration.Decoration.CurrencyType.ToLower());

            // Runs after both properties are set, because the subscription lambdas and the
            // handlers read them.
            Resubscribe();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateDescriptionText();
        }

        public void Resubscribe()
        {
            // A change of ownership reruns the whole layout, which includes the in-use controls.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserDecoration, bool>(
                UserDecoration, () => UserDecoration.Owned, OnOwnedChanged));

            AddDisposable(PropertyWeakSubscription.Subscribe<UserDecorationType, int>(
                TargetUserDecorationType, () => TargetUserDecorationType.DecorationId, OnDecorationIdChanged));

            // Applies the current state now instead of waiting for a property change.
            OnOwnedChanged();
            UpdateButtonBackground();
        }

        private void UpdateDescriptionText()
        {
            // An unowned decoration marked trader-only can't be bought here, so its description
            // points to the travelling salesman instead.
            if (!UserDecoration.Owned && UserDecoration.Decoration.TraderOnly)
            {
                DecorationDescriptionText.text = UserService.GetTranslatedMessage("Purchase from travelling salesman");
            }
            else
            {
                DecorationDescriptionText.text = UserService.GetTranslatedMessage(UserDecoration.Decoration.Description);
            }
        }

        public void OnOwnedChanged()
        {
            UpdateDescriptionText();

            // Buy Button
            if (!UserDecoration.Owned && !UserDecoration.Decoration.TraderOnly)
            {
                // The buy button takes the visible x 75 only for unowned decorations that are not
                // trader-only; otherwise it is pushed out to x 200.
                BuyButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, -1f);
            }
            else
            {
                BuyButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -1f);
            }

            // Ownership also gates the badge, remove and use controls, so their layout is
            // recomputed too.
            OnDecorationIdChanged();
        }

        public void OnDecorationIdChanged()
        {
            // isUsing is true when this decoration is the one assigned to the target slot type.
            bool isUsing = UserDecoration.DecorationId == TargetUserDecorationType.DecorationId;

            // InUse Container
            if (isUsing && !TargetUserDecorationType.CanRemove && UserDecoration.Owned)
            {
                // An owned decoration in use shows the badge when the slot can't be emptied and
                // the remove button below when it can, so one of the two applies.
                InUseContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, -1f);
            }
            else
            {
                InUseContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -1f);
            }

            // Remove Button
            if (isUsing && TargetUserDecorationType.CanRemove && UserDecoration.Owned)
            {
                RemoveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, -1f);
            }
            else
            {
                RemoveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -1f);
            }

            // Switch Button
            if (!isUsing && UserDecoration.Owned)
            {
                // Use is offered only for owned decorations not already assigned to the slot.
                UseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, -1f);
            }
            else
            {
                UseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -1f);
            }
        }

        public void UpdateButtonBackground()
        {
            // Button Background
            if (UserDecoration.Decoration.CurrencyType == "Coin")
            {
                // Only coin prices change the button sprite: blue when the balance covers the
                // amount, grey otherwise; other currencies keep their sprite.
                BuyBackground.sprite = (UserService.CanSpendCoin(UserDecoration.Decoration.CurrencyAmount)) ?
                    ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
            }
        }

        public void OnBuyButtonClick()
        {
            // An affordable price buys through UserService; an unaffordable gem price opens the
            // currency store with the needed amount, and an unaffordable coin price does nothing
            // here.
            if (UserService.CanSpendCurrency(UserDecoration.Decoration.CurrencyType, UserDecoration.Decoration.CurrencyAmount))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyDecoration(UserDecoration.Decoration, false);
            }
            else if (UserDecoration.Decoration.CurrencyType == "Gem")
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init(UserDecoration.Decoration.CurrencyType, UserDecoration.Decoration.CurrencyAmount);
            }
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.AssignUserDecoration(UserDecoration, TargetUserDecorationType);
        }

        public void OnRemoveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Passes null as the decoration for this slot type.
            UserService.AssignUserDecoration(null, TargetUserDecorationType);
        }
    }
}
