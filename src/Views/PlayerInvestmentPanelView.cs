/*
 * Shows one investment in detail and lets the player buy or sell it one lot at a time. Init binds
 * the panel to a UserPlayerInvestment and fills the fixed fields. It then subscribes to five of
 * the investment's properties and runs each handler once so the panel starts filled. Last, it
 * starts a coroutine that restyles the Buy and Sell buttons every 0.2 seconds. The price handlers
 * redraw a five-point chart made of dots joined by rotated line images. Prev and Next stop
 * coroutines and clear subscriptions before calling Init with the neighbouring investment; without
 * that step, each Init would add another coroutine and another set of handlers.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using Melsatra;

namespace IXNETEC.Views
{
    public class PlayerInvestmentPanelView : BasePanelView
    {
        /// <summary>
        /// Chooses what Prev and Next browse. In Buy mode they show when more than one unlocked
        /// investment shares this type, in Sell mode when more than one investment is owned, and in
        /// None mode both stay hidden.
        /// </summary>
        public enum InvestmentDetail
        {
            Sell,
            Buy,
            None
        }

        private UserPlayerInvestment UserPlayerInvestment { get; set; }

        public Text NameText;
        public Text DescriptionText;
        public Text RefreshPeriodText;

        public Image InvestmentTypeBar;
        public Image InvestmentTypeBg;
        public Image InvestmentIcon;
        public Text BuyPriceText;
        public Text ShareCountText;
        public Text CurrentPriceText;
        public Text SharePerLotText;
        public Text RefreshTimeText;

        public Image Line1;
        public Image Line2;
        public Image Line3;
        public Image Line4;
        public Image Dot1;
        public Image Dot2;
        public Image Dot3;
        public Image Dot4;
        public Image Dot5;

        public Button BuyButton;
        public Text BuyText;
        public Text BuyShareText;
        public Text BuyCostText;
        public Image BuyBackground;
        public GameObject MaxLotBlock; // MAX

        public Button SellButton;
        public Text SellText;
        public Text SellShareText;
        public Text SellCostText;
        public Image SellBackground;

        public Button PrevButton;
        public Button NextButton;

        public Text NewsTitleText;
        public Text NewsText;

        public RectTransform InvestmentContainer;
        public GameObject NewsContainer;
        public GameObject OpenNewsButton;

        private InvestmentDetail _investmentDetail;
        /// <summary>
        /// Result of the latest buy check in UpdateButtonBackground, which picks the Buy button's
        /// sprite and label colour.
        /// </summary>
        private bool _canSpendBuy;

        /// <summary>
        /// Vertical range of the chart in local units: MinPrice maps to MIN_Y and MaxPrice maps to
        /// MAX_Y.
        /// </summary>
        private const float MIN_Y = 0f;
        private const float MAX_Y = 48f; //THE FURTHEST Y CAN GO WHEN REACHING THE MAX PRICE

        /// <summary>
        /// Defaults to Buy mode with the news container closed. Prev and Next rely on openNews
        /// defaulting to false, so the news closes on every switch.
        /// </summary>
        public void Init(UserPlayerInvestment userPlayerInvestment,
            InvestmentDetail investmentDetail = InvestmentDetail.Buy, bool openNews = false)
        {
            _investmentDetail = investmentDetail;
            UserPlayerInvestment = userPlayerInvestment;

            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite("panel_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            SharePerLotText.text = UserPlayerInvestment.PlayerInvestment.Lot.ToString();
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.PlayerInvestment.InvestmentRefreshTime);

            // Reset offset to fit the panel
            InvestmentContainer.offsetMin = new Vector2(UserPlayerInvestment.News != null ? 10f : 0f, 0f);
            // The news button appears only when the investment has news. In that case the
            // container's left offset becomes 10, otherwise 0.
            OpenNewsButton.gameObject.SetActive(UserPlayerInvestment.News != null);

            NewsText.text = UserPlayerInvestment.News != null ? UserPlayerInvestment.News.Description : string.Empty;
            ToggleNewsContainer(openNews);

            if (_investmentDetail == InvestmentDetail.Buy)
            {
                // Buy-mode navigation needs at least two unlocked investments of this type. With
                // exactly one, both buttons hide.
                var buyable = UserService.UserPlayerInvestmentList.Count(
                x => x.Unlocked
                && x.PlayerInvestment.InvestmentType == UserPlayerInvestment.PlayerInvestment.InvestmentType) > 1;
                PrevButton.gameObject.SetActive(buyable);
                NextButton.gameObject.SetActive(buyable);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                // Sell-mode navigation needs at least two owned investments.
                PrevButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                NextButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
            }
            else
            {
                PrevButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
            }

            // Every subscription goes through AddDisposable, so the ClearDisposables calls in Prev
            // and Next remove them before the next Init subscribes again.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment,
                    () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment,
                    () => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment,
                    () => UserPlayerInvestment.BuyPrice, OnBuyPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment,
                    () => UserPlayerInvestment.LotCount, OnLotCountChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment,
                    () => UserPlayerInvestment.NewsId, OnNewsIdChanged));
            // Fills the panel now instead of waiting for the first change. The price handler gets
            // false so that opening the panel plays no refresh sound.
            OnRemainRefreshTimeChanged();
            OnCurrentPriceChanged(false);
            OnBuyPriceChanged();
            OnLotCountChanged();
            OnNewsIdChanged();

            InvokeCommitDatabase();

            // Polls the buttons every 0.2 seconds, because whether the coins cover a lot can
            // change without any of the subscribed properties changing.
            StartCoroutine(UpdateInfo());

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            if (UserPlayerInvestment != null && UserPlayerInvestment.PlayerInvestment != null)
            {
                NameText.text = UserService.GetTranslatedMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
                DescriptionText.text = UserService.GetTranslatedMessage(UserPlayerInvestment.PlayerInvestment.InvestmentDescription);
                RefreshPeriodText.text = UserService.GetTranslatedMessage("Refresh every") + " " + Converters.UnitTimerText(UserPlayerInvestment.PlayerInvestment.InvestmentRefreshTime, true);
                var share = UserService.GetTranslatedMessage("share");
                BuyShareText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.Lot) + " " + share;
                SellShareText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.Lot) + " " + share;
            }

            // The news title and the Buy and Sell labels are translated text too, so they are
            // rebuilt here.
            OnNewsIdChanged();
            UpdateButtonBackground();

            // For any language other than English, the news description is blanked rather than
            // translated.
            if (!UserService.IsEnglish())
            {
                NewsText.text = string.Empty;
            }
        }

        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void OnRemainRefreshTimeChanged()
        {
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, true);
        }

        /// <summary>
        /// Parameterless overload used by the CurrentPrice subscription, so live price changes play
        /// the refresh sound.
        /// </summary>
        public void OnCurrentPriceChanged()
        {
            OnCurrentPriceChanged(true);
        }

        public void OnCurrentPriceChanged(bool playSound)
        {
            if (playSound)
            {
                SoundManager.Play("sfx_stock_refresh");
            }

            // Prices of 1000 or more go through the integer shortener, which drops the fraction.
            // Smaller prices keep their decimals through FloatText.
            CurrentPriceText.text = UserPlayerInvestment.CurrentPrice >= 1000 ? Converters.ShortenNumberText((int)UserPlayerInvestment.CurrentPrice) : Converters.FloatText(UserPlayerInvestment.CurrentPrice);
            // Buy and Sell both show the cost of one lot, Lot times CurrentPrice truncated to a
            // long: 100 shares at 12.5 gives 1250.
            BuyCostText.text = SellCostText.text = Converters.ShortenNumberText((long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));

            RefreshChart();
            UpdateButtonBackground();
        }

        public void OnBuyPriceChanged()
        {
            UpdateBuyPriceText();
        }

        public void OnLotCountChanged()
        {
            // Shares held are lots times shares per lot: 3 lots of 100 shows 300.
            ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
            // The MAX marker shows only when LotCount equals the value from GetMaxLot.
            MaxLotBlock.SetActive(UserPlayerInvestment.LotCount == UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment));
            UpdateButtonBackground();
            // The buy price text also depends on LotCount, so it is refreshed here as well.
            UpdateBuyPriceText();
        }

        public void OnNewsIdChanged()
        {
            var newsTitle = UserService.GetTranslatedMessage("Latest News");
            // Expired is appended only when an investment is bound and its News is null. Before
            // any Init the plain title is used.
            if (UserPlayerInvestment != null && UserPlayerInvestment.News == null)
            {
                var expired = UserService.GetTranslatedMessage("Expired");
                NewsTitleText.text = string.Format("{0} ({1})", newsTitle, expired);
            }
            else
            {
                NewsTitleText.text = newsTitle;
            }
        }

        private void UpdateBuyPriceText()
        {
            // Shows --- while no lots are held. Otherwise the buy price uses the same 1000
            // threshold and formatting as the current price.
            BuyPriceText.text = UserPlayerInvestment.LotCount == 0 ? "---" : UserPlayerInvestment.BuyPrice >= 1000 ? Converters.ShortenNumberText((int)UserPlayerInvestment.BuyPrice) : Converters.FloatText(UserPlayerInvestment.BuyPrice);
        }

        public void UpdateButtonBackground()
        {
            if (UserPlayerInvestment != null)
            {
                // Sell looks active in orange when at least one lot is held. Otherwise it is grey
                // and its label is tinted grey.
                SellBackground.sprite = UserPlayerInvestment.LotCount > 0 ? ViewManager.UIAtlas.GetSprite("button_menu_orange") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                var sell = UserService.GetTranslatedMessage("Sell");
                SellText.text = UserPlayerInvestment.LotCount > 0 ? sell : "<color=#666666>" + sell + "</color>";

                // Buy looks active only if the coins cover one lot at the current price and
                // LotCount is below the maximum. OnBuyButtonClick repeats this same test before
                // buying.
                _canSpendBuy = UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot)) && UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment);
                BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                var buy = UserService.GetTranslatedMessage("Buy");
                BuyText.text = _canSpendBuy ? buy : "<color=#666666>" + buy + "</color>";
            }
        }

        /// <summary>
        /// change is the chart height per price step, so each dot sits at MAX_Y × (price −
        /// MinPrice) / (MaxPrice − MinPrice). With MinPrice 100, MaxPrice 200 and ChangePriceUnit
        /// 10 there are 10 steps and change is 4.8, so a price of 150 lands at y = 24. Dots are
        /// spaced 10 units apart on x: ChartPrice1 to ChartPrice4 first, then CurrentPrice at x =
        /// 40.
        /// </summary>
        public void RefreshChart()
        {
            var playerInvestment = UserPlayerInvestment.PlayerInvestment;
            var change = MAX_Y / ((playerInvestment.MaxPrice - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit);

            Dot1.rectTransform.localPosition = new Vector3(0, MIN_Y + change * ((UserPlayerInvestment.ChartPrice1 - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit), 0);
            Dot2.rectTransform.localPosition = new Vector3(10 * 1, MIN_Y + change * ((UserPlayerInvestment.ChartPrice2 - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit), 0);
            Dot3.rectTransform.localPosition = new Vector3(10 * 2, MIN_Y + change * ((UserPlayerInvestment.ChartPrice3 - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit), 0);
            Dot4.rectTransform.localPosition = new Vector3(10 * 3, MIN_Y + change * ((UserPlayerInvestment.ChartPrice4 - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit), 0);
            Dot5.rectTransform.localPosition = new Vector3(10 * 4, MIN_Y + change * ((UserPlayerInvestment.CurrentPrice - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit), 0);

            // Lines are placed from the new dot positions, so the dots must be moved first.
            SetLine(Line1, Dot1.rectTransform.localPosition, Dot2.rectTransform.localPosition);
            SetLine(Line2, Dot2.rectTransform.localPosition, Dot3.rectTransform.localPosition);
            SetLine(Line3, Dot3.rectTransform.localPosition, Dot4.rectTransform.localPosition);
            SetLine(Line4, Dot4.rectTransform.localPosition, Dot5.rectTransform.localPosition);
        }

        /// <summary>
        /// Turns an image into a segment 3 units thick. The pivot moves to the left middle so the
        /// image can be placed at pointA, the width becomes the distance to pointB, and the image
        /// is turned by the atan2 angle. From (0,0) to (10,10) this gives a width of about 14.14 at
        /// 45 degrees.
        /// </summary>
        public void SetLine(Image line, Vector3 pointA, Vector3 pointB)
        {
            var difference = pointB - pointA;
            var rect = line.rectTransform;
            rect.sizeDelta = new Vector2(difference.magnitude, 3);
            rect.pivot = new Vector2(0, 0.5f);
            rect.localPosition = pointA;
            var angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            rect.rotation = Quaternion.Euler(0, 0, angle);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Stops the polling coroutine and clears subscriptions to the current investment
            // before rebinding. Without this, each switch would leave the old coroutine and
            // handlers running alongside the new ones.
            this.StopAllCoroutines();
            ClearDisposables();
            if (_investmentDetail == InvestmentDetail.Buy)
            {
                // Stays in the current mode and moves to the neighbouring investment that
                // UserService returns.
                Init(UserService.GetPrevUserPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                Init(UserService.GetPrevOwnedPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Same cleanup as in OnPrevButtonClick, for the same reason.
            this.StopAllCoroutines();
            ClearDisposables();
            if (_investmentDetail == InvestmentDetail.Buy)
            {
                Init(UserService.GetNextUserPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                Init(UserService.GetNextOwnedPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
        }

        public void OnBuyButtonClick()
        {
            if (UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot)) && UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment))
            {
                SoundManager.PlayButtonBuy();
                // Buys exactly one lot per click.
                UserService.BuyPlayerInvestment(UserPlayerInvestment, 1);
                // In Sell mode, holding lots again brings Prev and Next back, based on how many
                // investments are owned.
                if (UserPlayerInvestment.LotCount > 0 && _investmentDetail == InvestmentDetail.Sell)
                {
                    PrevButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                    NextButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                }
            }
        }

        public void OnSellButtonClick()
        {
            if (UserPlayerInvestment.LotCount > 0)
            {
                SoundManager.PlayButtonSell();
                // Sells exactly one lot per click. The click is ignored when no lots are held.
                UserService.SellPlayerInvestment(UserPlayerInvestment, 1);
                // In Sell mode, selling the last lot hides Prev and Next, however many other
                // investments are owned.
                if (UserPlayerInvestment.LotCount == 0 && _investmentDetail == InvestmentDetail.Sell)
                {
                    PrevButton.gameObject.SetActive(false);
                    NextButton.gameObject.SetActive(false);
                }
            }
        }

        public void OnOpenNewsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ToggleNewsContainer(true);
        }

        public void OnCloseNewsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ToggleNewsContainer(false);
        }

        /// <summary>
        /// Only shows or hides the container. The news text itself is set in Init.
        /// </summary>
        public void ToggleNewsContainer(bool show)
        {
            NewsContainer.gameObject.SetActive(show);
        }
    }
}
