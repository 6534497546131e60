using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbNewsConfig = IXNETEC.Models.DB.NewsConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the news_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class NewsConfigDao
    {
        private static IXNETEC.Business.NewsConfig Map(DbNewsConfig newsConfig)
        {
            return new IXNETEC.Business.NewsConfig
            {
                NewsConfigId = newsConfig.NewsConfigId,
                NewsType = newsConfig.NewsType,
                Chance = newsConfig.Chance
            };
        }

        public static IEnumerable<IXNETEC.Business.NewsConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbNewsConfig>().ToList().Select(x => Map(x));
        }
    }
}
