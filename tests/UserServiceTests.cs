/*
 * Checks UserService directly on a started game's save: currency balances and the shortfall check,
 * a trader upgrade's cost and level, and how game time resumes after a sign-out. Each test builds
 * its own TestGame and disposes it afterwards.
 */
using System;
using System.Linq;
using IXNETEC;
using IXNETEC.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on, in UserService on a real save of a started game.
    /// </summary>
    public class UserServiceTests : IDisposable
    {
        private readonly TestGame _game = new TestGame();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void CurrenciesKeepTheirBalancesAndRefuseAShortfall()
        {
            var userService = _game.UserService;
            var coins = userService.UserData.UserCoin;

            userService.EarnCoin(300);
            // After earning 300, spending the exact balance is allowed, and one coin more is
            // refused.
            Assert.True(userService.CanSpendCurrency("Coin", coins + 300));
            Assert.False(userService.CanSpendCurrency("Coin", coins + 301));
            userService.SpendCurrency("Coin", 100);
            Assert.Equal(coins + 200, userService.UserData.UserCoin);

            userService.EarnCurrency("Gem", 5);
            Assert.False(userService.CanSpendCurrency("Gem", userService.UserData.UserGem + 1));
            // An unknown currency name is refused even for an amount of 0.
            Assert.False(userService.CanSpendCurrency("Diamond", 0));

            // The saved max coin is kept when the first earning after a start is below it.
            _game.Restart();
            _game.UserService.EarnCoin(1);
            // The restart reloads the save, where coins plus 300 was the highest balance reached.
            Assert.Equal(coins + 300, _game.UserService.PlayerMaxCoin);
        }

        [Fact]
        public void UpgradingATraderSpendsCoinsAndRaisesItsLevelOrRefusesWhenShort()
        {
            var userService = _game.UserService;
            var duplicateLearning = 0;
            // HireTrader fills duplicateLearning through ref, and this test ignores it.
            var trader = userService.HireTrader("Coin", 0, ref duplicateLearning);
            var userTrader = userService.UserTraderList.Single(x => x.TraderId == trader.TraderId);
            var cost = userTrader.NextTraderUpgrade.UpgradeCurrencyCost;
            // Emptying the balance makes the first upgrade a shortfall, so the level stays 1.
            // Earning exactly the cost then allows level 2 and leaves 0 coins.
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
            // The saved game time of 100 plus the 60 seconds between sign-out and sign-in gives
            // 160.
            GameTime.Calculate(100f, signOut, signOut.AddSeconds(60));
            Assert.Equal(160f, GameTime.CurrentGameTime, 2);

            // One half-second engine step, with GameTime.Time synced to Time.time, moves game time
            // on to 160.5.
            EngineLoop.Step(0.5f);
            GameTime.Time = Time.time;
            Assert.Equal(160.5f, GameTime.CurrentGameTime, 2);
        }
    }
}
