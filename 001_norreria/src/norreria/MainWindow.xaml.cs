/*
 * Main WPF window that swaps one content slot between the tabbed main grid and full-window layouts
 * for activation, service-not-running, trial-expired and licence-expired states. It picks the
 * state from the Windows service status and the last activation answer from the server. Two timers
 * drive it: one re-sends the activation request every 45 minutes, and another refreshes the view
 * on the UI thread every 2.2 seconds. As an IAnswerListener it stores controller answers in fields
 * that CheckCurrentUIMode reads, and it starts or stops filtering when the state changes. Closing
 * only hides the window to the tray unless Exit was chosen from the tray menu.
 */
using System;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using belmelio.logic.Managing;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.Enums;
using belmelio.logic.ServerAPIClient;
using System.Threading;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using norreria.View.CustomViews;
using norreria.Logic;
using norreria.View.CustomToolViews;

using System.Windows.Threading;
using norreria.View.Windows;
using System.Windows.Input;
using Locator = belmelio.logic.Managing.Locator;
using System.Windows.Media;
using norreria.View.Utils;
using System.ComponentModel;

namespace norreria
{
	public partial class MainWindow : Window, IAnswerListener
	{
		/// <summary>
		/// When true, the overlay layouts use a blurred snapshot of the current window as their
		/// background; otherwise they use plain dim gray.
		/// </summary>
		private static readonly bool _IS_BACKGROUND_BLURED;

		/// <summary>
		/// Index of the tab last selected while the window was foreground, visible and not
		/// minimized; -1 until that happens.
		/// </summary>
		public int MainNavBar_CurrentTabIndex = -1;

		private StartFilteringEventArgs _startFilteringEA = new StartFilteringEventArgs();

		/// <summary>
		/// Tracks what the window is doing. CLOSE makes the answer callbacks ignore late answers.
		/// VIEW_ACTIVATION keeps the version-and-date query from being sent twice. onAnswer resets
		/// it to NONE.
		/// </summary>
		private EventOnPage CurrentStayOnPage = EventOnPage.NONE;

		/// <summary>
		/// Activation settings, from Constants or from the last answer. Null means nothing has been
		/// activated yet, which CheckCurrentUIMode maps to the activating view.
		/// </summary>
		private NorreriaActivationSettingsEventArgs _norreriaSettingsEA;
		private SettingsEventArgs _settingsEA;
		private StatisticsFilteringEventArgs _adlockerStatisticsEA;
		private StatisticsFilteringEventArgs _sbStatisticsEA;
		private Timer _uiTimerTasks;

		/// <summary>
		/// Set from the constructor argument and passed to StartTimerThread, so a silent start
		/// skips the activation request on the first tick.
		/// </summary>
		private bool IS_SILENT_APPSTART;

		/// <summary>
		/// In milliseconds: 45 × 60 × 1000 = 2,700,000.
		/// </summary>
		private int _updateTimerDelay = 2700000; //45 minutes
		/// <summary>
		/// One-shot flag. It lets a minimized window call tabActivated on the main layout only
		/// once.
		/// </summary>
		private bool _startUpdate = true;

		private Timer _updateUIWinTimer;

		/// <summary>
		/// Set only by the tray Exit item. MainWindow_Closing resets it to false at the end, so
		/// later close attempts only hide the window.
		/// </summary>
		private bool _exitApp;
		/// <summary>
		/// Keeps the arguments of the exit-time Closing event so OnCloseDismiss can cancel that
		/// close afterwards.
		/// </summary>
		private CancelEventArgs _mainWinCancelEventArgs;

		private bool _isTrayPopupWinLicShowning;

		/// <summary>
		/// HTTP status of the last activation answer. 0 means none yet, -1 means a non-periodic
		/// request is pending, and 200 means activated.
		/// </summary>
		private int _serverAPIResponseCode;

		/// <summary>
		/// True while filtering counts as stopped. It starts true, so the first switch to the
		/// standard view asks the controller to start filtering.
		/// </summary>
		private bool _stopFiltering = true;

		/// <summary>
		/// Works with _stopFiltering so stop and start requests alternate instead of repeating on
		/// every 2.2 s tick.
		/// </summary>
		private bool _restartFiltering = true;

		/// <summary>
		/// Returns the HWND of the current foreground window; IsActive compares it with this
		/// window's handle.
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr GetForegroundWindow();

		/// <summary>
		/// Message hook on this window's HWND. For WM_SHOWME it shows, restores and activates the
		/// main window. It never sets handled, so WPF still processes every message.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == global::V.NativeMethods.WM_SHOWME && Application.Current.MainWindow != null)
			{
				if (!Application.Current.MainWindow.IsVisible)
				{
					Application.Current.MainWindow.Show();
				}

				if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
				{
					Application.Current.MainWindow.WindowState = WindowState.Normal;
				}

				Application.Current.MainWindow.Activate();

				// Setting Topmost to true and then back to its saved value lifts the window above
				// others without leaving it always-on-top.
				var topmost = Application.Current.MainWindow.Topmost;
				Application.Current.MainWindow.Topmost = true;
				Application.Current.MainWindow.Topmost = topmost;
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// The HWND exists by the time this override runs, so the hook can be attached here.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			PresentationSource source = PresentationSource.FromVisual(this);
			HwndSource hwndSource = source as HwndSource;

			hwndSource.AddHook(WndProc);
		}

