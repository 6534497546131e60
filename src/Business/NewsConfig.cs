namespace IXNETEC.Business
{
    /// <summary>
    /// The chance of each news type (config row).
    /// </summary>
    public class NewsConfig
    {
        public int NewsConfigId { get; set; }
        public string NewsType { get; set; }
        public float Chance { get; set; }
    }
}
