using System.Windows;
using belmelio.logic.Model.Enums;

namespace V
{
    class ResourceStrings
    {
        /// <summary>
        /// Получить строковое значение по идентификатору из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetNameById(int id)
        {
            try
            {
                return Application.Current.FindResource(V.ci.bdr() + id) as string;
            }
            catch
            {
                return V.ci.bdq();
            }
        }

        /// <summary>
        /// Получить строковое значение типа угрозы по идентификатору из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetThreatTypeById(int id)
        {
            try
            {
                return Application.Current.FindResource(V.ci.bdp() + id) as string;
            }
            catch
            {
                return V.ci.bdq();
            }
        }

        /// <summary>
        /// Получить описание угрозы по идентификатору из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetDescriptionById(int id)
        {
            try
            {
                return Application.Current.FindResource(V.ci.bdj() + id) as string;
            }
            catch
            {
                return V.ci.bdk();
            }
        }

        /// <summary>
        /// Получить строковое значение категории программы по идентификатору из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetAppCategoryName(AppCategoryId id)
        {

            try
            {
                return Application.Current.FindResource(V.ci.bdh() + (int) id) as string;
            }
            catch
            {
                return V.ci.bdi();
            }
        }

        /// <summary>
        /// Получить статус запуска программы по его коду из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetStatusStringByStatusValue(int status)
        {

            try
            {
                return Application.Current.FindResource(V.ci.bdg() + status) as string;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Получить строковое значение по ключу из словоря ресурсов
        /// </summary>
        /// <see cref="string"/>
        public static string GetValueByKey(string key)
        {

            try
            {
                return Application.Current.FindResource(key) as string;
            }
            catch
            {
                return null;
            }
        }
    }
}
