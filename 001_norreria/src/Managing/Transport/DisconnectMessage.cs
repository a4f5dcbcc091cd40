/*
 * A service message that carries a disconnect reason string after the Message header;
 * LoadFromStream and SaveToStream handle that same single string.
 */
using System.IO;
using belmelio.logic.Managing.Messages;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Transport {
public class DisconnectMessage : Message {

	public override MessageTypes MessageType {
		get {
			return MessageTypes.Disconnect;
		}
	}

	private string reason;

    public string Reason
    {
        get
        {
            return this.reason;
        }
    }

	/// <summary>
	/// This is the only constructor, so instances are built from a direction and a reason;
	/// LoadFromStream can still refill an existing one.
	/// </summary>
	public DisconnectMessage(Direction dir, string reason) :base(ActionTypes.Service, dir) {
		this.reason = reason;
	}
	
	public override void LoadFromStream(Stream stream, IBinaryConverter converter) {
		base.LoadFromStream(stream, converter);
		reason = converter.GetString(stream);
	}	
	
	public override void SaveToStream(Stream stream, IBinaryConverter converter) {
		base.SaveToStream(stream, converter);
		converter.PutString(stream, reason);
	}
}
}
