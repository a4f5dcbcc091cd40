/*
 * A service ping whose loaded form carries a short status value. Loading reads the header plus
 * that short; saving writes only the header, so an outgoing ping has no body.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class NorreriaServicePing : Message
{
		private short statusWinService;

    public short StatusWinService
    {
        get
        {
            return this.statusWinService;
        }
    }

		public override MessageTypes MessageType {
			get {
				return MessageTypes.WindowsServicePing;
			}
		}

		public NorreriaServicePing(Direction dir )
			: base(ActionTypes.Service, dir) {}

		public NorreriaServicePing(Stream stream, IBinaryConverter binaryConverter)
			: base(stream, binaryConverter) {}


		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);
			// Read right after the base header; it has no setter, so only loading fills it.
			this.statusWinService = converter.GetShort(stream);
		}

		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);
		}
}
}
