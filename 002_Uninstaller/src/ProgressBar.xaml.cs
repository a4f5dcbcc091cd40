/*
 * Runs the whole uninstall from a WPF progress window. The constructor starts one background task
 * that runs each cleanup step in turn and moves the bar forward after each one. The steps read the
 * install path from the registry, remove shortcuts, stop and delete the service through sc.exe,
 * and stop the driver and delete its file and data folder. They then run msiexec to remove the
 * product and finally delete settings folders, root certificates and registry keys. Worker code
 * reaches the window only through Dispatcher.Invoke, both to move the bar and to write the log,
 * which records the bar value with each message. When the bar reaches its Maximum, the
 * value-changed handler opens ThankYou and closes this window; any exception instead shows a
 * message box and closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Threading.Tasks;
using Setup.Configuration;

namespace Uninstaller
{
    public partial class ProgressBar : Window
    {
        /// <summary>
        /// The path is computed once, when the type is first used, from the temp folder and a
        /// timestamp down to the second. A run started in a different second gets a new log file,
        /// and every LogProgress call in this run appends to that one file.
        /// </summary>
        private static readonly string LOG_PATH = System.IO.Path.GetTempPath() + System.IO.Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyyMMddHHmmss") + "log.log";
        public ProgressBar()
        {
            InitializeComponent();

            // The steps run on a thread-pool task so the window stays responsive. Because of that,
            // every step that touches the bar or the log goes through the window's Dispatcher. The
            // order is fixed: the service and the driver are stopped before msiexec runs, and
            // folder, certificate and registry cleanup come last.
            Task.Run(() =>
            {
                try
                {
                    LoadInstallPath();
                    LogProgress("Inited");
                    // All calls pass rewrite true, so these are absolute values, not increments:
                    // 10, 20, 35 (20+15), 60 (20+15+25), 88 (20+15+25+28), then 100.
                    InitProgressBar(10, true);

                    DeleteShortcuts();
                    LogProgress("Shortcuts deleted");
                    InitProgressBar(20, true);
                    StopServices();
                    LogProgress("WindowsService stopped and deleted");
                    InitProgressBar(20 + 15, true);
                    StopDrivers();
                    LogProgress("Driver stopped and deleted");
                    InitProgressBar(20 + 15 + 25, true);
                    // A false result throws into the catch below, so DeleteAdditionalResources is
                    // skipped and the bar never reaches 100. The ThankYou page is therefore not
                    // shown.
                    if (!UninstalledMsi())
                        throw new Exception("MSI uninstall failed"); // the product stays: nothing more is removed
                    LogProgress("MSI and deleted");
                    InitProgressBar(20 + 15 + 25 + 28, true);

                    DeleteAdditionalResources();
                    LogProgress("Clean up success");
                    InitProgressBar(100, true);
                }
                catch(Exception exception)
                {
                    // This runs on the worker thread and blocks until the user dismisses the box.
                    // Only after that is the exception logged and the window closed.
                    MessageBox.Show("Something goes wrong ! \r\n Please try to uninstall again or contact us.\r\n");
                    LogProgress("Clean up success", exception);
                    // Close must run on the UI thread, so it is marshalled through the application
                    // dispatcher from the background task.
                    Application.Current.Dispatcher.Invoke(() => this.Close());
                }
            });
        }

        /// <summary>
        /// Every write runs inside Dispatcher.Invoke. It reads ProgressIndicator.Value, which
        /// belongs to the UI thread, and calls from the worker are serialized there. Each entry is
        /// the current bar value, followed by the message if it is non-empty and the exception if
        /// one is passed.
        /// </summary>
        private void LogProgress(string message = "", Exception exception = null)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Log the progress, message and exception passed.
                System.IO.File.AppendAllText(LOG_PATH, "Current Progress: " + ProgressIndicator.Value + "\r\n\r\n");
                if (!string.IsNullOrEmpty(message))
                    System.IO.File.AppendAllText(LOG_PATH, "Message:\r\n" + message + "\r\n\r\n");
                if (exception != null)
                {
                    System.IO.File.AppendAllText(LOG_PATH, "Exception:\r\n" + exception + "\r\n\r\n");
                    // Only the inner exception's message is written. The full inner details
                    // already appear in the outer exception's text written just above.
                    if (exception.InnerException != null)
                        System.IO.File.AppendAllText(LOG_PATH, "Inner Exception:\r\n" + exception.InnerException.Message + "\r\n\r\n");
                }
            });
        }

        private void LoadInstallPath()
        {
            // CreateSubKey opens each key for writing and creates it if it is missing. As a
            // result, this step needs write access to HKLM and leaves empty keys behind when the
            // product was never registered.
            using (RegistryKey software = Registry.LocalMachine.CreateSubKey(InstallerSettings.SOFTWARE_REG_KEY))
            using (RegistryKey company = software.CreateSubKey(InstallerSettings.CompanyName))
            using (RegistryKey hklm = company.CreateSubKey(InstallerSettings.ProductName))
            {
                // GetValue returns null when the value is absent. That null is stored in the
                // application resources without a check, for any code that reads the install path
                // from there.
                Application.Current.Resources[InstallerSettings.INSTALL_PATH_RESOURCE_KEY] = hklm.GetValue(InstallerSettings.PATH_REG_KEY);
            }            
        }

        private void DeleteShortcuts()
        {
            // These are the current user's and the all-users' desktops and Start Menu Programs
            // folders. Only the top level of each folder is checked, not its subfolders.
            var links = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.Programs),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms)
            };
            foreach (var folder in links)
            {
                // A missing shortcut is simply skipped. A delete that fails throws out of this
                // method and ends the whole run in the constructor's catch.
                var link = System.IO.Path.Combine(folder, InstallerSettings.NorreriaDesktopLNK);
                if (File.Exists(link))
                    File.Delete(link);
            }
        }

        /// <summary>
        /// The result of the stop call is overwritten by the deletion loop in finally. The loop
        /// runs whether the stop call succeeded or threw, so the return value reflects only whether
        /// both deletions finished.
        /// </summary>
        private bool StopDrivers()
        {
            bool driverStatus = false;
            try
            {
                driverStatus = Uninstaller.Logic.DriverLoader.CMDStyleLoader.StopDriver();
            }
            catch
            {
                driverStatus = false;
            }
            finally
            {
                bool deletedDriver = false, deletedAllFile = false;
                int attempts = 0;
                // One counter serves both deletions, and every failure of either one adds 1 to it.
                // After 100 failures in total the loop ends with driverStatus false. That worst
                // case takes about 50 to 75 seconds of sleeping, depending on which delete keeps
                // failing.
                while (attempts < 100)
                {
                    // Each flag is set only after its own delete succeeds. A finished step is not
                    // retried while the other one is still failing.
                    if (!deletedDriver)
                    {
                        try
                        {
                            // The driver file is looked up as Windows\System32\drivers plus the
                            // configured name and extension. File.Delete does not throw when the
                            // file is already gone, so a missing driver counts as deleted.
                            System.IO.File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\System32\drivers\" + InstallerSettings.DriverName + InstallerSettings.DriverExtension);
                            driverStatus = true;
                            deletedDriver = true;
                        }
                        catch(Exception exception)
                        {
                            LogProgress("Error - DELETE DRIVER FROM System32 ", exception);
                            System.Threading.Thread.Sleep(750);
                            driverStatus = false;
                            attempts++;
                        }
                    }
                    if (!deletedAllFile)
                    {
                        try
                        {
                            // The data folder sits under CommonApplicationData, then the company,
                            // product and root folder names. It is deleted recursively only if it
                            // exists, so an absent folder also counts as done.
                            string root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + InstallerSettings.CompanyName + @"\" + InstallerSettings.ProductName + @"\" + InstallerSettings.NorreriaRootFolderName;
                            if (System.IO.Directory.Exists(root))
                                System.IO.Directory.Delete(root, true);
                            driverStatus = true;
                            deletedAllFile = true;
                        }
                        catch(Exception exception)
                        {
                            System.Threading.Thread.Sleep(500);
                            LogProgress("Error - DELETE ALL FILE ", exception);
                            driverStatus = false;
                            attempts++;
                        }
                    }
                    // The loop exits early only when both flags are true. If either step is still
                    // failing, it keeps retrying until the shared counter reaches 100.
                    if(deletedAllFile && deletedDriver)
                    {
                        driverStatus = true;
                        break;
                    }
                }
            }
            return driverStatus;
        }
  
        /// <summary>
        /// Returns true only for exit codes 0 and 1605. Any other code makes the constructor throw
        /// and stop before the final cleanup.
        /// </summary>
        private bool UninstalledMsi()
        {
            var process = new Process();
            try
            {
                // This process will show MsiExec to uninstall product.
                // Besure WindowStyle is Hidden other wise nothing will work.
                process.StartInfo.FileName = "msiexec.exe";
                // /x removes the product by its product code, /qr shows reduced UI, and /norestart
                // suppresses an automatic reboot.
                process.StartInfo.Arguments = string.Format("/qr /x \"{0}\" /norestart", InstallerSettings.GUID);
                process.StartInfo.CreateNoWindow = true;
                // With UseShellExecute true, the runas verb asks Windows to start msiexec
                // elevated. WaitForExit then blocks the worker task until the uninstall finishes.
                process.StartInfo.Verb = "runas";
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                process.WaitForExit();
                LogProgress("MSI delete exited with code:" + process.ExitCode);
                // 0 is a successful uninstall. 1605 means the product is not installed, so a
                // machine where it is already gone still goes on to the cleanup steps.
                switch(process.ExitCode)
                {
                    // Based in MsiExec documentation this code used for a successful uninstall.
                    case 0:
                        return true;
                    case 1605:
                        return true;
                    default:
                        return false;
                }
            }
            finally
            {
                process.Dispose();
            }
        }

        /// <summary>
        /// One Process object is started twice, and its arguments are changed between the runs:
        /// first "stop", then "delete", each waiting for sc.exe to exit. Exit codes are not read,
        /// so a service that cannot be stopped or is not present does not stop the uninstall.
        /// </summary>
        private void StopServices()
        {
            var process = new Process();
            try
            {
                process.StartInfo.FileName = "sc.exe";
                process.StartInfo.CreateNoWindow = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.Arguments = string.Format("stop \"{0}\"", InstallerSettings.ServiceDisplayName);
                process.Start();
                process.WaitForExit();
                process.StartInfo.Arguments = string.Format("delete \"{0}\"", InstallerSettings.ServiceDisplayName);
                process.Start();
                process.WaitForExit();
            }
            finally
            {
                process.Dispose();
            }
        }

        /// <summary>
        /// Removes leftovers in a fixed order: optional settings files, the update folder, filters,
        /// the shared data folders, the temp folder and the roaming settings. It then removes
        /// certificates and registry keys. Folders removed with a non-recursive Directory.Delete
        /// sit in try blocks, because the call throws when anything is still inside them. The
        /// failure is then only logged.
        /// </summary>
        private void DeleteAdditionalResources()
        {
            string deleteSettings = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + InstallerSettings.CompanyName;
            string folderDeleteSetRestore = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + InstallerSettings.CompanyName;

            // Variable to global NorreRia dir
            string globalNorreRiaDir = InstallerSettings.NORRERIA_GLOBAL_APPDATA;

            // Check if is need setting delete
            bool DELETE_SETTINGS_RESOURCE_KEY = (bool)Application.Current.Resources[InstallerSettings.DELETE_SETTINGS_RESOURCE_KEY];

            // Variable to update dir
            string updateDirectory;

            // The resource must hold a boxed bool. A missing or non-bool value throws at the cast
            // above, which ends the run in the constructor's catch.
            if (DELETE_SETTINGS_RESOURCE_KEY)
            {
                //Remove all properties
                foreach (string itemToRemove in InstallerSettings.resourcesToRemoveList)
                {
                    try
                    {
                        // The path is built by plain string concatenation, so the global directory
                        // setting or the list entries must carry the separator themselves. Files
                        // that cannot be deleted are skipped.
                        if (File.Exists(globalNorreRiaDir + itemToRemove))
                            File.Delete(globalNorreRiaDir + itemToRemove);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }

            updateDirectory = globalNorreRiaDir + InstallerSettings.UpdateFolderDirectory;

            // The update folder is deleted recursively and without a guard, so a locked file there
            // throws out of the method.
            if (Directory.Exists(updateDirectory))
                Directory.Delete(updateDirectory, true);

            if (Directory.Exists(globalNorreRiaDir))
            {
                //Check if Filters directory exists, and delete it
                LogProgress("Filters deleting");
                // Files are deleted one by one, then the folder itself is deleted without the
                // recursive flag. A subfolder inside it would make that call throw, and nothing
                // here catches it.
                if (Directory.Exists(InstallerSettings.FILTERS_PATH))
                {
                    string[] filtersFiles = Directory.GetFiles(InstallerSettings.FILTERS_PATH);

                    if (filtersFiles.Length > 0)
                    {
                        foreach (var fFile in filtersFiles)
                            File.Delete(fFile);
                    }

                    Directory.Delete(InstallerSettings.FILTERS_PATH);
                }

                LogProgress("DONE");

                try
                {
                    LogProgress("ProgramData \\ Telsara \\ NorreRia exists, deleting");
                    // The call is non-recursive, so it succeeds only if the settings, update and
                    // filters deletions above left the folder empty.
                    Directory.Delete(globalNorreRiaDir);
                    LogProgress("ProgramData \\ Telsara \\ NorreRia DONE");

                }
                catch
                {
                    LogProgress("ProgramData \\ Telsara \\ NorreRia not deleted");
                }
            }

            if (Directory.Exists(folderDeleteSetRestore))
                try
                {
                    LogProgress("ProgramData \\ Telsara exists, deleting");
                    // This is the company folder under CommonApplicationData. It is removed only
                    // when no other product's data remains in it.
                    Directory.Delete(folderDeleteSetRestore);
                    LogProgress("ProgramData \\ Telsara DONE");

                }
                catch
                {
                    LogProgress("ProgramData \\ Telsara not deleted");
                }

            string telsaraAppDataFolder = Path.GetTempPath() + @"\Hankuper";
            if (Directory.Exists(telsaraAppDataFolder))
                try
                {
                    LogProgress("AppData \\ Local \\ TEMP \\ Telsara exists, deleting");
                    // This temp subfolder is deleted recursively, and failures are only logged.
                    Directory.Delete(telsaraAppDataFolder, true );
                    LogProgress("AppData \\ Local \\ TEMP \\ Telsara DONE");

                }
                catch
                {
                    LogProgress("AppData \\ Local \\ TEMP \\ Telsara not deleted");
                }

            // This is the product's roaming folder, with a trailing separator so list entries can
            // be appended to it directly.
            string globalAppDataLocal = deleteSettings + "\\" + InstallerSettings.ProductName + "\\";

            if (DELETE_SETTINGS_RESOURCE_KEY)
            {
                if (Directory.Exists(globalAppDataLocal))
                {
                    LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia exists, deleting");

                    // Each listed settings file is deleted if present, and a failure to delete one
                    // is silently ignored. The folder is then removed only if it ended up empty.
                    foreach (var paramToRemove in InstallerSettings.resourcesToRemoveList)
                    {
                        if (File.Exists(globalAppDataLocal + paramToRemove))
                        {
                            try
                            {
                                LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia \\ " + globalAppDataLocal + paramToRemove + " exists, deleting");
                                File.Delete(globalAppDataLocal + paramToRemove);
                                LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia \\ " + globalAppDataLocal + paramToRemove + " DONE");
                            }
                            catch
                            {
                            }
                        }
                    }

                    try
                    {
                        LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia exists, deleting");
                        Directory.Delete(globalAppDataLocal);
                        LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia DONE");
                    }
                    catch
                    {
                        LogProgress("AppData \\ Roaming \\ Telsara \\ NorreRia not deleted");
                    }

                }

                if (Directory.Exists(deleteSettings))
                {
                    //Delete all files
                    string[] filesToDelete = Directory.GetFiles(deleteSettings);

                    // Only files at the top level are deleted here. Any remaining subfolder, such
                    // as another product's, makes the Directory.Delete below fail, and that
                    // failure is logged.
                    foreach (var fileToDelete in filesToDelete)
                        File.Delete(fileToDelete);
                    try
                    {
                        LogProgress("AppData \\ Roaming \\ Telsara exists, deleting");
                        Directory.Delete(deleteSettings);
                        LogProgress("AppData \\ Roaming \\ Telsara DONE");
                    }
                    catch
                    {
                        LogProgress("AppData \\ Roaming \\ Telsara not deleted");
                    }

                }
            }

      

            LogProgress("Certificate deleting");
            // Certificate and registry removal run even when the settings flag is false. Both
            // methods log their own exceptions, so failures there do not stop the bar from
            // reaching 100.
            this.DeleteCertificate();
            LogProgress("DONE");

            LogProgress("Registry clear");
            this.DeleteRegistryKeys();
            LogProgress("DONE");
        }

        /// <summary>
        /// Removes from the machine's trusted root store every certificate issued by either
        /// configured issuer name, using the same steps for each name. Any exception is logged and
        /// swallowed, and the store is closed in every case.
        /// </summary>
        private void DeleteCertificate()
        {
            X509Store store = null;

            try
            {
                // Open the root certificate store of the machine
                store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                
                // MaxAllowed opens the store with the highest access the process has. Removing
                // from the LocalMachine root store needs an elevated process.
                store.Open(OpenFlags.MaxAllowed);

                // With validOnly set to true, Find returns only certificates that pass validation.
                // An expired or otherwise invalid certificate from the same issuer is not returned
                // and stays in the store.
                var certs = store.Certificates.Find(X509FindType.FindByIssuerName, InstallerSettings.CertIssuerName, true);
                var enumer = certs.GetEnumerator();

                while (enumer.MoveNext())
                {
                    var info = enumer.Current;
                    store.Remove(info);
                }

                certs = store.Certificates.Find(X509FindType.FindByIssuerName, InstallerSettings.CertIssuerName_2, true);
                enumer = certs.GetEnumerator();

                while (enumer.MoveNext())
                {
                    var info = enumer.Current;
                    store.Remove(info);
                }
            }
            catch (Exception ex)
            {
                LogProgress("", ex);
            }
            finally
            {
                store?.Close();
            }
        }

        /// <summary>
        /// The same steps run under HKLM and then HKCU: the product's key tree is removed, then the
        /// company key goes only if it has no subkeys left. HKCU here is the hive of the user the
        /// process runs as.
        /// </summary>
        private void DeleteRegistryKeys()
        {
            try
            {
                // Delete keys for all users

                using (RegistryKey hklm = Registry.LocalMachine.OpenSubKey(InstallerSettings.SOFTWARE_REG_KEY, true))
                {
                    if (hklm != null)
                    {
                        using (RegistryKey company = hklm.OpenSubKey(InstallerSettings.CompanyName, true))
                        {
                            if (company != null)
                            {
                                // Delete product
                                company.DeleteSubKeyTree(InstallerSettings.ProductName, false);

                                // Check if company is empty
                                var companyList = company.GetSubKeyNames();

                                // DeleteSubKey throws when the key still has subkeys. The count
                                // check keeps the company key whenever another product of the same
                                // company is registered.
                                if (companyList.Count() == 0)
                                    hklm.DeleteSubKey(InstallerSettings.CompanyName);
                            }
                        }
                    }
                }

                using (RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(InstallerSettings.SOFTWARE_REG_KEY, true))
                {
                    if (hkcu != null)
                    {
                        using (RegistryKey company = hkcu.OpenSubKey(InstallerSettings.CompanyName, true))
                        {
                            if (company != null)
                            {
                                // Delete product
                                company.DeleteSubKeyTree(InstallerSettings.ProductName, false);

                                // Check if company is empty
                                var companyList = company.GetSubKeyNames();

                                if (companyList.Count() == 0)
                                    hkcu.DeleteSubKey(InstallerSettings.CompanyName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the run still reaches the final
                // progress step.
                LogProgress("", ex);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by pressing the left button anywhere on it.
            // It is valid only while that button is down, which is why it sits in this handler.
            this.DragMove();
        }

        private void Progress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The value is set inside Dispatcher.Invoke, so this handler runs on the UI thread,
            // and the Invoke below runs synchronously. Only an exact match with Maximum opens the
            // thank-you page.
            if(ProgressIndicator.Value == ProgressIndicator.Maximum)
            {
                // Open ThankYou page and once we are done
                // close the Uninstaller.

                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        var thankYouPage = new ThankYou() { Owner = this };
                        thankYouPage.Show();
                        // In WPF, closing an owner also closes the windows it owns. The owner is
                        // set so the page opens over this window, then cleared so the Close below
                        // does not also close ThankYou.
                        thankYouPage.Owner = null;
                        this.Close();
                    }
                    catch
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Method to increase the progress bar.
        /// </summary>
        /// <param name="value">Value to set or to add.</param>
        /// <param name="rewrite">Whether the value replaces the current progress.</param>
        private void InitProgressBar(int value, bool rewrite = true)
        {
            // With rewrite false the value is added to the current one, so 20 plus 15 gives 35.
            // With true it replaces the current value. Either way the change runs on the UI thread
            // and can raise Progress_ValueChanged.
            this.Dispatcher.Invoke(() =>
            {
                if (rewrite)
                    ProgressIndicator.Value = value;
                else
                    ProgressIndicator.Value = ProgressIndicator.Value + value;
            });
        }
    }
}
