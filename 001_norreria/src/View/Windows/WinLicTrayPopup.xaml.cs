/*
 * Slides a small popup in from beside the taskbar and lets the user open the main window or
 * dismiss it. The constructor gets an offscreen start point from TrayPos, along with which of Top
 * or Left to animate and where the slide stops. The Loaded handler then runs that one-second
 * slide.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using norreria.View.Utils;

namespace norreria.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для WinLicTrayPopup.xaml
    /// </summary>
    public partial class WinLicTrayPopup : Window
    {
        DoubleAnimation animHorizontal;


        int xLoc;
        int yLoc;
        DependencyProperty locationProperty;
        int finalLoc;

        public WinLicTrayPopup()
        {
            InitializeComponent();

            TrayPos tPos = new TrayPos();
            // getXY hands back top before left, so yLoc goes first.
            tPos.getXY((int)this.Width, (int)this.Height, out yLoc, out xLoc, out locationProperty, out finalLoc);

            Top = yLoc;
            Left = xLoc;
            // Only the end value is given, so the slide starts from the Top or Left assigned just
            // above.
            animHorizontal = new DoubleAnimation(finalLoc, TimeSpan.FromSeconds(1));

        }

        private void PageLic_Loaded(object sender, RoutedEventArgs e)
        {
            var clock = animHorizontal.CreateClock();
            this.ApplyAnimationClock(locationProperty, clock);
        }

        private void buttonViewLicClick(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Show();
            // The main window is brought back from Minimized before the popup closes and the main
            // window is activated.
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            this.Hide();
            this.Close();
            Application.Current.MainWindow.Activate();
        }




        private void Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonCloseLicClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
