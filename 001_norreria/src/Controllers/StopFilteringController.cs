/*
 * Sends a stop-filtering request and calls the listener with EventArgs.Empty when the reply is an
 * OKMessage. The listener is kept only through a weak reference. A reply of any other type, a null
 * reply or an already collected listener leads to no callback, so the caller cannot tell a failure
 * from silence.
 */
using belmelio.logic.Managing.Messages;
using System;

namespace belmelio.logic.Managing.Controllers
{
    public class StopFilteringController : BaseController
    {
        /// <summary>
        /// Запрос завершения фильтрации веб-трафика
        /// </summary>
        public void Query(IAnswerListener listener)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.StopFilteringMessage message = new StopFilteringMessage(Direction.Request);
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
                    target.onAnswer(EventArgs.Empty);
                    return;
                }
            }
        }
    }
}
