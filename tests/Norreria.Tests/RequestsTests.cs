using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Client;
using belmelio.logic.Managing.Controllers;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.MessagesBase;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;
using Xunit;

namespace Norreria.Tests
{
    /// <summary>
    /// What a controller's request carries on the wire: it is read back on a loopback socket
    /// in the layout that the service reads.
    /// </summary>
    public class RequestsTests
    {
        private static readonly ManagingControllersLocator Locator = ManagingControllersLocator.Instance;

        private static T Capture<T>(Action<IAnswerListener> send, Func<Stream, IBinaryConverter, T> read)
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                ManagingClient.Instance.TcpPort = ((IPEndPoint)server.LocalEndpoint).Port;
                var listener = new Listener();
                send(listener);
                Task<TcpClient> accept = server.AcceptTcpClientAsync();
                Assert.True(accept.Wait(TimeSpan.FromSeconds(10)), "the controller sent nothing");
                using (TcpClient client = accept.Result)
                {
                    var stream = client.GetStream();
                    var converter = new BinaryConverter();
                    T request = read(stream, converter);
                    new OKMessage(Direction.Response).SaveToStream(stream, converter);
                    return request;
                }
            }
            finally
            {
                server.Stop();
            }
        }

        private static Message ReadMessage(Stream stream, IBinaryConverter converter)
        {
            return MessageFactory.CreateMessage(stream);
        }

        [Fact]
        public void FilterToggleCarriesTheFilterAndItsNewStatus()
        {
            var on = (FiltersMessage)Capture(l => Locator.FiltersController.QueryToggleStatus(l, 1001, true), ReadMessage);
            Assert.Equal(ActionTypes.Update, on.ActionType);
            Assert.Equal(1001, on.FilterID);
            Assert.True(on.ToggleStatus);

            var off = (FiltersMessage)Capture(l => Locator.FiltersController.QueryToggleStatus(l, 55, false), ReadMessage);
            Assert.Equal(55, off.FilterID);
            Assert.False(off.ToggleStatus);
        }

        [Fact]
        public void FilterListRequestCarriesTheIdsOfItsModels()
        {
            var models = new List<FilterModel> { new FilterModel { ID = 20 }, new FilterModel { ID = 1001 } };
            var ids = Capture(l => Locator.FiltersController.QueryLoadFilters(l, models, FilterModelParts.Progress), (stream, converter) =>
            {
                Assert.Equal(MessageTypes.Filters, (MessageTypes)converter.GetByte(stream));
                Assert.Equal(ActionTypes.Select, (ActionTypes)converter.GetByte(stream));
                converter.GetByte(stream);
                Assert.Equal((short)FilterModelParts.Progress, converter.GetShort(stream));
                Assert.Equal(1, converter.GetShort(stream));
                var read = new int[converter.GetInt(stream)];
                for (int i = 0; i < read.Length; i++)
                    read[i] = converter.GetInt(stream);
                return read;
            });
            Assert.Equal(new[] { 20, 1001 }, ids);
        }

        /// <summary>A controller that waits 300 ms for its answer.</summary>
        private class ShortWaitController : BaseController
        {
            public void Query(IAnswerListener listener)
            {
                sendQuery(new OKMessage(Direction.Request), new WeakReference<IAnswerListener>(listener), 300);
            }

            public override void processResponse(Message responseMessage, WeakReference<IAnswerListener> listener)
            {
                IAnswerListener target;
                if (listener.TryGetTarget(out target))
                    target.onAnswer(EventArgs.Empty);
            }
        }

        [Fact]
        public void AnswerLaterThanTheTimeoutReachesTheListenerAsATimeout()
        {
            Listener waiting = null;
            var first = Capture(l => { waiting = (Listener)l; new ShortWaitController().Query(l); }, (stream, converter) =>
            {
                ReadMessage(stream, converter);
                return waiting.Next();
            });
            Assert.Null(first);
            Assert.Equal(0, waiting.EmptyResponses);
        }

        [Fact]
        public void AppRequestsCarryTheirFields()
        {
            var insert = (AppsListMessage)Capture(l => Locator.AppsController.Insert(l, @"C:\Tools\tool.exe", "Tool"), ReadMessage);
            Assert.Equal(ActionTypes.Insert, insert.ActionType);
            Assert.Equal(@"C:\Tools\tool.exe", insert.Path);
            Assert.Equal("Tool", insert.Name);

            var status = (AppsListMessage)Capture(l => Locator.AppsController.Update(l, 7, @"C:\a.exe", 1), ReadMessage);
            Assert.Equal(ActionTypes.Update, status.ActionType);
            Assert.Equal(7, status.Id);
            Assert.Equal(@"C:\a.exe", status.Path);
            Assert.Equal(1, status.Status);
            Assert.Equal(-2, status.Category);

            var category = (AppsListMessage)Capture(l => Locator.AppsController.UpdateCategory(l, 7, @"C:\a.exe", 3), ReadMessage);
            Assert.Equal(-2, category.Status);
            Assert.Equal(3, category.Category);

            var delete = (AppsListMessage)Capture(l => Locator.AppsController.Delete(l, 9, @"C:\b.exe"), ReadMessage);
            Assert.Equal(ActionTypes.Delete, delete.ActionType);
            Assert.Equal(9, delete.Id);
            Assert.Equal(@"C:\b.exe", delete.Path);
        }

        [Fact]
        public void DomainRequestsCarryTheirModels()
        {
            Func<Stream, IBinaryConverter, Tuple<MessageTypes, ActionTypes, DomainModel>> readDomain = (stream, converter) =>
            {
                var type = (MessageTypes)converter.GetByte(stream);
                var action = (ActionTypes)converter.GetByte(stream);
                converter.GetByte(stream);
                converter.GetShort(stream);
                Assert.Equal(1, converter.GetInt(stream));
                return Tuple.Create(type, action, DomainModel.Create(stream, converter));
            };

            var insert = Capture(l => Locator.DomainsController.QueryInsertExceptionDomain(l, "user", "example.org", 0), readDomain);
            Assert.Equal(MessageTypes.ExceptionDomains, insert.Item1);
            Assert.Equal(ActionTypes.Insert, insert.Item2);
            Assert.Equal("example.org", insert.Item3.DomainName);
            Assert.Equal("user", insert.Item3.Source);

            var removed = new DomainModel { Source = "user", DomainName = "ads.example.net", OtherParameter = 4 };
            var remove = Capture(l => Locator.DomainsController.QueryRemoveExceptionDomain(l, removed), readDomain);
            Assert.Equal(ActionTypes.Delete, remove.Item2);
            Assert.Equal("ads.example.net", remove.Item3.DomainName);
            Assert.Equal(4, remove.Item3.OtherParameter);
        }
    }
}
