/*
 * Sends a feedback request built from an email, a language, a subject and a message text, and
 * turns the reply into a callback on the caller's listener. Query wraps the listener in a weak
 * reference and hands the message to sendQuery from BaseController. The reply later reaches
 * processResponse together with that same reference, and processResponse picks the callback by the
 * reply's message type.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.ManagingEventArgs;
using System;

namespace belmelio.logic.Managing.Controllers
{
    /// <summary>
    /// Контроллер для обработки сообщений обратной связи для управляющей программы
    /// </summary>
    public class FeedbackController : BaseController
    {
        /// <summary>
        /// Запрашивает сообщение обратной связи
        /// </summary>
        public void Query(IAnswerListener listener, String email, String language, String subject, String message)
        {
            // Only a weak reference is kept, so a pending request does not keep the listener
            // alive; if the listener has been collected by the time a reply comes, no callback is
            // made.
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.FeedbackMessage message_feedback = new FeedbackMessage(Direction.Request, email, language, subject, message);
            sendQuery(message_feedback, weakListener, 15000);
        }

        /// <summary>
        /// Обработка ответа на запрос обратной связи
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
            else if (responseMessage is Messages.FeedbackMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    FeedbackEventArgs e = new FeedbackEventArgs();

                    e.ServerResponseHttpStatus = (responseMessage as Messages.FeedbackMessage).ServerResponseHttpStatus;
                    target.onAnswer(e);
                    return;
                }
            }
            else
            {
                // Any other reply type is reported as an empty response, and so is a null reply,
                // because a null reference fails every is test above.
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    target.onEmptyResponse();
                }
            }

        }
    }
}
