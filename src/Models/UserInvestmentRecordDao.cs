using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_investment_record rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserInvestmentRecordDao
    {
        /// <summary>
        /// Keyed by UserInvestmentRecordId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserInvestmentRecord> _dbObjectDictionary = new Dictionary<int, UserInvestmentRecord>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserInvestmentRecord Map(IXNETEC.Business.UserInvestmentRecord userInvestmentRecord)
        {
            var result = _dbObjectDictionary.ContainsKey(userInvestmentRecord.UserInvestmentRecordId) ? _dbObjectDictionary[userInvestmentRecord.UserInvestmentRecordId] : new UserInvestmentRecord();
            result.UserInvestmentRecordId = userInvestmentRecord.UserInvestmentRecordId;
            result.InvestmentType = userInvestmentRecord.InvestmentType;
            result.SellCount = userInvestmentRecord.SellCount;
            return result;
        }

        static IXNETEC.Business.UserInvestmentRecord Map(IXNETEC.Models.DB.UserInvestmentRecord userInvestmentRecord)
        {
            return new IXNETEC.Business.UserInvestmentRecord
            {
                UserInvestmentRecordId = userInvestmentRecord.UserInvestmentRecordId,
                InvestmentType = userInvestmentRecord.InvestmentType,
                SellCount = userInvestmentRecord.SellCount
            };
        }

        public static IEnumerable<IXNETEC.Business.UserInvestmentRecord> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserInvestmentRecord>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserInvestmentRecordId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserInvestmentRecord userInvestmentRecord)
        {
            var obj = Map(userInvestmentRecord);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserInvestmentRecordId, obj);

            userInvestmentRecord.UserInvestmentRecordId = obj.UserInvestmentRecordId;
        }

        public static void Save(this IXNETEC.Business.UserInvestmentRecord userInvestmentRecord)
        {
            Map(userInvestmentRecord).Save();
        }

        #endregion
    }
}
