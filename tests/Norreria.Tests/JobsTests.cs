extern alias stub;

using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using belmelio.logic.Managing.Client;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.Enums;
using belmelio.logic.Model.ModelView;
using belmelio.logic.ServerAPIClient;
using Xunit;
using ServiceStandIn = stub::NorreriaService.ServiceStandIn;

namespace Norreria.Tests
{
    /// <summary>
    /// Each job of the client, from the locator's controller to the service stand-in and back to the listener.
    /// </summary>
    public class JobsTests : IDisposable
    {
        private const string State = @"{
            ""settings"": 6, ""language"": ""de"", ""version"": ""1.0.3.2"", ""releaseDate"": ""2026-11-30"",
            ""filters"": [
                { ""id"": 20, ""name"": ""Ads"", ""description"": ""Ad filter"", ""active"": true, ""version"": 4, ""size"": 4096, ""date"": ""2026-11-01"" },
                { ""id"": 1001, ""name"": ""Social"", ""description"": ""Widgets"", ""active"": false, ""version"": 2, ""size"": 2048, ""date"": ""2026-10-01"" } ],
            ""apps"": [
                { ""id"": 1, ""name"": ""Browser"", ""path"": ""C:\\b.exe"", ""category"": 2, ""status"": 1, ""canFilter"": true },
                { ""id"": 2, ""name"": ""Chat"", ""path"": ""C:\\c.exe"", ""category"": 3, ""status"": 0, ""canFilter"": true } ],
            ""domains"": [ { ""source"": ""user"", ""domain"": ""example.org"", ""other"": 0 },
                           { ""source"": ""user"", ""domain"": ""example.net"", ""other"": 0 } ],
            ""statistics"": { ""traffic"": 5000, ""blocked"": 12, ""sites"": 9, ""threats"": 2, ""urls"": [
                { ""url"": ""https://a.example/x.js"", ""rule"": ""||a.example^"", ""ruleType"": ""block"", ""ruleId"": 20, ""start"": ""1"", ""finish"": ""2"" },
                { ""url"": ""https://b.example/y.js"", ""rule"": ""||b.example^"", ""ruleType"": ""block"", ""ruleId"": 20, ""start"": ""3"", ""finish"": ""4"" },
                { ""url"": ""https://c.example/z.js"", ""rule"": ""||c.example^"", ""ruleType"": ""hide"", ""ruleId"": 1001, ""start"": ""5"", ""finish"": ""6"" } ] }
        }";

        private static readonly ManagingControllersLocator Locator = ManagingControllersLocator.Instance;
        private readonly ServiceStandIn service = ServiceStandIn.Start(0, State);
        private readonly Listener listener = new Listener();

        public JobsTests()
        {
            ManagingClient.Instance.TcpPort = service.Port;
        }

        public void Dispose()
        {
            service.Stop();
        }

        [Fact]
        public void SettingIsLoadedAndChanged()
        {
            Locator.GlobalSettingsController.QueryLoadSettings(listener);
            var loaded = listener.Next<SettingsEventArgs>();
            Assert.Equal(6, loaded.Settings);
            Assert.Equal("de", loaded.Language);

            Locator.GlobalSettingsController.QuerySetSetting(listener, GlobalSettingTypes.AdLocker, false);
            Assert.Equal(4, listener.Next<SettingsEventArgs>().Settings);
            Locator.GlobalSettingsController.QuerySetSetting(listener, GlobalSettingTypes.HTTPSFiltering, true);
            Assert.Equal(4 | 128, listener.Next<SettingsEventArgs>().Settings);
        }

        [Fact]
        public void LanguageIsSet()
        {
            Locator.GlobalSettingsController.QueryLang(listener, "pl");
            Assert.Same(EventArgs.Empty, listener.Next());
            Locator.GlobalSettingsController.QueryLoadSettings(listener);
            Assert.Equal("pl", listener.Next<SettingsEventArgs>().Language);
        }

        [Fact]
        public void VersionAndLicenceState()
        {
            Locator.GlobalSettingsController.QueryVersionAndDate(listener);
            var state = listener.Next<NorreriaActivationSettingsEventArgs>();
            Assert.Equal("1.0.3.2", state.VersionNorreria);
            Assert.Equal("2026-11-30", state.DateReleaseNorreria);
            Assert.False(state.IsLicensePresent);
            Assert.False(state.IsLicenseExpired);
        }

        [Fact]
        public void ActivationIsRefused()
        {
            Locator.ActivationController.QueryActivation(listener, "", 1920, 1080);
            var free = listener.Next<ActivationEventArgs>();
            Assert.Equal(ServerApiResponseCodes.FreeActivationNotPermittedAnymore, free.ServerResponseHttpStatus);
            Assert.Equal("ServerApi_ResponseCode403", ServerApiResponseCodes.getResourceKey(free.ServerResponseHttpStatus));

            Locator.ActivationController.QueryActivation(listener, "ABC-DEF-GHI", 1920, 1080);
            var keyed = listener.Next<ActivationEventArgs>();
            Assert.Equal(406, keyed.ServerResponseHttpStatus);
            Assert.Equal("ServerApi_ResponseCode406", ServerApiResponseCodes.getResourceKey(keyed.ServerResponseHttpStatus));
        }

        [Fact]
        public void ServiceAnswersPing()
        {
            Locator.GlobalSettingsController.QueryServicePing(listener);
            Assert.Equal(4, listener.Next<NorreriaServicePingEventArgs>().ServicePing);
        }

        [Fact]
        public void FilteringIsStoppedAndStarted()
        {
            Locator.StopFilteringController.Query(listener);
            Assert.Same(EventArgs.Empty, listener.Next());
            Locator.GlobalSettingsController.QueryServicePing(listener);
            Assert.Equal(7, listener.Next<NorreriaServicePingEventArgs>().ServicePing);

            Locator.StartFilteringController.Query(listener);
            Assert.True(listener.Next<StartFilteringEventArgs>().IsStartingFiltering);
            Locator.GlobalSettingsController.QueryServicePing(listener);
            Assert.Equal(4, listener.Next<NorreriaServicePingEventArgs>().ServicePing);
        }

        [Fact]
        public void StatisticsOfEachKindAndTheirClearing()
        {
            var controller = Locator.GlobalSettingsController;
            controller.QueryStatisticsFilteringNorreRia(listener, GlobalSettingTypes.AdLocker);
            var ads = listener.Next<StatisticsFilteringEventArgs>();
            Assert.Equal(5000UL, ads.TrafficResult);
            Assert.Equal(12UL, ads.BlockResult);

            controller.QueryStatisticsFilteringNorreRia(listener, GlobalSettingTypes.Safebrowsing);
            var sb = listener.Next<StatisticsFilteringEventArgs>();
            Assert.Equal(9, sb.RowsCount);
            Assert.Equal(2, sb.ThreatRowsCount);

            controller.QueryStatisticsFiltering(listener, 0);
            var rows = listener.Next<StatisticsFilteringEventArgs>().ValueTabDB;
            Assert.Equal(new[] { "https://a.example/x.js", "https://b.example/y.js", "https://c.example/z.js" }, rows.Select(r => r.Url));
            Assert.Equal(1001, rows[2].Rule_Id);
            controller.QueryStatisticsFiltering(listener, 2);
            Assert.Equal(2, listener.Next<StatisticsFilteringEventArgs>().ValueTabDB.Count);

            controller.QueryStatisticsMainClear(listener);
            Assert.Same(EventArgs.Empty, listener.Next());
            controller.QueryStatisticsFilteringNorreRia(listener, GlobalSettingTypes.AdLocker);
            Assert.Equal(0UL, listener.Next<StatisticsFilteringEventArgs>().TrafficResult);

            controller.QueryStatisticsFilteringClear(listener);
            Assert.Same(EventArgs.Empty, listener.Next());
            controller.QueryStatisticsFiltering(listener, 0);
            Assert.Empty(listener.Next<StatisticsFilteringEventArgs>().ValueTabDB);
        }

        private string[] Domains(DomainEventArgs args)
        {
            return args.DomainModelArray.Select(d => d.DomainName).ToArray();
        }

        [Fact]
        public void ExceptionDomainsAreLoadedAddedRemovedAndCleared()
        {
            var controller = Locator.DomainsController;
            controller.QueryLoadExceptionDomains(listener);
            Assert.Equal(new[] { "example.org", "example.net" }, Domains(listener.Next<DomainEventArgs>()));

            controller.QueryInsertExceptionDomain(listener, new DomainModel { DomainName = "ads.example.com" });
            Assert.Equal(new[] { "example.org", "example.net", "ads.example.com" }, Domains(listener.Next<DomainEventArgs>()));

            controller.QueryRemoveExceptionDomain(listener, new DomainModel { Source = "user", DomainName = "example.org" });
            Assert.Equal(new[] { "example.net", "ads.example.com" }, Domains(listener.Next<DomainEventArgs>()));

            controller.QueryClearExceptionDomains(listener);
            Assert.Empty(listener.Next<DomainEventArgs>().DomainModelArray);
        }

        [Fact]
        public void AppsAreLoadedAddedUpdatedRecategorisedRemovedAndRefreshed()
        {
            var controller = Locator.AppsController;
            controller.QueryLoadApps(listener);
            var loaded = listener.Next<AppsListEventArgs>().AppModelArray;
            Assert.Equal(new[] { "Browser", "Chat" }, loaded.Select(a => a.Name));
            Assert.Equal(AppCategoryId.MESSENGER, loaded[1].AppCategory);

            controller.Insert(listener, @"C:\tool.exe", "Tool");
            var tool = listener.Next<AppsListEventArgs>().AppModelArray.Single(a => a.Name == "Tool");
            Assert.True(tool.CustomApp);
            Assert.Equal(@"C:\tool.exe", tool.BinPath);

            controller.Update(listener, tool.Id, tool.BinPath, 0);
            tool = listener.Next<AppsListEventArgs>().AppModelArray.Single(a => a.Id == tool.Id);
            Assert.Equal(0, tool.StatusInt);
            Assert.Equal(AppCategoryId.USER_APP, tool.AppCategory);

            controller.UpdateCategory(listener, tool.Id, tool.BinPath, (int)AppCategoryId.BROWSER);
            tool = listener.Next<AppsListEventArgs>().AppModelArray.Single(a => a.Id == tool.Id);
            Assert.Equal(AppCategoryId.BROWSER, tool.AppCategory);
            Assert.Equal(0, tool.StatusInt);

            controller.Delete(listener, tool.Id, tool.BinPath);
            Assert.Equal(new[] { "Browser", "Chat" }, listener.Next<AppsListEventArgs>().AppModelArray.Select(a => a.Name));

            controller.Refresh(listener);
            var refreshed = listener.Next<AppsListEventArgs>();
            Assert.Equal(2, refreshed.AppModelArray.Count);
            Assert.False(refreshed.Update);
        }

        [Fact]
        public void FiltersAreLoadedByPartsToggledAndUpdated()
        {
            var controller = Locator.FiltersController;
            controller.QueryLoadFilters(listener, false, FilterModelParts.Active | FilterModelParts.Name);
            var loaded = listener.Next<FiltersEventArgs>();
            Assert.Equal(new[] { "Ads", "Social" }, loaded.FiltersList.Select(f => f.Name));
            Assert.Equal(new[] { true, false }, loaded.FiltersList.Select(f => f.Active));
            Assert.Null(loaded.FiltersList[0].Description);

            controller.QueryToggleStatus(listener, 1001, true);
            listener.Next<FiltersEventArgs>();
            controller.QueryLoadFilters(listener, false, FilterModelParts.Active);
            Assert.True(listener.Next<FiltersEventArgs>().FiltersList[1].Active);

            controller.QueryLoadFilters(listener, false, FilterModelParts.FilterInfo);
            var before = listener.Next<FiltersEventArgs>().FiltersList;
            controller.QueryStartUpdateFilters(listener);
            Assert.True(listener.Next<FiltersEventArgs>().UpdateAction);

            var progress = new System.Collections.Generic.List<double>();
            FiltersEventArgs status;
            do
            {
                controller.QueryLoadFilters(listener, null, FilterModelParts.Progress);
                status = listener.Next<FiltersEventArgs>();
                progress.Add(status.FiltersList[0].Progress);
            }
            while (status.UpdateAction && progress.Count < 10);
            Assert.Equal(new double[] { 25, 50, 75, 100 }, progress);

            controller.QueryLoadFilters(listener, false, FilterModelParts.FilterInfo);
            var after = listener.Next<FiltersEventArgs>().FiltersList;
            Assert.True(after[0].DateObj > before[0].DateObj);
            Assert.True(after[0].SizeBytes > before[0].SizeBytes);
        }

        [Fact]
        public void RegistrationAndFeedbackAreAcceptedOrRefused()
        {
            Locator.RegistrationController.Query(listener, "en", "ann@example.org", "+4912345678", "Ann", "Lee");
            Assert.Equal(200, listener.Next<RegistrationEventArgs>().ServerResponseHttpStatus);
            Locator.RegistrationController.Query(listener, "en", "ann.example.org", "+4912345678", "Ann", "");
            Assert.Equal(400, listener.Next<RegistrationEventArgs>().ServerResponseHttpStatus);

            Locator.FeedbackController.Query(listener, "ann@example.org", "en", "Hello", "It works");
            Assert.Equal(200, listener.Next<FeedbackEventArgs>().ServerResponseHttpStatus);
            Locator.FeedbackController.Query(listener, "ann@example.org", "en", "Hello", "");
            Assert.Equal(400, listener.Next<FeedbackEventArgs>().ServerResponseHttpStatus);
        }

        [Fact]
        public void ServiceIsStopped()
        {
            Locator.ServiceStopController.Query(listener);
            Assert.Same(EventArgs.Empty, listener.Next());
            service.WaitForStop();
            Assert.True(service.IsStopped);
        }

        [Fact]
        public void MalformedAnswerIsAnEmptyResponse()
        {
            var broken = ServiceStandIn.Start(0, @"{ ""apps"": [ { ""id"": 1, ""name"": ""Odd"", ""path"": ""C:\\o.exe"", ""category"": 9 } ] }");
            try
            {
                ManagingClient.Instance.TcpPort = broken.Port;
                Locator.AppsController.QueryLoadApps(listener);
                Assert.Null(listener.Next());
                Assert.Equal(1, listener.EmptyResponses);
            }
            finally
            {
                broken.Stop();
            }
        }

        [Fact]
        public void NothingListensSoTheListenerGetsAnEmptyResponse()
        {
            service.Stop();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int freePort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ManagingClient.Instance.TcpPort = freePort;

            Locator.GlobalSettingsController.QueryLoadSettings(listener);
            Assert.Null(listener.Next());
            Assert.Equal(1, listener.EmptyResponses);
        }
    }
}
