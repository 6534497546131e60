/*
 * Shows one trader spot as a list entry: either an empty slot or a trader with portrait, grade
 * frame, level, earnings, accuracy and an upgrade button. Init stores the spot and calls
 * Resubscribe, which binds to the spot's Show and UserTraderId and to the trader's Level, then
 * redraws. Each level change refreshes the stats, the cost and the upgrade state. Button handlers
 * open the detail or switch panels or spend currency on an upgrade. ScrollTo moves the list so
 * this entry sits near the top.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using DG.Tweening;
using IXNETEC.Business;
using IXNETEC.Models;
using System;
using IXNETEC.Services;
using Random = UnityEngine.Random;


namespace IXNETEC.Views
{
    /// <summary>
    /// List entry for a single trader spot; it keeps its bindings through the base class's
    /// disposable list, so Resubscribe can drop them all at once.
    /// </summary>
    public class TraderElementView : BaseElementView
    {
        /// <summary>
        /// TraderContainer and EmptyButton are toggled together in Resubscribe, so exactly one of
        /// them is active at a time.
        /// </summary>
        public GameObject TraderContainer;
        public GameObject EmptyButton;
        public Image TraderHead;
        public Image TraderBody;
        public Image TraderGradeBg;
        public Image TraderGradeFrame;
        public Text TraderRankText;
        public Text TraderLevelText;
        public Text TraderNameText;
        public Text AccuracyText;
        public Text EarnCoinText;
        public Text UpgradeText;
        public Text UpgradeCostText;
        public Image UpgradeBackground;
        public Button UpgradeButton;
        public Image UpgradeCostIcon;
        public Image StepUpgradeBackground;
        public Text StepUpgradeCoinText;
        public Text StepUpgradeLevelText;
        public GameObject MaxContainer;
        /// <summary>
        /// Must be set before Resubscribe runs, because every binding and null check there reads
        /// it.
        /// </summary>
        public UserTraderSpot UserTraderSpot { get; set; }
        /// <summary>
        /// Cached copy of the spot's trader; it is null when the spot is empty, and OnLevelChanged
        /// reads it without a null check.
        /// </summary>
        public UserTrader UserTrader { get; set; }


        /// <summary>
        /// The spot is assigned before Resubscribe because Resubscribe dereferences it; translated
        /// texts are applied last, once UserTrader is known.
        /// </summary>
        public void Init(UserTraderSpot userTraderSpot)
        {
            UpdateScrollRect();
            this.UserTraderSpot = userTraderSpot;
            Resubscribe();
            UpdateTranslateText();
        }

        /// <summary>
        /// Re-translates the trader name and the level line only when a trader is present, since
        /// OnLevelChanged needs a non-null UserTrader.
        /// </summary>
        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (UserTrader != null)
            {
                TraderNameText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
                OnLevelChanged();
            }
        }

        /// <summary>
        /// Rebuilds all bindings and redraws the entry from the spot's current trader; it is safe
        /// to call again because it starts by clearing the old subscriptions.
        /// </summary>
        public void Resubscribe()
        {
            ClearDisposables();
            AddDisposable(UserTraderSpot.Subscribe(() => UserTraderSpot.Show, OnShowChanged));
            // When a different trader is put into the spot, this runs Resubscribe again, which
            // clears these same subscriptions first so they do not pile up.
            AddDisposable(UserTraderSpot.Subscribe(() => UserTraderSpot.UserTraderId, Resubscribe));
            //UserTrader changed
            if (UserTraderSpot.UserTrader != null)
            {
                UserTrader = UserTraderSpot.UserTrader;
                AddDisposable(UserTrader.Subscribe(() => UserTrader.Level, OnLevelChanged));
                TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
                TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);
                if (TraderHead.sprite != null)
                {
                    TraderHead.SetNativeSize();
                    // After SetNativeSize, the offset is half the texture size minus the pivot, so
                    // the sprite's pivot lands on the anchor; e.g. a 100x200 texture with pivot
                    // (50,20) gets an offset of (0,80).
                    TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
                }
                if (TraderBody.sprite != null)
                {
                    TraderBody.SetNativeSize();
                    // Same pivot correction as the head, with the body shifted a further 12 units
                    // down.
                    TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12);
                }
                // Only the grade "Normal" gets the normal background and silver frame; any other
                // grade string gets the premium background and gold frame.
                TraderGradeBg.sprite = (UserTrader.Trader.TraderGrade == "Normal") ? ViewManager.UIAtlas.GetSprite("button_frame_bg_normal") : ViewManager.UIAtlas.GetSprite("button_frame_bg_premium");
                TraderGradeFrame.sprite = (UserTrader.Trader.TraderGrade == "Normal") ? ViewManager.UIAtlas.GetSprite("button_frame_silver") : ViewManager.UIAtlas.GetSprite("button_frame_gold");
                TraderRankText.text = UserTrader.Trader.TraderRank.ToString();
                TraderNameText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
                OnLevelChanged();
            }
            else
            {
                UserTrader = null;
            }
            // With no trader the empty button is shown instead of the trader content;
            // OnShowChanged then decides whether the whole entry is visible.
            EmptyButton.SetActive(UserTrader == null);
            TraderContainer.SetActive(!(UserTrader == null));
            OnShowChanged();
        }
        
        public void OnShowChanged()
        {
            gameObject.SetActive(UserTraderSpot.Show);
        }
        
        /// <summary>
        /// Runs whenever the bound Level changes, and also by hand from Resubscribe and
        /// UpdateTranslateText; it requires UserTrader to be non-null.
        /// </summary>
        public void OnLevelChanged()
        {
            TraderLevelText.text = "<color=white>" + UserService.GetTranslatedMessage("LV") + "</color> " + UserTrader.Level.ToString();
            UpdateTraderInfo();
            ///Upgrade Trader
            if (UserTrader.NextTraderUpgrade != null)
            {
                UpgradeCostText.text = Converters.ShortenNumberText(UserTrader.NextTraderUpgrade.UpgradeCurrencyCost);
                UpgradeCostIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + UserTrader.NextTraderUpgrade.UpgradeCurrencyType.ToLower());
            }
            // The button shows only below max level, with a next upgrade defined whose Level is
            // above 1.
            UpgradeButton.gameObject.SetActive(UserTrader.Level < UserTrader.Trader.MaxLevel && UserTrader.NextTraderUpgrade != null && UserTrader.NextTraderUpgrade.Level > 1);
            // The max marker appears only when the level equals MaxLevel exactly.
            MaxContainer.SetActive(UserTrader.Level == UserTrader.Trader.MaxLevel);
            UpdateButtonBackground();
        }

        public void UpdateTraderInfo()
        {
            if (UserTrader == null) return;
            // Converts earnings per period into a per-minute figure; e.g. 500 over a period of 10
            // gives 3000, followed by the translated "min" suffix. The text turns green when an
            // earn buff is active.
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60)) + "/" + UserService.GetTranslatedMessage("min");
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
                EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            // Accuracy is a fraction, so 0.75 becomes 75 before formatting and the "%" sign is
            // added.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0)
                AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
        }

        public void UpdateButtonBackground()
        {
            if (UserTrader != null)
            {
                // The trader is upgradeable only if a next upgrade exists and its cost can be paid
                // in its own currency type; otherwise the label is greyed and the grey background
                // is used.
                var canUpgrade = UserTrader.NextTraderUpgrade != null && UserService.CanSpendCurrency(UserTrader.NextTraderUpgrade.UpgradeCurrencyType, UserTrader.NextTraderUpgrade.UpgradeCurrencyCost);
                var text = UserService.GetTranslatedMessage("Level up");
                UpgradeText.text = canUpgrade ? text : "<color=#666666>" + text + "</color>";
                UpgradeBackground.sprite = canUpgrade ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
            }
        }

        public void OnTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderDetailPanelView.Show();
            ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.Active);
            // The tutorial advances only if the detail-button step is currently running; finishing
            // it starts the switch-trader step.
            if(UserService.IsTutorialStarted("TraderDetailButton"))
            {
                UserService.CheckFinishTutorial("TraderDetailButton");
                UserService.CheckStartTutorial("SwitchTraderButton");
            }
        }

        /// <summary>
        /// Does nothing when the cost can't be paid; it assumes NextTraderUpgrade is set, which
        /// holds whenever the upgrade button is visible.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (UserService.CanSpendCurrency(UserTrader.NextTraderUpgrade.UpgradeCurrencyType, UserTrader.NextTraderUpgrade.UpgradeCurrencyCost))
            {
                SoundManager.PlayButtonBuy();
                ///Always upgrade one level
                UserService.UpgradeUserTrader(UserTrader, 1);
            }
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SwitchTraderMenuPanelView.Show();
            ViewManager.SwitchTraderMenuPanelView.Init(UserTraderSpot);
        }

        /// <summary>
        /// Places the parent layout's content so this entry appears 4 units below the top of the
        /// scroll view.
        /// </summary>
        public void ScrollTo()
        {
            // Forces a layout pass first, so the positions read below reflect the current layout.
            Canvas.ForceUpdateCanvases();
            RectTransform rt = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
            ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
            // Stops inertia so the scroll view doesn't move the content again after it is
            // positioned.
            scrollRect.StopMovement();
            // Both points are converted into the scroll view's local space; the y gap between the
            // content origin and this entry, less 4, becomes the new content y.
            float scrollPos = scrollRect.transform.InverseTransformPoint(rt.position).y - scrollRect.transform.InverseTransformPoint(transform.position).y - 4;
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, scrollPos);
        }
    }
}
