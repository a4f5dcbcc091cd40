/*
 * A modal window that asks for a domain name. DomainName reads and writes the text box directly,
 * and Accept sets DialogResult to true, which closes a window opened with ShowDialog. On load,
 * keyboard focus moves to the text box.
 */
using norreria.View.Windows;
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.Elements
{
    /// <summary>
    /// Interaction logic for ModalDialogFormDomainName.xaml
    /// </summary>
    public partial class ModalDialogFormDomainName : Window
    {
        public ModalDialogFormDomainName()
        {
            InitializeComponent();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        internal string DomainName
        {
            get { return textBoxDomainName.Text; }
            set { textBoxDomainName.Text = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusable is set first because Focus returns false for an element that cannot take
            // focus.
            textBoxDomainName.Focusable = true;
            textBoxDomainName.Focus();
        }
    }
}
