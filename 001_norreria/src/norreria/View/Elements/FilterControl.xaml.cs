/*
 * A WPF user control that describes one filter through five dependency properties: an integer id,
 * a name, a description, an active flag and a flag for showing a checkbox. Each property is
 * registered with a default value and a static change callback, so XAML, styles and bindings can
 * set it. The CLR wrappers only forward to GetValue and SetValue, and WPF bindings write through
 * the registered property without calling these setters.
 */
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.Elements
{
    /// <summary>
    /// Interaction logic for FilterControl.xaml
    /// </summary>
    public partial class FilterControl : UserControl
    {
        public FilterControl()
        {
            // InitializeComponent loads the control's XAML, and named elements exist only after it
            // has run.
            InitializeComponent();
        }

        /// <summary>
        /// The registered name "FilterId" must match the wrapper property name for XAML and
        /// bindings to resolve it, and an unset control reports 0.
        /// </summary>
        public static readonly DependencyProperty FilterIdProperty =
            DependencyProperty.Register("FilterId", typeof(int), typeof(FilterControl),
            new PropertyMetadata(0, new PropertyChangedCallback(OnIDPropertyChanged)));

        public int FilterId
        {
            get { return (int)GetValue(FilterIdProperty); }
            set { SetValue(FilterIdProperty, value); }
        }

        /// <summary>
        /// WPF calls this static callback after the value changes; sender is the control whose
        /// property changed, and args carries the old and new values.
        /// </summary>
        private static void OnIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        /// <summary>
        /// The default is an empty string rather than null, so the getter returns "" until
        /// something sets it.
        /// </summary>
        public static readonly DependencyProperty FilterDescriptionProperty =
            DependencyProperty.Register("FilterDescription", typeof(string), typeof(FilterControl),
            new PropertyMetadata("", new PropertyChangedCallback(OnDescriptionChanged)));

        public string FilterDescription
        {
            get { return (string)GetValue(FilterDescriptionProperty); }
            set { SetValue(FilterDescriptionProperty, value); }
        }

        private static void OnDescriptionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        public static readonly DependencyProperty FilterNameProperty =
            DependencyProperty.Register("FilterName", typeof(string), typeof(FilterControl),
            new PropertyMetadata("", new PropertyChangedCallback(OnNameChanged)));

        public string FilterName
        {
            get { return (string)GetValue(FilterNameProperty); }
            set { SetValue(FilterNameProperty, value); }
        }

        private static void OnNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        /// <summary>
        /// The default is false, so a new control reads as inactive until it is set.
        /// </summary>
        public static readonly DependencyProperty FilterActiveProperty =
            DependencyProperty.Register("FilterActive", typeof(bool), typeof(FilterControl),
            new PropertyMetadata(false, new PropertyChangedCallback(OnActiveChanged)));

        public bool FilterActive
        {
            get { return (bool)GetValue(FilterActiveProperty); }
            set { SetValue(FilterActiveProperty, value); }
        }

        private static void OnActiveChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        /// <summary>
        /// Unlike FilterActive, this flag defaults to true, so it reads true until something sets
        /// it to false.
        /// </summary>
        public static readonly DependencyProperty FilterShowCheckboxProperty =
            DependencyProperty.Register("FilterShowCheckbox", typeof(bool), typeof(FilterControl),
            new PropertyMetadata(true, new PropertyChangedCallback(OnShowCheckboxChanged)));

        public bool FilterShowCheckbox
        {
            get { return (bool)GetValue(FilterShowCheckboxProperty); }
            set { SetValue(FilterShowCheckboxProperty, value); }
        }

        private static void OnShowCheckboxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {

        }
    }
}
