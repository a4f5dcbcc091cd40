/*
 * Carries a login and a password after the base fields, both as strings, and in that same order on
 * read and on write.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
  public class LoginMessage : Message
  {
      public override MessageTypes MessageType => MessageTypes.Login;
		private string _login;
      private string _password;

      /// <summary>
      /// Fixes the action to Refresh; the caller supplies only the direction and the credentials.
      /// </summary>
      protected LoginMessage(Direction dir, string login, string password) : base(ActionTypes.Refresh, dir)
		{
          _login = login;
          _password = password;
      }

      public string Login => _login;
      public string Password => _password;

      public LoginMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
      {
      }

      /// <summary>
      /// Reads the login before the password, matching SaveToStream; changing either order would
      /// swap the two values.
      /// </summary>
      public override void LoadFromStream(Stream stream, IBinaryConverter converter)
      {
          base.LoadFromStream(stream, converter);
          _login = converter.GetString(stream);
          _password = converter.GetString(stream);
      }

      public override void SaveToStream(Stream stream, IBinaryConverter converter)
      {
          base.SaveToStream(stream, converter);
          converter.PutString(stream, _login);
          converter.PutString(stream, _password);
      }
  }
}
