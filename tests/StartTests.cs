/*
 * Tests of how the game starts, where each test gets its own TestGame with cheats on. That game
 * starts the scene on a temporary data folder and steps frames, and Dispose quits and deletes the
 * folder, so every test begins on an empty save. Tests click views through their button handlers,
 * then check the user service, the views, PlayerPrefs and the SQLite tables.
 */
using System;
using System.Linq;
using IXNETEC.Views;
using Melsatra.Data;
using Melsatra;
using UnityEngine;
using Xunit;
using DB = IXNETEC.Models.DB;

namespace Tests
{
    /// <summary>
    /// The game started as the start program starts it, each on its own data folder.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own game and folder;
        /// the cheat flag shows the skip and settings buttons used below.
        /// </summary>
        private readonly TestGame _game = new TestGame(true);

        public void Dispose()
        {
            _game.Dispose();
        }

        private int CountRows<T>() where T : new()
        {
            // Reads the live connection directly, without the commits that TestGame.Saved runs
            // first.
            return SC.Resolve<TTBSQLiteDatabaseService>().Connection.Table<T>().Count();
        }

        [Fact]
        public void AFirstStartCreatesTheUserRowsAndAsksForAName()
        {
            Assert.Equal("Started", _game.UserService.UserTutorialDictionary["AskForNameDialog"].ActionType);
            Assert.NotNull(_game.Tutorial);
            Assert.True(CountRows<DB.UserTrader>() > 0);
            Assert.Equal(1, CountRows<DB.UserData>());
        }

        [Fact]
        public void ASecondStartIsNoFirstLaunchAndKeepsTheSave()
        {
            _game.NewGame("Ann");
            var coins = _game.UserService.UserData.UserCoin;

            // Quits and starts on the same folder, so the kept name and coins show the save was
            // read back.
            _game.Restart();

            Assert.Equal("Ann", _game.UserService.UserData.PlayerName);
            Assert.Equal(coins, _game.UserService.UserData.UserCoin);
            Assert.Equal("Finished", _game.UserService.UserTutorialDictionary["AskForNameDialog"].ActionType);
            // Compared with == so that a destroyed Unity object also counts as null.
            Assert.True(_game.ViewManager.InitGamePanelView == null);
        }

        [Fact]
        public void AStartAfterTheVersionChangedShowsWhatsNew()
        {
            // The stored version is changed while no game runs, so the next start sees a version
            // that differs from the build's.
            Application.Quit();
            PlayerPrefs.SetString("app_version", "0.9.0");
            PlayerPrefs.Save();
            _game.Start();

            Assert.True(_game.ViewManager.WhatsNewPanelView.gameObject.activeSelf);
            Assert.Equal(Run.SceneBuilder.ApplicationVersion, PlayerPrefs.GetString("app_version"));
        }

        [Fact]
        public void ResetWipesTheSaveAndStartsAFirstLaunchAgain()
        {
            _game.SkipTutorial();
            Assert.Equal("Tester", _game.UserService.UserData.PlayerName);

            _game.ViewManager.HUDView.OnSettingButtonClick();
            _game.ViewManager.SettingPanelView.OnResetButtonClick();
            _game.ViewManager.SettingPanelView.OnResetButtonClick();
            // Steps frames until a view manager is registered again after the reset.
            _game.WaitForViews();

            // Accepts either a null name or an empty one.
            Assert.True(string.IsNullOrEmpty(_game.UserService.UserData.PlayerName));
            Assert.Equal("Started", _game.UserService.UserTutorialDictionary["AskForNameDialog"].ActionType);
            Assert.NotNull(_game.Tutorial);
        }
    }
}
