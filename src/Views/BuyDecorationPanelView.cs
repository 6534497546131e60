/*
 * Shows the decoration trader's offer for one decoration. Init pauses the trader, fills in the
 * image, discounted price and discount, and starts a coroutine that re-checks affordability every
 * 0.2 seconds. Buying, rejecting and closing all go through Close, which unpauses the trader and
 * clears disposables. A successful buy closes the panel before UserService.BuyDecoration runs, and
 * a gem shortfall opens the currency store instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class BuyDecorationPanelView : BasePanelView
    {
        public Text DialogText;
        public Text DiscountText;

        public Image DecorationImage;
        public Text DecorationNameText;
        public Text DecorationDescriptionText;

        public Image BuyCurrencyIcon;
        public Text BuyText;
        public Image BuyBackground;
        public Text BuyCurrencyText;

        /// <summary>
        /// Whether the discounted price can be paid in coins; it is refreshed on each
        /// UpdateButtonBackground call and is only set for coin-priced decorations.
        /// </summary>
        bool _canSpendCoin;

        public Decoration Decoration { get; set; }

        public void Init(Decoration decoration)
        {
            // The trader stays paused until Close sets this back to false, which every button
            // handler here reaches except a failed purchase.
            UserService.UserDecorationTrader.Paused = true;
            
            ViewManager.CharacterListView.ShowRenderDecorationTrader();

            Decoration = decoration;

            // Desks, computers and chairs use their "_front" sprite; a boss spot tries the plain
            // image name and falls back to the "_chair" sprite when the atlas returns null; every
            // other type uses the plain name.
            switch (decoration.DecorationType)
            {
                case "Desk":
                case "Computer":
                case "Chair":
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(Decoration.Image + "_front");
                    break;
                case "Boss Spot":
                    Sprite bossSpotSprite = ViewManager.MapAtlas.GetSprite(Decoration.Image);

                    DecorationImage.sprite = bossSpotSprite != null ? bossSpotSprite : ViewManager.MapAtlas.GetSprite(Decoration.Image + "_chair");

                    break;
                default:
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(Decoration.Image);
                    break;
            }

            // The size is computed from the sprite chosen above with a 50 by 50 target, so the
            // sprite must be assigned first.
            DecorationImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(DecorationImage.sprite, 50.0f, 50.0f));

            BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + Decoration.CurrencyType.ToLower());
            BuyCurrencyText.text = Converters.ShortenNumberText(UserService.GetDecorationDiscountPrice(Decoration));

            // Shows one minus the discount as a percentage: a Discount of 0.8 gives (1 - 0.8) *
            // 100 = 20, displayed as 20%.
            DiscountText.text = Converters.FloatText((1.0f - UserService.UserDecorationTrader.Discount) * 100.0f) + "%";

            UpdateTranslateText();

            InvokeCommitDatabase();

            // The loop keeps the Buy button in step with coin changes while the panel is open;
            // nothing here stops it, so it ends only when Unity stops the coroutine, such as when
            // the object is deactivated or destroyed.
            StartCoroutine(UpdateInfo());
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            DecorationNameText.text = UserService.GetTranslatedMessage(Decoration.Name);
            DecorationDescriptionText.text = UserService.GetTranslatedMessage(Decoration.Description);
            DialogText.text = UserService.GetTranslatedMessage(Decoration.SellDialog);

            UpdateButtonBackground();
        }

        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();

                yield return new WaitForSeconds(0.2f);
            }
        }

        public void UpdateButtonBackground()
        {
            // Only coin prices change the button; for other currencies the text and background are
            // left as they are.
            if(Decoration.CurrencyType == "Coin")
            {
                _canSpendCoin = UserService.CanSpendCoin(UserService.GetDecorationDiscountPrice(Decoration));

                var buyText = UserService.GetTranslatedMessage("Buy");

                BuyText.text = _canSpendCoin ? buyText : "<color=#666666>" + buyText + "</color>";
                BuyBackground.sprite = _canSpendCoin ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
            }
        }

        public void OnRejectButtonClick()
        {
			SoundManager.PlayButtonNegative();

            UserService.UpdateDecorationTraderAction("LeaveTransition");

            Close();
        }

        public void OnBuyButtonClick()
        {
            // The check uses the discounted price for any currency; when the currency is short and
            // it is not gems, the click does nothing and the panel stays open.
            if (UserService.CanSpendCurrency(Decoration.CurrencyType, UserService.GetDecorationDiscountPrice(Decoration)))
            {
				SoundManager.PlayButtonBuy();

                Close();

                UserService.BuyDecoration(Decoration, true);
            }
			else
			{
				if (Decoration.CurrencyType == "Gem")
				{
					ViewManager.CurrencyStorePanelView.Show(true);

                    ViewManager.CurrencyStorePanelView.Init(Decoration.CurrencyType, UserService.GetDecorationDiscountPrice(Decoration));
				}
			}
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();
        }

        public override void Close(bool transition = true)
        {
            UserService.UserDecorationTrader.Paused = false;
            ClearDisposables();
            base.Close(transition);
        }
    }
}
