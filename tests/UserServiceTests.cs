using System;
using System.IO;
using System.Linq;
using IXNETEC;
using IXNETEC.Managers;
using IXNETEC.Services;
using Melsatra;
using Melsatra.Data;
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
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        private TTBSQLiteDatabaseService _database;

        public UserServiceTests()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _folder);
            EngineLoop.Reset();
            if (!ApplicationDetails.Has(ApplicationSkin.Default))
                ApplicationDetails.Add(ApplicationSkin.Default, new IXNETECApplicationDetails { ApplicationVersion = "1.0.0" });
        }

        public void Dispose()
        {
            if (_database != null)
                _database.Disconnect();
            EngineLoop.Reset();
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// ProjectRoot's RegisterDatabase, RegisterUserService and the start of PreloadUserService.
        /// </summary>
        private UserService Start(out bool firstLaunch)
        {
            var unitOfWork = new UnitOfWork();
            SC.RegisterSingleton<IUnitOfWork>(unitOfWork);
            _database = new TTBSQLiteDatabaseService();
            _database.Connected += connection =>
            {
                IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
                unitOfWork.Connection = connection;
                IDataAccessObjectExtensionMethods.Connection = connection;
            };
            _database.Init("user.gamedata", "app.gamedata");
            SC.RegisterSingleton(_database);

            var userService = new UserService();
            SC.RegisterSingleton(userService);
            userService.InitLanguage();
            SC.RegisterSingleton(new GameObject("SoundManager").AddComponent<SoundManager>());
            SC.RegisterSingleton(new StatisticsService());
            SC.RegisterSingleton(new SocialService());

            var preload = userService.PreloadAsync();
            while (preload.MoveNext()) { }

            _database.Connection.BeginTransaction();
            firstLaunch = userService.CheckFirstLaunch();
            userService.InitUserData();
            userService.InitUserPlayer();
            userService.InitAddAllUserAchievement();
            userService.InitAddAllUserDecoration();
            userService.InitUserDecorationType();
            userService.InitUpdatePlayerSkill();
            userService.UpdateTraderSkillAmount();
            userService.InitAddAllUserTrader();
            userService.InitUserTraderSpot();
            userService.InitAddAllTraderInvestment();
            userService.InitAddAllPlayerInvestment();
            userService.InitAddUserTapEvent();
            userService.InitAddUserPolice();
            userService.InitUserMail();
            userService.InitAddAllNewsRecord();
            userService.InitUserDecorationTrader();
            userService.InitUserRecommendTrader();
            userService.InitAddAllUserBuff();
            userService.InitUserTutorial();
            userService.InitAddAllUserPlayerCustom();
            userService.UpdateCurrentEarnCoin();
            _database.Connection.Commit();
            return userService;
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
            _database.Disconnect();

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
