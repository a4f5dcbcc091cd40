// Stand-in for the vendor's web site (https://vendor.example), which is not here. It serves, on
// 127.0.0.1, what the programs ask of that site: the uninstaller's report (/api/unpoll.php), which it
// decodes and keeps; the client's feedback (/api/actions), accepted when its fields are complete; and
// the price pages for one year and for a lifetime (/price/one-year/, /price/lifetime/) in a language,
// from the price table it keeps. The programs reach it when NORRERIA_VENDOR_URL holds its address.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace VendorSite
{
    public class Site
    {
        /// <summary>An uninstall report: the survey's answer, the user's message and the referral id.</summary>
        public class Report
        {
            public int Up;
            public string Message;
            public string Uid;
        }

        /// <summary>A language's prices: one year, lifetime, and their currency code.</summary>
        public class Price
        {
            public string OneYear;
            public string Lifetime;
            public string Currency;
        }

        /// <summary>The price table, by language.</summary>
        public readonly ConcurrentDictionary<string, Price> Prices = new ConcurrentDictionary<string, Price>();

        private readonly HttpListener http = new HttpListener();
        private readonly ManualResetEventSlim stopped = new ManualResetEventSlim();
        private readonly List<Report> reports = new List<Report>();

        public string Url { get; }

        private Site(int port)
        {
            Url = "http://127.0.0.1:" + port;
            http.Prefixes.Add(Url + "/");
            http.Start();
            foreach (var lang in new[] { "de", "es", "fr", "nl", "pt", "sk" })
                Prices[lang] = new Price { OneYear = "27.95", Lifetime = "54.95", Currency = "EUR" };
            Prices["en"] = new Price { OneYear = "29.95", Lifetime = "59.95", Currency = "USD" };
            Prices["pl"] = new Price { OneYear = "119.00", Lifetime = "239.00", Currency = "PLN" };
            Prices["ru"] = new Price { OneYear = "2490", Lifetime = "4990", Currency = "RUB" };
            Prices["uk"] = new Price { OneYear = "1199", Lifetime = "2399", Currency = "UAH" };
        }

        /// <summary>Starts on 127.0.0.1:port; 0 takes a free port.</summary>
        public static Site Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var site = new Site(port);
            Task.Run(site.Serve);
            return site;
        }

        public void Stop()
        {
            http.Stop();
            stopped.Set();
        }

        public void WaitForStop()
        {
            stopped.Wait();
        }

        public Report[] Reports
        {
            get { lock (reports) return reports.ToArray(); }
        }

        private async Task Serve()
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await http.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            switch (request.Url.AbsolutePath)
            {
                case "/api/unpoll.php":
                    // the raw query: base64 keeps '+' and '/', which a decoded query would spoil
                    string raw = request.RawUrl.Substring(request.RawUrl.IndexOf("additional=", StringComparison.Ordinal) + "additional=".Length);
                    var fields = Fields(Encoding.UTF8.GetString(Convert.FromBase64String(DecodeQuery(raw))));
                    lock (reports)
                    {
                        reports.Add(new Report { Up = int.Parse(fields["up"]), Message = fields["mes"], Uid = fields["uid"] });
                    }
                    context.Response.StatusCode = 200;
                    break;

                case "/api/actions":
                    context.Response.StatusCode = IsCompleteFeedback(request.InputStream) ? 200 : 400;
                    break;

                case "/price/one-year/":
                case "/price/lifetime/":
                    Prices.TryGetValue(request.QueryString["lang"] ?? "", out var price);
                    string amount = price == null ? null : request.Url.AbsolutePath.Contains("one-year") ? price.OneYear : price.Lifetime;
                    var page = Encoding.UTF8.GetBytes(PricePage(amount, price?.Currency));
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    break;

                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        private static string PricePage(string amount, string currency)
        {
            string price = amount == null ? "not available" : amount + "&nbsp;<span>" + currency + "</span>";
            return "<html><head><title>Norreria</title></head><body>\n"
                   + "<div class=\"price\">" + price + "</div>\n"
                   + "<div class=\"note\">Taxes are included where they apply</div>\n</body></html>\n";
        }

        /// <summary>
        /// The posted feedback message as the client's converter writes it (type, action, direction,
        /// then email, language, subject and message as 16-bit-length UTF-8 strings): complete when
        /// the email holds @ and the subject and the message are there.
        /// </summary>
        private static bool IsCompleteFeedback(Stream body)
        {
            var reader = new BinaryReader(body);
            if (reader.ReadByte() != 14)
                return false;
            reader.ReadBytes(2);
            string email = ReadString(reader), language = ReadString(reader);
            string subject = ReadString(reader), message = ReadString(reader);
            return email != null && email.Contains('@') && !string.IsNullOrEmpty(subject) && !string.IsNullOrEmpty(message);
        }

        private static string ReadString(BinaryReader reader)
        {
            short length = reader.ReadInt16();
            return length < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        private static Dictionary<string, string> Fields(string query)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                fields[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return fields;
        }

        /// <summary>
        /// Undoes the reporter's swaps of base64 characters (Q to "__", = to "--89", J to "_999-", z to "---").
        /// Base64 has no '_' or '-', so reading left to right each one starts a swap.
        /// </summary>
        private static string DecodeQuery(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length;)
            {
                if (s.StartsWith("__", i)) { result.Append('Q'); i += 2; }
                else if (s.StartsWith("_999-", i)) { result.Append('J'); i += 5; }
                else if (s.StartsWith("--89", i)) { result.Append('='); i += 4; }
                else if (s.StartsWith("---", i)) { result.Append('z'); i += 3; }
                else { result.Append(s[i]); i++; }
            }
            return result.ToString();
        }
    }

    static class StringExtensions
    {
        public static bool StartsWith(this string s, string value, int index)
        {
            return string.CompareOrdinal(s, index, value, 0, value.Length) == 0;
        }
    }
}
