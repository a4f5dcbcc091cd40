using System;
using System.Linq;
using System.ServiceProcess;

namespace V
{
    class ServiceHelper
    {
        private static object syncRoot = new object();
        private static string serviceName = ci.bds();
        private static readonly TimeSpan waitTimeout = new TimeSpan(0, 0, 5000);
        private static ServiceController serviceController = new ServiceController(serviceName);

        /// <summary>
        /// Ждём пока сервис не остановится или не запустится.
        /// </summary>
        public static bool WaitForServiceStatus(ServiceControllerStatus status)
        {
            try
            {
                serviceController.WaitForStatus(status, waitTimeout);
                return true;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Проверяем, установлен ли наш сервис
        /// </summary>
        public static bool IsServiceExists()
        {
            return ServiceController.GetServices().Any(x => x.ServiceName.Equals(serviceName));
        }

        public static ServiceControllerStatus? WindowsServiceStatus
        {
            get
            {
                lock (syncRoot)
                {
                    try
                    {
                        if (serviceController != null)
                        {
                            serviceController.Refresh();
                            return serviceController.Status;
                        }
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Останавливаем сервис
        /// </summary>
        public static void WinServiceStop()
        {
            if (serviceController.Status.Equals(ServiceControllerStatus.Running))
            {
                serviceController.Stop();
            }
        }
    }
}
