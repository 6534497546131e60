namespace IXNETEC.Business
{
    /// <summary>
    /// One price pattern of a player investment (config row).
    /// </summary>
    public class PlayerInvestmentPattern
    {
        public int PlayerInvestmentPatternId { get; set; }
        public int InvestmentId { get; set; }
        public int Pattern { get; set; }
        public float Accuracy { get; set; }
        public int ChangePriceBound { get; set; }
        public int Count { get; set; }
    }
}
