using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace norreria.View.CustomViews.Controls
{
    /// <summary>
    /// A ListView whose rows are sorted by the column whose header is clicked; a second click reverses the order.
    /// </summary>
    public class ListViewSorter : ListView
    {
        private string sortedBy;
        private ListSortDirection direction;

        public ListViewSorter()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(HeaderClicked));
        }

        private void HeaderClicked(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            var binding = header?.Column?.DisplayMemberBinding as Binding;
            if (binding == null || ItemsSource == null)
            {
                return;
            }

            string path = binding.Path.Path;
            direction = path == sortedBy && direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            sortedBy = path;

            ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(path, direction));
        }
    }
}
