using System;
using System.Linq;
using System.Threading;
using System.Windows;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.Enums;

namespace norreria
{
    /// <summary>
    /// The client's start: one instance, the splash while the settings and the statistics load,
    /// then the main window (hidden to the tray on a silent start), the language and the update checker.
    /// </summary>
    public partial class App : Application, IAnswerListener
    {
        public static readonly string title_build = " " + Logic.Constants.VersionProduct;

        /// <summary>The argument of a silent start (at logon): the window stays in the tray.</summary>
        private const string SilentArgument = "/silent";

        private static Mutex instance;
        private Splash splash;
        private bool silent;
        private SettingsEventArgs settings;
        private StatisticsFilteringEventArgs adlockerStatistics;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            instance = new Mutex(true, "Norreria.Client.SingleInstance", out bool first);
            if (!first)
            {
                V.NativeMethods.PostMessage(V.NativeMethods.HWND_BROADCAST, V.NativeMethods.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
                Shutdown();
                return;
            }

            silent = e.Args.Contains(SilentArgument, StringComparer.OrdinalIgnoreCase);
            Resources[V.ci.blr()] = silent;

            splash = new Splash();
            splash.Show();
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryLoadSettings(this);
        }

        /// <summary>The settings come first, then the ad-blocking and the safe-browsing statistics.</summary>
        public void onAnswer(EventArgs args)
        {
            var controller = ManagingControllersLocator.Instance.GlobalSettingsController;
            if (args is SettingsEventArgs)
            {
                settings = (SettingsEventArgs)args;
                belmelio.settings.GlobalSettings.getInstance().setCurrentLanguagePublic(settings.Language);
                controller.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.AdLocker);
            }
            else if (args is StatisticsFilteringEventArgs && ((StatisticsFilteringEventArgs)args).SettingType == (short)GlobalSettingTypes.AdLocker)
            {
                adlockerStatistics = (StatisticsFilteringEventArgs)args;
                controller.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.Safebrowsing);
            }
            else
            {
                ShowMainWindow(args as StatisticsFilteringEventArgs);
            }
        }

        public void onEmptyResponse()
        {
            ShowMainWindow(null);
        }

        public void onTimeout()
        {
            ShowMainWindow(null);
        }

        /// <summary>
        /// Opens the main window with what has loaded; without the service it shows why.
        /// </summary>
        private void ShowMainWindow(StatisticsFilteringEventArgs sbStatistics)
        {
            Dispatcher.Invoke(() =>
            {
                if (MainWindow is norreria.MainWindow)
                {
                    return;
                }

                var window = new norreria.MainWindow(silent);
                MainWindow = window;
                splash.Close();

                window.InitMainWindowsOnApp(settings ?? new SettingsEventArgs(), adlockerStatistics, sbStatistics);
                Lang.ChangeLanguage(settings?.Language ?? V.Languages.Instance().LanguageSystem);
                V.AppUpdateChecker.Start();
            });
        }
    }
}
