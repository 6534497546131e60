namespace IXNETEC.Business
{
    /// <summary>
    /// A line a trader says (config row).
    /// </summary>
    public class TraderDialog
    {
        public int TraderDialogId { get; set; }
        public int TraderId { get; set; }
        public string TraderDialogType { get; set; }
        public string Dialog { get; set; }
    }
}
