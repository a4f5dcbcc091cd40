/*
 * Holds the installer's fixed names, registry keys, resource keys and folder paths as static
 * fields, building most paths from the Program Files and application data folders plus the company
 * and product folder names. Static field initializers run in textual order, and each composed
 * field here refers only to fields declared above it. TEMP_PATH creates its folder on first read
 * and caches it. BatchUninstall builds a two-line batch script that silently removes the MSI
 * product identified by GUID.
 */
using System.IO;
using Env = System.Environment;

namespace Setup.Configuration
{
    internal static class InstallerSettings
    {
        public static readonly string VERSION = "1.0.3.2";
        public static readonly int RESOURCE_ITEMS_TO_UNPACK = 56;
        public static readonly string CompanyName = "CytaNex";
        public static readonly string ProductName = "Norreria";
        public static readonly string FiltersFolderName = "Filters";
        public static readonly string PATH = "Path";
        public static readonly string PATH_REG_KEY = "InstallLocation";
        /// <summary>
        /// The trailing backslash means a subkey name can be concatenated onto this string
        /// directly.
        /// </summary>
        public static readonly string SOFTWARE_REG_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public static readonly string DriverName = "seltevia_apu";
        public static readonly string GUID = "{D76996CC-2D79-4F82-94B2-CEF3D08EA277}";
        public static readonly string DriverExtension = ".sys";
        /// <summary>
        /// If either part were moved below this line it would still be null here, and a null string
        /// concatenates as empty, so this would silently lose that part.
        /// </summary>
        public static readonly string DRIVER_NAME = DriverName + DriverExtension;
        /// <summary>
        /// Example: with Program Files at C:\Program Files this gives C:\Program
        /// Files\&lt;company&gt;\&lt;product&gt;, with no trailing backslash.
        /// </summary>
        public static readonly string NorreriaRootFolderName = $@"{Env.GetFolderPath(Env.SpecialFolder.ProgramFiles)}\{CompanyName}\{ProductName}";
        public static readonly string MSI_FILE_NAME = "PcaInstaller.msi";
        public static readonly string ServiceFileName = "PcaService.exe";
        public static readonly string ServiceDisplayName = $"{ProductName} Sussy-baka :sus:";
        public static readonly string DefaultProgramFolderName = "Files";
        public static readonly string FiltersDBName = "Filters.db";
        public static readonly string UserCustomFiltersDirectory = "UserCustomFilters";
        /// <summary>
        /// readonly fixes only the array reference; its elements can still be reassigned.
        /// </summary>
        public static readonly string[] resourcesToRemoveList =
            {
                MSI_FILE_NAME,
                ServiceFileName
            };
        public static readonly string NORRERIA_GLOBAL_APPDATA = $@"{Env.GetFolderPath(Env.SpecialFolder.CommonApplicationData)}\{CompanyName}\{ProductName}";
        public static readonly string NORRERIA_LOCAL_APPDATA = $@"{Env.GetFolderPath(Env.SpecialFolder.LocalApplicationData)}\{CompanyName}\{ProductName}";
        public static readonly string DefaultInstallationPath = 
            $@"{Env.GetFolderPath(Env.SpecialFolder.ProgramFiles)}\{CompanyName}\{ProductName}\{DefaultProgramFolderName}";

        public static readonly string INSTALL_PATH_RESOURCE_KEY = "InstallPath";
        public static readonly string DELETE_SETTINGS_RESOURCE_KEY = "DeleteSettings.cfg";
        public static readonly string DESKTOP_SHORTCUT_RESOUCE_KEY = "DesktopShortcut.cfg";
        public static readonly string START_MENU_SHORTCUT_RESOUCE_KEY = "MenuShortcut.cfg";
        public static readonly string HAS_UNINSTALLER_FLAG_RESOUCE_KEY = "HasUninstaller.cfg";

        public static readonly string NorreriaDesktopLNK = "Norreria.lnk";
        public static readonly string NorreriaMainExecutable = "NorreriaApp.exe";
        public static readonly string UninstallerMainExecutable = "Uninstaller.exe";
        public static readonly string NorreriaUninstallMainExecutable = "NorreriaUninst.exe";

        public static readonly string CertIssuerName = "CytaNex Software";
        public static readonly string CertIssuerName_2 = "EXCO";

        public static readonly string fileNameSettings = "Settings.cfg";
        public static readonly string TempUninstallBatchFilename = "UNDO_ANA.bat";

        /// <summary>
        /// Cache for TEMP_PATH, null until the first read.
        /// </summary>
        private static string _TempPath = null;

        public static string BatchUninstall
        {
            get
            {
                // The two lines are separated by CRLF. msiexec /x removes the product with this
                // code, /qn shows no UI, setting MSIRESTARTMANAGERCONTROL to Disable turns off
                // Restart Manager use, and EXIT ends the command interpreter.
                return string.Format(
                    "msiexec.exe /qn /x \"{0}\" MSIRESTARTMANAGERCONTROL=Disable\r\nEXIT",
                    GUID);
            }
        }

        public static string TEMP_PATH
        {
            get
            {
                // GetTempPath already ends with a backslash, so C:\Temp\ becomes
                // C:\Temp\<company>\<product>\, again with a trailing backslash.
                if (string.IsNullOrEmpty(_TempPath))
                {
                    _TempPath = $@"{Path.GetTempPath()}{CompanyName}\{ProductName}\";
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(_TempPath))
                    {
                        Directory.CreateDirectory(_TempPath);
                    }
                }
                return _TempPath;
            }
        }

        /// <summary>
        /// Unlike the fields above, this one is writable. It uses forward slashes and holds only a
        /// relative path.
        /// </summary>
        public static string UpdateFolderDirectory = "CytaNex/Norreria/Updates/";

        /// <summary>
        /// Unlike NorreriaRootFolderName, this ends with a backslash, so a file name can be
        /// appended to it directly.
        /// </summary>
        public static readonly string FILTERS_PATH = $@"{NorreriaRootFolderName}\{FiltersFolderName}\";
    }
}
