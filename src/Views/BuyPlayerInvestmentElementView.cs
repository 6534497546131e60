/*
 * Drives one row of the player investment buy list. It binds to a UserPlayerInvestment and keeps
 * its price, refresh timer, owned shares and lock state on screen through property subscriptions.
 * It also colors the Buy Max and Unlock buttons by what the user's currency can pay. Resubscribe
 * registers the four handlers and calls each once, so the row is correct before any change
 * arrives. Buy Max purchases as many lots as both the maximum lot count and the user's coins
 * allow, and Unlock spends the investment's unlock currency.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using System;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class BuyPlayerInvestmentElementView : BaseView
    {
        public Image InvestmentIcon;
        public Image InvestmentTypeBg;
        public Image InvestmentTypeBar;
        public Text InvestmentNameText;

        public Text CurrentPriceText;
        public Text RefreshTimeText;
        public Text ShareCountText;

        public Button BuyButton;
        public Text BuyText;
        public Text BuyShareText;
        public Text BuyCostText;
        public Image BuyBackground;

        public GameObject MaxLotBlock;
        public GameObject AvailableContainer;

        public Button UnlockButton;
        public Text UnlockText;
        public Image UnlockCostIcon;
        public Text UnlockCostText;
        public Image UnlockBackground;

        public Text MaxLotText;

        /// <summary>
        /// The number of lots the next Buy Max would purchase, cached by UpdateButtonBackground
        /// only when at least one lot is affordable.
        /// </summary>
        int _allowLotCount;
        bool _canSpendBuy;
        bool _canSpendUnlock;

        public UserPlayerInvestment UserPlayerInvestment { get; set; }

        public void Init(UserPlayerInvestment userPlayerInvestment)
        {
            UserPlayerInvestment = userPlayerInvestment;

            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite("panel_menu_box_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());

            UnlockCostIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType.ToLower());
            // The unlock cost text is set once here; none of the change handlers update it.
            UnlockCostText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);

            // Init must set UserPlayerInvestment before this call, because the subscriptions and
            // the immediate handler calls read it.
            Resubscribe();

            UpdateTranslateText();
        }

        public void UpdateTranslateText()
        {
            MaxLotText.text = UserService.GetTranslatedMessage("Max lot count");
            InvestmentNameText.text = UserService.GetTranslatedMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
            BuyShareText.text = UserPlayerInvestment.PlayerInvestment.Lot + " " + UserService.GetTranslatedMessage("share");

            UpdateButtonBackground();
        }

        public void Resubscribe()
        {
            // Each subscription handle is passed to AddDisposable so that it is held among the
            // view's disposables.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment, () => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.LotCount, OnLotCountChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, bool>(UserPlayerInvestment, () => UserPlayerInvestment.Unlocked, OnUnlockedChanged));

            OnRemainRefreshTimeChanged();
            OnCurrentPriceChanged();
            OnLotCountChanged();
            OnUnlockedChanged();
        }

        public void OnRemainRefreshTimeChanged()
        {
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, false, 1);
        }

        public void OnCurrentPriceChanged()
        {
            // Prices of 1000 or more are truncated to an integer and shortened, so 1234.7 is shown
            // from 1234; smaller prices keep their fraction through FloatText.
            CurrentPriceText.text = UserPlayerInvestment.CurrentPrice >= 1000.0f ? Converters.ShortenNumberText((int)UserPlayerInvestment.CurrentPrice) : Converters.FloatText(UserPlayerInvestment.CurrentPrice);

            UpdateButtonBackground();
        }

        public void OnLotCountChanged()
        {
            ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
            // The max-lot block appears only when the owned lot count exactly equals the maximum
            // returned by GetMaxLot.
            MaxLotBlock.gameObject.SetActive(UserPlayerInvestment.LotCount == UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment));
            // The Buy Max amount depends on the lots still allowed.
            UpdateButtonBackground();
        }

        public void OnUnlockedChanged()
        {
            AvailableContainer.SetActive(UserPlayerInvestment.Unlocked);

            UnlockButton.gameObject.SetActive(!UserPlayerInvestment.Unlocked);
            BuyButton.gameObject.SetActive(UserPlayerInvestment.Unlocked);

            // Locked investments show their icon in half-brightness grey.
            InvestmentIcon.color = UserPlayerInvestment.Unlocked ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        }

        public void UpdateButtonBackground()
        {
            // Affordability is judged on a single lot, with the cost truncated to whole coins: a
            // lot of 100 at a price of 12.5 needs 1250 coins.
            _canSpendBuy = UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot));

            if (_canSpendBuy)
            {
                _allowLotCount = GetBuyMaxLotCount();
                // When one lot is affordable, the label shows the whole Buy Max cost; in the
                // summary's example, 4 lots give 4 * 100 * 12.5 = 5000.
                BuyCostText.text = Converters.ShortenNumberText((long)(_allowLotCount * UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));
            }
            else
            {
                // Otherwise the label shows the price of a single lot, which is the least the user
                // would need.
                BuyCostText.text = Converters.ShortenNumberText((long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));
            }

            var buyText = UserService.GetTranslatedMessage("Buy Max");

            BuyText.text = _canSpendBuy ? buyText : "<color=#666666>" + buyText + "</color>";
            BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");

            // This is reset first so that an unlocked investment never keeps a true value left
            // over from when it was locked.
            _canSpendUnlock = false;

            if (!UserPlayerInvestment.Unlocked)
            {
                _canSpendUnlock = UserService.CanSpendCurrency(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType, UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);

                var unlockText = UserService.GetTranslatedMessage("Unlock");

                UnlockText.text = _canSpendUnlock ? unlockText : "<color=#666666>" + unlockText + "</color>";
                UnlockBackground.sprite = _canSpendUnlock ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
            }
        }

        /// <summary>
        /// The Buy Max lot count: the smaller of the remaining room under the maximum and what
        /// the coins can pay for. For example, with max 10, owned 4, 5000 coins, lot 100 and
        /// price 12.5, the result is min(6, 5000 / 1250 = 4) = 4.
        /// </summary>
        private int GetBuyMaxLotCount()
        {
            // Math.Max keeps the divisor at least 1, so a lot costing under one coin after
            // truncation, such as a lot of 10 at a price of 0.05, divides by 1 instead of 0.
            return (int)Math.Min(UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment) - UserPlayerInvestment.LotCount, UserService.UserData.UserCoin / Math.Max(1L, (long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)));
        }

        public void OnInvestmentButtonClick()
        {
            // Clicks on a locked row do nothing. For an unlocked row, the detail panel opens in
            // Buy mode, with Show called before Init, and then the buy panel's scroll rect is
            // refreshed.
            if (UserPlayerInvestment.Unlocked)
            {
                SoundManager.PlayButtonGeneral();

                UserService.CheckFinishTutorial("PlayerInvestmentDetail");

                ViewManager.PlayerInvestmentPanelView.Show(true);
                ViewManager.PlayerInvestmentPanelView.Init(UserPlayerInvestment, PlayerInvestmentPanelView.InvestmentDetail.Buy, false);

                ViewManager.BuyPlayerInvestmentPanelView.UpdateEnableScrollRect();
            }
        }

        public void OnBuyButtonClick()
        {
            // The two checks match the two terms of GetBuyMaxLotCount: one lot must be affordable,
            // and the owned count must be below the maximum.
            if (UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)) && UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment))
            {
				SoundManager.PlayButtonBuy();

                // The same count as the Buy Max label, so the purchase matches the cost that was
                // shown.
                int lot = GetBuyMaxLotCount();

                UserService.BuyPlayerInvestment(UserPlayerInvestment, lot);
            }
        }

        public void OnUnlockButtonClick()
        {
            // This uses the same unlock currency and amount as the button coloring; when they
            // cannot be paid, the click does nothing.
            if (UserService.CanSpendCurrency(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType, UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount))
            {
				SoundManager.PlayButtonBuy();

                UserService.UnlockPlayerInvestment(UserPlayerInvestment);
            }
        }
    }
}
