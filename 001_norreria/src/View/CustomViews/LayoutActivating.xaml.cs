/*
 * Shows an activation status text and a retry button that stays hidden until ShowButtonRetry is
 * called. Clicking retry calls ReqA(false) on the main window and hides the button again.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.CustomViews
{
	/// <summary>
	/// Interaction logic for LayoutActivating.xaml
	/// </summary>
	public partial class LayoutActivating : UserControl
	{
		public LayoutActivating()
		{
			InitializeComponent();
			buttonRetry.Visibility = Visibility.Hidden;
			Loaded += LayoutActivating_Loaded;
		}

		private void LayoutActivating_Loaded(object sender, RoutedEventArgs e)
		{

		}

		public void SetStatusText(string text)
		{
			labelCurrentState.Content = text;
		}

		public void ShowButtonRetry()
		{
			buttonRetry.Visibility = Visibility.Visible;
		}

		private void buttonRetryClick(object sender, RoutedEventArgs e)
        {
			var mainWindow = Application.Current.MainWindow;
			// If the application's main window is not a MainWindow, nothing happens and the retry
			// button stays visible.
			if (mainWindow is MainWindow)
            {
				((MainWindow)mainWindow).ReqA(false);
				buttonRetry.Visibility = Visibility.Hidden;
			}	
        }

        private void ButtonSupport_Click(object sender, RoutedEventArgs e)
        {
			// Passes the main window, so the feedback window opens over it.
			Windows.WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }
    }
}
