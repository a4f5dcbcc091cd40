/*
 * Shows an ad-filtering checkbox and blocking statistics, and talks to the global settings
 * controller asynchronously. Each query passes this control as the listener, and results come back
 * through onAnswer, onEmptyResponse or onTimeout. The _eventOnPage field marks which request is
 * pending, and the callbacks use it to decide whether to reload the checkbox before resetting it.
 * On load the control hooks Escape on the main window and, on a worker task, fills the checkbox
 * and statistics, with UI writes marshalled through Dispatcher.Invoke. Inner views slide in over
 * the tab and slide out again on Escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ServiceProcess;
using System.Windows.Threading;
using System.Xml.Linq;

using norreria.View.Elements;
using norreria.View.Windows;

using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Managing;

using belmelio.logic.Model.Enums;

using belmelio.utils.Converters;
using static belmelio.utils.Constants;

namespace norreria.View.CustomViews
{
    /// <summary>
    /// Interaction logic for LayoutNorreria.xaml
    /// </summary>
    public partial class LayoutNorreria : UserControl, IAnswerListener, Logic.IStatisticHolder, Logic.ITabItem
    {
        /// <summary>
        /// Kind of request currently awaiting an answer; NONE means nothing is pending.
        /// </summary>
        private enum EventOnPage : byte
        {
            NONE = 0,
            BLOCK_ADS = 1,
            HTTPS = 2,
            DNS = 3,
            EV_CERT_FILTER = 4,
            NORRERIA_UPDATE = 10
        }

        /// <summary>
        /// Set before a query is sent and reset to NONE by the answer or failure callbacks; while
        /// it is not NONE, UpdateStatistics sends no new request.
        /// </summary>
        private EventOnPage _eventOnPage;

        /// <summary>
        /// Latest settings answer; its Settings bit mask drives the checkbox state, and it holds
        /// default values until the first answer arrives.
        /// </summary>
        SettingsEventArgs settings = new SettingsEventArgs();
        /// <summary>
        /// Only AdLocker counts are copied in here by onAnswer; UpdateStatistics reads them to fill
        /// the labels.
        /// </summary>
        private StatisticsFilteringEventArgs traffStat = new StatisticsFilteringEventArgs();

        private static readonly int ANIMATION_DURATION = 100; //Milliseconds

        /// <summary>
        /// Margin returned by SlideIn, handed back to SlideOut so the panel returns to where it
        /// started.
        /// </summary>
        private Thickness _lastMargin;

        public LayoutNorreria()
        {
            InitializeComponent();
        }

        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape on the main window closes any slid-in inner view.
            if (e.IsDown && e.Key == Key.Escape)
            {
                GetInnerMainLayoutBack();
            }
        }

        private void Filtering_Checkbox_Click(object sender, RoutedEventArgs e)
        {
            // Marks the pending change before the sender check, so the later answer or failure
            // reloads the checkbox.
            _eventOnPage = EventOnPage.BLOCK_ADS;
            CheckBox cb = sender as CheckBox;

            if (cb == null)
                return;

            // Stays disabled until EnableButtons runs from an answer or a failure, which blocks
            // repeated toggles while a change is in flight.
            cb.IsEnabled = false;

            bool cbCheckState = CheckBox_Filtering.IsChecked.Value;

            ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.AdLocker, cbCheckState);
        }

        //======================================
        //  init
        //======================================

        private void InitAdLockerButton()
        {
            // Tests a single bit, so the box is checked exactly when the ADLOCKER flag is set in
            // the stored mask, whatever other flags are set.
            bool enable_norreria = (settings.Settings & (long)SettingsEnum.ADLOCKER) != 0;

            // Invoke is needed because this runs from Task.Run and from the listener callbacks,
            // not only on the UI thread.
            Dispatcher.Invoke(() =>
            {
                CheckBox_Filtering.IsChecked = enable_norreria;
            });
        }

        private void InitButtons()
        {
            InitAdLockerButton();
        }

        private void EnableButtons()
        {
            Dispatcher.Invoke(() =>
            {
                CheckBox_Filtering.IsEnabled = true;
            });
        }

        private void ReinitButtonsOnPendingChange()
        {
            // After a failed change, this resets the checkbox to the last stored settings, undoing
            // the user's click.
            if (_eventOnPage == EventOnPage.BLOCK_ADS || _eventOnPage == EventOnPage.HTTPS ||
                _eventOnPage == EventOnPage.DNS || _eventOnPage == EventOnPage.EV_CERT_FILTER)
            {
                InitButtons();
            }
        }

        private void LayoutNorreRia_Loaded(object sender, RoutedEventArgs e)
        {
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                // Removing before adding keeps the handler registered once even when Loaded fires
                // more than once.
                mainWindow.KeyDown -= window_KeyDown;
                mainWindow.KeyDown += window_KeyDown;
            }

            // Work runs off the UI thread; the called methods reach the controls through the
            // Dispatcher.
            Task.Run(() =>
            {
                InitButtons();
                UpdateStatistics();
            });
        }

        //======================================
        //  statistics
        //======================================

        public void UpdateStatistics(bool sendRequest = true)
        {
            string trafficSizeStr = "";
            string trafficPostFixStr = "";
            try
            {
                // A request goes out only when nothing is pending, and NORRERIA_UPDATE then blocks
                // further requests until an answer or failure clears it.
                if (sendRequest && _eventOnPage == EventOnPage.NONE)
                {
                    ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.AdLocker);
                    _eventOnPage = EventOnPage.NORRERIA_UPDATE;
                }

                // The labels show the counts already stored in traffStat; this call's own request
                // fills traffStat later, in onAnswer.
                Logic.AppCurrentValues.traffic = (long)traffStat.TrafficResult;
                Logic.AppCurrentValues.count = (long)traffStat.BlockResult;

                // Splits the byte total into a number string and a unit string for the two labels.
                ViewConverters.FormatBytesToViewString(Logic.AppCurrentValues.traffic, out trafficSizeStr, out trafficPostFixStr);

                Dispatcher.Invoke(() =>
                {
                    Label_AdsAvoid.Content = ViewConverters.FormatByteCount2(Logic.AppCurrentValues.count);
                    Label_SpentTraffic.Content = trafficSizeStr;
                    Label_SpentTrafficMessage.Content = trafficPostFixStr;
                });
            }
            catch
            {
                //nothing to do
            }
        }

        //======================================
        //  IAnswerListener
        //======================================

        public void onAnswer(EventArgs args)
        {
            // A settings answer replaces the stored mask, refreshes and re-enables the checkbox,
            // and clears the pending marker.
            if(args is SettingsEventArgs)
            {
                settings = (SettingsEventArgs) args;
                InitButtons();
                EnableButtons();
                _eventOnPage = EventOnPage.NONE;
            }
            else if (args is StatisticsFilteringEventArgs)
            {
                StatisticsFilteringEventArgs sfea = (StatisticsFilteringEventArgs)args;
                short settingType = sfea.SettingType;
                // Statistics for other setting types are dropped, but the pending marker is still
                // cleared below.
                if (settingType == (short) GlobalSettingTypes.AdLocker)
                {
                    traffStat.BlockResult = sfea.BlockResult;
                    traffStat.TrafficResult = sfea.TrafficResult;
                }
                _eventOnPage = EventOnPage.NONE;
            }
            else if (_eventOnPage == EventOnPage.BLOCK_ADS || _eventOnPage == EventOnPage.HTTPS ||
                     _eventOnPage == EventOnPage.DNS || _eventOnPage == EventOnPage.EV_CERT_FILTER)
            {
                InitButtons();
                EnableButtons();
            }
        }

        //======================================
        //  IAnswerListener error handling
        //======================================

        public void onEmptyResponse()
        {
            OnChangeFailure();
        }

        public void onTimeout()
        {
            OnChangeFailure();
        }

        /// <summary>
        /// Shared by the empty-response and timeout callbacks: reverts and re-enables the checkbox
        /// and clears the pending marker. If the Windows service is stopped or paused, it then
        /// queues the service error dialog on the application dispatcher.
        /// </summary>
        private void OnChangeFailure()
        {
            ReinitButtonsOnPendingChange();
            EnableButtons();
            _eventOnPage = EventOnPage.NONE;

            var status = global::V.ServiceHelper.WindowsServiceStatus;
            if (status == ServiceControllerStatus.Stopped || status == ServiceControllerStatus.Paused)
            {
                Application.Current.Dispatcher.InvokeAsync(() => WinDialogServiceNotAvailable.ShowSrviceError());
            }
        }

        /// <summary>
        /// Slides the inner view in from the right over the tab.
        /// </summary>
        public void changeInnerLayoutBy(UserControl uc)
        {
            // The returned margin is kept for the matching GetInnerMainLayoutBack call.
            _lastMargin = View.Utils.GuiUtils.SlideIn(Grid_ContentRoot, DockPanel_InnerMainLayout, uc, ANIMATION_DURATION, animationShow_Completed);
        }

        /// <summary>
        /// Slides the inner view out to the right and shows the tab again.
        /// </summary>
        public void GetInnerMainLayoutBack()
        {
            View.Utils.GuiUtils.SlideOut(DockPanel_InnerMainLayout, _lastMargin, ANIMATION_DURATION, animationHideToRight_Completed);
        }

        private void animationShow_Completed(object sender, EventArgs e)
        {
            // The inner control is read from the panel's Tag; once sliding in finishes, it is set
            // to fill the area.
            UserControl uc = DockPanel_InnerMainLayout.Tag as UserControl;
            if (uc != null)
            {
                uc.Margin = new Thickness(0, 0, 0, 0);
                uc.HorizontalAlignment = HorizontalAlignment.Stretch;
                uc.VerticalAlignment = VerticalAlignment.Stretch;
            }
        }

        private void animationHideToRight_Completed(object sender, EventArgs e)
        {
            UserControl uc = DockPanel_InnerMainLayout.Tag as UserControl;
            if (uc != null)
            {
                // Clearing Tag after removing the view makes a later slide-out completion a no-op.
                Grid_ContentRoot.Children.Remove(uc);
                DockPanel_InnerMainLayout.Tag = null;
            }
        }

        private void BorderDomainException_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each click builds a new view, passing this control to it.
            DomainExceptionView layout = new DomainExceptionView(this);
            changeInnerLayoutBy(layout);
        }

        private void BorderFilters_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FiltersView layout = new FiltersView(this);
            changeInnerLayoutBy(layout);
        }

        private void BorderAppWL_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppWLView layout = new AppWLView(this);
            changeInnerLayoutBy(layout);
        }

        /// <summary>
        /// Asks the service for the current settings; the SettingsEventArgs answer then refreshes
        /// the checkbox in onAnswer.
        /// </summary>
        public void tabActivated()
        {
            //init from service
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryLoadSettings(this);
        }
    }
}
