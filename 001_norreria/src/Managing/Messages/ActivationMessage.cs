/*
 * Carries an activation key and licence details as a service message. After the header that
 * Message writes, it adds a key string, an HTTP status int and two longs. LoadFromStream and
 * SaveToStream handle these fields in the same order, so an instance saved on one side can be
 * rebuilt by the stream constructor on the other once the type byte has been consumed.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class ActivationMessage : Message
{


    public override MessageTypes MessageType
    {
        get
        {
            return MessageTypes.Activation;
        }
    }

			private string key;

    /// <summary>
    /// LicenseName and Key both read and write the single key field, so setting either one changes
    /// both.
    /// </summary>
    public string LicenseName
    {
        get
        {
            return this.key;
        }
				set
				{
										
						this.key = value;
				}
    }

    public string Key
    {
        get
        {
            return this.key;
        }
				set
				{
										
						this.key = value;
				}
    }

    /// <summary>
    /// Starts at -1 until a value is set or read from a stream.
    /// </summary>
    private long licenseValidTo = -(0 + 1 * 1);
		
    public long License_valid_to_in_hours_from20170101
    {
        get
        {
            return this.licenseValidTo;
        }
				set
				{					

				this.licenseValidTo = value;
				}
    }

    /// <summary>
    /// Width is a second name for licenseValidTo, not a separate value.
    /// </summary>
    public long Width
    {
        get
        {
            return this.licenseValidTo;
        }
				set
				{					

				this.licenseValidTo = value;
				}
    }

    private long height = -(0 + 1 * 1);
		
    public long Height
    {
        get
        {
            return this.height;
        }
				set
				{					

				this.height = value;
				}
    }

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
		/// Fixes the action type to Service; the status and both long fields keep their -1
		/// defaults.
		/// </summary>
		public ActivationMessage(Direction dir, string key) :base(ActionTypes.Service, dir)
		{
			this.key = key;
		}

		public ActivationMessage(Stream stream, IBinaryConverter binaryConverter) :base(stream, binaryConverter){}

		public ActivationMessage(ActionTypes actionType, Direction direction)
			: base(actionType, direction)
			{

			}
				
		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);

			// Field order after the header is key, status, licenseValidTo, height, and it must
			// stay the same as in SaveToStream.
			this.key = converter.GetString(stream);

            this.serverResponseHttpStatus = converter.GetInt(stream);
			this.licenseValidTo = converter.GetLong(stream);
			this.height = converter.GetLong(stream);
		}

		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);

			converter.PutString(stream, key);
            converter.PutInt(stream, this.serverResponseHttpStatus);
			converter.PutLong(stream, this.licenseValidTo);
			converter.PutLong(stream, this.height);
			
		}
}
}
