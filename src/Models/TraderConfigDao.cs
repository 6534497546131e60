using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderConfig = IXNETEC.Models.DB.TraderConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderConfigDao
    {
        private static IXNETEC.Business.TraderConfig Map(DbTraderConfig traderConfig)
        {
            return new IXNETEC.Business.TraderConfig
            {
                TraderConfigId = traderConfig.TraderConfigId,
                ActiveTraderCount = traderConfig.ActiveTraderCount,
                NextBuyRecommendTime = traderConfig.NextBuyRecommendTime,
                NextSellRecommendTime = traderConfig.NextSellRecommendTime,
                TraderSleepCooldownTime = traderConfig.TraderSleepCooldownTime,
                PremiumFrenzyChance = traderConfig.PremiumFrenzyChance,
                NormalFrenzyChance = traderConfig.NormalFrenzyChance
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderConfig>().ToList().Select(x => Map(x));
        }
    }
}
