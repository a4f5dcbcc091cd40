using System;

namespace VendorSite
{
    /// <summary>
    /// dotnet run --project stubs/VendorSite -- --port N
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 0;
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: VendorSite --port N");
                return 2;
            }
            var site = Site.Start(port);
            Console.WriteLine("vendor site stand-in at " + site.Url + " (set NORRERIA_VENDOR_URL to it)");
            site.WaitForStop();
            return 0;
        }
    }
}
