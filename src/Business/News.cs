namespace IXNETEC.Business
{
    /// <summary>
    /// A news item that moves an investment price (config row).
    /// </summary>
    public class News
    {
        public int NewsId { get; set; }
        public string Description { get; set; }
        public string NewsType { get; set; }
        public int InvestmentId { get; set; }
        public int PriceChangeFactor { get; set; }
    }
}
