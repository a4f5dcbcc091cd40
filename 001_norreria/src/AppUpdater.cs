/*
 * Shows the user that an update is available and launches the updater. Notify reads release notes
 * from a JSON file. It then shows a modal dialog owned by the main window when that window is
 * visible, or a tray popup otherwise. Static fields keep a second copy of either from opening.
 * Start, once Check passes, runs the update file through the shell and then shuts the application
 * down on the UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using norreria.Logic;
using norreria.View.Windows;
using Newtonsoft.Json;

namespace norreria.Updating
{
    partial class AppUpdater
    {
        /// <summary>
        /// Set only while ShowDialog blocks, and reset to null once it returns.
        /// </summary>
        private static WinAppUpdate _updateWindow;

        /// <summary>
        /// Cleared by the popup's Closed handler, so a new popup can appear only after the previous
        /// one closes.
        /// </summary>
        private static WinUpdateTrayPopup _trayPopup;

        /// <summary>
        /// If the data file is missing or invalid, GetUpdateData returns null, ud.ReleaseNotes
        /// throws, and the catch leaves the result false.
        /// </summary>
        public static bool? Notify()
        {
            bool? result = false;
            try
            {
                belmelio.logic.Update.ApplicationUpdateDTO ud = GetUpdateData(Constants.UpdateDataFilePath);
                if (Application.Current.MainWindow.IsVisible)
                {
                    if (_updateWindow == null && !norreria.MainWindow.IsWindowOpen<WinAppUpdate>(""))
                    {
                        WinAppUpdate winUpdate = new WinAppUpdate(ud.ReleaseNotes, false);
                        winUpdate.Owner = Application.Current.MainWindow;
                        _updateWindow = winUpdate;
                        result = _updateWindow.ShowDialog();
                        _updateWindow = null; // closed: the next update is shown again
                    }
                }
                else if (_trayPopup == null && !norreria.MainWindow.IsWindowOpen<WinUpdateTrayPopup>(""))
                {
                    WinUpdateTrayPopup winPop = new WinUpdateTrayPopup(ud.ReleaseNotes, ud.version);
                    // Keeps the popup from taking focus away from other windows.
                    winPop.ShowActivated = false;
                    winPop.Closed += delegate { _trayPopup = null; };
                    _trayPopup = winPop;
                    _trayPopup.Show();
                    // Show returns at once, so this reads the popup's result as it stands right
                    // after opening.
                    result = _trayPopup.result;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Any read or parse failure gives null instead of an exception.
        /// </summary>
        private static belmelio.logic.Update.ApplicationUpdateDTO GetUpdateData(string filePath)
        {
            try
            {
                using (FileStream fileStreamData = File.OpenRead(filePath))
                {
                    using (StreamReader sr = new StreamReader(fileStreamData))
                    {
                        return JsonConvert.DeserializeObject<belmelio.logic.Update.ApplicationUpdateDTO>(sr.ReadToEnd());
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void Start()
        {
            if (!Check())
            {
                return;
            }
            try
            {
                RunAsAdmin(Constants.UpdateFilePath);
                // Environment.Exit(0) ends the process even if Shutdown alone would leave it
                // running.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    Application.Current.Shutdown();
                    Environment.Exit(0);
                }
                ));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static void RunAsAdmin(string processedFile)
        {
            Process process = new Process();
            process.StartInfo.Verb = Resource.updateHandlerVerb;
            process.StartInfo.Arguments = Resource.updateHandlerArgs;
            // Verb takes effect only when the shell starts the process.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = processedFile;
            process.Start();
        }
    }
}
