using System.Windows;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinActivationSucc.xaml
    /// </summary>
    public partial class WinActivationSucc : Window
    {
        public WinActivationSucc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Show a dialog showing that app is activated successfully.
        /// </summary>
        public static void ShowDialogActivationOK(Window parent)
        {
            var winSucc = new WinActivationSucc();
            winSucc.Owner = parent;
            winSucc.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            winSucc.ShowDialog();
        }

        /// <summary>
        /// Event after OK button is clicked.
        /// </summary>
        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            this.Close();

            //try to refresh view
            var parent = Application.Current.MainWindow as MainWindow;
            if (parent != null)
                parent.RefreshView();
        }
    }
}
