/*
 * Mirrors the player's shared state into the game's on-screen overlay: currencies, buffs, news,
 * trader offers, police, mail, tap events and store bundles. Init must run once the user data is
 * initialised. It captures the UserService objects and registers each property subscription
 * through AddDisposable, and most subscriptions are followed at once by a call to their handler so
 * the widgets start in sync. The handlers only toggle, fill and animate widgets, while click
 * handlers open panels through ViewManager or call UserService. A coroutine repaints the buff text
 * every 0.2 seconds, and purchase callbacks pass bundle rewards to EarnAndPlayBundleAnimation,
 * which sets flags that BundleAnimation plays back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Melsatra;
using Melsatra.LogService;
using IXNETEC.Business;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class HUDView : BaseView
    {
        /// <summary>
        /// Service objects captured in Init from UserService; they are the sources the property
        /// subscriptions watch.
        /// </summary>
        public UserData UserData { get; set; }
        public UserSkill CoinTap { get; set; }
        public UserTapEvent UserTapEvent { get; set; }
        public UserPolice UserPolice { get; set; }
        public UserMail UserMail { get; set; }
        public UserDecorationTrader UserDecorationTrader { get; set; }
        public UserRecommendTrader UserRecommendTrader { get; set; }
        public UserStoreProductBundle UserStoreProductBundle { get; set; }
        public UserTutorial FinishDialog { get; set; }
        public Text CoinText;
        public Text GemText;
        public Text LearningText;
        public GameObject AchievementNotice;
        public Text HeadlineText;
        public GameObject AchievementBlock;
        public GameObject SettingBlock;
        public GameObject TopLeftContainer;
        public Button PoliceButton;
        public Button TraderBuyButton;
        public Image TraderBuyHead;
        public Image TraderBuyBody;
        public Button TraderSellButton;
        public Image TraderSellHead;
        public Image TraderSellBody;
        public Button DecorationOfferButton;
        public Button RecommendTraderButton;
        public Image RecommendTraderHead;
        public Image RecommendTraderBody;
        public Button MailButton;
        public RectTransform MailIcon;
        public Button OfflineVaultButton;
        public RectTransform OfflineVaultIcon;
        public Button BundleButton;
        public Text BundleRemainTimeText;
        public Text BuffText;
        public LayoutGroup SkillButtonGird;
        public GameObject SkillButtonPrefab;
        public GameObject TapEventActiveContainer;
        public Image TapEventProgress;
        public Text TapEventText;
        public Text TapEventCoinText;
        public GameObject TapEventCompleteContainer;
        public Text SuccessText;
        public Text FailText;
        /// <summary>
        /// Filled in Init with one button per active player skill; that assignment replaces the
        /// list rather than appending to it.
        /// </summary>
        public List<HUDSkillButtonView> List = new List<HUDSkillButtonView>();
        public GameObject BgOverlay;
        public TapButtonNew TapButton;
        public Button OrgTapButton;
        public TranslateTextObject[] TranslateTextList;
        /// <summary>
        /// Extra scroll distance past the headline's own width; it enters both the end position and
        /// the duration of the scroll in OnCurrentNewsRecordChanged.
        /// </summary>
        private float HEADLINE_OFFSET_X = 200;
        /// <summary>
        /// Cached in Init; UpdateBuffTextPosition does nothing until then.
        /// </summary>
        private RectTransform _buffTextRectTransform;
        /// <summary>
        /// True while the top-left controls are greyed out, so UpdatePlayerDisabled applies the
        /// lock and the restore only once per transition.
        /// </summary>
        private bool _playerDisabled;
        /// <summary>
        /// Looping colour tween on the tap event progress bar; it is killed on every tap event
        /// state change.
        /// </summary>
        private Tweener _tapEventTweener;
        /// <summary>
        /// Headline scroll tween; it is killed before a new headline starts, or when the language
        /// is not English.
        /// </summary>
        private Tweener _tweener;
        /// <summary>
        /// Volumes saved when an ad video starts and put back when it finishes.
        /// </summary>
        private float _originalMusicVolume;
        private float _originalSoundVolume;
        /// <summary>
        /// Bundle reward flags written by EarnAndPlayBundleAnimation and read later by
        /// BundleAnimation; a trader id of 0 means the bundle grants no trader.
        /// </summary>
        private int _bundleTraderId;
        /// <summary>
        /// Whether the bundle's trader was already owned before the bundle was granted.
        /// </summary>
        private bool _duplicatedTrader;
        private bool _bundleWithGem;
        private bool _bundleWithLearning;
        private bool _bundleWithCoin;

        /// <summary>
        /// Reapplies localised strings to every registered text object that has a Text, looking
        /// each one up by its TextValue. On a non-English language it stops the headline scroll,
        /// clears the current news record and blanks the headline, because
        /// OnCurrentNewsRecordChanged shows news only in English.
        /// </summary>
        public void UpdateTranslateText()
        {
            foreach (var textObject in TranslateTextList)
            {
                if (textObject.TranslateText != null)
                {
                    textObject.TranslateText.text = UserService.GetTranslatedMessage(textObject.TextValue);
                }
            }

            UpdateBuffText();
            
            if (!UserService.IsEnglish())
            {
                if (_tweener != null)
                {
                    _tweener.Kill();
                    _tweener = null;
                }
                UserService.ClearCurrentNewsRecord();
                HeadlineText.text = string.Empty;
            }
        }
        
        public void Init()
        {
            UserData = UserService.UserData;
            // Returns before any subscription is made, so an uninitialised user leaves the view
            // unwired until Init is called again.
            if (!UserData.Inited) return;

            // Skills
            CoinTap = UserService.CoinTap;

            // UserData.UserGem
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.UserGem, OnUserGemChanged));
            // UserData.UserLearning
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.UserLearning,
                OnUserLearningChanged));
            // Calls the handlers right after subscribing, so the labels show the current values
            // instead of waiting for the first change.
            OnUserGemChanged();
            OnUserLearningChanged();
            
            // UserPlayer.ActionType
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserPlayer, () => UserService.UserPlayer.ActionType,
                OnUserPlayerActionTypeChanged));
            
            // UserPolice
            UserPolice = UserService.UserPolice;
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPolice, () => UserPolice.ActionType,
                OnUserPoliceActionTypeChanged));
            // This handler also runs UpdatePlayerDisabled, so the lock state is set up here even
            // though the player action subscription above has no immediate call.
            OnUserPoliceActionTypeChanged();
            
            // BuyRecommendButton
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.BuyRecommendInvestment,
                OnBuyRecommendInvestmentChanged));
            // SellRecommendButton
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.SellRecommendInvestment,
                OnSellRecommendInvestmentChanged));
            // Shows or hides both recommendation buttons for any recommendation already present at
            // start.
            OnBuyRecommendInvestmentChanged();
            OnSellRecommendInvestmentChanged();

            // UserMail
            UserMail = UserService.UserMail;
            // The immediate call also plays the mail effect if a mail is already present at start.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserMail, () => UserMail.ActionType, OnMailActionTypeChanged));
            OnMailActionTypeChanged();

            // UserDecorationTrader
            UserDecorationTrader = UserService.UserDecorationTrader;
            AddDisposable(PropertyWeakSubscription.Subscribe(UserDecorationTrader, () => UserDecorationTrader.ActionType,
                OnDecorationTraderActionTypeChanged));
            OnDecorationTraderActionTypeChanged();

            // UserRecommendTrader
            UserRecommendTrader = UserService.UserRecommendTrader;
            AddDisposable(PropertyWeakSubscription.Subscribe(UserRecommendTrader, () => UserRecommendTrader.ActionType,
                OnRecommendTraderActionTypeChanged));
            OnRecommendTraderActionTypeChanged();

            // UserData.OfflineVaultCoin
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.OfflineVaultCoin,
                OnOfflineVaultCoinChanged));
            // Shows the vault button at start when stored coin is waiting.
            OnOfflineVaultCoinChanged();
            
            // UserTapEvent
            UserTapEvent = UserService.UserTapEvent;
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTapEvent, () => UserTapEvent.ActionType,
                OnTapEventActionTypeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTapEvent, () => UserTapEvent.ActionRemainTime,
                OnTapEventActionRemainTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTapEvent, () => UserTapEvent.Amount,
                OnTapEventAmountChanged));
            
            // Player Skills
            List = UserService.PlayerSkillList.Where(x =>
            {
                return UserService.IsActivePlayerSkill(x);
            }).Select(x =>
                    {
                        return CreateSkillButtonView(x);
                    })
                    .ToList();

            // UserData.HasAchievementReward
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.HasAchievementReward,
                OnHasAchievementRewardChanged));
            // Syncs the achievement badge with the current reward flag.
            OnHasAchievementRewardChanged();

            // UserData.CurrentNewsRecord
            AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.CurrentNewsRecord,
                OnCurrentNewsRecordChanged));
            // OnCurrentNewsRecordChanged is not called directly. The headline starts only when the
            // news record property changes after this call.
            UserService.AssignGameStartNews();

            // UserData.BecomeTrillionaire
            if (!UserData.BecomeTrillionaire)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(UserData, () => UserData.BecomeTrillionaire,
                    OnBecomeTrillionaireChanged));
            }

            // Cached before the coroutine starts and before any UpdateBuffTextPosition call can
            // use it.
            _buffTextRectTransform = BuffText.GetComponent<RectTransform>();
            StartCoroutine(UpdateBuffText());
            
            UserStoreProductBundle = UserService.GetAvailableUserStoreProductBundle();
            // RemainTime and Purchased both feed one handler, which refreshes the countdown and
            // hides the button on expiry or purchase. With no available bundle the button is
            // hidden outright.
            if (UserStoreProductBundle != null)
            {
                // UserStoreProductBundle.RemainTime
                AddDisposable(PropertyWeakSubscription.Subscribe(UserStoreProductBundle, () => UserStoreProductBundle.RemainTime,
                    OnStoreProductBundleRemainTimeChanged));
                // UserStoreProductBundle.Purchased
                AddDisposable(PropertyWeakSubscription.Subscribe(UserStoreProductBundle, () => UserStoreProductBundle.Purchased,
                    OnStoreProductBundleRemainTimeChanged));
                OnStoreProductBundleRemainTimeChanged();
            }
            else
            {
                BundleButton.gameObject.SetActive(false);
            }
            
            // Runs after the bundle setup because UpdateTutorialBlock reads UserStoreProductBundle
            // to decide whether the bundle button is visible.
            SubscribeTutorial();
            ToggleBgOverlay(false);
            InitSDK();
            InitIAP();

            // The new tap button reports both press and release; the old tap button is hidden.
            TapButton.SetCallback(OnTapButtonPointerUp, OnTapButtonPointerDown);
            TapButton.gameObject.SetActive(true);
            OrgTapButton.gameObject.SetActive(false);

            // Runs last so the translated texts and the headline state reflect the current
            // language after everything else is set.
            UpdateTranslateText();
            Debug.Log("unique identifier: " + SystemInfo.deviceUniqueIdentifier);
        }

        /// <summary>
        /// Sets the anchor's bottom at 0.42 of the parent height when the panel is up and 0.18
        /// otherwise. Zeroing offsetMin.y puts the text's bottom edge exactly on that anchor while
        /// keeping the horizontal offset.
        /// </summary>
        public void UpdateBuffTextPosition(bool togglePanelUp)
        {
            if (_buffTextRectTransform != null)
            {
                _buffTextRectTransform.anchorMin = new Vector2(0.5f, togglePanelUp ? 0.42f : 0.18f);
                _buffTextRectTransform.offsetMin = new Vector2(_buffTextRectTransform.offsetMin.x, 0);
            }
        }

        /// <summary>
        /// Endless coroutine that rebuilds the buff text every 0.2 seconds from buffs with time
        /// left, one line per buff. Buff types not listed add no line, so having no matching buffs
        /// blanks the text.
        /// </summary>
        private IEnumerator UpdateBuffText()
        {
            while (true)
            {
                string text = string.Empty;
                foreach (var userBuff in UserService.UserBuffList.Where(x => x.RemainTime > 0))
                {
                    switch (userBuff.BuffType)
                    {
                        case "MajorTrade":
                            // Amount is a fraction: 0.25 is shown as 25%.
                            text += (string.Format(UserService.GetTranslatedMessage("Increase all coins per tap by {0}%  {1}s"), userBuff.Amount * 100,
                                     userBuff.RemainTime)) + "\n";
                            break;
                        case "CoinHold":
                            text += (string.Format(UserService.GetTranslatedMessage("buff - Power of Holding  {0}"),
                                     Converters.UnitTimerText(userBuff.RemainTime))) + "\n";
                            break;
                        case "AutomatedTrading":
                            // Earnings per second are the buff amount times the CoinTap upgrade
                            // amount, truncated: 1.5 × 7 = 10.5 is shown as 10.
                            text += (string.Format(UserService.GetTranslatedMessage("Performs {0} coin earnings per second  {1}s"),
                                     (int)(userBuff.Amount * UserService.CoinTap.CurrentSkillUpgrade.Amount), userBuff.RemainTime)) + "\n";
                            break;
                    }
                }

                BuffText.text = text;
                // Polled on every tick, so this tutorial step is checked every 0.2 seconds.
                UserService.CheckFinishTutorial("CoinTapHint");
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Subscribes to the FinishDialog tutorial only while it is unfinished, then applies the
        /// block state once. If the tutorial is already finished, only that single update runs.
        /// </summary>
        public void SubscribeTutorial()
        {
            FinishDialog = UserService.GetUserTutorial("FinishDialog");
            if (FinishDialog.ActionType != "Finished")
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(FinishDialog, () => FinishDialog.ActionType,
                    UpdateTutorialBlock));
            }
            UpdateTutorialBlock();
        }

        /// <summary>
        /// SetParent keeps world scale by default, so the local scale is reset to one to give the
        /// button its prefab size inside the grid.
        /// </summary>
        public HUDSkillButtonView CreateSkillButtonView(UserSkill userSkill)
        {
            //Spawn Skill Button
            GameObject obj = Instantiate(SkillButtonPrefab);
            obj.transform.SetParent(SkillButtonGird.transform);
            obj.transform.localScale = Vector3.one;
            HUDSkillButtonView skillButtonView = obj.GetComponent<HUDSkillButtonView>();
            skillButtonView.Init(userSkill);
            return skillButtonView;
        }

        /// <summary>
        /// The achievement and setting blocks stay active until the FinishDialog tutorial is
        /// finished. The bundle button shows only when a bundle exists, has time left and the
        /// tutorial is done.
        /// </summary>
        public void UpdateTutorialBlock()
        {
            AchievementBlock.SetActive(FinishDialog.ActionType != "Finished");
            SettingBlock.SetActive(FinishDialog.ActionType != "Finished");
            
            // This is the only place in the view that turns the bundle button on.
            BundleButton.gameObject.SetActive(UserStoreProductBundle != null && UserStoreProductBundle.RemainTime > 0 &&
                                              FinishDialog.ActionType == "Finished");
        }

        /// <summary>
        /// Coin text is refreshed every physics step instead of through a subscription; the null
        /// check covers frames before Init.
        /// </summary>
        public void FixedUpdate()
        {
            if (UserData != null)
            {
                CoinText.text = Converters.ShortenNumberText(UserData.UserCoin);
            }
        }

        void Update()
        {
            // Unity also reports the Android back button as Escape, so both keys go to
            // ViewManager's back handling.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ViewManager.BackButtonClick();
            }
        }

        public void OnUserGemChanged()
        {
            GemText.text = Converters.ShortenNumberText(UserData.UserGem);
        }

        public void OnUserLearningChanged()
        {
            LearningText.text = Converters.ShortenNumberText(UserData.UserLearning);
        }

        public void OnUserPlayerActionTypeChanged()
        {
            UpdatePlayerDisabled();
        }
        
        public void OnUserPoliceActionTypeChanged()
        {
            // The police button shows for Active, BribeSuccess and BribeFail; any other state
            // hides it.
            PoliceButton.gameObject.SetActive(UserPolice.ActionType == "Active" ||
                                              UserPolice.ActionType == "BribeSuccess" ||
                                              UserPolice.ActionType == "BribeFail");
            UpdatePlayerDisabled();
        }
        
        /// <summary>
        /// Locks the top-left controls while the player is not Idle or the police are active, and
        /// restores them once both conditions clear. The first block runs only when unlocked and
        /// the second only when locked, so repeated calls in the same state change nothing. During
        /// the lock, objects whose name contains "Police" keep working. The restore enables every
        /// button and whitens every image, including inactive children because of the true
        /// argument.
        /// </summary>
        public void UpdatePlayerDisabled()
        {
            if (!_playerDisabled)
            {
                if (UserService.UserPlayer.ActionType != "Idle" ||
                    UserService.IsUserPoliceActive())
                {
                    _playerDisabled = true;
                    // disable button
                    foreach (Button tlButton in TopLeftContainer.GetComponentsInChildren<Button>(true))
                    {
                        if (!tlButton.gameObject.name.Contains("Police"))
                        {
                            // Only the Button component is disabled; the object stays visible.
                            tlButton.enabled = false;
                        }
                    }

                    // set image to grey
                    foreach (Image tlImage in TopLeftContainer.GetComponentsInChildren<Image>(true))
                    {
                        if (!tlImage.gameObject.name.Contains("Police"))
                        {
                            tlImage.canvasRenderer.SetColor(Color.grey);
                        }
                    }

                    // The notice panel is closed when the lock begins.
                    ViewManager.CloseNoticeButtonPanel();
                }
            }
            
            if (_playerDisabled && UserService.UserPlayer.ActionType == "Idle" &&
                !UserService.IsUserPoliceActive())
            {
                _playerDisabled = false;
                // enable topLeftContainer children
                foreach (Button tlButton in TopLeftContainer.GetComponentsInChildren<Button>(true))
                {
                    tlButton.enabled = true;
                }
                
                foreach (Image tlImage in TopLeftContainer.GetComponentsInChildren<Image>(true))
                {
                    tlImage.canvasRenderer.SetColor(Color.white);
                }
            }
        }

        /// <summary>
        /// Shows the buy recommendation button with the portrait of the trader at the investment's
        /// spot; a null recommendation hides it. When the BuyRecommendButton tutorial starts here,
        /// all open panels are closed.
        /// </summary>
        public void OnBuyRecommendInvestmentChanged()
        {
            if (UserData.BuyRecommendInvestment != null)
            {
                TraderBuyButton.gameObject.SetActive(true);
                var userTrader = UserService.GetUserTraderBySpot(UserData.BuyRecommendInvestment.Spot);
                TraderBuyHead.sprite = ViewManager.GetHeadSprite(userTrader.Trader);
                TraderBuyBody.sprite = ViewManager.GetBodySprite(userTrader.Trader);

                if (TraderBuyHead.sprite != null)
                {
                    TraderBuyHead.SetNativeSize();
                    // SetNativeSize sizes the rect to the sprite, then the image is shifted by the
                    // gap between the texture centre and the sprite pivot. For example, width 100,
                    // height 80 and pivot (50, 0) give (0, 40), and the body below is lowered a
                    // further 12, giving (0, 28).
                    TraderBuyHead.rectTransform.anchoredPosition = new Vector2(
                        TraderBuyHead.sprite.textureRect.width / 2f - TraderBuyHead.sprite.pivot.x,
                        TraderBuyHead.sprite.textureRect.height / 2f - TraderBuyHead.sprite.pivot.y);
                }

                if (TraderBuyBody.sprite != null)
                {
                    TraderBuyBody.SetNativeSize();
                    TraderBuyBody.rectTransform.anchoredPosition = new Vector2(
                        TraderBuyBody.sprite.textureRect.width / 2f - TraderBuyBody.sprite.pivot.x,
                        TraderBuyBody.sprite.textureRect.height / 2f - TraderBuyBody.sprite.pivot.y - 12f);
                }
                
                // tutorial
                if (UserService.CheckStartTutorial("BuyRecommendButton"))
                {
                    ViewManager.CloseAllPanel();
                }
            }
            else
            {
                TraderBuyButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same as the buy recommendation handler, using the sell recommendation, its own sprites
        /// and the SellRecommendButton tutorial.
        /// </summary>
        public void OnSellRecommendInvestmentChanged()
        {
            if (UserData.SellRecommendInvestment != null)
            {
                TraderSellButton.gameObject.SetActive(true);
                var userTrader = UserService.GetUserTraderBySpot(UserData.SellRecommendInvestment.Spot);
                TraderSellHead.sprite = ViewManager.GetHeadSprite(userTrader.Trader);
                TraderSellBody.sprite = ViewManager.GetBodySprite(userTrader.Trader);

                if (TraderSellHead.sprite != null)
                {
                    TraderSellHead.SetNativeSize();
                    TraderSellHead.rectTransform.anchoredPosition = new Vector2(
                        TraderSellHead.sprite.textureRect.width / 2f - TraderSellHead.sprite.pivot.x,
                        TraderSellHead.sprite.textureRect.height / 2f - TraderSellHead.sprite.pivot.y);
                }

                if (TraderSellBody.sprite != null)
                {
                    TraderSellBody.SetNativeSize();
                    TraderSellBody.rectTransform.anchoredPosition = new Vector2(
                        TraderSellBody.sprite.textureRect.width / 2f - TraderSellBody.sprite.pivot.x,
                        TraderSellBody.sprite.textureRect.height / 2f - TraderSellBody.sprite.pivot.y - 12f);
                }
                
                // tutorial
                if (UserService.CheckStartTutorial("SellRecommendButton"))
                {
                    ViewManager.CloseAllPanel();
                }
            }
            else
            {
                TraderSellButton.gameObject.SetActive(false);
            }
        }

        public void OnDecorationTraderActionTypeChanged()
        {
            // Only the Active state shows the decoration offer.
            DecorationOfferButton.gameObject.SetActive(UserDecorationTrader.ActionType == "Active");
        }

        /// <summary>
        /// Portraits are loaded only while Active, so a hidden button keeps its last sprites.
        /// </summary>
        public void OnRecommendTraderActionTypeChanged()
        {
            RecommendTraderButton.gameObject.SetActive(UserRecommendTrader.ActionType == "Active");

            if (UserRecommendTrader.ActionType == "Active")
            {
                RecommendTraderHead.sprite = ViewManager.GetHeadSprite(UserRecommendTrader.Trader);
                RecommendTraderBody.sprite = ViewManager.GetBodySprite(UserRecommendTrader.Trader);

                if (RecommendTraderHead.sprite != null)
                {
                    RecommendTraderHead.SetNativeSize();
                    RecommendTraderHead.rectTransform.anchoredPosition = new Vector2(
                        RecommendTraderHead.sprite.textureRect.width / 2f - RecommendTraderHead.sprite.pivot.x,
                        RecommendTraderHead.sprite.textureRect.height / 2f - RecommendTraderHead.sprite.pivot.y);
                }

                if (RecommendTraderBody.sprite != null)
                {
                    RecommendTraderBody.SetNativeSize();
                    RecommendTraderBody.rectTransform.anchoredPosition = new Vector2(
                        RecommendTraderBody.sprite.textureRect.width / 2f - RecommendTraderBody.sprite.pivot.x,
                        RecommendTraderBody.sprite.textureRect.height / 2f - RecommendTraderBody.sprite.pivot.y - 12f);
                }
            }
        }
        
        public void OnMailActionTypeChanged()
        {
            // The mail effect plays at the player's spot every time this handler sees Present,
            // including the call from Init.
            if (UserMail.ActionType == "Present")
            {
                EffectManager.PopMailEffect(ViewManager.CharacterListView.PlayerSpot.transform.position);
            }
            
            MailButton.gameObject.SetActive(UserMail.ActionType == "Present");
        }

        public void OnOfflineVaultCoinChanged()
        {
            // Visible only when stored coin is positive; zero hides it.
            OfflineVaultButton.gameObject.SetActive(UserData.OfflineVaultCoin > 0);
        }

        /// <summary>
        /// Maps the tap event state onto the active and complete containers. The previous colour
        /// loop is killed first so loops don't stack across state changes. After the switch, the
        /// timer and fill are refreshed, so every state change also resyncs them.
        /// </summary>
        public void OnTapEventActionTypeChanged()
        {
            if (_tapEventTweener != null)
            {
                _tapEventTweener.Kill();
                _tapEventTweener = null;
            }
            
            switch (UserTapEvent.ActionType)
            {
                case "Active":
                    TapEventActiveContainer.SetActive(true);
                    TapEventActiveContainer.GetComponent<CanvasGroup>().alpha = 1;
                    TapEventProgress.color = Color.white;
                    // Loops forever between white and green, 0.5 seconds each way, with linear
                    // easing.
                    _tapEventTweener = TapEventProgress.DOColor(Color.green, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                    TapEventCoinText.text = UserService.GetTranslatedMessage("Earn") + " " + UserTapEvent.RequireAmount + "!";
                    break;
                case "Complete":
                    UserService.CheckFinishTutorial("TapEventHint");
                    // Fades the active panel to 0.01 over 0.2 seconds and deactivates it in the
                    // callback; it stays active during the fade, so the timer text still updates.
                    TapEventActiveContainer.GetComponent<CanvasGroup>()
                        .DOFade(0.01f, 0.2f)
                        .OnComplete(() => { TapEventActiveContainer.SetActive(false); });
                    TapEventCompleteContainer.SetActive(true);
                    TapEventCompleteContainer.GetComponent<CanvasGroup>().alpha = 1;

                    // Music stops before the result sound plays.
                    SoundManager.StopMusic();
                    
                    // fail
                    if (UserTapEvent.Amount < UserTapEvent.RequireAmount)
                    {
                        SoundManager.Play("sfx_investor_fail");
                        SuccessText.gameObject.SetActive(false);
                        FailText.gameObject.SetActive(true);
                        var textRT = FailText.GetComponent<RectTransform>();
                        // The fail text starts 40 units up and, after 0.1 seconds, drops to rest
                        // with a bounce over 0.6 seconds.
                        textRT.anchoredPosition = new Vector2(0, 40);
                        var sequence = DOTween.Sequence();
                        sequence.AppendInterval(0.1f);
                        sequence.Append(textRT.DOAnchorPos(Vector2.zero, 0.6f).SetEase(Ease.OutBounce, 5));
                        sequence.Play();
                    }
                    // success
                    else
                    {
                        SoundManager.Play("sfx_investor_success");
                        SuccessText.gameObject.SetActive(true);
                        FailText.gameObject.SetActive(false);
                        // After a 0.1-second delay, the success text grows from 0.1 to 0.8 in 0.3
                        // seconds, then to 1 in another 0.3 seconds.
                        SuccessText.transform.localScale = Vector3.one * 0.1f;
                        var sequence = DOTween.Sequence();
                        sequence.AppendInterval(0.1f);
                        sequence.Append(SuccessText.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutBack, 10));
                        sequence.Append(SuccessText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 5));
                        sequence.Play();
                    }
                    
                    break;
                case "LeaveTransition":
                    // Only fades out the result panel; the active container was already hidden on
                    // Complete.
                    TapEventCompleteContainer.GetComponent<CanvasGroup>()
                            .DOFade(0.01f, 0.2f)
                            .OnComplete(() => { TapEventCompleteContainer.SetActive(false); });
                    break;
                default:
                    // Any other state hides both containers and empties the bar.
                    TapEventActiveContainer.SetActive(false);
                    TapEventCompleteContainer.SetActive(false);
                    TapEventProgress.fillAmount = 0;
                    break;
            }

            OnTapEventActionRemainTimeChanged();
            OnTapEventAmountChanged();
        }

        public void OnTapEventActionRemainTimeChanged()
        {
            // activeSelf checks the container's own flag, so the text updates even when a parent
            // is inactive and stops while the container is hidden. A value of 12 shows "12s".
            if (TapEventActiveContainer.activeSelf)
            {
                TapEventText.text = UserTapEvent.ActionRemainTime + "s";
            }
        }

        public void OnTapEventAmountChanged()
        {
            // Float division: 30 of 120 gives a fill of 0.25. This runs even while the containers
            // are hidden.
            TapEventProgress.fillAmount = (float)UserTapEvent.Amount / (float)UserTapEvent.RequireAmount;
        }

        /// <summary>
        /// Updates the countdown on every change and hides the button at exactly 0 or once
        /// purchased. Showing the button is left to UpdateTutorialBlock.
        /// </summary>
        public void OnStoreProductBundleRemainTimeChanged()
        {
            if (UserStoreProductBundle != null)
            {
                BundleRemainTimeText.text = Converters.UnitTimerText(UserStoreProductBundle.RemainTime);
                if (UserStoreProductBundle.RemainTime == 0 || UserStoreProductBundle.Purchased)
                {
                    BundleButton.gameObject.SetActive(false);
                }
            }
        }

        public void OnHasAchievementRewardChanged()
        {
            // The badge follows the reward flag directly.
            AchievementNotice.SetActive(UserData.HasAchievementReward);
        }

        /// <summary>
        /// Builds the scrolling headline from the current news record. A null record does nothing
        /// and leaves any running scroll alone. On a non-English language the record is cleared and
        /// no headline is shown. The player name and investment amount placeholders are always
        /// replaced; the trader, decoration and investment placeholders are replaced only when
        /// their lookups return something.
        /// </summary>
        public void OnCurrentNewsRecordChanged()
        {
            if (UserData.CurrentNewsRecord != null)
            {
                if (_tweener != null)
                {
                    _tweener.Kill();
                    _tweener = null;
                }
        
                if (!UserService.IsEnglish())
                {
                    UserService.ClearCurrentNewsRecord();
                    return;
                }

                string message = UserData.CurrentNewsRecord.News.Description;
                message = message.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
                var trader = UserService.GetTrader(UserData.CurrentNewsRecord.TraderId);
                if (trader != null)
                {
                    message = message.Replace("[TRADER_NAME]", trader.Name);
                }

                var decoration = UserService.GetDecoration(UserData.CurrentNewsRecord.DecorationId);
                if (decoration != null)
                {
                    message = message.Replace("[DECORATION_NAME]", decoration.Name);
                }

                var playerInvestment = UserService.GetPlayerInvestment(UserData.CurrentNewsRecord.InvestmentId);
                if (playerInvestment != null)
                {
                    message = message.Replace("[INVESTMENT_NAME]", playerInvestment.InvestmentName);
                }
        
                message = message.Replace("[INVESTMENT_AMOUNT]", UserData.CurrentNewsRecord.InvestmentAmount.ToString());
                // Blue is used when there is no investment or the price factor is zero, and red
                // when the factor is negative. A positive factor with an investment keeps the
                // text's default colour.
                if (playerInvestment == null || UserData.CurrentNewsRecord.News.PriceChangeFactor == 0)
                {
                    // common news (blue)
                    message = "<color=#35ddff>" + message + "</color>";
                }
                else if (UserData.CurrentNewsRecord.News.PriceChangeFactor < 0)
                {
                    // bad news (red)
                    message = "<color=#f63f2b>" + message + "</color>";
                }
        
                HeadlineText.text = message;
                // Forces a layout pass so GetWidth reflects the new text before the scroll
                // distance is computed.
                Canvas.ForceUpdateCanvases();
                HeadlineText.rectTransform.localPosition = new Vector3(0, -12, 0);
                // Scrolls from x 0 to minus (width + 200) at a steady 20 units per second: a width
                // of 600 gives a target of −800 and a duration of (600 + 200) / 20 = 40 seconds.
                // On completion the record is cleared and the next one assigned; when that changes
                // CurrentNewsRecord, the subscription runs this method again.
                _tweener = DOTween.To(
                        () => HeadlineText.rectTransform.localPosition,
                        x => HeadlineText.rectTransform.localPosition = x,
                        new Vector3(-HeadlineText.rectTransform.GetWidth() - HEADLINE_OFFSET_X, -12, 0),
                        (HeadlineText.rectTransform.GetWidth() + HEADLINE_OFFSET_X) / 20)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        UserService.ClearCurrentNewsRecord();
                        UserService.AssignCurrentNewsRecord();
                    });
            }
        }

        /// <summary>
        /// Closes every panel before showing the trillionaire panel, with Show called before Init
        /// as in the other panel openings.
        /// </summary>
        public void OnBecomeTrillionaireChanged()
        {
            ViewManager.CloseAllPanel();
            ViewManager.TrillionairePanelView.Show(true);
            ViewManager.TrillionairePanelView.Init();
        }

        #region Event Handlers

        public void OnSettingButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SettingPanelView.Show(true);
            ViewManager.SettingPanelView.Init();
        }

        public void OnAchievementButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            ViewManager.AchievementMenuPanelView.Show(true);
            ViewManager.AchievementMenuPanelView.Init();
        }

        /// <summary>
        /// The click sound plays even when the news panel stays closed because the FinishDialog
        /// tutorial is not finished.
        /// </summary>
        public void OnNewsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            if (UserService.IsTutorialFinished("FinishDialog"))
            {
                ViewManager.NewsMenuPanelView.Show(true);
                ViewManager.NewsMenuPanelView.Init();    
            }
        }

        public void OnGiveUpButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.GiveUpTapEvent();
        }

        public void OnPoliceButtonClick()
        {
            ViewManager.PolicePanelView.Show(true);
            ViewManager.PolicePanelView.Init();
        }

        /// <summary>
        /// During the BuyRecommendButton tutorial, a click advances the tutorial to
        /// TraderInvestmentDialog instead of opening the panel. Otherwise it opens the investment
        /// panel with the buy recommendation.
        /// </summary>
        public void OnTraderBuyRecommendButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            if (UserService.IsTutorialStarted("BuyRecommendButton"))
            {
                UserService.CheckFinishTutorial("BuyRecommendButton");
                UserService.CheckStartTutorial("TraderInvestmentDialog");
            }
            else
            {
                ViewManager.TraderInvestmentPanelView.Show(true);
                ViewManager.TraderInvestmentPanelView.Init(UserData.BuyRecommendInvestment);
            }
        }

        /// <summary>
        /// Finishes the sell tutorial step if it was started, and always opens the panel with the
        /// sell recommendation.
        /// </summary>
        public void OnTraderSellRecommendButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            if (UserService.IsTutorialStarted("SellRecommendButton"))
            {
                UserService.CheckFinishTutorial("SellRecommendButton");
            }
            
            ViewManager.TraderInvestmentPanelView.Show(true);
            ViewManager.TraderInvestmentPanelView.Init(UserData.SellRecommendInvestment);
        }

        public void OnDecorationOfferButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.BuyDecorationPanelView.Show(true);
            ViewManager.BuyDecorationPanelView.Init(UserDecorationTrader.Decoration);
        }

        public void OnRecommendTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.RecommendTraderPanelView.Show(true);
            ViewManager.RecommendTraderPanelView.Init(UserRecommendTrader.Trader);
        }

        public void OnMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The panel opens only while a mail is Present; otherwise only the sound plays.
            if (UserMail.ActionType == "Present")
            {
                ViewManager.MailRewardPanelView.Show(true);
                ViewManager.MailRewardPanelView.Init();
            }
        }

        /// <summary>
        /// The panel shows the vault amount read before CollectOfflineVaultCoin is called, so the
        /// figure shown is what this click collects.
        /// </summary>
        public void OnOfflineVaultButtonClick()
        {
            ViewManager.EarnCurrencyPanelView.Show(true);
            ViewManager.EarnCurrencyPanelView.Init("Coin", UserData.OfflineVaultCoin, EarnType.Others);
            UserService.CollectOfflineVaultCoin();
            EffectManager.MassiveCoinEffect();
        }

        /// <summary>
        /// Opens the panel for the bundle captured in Init.
        /// </summary>
        public void OnBundleButtonClick()
        {
            ViewManager.StoreProductBundlePanelView.Show(true);
            ViewManager.StoreProductBundlePanelView.Init(UserStoreProductBundle);
        }

        #endregion

        /// <summary>
        /// Each press sets finger-down, activates the CoinTap skill and counts one learning tap;
        /// release only clears finger-down.
        /// </summary>
        public void OnTapButtonPointerDown()
        {
            UserService.UpdateFingerDown(true);
            UserService.ActivePlayerSkill(CoinTap);
            UserService.UpdateLearningTapCount();
        }

        public void OnTapButtonPointerUp()
        {
            UserService.UpdateFingerDown(false);
        }

        public void ToggleBgOverlay(bool flag)
        {
            BgOverlay.SetActive(flag);
        }

        /// <summary>
        /// Resolves the ad service; if none is registered, nothing is subscribed. The availability
        /// callback ignores its arguments and asks the service again, passing the result to
        /// UserService. Availability is also queried once right away.
        /// </summary>
        public void InitSDK()
        {
            AdColonyService adColonyService = null;
            SC.TryResolve(out adColonyService);
            if (adColonyService != null)
            {
                Debug.Log("Subscribe adcolony events.");
                var v4vcAvailable = false;
                adColonyService.AddOnAdAvailabilityChange(delegate (bool available, string zoneId)
                {
                    v4vcAvailable = adColonyService.IsV4VCAvailable();
                    Debug.Log($"OnAdAvailabilityChange - V4VC available: {v4vcAvailable}");
                    UserService.UpdateAdsEnabled(v4vcAvailable);
                });
                adColonyService.AddOnVideoStarted(() =>
                {
                    // Volumes are saved before being lowered and put back on finish. A time scale
                    // of 0 pauses scaled-time waits, including the buff coroutine's
                    // WaitForSeconds, until the video ends.
                    _originalMusicVolume = SoundManager.MusicVolume;
                    _originalSoundVolume = SoundManager.SoundVolume;
                    Time.timeScale = 0f;
                    SoundManager.MusicVolume = 0.01f;
                    SoundManager.SoundVolume = 0.01f;
                });
                adColonyService.AddOnVideoFinished((flag) =>
                {
                    Time.timeScale = 1f;
                    SoundManager.MusicVolume = _originalMusicVolume;
                    SoundManager.SoundVolume = _originalSoundVolume;
                });

                v4vcAvailable = adColonyService.IsV4VCAvailable();
                Debug.Log($"AdColony V4VC available: {v4vcAvailable}");
                UserService.UpdateAdsEnabled(v4vcAvailable);
            }
        }

        /// <summary>
        /// Registers purchase callbacks when an IAP service is available. Every success and failure
        /// path clears the store's purchasing flag and logs the result with its outcome.
        /// </summary>
        public void InitIAP()
        {
            IAPService iapService = null;
            SC.TryResolve(out iapService);
            
            if (iapService != null)
            {
                iapService.AddPurchaseSuccessAction((productId, transactionId, receipt) =>
                {
                    var storeProduct = UserService.GetStoreProductByProductId(productId);
                    // Bundle products close the bundle panel and are granted through
                    // EarnAndPlayBundleAnimation. Any other product is credited by its ProductType
                    // and Amount and is counted under the GemsBought stat.
                    if (storeProduct.ProductType == "Bundle")
                    {
                        ViewManager.StoreProductBundlePanelView.Close();
                        EarnAndPlayBundleAnimation();
                        ViewManager.StorePanelView.IsPurchasing = false;
                    }
                    else
                    {
                        UserService.EarnCurrency(storeProduct.ProductType, storeProduct.Amount);
                        EffectManager.MassiveGemEffect();
                        ViewManager.EarnCurrencyPanelView.Show(true);
                        ViewManager.EarnCurrencyPanelView.Init(storeProduct.ProductType, storeProduct.Amount, EarnType.IAP);
                        ViewManager.StorePanelView.IsPurchasing = false;
                        UserService.UpdateStatsAction("GemsBought", storeProduct.Amount);
                    }
                    LogService.Instance.LogIap(productId, transactionId, receipt, true);
                });
                iapService.AddPurchaseFailAction((productId, reason) =>
                {
                    // A failure shows a translated alert and logs the reason as extra data, with
                    // empty transaction and receipt.
                    Debug.Log("purchase fail reason: " + reason);
                    ViewManager.AlertPanelView.Show(true);
                    ViewManager.AlertPanelView.Init(UserService.GetTranslatedMessage("Purchase Fail!\nPlease try again."));
                    ViewManager.StorePanelView.IsPurchasing = false;
                    LogService.Instance.LogIap(productId, string.Empty, string.Empty, false,
                        new Dictionary<string, object>() { { "reason", reason } });
                });
            }
        }

        /// <summary>
        /// Resets the reward flags, scans the bundle's items to set them, then grants the bundle
        /// and starts the animation. Currency types are checked before the trader id, so an item
        /// counts as a trader only if its currency type is none of the three. The last item whose
        /// trader lookup succeeds sets the trader. Ownership is read before
        /// EarnUserStoreProductBundle, so the duplicate flag reflects the state before the grant.
        /// </summary>
        public void EarnAndPlayBundleAnimation()
        {
            _bundleTraderId = 0;
            _bundleWithGem = false;
            _bundleWithLearning = false;
            _bundleWithCoin = false;
            var storeProductBundleList = UserService.GetStoreProductBundleList(UserStoreProductBundle.StoreProductId);
            foreach (var item in storeProductBundleList)
            {
                if (item.CurrencyType == "Gem")
                {
                    _bundleWithGem = true;
                }
                else if (item.CurrencyType == "Coin")
                {
                    _bundleWithCoin = true;
                }
                else if (item.CurrencyType == "Learning")
                {
                    _bundleWithLearning = true;
                }
                else if (item.TraderId > 0)
                {
                    var userTrader = UserService.GetUserTraderByTraderId(item.TraderId);
                    if (userTrader != null)
                    {
                        _bundleTraderId = item.TraderId;
                        _duplicatedTrader = userTrader.IsOwned;
                    }
                }
            }

            UserService.EarnUserStoreProductBundle(UserStoreProductBundle.StoreProductId);

            StartCoroutine(BundleAnimation());
        }

        /// <summary>
        /// Plays once, because the loop body ends in yield break. Each flagged effect is followed
        /// by a 0.3-second wait: gem and learning together play gem, wait 0.3, learning, wait 0.3,
        /// then the trader overlay. The overlay receives GemGetchaDuplicateLearning when the trader
        /// was already owned, and 0 otherwise.
        /// </summary>
        public IEnumerator BundleAnimation()
        {
            while (true)
            {
                if (_bundleWithGem)
                {
                    EffectManager.MassiveGemEffect();
                    yield return new WaitForSeconds(0.3f);
                }

                if (_bundleWithCoin)
                {
                    EffectManager.MassiveCoinEffect();
                    yield return new WaitForSeconds(0.3f);
                }

                if (_bundleWithLearning)
                {
                    EffectManager.MassiveLearningEffect();
                    yield return new WaitForSeconds(0.3f);
                }

                if (_bundleTraderId > 0)
                {
                    var userTrader = UserService.GetUserTraderByTraderId(_bundleTraderId);
                    ViewManager.EarnTraderOverlayView.Show(true);
                    ViewManager.EarnTraderOverlayView.Init(userTrader.Trader, _duplicatedTrader ? UserService.GeneralConfig.GemGetchaDuplicateLearning : 0);
                }
                yield break;
            }
        }
    }
}
