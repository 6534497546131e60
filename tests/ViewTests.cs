/*
 * Checks the back key's handling of ViewManager's open panels, and a panel's subscription to a
 * service property, on a game whose tutorial the constructor skips.
 */
using System;
using IXNETEC.Managers;
using IXNETEC.Services;
using Melsatra;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The views on the engine stand-in, over a game started on a real save.
    /// </summary>
    public class ViewTests : IDisposable
    {
        private readonly TestGame _game = new TestGame(true);
        private readonly ViewManager _viewManager;

        public ViewTests()
        {
            _game.SkipTutorial();
            _viewManager = _game.ViewManager;
        }

        public void Dispose()
        {
            _game.Dispose();
        }

        private void PressBack()
        {
            // An Escape key-up then one engine step, so the manager handles the key before the
            // asserts.
            Input.SimulateKeyUp(KeyCode.Escape);
            TestGame.Step(1);
        }

        [Fact]
        public void BackClosesTheTopPanelThenTheBottomPanelThenAsksToQuit()
        {
            var store = _viewManager.StorePanelView.gameObject;
            var setting = _viewManager.SettingPanelView.gameObject;
            _viewManager.MenuButtonView.OnStoreButtonClick();
            // ToggleShow on the already open store returns false, and the store stays shown.
            Assert.False(_viewManager.ToggleShow(_viewManager.StorePanelView));
            Assert.True(store.activeSelf);
            _viewManager.HUDView.OnSettingButtonClick();

            // Each back press closes the panel opened last. Only with nothing open does it show
            // the quit panel.
            PressBack();
            Assert.False(setting.activeSelf);
            Assert.True(store.activeSelf);
            PressBack();
            Assert.False(store.activeSelf);
            Assert.False(_viewManager.QuitGamePanelView.gameObject.activeSelf);
            PressBack();
            Assert.True(_viewManager.QuitGamePanelView.gameObject.activeSelf);
        }

        [Fact]
        public void APanelFollowsItsSubscribedPropertyUntilItIsClosed()
        {
            var decorationTrader = SC.Resolve<UserService>().UserDecorationTrader;
            var text = _viewManager.DecorationMenuPanelView.DecorationTraderRemainTimeText;
            // Cooldown is set before the panel opens, so the panel shows the remaining-time text.
            decorationTrader.ActionType = "Cooldown";
            _viewManager.MenuButtonView.OnDecorationButtonClick();

            // While the panel is open, 120 seconds shows as "2 minutes". After closing, setting 60
            // leaves the text unchanged, so the subscription ended with the close.
            decorationTrader.ActionRemainTime = 120;
            Assert.EndsWith("2 minutes", text.text);
            _viewManager.DecorationMenuPanelView.OnCloseButtonClick();
            decorationTrader.ActionRemainTime = 60;
            Assert.EndsWith("2 minutes", text.text);
        }
    }
}
