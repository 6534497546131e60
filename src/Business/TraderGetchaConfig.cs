namespace IXNETEC.Business
{
    /// <summary>
    /// The coin price of a trader draw (config row).
    /// </summary>
    public class TraderGetchaConfig
    {
        public int TraderGetchaConfigId { get; set; }
        public int CoinGetchaCount { get; set; }
        public long TraderGetchaCoin { get; set; }
    }
}
