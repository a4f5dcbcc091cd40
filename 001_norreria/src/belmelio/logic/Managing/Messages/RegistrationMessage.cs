/*
 * Carries registration details as five strings plus an integer HTTP status. They are written and
 * read after the base fields in one fixed order: language, email, telephone, first name, last
 * name, then the status. Both stream methods must keep that order, or values would land in the
 * wrong properties.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
    public class RegistrationMessage : Message
    {
        public override MessageTypes MessageType => MessageTypes.Registration;
        private string _email;
        private string _language;
        private string _telephone;
        private string _firstname;
        private string _lastname;
        /// <summary>
        /// Starts at -1, so a request that never sets a status still writes -1 into its last slot.
        /// </summary>
        private int _serverResponseHttpStatus = -1;
        
        /// <summary>
        /// Internal, so only code in this assembly builds outgoing registrations. The action is
        /// fixed at Refresh, and the parameters follow the same order as the stream layout.
        /// </summary>
        internal RegistrationMessage(Direction dir, string language, string email, string telephone, string firstname, string lastname) : base(ActionTypes.Refresh, dir)
        {
            _language = language;
            _email = email;
            _telephone = telephone;
            _firstname = firstname;
            _lastname = lastname;
        }

        public string Email => _email;
        public string Language => _language;
        public string Telephone => _telephone;
        public string Firstname => _firstname;
        public string Lastname => _lastname;

        /// <summary>
        /// The only field with a public setter. A value set after construction is sent along with
        /// the other fields on save.
        /// </summary>
        public int ServerResponseHttpStatus { get { return _serverResponseHttpStatus; } set { _serverResponseHttpStatus = value; } }

        public RegistrationMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
        {
        }

        public override void LoadFromStream(Stream stream, IBinaryConverter converter)
        {
            base.LoadFromStream(stream, converter);
            _language = converter.GetString(stream);
            _email = converter.GetString(stream);
            _telephone = converter.GetString(stream);
            _firstname = converter.GetString(stream);
            _lastname = converter.GetString(stream);
            // Read last, after the five strings, as an int.
            _serverResponseHttpStatus = converter.GetInt(stream);
        }

        public override void SaveToStream(Stream stream, IBinaryConverter converter)
        {
            base.SaveToStream(stream, converter);
            converter.PutString(stream, _language);
            converter.PutString(stream, _email);
            converter.PutString(stream, _telephone);
            converter.PutString(stream, _firstname);
            converter.PutString(stream, _lastname);
            converter.PutInt(stream, _serverResponseHttpStatus);
        }
    }
}
