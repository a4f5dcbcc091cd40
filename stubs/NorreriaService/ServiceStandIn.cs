// Stand-in for the Norreria Windows service, which is not here: the real one is a filtering service
// with a kernel driver. This one listens on 127.0.0.1, reads each request in the layout the client's
// messages write, and answers from the state it keeps (loaded from a JSON file) in the layout the
// client's messages read. One request and one answer per connection, as the client's Requester does.
// The licence server and the vendor server behind the real service are not here either: every
// activation is refused, and registration and feedback are only checked for complete fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using belmelio.logic.Managing.Messages;
using belmelio.logic.Model.Enums;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;

namespace NorreriaService
{
    public class ServiceStandIn
    {
        private class Filter
        {
            public int Id; public string Name; public string Description; public bool Active;
            public int Version; public long Size; public DateTime Date; public double Progress = 100;
        }

        private class App
        {
            public int Id; public string Name; public string Path; public int Category; public int Status;
            public bool CanFilter; public bool Custom; public bool IsNew; public bool StatusChanged;
        }

        private class Domain
        {
            public string Source; public string Name; public int Other;
        }

        private class UrlRow
        {
            public string Url; public string Rule; public string RuleType; public int RuleId; public string Start; public string Finish;
        }

        // the ping's status: ServiceControllerStatus.Running while filtering, Paused when it is stopped
        private const short Running = 4, Paused = 7;
        private const int StatusRefused = 406, FreeActivationRefused = 403;

        private readonly object sync = new object();
        private readonly IBinaryConverter converter = new BinaryConverter();
        private readonly TcpListener listener;
        private readonly ManualResetEventSlim stopped = new ManualResetEventSlim();

        private long settings;
        private string language;
        private string version, releaseDate;
        private bool filtering = true, updatingFilters;
        private ulong traffic, blocked;
        private int sites, threats;
        private readonly List<Filter> filters = new List<Filter>();
        private readonly List<App> apps = new List<App>();
        private readonly List<Domain> domains = new List<Domain>();
        private readonly List<UrlRow> urls = new List<UrlRow>();

        public int Port { get; }

        private ServiceStandIn(int port, string stateJson)
        {
            LoadState(stateJson);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 takes a free port) with the state of the JSON text.</summary>
        public static ServiceStandIn Start(int port, string stateJson)
        {
            var service = new ServiceStandIn(port, stateJson);
            Task.Run(service.AcceptLoop);
            return service;
        }

        public void Stop()
        {
            listener.Stop();
            stopped.Set();
        }

        public void WaitForStop()
        {
            stopped.Wait();
        }

        public bool IsStopped => stopped.IsSet;

        private void LoadState(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            settings = Long(root, "settings");
            language = Text(root, "language", "en");
            version = Text(root, "version", "");
            releaseDate = Text(root, "releaseDate", "");
            foreach (var f in Items(root, "filters"))
            {
                filters.Add(new Filter
                {
                    Id = (int)Long(f, "id"), Name = Text(f, "name", ""), Description = Text(f, "description", ""),
                    Active = Bool(f, "active"), Version = (int)Long(f, "version"), Size = Long(f, "size"),
                    Date = DateTime.Parse(Text(f, "date", "2000-01-01"))
                });
            }
            foreach (var a in Items(root, "apps"))
            {
                apps.Add(new App
                {
                    Id = (int)Long(a, "id"), Name = Text(a, "name", ""), Path = Text(a, "path", ""),
                    Category = (int)Long(a, "category"), Status = (int)Long(a, "status"),
                    CanFilter = Bool(a, "canFilter"), Custom = Bool(a, "custom")
                });
            }
            foreach (var d in Items(root, "domains"))
            {
                domains.Add(new Domain { Source = Text(d, "source", ""), Name = Text(d, "domain", ""), Other = (int)Long(d, "other") });
            }
            if (root.TryGetProperty("statistics", out var s))
            {
                traffic = (ulong)Long(s, "traffic");
                blocked = (ulong)Long(s, "blocked");
                sites = (int)Long(s, "sites");
                threats = (int)Long(s, "threats");
                foreach (var u in Items(s, "urls"))
                {
                    urls.Add(new UrlRow
                    {
                        Url = Text(u, "url", ""), Rule = Text(u, "rule", ""), RuleType = Text(u, "ruleType", ""),
                        RuleId = (int)Long(u, "ruleId"), Start = Text(u, "start", ""), Finish = Text(u, "finish", "")
                    });
                }
            }
        }

