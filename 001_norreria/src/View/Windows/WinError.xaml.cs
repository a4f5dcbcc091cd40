using System;
using System.Windows;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinError.xaml
    /// </summary>
    public partial class WinError : Window
    {
        /// <summary>
        /// Show a win error dialog with given description text.
        /// </summary>
        public static void ShowError(Window parent, String descriptionKey)
        {
            var winError = new WinError();
            winError.Owner = parent;
            winError.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Object ErrorTextObj = null;
            try
            {
                ErrorTextObj = winError.FindResource(descriptionKey);
            }
            catch
            {
            }

            if (ErrorTextObj == null)
                winError.txtError.Text = descriptionKey;
            else                
                winError.txtError.Text = ErrorTextObj.ToString();
            
            winError.ShowDialog();
        }


        /// <summary>
        /// Error dialog Window.
        /// </summary>
        public WinError()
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
