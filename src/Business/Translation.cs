namespace IXNETEC.Business
{
    /// <summary>
    /// One text and its translations (config row).
    /// </summary>
    public class Translation
    {
        public string En { get; set; }
        public string Zhtw { get; set; }
        public string Zhcn { get; set; }

        /// <summary>
        /// The languages. UserService.SetLang stores (int) of the value and InitLanguage reads 2
        /// back as zhtw and 3 as zhcn; anything else is English.
        /// </summary>
        public enum Language
        {
            en = 1,
            zhtw = 2,
            zhcn = 3,
        }
    }
}