		/// <summary>
		/// Creates the periodic activation timer. Each callback first stops the timer so ticks
		/// can't overlap, then restarts it. A true status suppresses only the first tick: a silent
		/// start fires at 0 ms and sends nothing, then sends ReqA(true) at 45 minutes and every 45
		/// minutes after that.
		/// </summary>
		private void StartTimerThread(bool status)
		{
			bool _status = status;

			// The timer is created with an infinite due time because the callback reads
			// _updateUIWinTimer, which is not assigned until the constructor returns.
			_updateUIWinTimer = new Timer(
				o =>
			{
				_updateUIWinTimer.Change(Timeout.Infinite, Timeout.Infinite);//Stop timer

				if (!_status)
				{
					ReqA(true);
				}

				_status = false;

				_updateUIWinTimer.Change(_updateTimerDelay, _updateTimerDelay);//Restart timer
			}, null, Timeout.Infinite, _updateTimerDelay);
			_updateUIWinTimer.Change(0, _updateTimerDelay); //started once the field holds the timer
		}

		/// <summary>
		/// Called with preloaded settings and statistics; a null argument keeps the stored value.
		/// It refreshes the view and starts both timers. It then either hides the window to the
		/// tray, if the resource flag is set, or shows and activates it. Any exception is
		/// swallowed.
		/// </summary>
		public void InitMainWindowsOnApp(SettingsEventArgs settingsEA,
																			StatisticsFilteringEventArgs adlockerStatisticsEA,
																			StatisticsFilteringEventArgs sbStatisticsEA)
		{
			//It is done so that the view does not change in the first seconds of opening, there are problems with this
			if (settingsEA != null) _settingsEA = settingsEA;
			if (adlockerStatisticsEA != null) _adlockerStatisticsEA = adlockerStatisticsEA;
			if (sbStatisticsEA != null) _sbStatisticsEA = sbStatisticsEA;

			try
			{
				RefreshWindowView();
				StartTimerThread(IS_SILENT_APPSTART);
				var autoEvent = new AutoResetEvent(false);
				var e = new TimerCallback(timerUpdateUITask);
				_uiTimerTasks = new Timer(e, autoEvent, 2200, 2200); //вызов монитора обновления страничек в UI

				//if client closed this window
				if ((bool)Application.Current.Resources[global::V.ci.blr()])
				{
					new WindowInteropHelper(this).EnsureHandle(); //the WM_SHOWME hook and the tray icon without showing the window
					TaskBarIcon.ForceCreate(false);
					Application.Current.MainWindow.Hide();
					Application.Current.Resources[global::V.ci.blr()] = false;

					if (!_isTrayPopupWinLicShowning) ShowWinLicTrayPopup(); //Проверяем лицензию и показываем окошко
				}
				else
				{
					// Tests bit 0 of the settings mask. For example, Settings = 5 (binary 101) has
					// it set, so NorreRiaFirstAppStart is written as false before the window is
					// shown.
					if (settingsEA != null && (settingsEA.Settings & 1L) != 0)
					{
						Locator.ManagingControllersLocator.Instance.GlobalSettingsController
							.QuerySetSetting(this, GlobalSettingTypes.NorreRiaFirstAppStart, false);
					}
					ShowAndActivate();
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Without stored activation settings, the window starts in the activation state and asks
		/// the settings controller for version and date, with itself as listener.
		/// </summary>
		public MainWindow(bool status)
		{
			InitializeComponent();
			IS_SILENT_APPSTART = status;
			layoutMain.Loaded += LayoutMain_Loaded;

			_norreriaSettingsEA = Constants.GetNorreriaActivationSettings();
			if (_norreriaSettingsEA == null)
			{
				CurrentStayOnPage = EventOnPage.VIEW_ACTIVATION;
				Locator.ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);
			}

			this.MinHeight = 640;
			this.MinWidth = 950;

			Closing += MainWindow_Closing;
			contextMenuTray.Opened += contextMenuTray_Opened;
			TaskBarIcon.TrayMouseDoubleClick += TaskBarIcon_TrayMouseDoubleClick;
		}

		/// <summary>
		/// Pushes the preloaded data into the main layout once it has loaded. All three values must
		/// be present; otherwise the layout keeps its defaults.
		/// </summary>
		private void LayoutMain_Loaded(object sender, RoutedEventArgs e)
		{
			if (_settingsEA != null && _adlockerStatisticsEA != null && _sbStatisticsEA != null)
			{
				layoutMain.SettingsEA = _settingsEA;
				layoutMain.AdlockerStatisticsFilteringEA = _adlockerStatisticsEA;
				layoutMain.SbStatisticsFilteringEA = _sbStatisticsEA;

				layoutMain.InitButtons();
				layoutMain.EnableButtons();
				layoutMain.UpdateStatistics(false);
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread every 2.2 s, so the work is marshalled to the UI thread. A
		/// minimized window only triggers tabActivated once; otherwise the layout and statistics
		/// are re-evaluated.
		/// </summary>
		private void timerUpdateUITask(object state)
		{
			//update
			this.Dispatcher.Invoke(() =>
			{
				if (this.WindowState == WindowState.Minimized)
				{
					if (_startUpdate && layoutMain != null)
					{
						_startUpdate = false;
						layoutMain.tabActivated();
					}
				}
				else
				{
					RefreshWindowView();
				}
			});
		}

		private void TaskBarIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
		{
			ShowAndActivate();
		}

		/// <summary>
		/// The headers are looked up in resources each time the menu opens, so they follow the
		/// current resource values. The view is refreshed as well.
		/// </summary>
		private void contextMenuTray_Opened(object sender, RoutedEventArgs e)
		{
			menuItemCheckSettings.Header = FindResource(global::V.ci.blw());

			menuItemCheckStop.Header = FindResource(global::V.ci.blx());

			menuItemCheckSupport.Header = FindResource(global::V.ci.bly());

			menuItemCheckUpdate.Header = FindResource(global::V.ci.blz());
			RefreshWindowView();
		}
		/// <summary>
		/// Title = product name, plus a status text when the service is not running or about to
		/// run, plus the build string. Dispatcher.Invoke lets any thread call this.
		/// </summary>
		public void SetStatusInTitle()
		{
			var appName = Constants.ProductName;

			var status = global::V.ServiceHelper.WindowsServiceStatus;
			if (status == ServiceControllerStatus.Running ||
				status == ServiceControllerStatus.StartPending ||
				status == ServiceControllerStatus.ContinuePending)//если запущена то и заголовок без статуса
			{
			}
			else
			{
				var st = global::V.ServiceHelper.WinServiceControllerStatusStr(status);

				if (string.IsNullOrEmpty(st) == false)
				{
					// The status text is wrapped between two strings taken from resources.
					appName += global::V.ci.agz() + st + global::V.ci.ª();
				}
			}

			Dispatcher.Invoke(() => { this.Title = appName + App.title_build; });
		}

		/// <summary>
		/// Without _exitApp, closing is cancelled and the window is hidden. On exit it disposes
		/// both timers, hides the tray icon, asks the service to stop, and waits for Stopped. It
		/// then closes owned windows and shuts the app down.
		/// </summary>
		private void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			if (_exitApp == false)
			{
				e.Cancel = true;
				Hide();
				Application.Current.MainWindow.Hide();
			}
			else
			{
				try
				{
					_mainWinCancelEventArgs = e;
					if (_updateUIWinTimer != null) _updateUIWinTimer.Dispose();
					if (_uiTimerTasks != null) _uiTimerTasks.Dispose();

					if (global::V.ServiceHelper.IsServiceExists())
					{
						var win = Application.Current.MainWindow as MainWindow;
						if (win != null)
						{
							win.TaskBarIcon.Visibility = Visibility.Hidden;
						}

						// Setting CLOSE before the stop query makes the answer callbacks return
						// early and blocks a second stop query if Closing runs again.
						if (CurrentStayOnPage != EventOnPage.CLOSE)
						{
							CurrentStayOnPage = EventOnPage.CLOSE;
							Locator.ManagingControllersLocator.Instance.ServiceStopController.Query(this);
						}

						//остановка сервиса
						if (global::V.ServiceHelper.WaitForServiceStatus(ServiceControllerStatus.Stopped))
						{
							// Owned windows are closed only when the wait reports Stopped; the
							// Shutdown after the try block runs in either case.
							foreach (var w in OwnedWindows)
							{
								if ((w as Window) != null)
								{
									(w as Window).Close();
								}
							}

							e.Cancel = false;
							Application.Current.Shutdown();
						}
					}
				}
				catch (Exception)
				{
					// Any failure in the exit sequence shows the service error dialog before
					// shutting down.
					Application.Current.Dispatcher.Invoke(() => WinDialogServiceNotAvailable.ShowSrviceError());
				}
				Application.Current.Shutdown(); //OnExplicitShutdown: exit ends the program whatever the service did
			}
			_exitApp = false;
		}

		/// <summary>
		/// Callable from any thread because the work runs through the dispatcher. Unlike WndProc,
		/// it does not toggle Topmost.
		/// </summary>
		private void ShowAndActivate()
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (!this.IsVisible)
				{
					Application.Current.MainWindow.Show();
				}

				if (WindowState == WindowState.Minimized)
				{
					WindowState = WindowState.Normal;
				}

				Application.Current.MainWindow.Activate();
			});
		}

