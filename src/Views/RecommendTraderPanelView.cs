/*
 * Shows one recommended trader offer. Init looks up the player's record for the given trader,
 * renders its model, and fills in the name, rank, skill, earn rate, accuracy and gem price,
 * pausing the recommendation state while the panel is open. Buying checks the gem balance first:
 * with enough gems it closes the panel, hires the trader and opens the earn-trader panel; without
 * enough it opens the currency store for the missing amount. Rejecting records a leave action, and
 * every exit goes through Close, which lifts the pause.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class RecommendTraderPanelView : BasePanelView
    {
        public Text DialogText;
        public Text TraderNameText;
        public Text TraderRankText;
        public Text EarnCoinText;
        public Text AccuracyText;
        public Image SkillIcon;
        public Text SkillNameText;
        public Text SkillDescriptionText;
        public Text BuyText;
        public Image BuyBackground;
        public Text BuyCurrencyText;

        public Business.UserTrader UserTrader { get; set; }

        public void Init(Business.Trader trader)
        {
            // Paused stays true while the panel is open, and Close is the only place here that
            // sets it back to false, so every exit path must end in Close.
            UserService.UserRecommendTrader.Paused = true;

            UserTrader = UserService.GetUserTraderByTraderId(trader.TraderId);

            ViewManager.CharacterListView.ShowRenderTrader(UserTrader.Trader.TraderId, UserTrader.Trader.Body, "StandIdle", new Vector3(0,180,0));

            //Text
            TraderNameText.text = UserService.GetTranslatedMessage(UserTrader.Trader.Name);
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();
            if (UserTrader.TraderSkill != null)
            {
                SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(UserTrader.TraderSkill.Skill.Icon);
                SkillNameText.text = UserService.GetTranslatedMessage("Skill") + ": " + UserService.GetTranslatedMessage(UserTrader.TraderSkill.SkillName);
                var description = UserService.GetTranslatedMessage(UserTrader.TraderSkill.Skill.Description);
                // The placeholders are replaced in turn on the translated text, so a translation
                // may use any of them in any order or leave some out.
                description = description.Replace("[AMOUNT]", UserTrader.TraderSkill.GetAmountStr());
                description = description.Replace("[CLASS]", UserTrader.Trader.TraderType);
                description = description.Replace("[RANK]", UserTrader.Trader.TraderRank.ToString());
                SkillDescriptionText.text = description;
            }
            // The trader's earn per period is divided by EarnCoinPeriod and multiplied by 60 to
            // get a per-minute figure; for example 50 coins over a period of 5 gives 10 per unit,
            // then 600, shown as "600/min" after shortening. The long cast drops any fraction.
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60f)) + "/" + UserService.GetTranslatedMessage("min");
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
            BuyCurrencyText.text = Converters.ShortenNumberText(UserTrader.Trader.RecommendGem);

            DialogText.text = UserService.GetTranslatedMessage(trader.RecommendDialog);

            InvokeCommitDatabase();

            UpdateTranslateText();
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();

            // The leave action is recorded before Close, so it is logged while the recommendation
            // is still paused.
            UserService.UpdateRecommendTraderAction("LeaveTransition");
            Close();
        }

        public void OnBuyButtonClick()
        {
            if (UserService.CanSpendCurrency("Gem", UserTrader.Trader.RecommendGem))
            {
                SoundManager.PlayButtonBuy();
                // Close runs before HireTrader, so the recommendation pause is already lifted when
                // the hire happens and the earn panel opens.
                Close();

                var recruitedLearning = 0;

                UserService.HireTrader("Gem", UserTrader.Trader.RecommendGem, ref recruitedLearning, UserTrader.Trader.TraderId);

                ViewManager.EarnTraderPanelView.Show();
                ViewManager.EarnTraderPanelView.Init(UserTrader.Trader);
            }
            else
            {
                // The currency store is told how many gems the purchase needs.
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", UserTrader.Trader.RecommendGem);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            UserService.UserRecommendTrader.Paused = false;
            
            ClearDisposables();
            
            base.Close(transition);
        }
    }
}
