using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_news_record rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserNewsRecordDao
    {
        /// <summary>
        /// Keyed by UserNewsRecordId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserNewsRecord> _dbObjectDictionary = new Dictionary<int, UserNewsRecord>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserNewsRecord Map(IXNETEC.Business.UserNewsRecord userNewsRecord)
        {
            var result = _dbObjectDictionary.ContainsKey(userNewsRecord.UserNewsRecordId) ? _dbObjectDictionary[userNewsRecord.UserNewsRecordId] : new UserNewsRecord();
            result.UserNewsRecordId = userNewsRecord.UserNewsRecordId;
            result.NewsId = userNewsRecord.NewsId;
            result.PublishGameTime = userNewsRecord.PublishGameTime;
            result.TraderId = userNewsRecord.TraderId;
            result.InvestmentId = userNewsRecord.InvestmentId;
            result.InvestmentAmount = userNewsRecord.InvestmentAmount;
            result.DecorationId = userNewsRecord.DecorationId;
            return result;
        }

        static IXNETEC.Business.UserNewsRecord Map(IXNETEC.Models.DB.UserNewsRecord userNewsRecord)
        {
            return new IXNETEC.Business.UserNewsRecord
            {
                UserNewsRecordId = userNewsRecord.UserNewsRecordId,
                NewsId = userNewsRecord.NewsId,
                PublishGameTime = userNewsRecord.PublishGameTime,
                TraderId = userNewsRecord.TraderId,
                InvestmentId = userNewsRecord.InvestmentId,
                InvestmentAmount = userNewsRecord.InvestmentAmount,
                DecorationId = userNewsRecord.DecorationId
            };
        }

        public static IEnumerable<IXNETEC.Business.UserNewsRecord> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserNewsRecord>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserNewsRecordId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserNewsRecord userNewsRecord)
        {
            var obj = Map(userNewsRecord);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserNewsRecordId, obj);

            userNewsRecord.UserNewsRecordId = obj.UserNewsRecordId;
        }

        public static void Save(this IXNETEC.Business.UserNewsRecord userNewsRecord)
        {
            Map(userNewsRecord).Save();
        }

        #endregion
    }
}
