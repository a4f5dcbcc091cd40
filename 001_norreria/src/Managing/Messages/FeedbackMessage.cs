/*
 * Carries four strings named email, language, subject and message as a service message, plus an
 * HTTP status int. The four strings are fixed at construction or by loading a stream; only the
 * status has a setter. LoadFromStream and SaveToStream walk the same field order after the Message
 * header.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class FeedbackMessage : Message
{

    public override MessageTypes MessageType
    {
        get
        {
            return MessageTypes.Feedback;
        }
    }

			private string email;

    public string Email
    {
        get
        {
            return this.email;
        }
    }

		private string language;

    public string Language
    {
        get
        {
            return this.language;
        }
    }

		private string subject;

    public string Subject
    {
        get
        {
            return this.subject;
        }
    }

		private string message;

    public string Message
    {
        get
        {
            return this.message;
        }
    }

    /// <summary>
    /// Holds -1 until it is set or read back from a stream.
    /// </summary>
    private int serverResponseHttpStatus = -(0 + 1 * 1);
		
    public int ServerResponseHttpStatus
    {
        get
        {
            return this.serverResponseHttpStatus;
        }
        set
        {
            this.serverResponseHttpStatus = value;
        }
    }

		/// <summary>
		/// Internal, so only code in the same assembly can build an outgoing feedback message; the
		/// status keeps its -1 default.
		/// </summary>
		internal FeedbackMessage(Direction dir, string email, string language, string subject, string message)
			: base(ActionTypes.Service, dir)
		{
			this.email = email;
			this.language = language;
			this.subject = subject;
			this.message = message;
		}

            /// <summary>
            /// Message's constructor calls the overridden LoadFromStream, so all five fields come
            /// from the stream.
            /// </summary>
            public FeedbackMessage(Stream stream, IBinaryConverter converter)
			: base(stream, converter) {}

		


		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);
			// Order on the wire is four strings, then the status int, exactly as SaveToStream
			// writes them.
			this.email = converter.GetString(stream);
			this.language = converter.GetString(stream);
			this.subject = converter.GetString(stream);
			this.message = converter.GetString(stream);
			this.serverResponseHttpStatus = converter.GetInt(stream);
		}

		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);
			converter.PutString(stream, this.email);
			converter.PutString(stream, this.language);
			converter.PutString(stream, this.subject);
			converter.PutString(stream, this.message);
			converter.PutInt(stream, this.serverResponseHttpStatus);
		}
}
}
