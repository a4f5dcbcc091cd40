/*
 * A user control that exposes eight dependency properties, named for an update entry's id,
 * percentage, description, filter name, date, size, active flag and checkbox visibility, so XAML
 * can bind to them. Each property is registered with a default value and a change callback. Each
 * is read or written through a CLR wrapper that goes straight to GetValue and SetValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace norreria.View.Elements
{
    /// <summary>
    /// Interaction logic for UpdateStatusBar.xaml
    /// </summary>
    public partial class UpdateStatusBar : UserControl
    {
        #region "Constructors"
        public UpdateStatusBar()
        {
            InitializeComponent();
        }
        #endregion

        #region "Dependency Properties"
        /// <summary>
        /// Registration runs once, when the static fields initialize. The owner type, property type
        /// and default given here apply to every instance, and WPF calls the named static callback,
        /// with the instance as sender, whenever the effective value changes.
        /// </summary>
        public static readonly DependencyProperty UpdateIdProperty = DependencyProperty.Register("UpdateId", typeof(int), typeof(UpdateStatusBar), new PropertyMetadata(0, OnIDPropertyChanged));
        /// <summary>
        /// The default is written as 5.00 because a PropertyMetadata default must match the
        /// registered type. An int literal would make registration throw when the class is first
        /// used.
        /// </summary>
        public static readonly DependencyProperty UpdatePercentageProperty = DependencyProperty.Register("UpdatePercentage", typeof(double), typeof(UpdateStatusBar), new PropertyMetadata(5.00, OnPercentageChanged));
        /// <summary>
        /// The string defaults are read from View.Locale once, at registration, and kept as the
        /// metadata default. An instance that never sets the value shows whatever that locale
        /// member returned at that moment.
        /// </summary>
        public static readonly DependencyProperty UpdateDescriptionProperty = DependencyProperty.Register("UpdateDescription", typeof(String), typeof(UpdateStatusBar), new PropertyMetadata(View.Locale.Preferences.Update.Description, OnDescriptionChanged));
        public static readonly DependencyProperty UpdateFilterNameProperty = DependencyProperty.Register("UpdateFilterName", typeof(String), typeof(UpdateStatusBar), new PropertyMetadata(View.Locale.Preferences.Update.Name, OnNameChanged));
        public static readonly DependencyProperty UpdateDateProperty = DependencyProperty.Register("UpdateDate", typeof(String), typeof(UpdateStatusBar), new PropertyMetadata(View.Locale.Preferences.Update.Ready, OnDateChanged));
        public static readonly DependencyProperty UpdateSizeProperty = DependencyProperty.Register("UpdateSize", typeof(String), typeof(UpdateStatusBar), new PropertyMetadata(View.Locale.Preferences.Update.Size, OnSizeChanged));
        /// <summary>
        /// UpdateActive defaults to false, while UpdateShowCheckbox defaults to true.
        /// </summary>
        public static readonly DependencyProperty UpdateActiveProperty = DependencyProperty.Register("UpdateActive", typeof(Boolean), typeof(UpdateStatusBar), new PropertyMetadata(false, OnActiveChanged));
        public static readonly DependencyProperty UpdateShowCheckboxProperty = DependencyProperty.Register("UpdateShowCheckbox", typeof(Boolean), typeof(UpdateStatusBar), new PropertyMetadata(true, OnShowCheckboxChanged));

        /// <summary>
        /// The callbacks are static, so any per-instance work has to cast sender to
        /// UpdateStatusBar. The args carry OldValue and NewValue.
        /// </summary>
        private static void OnIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnPercentageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnDescriptionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnActiveChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }

        private static void OnShowCheckboxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }
        #endregion

        #region "Dependency Property Wrappers"
        /// <summary>
        /// Bindings and styles set these properties through SetValue directly without calling the
        /// wrapper. Logic added to a setter would not run for them, so it belongs in the change
        /// callbacks.
        /// </summary>
        public int UpdateId
        {
            // The cast unboxes the stored object. It cannot fail, because SetValue rejects values
            // that are not of the registered type.
            get { return (int)GetValue(UpdateIdProperty); }
            set { SetValue(UpdateIdProperty, value); }
        }

        public Boolean UpdateShowCheckbox
        {
            get { return (Boolean)GetValue(UpdateShowCheckboxProperty); }
            set { SetValue(UpdateShowCheckboxProperty, value); }
        }

        public Boolean UpdateActive
        {
            get { return (Boolean)GetValue(UpdateActiveProperty); }
            set { SetValue(UpdateActiveProperty, value); }
        }

        public String UpdateSize
        {
            get { return (String)GetValue(UpdateSizeProperty); }
            set { SetValue(UpdateSizeProperty, value); }
        }

        public String UpdateDate
        {
            get { return (String)GetValue(UpdateDateProperty); }
            set { SetValue(UpdateDateProperty, value); }
        }

        public String UpdateFilterName
        {
            get { return (String)GetValue(UpdateFilterNameProperty); }
            set { SetValue(UpdateFilterNameProperty, value); }
        }

        public String UpdateDescription
        {
            get { return (String)GetValue(UpdateDescriptionProperty); }
            set { SetValue(UpdateDescriptionProperty, value); }
        }

        public double UpdatePercentage
        {
            get { return (double)GetValue(UpdatePercentageProperty); }
            set { SetValue(UpdatePercentageProperty, value); }
        }
        #endregion

        #region "Event Handlers"
        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
        }
        #endregion 
    }
}
