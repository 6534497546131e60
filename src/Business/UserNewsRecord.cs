namespace IXNETEC.Business
{
    /// <summary>
    /// A published news item (user row).
    /// </summary>
    public class UserNewsRecord
    {
        public int UserNewsRecordId { get; set; }
        public int NewsId { get; set; }
        public float PublishGameTime { get; set; }
        public int TraderId { get; set; }
        public int InvestmentId { get; set; }
        public long InvestmentAmount { get; set; }
        public int DecorationId { get; set; }

        /// <summary>
        /// Linked by UserService from NewsId.
        /// </summary>
        public News News { get; set; }
    }
}
