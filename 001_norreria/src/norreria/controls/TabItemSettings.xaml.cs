/*
 * User control whose code-behind only calls InitializeComponent to load its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria
{
    public partial class TabItemSettings : UserControl
    {
        public TabItemSettings()
        {
            InitializeComponent();
        }
    }
}
