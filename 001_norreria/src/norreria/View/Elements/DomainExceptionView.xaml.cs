/*
 * Code-behind for a list view that shows exception domains and lets the user load, add, edit,
 * delete or clear them. Each change is sent as a query to the domains controller with this control
 * as the listener, and the reply comes back through the IAnswerListener callbacks. onAnswer
 * refreshes the list, and onEmptyResponse or onTimeout go through OnChangeFailure. The buttons are
 * disabled while a request is pending and re-enabled when a reply or failure arrives. An edit is a
 * delete followed by an insert: IsEdit and editedDomain carry the new name from the delete's reply
 * to the follow-up insert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using norreria.View.CustomViews;
using norreria.View.Windows;
using belmelio;
using belmelio.logic;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Constants;
using belmelio.logic.Managing.Controllers;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.ModelView;
using System.ServiceProcess;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Window = System.Windows.Window;

namespace norreria.View.Elements
{
    /// <summary>
    /// Логика взаимодействия для DomainExceptionView.xaml
    /// </summary>
    public partial class DomainExceptionView : UserControl, IAnswerListener
    {
        #region properties

        /// <summary>
        /// Host layout. The back handlers cast it to LayoutNorreria or LayoutSettings to navigate
        /// back.
        /// </summary>
        UserControl parent;
        /// <summary>
        /// Holds the most recent domain reply accepted by onAnswer.
        /// </summary>
        DomainEventArgs DomainEventArgs = new DomainEventArgs();
        List<DomainModel> DomainModels = new List<DomainModel>();
        DomainModel SelectedDomainModel;
        /// <summary>
        /// Set only by the edit menu handler, before the delete is sent, so the next
        /// DomainEventArgs reply starts the insert of editedDomain instead of refreshing the list.
        /// </summary>
        bool IsEdit = false;
        private object locker = new object();
        string editedDomain = string.Empty;
        #endregion

        #region methods

        public DomainExceptionView(UserControl parent)
        {
            
            InitializeComponent();
            this.parent = parent;
            
        }

        void hyperLinkAdlockerLinkBack_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The parent may be either layout type, and whichever cast succeeds is asked to go
            // back; any other parent type does nothing.
            var layoutNorreria = (this.parent) as LayoutNorreria;
            if (layoutNorreria != null)
            {
                layoutNorreria.GetInnerMainLayoutBack();
            }
            var layoutSettings = (this.parent) as LayoutSettings;
            if (layoutSettings != null)
            {
                layoutSettings.GetInnerMainLayoutBack();
            }
        }


        void InitDomainName()
        {
            // Buttons stay disabled until the controller answers; they are re-enabled here only if
            // sending the query throws.
            DisableButtons();
            try
            {
                ManagingControllersLocator.Instance.DomainsController.QueryLoadExceptionDomains(this);
            }
            catch
            {
                EnableButtons();
            }
        }

        string FromUTF8(string input)
        {
            // Takes the UTF-8 bytes of the string and decodes them with the system default code
            // page.
            var encoded = Encoding.UTF8.GetBytes(input);
            return Encoding.Default.GetString(encoded, 0, encoded.Length);
        }

        #region buttonFunctions

        void DisableButtons()
        {
            // Dispatcher.Invoke runs the change synchronously on the UI thread, so the controller
            // callbacks can call this from any thread.
            this.Dispatcher.Invoke(new Action(() => 
            {
            btnAdd.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnClear.IsEnabled = false;
            }));
        }

        void EnableButtons()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnAdd.IsEnabled = true;
                btnDelete.IsEnabled = true;
                btnClear.IsEnabled = true;
            }));
        }

        string IsValidDomain(string DomainName)
        {
            // IndexOf matches the prefix anywhere in the string. Only input that lacks it entirely
            // gets it prepended, so Uri can parse the text as an absolute address.
            if (DomainName.IndexOf(Constants._HTTP) == -1)
                DomainName = Constants._HTTP + DomainName;
            string dName = null;
            try 
            { 
                // Returns only the Host part, so a path or port typed after the name is dropped.
                // The Uri constructor throws on malformed text, which leaves dName null; callers
                // treat null or whitespace as invalid input.
                dName = new Uri(DomainName).Host; 
            }
            catch {}
            return dName;
        }

        string ExtractDomainNameFromURL(string Url)
        {
            // Rewrites the URL with the regex pattern and replacement held in Constants.
            return Regex.Replace(Url, Constants.REGEXP_MATCH_SUBSIMBOLICDOMAIN, Constants.REGEXP_REPLASE_SUBSIMBOLICDOMAIN);
        }

        #region Добавление новых доменов в список исключений

        void ClickAddDomainName()
        {
            DisableButtons();
            ModalDialogFormDomainName dialog = new ModalDialogFormDomainName();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog returns bool?, so a cancelled or closed dialog (false or null) skips
                // straight to re-enabling the buttons.
                if (dialog.ShowDialog() == true)
                {
                    dialog.Owner = null;
                    string domainName = dialog.DomainName;
                    if (!string.IsNullOrWhiteSpace(domainName))
                    {
                        // The name is replaced by its parsed host, and a null result falls through
                        // to the error branch.
                        domainName = IsValidDomain(domainName);
                        if (!string.IsNullOrWhiteSpace(domainName))
                        {
                            DomainModel TemporaryDomain = new DomainModel();
                            TemporaryDomain.DomainName = domainName;
                            ManagingControllersLocator.Instance.DomainsController.QueryInsertExceptionDomain(this, TemporaryDomain);
                            // Returning here leaves the buttons disabled until onAnswer or the
                            // failure path re-enables them. The insert's reply reloads the list.
                            return;
                        }
                        else
                            WinError.ShowError(Application.Current.MainWindow, StringConstants.INVALID_INPUT);
                    }
                    else
                        WinError.ShowError(Application.Current.MainWindow, StringConstants.INVALID_INPUT);
                }
                EnableButtons();
        }

        //---------EVENT_HANDLERS---------
        void Click_AddDomainName(object sender, RoutedEventArgs e)
        {
            ClickAddDomainName();
        }
        #endregion

        #region Удаление добавленных доменов в списки исключений

        void ClickDeleteDomainName()
        {
            // Without a selection nothing is sent and the buttons are left unchanged.
            if (SelectedDomainModel != null)
            {
                ManagingControllersLocator.Instance.DomainsController.QueryRemoveExceptionDomain(this, SelectedDomainModel);
            }
        }

        //---------EVENT_HANDLERS-------------
        void Click_DeleteDomainName(object sender, RoutedEventArgs e)
        {
            ClickDeleteDomainName();
        }
        #endregion

        #region Clear domain names

        void ClickClearDomainName()
        {
            ManagingControllersLocator.Instance.DomainsController.QueryClearExceptionDomains(this);
        }

        //---------EVENT_HANDLERS---------------
        void Click_ClearDomainName(object sender, RoutedEventArgs e)
        {
            ClickClearDomainName();
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitDomainName();
        }
        #endregion

        void DomainNameList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The DataContext of the clicked element is the row's DomainModel. A click on empty
            // space yields null, which clears both the list selection and SelectedDomainModel. Any
            // other non-null context leaves the selection as it was.
            var item = (e.OriginalSource as FrameworkElement).DataContext;
            if (item == null)
            {
                DomainNameList.SelectedItem = null;
                SelectedDomainModel = null;
            }
            else if (item is DomainModel)
            {
                SelectedDomainModel = item as DomainModel;
            }
        }

        #region DoAnswer

        public void onAnswer(EventArgs args)
        {
            if (args is DomainEventArgs)
            {
                // This is the reply to the delete half of an edit. It is not used to refresh the
                // list.
                if (IsEdit)
                {
                    IsEdit = false;
                    // The return inside this lambda only skips the reset of editedDomain. The
                    // outer return below ends onAnswer in both cases, so the list is refreshed by
                    // the reply to the insert.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (!string.IsNullOrWhiteSpace(editedDomain))
                        {
                            // Validated again, and the stored name becomes the parsed host before
                            // it is inserted.
                            editedDomain = IsValidDomain(editedDomain);
                            if (!string.IsNullOrWhiteSpace(editedDomain))
                            {
                                DomainModel TemporaryDomain = new DomainModel();
                                TemporaryDomain.DomainName = editedDomain;
                                ManagingControllersLocator.Instance.DomainsController.QueryInsertExceptionDomain(this, TemporaryDomain);
                                return;
                            }
                            else
                                WinError.ShowError(Application.Current.MainWindow, StringConstants.INVALID_INPUT);
                        }
                        else
                            WinError.ShowError(Application.Current.MainWindow, StringConstants.INVALID_INPUT);
                        editedDomain = string.Empty;
                    }));
                    return;
                }

                DomainEventArgs = args as DomainEventArgs;
                
                DomainModels.Clear();
                // The reply's array becomes the list's source. Refresh makes the view re-read it.
                DomainModels = DomainEventArgs.DomainModelArray;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    DomainNameList.ItemsSource = DomainModels;
                    DomainNameList.Items.Refresh();
                    foreach (GridViewColumn c in gridDomainName.Columns)
                    {
                        // Setting the width to its current value and then to NaN makes each
                        // GridView column auto-size again to the new content.
                        c.Width = c.ActualWidth;
                        c.Width = Double.NaN;
                    }
                    // Clears the visual selection after every reload. SelectedDomainModel is left
                    // as it was.
                    DomainNameList.SelectedItem = null;
                }));
                EnableButtons();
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

        void OnChangeFailure()
        {
            EnableButtons();
            // The status is nullable. Only Stopped or Paused brings up the service dialog; an
            // unknown status only re-enables the buttons.
            ServiceControllerStatus? status = V.ServiceHelper.WindowsServiceStatus;
            if (status.Equals(ServiceControllerStatus.Stopped)
                || status.Equals(ServiceControllerStatus.Paused))
            {
                var current = Application.Current;
                // InvokeAsync queues the dialog on the application dispatcher and does not block
                // this callback.
                current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    WinDialogServiceNotAvailable.ShowSrviceError();
                }));
            }
        }
        #endregion

        #endregion

        #endregion

        private void buttonBackClick(object sender, RoutedEventArgs e)
        {
            var layoutNorreria = (this.parent) as LayoutNorreria;
            if (layoutNorreria != null)
            {
                layoutNorreria.GetInnerMainLayoutBack();
            }
            var layoutSettings = (this.parent) as LayoutSettings;
            if (layoutSettings != null)
            {
                layoutSettings.GetInnerMainLayoutBack();
            }
        }

        #region context menu
        private void MenuItem_AddDomain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickAddDomainName();
        }

        private void MenuItem_EditDomain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectedDomainModel != null)
            {
                DisableButtons();
                ModalDialogFormDomainName dialog = new ModalDialogFormDomainName();
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The dialog opens with the selected name so it can be edited.
                dialog.DomainName = SelectedDomainModel.DomainName;
                if (dialog.ShowDialog() == true)
                {
                    dialog.Owner = null;
                    editedDomain = dialog.DomainName;
                    // the old domain goes only when the new one is valid
                    if (string.IsNullOrWhiteSpace(editedDomain) || string.IsNullOrWhiteSpace(IsValidDomain(editedDomain)))
                        WinError.ShowError(Application.Current.MainWindow, StringConstants.INVALID_INPUT);
                    else
                    {
                        // Must be set before the delete is sent, because its reply may arrive
                        // before this method returns.
                        IsEdit = true;
                        ClickDeleteDomainName();
                    }
                }
                // Runs whether or not the delete was sent.
                EnableButtons();
            }
        }

        private void MenuItem_DeleteDomain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickDeleteDomainName();
        }

        private void MenuItem_DeleteListDomain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickClearDomainName();
        }

        private void DomainNameList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Updates SelectedDomainModel from the row under the pointer before the menu items are
            // enabled.
            DomainNameList_MouseUp(sender, e); // the domain under the mouse is the one the menu acts on
            var listView = sender as ListView;
            if (listView != null && listView.Name == Constants.LV_DOMAIN)
            {
                var contextMenu = this.FindResource(Constants.CONTEXT_MENU_ADDRESS) as ContextMenu;
                if (contextMenu != null)
                {
                    if (contextMenu.IsOpen)
                    {
                        // Closing first lets the reopen below place the menu at the new pointer
                        // position.
                        contextMenu.IsOpen = false;
                    }
                   
                    // Items are fetched by position in the menu resource, so reordering its
                    // entries changes which items are toggled here.
                    var menuItemAdd = contextMenu.Items.GetItemAt(2) as MenuItem;
                    var menuItemDeleteAll = contextMenu.Items.GetItemAt(4) as MenuItem;

                    // With no row under the pointer, both items fetched above are disabled.
                    if (SelectedDomainModel == null)
                    {
                        menuItemAdd.IsEnabled = false;
                        menuItemDeleteAll.IsEnabled = false;
                    }
                    else
                    {
                        menuItemAdd.IsEnabled = true;
                        menuItemDeleteAll.IsEnabled = true;
                    }

                    contextMenu.PlacementTarget = listView;
                    contextMenu.IsOpen = true;
                }
            }
        }
        #endregion
    }
}
