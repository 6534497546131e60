/*
 * Runs the user's periodic game simulation. UpdateGameProgress only proceeds once the user data is
 * loaded and it wins a non-blocking lock; it then stamps CurrentGameTime and runs a fixed sequence
 * of helpers over the player, NPCs, traders and other timed objects. Most helpers advance an
 * object only when more than a second has passed since that object's own LastUpdateTime, and they
 * count integer timers down by one. At zero they fire an action change or payout, and they save
 * through a DAO when the count hits a chosen multiple. The tick also raises commit and stats flags
 * on fixed intervals. UpdateShouldTopoSort, UpdateMassiveEarnCoin and UpdateCoinHoldBuffRemainTime
 * are public and run outside that sequence.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;

using Melsatra;
using IXNETEC.Business;
using IXNETEC.Models;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Updates the should topo sort.
        /// </summary>
        public void UpdateShouldTopoSort()
        {
            // The flag is recomputed from scratch on every call. It turns on when the tap event,
            // police, decoration trader or recommend trader is in a come or leave transition (the
            // police also counts its two standby variants). It falls back to false once no listed
            // action remains.
            if (UserTapEvent.ActionType == "ComeTransition" || UserTapEvent.ActionType == "LeaveTransition" ||
                UserPolice.ActionType == "ComeTransition" || UserPolice.ActionType == "LeaveTransition" || UserPolice.ActionType == "StandbyComeTransition" || UserPolice.ActionType == "StandbyLeaveTransition" ||
                UserDecorationTrader.ActionType == "ComeTransition" || UserDecorationTrader.ActionType == "LeaveTransition" ||
                UserRecommendTrader.ActionType == "ComeTransition" || UserRecommendTrader.ActionType == "LeaveTransition")
            {
                // The return skips the trader scan, since one match is enough to set the flag.
                _ShouldTopoSort = true;
                return;
            }

            // Only traders in ActiveUserTraderList are checked here, and only their buy and sell
            // transition, return and return-fail steps count.
            if (ActiveUserTraderList.Any(x => x.ActionType == "SellTransition" || x.ActionType == "BuyTransition" || x.ActionType == "SellReturn" || x.ActionType == "SellReturnFail" || x.ActionType == "BuyReturn" || x.ActionType == "BuyReturnFail"))
            {
                _ShouldTopoSort = true;
                return;
            }

            // This is reached only when neither NPC nor trader check matched, so a flag left over
            // from an earlier call is cleared here.
            _ShouldTopoSort = false;
        }

        /// <summary>
        /// Updates the game progress.
        /// </summary>
        public void UpdateGameProgress()
        {
            // Before UserData is initialised, the tick does nothing and changes no timestamps, so
            // countdowns simply resume from their stored LastUpdateTime values later.
            if (!UserData.Inited)
            {
                return;
            }

            // TryEnter does not wait. If another thread already holds gameProgressLock, this call
            // skips the whole tick, and the per-object time stamps let the next call pick up the
            // work.
            if (Monitor.TryEnter(gameProgressLock))
            {
                try
                {
                    // All helpers below compare against this one snapshot, so every object in the
                    // tick sees the same time even if the tick takes a while.
                    this.CurrentGameTime = GameTime.CurrentGameTime;

                    // Order matters: UpdatePlayerRemainTime publishes UserPlayer.TapCountPerSecond
                    // for the second that just ended. UpdateUserData, further down, reads that
                    // value to decide whether the trader sleep timer counts down or resets.
                    UpdatePlayerRemainTime();
                    UpdateTapEventRemainTime();
                    UpdateUserPolice();
                    UpdateUserTraderRemainTime();
                    UpdatePlayerSkillActionRemainTime();
                    UpdateUserData();
                    UpdatePlayerInvestmentPrice();
                    UpdateTraderInvestmentRemainTime();
                    UpdateMailRemainTime();
                    UpdateBuffRemainTime();
                    UpdateUserDecorationTraderRemainTime();
                    UpdateUserRecommendTraderRemainTime();
                    UpdateUserDecorationTypeRemainTime();
                    UpdateUserStoreProductBundleRemainTime();

                    // Coin collected for the CollectCoin achievement is accumulated elsewhere and
                    // flushed once per tick. It is zeroed right after, so the same coins are not
                    // counted twice.
                    if (_achievementCollectCoin > 0L)
                    {
                        UpdateAchievementAmount("CollectCoin", _achievementCollectCoin);
                        _achievementCollectCoin = 0L;
                    }

                    // Only a flag is raised here; the commit itself is left to whoever reads
                    // _ShouldCommitDatabase. Moving LastCommitDatabaseTime forward means the flag
                    // is raised once per interval, not on every tick after it.
                    if (this.CurrentGameTime - LastCommitDatabaseTime > 113f)
                    {
                        LastCommitDatabaseTime = CurrentGameTime;
                        _ShouldCommitDatabase = true;
                    }

                    // This uses the same pattern for the unit-of-work commit, on a 30 second
                    // interval.
                    if (this.CurrentGameTime - LastCommitUnitOfWorkTime > 30f)
                    {
                        LastCommitUnitOfWorkTime = CurrentGameTime;
                        _ShouldCommitUnitOfWork = true;
                    }

                    // The stats interval depends on UserStats.Retained: a retained user sends
                    // every 30 seconds, otherwise every 10. For example, with Retained false and
                    // the last send at 100, the flag is raised on the first tick after 110.
                    if (this.CurrentGameTime - LastSendStatsTime > (UserStats.Retained ? 30f : 10f))
                    {
                        LastSendStatsTime = CurrentGameTime;
                        _ShouldSendStats = true;
                    }

                    // Unlike the commit flags, the leaderboard submit is called directly every 30
                    // seconds. SubmitToLeaderboard itself returns without reporting when the max
                    // coin has not grown.
                    if (this.CurrentGameTime - LastCommitToLeaderboard > 30f)
                    {
                        this.SubmitToLeaderboard();
                        LastCommitToLeaderboard = CurrentGameTime;
                    }

                    // The unlock check runs at most once per tick however many times the max coin
                    // changed since the last tick. The flag is cleared afterwards whether or not
                    // the check ran.
                    if (_playerMaxCoinUpdated)
                    {
                        CheckMaxCoinUnlock();
                    }
                    _playerMaxCoinUpdated = false;
                }
                finally
                {
                    // Exit is reached only after a successful TryEnter, and the finally block
                    // releases the lock even if one of the helpers throws.
                    Monitor.Exit(gameProgressLock);
                }
            }
        }

        /// <summary>
        /// Submits to leaderboard.
        /// </summary>
        public void SubmitToLeaderboard()
        {
            // A score is reported only when PlayerMaxCoin exceeds the last reported value and
            // SocialService has finished initialising. Equal or lower values are ignored.
            if (LastLeaderboardCoin < PlayerMaxCoin && SocialService.Inited)
            {
                // LastLeaderboardCoin is updated before the cheat checks. A score withheld because
                // of cheating is therefore not retried on later calls unless PlayerMaxCoin grows
                // again.
                LastLeaderboardCoin = PlayerMaxCoin;
                if (!IXNETECApplicationDetails.CurrentDetails.EnableCheat && !this.HasCheated())
                {
                    // The leaderboard id comes from the Android section of ApplicationDetails,
                    // while the cheat switch is read from IXNETECApplicationDetails.
                    SocialService.ReportLeaderBoardScore(ApplicationDetails.CurrentDetails.AndroidInfo.LeaderboardId, PlayerMaxCoin);
                }
            }
        }

        /// <summary>
        /// Updates the massive earn coin.
        /// </summary>
        public void UpdateMassiveEarnCoin()
        {
            // Pays out a queued coin stack in chunks of _massiveEarnCoinDivision. The pace depends
            // on the stack size: above 10 chunks it pays on every call, above 5 chunks on two of
            // every three calls, and otherwise on one of three.
            if (_massiveEarnCoinStack > 0L)
            {
                // After the wrap, _massiveCount cycles 1, 2, 0, 1, 2, 0 across calls, which sets
                // the pacing of the lower two branches.
                _massiveCount++;
                if (_massiveCount > 2)
                {
                    _massiveCount = 0;
                }

                // Trace with a division of 100 and a stack of 800: the second branch pays when the
                // count is 1, the third pays when it is 2, and a count of 0 pays nothing. With a
                // stack of 1200, every call pays until the stack drops to 1000, which is no longer
                // above 10 chunks.
                if (_massiveEarnCoinStack > _massiveEarnCoinDivision * 10)
                {
                    lock (_massiveEarnCoinLock)
                    {
                        // Math.Min keeps the last chunk from exceeding what is left. For example,
                        // a stack of 40 with a division of 100 pays 40 and empties the stack.
                        var earn = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision);
                        _massiveEarnCoinStack = _massiveEarnCoinStack - earn;
                        EarnCoin(earn, false);
                    }
                }
                else if (_massiveEarnCoinStack > _massiveEarnCoinDivision * 5 && _massiveCount % 2 == 1)
                {
                    lock (_massiveEarnCoinLock)
                    {
                        var earn = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision);
                        _massiveEarnCoinStack = _massiveEarnCoinStack - earn;
                        EarnCoin(earn, false);
                    }
                }
                else if (_massiveCount == 2)
                {
                    lock (_massiveEarnCoinLock)
                    {
                        var earn = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision);
                        _massiveEarnCoinStack = _massiveEarnCoinStack - earn;
                        EarnCoin(earn, false);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the player remain time.
        /// </summary>
        private void UpdatePlayerRemainTime()
        {
            // A null UserPlayer skips the whole update, and so does a gap of one second or less
            // since the player's last stamp.
            if (UserPlayer != null && CurrentGameTime - UserPlayer.LastUpdateTime > 1f)
            {
                this.UserPlayer.LastUpdateTime = CurrentGameTime;
                
                var coinHoldBuffAmount = GetUserBuffAmount("CoinHold");
                var majorTradeBuffAmount = GetUserBuffAmount("MajorTrade");
                // Coins per second equal (taps this second plus the CoinHold buff) times (tap
                // upgrade amount times (CoinTapBuff plus the MajorTrade buff)), plus the traders'
                // per-second rate. For example, 4 taps, CoinHold 0, upgrade 10, CoinTapBuff 1 and
                // MajorTrade 0.5 give 4 × 15 = 60, plus trader income.
                var coinPerSecond = (this._tapCountPerSecond + coinHoldBuffAmount) * (CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + majorTradeBuffAmount)) + GetTotalTraderEarnCoinPerSecond(true);

                // The cast to int drops any fraction before the value is passed to the
                // CoinPerSecond achievement.
                UpdateAchievementAmount("CoinPerSecond", (int)coinPerSecond);

                // The CoinHold amount is added to the tap count only while a finger is held and
                // the player is Idle. This happens after coinPerSecond was computed, so it affects
                // the stored tap count, not this tick's achievement value.
                if (this._fingerDown && UserPlayer.ActionType == "Idle")
                {
                    this._tapCountPerSecond += (int)coinHoldBuffAmount;
                }

                // The finished second's count is published on UserPlayer, and the accumulator is
                // reset so the next second starts from zero taps.
                this.UserPlayer.TapCountPerSecond = this._tapCountPerSecond;
                this._tapCountPerSecond = 0;

                // The countdown stops at zero and never goes negative.
                if (this.UserPlayer.ActionRemainTime > 0)
                {
                    this.UserPlayer.ActionRemainTime -= 1;
                }

                lock (this._playerLock)
                {
                    // The zero check runs every second, not just on the step to zero. Only
                    // Disabled acts on it, switching to DisableReturn; any other action type just
                    // stays at zero.
                    if (this.UserPlayer.ActionRemainTime == 0)
                    {
                        switch (this.UserPlayer.ActionType)
                        {
                            case "Disabled":
                                UpdatePlayerAction("DisableReturn");
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the tap event remain time.
        /// </summary>
        private void UpdateTapEventRemainTime()
        {
            // _enableTapEvent switches this timer off entirely; a null UserTapEvent also skips it.
            if (_enableTapEvent && UserTapEvent != null && CurrentGameTime - UserTapEvent.LastUpdateTime > 1f)
            {
                UserTapEvent.LastUpdateTime = CurrentGameTime;
                if (UserTapEvent.ActionRemainTime > 0)
                {
                    UserTapEvent.ActionRemainTime -= 1;
                }

                lock (_tapEventLock)
                {
                    // While the police is active, no transition fires and the timer waits at zero,
                    // retrying each second. Without the police, the event moves Active to Complete
                    // to LeaveTransition, and Cooldown to ComeTransition.
                    if (UserTapEvent.ActionRemainTime == 0 && !IsUserPoliceActive())
                    {
                        switch (UserTapEvent.ActionType)
                        {
                            case "Active":
                                UpdateTapEventAction("Complete");
                                break;
                            case "Complete":
                                UpdateTapEventAction("LeaveTransition");
                                break;
                            case "Cooldown":
                                UpdateTapEventAction("ComeTransition");
                                break;
                        }
                    }
                    else
                    {
                        // Persists the tap event only when the remaining time is a multiple of
                        // 10, to limit writes; a crash can lose up to that many
                        // seconds of countdown.
                        if (UserTapEvent.ActionRemainTime % 10 == 0)
                        {
                            UserTapEventDao.Save(UserTapEvent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user police.
        /// </summary>
        private void UpdateUserPolice()
        {
            // This is not a countdown. The police comes in only when it has a trader assigned
            // (TraderId above 0), is on Standby, and the tap event is in Cooldown. That last
            // condition is what keeps police and tap event from overlapping.
            if (_enableNpc && UserPolice != null && CurrentGameTime - UserPolice.LastUpdateTime > 1f)
            {
                UserPolice.LastUpdateTime = CurrentGameTime;
                if (UserPolice.TraderId > 0 && UserPolice.ActionType == "Standby" && UserTapEvent.ActionType == "Cooldown")
                {
                    UpdatePoliceAction("ComeTransition");
                }
            }
        }

        /// <summary>
        /// Updates the user trader remain time.
        /// </summary>
        private void UpdateUserTraderRemainTime()
        {
            // Active traders get a frenzy payout, earn and learning countdowns, wake-up and action
            // timers. A second loop after this one handles only jailed traders from the full
            // UserTraderList.
            foreach (var userTrader in ActiveUserTraderList)
            {
                // Frenzy payouts use a separate stamp, LastUpdateFrenzyTime, with a
                // one-fifth-second gate. So an IdleFrenzy trader is paid up to five times per
                // second, independent of its one-second countdowns.
                if (userTrader.ActionType == "IdleFrenzy" && CurrentGameTime - userTrader.LastUpdateFrenzyTime > 1f / 5f)
                {
                    userTrader.LastUpdateFrenzyTime = CurrentGameTime;

                    // One normal earn is spread over five ticks per second across the IdleFrenzy
                    // animation, rounding up. For example, an earn of 300 and an animation time of
                    // 2 give ceil(300 / 10) = 30 per tick, which adds back up to 300 over one
                    // animation.
                    var frenzyCoin = (int)Math.Ceiling(GetTraderEarnCoin(userTrader, true) / (5 * GetTraderAnimationTime("IdleFrenzy")));
                    if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 212)
                    {
                        // Skill id 212 raises the frenzy payout by its Amount as a percentage. For
                        // example, 30 with Amount 20 becomes (int)(30 × 1.2) = 36.
                        frenzyCoin = (int)(frenzyCoin * (1 + userTrader.TraderSkill.Amount / 100f));
                    }
                    
                    EarnCoin(frenzyCoin, true);
                    // The amount just paid is stored on the trader, and it is overwritten by the
                    // next payout.
                    userTrader.TriggerEarnCoin = frenzyCoin;
                }

                if (CurrentGameTime - userTrader.LastUpdateTime > 1f)
                {
                    userTrader.LastUpdateTime = CurrentGameTime;
                    
                    // The earn countdown only moves in Idle or IdleFrenzy, so any other action
                    // pauses it. Because zero is checked right after the decrement, the payout
                    // happens only on the step that reaches zero.
                    if (userTrader.EarnCoinRemainTime > 0)
                    {
                        if (userTrader.ActionType == "Idle" || userTrader.ActionType == "IdleFrenzy")
                        {
                            userTrader.EarnCoinRemainTime -= 1;
                        }

                        if (userTrader.EarnCoinRemainTime == 0)
                        {
                            // Skills 214 and 212 shorten the next earn period by their Amount as a
                            // percentage. For example, a period of 10 with Amount 20 gives
                            // (int)(10 × 0.8) = 8. An Amount of 100 or more gives 0 or less, which
                            // the outer guard then no longer counts down.
                            if (userTrader.TraderSkill != null && (userTrader.TraderSkill.SkillId == 214 || userTrader.TraderSkill.SkillId == 212))
                            {
                                userTrader.EarnCoinRemainTime = (int)(userTrader.Trader.EarnCoinPeriod * (1 - userTrader.TraderSkill.Amount / 100f));
                            }
                            else
                            {
                                userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
                            }

                            // The period is reset before paying. GetTraderEarnCoin's result is
                            // truncated to int, credited through EarnCoin, and recorded on the
                            // trader.
                            var earnCoin = (int)GetTraderEarnCoin(userTrader, true);                            
                            EarnCoin(earnCoin, true);
                            userTrader.TriggerEarnCoin = earnCoin;
                        }
                    }

                    if (userTrader.EarnLearningRemainTime > 0)
                    {
                        if (userTrader.ActionType == "Idle" || userTrader.ActionType == "IdleFrenzy")
                        {
                            userTrader.EarnLearningRemainTime -= 1;
                        }

                        if (userTrader.EarnLearningRemainTime == 0)
                        {
                            // This mirrors the earn logic for learning: skills 213 and 212 shorten
                            // the learning period the same way skills 214 and 212 shorten the earn
                            // period.
                            if (userTrader.TraderSkill != null && (userTrader.TraderSkill.SkillId == 213 || userTrader.TraderSkill.SkillId == 212))
                            {
                                userTrader.EarnLearningRemainTime = (int)(userTrader.Trader.EarnLearningPeriod * (1 - userTrader.TraderSkill.Amount / 100f));
                            }
                            else
                            {
                                userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
                            }

                            // Each learning tick grants 1 times PassiveLearningBuff for this
                            // trader, truncated to int.
                            var earnLearning = (int)(1 * PassiveLearningBuff(userTrader));
                            EarnLearning(earnLearning);
                            userTrader.TriggerEarnLearning = earnLearning;
                        }
                    }

                    // While UserPlayer.WalkUpFlag is set, any active trader found in IdleSleep is
                    // woken on its next one-second step.
                    if (this.UserPlayer.WalkUpFlag && userTrader.ActionType == "IdleSleep")
                    {
                        this.WakeUpTrader(userTrader);
                    }

                    // UpdateUserTraderAction is called exactly once, on the step from 1 to 0. A
                    // timer already at zero is left alone, unlike the player and tap event checks,
                    // which re-test zero every second.
                    if (userTrader.ActionRemainTime > 0)
                    {
                        userTrader.ActionRemainTime -= 1;
                        if (userTrader.ActionRemainTime == 0)
                        {
                            UpdateUserTraderAction(userTrader);
                        }
                    }
                }
            }

            // Jailed traders are counted down here, with the same LastUpdateTime stamp and
            // one-second gate as above.
            foreach (var userTrader in UserTraderList.Where(x => x.ActionType == "Jail"))
            {
                if (CurrentGameTime - userTrader.LastUpdateTime > 1f)
                {
                    userTrader.LastUpdateTime = CurrentGameTime;
                    if (userTrader.ActionRemainTime > 0)
                    {
                        userTrader.ActionRemainTime -= 1;
                        if (userTrader.ActionRemainTime == 0)
                        {
                            UpdateUserTraderAction(userTrader);
                        }
                        else
                        {
                            // Jail progress is saved every 5 seconds. The step that reaches zero
                            // goes to UpdateUserTraderAction instead of this save.
                            if (userTrader.ActionRemainTime % 5 == 0)
                            {
                                UserTraderDao.Save(userTrader);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the player skill action remain time.
        /// </summary>
        private void UpdatePlayerSkillActionRemainTime()
        {
            // UpdatePlayerSkill is called on every decrement, including the one that reaches zero.
            // The modulo check also matches zero, so a finished skill's final state is saved.
            foreach (var playerSkill in PlayerSkillList)
            {
                if (CurrentGameTime - playerSkill.LastUpdateTime > 1f)
                {
                    playerSkill.LastUpdateTime = CurrentGameTime;
                    if (playerSkill.ActionRemainTime > 0)
                    {
                        playerSkill.ActionRemainTime -= 1;
                        UpdatePlayerSkill(playerSkill);
                        if (playerSkill.ActionRemainTime % 5 == 0)
                        {
                            UserSkillDao.Save(playerSkill);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user data.
        /// </summary>
        private void UpdateUserData()
        {
            // This handles once-per-second housekeeping for UserData: trade recommendations,
            // achievement and news state, ad and sleep timers. The whole record is saved at the
            // end of every run that passes the gate.
            if (CurrentGameTime - UserData.LastUpdateTime > 1f)
            {
                UserData.LastUpdateTime = CurrentGameTime;

                // Recommendations are skipped while the police is active. They run under
                // _traderInvestmentLock so the trader and investment lists are not changed by
                // other investment code in the middle of a choice.
                if (_enableTraderRecommend && !IsUserPoliceActive())
                {
                    lock (_traderInvestmentLock)
                    {
                        // A buy recommendation needs two things: no active trader already in a buy
                        // step, and at least one idle trader that holds no investment.
                        var noBuyTransition = !ActiveUserTraderList.Any(x => x.ActionType == "BuyTransition" || x.ActionType == "BuyRecommend" || x.ActionType == "BuyReturn" || x.ActionType == "BuyReturnFail");
                        var hasIdleTrader = noBuyTransition && ActiveUserTraderList.Any(x => !IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop"));

                        if (noBuyTransition && hasIdleTrader)
                        {
                            // BuyRecommendRemainTime only counts down while those conditions hold
                            // and is paused otherwise. Once at zero, a choice is attempted every
                            // second until one succeeds.
                            if (UserData.BuyRecommendRemainTime > 0)
                            {
                                UserData.BuyRecommendRemainTime -= 1;
                            }
                            if (UserData.BuyRecommendRemainTime == 0)
                            {
                                UserTrader recommendTrader = null;
                                var idleTraderCount = ActiveUserTraderList.Where(x => !IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")).Count();
                                // With more than one idle candidate, the last recommended trader
                                // is excluded, so the same trader is not picked twice in a row.
                                // With only one candidate, it may be picked again.
                                if (idleTraderCount > 1)
                                {
                                    // Sorting by UnityEngine.Random.value shuffles the candidates,
                                    // and FirstOrDefault takes one of them or null when none is
                                    // left.
                                    recommendTrader = ActiveUserTraderList.Where(x => !IsHoldingTraderInvestment(x) && x.TraderId != _lastBuyRecommendTraderId && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                                }
                                else
                                {
                                    recommendTrader = ActiveUserTraderList.Where(x => !IsHoldingTraderInvestment(x) && ( x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                                }

                                if (recommendTrader != null)
                                {
                                    // An investment is picked at random from those
                                    // CanBuyTraderInvestment allows. If none qualifies, the timer
                                    // is set to retry in 5 seconds. If no trader was found, the
                                    // timer stays at zero and retries next second.
                                    var recommendTraderInvestment = TraderInvestmentList.Where(x => CanBuyTraderInvestment(x)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                                    if (recommendTraderInvestment != null)
                                    {
                                        // The chosen trader is recorded before the recommendation
                                        // is made, so the exclusion above applies to the next
                                        // choice.
                                        _lastBuyRecommendTraderId = recommendTrader.TraderId;
                                        RecommendBuyTraderInvestment(recommendTraderInvestment, recommendTrader);
                                    }
                                    else
                                    {
                                        UserData.BuyRecommendRemainTime = 5;
                                    }
                                }
                            }
                        }

                        // The sell side mirrors the buy side. It needs no trader in a sell step
                        // and at least one idle trader holding an investment.
                        var noSellTransition = !ActiveUserTraderList.Any(x => x.ActionType == "SellTransition" || x.ActionType == "SellRecommend" || x.ActionType == "SellReturn" || x.ActionType == "SellReturnFail");
                        var hasHoldInvestment = noSellTransition && ActiveUserTraderList.Any(x => IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop"));

                        if (noSellTransition && hasHoldInvestment)
                        {
                            if (UserData.SellRecommendRemainTime > 0)
                            {
                                UserData.SellRecommendRemainTime -= 1;
                            }
                            if (UserData.SellRecommendRemainTime == 0)
                            {
                                // Only investments that are Holding, have a RemainTime of 0, and
                                // sit at a spot that still has a trader can be offered for sale.
                                // Their countdown comes from UpdateTraderInvestmentRemainTime.
                                var sellInvestment = UserTraderInvestmentList.Where(x => x.ActionType == "Holding" && x.RemainTime == 0 && GetUserTraderBySpot(x.Spot) != null).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                                if (sellInvestment != null)
                                {
                                    RecommendSellTraderInvestment(sellInvestment);
                                }
                                else
                                {
                                    UserData.SellRecommendRemainTime = 5;
                                }
                            }
                        }
                    }
                }

                // The reward flag is rebuilt every second. It is true when any achievement's
                // amount has reached its target while the user's rating is still below the
                // achievement's rating.
                UserData.HasAchievementReward = UserAchievementList.Any(x => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating);

                if (UserData.NewsRemainTime > 0)
                {
                    UserData.NewsRemainTime -= 1;
                }

                // When news is due and the queue is empty, a record is pushed first, so
                // AssignCurrentNewsRecord always has something to take. NewsRemainTime is not
                // reset here.
                if (_enableNews && UserData.NewsRemainTime == 0)
                {
                    if( NewsRecordQueue.Count == 0)                    
                    {
                        PushNews(string.Empty, false, 0, 0, 0L, 0);
                    }    
                    AssignCurrentNewsRecord();
                }

                // The ad gem timer only counts down here; nothing in this method acts on it
                // reaching zero.
                if (UserData.AdsGemRemainTime > 0)
                {
                    UserData.AdsGemRemainTime -= 1;
                }

                // Unless traders never sleep, the sleep timer counts down only in seconds with no
                // taps, using the count published earlier this tick. Any tap resets it to the
                // current trader config's cooldown. For example, with a cooldown of 60, sixty
                // tap-free seconds bring it to 0.
                if (!_TraderNeverSleep)
                {
                    lock( _traderSleepLock )
                    {
                        if( UserPlayer.TapCountPerSecond == 0 )
                        {
                            if( UserData.TraderSleepRemainTime > 0 )
                            {
                                UserData.TraderSleepRemainTime -= 1;
                            }                            
                        }
                        else
                        {
                            UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                        }
                    }
                }

                // The flag is one-way: it turns on the first time UserCoin reaches
                // 1,000,000,000,000 and is never cleared here.
                if (!UserData.BecomeTrillionaire && UserData.UserCoin >= 1000000000000)
                {
                    UserData.BecomeTrillionaire = true;
                }

                UserDataDao.Save(UserData);
            }
        }

        /// <summary>
        /// Updates the trader investment remain time.
        /// </summary>
        private void UpdateTraderInvestmentRemainTime()
        {
            // Investments whose ActionType is None are skipped; every other state is counted down
            // once per second.
            foreach (var userTraderInvestment in UserTraderInvestmentList)
            {
                if (userTraderInvestment.ActionType != "None")
                {
                    if (CurrentGameTime - userTraderInvestment.LastUpdateTime > 1f)
                    {
                        userTraderInvestment.LastUpdateTime = CurrentGameTime;
                        // A BuyRecommend offer is frozen until the PlayerInvestmentMenuButton
                        // tutorial is finished. The stamp is updated before the continue, so time
                        // does not pile up while the offer is frozen.
                        if (userTraderInvestment.ActionType == "BuyRecommend" && !IsTutorialFinished("PlayerInvestmentMenuButton"))
                        {
                            continue;
                        }
                        var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                        // Time passes only while a trader occupies the investment's spot, time
                        // remains, and the investment is not Paused.
                        if (userTrader != null && userTraderInvestment.RemainTime > 0 && !userTraderInvestment.Paused)
                        {
                            userTraderInvestment.RemainTime -= 1;
                        }

                        // An expiring BuyRecommend is rejected automatically. Other states stay at
                        // zero, which is what lets the sell branch in UpdateUserData find matured
                        // Holding investments.
                        if (userTraderInvestment.RemainTime == 0)
                        {
                            if (userTraderInvestment.ActionType == "BuyRecommend")
                            {
                                RejectBuyTraderInvestment(userTraderInvestment, true);
                            }
                        }
                        else
                        {
                            // Progress is saved every 60 seconds. Because this sits in the else
                            // branch, a value of zero is not saved here.
                            if (userTraderInvestment.RemainTime % 60 == 0)
                            {
                                UserTraderInvestmentDao.Save(userTraderInvestment);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the player investment price.
        /// </summary>
        private void UpdatePlayerInvestmentPrice()
        {
            // Only unlocked player investments are ticked; locked ones keep their refresh timers
            // untouched.
            foreach (var userPlayerInvestment in UserPlayerInvestmentList.Where(x => x.Unlocked))
            {
                if (CurrentGameTime - userPlayerInvestment.LastUpdateTime > 1f)
                {
                    userPlayerInvestment.LastUpdateTime = CurrentGameTime;
                    if (userPlayerInvestment.RemainRefreshTime > 0)
                    {
                        userPlayerInvestment.RemainRefreshTime -= 1;
                        if (userPlayerInvestment.RemainRefreshTime == 0)
                        {
                            // The price is refreshed only on the step from 1 to 0, with a second
                            // argument of 1.
                            this.RefreshPlayerInvestmentPrice(userPlayerInvestment, 1);
                        }
                    }

                    // This check runs after any refresh, so it sees whatever refresh time the
                    // refresh left. It also matches zero.
                    if (userPlayerInvestment.RemainRefreshTime % 10 == 0)
                    {
                        UserPlayerInvestmentDao.Save(userPlayerInvestment);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the mail remain time.
        /// </summary>
        /// <param name="noAds">if set to <c>true</c> [no ads].</param>
        private void UpdateMailRemainTime(bool noAds = false)
        {
            // The stamp and countdown are updated under _mailLock. UpdateGameProgress calls this
            // with the default noAds of false, which is passed on to UpdateMailAction.
            if (_enableMail && UserMail != null && CurrentGameTime - UserMail.LastUpdateTime > 1f)
            {
                lock (_mailLock)
                {
                    UserMail.LastUpdateTime = CurrentGameTime;
                    if (UserMail.ActionRemainTime > 0)
                    {
                        UserMail.ActionRemainTime -= 1;
                    }

                    // Only Cooldown reacts at zero, moving to Present. Other mail states stay at
                    // zero, and the check repeats each second.
                    if (UserMail.ActionRemainTime == 0)
                    {
                        switch (UserMail.ActionType)
                        {
                            case "Cooldown":
                                UpdateMailAction("Present", noAds);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the coin hold buff remain time.
        /// </summary>
        public void UpdateCoinHoldBuffRemainTime()
        {
            // Despite its name, this changes no remaining time. While a finger is down, the player
            // is Idle and a CoinHold buff still has time left, it sets the pop coin to
            // _currentCoinHold and the tap count to the buff amount.
            if (this._fingerDown)
            {
                var coinHoldBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.RemainTime > 0);
                if (coinHoldBuff != null && UserPlayer.ActionType == "Idle")
                {
                    lock (_buffLock)
                    {
                        UserPlayer.PopEarnCoin = _currentCoinHold;
                        this.UserPlayer.TapCountPerSecond = (int)coinHoldBuff.Amount;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the buff remain time.
        /// </summary>
        private void UpdateBuffRemainTime()
        {
            // The filter keeps only buffs with time left, so a buff that reaches zero is passed
            // over on later ticks.
            foreach (var userBuff in UserBuffList.Where(x => x.RemainTime > 0))
            {
                if (CurrentGameTime - userBuff.LastUpdateTime > 1f)
                {
                    lock (_buffLock)
                    {
                        userBuff.LastUpdateTime = CurrentGameTime;
                        if (userBuff.RemainTime > 0)
                        {
                            userBuff.RemainTime -= 1;
                        }

                        switch (userBuff.BuffType)
                        {
                            case "AutomatedTrading":
                                // Automated trading pays the buff amount times the tap upgrade
                                // multiplier every second, as if the player tapped that many
                                // times; like a tap's, the coins are credited when the pop ends.
                                UserPlayer.PopEarnCoin = (int)(userBuff.Amount * CoinTap.CurrentSkillUpgrade.Amount);
                                break;
                        }

                        // On expiry, the buff's type is cleared to None and UpdateCurrentEarnCoin
                        // runs, so the current earn rate no longer reflects it.
                        if (userBuff.RemainTime == 0)
                        {
                            userBuff.BuffType = "None";
                            UpdateCurrentEarnCoin();
                        }

                        // The modulo check also matches the expiry step, so the cleared buff is
                        // saved.
                        if (userBuff.RemainTime % 5 == 0)
                        {
                            UserBuffDao.Save(userBuff);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user decoration trader remain time.
        /// </summary>
        private void UpdateUserDecorationTraderRemainTime()
        {
            // A Paused decoration trader is not ticked at all, and it keeps its remaining time
            // until it is unpaused.
            if (_enableNpc && UserDecorationTrader != null && CurrentGameTime - UserDecorationTrader.LastUpdateTime > 1f  && !UserDecorationTrader.Paused)
            {
                UserDecorationTrader.LastUpdateTime = CurrentGameTime;

                if (UserDecorationTrader.ActionRemainTime > 0)
                {
                    UserDecorationTrader.ActionRemainTime -= 1;
                }

                if (UserDecorationTrader.ActionRemainTime == 0)
                {
                    // The decoration trader only changes state while the recommend trader is in
                    // Cooldown, and the recommend trader checks the reverse. So at most one of the
                    // two is ever sent in. A blocked timer waits at zero and retries each second.
                    if (UserRecommendTrader.ActionType == "Cooldown")
                    {
                        switch (UserDecorationTrader.ActionType)
                        {
                            case "Active":
                                UpdateDecorationTraderAction("LeaveTransition");
                                break;
                            case "Cooldown":
                                // The decoration trader comes in only if some decoration is
                                // unowned and sold by the trader alone. Otherwise the cooldown
                                // restarts from GeneralConfig and is saved.
                                var hasDecorationComing = UserDecorationList.Any(x => !x.Owned && x.Decoration.TraderOnly);
                                if (hasDecorationComing)
                                {
                                    UpdateDecorationTraderAction("ComeTransition");
                                }
                                else
                                {
                                    UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
                                    UserDecorationTraderDao.Save(UserDecorationTrader);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Progress is saved every 30 seconds while counting. Zero is handled in the
                    // branch above.
                    if (UserDecorationTrader.ActionRemainTime % 30 == 0)
                    {
                        UserDecorationTraderDao.Save(UserDecorationTrader);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user recommend trader remain time.
        /// </summary>
        public void UpdateUserRecommendTraderRemainTime()
        {
            if (_enableNpc && UserRecommendTrader != null && CurrentGameTime - UserRecommendTrader.LastUpdateTime > 1f && !UserRecommendTrader.Paused)
            {
                UserRecommendTrader.LastUpdateTime = CurrentGameTime;

                if (UserRecommendTrader.ActionRemainTime > 0)
                {
                    UserRecommendTrader.ActionRemainTime -= 1;
                }

                if (UserRecommendTrader.ActionRemainTime == 0)
                {
                    // This gate is the mirror of the decoration trader's check: the recommend
                    // trader only acts while the decoration trader is in Cooldown.
                    if (UserDecorationTrader.ActionType == "Cooldown")
                    {
                        switch (UserRecommendTrader.ActionType)
                        {
                            case "Active":
                                UpdateRecommendTraderAction("LeaveTransition");
                                break;
                            case "Cooldown":
                                // The recommend trader comes in only if some trader is unowned and
                                // has a RecommendGem price above zero. Otherwise it waits another
                                // configured cooldown.
                                var hasTraderComing = UserTraderList.Any(x => !x.IsOwned && x.Trader.RecommendGem > 0);
                                if (hasTraderComing)
                                {
                                    UpdateRecommendTraderAction("ComeTransition");
                                }
                                else
                                {
                                    UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
                                    UserRecommendTraderDao.Save(UserRecommendTrader);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    if (UserRecommendTrader.ActionRemainTime % 30 == 0)
                    {
                        UserRecommendTraderDao.Save(UserRecommendTrader);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user decoration type remain time.
        /// </summary>
        public void UpdateUserDecorationTypeRemainTime()
        {
            foreach (var userDecorationType in UserDecorationTypeList)
            {
                // Only decorations that earn a positive amount are ticked. A null Decoration is
                // skipped before its fields are read.
                if (userDecorationType.Decoration != null && userDecorationType.Decoration.EarnCurrencyAmount > 0 && CurrentGameTime - userDecorationType.LastUpdateTime > 1f)
                {
                    userDecorationType.LastUpdateTime = CurrentGameTime;

                    if (userDecorationType.EarnCurrencyRemainTime > 0)
                    {
                        userDecorationType.EarnCurrencyRemainTime -= 1;
                    }

                    // Using less than or equal to zero also catches a timer that was stored at
                    // zero or below. With an EarnCooldownTime of 30, a payout happens every 30
                    // ticks; with 0, it happens every tick.
                    if (userDecorationType.EarnCurrencyRemainTime <= 0)
                    {
                        // Coin and Learning are credited directly through EarnCurrency. Gem is
                        // only recorded in TriggerPopGem and is not credited here. Any other
                        // currency type only restarts the cooldown.
                        if (userDecorationType.Decoration.EarnCurrencyType == "Coin" || userDecorationType.Decoration.EarnCurrencyType == "Learning")
                        {
                            EarnCurrency(userDecorationType.Decoration.EarnCurrencyType, userDecorationType.Decoration.EarnCurrencyAmount);
                            if (userDecorationType.Decoration.EarnCurrencyType == "Coin")
                            {
                                userDecorationType.TriggerEarnCoin = userDecorationType.Decoration.EarnCurrencyAmount;
                            }
                            else
                            {
                                userDecorationType.TriggerEarnLearning = userDecorationType.Decoration.EarnCurrencyAmount;
                            }
                        }
                        else if (userDecorationType.Decoration.EarnCurrencyType == "Gem")
                        {
                            userDecorationType.TriggerPopGem = userDecorationType.Decoration.EarnCurrencyAmount;
                        }

                        userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
                    }

                    // This check runs after the reset, so the saved value is the new cooldown when
                    // that value is a multiple of 10.
                    if (userDecorationType.EarnCurrencyRemainTime % 10 == 0)
                    {
                        UserDecorationTypeDao.Save(userDecorationType);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the user store product bundle remain time.
        /// </summary>
        public void UpdateUserStoreProductBundleRemainTime()
        {
            foreach (var userStoreProductBundle in UserStoreProductBundleList)
            {
                // Only bundles with time left are ticked. The inner positive check repeats that
                // condition, so the timer stops at zero.
                if (userStoreProductBundle.RemainTime > 0 && CurrentGameTime - userStoreProductBundle.LastUpdateTime > 1f)
                {
                    userStoreProductBundle.LastUpdateTime = CurrentGameTime;

                    if (userStoreProductBundle.RemainTime > 0)
                    {
                        userStoreProductBundle.RemainTime -= 1;
                    }

                    // Progress is saved every 10 seconds, including the step that reaches zero.
                    // Nothing else in this method acts on a bundle's expiry.
                    if (userStoreProductBundle.RemainTime % 10 == 0)
                    {
                        UserStoreProductBundleDao.Save(userStoreProductBundle);
                    }
                }
            }
        }
    }
}
