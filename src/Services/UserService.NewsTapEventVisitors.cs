/*
 * Runs several timed, persisted game features of the user service: news records, a tap event, a
 * decoration trader, a recommend trader and a police visit. Each of the last four keeps one state
 * object, loaded lazily from its DAO by a [Preload] property. Its ActionType string moves between
 * values such as "Cooldown", "Active" and transition states, and ActionRemainTime is set on most
 * switches before the object is saved. PushNews writes news into a reused record slot and either
 * queues it or shows it at once, and AssignCurrentNewsRecord takes queued records while nothing is
 * showing. Tap event outcomes push news, and police state changes dismiss and jail traders, under
 * the shared locks _tapEventLock, _npcLock and _playerInvestmentLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region News

        /// <summary>
        /// Records one news item. An empty newsType is replaced by a weighted random type, then a
        /// random News of that type is picked. Investment and inactive-trader news also bind the
        /// investment or trader the item refers to. The item goes into a reused UserNewsRecord
        /// slot, which is then either queued or shown at once, depending on forced.
        /// </summary>
        public void PushNews(string newsType = "", bool forced = false, int traderId = 0, int investmentId = 0, long investmentAmount = 0, int decorationId = 0)
        {
            // When IsEnglish is false nothing is recorded, even for forced calls from the tap
            // event.
            if(!IsEnglish())
            {
                return;
            }

            string targetNewsType = newsType;

            int targetTraderId = traderId;
            int targetInvestmentId = investmentId;
            if(string.IsNullOrEmpty(targetNewsType))
            {
                // Cumulative weighted roll: each config's Chance is subtracted from the roll until
                // the roll fits inside one. With chances 0.2, 0.5 and 0.3 and a roll of 0.6, the
                // first check fails (0.6 > 0.2), the roll becomes 0.4, and 0.4 <= 0.5 picks the
                // second type. If no config fits, targetNewsType keeps its given value.
                float roll = UnityEngine.Random.value;
                foreach (NewsConfig newsConfig in NewsConfigList)
                {
                    if (newsConfig.Chance > 0 && roll <= newsConfig.Chance)
                    {
                        targetNewsType = newsConfig.NewsType;
                        break;
                    }
                    roll -= newsConfig.Chance;
                }
            }
            
            News news = null;
            switch(targetNewsType)
            {
                case "OwnedPlayerInvestment":
                    // Ordering by a fresh random value per element shuffles the candidates, so
                    // FirstOrDefault returns a random match. Only investments that pass
                    // UserPlayerInvestmentAvailableForNews qualify, and the chosen news's
                    // InvestmentId replaces the investmentId argument.
                    news = NewsList.Where(x => x.NewsType == "OwnedPlayerInvestment" && UserPlayerInvestmentAvailableForNews(x.InvestmentId)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                    if(news != null)
                    {   
                        targetInvestmentId = news.InvestmentId;
                    }
                    break;
                case "InactiveTrader":
                    // Picks a random owned trader that GetUserTraderSpot places nowhere. If no
                    // such trader exists, no news is recorded at all.
                    var userTrader = UserTraderList.Where(x => GetUserTraderSpot(x) == null && x.IsOwned).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                    if(userTrader == null)
                    {
                        return;
                    }
                    else
                    {   
                        // The chosen trader replaces any traderId argument.
                        targetTraderId = userTrader.TraderId;
                        news = NewsList.Where(x => x.NewsType == "InactiveTrader").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                    }
                    break;
                default:
                    news = NewsList.Where(x => x.NewsType == targetNewsType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                    break;
            }
            
            if (news != null)
            {
                    // Only back-to-back duplicates are skipped. The check compares against the
                    // newest queued record, not against UserData.CurrentNewsRecord.
                    if(NewsRecordQueue.Count == 0 || NewsRecordQueue.Last().News.NewsId != news.NewsId)
                    {
                        // A record with NewsId 0 is an unused slot. When none is free, the record
                        // with the oldest PublishGameTime is overwritten. UserNewsRecordList must
                        // hold at least one record, because First throws on an empty sequence.
                        var userNewsRecord = UserNewsRecordList.FirstOrDefault(x => x.NewsId == 0);
                        if(userNewsRecord == null)
                        {
                            userNewsRecord = UserNewsRecordList.OrderBy(x => x.PublishGameTime).First();
                        }
                        userNewsRecord.NewsId = news.NewsId;
                        userNewsRecord.News = news;
                        userNewsRecord.TraderId = targetTraderId;
                        userNewsRecord.InvestmentId = targetInvestmentId;
                        userNewsRecord.InvestmentAmount = investmentAmount;
                        userNewsRecord.DecorationId = decorationId;
                        userNewsRecord.PublishGameTime = CurrentGameTime;
                        // The slot is saved before it is queued or shown, so the stored record
                        // already holds the new content.
                        UserNewsRecordDao.Save(userNewsRecord);
                        if(!forced)
                        {
                            EnqueueNews(userNewsRecord);
                        }
                        else
                        {
                            // Forced news skips the queue, replaces whatever is showing and
                            // restarts the news cooldown.
                            ForceAssignCurrentNewsRecord(userNewsRecord);
                        }
                    }
            }
        }

        /// <summary>
        /// Picks a random "StartGame" news for a new game. The record is built in memory only: it
        /// is neither saved nor taken from UserNewsRecordList. At least one StartGame news must
        /// exist, because news.NewsId is read without a null check.
        /// </summary>
        public void AssignGameStartNews()
        {
            var news = NewsList.Where(x => x.NewsType == "StartGame").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            UserData.CurrentNewsRecord = new UserNewsRecord{News = news, NewsId = news.NewsId};
        }

        public void ClearCurrentNewsRecord()
        {
            UserData.CurrentNewsRecord = null;
        }

        /// <summary>
        /// Replaces the current record directly and restarts the cooldown, so a forced item shows
        /// for the full NewsCooldownTime.
        /// </summary>
        public void ForceAssignCurrentNewsRecord(UserNewsRecord userNewsRecord)
        {
            UserData.CurrentNewsRecord = userNewsRecord;
            UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
        }

        /// <summary>
        /// Acts only while no record is showing, taking the next queued record. When the queue is
        /// empty, CurrentNewsRecord stays null and the cooldown is left alone.
        /// </summary>
        public void AssignCurrentNewsRecord()
        {
            if (UserData.CurrentNewsRecord != null)
            {
                return;
            }
            UserData.CurrentNewsRecord = DequeueNews();
            if(UserData.CurrentNewsRecord != null)
            {
                // For investment news, the investment named by the News (not the record's
                // InvestmentId) has its refresh timer restarted and is linked to this news. This
                // runs under _playerInvestmentLock so it does not interleave with other investment
                // updates.
                if(UserData.CurrentNewsRecord.News.NewsType == "OwnedPlayerInvestment")
                {
                    lock(_playerInvestmentLock)
                    {
                        var userPlayerInvestment = GetUserPlayerInvestment(UserData.CurrentNewsRecord.News.InvestmentId);
                        userPlayerInvestment.RemainRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
                        userPlayerInvestment.News = UserData.CurrentNewsRecord.News;
                        userPlayerInvestment.NewsId = UserData.CurrentNewsRecord.News.NewsId;
                        UserPlayerInvestmentDao.Save(userPlayerInvestment);
                    }
                }
                UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
            }
        }
        public void EnqueueNews(UserNewsRecord userNewsRecord)
        {
            NewsRecordQueue.Enqueue(userNewsRecord);
        }
        /// <summary>
        /// Returns null on an empty queue instead of throwing, which AssignCurrentNewsRecord relies
        /// on to detect that nothing is waiting.
        /// </summary>
        public UserNewsRecord DequeueNews()
        {
            if(NewsRecordQueue.Count > 0)
            {
                return NewsRecordQueue.Dequeue();
            }
            return null;
        }

        #endregion

        #region Tap Event

        /// <summary>
        /// Tap event definitions are loaded from the DAO on first access and cached.
        /// UpdateTapEventAction wraps Sequence back to 1 after TapEventList.Count, so sequences are
        /// expected to run from 1 to Count.
        /// </summary>
        [Preload]
        public List<TapEvent> TapEventList
        {
            get
            {
                if (_TapEventList == null)
                {
                    _TapEventList = TapEventDao.GetAll().ToList();
                }
                return _TapEventList;
            }
        }

        /// <summary>
        /// Returns null when no definition has that sequence.
        /// </summary>
        public TapEvent GetTapEvent(int sequence)
        {
            return TapEventList.FirstOrDefault(x => x.Sequence == sequence);
        }

        /// <summary>
        /// Only the first stored row is used. The property is null until InitAddUserTapEvent
        /// creates a row.
        /// </summary>
        [Preload]
        public UserTapEvent UserTapEvent
        {
            get
            {
                if (_UserTapEvent == null)
                {
                    _UserTapEvent = UserTapEventDao.GetAll().FirstOrDefault();
                }
                return _UserTapEvent;
            }
        }

        /// <summary>
        /// Starts at sequence 1 in "Cooldown" with no remaining time, so the first event can begin
        /// at once. The starting target comes from InitialConfig, and a TapEvent with Sequence 1
        /// must exist.
        /// </summary>
        public void InitAddUserTapEvent()
        {
            if (_UserTapEvent == null)
            {   
                TapEvent firstTapEvent = GetTapEvent(1);
                _UserTapEvent = new UserTapEvent()
                {
                    Sequence = firstTapEvent.Sequence,
                    Amount = 0,
                    RequireAmount = InitialConfig.InitialTapEventRequireAmount,
                    ActionType = "Cooldown",
                    ActionRemainTime = 0
                };
                UserTapEventDao.Create(_UserTapEvent);
            }
        }

        /// <summary>
        /// Does not change the sequence now. NeedReset makes the next successful cooldown restart
        /// at sequence 1 instead of advancing.
        /// </summary>
        public void ResetTapEvent()
        {   
            lock(_tapEventLock)
            {
                UserTapEvent.NeedReset = true;
                UserTapEventDao.Save(UserTapEvent);
            }
        }


        /// <summary>
        /// Tap event state machine. Each named action sets its own timer and then saves. Any other
        /// action string is stored as the state with its timer unchanged.
        /// </summary>
        public void UpdateTapEventAction(string actionType)
        {
            switch(actionType)
            {
                case "Active":
                    UserTapEvent.Amount = 0;
                    // Progress restarts at zero, and the duration is the configured length plus
                    // TapEventDurationAddAmount.
                    UserTapEvent.ActionRemainTime = GeneralConfig.TapEventDuration + TapEventDurationAddAmount;
                    UserTapEvent.ActionType = "Active";
                    UserTapEventDao.Save(UserTapEvent);
                    CheckStartTutorial("TapEventDialog");
                    break;
                case "Complete":
                    // The Complete state lasts a fixed 3 time units.
                    UserTapEvent.ActionRemainTime = 3;
                    UserTapEvent.ActionType = "Complete";
                    UserTapEventDao.Save(UserTapEvent);
                    break;
                case "Cooldown":
                {
                    float cooldownMultiplier = 1f;
                    // Success: the sequence advances, wrapping to 1 after the last event or when
                    // NeedReset is set. With 5 events, sequence 5 goes to 1, and sequence 2 with
                    // NeedReset also goes to 1.
                    if(UserTapEvent.Amount >= UserTapEvent.RequireAmount)
                    {
                        UserTapEvent.Sequence = UserTapEvent.NeedReset || UserTapEvent.Sequence == TapEventList.Count() ? 1 : UserTapEvent.Sequence + 1;
                        UserTapEvent.NeedReset = false;
                        UserTapEvent.Amount = 0;
                        TapEvent nextTapEvent = GetTapEvent(UserTapEvent.Sequence);
                        // The next target scales with the current coin tap amount and the trader
                        // earnings per second, truncated to int. Multipliers 10 and 30 with a tap
                        // amount of 50 and earnings of 20 per second give 10*50 + 30*20 = 1100.
                        UserTapEvent.RequireAmount = (int)(nextTapEvent.CoinTapMultiplier * CoinTap.CurrentSkillUpgrade.Amount + nextTapEvent.TraderEarnCoinMultiplier * GetTotalTraderEarnCoinPerSecond(true));
                        UpdateAchievementAmount("InvestorSuccessCount", 1);
                    }
                    else
                    {
                        // Failure: the cooldown is scaled by how far the player got. The first
                        // band whose upper portion is at least the progress wins, and progress
                        // above CooldownPortion3 keeps a multiplier of 1. For example, Amount 30
                        // of 100 gives 0.3, which with portions 0.25/0.5/0.75 selects
                        // CooldownMultiplier2.
                        float completePortion = (float)UserTapEvent.Amount / UserTapEvent.RequireAmount;
                        TapEvent currentTapEvent = GetTapEvent(UserTapEvent.Sequence);
                        if(completePortion <= currentTapEvent.CooldownPortion1)
                        {
                            cooldownMultiplier = currentTapEvent.CooldownMultiplier1;
                        }
                        else if(completePortion <= currentTapEvent.CooldownPortion2)
                        {
                            cooldownMultiplier = currentTapEvent.CooldownMultiplier2;
                        }
                        else if(completePortion <= currentTapEvent.CooldownPortion3)
                        {
                            cooldownMultiplier = currentTapEvent.CooldownMultiplier3;
                        }
                        UserTapEvent.Amount = 0;
                    }
                    // Uses the sequence after any advance, with the reduction subtracted before
                    // the multiplier is applied. CoolDownTime 60, reduction 10 and multiplier 0.5
                    // give (60 - 10) * 0.5 = 25, truncated to int.
                    UserTapEvent.ActionRemainTime = (int)((GetTapEvent(UserTapEvent.Sequence).CoolDownTime - TapEventCooldownReduceAmount) * cooldownMultiplier);
                    UserTapEvent.ActionType = "Cooldown";
                    UserTapEventDao.Save(UserTapEvent);
                    CheckStartTutorial("TraderMenuDialog");
                    break;
                }
                // Pushes forced success or failure news, judged by whether Amount reached
                // RequireAmount. It then falls through to default, which stores "LeaveTransition"
                // as the state.
                case "LeaveTransition":
                    if(UserTapEvent.Amount >= UserTapEvent.RequireAmount)
                    {
                        PushNews("TapEventSuccess", true);
                    }
                    else
                    {
                        PushNews("TapEventFail", true);
                    }
                    goto default;
                default:
                    UserTapEvent.ActionType = actionType;
                    UserTapEventDao.Save(UserTapEvent);
                    break;
            }
        }

        public void TapEventEarnLearning()
        {
            // Learning is the multiplier times progress (capped at 1) times 100. Multiplier 2 with
            // Amount 40 of 80 gives 2 * 0.5 * 100 = 100.
            UserPlayer.TriggerPopLearning = (int)(GeneralConfig.TapEventLearningMultiplier * Mathf.Min((float)UserTapEvent.Amount/UserTapEvent.RequireAmount, 1f) * 100);
        }

        /// <summary>
        /// Counts only while the event is "Active". Amount never passes RequireAmount: an addition
        /// that would reach it caps Amount and completes the event.
        /// </summary>
        public void UpdateTapEventAmount(long amount)
        {
            if(UserTapEvent.ActionType == "Active")
            {
                lock(_tapEventLock)
                {
                    // Written as a subtraction on the required side. With RequireAmount 100 and
                    // Amount 90, adding 10 gives 90 > 90, which is false, so the event completes
                    // at exactly 100.
                    if( UserTapEvent.RequireAmount - amount > UserTapEvent.Amount)
                    {
                        UserTapEvent.Amount += amount;
                    }
                    else
                    {
                        UserTapEvent.Amount = UserTapEvent.RequireAmount;
                        UpdateTapEventAction("Complete");
                    }
                }
            }
        }

        /// <summary>
        /// Ends an active event early with whatever Amount was reached. The later "Cooldown" step
        /// then treats it as a failure unless the target was met.
        /// </summary>
        public void GiveUpTapEvent()
        {
            lock(_tapEventLock)
            {
                if(UserTapEvent.ActionType == "Active")
                {
                    UpdateTapEventAction("Complete");
                }
            }
        }

        #endregion


        #region Decoration Trader

        /// <summary>
        /// Only the first stored row is used. The property is null until InitUserDecorationTrader
        /// creates a row.
        /// </summary>
        [Preload]
        public UserDecorationTrader UserDecorationTrader
        {
            get
            {
                if (_UserDecorationTrader == null)
                {
                    _UserDecorationTrader = UserDecorationTraderDao.GetAll().FirstOrDefault();
                }
                return _UserDecorationTrader;
            }
        }

        /// <summary>
        /// A new trader starts in "Cooldown" for the configured time. An existing one has its
        /// Decoration object re-linked from the saved DecorationId.
        /// </summary>
        public void InitUserDecorationTrader()
        {
            if (_UserDecorationTrader == null)
            {   
                _UserDecorationTrader = new UserDecorationTrader
                {
                    DecorationId = 0,
                    Decoration = null,
                    ActionType = "Cooldown",
                    ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime
                };
                UserDecorationTraderDao.Create(_UserDecorationTrader);
            }
            else
            {
                _UserDecorationTrader.Decoration = GetDecoration(_UserDecorationTrader.DecorationId);
            }
        }

        /// <summary>
        /// All decoration trader changes run under _npcLock, the same lock used by the recommend
        /// trader and the police.
        /// </summary>
        public void UpdateDecorationTraderAction(string actionType)
        {   
            lock(_npcLock)
            {
                switch(actionType)
                {
                    case "Cooldown":
                        UserDecorationTrader.Decoration = null;
                        UserDecorationTrader.DecorationId = 0;
                        UserDecorationTrader.Discount = 0;
                        UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
                        UserDecorationTrader.ActionType = "Cooldown";
                        UserDecorationTraderDao.Save(UserDecorationTrader);
                        break;
                    case "Active":
                        // Activation happens only once the cooldown has reached exactly 0.
                        // Otherwise the call changes nothing.
                        if(UserDecorationTrader.ActionRemainTime == 0)
                        {
                            // Entry requires an unowned TraderOnly decoration. The draw itself
                            // covers every unowned decoration with a positive
                            // DecorationTraderChance.
                            if(UserDecorationList.Any(x => !x.Owned && x.Decoration.TraderOnly))
                            {
                                float totalChance = UserDecorationList.Where(x => !x.Owned && x.Decoration.DecorationTraderChance > 0).Sum(x => x.Decoration.DecorationTraderChance);
                                // Weighted draw scaled to the total weight. With weights 1 and 3
                                // and a draw of 2.5, the first check fails, 1.5 remains and picks
                                // the second item. With no weighted candidates the total is 0,
                                // nothing is selected, and the trader returns to cooldown.
                                float random = UnityEngine.Random.value * totalChance;
                                UserDecoration selectedDecoration = null;
                                foreach (UserDecoration userDecoration in UserDecorationList.Where(x => !x.Owned && x.Decoration.DecorationTraderChance > 0))
                                {
                                    if (random <= userDecoration.Decoration.DecorationTraderChance)
                                    {
                                        selectedDecoration = userDecoration;
                                        break;
                                    }
                                    random -= userDecoration.Decoration.DecorationTraderChance;
                                }
                                if(selectedDecoration != null)
                                {
                                    UserDecorationTrader.Decoration = selectedDecoration.Decoration;
                                    UserDecorationTrader.DecorationId = selectedDecoration.Decoration.DecorationId;
                                    
                                    // Discounts are drawn in steps of 0.1. Min 0.1 and max 0.3
                                    // become Range(1, 4); integer Random.Range excludes its upper
                                    // bound, so 1, 2 or 3 can come out, giving 0.1, 0.2 or 0.3.
                                    int allowMin = (int) Mathf.Round(UserDecorationTrader.Decoration.MinDiscount * 10);
                                    int allowMax = (int) Mathf.Round(UserDecorationTrader.Decoration.MaxDiscount * 10);
                                    UserDecorationTrader.Discount = UnityEngine.Random.Range(allowMin, allowMax+1) * 0.1f;

                                    UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderPeriod;
                                    UserDecorationTrader.ActionType = "Active";
                                    UserDecorationTraderDao.Save(UserDecorationTrader);
                                }
                                else
                                {
                                    UserDecorationTrader.Decoration = null;
                                    UserDecorationTrader.DecorationId = 0;
                                    UserDecorationTrader.Discount = 0;
                                    UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
                                    UserDecorationTrader.ActionType = "Cooldown";
                                    UserDecorationTraderDao.Save(UserDecorationTrader);
                                }  
                            }
                        }
                        break;
                    default:
                        UserDecorationTrader.ActionType = actionType;
                        UserDecorationTraderDao.Save(UserDecorationTrader);
                        break;
                } 
            }
        }

        #endregion

        #region Recommend Trader

        /// <summary>
        /// Only the first stored row is used. The property is null until InitUserRecommendTrader
        /// creates a row.
        /// </summary>
        [Preload]
        public UserRecommendTrader UserRecommendTrader
        {
            get
            {
                if (_UserRecommendTrader == null)
                {
                    _UserRecommendTrader = UserRecommendTraderDao.GetAll().FirstOrDefault();
                }
                return _UserRecommendTrader;
            }
        }

        /// <summary>
        /// A new recommend trader starts in "Cooldown" with a fixed 600 rather than a config value.
        /// An existing one has its Trader re-linked from the saved TraderId.
        /// </summary>
        public void InitUserRecommendTrader()
        {
            if (_UserRecommendTrader == null)
            {   
                _UserRecommendTrader = new UserRecommendTrader
                {
                    TraderId = 0,
                    Trader = null,
                    ActionType = "Cooldown",
                    ActionRemainTime = 600
                };
                UserRecommendTraderDao.Create(_UserRecommendTrader);
            }
            else
            {
                _UserRecommendTrader.Trader = GetTrader(_UserRecommendTrader.TraderId);
            }
        }

        public void UpdateRecommendTraderAction(string actionType)
        {
            lock(_npcLock)
            {
                switch(actionType)
                {
                    case "Cooldown":
                        UserRecommendTrader.Trader = null;
                        UserRecommendTrader.TraderId = 0;
                        UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
                        UserRecommendTrader.ActionType = "Cooldown";
                        UserRecommendTraderDao.Save(UserRecommendTrader);
                        break;
                    case "Active":
                        // Activates only when the timer is done, a trader was picked in
                        // "ComeTransition", and that trader is still unowned. Otherwise the
                        // selection is cleared and the cooldown restarts. The ownership lookup
                        // runs only when Trader is set, because && short-circuits.
                        if(UserRecommendTrader.ActionRemainTime == 0 && UserRecommendTrader.Trader != null && !GetUserTraderByTraderId(UserRecommendTrader.TraderId).IsOwned)
                        {
                            UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderPeriod;
                            UserRecommendTrader.ActionType = "Active";
                            UserRecommendTraderDao.Save(UserRecommendTrader);
                        }
                        else
                        {
                            UserRecommendTrader.Trader = null;
                            UserRecommendTrader.TraderId = 0;
                            UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
                            UserRecommendTrader.ActionType = "Cooldown";
                            UserRecommendTraderDao.Save(UserRecommendTrader);
                        }
                        break;
                    // Picks a random unowned trader with a positive RecommendGem once the timer is
                    // done, leaving the timer as it is. If no such trader exists, the state does
                    // not change.
                    case "ComeTransition":
                        if(UserRecommendTrader.ActionRemainTime == 0)
                        {
                            if(UserTraderList.Any(x => !x.IsOwned && x.Trader.RecommendGem > 0))
                            {
                                var userTrader = UserTraderList.Where(x => !x.IsOwned && x.Trader.RecommendGem > 0).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                                if(userTrader != null)
                                {
                                    UserRecommendTrader.Trader = userTrader.Trader;
                                    UserRecommendTrader.TraderId = userTrader.Trader.TraderId;
                                    UserRecommendTrader.ActionType = actionType;
                                    UserRecommendTraderDao.Save(UserRecommendTrader);
                                }
                                else
                                {
                                    UserRecommendTrader.Trader = null;
                                    UserRecommendTrader.TraderId = 0;
                                    UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
                                    UserRecommendTrader.ActionType = "Cooldown";
                                    UserRecommendTraderDao.Save(UserRecommendTrader);
                                }
                            }
                        }
                        break;
                    default:
                        UserRecommendTrader.ActionType = actionType;
                        UserRecommendTraderDao.Save(UserRecommendTrader);
                        break;
                } 
            }
        }

        #endregion


        #region Police

        /// <summary>
        /// Police settings are loaded from the DAO on first access and cached.
        /// </summary>
        [Preload]
        public List<PoliceConfig> PoliceConfigList
        {
            get
            {
                if (_PoliceConfigList == null)
                {
                    _PoliceConfigList = PoliceConfigDao.GetAll().ToList();
                }
                return _PoliceConfigList;
            }
        }

        /// <summary>
        /// Chooses the config whose TraderCount equals the number of owned traders, falling back to
        /// the last config. Three owned traders with no config for 3 use the last one, so the list
        /// must not be empty.
        /// </summary>
        public PoliceConfig GetCurrentPoliceConfig()
        {
            var result = PoliceConfigList.FirstOrDefault(x => x.TraderCount == UserTraderList.Count(y => y.IsOwned));
            return result != null ? result : PoliceConfigList.Last();
        }

        [Preload]
        public UserPolice UserPolice
        {
            get
            {
                if (_UserPolice == null)
                {
                    _UserPolice = UserPoliceDao.GetAll().FirstOrDefault();
                }
                return _UserPolice;
            }
        }

        /// <summary>
        /// A new police record starts in "Cooldown" and draws its thresholds at once. An existing
        /// one has its Trader re-linked from the saved TraderId.
        /// </summary>
        public void InitAddUserPolice()
        {
            if (_UserPolice == null)
            {   
                _UserPolice = new UserPolice
                {
                    TraderId = 0,
                    ActionType = "Cooldown",
                    ActionRemainTime = 0
                };

                UserPoliceDao.Create(_UserPolice);
                RefreshPoliceCount();
            }
            else
            {
                _UserPolice.Trader = GetTrader(_UserPolice.TraderId);
            }
        }

        /// <summary>
        /// Runs only when the current config has a positive PoliceStandbyCount; otherwise counters
        /// and accusation stay as they were. The +1 makes each maximum count inclusive.
        /// </summary>
        public void RefreshPoliceCount()
        {
            var config = GetCurrentPoliceConfig();
            if(config.PoliceStandbyCount > 0)
            {
                UserPolice.EarnCount = 0;
                UserPolice.RejectCount = 0;
                UserPolice.AdsWatched = false;
                UserPolice.RequireActiveCount = UnityEngine.Random.Range(config.PoliceActiveMinCount, config.PoliceActiveMaxCount + 1);
                UserPolice.RequireLeaveCount = UnityEngine.Random.Range(config.PoliceLeaveMinCount, config.PoliceLeaveMaxCount + 1);
                UserPolice.TraderId = 0;
                UserPolice.Trader = null;
                UserPoliceDao.Save(UserPolice);
            }
        }

        /// <summary>
        /// Earns count only when RequireActiveCount &gt; 0. One EarnCount runs through both states.
        /// With a standby count of 5 and an active count of 8, the 5th earn brings the police to
        /// standby, and the 8th earn (3 more) accuses a trader.
        /// </summary>
        public void UpdatePoliceEarnCount(UserTrader userTrader)
        {
            if(UserPolice.RequireActiveCount > 0)
            {
                if(UserPolice.ActionType == "Cooldown")
                {
                    UserPolice.EarnCount ++;
                    if(UserPolice.EarnCount == GetCurrentPoliceConfig().PoliceStandbyCount)
                    {
                        // Standby is entered only on an exact match, so if EarnCount is already
                        // past the standby count, further earns in "Cooldown" never trigger it.
                        UpdatePoliceAction("StandbyComeTransition");
                    }
                    UserPoliceDao.Save(UserPolice);
                }
                else if(UserPolice.ActionType == "Standby")
                {
                    UserPolice.EarnCount ++;
                    Debug.Log("police earn count: " + UserPolice.EarnCount.ToString() + "/" + UserPolice.RequireActiveCount.ToString());
                    // The trader whose earning reaches the threshold becomes the accused one.
                    // It stays accused until the police have dealt with it; later earns in
                    // standby name no one else.
                    if(UserPolice.EarnCount >= UserPolice.RequireActiveCount && UserPolice.TraderId == 0)
                    {
                        var config = GetCurrentPoliceConfig();
                        UserPolice.TraderId = userTrader.TraderId;
                        UserPolice.Trader = userTrader.Trader;
                        // The bribe share is drawn in hundredths: min 0.1 and max 0.2 give
                        // Range(10, 21) / 100, so 0.10 to 0.20. With 1000 coins and 0.15,
                        // BribeCoin is 150, truncated to long. Accuracy is drawn the same way.
                        float briberyCoinPortion = UnityEngine.Random.Range((int) (config.BriberyMinCoinPortion * 100), (int) (config.BriberyMaxCoinPortion * 100) + 1) / 100f;
                        UserPolice.BribeCoin = (long)( UserData.UserCoin * briberyCoinPortion );
                        UserPolice.Accuracy = UnityEngine.Random.Range((int) (config.BriberyMinSuccessChance * 100), (int) (config.BriberyMaxSuccessChance * 100) + 1) / 100f;
                        UserPolice.AccusePeriod = config.JailTime;
                        UserPolice.PoliceIntroText = GetNpcText("PoliceIntro", 0).Text;
                        UserPolice.TraderAccuseText = GetNpcText("TraderAccuse", 0).Text;
                    }
                    UserPoliceDao.Save(UserPolice);
                }
            }
            
        }

        /// <summary>
        /// Rejections count only in "Standby". Reaching RequireLeaveCount sends the police away and
        /// ends the visit.
        /// </summary>
        public void UpdatePoliceRejectCount()
        {
            if(UserPolice.ActionType == "Standby")
            {
                UserPolice.RejectCount ++;
                Debug.Log("police reject count: " + UserPolice.RejectCount.ToString() + "/" + UserPolice.RequireLeaveCount.ToString());
                if(UserPolice.RejectCount >= UserPolice.RequireLeaveCount)
                {
                    UpdatePoliceAction("StandbyLeaveTransition");
                }
                UserPoliceDao.Save(UserPolice);
            }
        }

        /// <summary>
        /// "Cooldown" settles any accusation and redraws thresholds. Every other action string is
        /// stored and saved as the state.
        /// </summary>
        public void UpdatePoliceAction(string actionType)
        {        
            lock(_npcLock)
            {
                switch(actionType)
                {
                    case "Cooldown":

                        if(UserPolice.TraderId > 0)
                        {
                            // Jail lasts AccusePeriod after an ad or a rejected bribe, and twice
                            // as long otherwise. TraderId is 0 after a successful bribe, so no
                            // jail follows. The accused trader leaves its seat with the police.
                            DismissUserTrader(GetUserTraderByTraderId(UserPolice.TraderId), false);
                            JailUserTrader(GetUserTraderByTraderId(UserPolice.TraderId), UserPolice.AdsWatched ? UserPolice.AccusePeriod : UserPolice.AccusePeriod * 2);   
                        }
                        // RefreshPoliceCount then clears TraderId and draws new thresholds when
                        // the current config allows police.
                        UserPolice.ActionType = "Cooldown";
                        UserPolice.ActionRemainTime = 0;
                        RefreshPoliceCount();
                        break;
                    default:
                        UserPolice.ActionType = actionType;
                        UserPoliceDao.Save(UserPolice);
                        break;
                }
            }
        }

        /// <summary>
        /// These states mean the police visit is underway. "Standby" and "Cooldown" do not count.
        /// </summary>
        public bool IsUserPoliceActive()
        {
            return UserPolice.ActionType == "Active" || UserPolice.ActionType == "ComeTransition" || UserPolice.ActionType == "LeaveTransition" || UserPolice.ActionType == "BribeSuccess" || UserPolice.ActionType == "BribeFail";
        }

        /// <summary>
        /// Adds up the bonus sources: the custom skill amount for 301, the accused trader's skill
        /// 222 amount read as a percentage, and GrpPoliceBribeChanceAmount. Amounts 0.05, 10 and 0
        /// give 0.05 + 0.10 + 0 = 0.15.
        /// </summary>
        public float GetBuffPoliceBribeChanceRatio(int targetTraderId)
        {
            float result = 0f;
            if(HasPlayerCustomSkill(301))
            {
                result += GetPlayerCustomSkillAmount(301, 0);
            }
            var userTrader = GetUserTrader(targetTraderId);
            if(userTrader != null && userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 222)
            {
                result += userTrader.TraderSkill.Amount / 100f;
            }
            result += GrpPoliceBribeChanceAmount;
            return result;
        }

        public bool BribePolice()
        {
            // The bribe is paid before the roll, so it is spent whether or not it works.
            SpendCoin(UserPolice.BribeCoin);
            float rand = UnityEngine.Random.value;
            float accuracy = UserPolice.Accuracy;

            float bonusChance = GetBuffPoliceBribeChanceRatio(UserPolice.TraderId);
            if(bonusChance > 0)
            {
                accuracy += bonusChance;
            } 

            // Succeeds when the roll is at or below accuracy plus bonus. Accuracy 0.4 with bonus
            // 0.15 gives 0.55, so a roll of 0.5 succeeds, and a total of 1 or more always
            // succeeds.
            if(rand <= accuracy)
            {
                UpdatePoliceAction("BribeSuccess");
                return true;
            }
            else
            {
                UpdatePoliceAction("BribeFail");
                return false;
            }
        }

        /// <summary>
        /// Refusing marks AdsWatched and confirms at once, so unless the state is "BribeSuccess",
        /// the accused trader heads to jail.
        /// </summary>
        public void RejectBribePolice()
        {
            UserPolice.AdsWatched = true;
            ConfirmPolice();
        }

        /// <summary>
        /// Records the ad under _npcLock and counts one video view in the stats.
        /// </summary>
        public void WatchAdsUserPolice()
        {
            lock(_npcLock)
            {
                UserPolice.AdsWatched = true;
                UserPoliceDao.Save(UserPolice);
                UpdateStatsAction("VideoViews", 1);
            }
        }

        /// <summary>
        /// Settles the visit. A successful bribe gives the trader a 2-unit "PoliceSuccess" action
        /// and clears the accusation, so the later "Cooldown" step jails no one. Any other state
        /// moves the trader to "JailTransition". TraderId must name an existing user trader. The
        /// police then leave.
        /// </summary>
        public void ConfirmPolice()
        {
            if(UserPolice.ActionType == "BribeSuccess")
            {
                var userTrader = GetUserTraderByTraderId(UserPolice.TraderId);
                userTrader.ActionType = "PoliceSuccess";
                userTrader.ActionRemainTime = 2;
                UserTraderDao.Save(userTrader);
                UserPolice.TraderId = 0;
                UserPolice.Trader = null;
            }
            else
            {
                var userTrader = GetUserTraderByTraderId(UserPolice.TraderId);
                userTrader.ActionType = "JailTransition";
                userTrader.ActionRemainTime = 0;
                UserTraderDao.Save(userTrader);
            }
            UpdatePoliceAction("LeaveTransition");
        }

        #endregion

        /// <summary>
        /// NPC text rows are loaded from the DAO on first access and cached.
        /// </summary>
        [Preload]
        public List<NpcText> NpcTextList
        {
            get
            {
                if (_NpcTextList == null)
                {
                    _NpcTextList = NpcTextDao.GetAll().ToList();
                }
                return _NpcTextList;
            }
        }
    }
}
