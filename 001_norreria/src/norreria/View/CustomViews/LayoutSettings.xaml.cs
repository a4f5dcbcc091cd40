/*
 * A settings screen with four tabs that talks to a background service through the controllers of
 * ManagingControllersLocator, passing itself as the listener whose onAnswer, onEmptyResponse and
 * onTimeout receive the results. The CurrentQuery field marks the request last sent. A request of
 * the same kind is not sent again until an answer clears that mark, and failures are handled
 * according to it. A filter update runs as a start request, then a one-shot one-second timer that
 * polls progress. Each progress answer re-arms the timer while the update runs, and the last one
 * ends with a dialog, the finish callback and a fresh list. Control changes go through
 * Dispatcher.Invoke because the timer's Elapsed event runs off the UI thread, and the answer
 * handlers are written to run from any thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using norreria.Logic;
using norreria.View.Elements;
using norreria.View.Utils;
using belmelio.logic.Managing;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Model.Enums;
using belmelio.logic.Model.ModelView;
using belmelio.settings;
using norreria.View.Windows;
using System.Windows.Input;



namespace norreria.View.CustomViews
{
    public partial class LayoutSettings : UserControl, IAnswerListener, ITabItem
    {
        /// <summary>
        /// The three event-args fields start as empty instances and are replaced by each answer of
        /// the matching type that reaches onAnswer.
        /// </summary>
        private NorreriaActivationSettingsEventArgs argsNorreriaActivationSettings = new NorreriaActivationSettingsEventArgs();
        private SettingsEventArgs argsSettings = new SettingsEventArgs();
        private FiltersEventArgs argsFiltersEventArgs = new FiltersEventArgs();
        /// <summary>
        /// Invoked when a filter update is over: either the start answer reports nothing to run, or
        /// a progress answer reports the update has stopped. May stay null.
        /// </summary>
        public Action callBackOnUpdateFinish;
        /// <summary>
        /// Set to true only by a mouse press on the language picker and cleared by each settings
        /// answer; while false, picker selection changes send nothing, so selecting the item from
        /// code does not turn into a language request.
        /// </summary>
        private bool loaded;
        private bool linksHandled;
        /// <summary>
        /// One-shot polling timer; null means no polling, and every stop also sets it to null so
        /// that StartFiltersStatusRefresher can build a new one.
        /// </summary>
        private Timer FiltersStatusRefresher;
        /// <summary>
        /// Kind of the request last sent; each sender compares it before sending, so a repeat of an
        /// open request is dropped until an answer resets it to NONE. It holds one value only, so
        /// sending another kind of request replaces the mark.
        /// </summary>
        private EventOnPage CurrentQuery = EventOnPage.NONE;
        /// <summary>
        /// Text of the input box last clicked, saved before the box is emptied; one field serves
        /// every box wired to these handlers.
        /// </summary>
        private string textBoxDocumentsDefText;
        private List<FilterModel> FiltersSafebrowsing = new List<FilterModel>();
        private bool bValueChanged;
        /// <summary>
        /// The list bound to ItemsControlFilters; each list answer replaces it, and progress
        /// answers change its items in place by ID.
        /// </summary>
        private List<FilterModel> FiltersSTSafebrowsing = new List<FilterModel>();
        /// <summary>
        /// Non-null only while the update-completed dialog is open.
        /// </summary>
        private WinDialogUpdateFiltersCompleted _wDialogUpdateFiltersCompleted = null;
        private Dictionary<int, UpdateStatusBar> FilterStatuses = new Dictionary<int, UpdateStatusBar>();
        /// <summary>
        /// Margin returned by GuiUtils.SlideIn, kept so that GetInnerMainLayoutBack can hand it to
        /// SlideOut.
        /// </summary>
        private Thickness margin;

        public LayoutSettings()
        {
            this.InitializeComponent();
            Loaded += LayoutSettings_Loaded;
        }

        private void LayoutSettings_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the language code of the last settings answer to its picker item; any code that
        /// matches none of the ten constants selects AutoChosen. It runs while loaded is false, so
        /// the selection change it causes sends no request.
        /// </summary>
        private void setComboBoxLanguageDefaultItem()
        {
            string lang = argsSettings.Language;
            switch (lang)
            {
                case Constants.langRus:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Rus;
                    break;
                }

                case Constants.langEng:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Eng;
                    break;
                }
                case Constants.langChs:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Chs;
                    break;
                }
                case Constants.langDeu:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Deu;
                    break;
                }
                case Constants.langEsp:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Esp;
                    break;
                }
                case Constants.langFra:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Fra;
                    break;
                }
                case Constants.langItl:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Itl;
                    break;
                }
                case Constants.langJpn:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Jpn;
                    break;
                }
                case Constants.langPtb:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Ptb;
                    break;
                }
                case Constants.langUkr:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = LanguagePicker_Item_Ukr;
                    break;
                }
                default:
                {
                    this.ComboBox_LanguagePicker.SelectedItem = AutoChosen;
                    break;
                }
            }
        }

        public void InitAbout()
        {
            CurrentQuery = EventOnPage.LOAD_REGISTRATION_INFO;

            // Activation data is read from Constants first; when present it goes through onAnswer
            // as a service answer would, which fills the fields on the UI thread and resets
            // CurrentQuery to NONE.
            argsNorreriaActivationSettings = norreria.Logic.Constants.GetNorreriaActivationSettings();
            if (argsNorreriaActivationSettings == null)
            {
                if (CurrentQuery != EventOnPage.LOAD_REGISTRATION_INFO)
                {
                    CurrentQuery = EventOnPage.LOAD_REGISTRATION_INFO;
                    ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);
                }
            }
            else
                onAnswer(argsNorreriaActivationSettings);

            // Product name and version come from constants and are written whether or not
            // activation data exists.
            setVersionFields();
        }

        /// <summary>
        /// With no activation data, both text blocks keep whatever they showed before.
        /// </summary>
        private void setLicFields()
        {
            if (argsNorreriaActivationSettings == null) return;
            string value = Properties.Resources.litVersion + argsNorreriaActivationSettings.VersionActivation;
            textBlockVersion.Text = value;
            string value2 = argsNorreriaActivationSettings.DateActivation;
            textBlockDateActivation.Text = value2;
        }

        /// <summary>
        /// DURATION is passed to the slide-out and DURATION_SHOW to the slide-in of the inner view.
        /// </summary>
        static readonly int DURATION = 150;
        static readonly int DURATION_SHOW = 100;

        /// <summary>
        /// Static, so all instances share it; it holds the tab index last seen by SelectionTabIndex
        /// or tabActivated, and setSettingsEventArgs uses it to choose which tab's fields to
        /// refresh.
        /// </summary>
        public static int tabIndexSelect = -1;

        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.IsDown && e.Key == System.Windows.Input.Key.Escape)
            {
                GetInnerMainLayoutBack();
            }
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so remove-then-add leaves exactly
        /// one subscription however often Loaded fires.
        /// </summary>
        private void LayoutSettingsName_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Application.Current.MainWindow;
            if (win != null)
            {
                win.KeyDown -= window_KeyDown;
                win.KeyDown += window_KeyDown;
            }
        }

        /// <summary>
        /// Инициализация вкладки и кнопок связанных с фильтрами
        /// </summary>
        private void InitUpdates()
        {
            try
            {
                // before the request is sent: its answer may start the refresher again
                DisableFiltersUpdateButtons();
                // Polling left from an earlier update stops here; the answer to the list request
                // decides whether a new one starts.
                if (FiltersStatusRefresher != null)
                {
                    FiltersStatusRefresher.Stop();
                    FiltersStatusRefresher = null;
                }
                // The pool thread waits in Invoke until the UI thread is free, so the scroll
                // happens after the current handler has finished.
                Task.Run(delegate
                {
                    Application.Current.Dispatcher.Invoke(delegate { this.ScrollViewerFilters.ScrollToHome(); });
                });

                if (CurrentQuery != EventOnPage.LOAD_FILTERS)
                {
                    CurrentQuery = EventOnPage.LOAD_FILTERS;
                    // The status poll uses the same call with Progress parts; setFiltersEventArgs
                    // tells the two answers apart by their Parts.
                    ManagingControllersLocator.Instance.FiltersController.QueryLoadFilters(this, false, FilterModelParts.FilterInfo);
                }
            }
            catch (Exception ex)
            {
                // Any exception above goes to OnChangeFailure, which acts on whatever request
                // CurrentQuery names at that moment.
                OnChangeFailure();
            }
        }

        /// <summary>
        /// Returns the name and description, in that order, for a filter ID. ID 20 is looked up as
        /// 1, any negative ID as -1, and others as they are: 20 gives the strings of 1, -7 gives
        /// those of -1, 5 gives those of 5.
        /// </summary>
        private string[] FillUpdatesLocalNames(int id)
        {
            if (id == 20)
                id = 1;
            else if (id < 0)
                id = -1;

            return new string[] { V.ResourceStrings.GetNameById(id), V.ResourceStrings.GetDescriptionById(id) };
        }


        /// <summary>
        /// обработчик запуска обновления фильтров
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void StartUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null sender is a user click: the button is disabled and old polling stops
            // before the new start. ActivateUpdateTab passes null and leaves both as they are.
            if (sender != null)
            {
                DisableFiltersUpdateButtons();

                if (FiltersStatusRefresher != null)
                {
                    FiltersStatusRefresher.Stop();
                    FiltersStatusRefresher = null;
                }
            }

            // While a start request is open, further clicks send nothing.
            if (CurrentQuery != EventOnPage.START_FILTERS_UPDATE)
            {
                CurrentQuery = EventOnPage.START_FILTERS_UPDATE;
                ManagingControllersLocator.Instance.FiltersController.QueryStartUpdateFilters(this);
            }
        }

        /// <summary>
        /// Elapsed runs on a pool thread. With AutoReset false the timer fires once per start, and
        /// Enabled stays false until a progress answer sets it again, so two polls never overlap.
        /// </summary>
        private void FiltersStatusRefresher_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (FiltersStatusRefresher != null) FiltersStatusRefresher.Enabled = false;

            if (CurrentQuery != EventOnPage.UPDATE_FILTERS_STATUS)
            {
                CurrentQuery = EventOnPage.UPDATE_FILTERS_STATUS;
                ManagingControllersLocator.Instance.FiltersController.QueryLoadFilters(this, null, FilterModelParts.Progress);
            }
        }

        private void DisableFiltersUpdateButtons()
        {
            Dispatcher.Invoke(delegate {
                                           buttonUpdate.IsEnabled = false;
                                       });
        }

        private void EnableFiltersUpdateButtons()
        {
            Dispatcher.Invoke(delegate {
                                           buttonUpdate.IsEnabled = true;
                                       });
        }


        /// <summary>
        /// Disables or enables all five settings check boxes together; EnableSettingsButtons runs
        /// at the end of each settings answer.
        /// </summary>
        private void DisableSettingsButtons()
        {
            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxhttpsfiltering.IsEnabled = false;
                                               checkBoxdnsfiltering.IsEnabled = false;
                                               checkBoxfilterevcertificat.IsEnabled = false;
                                               checkBoxEnableAutoUpdate.IsEnabled = false;
                                               checkBoxEnableAutoStart.IsEnabled = false;
                                           });
        }

        private void EnableSettingsButtons()
        {
            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxhttpsfiltering.IsEnabled = true;
                                               checkBoxdnsfiltering.IsEnabled = true;
                                               checkBoxfilterevcertificat.IsEnabled = true;
                                               checkBoxEnableAutoUpdate.IsEnabled = true;
                                               checkBoxEnableAutoStart.IsEnabled = true;
                                           });
        }
        /// <param name="withStartUpdate"> true - запускает сразу обновление</param>
        public void ActivateUpdateTab(bool withStartUpdate = false, bool withUseTabIndex = true)
        {
            // Index 1 is the tab that SelectionTabIndex serves with InitUpdates.
            if (withUseTabIndex)
            {
                TabControl.SelectedIndex = 1;
            }

            if (withStartUpdate)
            {
                // A null sender starts the update without disabling the button or stopping
                // polling.
                this.StartUpdate_Click(null, null);
            }
        }

        /// <summary>
        /// The indices match SelectionTabIndex: 0 loads the settings, 2 loads nothing, 3 loads the
        /// about data.
        /// </summary>
        public void ActivateMainTab()
        {
            TabControl.SelectedIndex = 0;
        }

        public void ActivateAppTab()
        {
            TabControl.SelectedIndex = 2;
        }

        public void ActivateAboutTab()
        {
            TabControl.SelectedIndex = 3;
        }

        /// <summary>
        /// A click saves the box's text and empties it; on losing focus the box gets back the text
        /// saved by the most recent click on any such box, whatever was typed in between.
        /// </summary>
        private void Input_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                textBoxDocumentsDefText = tb.Text;
                tb.Text = "";
            }
        }

        private void Input_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
                tb.Text = textBoxDocumentsDefText;
        }

        private void FeebackEmailField_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// If AppUpdater.Check returns true, AppUpdater.Notify runs; otherwise a modal dialog is
        /// shown centred on the main window, and the handler waits until it closes.
        /// </summary>
        private void CheckAppUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (norreria.Updating.AppUpdater.Check())
            {
                norreria.Updating.AppUpdater.Notify();
            }
            else
            {
                new WinDialogAllFilesIsUpToDate { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
            }
        }

        private void SelectionTabIndex()
        {
            tabIndexSelect = TabControl.SelectedIndex;

            // Each tab change starts that tab's load request; tab 2 sends none, and other indices
            // do nothing.
            switch (tabIndexSelect)
            {
                case 0:
                {
                    this.InitMain();
                    break;
                }
                case 1:
                {
                    this.InitUpdates();
                    break;
                }
                case 2:
                {
                    break;
                }
                case 3:
                {
                    this.InitAbout();
                    break;
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionTabIndex();
        }

        private void InitMain()
        {
            if (CurrentQuery != EventOnPage.LOAD_SETTINGS)
            {
                CurrentQuery = EventOnPage.LOAD_SETTINGS;
                ManagingControllersLocator.Instance.GlobalSettingsController.QueryLoadSettings(this);
            }
        }

        /// <summary>
        /// Shared path for exceptions, empty answers and timeouts; cleanup depends on CurrentQuery,
        /// and any kind not listed here only gets the error dialog.
        /// </summary>
        private void OnChangeFailure()
        {
            switch (CurrentQuery)
            {
                case EventOnPage.START_FILTERS_UPDATE:
                {
                    // After a failed start, the button comes back so the user can try again, and
                    // polling stops.
                    EnableFiltersUpdateButtons();
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    break;
                }
                case EventOnPage.UPDATE_FILTERS_STATUS:
                {
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    break;
                }
                case EventOnPage.LOAD_FILTERS:
                {
                    // After a failed list load, whatever list is held is shown (an empty one if
                    // none), polling stops and the update button stays disabled.
                    if (FiltersSTSafebrowsing == null) FiltersSTSafebrowsing = new List<FilterModel>();

                    Dispatcher.Invoke(delegate
                                                   {
                                                       this.ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
                                                       this.ItemsControlFilters.Items.Refresh();
                                                   });

                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    DisableFiltersUpdateButtons();

                    break;
                }
            }
           
            // InvokeAsync queues the error dialog without waiting, so the caller returns at once;
            // it is shown for every failure kind.
            Dispatcher.InvokeAsync((Action)(() => WinDialogServiceNotAvailable.ShowSrviceError()));
        }

        public void onAnswer(EventArgs args)
        {
            // Answers are sorted by their runtime type, and each type takes its own path to reset
            // CurrentQuery.
            if (args is NorreriaActivationSettingsEventArgs)
            {
                setNorreriaActivationSettingsEventArgs(args);
            }
            else if (args is SettingsEventArgs)
            {
                // Trace: with the mark at NONE, the check inside setSettingsEventArgs passes, sets
                // LOAD_SETTINGS and gives the language to GlobalSettings; the reset at the end of
                // this method then sets NONE again.
                CurrentQuery = EventOnPage.NONE; // the settings have come: their language reaches GlobalSettings
                setSettingsEventArgs(args);
            }
            else if (args is FiltersEventArgs)
            {
                // Filter answers return early because setFiltersEventArgs decides itself whether
                // to clear the mark, so a pending START_FILTERS_UPDATE survives a list answer that
                // comes first.
                setFiltersEventArgs((FiltersEventArgs)args);
                return;
            }
            else
            {
                // a change the service accepted (the language): the settings are read again
                CurrentQuery = EventOnPage.NONE;
                InitMain();
                return;
            }
            // Activation and settings answers both end here with no request marked open.
            CurrentQuery = EventOnPage.NONE;
        }

        private void setFiltersEventArgs(FiltersEventArgs args)
        {
            argsFiltersEventArgs = args;
            // the answer tells which request it answers: the list and the start of an update can be under way together
            switch (args.FiltersList == null ? EventOnPage.START_FILTERS_UPDATE
                    : args.Parts == FilterModelParts.Progress ? EventOnPage.UPDATE_FILTERS_STATUS : EventOnPage.LOAD_FILTERS)
            {
                // Example: an answer with FiltersList null is a start answer; a list with Parts
                // Progress is a status answer; a list with any other parts is a list load.
                case EventOnPage.LOAD_FILTERS:
                {
                    // Only a LOAD_FILTERS mark is cleared; a START mark stays for the start answer
                    // to close.
                    if (CurrentQuery == EventOnPage.LOAD_FILTERS) CurrentQuery = EventOnPage.NONE;
                    FiltersSTSafebrowsing = args.FiltersList ?? new List<FilterModel>();
                    // Name and Description of each item are overwritten with the strings looked up
                    // by its ID.
                    foreach (var filter in FiltersSTSafebrowsing)
                    {
                        string[] names = FillUpdatesLocalNames(filter.ID);
                        filter.Name = names[0];
                        filter.Description = names[1];
                    }
                    Dispatcher.Invoke(RefreshFiltersList);
                    // A running update starts polling. With none running, the button is enabled
                    // unless a start is still pending; in that case it stays disabled until the
                    // start answer.
                    if (args.UpdateAction)
                        StartFiltersStatusRefresher();
                    else if (CurrentQuery != EventOnPage.START_FILTERS_UPDATE)
                        EnableFiltersUpdateButtons();
                    break;
                }
                case EventOnPage.START_FILTERS_UPDATE:
                {
                    // UpdateAction false means nothing was started, so the update counts as
                    // finished at once.
                    CurrentQuery = EventOnPage.NONE;
                    if (args.UpdateAction)
                    {
                        StartFiltersStatusRefresher();
                    }
                    else
                    {
                        EnableFiltersUpdateButtons();
                        callBackOnUpdateFinish?.Invoke();
                    }
                    break;
                }
                case EventOnPage.UPDATE_FILTERS_STATUS:
                {
                    CurrentQuery = EventOnPage.NONE;
                    // Progress is copied by ID into the displayed list; IDs not in it are ignored,
                    // and a null list counts as empty.
                    foreach (var status in args.FiltersList ?? new List<FilterModel>())
                    {
                        var filter = FiltersSTSafebrowsing.Find(f => f.ID == status.ID);
                        if (filter != null)
                            filter.Progress = status.Progress;
                    }
                    if (args.UpdateAction)
                    {
                        // Re-arms the one-shot timer for another poll in 1000 ms. If a tab change
                        // has already set the timer to null, polling ends here with no dialog.
                        if (FiltersStatusRefresher != null) FiltersStatusRefresher.Enabled = true;
                        break;
                    }
                    // The update is over: polling stops, the list is rebound and the dialog opens.
                    // Invoke waits until the dialog closes, so the callback and InitUpdates, which
                    // reloads the list with the button disabled, run only after that.
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    Dispatcher.Invoke(RefreshFiltersAfterUpdate);
                    Dispatcher.Invoke(ShowUpdateFiltersCompletedDialog);
                    callBackOnUpdateFinish?.Invoke();
                    InitUpdates();
                    break;
                }
            }
        }

        private void StartFiltersStatusRefresher()
        {
            // Calling this while polling does nothing, so a list answer and a start answer that
            // both report a running update still produce one timer.
            if (FiltersStatusRefresher != null) return; // already polling
            // The first poll comes one second after the start.
            FiltersStatusRefresher = new Timer(1000) { AutoReset = false };
            FiltersStatusRefresher.Elapsed += FiltersStatusRefresher_Elapsed;
            FiltersStatusRefresher.Start();
        }

        /// <summary>
        /// Slides the inner view (domains, applications) in over the settings.
        /// </summary>
        public void changeInnerLayoutBy(UserControl uc)
        {
            // The returned margin is kept for the slide-out.
            margin = GuiUtils.SlideIn(gridBackground, ContainerFilterDetails, uc, DURATION_SHOW, animationShow_Completed);
        }

        public void GetInnerMainLayoutBack()
        {
            // Also called by Escape; the completion handler removes the view only if one is held
            // in ContainerFilterDetails.Tag.
            GuiUtils.SlideOut(ContainerFilterDetails, margin, DURATION, animationHideToRight_Completed);
        }

        private void setVersionFields()
        {
            textBlockProductName.Text = norreria.Logic.Constants.ProductName;
            textBlockDescription.Text = Properties.Resources.litVersion + norreria.Logic.Constants.VersionProduct;
        }

        private void setNorreriaActivationSettingsEventArgs(EventArgs args)
        {
            // An answer of another type becomes null here, and setLicFields then writes nothing.
            argsNorreriaActivationSettings = args as NorreriaActivationSettingsEventArgs;
            Dispatcher.Invoke(() =>
                                           {
                                               setLicFields();

                                               // The registration button is only ever collapsed
                                               // here, never shown again.
                                               if (SmartPreferences.getInstance().getFlagAlreadyRegisteredUser())
                                               {
                                                   buttonRegistration.Visibility = System.Windows.Visibility.Collapsed;
                                               }
                                           });
        }


        private void setSettingsEventArgs(EventArgs args)
        {
            argsSettings = args as SettingsEventArgs;

            if (!linksHandled) // each answer of the settings comes here: the links get their handlers once
            {
                linksHandled = true;
                // Both links start Constants.MAILTO with EMAIL_SUPPORT followed by the link's
                // absolute URI as arguments, without shell execution and with no window; the event
                // is marked Handled so no further handler acts on it.
                HyperlinkContacts.RequestNavigate += (sender, e) =>
                                                         {
                                                             System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo();
                                                             sInfo.FileName = Constants.MAILTO;
                                                             sInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                                                             sInfo.UseShellExecute = false;
                                                             sInfo.CreateNoWindow = true;
                                                             sInfo.Arguments = Constants.EMAIL_SUPPORT + e.Uri.AbsoluteUri;
                                                             Process.Start(sInfo);
                                                             e.Handled = true;
                                                         };

                hyperLinkNorreriaSite.RequestNavigate += (sender, e) =>
                {
                    System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo();
                    sInfo.FileName = Constants.MAILTO;
                    sInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    sInfo.UseShellExecute = false;
                    sInfo.CreateNoWindow = true;
                    sInfo.Arguments = Constants.EMAIL_SUPPORT + e.Uri.AbsoluteUri;
                    Process.Start(sInfo);
                    e.Handled = true;
                };
            }

            // Cleared before the picker item is set from code, so that selection change sends no
            // language request; the user's next mouse press on the picker sets it again.
            loaded = false;
            if (argsSettings.Language != null)
            {
                // A null language keeps the current UI language.
                Lang.ChangeLanguage(argsSettings.Language);
            }
            // When reached through onAnswer the mark is NONE, so the language is handed to
            // GlobalSettings on each settings answer; onAnswer clears the mark afterwards.
            if (CurrentQuery != EventOnPage.LOAD_SETTINGS)
            {
                CurrentQuery = EventOnPage.LOAD_SETTINGS;
                belmelio.settings.GlobalSettings.getInstance().setCurrentLanguagePublic(argsSettings.Language);
            }

            // The five check boxes are read from bits of Settings: 0x0380, for example, has 0x80,
            // 0x100 and 0x200 set, so HTTPS filtering, auto-update and autostart are checked,
            // while DNS (0x800) and EV certificate filtering (0x4000) are not.
            InitHTTPSFilterButton();
            InitDNSFilterButton();
            InitEvCertificatFilterButton();
            InitCheckBoxEnableAutoUpdate();
            InitCheckBoxEnableAutoStart();

            // Tab 0 gets the picker item only when a language came with the answer, and tab 3 gets
            // the version and licence fields; the filter list is redrawn in every case.
            Dispatcher.Invoke(delegate
                                           {
                switch (tabIndexSelect)
                {
                    case 0:
                        if (argsSettings.Language != null)
                        {
                            setComboBoxLanguageDefaultItem();
                        }
                        break;

                    case 3:
                        setVersionFields();
                        setLicFields();
                        break;
                }
                ItemsControlFilters.Items.Refresh();
            });
            // The check boxes come back only after their values are in place.
            EnableSettingsButtons();
        }

        public void onEmptyResponse()
        {
            // An empty answer and a timeout take the same failure path as an exception.
            OnChangeFailure();
        }

        public void onTimeout()
        {
            OnChangeFailure();
        }

        private void ComboBox_LanguagePicker_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            loaded = true;
        }

        private void ComboBox_LanguagePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes made from code are ignored.
            if (!loaded) return;

            var combo = sender as ComboBox;
            // An empty tag falls back to the system language from V.Languages; a tag containing
            // langAuto becomes the two-letter code of the current UI culture, such as "de" for
            // de-DE.
            string s = ((ComboBoxItem)combo.SelectedItem).Tag as string;
            if (string.IsNullOrEmpty(s))
                s = V.Languages.Instance().LanguageSystem;
            if (s.Contains(Constants.langAuto))
                s = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryLang(this, s);
            // The held filter list is emptied, so tabs bound to it show nothing until the next
            // list load.
            FiltersSTSafebrowsing.Clear();
        }


        private void animationShow_Completed(object sender, EventArgs e)
        {
            // After the slide-in, the control held in ContainerFilterDetails.Tag is stretched to
            // fill its space.
            UserControl uc = ContainerFilterDetails.Tag as UserControl;
            if (uc != null)
            {
                uc.HorizontalAlignment = HorizontalAlignment.Stretch;
                uc.VerticalAlignment = VerticalAlignment.Stretch;
            }
        }


        private void animationHideToRight_Completed(object sender, EventArgs e)
        {
            // After the slide-out, the control is removed and Tag is cleared, so a second
            // slide-out finds nothing to remove.
            UserControl uc = ContainerFilterDetails.Tag as UserControl;
            if (uc != null)
            {
                gridBackground.Children.Remove(uc);
                ContainerFilterDetails.Tag = null;
            }
        }

        /// <summary>
        /// Обработчик событий при нажатии на элемент DomainExceptionList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BorderDomainException_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each click builds a new view, which changeInnerLayoutBy slides in over the settings.
            DomainExceptionView domainExceptionsView = new DomainExceptionView(this);
            changeInnerLayoutBy(domainExceptionsView);
        }


        private void BorderAppWhiteList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AppWLView appWhiteListView = new AppWLView(this);
            changeInnerLayoutBy(appWhiteListView);
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            // The feedback, registration and activation windows each open over the main window.
            WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }

        private void buttonRegistration_Click(object sender, RoutedEventArgs e)
        {
            WinRegistration.ShowRegistrationWindow(Application.Current.MainWindow);
        }

        private void buttonActivation_Click(object sender, RoutedEventArgs e)
        {
            WinActivation.ShowActivationWindow(Application.Current.MainWindow);
        }

        private void buttonPurchase_Click(object sender, RoutedEventArgs e)
        {
            norreria.Logic.Constants.BrowserPurchase();
        }

        public void tabActivated()
        {
            // Every tab except 1 stops polling and rebinds the filter list; tab 1 leaves any
            // polling running.
            tabIndexSelect = TabControl.SelectedIndex;
            switch (tabIndexSelect)
            {
                case 0:
                {
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    Dispatcher.Invoke(delegate
                                                   { 
                                                       this.ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
                                                       this.ItemsControlFilters.Items.Refresh();
                    });
                    break;
                }
                case 2:
                {
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    Dispatcher.Invoke(delegate
                                                   {
                                                       this.ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
                                                       this.ItemsControlFilters.Items.Refresh();
                                                   });
                    break;
                }
                case 3:
                {
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    Dispatcher.Invoke(delegate
                                                   {
                                                       this.ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
                                                       this.ItemsControlFilters.Items.Refresh();
                                                   });
                    break;
                }
                case 1:
                {
                    break;
                }
                default:
                {
                    if (FiltersStatusRefresher != null)
                    {
                        FiltersStatusRefresher.Stop();
                        FiltersStatusRefresher = null;
                    }
                    Dispatcher.Invoke(delegate
                                                   {
                                                       this.ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
                                                       this.ItemsControlFilters.Items.Refresh();
                                                   });
                    break;
                }
            }
        }

        private void HTTPSFilter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The state is read after ToggleCheckBox, so the request carries the value that call
            // leaves; IsChecked.Value throws if the box holds null.
            CheckBoxUtils.ToggleCheckBox(sender, false);
            var flag = checkBoxhttpsfiltering.IsChecked.Value;
            // While an HTTPS request is open, further clicks toggle the box but send nothing.
            if (CurrentQuery != EventOnPage.HTTPS)
            {
                CurrentQuery = EventOnPage.HTTPS;
                ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.HTTPSFiltering, flag);
            }
        }

        private void InitHTTPSFilterButton()
        {
            // Bit 0x80 of Settings.
            var HTTPSFilter = (argsSettings.Settings & 0x000080) != 0;

            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxhttpsfiltering.IsChecked = HTTPSFilter;
                                           });
        }

        private void DNSFilter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clicks that arrive while the box is disabled are ignored.
            if (checkBoxdnsfiltering.IsEnabled)
            {
                CheckBoxUtils.ToggleCheckBox(sender, false);
                var flag = checkBoxdnsfiltering.IsChecked.Value;
                if (CurrentQuery != EventOnPage.DNS)
                {
                    CurrentQuery = EventOnPage.DNS;
                    ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this,
                        GlobalSettingTypes.DNSFiltering, flag);
                }
            }
        }

        private void InitDNSFilterButton()
        {
            // Bit 0x800 of Settings.
            var DNSFilter = (argsSettings.Settings & 0x000800) != 0;

            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxdnsfiltering.IsChecked = DNSFilter;
                                           });
        }

        private void FilterEvCertificat_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (checkBoxfilterevcertificat.IsEnabled)
            {
                CheckBoxUtils.ToggleCheckBox(sender, false);
                var flag = checkBoxfilterevcertificat.IsChecked.Value;
                if (CurrentQuery != EventOnPage.EV_CERT_FILTER)
                {
                    CurrentQuery = EventOnPage.EV_CERT_FILTER;
                    ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this,
                        GlobalSettingTypes.FilteringCertificateEv, flag);
                }
            }
        }

        private void InitEvCertificatFilterButton()
        {
            // Bit 0x4000 of Settings.
            var EvCertificatFilter = (argsSettings.Settings & 0x004000) != 0;

            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxfilterevcertificat.IsChecked = EvCertificatFilter;
                                           });
        }

        private void checkBoxEnableAutoUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (checkBoxEnableAutoUpdate.IsEnabled)
            {
                CheckBoxUtils.ToggleCheckBox(sender, false);
                var flag = checkBoxEnableAutoUpdate.IsChecked.Value;
                if (CurrentQuery != EventOnPage.AUTO_UPDATE)
                {
                    CurrentQuery = EventOnPage.AUTO_UPDATE;
                    ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.AutoUpdateApplication, flag);
                }
            }
        }

        private void InitCheckBoxEnableAutoUpdate()
        {
            // Bit 0x100 of Settings.
            var EnableAutoUpdate = (argsSettings.Settings & 0x000100) != 0;

            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxEnableAutoUpdate.IsChecked = EnableAutoUpdate;
                                           });
        }

        private void checkBoxEnableAutoStart_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (checkBoxEnableAutoStart.IsEnabled)
            {
                CheckBoxUtils.ToggleCheckBox(sender, false);
                var flag = checkBoxEnableAutoStart.IsChecked.Value;
                if (CurrentQuery != EventOnPage.AUTO_RUN)
                {
                    CurrentQuery = EventOnPage.AUTO_RUN;
                    ManagingControllersLocator.Instance.GlobalSettingsController.QuerySetSetting(this, GlobalSettingTypes.AutoRunApplication, flag);
                }
            }
        }

        private void InitCheckBoxEnableAutoStart()
        {
            // Bit 0x200 of Settings.
            var EnableAutoStart = (argsSettings.Settings & 0x000200) != 0;
            Dispatcher.Invoke(delegate
                                           {
                                               checkBoxEnableAutoStart.IsChecked = EnableAutoStart;
                                           });
        }

        /// <summary>
        /// Byte-sized request marks that are compared only inside this class: NONE is 0,
        /// LOAD_FILTERS through LOAD_REGISTRATION_INFO are 1 to 13 in declaration order, and HTTPS,
        /// DNS and EV_CERT_FILTER are fixed at 22, 23 and 24.
        /// </summary>
        private enum EventOnPage : byte
        {
            NONE = 0,
            LOAD_FILTERS, START_FILTERS_UPDATE, UPDATE_FILTERS_STATUS,
            LOAD_APPS, APPS_INSERT, APPS_DELETE, APPS_REFRESH, APPS_TOGGLED,
            LOAD_SETTINGS, AUTO_RUN, AUTO_UPDATE, INJECT_CONTROL,
            LOAD_REGISTRATION_INFO,
            HTTPS = 22,
            DNS = 23,
            EV_CERT_FILTER = 24
        }

        private void RefreshFiltersList()
        {
            // Rebinding the same list object does not redraw it by itself; Items.Refresh does.
            // This must run on the UI thread, so callers use Dispatcher.Invoke.
            ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
            ItemsControlFilters.Items.Refresh();
        }

        private void ShowUpdateFiltersCompletedDialog()
        {
            // ShowDialog runs a nested message loop, so another call can arrive while the dialog
            // is open; the null check keeps a second dialog from opening.
            if (_wDialogUpdateFiltersCompleted == null)
            {
                _wDialogUpdateFiltersCompleted = new WinDialogUpdateFiltersCompleted()
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                _wDialogUpdateFiltersCompleted.ShowDialog();
                _wDialogUpdateFiltersCompleted = null;
            }
        }

        private void RefreshFiltersAfterUpdate()
        {
            ItemsControlFilters.ItemsSource = FiltersSTSafebrowsing;
            ItemsControlFilters.Items.Refresh();
        }

        private void HideProgressBar()
        {
            // Width 0 together with Hidden keeps the bar out of sight and leaves it empty for its
            // next use.
            borderProgressBar.Width = 0;
            borderProgressBar.Visibility = Visibility.Hidden;
        }
    }
}
