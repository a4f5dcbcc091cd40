using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Uninstaller
{
    /// <summary>
    /// Interaktionslogik für ThankYou.xaml
    /// </summary>
    public partial class ThankYou : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ThankYou()
        {
            InitializeComponent();
        }

        /// <summary>
        /// remove the temporary uninstall folder after a delay
        /// </summary>
        private void CloseNorreriaApp()
        {
            // The cmd process outlives this one. TIMEOUT gives the uninstaller 10 seconds to exit
            // before rmdir removes the folder, and with && rmdir runs only if TIMEOUT succeeds.
            ProcessStartInfo deletCommand = new ProcessStartInfo("cmd.exe", string.Format("/C TIMEOUT 10 && rmdir /s /q \"{0}\" && exit 0", System.IO.Path.GetTempPath() + "\\Norreria_Uninstall\\"));
            // Both settings are set so that no console window appears, however the process is
            // started.
            deletCommand.CreateNoWindow = true;
            deletCommand.WindowStyle = ProcessWindowStyle.Hidden;
            Process.Start(deletCommand);
        }

        /// <summary>
        /// Window_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// buttonFinish_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinish_Click(object sender, RoutedEventArgs e)
        {
            // remove system tray area
            MainWindow.RefreshTrayArea();

            // remove directory and subfolder of apps and exit programm
            CloseNorreriaApp();
            // The delayed delete must start before shutdown, because nothing in this app runs
            // afterwards. Shutdown has to finish within the 10-second wait.
            this.Close();
            App.Current.Shutdown();
        }

        /// <summary>
        /// buttonFinish_MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinishCancel_MouseEnter(object sender, MouseEventArgs e)
        {
            HoverText.Foreground = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// buttonFinish_MouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinishCancel_MouseLeave(object sender, MouseEventArgs e)
        {
            HoverText.Foreground = new SolidColorBrush(Colors.Black);
        }
    }
}
