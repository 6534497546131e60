using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_skill rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserSkillDao
    {
        /// <summary>
        /// Keyed by UserSkillId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserSkill> _dbObjectDictionary = new Dictionary<int, UserSkill>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserSkill Map(IXNETEC.Business.UserSkill userSkill)
        {
            var result = _dbObjectDictionary.ContainsKey(userSkill.UserSkillId) ? _dbObjectDictionary[userSkill.UserSkillId] : new UserSkill();
            result.UserSkillId = userSkill.UserSkillId;
            result.SkillId = userSkill.SkillId;
            result.Level = userSkill.Level;
            result.ActionType = userSkill.ActionType;
            result.ActionRemainTime = userSkill.ActionRemainTime;
            return result;
        }

        static IXNETEC.Business.UserSkill Map(IXNETEC.Models.DB.UserSkill userSkill)
        {
            return new IXNETEC.Business.UserSkill
            {
                UserSkillId = userSkill.UserSkillId,
                SkillId = userSkill.SkillId,
                Level = userSkill.Level,
                ActionType = userSkill.ActionType,
                ActionRemainTime = userSkill.ActionRemainTime
            };
        }

        public static IEnumerable<IXNETEC.Business.UserSkill> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserSkill>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserSkillId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserSkill userSkill)
        {
            var obj = Map(userSkill);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserSkillId, obj);

            userSkill.UserSkillId = obj.UserSkillId;
        }

        public static void Save(this IXNETEC.Business.UserSkill userSkill)
        {
            Map(userSkill).Save();
        }

        #endregion
    }
}
