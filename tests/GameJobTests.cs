/*
 * Plays whole jobs of the started game through the same view handlers that a player's taps call,
 * on a TestGame made fresh for each test and disposed after it. Between calls, TestGame.Step and
 * _game.Advance let the game run on. The tests then check view state, UserService values and rows
 * read back with Saved<T>. Restart and RestartAfter quit and start again on the same save,
 * RestartAfter after running one SQL statement on it, which ComeBackAfter uses to fake time away.
 * Paid purchases are made to succeed with IAPService.PayNextPurchase; the refusal test leaves that
 * call out and sees them fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXNETEC;
using IXNETEC.Managers;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using Melsatra.Data;
using SQLite;
using UnityEngine;
using Xunit;
using DB = IXNETEC.Models.DB;

namespace Tests
{
    /// <summary>
    /// The jobs of issue 11, each run from its view handlers in the started game, as a player
    /// runs it: the store, the currency top-up store, the bundle, offline earnings, settings, a
    /// new game, the tutorial, back and quit, and the trillionaire panel; then the refusals.
    /// </summary>
    public class GameJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts on its own game
        /// and save.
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

        /// <summary>
        /// The user_data row of a quit game, read from its file.
        /// </summary>
        private DB.UserData QuitUserData()
        {
            // The using block closes this second connection as soon as the first row is read;
            // First throws if user_data is empty.
            using (var connection = new SQLiteConnection(Path.Combine(_game.Folder, "user.gamedata")))
                return connection.Table<DB.UserData>().First();
        }

        /// <summary>
        /// Quits, moves the saved sign-out time back (the one value the clock would have changed
        /// while away), and starts again on the same save.
        /// </summary>
        private void ComeBackAfter(int seconds)
        {
            // The statement's one parameter is a time that many seconds before now; for example,
            // ComeBackAfter(1000) stores now minus 1000 s, so the restarted game counts 1000 s of
            // absence.
            _game.RestartAfter("UPDATE user_data SET sign_out_time = ?", DateTime.Now.AddSeconds(-seconds));
        }

        /// <summary>
        /// The first coin hire: trader menu, hire, coin getcha, the door, the card, the detail.
        /// </summary>
        private void HireTrader()
        {
            // The calls follow the screens in the order a player meets them; each one needs the
            // panel the one before it opened.
            Vm.MenuButtonView.OnTraderButtonClick();
            Vm.TraderMenuPanelView.OnHireTraderButtonClick();
            Vm.TraderCollectionPanelView.OnGetchaCoinButtonClick();
            // The Step calls let the game run between taps so that the door and then the card are
            // on screen before their handlers are called.
            TestGame.Step(10);
            Vm.EarnTraderOverlayView.OnDoorTap();
            TestGame.Step(160);
            Vm.EarnTraderPanelView.OnConfirmButtonClick();
            Vm.TraderDetailPanelView.OnCloseButtonClick();
            TestGame.Step(5);
        }

        private StoreElementView StoreItem(string productType)
        {
            // First throws if the store lists no product of that type, which fails the test at the
            // lookup.
            return Vm.StorePanelView.List.First(x => x.StoreProduct.ProductType == productType);
        }

        private void Continue()
        {
            // Waits before tapping, so the current tutorial must be showing by then; if
            // _game.Tutorial is null, the call throws.
            TestGame.Step(150);
            _game.Tutorial.OnContinueButtonClick();
            TestGame.Step(5);
        }

        private string Started()
        {
            // Joins the names of every tutorial now marked Started with commas; it gives "" when
            // none is started, which is what the tutorial test checks at its end.
            return string.Join(",", Us.UserTutorialDictionary.Values.Where(x => x.ActionType == "Started").Select(x => x.TutorialName));
        }

        [Fact]
        public void TheStoreSellsItsGemItems()
        {
            _game.SkipTutorial();
            _game.EarnCurrencyCheat();
            Vm.MenuButtonView.OnPlayerButtonClick();
            // Skill 105 is bought and then fired, so it is Active and the RefreshSkill item below
            // has a running skill to reset.
            Vm.PlayerSkillMenuPanelView.GetComponentsInChildren<PlayerSkillElementView>(true).First(x => x.UserSkill.SkillId == 105).OnUpgradeButtonClick();
            Vm.PlayerSkillMenuPanelView.OnCloseButtonClick();
            Vm.HUDView.List.First(x => x.UserSkill.SkillId == 105).OnSkillButtonClick();
            Assert.Equal("Active", Us.KatchingMoment.ActionType);
            var gems = Us.UserData.UserGem;
            var coins = Us.UserData.UserCoin;

            Vm.MenuButtonView.OnStoreButtonClick();
            var coinRain = StoreItem("Coin");
            Assert.Equal("Get 600 coins at once.", coinRain.DescriptionText.text);
            coinRain.OnBuyButtonClick();
            Assert.True(Vm.EarnCurrencyPanelView.gameObject.activeSelf);
            // The coin rain is paid over time, so the game runs on before the 600 coins are
            // counted.
            _game.Advance(6);
            Assert.Equal(coins + 600, Us.UserData.UserCoin);

            var coinHold = StoreItem("CoinHold");
            coinHold.OnBuyButtonClick();
            TestGame.Step(10);
            // A held buff hides its buy button and shows the active container in its place.
            Assert.False(coinHold.BuyButton.gameObject.activeSelf);
            Assert.True(coinHold.ActiveContainer.activeSelf);
            Assert.Contains("Power of Holding", Vm.HUDView.BuffText.text);

            StoreItem("RefreshSkill").OnBuyButtonClick();
            Assert.True(Vm.HUDView.List.First(x => x.UserSkill.SkillId == 105).SkillButton.interactable);

            Assert.Equal(gems - 45, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.Contains(_game.Saved<DB.UserBuff>(), x => x.BuffType == "CoinHold" && x.Amount == 10 && x.RemainTime > 50);
            Assert.Equal("Idle", _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 105).ActionType);
            Assert.Equal(45, new[] { Us.UserStats.MakeItRainGemSpent, Us.UserStats.PowerOfHoldingGemSpent, Us.UserStats.SkillRefreshGemSpent }.Sum());
        }

        [Fact]
        public void ShortOfGemsTheCurrencyStoreOpensAndAPaidPackIsCredited()
        {
            _game.SkipTutorial();
            Vm.MenuButtonView.OnStoreButtonClick();
            // Five coin rains and one refresh spend the gems down to the 0 asserted below, so the
            // last purchase opens the currency store with its "Not enough Gem" title.
            for (var i = 0; i < 5; i++)
                StoreItem("Coin").OnBuyButtonClick();
            StoreItem("RefreshSkill").OnBuyButtonClick();

            var currencyStore = Vm.CurrencyStorePanelView;
            // The store offers two packs in this order; the second one's name text carries its
            // bonus line after a newline.
            Assert.Equal(0, Us.UserData.UserGem);
            Assert.True(currencyStore.gameObject.activeSelf);
            Assert.Equal("Not enough Gem", currencyStore.TitleText.text);
            Assert.Equal(new[] { "gems_100", "gems_1500" }, currencyStore.List.Select(x => x.StoreProduct.Sku));
            Assert.Equal("1,500 gems\n50% more", currencyStore.List[1].NameText.text);

            // Without this call the purchase fails, as the refusal test at the end shows.
            SC.Resolve<IAPService>().PayNextPurchase();
            currencyStore.List[1].OnBuyButtonClick();
            TestGame.Step(5);

            Assert.Equal(1500, _game.Saved<DB.UserData>().Single().UserGem);
            // The HUD shortens 1500 to "1.5K", and the earn panel shows the same amount with a
            // leading "+".
            Assert.Equal("1.5K", Vm.HUDView.GemText.text);
            Assert.Equal("+1.5K", Vm.EarnCurrencyPanelView.AmountText.text);
            Assert.Equal(1500, _game.Saved<DB.UserStats>().Single().GemsBought);
            // Checked after a paid purchase, so a finished purchase must clear the flag again, or
            // the store would stay locked.
            Assert.False(Vm.StorePanelView.IsPurchasing);
        }

        [Fact]
        public void TheBundleCountsDownAndAPaidBundleGrantsItsContents()
        {
            _game.SkipTutorial();
            var hud = Vm.HUDView;
            Assert.True(hud.BundleButton.gameObject.activeSelf);
            // The bundle's remaining time is read before and after three seconds of play.
            var remain = hud.UserStoreProductBundle.RemainTime;
            _game.Advance(3);
            // The range allows for partial seconds: with 86400 at the start, anything from 86396
            // to 86399 passes.
            Assert.InRange(hud.UserStoreProductBundle.RemainTime, remain - 4, remain - 1);
            Assert.Equal(Converters.UnitTimerText(hud.UserStoreProductBundle.RemainTime), hud.BundleRemainTimeText.text);

            hud.OnBundleButtonClick();
            var panel = Vm.StoreProductBundlePanelView;
            Assert.Equal("Starter Bundle", panel.BundleNameText.text);
            Assert.Equal("$4.99 USD", panel.BuyButtonText.text);
            // A fresh bundle has just under a day left, shown in words in the panel and by
            // UnitTimerText on the HUD.
            Assert.Equal("23 hours 59 minutes remaining", panel.RemainTimeText.text);
            var coins = Us.UserData.UserCoin;
            // The bundle is a paid product, so it too needs the purchase to be made to succeed.
            SC.Resolve<IAPService>().PayNextPurchase();
            panel.OnBuyButtonClick();
            TestGame.Step(30);

            Assert.False(panel.gameObject.activeSelf);
            Assert.False(hud.BundleButton.gameObject.activeSelf);
            Assert.True(Vm.EarnTraderOverlayView.gameObject.activeSelf);
            // One purchase grants gems, 5000 coins and trader 105, and the earn-trader overlay
            // opens for the trader.
            Assert.Equal(350, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.Equal(coins + 5000, _game.Saved<DB.UserData>().Single().UserCoin);
            Assert.True(_game.Saved<DB.UserTrader>().Single(x => x.TraderId == 105).IsOwned);
            Assert.True(_game.Saved<DB.UserStoreProductBundle>().Single().Purchased);
        }

        [Fact]
        public void AwayTheVaultFillsUpToItsCapAndIsCollected()
        {
            _game.SkipTutorial();
            HireTrader();
            // A hired trader is needed here; without one, the earnings per second would be 0 and
            // the vault would stay empty.
            var perSecond = Us.GetTotalTraderEarnCoinPerSecond(false);
            Assert.True(perSecond > 0);

            ComeBackAfter(1000);
            // After 1000 s away, the vault holds about perSecond times 1000, with a second of
            // slack each way; at 2.5 per second that is 2499 to 2502.
            Assert.InRange(Us.UserData.OfflineVaultCoin, (int)(perSecond * 1000) - 1, (int)(perSecond * 1001));
            ComeBackAfter(36000);
            var vault = Us.UserData.OfflineVaultCoin;
            // 36000 s away earns more than the cap, so the vault equals perSecond times
            // OfflineVaultCapMultiplier exactly, truncated to an int.
            Assert.Equal((int)(perSecond * Us.GeneralConfig.OfflineVaultCapMultiplier), vault);
            Assert.True(Vm.HUDView.OfflineVaultButton.gameObject.activeSelf);

            var coins = Us.UserData.UserCoin;
            Vm.HUDView.OnOfflineVaultButtonClick();
            // The amount shown is the vault total shortened by ShortenNumberText, with a leading
            // "+".
            Assert.Equal("+" + Converters.ShortenNumberText(vault), Vm.EarnCurrencyPanelView.AmountText.text);
            Assert.False(Vm.HUDView.OfflineVaultButton.gameObject.activeSelf);
            _game.Advance(6);
            var saved = _game.Saved<DB.UserData>().Single();
            Assert.Equal(0, saved.OfflineVaultCoin);
            // The check is at least rather than equal because the trader keeps earning during the
            // six seconds that pass.
            Assert.True(saved.UserCoin >= coins + vault);
        }

        [Fact]
        public void SettingsAreKeptAndReadBackOnTheNextStart()
        {
            _game.SkipTutorial();
            Vm.HUDView.OnSettingButtonClick();
            var settings = Vm.SettingPanelView;
            Assert.Equal("Music: high", settings.MusicText.text);
            Assert.True(settings.UnlockAllButton.gameObject.activeSelf);

            // Two clicks take the music setting from high to low; one click each turns sound and
            // notifications off.
            settings.OnMusicButtonClick();
            settings.OnMusicButtonClick();
            settings.OnSoundButtonClick();
            settings.OnNotificationButtonClick();
            Assert.Equal("Music: low", settings.MusicText.text);
            Assert.Equal("Sound: off", settings.SoundText.text);
            Assert.Equal("Notification:off", settings.NotificationText.text);
            // The low music setting sets the sound manager's volume to 0.35, and it is read back
            // after the restart below.
            Assert.Equal(0.35f, SC.Resolve<SoundManager>().MusicVolume);

            settings.OnLanguageButtonClick();
            Assert.False(settings.BtnEnglish.gameObject.activeSelf);
            settings.OnBtnChineseTWClick();
            Assert.Equal("音樂: 低", settings.MusicText.text);
            Assert.Equal("重置遊戲！", settings.ResetText.text);

            settings.OnLeaderboardButtonClick();
            settings.OnSocialButtonClick();
            // Neither the leaderboard button nor the social button starts the social service in
            // this run.
            Assert.False(SC.Resolve<SocialService>().Inited);
            // The URLs these buttons open are read from what is written to the console, so output
            // is captured around the two clicks.
            var log = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(log);
            settings.OnRateUsButtonClick();
            settings.OnMailButtonClick();
            // The console is put back before the asserts, so a failing assert does not leave later
            // output captured.
            Console.SetOut(stdout);
            Assert.Contains("OpenURL: market://", log.ToString());
            Assert.Contains("OpenURL: mailto:", log.ToString());

            settings.OnUnlockAllButtonClick();
            settings.OnResetCurrencyButtonClick();
            TestGame.Step(3);
            // UnlockAll marks every trader row owned in the save, and ResetCurrency puts the coins
            // at 0 there and on the HUD.
            Assert.All(_game.Saved<DB.UserTrader>(), x => Assert.True(x.IsOwned));
            Assert.Equal(0, _game.Saved<DB.UserData>().Single().UserCoin);
            Assert.Equal("0", Vm.HUDView.CoinText.text);

            // On the next start, the volumes, the language and the notification setting all come
            // back from the save and from PlayerPrefs.
            _game.Restart();
            Assert.Equal(0.35f, SC.Resolve<SoundManager>().MusicVolume);
            Assert.Equal(0f, SC.Resolve<SoundManager>().SoundVolume);
            Vm.HUDView.OnSettingButtonClick();
            Assert.Equal("音樂: 低", Vm.SettingPanelView.MusicText.text);
            Assert.Equal("通知:關", Vm.SettingPanelView.NotificationText.text);
            Vm.SettingPanelView.OnLanguageButtonClick();
            Vm.SettingPanelView.OnBtnChineseCNClick();
            Assert.Equal("音乐: 低", Vm.SettingPanelView.MusicText.text);
            // The choice of language is kept in PlayerPrefs under language_setting, and that value
            // is read back here.
            Assert.Equal(3, PlayerPrefs.GetInt("language_setting"));
            Assert.DoesNotContain("Exception", _game.ErrorLog);
        }

        [Fact]
        public void ANewGameSavesTheNameAndCharacterAndStartsTheIntro()
        {
            // No tutorial is skipped, so the game opens on its first dialog; continuing it opens
            // the panel for the new game.
            TestGame.Step(30);
            _game.Tutorial.OnContinueButtonClick();
            var panel = Vm.InitGamePanelView;
            Assert.True(panel.gameObject.activeSelf);
            panel.PlayerNameText.text = "Eve";
            // The name is typed into the text and then the change handler is called, since setting
            // the text alone does not run it.
            panel.OnPlayerNameChanged();
            panel.OnFemaleButtonClick();
            Assert.True(panel.ConfirmButton.gameObject.activeSelf);
            panel.OnConfirmButtonClick();
            TestGame.Step(30);

            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal("IntroDialog", Started());
            Assert.Equal("IntroDialog(Clone)", _game.Tutorial.name);
            Assert.Equal("Eve", _game.Saved<DB.UserData>().Single().PlayerName);
            // Choosing female saves character 201 and wears looks 11, 12 and 13.
            Assert.Equal(201, _game.Saved<DB.UserPlayer>().Single().PlayerCharacterId);
            // The ids are sorted before the comparison because the order of the saved rows is not
            // fixed.
            Assert.Equal(new[] { 11, 12, 13 }, _game.Saved<DB.UserPlayerCustom>().Where(x => x.Wear).Select(x => x.PlayerCustomId).OrderBy(x => x));
        }

        [Fact]
        public void TheTutorialUnlocksTheGameStepByStep()
        {
            // The new game is saved and the game restarted, so the tutorial resumes from the save,
            // starting at IntroDialog.
            _game.NewGame("Ann");
            _game.Restart();
            Assert.Equal("IntroDialog", Started());
            Continue();
            Continue();
            Assert.True(Vm.HUDView.TapButton.gameObject.activeSelf);
            Assert.Equal("CoinTapHint", Started());
            Assert.Equal("CoinTapHint(Clone)", _game.Tutorial.name);
            // Taps until 100 coins; the cap of 300 rounds stops the loop if coins never reach
            // that, and the dialog assert then fails.
            for (var i = 0; i < 300 && Us.UserData.UserCoin < 100; i++)
            {
                Vm.HUDView.OnTapButtonPointerDown();
                Vm.HUDView.OnTapButtonPointerUp();
                TestGame.Step(2);
            }
            TestGame.Step(10);
            Assert.Equal("PlayerSkillMenuDialog", Started());
            Assert.Equal("PlayerSkillMenuDialog(Clone)", _game.Tutorial.name);
            // While the skill dialog shows, the menu content is scaled to zero; continuing
            // restores it to full size.
            Assert.Equal(Vector3.zero, Vm.MenuButtonView.Content.transform.localScale);
            Continue();
            Assert.Equal(Vector3.one, Vm.MenuButtonView.Content.transform.localScale);
            Assert.False(Vm.MenuButtonView.PlayerBlock.activeSelf);
            Vm.MenuButtonView.OnPlayerButtonClick();
            Vm.PlayerSkillMenuPanelView.GetComponentsInChildren<PlayerSkillElementView>(true).First(x => x.UserSkill.SkillId == 101).OnUpgradeButtonClick();
            // Upgrading skill 101 raises the coin-tap level from 1 to 2.
            Assert.Equal(2, Us.CoinTap.Level);

            // Waits, up to 60 seconds, for the tap event to begin; it then opens its own tutorial
            // dialog.
            for (var i = 0; i < 60 && Us.UserTapEvent.ActionType != "Active"; i++)
                _game.Advance(1);
            Assert.Equal("TapEventDialog", Started());
            Continue();
            // Taps through the event until it is no longer Active, after which the success text
            // shows.
            for (var i = 0; i < 100 && Us.UserTapEvent.ActionType == "Active"; i++)
            {
                Vm.HUDView.OnTapButtonPointerDown();
                Vm.HUDView.OnTapButtonPointerUp();
                _game.Advance(0.5f);
            }
            Assert.True(Vm.HUDView.SuccessText.gameObject.activeSelf);
            // Waits until the game opens its next tutorial, which sets _game.Tutorial again.
            for (var i = 0; i < 120 && _game.Tutorial == null; i++)
                _game.Advance(1);
            Assert.Equal("TraderMenuDialog", Started());
            Continue();
            Assert.False(Vm.MenuButtonView.TraderBlock.activeSelf);
            HireTrader();
            Assert.Equal(1, Us.ActiveUserTraderList.Count);

            // Waits until the trader earns enough for the recommended buy, shown by the HUD's buy
            // button.
            for (var i = 0; i < 300 && !Vm.HUDView.TraderBuyButton.gameObject.activeSelf; i++)
                _game.Advance(1);
            Vm.HUDView.OnTraderBuyRecommendButtonClick();
            Continue();
            Vm.TraderInvestmentPanelView.OnBuyButtonClick();
            for (var i = 0; i < 300 && !Vm.HUDView.TraderSellButton.gameObject.activeSelf; i++)
                _game.Advance(1);
            Vm.HUDView.OnTraderSellRecommendButtonClick();
            Vm.TraderInvestmentPanelView.OnSellButtonClick();
            Assert.Equal("PlayerInvestmentMenuDialog", Started());
            Continue();
            Vm.MenuButtonView.OnPlayerInvestmentButtonClick();
            Vm.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            Vm.BuyPlayerInvestmentPanelView.GetComponentsInChildren<BuyPlayerInvestmentElementView>(true).First(x => x.UserPlayerInvestment.Unlocked).OnInvestmentButtonClick();
            Vm.PlayerInvestmentPanelView.OnCloseButtonClick();
            // The store block is still up here; it goes only when FinishDialog is continued, as
            // checked below.
            Assert.True(Vm.MenuButtonView.StoreBlock.activeSelf);
            Vm.BuyPlayerInvestmentPanelView.OnCloseButtonClick();
            Assert.Equal("FinishDialog", Started());
            Continue();

            // After FinishDialog, the store and settings are unlocked and the bundle is on offer.
            Assert.False(Vm.MenuButtonView.StoreBlock.activeSelf);
            Assert.False(Vm.HUDView.SettingBlock.activeSelf);
            Assert.True(Vm.HUDView.BundleButton.gameObject.activeSelf);
            Vm.MenuButtonView.OnPlayerButtonClick();
            Vm.PlayerSkillMenuPanelView.GetComponentsInChildren<PlayerSkillElementView>(true).First(x => x.UserSkill.SkillId == 105).OnUpgradeButtonClick();
            Vm.PlayerSkillMenuPanelView.OnCloseButtonClick();
            // Upgrading skill 105 starts the last hint; firing the skill finishes it, which leaves
            // no started tutorial and no tutorial object.
            Assert.Equal("KatchingMomentButton", Started());
            Vm.HUDView.List.First(x => x.UserSkill.SkillId == 105).OnSkillButtonClick();
            TestGame.Step(1);
            Assert.Equal("", Started());
            Assert.Null(_game.Tutorial);

            var saved = _game.Saved<DB.UserTutorial>().ToDictionary(x => x.TutorialName, x => x.ActionType);
            // The indexer throws if a name has no saved row, so each listed tutorial must be in
            // the save and marked Finished.
            Assert.All(new[] { "AskForNameDialog", "CoinTapHint", "TapEventHint", "GetchaCoinButton", "SellRecommendButton", "PlayerInvestmentDetail", "FinishDialog", "KatchingMomentButton" },
                x => Assert.Equal("Finished", saved[x]));
            Assert.DoesNotContain("Exception", _game.ErrorLog);
        }

        [Fact]
        public void TheQuitPanelDismissesOrQuitsStampingAndCommittingTheSave()
        {
            _game.SkipTutorial();
            // Releasing Escape opens the quit panel on the next step.
            Input.SimulateKeyUp(KeyCode.Escape);
            TestGame.Step(1);
            var quit = Vm.QuitGamePanelView;
            Assert.True(quit.gameObject.activeSelf);
            // Closing the panel only hides it; no quit is requested.
            quit.onCloseButtonClick();
            Assert.False(quit.gameObject.activeSelf);
            Assert.False(EngineLoop.QuitRequested);

            Input.SimulateKeyUp(KeyCode.Escape);
            TestGame.Step(1);
            // The time is taken before Yes, so the saved sign-out time must fall between then and
            // the check.
            var before = DateTime.Now;
            quit.OnYesButtonClick();
            TestGame.Step(1);

            Assert.True(EngineLoop.QuitRequested);
            // The row is read from the file with a new connection, so it shows what the quit
            // committed, player name included.
            var saved = QuitUserData();
            Assert.InRange(saved.SignOutTime, before, DateTime.Now);
            Assert.Equal("Tester", saved.PlayerName);
        }

        [Fact]
        public void ATrillionCoinsShowsTheTrillionairePanelOnce()
        {
            _game.SkipTutorial();
            Vm.HUDView.OnSettingButtonClick();
            // The earn-currency cheat gives a trillion coins or more; one second of play lets the
            // game open its panel and close the settings.
            Vm.SettingPanelView.OnEarnCurrencyButtonClick();
            _game.Advance(1);
            var panel = Vm.TrillionairePanelView;
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(Vm.SettingPanelView.gameObject.activeSelf);
            Assert.False(panel.ConfirmButton.gameObject.activeSelf);
            // The confirm button appears only after a wait, not as soon as the panel opens.
            TestGame.Step(150);
            Assert.True(panel.ConfirmButton.gameObject.activeSelf);

            panel.OnConfirmButtonClick();
            Assert.False(panel.gameObject.activeSelf);
            // After confirming, more play does not reopen the panel, because the
            // BecomeTrillionaire flag is saved.
            _game.Advance(2);
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(_game.Saved<DB.UserData>().Single().BecomeTrillionaire);
        }

        [Fact]
        public void RefusalsUnnamedOrGenderlessUnpaidAndAwayTooShort()
        {
            TestGame.Step(30);
            _game.Tutorial.OnContinueButtonClick();
            var panel = Vm.InitGamePanelView;
            // With neither a name nor a gender chosen, the confirm button is hidden and the
            // confirm block shows in its place.
            Assert.False(panel.ConfirmButton.gameObject.activeSelf);
            Assert.True(panel.ConfirmBlock.activeSelf);
            panel.PlayerNameText.text = "Ann";
            panel.OnPlayerNameChanged();
            Assert.False(panel.ConfirmButton.gameObject.activeSelf);
            // The name is cleared before male is picked, so a gender with no name is refused as
            // well.
            panel.PlayerNameText.text = "";
            panel.OnPlayerNameChanged();
            panel.OnMaleButtonClick();
            Assert.False(panel.ConfirmButton.gameObject.activeSelf);
            Assert.True(panel.gameObject.activeSelf);
            panel.PlayerNameText.text = "Ann";
            panel.OnPlayerNameChanged();
            panel.OnConfirmButtonClick();
            TestGame.Step(30);
            // Both a name and a gender are given, so the game goes on and the tutorial is skipped.
            _game.SkipTutorial();

            Vm.MenuButtonView.OnStoreButtonClick();
            // No PayNextPurchase was made, so the purchase fails, an alert opens, and the store's
            // purchase flag is cleared.
            StoreItem("Gem").OnBuyButtonClick();
            Assert.True(Vm.AlertPanelView.gameObject.activeSelf);
            Assert.StartsWith("Purchase Fail!", Vm.AlertPanelView.AlertText.text);
            Assert.False(Vm.StorePanelView.IsPurchasing);
            Vm.AlertPanelView.OnConfirmButtonClick();
            Vm.StorePanelView.OnCloseButtonClick();
            // The bundle's purchase fails the same way: the alert shows and the bundle stays on
            // offer.
            Vm.HUDView.OnBundleButtonClick();
            Vm.StoreProductBundlePanelView.OnBuyButtonClick();
            Assert.True(Vm.AlertPanelView.gameObject.activeSelf);
            Assert.True(Vm.HUDView.BundleButton.gameObject.activeSelf);
            // The failed purchases leave 50 gems and an unpurchased bundle in the save.
            Assert.Equal(50, _game.Saved<DB.UserData>().Single().UserGem);
            Assert.False(_game.Saved<DB.UserStoreProductBundle>().Single().Purchased);

            // A trader earns coins, so any empty vault below comes from the short absence and not
            // from zero earnings.
            HireTrader();
            _game.Advance(5);
            ComeBackAfter(250);
            // After 250 seconds away the vault stays at 0 and its HUD button stays hidden.
            Assert.Equal(0, Us.UserData.OfflineVaultCoin);
            Assert.False(Vm.HUDView.OfflineVaultButton.gameObject.activeSelf);
        }
    }
}
