using System.ServiceProcess;
using System.Threading;
using System.Windows;
using norreria.Updating;
using Newtonsoft.Json;

namespace V
{
    class AppUpdateChecker
    {
        private static System.Threading.Timer timer;
        private static readonly double checkInterval = System.TimeSpan.FromHours(norreria.Logic.Constants.NotifyAppUpdateHoursTimeout).TotalMilliseconds;
        private static bool isRunning;

        /// <summary>
        /// Запуск
        /// </summary>
        public static void Start()
        {
            timer = new System.Threading.Timer(AppUpdateLoaderCallback, null, (long) checkInterval, Timeout.Infinite);
            isRunning = true;
        }

        private static void AppUpdateLoaderCallback(object state)
        {
            if (AppUpdater.Check())
            {
                Application.Current.Dispatcher.Invoke(() => { AppUpdater.Notify(); });
            }

            //Обновляем таймер
            try
            {
                timer.Change((long) checkInterval, Timeout.Infinite);
            }
            catch
            {
                //Если поймали exception - выходим из метода, так как он был остановлен в Stop()
            }
        }

        /// <summary>
        /// Остановка
        /// </summary>
        public static void Stop()
        {
            if (isRunning)
            {
                timer.Change(-1, 0);
                timer.Dispose();
                isRunning = false;
            }
        }
    }
}
