/*
 * A WPF user control that lists applications grouped under category header rows and lets the user
 * add, remove, refresh, re-categorize and toggle the status of each one through the apps
 * controller. Every request passes this control as the IAnswerListener, and replies come back
 * through onAnswer, onEmptyResponse or onTimeout, possibly off the UI thread, so UI changes go
 * through the Dispatcher. eventOnPage records which user action started the pending request so the
 * reply handler can react to it. A list reply is sorted, given header rows and localized texts,
 * then bound to lbAppList, while a failed reply re-enables the buttons and may roll statuses back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using norreria.View.Utils;
using norreria.View.Windows;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.ModelView;
using Microsoft.Win32;

namespace norreria.View.Elements  {

    public partial class AppsNameSettingControl : UserControl, IAnswerListener
    {
        private static readonly string[] INSTALLED_APP_LOCATIONS = { 
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
        };
        /// <summary>
        /// Wraps the comma-joined folders in double quotes, e.g. "C:\Program Files (x86),C:\Program
        /// Files" with the quotes included, produced by the doubled quotes of the verbatim format
        /// string.
        /// </summary>
        private static readonly string INSTALLED_APP_LOCATIONS_FORMATTED = String.Format(@"""{0}""", String.Join(",", INSTALLED_APP_LOCATIONS));

        private static readonly string APPCONTROLDATAFILE = Logic.Constants.NORRERIA_GLOBAL_APPDATA;
        AppsListEventArgs localAppList = new AppsListEventArgs();
        List<AppModel> appsModelList = new List<AppModel>();
        ContextMenu cmenu = new ContextMenu();
        /// <summary>
        /// -1 means no app has been hovered or right-clicked yet; together with clickedAppExePath
        /// it is the target of the context-menu actions.
        /// </summary>
        int clickedAppId = -1;
        string clickedAppExePath = null;
        private bool IsCustom { get; set; }
        /// <summary>
        /// Set just before each controller request and reset to NONE after a list reply, so
        /// onAnswer knows whether a refresh was what the user asked for.
        /// </summary>
        enum EventOnPage : byte { NONE=0, APPS_INSERT=5, APPS_DELETE=6, APPS_REFRESH=7, APPS_TOGGLED=8 };
        EventOnPage eventOnPage;
        /// <summary>
        /// Stays false until the first list reply arrives; before that a left click only flips the
        /// checkbox on screen and sends no Update.
        /// </summary>
        bool needsTogleBeFreezed;
        Window msgWindow;

        /// <summary>
        /// Guards the paired assignment of localAppList and appsModelList in onAnswer, which can
        /// run on a non-UI thread.
        /// </summary>
        private static object _lock = new object();
        public AppsNameSettingControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads only when tab index 2 is selected or enterAppWL is 1, and runs the query on a
            // thread-pool task so the UI thread is not held up.
            if (View.CustomViews.LayoutSettings.tabIndexSelect == 2 || AppWLView.enterAppWL == 1)
            {
                Task.Run(() =>
                {
                    InitApps();
                });
            }
        }
        /// <summary>
        /// Buttons stay disabled until onAnswer or OnChangeFailure re-enables them, or at once if
        /// QueryLoadApps throws.
        /// </summary>
        private void InitApps()
        {
            DisableButtons();
            try
            {
                ManagingControllersLocator.Instance.AppsController.QueryLoadApps(this);
            }
            catch
            {
                EnableButtons();
            }
        }
        private void DisableButtons()
        {   
            // Dispatcher.Invoke runs synchronously on the UI thread, so this works both from the
            // background task in UserControl_Loaded and from UI handlers.
            Dispatcher.Invoke(() =>{                
                        btnAdd.IsEnabled = false;
                        btnRefresh.IsEnabled = false;
                    }
            );
        }
        private void EnableButtons()
        {
            Dispatcher.Invoke(() => {
                        btnAdd.IsEnabled = true;
                        btnRefresh.IsEnabled = true;
                    }
            );
        }
        /// <summary>
        /// Header rows (BorderBoxShow) get a localized category name and real apps get a status
        /// text; the items are changed in place and a new list is returned.
        /// </summary>
        private List<AppModel> FillAppsLocalNames(IEnumerable<AppModel> list)
        {
            foreach (var item in list)
            {
                if (item.BorderBoxShow)
                {
                    item.AppCategoryName = V.ResourceStrings.GetAppCategoryName(item.AppCategory);
                }
                else
                {
                    item.StatusString = V.ResourceStrings.GetStatusStringByStatusValue(item.StatusInt);
                }
            }
            return list.ToList();
        }
        private void Click_AddCustomApp(object sender, RoutedEventArgs args)
        {
            try
            {
                DisableButtons();
                using var fileDialog = new System.Windows.Forms.OpenFileDialog();
                var result = fileDialog.ShowDialog();
                fileDialog.CheckFileExists = fileDialog.CheckPathExists = fileDialog.ValidateNames = true;
                switch(result)
                {
                    case System.Windows.Forms.DialogResult.OK :
                    {
                        var fileNameResult = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(fileDialog.FileName);
                        bool check = false;
                       // The chosen file is accepted only when its extension matches one of the
                       // two values, compared case-insensitively; otherwise an error is shown.
                       if (string.Equals(Path.GetExtension(fileVersionInfo.FileName), V.ci.bkf(), StringComparison.InvariantCultureIgnoreCase) 
                        || string.Equals(Path.GetExtension(fileVersionInfo.FileName), V.ci.bkg(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                check = true;
                            }

                        if (!check)
                        {
                            Windows.WinError.ShowError(System.Windows.Application.Current.MainWindow, V.ci.bkh());
                            EnableButtons();
                        }
                        else
                        {

                            eventOnPage = EventOnPage.APPS_INSERT;
                            // The display name falls back to the file name: C:\x\tool.ext with no
                            // ProductName is inserted as "tool".
                            if (fileVersionInfo.ProductName == null)
                                ManagingControllersLocator.Instance.AppsController.Insert(this, fileVersionInfo.FileName, fileNameResult);
                            else
                                ManagingControllersLocator.Instance.AppsController.Insert(this, fileVersionInfo.FileName, fileVersionInfo.ProductName);
                        }
                        break;
                        }
                case System.Windows.Forms.DialogResult.Cancel :
                    break;
                }
            }
            catch (Exception ex)
            {
                Windows.WinError.ShowError(System.Windows.Application.Current.MainWindow, ex.Message);
            }
            finally
            {
                // Runs for every path, including OK, Cancel and exceptions, so the buttons are
                // never left disabled by this handler.
                EnableButtons();
            }
        }

        private void AppSettingControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppSettingControl control = sender as AppSettingControl;
            // Clicks are ignored unless the row has an exe path and its filtering-status element
            // is enabled.
            if (control != null && control.AppExePath != null && control.AppFilteringStatus!= null && control.AppFilteringStatus.IsEnabled)
            {
                int appId = control.AppId;
                string appPath = control.AppExePath;
                AppModel app = appsModelList.Where(x => x.Id == control.AppId).FirstOrDefault();
                if (app != null)
                {
                    // The next of three states is worked out from the model's current StatusInt
                    // and CanFilter, and the checkbox shows it at once, before any reply.
                    int nextStatus = CheckBoxUtils.GetNext3State(app.StatusInt, app.CanFilter);
                    control.CheckBoxToggle(nextStatus);
                    eventOnPage = EventOnPage.APPS_TOGGLED;
                    if (needsTogleBeFreezed)
                    {
                        ManagingControllersLocator.Instance.AppsController.Update(this, appId, appPath, nextStatus);
                    }
                }
            }
        }

        private void AppSettingControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppSettingControl control = sender as AppSettingControl;
            if (control != null && control.AppExePath != null)
            {
                // The menu is taken from the control's resources on every right click; if it is
                // already open it is closed before being retargeted.
                cmenu = this.FindResource(V.ci.bjy()) as ContextMenu;
                if (cmenu == null)
                    return;
                if (cmenu.IsOpen)
                    cmenu.IsOpen = false;
                clickedAppId = control.AppId;
                clickedAppExePath = control.AppExePath;
                IsCustom = control.AppIsCustom;
                // Index 6 is assumed to be the item that only custom apps may use, so reordering
                // the menu resource changes which item this enables.
                MenuItem item = cmenu.Items[6] as MenuItem;
                if (item != null)
                    if (IsCustom)
                        item.IsEnabled = true;
                    else
                        item.IsEnabled = false;

                cmenu.PlacementTarget = (UIElement)control;
                cmenu.IsOpen = true;
            }
        }

        private void AppSettingControl_MouseMove(object sender, MouseEventArgs e)
        {
            AppSettingControl control = sender as AppSettingControl;
            // Hovering retargets the menu actions, but not while the menu is open, so the actions
            // still act on the row that was right-clicked.
            if (control != null && control.AppExePath != null && cmenu.IsOpen == false)
            {
                clickedAppId = control.AppId;
                clickedAppExePath = control.AppExePath;
                IsCustom = control.AppIsCustom;
            }
        }

        private void Click_RefreshAppsList(object sender, RoutedEventArgs e)
        {
            // APPS_REFRESH lets onAnswer show the up-to-date dialog when the reply says no app has
            // an update.
            eventOnPage = EventOnPage.APPS_REFRESH;
            btnRefresh.IsEnabled = false;
            ManagingControllersLocator.Instance.AppsController.Refresh(this);
        }

        /// <summary>
        /// Shared by empty and timed-out replies; the rollback is offered only when the service
        /// status is Stopped or Paused, and a null status matches neither.
        /// </summary>
        private void OnChangeFailure()
        {
                EnableButtons();
                ServiceControllerStatus? value = V.ServiceHelper.WindowsServiceStatus;
                if (value.Equals(ServiceControllerStatus.Stopped) || value.Equals(ServiceControllerStatus.Paused))
                {
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            // If the dialog returns true, each app holding a last confirmed status
                            // gets it back, the pending value is cleared and the status text
                            // recomputed.
                            if (norreria.View.Windows.WinDialogServiceNotAvailable.ShowSrviceError())
                            {
                                foreach (AppModel a in appsModelList)
                                {
                                    int? lastConfirmedStatus = a.Status_LastConfirmedValue;
                                    if (lastConfirmedStatus.HasValue)
                                    {
                                        int lastStatus = lastConfirmedStatus.Value;
                                        a.Status_LastConfirmedValue = null;
                                        a.StatusInt_NotForGUI = lastStatus;
                                        a.StatusString = V.ResourceStrings.GetStatusStringByStatusValue(a.StatusInt);
                                    }
                                }
                            }
                        });
                }
        }

        /// <summary>
        /// Sorts by category descending, then by name, and inserts a header row before each
        /// category run. E.g. categories/names [0 b, 3 a, 0 a] become [3 a, 0 a, 0 b], then [H3, 3
        /// a, 0 a, 0 b]; at i=1 categories 3 and 0 differ, so H0 goes to index 2 and i skips it,
        /// giving [H3, 3 a, H0, 0 a, 0 b]. An empty input is returned as the same instance.
        /// </summary>
        public static List<AppModel> SetCategoriesBorders(List<AppModel> actualApps)
        {
            List<AppModel> orderedByCategory = actualApps;

            if (actualApps.Count == 0)
                return orderedByCategory;

            orderedByCategory = actualApps.OrderByDescending(x => x.AppCategory).ThenBy(x => x.Name).ToList();
            orderedByCategory.Insert(0, new AppModel() { BorderBoxShow = true, AppCategory = orderedByCategory[0].AppCategory });


            // The bound uses the growing Count and each inserted header is stepped over with the
            // extra i++, so a header is never compared against its own category.
            for (int i = 1; i < orderedByCategory.Count - 1; i++)
            {
                if (orderedByCategory[i].AppCategory != orderedByCategory[i + 1].AppCategory)
                {
                    orderedByCategory.Insert(i + 1, new AppModel() { BorderBoxShow = true, AppCategory = orderedByCategory[i + 1].AppCategory });
                    i++;
                }
            }
            return orderedByCategory;
        }

        public void onAnswer(EventArgs args)
        {
            var apps = args as AppsListEventArgs;
            if (apps == null)
            {
                // a change the service accepted: the list is read again
                InitApps();
                return;
            }

            lock (_lock)
            {
                localAppList = apps;
                appsModelList = FillAppsLocalNames(SetCategoriesBorders(apps.AppModelArray));
            }
            // After the first list reply, toggles start sending Update requests.
            needsTogleBeFreezed = true;
            Dispatcher.Invoke(() =>
            {
                RefreshAppsListView();
                // The dialog is modal and Invoke is synchronous, so eventOnPage reset and
                // EnableButtons wait until the user closes it.
                if (eventOnPage == EventOnPage.APPS_REFRESH && !apps.Update)
                {
                    ShowAllAppsUpToDateWindow();
                }
            });
            eventOnPage = EventOnPage.NONE;
            EnableButtons();
        }

        public void onEmptyResponse()
        {
            OnChangeFailure();
        }

        public void onTimeout()
        {
            OnChangeFailure();
        }

        private void MenuItem_AddApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Click_AddCustomApp(sender, e);
        }
        private void MenuItem_RefreshAppList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Click_RefreshAppsList(sender, e);
        }
        private void MenuItem_RemoveApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Needs a path recorded by a right click or a hover; otherwise nothing is sent.
            if (!string.IsNullOrEmpty(clickedAppExePath))
            {
                eventOnPage = EventOnPage.APPS_DELETE;
                ManagingControllersLocator.Instance.AppsController.Delete(this, clickedAppId, clickedAppExePath);
            }
        }
        private void UpdateCategory(int category)
        {
            // Only custom apps can change category, and the reply is tagged like a toggle.
            if (IsCustom && IsCustom && !string.IsNullOrEmpty(clickedAppExePath))
            {
                eventOnPage = EventOnPage.APPS_TOGGLED;
                ManagingControllersLocator.Instance.AppsController.UpdateCategory(this, clickedAppId, clickedAppExePath, category);
            }
        }
        private void MenuItem_Setting_Browser_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {           
                    // Each category menu handler passes its own fixed category number to
                    // UpdateCategory.
                    UpdateCategory(2);
        }
        private void MenuItem_Setting_Messanger_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {             
                    UpdateCategory(3);           
        }        
        private void MenuItem_Setting_Installed_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {            
                    UpdateCategory(0);
        }

        private void RefreshAppsListView()
        {
            // Items.Refresh makes the list re-read its items, so changes made in place to existing
            // AppModel objects also appear.
            lbAppList.ItemsSource = appsModelList;
            lbAppList.Items.Refresh();
        }

        private void ShowAllAppsUpToDateWindow()
        {
            // The window is modal and centered on the main window; msgWindow holds it only while
            // it is open.
            msgWindow = new Windows.WinDialogAllAppsIsUpToDate() { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            msgWindow.ShowDialog();
            msgWindow = null;
        }
    }
}
