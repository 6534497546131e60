using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderUpgrade = IXNETEC.Models.DB.TraderUpgrade;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_upgrade rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderUpgradeDao
    {
        private static IXNETEC.Business.TraderUpgrade Map(DbTraderUpgrade traderUpgrade)
        {
            return new IXNETEC.Business.TraderUpgrade
            {
                TraderUpgradeId = traderUpgrade.TraderUpgradeId,
                TraderRank = traderUpgrade.TraderRank,
                Level = traderUpgrade.Level,
                EarnCoin = traderUpgrade.EarnCoin,
                Accuracy = traderUpgrade.Accuracy,
                UpgradeCurrencyType = traderUpgrade.UpgradeCurrencyType,
                UpgradeCurrencyCost = traderUpgrade.UpgradeCurrencyCost
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderUpgrade> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderUpgrade>().ToList().Select(x => Map(x));
        }
    }
}
