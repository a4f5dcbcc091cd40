using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Uninstaller
{
    /// <summary>
    /// Interaktionslogik für WindowSendMessage.xaml
    /// </summary>
    public partial class WindowSendMessage : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WindowSendMessage()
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
            this.DragMove();
        }

        /// <summary>
        /// buttonFinish_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinish_Click(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the application even if other windows are still open, so exiting does
            // not rely on Close alone.
            this.Close();
            App.Current.Shutdown();
        }

        /// <summary>
        /// buttonFinish_MouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFinishCancel_MouseEnter(object sender, MouseEventArgs e)
        {
            HoverText.Foreground = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// buttonFinish_MouseLeave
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
            //send feedback
            Reporting.UnpollReporter.SendUnpollReport(5, textBoxFeebackMessage.Text);

            //display send progress window
            ProgressBar windowprogressbarpanel = new ProgressBar();
            // The progress window is owned only while it is being shown. WPF closes owned windows
            // together with their owner, so Owner is cleared before this window closes to keep the
            // progress window open.
            windowprogressbarpanel.Owner = this;
            windowprogressbarpanel.Show();

            //close window
            windowprogressbarpanel.Owner = null;
            this.Close();
        }

        /// <summary>
        /// button_back_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            // This is the same hand-off as sending: the question window is owned only during Show
            // and released before this one closes, so it stays open.
            WindowsQuestionUser windowsQuestionUser = new WindowsQuestionUser();
            windowsQuestionUser.Owner = this;
            windowsQuestionUser.Show();
            windowsQuestionUser.Owner = null;
            this.Close();
        }
    }
}
