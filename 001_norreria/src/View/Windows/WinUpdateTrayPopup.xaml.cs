/*
 * Shows a small window at a position worked out by TrayPos, slides it in, and lets the user open
 * the update dialog or dismiss it. The constructor keeps the release notes and version and sets up
 * the slide; Page_Loaded shows the version and starts the slide. The view button opens
 * WinAppUpdate as a modal dialog unless one is already open.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using norreria.View.Utils;

namespace norreria.View.Windows {
    /// <summary>
    /// Логика взаимодействия для WinUpdateTrayPopup.xaml
    /// </summary>
    public partial class WinUpdateTrayPopup : Window {



        string relNotes = "";
        string vers = "";

        public bool? result = false;


        DoubleAnimation animHorizontal;

        int xLoc;
        int yLoc;
        DependencyProperty locationProperty;
        int finalLoc;

        public WinUpdateTrayPopup(string ReleaseNotes, string VersionApp) {
            InitializeComponent();

            TrayPos tPos = new TrayPos();
            // The out arguments come y first, then x; getXY also picks which property to animate
            // and its end value.
            tPos.getXY((int)this.Width, (int)this.Height, out yLoc, out xLoc, out locationProperty, out finalLoc);

            Top = yLoc;
            Left = xLoc;
            animHorizontal = new DoubleAnimation(finalLoc, TimeSpan.FromSeconds(1));

            this.relNotes = ReleaseNotes;
            this.vers = VersionApp;

        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            labelAppVersion.Content = this.vers;
            var clock = animHorizontal.CreateClock();
            // The slide runs on whichever property getXY returned, ending at finalLoc after one
            // second.
            this.ApplyAnimationClock(locationProperty, clock);
        }

        private void buttonViewClick(object sender, RoutedEventArgs e) {
            Application.Current.MainWindow.Show();

            if (!MainWindow.IsWindowOpen<WinAppUpdate>(""))
            {
                WinAppUpdate win = new WinAppUpdate(this.relNotes, false) { Owner = Application.Current.MainWindow };
                this.Hide();
                // ShowDialog blocks until the update dialog closes, and result then holds its
                // dialog result.
                result = win.ShowDialog();
                Task.Run(() => {
                    V.AppUpdateChecker.Stop();
                });
            }
            this.Close();
        }


        private void Click_Close(object sender, RoutedEventArgs e) {
            Task.Run(() => {
                V.AppUpdateChecker.Stop();
            });
            this.Close();
        }

        private void buttonCloseClick(object sender, RoutedEventArgs e) {
            Task.Run(() => {
                V.AppUpdateChecker.Stop();
            });

            this.Close();
        }
    }
}
