/*
 * Keeps one lazily created GlobalSettings instance that holds the chosen language and reads a
 * license file from the settings directory. getInstance creates the instance on its first call
 * through InitSettings. The language starts as the LanguageSystem marker, so the operating
 * system's UI language is used until setCurrentLanguagePublic stores another value.
 */
using norreria.Logic;
using System;


namespace belmelio.settings
{
    public partial class GlobalSettings
    {
        private string CurrentLanguage = V.Languages.Instance().LanguageSystem;

        public GlobalSettings()
        {
        }

        private static GlobalSettings instance;
        static GlobalSettings()
        {
        }

        private readonly string licenseFileName = V.ci.boe();
        public string getNorreriaVersion()
        {
            return Constants.VersionProduct;
        }

        /// <summary>
        /// instance of Global settings if initialised. ()
        /// </summary>
        /// <returns></returns>
        public static GlobalSettings getInstance()
        {
            if (instance == null) { InitSettings(); }
            return instance;
        }

        /// <summary>
        /// Confirm that the global settings in the apps domain are initialised.
        /// We have to initialize settings in each applicationDomain when we created them!
        /// </summary>
        private static void InitSettings()
        {
            if (instance == null)
            {
                instance = new GlobalSettings();
            }
        }

        public void setCurrentLanguagePublic(string lang_vlue)
        {
            this.CurrentLanguage = lang_vlue;
        }

        public string getCurrentLanguagePublic()
        {
            var storedResult = this.CurrentLanguage;
            string currentLang;
            // Example: with the marker stored and a German UI culture, currentLang is "de"; it is
            // returned only if SupportedLanguages contains it, otherwise bgv() is returned.
            if (storedResult == V.Languages.Instance().LanguageSystem)
            {
                currentLang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }
            else
            {
                currentLang = storedResult;
            }
            if (V.Languages.Instance().SupportedLanguages.Contains(currentLang)) { return currentLang; }
            return V.ci.bgv();
        }

        private string getLicenseFileName()
        {
            // This is plain string concatenation, so no path separator is added between the
            // directory name and the file name.
            return getSettingsDirName() + licenseFileName;
        }

        public string GetLicense()
        {
            var path = getLicenseFileName();
            // A missing file and any exception while checking or reading both give null, so
            // callers cannot tell the two cases apart.
            try
            {
                if (System.IO.File.Exists(path))
                    return System.IO.File.ReadAllText(path);
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }
    }
}
