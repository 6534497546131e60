using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTranslation = IXNETEC.Models.DB.Translation;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the translation rows of the game data into business objects (read-only).
    /// </summary>
    public static class TranslationDao
    {
        private static IXNETEC.Business.Translation Map(DbTranslation translation)
        {
            return new IXNETEC.Business.Translation
            {
                En = translation.En,
                Zhtw = translation.Zhtw,
                Zhcn = translation.Zhcn
            };
        }

        public static IEnumerable<IXNETEC.Business.Translation> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTranslation>().ToList().Select(x => Map(x));
        }
    }
}
