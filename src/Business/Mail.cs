namespace IXNETEC.Business
{
    /// <summary>
    /// A mail reward the player can receive (config row).
    /// </summary>
    public class Mail
    {
        public int MailId { get; set; }
        public string Description { get; set; }
        public string MailType { get; set; }
        public bool WatchAds { get; set; }
        public float Amount { get; set; }
        public int Duration { get; set; }
        public float Chance { get; set; }
    }
}
