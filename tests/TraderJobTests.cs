/*
 * Drives the game's tapping, trader, investment, police and investor jobs end to end through the
 * handlers the scene's buttons call. After each step it checks the saved rows and the HUD and
 * panel texts. The helpers build on each other: Tap and Until move game time, Getcha and OpenDoor
 * make up Hire, and FirstTrader and FourTraders build a roster from Hire. Bribe, Jailed, Trading
 * and TradeUntilPolice then steer the police cycle, so a test can wait for an offer or an officer.
 * Order matters: FirstTrader skips the tutorial and opens the trader menu, which the hire helpers
 * then use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC;
using IXNETEC.Managers;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using Melsatra.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using DB = IXNETEC.Models.DB;

namespace Tests
{
    /// <summary>
    /// The jobs of tapping, traders, their investments, the police and the investor, each run
    /// from the handlers the scene's buttons call, in the game the start builds, on a fresh save.
    /// A chance the code rolls on a click (a hire, a bribe) is fixed by seeding the engine's random
    /// numbers just before it.
    /// </summary>
    public class TraderJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each Fact, so every test gets its own
        /// game, and Dispose tears that game down afterwards.
        /// </summary>
        private readonly TestGame _game = new TestGame(true);

        public void Dispose()
        {
            _game.Dispose();
        }

        private UserService Us
        {
            get { return _game.UserService; }
        }

        private ViewManager Vm
        {
            get { return _game.ViewManager; }
        }

        private HUDView Hud
        {
            get { return Vm.HUDView; }
        }

        /// <summary>
        /// Reads the saved row rather than the service's list, so assertions check what was
        /// written. Single throws when the trader has no row or more than one.
        /// </summary>
        private DB.UserTrader SavedTrader(int traderId)
        {
            return _game.Saved<DB.UserTrader>().Single(x => x.TraderId == traderId);
        }

        /// <summary>
        /// Maps a spot to its trader in two lookups: the spot row gives a UserTraderId, then the
        /// trader row with that id gives the TraderId. An empty spot finds no trader row and yields
        /// 0, which the tests use to assert that a spot was vacated.
        /// </summary>
        private int SavedSpotTraderId(int spot)
        {
            var userTraderId = _game.Saved<DB.UserTraderSpot>().Single(x => x.Spot == spot).UserTraderId;
            var row = _game.Saved<DB.UserTrader>().SingleOrDefault(x => x.UserTraderId == userTraderId);
            return row == null ? 0 : row.TraderId;
        }

        /// <summary>
        /// Fails the test when any logged error contains "Exception", so a handler that only logs
        /// an exception still fails.
        /// </summary>
        private void Clean()
        {
            Assert.DoesNotContain("Exception", _game.ErrorLog);
        }

        /// <summary>
        /// Presses the HUD tap button as pointer 0 and runs one engine step, so the press is
        /// handled before the caller goes on.
        /// </summary>
        private void Tap()
        {
            Hud.TapButton.TapDown(new PointerEventData(null) { pointerId = 0 });
            TestGame.Step(1);
        }

        /// <summary>
        /// Game seconds pass until done holds; with tap, the player taps each second, which keeps
        /// the traders awake.
        /// </summary>
        private void Until(Func<bool> done, bool tap = false, int seconds = 400)
        {
            // done is checked before each second, so no time passes when it already holds. If the
            // limit (400 seconds by default) runs out, the assert below fails, and its message
            // gives the game time reached.
            for (var i = 0; i < seconds && !done(); i++)
            {
                if (tap)
                    Tap();
                _game.Advance(1);
            }
            Assert.True(done(), "game time " + Us.CurrentGameTime);
        }

        /// <summary>
        /// The settings' reset-currency cheat: all currency taken.
        /// </summary>
        private void ResetCurrencyCheat()
        {
            Hud.OnSettingButtonClick();
            Vm.SettingPanelView.OnResetCurrencyButtonClick();
            Vm.SettingPanelView.OnCloseButtonClick();
            _game.Advance(6);
        }

        /// <summary>
        /// The hire button of the trader menu, then coin or gem getcha.
        /// </summary>
        private void Getcha(bool gem)
        {
            // In HiresWithCoinsAndGemsSeatTheNewTradersWhoWalkIn the coin getcha takes 100 coins
            // and the gem getcha 30 gems.
            Vm.TraderMenuPanelView.OnHireTraderButtonClick();
            if (gem)
                Vm.TraderCollectionPanelView.OnGetchaGemButtonClick();
            else
                Vm.TraderCollectionPanelView.OnGetchaCoinButtonClick();
        }

        /// <summary>
        /// The knocking trader's door is tapped; the card of a new trader is confirmed and the
        /// detail that follows it closed.
        /// </summary>
        private void OpenDoor()
        {
            // The steps before the tap let the door overlay appear. The longer run after it lets
            // the reveal finish before the panels are read.
            TestGame.Step(30);
            Vm.EarnTraderOverlayView.OnDoorTap();
            TestGame.Step(170);
            if (Vm.EarnTraderPanelView.gameObject.activeSelf)
                Vm.EarnTraderPanelView.OnConfirmButtonClick();
            // Closing the detail panel and then the collection panel leaves the trader menu open,
            // so the next Getcha can click its hire button.
            Vm.TraderDetailPanelView.OnCloseButtonClick();
            Vm.TraderCollectionPanelView.OnCloseButtonClick();
        }

        private void Hire(bool gem, int seed = 0)
        {
            // Seeding just before the roll fixes which trader arrives. In
            // HiresWithCoinsAndGemsSeatTheNewTradersWhoWalkIn, a coin roll on seed 1 seats trader
            // 102 and a gem roll on seed 0 seats trader 105.
            UnityEngine.Random.seed = seed;
            Getcha(gem);
            OpenDoor();
        }

        /// <summary>
        /// A fresh save past the tutorial with the first trader hired (free, Sam Rivers at spot 1).
        /// </summary>
        private void FirstTrader(bool cheat)
        {
            _game.SkipTutorial();
            // The currency cheat comes before the first hire so later hires and upgrades can pay.
            // Tests that need a short or empty balance pass false.
            if (cheat)
                _game.EarnCurrencyCheat();
            Vm.MenuButtonView.OnTraderButtonClick();
            Hire(false);
        }

        /// <summary>
        /// The first trader, then three more from coin getchas, and the trader menu closed.
        /// </summary>
        private void FourTraders()
        {
            FirstTrader(true);
            // Each coin hire has its own seed, so the same roster of four traders is seated on
            // every run.
            Hire(false, 1);
            Hire(false, 0);
            Hire(false, 8);
            Vm.TraderMenuPanelView.OnCloseButtonClick();
        }

        /// <summary>
        /// The officer in the office, from the HUD's police button; the bribe rolls the seeded
        /// chance.
        /// </summary>
        private void Bribe(int seed)
        {
            Hud.OnPoliceButtonClick();
            // The seed is set after the panel opens and right before the bribe click, so nothing
            // between them draws from the seeded numbers. In the police test, seed 14 lands a
            // success and seed 12 a failure.
            UnityEngine.Random.seed = seed;
            Vm.PolicePanelView.OnBribeButtonClick();
        }

        /// <summary>
        /// The settled police panel is closed; when the officer has left, the accused sits in jail
        /// for the given number of accuse periods, less its jail-time buff and the second since.
        /// </summary>
        private void Jailed(int traderId, int periods)
        {
            // The sentence is worked out before the panel closes, as the accuse period times the
            // periods times the trader's jail-time factor, rounded up. For example, a 60-second
            // period, 2 periods and a factor of 0.5 give 60. The saved remaining time must then
            // lie between 58 and 60, since Until polls one second at a time.
            var sentence = (int)Math.Ceiling(Us.UserPolice.AccusePeriod * periods * Us.GetBuffJailTimeReduce(Us.GetUserTraderByTraderId(traderId)));
            Vm.PolicePanelView.OnCloseButtonClick();
            // The trader's row is read only after the police reach Cooldown.
            Until(() => Us.UserPolice.ActionType == "Cooldown");
            var trader = SavedTrader(traderId);
            Assert.Equal("Jail", trader.ActionType);
            Assert.InRange(trader.ActionRemainTime, sentence - 2, sentence);
        }

        /// <summary>
        /// Game seconds pass, the player tapping, until done holds; an officer who comes meanwhile
        /// is bribed away.
        /// </summary>
        private void Trading(Func<bool> done)
        {
            while (!done())
            {
                // The inner wait also stops when the police button shows. The officer is then
                // bribed with seed 14 and the panel closed. The outer loop only ends once done
                // holds.
                Until(() => done() || Hud.PoliceButton.gameObject.activeSelf, true);
                if (Hud.PoliceButton.gameObject.activeSelf)
                {
                    Bribe(14);
                    Vm.PolicePanelView.OnCloseButtonClick();
                }
            }
        }

        /// <summary>
        /// The HUD's buy offer opened: a coin offer bought, a gem offer sent away.
        /// </summary>
        private void AnswerBuyOffer()
        {
            Hud.OnTraderBuyRecommendButtonClick();
            // The offer checked is the one the HUD button just opened, read from
            // UserData.BuyRecommendInvestment.
            if (Us.UserData.BuyRecommendInvestment.TraderInvestment.CurrencyType == "Coin")
                Vm.TraderInvestmentPanelView.OnBuyButtonClick();
            else
                Vm.TraderInvestmentPanelView.OnRejectButtonClick();
        }

        /// <summary>
        /// Trades until the police come: each coin offer bought, each sale sold (gem offers are
        /// sent away).
        /// </summary>
        private void TradeUntilPolice()
        {
            while (!Hud.PoliceButton.gameObject.activeSelf)
            {
                // Each pass waits for a sale, an offer or the officer and handles only one of
                // them. A sale is checked first, so a held investment is cashed before the next
                // buy offer. The outer loop ends as soon as the police button shows, which leaves
                // the officer for the caller.
                Until(() => Hud.TraderBuyButton.gameObject.activeSelf || Hud.TraderSellButton.gameObject.activeSelf || Hud.PoliceButton.gameObject.activeSelf, true);
                if (Hud.TraderSellButton.gameObject.activeSelf)
                {
                    Hud.OnTraderSellRecommendButtonClick();
                    Vm.TraderInvestmentPanelView.OnSellButtonClick();
                }
                else if (Hud.TraderBuyButton.gameObject.activeSelf)
                {
                    AnswerBuyOffer();
                }
            }
        }

        [Fact]
        public void TapsPayCoinsWhenTheirEffectEndsAndLearningEveryFewDozen()
        {
            _game.NewGame("Ann");
            // Each of the two dialogs is continued one step at a time, up to 600 steps. The
            // null-conditional skips steps where no tutorial panel is showing.
            foreach (var tutorial in new[] { "IntroDialog", "CoinTapDialog" })
                for (var i = 0; i < 600 && !Us.IsTutorialFinished(tutorial); i++)
                {
                    _game.Tutorial?.OnContinueButtonClick();
                    TestGame.Step(1);
                }

            for (var i = 0; i < 40; i++)
                Tap();
            // Sixty steps let the tap effects end before the saved row is read. Forty taps must
            // then have paid exactly 40 coins, with the HUD text matching the save.
            TestGame.Step(60);

            var row = _game.Saved<DB.UserData>().Single();
            Assert.Equal(40, row.UserCoin);
            Assert.True(row.UserLearning > 10);
            Assert.Equal("40", Hud.CoinText.text);
            Assert.Equal(row.UserLearning.ToString(), Hud.LearningText.text);
            Clean();
        }

        [Fact]
        public void HiresWithCoinsAndGemsSeatTheNewTradersWhoWalkIn()
        {
            FirstTrader(true);
            Assert.Equal("Sam Rivers", Vm.EarnTraderPanelView.TraderNameText.text);

            // The coin cost is checked on the service's balance, and the gem cost on the saved
            // row.
            var coins = Us.UserData.UserCoin;
            UnityEngine.Random.seed = 1;
            Getcha(false);
            Assert.Equal(coins - 100, Us.UserData.UserCoin);
            OpenDoor();
            Assert.Equal("Lena Ward", Vm.EarnTraderPanelView.TraderNameText.text);

            var gems = Us.UserData.UserGem;
            UnityEngine.Random.seed = 0;
            Getcha(true);
            Assert.Equal(gems - 30, _game.Saved<DB.UserData>().Single().UserGem);
            OpenDoor();
            Assert.Equal("Victor Hale", Vm.EarnTraderPanelView.TraderNameText.text);
            // Spots 1 to 3 hold traders 101, 102 and 105 in hire order. The character list shows
            // them in the same order, all active.
            Assert.Equal(new[] { 101, 102, 105 }, new[] { 1, 2, 3 }.Select(SavedSpotTraderId));
            Assert.True(SavedTrader(105).IsOwned);
            Assert.Equal(new[] { 101, 102, 105 }, Vm.CharacterListView.TraderViewList.Select(x => x.UserTrader.TraderId));
            Assert.True(Vm.CharacterListView.TraderViewList.All(x => x.gameObject.activeSelf));
            Assert.Equal("Number of Traders: 3", Vm.TraderMenuPanelView.TraderCountText.text);
            Clean();
        }

        [Fact]
        public void TheVisitingTraderIsBoughtWithGemsThenTheNextSentAway()
        {
            FirstTrader(false);
            // Starting again cuts the visitor's first wait of a new save (600 s) to its cooldown.
            _game.Restart();
            // The cheat is used after the restart, so the restarted save has the gems for the
            // visitor's price.
            _game.EarnCurrencyCheat();

            Until(() => Hud.RecommendTraderButton.gameObject.activeSelf);
            var trader = Us.UserRecommendTrader.Trader;
            Hud.OnRecommendTraderButtonClick();
            Assert.Equal(trader.Name, Vm.RecommendTraderPanelView.TraderNameText.text);
            var gems = Us.UserData.UserGem;
            // Buying takes the trader's RecommendGem price and seats the trader at spot 2, next to
            // the first trader at spot 1. The card panel then names the trader, and the HUD button
            // hides.
            Vm.RecommendTraderPanelView.OnBuyButtonClick();
            Assert.Equal(gems - trader.RecommendGem, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.Equal(trader.TraderId, SavedSpotTraderId(2));
            Assert.Equal(trader.Name, Vm.EarnTraderPanelView.TraderNameText.text);
            Assert.False(Hud.RecommendTraderButton.gameObject.activeSelf);

            Until(() => Hud.RecommendTraderButton.gameObject.activeSelf);
            trader = Us.UserRecommendTrader.Trader;
            Hud.OnRecommendTraderButtonClick();
            // Once rejected, the visitor goes to Cooldown and the trader stays unowned.
            Vm.RecommendTraderPanelView.OnRejectButtonClick();
            Until(() => Us.UserRecommendTrader.ActionType == "Cooldown");
            Assert.False(SavedTrader(trader.TraderId).IsOwned);
            Assert.False(Hud.RecommendTraderButton.gameObject.activeSelf);
            Clean();
        }

        [Fact]
        public void UpgradesRaiseTheLevelAndTheNextCostUpToTheMaximum()
        {
            FirstTrader(true);
            var element = Vm.TraderMenuPanelView.List[0];
            var coins = Us.UserData.UserCoin;
            // The first upgrade takes 100 coins, raises the level from 1 to 2 and shows the next
            // cost as 300. The second reaches level 3, where the upgrade button is replaced by the
            // max container.
            element.OnUpgradeButtonClick();
            Assert.Equal(coins - 100, Us.UserData.UserCoin);
            Assert.Equal(2, SavedTrader(101).Level);
            Assert.EndsWith(" 2", element.TraderLevelText.text);
            Assert.Equal("300", element.UpgradeCostText.text);

            element.OnUpgradeButtonClick();
            Assert.Equal(3, SavedTrader(101).Level);
            Assert.False(element.UpgradeButton.gameObject.activeSelf);
            Assert.True(element.MaxContainer.activeSelf);
            Clean();
        }

        [Fact]
        public void TheRosterPagesDismissesSeatsAndWakesTraders()
        {
            FirstTrader(true);
            Hire(false, 1);
            Hire(false, 0);
            Vm.TraderMenuPanelView.List[0].OnTraderButtonClick();
            var detail = Vm.TraderDetailPanelView;
            // Paging wraps around the three owned traders. Next from the first shows the second,
            // and two steps back from the second reach the third.
            detail.OnNextButtonClick();
            Assert.Equal("Lena Ward", detail.TraderNameText.text);
            detail.OnPrevButtonClick();
            detail.OnPrevButtonClick();
            Assert.Equal("Omar Quinn", detail.TraderNameText.text);

            // The shown trader may have no dismiss button, so up to three more pages are tried
            // until one shows it.
            for (var i = 0; i < 3 && !detail.DismissButton.gameObject.activeSelf; i++)
                detail.OnNextButtonClick();
            var trader = detail.UserTrader;
            var spot = Us.GetUserTraderSpot(trader).Spot;
            // Dismissing empties the spot and removes one character view. The switch panel then
            // opens for that spot, and switching the same trader back fills it again.
            detail.OnDismissButtonClick();
            Assert.Equal(0, SavedSpotTraderId(spot));
            Assert.Equal(2, Vm.CharacterListView.TraderViewList.Count);
            var switchPanel = Vm.SwitchTraderMenuPanelView;
            Assert.True(switchPanel.gameObject.activeSelf);
            switchPanel.List.Single(x => x.UserTrader == trader).OnSwitchButtonClick();
            Assert.Equal(trader.TraderId, SavedSpotTraderId(spot));
            Assert.Equal(3, Vm.CharacterListView.TraderViewList.Count);

            // Waits until a seated trader falls asleep. Its spot's button, found by the name
            // "TraderButton" plus the spot, must be showing. Tapping it saves IdleAwake and hides
            // the button.
            Until(() => Us.ActiveUserTraderList.Any(x => x.ActionType == "IdleSleep"));
            spot = Us.UserTraderSpotList.First(x => x.UserTrader != null && x.UserTrader.ActionType == "IdleSleep").Spot;
            var button = GameObject.Find("TraderButton" + spot).GetComponent<TraderButtonView>();
            Assert.True(button.gameObject.activeSelf);
            button.OnTraderButtonClick();
            Assert.Equal("IdleAwake", SavedTrader(button.UserTrader.TraderId).ActionType);
            Assert.False(button.gameObject.activeSelf);
            Clean();
        }

        [Fact]
        public void OffersAreRejectedOrBoughtThenSoldAtAProfitOrALossOrRecovered()
        {
            FirstTrader(true);
            var panel = Vm.TraderInvestmentPanelView;
            Until(() => Hud.TraderBuyButton.gameObject.activeSelf);
            var coins = Us.UserData.UserCoin;
            Hud.OnTraderBuyRecommendButtonClick();
            // A rejected offer sets spot 1's investment back to None and costs no coins.
            panel.OnRejectButtonClick();
            Assert.Equal("None", _game.Saved<DB.UserTraderInvestment>().Single(x => x.Spot == 1).ActionType);
            Assert.Equal(coins, Us.UserData.UserCoin);
            Assert.False(Hud.TraderBuyButton.gameObject.activeSelf);

            var done = new HashSet<string>();
            // The loop runs until a profit, a loss and a recovery have each happened. Gem offers
            // are rejected and skip the round through continue.
            while (done.Count < 3)
            {
                Trading(() => Hud.TraderBuyButton.gameObject.activeSelf);
                var investment = Us.UserData.BuyRecommendInvestment;
                Hud.OnTraderBuyRecommendButtonClick();
                if (investment.TraderInvestment.CurrencyType != "Coin")
                {
                    panel.OnRejectButtonClick();
                    continue;
                }
                // The buy panel shows the total price in the text Converters.ShortenNumberText
                // makes.
                Assert.Equal(Converters.ShortenNumberText(investment.TotalBuyPrice), panel.BuyCurrencyText.text);
                coins = Us.UserData.UserCoin;
                panel.OnBuyButtonClick();
                Assert.Equal(coins - investment.TotalBuyPrice, Us.UserData.UserCoin);
                Assert.Equal("Holding", _game.Saved<DB.UserTraderInvestment>().Single(x => x.Spot == 1).ActionType);

                Trading(() => Hud.TraderSellButton.gameObject.activeSelf);
                Hud.OnTraderSellRecommendButtonClick();
                // A sale is a loss when the sell price is below the buy price. Only then does the
                // recover button show, under a red "Lost" title.
                var loss = investment.SellPrice < investment.BuyPrice;
                Assert.Equal(loss, panel.RecoverButton.gameObject.activeSelf);
                Assert.StartsWith(loss ? "<color=red>Lost" : "<color=#00ff00>Profit", panel.SellTitleText.text);
                var gems = Us.UserData.UserGem;
                coins = Us.UserData.UserCoin;
                // The first loss is sold plainly, and only a later loss is recovered. A recovery
                // costs 5 gems and returns TotalBuyPrice instead of TotalSellPrice.
                var recover = loss && done.Contains("loss");
                var gain = recover ? investment.TotalBuyPrice : investment.TotalSellPrice;
                if (recover)
                {
                    panel.OnRecoverButtonClick();
                    Assert.Equal(gems - 5, Us.UserData.UserGem);
                }
                else
                    panel.OnSellButtonClick();
                _game.Advance(3);
                // The check is a lower bound, so other coins earned during the three seconds don't
                // fail it.
                Assert.True(Us.UserData.UserCoin >= coins + gain);
                Assert.Equal("None", _game.Saved<DB.UserTraderInvestment>().Single(x => x.Spot == 1).ActionType);
                Assert.False(Hud.TraderSellButton.gameObject.activeSelf);
                done.Add(recover ? "recover" : loss ? "loss" : "profit");
            }
            Clean();
        }

        [Fact]
        public void ThePoliceAreBribedOrRefusedAndTheirCaptiveRescuedWithGems()
        {
            FourTraders();
            var police = Vm.PolicePanelView;

            // With seed 14 the bribe succeeds: the bribe coins are spent, and both the success
            // container and the police overlay show. After closing, the accused is saved as
            // PoliceSuccess, and the HUD button hides once the police reach Cooldown.
            TradeUntilPolice();
            var accused = Us.UserPolice.TraderId;
            var coins = Us.UserData.UserCoin;
            var bribe = Us.UserPolice.BribeCoin;
            Bribe(14);
            Assert.Equal(coins - bribe, Us.UserData.UserCoin);
            Assert.True(police.SuccessContainer.activeSelf);
            Assert.True(Vm.PoliceOverlayView.gameObject.activeSelf);
            police.OnCloseButtonClick();
            Assert.Equal("PoliceSuccess", SavedTrader(accused).ActionType);
            Until(() => Us.UserPolice.ActionType == "Cooldown");
            Assert.False(Hud.PoliceButton.gameObject.activeSelf);

            TradeUntilPolice();
            accused = Us.UserPolice.TraderId;
            var spot = Us.GetUserTraderSpot(Us.GetUserTraderByTraderId(accused)).Spot;
            // With seed 12 the bribe fails. With no ad available the ads button stays hidden, and
            // the accused is jailed for two periods with its spot emptied.
            Bribe(12);
            Assert.True(police.FailContainer.activeSelf);
            Assert.False(police.AdsButton.gameObject.activeSelf);
            Jailed(accused, 2);
            Assert.Equal(0, SavedSpotTraderId(spot));

            // Once an ad is available, the failed bribe shows the ads button. Watching the ad
            // leaves the next accused jailed for one period instead of two.
            SC.Resolve<AdColonyService>().MakeAdAvailable();
            TradeUntilPolice();
            accused = Us.UserPolice.TraderId;
            Bribe(12);
            Assert.True(police.AdsButton.gameObject.activeSelf);
            police.OnAdsButtonClick();
            Assert.True(police.AdsWatchedContainer.activeSelf);
            Assert.False(police.AdsButton.gameObject.activeSelf);
            Jailed(accused, 1);

            TradeUntilPolice();
            var other = Us.UserPolice.TraderId;
            spot = Us.GetUserTraderSpot(Us.GetUserTraderByTraderId(other)).Spot;
            Hud.OnPoliceButtonClick();
            // Refusing the officer jails the accused for at most one accuse period and empties its
            // spot.
            police.OnRejectButtonClick();
            Until(() => Us.UserPolice.ActionType == "Cooldown");
            Assert.Equal("Jail", SavedTrader(other).ActionType);
            Assert.True(SavedTrader(other).ActionRemainTime <= Us.UserPolice.AccusePeriod);
            Assert.Equal(0, SavedSpotTraderId(spot));

            Vm.MenuButtonView.OnTraderButtonClick();
            // The emptied spot's switch list shows the jailed trader with its jail container.
            Vm.TraderMenuPanelView.List.Single(x => x.UserTraderSpot.Spot == spot).OnSwitchButtonClick();
            var row = Vm.SwitchTraderMenuPanelView.List.Single(x => x.UserTrader.TraderId == other);
            Assert.True(row.JailContainer.activeSelf);
            ResetCurrencyCheat();
            // With all currency gone, rescue opens the currency store and the trader stays in
            // jail.
            row.OnRescueButtonClick();
            Assert.True(Vm.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.Equal("Jail", SavedTrader(other).ActionType);
            _game.EarnCurrencyCheat();
            var gems = Us.UserData.UserGem;
            // The cost is parsed from the row's own text, so the gem check matches what the player
            // was shown. A paid rescue sets the trader to Idle, and it can be switched back into
            // its spot.
            var cost = int.Parse(row.RescueCostText.text);
            row.OnRescueButtonClick();
            Assert.Equal(gems - cost, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.Equal("Idle", SavedTrader(other).ActionType);
            Assert.True(row.NormalContainer.activeSelf);
            row.OnSwitchButtonClick();
            Assert.Equal(other, SavedSpotTraderId(spot));
            Clean();
        }

        /// <summary>
        /// While the investor is in the office the officer waits in standby. The first trader
        /// whose profitable sale reaches his count is the accused one, and a later profitable
        /// sale by another trader names no one else: the officer takes the first, and leaves no
        /// trader waiting for him. Losses are recovered, so no refusal sends him away, and a sale
        /// that would name a trader with the investor away is kept until the investor comes.
        /// </summary>
        [Fact]
        public void TheOfficerTakesTheTraderAccusedFirstWhileTheInvestorHoldsHimBack()
        {
            FourTraders();
            var panel = Vm.TraderInvestmentPanelView;
            var first = 0;
            var second = 0;
            // The loop is capped at 4000 seconds. It ends once a second trader has made a
            // profitable sale that would name it.
            for (var i = 0; i < 4000 && second == 0; i++)
            {
                var police = Us.UserPolice;
                // The investor counts as in the office whenever its tap event is not in Cooldown.
                var investorIn = Us.UserTapEvent.ActionType != "Cooldown";
                // A sale names a trader when the officer is in Standby and the sale would bring
                // EarnCount up to RequireActiveCount.
                var naming = police.ActionType == "Standby" && police.EarnCount + 1 >= police.RequireActiveCount;
                if (Hud.PoliceButton.gameObject.activeSelf)
                {
                    // The officer has come, so first is reset and the next naming sale starts a
                    // new round.
                    first = 0;
                    Bribe(14);
                    Vm.PolicePanelView.OnCloseButtonClick();
                }
                var investment = Us.UserData.SellRecommendInvestment;
                // A sale is made when the investor is in, when it would name no one, or when it is
                // a loss. Otherwise it is held until the investor comes.
                if (Hud.TraderSellButton.gameObject.activeSelf && (investorIn || !naming || investment.SellPrice < investment.BuyPrice))
                {
                    var seller = Us.GetUserTraderBySpot(investment.Spot).TraderId;
                    Hud.OnTraderSellRecommendButtonClick();
                    if (investment.SellPrice < investment.BuyPrice)
                        panel.OnRecoverButtonClick();
                    else
                    {
                        panel.OnSellButtonClick();
                        if (naming && first == 0)
                            first = seller;
                        else if (naming && seller != first)
                            second = seller;
                    }
                }
                if (Hud.TraderBuyButton.gameObject.activeSelf)
                    AnswerBuyOffer();
                // Taps keep the traders awake, but no tap is made while the tap event is active.
                if (Us.UserTapEvent.ActionType != "Active")
                    Tap();
                _game.Advance(1);
            }
            Assert.NotEqual(0, second);
            // The officer who comes must take the first trader named, not the second.
            Until(() => Hud.PoliceButton.gameObject.activeSelf, true);
            Assert.Equal(first, Us.UserPolice.TraderId);
            Bribe(14);
            Vm.PolicePanelView.OnCloseButtonClick();
            Until(() => Us.UserPolice.ActionType == "Cooldown");
            // After the officer leaves, no saved trader is still waiting in PoliceActive.
            Assert.DoesNotContain(_game.Saved<DB.UserTrader>(), x => x.ActionType == "PoliceActive");
            Clean();
        }

        [Fact]
        public void TheInvestorPaysGemsForItsTargetAndDisablesThePlayerOnAFailure()
        {
            _game.SkipTutorial();
            var tapEvent = Us.UserTapEvent;
            // Once the tap event is active, the HUD shows its container and the reward text "Earn
            // 20!".
            Until(() => tapEvent.ActionType == "Active");
            Assert.True(Hud.TapEventActiveContainer.activeSelf);
            Assert.Equal("Earn 20!", Hud.TapEventCoinText.text);
            // Up to 200 taps reach the target. The HUD shows success, and after Cooldown the save
            // holds 55 gems and the event's Sequence has moved to 2.
            for (var i = 0; i < 200 && tapEvent.ActionType == "Active"; i++)
                Tap();
            Assert.True(Hud.SuccessText.gameObject.activeSelf);
            Until(() => tapEvent.ActionType == "Cooldown");
            TestGame.Step(60);
            Assert.Equal(55, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.Equal(2, _game.Saved<DB.UserTapEvent>().Single().Sequence);

            Until(() => tapEvent.ActionType == "Active");
            // Twenty taps fall short. The event goes to Cooldown with the fail text, with 59 to 60
            // seconds left, so the cooldown has just begun.
            for (var i = 0; i < 20; i++)
                Tap();
            TestGame.Step(30);
            Until(() => tapEvent.ActionType == "Cooldown");
            Assert.True(Hud.FailText.gameObject.activeSelf);
            Assert.InRange(tapEvent.ActionRemainTime, 59, 60);
            // Once the player is Disabled, a tap earns no coins.
            Until(() => Us.UserPlayer.ActionType == "Disabled");
            var coins = Us.UserData.UserCoin;
            Tap();
            TestGame.Step(30);
            Assert.Equal(coins, _game.Saved<DB.UserData>().Single().UserCoin);

            Until(() => tapEvent.ActionType == "Active");
            // Giving up completes the event at once, shows the fail text and disables the player
            // as a failure does.
            Hud.OnGiveUpButtonClick();
            Assert.Equal("Complete", _game.Saved<DB.UserTapEvent>().Single().ActionType);
            Assert.True(Hud.FailText.gameObject.activeSelf);
            Until(() => Us.UserPlayer.ActionType == "Disabled");
            Clean();
        }

        [Fact]
        public void ShortfallsSpendNothingOrOpenTheCurrencyStore()
        {
            FirstTrader(false);
            // Coin offers are rejected until a gem offer comes.
            while (true)
            {
                Until(() => Hud.TraderBuyButton.gameObject.activeSelf, true);
                Hud.OnTraderBuyRecommendButtonClick();
                if (Us.UserData.BuyRecommendInvestment.TraderInvestment.CurrencyType == "Gem")
                    break;
                Vm.TraderInvestmentPanelView.OnRejectButtonClick();
            }
            Vm.TraderInvestmentPanelView.OnCloseButtonClick();
            // With all currency gone, the reopened gem offer opens the currency store on buy. The
            // investment stays at BuyRecommend.
            ResetCurrencyCheat();
            Hud.OnTraderBuyRecommendButtonClick();
            Vm.TraderInvestmentPanelView.OnBuyButtonClick();
            Assert.True(Vm.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.Equal("BuyRecommend", _game.Saved<DB.UserTraderInvestment>().Single(x => x.Spot == 1).ActionType);
            Vm.CurrencyStorePanelView.Close();
            TestGame.Step(30);

            Vm.MenuButtonView.OnTraderButtonClick();
            var coins = Us.UserData.UserCoin;
            // With no coins, the upgrade and the coin getcha both spend nothing: no door appears,
            // one trader is still owned at level 1, and the store stays closed. The gem getcha is
            // the one shortfall that opens the currency store.
            Vm.TraderMenuPanelView.List[0].OnUpgradeButtonClick();
            Getcha(false);
            Assert.Equal(coins, Us.UserData.UserCoin);
            Assert.False(Vm.EarnTraderOverlayView.gameObject.activeSelf);
            Assert.Equal(1, _game.Saved<DB.UserTrader>().Count(x => x.IsOwned));
            Assert.Equal(1, SavedTrader(101).Level);
            Assert.False(Vm.CurrencyStorePanelView.gameObject.activeSelf);
            Getcha(true);
            Assert.True(Vm.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.Equal(0, _game.Saved<DB.UserData>().Single().UserGem);
            Clean();
        }
    }
}
