/*
 * Code-behind for a user control whose buttons open the activation window, start a purchase
 * through Logic.Constants, or open the feedback window. Each dialog has the application's main
 * window as its owner.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.CustomToolViews
{
    /// <summary>
    /// Interaction logic for LayoutLicenseExpired.xaml
    /// </summary>
    public partial class LayoutLicenseExpired : UserControl
    {
        #region "Constructors"
        public LayoutLicenseExpired()
        {
            InitializeComponent();
        }
        #endregion

        #region "Button Callbacks"
        private void buttonActivationClick(object sender, RoutedEventArgs e)
        {
            // Any exception thrown while showing the activation window is caught here and reported
            // in an error dialog, so it does not escape the click handler.
            try
            {
                Windows.WinActivation.ShowActivationWindow(Application.Current.MainWindow);
            }
            catch
            {
                Windows.WinError.ShowError(Application.Current.MainWindow, Locale.Error.FiledelDamagedError); //display error
            }
        }

        private void buttonPurchaseClick(object sender, RoutedEventArgs e)
        {
            Logic.Constants.BrowserPurchase(); //buy product in browser
        }

        private void ButtonSupport_Click(object sender, RoutedEventArgs e)
        {
            Windows.WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }
        #endregion
    }
}
