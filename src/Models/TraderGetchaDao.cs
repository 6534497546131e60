using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderGetcha = IXNETEC.Models.DB.TraderGetcha;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_getcha rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderGetchaDao
    {
        private static IXNETEC.Business.TraderGetcha Map(DbTraderGetcha traderGetcha)
        {
            return new IXNETEC.Business.TraderGetcha
            {
                TraderGetchaId = traderGetcha.TraderGetchaId,
                CurrencyType = traderGetcha.CurrencyType,
                TraderRank = traderGetcha.TraderRank,
                Chance = traderGetcha.Chance
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderGetcha> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderGetcha>().ToList().Select(x => Map(x));
        }
    }
}
