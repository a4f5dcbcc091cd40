/*
 * Plain dialog that loads its markup and closes on OK; unlike the up-to-date dialogs it has no
 * automatic close timer.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace norreria.View.Windows
{
    /// <summary>
    /// Interaktionslogik für WinDialogUpdateFiltersCompleted.xaml
    /// </summary>
    public partial class WinDialogUpdateFiltersCompleted : Window
    {
        public WinDialogUpdateFiltersCompleted()
        {
            this.InitializeComponent();
        }

        private void buttonOkClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
