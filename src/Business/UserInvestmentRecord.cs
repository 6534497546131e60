namespace IXNETEC.Business
{
    /// <summary>
    /// How often the player sold an investment type (user row).
    /// </summary>
    public class UserInvestmentRecord
    {
        public int UserInvestmentRecordId { get; set; }
        public string InvestmentType { get; set; }
        public int SellCount { get; set; }
    }
}
