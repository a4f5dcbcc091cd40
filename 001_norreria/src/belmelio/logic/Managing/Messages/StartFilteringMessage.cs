/*
 * A StartFiltering-type message with no payload beyond the base; the direction constructor fixes
 * the action to Refresh.
 */
using belmelio.utils.Converters;
using System.IO;

namespace belmelio.logic.Managing.Messages
{
		public class StartFilteringMessage : Message
		{
				public override MessageTypes MessageType => MessageTypes.StartFiltering;

				public StartFilteringMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
				{
				}

				public StartFilteringMessage(Direction dir) : base(ActionTypes.Refresh, dir)
				{
				}
		}
}
