/*
 * Drives the player's own jobs through the view handlers of a started game, each test on a fresh
 * save with the tutorial skipped in the constructor. Until lets the game run one second at a time
 * until a condition holds, AssertClean checks the error log for exceptions, and X and Custom read
 * the controls the asserts need. Each test checks the results three ways: in UserService values,
 * in view texts and active flags, and in rows read back with Saved<T>. Most tests take currency
 * from EarnCurrencyCheat; the last one acts with the starting amounts and then with none.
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
using Xunit;
using DB = IXNETEC.Models.DB;

namespace Tests
{
    /// <summary>
    /// The player's own jobs (issue 10), each driven through the views' handlers in the started
    /// game on a fresh save, checked in the save and in the views.
    /// </summary>
    public class PlayerJobTests : IDisposable
    {
        /// <summary>
        /// A new TestGame per test instance, so no test sees another's save.
        /// </summary>
        private readonly TestGame _game = new TestGame(true);

        public PlayerJobTests()
        {
            _game.SkipTutorial();
        }

        public void Dispose()
        {
            _game.Dispose();
        }

        private UserService US
        {
            get { return _game.UserService; }
        }

        private ViewManager VM
        {
            get { return _game.ViewManager; }
        }

        /// <summary>
        /// Stops as soon as the condition holds, after at most the given number of one-second
        /// advances; Until(c, 60) runs Advance(1) up to 60 times.
        /// </summary>
        private void Until(Func<bool> condition, int seconds)
        {
            for (var i = 0; i < seconds && !condition(); i++)
                _game.Advance(1);
            // The condition is checked once more, so the test fails here if it never came true in
            // the time given.
            Assert.True(condition());
        }

        private void AssertClean()
        {
            Assert.DoesNotContain("Exception", _game.ErrorLog);
        }

        private static float X(Component control)
        {
            // The control must carry a RectTransform; its x position is what the layout asserts
            // compare.
            return control.GetComponent<RectTransform>().anchoredPosition.x;
        }

        private PlayerCustomElementView Custom(int playerCustomId)
        {
            // Single throws unless exactly one element has that look id.
            return VM.PlayerCustomPanelView.GetComponentsInChildren<PlayerCustomElementView>()
                .Single(x => x.GetUserPlayerCustom().PlayerCustomId == playerCustomId);
        }

        [Fact]
        public void PlayerInvestmentsAreUnlockedBoughtAndSoldAndTheirPricesMove()
        {
            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnPlayerInvestmentButtonClick();
            VM.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            var buy = VM.BuyPlayerInvestmentPanelView;
            var acme = buy.StockList[0];
            var globex = buy.StockList[1];

            // The second stock is locked at first; unlocking it brings up its buy button.
            globex.OnUnlockButtonClick();
            Assert.True(globex.BuyButton.gameObject.activeSelf);
            var coins = US.UserData.UserCoin;
            acme.OnBuyButtonClick();
            globex.OnBuyButtonClick();
            // One buy click buys 20 lots; with price 2.5 and a lot of 10, that costs 2.5 × 10 × 20
            // = 500 coins, each stock's cost truncated to long.
            var cost = new[] { acme, globex }.Sum(x => (long)(x.UserPlayerInvestment.CurrentPrice * x.UserPlayerInvestment.PlayerInvestment.Lot * 20));
            Assert.Equal(coins - cost, US.UserData.UserCoin);
            Assert.Equal(20, acme.UserPlayerInvestment.LotCount);
            Assert.Equal("200", acme.ShareCountText.text);
            // 20 lots is the cap for this stock, so after one buy its max-lot block shows in place
            // of buying more.
            Assert.True(globex.MaxLotBlock.activeSelf);

            buy.OnBondButtonClick();
            Assert.True(buy.BondScroll.activeSelf);
            buy.BondList[0].OnUnlockButtonClick();
            buy.BondList[0].OnBuyButtonClick();
            // The first bond buy takes 50 lots, which is the bond's cap.
            Assert.Equal(50, buy.BondList[0].UserPlayerInvestment.LotCount);
            buy.OnCloseButtonClick();

            var menu = VM.PlayerInvestmentMenuPanelView;
            // The menu lists only the three holdings; it drops to two once the second stock is
            // sold out.
            Assert.Equal(3, menu.List.Count);
            Assert.Equal(Converters.ShortenNumberText(US.GetTotalPlayerInvestmentValue()), menu.TotalValueText.text);
            var acmeRow = menu.List.Single(x => x.UserPlayerInvestment == acme.UserPlayerInvestment);
            acmeRow.OnInvestmentButtonClick();
            var detail = VM.PlayerInvestmentPanelView;
            coins = US.UserData.UserCoin;
            detail.OnSellButtonClick();
            // One sell in the detail panel sells a single lot of ten shares at the current price,
            // taking 200 shares to 190.
            Assert.Equal(coins + (long)(acme.UserPlayerInvestment.CurrentPrice * 10), US.UserData.UserCoin);
            Assert.Equal("190", detail.ShareCountText.text);
            // Buying again refills the stock to its cap of 20 lots.
            detail.OnBuyButtonClick();
            Assert.Equal(20, acme.UserPlayerInvestment.LotCount);
            detail.OnCloseButtonClick();
            // Selling from the menu row sells every lot, and the row leaves the list.
            menu.List.Single(x => x.UserPlayerInvestment == globex.UserPlayerInvestment).OnSellButtonClick();
            Assert.Equal(0, globex.UserPlayerInvestment.LotCount);
            Assert.Equal(2, menu.List.Count);

            // The first price step after the refresh time: the chart moves on by one.
            var stock = acme.UserPlayerInvestment;
            // NaN marks a price not seen yet; it must be tested with IsNaN, because NaN never
            // equals itself.
            var previous = float.NaN;
            // Only the first ChartPrice1 change is recorded; later changes find previous already
            // set and leave it alone.
            stock.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ChartPrice1" && float.IsNaN(previous))
                    previous = stock.CurrentPrice;
            };
            Until(() => !float.IsNaN(previous), 60);
            // The price recorded at that step has moved into ChartPrice4, which shows the chart
            // points shifting.
            Assert.Equal(previous, stock.ChartPrice4);
            // The price is wrapped in markup in the row's text, so ">" and "<" mark where the
            // number ends on each side.
            Assert.Contains(">" + Converters.FloatText(stock.CurrentPrice) + "<", acmeRow.CurrentPriceText.text);

            // Rows 201, 202 and 301 hold the two stocks and the bond bought above, with the same
            // lot counts, price and unlock state.
            Assert.Equal(20, _game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 201).LotCount);
            Assert.Equal(stock.CurrentPrice, _game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 201).CurrentPrice);
            Assert.True(_game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 202).Unlocked);
            Assert.Equal(50, _game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 301).LotCount);
            AssertClean();
        }

        [Fact]
        public void PlayerSkillsLevelUpByOneTenAndAHundredAndLicencesRaiseTheLotCap()
        {
            VM.MenuButtonView.OnPlayerButtonClick();
            var ceo = VM.PlayerSkillMenuPanelView.List[0];
            // The first upgrade spends all the learning and takes the level to 2.
            ceo.OnUpgradeButtonClick();
            Assert.Equal(0, US.UserData.UserLearning);
            Assert.EndsWith("</color> 2", ceo.SkillLevelText.text);
            ceo.OnStepUpgradeTenButtonClick();
            ceo.OnStepUpgradeHundredButtonClick();
            // The ten-step and hundred-step upgrades add 110 more levels, giving 112.
            Assert.EndsWith("</color> 112", ceo.SkillLevelText.text);
            // The tap text is read after some steps, and it shows 448 coins per tap at level 112.
            TestGame.Step(10);
            Assert.Equal("Earn 448 Coins Per Tap", VM.PlayerSkillMenuPanelView.CoinTapText.text);

            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnPlayerInvestmentButtonClick();
            VM.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            var buy = VM.BuyPlayerInvestmentPanelView;
            var learning = US.UserData.UserLearning;
            // The upgrade in the stock tab costs 20 learning and the one in the bond tab costs 30,
            // each taking its skill to level 1.
            buy.OnUpgradeButtonClick();
            buy.OnBondButtonClick();
            buy.OnUpgradeButtonClick();
            Assert.Equal(learning - 20 - 30, US.UserData.UserLearning);
            Assert.EndsWith("</color> 1", buy.SkillLevelText.text);
            Assert.StartsWith("+10%", buy.SkillDescriptionText.text);
            // A 10% raise lifts the caps from 20 to 22 lots for the stock and from 50 to 55 for
            // the bond.
            Assert.Equal(22, US.GetMaxLot(US.GetPlayerInvestment(201)));
            Assert.Equal(55, US.GetMaxLot(US.GetPlayerInvestment(301)));

            Assert.Equal(112, _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 101).Level);
            Assert.Equal(1, _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 102).Level);
            Assert.Equal(1, _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 104).Level);
            AssertClean();
        }

        [Fact]
        public void ActiveSkillsRunForTheirDurationThenCoolDown()
        {
            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnPlayerButtonClick();
            var skills = VM.PlayerSkillMenuPanelView.List;
            // The first skill is upgraded four times and the rest once each; after that the HUD
            // shows buttons for skills 105 to 108.
            for (var i = 0; i < 4; i++)
                skills[0].OnUpgradeButtonClick();
            foreach (var skill in skills.Skip(1))
                skill.OnUpgradeButtonClick();
            VM.PlayerSkillMenuPanelView.OnCloseButtonClick();

            var buttons = VM.HUDView.List;
            // The HUD lists the buttons in skill-id order.
            Assert.Equal(new[] { 105, 106, 107, 108 }, buttons.Select(x => x.UserSkill.SkillId));
            foreach (var button in buttons)
            {
                Assert.True(button.gameObject.activeSelf);
                // A step after each click lets that skill start before the next one is fired.
                button.OnSkillButtonClick();
                TestGame.Step(1);
            }
            Assert.All(buttons, x => Assert.Equal("Active", x.UserSkill.ActionType));
            // A running skill's button cannot be pressed again.
            Assert.False(buttons[0].SkillButton.interactable);
            Assert.Equal("0:15", buttons[1].ActionRemainTimeText.text);
            Assert.Equal("Active", _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 106).ActionType);

            // Every skill runs out within 30 seconds and passes to Cooldown, and all are Idle
            // again within 90.
            Until(() => buttons.All(x => x.UserSkill.ActionType == "Cooldown"), 30);
            // Katching Moment paid at its end, raised by the Major Trade running then.
            Assert.Equal(150, US.UserPlayer.TriggerMassiveCoin);
            Assert.True(buttons[0].ActionRemainTimeText.gameObject.activeSelf);

            Until(() => buttons.All(x => x.UserSkill.ActionType == "Idle"), 90);
            Assert.True(buttons[3].SkillButton.interactable);
            Assert.Equal("Idle", _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 108).ActionType);
            AssertClean();
        }

        [Fact]
        public void DecorationsAreBoughtSwitchedAndRemovedAndTheOfficeRedraws()
        {
            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnDecorationButtonClick();
            var slots = VM.DecorationMenuPanelView.List;
            var desk = slots.Single(x => x.UserDecorationType.DecorationType == "Desk");
            desk.OnSwitchButtonClick();
            var rows = VM.SwitchDecorationMenuPanelView.List;
            var coins = US.UserData.UserCoin;
            // The second desk costs 500 coins; buying it also puts it in use, and it shows both on
            // the slot and in the office sprite.
            rows[1].OnBuyButtonClick();
            Assert.Equal(coins - 500, US.UserData.UserCoin);
            Assert.Equal("Oak Desk", desk.DecorationNameText.text);
            Assert.Equal("desk_oak_back", VM.DecorationListView.DeskList[0].DecorationImage.sprite.name);
            // The in-use marker and the other row's use button sit at the same x, 75.
            Assert.Equal(75f, X(rows[1].InUseContainer.transform));
            Assert.Equal(75f, X(rows[0].UseButton));
            // Switching back puts the first desk in use, while the oak desk stays owned.
            rows[0].OnSwitchButtonClick();
            Assert.Equal("desk_basic_back", VM.DecorationListView.DeskList[0].DecorationImage.sprite.name);
            Assert.Equal(75f, X(rows[1].UseButton));
            VM.SwitchDecorationMenuPanelView.OnCloseButtonClick();

            var officePiece = slots.Single(x => x.UserDecorationType.DecorationType == "Office Piece");
            officePiece.OnSwitchButtonClick();
            var statue = VM.SwitchDecorationMenuPanelView.List[0];
            var gems = US.UserData.UserGem;
            statue.OnBuyButtonClick();
            Assert.Equal(gems - 20, US.UserData.UserGem);
            // The gem-priced statue costs 20 gems, and placing it adds one child to the
            // office-piece holder.
            Assert.Equal(1, VM.DecorationListView.OfficePiece.Transform.childCount);
            Assert.Equal(75f, X(statue.RemoveButton));
            // Removing it empties the holder after a step and marks the slot empty.
            statue.OnRemoveButtonClick();
            TestGame.Step(1);
            Assert.Equal(0, VM.DecorationListView.OfficePiece.Transform.childCount);
            Assert.True(officePiece.EmptyContainer.activeSelf);

            // The desk slot saves the id of the desk in use; the office-piece slot saves 0 once it
            // is emptied, while both bought pieces stay owned.
            Assert.Equal(1, _game.Saved<DB.UserDecorationType>().Single(x => x.DecorationType == "Desk").DecorationId);
            Assert.Equal(0, _game.Saved<DB.UserDecorationType>().Single(x => x.DecorationType == "Office Piece").DecorationId);
            Assert.True(_game.Saved<DB.UserDecoration>().Single(x => x.DecorationId == 6).Owned);
            Assert.True(_game.Saved<DB.UserDecoration>().Single(x => x.DecorationId == 13).Owned);
            AssertClean();
        }

        [Fact]
        public void TheSalesmanLeavesWhenRejectedAndSellsAtHisDiscount()
        {
            var salesman = US.UserDecorationTrader;
            var panel = VM.BuyDecorationPanelView;
            // The salesman turns up by himself within two minutes of play.
            Until(() => salesman.ActionType == "Active", 120);
            Assert.True(VM.HUDView.DecorationOfferButton.gameObject.activeSelf);
            VM.HUDView.OnDecorationOfferButtonClick();
            Assert.Equal("Office Dog", panel.DecorationNameText.text);
            // The price shown is the decoration's discount price, shortened as the HUD shortens
            // numbers.
            Assert.Equal(Converters.ShortenNumberText(US.GetDecorationDiscountPrice(salesman.Decoration)), panel.BuyCurrencyText.text);
            panel.OnRejectButtonClick();
            Assert.False(panel.gameObject.activeSelf);
            Assert.False(VM.HUDView.DecorationOfferButton.gameObject.activeSelf);

            _game.EarnCurrencyCheat();
            Until(() => salesman.ActionType == "Active", 120);
            VM.HUDView.OnDecorationOfferButtonClick();
            var coins = US.UserData.UserCoin;
            // The price is 2000 times the discount, truncated: a discount of 0.75 gives 1500
            // coins.
            var price = (long)(2000 * salesman.Discount);
            panel.OnBuyButtonClick();
            Assert.Equal(coins - price, US.UserData.UserCoin);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(1, VM.DecorationListView.OfficeCompanion.Transform.childCount);
            // After a sale the salesman is no longer Active, and the dog stands in the
            // office-companion slot.
            Assert.NotEqual("Active", salesman.ActionType);

            Assert.True(_game.Saved<DB.UserDecoration>().Single(x => x.DecorationId == 17).Owned);
            Assert.Equal(17, _game.Saved<DB.UserDecorationType>().Single(x => x.DecorationType == "Office Companion").DecorationId);
            AssertClean();
        }

        [Fact]
        public void MailGiftsPayOnConfirmAndGoAwayOnReject()
        {
            // Closing the panel leaves the gift Present and its button showing; only rejecting
            // sends the mail into Cooldown.
            var mail = US.UserMail;
            var panel = VM.MailRewardPanelView;
            Until(() => mail.ActionType == "Present", 120);
            VM.HUDView.OnMailButtonClick();
            panel.OnCloseButtonClick();
            Assert.Equal("Present", mail.ActionType);
            Assert.True(VM.HUDView.MailButton.gameObject.activeSelf);

            // With no ad ready, each kind of gift is confirmed once (the buffs: whichever comes
            // first, and the other if it comes before the rest), any other rejected; none asks for
            // an ad, not even once the ad gift's own cooldown is over.
            var confirmed = new HashSet<string>();
            // Set once a gift arrives after a cooldown in which the ad gift's own timer had
            // already run out.
            var adGiftDue = false;
            // The loop is done once the ad gift has been due, both drops are confirmed, and at
            // least one of the two buffs is confirmed.
            Func<bool> done = () => adGiftDue && confirmed.IsSupersetOf(new[] { "CoinDrop", "GemDrop" }) && (confirmed.Contains("MajorTrade") || confirmed.Contains("AutomatedTrading"));
            for (var i = 0; i < 60 && !done(); i++)
            {
                // Read before the wait, while the mail is still cooling down, so it tells whether
                // the ad timer ended during that cooldown.
                var due = US.UserData.AdsGemRemainTime == 0 && mail.ActionType == "Cooldown";
                Until(() => mail.ActionType == "Present", 120);
                adGiftDue |= due;
                VM.HUDView.OnMailButtonClick();
                var gift = mail.Mail;
                var kind = gift.MailType;
                Assert.False(gift.WatchAds);
                // A kind already confirmed is rejected, which sends the mail into Cooldown and
                // hides its HUD button.
                if (confirmed.Contains(kind))
                {
                    panel.OnRejectButtonClick();
                    Assert.Equal("Cooldown", mail.ActionType);
                    Assert.False(VM.HUDView.MailButton.gameObject.activeSelf);
                    continue;
                }
                var coins = US.UserData.UserCoin;
                var gems = US.UserData.UserGem;
                var amount = panel.AmountText.text;
                panel.OnConfirmButtonClick();
                Assert.False(panel.gameObject.activeSelf);
                // A MajorTrade buff takes the gift's amount as its buff amount.
                if (kind == "MajorTrade")
                    Assert.Equal(gift.Amount, US.GetUserBuffAmount("MajorTrade"));
                // Waits until every buff has run out, then lets three more seconds pass, so the
                // coin and gem changes measured come from this gift alone.
                Until(() => US.UserBuffList.All(x => x.RemainTime == 0), 60);
                _game.Advance(3);
                if (kind == "CoinDrop")
                    Assert.Equal("+" + (US.UserData.UserCoin - coins), amount);
                else if (kind == "AutomatedTrading")
                    Assert.Equal((long)(gift.Amount * gift.Duration), US.UserData.UserCoin - coins);
                else if (kind != "MajorTrade")
                    Assert.Equal("+" + (US.UserData.UserGem - gems), amount);
                confirmed.Add(kind);
            }
            Assert.True(done());

            // An ad made ready, the ad gift comes next: the ad watched, its gems are paid.
            SC.Resolve<AdColonyService>().MakeAdAvailable();
            // Once an ad is available, the next gift asks for it and shows the ads container until
            // the ad is watched.
            Until(() => mail.ActionType == "Present", 120);
            VM.HUDView.OnMailButtonClick();
            Assert.True(mail.Mail.WatchAds);
            Assert.True(panel.AdsContainer.activeSelf);
            // Watching the ad swaps in the normal container, whose confirm then pays the gems.
            panel.OnWatchButtonClick();
            Assert.True(panel.NormalContainer.activeSelf);
            var adGems = US.UserData.UserGem;
            var adAmount = panel.AmountText.text;
            panel.OnConfirmButtonClick();
            _game.Advance(3);
            Assert.Equal("+" + (_game.Saved<DB.UserData>().Single().UserGem - adGems), adAmount);
            confirmed.Add("Ad");
            // The mail-collect count holds one for each confirm, the ad gift included; rejected
            // gifts are not counted.
            Assert.Equal(confirmed.Count, _game.Saved<DB.UserAchievement>().Single(x => x.AchievementType == "MailCollectCount").Amount);
            AssertClean();
        }

        [Fact]
        public void TheNewsTickerFillsTheNewsAndGoOpensTheInvestment()
        {
            // News about an investment is recognised by a non-null News and an InvestmentId above
            // 0.
            Func<IXNETEC.Business.UserNewsRecord> investmentNews = () => US.UserNewsRecordList.FirstOrDefault(x => x.News != null && x.InvestmentId > 0);
            // Waits, up to 300 seconds, for such a record and at least one more item of news.
            Until(() => investmentNews() != null && US.UserNewsRecordList.Count(x => x.News != null) > 1, 300);
            var record = investmentNews();
            Assert.False(string.IsNullOrEmpty(VM.HUDView.HeadlineText.text));

            VM.HUDView.OnNewsButtonClick();
            var news = VM.NewsMenuPanelView;
            Assert.True(news.List.Count > 1);
            var row = news.List.Single(x => x.UserNewsRecord == record);
            Assert.Equal(record.News.Description, row.NewsDescriptionText.text);
            // Go opens the detail panel of the investment that the record names.
            row.OnGoButtonClick();
            Assert.True(VM.PlayerInvestmentPanelView.gameObject.activeSelf);
            Assert.Equal(US.GetPlayerInvestment(record.InvestmentId).InvestmentName, VM.PlayerInvestmentPanelView.NameText.text);

            Assert.Equal(record.InvestmentId, _game.Saved<DB.UserNewsRecord>().Single(x => x.UserNewsRecordId == record.UserNewsRecordId).InvestmentId);
            AssertClean();
        }

        [Fact]
        public void AchievementsPayTheirRewardAndMoveToTheNextTier()
        {
            // Taps until 100 taps are counted, up to 200 rounds, then one more second lets the HUD
            // show the achievement notice.
            for (var i = 0; i < 200 && US.GetUserAchievement("TapCount").Amount < 100; i++)
            {
                VM.HUDView.OnTapButtonPointerDown();
                VM.HUDView.OnTapButtonPointerUp();
                TestGame.Step(2);
            }
            _game.Advance(1);
            Assert.True(VM.HUDView.AchievementNotice.activeSelf);

            VM.HUDView.OnAchievementButtonClick();
            var rows = VM.AchievementMenuPanelView.List;
            var taps = rows.Single(x => x.UserAchievement.AchievementType == "TapCount");
            Assert.True(taps.RewardButton.gameObject.activeSelf);
            var gems = US.UserData.UserGem;
            taps.OnRewardButtonClick();
            TestGame.Step(60);
            Assert.Equal(gems + 5, US.UserData.UserGem);
            // After paying 5 gems, the achievement moves to its next tier, with a target of 1000
            // taps.
            Assert.Equal("100/1K", taps.AmountText.text);
            Assert.False(taps.RewardButton.gameObject.activeSelf);
            VM.AchievementMenuPanelView.OnCloseButtonClick();

            _game.EarnCurrencyCheat();
            VM.HUDView.OnAchievementButtonClick();
            var maxCoin = rows.Single(x => x.UserAchievement.AchievementType == "MaxCoin");
            gems = US.UserData.UserGem;
            // Two reward clicks pay two tiers in turn, 5 and then 10 gems, after which the
            // achievement shows that it is maxed.
            maxCoin.OnRewardButtonClick();
            maxCoin.OnRewardButtonClick();
            TestGame.Step(60);
            Assert.Equal(gems + 5 + 10, US.UserData.UserGem);
            Assert.True(maxCoin.ReachMax.activeSelf);

            Assert.Equal(1, _game.Saved<DB.UserAchievement>().Single(x => x.AchievementType == "TapCount").Rating);
            Assert.Equal(2, _game.Saved<DB.UserAchievement>().Single(x => x.AchievementType == "MaxCoin").Rating);
            AssertClean();
        }

        [Fact]
        public void PlayerLooksAreClaimedBoughtWornAndKeptWithTheNewName()
        {
            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnPlayerButtonClick();
            VM.PlayerSkillMenuPanelView.OnPlayerCustomButtonClick();
            var panel = VM.PlayerCustomPanelView;
            // In tab 2, look 101 is free to claim and look 111 costs 20,000 coins, shown as "20K".
            panel.OnBtnTapClick(2);
            Custom(101).OnBtnClick();
            Assert.True(panel.BtnClaim.gameObject.activeSelf);
            panel.OnBtnClaimClick();
            Custom(111).OnBtnClick();
            Assert.Equal("20K", panel.TextBuyAmount.text);
            var coins = US.UserData.UserCoin;
            panel.OnBtnBuyClick();
            Assert.Equal(coins - 20000, US.UserData.UserCoin);
            Assert.False(panel.BtnBuy.gameObject.activeSelf);

            // Two looks collected complete Stylist 1, which unlocks the watch.
            panel.OnBtnTapClick(0);
            // Look 103 is claimed and look 109 costs 100 gems; clicking 103 and 101 again
            // afterwards wears them.
            Custom(103).OnBtnClick();
            panel.OnBtnClaimClick();
            Custom(109).OnBtnClick();
            var gems = US.UserData.UserGem;
            panel.OnBtnBuyClick();
            Assert.Equal(gems - 100, US.UserData.UserGem);
            Custom(103).OnBtnClick();
            panel.OnBtnTapClick(2);
            Custom(101).OnBtnClick();
            panel.TextPlayerName.text = "Boss";
            panel.OnBtnCloseClick();
            // The name typed before closing becomes part of the CEO skill's name.
            Assert.Equal("CEO Boss", VM.PlayerSkillMenuPanelView.List[0].SkillNameText.text);

            // A saved, owned and worn look that the catalogue no longer holds is not worn.
            _game.RestartAfter("INSERT INTO user_player_custom VALUES (999, 2, 1)");
            // After the restart the new name, the worn body and accessory, and all four owned
            // looks come back from the save.
            Assert.Equal("Boss", US.UserData.PlayerName);
            Assert.Equal(101, US.GetWearedPlayerCustomIdByType("Body"));
            Assert.Equal(103, US.GetWearedPlayerCustomIdByType("Accessory"));
            Assert.True(new[] { 101, 103, 109, 111 }.All(x => US.GetUserPlayerCustom(x).IsOwned()));
            AssertClean();
        }

        [Fact]
        public void JobsAreRefusedShortOfCurrencyOrTarget()
        {
            // 0 coins, 50 gems, 10 learning.
            VM.MenuButtonView.OnPlayerInvestmentButtonClick();
            // Each step below is refused, and the end of the test checks that the save stayed as
            // it was.
            VM.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            var buy = VM.BuyPlayerInvestmentPanelView;
            var acme = buy.StockList[0];
            buy.StockList[1].OnUnlockButtonClick();
            buy.OnUpgradeButtonClick();
            acme.OnInvestmentButtonClick();
            VM.PlayerInvestmentPanelView.OnSellButtonClick();
            VM.PlayerInvestmentPanelView.OnCloseButtonClick();
            Assert.False(buy.StockList[1].BuyButton.gameObject.activeSelf);
            Assert.Equal(0, US.UserData.UserCoin);
            Assert.Equal(10, US.UserData.UserLearning);

            VM.HUDView.OnAchievementButtonClick();
            // The tap achievement has not reached its target, so claiming pays nothing and the
            // gems stay at 50.
            VM.AchievementMenuPanelView.List.Single(x => x.UserAchievement.AchievementType == "TapCount").OnRewardButtonClick();
            VM.AchievementMenuPanelView.OnCloseButtonClick();
            Assert.Equal(50, US.UserData.UserGem);

            VM.MenuButtonView.OnPlayerButtonClick();
            VM.PlayerSkillMenuPanelView.OnPlayerCustomButtonClick();
            var custom = VM.PlayerCustomPanelView;
            custom.OnBtnTapClick(2);
            Custom(101).OnBtnClick();
            // Here look 101 shows no claim button, and pressing claim anyway leaves it unowned.
            Assert.False(custom.BtnClaim.gameObject.activeSelf);
            custom.OnBtnClaimClick();
            Custom(111).OnBtnClick();
            Assert.True(custom.ImageLock.gameObject.activeSelf);
            custom.OnBtnBuyClick();

            VM.HUDView.OnSettingButtonClick();
            // Resetting the currency leaves no gems, so buying the gem-priced look opens the
            // currency store.
            VM.SettingPanelView.OnResetCurrencyButtonClick();
            VM.SettingPanelView.OnCloseButtonClick();
            custom.OnBtnTapClick(0);
            Custom(109).OnBtnClick();
            custom.OnBtnBuyClick();
            Assert.True(VM.CurrencyStorePanelView.gameObject.activeSelf);
            VM.CurrencyStorePanelView.Close();
            custom.OnBtnCloseClick();
            // With the learning spent, the CEO upgrade is refused and stays at level 1 in the
            // save.
            VM.PlayerSkillMenuPanelView.List[0].OnUpgradeButtonClick();
            // With 0 coins, buying the stock buys no lots.
            acme.OnBuyButtonClick();
            Assert.Equal(0, acme.UserPlayerInvestment.LotCount);

            VM.MenuButtonView.OnDecorationButtonClick();
            VM.DecorationMenuPanelView.List.Single(x => x.UserDecorationType.DecorationType == "Desk").OnSwitchButtonClick();
            VM.SwitchDecorationMenuPanelView.List[1].OnBuyButtonClick();
            // A coin-priced desk bought short of coins does not open the currency store; the
            // gem-priced statue does.
            Assert.False(VM.CurrencyStorePanelView.gameObject.activeSelf);
            VM.SwitchDecorationMenuPanelView.OnCloseButtonClick();
            VM.DecorationMenuPanelView.List.Single(x => x.UserDecorationType.DecorationType == "Office Piece").OnSwitchButtonClick();
            VM.SwitchDecorationMenuPanelView.List[0].OnBuyButtonClick();
            Assert.True(VM.CurrencyStorePanelView.gameObject.activeSelf);
            VM.CurrencyStorePanelView.Close();

            _game.EarnCurrencyCheat();
            VM.MenuButtonView.OnPlayerInvestmentButtonClick();
            VM.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            acme.OnBuyButtonClick();
            var coins = US.UserData.UserCoin;
            // At the cap of 20 lots, a further buy spends nothing, the max-lot block shows, and
            // the cost text reads "0".
            acme.OnBuyButtonClick();
            Assert.Equal(coins, US.UserData.UserCoin);
            Assert.True(acme.MaxLotBlock.activeSelf);
            Assert.Equal("0", acme.BuyCostText.text);

            Assert.Equal(20, _game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 201).LotCount);
            Assert.False(_game.Saved<DB.UserPlayerInvestment>().Single(x => x.InvestmentId == 202).Unlocked);
            Assert.Equal(1, _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 101).Level);
            Assert.Equal(0, _game.Saved<DB.UserSkill>().Single(x => x.SkillId == 102).Level);
            Assert.Equal(0, _game.Saved<DB.UserAchievement>().Single(x => x.AchievementType == "TapCount").Rating);
            Assert.True(new[] { 6, 13 }.All(id => !_game.Saved<DB.UserDecoration>().Single(x => x.DecorationId == id).Owned));
            // Looks store ownership as a number, so unowned is checked as 0.
            Assert.True(new[] { 109, 111 }.All(id => _game.Saved<DB.UserPlayerCustom>().Single(x => x.PlayerCustomId == id).Owned == 0));
            AssertClean();
        }
    }
}
