using System;
using System.Threading.Tasks;
using belmelio.settings;
using belmelio.utils.Converters;
using norreria.Logic;
using norreria.logic.Feedback;
using Xunit;

namespace Norreria.Tests
{
    /// <summary>
    /// The client's jobs on the vendor's site: feedback and the purchase prices.
    /// </summary>
    public class WebJobsTests
    {
        private class Prices : IPriceListener
        {
            public readonly TaskCompletionSource<string> OneYear = new TaskCompletionSource<string>();
            public readonly TaskCompletionSource<string> Lifetime = new TaskCompletionSource<string>();
            public string NotReceivedReason;

            public void PriceReceivedOneYear(string priceTxt) { OneYear.SetResult(priceTxt); }
            public void PriceNotReceivedOneYear(string reason) { NotReceivedReason = reason; OneYear.SetResult(null); }
            public void PriceReceivedLifeTime(string priceTxt) { Lifetime.SetResult(priceTxt); }
            public void PriceNotReceivedLifeTime(string reason) { NotReceivedReason = reason; Lifetime.SetResult(null); }
        }

        public WebJobsTests()
        {
            Assert.NotNull(Vendor.Site);
        }

        [Fact]
        public void FeedbackIsAcceptedOrRefused()
        {
            var converter = new BinaryConverter();
            Assert.Equal(200, FeedbackCore.SendRequestToApi("ann@example.org", "en", "Slow pages", "News sites load slowly", converter));
            Assert.Equal(400, FeedbackCore.SendRequestToApi("ann.example.org", "en", "Slow pages", "News sites load slowly", converter));
        }

        private static Prices GetPrices(string language)
        {
            GlobalSettings.getInstance().setCurrentLanguagePublic(language);
            var prices = new Prices();
            BuynowPayproPriceParser.startTasksGettingPriceOneYear(prices);
            BuynowPayproPriceParser.startTasksGettingPriceLifeTime(prices);
            Assert.True(Task.WaitAll(new Task[] { prices.OneYear.Task, prices.Lifetime.Task }, TimeSpan.FromSeconds(20)));
            return prices;
        }

        [Fact]
        public void PricesAreParsedFromThePages()
        {
            var de = GetPrices("de");
            Assert.Equal("27.95 EUR", de.OneYear.Task.Result);
            Assert.Equal("54.95 EUR", de.Lifetime.Task.Result);
        }

        [Fact]
        public void PageWithoutPriceIsNotReceived()
        {
            Vendor.Site.Prices.TryRemove("sk", out _);
            var sk = GetPrices("sk");
            Assert.Null(sk.OneYear.Task.Result);
            Assert.Null(sk.Lifetime.Task.Result);
            Assert.False(string.IsNullOrEmpty(sk.NotReceivedReason));
        }
    }
}
