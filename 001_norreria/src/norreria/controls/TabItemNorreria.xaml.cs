/*
 * User control whose constructor only builds the layout declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria
{
    public partial class TabItemNorreria : UserControl
    {
        public TabItemNorreria()
        {
            InitializeComponent();
        }
    }
}