        private static IEnumerable<JsonElement> Items(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var a) ? a.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }

        private static long Long(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var v) ? v.GetInt64() : 0;
        }

        private static bool Bool(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var v) && v.GetBoolean();
        }

        private static string Text(JsonElement e, string name, string fallback)
        {
            return e.TryGetProperty(name, out var v) ? v.GetString() : fallback;
        }

        private async Task AcceptLoop()
        {
            while (!stopped.IsSet)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            bool stopAfter = false;
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var type = (MessageTypes)converter.GetByte(stream);
                    var action = (ActionTypes)converter.GetByte(stream);
                    converter.GetByte(stream); // direction
                    lock (sync)
                    {
                        stopAfter = Answer(type, action, stream);
                    }
                    stream.Flush();
                }
                catch (Exception)
                {
                    // a broken request gets no answer: the client sees an empty response
                }
            }
            if (stopAfter)
            {
                Stop();
            }
        }

        private void Head(Stream s, MessageTypes type, ActionTypes action)
        {
            converter.PutByte(s, (byte)type);
            converter.PutByte(s, (byte)action);
            converter.PutByte(s, (byte)Direction.Response);
        }

        private void Ok(Stream s)
        {
            Head(s, MessageTypes.Success, ActionTypes.Refresh);
        }

        /// <summary>Reads the rest of one request and writes its answer. True when the service must stop.</summary>
        private bool Answer(MessageTypes type, ActionTypes action, Stream s)
        {
            switch (type)
            {
                case MessageTypes.GlobalSettings:
                    if (action == ActionTypes.Update)
                    {
                        short setting = converter.GetShort(s);
                        short value = converter.GetShort(s);
                        settings = value != 0 ? settings | (1L << setting) : settings & ~(1L << setting);
                    }
                    Head(s, MessageTypes.GlobalSettings, ActionTypes.Select);
                    converter.PutLong(s, settings);
                    converter.PutString(s, language);
                    return false;

                case MessageTypes.LangSetting:
                    language = converter.GetString(s);
                    Ok(s);
                    return false;

                case MessageTypes.VersionActivationAndDate:
                    Head(s, type, ActionTypes.Service);
                    converter.PutString(s, "");            // version of the activation: none
                    converter.PutString(s, "");            // date of the activation: none
                    converter.PutString(s, version);
                    converter.PutString(s, releaseDate);
                    converter.PutString(s, "");            // licence id: none
                    converter.PutShort(s, 0);              // no licence present
                    converter.PutShort(s, 0);              // so none expired
                    return false;

                case MessageTypes.Activation:
                {
                    string key = converter.GetString(s);
                    converter.GetInt(s);
                    long width = converter.GetLong(s);
                    long height = converter.GetLong(s);
                    // the licence server behind the service always refuses
                    int status = string.IsNullOrEmpty(key) ? FreeActivationRefused : StatusRefused;
                    Head(s, type, ActionTypes.Service);
                    converter.PutString(s, key);
                    converter.PutInt(s, status);
                    converter.PutLong(s, width);
                    converter.PutLong(s, height);
                    return false;
                }

                case MessageTypes.WindowsServicePing:
                    Head(s, type, ActionTypes.Service);
                    converter.PutShort(s, filtering ? Running : Paused);
                    return false;

                case MessageTypes.WindowsService:
                    Ok(s);
                    return true;

                case MessageTypes.StartFiltering:
                case MessageTypes.StopFiltering:
                    filtering = type == MessageTypes.StartFiltering;
                    Ok(s);
                    return false;

                case MessageTypes.ExceptionDomains:
                    AnswerDomains(action, s);
                    return false;

                case MessageTypes.Applications:
                    AnswerApps(action, s);
                    return false;

                case MessageTypes.Filters:
                    AnswerFilters(action, s);
                    return false;

                case MessageTypes.StatisticsFiltering:
                    AnswerStatistics(action, s);
                    return false;

                case MessageTypes.Registration:
                {
                    string lang = converter.GetString(s), email = converter.GetString(s), phone = converter.GetString(s);
                    string first = converter.GetString(s), last = converter.GetString(s);
                    converter.GetInt(s);
                    bool complete = IsEmail(email) && !string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(last);
                    Head(s, type, ActionTypes.Refresh);
                    foreach (var text in new[] { lang, email, phone, first, last }) converter.PutString(s, text);
                    converter.PutInt(s, complete ? 200 : 400);
                    return false;
                }

                case MessageTypes.Feedback:
                {
                    string email = converter.GetString(s), lang = converter.GetString(s);
                    string subject = converter.GetString(s), message = converter.GetString(s);
                    converter.GetInt(s);
                    bool complete = IsEmail(email) && !string.IsNullOrEmpty(message);
                    Head(s, type, ActionTypes.Service);
                    foreach (var text in new[] { email, lang, subject, message }) converter.PutString(s, text);
                    converter.PutInt(s, complete ? 200 : 400);
                    return false;
                }

                default:
                    throw new InvalidDataException("no such request: " + type);
            }
        }

        private static bool IsEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && email.Contains('@');
        }

        private void AnswerDomains(ActionTypes action, Stream s)
        {
            if (action == ActionTypes.Insert || action == ActionTypes.Delete)
            {
                converter.GetShort(s);
                int count = converter.GetInt(s);
                for (int i = 0; i < count; i++)
                {
                    var d = new Domain { Source = converter.GetString(s) ?? "", Name = converter.GetString(s) ?? "", Other = converter.GetInt(s) };
                    domains.RemoveAll(x => string.Equals(x.Name, d.Name, StringComparison.OrdinalIgnoreCase));
                    if (action == ActionTypes.Insert) domains.Add(d);
                }
            }
            else if (action == ActionTypes.Clear)
            {
                domains.Clear();
            }
            Head(s, MessageTypes.ExceptionDomains, ActionTypes.Select);
            converter.PutShort(s, 1);
            converter.PutInt(s, domains.Count);
            foreach (var d in domains)
            {
                converter.PutString(s, d.Source);
                converter.PutString(s, d.Name);
                converter.PutInt(s, d.Other);
            }
        }

        private void AnswerApps(ActionTypes action, Stream s)
        {
            switch (action)
            {
                case ActionTypes.Insert:
                {
                    converter.GetInt(s);
                    string path = converter.GetString(s), name = converter.GetString(s);
                    if (!apps.Any(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase)))
                    {
                        int id = apps.Count == 0 ? 1 : apps.Max(a => a.Id) + 1;
                        apps.Add(new App { Id = id, Name = name, Path = path, Category = 1, Status = -1, CanFilter = true, Custom = true, IsNew = true });
                    }
                    break;
                }
                case ActionTypes.Update:
                {
                    int id = converter.GetInt(s);
                    converter.GetString(s);
                    int status = converter.GetInt(s), category = converter.GetInt(s);
                    var app = apps.FirstOrDefault(a => a.Id == id);
                    if (app != null)
                    {
                        if (status >= -1 && status <= 1) { app.Status = status; app.StatusChanged = true; }
                        if (category >= 0 && category <= 3) app.Category = category;
                    }
                    break;
                }
                case ActionTypes.Delete:
                {
                    int id = converter.GetInt(s);
                    string path = converter.GetString(s);
                    apps.RemoveAll(a => a.Id == id && string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase));
                    break;
                }
            }
            Head(s, MessageTypes.Applications, ActionTypes.Select);
            // the list changed (a refresh finds nothing new here)
            converter.PutShort(s, (short)(action == ActionTypes.Insert || action == ActionTypes.Update || action == ActionTypes.Delete ? 1 : 0));
            converter.PutInt(s, apps.Count);
            foreach (var a in apps)
            {
                converter.PutInt(s, a.Category);
                converter.PutInt(s, a.Id);
                converter.PutInt(s, a.Status);
                converter.PutInt(s, 0);
                converter.PutString(s, a.Name);
                converter.PutString(s, a.Path);
                converter.PutShort(s, (short)(a.IsNew ? 1 : 0));
                converter.PutShort(s, (short)(a.Custom ? 1 : 0));
                converter.PutShort(s, (short)(a.CanFilter ? 1 : 0));
                converter.PutShort(s, (short)(a.StatusChanged ? 1 : 0));
                converter.PutShort(s, 0);
            }
        }

        private void AnswerFilters(ActionTypes action, Stream s)
        {
            if (action == ActionTypes.Update)
            {
                int id = converter.GetInt(s);
                bool active = converter.GetShort(s) != 0;
                var filter = filters.FirstOrDefault(f => f.Id == id);
                if (filter != null) filter.Active = active;
                Head(s, MessageTypes.Filters, ActionTypes.Update);
                converter.PutInt(s, id);
                converter.PutShort(s, (short)(filter != null && filter.Active ? 1 : 0));
                return;
            }
            if (action == ActionTypes.Service)
            {
                updatingFilters = converter.GetShort(s) != 0;
                if (updatingFilters) filters.ForEach(f => f.Progress = 0);
                Head(s, MessageTypes.Filters, ActionTypes.Service);
                converter.PutShort(s, (short)(updatingFilters ? 1 : 0));
                return;
            }

            var parts = (FilterModelParts)converter.GetShort(s);
            short updateView = converter.GetShort(s);
            if (updatingFilters && parts.HasFlag(FilterModelParts.Progress))
            {
                AdvanceUpdate();
            }
            Head(s, MessageTypes.Filters, ActionTypes.Select);
            converter.PutInt(s, (int)parts);
            converter.PutShort(s, (short)(updatingFilters ? 1 : 0));
            converter.PutShort(s, updateView);
            converter.PutInt(s, filters.Count);
            foreach (var f in filters)
            {
                converter.PutInt(s, f.Id);
                if (parts.HasFlag(FilterModelParts.Active)) converter.PutShort(s, (short)(f.Active ? 1 : 0));
                if (parts.HasFlag(FilterModelParts.Version)) converter.PutInt(s, f.Version);
                if (parts.HasFlag(FilterModelParts.Date)) converter.PutLong(s, f.Date.Ticks);
                if (parts.HasFlag(FilterModelParts.Size)) converter.PutLong(s, f.Size);
                if (parts.HasFlag(FilterModelParts.Progress)) converter.PutDouble(s, f.Progress);
                if (parts.HasFlag(FilterModelParts.Name)) converter.PutString(s, f.Name);
                if (parts.HasFlag(FilterModelParts.Description)) converter.PutString(s, f.Description);
            }
        }

        /// <summary>Each progress request moves the running update a quarter on; at 100 the filters are new.</summary>
        private void AdvanceUpdate()
        {
            foreach (var f in filters)
            {
                f.Progress = Math.Min(100, f.Progress + 25);
                if (f.Progress >= 100)
                {
                    f.Date = DateTime.Now;
                    f.Size += 1024;
                    f.Version++;
                }
            }
            if (filters.All(f => f.Progress >= 100))
            {
                updatingFilters = false;
            }
        }

        private void AnswerStatistics(ActionTypes action, Stream s)
        {
            short kind = converter.GetShort(s);
            if (action == ActionTypes.Clear)
            {
                if (kind == (short)GlobalSettingTypes.AdLocker) { traffic = 0; blocked = 0; }
                else if (kind == (short)GlobalSettingTypes.Safebrowsing) { sites = 0; threats = 0; }
                else urls.Clear();
                Ok(s);
                return;
            }

            int outSize = converter.GetInt(s);
            Head(s, MessageTypes.StatisticsFiltering, ActionTypes.Select);
            converter.PutShort(s, kind);
            if (kind == (short)GlobalSettingTypes.AllTraffic)
            {
                converter.PutShort(s, 2);
                converter.PutULong(s, traffic);
                converter.PutULong(s, blocked);
            }
            else if (kind == (short)GlobalSettingTypes.AllTrafModel)
            {
                converter.PutShort(s, 2);
                converter.PutInt(s, sites);
                converter.PutInt(s, threats);
            }
            else if (kind == (short)GlobalSettingTypes.AcceptedUrlGrid)
            {
                // the newest rows, at most the size asked (0 asks for all)
                var rows = outSize > 0 ? urls.Skip(Math.Max(0, urls.Count - outSize)).ToList() : urls;
                converter.PutInt(s, rows.Count);
                foreach (var r in rows)
                {
                    converter.PutString(s, r.Url);
                    converter.PutString(s, r.Rule);
                    converter.PutString(s, r.RuleType);
                    converter.PutInt(s, r.RuleId);
                    converter.PutString(s, r.Start);
                    converter.PutString(s, r.Finish);
                }
            }
        }
    }
}
