using System.Windows;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinDialogServiceNotAvailable.xaml
    /// </summary>
    public partial class WinDialogServiceNotAvailable : Window
    {
        /// <summary>
        /// Service not available dialog window.
        /// </summary>
        public WinDialogServiceNotAvailable()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Shows the dialog unless it is open already; true when it was shown.
        /// </summary>
        public static bool ShowSrviceError()
        {
            if (MainWindow.IsWindowOpen<WinDialogServiceNotAvailable>())
                return false;

            var dialog = new WinDialogServiceNotAvailable();
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            dialog.ShowDialog();
            return true;
        }

        /// <summary>
        /// Event after OK button is clicked.
        /// </summary>
        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            //close this dialog
            Close();
        }
    }
}
