/*
 * User control that only loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria
{
    public partial class TobItemFilteringStatistics : UserControl
    {
        public TobItemFilteringStatistics()
        {
            InitializeComponent();
        }
    }
}
