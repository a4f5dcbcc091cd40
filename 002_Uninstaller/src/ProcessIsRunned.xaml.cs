/*
 * Dialog window that ends with DialogResult true from the resolve button or false from the cancel
 * button, and can be dragged by holding the left mouse button over it.
 */
using System.Windows;
using System.Windows.Input;

namespace Uninstaller
{
    /// <summary>
    /// Interaction logic for ProcessIsRunned.xaml
    /// </summary>
    public partial class ProcessIsRunned : Window
    {
        public ProcessIsRunned()
        {
            this.InitializeComponent();
        }

        private void btnResolve_Click(object sender, RoutedEventArgs e)
        {
            // For a window opened with ShowDialog, setting DialogResult closes it and makes that
            // call return this value.
            DialogResult = true;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
