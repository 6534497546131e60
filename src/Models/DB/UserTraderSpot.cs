namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    /// <summary>
    /// Saved seat of the office: which user trader sits on a spot, and whether it is shown.
    /// </summary>
    [Table("user_trader_spot")]
    public class UserTraderSpot : IDataAccessObject
    {
        /// <summary>
        /// Key is assigned by SQLite on insert.
        /// </summary>
        [Column("user_trader_spot_id"), AutoIncrement, PrimaryKey]
        public int UserTraderSpotId { get; set; }

        [Column("user_trader_id")]
        public int UserTraderId { get; set; }

        [Column("spot")]
        public int Spot { get; set; }

        [Column("show")]
        public bool Show { get; set; }
    }
}
