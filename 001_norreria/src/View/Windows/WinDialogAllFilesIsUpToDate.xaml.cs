/*
 * Confirmation window that shuts itself roughly 2.5 seconds after construction unless the user
 * clicks OK first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Threading.Tasks;
using System.Threading;
using belmelio.logic;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinDialogAllFilesIsUpToDate.xaml
    /// </summary>
    public partial class WinDialogAllFilesIsUpToDate : Window
    {
        public WinDialogAllFilesIsUpToDate()
        {
            this.InitializeComponent();

            // Sleeping on a background task keeps the UI thread free; Close must run through
            // Dispatcher.Invoke because the window belongs to the UI thread.
            Task.Run(() =>
            {
                Thread.Sleep(2500);
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            });
        }

        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
