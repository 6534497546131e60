/*
 * Shows one owned trader as a row for filling a trader spot, switching between a normal layout and
 * a jail layout with a rescue cost. Init sets the grade frame, rank and name, then Resubscribe
 * watches the trader's ActionType and ActionRemainTime: the first swaps sprites and containers,
 * the second updates the countdown and gem price. UpdateTraderInfo recomputes earnings per minute
 * and accuracy and is called both on translation updates and by the menu panel's polling loop.
 * Switching closes the menu, removes this row from its list, assigns the trader and destroys the
 * row.
 */
using System;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

namespace IXNETEC.Views
{
    public class SwitchTraderElementView : BaseElementView
    {
        public GameObject NormalContainer;
        public GameObject JailContainer;

        public Image TraderHead;
        public Image TraderBody;
        public Image TraderGradeBg;
        public Image TraderTypeBar;
        public Image TraderGradeFrame;
        public Image TraderJailFrame;

        public Text TraderRankText;
        public Text TraderLevelText;
        public Text TraderNameText;
        public Text AccuracyText;
        public Text EarnCoinText;
        public Text RemainTimeText;
        public Text RescueCostText;

        /// <summary>
        /// Gem cost to bail the trader, recomputed only while ActionType is "Jail" and spent by
        /// OnRescueButtonClick.
        /// </summary>
        private int _rescueGem;

#region Property
        public UserTrader UserTrader { get; set; }

        public UserTraderSpot TargetUserTraderSpot { get; set; }
#endregion


        public void Init(UserTrader userTrader, UserTraderSpot targetUserTraderSpot)
        {
            UpdateScrollRect();

            UserTrader = userTrader;
            TargetUserTraderSpot = targetUserTraderSpot;

            // Grade "Normal" gets the silver frame and any other grade gets gold.
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");

            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();
            TraderNameText.text = UserTrader.Trader.Name;
            UpdateTraderInfo();
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Untranslated label, replaced with the translated one by UpdateTranslateText.
            TraderLevelText.text = "<color=white>LV</color> " + UserTrader.Level.ToString();

            // Clearing first stops repeated Init calls from stacking subscriptions on this row.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(
                UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(
                UserTrader, () => UserTrader.ActionRemainTime, OnActionRemainTimeChanged));

            // Both handlers run once so the row matches the trader's present state before any
            // change arrives.
            OnActionTypeChanged();
            OnActionRemainTimeChanged();
        }

        public void OnActionTypeChanged()
        {
            // "JailTransition" already shows the jail look, though only "Jail" computes a rescue
            // cost.
            if (UserTrader.ActionType == "JailTransition" || UserTrader.ActionType == "Jail")
            {
                TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite("jail_bg");
                TraderJailFrame.gameObject.SetActive(true);
                TraderJailFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "jail_button_frame_silver" : "jail_button_frame_gold");

                TraderHead.sprite = ViewManager.GetFailHeadSprite(UserTrader.Trader);
                TraderBody.sprite = ViewManager.GetFailBodySprite(UserTrader.Trader);

                JailContainer.gameObject.SetActive(true);
                NormalContainer.gameObject.SetActive(false);
            }
            else
            {
                TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
                TraderJailFrame.gameObject.SetActive(false);

                TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
                TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);

                JailContainer.gameObject.SetActive(false);
                NormalContainer.gameObject.SetActive(true);
            }

            // Offsets the image by half its size minus the sprite pivot, so sprites with different
            // pivots line up; e.g. a 40-wide sprite with pivot x 10 moves 40/2 - 10 = 10 units
            // right.
            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
            }

            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                // The body uses the same alignment, lowered a further 12 units.
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12f);
            }
        }

        public void OnActionRemainTimeChanged()
        {
            if (UserTrader.ActionType == "Jail")
            {
                RemainTimeText.text = Converters.UnitTimerText(UserTrader.ActionRemainTime, true, 2);
                // Cost is remaining time times the grade's bail multiplier, rounded up; with a
                // multiplier of 0.1, 90 remaining gives 9 and 95 gives ceiling(9.5) = 10.
                _rescueGem = (int)Math.Ceiling(UserTrader.ActionRemainTime * (UserTrader.Trader.TraderGrade == "Normal" ? UserService.GeneralConfig.BailNormalRequireGemMultiplier : UserService.GeneralConfig.BailPremiumRequireGemMultiplier));
                RescueCostText.text = _rescueGem.ToString();
            }

            // Runs on each remaining-time change, so earnings, accuracy, name and level text are
            // rebuilt with it.
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            UpdateTraderInfo();
            TraderNameText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
            string levelText = UserService.GetTranslatedMessage("LV");
            TraderLevelText.text = "<color=white>" + levelText + "</color> " + UserTrader.Level.ToString();
        }

        public void UpdateTraderInfo()
        {
            // Per-minute rate is the earn amount divided by EarnCoinPeriod times 60, cut to a
            // whole number; e.g. 30 coins over a period of 10 gives 180 per min.
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60f)) + "/" + UserService.GetTranslatedMessage("min");
            // Green text marks a positive earn buff, and the same for accuracy below.
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0f) EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            // Accuracy is a fraction shown as a percentage, so 0.85 shows as 85%.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0f) AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
        }

        public void OnTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.TraderDetailPanelView.Show(true);
            ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.Disable);
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Closing first makes the panel clear every row's subscriptions; this row then leaves
            // the list before the trader is assigned and the row destroyed.
            ViewManager.SwitchTraderMenuPanelView.Close();
            ViewManager.SwitchTraderMenuPanelView.RemoveElementView(UserTrader);

            UserService.AssignUserTrader(UserTrader, TargetUserTraderSpot);

            Destroy(gameObject);
        }

        public void OnRescueButtonClick()
        {
            // When gems fall short, the store opens with the full rescue cost.
            if (UserService.CanSpendGem(_rescueGem))
            {
                UserService.RescueUserTrader(UserTrader, _rescueGem);
            }
            else
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init("Gem", _rescueGem);
            }
        }
    }
}
