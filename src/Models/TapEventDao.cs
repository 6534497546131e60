using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTapEvent = IXNETEC.Models.DB.TapEvent;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the tap_event rows of the game data into business objects (read-only).
    /// </summary>
    public static class TapEventDao
    {
        private static IXNETEC.Business.TapEvent Map(DbTapEvent tapEvent)
        {
            return new IXNETEC.Business.TapEvent
            {
                TapEventId = tapEvent.TapEventId,
                Sequence = tapEvent.Sequence,
                CoinTapMultiplier = tapEvent.CoinTapMultiplier,
                TraderEarnCoinMultiplier = tapEvent.TraderEarnCoinMultiplier,
                CooldownPortion1 = tapEvent.CooldownPortion1,
                CooldownMultiplier1 = tapEvent.CooldownMultiplier1,
                CooldownPortion2 = tapEvent.CooldownPortion2,
                CooldownMultiplier2 = tapEvent.CooldownMultiplier2,
                CooldownPortion3 = tapEvent.CooldownPortion3,
                CooldownMultiplier3 = tapEvent.CooldownMultiplier3,
                CoolDownTime = tapEvent.CoolDownTime
            };
        }

        public static IEnumerable<IXNETEC.Business.TapEvent> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTapEvent>().ToList().Select(x => Map(x));
        }
    }
}
