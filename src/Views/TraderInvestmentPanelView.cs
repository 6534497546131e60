/*
 * Popup that presents a trader's buy or sell recommendation for one investment and carries out the
 * player's choice. Init pauses the investment and fills either the buy container (target value,
 * profit, shares, accuracy) or the sell container (profit or loss). It also sets which buttons are
 * visible and picks the trader's dialog line from the action type and the price movement. For buy
 * offers a coroutine re-checks affordability every 0.2 seconds. Each button handler calls the
 * matching UserService action and closes the panel, and Close unpauses the investment.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using IXNETEC.Business;
using System.Linq.Expressions;
using IXNETEC.Models;
using IXNETEC.Services;
using Melsatra;
using Melsatra.FacebookService;


namespace IXNETEC.Views
{
    /// <summary>
    /// ActionType "BuyRecommend" selects the buy layout; every other value is handled as a sell
    /// recommendation in Init.
    /// </summary>
    public class TraderInvestmentPanelView : BasePanelView
    {
        public Image TraderBubbleArrow;
        public Image TraderBubble;
        public Text TraderDialogText;

        public Image InvestmentTypeBg;
        public Image InvestmentIcon;
        public Text InvestmentNameText;

        public GameObject BuyContainer;
        public Image BuyCurrencyIcon;
        public Image TargetCurrencyIcon;
        public Text BuyCurrencyText;
        public Text TargetCurrencyText;
        public Text ShareOfferText;
        public Text TargetProfitText;
        public Text AccuracyText;

        public GameObject SellContainer;
        public Text SellTitleText;
        public Image SellBuyCurrencyIcon;
        public Image SellCurrencyIcon;
        public Text SellBuyCurrencyText;
        public Text SellCurrencyText;

        public Button RejectButton;
        public Button BuyButton;
        public Text BuyText;
        public Image BuyButtonIcon;
        public Image BuyBackground;
        public Text BuyButtonText;

        public Button RecoverButton;
        public Text RecoverGemText;

        public Button SellButton;

        public Button ShareButton;

        /// <summary>
        /// Gem price of recovering a losing sale, read from the investment's config in Init and
        /// spent by OnRecoverButtonClick.
        /// </summary>
        int _recoverGemAmount;
        /// <summary>
        /// Result of the last affordability check in UpdateButtonBackground; it only drives how the
        /// buy button looks.
        /// </summary>
        bool _canSpendBuy;

        public UserTraderInvestment UserTraderInvestment { get; set; }
        public TraderDialog TraderDialog { get; set; }
        public UserTrader UserTrader { get; set; }
        
        /// <summary>
        /// Pauses the investment while the panel is open; Close sets Paused back to false. The
        /// trader comes from the investment's spot, and one currency sprite is shared by all five
        /// currency icons.
        /// </summary>
        public void Init(UserTraderInvestment userTraderInvestment)
        {
            UserTraderInvestment = userTraderInvestment;
            UserTraderInvestment.Paused = true;
            UserTrader = UserService.GetUserTraderBySpot(UserTraderInvestment.Spot);
            ViewManager.CharacterListView.ShowRenderTrader(UserTrader.TraderId, UserTrader.Trader.Body, "StandIdle", new Vector3(0, 180, 0));
            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserTraderInvestment.TraderInvestment.Icon);
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserTraderInvestment.TraderInvestment.InvestmentType.ToLower());
            InvestmentNameText.text = UserService.GetTranslatedMessage(UserTraderInvestment.TraderInvestment.InvestmentName);
            var sprite = ViewManager.UIAtlas.GetSprite("icon_" + userTraderInvestment.TraderInvestment.CurrencyType.ToLower());
            BuyButtonIcon.sprite = SellBuyCurrencyIcon.sprite = SellCurrencyIcon.sprite = TargetCurrencyIcon.sprite = BuyCurrencyIcon.sprite = sprite;
            
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                BuyContainer.SetActive(true);
                SellContainer.SetActive(false);
                BuyCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
                // Totals are price times LotCount times Lot; e.g. buy price 10, target 12, 3 lots
                // of 100 gives a target value of 3600 and a profit of 600.
                TargetCurrencyText.text = Converters.ShortenNumberText((long)(UserTraderInvestment.TargetPrice * UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot));
                TargetProfitText.text = Converters.ShortenNumberText((long)((UserTraderInvestment.TargetPrice - UserTraderInvestment.BuyPrice) * UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot)) + " (+" + ((int)UserTraderInvestment.TargetPercentage).ToString() + "%)";
                ShareOfferText.text = (UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot).ToString();
                AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
                // Starts the polling loop that keeps the buy button's look in step with the
                // player's balance.
                StartCoroutine(UpdateInfo());
            }
            else
            {
                // Sell layout: profit is (SellPrice - BuyPrice) times the share count, so a drop
                // from 10 to 8 on 300 shares gives -600.
                BuyContainer.SetActive(false);
                SellContainer.SetActive(true);
                var profit = (long)((UserTraderInvestment.SellPrice - UserTraderInvestment.BuyPrice) * UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot);
                var profitText = UserService.GetTranslatedMessage("Profit");
                var lostText = UserService.GetTranslatedMessage("Lost");
                if (UserTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                {
                    // A profit above zero shows the green "Profit" title; zero or less shows the
                    // red "Lost" title with the absolute amount. Coin amounts get a "$" prefix.
                    SellTitleText.text = (profit > 0 ? "<color=#00ff00>" + profitText + " $" : "<color=red>" + lostText + " $") + Converters.ShortenNumberText(Math.Abs(profit)) + ".</color>";
                }
                else if (UserTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                {
                    // Gem amounts get the translated "Gems" suffix instead of a "$" prefix. For
                    // any other currency type the title text is left unchanged.
                    SellTitleText.text = (profit > 0 ? "<color=#00ff00>" + profitText + " " : "<color=red>" + lostText + " ") + Converters.ShortenNumberText(Math.Abs(profit)) + " " + UserService.GetTranslatedMessage("Gems") + ".</color>";
                }
                SellBuyCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
                // Unlike the title, the sell total is green when profit is exactly zero.
                SellCurrencyText.text = profit >= 0 ? "<color=green>" + Converters.ShortenNumberText(UserTraderInvestment.TotalSellPrice) + "</color>" : "<color=red>" + Converters.ShortenNumberText(UserTraderInvestment.TotalSellPrice) + "</color>";
            }

            //init buttons
            BuyButton.gameObject.SetActive(UserTraderInvestment.ActionType == "BuyRecommend");
            // Buy and reject buttons appear only for buy recommendations.
            BuyButtonText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
            RejectButton.gameObject.SetActive(userTraderInvestment.ActionType == "BuyRecommend");
            
            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                SellButton.gameObject.SetActive(true);
                // Recovery is offered only when selling at a loss on a coin investment.
                RecoverButton.gameObject.SetActive(UserTraderInvestment.SellPrice < UserTraderInvestment.BuyPrice && UserTraderInvestment.TraderInvestment.CurrencyType == "Coin");
                _recoverGemAmount = userTraderInvestment.TraderInvestmentConfig.RecoverGem;
                RecoverGemText.text = _recoverGemAmount.ToString();
                // The sell button moves to x 41 when the recover button is active, and to x 0
                // otherwise.
                SellButton.GetComponent<RectTransform>().anchoredPosition = RecoverButton.gameObject.activeSelf ? new Vector2(41, -2) : new Vector2(0, -2);
            }
            else
            {
                SellButton.gameObject.SetActive(false);
                RecoverButton.gameObject.SetActive(false);
            }

            UpdateTraderDialog(UserTrader);

            ShareButton.gameObject.SetActive(UserTraderInvestment.ActionType == "SellRecommend");

            InvokeCommitDatabase();
            UpdateTranslateText();
        }

        /// <summary>
        /// Runs until Unity stops the coroutine, refreshing the buy button every 0.2 seconds.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }            
        }

        /// <summary>
        /// Buy offers use the "Buy" dialog. Sells use "SellProfit" only when SellPrice is strictly
        /// above BuyPrice, so an equal price gets "SellLoss". For any other action type the
        /// previous TraderDialog is kept and its text is shown again. When no dialog is found, the
        /// existing text stays.
        /// </summary>
        public void UpdateTraderDialog(UserTrader userTrader)
        {
            if(UserTraderInvestment.ActionType == "BuyRecommend")
            {
                TraderDialog = UserService.GetTraderDialog(userTrader.TraderId, "Buy");
            }
            else if(UserTraderInvestment.ActionType == "SellRecommend")
            {
                if(UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice)
                {
                    TraderDialog = UserService.GetTraderDialog(userTrader.TraderId, "SellProfit");
                }
                else
                {
                    TraderDialog = UserService.GetTraderDialog(userTrader.TraderId, "SellLoss");
                }
            }
            if (TraderDialog != null)
            {
                TraderDialogText.text = UserService.GetTranslatedMessage(TraderDialog.Dialog);
            }
        }

        /// <summary>
        /// Stretches an image into a 3-unit-thick line from pointA to pointB. The left-middle pivot
        /// anchors it at pointA, and atan2 gives the angle; e.g. from (0,0) to (3,4) gives length 5
        /// and about 53.13 degrees.
        /// </summary>
        public void SetLine(Image line, Vector3 pointA, Vector3 pointB)
        {
            Vector3 differenceVector = pointB - pointA;
            RectTransform rect = line.rectTransform;
            rect.sizeDelta = new Vector2(differenceVector.magnitude, 3);
            rect.pivot = new Vector2(0, 0.5f);
            rect.localPosition = pointA;
            float angle = Mathf.Atan2(differenceVector.y, differenceVector.x) * Mathf.Rad2Deg;
            rect.rotation = Quaternion.Euler(0, 0, angle);
        }

        /// <summary>
        /// Only coin investments are checked against the balance; other currencies always look
        /// buyable, and the real check happens in OnBuyButtonClick.
        /// </summary>
        public void UpdateButtonBackground()
        {
            //BuyButton
            if(UserTraderInvestment.TraderInvestment.CurrencyType == "Coin")
            {
                _canSpendBuy = UserService.CanSpendCurrency("Coin", UserTraderInvestment.TotalBuyPrice);
            }
            else
            {
                _canSpendBuy = true;
            }

            var buy = UserService.GetTranslatedMessage("Buy");
            BuyText.text = _canSpendBuy ? buy : "<color=#666666>" + buy + "</color>";
            BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
        }

        public void OnRejectButtonClick()
        {
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                SoundManager.PlayButtonNegative();
                // Records the rejection through UserService before the panel closes; the panel
                // closes whatever the action type.
                UserService.RejectBuyTraderInvestment(UserTraderInvestment, true);
            }
            else
            {
                Debug.Log("something went wrong!");
            }
            Close();
        }

        public void OnBuyButtonClick()
        {
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                // The check uses the investment's own currency. When coins fall short nothing
                // happens, and when gems fall short the gem store opens for the full price.
                if (UserService.CanSpendCurrency(UserTraderInvestment.TraderInvestment.CurrencyType, UserTraderInvestment.TotalBuyPrice))
                {
                    SoundManager.PlayButtonBuy();
                    // Close runs before the purchase is recorded, so the investment is unpaused
                    // first.
                    Close();
                    UserService.BuyTraderInvestment(UserTraderInvestment);
                    //Tutorial finish
                    UserService.CheckFinishTutorial("TraderInvestmentBuyButton");
                }
                else
                {
                    if (UserTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                    {
                        SoundManager.PlayButtonGeneral();
                        ViewManager.CurrencyStorePanelView.Show();
                        ViewManager.CurrencyStorePanelView.Init("Gem", UserTraderInvestment.TotalBuyPrice);
                    }
                }
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        public void OnRecoverButtonClick()
        {
            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                var userTrader = UserService.GetUserTraderBySpot(UserTraderInvestment.Spot);
                // Without enough gems the store opens asking for the recover amount, and the panel
                // stays open.
                if (UserService.CanSpendCurrency("Gem", _recoverGemAmount))
                {
                    SoundManager.PlayButtonGem();
                    Close();
                    UserService.RecoverTraderInvestment(UserTraderInvestment, _recoverGemAmount);
                }
                else
                {
                    ViewManager.CurrencyStorePanelView.Show();
                    ViewManager.CurrencyStorePanelView.Init("Gem", _recoverGemAmount);
                }                
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        public void OnSellButtonClick()
        {
            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                // The celebration effect plays only for a strict profit, coin or gem by currency;
                // losses and break-even sales get only the sell sound.
                if (UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice)
                {
                    if (UserTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                    {
                        EffectManager.MassiveCoinEffect(null);
                    }
                    else if (UserTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                    {
                        EffectManager.MassiveGemEffect(null);
                    }
                }
                SoundManager.PlayButtonSell();
                Close();
                UserService.SellTraderInvestment(UserTraderInvestment);
                
                // If selling starts the player-investment tutorial step, every panel is closed so
                // that step can be shown.
                if (UserService.CheckStartTutorial("PlayerInvestmentMenuDialog"))
                {
                    ViewManager.CloseAllPanel();
                }
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        private FacebookService _FacebookService;
        /// <summary>
        /// Resolves the service from SC the first time it is read and caches it for later calls.
        /// </summary>
        protected FacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                {
                    _FacebookService = SC.Resolve<FacebookService>();
                }

                return _FacebookService;
            }
        }

        public void OnShareButtonClick()
        {
            SoundManager.PlayButtonGeneral();            
            //write shareTitle && description
            var link = "https://app.adjust.com/ADJUST_TRACKER_TOKEN";
            var imageURL = "http://images.example/facebook_img/";
            string shareTitle;
            string shareDescription;
            // The absolute value is used, so a loss also reads as a positive amount in the
            // message.
            var profit = Math.Abs((long)((UserTraderInvestment.SellPrice - UserTraderInvestment.BuyPrice) * UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot));
            var traderName = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
            var profitString = Converters.ShortenNumberText(profit);

            // A sell price equal to the buy price counts as success here, unlike the dialog
            // selection, which needs a strict rise.
            if(UserTraderInvestment.SellPrice >= UserTraderInvestment.BuyPrice)
            {
                shareTitle = UserService.GetTranslatedMessage("Bravo [TRADER_NAME] just made me $[AMOUNT] PROFIT!!!");
                // Placeholders are replaced after translation, so every translated template must
                // keep [TRADER_NAME] and [AMOUNT].
                shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
                shareTitle = shareTitle.Replace("[AMOUNT]", profitString);

                shareDescription = UserService.GetTranslatedMessage("I bet your traders can't make as much PROFIT even if you played Tap Tap Trillionaire RIGHT NOW.");

                // The success image is picked by the player's gender; the failure image below is
                // picked by trader id.
                imageURL = imageURL + "success_" + (UserService.UserPlayer.IsMale() ? "m.png" : "f.png");
            }
            else
            {
                shareTitle = UserService.GetTranslatedMessage("[TRADER_NAME] just lost me $[AMOUNT]...");
                shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
                shareTitle = shareTitle.Replace("[AMOUNT]", profitString);

                shareDescription = UserService.GetTranslatedMessage("Play Tap Tap Trillionaire NOW to help me FIRE [TRADER_NAME]!");
                shareDescription = shareDescription.Replace("[TRADER_NAME]", traderName); 

                imageURL = imageURL + "fail_" + UserTrader.TraderId.ToString() + ".png";
            }

            Debug.Log("share title:" + shareTitle);
            Debug.Log("share description:" + shareDescription);
            Debug.Log("image:" + imageURL);


            {
                // If not logged in, it logs in first and shares only when the login callback
                // reports success; otherwise it shares at once.
                if (!FacebookService.IsFacebookLogined()) 
                {
                    Debug.Log("login and grant permission");
                    FacebookService.FacebookLogin((success) => 
                    {
                        Debug.Log("share - 1");
                        if (success) 
                        {
                            FacebookService.Share(shareTitle, shareDescription, "MELSATRA.CO", link, imageURL); 
                        }
                    }); 
                }
                else 
                { 
                    Debug.Log("share - 2");
                    FacebookService.Share(shareTitle, shareDescription, "MELSATRA.CO", link, imageURL); 
                }
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Unpauses the investment that Init paused and drops subscriptions before the base close;
        /// every button handler that leaves the panel goes through here.
        /// </summary>
        public override void Close(bool transition = true)
        {
            UserTraderInvestment.Paused = false;
            ClearDisposables();
            base.Close(transition);
        }
    }
}
