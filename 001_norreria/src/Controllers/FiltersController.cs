/*
 * Builds filter requests and delivers their replies to a listener: toggling one filter's status,
 * loading filters, and starting or stopping filter updates. Every query method wraps the listener
 * in a weak reference. It then fills a FiltersMessage through the constructor overload that
 * matches the request and passes it to sendQuery with the same 15000 argument. processResponse
 * receives the reply with that reference. An OKMessage yields EventArgs.Empty, and a
 * FiltersMessage is copied into FiltersEventArgs. Any other reply, null included, produces no
 * callback at all.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Model.ModelView;
using System;
using System.Collections.Generic;


namespace belmelio.logic.Managing.Controllers
{
    /// <summary>
    /// Контроллер для обработки сообщений о фильтрах для управляющей программы
    /// </summary>
    public class FiltersController : BaseController
    {
        /// <summary>
        /// Запрос изменения статуса фильтра
        /// </summary>
        public void QueryToggleStatus(IAnswerListener listener, Int32 id, bool status)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.FiltersMessage message_filter = new FiltersMessage(ActionTypes.toggleStatus, Direction.Request);
           
            // The toggle request names its target by FilterID and carries the wanted state in
            // ToggleStatus; both are set after construction because the constructor used here
            // takes only the action type and the direction.
            message_filter.FilterID = id;
            message_filter.ToggleStatus = status;
            sendQuery(message_filter, weakListener, 15000);
        }
        //Запрос загрузки фильтров
        public void QueryLoadFilters(IAnswerListener listener, bool updateView, FilterModelParts parts)
        {
           
            WeakReference<IAnswerListener> weakListener = new WeakReference<IAnswerListener>(listener);
            // Unlike the overload below, no filter models are passed in; only the updateView flag
            // and the requested parts go into the message.
            Messages.FiltersMessage message_filter = new FiltersMessage(updateView, parts);
          
            sendQuery(message_filter, weakListener, 15000);
        }

        //Запрос загрузки фильтров по списку моделей
        public void QueryLoadFilters(IAnswerListener listener, List<FilterModel> filterModelList, FilterModelParts parts)
        {

            WeakReference<IAnswerListener> weakListener = new WeakReference<IAnswerListener>(listener);
            Messages.FiltersMessage message_filter = new FiltersMessage(filterModelList, parts);

            sendQuery(message_filter, weakListener, 15000);
        }

        /// <summary>
        /// Запрос запуска обновления фильтров
        /// </summary>
        public void QueryStartUpdateFilters(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            // Start and stop differ only in the bool given to the one-argument FiltersMessage
            // constructor: true here, false in QueryStopUpdateFilters.
            Messages.FiltersMessage message_filter = new FiltersMessage(true);
            sendQuery(message_filter, weakListener, 15000);
        }
        /// <summary>
        /// Запрос остановки обновления фильтров
        /// </summary>
        public void QueryStopUpdateFilters(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.FiltersMessage message_filter = new FiltersMessage(false);
            sendQuery(message_filter, weakListener, 15000);
        }

        /// <summary>
        /// Обработка ответа на запросы по фильтрам
        /// </summary>
        public override void processResponse(Messages.Message responseMessage, WeakReference<IAnswerListener> listener)
        {
            if (responseMessage is Messages.OKMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    target.onAnswer(EventArgs.Empty);
                    return;
                }
            }
            else if (responseMessage is Messages.FiltersMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    FiltersEventArgs e = new FiltersEventArgs();

                    // The reply's filter array, view-update flag, update action and parts are
                    // copied as they are. There is no early return in this branch, which changes
                    // nothing because no code follows it.
                    e.FiltersList = (responseMessage as Messages.FiltersMessage).FilterModelArray;
                    e.UpdateView = (responseMessage as Messages.FiltersMessage).UpdateView;
                    e.UpdateAction = (responseMessage as Messages.FiltersMessage).UpdateAction;
                    e.Parts = (responseMessage as Messages.FiltersMessage).Parts;

                    target.onAnswer(e);
                }
            }
        }
    }

}
