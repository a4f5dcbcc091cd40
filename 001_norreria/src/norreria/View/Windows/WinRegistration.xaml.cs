namespace norreria.View.Windows
{
    using System;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;

    using belmelio.logic.Managing;
    using belmelio.logic.Managing.Locator;
    using belmelio.logic.Managing.ManagingEventArgs;
    using belmelio.settings;

    using V;

    /// <summary>
    /// Interaction logic for WinRegistration.xaml
    /// </summary>
    public partial class WinRegistration : IAnswerListener
    {
        #region Конструкторы

        /// <summary>
        /// Initializes a new instance of the <see cref="WinRegistration"/> class.
        /// </summary>
        public WinRegistration()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Методы

        /// <summary>
        /// The show registration window.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        public static void ShowRegistrationWindow(Window parent)
        {
            // ShowDialog blocks until the window closes. Owner keeps the form above the parent and
            // lets CenterOwner center it there.
            var frmRegistration = new WinRegistration { Owner = parent, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            frmRegistration.ShowDialog();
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
                // Only whether the constructor throws matters; the parsed address is discarded.
                // Null, empty or malformed input throws, and the catch turns every such exception
                // into false.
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
        /// <param name="telephone">
        /// The telephone.
        /// </param>
        /// <param name="firstname">
        /// The firstname.
        /// </param>
        /// <param name="lastname">
        /// The lastname.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool validateFields(string telephone, string firstname, string lastname)
        {
            // validate telephone
            if (string.IsNullOrEmpty(telephone))
            {
                // Only null or empty fails here; a value of spaces passes all three checks.
                return false;
            }

            // validate firstname
            if (string.IsNullOrEmpty(firstname))
            {
                return false;
            }

            // validate lastname
            if (string.IsNullOrEmpty(lastname))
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
            var telephoneNumber = ci.bko();
            var firstName = this.textBoxFirstName.Text;
            var lastName = this.textBoxLastName.Text;

            // The checks run phone, email, then required fields. Only the first failure shows its
            // own message, and nothing is sent.
            if (!this.validatePhoneNo(telephoneNumber))
            {
                WinError.ShowError(Application.Current.MainWindow, ci.bkp());
                return;
            }

            if (!this.validateEmail(emailAddress))
            {
                WinError.ShowError(Application.Current.MainWindow, ci.bkq());
                return;
            }

            if (!this.validateFields(telephoneNumber, firstName, lastName))
            {
                WinError.ShowError(Application.Current.MainWindow, ci.bkr());
                return;
            }

            var lang = GlobalSettings.getInstance().getCurrentLanguagePublic();

            // The button stays disabled until onAnswer, onEmptyResponse or onTimeout re-enables
            // it, so repeated clicks cannot send duplicate queries.
            this.buttonSend.IsEnabled = false;

            ManagingControllersLocator.Instance.RegistrationController.Query(
                this,
                lang,
                emailAddress,
                telephoneNumber,
                firstName,
                lastName);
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
                // The listener callbacks may arrive off the UI thread, and WPF controls may only
                // be touched on their dispatcher thread. Invoke waits until the delegate has run.
                this.Dispatcher.Invoke(delegate
                    {
                        // This is re-enabled before the resource lookups, so the button is usable
                        // again even if a lookup throws and the catch below swallows it.
                        this.buttonSend.IsEnabled = true;

                        var caption = this.FindResource(ci.agu()).ToString();
                        var message = this.FindResource(ci.agv()).ToString();

                        if (args is RegistrationEventArgs)
                        {
                            var tmpArgs = (RegistrationEventArgs)args;

                            // успешная регистрация 
                            if (tmpArgs.ServerResponseHttpStatus == 200)
                            {
                                WinRegistrationMessage.ShowDialogRegistration(Application.Current.MainWindow, caption, message);

                                // close window registration 
                                this.Close();
                            }
                            else
                            {
                                // не правильный телефон или имейл
                                if (tmpArgs.ServerResponseHttpStatus == 406)
                                {
                                    // close window registration 
                                    this.Close();

                                    // Unlike the 200 case, the form is closed before this message
                                    // is shown.
                                    caption = this.FindResource(ci.agw()).ToString();
                                    message = this.FindResource(ci.agx()).ToString();
                                    WinRegistrationMessage.ShowDialogRegistration(Application.Current.MainWindow, caption, message);
                                }
                                else
                                {
                                    // show connection error
                                    var strBase = this.FindResource(ci.agy()).ToString();
                                    // Any other status keeps the form open with the code shown
                                    // inline, so the user can send again.
                                    this.textBlockConnectionError.Text = strBase + ci.agz()
                                                                         + tmpArgs.ServerResponseHttpStatus + ci.ª();
                                }
                            }
                        }
                        else
                        {
                            // Answers that are not RegistrationEventArgs close the form without
                            // any message.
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
                        // An empty response shows the same base error text as a timeout, without a
                        // status code.
                        this.textBlockConnectionError.Text = this.FindResource(ci.agy()).ToString();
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
                        this.textBlockConnectionError.Text = this.FindResource(ci.agy()).ToString();
                    });
            }
            catch (Exception)
            {
                // вдруг нас закрыли или закрылись сами - игнорируем это
            }
        }

        /// <summary>
        /// The validate phone no.
        /// </summary>
        /// <param name="linePhoneNo">
        /// The line phone no.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool validatePhoneNo(string linePhoneNo)
        {
            var regex = ci.bkn();

            var matches = Regex.Matches(linePhoneNo, regex);

            // Rejects input where the pattern matches only part of the text or matches more than
            // once. For example, a 10-character input whose single match is 8 characters long
            // fails. A match as long as the whole input must start at index 0.
            return matches.Count == 1 && matches[0].Length == linePhoneNo.Length;
        }

        /// <summary>
        /// The text box phone_ preview text input.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void textBoxPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput fires before the text is inserted; setting Handled discards the
            // typed chunk when it does not match.
            e.Handled = !Regex.IsMatch(e.Text, ci.bkm());
        }

        #endregion
    }
}
