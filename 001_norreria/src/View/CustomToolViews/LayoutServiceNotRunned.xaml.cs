using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.CustomToolViews
{
    /// <summary>
    /// Interaction logic for LayoutServiceNotRunned.xaml
    /// </summary>
    public partial class LayoutServiceNotRunned : UserControl
    {
        #region "Private Attributes"
        /// <summary>
        /// Counts rounds in which the wait for Running returned false; the background loop gives up
        /// after three.
        /// </summary>
        private int _countServiceResumerFailed;
        #endregion

        #region "Constructors"
        public LayoutServiceNotRunned()
        {
            InitializeComponent();
            // Runs on a thread-pool thread so the sleeps and waits don't block the UI thread while
            // the control loads.
            Task.Run(() =>
            {
                try
                {
                    // Allows at most three rounds: the counter goes 0, 1, 2, and the loop ends
                    // when it reaches 3.
                    while (_countServiceResumerFailed < 3)
                    {
                        if (V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.Stopped))
                        {
                            V.ServiceHelper.WindowsServiceStatus = ServiceControllerStatus.Running;
                        }
                        // Pauses 2.5 seconds per round, so three failed rounds take at least 7.5
                        // seconds plus the waits.
                        Thread.Sleep(2500);
                        // A true result ends the loop early, leaving the counter below 3.
                        if (V.ServiceHelper.WaitForServiceStatus(ServiceControllerStatus.Running)) { break; }
                        _countServiceResumerFailed++;
                    }
                }
                catch
                {
                    // Any exception quietly ends the background attempts, and nothing is shown to
                    // the user.
                    return;
                }
            });
        }
        #endregion

        #region "Button Callbacks"
        /// <summary>
        /// Makes the same Stopped check as the background loop, but shows errors in a window owned
        /// by the main window.
        /// </summary>
        private void buttonRepairClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.Stopped))
                {
                    V.ServiceHelper.WindowsServiceStatus = ServiceControllerStatus.Running;
                }
            }
            catch (Exception ex)
            {
                Windows.WinError.ShowError(Application.Current.MainWindow, ex.Message);
            }
        }

        private void ButtonSupport_Click(object sender, RoutedEventArgs e)
        {
            Windows.WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }
        #endregion
    }
}
