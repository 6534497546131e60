/*
 * Moves user stats between business objects and SQLite rows through one static row cache keyed by
 * id, shared by every caller of the class. GetAll reads every row, rebuilds the cache from them
 * and returns lazily built business copies. Create and Save both push a business object through
 * Map, which reuses the cached row for a known id. So an id should reach the cache, through GetAll
 * or Create, before Save is called on it.
 */
using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_stats rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserStatsDao
    {
        /// <summary>
        /// Keyed by UserStatsId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserStats> _dbObjectDictionary = new Dictionary<int, UserStats>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserStats Map(IXNETEC.Business.UserStats userStats)
        {
            // An id found in the cache overwrites that cached row in place, so any other holder of
            // the row object sees these new values at once.
            var result = _dbObjectDictionary.ContainsKey(userStats.UserStatsId) ? _dbObjectDictionary[userStats.UserStatsId] : new UserStats();
            // The id is copied as well, so a fresh row carries the business object's id into
            // Create.
            result.UserStatsId = userStats.UserStatsId;
            // Each column is copied by hand; a new column needs a line here and one in the reverse
            // Map, or its value is lost on save or on load.
            result.Tutorial = userStats.Tutorial;
            result.Retained = userStats.Retained;
            result.Paid = userStats.Paid;
            result.GemsBought = userStats.GemsBought;
            result.MailWithVideoGems = userStats.MailWithVideoGems;
            result.MailWithoutVideoGems = userStats.MailWithoutVideoGems;
            result.InvestorGems = userStats.InvestorGems;
            result.AchievementGems = userStats.AchievementGems;
            result.MakeItRainGemSpent = userStats.MakeItRainGemSpent;
            result.PowerOfHoldingGemSpent = userStats.PowerOfHoldingGemSpent;
            result.SkillRefreshGemSpent = userStats.SkillRefreshGemSpent;
            result.DecorationCoinSpent = userStats.DecorationCoinSpent;
            result.DecorationGemSpent = userStats.DecorationGemSpent;
            result.TraderCoinProfit = userStats.TraderCoinProfit;
            result.TraderCoinLoss = userStats.TraderCoinLoss;
            result.TraderGemProfit = userStats.TraderGemProfit;
            result.TraderGemLoss = userStats.TraderGemLoss;
            result.TraderUpgradeCoinsSpent = userStats.TraderUpgradeCoinsSpent;
            result.InvestorSuccessCount = userStats.InvestorSuccessCount;
            result.InvestorFailCount = userStats.InvestorFailCount;
            result.BondSellCount = userStats.BondSellCount;
            result.ArtifactSellCount = userStats.ArtifactSellCount;
            result.StockSellCount = userStats.StockSellCount;
            result.TraderCoinGetchaCount = userStats.TraderCoinGetchaCount;
            result.TraderGemGetchaCount = userStats.TraderGemGetchaCount;
            result.TraderCoinDuplicateCount = userStats.TraderCoinDuplicateCount;
            result.TraderGemDuplicateCount = userStats.TraderGemDuplicateCount;
            result.VideoViews = userStats.VideoViews;
            result.NoPayLeaveCount = userStats.NoPayLeaveCount;
            result.RecoverGemCount = userStats.RecoverGemCount;
            result.RecommendTraderGemCount = userStats.RecommendTraderGemCount;
            return result;
        }

        /// <summary>
        /// Builds a new business object on every call with no link back to the row, so changes to
        /// it reach the row only through Save.
        /// </summary>
        static IXNETEC.Business.UserStats Map(IXNETEC.Models.DB.UserStats userStats)
        {
            // Copies the same fields as the forward Map, in the same order, so the two stay easy
            // to compare.
            return new IXNETEC.Business.UserStats
            {
                UserStatsId = userStats.UserStatsId,
                Tutorial = userStats.Tutorial,
                Retained = userStats.Retained,
                Paid = userStats.Paid,
                GemsBought = userStats.GemsBought,
                MailWithVideoGems = userStats.MailWithVideoGems,
                MailWithoutVideoGems = userStats.MailWithoutVideoGems,
                InvestorGems = userStats.InvestorGems,
                AchievementGems = userStats.AchievementGems,
                MakeItRainGemSpent = userStats.MakeItRainGemSpent,
                PowerOfHoldingGemSpent = userStats.PowerOfHoldingGemSpent,
                SkillRefreshGemSpent = userStats.SkillRefreshGemSpent,
                DecorationCoinSpent = userStats.DecorationCoinSpent,
                DecorationGemSpent = userStats.DecorationGemSpent,
                TraderCoinProfit = userStats.TraderCoinProfit,
                TraderCoinLoss = userStats.TraderCoinLoss,
                TraderGemProfit = userStats.TraderGemProfit,
                TraderGemLoss = userStats.TraderGemLoss,
                TraderUpgradeCoinsSpent = userStats.TraderUpgradeCoinsSpent,
                InvestorSuccessCount = userStats.InvestorSuccessCount,
                InvestorFailCount = userStats.InvestorFailCount,
                BondSellCount = userStats.BondSellCount,
                ArtifactSellCount = userStats.ArtifactSellCount,
                StockSellCount = userStats.StockSellCount,
                TraderCoinGetchaCount = userStats.TraderCoinGetchaCount,
                TraderGemGetchaCount = userStats.TraderGemGetchaCount,
                TraderCoinDuplicateCount = userStats.TraderCoinDuplicateCount,
                TraderGemDuplicateCount = userStats.TraderGemDuplicateCount,
                VideoViews = userStats.VideoViews,
                NoPayLeaveCount = userStats.NoPayLeaveCount,
                RecoverGemCount = userStats.RecoverGemCount,
                RecommendTraderGemCount = userStats.RecommendTraderGemCount
            };
        }

        public static IEnumerable<IXNETEC.Business.UserStats> GetAll()
        {
            // ToList runs the query now, so the rows and the cache exist before the caller
            // enumerates anything.
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserStats>().ToList();
            // The whole cache is swapped, so rows cached by earlier Create calls are dropped
            // unless they come back in this read; ToDictionary throws if two rows share a
            // UserStatsId.
            _dbObjectDictionary = rows.ToDictionary(x => x.UserStatsId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserStats userStats)
        {
            // Map runs first, so an object whose id is already cached reuses that row, and the Add
            // below then throws because the key exists.
            var obj = Map(userStats);
            obj.Create();
            // The key is read after obj.Create, because the cache must hold the id the row has
            // once it is inserted.
            _dbObjectDictionary.Add(obj.UserStatsId, obj);

            // The id is written back last, so the business object and the cache key agree and a
            // later Save maps onto the same row.
            userStats.UserStatsId = obj.UserStatsId;
        }

        public static void Save(this IXNETEC.Business.UserStats userStats)
        {
            // An id missing from the cache gets a new row object here that is saved but never
            // cached, so each later Save builds yet another row object.
            Map(userStats).Save();
        }

        #endregion
    }
}
