/*
 * A WPF user control that shows one application's settings row and exposes its id, name, status,
 * path and flags as dependency properties that XAML can bind to. Changes to AppStatus are copied
 * into the three-state filtering check box, and changes to AppExePath load the executable's
 * associated icon into AppIcon. CheckBoxToggle lets callers set the status and its hint text
 * together, but only while the check box exists and is enabled. The remove button opens a shared
 * context menu whose removal item is enabled only for custom apps.
 */
namespace norreria.View.Elements
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using V;

    public partial class AppSettingControl : UserControl
    {
        /// <summary>
        /// Each property is registered under a name returned by a call on V.ci. In
        /// PropertyMetadata, the first argument is the default value and the second, where given,
        /// is the callback WPF runs when the value changes.
        /// </summary>
        public static readonly DependencyProperty AppIdProperty = DependencyProperty.Register(
          global::V.ci.bjk(),
          typeof(int),
          typeof(AppSettingControl),
          new PropertyMetadata(0, OnIDPropertyChanged));
        public static readonly DependencyProperty AppNameProperty = DependencyProperty.Register(
          global::V.ci.bjl(),
          typeof(string),
          typeof(AppSettingControl),
          new PropertyMetadata(global::V.ci.bjm(), OnNameChanged));
        public static readonly DependencyProperty AppStatusStringProperty = DependencyProperty.Register(
          global::V.ci.bjn(),
          typeof(string),
          typeof(AppSettingControl),
          new PropertyMetadata(global::V.ci.bjo(), OnStatusStringChanged));
        /// <summary>
        /// The default of -1 stands for "no status", which the check box shows as indeterminate
        /// (null).
        /// </summary>
        public static readonly DependencyProperty AppStatusProperty = DependencyProperty.Register(
          global::V.ci.bjp(),
          typeof(int),
          typeof(AppSettingControl),
          new PropertyMetadata(-1, OnStatusChanged));
        /// <summary>
        /// This property registers no change callback, so setting it only stores the value for
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty AppCanFilterProperty = DependencyProperty.Register(
          global::V.ci.bjq(),
          typeof(bool),
          typeof(AppSettingControl),
          new PropertyMetadata(false));
        /// <summary>
        /// The empty default fails File.Exists, so OnPathChanged loads no icon until a real path is
        /// set.
        /// </summary>
        public static readonly DependencyProperty AppExePathProperty = DependencyProperty.Register(
          global::V.ci.bjr(),
          typeof(string),
          typeof(AppSettingControl),
          new PropertyMetadata("", OnPathChanged));
        public static readonly DependencyProperty AppIsNewProperty = DependencyProperty.Register(
          global::V.ci.bjs(),
          typeof(string),
          typeof(AppSettingControl),
          new PropertyMetadata(global::V.ci.bjt(), OnIsNewChanged));
        public static readonly DependencyProperty AppIsCustomProperty = DependencyProperty.Register(
          global::V.ci.bju(),
          typeof(bool),
          typeof(AppSettingControl),
          new PropertyMetadata(false, OnIsCustomChanged));
        public static readonly DependencyProperty AppIsBorderBoxProperty = DependencyProperty.Register(
      global::V.ci.bjv(),
      typeof(bool),
      typeof(AppSettingControl),
      new PropertyMetadata(false, OnIsBorderBoxChanged));
        public static readonly DependencyProperty DeleteAppProperty = DependencyProperty.Register(
          global::V.ci.bjw(),
          typeof(bool),
          typeof(AppSettingControl),
          new PropertyMetadata(false, DeleteAppStatus));

        public AppSettingControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards to the base class so that WPF's normal change handling, including the
        /// per-property callbacks registered above, still runs.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// If the check box is missing or disabled, the call has no effect at all: neither the
        /// status nor the hint changes.
        /// </summary>
        public void CheckBoxToggle(int status)
        {
            if (this.AppFilteringStatus != null && this.AppFilteringStatus.IsEnabled)
            {
                // Maps an int to a three-state value: -1 becomes null (indeterminate), 0 becomes
                // false, and any other value becomes true. For example, 2 becomes true.
                AppFilteringStatus.IsChecked = status != -1 ? (status != 0) : (bool?)null;
                // Setting AppStatus also fires OnStatusChanged, which writes the same IsChecked
                // value a second time.
                AppStatus = status;

                // The hint label takes its text from ResourceStrings for the new status value, so
                // the label and the check box stay in step.
                StatusHint.Content = V.ResourceStrings.GetStatusStringByStatusValue(AppStatus);
            }
        }

        private static void OnIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnStatusStringChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// Uses the same -1/0/other mapping as CheckBoxToggle, so a status set directly or through
        /// a binding still updates the check box.
        /// </summary>
        private static void OnStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            int status = (int)args.NewValue;
            ((AppSettingControl)sender).AppFilteringStatus.IsChecked = status != -1 ? (status != 0) : (bool?)null;
        }

        /// <summary>
        /// The icon work is queued back onto the control's dispatcher from a pool thread. The
        /// extraction therefore runs on the UI thread, but only after this callback has returned.
        /// </summary>
        private static void OnPathChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            AppSettingControl userControl = sender as AppSettingControl;
            userControl.Dispatcher.Invoke(new System.Action(() =>
            {
                // 获取图标
                if (userControl.AppExePath != null && File.Exists(userControl.AppExePath))
                {
                    Task.Run(() =>
                    {
                        userControl.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                // The stream is handed to the BitmapImage rather than wrapped in a
                                // using, because the image reads from it during EndInit.
                                MemoryStream memoryStream = new MemoryStream();
                                using (Icon icon = Icon.ExtractAssociatedIcon(userControl.AppExePath))
                                using (Bitmap bitmap = icon.ToBitmap())
                                    bitmap.Save(memoryStream, ImageFormat.Png);
                                // Bitmap.Save leaves the stream position at the end. Without
                                // rewinding, the BitmapImage would find no data to decode.
                                memoryStream.Seek(0L, SeekOrigin.Begin);
                                BitmapImage bitmapImage = new BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = memoryStream;
                                // OnLoad makes EndInit read the whole stream at once, so the
                                // decoded image does not depend on the stream afterwards. It must
                                // be set before EndInit.
                                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                bitmapImage.EndInit();
                                // Any exception from extracting, converting or decoding the icon
                                // ends up in the catch below and leaves AppIcon unchanged.
                                userControl.AppIcon.Source = bitmapImage;
                            }
                            catch (Exception ex)
                            {
                            }
                        });
                    });
                }
            }));
        }

        private static void OnIsCustomChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnIsNewChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnIsBorderBoxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void DeleteAppStatus(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public bool DeleteApp
        {
            get { return (bool)GetValue(DeleteAppProperty); }
            set { SetValue(DeleteAppProperty, value); }
        }

        public string AppIsNew
        {
            get { return (string)GetValue(AppIsNewProperty); }
            set { SetValue(AppIsNewProperty, value); }
        }

        public string AppName
        {
            get { return (string)GetValue(AppNameProperty); }
            set { SetValue(AppNameProperty, value); }
        }

        public int AppId
        {
            get { return (int)GetValue(AppIdProperty); }
            set { SetValue(AppIdProperty, value); }
        }

        public bool CanFilter
        {
            get { return (bool)GetValue(AppCanFilterProperty); }
            set { SetValue(AppCanFilterProperty, value); }
        }

        public string AppStatusString
        {
            get { return (string)GetValue(AppStatusStringProperty); }
            set { SetValue(AppStatusStringProperty, value); }
        }

        /// <summary>
        /// Writes go through the dependency property, so OnStatusChanged keeps the check box
        /// matched to the value.
        /// </summary>
        public int AppStatus
        {
            get { return (int)GetValue(AppStatusProperty); }
            set { SetValue(AppStatusProperty, value); }
        }

        public string AppExePath
        {
            get { return (string)GetValue(AppExePathProperty); }
            set { SetValue(AppExePathProperty, value); }
        }

        public bool AppIsCustom
        {
            get { return (bool)GetValue(AppIsCustomProperty); }
            set { SetValue(AppIsCustomProperty, value); }
        }

        public bool AppIsBorderBox
        {
            get { return (bool)GetValue(AppIsBorderBoxProperty); }
            set { SetValue(AppIsBorderBoxProperty, value); }
        }

        /// <summary>
        /// The context menu comes from the control's resources, under a key returned by V.ci.bjy().
        /// If it is not found, the click does nothing.
        /// </summary>
        private void RemoveApp_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = this.FindResource(global::V.ci.bjy()) as ContextMenu;
            if (cm == null)
            {
                return;
            }

            // An already open menu is closed first, so it is opened again against the new
            // placement target below.
            if (cm.IsOpen)
            {
                cm.IsOpen = false;
            }

            // This assumes the menu has at least seven items; the seventh is the removal entry. If
            // that item is not a MenuItem, its enabled state is left as it was.
            MenuItem mi = cm.Items[6] as MenuItem;
            if (mi != null)
            {
                // 关闭菜单， 开启移除
                if (AppIsCustom)
                {
                    // The removal entry is enabled only for rows marked AppIsCustom and disabled
                    // for all others.
                    mi.IsEnabled = true;
                }
                else
                {
                    mi.IsEnabled = false;
                }
            }

            // If the click did not come from a Button, the placement target becomes null.
            Button remover = sender as Button;
            cm.PlacementTarget = remover;
            // StaysOpen keeps the menu open when focus moves away, until it is closed explicitly
            // or an item is chosen.
            cm.StaysOpen = true;
            cm.IsOpen = true;
        }
        
    }
}
