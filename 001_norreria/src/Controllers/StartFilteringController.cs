/*
 * Sends a start-filtering request. On an OKMessage reply it tells the listener that filtering
 * started, through StartFilteringEventArgs with IsStartingFiltering set to true. The listener is
 * held weakly, and any other reply, null included, produces no callback at all.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.ManagingEventArgs;
using System;

namespace belmelio.logic.Managing.Controllers
{
    public class StartFilteringController : BaseController
    {
        /// <summary>
        /// Запрос старта фильтрации
        /// </summary>
        public void Query(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.StartFilteringMessage message = new StartFilteringMessage(Direction.Request);
            sendQuery(message, weakListener, 15000);
        }

        /// <summary>
        /// Обработка ответа на запрос
        /// </summary>
        public override void processResponse(Messages.Message responseMessage, WeakReference<IAnswerListener> listener)
        {
            if (responseMessage is Messages.OKMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    StartFilteringEventArgs e = new StartFilteringEventArgs();
                    // The flag is always true because this branch runs only on an OK reply; no
                    // branch ever reports false.
                    e.IsStartingFiltering = true;
                    target.onAnswer(e);
                    return;
                }
            }
        }
    }
}
