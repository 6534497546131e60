/*
 * Shows every trader the user has, split into five rank grids, and offers two hire buttons: one
 * paid in coin and one in gem. The first Init builds one element view per trader from
 * UserService.UserTraderList and parents it to the grid for its rank. Later Init calls reuse those
 * views and call Resubscribe on each one. Close clears every element's disposables, so the
 * Resubscribe calls in a later Init are what reconnect them. The coin price label follows changes
 * to the trader list, while the coin background's grey state is recomputed every FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using IXNETEC;
using IXNETEC.Business;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Specialized;
using System;

namespace IXNETEC.Views
{
    public class TraderCollectionPanelView : BasePanelView
    {
        /// <summary>
        /// Parent grids for the element views, one per trader rank from 5 down to 1.
        /// CreateElementView picks the grid by TraderRank.
        /// </summary>
        public LayoutGroup Rank5TraderElementGrid;
        public LayoutGroup Rank4TraderElementGrid;
        public LayoutGroup Rank3TraderElementGrid;
        public LayoutGroup Rank2TraderElementGrid;
        public LayoutGroup Rank1TraderElementGrid;

        public GameObject BuyPlayerInvestmentElementPrefab;

        public Image GetchaCoinBg;
        public Image GetchaGemBg;
        public Text GetchaCoinAmountText;
        public Text GetchaGemAmountText;

        /// <summary>
        /// Views for each rank, in the order the traders appear in UserService.UserTraderList. The
        /// first Init fills these lists, and later Init calls and Close walk them again.
        /// </summary>
        public List<TraderCollectionElementView> Rank5List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank4List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank3List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank2List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank1List = new List<TraderCollectionElementView>();

        /// <summary>
        /// Set by the first Init so the element views are instantiated only once for the life of
        /// the panel.
        /// </summary>
        private bool _inited = false;

        public void Init(int scrollTraderId = 0)
        {
            if (!_inited)
            {
                _inited = true;

                // Each rank is a separate pass over the whole list, so a trader whose rank is not
                // 1 to 5 gets no view at all.
                Rank5List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 5).Select(x => CreateElementView(x)).ToList();
                Rank4List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 4).Select(x => CreateElementView(x)).ToList();
                Rank3List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 3).Select(x => CreateElementView(x)).ToList();
                Rank2List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 2).Select(x => CreateElementView(x)).ToList();
                Rank1List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 1).Select(x => CreateElementView(x)).ToList();

                // The gem price is read from config only here, on the first Init.
                GetchaGemAmountText.text = UserService.GeneralConfig.GetchaGemAmount.ToString();
            }
            else
            {
                foreach (var traderCollectionElement in Rank5List)
                {
                    // Reused views are reconnected after Close cleared them. The flag is true only
                    // for the element whose TraderId equals scrollTraderId.
                    traderCollectionElement.Resubscribe(traderCollectionElement.UserTrader.TraderId == scrollTraderId);
                }

                foreach (var traderCollectionElement in Rank4List)
                {
                    traderCollectionElement.Resubscribe(traderCollectionElement.UserTrader.TraderId == scrollTraderId);
                }

                foreach (var traderCollectionElement in Rank3List)
                {
                    traderCollectionElement.Resubscribe(traderCollectionElement.UserTrader.TraderId == scrollTraderId);
                }

                foreach (var traderCollectionElement in Rank2List)
                {
                    traderCollectionElement.Resubscribe(traderCollectionElement.UserTrader.TraderId == scrollTraderId);
                }

                foreach (var traderCollectionElement in Rank1List)
                {
                    traderCollectionElement.Resubscribe(traderCollectionElement.UserTrader.TraderId == scrollTraderId);
                }
            }

            // Gem hiring stays grey until the FinishDialog tutorial step is done, matching the
            // early return in OnGetchaGemButtonClick.
            GetchaGemBg.color = UserService.IsTutorialFinished("FinishDialog") ? Color.white : Color.grey;
            // Any change to the trader list reruns OnUserTraderListChanged, which rewrites the
            // coin price label.
            AddDisposable(CollectionWeakSubscription.Subscribe(UserService.UserTraderList, OnUserTraderListChanged));
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Calling the handler with null arguments refreshes the coin label in the current
            // language. The handler ignores both arguments.
            OnUserTraderListChanged(this, null);
        }

        /// <summary>
        /// Instantiates the element prefab, moves it under the grid for the trader's rank, resets
        /// its scale to one after reparenting and initialises its TraderCollectionElementView with
        /// the trader. A rank outside 1 to 5 matches no case and leaves the element without that
        /// parent.
        /// </summary>
        public TraderCollectionElementView CreateElementView(UserTrader userTrader)
        {
            GameObject element = Instantiate(BuyPlayerInvestmentElementPrefab);

            switch (userTrader.Trader.TraderRank)
            {
                case 5:
                    element.transform.SetParent(Rank5TraderElementGrid.transform);
                    break;
                case 4:
                    element.transform.SetParent(Rank4TraderElementGrid.transform);
                    break;
                case 3:
                    element.transform.SetParent(Rank3TraderElementGrid.transform);
                    break;
                case 2:
                    element.transform.SetParent(Rank2TraderElementGrid.transform);
                    break;
                case 1:
                    element.transform.SetParent(Rank1TraderElementGrid.transform);
                    break;
            }

            element.transform.localScale = Vector3.one;

            var elementView = element.GetComponent<TraderCollectionElementView>();
            elementView.Init(userTrader);

            return elementView;
        }

        public void FixedUpdate()
        {
            // Polled every physics step because the coin balance can change without the trader
            // list changing. Grey means the current coin price cannot be paid.
            GetchaCoinBg.color = UserService.CanSpendCurrency("Coin", UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin) ? Color.white : Color.grey;
        }

        public void OnUserTraderListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A price of exactly 0 shows the translated FREE message instead of a number.
            GetchaCoinAmountText.text = UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin == 0 ? UserService.GetTranslatedMessage("FREE") : Converters.ShortenNumberText(UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin);
        }

        public void OnGetchaCoinButtonClick()
        {
            // The price is read once and the same value goes to both the spend check and
            // HireTrader. When it cannot be paid, the click does nothing, not even a sound.
            long traderGetchaCoin = UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;
            if (UserService.CanSpendCurrency("Coin", traderGetchaCoin))
            {
                SoundManager.PlayButtonBuy();
                // Closing first clears every element's subscriptions before HireTrader runs.
                Close();

                int traderId = 0;
                // HireTrader returns the hired Trader and writes a trader id into traderId. Both
                // go to the overlay.
                Trader hiredTrader = UserService.HireTrader("Coin", traderGetchaCoin, ref traderId);

                // Raycasting is switched off while EarnTraderOverlayView is up, and the overlay is
                // shown before its Init is called.
                ViewManager.EnableGraphicRaycaster(false);
                ViewManager.EarnTraderOverlayView.Show();
                ViewManager.EarnTraderOverlayView.Init(hiredTrader, traderId);
                ViewManager.TraderMenuPanelView.UpdateTraderCount();

                // Only the coin path completes the GetchaCoinButton tutorial step.
                UserService.CheckFinishTutorial("GetchaCoinButton");
            }
        }

        public void OnGetchaGemButtonClick()
        {
            // Without the FinishDialog step the click is ignored silently, as the grey background
            // set in Init signals.
            if(!UserService.IsTutorialFinished("FinishDialog"))
            {
                return;
            }

            if (UserService.CanSpendCurrency("Gem", UserService.GeneralConfig.GetchaGemAmount))
            {
                SoundManager.PlayButtonGem();
                Close();

                int traderId = 0;
                Trader hiredTrader = UserService.HireTrader("Gem", UserService.GeneralConfig.GetchaGemAmount, ref traderId);

                ViewManager.EnableGraphicRaycaster(false);
                ViewManager.EarnTraderOverlayView.Show();
                ViewManager.EarnTraderOverlayView.Init(hiredTrader, traderId);
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
            }
            else
            {
                // When gems are short, the currency store opens for Gem with the hire price passed
                // as the amount needed.
                SoundManager.PlayButtonGeneral();
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", UserService.GeneralConfig.GetchaGemAmount);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// The element views of every rank have their disposables cleared here.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach(var traderCollectionElement in Rank5List)
            {
                traderCollectionElement.ClearDisposables();
            }

            foreach (var traderCollectionElement in Rank4List)
            {
                traderCollectionElement.ClearDisposables();
            }

            // Ranks 3, 2 and 1 are walked in one chained pass, which visits the same elements as
            // three separate loops.
            foreach (var traderCollectionElement in Rank3List.Concat(Rank2List).Concat(Rank1List))
            {
                traderCollectionElement.ClearDisposables();
            }

            // The base close runs only after every element has dropped its subscriptions.
            base.Close(transition);
        }
    }
}
