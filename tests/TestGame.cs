using System;
using System.IO;
using IXNETEC;
using IXNETEC.Managers;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using Melsatra.Data;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The game on a save in its own data folder, started the way ProjectRoot does it:
    /// StartUserService is the database and the preload, StartViews the managers and views after.
    /// </summary>
    internal sealed class TestGame : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        private GameTimeManager _gameTimeManager;

        public TTBSQLiteDatabaseService Database { get; private set; }

        public TestGame()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _folder);
            EngineLoop.Reset();
            if (!ApplicationDetails.Has(ApplicationSkin.Default))
                ApplicationDetails.Add(ApplicationSkin.Default, new IXNETECApplicationDetails { ApplicationVersion = "1.0.0" });
        }

        public void Dispose()
        {
            if (_gameTimeManager != null)
                _gameTimeManager.QuitGame();
            if (Database != null)
                Database.Disconnect();
            EngineLoop.Reset();
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// ProjectRoot's RegisterDatabase, RegisterUserService and PreloadUserService up to the commit.
        /// </summary>
        public UserService StartUserService(out bool firstLaunch)
        {
            var unitOfWork = new UnitOfWork();
            SC.RegisterSingleton<IUnitOfWork>(unitOfWork);
            Database = new TTBSQLiteDatabaseService();
            Database.Connected += connection =>
            {
                IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
                unitOfWork.Connection = connection;
                IDataAccessObjectExtensionMethods.Connection = connection;
            };
            Database.Init("user.gamedata", "app.gamedata");
            SC.RegisterSingleton(Database);

            var userService = new UserService();
            SC.RegisterSingleton(userService);
            userService.InitLanguage();
            SC.RegisterSingleton(GameObject.Find("SoundManager").GetComponent<SoundManager>());
            SC.RegisterSingleton(new StatisticsService());
            SC.RegisterSingleton(new SocialService());

            var preload = userService.PreloadAsync();
            while (preload.MoveNext()) { }

            Database.Connection.BeginTransaction();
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
            Database.Connection.Commit();
            return userService;
        }

        /// <summary>
        /// The rest of PreloadUserService (no tutorial started), the panels hidden as the scene
        /// has them, then one second of frames, in which the view manager loads the views.
        /// </summary>
        public ViewManager StartViews()
        {
            BuildOffice();
            bool firstLaunch;
            StartUserService(out firstLaunch);
            SC.RegisterSingleton(new IAPService());
            Register<IsoSortingManager>().Init();
            _gameTimeManager = Register<GameTimeManager>();
            _gameTimeManager.Init(firstLaunch);
            Register<EffectManager>().Init();
            var viewManager = Register<ViewManager>();
            foreach (var view in viewManager.GetComponentsInChildren<BaseView>())
                if (view is BasePanelView || view is BaseBottomPanelView)
                    view.gameObject.SetActive(false);
            viewManager.Init();
            Step(30);
            return viewManager;
        }

        public static void Step(int frames)
        {
            for (var i = 0; i < frames; i++)
                EngineLoop.Step(1f / 30);
        }

        /// <summary>
        /// What the on-demand scene cannot make: the decoration slots DecorationListView finds by
        /// walking the children of the "DecorationContainer".
        /// </summary>
        private static void BuildOffice()
        {
            var container = new GameObject("DecorationContainer") { tag = "DecorationContainer" };
            foreach (var name in new[] { "Entertainment", "Decoration Piece", "Wall Piece", "Office Piece", "Office Companion", "Fortune Spot", "Mat", "Boss Fail Spot", "Background", "Boss Spot" })
                new GameObject(name).transform.SetParent(container.transform);
            new GameObject("Desk_0").transform.SetParent(container.transform.GetChild(9));
            new GameObject("Chair_0").transform.SetParent(container.transform.GetChild(9));
        }

        private static T Register<T>() where T : Component
        {
            var manager = GameObject.Find(typeof(T).Name).GetComponent<T>();
            SC.RegisterSingleton(manager);
            return manager;
        }
    }
}
