/*
 * Shows a modal message with a given title and text. The static helper centres it on its owner and
 * blocks until the OK button closes it.
 */
using System.Windows;
using System.Windows.Controls;

using System.Web;
using System.Net.Mail;
using Newtonsoft.Json;
using norreria.View.Utils;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using norreria.View;

namespace norreria.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для WinRegistrationMessage.xaml
    /// </summary>
    public partial class WinRegistrationMessage : Window
    {
        public WinRegistrationMessage(string title, string desc)
        {
            InitializeComponent();
            this.Title = title;
            this.textBlock.Text = desc;
        }

        public static void ShowDialogRegistration(Window parent, string title, string desc)
        {
            WinRegistrationMessage banner = new WinRegistrationMessage(title, desc);
            banner.Owner = parent;
            banner.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog returns only after the window closes, so the caller waits here.
            banner.ShowDialog();

        }


        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
