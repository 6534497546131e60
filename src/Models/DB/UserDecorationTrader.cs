/*
 * Maps user_decoration_trader rows that attach an action type, its remaining time and a float
 * discount to a decoration id.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("user_decoration_trader")]
    public class UserDecorationTrader : IDataAccessObject
    {
        /// <summary>
        /// The attribute order does not matter. SQLite still generates this key on insert.
        /// </summary>
        [Column("user_decoration_trader_id"), PrimaryKey, AutoIncrement]
        public int UserDecorationTraderId { get; set; }

        /// <summary>
        /// decoration_id is neither a key nor unique here, so one decoration may have several rows.
        /// </summary>
        [Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        [Column("discount")]
        public float Discount { get; set; }

    }
}
