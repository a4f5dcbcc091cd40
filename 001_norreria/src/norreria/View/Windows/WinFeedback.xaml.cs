namespace norreria.View.Windows
{
    using System;
    using System.Net.Mail;
    using System.Windows;

    using norreria.logic.Feedback;

    using belmelio.logic.Managing;
    using belmelio.logic.Managing.ManagingEventArgs;
    using belmelio.settings;
    using belmelio.utils.Converters;

    using V;

    /// <summary>
    /// Interaction logic for WinFeedback.xaml
    /// </summary>
    public partial class WinFeedback : IAnswerListener
    {
        #region Фелды

        /// <summary>
        /// The binary converter.
        /// </summary>
        private readonly IBinaryConverter binaryConverter = new BinaryConverter();

        #endregion

        #region Конструкторы

        /// <summary>
        /// Initializes a new instance of the <see cref="WinFeedback"/> class.
        /// </summary>
        public WinFeedback()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Методы

        /// <summary>
        /// The show feedback window.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        public static void ShowFeedbackWindow(Window parent)
        {
            var frmFeedback = new WinFeedback { Owner = parent, WindowStartupLocation = WindowStartupLocation.CenterOwner };

            frmFeedback.ShowDialog();
        }

        /// <summary>
        /// The validate email.
        /// </summary>
        /// <param name="emailaddress">
        /// The emailaddress.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool validateEmail(string emailaddress)
        {
            try
            {
                var emailChecked = new MailAddress(emailaddress);
                return true;
            }
            catch (Exception)
            {
                // exception message is not important here
                return false;
            }
        }

        /// <summary>
        /// The validate fields.
        /// </summary>
        /// <param name="subject">
        /// The subject.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool validateFields(string subject, string message)
        {
            // validate subject
            if (string.IsNullOrEmpty(subject))
            {
                return false;
            }

            // validate message body
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The button send click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void buttonSendClick(object sender, RoutedEventArgs e)
        {
            var emailAddress = this.textBoxEmail.Text;
            var subject = this.textBoxSubject.Text;
            var message = this.textBoxMessage.Text;

            if (!this.validateEmail(emailAddress))
            {
                WinError.ShowError(Application.Current.MainWindow, ci.bkq());
                return;
            }

            if (!this.validateFields(subject, message))
            {
                WinError.ShowError(Application.Current.MainWindow, ci.bkr());
                return;
            }

            var lang = GlobalSettings.getInstance().getCurrentLanguagePublic();
            this.buttonSend.IsEnabled = false;

            var statusHttp = FeedbackCore.SendRequestToApi(emailAddress, lang, subject, message, this.binaryConverter);
            if (statusHttp == 200)
            {
                // close window send feedback 
                this.Close();
            }
            else
            {
                // show connection error
                var strBase = this.FindResource(ci.aha()).ToString();
                this.textBlockConnectionError.Text = strBase + ci.agz() + statusHttp + ci.ª();
            }

            this.buttonSend.IsEnabled = true;
        }

        /// <summary>
        /// The on answer.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        public void onAnswer(EventArgs args)
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                    {
                        this.buttonSend.IsEnabled = true;

                        if (args is FeedbackEventArgs)
                        {
                            var tmpArgs = (FeedbackEventArgs)args;

                            // показываем ошибку и разблокируем поля
                            if (tmpArgs.ServerResponseHttpStatus == 200)
                            {
                                this.Close();
                            }
                            else
                            {
                                var strBase = this.FindResource(ci.aha()).ToString();
                                this.textBlockConnectionError.Text = strBase + ci.agz() + tmpArgs.ServerResponseHttpStatus + ci.ª();
                            }
                        }
                        else
                        {
                            this.Close();
                        }
                    });
            }
            catch (Exception)
            {
                // вдруг нас закрыли или закрылись сами - игнорируем это
            }
        }

        /// <summary>
        /// The on empty response.
        /// </summary>
        public void onEmptyResponse()
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                    {
                        this.buttonSend.IsEnabled = true;
                        this.textBlockConnectionError.Text = this.FindResource(ci.aha()).ToString();
                    });
            }
            catch (Exception)
            {
                // вдруг нас закрыли или закрылись сами - игнорируем это
            }
        }

        /// <summary>
        /// The on timeout.
        /// </summary>
        public void onTimeout()
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                    {
                        this.buttonSend.IsEnabled = true;
                        this.textBlockConnectionError.Text = this.FindResource(ci.aha()).ToString();
                    });
            }
            catch (Exception)
            {
                // вдруг нас закрыли или закрылись сами - игнорируем это
            }
        }

        #endregion
    }
}
