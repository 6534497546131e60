namespace IXNETEC.Business
{
    /// <summary>
    /// Trader tuning for an active trader count (config row).
    /// </summary>
    public class TraderConfig
    {
        public int TraderConfigId { get; set; }
        public int ActiveTraderCount { get; set; }
        public int NextBuyRecommendTime { get; set; }
        public int NextSellRecommendTime { get; set; }
        public int TraderSleepCooldownTime { get; set; }
        public float PremiumFrenzyChance { get; set; }
        public float NormalFrenzyChance { get; set; }
    }
}
