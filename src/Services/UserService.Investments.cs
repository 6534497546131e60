/*
 * Runs the game's investment market: fixed investment definitions, price patterns, trader tables
 * and the user's own holdings. Each table is read from its DAO into a cached list the first time
 * it is accessed. Prices move in whole ChangePriceUnit steps between MinPrice and MaxPrice, and
 * the active pattern's Accuracy and ChangePriceBound steer each move. GetPlayerInvestmentPrice
 * makes one step, and RefreshPlayerInvestmentPrice moves a five-point chart history through it.
 * Buy and sell change lot counts, coins and the average buy price, and they keep the observable
 * owned list matched to LotCount under _playerInvestmentLock.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXNETEC.Models;
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using System;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region Player Investment
        /// <summary>
        /// Read from PlayerInvestmentDao on first access and cached in _PlayerInvestmentList. Later
        /// reads return the same list instance without calling the DAO again.
        /// </summary>
        [Preload]
        public List<PlayerInvestment> PlayerInvestmentList
        {
            get
            {
                if (_PlayerInvestmentList == null)
                {
                    _PlayerInvestmentList = PlayerInvestmentDao.GetAll().ToList();
                }
                return _PlayerInvestmentList;
            }
        }

        /// <summary>
        /// Scales the base MaxLot by the matching trading-license upgrade percent and truncates
        /// toward zero. For example, MaxLot 10 with an Amount of 25 gives 10 * 1.25 = 12.5, which
        /// is returned as 12. With no upgrade the base value comes back, and a type outside the
        /// three cases yields 0.
        /// </summary>
        public int GetMaxLot(PlayerInvestment playerInvestment)
        {
            switch(playerInvestment.InvestmentType)
            {
                // Each case string must match InvestmentType exactly, including letter case.
                case "Stock":
                    if (StockTradingLicense.CurrentSkillUpgrade != null)
                        return (int)(playerInvestment.MaxLot * (1f + StockTradingLicense.CurrentSkillUpgrade.Amount / 100f));
                    return playerInvestment.MaxLot;
                case "Artifact":
                    if (ArtifactTradingLicense.CurrentSkillUpgrade != null)
                        return (int)(playerInvestment.MaxLot * (1f + ArtifactTradingLicense.CurrentSkillUpgrade.Amount / 100f));
                    return playerInvestment.MaxLot;
                case "Bond":
                    if (BondTradingLicense.CurrentSkillUpgrade != null)
                        return (int)(playerInvestment.MaxLot * (1f + BondTradingLicense.CurrentSkillUpgrade.Amount / 100f));
                    return playerInvestment.MaxLot;
            }
            return 0;
        }
        
        /// <summary>
        /// Linear search that returns null when no definition has the id.
        /// </summary>
        public PlayerInvestment GetPlayerInvestment(int playerInvestmentId)
        {
            return PlayerInvestmentList.FirstOrDefault(x => x.PlayerInvestmentId == playerInvestmentId);
        }

        /// <summary>
        /// Gives each matching definition one random sort key and takes the first, so every
        /// candidate has the same chance. Returns null when the type has no definitions.
        /// </summary>
        public PlayerInvestment GetRandomPlayerInvestment(string investmentType)
        {
            return PlayerInvestmentList.Where(x => x.InvestmentType == investmentType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        /// <summary>
        /// Makes one price step. A previousPrice of 0 means there is no history, so a fresh grid
        /// price is drawn. Otherwise the price moves up with probability Accuracy and down the rest
        /// of the time, in whole units, limited by ChangePriceBound and the price range. Every step
        /// except the first uses up one count of the current pattern.
        /// </summary>
        public float GetPlayerInvestmentPrice(UserPlayerInvestment userPlayerInvestment, float previousPrice = 0)
        {
            PlayerInvestment playerInvestment = userPlayerInvestment.PlayerInvestment;
            // This check only logs, and the calculation goes on with the reversed range.
            if (playerInvestment.MinPrice > playerInvestment.MaxPrice)
            {
                Debug.LogWarning("player investment price min > max!");
            }
            
            // A new pattern is picked once the current one has used all its steps; when there is a
            // previous pattern, the pick excludes it so the same pattern does not repeat back to
            // back, unless it is the investment's only pattern.
            if (userPlayerInvestment.PlayerInvestmentPattern == null || userPlayerInvestment.RemainPatternCount == 0)
            {
                // If the picker finds no different pattern it returns null, and the
                // null-coalescing fallback keeps the current pattern, whose count is then refilled
                // below.
                PlayerInvestmentPattern playerInvestmentPattern = GetPlayerInvestmentPattern(playerInvestment, userPlayerInvestment.PlayerInvestmentPattern) ?? userPlayerInvestment.PlayerInvestmentPattern;
                if (playerInvestmentPattern == null)
                {
                    Debug.Log("null");
                }
                userPlayerInvestment.PlayerInvestmentPattern = playerInvestmentPattern;
                // CurrentPattern holds the pattern number, and the load path uses it to find the
                // active pattern again.
                userPlayerInvestment.CurrentPattern = playerInvestmentPattern.Pattern;
                userPlayerInvestment.RemainPatternCount = playerInvestmentPattern.Count;
            }

            float result = 0;
            // One value, drawn before the branch, decides the direction. Random.value lies in [0,
            // 1], so an Accuracy of 1 always takes the upward branch.
            float randomValue = UnityEngine.Random.value;
            if (previousPrice == 0)
            {
                // Picks a random point on the grid. For example, MinPrice 10, MaxPrice 20 and unit
                // 2 give (20 - 10) / 2 = 5, and the int Range(0, 6) returns 0 to 5, so the price
                // is one of 10, 12, ..., 20. This path returns before RemainPatternCount is
                // decremented.
                return UnityEngine.Random.Range(0, (int)((playerInvestment.MaxPrice - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit + playerInvestment.MinPrice;
            }
            else if (randomValue <= userPlayerInvestment.PlayerInvestmentPattern.Accuracy)
            {
                // At the ceiling there is no room to rise, so the price stays the same, but the
                // step still counts against the pattern.
                if (previousPrice == playerInvestment.MaxPrice)
                {
                    result = previousPrice;
                }
                else
                {
                    // Moves up 0 to k units, where k is the smaller of the headroom and the bound.
                    // For example, previous 16, max 20, unit 2 and bound 3 give min(4, 6) / 2 = 2,
                    // and Range(0, 3) returns 0 to 2, so the result is 16, 18 or 20. A draw of 0
                    // leaves the price unchanged.
                    result = previousPrice + UnityEngine.Random.Range(0, (int)(Mathf.Min(playerInvestment.MaxPrice - previousPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            else
            {
                // At the floor the price stays the same instead of falling.
                if (previousPrice == playerInvestment.MinPrice)
                {
                    result = previousPrice;
                }
                else
                {
                    // The range starts at 1, so a downward move always drops at least one unit.
                    // For example, previous 16, min 10, unit 2 and bound 3 give min(6, 6) / 2 = 3,
                    // and Range(1, 4) returns 1 to 3, so the result is 14, 12 or 10.
                    result = previousPrice - UnityEngine.Random.Range(1, (int)(Mathf.Min(previousPrice - playerInvestment.MinPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            return result;
            
        }

        /// <summary>
        /// On first read, each stored holding is linked to its definition, to its active pattern
        /// (found by investment id and the saved CurrentPattern number) and to its pending news
        /// through GetNews. Reading this list first therefore also loads PlayerInvestmentList and
        /// PlayerInvestmentPatternList.
        /// </summary>
        [Preload]
        public List<UserPlayerInvestment> UserPlayerInvestmentList
        {
            get
            {
                if (_UserPlayerInvestmentList == null)
                {
                    _UserPlayerInvestmentList = UserPlayerInvestmentDao.GetAll().ToList();
                    foreach(UserPlayerInvestment userInvestment in _UserPlayerInvestmentList)
                    {
                        userInvestment.PlayerInvestment = GetPlayerInvestment(userInvestment.InvestmentId);
                        userInvestment.PlayerInvestmentPattern = GetPlayerInvestmentPattern(userInvestment.InvestmentId, userInvestment.CurrentPattern);
                        userInvestment.News = GetNews(userInvestment.NewsId);
                    }
                }
                return _UserPlayerInvestmentList;
            }
        }

        /// <summary>
        /// Steps backward through the unlocked holdings of the same type, ordered by
        /// UnlockCurrencyAmount, and wraps from the first to the last. With A(0), B(100), C(500),
        /// the previous of A is C. The previous of C reverses the list to C, B, A, skips to C,
        /// skips one more and returns B. The wrap test compares references, while the walk matches
        /// on InvestmentId.
        /// </summary>
        public UserPlayerInvestment GetPrevUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var query = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType).OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            if (userPlayerInvestment == query.First())
                return query.Last();

            return query.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        /// <summary>
        /// Uses the same ordering as the backward lookup and wraps from the last to the first. With
        /// A(0), B(100), C(500), the next of C is A and the next of A is B.
        /// </summary>
        public UserPlayerInvestment GetNextUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var query = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType).OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            if (userPlayerInvestment == query.Last())
                return query.First();

            return query.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        /// <summary>
        /// Built once from the holdings with LotCount above 0, then kept up to date by Buy and Sell
        /// rather than rebuilt. As an ObservableCollection, it raises CollectionChanged for
        /// listeners on each add and remove.
        /// </summary>
        public ObservableCollection<UserPlayerInvestment> OwnedPlayerInvestmentList
        {
            get
            {
                if (_OwnedPlayerInvestmentList == null)
                {
                    _OwnedPlayerInvestmentList = new ObservableCollection<UserPlayerInvestment>(UserPlayerInvestmentList.Where(x => x.LotCount > 0).ToList());
                }
                return _OwnedPlayerInvestmentList;
            }
        }

        /// <summary>
        /// Same wrap-around walk as the type-filtered version, but over the owned list in the order
        /// items were added, across every investment type.
        /// </summary>
        public UserPlayerInvestment GetPrevOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            if (userPlayerInvestment == OwnedPlayerInvestmentList.First())
                return OwnedPlayerInvestmentList.Last();

            return OwnedPlayerInvestmentList.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        /// <summary>
        /// Wraps from the last owned holding back to the first.
        /// </summary>
        public UserPlayerInvestment GetNextOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            if (userPlayerInvestment == OwnedPlayerInvestmentList.Last())
                return OwnedPlayerInvestmentList.First();

            return OwnedPlayerInvestmentList.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        /// <summary>
        /// Resets the three totals and rebuilds them under the lock, so totals from an earlier call
        /// never carry over.
        /// </summary>
        public void UpdatePlayerInvestmentValue(ref long bondValue, ref long artifactValue, ref long stockValue)
        {
            lock (_playerInvestmentLock)
            {
                bondValue = 0;
                artifactValue = 0;
                stockValue = 0;
                foreach (var ownedPlayerInvestment in OwnedPlayerInvestmentList)
                {
                    // Truncated to long for each holding before summing. For example, price 12.5
                    // with Lot 100 and 3 lots gives 3750. Types outside the three cases are left
                    // out of every total.
                    long value = (long)(ownedPlayerInvestment.CurrentPrice * ownedPlayerInvestment.PlayerInvestment.Lot * ownedPlayerInvestment.LotCount);
                    switch (ownedPlayerInvestment.PlayerInvestment.InvestmentType)
                    {
                        case "Bond":
                            bondValue += value;
                            break;
                        case "Artifact":
                            artifactValue += value;
                            break;
                        case "Stock":
                            stockValue += value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no holding exists for the id; the initializer below uses this to find
        /// missing rows.
        /// </summary>
        public UserPlayerInvestment GetUserPlayerInvestment(int investmentId)
        {
            return UserPlayerInvestmentList.FirstOrDefault(x => x.InvestmentId == investmentId);
        }

        /// <summary>
        /// Creates a holding only for definitions that have none, so calling it again adds no
        /// duplicates. Definitions with an unlock cost of 0 start unlocked.
        /// </summary>
        public void InitAddAllPlayerInvestment()
        {
            foreach(var playerInvestment in PlayerInvestmentList)
            {
                var userPlayerInvestment = GetUserPlayerInvestment(playerInvestment.PlayerInvestmentId);
                if (userPlayerInvestment == null)
                {
                    userPlayerInvestment = new UserPlayerInvestment()
                    {
                        PlayerInvestment = playerInvestment,
                        InvestmentId = playerInvestment.PlayerInvestmentId,
                        LotCount = 0,
                        BuyPrice = 0,
                        RemainRefreshTime = playerInvestment.InvestmentRefreshTime,
                        PlayerInvestmentPattern = null,
                        CurrentPattern = 0,
                        RemainPatternCount = 0,
                        Unlocked = playerInvestment.UnlockCurrencyAmount == 0
                    };
                    // The row is created before its prices are generated and saved afterwards.
                    // GetPlayerInvestmentPrice needs PlayerInvestment set, and it fills in the
                    // pattern fields on its first call.
                    UserPlayerInvestmentDao.Create(userPlayerInvestment);

                    // Builds a five-point history. The first call draws a fresh grid price, and
                    // each later call walks one step from the point before it, ending at
                    // CurrentPrice. Those four walk steps use up pattern counts.
                    userPlayerInvestment.ChartPrice1 = GetPlayerInvestmentPrice(userPlayerInvestment);
                    userPlayerInvestment.ChartPrice2 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice1);
                    userPlayerInvestment.ChartPrice3 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice2);
                    userPlayerInvestment.ChartPrice4 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice3);
                    userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice4);

                    UserPlayerInvestmentDao.Save(userPlayerInvestment);
                    // Added to the cached list so later lookups in this loop and elsewhere find
                    // the new row.
                    UserPlayerInvestmentList.Add(userPlayerInvestment);
                }
            }
        }

        /// <summary>
        /// Moves the price forward refreshCount times. Each pass shifts ChartPrice1 to ChartPrice4
        /// left by one and writes a new CurrentPrice. A count of 0 or less skips the loop but still
        /// resets the timer and saves.
        /// </summary>
        public void RefreshPlayerInvestmentPrice(UserPlayerInvestment userPlayerInvestment, int refreshCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                for (int i=refreshCount; i>0; i--)
                {
                    userPlayerInvestment.ChartPrice1 = userPlayerInvestment.ChartPrice2;
                    userPlayerInvestment.ChartPrice2 = userPlayerInvestment.ChartPrice3;
                    userPlayerInvestment.ChartPrice3 = userPlayerInvestment.ChartPrice4;
                    userPlayerInvestment.ChartPrice4 = userPlayerInvestment.CurrentPrice;

                    // Pending news replaces the random step for one pass, moving the price by
                    // PriceChangeFactor units, capped at MaxPrice or floored at MinPrice. For
                    // example, price 16, factor 3, unit 2 and max 20 give min(20, 22) = 20. The
                    // news is then cleared, so any later passes use the random walk, and a factor
                    // of 0 takes the floor branch.
                    if (userPlayerInvestment.News != null)
                    {
                        if (userPlayerInvestment.News.PriceChangeFactor > 0)
                            userPlayerInvestment.CurrentPrice = Mathf.Min(userPlayerInvestment.PlayerInvestment.MaxPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);
                        else
                            userPlayerInvestment.CurrentPrice = Mathf.Max(userPlayerInvestment.PlayerInvestment.MinPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);

                        userPlayerInvestment.News = null;
                        userPlayerInvestment.NewsId = 0;
                    }
                    else
                        userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice4);
                }
                // Reset once after all passes, not on each pass.
                userPlayerInvestment.RemainRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;

                UserPlayerInvestmentDao.Save(userPlayerInvestment);
            }
        }

        public bool CanUnlockPlayerInvestment(string investmentType)
        {
            // True if at least one locked investment of this type is affordable in its
            // UnlockCurrencyType.
            return UserPlayerInvestmentList.Any(x => x.PlayerInvestment.InvestmentType == investmentType && !x.Unlocked && CanSpendCurrency(x.PlayerInvestment.UnlockCurrencyType, x.PlayerInvestment.UnlockCurrencyAmount));
        }

        /// <summary>
        /// Affordability is checked by CanUnlockPlayerInvestment, not here. This spends the unlock
        /// cost, saves the unlocked flag and pushes an unlock news entry carrying the definition
        /// id.
        /// </summary>
        public void UnlockPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            lock (_playerInvestmentLock)
            {
                SpendCurrency(userPlayerInvestment.PlayerInvestment.UnlockCurrencyType, userPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);
                userPlayerInvestment.Unlocked = true;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                PushNews("UnlockPlayerInvestment", false, 0, userPlayerInvestment.PlayerInvestment.PlayerInvestmentId);
            }
        }

        /// <summary>
        /// Caps the request at the remaining capacity: maxLot 15 with 12 owned and a request for 5
        /// buys 3. The coins spent are CurrentPrice * Lot * actual lots, truncated to long.
        /// </summary>
        public void BuyPlayerInvestment(UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                int maxLot = GetMaxLot(userPlayerInvestment.PlayerInvestment);
                int actualLotCount = lotCount <= (maxLot - userPlayerInvestment.LotCount) ? lotCount : (maxLot - userPlayerInvestment.LotCount);
                SpendCoin((long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * actualLotCount));
                // BuyPrice holds a lot-weighted average. With BuyPrice 10 on 4 lots, buying 2 at
                // 16 gives (10 * 4 + 16 * 2) / 6 = 12. A BuyPrice of 0 counts as no earlier
                // purchase and takes the current price.
                if (userPlayerInvestment.BuyPrice == 0)
                    userPlayerInvestment.BuyPrice = userPlayerInvestment.CurrentPrice;
                else if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice)
                {
                    userPlayerInvestment.BuyPrice = (userPlayerInvestment.BuyPrice * userPlayerInvestment.LotCount + userPlayerInvestment.CurrentPrice * actualLotCount) / (userPlayerInvestment.LotCount + actualLotCount);
                }
                userPlayerInvestment.LotCount += actualLotCount;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                // Added to the owned list only on first ownership, and the check is by id, so a
                // holding appears once.
                if (userPlayerInvestment.LotCount > 0 && !OwnedPlayerInvestmentList.Any(x => x.InvestmentId == userPlayerInvestment.InvestmentId))
                    OwnedPlayerInvestmentList.Add(userPlayerInvestment);
            }
        }

        /// <summary>
        /// Caps the sale at the lots held and pays out CurrentPrice * Lot * lots. When no lots
        /// remain, the holding is removed from the owned list.
        /// </summary>
        public void SellPlayerInvestment(UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                int actualLotCount = lotCount <= userPlayerInvestment.LotCount ? lotCount : userPlayerInvestment.LotCount;
                long revenue = (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * actualLotCount);
                // Sell-count statistics are recorded, by number of lots sold, only when the sale
                // price differs from the average buy price.
                if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice)
                {
                    switch (userPlayerInvestment.PlayerInvestment.InvestmentType)
                    {
                        case "Bond":
                            UpdateStatsAction("BondSellCount", actualLotCount);
                            break;
                        case "Artifact":
                            UpdateStatsAction("ArtifactSellCount", actualLotCount);
                            break;
                        case "Stock":
                            UpdateStatsAction("StockSellCount", actualLotCount);
                            break;
                    }
                }
                EarnCoin(revenue, false);
                userPlayerInvestment.LotCount -= actualLotCount;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                // Receives the gross revenue of this sale, not the gain over BuyPrice.
                CheckUpdateMaxProfit(revenue);
                if (userPlayerInvestment.LotCount == 0 && OwnedPlayerInvestmentList.Any(x => x.InvestmentId == userPlayerInvestment.InvestmentId))
                    OwnedPlayerInvestmentList.Remove(userPlayerInvestment);
            }
        }

        /// <summary>
        /// Sums every holding that has lots, of any type and without the lock, using the same
        /// truncated price * Lot * LotCount value as UpdatePlayerInvestmentValue.
        /// </summary>
        public long GetTotalPlayerInvestmentValue()
        {
            long value = 0;
            foreach(var userInvestment in UserPlayerInvestmentList)
            {
                if (userInvestment.LotCount > 0)
                    value += (long)(userInvestment.CurrentPrice * userInvestment.PlayerInvestment.Lot * userInvestment.LotCount);
            }
            return value;
        }
        #endregion

        #region Player Investment Pattern
        /// <summary>
        /// Cached after the first DAO read, like the other tables in this class.
        /// </summary>
        [Preload]
        public List<PlayerInvestmentPattern> PlayerInvestmentPatternList
        {
            get
            {
                if (_PlayerInvestmentPatternList == null)
                {
                    _PlayerInvestmentPatternList = PlayerInvestmentPatternDao.GetAll().ToList();
                }
                return _PlayerInvestmentPatternList;
            }
        }

        /// <summary>
        /// Picks at random among the investment's patterns, each with an equal chance; when
        /// prevPattern is given, that pattern is excluded by id.
        /// </summary>
        public PlayerInvestmentPattern GetPlayerInvestmentPattern(PlayerInvestment playerInvestment, PlayerInvestmentPattern prevPattern)
        {
            // Returns null when no pattern other than prevPattern exists for this investment; the
            // price step then keeps prevPattern.
            if (prevPattern != null)
                return PlayerInvestmentPatternList.
                    Where(x => x.InvestmentId == playerInvestment.PlayerInvestmentId && x.PlayerInvestmentPatternId != prevPattern.PlayerInvestmentPatternId).
                    OrderBy(x => UnityEngine.Random.value).
                    FirstOrDefault();
            return PlayerInvestmentPatternList.
                Where(x => x.InvestmentId == playerInvestment.PlayerInvestmentId).
                OrderBy(x => UnityEngine.Random.value).
                FirstOrDefault();
        }

        /// <summary>
        /// Finds a pattern by its number within one investment, which lets the saved CurrentPattern
        /// restore the active pattern. Returns null when nothing matches.
        /// </summary>
        public PlayerInvestmentPattern GetPlayerInvestmentPattern(int investmentId, int pattern)
        {
            return PlayerInvestmentPatternList.FirstOrDefault(x => x.InvestmentId == investmentId && x.Pattern == pattern);
        }
        #endregion

        #region User Investment Record
        [Preload]
        public List<UserInvestmentRecord> UserInvestmentRecordList
        {
            get
            {
                if (_UserInvestmentRecordList == null)
                {
                    _UserInvestmentRecordList = UserInvestmentRecordDao.GetAll().ToList();
                }
                return _UserInvestmentRecordList;
            }
        }
        /// <summary>
        /// Get-or-create: a record missing for the type is created with SellCount 0, saved and
        /// cached, so the result is never null.
        /// </summary>
        public UserInvestmentRecord GetUserInvestmentRecord(string investmentType)
        {
            UserInvestmentRecord userInvestmentRecord = UserInvestmentRecordList.FirstOrDefault(x => x.InvestmentType == investmentType);
            if (userInvestmentRecord == null)
            {
                userInvestmentRecord = new UserInvestmentRecord() { InvestmentType = investmentType, SellCount = 0 };
                UserInvestmentRecordDao.Create(userInvestmentRecord);
                UserInvestmentRecordList.Add(userInvestmentRecord);
            }
            return userInvestmentRecord;
        }

        /// <summary>
        /// Adds one to the per-type sell count and saves it, creating the record first if needed.
        /// </summary>
        public void UpdateUserInvestmentRecord(string investmentType)
        {
            var userInvestmentRecord = GetUserInvestmentRecord(investmentType);
            userInvestmentRecord.SellCount++;
            UserInvestmentRecordDao.Save(userInvestmentRecord);
        }
        #endregion

        #region Trader Investment Config
        [Preload]
        public List<TraderInvestmentConfig> TraderInvestmentConfigList
        {
            get
            {
                if (_TraderInvestmentConfigList == null)
                {
                    _TraderInvestmentConfigList = TraderInvestmentConfigDao.GetAll().ToList();
                }
                return _TraderInvestmentConfigList;
            }
        }
        /// <summary>
        /// Returns null when no config has the id.
        /// </summary>
        public TraderInvestmentConfig GetTraderInvestmentConfig(int traderInvestmentConfigId)
        {
            return TraderInvestmentConfigList.FirstOrDefault(x => x.TraderInvestmentConfigId == traderInvestmentConfigId);
        }
        #endregion

        #region Trader Investment
        [Preload]
        public List<TraderInvestment> TraderInvestmentList
        {
            get
            {
                if (_TraderInvestmentList == null)
                {
                    _TraderInvestmentList = TraderInvestmentDao.GetAll().ToList();
                }
                return _TraderInvestmentList;
            }
        }
        public TraderInvestment GetTraderInvestment(int traderInvestmentId)
        {
            return TraderInvestmentList.FirstOrDefault(x => x.TraderInvestmentId == traderInvestmentId);
        }
        /// <summary>
        /// Coin purchases are checked against Lot * MinPrice, while Gem purchases are checked
        /// against Lot * MaxPrice. Any other currency type returns false.
        /// </summary>
        public bool CanBuyTraderInvestment(TraderInvestment traderInvestment)
        {
            if (traderInvestment.CurrencyType == "Coin" && UserData.UserCoin >= traderInvestment.Lot * traderInvestment.MinPrice)
                return true;
            else if (traderInvestment.CurrencyType == "Gem" && UserData.UserGem >= traderInvestment.Lot * traderInvestment.MaxPrice)
                return true;
            return false;
        }

        /// <summary>
        /// Same grid draw as the first player price: a random multiple of unit from min up to max.
        /// For example, min 5, max 8 and unit 1 give Range(0, 4), so the price is 5, 6, 7 or 8. A
        /// reversed range is only logged.
        /// </summary>
        public float GetTraderInvestmentPrice(float min, float max, float unit)
        {
            if (min > max)
            {
                Debug.LogWarning("trader investment price min > max!");
            }

            return UnityEngine.Random.Range(0, (int)((max - min) / unit) + 1) * unit + min;
        }
        #endregion

        #region User Trader Investment
        /// <summary>
        /// Links each stored trader row to its TraderInvestment and TraderInvestmentConfig by id; a
        /// link stays null when its id is not found.
        /// </summary>
        [Preload]
        public List<UserTraderInvestment> UserTraderInvestmentList
        {
            get
            {
                if (_UserTraderInvestmentList == null)
                {
                    _UserTraderInvestmentList = UserTraderInvestmentDao.GetAll().ToList();
                    foreach (UserTraderInvestment userTraderInvestment in _UserTraderInvestmentList)
                    {
                        userTraderInvestment.TraderInvestment = GetTraderInvestment(userTraderInvestment.TraderInvestmentId);
                        userTraderInvestment.TraderInvestmentConfig = GetTraderInvestmentConfig(userTraderInvestment.TraderInvestmentConfigId);
                    }
                }
                return _UserTraderInvestmentList;
            }
        }
        /// <summary>
        /// Makes sure a row exists for each spot numbered 1 through GeneralConfig.MaxTraderSpot.
        /// Existing spots are left alone, and new rows start with ActionType "None".
        /// </summary>
        public void InitAddAllTraderInvestment()
        {
            for (int i = 1; i <= GeneralConfig.MaxTraderSpot; i++)
            {
                var userTraderInvestment = GetUserTraderInvestmentBySpot(i);
                if (userTraderInvestment == null)
                {
                    userTraderInvestment = new UserTraderInvestment()
                    {
                        Spot = i,
                        ActionType = "None"
                    };
                    UserTraderInvestmentDao.Create(userTraderInvestment);
                    UserTraderInvestmentList.Add(userTraderInvestment);
                }
            }
            
        }
        /// <summary>
        /// Returns the first row for the spot, or null if there is none.
        /// </summary>
        public UserTraderInvestment GetUserTraderInvestmentBySpot(int spot)
        {
            return UserTraderInvestmentList.FirstOrDefault(x => x.Spot == spot);
        }

        #endregion
    }
}
