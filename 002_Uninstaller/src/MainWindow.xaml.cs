using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Setup.Configuration;

namespace Uninstaller
{
    /// <summary>
    /// The first window: the choice to delete the settings, then the uninstall.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const uint WM_MOUSEMOVE = 0x0200;

        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// buttonUninstall_Click: the main app must not run during the uninstall.
        /// </summary>
        private void buttonUninstall_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources[InstallerSettings.DELETE_SETTINGS_RESOURCE_KEY] = DeleteSettingsCheckBox.IsChecked == true;

            var mainApp = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(InstallerSettings.NorreriaMainExecutable));
            if (mainApp.Length > 0)
            {
                var processIsRunned = new ProcessIsRunned { Owner = this };
                if (processIsRunned.ShowDialog() != true)
                    return;

                foreach (var process in mainApp)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }

            WindowsQuestionUser windowsQuestionUser = new WindowsQuestionUser();
            windowsQuestionUser.Owner = this;
            windowsQuestionUser.Show();
            windowsQuestionUser.Owner = null;
            this.Close();
        }

        /// <summary>
        /// Removes the dead tray icon that the ended main app leaves: Explorer drops an icon whose
        /// process is gone when the mouse moves over it. Windows only; it never throws.
        /// </summary>
        public static void RefreshTrayArea()
        {
            try
            {
                IntPtr tray = FindWindow("Shell_TrayWnd", null);
                IntPtr notify = FindWindowEx(tray, IntPtr.Zero, "TrayNotifyWnd", null);
                IntPtr pager = FindWindowEx(notify, IntPtr.Zero, "SysPager", null);
                RefreshToolbar(FindWindowEx(pager, IntPtr.Zero, "ToolbarWindow32", null));

                IntPtr overflow = FindWindow("NotifyIconOverflowWindow", null);
                RefreshToolbar(FindWindowEx(overflow, IntPtr.Zero, "ToolbarWindow32", null));
            }
            catch
            {
            }
        }

        private static void RefreshToolbar(IntPtr toolbar)
        {
            if (toolbar == IntPtr.Zero || !GetClientRect(toolbar, out RECT area))
                return;

            for (int x = 0; x < area.Right; x += 5)
                for (int y = 0; y < area.Bottom; y += 5)
                    SendMessage(toolbar, WM_MOUSEMOVE, IntPtr.Zero, (IntPtr)((y << 16) + x));
        }
    }
}
