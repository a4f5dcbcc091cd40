/*
 * User control whose code-behind only loads its markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria
{
    public partial class TabItemMain : UserControl
    {
        public TabItemMain()
        {
            InitializeComponent();
        }
    }
}
