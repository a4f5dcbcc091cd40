using System;
using System.Linq;
using System.ServiceProcess;

namespace V
{
    class ServiceHelper
    {
        private static object syncRoot = new object();
        private static string serviceName = ci.bds();
        private static readonly TimeSpan waitTimeout = TimeSpan.FromMilliseconds(5000);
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
            ServiceController[] services = ServiceController.GetServices();
            try
            {
                return services.Any(x => x.ServiceName.Equals(serviceName));
            }
            finally
            {
                foreach (ServiceController service in services)
                    service.Dispose();
            }
        }

        /// <summary>
        /// Статус сервиса; присвоение Running запускает сервис.
        /// </summary>
        public static ServiceControllerStatus? WindowsServiceStatus
        {
            set
            {
                if (value == ServiceControllerStatus.Running)
                {
                    serviceController.Start();
                }
            }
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
        /// Текст статуса сервиса для заголовка окна
        /// </summary>
        public static string WinServiceControllerStatusStr(ServiceControllerStatus? status)
        {
            return status.HasValue ? status.Value.ToString() : string.Empty;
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
