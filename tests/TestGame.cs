using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXNETEC;
using IXNETEC.Managers;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using Melsatra.Data;
using Run;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The game started by the start program's scene builder, on a save in its own data folder,
    /// with the frame loop stepped by the test.
    /// </summary>
    internal sealed class TestGame : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        private readonly bool _enableCheat;
        private readonly StringWriter _errors = new StringWriter();

        /// <summary>
        /// What the game logged to standard error since it started: warnings, errors, and the
        /// exceptions the frame loop caught.
        /// </summary>
        public string ErrorLog
        {
            get { return _errors.ToString(); }
        }

        /// <summary>
        /// With enableCheat the skin's EnableCheat is on, as the inspector would set it, which shows
        /// the cheat buttons (settings, tutorial skip).
        /// </summary>
        public TestGame(bool enableCheat = false)
        {
            _enableCheat = enableCheat;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Folder);
            Console.SetError(_errors);
            Start();
        }

        public UserService UserService
        {
            get { return SC.Resolve<UserService>(); }
        }

        public ViewManager ViewManager
        {
            get { return SC.Resolve<ViewManager>(); }
        }

        /// <summary>
        /// A fresh scene, started as the start program starts it.
        /// </summary>
        public void Start()
        {
            EngineLoop.Reset();
            SceneBuilder.Start();
            IXNETECApplicationDetails.CurrentDetails.EnableCheat = _enableCheat;
            WaitForViews();
        }

        /// <summary>
        /// Frames until a live view manager is registered (at most 100 seconds' worth), and one
        /// second more, in which it loads the views; then GameTimeManager's real-time timer is
        /// stopped, so the game's progress ticks are the test's alone (see Advance).
        /// </summary>
        public void WaitForViews()
        {
            Step(1);
            ViewManager viewManager;
            for (var i = 0; i < 3000 && (!SC.TryResolve(out viewManager) || viewManager == null); i++)
                Step(1);
            Xunit.Assert.True(SC.TryResolve(out viewManager) && viewManager != null, "the views did not load: " + ErrorLog);
            Step(30);
            typeof(GameTimeManager).GetMethod("KillTimer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(SC.Resolve<GameTimeManager>(), null);
        }

        /// <summary>
        /// Quits as the player closing the app would, then starts again on the same save.
        /// </summary>
        public void Restart()
        {
            Application.Quit();
            Start();
        }

        /// <summary>
        /// Quits, changes the quit game's save with one SQL statement, and starts again on it.
        /// </summary>
        public void RestartAfter(string sql, params object[] args)
        {
            Application.Quit();
            using (var connection = new SQLite.SQLiteConnection(Path.Combine(Folder, "user.gamedata")))
                connection.Execute(sql, args);
            Start();
        }

        /// <summary>
        /// The tutorial overlay shown now, or null.
        /// </summary>
        public TutorialView Tutorial
        {
            get { return ViewManager.TutorialListView.GetComponentsInChildren<TutorialView>(true).FirstOrDefault(); }
        }

        /// <summary>
        /// A new player: the name dialog's continue, then the name, male, and confirm.
        /// </summary>
        public void NewGame(string playerName)
        {
            Step(30);
            Tutorial.OnContinueButtonClick();
            Step(1);
            var panel = ViewManager.InitGamePanelView;
            panel.PlayerNameText.text = playerName;
            panel.OnPlayerNameChanged();
            panel.OnMaleButtonClick();
            panel.OnConfirmButtonClick();
            Step(30);
        }

        /// <summary>
        /// The tutorial's skip button (shown with EnableCheat): every step finished, the player
        /// named and the HUD up.
        /// </summary>
        public void SkipTutorial()
        {
            Tutorial.OnSkipTutorialButtonClick();
            Step(30);
        }

        public static void Step(int frames)
        {
            for (var i = 0; i < frames; i++)
                EngineLoop.Step(1f / 30);
        }

        /// <summary>
        /// Game time passes at 20 frames a second, each with the tick GameTimeManager's real-time
        /// timer would give, so the game's progress keeps pace with game time. The timer itself
        /// is stopped: its ticks beside these would make each run's progress steps, and with
        /// them the random rolls, differ.
        /// </summary>
        public void Advance(float seconds)
        {
            var gameTimeManager = SC.Resolve<GameTimeManager>();
            for (var i = 0; i < seconds * 20; i++)
            {
                gameTimeManager.TickCallback(null);
                EngineLoop.Step(0.05f);
            }
        }

        /// <summary>
        /// The settings' earn-currency cheat (shown with EnableCheat): a trillion coins, gems and
        /// learning; the settings closed, then the trillionaire panel the coins bring, confirmed.
        /// </summary>
        public void EarnCurrencyCheat()
        {
            ViewManager.HUDView.OnSettingButtonClick();
            ViewManager.SettingPanelView.OnEarnCurrencyButtonClick();
            ViewManager.SettingPanelView.OnCloseButtonClick();
            Advance(2);
            var trillionaire = ViewManager.TrillionairePanelView;
            if (trillionaire != null && trillionaire.gameObject.activeSelf)
                trillionaire.OnConfirmButtonClick();
        }

        /// <summary>
        /// The rows of a save table after the game's own commits: the unit of work's queued saves,
        /// then the database transaction.
        /// </summary>
        public List<T> Saved<T>() where T : new()
        {
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
            return SC.Resolve<TTBSQLiteDatabaseService>().Connection.Table<T>().ToList();
        }

        public void Dispose()
        {
            if (!EngineLoop.QuitRequested)
                Application.Quit();
            EngineLoop.Reset();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}
