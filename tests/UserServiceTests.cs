using System;
using System.Linq;
using IXNETEC;
using IXNETEC.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// UserService on a real save built from the shipped SQL, registered in SC and started up the
    /// way ProjectRoot does it.
    /// </summary>
    public class UserServiceTests : IDisposable
    {
        private readonly TestGame _game = new TestGame();

        public void Dispose()
        {
            _game.Dispose();
        }

        private UserService Start(out bool firstLaunch)
        {
            return _game.StartUserService(out firstLaunch);
        }

        [Fact]
        public void StartUpCreatesTheUserRowsOnAFirstLaunchAndFindsThemOnTheNext()
        {
            bool firstLaunch;
            var userService = Start(out firstLaunch);
            Assert.True(firstLaunch);
            var traders = userService.UserTraderList.Count;
            Assert.True(traders > 0);
            userService.InitGame("Ann", 101);
            userService.EarnCoin(500);
            userService.CommitUnitOfWork();
            userService.CommitDatabase();
            _game.Database.Disconnect();

            userService = Start(out firstLaunch);
            Assert.False(firstLaunch);
            Assert.Equal("Ann", userService.UserData.PlayerName);
            Assert.Equal(traders, userService.UserTraderList.Count);
            Assert.Equal(500 + userService.InitialConfig.InitialCoin, userService.UserData.UserCoin);
        }

        [Fact]
        public void CurrenciesKeepTheirBalancesAndRefuseAShortfall()
        {
            bool firstLaunch;
            var userService = Start(out firstLaunch);
            var coins = userService.UserData.UserCoin;

            userService.EarnCoin(300);
            Assert.True(userService.CanSpendCurrency("Coin", coins + 300));
            Assert.False(userService.CanSpendCurrency("Coin", coins + 301));
            userService.SpendCurrency("Coin", 100);
            Assert.Equal(coins + 200, userService.UserData.UserCoin);

            userService.EarnCurrency("Gem", 5);
            Assert.False(userService.CanSpendCurrency("Gem", userService.UserData.UserGem + 1));
            Assert.False(userService.CanSpendCurrency("Diamond", 0));
        }

        [Fact]
        public void UpgradingATraderSpendsCoinsAndRaisesItsLevelOrRefusesWhenShort()
        {
            bool firstLaunch;
            var userService = Start(out firstLaunch);
            var duplicateLearning = 0;
            var trader = userService.HireTrader("Coin", 0, ref duplicateLearning);
            var userTrader = userService.UserTraderList.Single(x => x.TraderId == trader.TraderId);
            var cost = userTrader.NextTraderUpgrade.UpgradeCurrencyCost;
            userService.SpendCurrency("Coin", userService.UserData.UserCoin);

            userService.UpgradeUserTrader(userTrader);
            Assert.Equal(1, userTrader.Level);

            userService.EarnCoin(cost);
            userService.UpgradeUserTrader(userTrader);
            Assert.Equal(2, userTrader.Level);
            Assert.Equal(0, userService.UserData.UserCoin);
        }

        [Fact]
        public void GameTimeGoesOnFromTheSavedTimeAcrossASignOut()
        {
            var signOut = new DateTime(2026, 1, 1, 12, 0, 0);
            GameTime.Calculate(100f, signOut, signOut.AddSeconds(60));
            Assert.Equal(160f, GameTime.CurrentGameTime, 2);

            EngineLoop.Step(0.5f);
            GameTime.Time = Time.time;
            Assert.Equal(160.5f, GameTime.CurrentGameTime, 2);
        }
    }
}
