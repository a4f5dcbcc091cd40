/*
 * Splash window that shows the version from the global settings and animates its image once
 * loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace norreria
{
    public partial class Splash : Window
    {
        public Splash()
        {
            this.InitializeComponent();
            this.Version.Content = "v."+belmelio.settings.GlobalSettings.getInstance().getNorreriaVersion();

            this.Activate();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws if no resource dictionary in reach defines this style key.
            this.NorreriaImage.Style = (Style)this.FindResource("WorkingNorreriaAnimation");
        }

    }
}
