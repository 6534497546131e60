using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_player_investment rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserPlayerInvestmentDao
    {
        /// <summary>
        /// Keyed by UserPlayerInvestmentId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserPlayerInvestment> _dbObjectDictionary = new Dictionary<int, UserPlayerInvestment>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserPlayerInvestment Map(IXNETEC.Business.UserPlayerInvestment userPlayerInvestment)
        {
            var result = _dbObjectDictionary.ContainsKey(userPlayerInvestment.UserPlayerInvestmentId) ? _dbObjectDictionary[userPlayerInvestment.UserPlayerInvestmentId] : new UserPlayerInvestment();
            result.UserPlayerInvestmentId = userPlayerInvestment.UserPlayerInvestmentId;
            result.InvestmentId = userPlayerInvestment.InvestmentId;
            result.LotCount = userPlayerInvestment.LotCount;
            result.BuyPrice = userPlayerInvestment.BuyPrice;
            result.ChartPrice1 = userPlayerInvestment.ChartPrice1;
            result.ChartPrice2 = userPlayerInvestment.ChartPrice2;
            result.ChartPrice3 = userPlayerInvestment.ChartPrice3;
            result.ChartPrice4 = userPlayerInvestment.ChartPrice4;
            result.CurrentPrice = userPlayerInvestment.CurrentPrice;
            result.RemainRefreshTime = userPlayerInvestment.RemainRefreshTime;
            result.CurrentPattern = userPlayerInvestment.CurrentPattern;
            result.RemainPatternCount = userPlayerInvestment.RemainPatternCount;
            result.Unlocked = userPlayerInvestment.Unlocked;
            result.NewsId = userPlayerInvestment.NewsId;
            return result;
        }

        static IXNETEC.Business.UserPlayerInvestment Map(IXNETEC.Models.DB.UserPlayerInvestment userPlayerInvestment)
        {
            return new IXNETEC.Business.UserPlayerInvestment
            {
                UserPlayerInvestmentId = userPlayerInvestment.UserPlayerInvestmentId,
                InvestmentId = userPlayerInvestment.InvestmentId,
                LotCount = userPlayerInvestment.LotCount,
                BuyPrice = userPlayerInvestment.BuyPrice,
                ChartPrice1 = userPlayerInvestment.ChartPrice1,
                ChartPrice2 = userPlayerInvestment.ChartPrice2,
                ChartPrice3 = userPlayerInvestment.ChartPrice3,
                ChartPrice4 = userPlayerInvestment.ChartPrice4,
                CurrentPrice = userPlayerInvestment.CurrentPrice,
                RemainRefreshTime = userPlayerInvestment.RemainRefreshTime,
                CurrentPattern = userPlayerInvestment.CurrentPattern,
                RemainPatternCount = userPlayerInvestment.RemainPatternCount,
                Unlocked = userPlayerInvestment.Unlocked,
                NewsId = userPlayerInvestment.NewsId
            };
        }

        public static IEnumerable<IXNETEC.Business.UserPlayerInvestment> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserPlayerInvestment>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserPlayerInvestmentId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserPlayerInvestment userPlayerInvestment)
        {
            var obj = Map(userPlayerInvestment);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserPlayerInvestmentId, obj);

            userPlayerInvestment.UserPlayerInvestmentId = obj.UserPlayerInvestmentId;
        }

        public static void Save(this IXNETEC.Business.UserPlayerInvestment userPlayerInvestment)
        {
            Map(userPlayerInvestment).Save();
        }

        #endregion
    }
}
