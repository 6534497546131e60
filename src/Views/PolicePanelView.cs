/*
 * Police encounter panel for the trader held in UserService.UserPolice, shown in one of three
 * states chosen by ActionType. Active offers reject or bribe, BribeSuccess shows the gem reward,
 * and BribeFail shows jail time with an optional ad. Init fills the trader art and texts once,
 * applying the jail-time and bribe-chance buffs, and Refresh then toggles containers and buttons
 * for the current state. While Active, a coroutine re-checks every 0.2 seconds whether the bribe
 * cost in coins can be paid. Bribing calls the service, refreshes into the result state and opens
 * the police overlay with a success or fail message; closing outside Active confirms the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IXNETEC.Services;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class PolicePanelView : BasePanelView
    {
        /// <summary>
        /// Translation keys whose {0} slot receives the translated trader name.
        /// </summary>
        private const string IsCaught = "{0} is caught!";
        private const string IsProved = "{0} is proven innocent.";

        /// <summary>
        /// Resolved in Init and may stay null, in which case no ad is played.
        /// </summary>
        private AdColonyService _AdcolonyService;

        public Text PoliceDialogText;
        public GameObject ActiveContainer;
        public GameObject SuccessContainer;
        public GameObject FailContainer;
        public GameObject AdsWatchedContainer;

        public Text TitleText;
        public Text TraderAccuseText;

        public Image TraderGradeFrame;
        public Image TraderGradeBg;
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderRankText;

        public Text AccusePeriodText;
        public Text AccuracyText;
        public Text SuccessText;

        public Text FailRemainTimeText;
        public Text FailDoubleRemainTimeText;
        public Text AdsWatchedRemainTimeText;
        public Button AdsButton;
        public Text AdsText;
        public Button RejectButton;
        public Button BribeButton;
        public Image BribeBackground;
        public Text BribeButtonText;
        public Text BribeCostText;
        public Text TextSuccessGem;

        public Button ConfirmButton;

        public GameObject PoliceContainer;

        private bool _canSpendBuy;

        public UserPolice UserPolice { get; set; }

        public void Init()
        {
            Melsatra.SC.TryResolve<AdColonyService>(out _AdcolonyService);

            UserPolice = UserService.UserPolice;

            ViewManager.CharacterListView.ShowRenderPolice();

            TraderRankText.text = UserPolice.Trader.TraderRank.ToString();
            // Any grade other than Normal gets the gold frame and the premium background.
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserPolice.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserPolice.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
            TraderHead.sprite = ViewManager.GetHeadSprite(UserPolice.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(UserPolice.Trader);

            //Head
            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                // Native size plus an offset of half the texture size minus the pivot; the body
                // below sits 12 units lower.
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
            }

            //Body
            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12);
            }

            PoliceDialogText.text = UserService.GetTranslatedMessage(UserPolice.PoliceIntroText);
            TitleText.text = string.Format(UserService.GetTranslatedMessage(IsCaught), UserService.GetTranslatedMessage(UserPolice.Trader.Name));
            TraderAccuseText.text = UserService.GetTranslatedMessage(UserPolice.TraderAccuseText);

            float buff = UserService.GetBuffJailTimeReduce(UserPolice.TraderId);
            // The buff scales jail time: 3600 seconds with a buff of 0.8 gives 2880, and the
            // doubled fail time 5760.
            float jailPeriod = UserPolice.AccusePeriod * buff;
            AccusePeriodText.text = ((int)jailPeriod).UnitTimerText(true, 2);
            SuccessText.text = string.Format(UserService.GetTranslatedMessage(IsProved), UserService.GetTranslatedMessage(UserPolice.Trader.Name));
            FailRemainTimeText.text = ((int)jailPeriod).UnitTimerText(true, 2);
            FailDoubleRemainTimeText.text = ((int)(jailPeriod * 2)).UnitTimerText(true, 2);

            string negativeText = "-";
            // A buff below 1 means shorter jail time, so both affected texts and the ad's minus
            // sign turn green.
            if (buff < 1)
            {
                AccusePeriodText.text = "<color=green>" + AccusePeriodText.text + "</color>";
                FailRemainTimeText.text = "<color=green>" + FailRemainTimeText.text + "</color>";
               
                negativeText = "<color=green>" + negativeText + "</color>";
            }
            // Uses the AccusePeriod before the buff is applied.
            AdsWatchedRemainTimeText.text = UserPolice.AccusePeriod.UnitTimerText(true, 2);
            // The ad text reuses the fail time, coloured when buffed, with a minus prefix.
            AdsText.text = negativeText + FailRemainTimeText.text;

            float chanceRatio = UserService.GetBuffPoliceBribeChanceRatio(UserPolice.TraderId);
            // The chance ratio is added to the base accuracy before scaling to percent: 0.5 plus
            // 0.25 shows 75%.
            AccuracyText.text = ((UserPolice.Accuracy + chanceRatio) * 100) + "%";

            if (chanceRatio > 0)
            {
                AccuracyText.text = "<color=green>" + AccuracyText.text + "</color>";
            }
            BribeCostText.text = UserPolice.BribeCoin.ShortenNumberText();

            Refresh();
            UpdateTranslateText();
        }

        public void Refresh()
        {
            // Stops the earlier polling loop so each Refresh starts at most one.
            StopAllCoroutines();

            // The frame sits at y -23 while Active and at -16 in the result states.
            TraderGradeFrame.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, UserPolice.ActionType == "Active" ? -23 : -16);

            ActiveContainer.gameObject.SetActive(UserPolice.ActionType == "Active");
            SuccessContainer.gameObject.SetActive(UserPolice.ActionType == "BribeSuccess");
            // A failed bribe shows the fail screen until the ad is watched, then the ads-watched
            // screen; the ad button also requires ads to be enabled.
            FailContainer.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && !UserPolice.AdsWatched);
            AdsWatchedContainer.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && UserPolice.AdsWatched);

            AdsButton.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && !UserPolice.AdsWatched && UserService.AdsEnabled);
            RejectButton.gameObject.SetActive(UserPolice.ActionType == "Active");
            BribeButton.gameObject.SetActive(UserPolice.ActionType == "Active");
            // Confirm is offered in every state other than Active.
            ConfirmButton.gameObject.SetActive(UserPolice.ActionType != "Active");

            PoliceContainer.gameObject.SetActive(UserPolice.ActionType == "Active");
            if (UserPolice.ActionType == "Active")
            {
                StartCoroutine(UpdateInfo());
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

        public void UpdateButtonBackground()
        {
            _canSpendBuy = UserService.CanSpendCurrency("Coin", UserPolice.BribeCoin);
            // When affordable, the button is blue and labelled Bribe Police; otherwise it is grey
            // with a grey Buy label.
            BribeButtonText.text = _canSpendBuy ? UserService.GetTranslatedMessage("Bribe Police") : "<color=#666666>" + UserService.GetTranslatedMessage("Buy") + "</color>";
            BribeBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
        }

        public void OnAdsButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if (_AdcolonyService != null)
            {
                _AdcolonyService.PlayV4VCAd();
            }

            // The watch is recorded whether or not an ad service was resolved; Refresh then
            // switches to the ads-watched screen.
            UserService.WatchAdsUserPolice();
            Refresh();
        }

        public void OnRejectButtonClick()
        {
            // Reject only reaches the service while Active, but the panel closes in either case.
            if (UserPolice.ActionType == "Active")
            {
                SoundManager.PlayButtonNegative();
                UserService.RejectBribePolice();
            }
            else
            {
                Debug.Log("reject bribe - something went wrong!");
            }

            Close(true);
        }

        public void OnBribeButtonClick()
        {
            if (UserPolice.ActionType == "Active")
            {
                // The cost is checked again at click time, and an unaffordable click does nothing.
                if (UserService.CanSpendCurrency("Coin", UserPolice.BribeCoin))
                {
                    SoundManager.PlayButtonBuy();
                    // BribePolice returns the outcome, and the Refresh right after it shows
                    // whichever state ActionType now holds.
                    bool result = UserService.BribePolice();
                    Refresh();

                    if (result && UserPolice != null && UserPolice.Trader != null)
                    {
                        // The gem reward comes from GeneralConfig and depends on the trader grade.
                        int gem = UserPolice.Trader.TraderGrade == "Normal" ? UserService.GeneralConfig.PoliceSuccessNormalRewardGem : UserService.GeneralConfig.PoliceSuccessPremiumRewardGem;
                        TextSuccessGem.text = gem.ToString();
                    }

                    // The overlay is shown, then initialised with the success or fail message for
                    // this outcome.
                    ViewManager.PoliceOverlayView.Show(true);

                    if (result)
                    {
                        ViewManager.PoliceOverlayView.Init(UserService.GetNpcText("PoliceBriberySuccess", 0));
                    }
                    else
                    {
                        ViewManager.PoliceOverlayView.Init(UserService.GetNpcText("PoliceBriberyFail", 0));
                    }
                }
            }
            else
            {
                Debug.Log("bribe - something went wrong!");
            }

        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);
        }

        public override void Close(bool transition = true)
        {
            // Only an encounter that is no longer Active is confirmed to the service.
            if (UserPolice.ActionType != "Active")
            {
                UserService.ConfirmPolice();
            }
            ClearDisposables();
            base.Close(transition);
        }
    }
}
