using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using HTMLConverter;

using System.Threading.Tasks;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinAppUpdate.xaml
    /// Window to create a popup if a new app version is found.
    /// </summary>
    public partial class WinAppUpdate : Window
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="releaseNotes">The HTML code for the release notes.</param>
        /// <param name="IsURL">Indicates whether the HTML code is a URL.</param>
        public WinAppUpdate(String releaseNotes, Boolean IsURL)
        {
            InitializeComponent();

            if (IsURL)
            {
                ByUrl(releaseNotes);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(releaseNotes))
                {
                    FlowDocument doc = XamlReader.Parse(HtmlToXamlConverter.ConvertHtmlToXaml(releaseNotes, true)) as FlowDocument;
                    if (doc == null)
                    {
                        doc = XamlReader.Parse(HtmlToXamlConverter.ConvertHtmlToXaml("", true)) as FlowDocument;
                    }
                    this.flowDocumentViewer.Document = doc;
                }
            }
        }

        /// <summary>
        /// Called when the release notes are given as a URL; only initializes the window.
        /// </summary>
        /// <param name="releaseNotesUrl">The URL of the release notes.</param>
        public void ByUrl(String releaseNotesUrl)
        {
            InitializeComponent();
        }

        /// <summary>
        /// When you click on OK
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Task.Run(() =>
            {
                V.AppUpdateChecker.Stop();
                norreria.Updating.AppUpdater.Start();
            });
        }

        /// <summary>
        /// When you click Cancel
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Task.Run(() =>
            {
                V.AppUpdateChecker.Stop();
            });
        }
    }
}
