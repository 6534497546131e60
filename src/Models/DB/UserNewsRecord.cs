/*
 * Maps user_news_record rows, each tying a news id and a float publish game time to trader,
 * investment and decoration ids plus an amount.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_news_record")]
    public class UserNewsRecord : IDataAccessObject
    {
        [Column("user_news_record_id"), PrimaryKey, AutoIncrement]
        public int UserNewsRecordId { get; set; }

        [Column("news_id")]
        public int NewsId { get; set; }

        /// <summary>
        /// A float, the same type as user_data.game_time, so the two can be compared without
        /// conversion.
        /// </summary>
        [Column("publish_game_time")]
        public float PublishGameTime { get; set; }

        /// <summary>
        /// These ids are plain integers with no foreign-key constraint. The database does not check
        /// them against other tables.
        /// </summary>
        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("investment_id")]
        public int InvestmentId { get; set; }

        /// <summary>
        /// A long, so it holds amounts beyond the int range.
        /// </summary>
        [Column("investment_amount")]
        public long InvestmentAmount { get; set; }

        [Column("decoration_id")]
        public int DecorationId { get; set; }
    }
}
