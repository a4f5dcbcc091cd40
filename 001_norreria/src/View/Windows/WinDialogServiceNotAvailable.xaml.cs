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
        /// Event after OK button is clicked.
        /// </summary>
        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            //close this dialog
            Close();
        }
    }
}
