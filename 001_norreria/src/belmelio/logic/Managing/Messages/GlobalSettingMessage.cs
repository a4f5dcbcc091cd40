/*
 * Exchanges global settings. A Select request asks for them, a Select reply brings back a long
 * settings value and a language, and an Update request sends one setting as a type and value pair.
 * Which fields cross the stream depends on ActionType, so reading and writing are not symmetric.
 */
using System.IO;
using belmelio.logic.Model.Enums;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
    public class GlobalSettingMessage : Message
  {
    public override MessageTypes MessageType => MessageTypes.GlobalSettings;
    public long Settings { get; private set; }
    public short SettingType { get; private set; }
    public short SettingValue { get; private set; }
    public string Language { get; private set; }

    // for responce Direction.Response
    public GlobalSettingMessage(long settings) : base(ActionTypes.Select, Direction.Response)
    {
      Settings = settings;
    }

    // for update Direction.Request
    public GlobalSettingMessage(belmelio.logic.Model.Enums.GlobalSettingTypes settingType, bool value) : base(ActionTypes.Update, Direction.Request)
    {
      SettingType = (short)settingType;
      // True is sent as 1 and false as 0, and the setting type enum is narrowed to a short.
      SettingValue = (short)(value ? 1 : 0);
    }

    // for request Direction.Request
    public GlobalSettingMessage() : base(ActionTypes.Select, Direction.Request)
    {
      
    }

    // for received
    public GlobalSettingMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
    {

    }

    public override void LoadFromStream(Stream stream, IBinaryConverter converter)
    {
      base.LoadFromStream(stream, converter);

      if (ActionType == ActionTypes.Select)
      {
        Settings = converter.GetLong(stream);
				Language = converter.GetString(stream);

			}
        
    }

    public override void SaveToStream(Stream stream, IBinaryConverter converter)
    {
      base.SaveToStream(stream, converter);
      // Only Update writes extra fields, so a Select message, including one built with a settings
      // value, carries just the base part when saved.
      if (ActionType == ActionTypes.Update)
      {
        converter.PutShort(stream, SettingType);
        converter.PutShort(stream, SettingValue);
      }
    }
  }
}
