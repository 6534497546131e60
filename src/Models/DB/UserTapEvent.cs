/*
 * Maps user_tap_event rows, each holding a sequence number, a current and a required amount, an
 * action type with its remaining time, and a reset flag.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_tap_event")]
    public class UserTapEvent : IDataAccessObject
    {
        [Column("user_tap_event_id"), AutoIncrement, PrimaryKey]
        public int UserTapEventId { get; set; }

        /// <summary>
        /// Neither unique nor indexed, so repeated sequence values are accepted.
        /// </summary>
        [Column("sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// Both amounts are longs, so comparing amount with require_amount needs no int conversion
        /// or overflow handling up to the long range.
        /// </summary>
        [Column("amount")]
        public long Amount { get; set; }

        [Column("require_amount")]
        public long RequireAmount { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        /// <summary>
        /// Stored as integer 0 or 1.
        /// </summary>
        [Column("need_reset")]
        public bool NeedReset { get; set; }
    }
}
