/*
 * Maps the business UserTraderSpot to and from its database row, with GetAll, Create, Save and
 * Remove as extension methods. All of them share a static row cache keyed by UserTraderSpotId.
 * GetAll rebuilds the cache from the full table, Create adds the new row to it, and Save and
 * Remove work on the cached row when the id is present and on a new row otherwise.
 */
using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    public static class UserTraderSpotDao
    {
        private static Dictionary<int, UserTraderSpot> _dbObjectDictionary = new Dictionary<int, UserTraderSpot>();

        #region Map

        static UserTraderSpot Map(IXNETEC.Business.UserTraderSpot userTraderSpot)
        {
            // On a cache miss the new row carries only the four fields copied here.
            var result = _dbObjectDictionary.ContainsKey(userTraderSpot.UserTraderSpotId) ? _dbObjectDictionary[userTraderSpot.UserTraderSpotId] : new UserTraderSpot();
            result.UserTraderSpotId = userTraderSpot.UserTraderSpotId;
            result.UserTraderId = userTraderSpot.UserTraderId;
            result.Spot = userTraderSpot.Spot;
            result.Show = userTraderSpot.Show;
            return result;
        }

        static IXNETEC.Business.UserTraderSpot Map(IXNETEC.Models.DB.UserTraderSpot userTraderSpot)
        {
            var result = new IXNETEC.Business.UserTraderSpot()
            {
                UserTraderSpotId = userTraderSpot.UserTraderSpotId,
                UserTraderId = userTraderSpot.UserTraderId,
                Spot = userTraderSpot.Spot,
                Show = userTraderSpot.Show
            };

            return result;
        }

        public static IEnumerable<IXNETEC.Business.UserTraderSpot> GetAll()
        {
            var userTraderSpots = IDataAccessObjectExtensionMethods.Connection.Table<UserTraderSpot>().ToList();
            // ToDictionary throws on duplicate ids, so a table with a repeated UserTraderSpotId
            // makes GetAll fail.
            _dbObjectDictionary = userTraderSpots.ToDictionary(x => x.UserTraderSpotId);

            return userTraderSpots.Select(x => Map(x));

        }

        public static void Create(this IXNETEC.Business.UserTraderSpot userTraderSpot)
        {
            var obj = Map(userTraderSpot);
            obj.Create();
            // Dictionary.Add throws if the id the row holds after Create is already in the cache.
            _dbObjectDictionary.Add(obj.UserTraderSpotId, obj);

            // Copies the row's id back onto the business object so that later Save and Remove
            // calls match the cached row.
            userTraderSpot.UserTraderSpotId = obj.UserTraderSpotId;
        }

        public static void Save(this IXNETEC.Business.UserTraderSpot userTraderSpot)
        {
            Map(userTraderSpot).Save();
        }

        public static void Remove(this IXNETEC.Business.UserTraderSpot userTraderSpot)
        {
            Map(userTraderSpot).Remove();
        }

        #endregion
    }
}
