namespace IXNETEC.Business
{
    /// <summary>
    /// Starting values of a new save (the single config row).
    /// </summary>
    public class InitialConfig
    {
        public int InitialConfigId { get; set; }
        public int InitialCoin { get; set; }
        public int InitialGem { get; set; }
        public int InitialLearning { get; set; }
        public int FirstGetchaTraderId { get; set; }
        public int InitialTapEventRequireAmount { get; set; }
        public int InitialTraderInvestmentProfitCount { get; set; }
    }
}
