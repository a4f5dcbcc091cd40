using System;
using System.Net;
using System.Text;
using Setup.Configuration;
using Microsoft.Win32;

namespace Reporting {
    partial class UnpollReporter {
        // NORRERIA_VENDOR_URL points the report at another site (the stand-in of stubs/VendorSite)
        static readonly string TO_SUBSCRIBE = (Environment.GetEnvironmentVariable("NORRERIA_VENDOR_URL") ?? "https://vendor.example") + "/api/unpoll.php?";
        static readonly string DATA_PATTERN = "up={0}&mes={1}&uid={2}";
        static readonly string ADDITIONAL_PART = "additional=";

        static readonly string SITE = "https://vendor.example/{0}/purchase/?";

        static readonly string US_SITE = "https://vendor.example/purchase/?";
        static readonly string ADL_SOURCE = "adl_source=exe";
        static readonly string REF_ID = "&x-referral=";
        static readonly string DD = "&dd=";
        static readonly string VER = "&vers=";
        static readonly string UTM = "&utm_campaign=uninstall_en";

        internal static void SendUnpollReport(int i, String s) {
            try {
                var message = Uri.EscapeDataString(s);
                var additional = Uri.EscapeDataString(ReadReferralId());
                var webRequest =
                        WebRequest.Create(
                            TO_SUBSCRIBE + ADDITIONAL_PART + EncodeQuery(String.Format(DATA_PATTERN, i, message, additional)));
                var response = (HttpWebResponse)webRequest.GetResponse();
                var statusCode = response.StatusCode;
                response.Close();
            } catch {

            }
        }

        static string ReadReferralId() {
            var additional = "";
            try {
                var localKey = Registry.LocalMachine.OpenSubKey(InstallerSettings.SOFTWARE_REG_KEY, false);
                try {
                    if (localKey != null) {
                        var companyKey = localKey.OpenSubKey(InstallerSettings.CompanyName, false);
                        if (companyKey != null) {
                            var productKey = companyKey.OpenSubKey(InstallerSettings.ProductName, false);
                            if (productKey != null) {
                                var reid = productKey.GetValue("RefID") as string;
                                if (!string.IsNullOrEmpty(reid)) {
                                    additional = reid;
                                }
                            }
                            if (productKey != null) productKey.Close();
                        }
                        if (companyKey != null) companyKey.Close();
                    }
                } finally {
                    if (localKey != null) localKey.Dispose();
                }
            } catch {
            }
            return additional;
        }

        static string EncodeQuery(String s) {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).Replace("Q", "__").Replace("=", "--89").Replace("J", "_999-").Replace("z", "---");
        }
    }
}
