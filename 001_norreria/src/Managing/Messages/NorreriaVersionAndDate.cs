/*
 * Carries version, release date, activation and licence details as a service message. Built from a
 * direction, it holds only the header and saves only that. Built from a stream, it reads five
 * strings and two shorts after the header and exposes them through read-only properties.
 */
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class NorreriaVersionAndDate : Message
{
		private string versionNorreria;

    public string VersionNorreria
    {
        get
        {
            return this.versionNorreria;
        }
    }

		private string dateReleaseNorreria;

    public string DateReleaseNorreria
    {
        get
        {
            return this.dateReleaseNorreria;
        }
    }

		private string versionActivation;

    public string VersionActivation
    {
        get
        {
            return this.versionActivation;
        }
    }

		private string licenseId;

    public string LicenseId
    {
        get
        {
            return this.licenseId;
        }
    }

		private string dateActivation;

    public string DateActivation
    {
        get
        {
            return this.dateActivation;
        }
    }
		private bool isLicensePresent;
		
        public bool IsLicensePresent
        {
            get
            {
                return this.isLicensePresent;
            }
        }

		private bool isLicenseExpired;
		
        public bool IsLicenseExpired
        {
            get
            {
                return this.isLicenseExpired;
            }
        }

		public override MessageTypes MessageType {
			get {
				return MessageTypes.VersionActivationAndDate;
			}
		}
		
		public NorreriaVersionAndDate(Direction dir)
			: base(ActionTypes.Service, dir) {}

		public NorreriaVersionAndDate(Stream stream, IBinaryConverter binaryConverter)
			: base(stream, binaryConverter) {}


		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);
			// String order on the wire is versionActivation, dateActivation, versionNorreria,
			// dateReleaseNorreria, licenseId, which differs from the order in which the fields are
			// declared.
			versionActivation = converter.GetString(stream);
			dateActivation = converter.GetString(stream);
			this.versionNorreria = converter.GetString(stream);
			dateReleaseNorreria = converter.GetString(stream);
			licenseId = converter.GetString(stream); 
			// Each flag is a short, and only the value 1 gives true, so 0, 2 or -1 all give false.
			// The present flag is read before the expired flag.
			if ( converter.GetShort(stream)==1)
			{
			isLicensePresent = true;
			} else
			{
				isLicensePresent = false;
			}
			if ( converter.GetShort(stream)==1)
			{
			isLicenseExpired = true;
			} else
			{
				isLicenseExpired = false;
			}

		}

		/// <summary>
		/// Writes the three-byte header only; none of this class's own fields are sent.
		/// </summary>
		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);
		}
}
}
