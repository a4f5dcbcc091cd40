/*
 * A Success-type message with no fields of its own; the Activation and Apps controllers answer it
 * with empty event args.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
  public class OKMessage : Message
  {
    public override MessageTypes MessageType => MessageTypes.Success;

    public OKMessage(Direction dir) : base(ActionTypes.Refresh, dir)
    {
    }

    public OKMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
    {
    }
  }
}
