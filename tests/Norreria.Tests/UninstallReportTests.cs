using System.Linq;
using Reporting;
using Xunit;

namespace Norreria.Tests
{
    public class UninstallReportTests
    {
        [Fact]
        public void ReportReachesTheSiteWithItsFields()
        {
            var site = Vendor.Site;
            const string message = "Too slow & it blocked my bank: 100% sure? Zażółć gęślą jaźń / QJz=";

            UnpollReporter.SendUnpollReport(5, message);

            var report = site.Reports.Last();
            Assert.Equal(5, report.Up);
            Assert.Equal(message, report.Message);
            Assert.Equal("", report.Uid);
        }
    }
}
