using System;
using System.IO;
using norreria.Logic;
using Newtonsoft.Json;

namespace norreria.Updating
{
    partial class AppUpdater
    {
        private static bool check_new_version(string file_version, string json_version)
        {
            try
            {
                // Then compare the two
                Version jv = new Version(json_version);
                Version fv = new Version(file_version);
                if (jv > fv)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool Check()
        {
            try
            {
                if (File.Exists(Constants.UpdateDataFilePath))
                {
                    belmelio.logic.Update.ApplicationUpdateDTO appdta = GetApplicationData(Constants.UpdateDataFilePath);
                    if (appdta != null)
                    {
                        if (appdta.version == belmelio.settings.GlobalSettings.getInstance().getNorreriaVersion() || !check_new_version(belmelio.settings.GlobalSettings.getInstance().getNorreriaVersion(), appdta.version))
                        {
                            return false;
                        }
                    }
                }
                return File.Exists(Constants.UpdateFilePath);
            }
            catch
            {
                return false;
            }
        }

        private static belmelio.logic.Update.ApplicationUpdateDTO GetApplicationData(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fileStreamData = File.OpenRead(filePath))
                    {
                        using (StreamReader sr = new StreamReader(fileStreamData))
                        {
                            return JsonConvert.DeserializeObject<belmelio.logic.Update.ApplicationUpdateDTO>(sr.ReadToEnd());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }

    /// <summary>
    /// How the downloaded update is started: elevated and silent.
    /// </summary>
    static class Resource
    {
        public static readonly string updateHandlerVerb = "runas";
        public static readonly string updateHandlerArgs = "/silent";
    }
}