		private void subItemOpen_Click(object sender, RoutedEventArgs e)
		{
			Show();
		}

		private void menuItemPurchase_Click(object sender, RoutedEventArgs e)
		{
			WinPurchase.ShowPurchaseWindow(this);
		}

		/// <summary>
		/// Only a left press counts. _exitApp is set before Close so MainWindow_Closing takes the
		/// exit path.
		/// </summary>
		private void menuItemCheckStop_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				_exitApp = true;
				Close();
			}
		}

		private void menuItemCheckSupport_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				var fwin = new WinFeedback();
				fwin.Owner = this;
				fwin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				fwin.ShowDialog();
			}
		}

		/// <summary>
		/// In the standard view, this opens the settings tab on its update page. In other views it
		/// only shows the window. If the settings tab's first child is not a LayoutSettings, it
		/// returns without showing anything.
		/// </summary>
		private void menuItemCheckUpdate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				//if current layout is standard
				if (IsViewStandart())
				{
					// Index 4 is the settings tab, matching case 4 in MainNavBar_SelectionChanged.
					tabHolder.SelectedIndex = 4;
					//change current tab content
					var grid = SettingsTab.Content as Grid;

					//get layout in content
					if (grid != null && grid.Children.Count > 0)
					{
						var layout = grid.Children[0] as LayoutSettings;
						if (layout != null)
						{
							layout.ActivateUpdateTab(true, true);
						}
						else
						{
							return;
						}
					}
				}
				ShowAndActivate();
			}
		}

		/// <summary>
		/// Unlike the update item, this switches to the settings tab in any view, not only the
		/// standard one.
		/// </summary>
		private void menuItemCheckSettings_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				tabHolder.SelectedIndex = 4; //Settings tab
				var grid = SettingsTab.Content as Grid;

				//get layout in content
				if (grid != null && grid.Children.Count > 0)
				{
					var layout = grid.Children[0] as LayoutSettings;
					if (layout != null)
					{
						layout.ActivateMainTab();
					}
				}
				ShowAndActivate();
			}
		}

		private void TaskbarIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Show();
		}

		/// <summary>
		/// Acts only while this app window is foreground, visible and not minimized. Leaving tab 3
		/// clears that layout's rows, then the newly selected tab's layout is told it was
		/// activated.
		/// </summary>
		private void MainNavBar_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.OriginalSource != tabHolder) return; //a selection inside a tab bubbles up here
			if (GetIsApplicationActive() && this.IsVisible && this.WindowState != WindowState.Minimized)
			{
				MainNavBar_CurrentTabIndex = tabHolder.SelectedIndex;
				//trying to clear existing contents from Blocking tab (testing)
				if (MainNavBar_CurrentTabIndex != 3 && layoutFS != null)
				{
					if (layoutFS.Rows.Count > 0)
					{
						layoutFS.Rows.Clear();
					}
				}

				switch (MainNavBar_CurrentTabIndex)
				{
					case 0: if (layoutMain != null) { layoutMain.tabActivated(); } break;
					case 1: if (layoutNorreria != null) { layoutNorreria.tabActivated(); } break;
					case 2: if (layoutSB != null) { layoutSB.tabActivated(); } break;
					case 3: if (layoutFS != null) { layoutFS.tabActivated(); } break;
					case 4: if (layoutSettings != null) { layoutSettings.tabActivated(); } break;
				}
			}
		}

		/// <summary>
		/// Cancels the exit-time close and shows the service error while the service is still
		/// running or starting. It relies on _mainWinCancelEventArgs having been stored by
		/// MainWindow_Closing.
		/// </summary>
		private void OnCloseDismiss(bool timeout = false)
		{
			var status = global::V.ServiceHelper.WindowsServiceStatus;
			if (status == ServiceControllerStatus.Running ||
				 status == ServiceControllerStatus.StartPending)
			{
				Application.Current.Dispatcher.Invoke(() => { WinDialogServiceNotAvailable.ShowSrviceError(); });
				_mainWinCancelEventArgs.Cancel = true; //стоперим закрытие окна
			}
		}

		/// <summary>
		/// Runs on the UI thread for activation answers. Status 200 switches to the main grid. In
		/// the activating view, another status either shows trial-expired (free activation refused)
		/// or shows text plus a retry button. If the app is already in another view, only the
		/// refusal code matters.
		/// </summary>
		private void updateUIServerAnswerCode(EventArgs args)
		{
			if (args is ActivationEventArgs)
			{
				if (CurrentStayOnPage != EventOnPage.VIEW_ACTIVATION)
				{
					CurrentStayOnPage = EventOnPage.VIEW_ACTIVATION;
					Locator.ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);
				}

				var actEA = (ActivationEventArgs)args;
				_serverAPIResponseCode = actEA.ServerResponseHttpStatus;

				if (actEA.ServerResponseHttpStatus == 200)
				{
					setMainLayout();
				}
				else
				{
					// Children[0] is the single content slot that the set*Layout methods swap.
					var lc = LayoutChildrenOnMainGrid.Children[0];
					if (lc is LayoutActivating)
					{
						if (actEA.ServerResponseHttpStatus == ServerApiResponseCodes.FreeActivationNotPermittedAnymore)
						{
							setLayoutTrialExpired();
							return;
						}

						// For example, status 500 becomes the resource text for 500, then a
						// separator string from resources, then "500".
						var responseCode = Convert.ToString(actEA.ServerResponseHttpStatus);
						var descTxt = getTextForResponseCode(actEA.ServerResponseHttpStatus)
							+ (global::V.ci.blv() + responseCode);

						var layoutAct = (LayoutActivating)lc;
						layoutAct.SetStatusText(descTxt);
						layoutAct.ShowButtonRetry();
					}
					else //Если приложение уже работает!
					{
						if (actEA.ServerResponseHttpStatus == ServerApiResponseCodes.FreeActivationNotPermittedAnymore)
						{
							// Filtering is stopped only once. Clearing _restartFiltering keeps
							// repeated refusals from sending more stop queries.
							if (_restartFiltering)
							{
								Locator.ManagingControllersLocator.Instance.StopFilteringController.Query(this);
								_stopFiltering = true;
								_restartFiltering = false;
							}

							if (CurrentStayOnPage != EventOnPage.VIEW_ACTIVATION)
							{
								CurrentStayOnPage = EventOnPage.VIEW_ACTIVATION;
								Locator.ManagingControllersLocator.Instance.GlobalSettingsController.QueryVersionAndDate(this);
							}

							setLayoutTrialExpired();
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared by onEmptyResponse and onTimeout. Only the activating view shows the timeout
		/// message and a retry button; other views are left unchanged.
		/// </summary>
		private void updateUIServerAnswerTimeout()
		{
			var lc = LayoutChildrenOnMainGrid.Children[0];

			if (lc is LayoutActivating)
			{
				var msg = FindResource(global::V.ci.blc());
				var layoutAct = (LayoutActivating)lc;
				layoutAct.SetStatusText(msg.ToString());
				layoutAct.ShowButtonRetry();
			}
		}

		/// <summary>
		/// Controller callback. It stores the answer by its type and hands the stored settings and
		/// statistics to the main layout. It then updates the view on the UI thread. Once closing
		/// has started, answers are ignored.
		/// </summary>
		public void onAnswer(EventArgs args)
		{
			if (CurrentStayOnPage == EventOnPage.CLOSE)
			{
				return;
			}

			if (args is NorreriaActivationSettingsEventArgs)
			{
				if (_norreriaSettingsEA == null)
					_norreriaSettingsEA = new NorreriaActivationSettingsEventArgs();

				_norreriaSettingsEA = args as NorreriaActivationSettingsEventArgs;
				// An expired licence overrides an earlier 200, so CheckCurrentUIMode leaves the
				// standard mode for trial-expired or licence-expired.
				if (_norreriaSettingsEA.IsLicenseExpired)
				{
					_serverAPIResponseCode = ServerApiResponseCodes.FreeActivationNotPermittedAnymore;
				}
			}
			else if (args is SettingsEventArgs)
			{
				_settingsEA = args as SettingsEventArgs;
			}
			else if (args is StartFilteringEventArgs)
			{
				_startFilteringEA = args as StartFilteringEventArgs;
				// A start answer marks filtering as running, so the next standard-view refresh
				// does not query start again.
				_stopFiltering = false;
				layoutMain.InitButtons();
			}

			layoutMain.SettingsEA = _settingsEA;
			layoutMain.AdlockerStatisticsFilteringEA = _adlockerStatisticsEA;
			layoutMain.SbStatisticsFilteringEA = _sbStatisticsEA;


			Dispatcher.Invoke(() =>
		 {
			 updateUIServerAnswerCode(args);
			 RefreshWindowView();
		 });

			// Reset after the UI update returns, so the VIEW_ACTIVATION guard lets a later answer
			// send the version query again.
			CurrentStayOnPage = EventOnPage.NONE;
		}

		public void onEmptyResponse()
		{
			if (CurrentStayOnPage == EventOnPage.CLOSE)
			{
				return;
			}
			Dispatcher.Invoke(() => { updateUIServerAnswerTimeout(); });
		}

		public void onTimeout()
		{
			if (CurrentStayOnPage == EventOnPage.CLOSE)
			{
				return;
			}
			Dispatcher.Invoke(() => { updateUIServerAnswerTimeout(); });
		}

		/// <summary>
		/// Lazy depth-first walk that yields each matching child before its descendants. A null
		/// root yields nothing.
		/// </summary>
		public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
				where T : DependencyObject
		{
			if (depObj != null)
			{
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
				{
					DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
					if (child != null && child is T)
					{
						yield return (T)child;
					}

					foreach (T childOfChild in FindVisualChildren<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}

		public void LocalizeAndRefresh()
		{
		}

		/// <summary>
		/// The layout is chosen first because UpdateStats reads whichever child the content slot
		/// now holds.
		/// </summary>
		private void RefreshWindowView()
		{
			setViewByAppStat();
			UpdateStats();
		}

		/// <summary>
		/// An empty name matches any open window of type T; otherwise Name must equal the given
		/// name exactly.
		/// </summary>
		public static bool IsWindowOpen<T>(string name = "") where T : Window
		{
			return string.IsNullOrEmpty(name) ? Application.Current.Windows.OfType<T>().Any() : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
		}

		/// <summary>
		/// Shows a non-activating licence popup only when the licence has expired, the view is not
		/// standard, and the window is hidden or minimized. No popup of that type may already be
		/// open.
		/// </summary>
		private void ShowWinLicTrayPopup()
		{
			if (_norreriaSettingsEA != null && !IsViewStandart() && _norreriaSettingsEA.IsLicenseExpired)
			{
				Dispatcher.Invoke(() =>
					{
						if (WindowState == WindowState.Minimized || !this.IsVisible)
						{
							if (!IsWindowOpen<WinLicTrayPopup>())
							{
								var win = new WinLicTrayPopup();
								win.ShowActivated = false;
								win.Show();
								_isTrayPopupWinLicShowning = true;
							}
						}
					});
			}
		}

		/// <summary>
		/// A window whose HWND has not been created has a zero handle, so it never matches the
		/// foreground window.
		/// </summary>
		private bool IsActive(MainWindow wnd)
		{
			if (wnd == null)
				return false;

			return GetForegroundWindow() == new WindowInteropHelper(wnd).Handle;
		}

		/// <summary>
		/// True only when some MainWindow itself is the foreground window; an owned dialog in front
		/// counts as inactive.
		/// </summary>
		public bool GetIsApplicationActive()
		{
			foreach (var w in Application.Current.Windows.OfType<MainWindow>())
			{
				if (IsActive(w)) return true;
			}
			return false;
		}

		/// <summary>
		/// Acts only while the main grid fills the content slot. It asks the selected tab's layout
		/// to refresh its statistics.
		/// </summary>
		private void UpdateStatisticsLayout(UIElement currentElement)
		{
			if (currentElement == MainGrid)
			{
				if (tabHolder.SelectedItem == MainTab) { layoutMain.UpdateStatistics(true); }
				else if (tabHolder.SelectedItem == NorreriaTab) { layoutNorreria.UpdateStatistics(true); }
				else if (tabHolder.SelectedItem == SBTab) { layoutSB.UpdateStatistics(true); }
				else if (tabHolder.SelectedItem == FSTab)
				{
					if (layoutFS != null)
					{
						layoutFS.UpdateStatistics(true);
					}
				}
			}
		}

		/// <summary>
		/// Runs only while the window is foreground, visible and not minimized. In the standard
		/// mode it re-inserts the main grid and asks for filtering to start if filtering is marked
		/// stopped.
		/// </summary>
		private void UpdateStats()
		{
			if (GetIsApplicationActive() && this.IsVisible && this.WindowState != WindowState.Minimized)
			{
				var Current = LayoutChildrenOnMainGrid.Children[0];
				UpdateStatisticsLayout(Current);

				if (CheckCurrentUIMode() == MainWindowUIModes.Standart && Current == MainGrid)
				{
					setMainLayout();
					if (_stopFiltering)
					{
						Locator.ManagingControllersLocator.Instance.StartFilteringController.Query(this);
						_restartFiltering = true;
					}
				}
			}
		}

		private bool IsViewStandart() { return (CheckCurrentUIMode() == MainWindowUIModes.Standart); }
		//Обновление UI, ошибки т.п.
		private void setViewByAppStat()
		{
			//Стопорим случаи когда не только создались объекты окна, но еще и не отработал конструктор
			//Стопорим случаи когда по ошибке спрятали LayoutChildrenOnMainGrid
			if (LayoutChildrenOnMainGrid == null || LayoutChildrenOnMainGrid.Children == null || LayoutChildrenOnMainGrid.Children.Count <= 0) { return; }

			// The layout is swapped only when the mode differs from the shown view, so the 2.2 s
			// ticks don't rebuild it. Entering standard starts filtering if it is stopped;
			// entering activation, trial-expired or licence-expired stops it once.
			int newWindowUIMode = CheckCurrentUIMode();
			var Current = LayoutChildrenOnMainGrid.Children[0];

			if (newWindowUIMode == MainWindowUIModes.Standart && Current != MainGrid)
			{
				setMainLayout();
				if (_stopFiltering)
				{
					Locator.ManagingControllersLocator.Instance.StartFilteringController.Query(this);
					_restartFiltering = true;
				}
				return;
			}
			else if (newWindowUIMode == MainWindowUIModes.ServiceUnavailable && !(Current is LayoutServiceNotRunned))
			{
				// The not-running layout replaces the view only for Stopped or Paused. For other
				// states, such as StopPending, the current view stays.
				var ss = global::V.ServiceHelper.WindowsServiceStatus;
				if (ss == ServiceControllerStatus.Stopped ||
					ss == ServiceControllerStatus.Paused)
				{
					setLayoutServiceNotRunned();
				}
				return;
			}
			else if (newWindowUIMode == MainWindowUIModes.Activating && !(Current is LayoutActivating))
			{
				setLayoutActivating();

				if (_restartFiltering)
				{
					Locator.ManagingControllersLocator.Instance.StopFilteringController.Query(this);
					_stopFiltering = true;
					_restartFiltering = false;
				}
				return;
			}
			else if (newWindowUIMode == MainWindowUIModes.TrialExpired && !(Current is LayoutTrialExpired))
			{
				setLayoutTrialExpired();

				if (_restartFiltering)
				{
					Locator.ManagingControllersLocator.Instance.StopFilteringController.Query(this);
					_stopFiltering = true;
					_restartFiltering = false;
				}
				return;
			}
			else if (newWindowUIMode == MainWindowUIModes.LicenseExpired && !(Current is LayoutLicenseExpired))
			{
				setLayoutLicenseExpired();

				if (_restartFiltering)
				{
					Locator.ManagingControllersLocator.Instance.StopFilteringController.Query(this);
					_stopFiltering = true;
					_restartFiltering = false;
				}
				return;
			}
		}

		/// <summary>
		/// Re-reads activation settings from Constants, gives them to the main layout and refreshes
		/// the view. It then applies the one-shot hide-to-tray flag in the same way as
		/// InitMainWindowsOnApp.
		/// </summary>
		public void RefreshView()
		{
			_norreriaSettingsEA = Constants.GetNorreriaActivationSettings();

			if (layoutMain != null)
			{
				layoutMain.NorreriaActivationSettings = _norreriaSettingsEA;
			}

			RefreshWindowView();

			try
			{
				if ((bool)Application.Current.Resources[global::V.ci.blr()])
				{
					Application.Current.MainWindow.Hide();
					Application.Current.Resources[global::V.ci.blr()] = false;

					if (!_isTrayPopupWinLicShowning) ShowWinLicTrayPopup(); //Проверяем лицензию и показываем окошко
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Order of checks: a missing service, or one that is not running or starting, gives
		/// ServiceUnavailable. Status 200 gives Standart. No settings gives Activating. An expired
		/// licence gives TrialExpired or LicenseExpired. A missing licence gives Activating, or
		/// TrialExpired after a refusal. Anything else gives Standart.
		/// </summary>
		private int CheckCurrentUIMode()
		{
			if (!global::V.ServiceHelper.IsServiceExists())
				return MainWindowUIModes.ServiceUnavailable;

			if (!(global::V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.Running) ||
						global::V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.StartPending) ||
						global::V.ServiceHelper.WindowsServiceStatus.Equals(ServiceControllerStatus.ContinuePending)))
				return MainWindowUIModes.ServiceUnavailable;

			if (_serverAPIResponseCode != 200)
			{
				if (_norreriaSettingsEA == null)
				{
					// Only code 0 fires the request. ReqA(false) then sets -1, so the next 2.2 s
					// tick does not send another one.
					if (_serverAPIResponseCode == 0)
						ReqA(false);

					return MainWindowUIModes.Activating;
				}

				if (_norreriaSettingsEA.IsLicenseExpired)
				{
					// For example, LicenseId "42" gives TrialExpired and "150" gives
					// LicenseExpired.
					if (Convert.ToInt32(_norreriaSettingsEA.LicenseId) < 100)
						return MainWindowUIModes.TrialExpired;
					return MainWindowUIModes.LicenseExpired;
				}

				if (!_norreriaSettingsEA.IsLicensePresent)
				{
					if (_serverAPIResponseCode != ServerApiResponseCodes.FreeActivationNotPermittedAnymore)
						return MainWindowUIModes.Activating;

					return MainWindowUIModes.TrialExpired;
				}
			}

			return MainWindowUIModes.Standart;
		}

		/// <summary>
		/// Encodes the GDI+ bitmap as BMP in memory and decodes it into a frozen WPF image. Being
		/// frozen, the image can be used from any thread.
		/// </summary>
		private BitmapSource ToWpfBitmap(System.Drawing.Bitmap bitmap)
		{
			using (var stream = new System.IO.MemoryStream())
			{
				bitmap.Save(stream, ImageFormat.Bmp);
				stream.Position = 0;

				var result = new BitmapImage();
				result.BeginInit();
				// According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed."
				// Force the bitmap to load right now so we can dispose the stream.
				result.CacheOption = BitmapCacheOption.OnLoad;
				result.StreamSource = stream;
				result.EndInit();
				result.Freeze();
				return result;
			}
		}

		/// <summary>
		/// The activation request: the key of the licence file, empty for the free activation, and the screen size.
		/// </summary>
		/// <param name="periodic">true for the repeated check of a running app; otherwise the answer is awaited.</param>
		public void ReqA(bool periodic)
		{
			// A periodic check keeps the current code, so a running app stays in its view until
			// the answer arrives.
			if (!periodic)
			{
				_serverAPIResponseCode = -1;
			}

			var key = belmelio.settings.GlobalSettings.getInstance().GetLicense();
			// The screen size is in device-independent units truncated to int; a missing key is
			// sent as an empty string.
			Locator.ManagingControllersLocator.Instance.ActivationController.QueryActivation(this,
				string.IsNullOrEmpty(key) ? string.Empty : key.Trim(),
				(int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight);
		}

		/// <summary>
		/// The window as it is drawn now, as a bitmap.
		/// </summary>
		private System.Drawing.Bitmap renderToBmp()
		{
			// Renders the window at 96 dpi using its current size, then round-trips through BMP
			// encoding to get a System.Drawing.Bitmap.
			var target = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
			target.Render(this);
			var encoder = new BmpBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(target));
			using (var stream = new System.IO.MemoryStream())
			{
				encoder.Save(stream);
				using (var bitmap = new System.Drawing.Bitmap(stream))
				{
					// The copy no longer depends on the memory stream, which a GDI+ bitmap built
					// from a stream needs for its lifetime; the stream is disposed on return.
					return new System.Drawing.Bitmap(bitmap);
				}
			}
		}

		/// <summary>
		/// The background is built before the old child is removed, so a snapshot shows the
		/// previous view. The slot holds exactly one child, hence RemoveAt(0) then Add.
		/// </summary>
		private void setLayoutActivating()
		{
			var newLayout = new LayoutActivating();
			if (_IS_BACKGROUND_BLURED)
			{
				System.Drawing.Bitmap snapshot = renderToBmp();
				snapshot =

				GuiUtils.Blur(snapshot, 2);
				var imageSrc = ToWpfBitmap(snapshot);
				newLayout.Background = new ImageBrush(imageSrc);
			}
			else
			{
				newLayout.Background = Brushes.DimGray;
			}
			LayoutChildrenOnMainGrid.Children.RemoveAt(0);
			LayoutChildrenOnMainGrid.Children.Add(newLayout);
		}

		private void setLayoutServiceNotRunned()
		{
			if (CurrentStayOnPage == EventOnPage.CLOSE) // вдруг видны сообщения при закрытии приложения
				return;

			var newLayout = new LayoutServiceNotRunned();

			if (_IS_BACKGROUND_BLURED)
			{
				System.Drawing.Bitmap snapshot = renderToBmp();
				snapshot =

				GuiUtils.Blur(snapshot, 2);
				var imageSrc = ToWpfBitmap(snapshot);
				newLayout.Background = new ImageBrush(imageSrc);
			}
			else
			{
				newLayout.Background = Brushes.DimGray;
			}

			LayoutChildrenOnMainGrid.Children.RemoveAt(0);
			LayoutChildrenOnMainGrid.Children.Add(newLayout);
		}

		private void setLayoutTrialExpired()
		{
			var newLayout = new LayoutTrialExpired();

			if (_IS_BACKGROUND_BLURED)
			{
				System.Drawing.Bitmap snapshot = renderToBmp();
				snapshot =

				GuiUtils.Blur(snapshot, 2);
				var imageSrc = ToWpfBitmap(snapshot);
				newLayout.Background = new ImageBrush(imageSrc);
			}
			else
			{
				newLayout.Background = Brushes.DimGray;
			}

			LayoutChildrenOnMainGrid.Children.RemoveAt(0);
			LayoutChildrenOnMainGrid.Children.Add(newLayout);
		}

		private void setLayoutLicenseExpired()
		{
			var newLayout = new LayoutLicenseExpired();

			if (_IS_BACKGROUND_BLURED)
			{
				System.Drawing.Bitmap snapshot = renderToBmp();
				snapshot =

				GuiUtils.Blur(snapshot, 2);
				var imageSrc = ToWpfBitmap(snapshot);
				newLayout.Background = new ImageBrush(imageSrc);
			}
			else
			{
				newLayout.Background = Brushes.DimGray;
			}

			LayoutChildrenOnMainGrid.Children.RemoveAt(0);
			LayoutChildrenOnMainGrid.Children.Add(newLayout);
		}

		/// <summary>
		/// MainGrid is reused rather than recreated, so tab contents and selection survive layout
		/// swaps.
		/// </summary>
		private void setMainLayout()
		{
			LayoutChildrenOnMainGrid.Children.RemoveAt(0);
			LayoutChildrenOnMainGrid.Children.Add(MainGrid);
		}

		/// <summary>
		/// Maps the code to a resource key and looks it up. FindResource throws if the key is not
		/// found.
		/// </summary>
		private string getTextForResponseCode(int responseCode)
		{
			string resourcePath = ServerApiResponseCodes.getResourceKey(responseCode);
			return FindResource(resourcePath).ToString();
		}

		#region handlers for buttons
		private void btnSetupTray_Click(object sender, RoutedEventArgs e)
		{
			// Opens the update popup with empty texts without stealing focus, then closes the tray
			// popup.
			var popup = new WinUpdateTrayPopup(string.Empty, string.Empty);
			popup.ShowActivated = false;
			popup.Show();
			TaskBarIcon.TrayPopupResolved.IsOpen = false;
		}

		private void btnExit_Click(object sender, RoutedEventArgs e)
		{
			TaskBarIcon.TrayPopupResolved.IsOpen = false;
		}
		#endregion

		private void Window_Activated(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Byte-backed state values with explicit, non-contiguous numbers. CLOSE stays set once
		/// exit begins and silences the answer callbacks.
		/// </summary>
		private enum EventOnPage : byte
		{
			NONE = 0,
			ACTIVATION = 10,
			OPEN = 1,
			CLOSE = 2,
			UPDATES = 3,
			SETTINGS = 4,
			VIEW_ACTIVATION = 31,
		}
	}
}
