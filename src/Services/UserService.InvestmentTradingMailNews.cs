/*
 * Runs a trader's buy-and-sell cycle for an investment slot, along with the mail gift and news
 * record bookkeeping of the same user service. A slot's investment record goes from empty to
 * BuyRecommend (RecommendBuyTraderInvestment), then to Holding (BuyTraderInvestment), then to
 * SellRecommend (RecommendSellTraderInvestment). It returns to empty when the offer is sold,
 * recovered or rejected. The trader's own ActionType walks through matching transition, recommend
 * and return states, which TraderArriveBuy, TraderArriveSell and TraderArriveSeat advance, while
 * UserData holds the single current buy and sell offers and their timers. Buy, reject, sell and
 * recover share one lock and check the record's state first, so a repeated call finds the state
 * already moved and does nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Models;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Looks up the trader's spot and returns the investment record kept for that spot, or null
        /// when the trader has no spot. Records are keyed by spot, not by trader.
        /// </summary>
        public UserTraderInvestment GetUserTraderInvestment(UserTrader userTrader)
        {
            var userTraderSpot = GetUserTraderSpot(userTrader);
            return userTraderSpot != null ? GetUserTraderInvestmentBySpot(userTraderSpot.Spot) : null;
        }
        /// <summary>
        /// True only when the trader has a spot, that spot has a record, and the record is in
        /// Holding. BuyRecommend and SellRecommend both count as not holding.
        /// </summary>
        public bool IsHoldingTraderInvestment(UserTrader userTrader)
        {
            var userTraderSpot = GetUserTraderSpot(userTrader);
            if (userTraderSpot != null)
            {
                var userTraderInvestment = GetUserTraderInvestmentBySpot(userTraderSpot.Spot);
                return userTraderInvestment != null && userTraderInvestment.ActionType == UserTraderInvestmentAction.Holding;
            }
            return false;
        }
        /// <summary>
        /// Empties the slot's record in place instead of deleting it: no investment id, action
        /// None, no remaining time. Prices, lot count and config are left as they are until the
        /// next buy offer overwrites them.
        /// </summary>
        public void RemoveUserTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            userTraderInvestment.TraderInvestmentId = 0;
            userTraderInvestment.ActionType = UserTraderInvestmentAction.None;
            userTraderInvestment.RemainTime = 0;
            UserTraderInvestmentDao.Save(userTraderInvestment);
        }

        /// <summary>
        /// Builds a buy offer for the trader's slot and moves the trader into BuyTransition. The
        /// player sees the offer only once TraderArriveBuy runs. The trader must have a spot,
        /// because the slot record is written to directly.
        /// </summary>
        public UserTraderInvestment RecommendBuyTraderInvestment(TraderInvestment traderInvestment, UserTrader userTrader)
        {
            var userTraderInvestment = GetUserTraderInvestment(userTrader);
            // Draws one config at random from those matching the investment's type and currency,
            // the trader's rank, and a BuyAccuracy no higher than the trader's accuracy. Ordering
            // by a fresh random value per element shuffles the pool, so a more accurate trader
            // draws from a larger pool.
            userTraderInvestment.TraderInvestmentConfig = TraderInvestmentConfigList.Where(x =>
                x.InvestmentType == traderInvestment.InvestmentType &&
                x.CurrencyType == traderInvestment.CurrencyType &&
                x.TraderRank == userTrader.Trader.TraderRank &&
                x.BuyAccuracy <= this.GetTraderAccuracy(userTrader)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            userTraderInvestment.TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfig.TraderInvestmentConfigId;

            // Until the FinishDialog tutorial is done, the buy price is pinned to MinPrice instead
            // of the value drawn from min, max and step.
            userTraderInvestment.BuyPrice = GetTraderInvestmentPrice(traderInvestment.MinPrice, traderInvestment.MaxPrice, traderInvestment.ChangePriceUnit);
            if (!IsTutorialFinished("FinishDialog")) userTraderInvestment.BuyPrice = traderInvestment.MinPrice;
            // The target is a whole number of price steps above the buy price: BuyPrice 100, a
            // multiplier of 3 and ChangePriceUnit 2 give a target of 106. TargetPercentage
            // expresses that gain relative to BuyPrice.
            userTraderInvestment.TargetPrice = userTraderInvestment.BuyPrice + userTraderInvestment.TraderInvestmentConfig.BuyChangePriceUnitMultiplier * traderInvestment.ChangePriceUnit;
            userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100;

            if (traderInvestment.CurrencyType == CurrencyType.Coin)
            {
                var minPortion = userTraderInvestment.TraderInvestmentConfig.MinPortion;
                var maxPortion = userTraderInvestment.TraderInvestmentConfig.MaxPortion;
                long total = 0;
                // Coin spend is a random fraction of the player's coins between MinPortion and
                // MaxPortion. For example, 10000 coins, portions 0.1 to 0.3 and a roll of 0.5 give
                // a fraction of 0.2, so the total is 2000.
                total = (long)(UserData.UserCoin * (UnityEngine.Random.value * (maxPortion - minPortion) + minPortion));
                // A spend that reaches the investment's cap is replaced by the cap reduced by a
                // random share up to MaxTotalPriceReducePortion, so capped offers still vary.
                if (total >= traderInvestment.MaxTotalPrice)
                {
                    total = (long)(traderInvestment.MaxTotalPrice * (1 - UnityEngine.Random.Range(0, traderInvestment.MaxTotalPriceReducePortion)));
                }
                // During the tutorial the spend is fixed at the minimum portion of the player's
                // coins, overriding both the random amount and the cap.
                if (!IsTutorialFinished("FinishDialog")) total = (long)(UserData.UserCoin * minPortion);
                // Lots are the spend divided by one lot's cost, truncated, with a floor of one.
                // Continuing the example, BuyPrice 50 and Lot 10 make a lot cost 500, so 2000 buys
                // 4 lots. A spend below one lot's cost still yields 1 lot.
                userTraderInvestment.LotCount = Math.Max((int)(total / (long)(userTraderInvestment.BuyPrice * traderInvestment.Lot)), 1);
            }
            else if (traderInvestment.CurrencyType == CurrencyType.Gem)
            {
                // Gem investments are always a single lot, with no portion or cap logic.
                userTraderInvestment.LotCount = 1;
            }

            userTraderInvestment.TraderInvestmentId = traderInvestment.TraderInvestmentId;
            userTraderInvestment.ActionType = UserTraderInvestmentAction.BuyRecommend;
            userTraderInvestment.RemainTime = traderInvestment.InvestmentRecommendTime;

            // The object is attached as well as the id because BuyTraderInvestment and the sell
            // steps read TraderInvestment directly for currency, type and price step.
            userTraderInvestment.TraderInvestment = traderInvestment;
            UserTraderInvestmentDao.Save(userTraderInvestment);

            userTrader.ActionType = UserTraderAction.BuyTransition;
            UserTraderDao.Save(userTrader);

            return userTraderInvestment;
        }

        /// <summary>
        /// Runs when the trader reaches the player. The trader switches to BuyRecommend, and the
        /// slot's record becomes UserData's single current buy offer until
        /// UpdateBuyRecommendRemainTime clears it.
        /// </summary>
        public void TraderArriveBuy(UserTrader userTrader)
        {
            var userTraderInvestment = GetUserTraderInvestment(userTrader);
            userTrader.ActionType = UserTraderAction.BuyRecommend;
            UserTraderDao.Save(userTrader);

            UserData.BuyRecommendInvestment = userTraderInvestment;
            UserDataDao.Save(UserData);
        }

        public void BuyTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            // The state check sits inside the lock so a double tap pays only once: the first call
            // moves the record to Holding, and the second no longer finds BuyRecommend.
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType == UserTraderInvestmentAction.BuyRecommend)
                {
                    // Payment is TotalBuyPrice in the investment's currency, and any currency
                    // other than Coin is paid in gems.
                    if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.Coin)
                    {
                        SpendCoin(userTraderInvestment.TotalBuyPrice);
                    }
                    else
                    {
                        SpendGem(userTraderInvestment.TotalBuyPrice);
                    }
                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    userTraderInvestment.ActionType = UserTraderInvestmentAction.Holding;
                    // Holding time is the config's InvestmentDuration, or a fixed 8 while the
                    // TraderInvestmentBuyButton tutorial step is unfinished.
                    userTraderInvestment.RemainTime = IsTutorialFinished("TraderInvestmentBuyButton") ? userTraderInvestment.TraderInvestmentConfig.InvestmentDuration : 8;
                    UserTraderInvestmentDao.Save(userTraderInvestment);
                    userTrader.ActionType = UserTraderAction.BuyReturn;
                    UserTraderDao.Save(userTrader);
                    PushNews(NewsType.BuyTraderInvestment, false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalBuyPrice);
                    UpdateBuyRecommendRemainTime();
                    TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentBuyAccept", "Player"));
                    // After a buy, traders rest for the current trader config's sleep cooldown,
                    // and UserData is saved again to keep it.
                    UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                    UserDataDao.Save(UserData);
                }
            }
        }
        /// <summary>
        /// Shows the translated text as a player speech bubble; a missing bubble entry is ignored.
        /// </summary>
        private void TriggerPlayerBubbleText(BubbleText bt)
        {
            if(bt != null)
            {
                UserPlayer.TriggerBubbleText = GetTranslatedMessage(bt.Text);
            }
        }
        /// <summary>
        /// Declines the current buy offer. The record is emptied as RemoveUserTraderInvestment
        /// would, and the trader goes back with BuyReturn, the same state as an accepted buy, so
        /// TraderArriveSeat applies no disable period. Passing showBubble as false suppresses only
        /// the bubble; the police reject count still rises.
        /// </summary>
        public void RejectBuyTraderInvestment(UserTraderInvestment userTraderInvestment, bool showBubble = true)
        {
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType == UserTraderInvestmentAction.BuyRecommend)
                {
                    userTraderInvestment.TraderInvestmentId = 0;
                    userTraderInvestment.ActionType = UserTraderInvestmentAction.None;
                    userTraderInvestment.RemainTime = 0;
                    UserTraderInvestmentDao.Save(userTraderInvestment);

                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    userTrader.ActionType = UserTraderAction.BuyReturn;
                    UserTraderDao.Save(userTrader);

                    UpdateBuyRecommendRemainTime();

                    if (showBubble) TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentBuyReject", "Player"));
                    UpdatePoliceRejectCount();
                }
            }
        }
        /// <summary>
        /// Clears the published buy offer and restarts the countdown to the next one from the
        /// current trader config. Both accepting and rejecting call it.
        /// </summary>
        public void UpdateBuyRecommendRemainTime()
        {
            UserData.BuyRecommendInvestment = null;
            UserData.BuyRecommendRemainTime = GetCurrentTraderConfig().NextBuyRecommendTime;
            UserDataDao.Save(UserData);
        }
        /// <summary>
        /// Sums trader sales from the stock, artifact and bond achievements. While that sum is at
        /// most the initial config's profit count, sell offers always hit the target price. With a
        /// limit of 3, a combined amount of 3 still qualifies.
        /// </summary>
        public bool IsWithinInitialProfitCount()
        {
            var count = GetUserAchievement(AchievementType.TraderSellStock).Amount
                + GetUserAchievement(AchievementType.TraderSellArtifact).Amount
                + GetUserAchievement(AchievementType.TraderSellBond).Amount;
            return count <= InitialConfig.InitialTraderInvestmentProfitCount;
        }
        /// <summary>
        /// Turns a held investment into a sell offer, but only while the trader is in one of the
        /// three idle states. A trader in any other state keeps holding until a later call finds it
        /// idle.
        /// </summary>
        public void RecommendSellTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            if (userTraderInvestment.ActionType == UserTraderInvestmentAction.Holding)
            {
                var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                if (userTrader.ActionType == UserTraderAction.Idle || userTrader.ActionType == UserTraderAction.IdleFrenzy || userTrader.ActionType == UserTraderAction.IdleStop)
                {
                    var profitRoll = UnityEngine.Random.value;
                    // The sale hits exactly the buy-time target when a uniform roll is at or below
                    // the trader's accuracy, or when the initial profit count still applies. For
                    // example, an accuracy of 0.7 passes the roll about 70 percent of the time.
                    if (profitRoll <= this.GetTraderAccuracy(userTrader) || IsWithinInitialProfitCount())
                    {
                        userTraderInvestment.SellPrice = userTraderInvestment.TargetPrice;
                        userTraderInvestment.SellPercentage = userTraderInvestment.TargetPercentage;
                    }
                    else
                    {
                        // On a miss, a loss config is drawn at random the same way as on buying,
                        // but filtered by SellAccuracy. The price drops by its multiplier times
                        // the price step, floored at zero: BuyPrice 100, multiplier 4 and step 2
                        // give 92.
                        var traderInvestmentConfig = TraderInvestmentConfigList.Where(x =>
                            x.InvestmentType == userTraderInvestment.TraderInvestment.InvestmentType &&
                            x.CurrencyType == userTraderInvestment.TraderInvestment.CurrencyType &&
                            x.TraderRank == userTrader.Trader.TraderRank &&
                            x.SellAccuracy <= this.GetTraderAccuracy(userTrader)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                        userTraderInvestment.SellPrice =
                            Math.Max(0, userTraderInvestment.BuyPrice - traderInvestmentConfig.SellChangePriceUnitMultiplier * userTraderInvestment.TraderInvestment.ChangePriceUnit);
                        // SellPercentage is the signed change relative to BuyPrice; the cast
                        // truncates it toward zero.
                        userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100);

                    }
                    userTraderInvestment.ActionType = UserTraderInvestmentAction.SellRecommend;
                    // Unlike buy offers, sell offers carry no expiry time.
                    userTraderInvestment.RemainTime = 0;
                    UserTraderInvestmentDao.Save(userTraderInvestment);

                    userTrader.ActionType = UserTraderAction.SellTransition;
                    UserTraderDao.Save(userTrader);
                }
            }
        }

        /// <summary>
        /// The selling counterpart of TraderArriveBuy: the trader waits in SellRecommend, and the
        /// record is UserData's current sell offer until UpdateSellRecommendRemainTime clears it.
        /// </summary>
        public void TraderArriveSell(UserTrader userTrader)
        {
            var userTraderInvestment = GetUserTraderInvestment(userTrader);
            userTrader.ActionType = UserTraderAction.SellRecommend;
            UserTraderDao.Save(userTrader);

            UserData.SellRecommendInvestment = userTraderInvestment;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Paying gems refunds the full buy total in the original currency and then clears the
        /// slot; like a sale, only while the record is SellRecommend. The trader moves to
        /// SellReturnFail only while it is in SellRecommend.
        /// </summary>
        public void RecoverTraderInvestment(UserTraderInvestment userTraderInvestment, int gemAmount)
        {
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType != UserTraderInvestmentAction.SellRecommend)
                    return;
                // Gems are spent and counted before the refund. Because the refund is the full buy
                // total, the trade ends with no gain or loss in its own currency, at a gem cost.
                SpendGem(gemAmount);
                UpdateStatsAction(PlayerStatsType.RecoverGemCount, gemAmount);
                if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.Coin)
                {
                    EarnCoin(userTraderInvestment.TotalBuyPrice);
                }
                else
                {
                    EarnGem(userTraderInvestment.TotalBuyPrice);
                }
                var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                if (userTrader.ActionType == UserTraderAction.SellRecommend)
                {
                    userTrader.ActionType = UserTraderAction.SellReturnFail;
                    UserTraderDao.Save(userTrader);
                }
                TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellRecover", "Player"));
                // The sell offer is cleared before the record is emptied, in the same order
                // SellTraderInvestment uses.
                UpdateSellRecommendRemainTime();
                RemoveUserTraderInvestment(userTraderInvestment);
            }
        }

        /// <summary>
        /// Completes the sell offer: it credits TotalSellPrice, logs news and max profit, records
        /// stats, gives the trader learning and a return state, then empties the slot. The state
        /// check inside the lock makes a second call do nothing.
        /// </summary>
        public void SellTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType == UserTraderInvestmentAction.SellRecommend)
                {
                    if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.Coin)
                    {
                        // Coin proceeds go through AddMassiveEarnCoin, the same path mail coin
                        // drops use, while gem proceeds use EarnGem.
                        AddMassiveEarnCoin(userTraderInvestment.TotalSellPrice);
                    }
                    else
                    {
                        EarnGem(userTraderInvestment.TotalSellPrice);
                    }

                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    PushNews(NewsType.SellTraderInvestment, false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalSellPrice);
                    CheckUpdateMaxProfit(userTraderInvestment.TotalSellPrice);

                    // Stats compare totals. A strict gain goes to the profit stat, and equal
                    // totals record a zero under the loss stat.
                    if (userTraderInvestment.TotalSellPrice > userTraderInvestment.TotalBuyPrice)
                    {
                        UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.Coin ? PlayerStatsType.TraderCoinProfit : PlayerStatsType.TraderGemProfit,
                            userTraderInvestment.TotalSellPrice - userTraderInvestment.TotalBuyPrice);
                    }
                    else
                    {
                        UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.Coin ? PlayerStatsType.TraderCoinLoss : PlayerStatsType.TraderGemLoss,
                            userTraderInvestment.TotalBuyPrice - userTraderInvestment.TotalSellPrice);
                    }

                    // Sound, learning and trader state compare unit prices instead, and a
                    // break-even sale with SellPrice equal to BuyPrice counts as a success here.
                    if (userTraderInvestment.SellPrice >= userTraderInvestment.BuyPrice)
                    {
                        this.SoundManager.Play("sfx_trader_sell_profit");
                        // Learning is the percent gain times the trader's success learning
                        // multiplier, truncated, then scaled by TradingLearningBuff and truncated
                        // again into TriggerPopLearning.
                        var trainRate = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100 * userTrader.Trader.TradeSuccessLearningMultiplier);
                        userTrader.TriggerPopLearning = (int)(trainRate * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));
                        var chance = UnityEngine.Random.value;
                        // A separate uniform roll grants the trader's bonus currency when it is at
                        // or below TradeSuccessRewardChance.
                        if (chance <= userTrader.Trader.TradeSuccessRewardChance)
                        {
                            EarnCurrency(userTrader.Trader.TradeSuccessRewardCurrencyType, userTrader.Trader.TradeSuccessRewardCurrencyAmount);
                        }
                        // The trader gets a return state only while it still waits in
                        // SellRecommend; otherwise its current action is left as it is.
                        if (userTrader.ActionType == UserTraderAction.SellRecommend)
                        {
                            userTrader.ActionType = UserTraderAction.SellReturn;
                            UserTraderDao.Save(userTrader);
                        }
                        TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellProfit", "Player"));
                        UpdatePoliceEarnCount(userTrader);
                    }
                    else
                    {
                        this.SoundManager.Play("sfx_trader_sell_lost");
                        // On a loss, learning uses the percent drop and the fail multiplier, so
                        // losing trades still raise learning.
                        var trainRate = (int)((userTraderInvestment.BuyPrice - userTraderInvestment.SellPrice) / userTraderInvestment.BuyPrice * 100 * userTrader.Trader.TradeFailLearningMultiplier);
                        userTrader.TriggerPopLearning = (int)(trainRate * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));
                        // SellReturnFail is what makes TraderArriveSeat disable the trader for its
                        // TradeFailDisablePeriod.
                        if (userTrader.ActionType == UserTraderAction.SellRecommend)
                        {
                            userTrader.ActionType = UserTraderAction.SellReturnFail;
                            UserTraderDao.Save(userTrader);
                        }
                        TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellLoss", "Player"));
                        UpdatePoliceRejectCount();
                    }
                    UpdateSellRecommendRemainTime();

                    // Each sale adds to the achievement for its investment type, and these amounts
                    // feed IsWithinInitialProfitCount. Other investment types add nothing.
                    switch (userTraderInvestment.TraderInvestment.InvestmentType)
                    {
                        case InvestmentType.Stock: UpdateAchievementAmount(AchievementType.TraderSellStock); break;
                        case InvestmentType.Bond: UpdateAchievementAmount(AchievementType.TraderSellBond); break;
                        case InvestmentType.Artifact: UpdateAchievementAmount(AchievementType.TraderSellArtifact); break;
                    }
                    RemoveUserTraderInvestment(userTraderInvestment);
                }
            }
        }
        /// <summary>
        /// Settles a trader back at its seat. A failed return disables it for
        /// TradeFailDisablePeriod. Otherwise, the trader named by UserPolice becomes PoliceActive
        /// with an accusation bubble, and any other trader idles for the idle animation time. The
        /// fail check comes first, so a failed trader who is also the police target is disabled.
        /// </summary>
        public void TraderArriveSeat(UserTrader userTrader)
        {
            var userTraderInvestment = GetUserTraderInvestment(userTrader);

            if (userTrader.ActionType == UserTraderAction.BuyReturnFail || userTrader.ActionType == UserTraderAction.SellReturnFail)
            {
                userTrader.ActionRemainTime = userTrader.Trader.TradeFailDisablePeriod;
                userTrader.ActionType = UserTraderAction.Disabled;
            }
            else if (userTrader.TraderId == UserPolice.TraderId)
            {
                userTrader.ActionRemainTime = 0;
                userTrader.ActionType = UserTraderAction.PoliceActive;
                userTrader.TriggerBubbleText = GetBubbleText("TraderAccused", "Trader", userTrader.TraderId).Text;
            }
            else {
                userTrader.ActionRemainTime = GetTraderAnimationTime(UserTraderAction.Idle);
                userTrader.ActionType = UserTraderAction.Idle;
            }
            UserTraderDao.Save(userTrader);
        }
        /// <summary>
        /// The sell counterpart of UpdateBuyRecommendRemainTime, timed by NextSellRecommendTime.
        /// </summary>
        public void UpdateSellRecommendRemainTime()
        {
            UserData.SellRecommendInvestment = null;
            UserData.SellRecommendRemainTime = GetCurrentTraderConfig().NextSellRecommendTime;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Test helper that forces a player investment onto a given pattern, where a remainCount of
        /// 0 means the pattern's full Count. An unknown pattern logs a warning and changes nothing.
        /// </summary>
        public void ConfigTest_ChangePattern(UserPlayerInvestment userPlayerInvestment, int pattern, int remainCount)
        {
            lock (_playerInvestmentLock)
            {
                var playerInvestmentPattern = this.GetPlayerInvestmentPattern(userPlayerInvestment.InvestmentId, pattern);
                if (playerInvestmentPattern == null)
                {
                    Debug.LogWarning("no such pattern");
                    return;
                }
                userPlayerInvestment.PlayerInvestmentPattern = playerInvestmentPattern;
                userPlayerInvestment.CurrentPattern = pattern;
                userPlayerInvestment.RemainPatternCount = (remainCount == 0 ? playerInvestmentPattern.Count : remainCount);

                UserPlayerInvestmentDao.Save(userPlayerInvestment);
            }
        }
        /// <summary>
        /// Test helper that runs one price refresh under the player investment lock, passing 1 to
        /// RefreshPlayerInvestmentPrice.
        /// </summary>
        public void ConfigTest_RefreshPrice(UserPlayerInvestment userPlayerInvestment)
        {
            lock (_playerInvestmentLock)
            {
                this.RefreshPlayerInvestmentPrice(userPlayerInvestment, 1);
            }
        }
        /// <summary>
        /// Test helper that writes a price series to investment_&lt;id&gt;.txt in the working
        /// directory, replacing any existing file. Each line holds the price and the current
        /// pattern, separated by a tab. With refreshCount 3 the file has three lines, and the first
        /// is priced from a previous value of 0.
        /// </summary>
        public void ConfigTest_GenerateFile(UserPlayerInvestment userPlayerInvestment, int refreshCount)
        {
            if (userPlayerInvestment == null)
            {
                Debug.LogWarning("open PlayerInvestmentPanelView to use");
                return;
            }

            lock (_playerInvestmentLock)
            {
                var fileName = "investment_" + userPlayerInvestment.InvestmentId + ".txt";
                if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
                var streamWriter = System.IO.File.CreateText(fileName);

                int total = refreshCount;
                float preValue = 0;
                float curValue = GetPlayerInvestmentPrice(userPlayerInvestment, 0);

                // _initTime restarts at zero and grows by the refresh interval each step. Every
                // step reseeds Unity's global random generator with it, so an investment gives the
                // same series on each run. The shared _initTime and the global seed keep these
                // values afterwards.
                _initTime = 0;
                while (total > 0)
                {
                    total--;
                    streamWriter.WriteLine(curValue + "\t" + userPlayerInvestment.CurrentPattern);
                    _initTime += userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
                    UnityEngine.Random.seed = _initTime;
                    preValue = curValue;
                    curValue = GetPlayerInvestmentPrice(userPlayerInvestment, preValue);
                }

                streamWriter.Close();
                Debug.Log(fileName + " generated");
            }
        }
        #region Ads
        /// <summary>
        /// Read by UpdateMailAction: when false, only mails that need no ad are offered.
        /// </summary>
        public bool AdsEnabled
        {
            get
            {
                return _adsEnabled;
            }
        }
        public void UpdateAdsEnabled(bool flag)
        {
            _adsEnabled = flag;
        }
        #endregion
        #region UserMail
        /// <summary>
        /// Mail definitions, loaded from MailDao on the first read and cached after that.
        /// </summary>
        [Preload]
        public System.Collections.Generic.List<Mail> MailList
        {
            get
            {
                if (_MailList == null) _MailList = MailDao.GetAll().ToList();
                return _MailList;
            }
        }
        public Mail GetMail(int mailId)
        {
            return MailList.FirstOrDefault(x => x.MailId == mailId);
        }
        /// <summary>
        /// The single user mail record: the first row UserMailDao returns, cached, or null when
        /// none is stored.
        /// </summary>
        [Preload]
        public UserMail UserMail
        {
            get
            {
                if (_UserMail == null) _UserMail = UserMailDao.GetAll().FirstOrDefault();
                return _UserMail;
            }
        }
        /// <summary>
        /// Creates the user mail record in cooldown when none is cached; otherwise it relinks Mail
        /// from the stored MailId. It checks the field, not the property, so the UserMail getter
        /// must have run first for a stored record to be found.
        /// </summary>
        public void InitUserMail()
        {
            if (_UserMail == null)
            {
                _UserMail = new UserMail
                {
                    MailId = 0,
                    Mail = null,
                    ActionType = UserMailAction.Cooldown,
                    ActionRemainTime = GeneralConfig.MailCooldownTime
                };
                UserMailDao.Create(_UserMail);
            }
            else
            {
                _UserMail.Mail = this.GetMail(_UserMail.MailId);
            }
        }
        /// <summary>
        /// Moves the mail slot to the given action. Cooldown clears the mail and restarts the
        /// timer, Present draws a mail, and any other value does nothing. Passing noAds as true
        /// forces the no-ad pool even when ads are on.
        /// </summary>
        public void UpdateMailAction(string actionType, bool noAds = false)
        {
            switch (actionType)
            {
                case UserMailAction.Cooldown:
                    UserMail.MailId = 0;
                    UserMail.Mail = null;
                    UserMail.ActionRemainTime = GeneralConfig.MailCooldownTime;
                    UserMail.ActionType = UserMailAction.Cooldown;
                    UserMailDao.Save(UserMail);
                    break;
                case UserMailAction.Present:
                    if (!_adsEnabled || noAds)
                    {
                        // Weighted draw: the roll is scaled to the sum of Chance, and each
                        // candidate's Chance is subtracted until the roll fits. With chances 0.5,
                        // 0.3 and 0.2 and a scaled roll of 0.7, subtracting 0.5 leaves 0.2, which
                        // fits under 0.3, so the second mail wins.
                        var noAdsSum = MailList.Where(x => !x.WatchAds).Sum(x => x.Chance);
                        var indexNoAds = UnityEngine.Random.value * noAdsSum;
                        foreach (var item in MailList.Where(x => !x.WatchAds))
                        {
                            if (indexNoAds <= item.Chance)
                            {
                                UserMail.ActionType = UserMailAction.Present;
                                UserMail.Mail = item;
                                UserMail.MailId = item.MailId;
                                UserMail.AdsWatched = false;
                                UserMailDao.Save(UserMail);
                                break;
                            }
                            indexNoAds -= item.Chance;
                        }
                    }
                    else
                    {
                        // With ads on and the ad-gem cooldown elapsed, the ad gem mail with the
                        // highest Amount is guaranteed and the cooldown restarts. Otherwise the
                        // draw leaves out ad gem mails, so that reward comes at most once per
                        // cooldown.
                        if (UserData.AdsGemRemainTime == 0)
                        {
                            var maxGemMail = MailList.Where(x => x.MailType == MailType.GemDrop && x.WatchAds).OrderByDescending(x => x.Amount).FirstOrDefault();
                            UserMail.ActionType = UserMailAction.Present;
                            UserMail.Mail = maxGemMail;
                            UserMail.MailId = maxGemMail.MailId;
                            UserMail.AdsWatched = false;
                            UserMailDao.Save(UserMail);

                            UserData.AdsGemRemainTime = GeneralConfig.AdsGemCooldownTime;
                            UserDataDao.Save(UserData);
                        }
                        else
                        {
                            var sum = MailList.Where(x => !(x.MailType == MailType.GemDrop && x.WatchAds)).Sum(x => x.Chance);
                            var index = UnityEngine.Random.value * sum;
                            foreach (var item in MailList.Where(x => !(x.MailType == MailType.GemDrop && x.WatchAds)))
                            {
                                if (index <= item.Chance)
                                {
                                    UserMail.ActionType = UserMailAction.Present;
                                    UserMail.Mail = item;
                                    UserMail.MailId = item.MailId;
                                    UserMail.AdsWatched = false;
                                    UserMailDao.Save(UserMail);
                                    break;
                                }
                                index -= item.Chance;
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Declining a mail only starts the cooldown; no reward is given.
        /// </summary>
        public void RejectUserMail()
        {
            lock (_mailLock)
            {
                UpdateMailAction(UserMailAction.Cooldown);
            }
        }
        /// <summary>
        /// Marks the presented mail's ad as watched and counts a video view. The reward itself
        /// comes from ActiveUserMail.
        /// </summary>
        public void WatchAdsUserMail()
        {
            lock (_mailLock)
            {
                UserMail.AdsWatched = true;
                UserMailDao.Save(UserMail);
                UpdateStatsAction(PlayerStatsType.VideoViews, 1);
            }
        }
        /// <summary>
        /// Claims the presented mail: one with a Duration becomes a buff, and one without pays out
        /// at once. Either way the slot returns to cooldown and the collect achievement rises by
        /// one. A mail must be presented, because Mail is read directly.
        /// </summary>
        public void ActiveUserMail()
        {
            lock (_mailLock)
            {
                if (UserMail.Mail.Duration > 0)
                {
                    AddUserBuff(UserMail.Mail);
                    UpdateMailAction(UserMailAction.Cooldown);
                }
                else
                {
                    CollectMailReward();
                    UpdateMailAction(UserMailAction.Cooldown);
                }
                UpdateAchievementAmount(AchievementType.MailCollectCount, 1);
            }
        }
        /// <summary>
        /// Coin drops pay Amount times the katching skill upgrade (the current one, or the next one
        /// when none is active) times GiftBoxBuff: Amount 1000, multiplier 2 and buff 1.5 pay 3000.
        /// Gem drops set the gem pop value and log stats, split by whether the mail needed an ad.
        /// </summary>
        public void CollectMailReward()
        {
            switch (UserMail.Mail.MailType)
            {
                case MailType.CoinDrop:
                    float katchingMultiplier = KatchingMoment.CurrentSkillUpgrade != null ? KatchingMoment.CurrentSkillUpgrade.Amount : KatchingMoment.NextSkillUpgrade.Amount;
                    long amount = (long)(UserMail.Mail.Amount * katchingMultiplier * GiftBoxBuff);
                    AddMassiveEarnCoin(amount);
                    break;
                case MailType.GemDrop:
                    UserPlayer.TriggerPopGem = (int)UserMail.Mail.Amount;
                    if (UserMail.Mail.WatchAds)
                    {
                        UpdateStatsAction(PlayerStatsType.MailWithVideoGems, UserPlayer.TriggerPopGem);
                    }
                    else
                    {
                        UpdateStatsAction(PlayerStatsType.MailWithoutVideoGems, UserPlayer.TriggerPopGem);
                    }
                    break;
            }
        }

        #endregion
        #region News

        /// <summary>
        /// News definitions, cached after the first load.
        /// </summary>
        [Preload]
        public List<News> NewsList
        {
            get
            {
                if (_NewsList == null) _NewsList = NewsDao.GetAll().ToList();
                return _NewsList;
            }
        }
        public News GetNews(int newsId)
        {
            return NewsList.FirstOrDefault(x => x.NewsId == newsId);
        }

        [Preload]
        public List<NewsConfig> NewsConfigList
        {
            get
            {
                if (_NewsConfigList == null) _NewsConfigList = NewsConfigDao.GetAll().ToList();
                return _NewsConfigList;
            }
        }

        /// <summary>
        /// User news records, loaded once. Every read relinks each record's News from its NewsId,
        /// so a changed NewsId shows up on the next read.
        /// </summary>
        [Preload]
        public List<UserNewsRecord> UserNewsRecordList
        {
            get
            {
                if (_UserNewsRecordList == null) _UserNewsRecordList = UserNewsRecordDao.GetAll().ToList();
                foreach (var item in _UserNewsRecordList)
                {
                    item.News = GetNews(item.NewsId);
                }
                return _UserNewsRecordList;
            }
        }
        /// <summary>
        /// Tops the records up to NEWS_RECORD_COUNT with empty entries whose NewsId is 0; each is
        /// stored and then added to the cached list. With a constant of 5 and 3 stored records, 2
        /// are created. A list that is already full or larger gets none.
        /// </summary>
        public void InitAddAllNewsRecord()
        {
            var missingCount = NEWS_RECORD_COUNT - this.UserNewsRecordList.Count();
            for (int i = 1; i <= missingCount; ++i)
            {
                var userNewsRecord = new UserNewsRecord
                {
                    NewsId = 0
                };
                UserNewsRecordDao.Create(userNewsRecord);
                this.UserNewsRecordList.Add(userNewsRecord);
                userNewsRecord.News = GetNews(userNewsRecord.NewsId);
            }
        }


        /// <summary>
        /// An investment can take news only if it exists, is unlocked and has no news attached,
        /// meaning its NewsId is 0.
        /// </summary>
        public bool UserPlayerInvestmentAvailableForNews(int investmentId)
        {
            var userPlayerInvestment = GetUserPlayerInvestment(investmentId);
            return userPlayerInvestment != null && userPlayerInvestment.Unlocked && userPlayerInvestment.NewsId == 0;
        }
        #endregion

    }
}
