/*
 * User control that adds no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria
{
    public partial class TabItemSB : UserControl
    {
        public TabItemSB()
        {
            InitializeComponent();
        }
    }
}
