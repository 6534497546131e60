using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbInitialConfig = IXNETEC.Models.DB.InitialConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the initial_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class InitialConfigDao
    {
        private static IXNETEC.Business.InitialConfig Map(DbInitialConfig initialConfig)
        {
            return new IXNETEC.Business.InitialConfig
            {
                InitialConfigId = initialConfig.InitialConfigId,
                InitialCoin = initialConfig.InitialCoin,
                InitialGem = initialConfig.InitialGem,
                InitialLearning = initialConfig.InitialLearning,
                FirstGetchaTraderId = initialConfig.FirstGetchaTraderId,
                InitialTapEventRequireAmount = initialConfig.InitialTapEventRequireAmount,
                InitialTraderInvestmentProfitCount = initialConfig.InitialTraderInvestmentProfitCount
            };
        }

        public static IEnumerable<IXNETEC.Business.InitialConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbInitialConfig>().ToList().Select(x => Map(x));
        }
    }
}
