using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbNews = IXNETEC.Models.DB.News;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the news rows of the game data into business objects (read-only).
    /// </summary>
    public static class NewsDao
    {
        private static IXNETEC.Business.News Map(DbNews news)
        {
            return new IXNETEC.Business.News
            {
                NewsId = news.NewsId,
                Description = news.Description,
                NewsType = news.NewsType,
                InvestmentId = news.InvestmentId,
                PriceChangeFactor = news.PriceChangeFactor
            };
        }

        public static IEnumerable<IXNETEC.Business.News> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbNews>().ToList().Select(x => Map(x));
        }
    }
}
