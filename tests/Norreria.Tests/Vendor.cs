extern alias vendor;

using System;

namespace Norreria.Tests
{
    /// <summary>
    /// One vendor site stand-in for the whole run; the programs read NORRERIA_VENDOR_URL once.
    /// </summary>
    static class Vendor
    {
        public static readonly vendor::VendorSite.Site Site = Start();

        private static vendor::VendorSite.Site Start()
        {
            var site = vendor::VendorSite.Site.Start(0);
            Environment.SetEnvironmentVariable("NORRERIA_VENDOR_URL", site.Url);
            return site;
        }
    }
}
