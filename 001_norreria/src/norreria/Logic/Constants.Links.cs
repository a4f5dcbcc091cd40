using System;
using System.Diagnostics;

namespace norreria.Logic
{
    public static partial class Constants
    {
        /// <summary>
        /// Where the service drops the application update and its JSON data.
        /// </summary>
        public static string APP_UPDATE_FOLDER
        {
            get { return GlobalAppData + "Updates" + V.ci.bfr(); }
        }

        // language codes of the language picker
        public const string langAuto = "auto";
        public const string langRus = "ru";
        public const string langEng = "en";
        public const string langChs = "zh";
        public const string langDeu = "de";
        public const string langEsp = "es";
        public const string langFra = "fr";
        public const string langItl = "it";
        public const string langJpn = "ja";
        public const string langPtb = "pt";
        public const string langUkr = "uk";

        // opens the address that follows (mailto: or http) with its handler, without a shell
        public const string MAILTO = "rundll32.exe";
        public const string EMAIL_SUPPORT = "url.dll,FileProtocolHandler ";

        private const string VENDOR_SITE = "https://vendor.example";

        /// <summary>
        /// The vendor's address, or the site that the setting NORRERIA_VENDOR_URL names instead.
        /// </summary>
        public static string OnVendorSite(string address)
        {
            string site = Environment.GetEnvironmentVariable("NORRERIA_VENDOR_URL");
            if (string.IsNullOrEmpty(site) || !address.StartsWith(VENDOR_SITE))
            {
                return address;
            }
            return site + address.Substring(VENDOR_SITE.Length);
        }

        /// <summary>
        /// Opens the purchase page in the browser, with the campaign, the language and the referral.
        /// </summary>
        public static void BrowserPurchase()
        {
            string lang = getLengSystem();
            string url = OnVendorSite(urlParam2) + urlParam3 + string.Format(urlParam4, lang)
                         + urlParam5 + badCryptEncode(getRefId())
                         + urlParam6 + badCryptEncode(DateTime.Now.ToString("yyyyMMdd"))
                         + urlParam7 + VersionProduct
                         + string.Format(urlParam1, lang);
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
