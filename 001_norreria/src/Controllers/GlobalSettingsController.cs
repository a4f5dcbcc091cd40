/*
 * Sends requests for global settings, the interface language, version and activation data, a
 * service ping and filtering statistics, and converts each reply into a typed event-argument
 * object for the caller's listener. Each query wraps the listener in a weak reference and hands
 * one message to sendQuery with the same 15000 argument. The reply comes back through
 * processResponse with that reference, and processResponse dispatches on the reply's runtime type.
 * The listener can therefore tell answers apart only by the event-argument type it receives.
 * Replies of an unrecognised type, or a null reply, are reported through onEmptyResponse.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.Enums;
using System;
using System.Linq;
using System.Net.Sockets;

namespace belmelio.logic.Managing.Controllers
{
    /// <summary>
    /// Groups several unrelated request kinds behind one processResponse; the class holds no
    /// fields, so nothing is kept between calls.
    /// </summary>
    public class GlobalSettingsController  : BaseController
    {
        /// <summary>
        /// Запрос изменения глобальной настройки
        /// </summary>
        /// <param name="settingType">Тип настройки</param>
        /// <param name="settingValue">Новое значение настройки</param>
        public void QuerySetSetting(IAnswerListener listener, GlobalSettingTypes settingType, bool settingValue)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            // The two-argument constructor carries one setting change, while QueryLoadSettings
            // uses the parameterless constructor. A GlobalSettingMessage reply is unpacked below
            // into Settings and Language.
            Messages.GlobalSettingMessage message_setting = new GlobalSettingMessage(settingType, settingValue);
            sendQuery(message_setting, weakListener, 15000);
        }
        public void QueryLoadSettings(IAnswerListener listener)
        {
 
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.GlobalSettingMessage message_setting = new GlobalSettingMessage();
            sendQuery(message_setting, weakListener, 15000);
        }
        public void QueryLang(IAnswerListener listener, string langSet)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            // The language string is passed through unchanged; it is not checked against any list
            // of supported languages here.
            Messages.GlobalLanguagMessage message_setting = new GlobalLanguagMessage(Direction.Request, langSet);
            sendQuery(message_setting, weakListener, 15000);
        }
        public void QueryVersionAndDate(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.NorreriaVersionAndDate message_setting = new NorreriaVersionAndDate(Direction.Request);
            sendQuery(message_setting, weakListener, 15000);
        }

        public void QueryServicePing(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.NorreriaServicePing message_setting = new NorreriaServicePing(Direction.Request);
            sendQuery(message_setting, weakListener, 15000);
        }

        public void QueryStatisticsFilteringClear(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            // The two clear requests differ only in their arguments: this one uses the
            // direction-only constructor, and QueryStatisticsMainClear passes the same direction
            // plus GlobalSettingTypes.AdLocker.
            Messages.StatisticsFilteringDBMessage message_ = new StatisticsFilteringDBMessage(Direction.Request);
            sendQuery(message_, weakListener, 15000);
        }

        public void QueryStatisticsMainClear(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.StatisticsFilteringDBMessage message_ = new StatisticsFilteringDBMessage(Direction.Request, GlobalSettingTypes.AdLocker);
            sendQuery(message_, weakListener, 15000);
        }

        public void QueryStatisticsFiltering(IAnswerListener listener, int buff_size)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            // Statistics for the Http setting type are requested with the caller's buff_size,
            // whereas QueryStatisticsFilteringNorreRia always passes 0 as the second argument.
            Messages.StatisticsFilteringDBMessage message_ = new StatisticsFilteringDBMessage(GlobalSettingTypes.Http, buff_size);
            sendQuery(message_, weakListener, 15000);
        }

        public void QueryStatisticsFilteringNorreRia(IAnswerListener listener, GlobalSettingTypes _type)
        {
            // Only AdLocker, Safebrowsing and HTTPSFiltering are accepted. For any other type no
            // request is sent and the listener is never called, so a caller waiting for a reply
            // gets none.
            if (_type == GlobalSettingTypes.AdLocker
                || _type == GlobalSettingTypes.Safebrowsing
                || _type == GlobalSettingTypes.HTTPSFiltering)
            {
                System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
                Messages.StatisticsFilteringDBMessage message_ = new StatisticsFilteringDBMessage(_type, 0);
                sendQuery(message_, weakListener, 15000);
            }
        }

        /// <summary>
        /// Обработка ответа на запросы глобальных настроек, версии и статистики
        /// </summary>
        public override void processResponse(Messages.Message responseMessage, WeakReference<IAnswerListener> listener)
        {
            if (responseMessage is Messages.OKMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    // An OK reply carries no data, so the listener gets EventArgs.Empty and must
                    // know from its own request what succeeded.
                    target.onAnswer(EventArgs.Empty);
                    return;
                }
            }
            else if (responseMessage is Messages.GlobalSettingMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    SettingsEventArgs e = new SettingsEventArgs();

                    e.Settings = (responseMessage as Messages.GlobalSettingMessage).Settings;
                    e.Language = (responseMessage as Messages.GlobalSettingMessage).Language;
                    target.onAnswer(e);
                    return;
                }
            }
            else if (responseMessage is Messages.NorreriaVersionAndDate)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    // Every version, date and license field of the reply goes into one
                    // event-argument object, so a single QueryVersionAndDate answer carries both
                    // release data and license state (IsLicensePresent, IsLicenseExpired).
                    NorreriaActivationSettingsEventArgs e = new NorreriaActivationSettingsEventArgs();

                    e.DateActivation = (responseMessage as Messages.NorreriaVersionAndDate).DateActivation;
                    e.LicenseId = (responseMessage as Messages.NorreriaVersionAndDate).LicenseId;
                    e.VersionActivation =(responseMessage as Messages.NorreriaVersionAndDate).VersionActivation;
                    e.VersionNorreria =(responseMessage as Messages.NorreriaVersionAndDate).VersionNorreria;
                    e.DateReleaseNorreria = (responseMessage as Messages.NorreriaVersionAndDate).DateReleaseNorreria;
                    e.IsLicensePresent = (responseMessage as Messages.NorreriaVersionAndDate).IsLicensePresent;
                    e.IsLicenseExpired = (responseMessage as Messages.NorreriaVersionAndDate).IsLicenseExpired;

                    target.onAnswer(e);
                    return;
                }
            }
            else if (responseMessage is Messages.StatisticsFilteringDBMessage)
            {
                IAnswerListener target;
                // A statistics reply reaches the listener only when its ActionType is Select. With
                // any other action type this branch ends with neither a callback nor an
                // empty-response call.
                if (responseMessage.ActionType == Messages.ActionTypes.Select)
                {
                    if (listener != null && listener.TryGetTarget(out target))
                    {
                        StatisticsFilteringEventArgs e = new StatisticsFilteringEventArgs();

                        // The per-tab values and the blocked list come from the reply's
                        // GetTabsValueDB and GetBlockedList methods, while the counts and results
                        // are copied from its properties.
                        e.ValueTabDB = (responseMessage as Messages.StatisticsFilteringDBMessage).GetTabsValueDB();
                        e.SettingType = (responseMessage as Messages.StatisticsFilteringDBMessage).SettingType;
                        e.RowsCount = (responseMessage as Messages.StatisticsFilteringDBMessage).RowsCount;
                        e.ThreatRowsCount = (responseMessage as Messages.StatisticsFilteringDBMessage).ThreatRowsCount;
                        e.BlockResult = (responseMessage as Messages.StatisticsFilteringDBMessage).BlockResult;
                        e.TrafficResult = (responseMessage as Messages.StatisticsFilteringDBMessage).TrafficResult;

                        e.ValueTableBlocked = (responseMessage as Messages.StatisticsFilteringDBMessage).GetBlockedList();

                        target.onAnswer(e);
                        return;
                    }
                }
                
            }
            else if (responseMessage is Messages.NorreriaServicePing)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    NorreriaServicePingEventArgs e = new NorreriaServicePingEventArgs();
                    // The service status is exposed to the listener as ServicePing, taken from the
                    // reply's StatusWinService.
                    e.ServicePing = (responseMessage as Messages.NorreriaServicePing).StatusWinService;
                    target.onAnswer(e);
                    return;
                }
            }
            else
            {
                // Reached for any reply type not handled above, including a null reply, because a
                // null reference fails every is test.
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    target.onEmptyResponse();
                }
            }
        }
    }
    
}
