/*
 * A WindowsService-type message with no fields of its own; the direction constructor sets
 * ActionTypes.Refresh.
 */
using belmelio.utils.Converters;
using System.IO;

namespace belmelio.logic.Managing.Messages
{
		public class ServiceStopMessage : Message
		{
				public override MessageTypes MessageType => MessageTypes.WindowsService;

				public ServiceStopMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
				{
				}

				public ServiceStopMessage(Direction dir) : base(ActionTypes.Refresh, dir)
				{
				}
		}
}
