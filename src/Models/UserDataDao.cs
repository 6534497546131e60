using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_data rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserDataDao
    {
        /// <summary>
        /// Keyed by UserId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserData> _dbObjectDictionary = new Dictionary<int, UserData>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserData Map(IXNETEC.Business.UserData userData)
        {
            var result = _dbObjectDictionary.ContainsKey(userData.UserId) ? _dbObjectDictionary[userData.UserId] : new UserData();
            result.UserId = userData.UserId;
            result.PlayerName = userData.PlayerName;
            result.UserCoin = userData.UserCoin;
            result.UserGem = userData.UserGem;
            result.UserLearning = userData.UserLearning;
            result.Inited = userData.Inited;
            result.LaunchTime = userData.LaunchTime;
            result.LaunchVersion = userData.LaunchVersion;
            result.GameTime = userData.GameTime;
            result.SignOutTime = userData.SignOutTime;
            result.BuyRecommendRemainTime = userData.BuyRecommendRemainTime;
            result.SellRecommendRemainTime = userData.SellRecommendRemainTime;
            result.NewsRemainTime = userData.NewsRemainTime;
            result.TraderSleepRemainTime = userData.TraderSleepRemainTime;
            result.AdsGemRemainTime = userData.AdsGemRemainTime;
            result.OfflineVaultCoin = userData.OfflineVaultCoin;
            result.MaxProfit = userData.MaxProfit;
            result.BecomeTrillionaire = userData.BecomeTrillionaire;
            result.PoliceSuccessCount = userData.PoliceSuccessCount;
            return result;
        }

        static IXNETEC.Business.UserData Map(IXNETEC.Models.DB.UserData userData)
        {
            return new IXNETEC.Business.UserData
            {
                UserId = userData.UserId,
                PlayerName = userData.PlayerName,
                UserCoin = userData.UserCoin,
                UserGem = userData.UserGem,
                UserLearning = userData.UserLearning,
                Inited = userData.Inited,
                LaunchTime = userData.LaunchTime,
                LaunchVersion = userData.LaunchVersion,
                GameTime = userData.GameTime,
                SignOutTime = userData.SignOutTime,
                BuyRecommendRemainTime = userData.BuyRecommendRemainTime,
                SellRecommendRemainTime = userData.SellRecommendRemainTime,
                NewsRemainTime = userData.NewsRemainTime,
                TraderSleepRemainTime = userData.TraderSleepRemainTime,
                AdsGemRemainTime = userData.AdsGemRemainTime,
                OfflineVaultCoin = userData.OfflineVaultCoin,
                MaxProfit = userData.MaxProfit,
                BecomeTrillionaire = userData.BecomeTrillionaire,
                PoliceSuccessCount = userData.PoliceSuccessCount
            };
        }

        public static IEnumerable<IXNETEC.Business.UserData> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserData>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserData userData)
        {
            var obj = Map(userData);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserId, obj);

            userData.UserId = obj.UserId;
        }

        public static void Save(this IXNETEC.Business.UserData userData)
        {
            Map(userData).Save();
        }

        #endregion
    }
}
