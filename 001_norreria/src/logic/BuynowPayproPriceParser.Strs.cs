namespace norreria.Logic
{
    public partial class BuynowPayproPriceParser
    {
        private static class Strs
        {
            public static readonly string RegKeyRefId = V.ci.bfj();
            public static readonly string PAYPAL_BUY_NOW_ID = "buynow-";
            public static readonly string INNER_DIV_TAG = "<div class=\"price\">";
            public static readonly string PRICE_OUT_SITE_ONE_YEAR_TEMPLATE = Constants.OnVendorSite("https://vendor.example/price/one-year/?lang=");
            public static readonly string PRICE_OUT_SITE_LIFE_TIME_TEMPLATE = Constants.OnVendorSite("https://vendor.example/price/lifetime/?lang=");
            public static readonly string CAMPAIGN_TAG = "&utm_campaign=";
            public static readonly string WHITE_SPACE = " ";
            public static readonly string RECOURCE_DIR = ".Resources.";
            public static readonly string SET_OF_CURRENCIES_TAG = "Ccy";
            public static readonly string INTERNAL_RES_ARCH_TAG = "currencies.xml";
            public const string EX_TAG = "</span>";
            public const string SPACE_TAG = "&nbsp;";
            public const string DIP_TAG = "<span>";
            public static readonly string FAIL_GETTING_PRICE_ERROR = "The price page is empty";
        }

        /// <summary>
        /// Copies the price (digits and its separators) that starts at index, at most maxLength
        /// characters; index is left after it.
        /// </summary>
        private static string copyDigits(string s, ref int index, int maxLength)
        {
            int start = index;
            while (index < s.Length && index - start < maxLength
                   && (char.IsDigit(s[index]) || s[index] == '.' || s[index] == ','))
            {
                index++;
            }
            return s.Substring(start, index - start);
        }

        /// <summary>
        /// The currency code that comes first in s, null when there is none.
        /// </summary>
        private static string findCurrency(string s)
        {
            string found = null;
            int foundAt = int.MaxValue;
            foreach (string code in CurrenciesList)
            {
                int at = s.IndexOf(code, System.StringComparison.Ordinal);
                if (at >= 0 && at < foundAt)
                {
                    found = code;
                    foundAt = at;
                }
            }
            return found;
        }
    }
}
