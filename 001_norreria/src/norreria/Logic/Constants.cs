using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using V;

namespace norreria.Logic
{
    public static partial class Constants
    {
        public static readonly bool TEST_VERSION = false;

        private static readonly string urlActions = V.ci.bdy();

        private static readonly string testUrlActions = V.ci.bdz();

        public static string GetUrlActions()
        {
            if (!TEST_VERSION)
            {
                return OnVendorSite(urlActions);
            }

            return testUrlActions;
        }

        public static readonly string VersionProduct = V.ci.bea();
        public static readonly string CompanyName = V.ci.beb();
        public static readonly string ProductName = V.ci.bec();
        public static readonly string FiltersFolderName = V.ci.bed();
        public static readonly string SOFTWARE_REG_KEY = V.ci.bun();
        public static readonly string AppDataResourceName = V.ci.bee();
        public static readonly string UpdatesFileName = V.ci.bef();
        public static readonly string UpdatesDataFileName = V.ci.beg();

        public static readonly string UserAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + Path;

        public static readonly string GlobalAppData = NORRERIA_GLOBAL_APPDATA;

        public static string NORRERIA_GLOBAL_APPDATA
        {
            get
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                           + V.ci.bfr() + CompanyName + V.ci.bfr() + ProductName + V.ci.bfr();

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                return path;
            }
        }

        public static string Path
        {
            get
            {

                return V.ci.bfr() + CompanyName + V.ci.bfr() + ProductName + V.ci.bfr();
            }
        }

        public static readonly string UpdateFilePath = APP_UPDATE_FOLDER + UpdatesFileName;
        public static readonly string UpdateDataFilePath = APP_UPDATE_FOLDER + UpdatesDataFileName;

        public static readonly int NotifyAppUpdateHoursTimeout = 2;

        private static readonly string urlParam1 = V.ci.beh();
        private static readonly string urlParam2 = V.ci.bei();
        private static readonly string urlParam3 = V.ci.bej();
        private static readonly string urlParam4 = V.ci.bek();
        private static readonly string urlParam5 = V.ci.bel();
        private static readonly string urlParam6 = V.ci.bem();
        private static readonly string urlParam7 = V.ci.ben();

        #region Activation

        public static belmelio.logic.Managing.ManagingEventArgs.NorreriaActivationSettingsEventArgs GetNorreriaActivationSettings()
        {
            var result = new belmelio.logic.Managing.ManagingEventArgs.NorreriaActivationSettingsEventArgs();

            try
            {
                var activationStatus = getValueByKey(V.ci.bfk());

                if (string.IsNullOrEmpty(activationStatus))
                    return null;

                result.IsLicensePresent = Convert.ToBoolean(activationStatus);
                result.IsLicenseExpired = Convert.ToBoolean(getValueByKey(V.ci.bfl()));
                result.DateActivation = getValueByKey(V.ci.bfm());
                result.VersionActivation = getValueByKey(V.ci.bfn());
                result.LicenseId = getValueByKey(V.ci.bfo());
                result.VersionNorreria = getValueByKey(V.ci.bfp());
                result.DateReleaseNorreria = getValueByKey(V.ci.bfq());

                if (string.IsNullOrEmpty(result.DateActivation)
                    || string.IsNullOrEmpty(result.VersionNorreria)
                    || string.IsNullOrEmpty(result.LicenseId)
                    || string.IsNullOrEmpty(result.VersionActivation)
                    || string.IsNullOrEmpty(result.DateReleaseNorreria)
                    || result.LicenseId == V.ci.Н())
                    return null;
            }
            catch
            {
                return null;
            }

            return result;
        }

        #endregion

        #region Registry

        public static void setValueByKeyOnCurrentUser(string key, string value)
        {
            using (RegistryKey hklm = Registry.CurrentUser)
            using (RegistryKey software = hklm.OpenSubKey(SOFTWARE_REG_KEY, true))
            {
                if (software != null)
                {
                    using (RegistryKey company = software.OpenSubKey(CompanyName, true))
                    {
                        if (company != null)
                        {
                            using (RegistryKey rk = company.OpenSubKey(ProductName, true))
                            {
                                if (rk != null)
                                {
                                    rk.SetValue(key, value);
                                    rk.Close();
                                }

                                company.Close();
                            }
                        }
                    }
                }
            }
        }

        public static string getValueByKeyOnCurrentUser(string key)
        {
            string result = "";

            using (RegistryKey hklm = Registry.CurrentUser)
            using (RegistryKey software = hklm.OpenSubKey(SOFTWARE_REG_KEY))
            {
                if (software != null)
                {
                    using (RegistryKey company = software.OpenSubKey(CompanyName))
                    {
                        if (company != null)
                        {
                            using (RegistryKey rk = company.OpenSubKey(ProductName))
                            {
                                if (rk != null)
                                {
                                    var keyValue = rk.GetValue(key) as string;

                                    if (!string.IsNullOrEmpty(keyValue))
                                        result = keyValue;

                                    rk.Close();
                                }

                                company.Close();
                            }
                        }
                    }
                }
            }

            return result.Trim();
        }

        public static string getValueByKey(string key)
        {
            string result = "";

            using (RegistryKey hklm = Registry.LocalMachine)
            using (RegistryKey software = hklm?.OpenSubKey(SOFTWARE_REG_KEY))
            {
                if (software != null)
                {
                    using (RegistryKey company = software.OpenSubKey(CompanyName))
                    {
                        if (company != null)
                        {
                            using (RegistryKey rk = company.OpenSubKey(ProductName))
                            {
                                if (rk != null)
                                {

                                    var keyValue = rk.GetValue(key) as string;

                                    if (!string.IsNullOrEmpty(keyValue))
                                        result = keyValue;

                                    rk.Close();
                                }

                                company.Close();
                            }
                        }
                    }
                }
            }

            return result.Trim();
        }

        #endregion

        public static string getRefId()
        {
            return getValueByKey(V.ci.bfj());
        }

        private static string getLengSystem()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        private static string badCryptEncode(string input)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(input))
                .Replace(V.ci.beo(), V.ci.bep())
                .Replace(V.ci.beq(), V.ci.ber())
                .Replace(V.ci.bes(), V.ci.bet())
                .Replace(V.ci.beu(), V.ci.bev());
        }
    }
}
