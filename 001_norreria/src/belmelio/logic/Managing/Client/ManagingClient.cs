/*
 * Keeps one shared client that sends management messages to a TCP port read from settings, trying
 * up to three times. The port is read at construction. Request reads it again when it is -1 and
 * after every attempt that returns null, so a port change between attempts is picked up. A null
 * result means every attempt failed.
 */
using belmelio.logic.Managing.Messages;

using System.Net.Sockets;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Client
{
    public class ManagingClient
    {
        /// <summary>
        /// Created eagerly when the class is first used. The constructor is public, so other
        /// instances can still be made.
        /// </summary>
        private static ManagingClient instance = new ManagingClient();

        public static ManagingClient Instance
        {
            get
            {
                return instance;
            }
        }
            

        public int TcpPort = -1;
        private IBinaryConverter converter = new BinaryConverter();

        private static readonly int RETRY_COUNT = 3;

        public ManagingClient()
        {

            TcpPort = belmelio.settings.SmartPreferences
                        .getInstance()
                        .getManagingPort();
        }

        /// <summary>
        /// Повторно считывает порт управления из настроек
        /// </summary>
        /// <returns>Текущий порт управления</returns>
        public int RescanPort()
        {
            TcpPort = belmelio.settings.SmartPreferences
                                .getInstance()
                                .getManagingPort();
            return TcpPort;
        }

        public Message Request(Message request)
        {
            if (TcpPort == -1)
            {
                RescanPort();
            }
            // With RETRY_COUNT at 3, this loop makes attempts 1, 2 and 3. The rescan after the
            // third null only updates TcpPort for later calls.
            for (int i = 1; i <= RETRY_COUNT; i++)
            {
                Message result = Requester.Request(request, TcpPort, converter);
                if (result != null)
                {
                    return result;
                }
                else
                {
                    RescanPort();
                }
            }
            return null;
        }

    }
}
