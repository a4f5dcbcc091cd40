/*
 * A user control that records in a static flag whether it is on screen (1 after Loaded, -1 after
 * Unloaded). Its back button asks the parent layout passed to the constructor to return to its
 * inner main layout. Only the two layout types checked below respond; for any other parent the
 * button does nothing.
 */
using norreria.View.CustomViews;
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.Elements
{
    public partial class AppWLView : UserControl
    {
        private UserControl _userControl;
        /// <summary>
        /// Static, so all instances share one value; with several instances, the most recent Loaded
        /// or Unloaded event decides it.
        /// </summary>
        public static int enterAppWL = -1;

        public AppWLView(UserControl parent)
        {
            InitializeComponent();

            this._userControl = parent;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            enterAppWL = 1;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            enterAppWL = -1;
        }

        private void buttonBackClick(object sender, RoutedEventArgs e)
        {
            // 返回
            if (_userControl is LayoutNorreria)
            {
                var user = this._userControl as LayoutNorreria;
                if (user != null)
                {
                    user.GetInnerMainLayoutBack();
                }
            }

            if (_userControl is LayoutSettings)
            {
                var user = this._userControl as LayoutSettings;
                if (user != null)
                {
                    user.GetInnerMainLayoutBack();
                }
            }
        }
    }
}
