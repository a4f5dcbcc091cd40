using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Uninstaller.Logic.DriverLoader;
using Setup.Configuration;

namespace Uninstaller.Logic.DriverLoader {
    public class CMDStyleLoader {
        private static void logMessage(String message = "", Exception ex = null) {
            string messageValue = "";
            if (!string.IsNullOrEmpty(message)) {
                messageValue = "Message:\r\n" + message + "\r\n\r\n";
                File.AppendAllText(baseLogFile, messageValue);
            }

            if (ex != null) {
                messageValue = "Exception:\r\n" + ex.ToString() + "\r\n\r\n";
                File.AppendAllText(baseLogFile, messageValue);
                if (ex.InnerException != null) {
                    messageValue = "Inner Exception:\r\n" + ex.InnerException.ToString() + "\r\n\r\n";
                    File.AppendAllText(baseLogFile, messageValue);
                }
            }
        }

        private static readonly string driverPath = Path.Combine(Path.GetTempPath(), InstallerSettings.DRIVER_NAME);
        private static readonly string systemDriverPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32\\drivers\\", InstallerSettings.DRIVER_NAME);
        private static readonly string baseLogFile = Path.Combine(Path.GetTempPath(), "d_loader.dev");

        /// <summary>
        /// Stops the driver and deletes its service. True when the service is gone.
        /// </summary>
        public static bool StopDriver() {
            int stopped = cmdStopDriverService();
            int deleted = cmdDeleteDriverService();
            logMessage("Driver stop: " + stopped + ", delete: " + deleted);
            return deleted == 0;
        }

        /// <summary>
        /// Creates a service in the system for this driver.
        /// </summary>
        public static int cmdCreateDriverService() {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "sc";
            startInfo.Arguments = string.Format("create \"{0}\" binPath= \"{1}\" type= kernel",
                                                InstallerSettings.DriverName, systemDriverPath);
            startInfo.CreateNoWindow = true;
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            int exitCode = -1;
            try {
                using (Process process = Process.Start(startInfo)) {
                    process.WaitForExit();

                    // Due to a BCL bug, the process may still be running even after WaitForExit() returns
                    while (!process.HasExited) {
                        process.Refresh();
                        Thread.Sleep(100);
                    }

                    exitCode = process.ExitCode;
                }

                return exitCode;
            } catch {
                return exitCode;
            }
        }

        /// <summary>
        /// Starts a driver.
        /// </summary>
        public static int cmdStartDriverService() {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "net";
            startInfo.Arguments = string.Format("start \"{0}\"", InstallerSettings.DriverName);
            startInfo.CreateNoWindow = true;
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            int exitCode = -1;

            try {
                using (Process process = Process.Start(startInfo)) {

                    process.WaitForExit();

                    // Due to a BCL bug, the process may still be running even after WaitForExit() returns
                    while (!process.HasExited) {
                        process.Refresh();
                        Thread.Sleep(100);
                    }

                    exitCode = process.ExitCode;
                }
                return exitCode;
            } catch {
                return exitCode;
            }
        }

        /// <summary>
        /// Stops a driver.
        /// </summary>
        public static int cmdStopDriverService() {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "net";
            startInfo.Arguments = string.Format("stop \"{0}\"", InstallerSettings.DriverName);
            startInfo.CreateNoWindow = true;
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            int exitCode = -1;

            try {
                using (Process process = Process.Start(startInfo)) {

                    process.WaitForExit();

                    // Due to a BCL bug, the process may still be running even after WaitForExit() returns
                    while (!process.HasExited) {
                        process.Refresh();
                        Thread.Sleep(100);
                    }

                    exitCode = process.ExitCode;
                }
                return exitCode;
            } catch {
                return exitCode;
            }
        }

        /// <summary>
        /// Deletes driver service.
        /// </summary>
        public static int cmdDeleteDriverService() {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "sc";
            startInfo.Arguments = string.Format("delete \"{0}\"", InstallerSettings.DriverName);
            startInfo.CreateNoWindow = true;
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            int exitCode = -1;

            try {
                using (Process process = Process.Start(startInfo)) {

                    process.WaitForExit();

                    // Due to a BCL bug, the process may still be running even after WaitForExit() returns
                    while (!process.HasExited) {
                        process.Refresh();
                        Thread.Sleep(100);
                    }

                    exitCode = process.ExitCode;
                }

                return exitCode;
            } catch {
                return exitCode;
            }
        }
    }
}
