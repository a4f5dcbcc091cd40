/*
 * Shows a list of filters in a WPF user control and lets the user switch each one on or off
 * through the filters controller, which reports back through the IAnswerListener callbacks. On
 * load, the control asks the controller for the filters' active state. An answer that carries a
 * filter list replaces the stored list, fills in localized names and descriptions, and rebinds the
 * list view. Any other answer triggers a fresh load. When a request gets an empty response or
 * times out while the Windows service is stopped or paused, an error dialog is shown and the
 * filters' last confirmed values may be put back.
 */
using norreria.View.CustomViews;
using norreria.View.Utils;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.ModelView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;

namespace norreria.View.Elements
{
    /// <summary>
    /// Interaction logic for FiltersView.xaml
    /// </summary>
    public partial class FiltersView : UserControl, IAnswerListener
    {
        private LayoutNorreria parent;
        
        /// <summary>
        /// Becomes true once the first filter list has arrived, and stays true; until then, clicks
        /// only flip the checkbox and send no toggle query.
        /// </summary>
        private bool _initialized = false;

        private FiltersEventArgs args = new FiltersEventArgs();

        /// <summary>
        /// Replaced as a whole by each list answer, and read both when binding and by the failure
        /// handler.
        /// </summary>
        private List<FilterModel> filters_list = new List<FilterModel>();
                
        public FiltersView(LayoutNorreria parent)
        {
            InitializeComponent();
            this.parent = parent;
        }

        private void hyperLinkAdlockerLinkBack_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            parent?.GetInnerMainLayoutBack();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Init();        
        }

        private void Init()
        {            
         
            try
            {
                // Any exception from the query is swallowed, so the list simply stays empty.
                ManagingControllersLocator.Instance.FiltersController.QueryLoadFilters(this,false,FilterModelParts.Active);
            }
            catch
            {
            }
        }
        

        /// <summary>
        /// Id 20 is looked up as 1 and any negative id as -1; every other id is used as is, so 20
        /// gives the resources of 1, -5 gives those of -1, and 7 stays 7.
        /// </summary>
        private Tuple<string, string> FillUpdatesLocalNames(int id)
        {
            if (id == 20)
                id = 1;
            else
                if (id < 0)
                id = -1;
            return new Tuple<string,string>(V.ResourceStrings.GetNameById(id),V.ResourceStrings.GetDescriptionById(id));
        }

        private void OnChangeFailure()
        {            
            // For any other service status the failure is ignored.
            switch (V.ServiceHelper.WindowsServiceStatus)
            {
                case System.ServiceProcess.ServiceControllerStatus.Stopped:
                case System.ServiceProcess.ServiceControllerStatus.Paused:
                    // Queued on the application dispatcher without waiting, so the dialog and the
                    // value changes run on the UI thread.
                    App.Current.Dispatcher.InvokeAsync(() =>
                    {

                        // Values are restored only when the dialog call returns true.
                        if (norreria.View.Windows.WinDialogServiceNotAvailable.ShowSrviceError())
                        {
                           foreach (var itemToRemove in filters_list)
                            {
                                // Only filters with a recorded confirmed value are touched; that
                                // value is copied into Active_NotForGUI and then cleared, so a
                                // later failure does not apply it again.
                                if (!(itemToRemove.Active_LastConfirmedValue == null))
                                {

                                    bool rev = (bool)itemToRemove.Active_LastConfirmedValue;

                                    itemToRemove.Active_LastConfirmedValue = null;

                                    itemToRemove.Active_NotForGUI = rev;
                                }
                            }
                        }
                    });
                    return;
            }            
        }

        public void onAnswer(EventArgs args)
        {
            // Args that are not FiltersEventArgs, or that carry a null list, take the reload
            // branch below.
            var filters = args as FiltersEventArgs;
            if (filters != null && filters.FiltersList != null)
            {
                filters_list = filters.FiltersList;
                foreach (var filter in filters_list)
                {
                    var names = FillUpdatesLocalNames(filter.ID);
                    filter.Name = names.Item1;
                    filter.Description = names.Item2;
                }
                // Rebinding runs synchronously on the control's dispatcher before the control is
                // marked as initialized.
                Dispatcher.Invoke(UpdateItemsSource);
                _initialized = true;
            }
            else
            {
                // a toggle is answered: the filters' states are read again
                ManagingControllersLocator.Instance.FiltersController.QueryLoadFilters(this, false, FilterModelParts.Active);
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
       

        private void FilterControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FilterControl filter = sender as FilterControl;
            if (filter != null
                && filter.ToggleCheckBox != null
                && filter.ToggleCheckBox.IsEnabled)
            {
                int id = filter.FilterId;
                // The state is read after the checkbox is toggled, so isActive holds whatever
                // FilterActive reports after the click.
                CheckBoxUtils.ToggleCheckBox(filter.ToggleCheckBox);
                bool isActive = filter.FilterActive;
                if(_initialized)

                    ManagingControllersLocator.Instance.FiltersController.QueryToggleStatus(this, id, isActive);
                                    
            }
        }

        private void FilterControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void buttonBackClick(object sender, RoutedEventArgs e)
        {
            parent?.GetInnerMainLayoutBack();
        }

        #region UI
        private void UpdateItemsSource()
        {
            itemsListViewFilter.ItemsSource = filters_list;
            // Refresh makes the view redraw its items even when the bound list reference has not
            // changed.
            itemsListViewFilter.Items.Refresh();
        }
        #endregion UI
    }
}
