namespace IXNETEC.Business
{
    /// <summary>
    /// The chance of drawing a trader rank with a currency (config row).
    /// </summary>
    public class TraderGetcha
    {
        public int TraderGetchaId { get; set; }
        public string CurrencyType { get; set; }
        public int TraderRank { get; set; }
        public float Chance { get; set; }

        public bool IsRank5()
        {
            return TraderRank == 5;
        }
    }
}
