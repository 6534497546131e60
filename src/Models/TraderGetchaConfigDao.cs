using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderGetchaConfig = IXNETEC.Models.DB.TraderGetchaConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_getcha_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderGetchaConfigDao
    {
        private static IXNETEC.Business.TraderGetchaConfig Map(DbTraderGetchaConfig traderGetchaConfig)
        {
            return new IXNETEC.Business.TraderGetchaConfig
            {
                TraderGetchaConfigId = traderGetchaConfig.TraderGetchaConfigId,
                CoinGetchaCount = traderGetchaConfig.CoinGetchaCount,
                TraderGetchaCoin = traderGetchaConfig.TraderGetchaCoin
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderGetchaConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderGetchaConfig>().ToList().Select(x => Map(x));
        }
    }
}
