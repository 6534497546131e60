/*
 * Shows one trader's full details: grade art, head and body sprites, name, level, rank, an
 * optional skill, live coin-per-minute and accuracy figures, and paging or dismiss controls. Init
 * fills everything from a UserTrader and a TraderDetail mode. It also subscribes to the trader's
 * ActionType, starts a one-second refresh coroutine and passes the trader to ReadUserTrader. Prev
 * and Next clear subscriptions and call Init again with the neighbouring trader for the mode, so
 * Init can run many times per opening. Close clears subscriptions and, unless it came from the
 * dismiss button, advances several tutorial steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Melsatra;
using IXNETEC;
using IXNETEC.Business;
using DG.Tweening;
using System.Linq.Expressions;
using System.Linq;

namespace IXNETEC.Views
{
    public class TraderDetailPanelView : BasePanelView
    {
        public Image TraderGradeBar;
        public Image TraderGradeFrame;
        public Image TraderGradeBg;
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text TraderDescriptionText;
        public Text TraderLevelText;
        public Text TraderRankText;

        public RectTransform StatsContainer;
        public Text EarnCoinText;
        public Text AccuracyText;

        public RectTransform SkillContainer;
        public Image SkillIcon;
        public Text SkillNameText;
        public Text SkillDescriptionText;

        public Button PrevButton;
        public Button NextButton;
        public Text DismissText;
        public Button DismissButton;
        public GameObject DismissBlock;

        /// <summary>
        /// Mode given to Init. It decides which neighbours Prev and Next page through and whether
        /// dismissing is offered.
        /// </summary>
        private TraderDetail _traderDetail;
        /// <summary>
        /// Set by OnDismissButtonClick just before Close so that Close skips its tutorial checks.
        /// Close resets it at the end.
        /// </summary>
        private bool _dismissButtonClick = false;

        public UserTrader UserTrader { set; get; }
        public TraderSkill TraderSkill { set; get; }

        public void Init(UserTrader userTrader, TraderDetail traderDetail = TraderDetail.Active)
        {
            UserTrader = userTrader;
            _traderDetail = traderDetail;

            // A TraderGrade of exactly Normal picks the silver and normal sprites; every other
            // grade picks the gold and premium ones.
            TraderGradeBar.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "panel_banner_normal" : "panel_banner_premium");
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
            TraderHead.sprite = ViewManager.GetHeadSprite(userTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(userTrader.Trader);

            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                // After SetNativeSize the image is shifted by half its texture size minus the
                // sprite pivot, so art with an off-centre pivot still lines up. For a 200 by 300
                // rect with pivot (40, 60), the offset is (60, 90).
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
            }

            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                // Same shift as the head, with the body lowered by a further 12 units.
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12f);
            }

            TraderNameText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
            TraderDescriptionText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Description);
            string levelStr = UserService.GetTranslatedMessage("LV");
            // Only the translated LV label is wrapped in white rich text; the level number keeps
            // the Text's own colour.
            TraderLevelText.text = "<color=white>" + levelStr + "</color> " + UserTrader.Level.ToString();
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();

            TraderSkill = UserTrader.TraderSkill;
            if (TraderSkill != null)
            {
                SkillContainer.gameObject.SetActive(true);
                // With a skill the stats sit at y 0. Without one the skill block is hidden and the
                // stats move to y 58.
                StatsContainer.anchoredPosition = new Vector2(0, 0);
                SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(TraderSkill.Skill.Icon);
                UpdateSkillNameDescription();
            }
            else
            {
                SkillContainer.gameObject.SetActive(false);
                StatsContainer.anchoredPosition = new Vector2(0, 58);
            }

            // The subscription joins this panel's disposables, which paging and Close clear. The
            // direct call sets the dismiss controls for the new trader at once.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
            OnActionTypeChanged();

            if (_traderDetail == TraderDetail.Active)
            {
                // Paging is offered only when there is another trader to move to. In Active mode
                // that means more than one active trader, and in Disable mode more than one owned
                // trader with no spot. Any other mode hides both buttons.
                PrevButton.gameObject.SetActive(UserService.ActiveUserTraderList.Count > 1);
                NextButton.gameObject.SetActive(UserService.ActiveUserTraderList.Count > 1);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                int count = UserService.UserTraderList.Count(x => UserService.GetUserTraderSpot(x) == null && x.IsOwned);
                PrevButton.gameObject.SetActive(count > 1);
                NextButton.gameObject.SetActive(count > 1);
            }
            else
            {
                PrevButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
            }

            // The trader is passed to ReadUserTrader and InvokeCommitDatabase follows, on every
            // Init including each page turn.
            UserService.ReadUserTrader(userTrader);
            InvokeCommitDatabase();
            // Paging calls Init again while the panel is open; the last trader's loop stops.
            StopAllCoroutines();
            StartCoroutine(UpdateTraderInfo());
            UpdateTranslateText();
        }

        private void UpdateSkillNameDescription()
        {
            if (TraderSkill != null)
            {
                SkillNameText.text = UserService.GetTranslatedMessage("Skill") + ": " + UserService.GetTranslatedMessage(TraderSkill.SkillName);
                string description = UserService.GetTranslatedMessage(TraderSkill.Skill.Description);
                // Placeholders are filled after translation: [AMOUNT] from the skill's amount
                // string, [CLASS] from TraderType and [RANK] from the rank number. For a rank 3
                // trader, [RANK] becomes 3.
                description = description.Replace("[AMOUNT]", TraderSkill.GetAmountStr());
                description = description.Replace("[CLASS]", UserTrader.Trader.TraderType);
                description = description.Replace("[RANK]", UserTrader.Trader.TraderRank.ToString());
                SkillDescriptionText.text = description;
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateSkillNameDescription();
            UpdateEarnCoinAndAccuracyText();
            // Re-running the handler retranslates the dismiss text.
            OnActionTypeChanged();
        }

        /// <summary>
        /// Refreshes the stats once a second so the figures follow the game state while the panel
        /// is open. It runs until StopAllCoroutines, or until Unity stops it along with the object.
        /// </summary>
        private IEnumerator UpdateTraderInfo()
        {
            while (true)
            {
                UpdateEarnCoinAndAccuracyText();
                yield return new WaitForSeconds(1f);
            }
        }

        private void UpdateEarnCoinAndAccuracyText()
        {
            // Earnings per EarnCoinPeriod are scaled to a per-minute rate by dividing by the
            // period and multiplying by 60, then truncated to long. Earning 30 over a period of 10
            // gives 180, shown shortened and followed by /min.
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60f)) + "/" + UserService.GetTranslatedMessage("min");
            // A positive earn buff turns the whole label green.
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
            {
                EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            }
            // Accuracy is a fraction scaled to percent, so 0.85 is passed as 85 to FloatText
            // before the % sign. A positive accuracy buff colours it green too.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0)
            {
                AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
            }
        }

        public void OnActionTypeChanged()
        {
            // Both controls need an owned trader in Active mode. CanDismiss then picks exactly one
            // of the two: the dismiss button or the block that replaces it.
            DismissButton.gameObject.SetActive(UserTrader.IsOwned && UserTrader.CanDismiss && _traderDetail == TraderDetail.Active);
            DismissBlock.SetActive(UserTrader.IsOwned && !UserTrader.CanDismiss && _traderDetail == TraderDetail.Active);
            // Only the ActionType Disabled shows the Disable text; every other action type shows
            // Not at desk.
            DismissText.text = UserTrader.ActionType == "Disabled" ? UserService.GetTranslatedMessage("Disable") : UserService.GetTranslatedMessage("Not at desk");
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Clearing first drops the current trader's ActionType subscription, so Init does not
            // leave the old trader wired to this panel. In modes other than Active and Disable
            // nothing is reloaded, and Init hides both buttons in those modes.
            ClearDisposables();

            if (_traderDetail == TraderDetail.Active)
            {
                Init(UserService.GetPrevActiveUserTrader(UserTrader), TraderDetail.Active);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                Init(UserService.GetPrevDismissUserTrader(UserTrader), TraderDetail.Disable);
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ClearDisposables();

            if (_traderDetail == TraderDetail.Active)
            {
                Init(UserService.GetNextActiveUserTrader(UserTrader), TraderDetail.Active);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                Init(UserService.GetNextDismissUserTrader(UserTrader), TraderDetail.Disable);
            }
        }

        public void OnDismissButtonClick()
        {
            _dismissButtonClick = true;
            SoundManager.PlayButtonGeneral();
            Close();
            // The spot is looked up before DismissUserTrader runs, so the switch panel opens for
            // the spot the trader held when the button was pressed.
            UserTraderSpot userTraderSpot = UserService.GetUserTraderSpot(UserTrader);
            UserService.DismissUserTrader(UserTrader, true);

            // SwitchTraderButton is completed only if that tutorial step has already started.
            if(UserService.IsTutorialStarted("SwitchTraderButton"))
            {
                UserService.CheckFinishTutorial("SwitchTraderButton");
            }

            ViewManager.SwitchTraderMenuPanelView.Show();
            ViewManager.SwitchTraderMenuPanelView.Init(userTraderSpot);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Clears this panel's subscriptions, including the ActionType one added by Init,
            // before the base close.
            ClearDisposables();
            base.Close(transition);

            if(!_dismissButtonClick)
            {
                UserService.CheckFinishTutorial("CloseTraderCollectionPanel");
                // Until BuyRecommendButton is finished, closing this panel also closes every other
                // panel.
                if(!UserService.IsTutorialFinished("BuyRecommendButton"))
                {
                    ViewManager.CloseAllPanel();
                }

                // The ninth-trader check fires only while the step is neither started nor finished
                // and exactly nine traders are owned. With a free spot, the dialog and two related
                // steps are marked finished; otherwise all panels close and the dialog starts.
                if (!UserService.IsTutorialFinished("NinethTraderDialog") && !UserService.IsTutorialStarted("NinethTraderDialog"))
                {
                    if (UserService.UserTraderList.Count(x => x.IsOwned) == 9)
                    {
                        if (UserService.UserTraderSpotList.Any(x => x.UserTrader == null))
                        {
                            UserService.CheckFinishTutorial("NinethTraderDialog");
                            UserService.CheckFinishTutorial("TraderDetailButton");
                            UserService.CheckFinishTutorial("SwitchTraderButton");
                        }
                        else
                        {
                            ViewManager.CloseAllPanel();
                            UserService.CheckStartTutorial("NinethTraderDialog");
                        }
                    }
                }
            }

            // Reset on both paths so the next plain close runs the tutorial checks again.
            _dismissButtonClick = false;
        }
    }
}
