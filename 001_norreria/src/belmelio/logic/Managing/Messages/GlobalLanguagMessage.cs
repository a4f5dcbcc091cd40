/*
 * Carries a language string as a LangSetting message over a stream. After the base fields it
 * writes and reads exactly one string, so the two stream methods must stay in step. The direction
 * constructor sets ActionTypes.Refresh whatever the direction.
 */
using belmelio.utils.Converters;
using System.IO;

namespace belmelio.logic.Managing.Messages
{
    public class GlobalLanguagMessage : Message
  {
      private string _language;
		public override MessageTypes MessageType => MessageTypes.LangSetting;
		public string LangSetting => _language;

      public GlobalLanguagMessage(Direction dir, string setLang) : base(ActionTypes.Refresh, dir)
      {
          _language = setLang;
      }

      public GlobalLanguagMessage(Stream stream, IBinaryConverter binaryConverter) : base(stream, binaryConverter)
      {
      }

      public override void LoadFromStream(Stream stream, IBinaryConverter converter)
      {
          base.LoadFromStream(stream, converter);
          _language = converter.GetString(stream);
      }

      public override void SaveToStream(Stream stream, IBinaryConverter converter)
      {
          base.SaveToStream(stream, converter);
          converter.PutString(stream, _language);
      }
  }
}
