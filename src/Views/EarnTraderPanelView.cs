/*
 * Presents a newly obtained trader: it renders the trader model, picks a normal or premium
 * background and fills translated name, description and a rank title. On close it can chain to the
 * trader detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra;

namespace IXNETEC.Views
{
    public class EarnTraderPanelView : BasePanelView
    {
        public Text TitleText;
        public Text TraderNameText;
        public Text DescriptionText;
        
        public Image TraderGradeBg;
        
        /// <summary>
        /// When true, closing opens the detail panel for a trader still marked new.
        /// </summary>
        private bool _closeWithDetail;

        public EarnTraderPanelView()
        {
        }

        public Trader Trader
        {
            get;set;
        }

        public void Init(Trader trader, bool closeWithDetail = true)
        {
            Trader = trader;
            _closeWithDetail = closeWithDetail;
            
            ViewManager.CharacterListView.ShowRenderTrader(trader.TraderId, trader.Body, "StandIdle", Vector3.zero);

            // Only a grade of exactly "Normal" uses the normal background, and every other grade
            // gets the premium one.
            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(trader.TraderGrade == "Normal" ? "gettrader_normal" : "gettrader_premium");

            TraderNameText.text = UserService.GetTranslatedMessage(trader.Name);
            DescriptionText.text = UserService.GetTranslatedMessage(trader.Description);
            TitleText.text = UserService.GetTranslatedMessage("You Got a") + " " + Trader.TraderRank.ToString();
            InvokeCommitDatabase();
            UpdateTranslateText();
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            Close();
        }

        /// <summary>
        /// Looks up the user's copy of the trader after the base close. The detail panel opens only
        /// if that copy is still flagged IsNew and Init was given closeWithDetail true.
        /// </summary>
        public override void Close(bool transition = true)
        {
            base.Close(transition);

            var userTrader = UserService.GetUserTraderByTraderId(Trader.TraderId);

            if (userTrader.IsNew && _closeWithDetail)
            {
                ViewManager.TraderDetailPanelView.Show();
                ViewManager.TraderDetailPanelView.Init(userTrader, TraderDetail.None);
            }
        }
    }
}
