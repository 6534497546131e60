using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_achievement rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserAchievementDao
    {
        /// <summary>
        /// Keyed by UserAchievementId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserAchievement> _dbObjectDictionary = new Dictionary<int, UserAchievement>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserAchievement Map(IXNETEC.Business.UserAchievement userAchievement)
        {
            var result = _dbObjectDictionary.ContainsKey(userAchievement.UserAchievementId) ? _dbObjectDictionary[userAchievement.UserAchievementId] : new UserAchievement();
            result.UserAchievementId = userAchievement.UserAchievementId;
            result.AchievementType = userAchievement.AchievementType;
            result.Rating = userAchievement.Rating;
            result.Amount = userAchievement.Amount;
            return result;
        }

        static IXNETEC.Business.UserAchievement Map(IXNETEC.Models.DB.UserAchievement userAchievement)
        {
            return new IXNETEC.Business.UserAchievement
            {
                UserAchievementId = userAchievement.UserAchievementId,
                AchievementType = userAchievement.AchievementType,
                Rating = userAchievement.Rating,
                Amount = userAchievement.Amount
            };
        }

        public static IEnumerable<IXNETEC.Business.UserAchievement> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserAchievement>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserAchievementId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserAchievement userAchievement)
        {
            var obj = Map(userAchievement);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserAchievementId, obj);

            userAchievement.UserAchievementId = obj.UserAchievementId;
        }

        public static void Save(this IXNETEC.Business.UserAchievement userAchievement)
        {
            Map(userAchievement).Save();
        }

        #endregion
    }
}
