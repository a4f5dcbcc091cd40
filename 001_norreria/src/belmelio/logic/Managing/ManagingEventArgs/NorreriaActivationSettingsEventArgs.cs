/*
 * Carries license presence and expiry flags plus version, release date, license id and activation
 * details, each of the latter held as a string.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
	public class NorreriaActivationSettingsEventArgs : EventArgs
  {
    public bool IsLicensePresent { get; set; }
    public bool IsLicenseExpired { get; set; }


    public string VersionNorreria { get; set; }
    public string DateReleaseNorreria { get; set; }

    public string VersionActivation { get; set; }
    public string LicenseId { get; set; }
    public string DateActivation { get; set; }
  }
}
