using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.Enums;
using norreria.View.Windows;
using static belmelio.utils.Constants;

namespace norreria.View.CustomViews
{
    /// <summary>
    /// The safe-browsing tab: its switch and its two counters, like LayoutNorreria for ad blocking.
    /// </summary>
    public partial class LayoutSB : UserControl, IAnswerListener, Logic.IStatisticHolder, Logic.ITabItem
    {
        private SettingsEventArgs settings = new SettingsEventArgs();
        private bool statisticsRequested;

        public LayoutSB()
        {
            InitializeComponent();
        }

        private void SafeBrowsing_Checkbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_SafeBrowsing.IsEnabled = false;
            ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.Safebrowsing, CheckBox_SafeBrowsing.IsChecked == true);
        }

        private void InitButtons()
        {
            Dispatcher.Invoke(() =>
            {
                CheckBox_SafeBrowsing.IsChecked = (settings.Settings & (long)SettingsEnum.MESSENGER) != 0;
                CheckBox_SafeBrowsing.IsEnabled = true;
            });
        }

        public void tabActivated()
        {
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryLoadSettings(this);
        }

        public void UpdateStatistics(bool sendRequest = true)
        {
            if (sendRequest && !statisticsRequested)
            {
                statisticsRequested = true;
                ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.Safebrowsing);
            }
        }

        public void onAnswer(EventArgs args)
        {
            if (args is SettingsEventArgs)
            {
                settings = (SettingsEventArgs)args;
                InitButtons();
            }
            else if (args is StatisticsFilteringEventArgs)
            {
                var statistics = (StatisticsFilteringEventArgs)args;
                statisticsRequested = false;
                Dispatcher.Invoke(() =>
                {
                    Label_CheckedSites.Content = statistics.RowsCount;
                    Label_BlockedThreats.Content = statistics.ThreatRowsCount;
                });
            }
        }

        public void onEmptyResponse()
        {
            OnChangeFailure();
        }

        public void onTimeout()
        {
            OnChangeFailure();
        }

        private void OnChangeFailure()
        {
            statisticsRequested = false;
            InitButtons();

            var status = global::V.ServiceHelper.WindowsServiceStatus;
            if (status == ServiceControllerStatus.Stopped || status == ServiceControllerStatus.Paused)
            {
                Application.Current.Dispatcher.InvokeAsync(() => WinDialogServiceNotAvailable.ShowSrviceError());
            }
        }
    }
}
