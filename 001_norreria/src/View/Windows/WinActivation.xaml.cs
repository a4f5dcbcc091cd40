/*
 * Lets the user type a license key, formats it as it is typed, and sends it with the primary
 * screen size to the activation controller, with this window as the answer listener. The click
 * disables the activate button, and each answer callback re-enables it through Dispatcher.Invoke.
 * A 200 status closes this window and opens the success dialog. Any other status shows that code's
 * resource text in the hint. An empty response or a timeout shows the generic unknown-error text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.ServerAPIClient;
using norreria.View.Ctrl;
using ManagingEventArgs = belmelio.logic.Managing.ManagingEventArgs;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinActivation.xaml
    /// </summary>
    public partial class WinActivation : Window, IAnswerListener
    {
        public WinActivation()
        {
            InitializeComponent();

            //set hint text
            hint.Text = TextResources.Ctrl_Activation_LicenseNeederView_EnterKey;
        }

        /// <summary>
        /// Show activation window/dialog.
        /// </summary>
        public static void ShowActivationWindow(Window parent)
        {
            // Modal and centred on the given owner; ShowDialog blocks the caller until the window
            // closes.
            var winActivation = new WinActivation();
            winActivation.Owner = parent;
            winActivation.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            winActivation.ShowDialog();
        }

        /// <summary>
        /// Sends the typed key to the service for activation.
        /// </summary>
        private void buttonActivateClick(object sender, RoutedEventArgs e)
        {
            // Stays disabled until onAnswer, onEmptyResponse or onTimeout turns it back on, so no
            // second click can start a request while one is pending.
            buttonActivate.IsEnabled = false;
            ManagingControllersLocator.Instance.ActivationController.QueryActivation(this, textBoxKey.Text,
                (int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight);
        }

        /// <summary>
        /// Event after activation code in textbox is changed.
        /// </summary>
        private void textBoxKeyTextChanged(object sender, TextChangedEventArgs e)
        {
            hint.Text = TextResources.Ctrl_Activation_LicenseNeederView_EnterKey;

            //get current text and remove all format characters for processing
            var textInField = textBoxKey.Text;
            // Dashes are stripped first so the groups are rebuilt from the raw characters on every
            // change.
            textInField = textInField.Replace("-", "");

            if (textInField.Length > 3)
                textInField = textInField.Insert(3, "-");

            // Index 7 counts the dash already inserted at 3, so the second dash follows the sixth
            // key character.
            if (textInField.Length > 7)
                textInField = textInField.Insert(7, "-");

            // Caps the text at nine key characters in groups of three, e.g. "ABCDEFGHIJ" becomes
            // "ABC-DEFGHIJ", then "ABC-DEF-GHIJ", then "ABC-DEF-GHI"; formatted text passes
            // through unchanged, so writing it back ends the cycle.
            if (textInField.Length > 11)
                textInField = textInField.Substring(0, 11);

            //update textbox text.
            textBoxKey.Text = textInField;
        }

        /// <summary>
        /// Handles the server answer to an activation request.
        /// </summary>
        public void onAnswer(EventArgs args)
        {
            if (args is ManagingEventArgs.ActivationEventArgs)
            {
                try
                {
                    var aargs = (ManagingEventArgs.ActivationEventArgs)args;
                    // The version and date query is sent for every activation answer, whether or
                    // not the status is a success.
                    ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);

                    Dispatcher.Invoke(() =>
                    {
                        buttonActivate.IsEnabled = true;

                        // Only HTTP 200 counts as success; every other status is shown as text.
                        if (aargs.ServerResponseHttpStatus == 200)
                        {
                            //all ok close activation dialog
                            Close();

                            //show ok dialog
                            WinActivationSucc.ShowDialogActivationOK(Application.Current.MainWindow);
                        }
                        else
                        {
                            //show error message
                            var code = getTextForResponseCode(aargs.ServerResponseHttpStatus);
                            this.hint.Text = code;
                        }
                    });
                }
                catch (Exception ex)
                {
                }
            }
        }

        public void onEmptyResponse()
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    buttonActivate.IsEnabled = true;
                    // Same recovery as onTimeout: re-enable the button and show the generic error.
                    hint.Text = FindResource(TextResources.LicensenNeederView_UnknownErrorOccured).ToString();
                });
            }
            catch (Exception ex)
            {
            }
        }

        public void onTimeout()
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    buttonActivate.IsEnabled = true;
                    hint.Text = FindResource(TextResources.LicensenNeederView_UnknownErrorOccured).ToString();
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Maps the status to a resource key, then resolves it; a key that FindResource cannot find
        /// throws, and the exception reaches onAnswer's catch through Dispatcher.Invoke.
        /// </summary>
        private string getTextForResponseCode(int responseCode)
        {
            var textresKey = ServerApiResponseCodes.getResourceKey(responseCode);
            return FindResource(textresKey).ToString();
        }
    }
}
