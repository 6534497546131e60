/*
 * Loads every row of the achievement table and converts each row to the business Achievement type,
 * copying field by field.
 */
using System.Linq;
using Melsatra;
using Melsatra.Data;
using SQLite4Unity3d;
using IXNETEC.Business;
using DbAchievement = IXNETEC.Models.DB.Achievement;

namespace IXNETEC.Models
{
    public static class AchievementDao
    {
        private static IXNETEC.Business.Achievement Map(DbAchievement achievement)
        {
            return new IXNETEC.Business.Achievement
            {
                AchievementId = achievement.AchievementId,
                SocialAchievementId = achievement.SocialAchievementId,
                Title = achievement.Title,
                Rating = achievement.Rating,
                AchievementType = achievement.AchievementType,
                Icon = achievement.Icon,
                Amount = achievement.Amount,
                RewardType = achievement.RewardType,
                RewardAmount = achievement.RewardAmount
            };
        }

        public static System.Collections.Generic.IEnumerable<IXNETEC.Business.Achievement> GetAll()
        {
            // ToList runs the query once, when GetAll is called. Select is deferred, so each
            // enumeration of the result builds new Achievement objects. An empty table gives an
            // empty sequence.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbAchievement>().ToList().Select(x => Map(x));
        }
    }
}
