/*
 * Holds one session's login, phone filter and pacing settings. The options dialog edits them, and
 * SaveSession writes them into the session file's JSON as Cfg.
 */
namespace Obsalin.Core.Settings
{
    public class AppSettings
    {
        public string Username { get; set; } = "";
        // Encrypted with RSA, as DecryptRSA reads it.
        public string Password { get; set; } = "";
        public string FilterPhoneInitial { get; set; } = "";
        /// <summary>
        /// Each '#' takes one digit in FormatPhone, so this default keeps a number's last nine
        /// digits after +33.
        /// </summary>
        public string PhoneFormat { get; set; } = "+33#########";
        public bool IsSaveOnlyHasPhone { get; set; }
        public string FilterUrls { get; set; } = "";
        // Seconds.
        public int IntervalListMin { get; set; } = 2;
        public int IntervalListMax { get; set; } = 5;
        public int IntervalNextPageMin { get; set; } = 2;
        public int IntervalNextPageMax { get; set; } = 5;
        public int IntervalDetailMin { get; set; } = 2;
        public int IntervalDetailMax { get; set; } = 5;
    }
}
