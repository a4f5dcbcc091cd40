/*
 * Performs one synchronous request and reply with a local process. It connects over TCP to the
 * loopback address on the given port, writes the request with the supplied converter, flushes, and
 * reads the reply with MessageFactory.CreateMessage. A new connection is opened and closed on
 * every call, and any failure returns null instead of throwing.
 */
using belmelio.logic.Managing.Messages;
using belmelio.settings;
using System.Net;
using System.Net.Sockets;
using belmelio.utils.Converters;
using System.Windows;
using belmelio.utils;


namespace belmelio.logic.Managing.Client
{
    /// <summary>
    /// Класс, отвечающий за отправку запросов
    /// </summary>
    public class Requester
    {
        public static Message Request(Message requestMessage, int port, IBinaryConverter converter)
        {
            TcpClient client = null;
            try
            {
                IPAddress remoteAdress = IPAddress.Loopback;
                client = new TcpClient();
                client.Connect(remoteAdress, port);

                // The timeouts are set after Connect, so they bound the send and the reply read
                // but not connection setup; TcpClient takes both values in milliseconds.
                client.ReceiveTimeout = 5000;
                client.SendTimeout = 5000;
                NetworkStream stream = client.GetStream();
                requestMessage.SaveToStream(stream, converter);
                stream.Flush();
                return MessagesBase.MessageFactory.CreateMessage(stream);
            }
            catch
            {
                return null;
            }
            finally
            {
                try
                {
                    if (client != null)
                    {
                        client.Close();
                    }
                }
                catch
                {
                }
            }
        }
    }
}
