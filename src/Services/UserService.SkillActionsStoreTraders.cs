/*
 * Runs the player's skills, the store bundles and the trader roster, all on data that comes from
 * DAO classes. Player skills cycle through "Idle", "Active" and "Cooldown". ActivePlayerSkill
 * starts a skill, and UpdatePlayerSkill moves it to its next state once ActionRemainTime runs out.
 * Each catalogue list is loaded lazily on first access and then served from a private cache field,
 * so the lookup helpers filter in-memory lists. Trader ownership works on rows that
 * InitAddAllUserTrader creates ahead of time: CreateUserTrader marks one as owned, places it in a
 * free spot and refreshes the derived coin and skill values, and UpgradeUserTrader spends currency
 * to raise its level.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services 
{
    public partial class UserService 
    {
        /// <summary>
        /// Serialises UpdatePlayerSkill and RefreshAllPlayerSkill, so a state change and a full
        /// reset cannot interleave on the same UserSkill objects.
        /// </summary>
        private object _playerSkillLock = new object();
        /// <summary>
        /// Starts a skill. The tap skill (101) only pays coin and counts taps. Every other skill
        /// enters "Active" for its upgrade's Duration, is saved, and then triggers its id-specific
        /// side effect.
        /// </summary>
        public void ActivePlayerSkill(UserSkill userSkill)
        {
            if (userSkill == null)
                return;

            if (userSkill.SkillId == 101) // Tap
            {
                // A tap is ignored unless the player is in the "Idle" action, so taps during other
                // animations earn nothing.
                if (UserPlayer.ActionType != "Idle")
                    return;

                UserPlayer.WalkUpFlag = true;
                // _currentCoinTap is the value last computed by UpdateCurrentEarnCoin, so it
                // already includes the tap buffs.
                UserPlayer.PopEarnCoin = _currentCoinTap;

                UpdateAchievementAmount("TapCount", 1);
                _tapCountPerSecond++;
                if(UserPlayer.TapCountPerSecond == 0)
                {
                    UserPlayer.TapCountPerSecond = 1;
                }
            }
            else
            {
                // Timer fields are set before the save so the persisted row matches the active
                // state.
                userSkill.LastUpdateTime = CurrentGameTime;
                userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.Duration;
                userSkill.ActionType = "Active";
                UserSkillDao.Save(userSkill);

                if (userSkill.SkillId == 105) // Katching Moment
                {
                    CheckFinishTutorial("KatchingMomentButton");
                    UpdateAchievementAmount("KatchingMomentCount", 1);
                }
                else if (userSkill.SkillId == 107)
                {
                    UserPlayer.TriggerBuff = true;
                }
                else if (userSkill.SkillId == 108)
                {
                    foreach (var x in UserTraderSpotList)
                    {
                        x.TriggerBuff = true;
                    }
                }
                // The earn rate is recomputed after ActiveSkillId changes, so any skill-based buff
                // takes effect at once.
                UserPlayer.ActiveSkillId = userSkill.SkillId;
                UpdateCurrentEarnCoin();
            }
        }

        /// <summary>
        /// Advances a skill's state once its timer is no longer positive: "Active" becomes
        /// "Cooldown" and "Cooldown" becomes "Idle". It does not decrement ActionRemainTime itself.
        /// </summary>
        public void UpdatePlayerSkill(UserSkill userSkill)
        {
            lock (_playerSkillLock)
            {
                // While time remains, it returns without saving. Skill 106 keeps overwriting
                // PopEarnCoin with its Amount on every call while active.
                if (userSkill.ActionRemainTime > 0)
                {
                    if(userSkill.SkillId == 106 && userSkill.ActionType == "Active")
                    {
                        UserPlayer.PopEarnCoin = (int)userSkill.CurrentSkillUpgrade.Amount;
                    }
                    return;
                }

                if (userSkill.SkillId == 105) // Katching Moment
                {
                    if (userSkill.ActionType == "Active")
                    {
                        // Katching Moment pays at the end of its active period, not the start. For
                        // example, Amount 1000 with a KatchingMomentBuff of 1.5 pays 1500 coin,
                        // with the fraction truncated.
                        int earnCoin = (int)(userSkill.CurrentSkillUpgrade.Amount * KatchingMomentBuff);
                        EarnCoin(earnCoin);
                        UserPlayer.TriggerMassiveCoin = earnCoin;
                    }
                }

                if (userSkill.ActionType == "Active")
                {
                    // The timer is refilled with the full cooldown first and then scaled by the
                    // reduction factor computed below.
                    userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.CooldownTime;
                    var cooldownTimeReduceAmount = PlayerSkillTimeReduceAmount;
                    if (HasPlayerCustomSkill(304))
                    {
                        cooldownTimeReduceAmount += GetPlayerCustomSkillAmount(304, 0);
                    }
                    // Adding 1 turns a reduction into a multiplier. With
                    // PlayerSkillTimeReduceAmount at -0.2 and no skill 304, the factor is 0.8, and
                    // a 60 second cooldown becomes ceil(48) = 48.
                    cooldownTimeReduceAmount += 1;

                    if (cooldownTimeReduceAmount < 0)
                    {
                        // A factor below zero is clamped to 1 percent of the cooldown instead of
                        // giving a negative time. For example, 60 becomes ceil(0.6) = 1.
                        userSkill.ActionRemainTime = (int)Math.Ceiling(userSkill.ActionRemainTime * 0.01f);
                    }
                    else if(cooldownTimeReduceAmount < 1)
                    {
                        // A factor of 1 or more falls through both branches and leaves the full
                        // cooldown unchanged.
                        userSkill.ActionRemainTime = (int)Math.Ceiling(userSkill.ActionRemainTime * cooldownTimeReduceAmount);
                    }
                    userSkill.ActionType = "Cooldown";
                    UpdateCurrentEarnCoin();
                }
                else if (userSkill.ActionType == "Cooldown")
                {
                    // From "Cooldown" the skill returns to "Idle" and can be activated again. A
                    // skill already "Idle" is only saved.
                    userSkill.ActionType = "Idle";
                }
                UserSkillDao.Save(userSkill);
            }
        }

        /// <summary>
        /// Forces every player skill back to "Idle" with no remaining time, skipping both cooldowns
        /// and pending end-of-activation payouts.
        /// </summary>
        public void RefreshAllPlayerSkill()
        {
            lock (_playerSkillLock)
            {
                foreach (UserSkill userSkill in PlayerSkillList)
                {
                    userSkill.ActionType = "Idle";
                    userSkill.ActionRemainTime = 0;
                    UserSkillDao.Save(userSkill);
                }
                UpdateCurrentEarnCoin();
            }
        }

        [Preload]
        public List<TraderSkill> TraderSkillList
        {
            get
            {
                // The list is read from the DAO once and reused afterwards. Later changes to the
                // store are not seen until the cache field is cleared.
                if (_TraderSkillList == null)
                {
                    _TraderSkillList = TraderSkillDao.GetAll().ToList();
                }
                return _TraderSkillList;
            }
        }

        /// <summary>
        /// Attaches the first TraderSkill whose TraderId matches, or null if there is none, and
        /// then resolves its Skill record.
        /// </summary>
        public void UpdateTraderSkill(UserTrader userTrader)
        {
            userTrader.TraderSkill = TraderSkillList.FirstOrDefault(x => x.TraderId == userTrader.TraderId);
            if (userTrader.TraderSkill != null)
            {
                userTrader.TraderSkill.Skill = GetSkill(userTrader.TraderSkill.SkillId);
            }
        }

        /// <summary>
        /// Recomputes the cached tap and coin-hold earnings. If CoinTap is null, both keep their
        /// previous values.
        /// </summary>
        public void UpdateCurrentEarnCoin()
        {
            if (CoinTap == null)
                return;

            float majorTradeAmount = GetUserBuffAmount("MajorTrade");

            // Tap value = upgrade Amount × (CoinTapBuff + MajorTrade buff), truncated. For
            // example, 10 × (1.5 + 0.5) = 20.
            _currentCoinTap = (int)(CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + majorTradeAmount));

            // Only a "CoinHold" buff with time left counts. Without one, _currentCoinHold is not
            // reset and keeps its last value.
            UserBuff coinHoldBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.RemainTime > 0);
            if (coinHoldBuff != null)
            {
                // Coin-hold value uses the same base scaled by the buff Amount divided by 10. For
                // example, 10 × 2 × 5 / 10 = 10.
                _currentCoinHold = (int)(CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + majorTradeAmount) * coinHoldBuff.Amount / 10);
            }
        }

        /// <summary>
        /// Sums the base group frenzy chance with custom skill 303 and decoration skill 401. Each
        /// is added only when present.
        /// </summary>
        public float GetGroupFrenzyChanceAmount()
        {
            var groupFrenzyChanceAmount = GrpFrenzyChanceAddAmount;

            if (HasPlayerCustomSkill(303))
            {
                groupFrenzyChanceAmount += GetPlayerCustomSkillAmount(303, 0);
            }

            if (HasDecorationSkill(401))
            {
                groupFrenzyChanceAmount += GetDecorationSkillAmount(401, 0);
            }

            return groupFrenzyChanceAmount;
        }

        /// <summary>
        /// Same additive pattern as GetGroupFrenzyChanceAmount, using custom skill 307 and
        /// decoration skill 403.
        /// </summary>
        public float GetGroupTraderJailTimeReduceSkillAmount()
        {
            var traderJailTimeReduceAmount = GrpTraderJailTimeReduce;

            if (HasPlayerCustomSkill(307))
            {
                traderJailTimeReduceAmount += GetPlayerCustomSkillAmount(307, 0);
            }

            if (HasDecorationSkill(403))
            {
                traderJailTimeReduceAmount += GetDecorationSkillAmount(403, 0);
            }

            return traderJailTimeReduceAmount;
        }

        [Preload]
        public List<StoreProduct> StoreProductList
        {
            get
            {
                if (_StoreProductList == null)
                {
                    _StoreProductList = StoreProductDao.GetAll().ToList();
                }
                return _StoreProductList;
            }
        }

        /// <summary>
        /// Returns null when no product has this id.
        /// </summary>
        public StoreProduct GetStoreProduct(int storeProductId)
        {
            return StoreProductList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        public StoreProduct GetStoreProductByProductType(string productType)
        {
            return StoreProductList.FirstOrDefault(x => x.ProductType == productType);
        }

        public StoreProduct GetStoreProductByProductId(string productId)
        {
            // Uses First, so an unknown Sku throws InvalidOperationException instead of returning
            // null.
            return StoreProductList.First(x => x.Sku == productId);
        }

        [Preload]
        public List<StoreProductBundle> StoreProductBundleList
        {
            get
            {
                if (_StoreProductBundleList == null)
                {
                    _StoreProductBundleList = StoreProductBundleDao.GetAll().ToList();
                }
                return _StoreProductBundleList;
            }
        }

        /// <summary>
        /// Returns a new list of every reward row for the product. It is empty when the product has
        /// no rows.
        /// </summary>
        public List<StoreProductBundle> GetStoreProductBundleList(int storeProductId)
        {
            return StoreProductBundleList.Where(x => x.StoreProductId == storeProductId).ToList();
        }

        [Preload]
        public List<UserStoreProductBundle> UserStoreProductBundleList
        {
            get
            {
                if (_UserStoreProductBundleList == null)
                {
                    // Each row is linked to its StoreProduct while loading. The link is null when
                    // the product id is unknown, and GetAvailableUserStoreProductBundle filters
                    // those rows out.
                    _UserStoreProductBundleList = UserStoreProductBundleDao.GetAll().ToList();
                    foreach (var x in _UserStoreProductBundleList)
                    {
                        x.StoreProduct = GetStoreProduct(x.StoreProductId);
                    }
                }
                return _UserStoreProductBundleList;
            }
        }

        /// <summary>
        /// Creates a record for each "Bundle" product that has none yet, so calling this again adds
        /// only bundles that are new since the last call.
        /// </summary>
        public void InitAddAllUserStoreProductBundle()
        {
            foreach (var item in StoreProductList.Where(x => x.ProductType == "Bundle"))
            {
                StoreProduct storeProduct = item;
                if (UserStoreProductBundleList.Any(x => x.StoreProductId == storeProduct.StoreProductId))
                {
                    continue;
                }

                UserStoreProductBundle userStoreProductBundle = new UserStoreProductBundle
                {
                    StoreProductId = storeProduct.StoreProductId,
                    Purchased = false,
                    RemainTime = storeProduct.BundleDuration
                };
                // The row is persisted and also appended to the cached list, so later lookups see
                // it without reloading.
                UserStoreProductBundleDao.Create(userStoreProductBundle);
                UserStoreProductBundleList.Add(userStoreProductBundle);
                userStoreProductBundle.StoreProduct = GetStoreProduct(userStoreProductBundle.StoreProductId);
            }
        }

        /// <summary>
        /// Picks the first bundle that still has time, is unpurchased and has a known product, or
        /// null if none qualifies.
        /// </summary>
        public UserStoreProductBundle GetAvailableUserStoreProductBundle()
        {
            return UserStoreProductBundleList.FirstOrDefault(x => x.RemainTime > 0 && x.Purchased == false && x.StoreProduct != null);
        }

        public UserStoreProductBundle GetUserStoreProductBundle(int storeProductId)
        {
            return UserStoreProductBundleList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        /// <summary>
        /// Grants a bundle's rewards once. Purchased is set and saved before any reward is handed
        /// out, so a repeated call for the same product grants nothing.
        /// </summary>
        public void EarnUserStoreProductBundle(int storeProductId)
        {
            UserStoreProductBundle userStoreProductBundle = GetUserStoreProductBundle(storeProductId);
            if (userStoreProductBundle.Purchased == false)
            {
                userStoreProductBundle.Purchased = true;
                UserStoreProductBundleDao.Save(userStoreProductBundle);

                // Each reward row grants one thing, checked in this order: coin, learning, gem,
                // then trader, then decoration. A row matching none of these is ignored.
                foreach (var x in GetStoreProductBundleList(storeProductId))
                {
                    if (x.CurrencyType == "Coin")
                    {
                        EarnCoin(x.Amount);
                    }
                    else if (x.CurrencyType == "Learning")
                    {
                        EarnLearning(x.Amount);
                    }
                    else if (x.CurrencyType == "Gem")
                    {
                        EarnGem(x.Amount);
                    }
                    else if (x.TraderId > 0)
                    {
                        var traderData = GetUserTraderByTraderId(x.TraderId);
                        // A trader is granted only when its pre-created row exists and is not yet
                        // owned, so duplicates give nothing extra.
                        if (traderData != null && !traderData.IsOwned )
                        {
                            CreateUserTrader(GetTrader(x.TraderId));
                        }
                    }
                    else if (x.DecorationId > 0)
                    {
                        var decorationData = GetUserDecoration(x.DecorationId);
                        if (decorationData != null && decorationData.Owned == false)
                        {
                            decorationData.Owned = true;
                            UserDecorationDao.Save(decorationData);
                            // A newly owned decoration is also assigned into its decoration-type
                            // slot.
                            var decorationType = GetUserDecorationType(decorationData.Decoration.DecorationType);
                            AssignUserDecoration(decorationData, decorationType);
                        }
                    }
                }
            }
        }

        [Preload]
        public List<TraderConfig> TraderConfigList
        {
            get
            {
                if (_TraderConfigList == null)
                {
                    _TraderConfigList = TraderConfigDao.GetAll().ToList();
                }
                return _TraderConfigList;
            }
        }

        /// <summary>
        /// Picks the config whose ActiveTraderCount equals the number of active traders. With no
        /// exact match it falls back to the last list entry, which throws if the list is empty.
        /// </summary>
        public TraderConfig GetCurrentTraderConfig()
        {
            TraderConfig traderConfig = TraderConfigList.FirstOrDefault(x => x.ActiveTraderCount == ActiveUserTraderList.Count());
            return traderConfig != null ? traderConfig : TraderConfigList.Last();
        }

        [Preload]
        public List<TraderGetchaConfig> TraderGetchaConfigList
        {
            get
            {
                if (_TraderGetchaConfigList == null)
                {
                    _TraderGetchaConfigList = TraderGetchaConfigDao.GetAll().ToList();
                }
                return _TraderGetchaConfigList;
            }
        }

        /// <summary>
        /// Same exact-match-then-last rule, keyed on how many coin gachas the user has done.
        /// </summary>
        public TraderGetchaConfig GetCurrentTraderGetchaConfig()
        {
            TraderGetchaConfig traderGetchaConfig = TraderGetchaConfigList.FirstOrDefault(x => x.CoinGetchaCount == UserStats.TraderCoinGetchaCount);
            return traderGetchaConfig != null ? traderGetchaConfig : TraderGetchaConfigList.Last();
        }

        [Preload]
        public List<Trader> TraderList
        {
            get
            {
                if (_TraderList == null)
                {
                    // Traders marked with the "IOS" platform are left out of the catalogue
                    // entirely.
                    _TraderList = TraderDao.GetAll().Where(x => x.Platform != "IOS").ToList();
                }
                return _TraderList;
            }
        }

        public Trader GetTrader(int traderId)
        {
            return TraderList.FirstOrDefault(x => x.TraderId == traderId);
        }

        /// <summary>
        /// Shuffles by ordering on a random key and takes the first match. Returns null if no
        /// trader has the grade.
        /// </summary>
        public Trader GetRandomTrader(string traderGrade)
        {
            return TraderList.Where(x => x.TraderGrade == traderGrade).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        [Preload]
        public List<TraderUpgrade> TraderUpgradeList
        {
            get
            {
                if (_TraderUpgradeList == null)
                {
                    _TraderUpgradeList = TraderUpgradeDao.GetAll().ToList();
                }
                return _TraderUpgradeList;
            }
        }

        public TraderUpgrade GetTraderUpgrade(int traderRank, int level)
        {
            return TraderUpgradeList.FirstOrDefault(x => x.TraderRank == traderRank && x.Level == level);
        }

        /// <summary>
        /// Next upgrade is the row for level + 1 at the same rank. It is null at the top of the
        /// table.
        /// </summary>
        public TraderUpgrade GetNextTraderUpgrade(int traderRank, int level)
        {
            return GetTraderUpgrade(traderRank, level + 1);
        }

        [Preload]
        public ObservableCollection<UserTrader> UserTraderList
        {
            get
            {
                if (_UserTraderList == null)
                {
                    // The cache field is assigned before the loop, so nested reads of
                    // UserTraderList from the calls below, such as ActiveUserTraderList inside
                    // UpdateTraderNeverSleep, reach this same collection instead of loading again.
                    _UserTraderList = new ObservableCollection<UserTrader>(UserTraderDao.GetAll().ToList());
                    foreach (var x in _UserTraderList)
                    {
                        x.Trader = GetTrader(x.TraderId);
                        UpdateTraderInfo(x, x.Level);
                        UpdateTraderSkill(x);
                    }
                    UpdateTraderNeverSleep();
                }
                return _UserTraderList;
            }
        }

        /// <summary>
        /// Pre-creates an unowned row for every catalogue trader. Ownership later just flips
        /// IsOwned on these rows, which CreateUserTrader depends on.
        /// </summary>
        public void InitAddAllUserTrader()
        {
            foreach (var item in TraderList)
            {
                Trader trader = item;
                // Besides the "IOS" filter in TraderList, any non-empty platform other than
                // "Android" is also skipped here.
                if (!string.IsNullOrEmpty(trader.Platform) && trader.Platform != "Android")
                {
                    continue;
                }
                if (UserTraderList.Any(x => x.TraderId == trader.TraderId))
                {
                    continue;
                }

                UserTrader userTrader = new UserTrader
                {
                    TraderId = trader.TraderId,
                    IsOwned = false
                };
                UserTraderDao.Create(userTrader);

                UserTraderList.Add(userTrader);
                userTrader.Trader = trader;
                UpdateTraderInfo(userTrader, userTrader.Level);
                UpdateTraderSkill(userTrader);
            }
        }

        /// <summary>
        /// The flag is cached, so it must be recomputed whenever the active list or trader skills
        /// change, as CreateUserTrader does.
        /// </summary>
        public void UpdateTraderNeverSleep()
        {
            _TraderNeverSleep = ActiveUserTraderList.Any(x => x.TraderSkill != null && x.TraderSkill.SkillId == 218);
        }

        /// <summary>
        /// Walks owned traders that are not active, in list order, wrapping around. With A, B, C,
        /// the previous of A is C. For B, the reversed list C, B, A is skipped to B, then one
        /// further step gives A.
        /// </summary>
        public UserTrader GetPrevDismissUserTrader(UserTrader userTrader)
        {
            var orderUserTraderList = UserTraderList.Where(x => x.IsOwned).Except(ActiveUserTraderList);
            if (userTrader == orderUserTraderList.First())
            {
                return orderUserTraderList.Last();
            }
            return orderUserTraderList.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Mirror of GetPrevDismissUserTrader. Moving forward from the last entry wraps to the
        /// first.
        /// </summary>
        public UserTrader GetNextDismissUserTrader(UserTrader userTrader)
        {
            var orderUserTraderList = UserTraderList.Where(x => x.IsOwned).Except(ActiveUserTraderList);
            if (userTrader == orderUserTraderList.Last())
            {
                return orderUserTraderList.First();
            }

            return orderUserTraderList.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Owned traders that have a spot. The result is cached, so code that places a trader must
        /// add it here too, as CreateUserTrader does.
        /// </summary>
        public List<UserTrader> ActiveUserTraderList
        {
            get
            {
                if (_ActiveUserTraderList == null)
                {
                    _ActiveUserTraderList = UserTraderList.Where(x => GetUserTraderSpot(x) != null && x.IsOwned).ToList();
                }
                return _ActiveUserTraderList;
            }
        }

        public UserTrader GetPrevActiveUserTrader(UserTrader userTrader)
        {
            // Navigation order is by spot number rather than list order, wrapping at both ends.
            var orderUserTraderList = ActiveUserTraderList.OrderBy(x => GetUserTraderSpot(x).Spot);
            if (userTrader == orderUserTraderList.First())
            {
                return orderUserTraderList.Last();
            }
            return orderUserTraderList.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        public UserTrader GetNextActiveUserTrader(UserTrader userTrader)
        {
            var orderUserTraderList = ActiveUserTraderList.OrderBy(x => GetUserTraderSpot(x).Spot);
            if (userTrader == orderUserTraderList.Last())
            {
                return orderUserTraderList.First();
            }

            return orderUserTraderList.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        public bool HasUserTrader(int traderId)
        {
            return UserTraderList.Any(x => x.TraderId == traderId && x.IsOwned == true);
        }

        public UserTrader GetUserTrader(int userTraderId)
        {
            return UserTraderList.FirstOrDefault(x => x.UserTraderId == userTraderId);
        }

        /// <summary>
        /// Accuracy is additive: the buff is added to the trader's own value.
        /// </summary>
        public float GetTraderAccuracy(UserTrader userTrader)
        {
            return TraderAccuracyBuff(userTrader) + userTrader.Accuracy;
        }


        /// <summary>
        /// With the buff, earnings scale by 1 + buff. For example, 200 with a 0.25 buff gives 250.
        /// Without it, the raw EarnCoin is returned.
        /// </summary>
        public float GetTraderEarnCoin(UserTrader userTrader, bool withBuff = true)
        {
            if(withBuff)
            {
                return userTrader.EarnCoin * (1 + TraderEarnCoinBuff(userTrader));
            }
            else
            {
                return userTrader.EarnCoin;
            }
        }
        public UserTrader GetUserTraderByTraderId(int traderId)
        {
            return UserTraderList.FirstOrDefault(x => x.TraderId == traderId);
        }

        /// <summary>
        /// Resolves the spot to its UserTraderId and then looks the trader up by that id.
        /// </summary>
        public UserTrader GetUserTraderBySpot(int spot)
        {
            UserTraderSpot userTraderSpot = GetUserTraderSpot(spot);
            return GetUserTrader(userTraderSpot.UserTraderId);
        }

        public bool TraderNeverSleep
        {
            get
            {
                return _TraderNeverSleep;
            }
        }
        /// <summary>
        /// Turns a pre-created unowned row into an owned trader. It runs under
        /// _traderInvestmentLock and commits the unit of work only after every dependent value has
        /// been updated.
        /// </summary>
        public UserTrader CreateUserTrader(Trader trader)
        {
            lock (_traderInvestmentLock)
            {
                // The spot may be null when none is free. The trader is then owned but not placed,
                // and stays out of ActiveUserTraderList.
                UserTraderSpot userTraderSpot = GetFreshTraderSpot();
                // The existing row for this trader is reused, not created, so InitAddAllUserTrader
                // must have run first.
                UserTrader userTrader = GetUserTraderByTraderId(trader.TraderId);
                userTrader.ActionType = "Idle";
                userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
                // A new trader starts at level 1 with full earn timers and IsNew set.
                userTrader.Level = 1;
                userTrader.EarnCoinRemainTime = trader.EarnCoinPeriod;
                userTrader.EarnLearningRemainTime = trader.EarnLearningPeriod;
                userTrader.IsNew = true;
                userTrader.IsOwned = true;
                UserTraderDao.Save(userTrader);

                // Level and skill data are refreshed after the save so the in-memory object
                // reflects level 1.
                UpdateTraderInfo(userTrader, userTrader.Level);
                UpdateTraderSkill(userTrader);

                if (userTraderSpot != null)
                {
                    userTraderSpot.UserTrader = userTrader;
                    userTraderSpot.UserTraderId = userTrader.UserTraderId;
                    userTraderSpot.Show = true;
                    UserTraderSpotDao.Save(userTraderSpot);

                    // The cached active list is updated by hand because it is not rebuilt from
                    // UserTraderList.
                    ActiveUserTraderList.Add(userTrader);
                    UpdateTraderSkillAmount();
                }

                // Runs after the active list grows, so the sleep cooldown comes from the config
                // for the new active count.
                UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                UserDataDao.Save(UserData);

                // News is pushed only for the "Normal" and "Premium" grades.
                if (trader.TraderGrade == "Normal")
                {
                    PushNews("EarnNormalTrader", false, trader.TraderId);
                }
                else if (trader.TraderGrade == "Premium")
                {
                    PushNews("EarnPremiumTrader", false, trader.TraderId);
                }

                UpdateCurrentEarnCoin();
                UpdateTraderNeverSleep();

                // Acquiring the currently recommended trader puts the recommendation into
                // "Cooldown".
                if (trader.TraderId == UserRecommendTrader.TraderId)
                {
                    UpdateRecommendTraderAction("Cooldown");
                }

                // Police counts refresh only when no activations are required and the police
                // cooldown has fully run out.
                if(UserPolice.RequireActiveCount == 0 && UserPolice.ActionRemainTime == 0 && UserPolice.ActionType == "Cooldown")
                {
                    RefreshPoliceCount();
                }
                CommitUnitOfWork();

                return userTrader;
            }
        }

        /// <summary>
        /// A step of 1 buys the next upgrade in its own currency. Any other step tries to buy the
        /// whole step in coin at once, and otherwise falls back to buying as many single levels as
        /// the coin covers.
        /// </summary>
        public void UpgradeUserTrader(UserTrader userTrader, int step = 1)
        {
            int upgradeStep = step;
            if (upgradeStep == 1)
            {
                // The single-step path checks neither MaxLevel nor a valid next row. It relies on
                // NextTraderUpgrade being present.
                if (!CanSpendCurrency(userTrader.NextTraderUpgrade.UpgradeCurrencyType, userTrader.NextTraderUpgrade.UpgradeCurrencyCost))
                {
                    return;
                }
                SpendCurrency(userTrader.NextTraderUpgrade.UpgradeCurrencyType, userTrader.NextTraderUpgrade.UpgradeCurrencyCost);
                UpdateStatsAction("TraderUpgradeCoinSpent", userTrader.NextTraderUpgrade.UpgradeCurrencyCost);
            }
            else
            {
                // The bulk purchase costs StepUpgradeCoin and needs the target level to stay
                // within MaxLevel.
                if (userTrader.Level + upgradeStep <= userTrader.Trader.MaxLevel && CanSpendCurrency("Coin", userTrader.StepUpgradeCoin))
                {
                    SpendCurrency("Coin", userTrader.StepUpgradeCoin);
                }
                else
                {
                    // The fallback adds levels one at a time while an upgrade row exists, the
                    // level does not pass MaxLevel and the running total is affordable. For example,
                    // with costs 100 and 150 and 200 coin, it buys 1 level for 100.
                    int totalUpgradeCoin = 0;
                    // upgradeStep is reset because the fallback counts how many levels it can
                    // actually buy.
                    upgradeStep = 0;
                    TraderUpgrade nextTraderUpgrade = null;
                    while ((nextTraderUpgrade = GetTraderUpgrade(userTrader.Trader.TraderRank, userTrader.Level + upgradeStep + 1)) != null && userTrader.Level + upgradeStep + 1 <= userTrader.Trader.MaxLevel && UserData.UserCoin >= totalUpgradeCoin + nextTraderUpgrade.UpgradeCurrencyCost)
                    {
                        totalUpgradeCoin += (int)nextTraderUpgrade.UpgradeCurrencyCost;
                        upgradeStep++;
                    }
                    
                    // Coin is spent once for the running total, and only when at least one level
                    // was affordable.
                    if (upgradeStep > 0)
                    {
                        SpendCurrency("Coin", totalUpgradeCoin);
                    }
                }
            }
            
            // When nothing was bought, the trader is left untouched and not saved.
            if (upgradeStep > 0)
            {
                // Level info is updated to the target first. Level is then read back from
                // CurrentTraderUpgrade instead of being incremented directly.
                UpdateTraderInfo(userTrader, userTrader.Level + upgradeStep);
                UpdateAchievementAmount("TraderLevelUpCount", upgradeStep);
                userTrader.Level = userTrader.CurrentTraderUpgrade.Level;
                UserTraderDao.Save(userTrader);
            }
        }
    }
}
