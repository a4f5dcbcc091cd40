using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Uninstaller
{
    /// <summary>
    /// Interaktionslogik für WindowsQuestionUser.xaml
    /// </summary>
    public partial class WindowsQuestionUser : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WindowsQuestionUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Window_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //move this window
            this.DragMove();
        }

        /// <summary>
        /// button_back_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            //close this and exit the application
            this.Close();
            // Shutdown ends the application directly, so exiting does not depend on the shutdown
            // mode or on other windows having closed.
            App.Current.Shutdown();
        }

        /// <summary>
        /// buttonExit_MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinishCancel_MouseEnter(object sender, MouseEventArgs e)
        {
            HoverText.Foreground = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// buttonExit_MouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinishCancel_MouseLeave(object sender, MouseEventArgs e)
        {
            HoverText.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// button_send_message_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_send_message_Click(object sender, RoutedEventArgs e)
        {
            // The message window is owned only while it is shown. WPF closes owned windows with
            // their owner, so Owner is cleared before this window closes.
            WindowSendMessage windowSendMessage = new WindowSendMessage();
            windowSendMessage.Owner = this;
            windowSendMessage.Show();
            windowSendMessage.Owner = null;
            this.Close();
        }

        /// <summary>
        /// buttonFinish_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinish_Click(object sender, RoutedEventArgs e)
        {
            // Finishing here exits without sending feedback, which is the same result as the back
            // button.
            this.Close();
            App.Current.Shutdown();
        }
    }
}
