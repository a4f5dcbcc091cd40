/*
 * Fetches the product's one-year and lifetime prices from an external price page and builds
 * purchase URLs for them. Each URL starts with a price-page template followed by the current
 * public language. The purchase URLs add a campaign tag, a buy-now id and a reference id read from
 * the machine registry. The start methods download the page on a thread-pool task and cut a
 * price-plus-currency string out of its HTML. They report the result, or the failure message, to
 * an IPriceListener. Currency codes come from an embedded XML resource that is loaded lazily once
 * and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;

using Microsoft.Win32;

namespace norreria.Logic
{
    public partial class BuynowPayproPriceParser
    {
        /// <summary>
        /// Walks HKLM under the software key, then the company name, then the product name, and
        /// returns the reference-id value. It returns an empty string when any key is absent or the
        /// value is null or empty, so callers can always append the result.
        /// </summary>
        private static string getRefId()
        {
            string res = "";

            RegistryKey key =  Registry.LocalMachine.OpenSubKey(Constants.SOFTWARE_REG_KEY);
            try
            {
                if (key != null)
                {
                    RegistryKey subkey1 = key.OpenSubKey(Constants.CompanyName);
                    if (subkey1 != null)
                    {
                        RegistryKey subkey2 = subkey1.OpenSubKey(Constants.ProductName);
                        if (subkey2 != null)
                        {
                            string refIdFromReg = subkey2.GetValue(Strs.RegKeyRefId) as string;
                            if (!string.IsNullOrEmpty(refIdFromReg))
                            {
                                res = refIdFromReg;
                            }
                        }
                        subkey2?.Close();
                    }
                    subkey1?.Close();
                }
            }
            finally
            {
                // The outer key is closed even if reading a nested key throws.
                key?.Close();
            }

            return res;
        }

        /// <summary>
        /// Read once at type initialisation and reused by the URL builders and the price scanner.
        /// </summary>
        private static readonly string PAYPAL_BUY_NOW_ID = Strs.PAYPAL_BUY_NOW_ID;
        private static readonly string INNER_DIV_TAG = Strs.INNER_DIV_TAG;

        private static string getUrlPriceOneYear_out_page_template()
        {
            // The language is appended last, so the price page fetched follows the UI language at
            // the moment of the call.
            string countryLanguage = belmelio.settings.GlobalSettings.getInstance().getCurrentLanguagePublic();
            return Strs.PRICE_OUT_SITE_ONE_YEAR_TEMPLATE + countryLanguage;
        }

        private static string getUrlPriceLifeTime_out_page_template()
        {
            string countryLanguage = belmelio.settings.GlobalSettings.getInstance().getCurrentLanguagePublic();
            return Strs.PRICE_OUT_SITE_LIFE_TIME_TEMPLATE + countryLanguage;
        }

        public static string getUrlPriceOneYear()
        {
            // Purchase link: the same page as the price download, plus campaign tag, buy-now id
            // and registry reference id, which is empty when none is stored.
            return getUrlPriceOneYear_out_page_template() + Strs.CAMPAIGN_TAG + PAYPAL_BUY_NOW_ID + getRefId();
        }

        public static string getUrlPriceLifeTime()
        {
            return getUrlPriceLifeTime_out_page_template() + Strs.CAMPAIGN_TAG + PAYPAL_BUY_NOW_ID + getRefId();
        }

        /// <summary>
        /// WebClient variant whose request timeout defaults to 60 seconds when null is passed; it
        /// also sets a fixed 60-second read/write timeout and accepts gzip responses.
        /// </summary>
        private class WebClientEx : WebClient
        {
            readonly TimeSpan _timeout;

            public WebClientEx(TimeSpan? timeout)
            {
                _timeout = timeout ?? TimeSpan.FromSeconds(60);
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest request = base.GetWebRequest(address);
                if (request != null)
                {
                    HttpWebRequest req = request as HttpWebRequest;
                    if (req != null)
                    {
                        if (SkipCertificateValidation)
                        {
                            req.ServerCertificateValidationCallback =
                                ((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                        }

                        req.AutomaticDecompression = DecompressionMethods.GZip;
                        req.ReadWriteTimeout = 60 * 1000;
                    }
                    // Applied to any WebRequest, not only HTTP ones.
                    request.Timeout = (int)_timeout.TotalMilliseconds;
                }
                return request;
            }

            public bool SkipCertificateValidation { get; set; }
        }

        private static string addSpaceAfterLastDigit(string priceTxt)
        {
            if (priceTxt == null || priceTxt.Length < 3)
            {
                return priceTxt;
            }
            int lastDigitPosition = -1;
            for (int i = priceTxt.Length - 2; i > 0; i--)
            {
                if (char.IsDigit(priceTxt[i]))
                {
                    lastDigitPosition = i;
                    break;
                }
            }
            if (lastDigitPosition == -1)
            {
                return priceTxt;
            }
            string result = priceTxt.Substring(0, lastDigitPosition);
            string toAdd = priceTxt.Substring(lastDigitPosition + 1);
            return result + Strs.WHITE_SPACE + toAdd;
        }

        /// <summary>
        /// Manifest resource names are the assembly name followed by the resource directory and
        /// file name. An unknown name gives a null stream, which StreamReader rejects with
        /// ArgumentNullException.
        /// </summary>
        private static string GetFromResources(string resourceName)
        {
            String appName = Assembly.GetExecutingAssembly().GetName().Name;
            Assembly home = Assembly.GetExecutingAssembly();
            String complPath = appName + Strs.RECOURCE_DIR + resourceName;
            using (Stream resource = home.GetManifestResourceStream(complPath))
            {
                using (var reader = new StreamReader(resource))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static List<string> _currenciesList = null;
        private static readonly object ListLocker = new object();
        /// <summary>
        /// Returns the inner text of the first child element whose name is the currency tag, or
        /// null when no child matches.
        /// </summary>
        private static string findCurrencyByName(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.Name == Strs.SET_OF_CURRENCIES_TAG)
                {
                    return node.InnerText;
                }
            }
            return null;
        }
        /// <summary>
        /// Expects the document to have at least two top-level nodes and reads the children of the
        /// first child of the second one, one entry per currency. Entries without a currency tag
        /// are skipped, and the HashSet drops duplicate codes.
        /// </summary>
        private static HashSet<string> getCurrenciesList()
        {
            string codesXmlDoc = GetFromResources(Strs.INTERNAL_RES_ARCH_TAG);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(codesXmlDoc);
            XmlNodeList codes = xmlDoc.ChildNodes[1].ChildNodes[0].ChildNodes;
            HashSet<string> res = new HashSet<string>();
            foreach (XmlNode node in codes)
            {
                string item = findCurrencyByName(node.ChildNodes);
                if (item != null)
                {
                    res.Add(item);
                }
            }
            return res;
        }

        /// <summary>
        /// Lazily builds the list on first access under a lock, so concurrent price tasks parse the
        /// resource only once. If parsing throws, the field stays null and the next access retries.
        /// </summary>
        private static List<string> CurrenciesList
        {
            get
            {
                lock (ListLocker)
                {
                    if (_currenciesList == null)
                    {
                        _currenciesList = getCurrenciesList().ToList();
                    }
                    return _currenciesList;
                }
            }
        }

        /// <summary>
        /// Treats '.' as a digit so prices written as ".99" are found. It returns -1 if nothing
        /// from startFrom onward qualifies.
        /// </summary>
        private static int findIndexOfFirstDigit(string s, int startFrom)
        {
            int result = -1;
            for (int i = startFrom; i < s.Length; i++)
            {
                char item = s[i];
                if (char.IsDigit(item) || item == '.')
                {
                    return i;
                }
            }
            return result;
        }

        private static string findPriceStr(string html)
        {
            // A match at index 0 is treated the same as no match, and null is returned.
            int priceInd = html.IndexOf(INNER_DIV_TAG);
            if (priceInd <= 0)
            {
                return null;
            }

            int firstDigitInd = findIndexOfFirstDigit(html, priceInd);
            string priceTxt = copyDigits(html, ref firstDigitInd, 25);
            const string subValToRep = Strs.EX_TAG;
            // Takes the 60 characters following the price start; fewer remaining characters make
            // Substring throw, which the calling task reports as a failure.
            string html_str_to_process = html.Substring(firstDigitInd, 60).Replace(subValToRep, "");
            // Spacing and markup tags are stripped so the currency lookup sees a compact string.
            string currencyVal = findCurrency(html_str_to_process.Replace(Strs.SPACE_TAG, "").Replace(Strs.DIP_TAG, ""));

            // Result shape is "<digits><space><currency>", for example "19.99 EUR" if those were
            // the values found.
            return priceTxt + Strs.WHITE_SPACE + currencyVal;
        }

        /// <summary>
        /// Returns immediately; the listener is called later on a thread-pool thread, exactly once
        /// per call, with either the price or an error message.
        /// </summary>
        public static void startTasksGettingPriceOneYear(IPriceListener listener)
        {
            Task.Run(() =>
            {
                // Downloads the bare price page, without the campaign and reference suffix used in
                // the purchase link.
                string address = getUrlPriceOneYear_out_page_template();

                try
                {
                    string html = null;
                    // Process-wide setting: adds TLS 1.2 and removes SSL 3 while keeping the other
                    // enabled protocols, and it affects every later connection in the process.
                    ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12) & ~SecurityProtocolType.Ssl3;
                    using (WebClient client = new WebClient())
                    {
                        html = client.DownloadString(address);
                    }
                    if (string.IsNullOrEmpty(html))
                    {
                        listener.PriceNotReceivedOneYear(Strs.FAIL_GETTING_PRICE_ERROR);
                        return;
                    }
                    // findPriceStr can return null when the marker is missing, and that null is
                    // passed on as a received price.
                    string price = findPriceStr(html);
                    listener.PriceReceivedOneYear(price);
                }
                catch (Exception ex)
                {
                    // Network, parsing and range errors all end up here and are reported by their
                    // message only.
                    listener.PriceNotReceivedOneYear(ex.Message);
                }
                return;
            });
        }

        /// <summary>
        /// Same flow as the one-year method, but it uses the lifetime page and the lifetime
        /// listener callbacks.
        /// </summary>
        public static void startTasksGettingPriceLifeTime(IPriceListener listener)
        {
            Task.Run(() =>
            {
                string address = getUrlPriceLifeTime_out_page_template();

                try
                {
                    string html = null;
                    ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12) & ~SecurityProtocolType.Ssl3;
                    using (WebClient client = new WebClient())
                    {
                        html = client.DownloadString(address);
                    }
                    if (string.IsNullOrEmpty(html))
                    {
                        listener.PriceNotReceivedLifeTime(Strs.FAIL_GETTING_PRICE_ERROR);
                        return;
                    }
                    string price = findPriceStr(html);
                    listener.PriceReceivedLifeTime(price);
                }
                catch (Exception ex)
                {
                    listener.PriceNotReceivedLifeTime(ex.Message);
                }
                return;
            });
        }
    }
}
