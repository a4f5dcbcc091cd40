/*
 * Code-behind for a user control with the same three button actions as LayoutLicenseExpired: the
 * activation window, a purchase through Logic.Constants, and the feedback window, each owned by
 * the main window.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.CustomToolViews
{
    /// <summary>
    /// Interaction logic for LayoutTrialExpired.xaml
    /// </summary>
    public partial class LayoutTrialExpired : UserControl
    {
        #region "Constructors"
        public LayoutTrialExpired()
        {
            InitializeComponent();
        }
        #endregion

        #region "Button Callbacks"
        private void buttonActivationClick(object sender, RoutedEventArgs e)
        {
            // There is no try/catch here, so an exception from showing the activation window
            // propagates out of the click handler, unlike the guarded handler in
            // LayoutLicenseExpired.
            Windows.WinActivation.ShowActivationWindow(Application.Current.MainWindow);
        }

        private void buttonPurchaseClick(object sender, RoutedEventArgs e)
        {
            Logic.Constants.BrowserPurchase();
        }

        private void ButtonSupport_Click(object sender, RoutedEventArgs e)
        {
            Windows.WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }
        #endregion
    }
}
