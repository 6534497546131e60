using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_mail rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserMailDao
    {
        /// <summary>
        /// Keyed by UserMailId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserMail> _dbObjectDictionary = new Dictionary<int, UserMail>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserMail Map(IXNETEC.Business.UserMail userMail)
        {
            var result = _dbObjectDictionary.ContainsKey(userMail.UserMailId) ? _dbObjectDictionary[userMail.UserMailId] : new UserMail();
            result.UserMailId = userMail.UserMailId;
            result.MailId = userMail.MailId;
            result.ActionType = userMail.ActionType;
            result.ActionRemainTime = userMail.ActionRemainTime;
            result.AdsWatched = userMail.AdsWatched;
            return result;
        }

        static IXNETEC.Business.UserMail Map(IXNETEC.Models.DB.UserMail userMail)
        {
            return new IXNETEC.Business.UserMail
            {
                UserMailId = userMail.UserMailId,
                MailId = userMail.MailId,
                ActionType = userMail.ActionType,
                ActionRemainTime = userMail.ActionRemainTime,
                AdsWatched = userMail.AdsWatched
            };
        }

        public static IEnumerable<IXNETEC.Business.UserMail> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserMail>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserMailId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserMail userMail)
        {
            var obj = Map(userMail);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserMailId, obj);

            userMail.UserMailId = obj.UserMailId;
        }

        public static void Save(this IXNETEC.Business.UserMail userMail)
        {
            Map(userMail).Save();
        }

        #endregion
    }
}
