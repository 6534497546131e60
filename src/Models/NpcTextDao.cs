using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbNpcText = IXNETEC.Models.DB.NpcText;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the npc_text rows of the game data into business objects (read-only).
    /// </summary>
    public static class NpcTextDao
    {
        private static IXNETEC.Business.NpcText Map(DbNpcText npcText)
        {
            return new IXNETEC.Business.NpcText
            {
                NpcTextId = npcText.NpcTextId,
                TraderId = npcText.TraderId,
                NpcTextType = npcText.NpcTextType,
                Text = npcText.Text
            };
        }

        public static IEnumerable<IXNETEC.Business.NpcText> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbNpcText>().ToList().Select(x => Map(x));
        }
    }
}
