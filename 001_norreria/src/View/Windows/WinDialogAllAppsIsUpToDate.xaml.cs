/*
 * Confirmation dialog that closes itself about 2.5 seconds after it is constructed, or sooner when
 * OK is clicked.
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
    /// Interaktionslogik für WinDialogAllAppsIsUpToDate.xaml
    /// </summary>
    public partial class WinDialogAllAppsIsUpToDate : Window
    {
        public WinDialogAllAppsIsUpToDate()
        {
            this.InitializeComponent();

            // The wait runs on a pool thread so the UI stays responsive; the close is then
            // marshalled back onto the window's dispatcher.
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
