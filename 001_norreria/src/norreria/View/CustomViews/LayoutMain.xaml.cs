/*
 * Runs the main tab's user control: two check boxes that switch the AdLocker and Safebrowsing
 * settings, labels with blocked-request, saved-traffic and blocked-site counts, licence and
 * registration prompts, and a filter update button. Requests go out through
 * ManagingControllersLocator.Instance.GlobalSettingsController with this control as the
 * IAnswerListener, and replies come back to onAnswer, onEmptyResponse or onTimeout. The
 * CurrentQuery field records which request is waiting, so replies and failures know whether to
 * restore the check boxes or to continue the statistics requests. UI methods read cached reply
 * objects (SettingsEA and the two statistics fields). They write to controls through the
 * Dispatcher, because UpdateStatistics may run on a pool thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using belmelio.settings;
using belmelio.utils.Converters;
using norreria.Logic;
using norreria.View.Windows;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.ServiceProcess;
using belmelio.logic.Managing;
using belmelio.logic.Model.Enums;
using belmelio.logic.Managing.ManagingEventArgs;
using static belmelio.utils.Constants;
using belmelio.logic.Managing.Locator;

namespace norreria.View.CustomViews
{
    /// <summary>
    /// Interaction logic for LayoutMain.xaml
    /// </summary>
    public partial class LayoutMain : UserControl, IAnswerListener, IStatisticHolder, ITabItem
    {
        /// <summary>
        /// Last settings reply. Its Settings value is a bit set read by the Init*Button methods,
        /// and while it is null those methods leave the check boxes untouched.
        /// </summary>
        public SettingsEventArgs SettingsEA;
        /// <summary>
        /// Cached AdLocker statistics; onAnswer copies only BlockResult and TrafficResult into it.
        /// </summary>
        public StatisticsFilteringEventArgs AdlockerStatisticsFilteringEA;
        /// <summary>
        /// Cached Safebrowsing statistics; onAnswer copies only RowsCount and ThreatRowsCount into
        /// it.
        /// </summary>
        public StatisticsFilteringEventArgs SbStatisticsFilteringEA;
        /// <summary>
        /// Replaced in LayoutMain_Loaded and in onAnswer, so it may become null; updateLFields
        /// treats null as no licence.
        /// </summary>
        public NorreriaActivationSettingsEventArgs NorreriaActivationSettings = new NorreriaActivationSettingsEventArgs();
        
        /// <summary>
        /// Tags the request now waiting for a reply. SB, NORRERIA, MESSANGERS and BROWSERS make
        /// failures and untyped replies redraw the check boxes, NORRERIA_UPDATE and SB_UPDATE step
        /// the statistics requests, and VIEW_ACTIVATION keeps the version query from being sent
        /// twice.
        /// </summary>
        private enum EventOnPage : byte
        {
            NONE = 0 , BROWSERS = 1 , MESSANGERS = 2 , TRAFFIC = 3 , NORRERIA = 5 , 
            SB = 6 , UPDATE = 7 ,
            NORRERIA_UPDATE = 10 , SB_UPDATE = 11,
            VIEW_ACTIVATION = 31
        }
        /// <summary>
        /// Each typed reply in onAnswer and each failure in OnChangeFailure sets this back to NONE.
        /// </summary>
        private EventOnPage CurrentQuery = EventOnPage.NONE;

        public LayoutMain()
        {
            this.InitializeComponent();
            this.Loaded += LayoutMain_Loaded;
            // The links do not navigate themselves; each handler opens a window owned by the main
            // window, or the purchase page.
            hyperlink_reg.RequestNavigate +=
                   delegate (object sender, RequestNavigateEventArgs e) { norreria.View.Windows.WinRegistration.ShowRegistrationWindow(Application.Current.MainWindow); };
            link_buy_now.RequestNavigate += delegate (object sender, RequestNavigateEventArgs e) { Logic.Constants.BrowserPurchase(); };
            link_btn_codeButton.RequestNavigate +=
                   delegate (object sender, RequestNavigateEventArgs e) { norreria.View.Windows.WinActivation.ShowActivationWindow(Application.Current.MainWindow); };
            link_writeFeedback.RequestNavigate += delegate (object sender, RequestNavigateEventArgs e) { norreria.View.Windows.WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow); };
            hyperlink_buy_now.RequestNavigate += delegate (object sender, RequestNavigateEventArgs e) { Logic.Constants.BrowserPurchase(); };
        }

        /// <summary>
        /// WPF can raise Loaded more than once for the same control, so the steps below must
        /// tolerate repeats.
        /// </summary>
        private void LayoutMain_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Application.Current.MainWindow;
            if (win is MainWindow)
            {
                // Settings are not requested while a LayoutActivating is the first child of the
                // main window's grid.
                if( !((win as MainWindow).LayoutChildrenOnMainGrid.Children[0] is LayoutActivating) )
                {
                    ManagingControllersLocator.Instance.GlobalSettingsController.QueryLoadSettings(this);                    
                }

                NorreriaActivationSettings = Constants.GetNorreriaActivationSettings();
                // With no stored activation settings and the service reported as Running, version
                // and date are requested. If Loaded fires again before the answer arrives, the
                // VIEW_ACTIVATION check stops a second request; the
                // NorreriaActivationSettingsEventArgs reply resets the state to NONE.
                if (NorreriaActivationSettings == null)
                {
                    if (V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.Running) && CurrentQuery != EventOnPage.VIEW_ACTIVATION )
                    {
                        CurrentQuery = EventOnPage.VIEW_ACTIVATION;
                        ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);
                    }
                }                
            }
        }

        private void updateFullView()
        {
            // The statistics request runs on a pool thread so the UI is not held while it is sent;
            // UpdateStatistics marshals its own control writes.
            Task.Run(new Action(()=>
            {
                UpdateStatistics(true);
            }));

            InitLinkVisibility();                        

            updateLFields();                        
        }

        private void InitLinkVisibility()
        {
            this.Dispatcher.Invoke(new Action(() =>
                {
                    // Only hides the registration block; nothing here shows it again.
                    if (SmartPreferences.getInstance().getFlagAlreadyRegisteredUser())
                    {
                        LayoutLAssociation.Visibility = Visibility.Collapsed;
                    }
               }));
        }        

        public void InitButtons( )
        {
            InitAdLockerButton( );
            InitSafebrowsingButton( );
        }

        public void InitSafebrowsingButton( )
        {
            if (SettingsEA != null)
            {
                // A non-zero AND means the MESSENGER bit is set in the cached settings, which
                // checks the Safebrowsing box.
                bool enable_sb = ( SettingsEA.Settings & (long)SettingsEnum.MESSENGER ) != 0;

                this.Dispatcher.Invoke(new Action(()=>
                {
                    CheckBoxEnableSB.IsChecked = enable_sb;
                }));
            }
        }
        
        private void InitAdLockerButton( )
        {
            if (SettingsEA != null)
            {
                // Same bit test with ADLOCKER for the other box.
                bool enable_norreria = ( SettingsEA.Settings & (long)SettingsEnum.ADLOCKER ) != 0;

                this.Dispatcher.Invoke(new Action(()=>
                {                
                    CheckBoxEnableNorreRia.IsChecked = enable_norreria;
                }));
            }
        }      

        /// <summary>
        /// Sends the statistics requests if asked, then shows whatever statistics are already
        /// cached. Any exception is caught and dropped, so labels simply keep their old values.
        /// </summary>
        public void UpdateStatistics( bool sendRequest = true )
        {
            string trafficSizeStr    = "";
            string trafficPostFixStr = "";

            try
            {
                if (sendRequest)
                {
                    // Trace: from NONE both queries go out and the state ends at SB_UPDATE. From
                    // SB_UPDATE the AdLocker query sets NORRERIA_UPDATE, which lets the
                    // Safebrowsing query go out too. From NORRERIA_UPDATE only Safebrowsing is
                    // sent. In any check-box or activation state nothing is sent.
                    if (CurrentQuery == EventOnPage.NONE || CurrentQuery == EventOnPage.SB_UPDATE)
                    {
                        ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.AdLocker);
                        CurrentQuery = EventOnPage.NORRERIA_UPDATE;
                    }

                    if (CurrentQuery == EventOnPage.NONE || CurrentQuery == EventOnPage.NORRERIA_UPDATE)
                    {
                        ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFilteringNorreRia(this, GlobalSettingTypes.Safebrowsing);
                        CurrentQuery = EventOnPage.SB_UPDATE;
                    }
                }

                // Labels change only once both replies have arrived at least once. onAnswer stores
                // replies without calling this method, so fresh numbers appear on a later call.
                if( AdlockerStatisticsFilteringEA != null && SbStatisticsFilteringEA != null )
                {
                    AppCurrentValues.traffic                = (long)AdlockerStatisticsFilteringEA.TrafficResult;
                    AppCurrentValues.count                  = (long)AdlockerStatisticsFilteringEA.BlockResult;
                    // Splits the byte count into a number string and a unit string, shown in two
                    // separate labels.
                    ViewConverters.FormatBytesToViewString(AppCurrentValues.traffic, out trafficSizeStr, out trafficPostFixStr);

                    AppCurrentValues.SB_SitesCount          = SbStatisticsFilteringEA.RowsCount;
                    AppCurrentValues.SB_ThreatsCount        = SbStatisticsFilteringEA.ThreatRowsCount;

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        LabelBlockedReq.Content                 = ViewConverters.FormatByteCount2(AppCurrentValues.count);
                        LabelSavedTraffic.Content               = trafficSizeStr;
                        TbSavedTrafficPostfix.Content           = trafficPostFixStr;
                        LabelBlockedSites.Content               = AppCurrentValues.SB_SitesCount;
                        LabelBlockedThreads.Content             = AppCurrentValues.SB_ThreatsCount;

                        updateLFields();
                    }));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Undoes the IsEnabled = false set by the check-box click handlers.
        /// </summary>
        public void EnableButtons()
        {
            this.Dispatcher.Invoke(new Action(()=>
            {
                CheckBoxEnableNorreRia.IsEnabled   = true;
                CheckBoxEnableSB.IsEnabled       = true;
            }));
        }

        /// <summary>
        /// Shared by onEmptyResponse and onTimeout.
        /// </summary>
        private void OnChangeFailure()
        {
            this.Dispatcher.Invoke(new Action(()=>
            {
                // For a check-box request the boxes are redrawn from the cached SettingsEA, so the
                // state the user clicked is dropped when no reply confirms it.
                switch( CurrentQuery )
                {
                    case EventOnPage.SB:
                    case EventOnPage.NORRERIA:
                    case EventOnPage.MESSANGERS:
                    case EventOnPage.BROWSERS:
                        InitButtons();                                                  
                        break;
                }
            }));

            CurrentQuery = EventOnPage.NONE;

            // When the service is Stopped or Paused, the error dialog is queued asynchronously, so
            // this handler returns before the dialog shows.
            var ServiceStatus = V.ServiceHelper.WindowsServiceStatus;
            if ( ServiceStatus.Equals(ServiceControllerStatus.Stopped) ||  
                              ServiceStatus.Equals(ServiceControllerStatus.Paused))
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    norreria.View.Windows.WinDialogServiceNotAvailable.ShowSrviceError();
                });
            }
        }

        /// <summary>
        /// Sorts each reply by its runtime type. All typed replies end with CurrentQuery back at
        /// NONE, which lets UpdateStatistics send again.
        /// </summary>
        public void onAnswer( EventArgs args )
        {
            if ( args is NorreriaActivationSettingsEventArgs)
            {
                if (NorreriaActivationSettings == null)
                {
                    NorreriaActivationSettings = new NorreriaActivationSettingsEventArgs();
                }
                // The reply object replaces the field whatever it held before.
                NorreriaActivationSettings = args as NorreriaActivationSettingsEventArgs;

                CurrentQuery = EventOnPage.NONE;
            }
            else if( args is SettingsEventArgs )
            {
                // The settings reply sets both check boxes from its bits and enables them.
                SettingsEA = args as SettingsEventArgs;
                InitButtons();
                EnableButtons();
                CurrentQuery = EventOnPage.NONE;
            }
            else if( args is StatisticsFilteringEventArgs )
            {
                var val = args as StatisticsFilteringEventArgs;
                // SettingType is compared with GlobalSettingTypes values cast to int; other types
                // store nothing but still reset the state.
                switch( val.SettingType )
                {
                    case (int)GlobalSettingTypes.AdLocker:             if (AdlockerStatisticsFilteringEA == null){ AdlockerStatisticsFilteringEA = new StatisticsFilteringEventArgs(); }
                                                                       AdlockerStatisticsFilteringEA.BlockResult   = val.BlockResult;
                                                                       AdlockerStatisticsFilteringEA.TrafficResult = val.TrafficResult;
                                                                       break;
                    case (int)GlobalSettingTypes.Safebrowsing:         if (SbStatisticsFilteringEA == null){ SbStatisticsFilteringEA = new StatisticsFilteringEventArgs();}
                                                                       SbStatisticsFilteringEA.RowsCount          = val.RowsCount;
                                                                       SbStatisticsFilteringEA.ThreatRowsCount    = val.ThreatRowsCount;
                                                                       break;
                }
                CurrentQuery = EventOnPage.NONE;
            }
            else
            {
                // An untyped reply while a check-box request is waiting counts as confirmation:
                // the boxes are redrawn from the cached settings and enabled. CurrentQuery is not
                // reset here.
                switch (CurrentQuery)
                {
                    case EventOnPage.SB:
                    case EventOnPage.NORRERIA:
                    case EventOnPage.MESSANGERS:
                    case EventOnPage.BROWSERS:
                        InitButtons();
                        EnableButtons();
                        break;
                    default:
                        break;
                }
            }
        }

        public void onEmptyResponse()
        {
            // An empty reply is handled the same as a timeout.
            OnChangeFailure();
        }

        public void onTimeout()
        {
            OnChangeFailure();
        }

        /// <summary>
        /// The licence fields: the offer to buy shows while no valid licence is present.
        /// </summary>
        private void updateLFields()
        {
            var licence = NorreriaActivationSettings;
            // Example: a licence that is present but expired gives licensed false, so the buy-now
            // block is shown; null settings also show it.
            bool licensed = licence != null && licence.IsLicensePresent && !licence.IsLicenseExpired;
            this.Dispatcher.Invoke(new Action(() =>
            {
                LayoutLBuyNow.Visibility = licensed ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void textBlockPrivacyPolicyClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void buttonBuyNowClick(object sender, RoutedEventArgs e)
        {
            Logic.Constants.BrowserPurchase();
        }

        /// <summary>
        /// Called when the tab becomes active; refreshes statistics, registration link and licence
        /// block.
        /// </summary>
        public void tabActivated()
        {
            updateFullView();
        }

        private void CheckBoxEnableNorreRia_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) { return ; }

            // The box stays disabled until a reply or failure. By the time Click fires WPF has
            // already toggled IsChecked, so it holds the state being requested.
            cb.IsEnabled = false;
            CurrentQuery = EventOnPage.NORRERIA;
            bool enable  = CheckBoxEnableNorreRia.IsChecked.Value;

            ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.AdLocker, enable);
        }

        private void CheckBoxEnableSB_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) { return; }

            // Same pattern as the AdLocker box, tagged SB so a failure redraws both boxes.
            cb.IsEnabled = false;

            CurrentQuery = EventOnPage.SB;
            bool enable  = CheckBoxEnableSB.IsChecked.Value;

            ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.Safebrowsing, enable);

        }

        private void Button_StartUpdate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a single click starts an update; further clicks in a double-click are ignored.
            if (e.ClickCount == 1)
            {
                var btn = Button_StartUpdate;
                var win = Application.Current.MainWindow;

                if ( btn.IsEnabled )
                {
                    // No update is started while a WinDialogUpdateFiltersCompleted window is open.
                    if (!MainWindow.IsWindowOpen<WinDialogUpdateFiltersCompleted>(""))
                    {
                        btn.IsEnabled = false;
                        if (win is MainWindow)
                        {
                            var mainWin = win as MainWindow;
                            var grid = (mainWin.SettingsTab.Content) as Grid;
                            if (grid != null)
                            {
                                if (grid.Children.Count > 0)
                                {
                                    // The update runs in the LayoutSettings found as the first
                                    // child of the settings tab's grid.
                                    var sett = (grid.Children[0]) as LayoutSettings;
                                    if (sett != null)
                                    {
                                        // Swaps the button icon to the loading style; the callback
                                        // below restores the base style and re-enables the button.
                                        img_update.Style = (Style)this.FindResource(RES_SYMBOL_UPDATE_LOAD);

                                        sett.ActivateUpdateTab(true, true);

                                        // Assigning replaces any callback set earlier. The body
                                        // goes through the application Dispatcher because the
                                        // callback may be raised off the UI thread.
                                        sett.callBackOnUpdateFinish =
                                        delegate ()
                                        {
                                            Application.Current.Dispatcher.Invoke(
                                            delegate ()
                                            {
                                                img_update.Style = (Style)this.FindResource(RES_SYMBOL_UPDATE_BASE);
                                                btn.IsEnabled = true;
                                            });
                                        };
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void MenuItem_ClearStatistics_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Asks the controller to clear the main statistics; the reply arrives in onAnswer.
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsMainClear(this);            
        }

        /// <summary>
        /// Opens the shared clear-statistics menu under whichever statistics panel was
        /// right-clicked; other senders are ignored.
        /// </summary>
        private void ShowContextMenu(object sender)
        {
            var st = sender as StackPanel;
            if (st != null)
            {
                var cm = this.FindResource(RES_MENU_CONTEXT_CLEAR_STATISTICS) as ContextMenu;
                if ( cm == null )
                {
                    return;
                }

                // An open menu is closed first so that it reopens at the new placement target.
                if( cm.IsOpen )
                {
                    cm.IsOpen = false;
                }

                cm.PlacementTarget = st;
                cm.IsOpen = true;
            }
        }

        private void Blocked_req_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both statistics panels share one context menu.
            ShowContextMenu(sender);
        }

        private void Saved_traffic_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenu(sender);
        }
    }
}
