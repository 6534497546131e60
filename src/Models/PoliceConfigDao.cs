/*
 * Reads the police configuration table through the static connection and returns each row as a
 * business PoliceConfig with the same values, field by field; nothing here filters, sorts or
 * writes back.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbPoliceConfig = IXNETEC.Models.DB.PoliceConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the police_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class PoliceConfigDao
    {
        /// <summary>
        /// Runs once per row while GetAll's result is enumerated, using rows from the list GetAll
        /// buffered.
        /// </summary>
        private static IXNETEC.Business.PoliceConfig Map(DbPoliceConfig policeConfig)
        {
            // Values are copied as stored with no checks, so each min and max pair keeps whatever
            // order the table holds.
            return new IXNETEC.Business.PoliceConfig
            {
                PoliceConfigId = policeConfig.PoliceConfigId,
                TraderCount = policeConfig.TraderCount,
                PoliceStandbyCount = policeConfig.PoliceStandbyCount,
                PoliceActiveMinCount = policeConfig.PoliceActiveMinCount,
                PoliceActiveMaxCount = policeConfig.PoliceActiveMaxCount,
                PoliceLeaveMinCount = policeConfig.PoliceLeaveMinCount,
                PoliceLeaveMaxCount = policeConfig.PoliceLeaveMaxCount,
                BriberyMinCoinPortion = policeConfig.BriberyMinCoinPortion,
                BriberyMaxCoinPortion = policeConfig.BriberyMaxCoinPortion,
                BriberyMinSuccessChance = policeConfig.BriberyMinSuccessChance,
                BriberyMaxSuccessChance = policeConfig.BriberyMaxSuccessChance,
                JailTime = policeConfig.JailTime,
                FailBriberyJailTime = policeConfig.FailBriberyJailTime
            };
        }

        /// <summary>
        /// Re-enumerating the result maps the same buffered rows again and yields new objects each
        /// time.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.PoliceConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbPoliceConfig>().ToList().Select(x => Map(x));
        }
    }
}
