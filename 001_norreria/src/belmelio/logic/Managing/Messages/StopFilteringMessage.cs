/*
 * A StopFiltering-type message with no payload beyond the base; the direction constructor fixes
 * the action to Refresh.
 */
using belmelio.utils.Converters;
using System.IO;

namespace belmelio.logic.Managing.Messages
{
		public class StopFilteringMessage : Message
		{
				public override MessageTypes MessageType => MessageTypes.StopFiltering;

				public StopFilteringMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
				{
				}

				public StopFilteringMessage(Direction dir) : base(ActionTypes.Refresh, dir)
				{
				}
		}
}
