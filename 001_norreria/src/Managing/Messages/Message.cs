/*
 * Base for the serializable messages. It holds the action type and direction and writes a header
 * of three bytes: MessageType, action type, direction. Subclasses override LoadFromStream and
 * SaveToStream, call the base first, and then append their own fields.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public abstract class Message : IBinarySerializable
{
		
		protected ActionTypes actionType;		
		protected Direction direction;

    public abstract MessageTypes MessageType
    {
        get;
    }

		/// <summary>
		/// Calls the virtual LoadFromStream, so the subclass override runs here: after the subclass
		/// field initializers but before the subclass constructor body.
		/// </summary>
		public Message(Stream stream, IBinaryConverter converter)
		{
			LoadFromStream(stream, converter);
		}

		protected Message(ActionTypes actionType, Direction direction)
		{
			this.actionType = actionType;
			this.direction = direction;
		}

		public ActionTypes ActionType
		{
			get
			{
                return this.actionType;
			}
		}

		public Direction Direction
		{
			get
			{
                return this.direction;
			}
		}

		public virtual void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			converter.PutByte(stream, (byte)MessageType);
			converter.PutByte(stream,  (byte)actionType);
			converter.PutByte(stream, (byte)Direction);
		}

		/// <summary>
		/// Reads only the action type and direction. The MessageType byte that SaveToStream writes
		/// first must already have been consumed by the caller.
		/// </summary>
		public virtual void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			actionType = (ActionTypes)(converter.GetByte(stream));
			direction = (Direction)converter.GetByte(stream);
		}

		public override string ToString()
		{
			return string.Format(V.Message.EngFormatStringMessage, MessageType, actionType, direction);
		}
}
}
