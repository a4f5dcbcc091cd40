/*
 * A WPF tab that shows filtering statistics as a filterable list and exports that list to Excel.
 * UpdateStatistics sends a statistics request through the global settings controller, then
 * rebuilds Rows from the last answer on the UI thread. onAnswer, onEmptyResponse and onTimeout
 * handle the replies. Two counters hold the shared state: m_statisticsPageEvent allows only one
 * open request at a time, and m_statistics_lines_count decides whether the cached answer is copied
 * into Rows. The search box filters the view by Url, and Ctrl+S converts the rows to a DataTable
 * and writes them to a workbook through Excel interop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using norreria.Logic;
using norreria.View.CustomViews.LayoutHelper;
using belmelio.logic.Json;
using belmelio.logic.Managing;
using belmelio.logic.Managing.Locator;
using belmelio.logic.Managing.ManagingEventArgs;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Task = System.Threading.Tasks.Task;
using DataTable = System.Data.DataTable;
using Border = System.Windows.Controls.Border;
using MenuItem = System.Windows.Controls.MenuItem;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace norreria.View.CustomViews
{
    public partial class LayoutFS : IStatisticHolder, IAnswerListener, ITabItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the most recent statistics answer; UpdateStatistics reads ValueTabDB from it and
        /// does nothing while ValueTabDB is null.
        /// </summary>
        private StatisticsFilteringEventArgs _statisticData = new StatisticsFilteringEventArgs();

        private readonly ObservableCollection<ClassTable> _rowsItems =
            new ObservableCollection<ClassTable>();

        private ContextMenu m_menu = new ContextMenu();
        private long m_msec = (long) new TimeSpan(0, 0, 10).TotalMilliseconds;
        /// <summary>
        /// A negative value means Rows must be rebuilt from the next available answer: -1 after
        /// construction or tab activation, -2 when an answer's row count differs. After a rebuild
        /// it holds that row count, which blocks further rebuilds.
        /// </summary>
        private int m_statistics_lines_count = -1;
        /// <summary>
        /// Row count of the last answer copied into Rows; onAnswer compares new answers against it.
        /// </summary>
        private int m_received_lines_count;

        /// <summary>
        /// Request state: UPDATES allows a new statistics query, and NONE means one has been sent
        /// and no reply has arrived yet.
        /// </summary>
        private enum EventOnPage : byte
        {
            NONE = 0,
            CLEAR = 10,
            UPDATES = 3
        }

        private bool m_sendQueryUpdate = true;
        private EventOnPage m_statisticsPageEvent;
        private bool m_StatisticsShowUpdates = true;

        public LayoutFS()
        {
            InitializeComponent();
            // When the list is resized, change notifications for the column width names make
            // bindings re-read the width properties, which derive from the list's ActualWidth.
            FilteringStatisticsBlockedList.SizeChanged += (s, e) =>
            {
                OnPropertyChanged("Column2_ActualWidth");
                OnPropertyChanged("Column3_ActualWidth");
                OnPropertyChanged("Column4_ActualWidth");
                OnPropertyChanged("Column1_ActualWidth");
                OnPropertyChanged("Column5_ActualWidth");
                return;
            };

            if (Rows != null)
            {
                Rows.Clear();
            }

            // Lets the XAML bind directly to Rows and the Column*_ActualWidth properties of this
            // control.
            DataContext = this;

            // No answer yet, so UpdateStatistics sends a query but skips the rebuild until
            // onAnswer supplies data.
            _statisticData.ValueTabDB = null;
            m_statisticsPageEvent = EventOnPage.UPDATES;
            // Every change to Rows, including each Add during a rebuild, scrolls the list to the
            // bottom.
            Rows.CollectionChanged += FilteringStatisticsBlockedListCollectionChanged;
        }

        /// <summary>
        ///     Запрос статистики и перестроение таблицы, когда пришли новые строки
        /// </summary>
        public void UpdateStatistics(bool sendRequest = true)
        {
            // The query goes out before the cached data is read, so this call shows the previous
            // answer and the reply is applied by a later call.
            SendQueryStatisticsFiltering(sendRequest);

            var received = _statisticData.ValueTabDB;
            // Example: after an answer of 5 rows is shown, the counter is 5 and calls return here.
            // An answer of 7 rows sets it to -2, so the next call rebuilds.
            if (received == null || m_statistics_lines_count >= 0)
            {
                return;
            }

            m_received_lines_count = received.Count;
            m_statistics_lines_count = received.Count;
            // Invoke runs the rebuild on the dispatcher's thread, so the bound
            // ObservableCollection is changed on the UI thread whichever thread calls
            // UpdateStatistics.
            Dispatcher.Invoke(() =>
            {
                Rows.Clear();
                foreach (var row in received)
                {
                    Rows.Add(ClassTable.From(row));
                }
                // The filter is reattached after each rebuild so the current search text applies
                // to the new rows.
                SetRowsFilter();
            });
        }

        /// <summary>
        ///     Прокрутка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilteringStatisticsBlockedListCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Assumes the list's template puts a Border first and a ScrollViewer inside it; before
            // the template is applied there are no children and nothing is scrolled.
            if (VisualTreeHelper.GetChildrenCount(FilteringStatisticsBlockedList) > 0)
            {
                ((ScrollViewer) (VisualTreeHelper.GetChild(
                    (Border) (VisualTreeHelper.GetChild(FilteringStatisticsBlockedList, 0)), 0))).ScrollToBottom();
            }
        }

        /// <summary>
        ///     Фильтрация таблицы статистики
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool UserFilter(object item)
        {
            // An empty search box lets every row through.
            if (String.IsNullOrEmpty(textBoxSearchUrl.Text))
            {
                return true;
            }
            // Case-insensitive substring match on Url, so a search of "ads" keeps a row whose Url
            // contains "ADS".
            return ((item as ClassTable).Url.IndexOf(textBoxSearchUrl.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private double FilteringStatisticsBlockedList_BufferedWidth
        {
            get
            {
                // Width left for the proportional columns after the fixed column. Example: at 1000
                // it is 850, but at 120 the subtraction would go negative, so the full 120 is
                // used.
                var ColumnWidth = FilteringStatisticsBlockedList.ActualWidth;

                if (FilteringStatisticsBlockedList.ActualWidth - ConstColumns_Width >= 0)
                {
                    ColumnWidth = FilteringStatisticsBlockedList.ActualWidth - ConstColumns_Width;
                }

                return ColumnWidth;
            }
        }

        private Size MeasureTextSize(GridViewColumnHeader gridViewColumnHeader)
        {
            // Measures the trimmed header text using the header's own font family, style, weight,
            // stretch and size.
            var formattedText = new FormattedText(gridViewColumnHeader.Content.ToString().Trim(),
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(gridViewColumnHeader.FontFamily,
                    gridViewColumnHeader.FontStyle,
                    gridViewColumnHeader.FontWeight,
                    gridViewColumnHeader.FontStretch),
                gridViewColumnHeader.FontSize,
                Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }

        private double ConstColumns_Width
        {
            get { return Column5_ActualWidth; }
        }

        public double Column2_ActualWidth
        {
            // With 850 available this gives 323.
            get { return FilteringStatisticsBlockedList_BufferedWidth*0.38; }
        }

        public double Column3_ActualWidth
        {
            // With 850 available this gives 170.
            get { return FilteringStatisticsBlockedList_BufferedWidth*0.2; }
        }

        public double Column5_ActualWidth
        {
            // Fixed width that ConstColumns_Width subtracts before the proportional columns are
            // sized.
            get { return 150; }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // NOTE: [CallerMemberName] требует .NET 4.5
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first so an unsubscribe between the null check and
            // the call cannot leave it null.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }
            handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public void onAnswer(EventArgs args)
        {
            // Other answer types are ignored.
            if (args is StatisticsFilteringEventArgs)
            {
                _statisticData = (args as StatisticsFilteringEventArgs);
                // Re-enables querying now that the outstanding request has been answered.
                m_statisticsPageEvent = EventOnPage.UPDATES;

                // Only a change in row count marks the table for a rebuild; an answer with the
                // same count but different contents is not shown.
                if (m_received_lines_count != _statisticData.ValueTabDB.Count)
                {
                    m_statistics_lines_count = -2;
                }
            }
        }

        public void onEmptyResponse()
        {
            // An empty reply or a timeout still closes the outstanding request, so the next
            // UpdateStatistics can query again.
            m_statisticsPageEvent = EventOnPage.UPDATES;
        }

        public void onTimeout()
        {
            m_statisticsPageEvent = EventOnPage.UPDATES;
        }

        public ObservableCollection<ClassTable> Rows
        {
            get { return _rowsItems; }
        }

        /// <summary>
        ///     Загрузка отображения
        /// </summary>
        private void LayoutFilteringStatistics_Loaded(object sender, RoutedEventArgs e)
        {
            //Сформируем таблицу
            UpdateStatistics(true);
        }

        /// <summary>
        ///     Выход из отображения
        /// </summary>
        private void LayoutFilteringStatistics_UNLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///     Перевод ListView => DataTable
        /// </summary>
        private DataTable ToDataTable<T>(IList<T> data)
        {
            // The table has one column per public property of T, in TypeDescriptor order, typed
            // like the property.
            PropertyDescriptorCollection properties =
                TypeDescriptor.GetProperties(typeof (T));
            var table = new DataTable();
            for (int i = 0; i < properties.Count; i++)
            {
                PropertyDescriptor prop = properties[i];
                table.Columns.Add(prop.Name, prop.PropertyType);
            }
            // One buffer is filled for each item before it is added as a row.
            object[] values = new object[properties.Count];
            foreach (T item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = properties[i].GetValue(item);
                }
                table.Rows.Add(values);
            }
            return table;
        }

        private DataTable ConvertListViewToDatatable(ListView lvw)
        {
            DataTable dt = null;
            // Items.Count reflects the filtered view, so a search that hides every row makes this
            // return null and nothing is exported. When some rows are visible, all of ItemsSource
            // is exported, including rows hidden by the search.
            if (lvw.Items.Count > 0)
            {
                try
                {
                    var classData = lvw.ItemsSource as ObservableCollection<ClassTable>;
                    var rows = new List<ClassTable>();
                    foreach (ClassTable s in classData)
                    {
                        rows.Add(s);
                    }

                    dt = ToDataTable(rows);
                }
                catch (Exception ex)
                {
                    // Any conversion error is shown to the user and the method returns null.
                    MessageBox.Show(ex.Message);
                }
            }

            return dt;
        }

        private void ExportToExcel(DataTable DataTable, string ExcelFilePath = null)
        {
            try
            {
                int ColumnsCount;

                // A missing or columnless table is rejected before Excel is started.
                if (DataTable == null ||
                    (ColumnsCount = DataTable.Columns.Count) == 0)
                {
                    throw new Exception(V.ci.bhq());
                }

                var excel = new Microsoft.Office.Interop.Excel.Application();

                excel.Workbooks.Add(System.Type.Missing);

                var workSheet = (_Worksheet) excel.ActiveSheet;

                //add columns to Worksheet
                var Headers = new object[ColumnsCount];

                for (int i = 0; i < ColumnsCount; i++)
                {
                    Headers[i] = DataTable.Columns[i].ColumnName;
                }

                // The header row spans row 1 from column 1 to ColumnsCount and is written in one
                // call.
                Range headerTxt = (Range) workSheet.Cells[1, 1], headerTxt2 = (Range) workSheet.Cells[1, ColumnsCount];
                Range HeaderColumn = workSheet.Range[headerTxt, headerTxt2];
                HeaderColumn.set_Value(System.Type.Missing, Headers);
                HeaderColumn.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                HeaderColumn.Font.Bold = true;

                int RowsCount = DataTable.Rows.Count;
                // Cells are copied into a 2D array so all data goes to Excel in a single range
                // write. Example: 3 rows and 4 columns fill A2:D4 under headers in A1:D1.
                var Data = new object[RowsCount, ColumnsCount];

                for (int i = 0; i < RowsCount; i++)
                {
                    for (int j = 0; j < ColumnsCount; j++)
                    {
                        Data[i, j] = DataTable.Rows[i][j];
                    }
                }

                workSheet.Range[
                    (Range) workSheet.Cells[2, 1],
                    (Range) workSheet.Cells[RowsCount + 1, ColumnsCount]
                    ].set_Value(System.Type.Missing, Data);


                // With a path, the sheet is saved and Excel is closed. Without one, Excel is made
                // visible so the user can work with the new workbook.
                if (ExcelFilePath != null && ExcelFilePath != "")
                {
                    try
                    {
                        workSheet.SaveAs(ExcelFilePath);
                        excel.Quit();

                        MessageBox.Show(V.ci.bhr());
                    }
                    catch (Exception ex)
                    {
                        // Excel is closed before the save error is rethrown.
                        excel.Quit();
                        throw new Exception(V.ci.bhs() + ex.Message);
                    }
                }
                else
                {
                    excel.Visible = true;
                }
                ;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with a prefix message; callers such as
                // ListView_KeyDown show it in a message box.
                throw new Exception(V.ci.bht() + ex.Message);
            }
        }

        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+S does not export.
            if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
            {
                DataTable dataTable = ConvertListViewToDatatable(FilteringStatisticsBlockedList);
                if (dataTable != null)
                {
                    var dlg = new SaveFileDialog();
                    dlg.FileName = V.ci.bhn();
                    dlg.DefaultExt = ".xlsx";
                    dlg.Filter = "excel (.xlsx)|*.xlsx|all files (*.*)|*.*";

                    if (dlg.ShowDialog() == true)
                    {
                        string filename = dlg.FileName;
                        try
                        {
                            ExportToExcel(dataTable, filename);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            else if (e.Key == Key.F5)
            {
                // F5 requests fresh statistics the same way as the context menu's refresh item.
                UpdateStatistics(true);
            }
        }

        private void LayoutFilteringStatistics_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        ///     Из контекстного меню - обновление списка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_RefList_PreviewMouseLeftButtonUp(object sender,
            MouseButtonEventArgs e)
        {
            UpdateStatistics(true);
        }

        /// <summary>
        ///     Из контекстного меню - копирование URL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_CopyUrl_PreviewMouseLeftButtonUp(object sender,
            MouseButtonEventArgs e)
        {
            var sb = new StringBuilder();
            // Builds newline-separated Url values of the selected rows for the clipboard.
            foreach (object elem in FilteringStatisticsBlockedList.SelectedItems)
            {
                var vm = elem as ClassTable;
                if (sb.Length > 0) sb.AppendLine();
                sb.Append(vm.Url);
            }

            Clipboard.SetData(DataFormats.Text, sb.ToString());
        }

        /// <summary>
        ///     Получение дочерних потомков
        /// </summary>
        public T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search that returns the first descendant of type T, or null if there is
            // none.
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual) VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        /// <summary>
        ///     Очистить список блокировок
        /// </summary>
        private void MenuItem_ClearList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Asks the controller to clear the statistics, then empties the local cache and the
            // list right away.
            ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFilteringClear(this);

            if (_statisticData.ValueTabDB != null)
            {
                _statisticData.ValueTabDB.Clear();
            }

            Rows.Clear();
            // Resetting the search text raises TextChanged, which refreshes the view.
            textBoxSearchUrl.Text = String.Empty;
        }

        private void FilteringStatisticsBlockedList_PreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
        }

        private void FilteringStatisticsBlockedList_PreviewMouseRightButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            var lv = sender as ListView;

            if (lv != null)
            {
                // The menu is looked up as a resource each time and opened at the list. A resource
                // that is not a ContextMenu makes the handler return without showing anything.
                m_menu = FindResource(@"ContextMenu") as ContextMenu;
                if (m_menu == null)
                {
                    return;
                }

                if (m_menu.IsOpen)
                {
                    m_menu.IsOpen = false;
                }

                m_menu.PlacementTarget = lv;
                m_menu.IsOpen = true;

                // Items are taken by position, 2 and 4, so reordering the menu in XAML changes
                // which items get enabled or disabled.
                MenuItem UpdateStatisticsMenuItem = m_menu.Items[2] as MenuItem;
                MenuItem ClearStatisticsMenuItem = m_menu.Items[4] as MenuItem;

                if (UpdateStatisticsMenuItem != null && ClearStatisticsMenuItem != null)
                {
                    // Both items are usable only while at least one row is selected.
                    if (FilteringStatisticsBlockedList.SelectedItems.Count == 0)
                    {
                        UpdateStatisticsMenuItem.IsEnabled = false;
                        ClearStatisticsMenuItem.IsEnabled = false;
                    }
                    else
                    {
                        UpdateStatisticsMenuItem.IsEnabled = true;
                        ClearStatisticsMenuItem.IsEnabled = true;
                    }
                }
            }
        }

        private void textBoxSearchUrl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (FilteringStatisticsBlockedList.ItemsSource != null)
            {
                // Refresh re-runs UserFilter over every row with the new search text.
                CollectionViewSource.GetDefaultView(FilteringStatisticsBlockedList.ItemsSource).Refresh();
            }
        }

        public void tabActivated()
        {
            // Forces the next UpdateStatistics to rebuild Rows from the cached answer, even if the
            // row count has not changed.
            m_statistics_lines_count = -1;
            m_sendQueryUpdate = true;
        }

        /// <summary>
        ///     Запрос обновления статистики
        /// </summary>
        /// <param name="sendRequest">Посылать запрос</param>
        private void SendQueryStatisticsFiltering(bool sendRequest)
        {
            // Sends nothing while a request is still open. The current row count goes with the
            // query, and the state stays NONE until a reply, empty response or timeout arrives.
            if (sendRequest && m_statisticsPageEvent == EventOnPage.UPDATES)
            {
                ManagingControllersLocator.Instance.GlobalSettingsController.QueryStatisticsFiltering(this, Rows.Count);
                m_statisticsPageEvent = EventOnPage.NONE;
            }
        }

        /// <summary>
        ///     Загружен файл статистики
        /// </summary>
        private void FilteringStatisticsBlockedList_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private static ScrollViewer FindScrollViewer(DependencyObject root)
        {
            // Breadth-first search from root, so the ScrollViewer nearest to the root is returned,
            // or null if there is none.
            var everything = new Queue<DependencyObject>(new[] {root});

            if (everything.Count > 0)
            {
                do
                {
                    DependencyObject item = everything.Dequeue();
                    if (item is ScrollViewer)
                    {
                        return (ScrollViewer) item;
                    }

                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(item); ++i)
                    {
                        everything.Enqueue(VisualTreeHelper.GetChild(item, i));
                    }
                } while (everything.Count > 0);
            }

            return null;
        }

        /// <summary>
        ///     Из контекстного меню - копирование правил блокировок
        /// </summary>
        private void MenuItem_CopyRule_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var sb = new StringBuilder();
            // Same as copying URLs, but collects the Rule of each selected row.
            foreach (object elem in FilteringStatisticsBlockedList.SelectedItems)
            {
                var vm = elem as ClassTable;
                if (sb.Length > 0) sb.AppendLine();
                sb.Append(vm.Rule);
            }
            Clipboard.SetData(DataFormats.Text, sb.ToString());
        }

        /// <summary>
        ///     Установка фильтра таблицы статистики
        /// </summary>
        private void SetRowsFilter()
        {
            // Attaches UserFilter to the default view of Rows, the view that
            // textBoxSearchUrl_TextChanged refreshes when the list's ItemsSource is Rows.
            var view = (CollectionView) CollectionViewSource.GetDefaultView(Rows);
            if (view != null)
            {
                view.Filter = UserFilter;
            }
        }
    }
}
