/*
 * Sends a registration request with a language, email, telephone, first name and last name, and
 * reports the reply to a listener. Query keeps the listener only through a weak reference and
 * passes the message to sendQuery. processResponse gets the reply with that reference and calls
 * onAnswer with EventArgs.Empty for an OKMessage. For a RegistrationMessage it calls onAnswer with
 * RegistrationEventArgs holding ServerResponseHttpStatus, and for anything else, a null reply
 * included, it calls onEmptyResponse.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Managing.ManagingEventArgs;
using System;

namespace belmelio.logic.Managing.Controllers
{
    /// <summary>
    /// Контроллер для обработки сообщений регистрации для управляющей программы
    /// </summary>
    public class RegistrationController : BaseController
    {
        /// <summary>
        /// Запрос регистрации в norreria
        /// </summary>
        public void Query(IAnswerListener listener, String language, String email, String telephone, String firstname, String lastname)
        {
            System.WeakReference<IAnswerListener> weakListener = new System.WeakReference<IAnswerListener>(listener);
            Messages.RegistrationMessage message_feedback = new RegistrationMessage(Direction.Request, language, email, telephone, firstname, lastname);
            sendQuery(message_feedback, weakListener, 15000);
        }

        /// <summary>
        /// Обработка регистрации в norreria
        /// </summary>
        public override void processResponse(Messages.Message responseMessage, WeakReference<IAnswerListener> listener)
        {
            if (responseMessage is Messages.OKMessage)
            {
                IAnswerListener target;
                // If the listener has already been collected, an OK or registration reply is
                // dropped silently instead of being turned into an empty response.
                if (listener != null && listener.TryGetTarget(out target))
                {
                    target.onAnswer(EventArgs.Empty);
                    return;
                }
            }
            else if (responseMessage is Messages.RegistrationMessage)
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    RegistrationEventArgs e = new RegistrationEventArgs();

                    // Only the HTTP status of the server's answer is forwarded; nothing else from
                    // the reply is copied to the listener.
                    e.ServerResponseHttpStatus = (responseMessage as Messages.RegistrationMessage).ServerResponseHttpStatus;
                    target.onAnswer(e);
                    return;
                }
            }
            else
            {
                IAnswerListener target;
                if (listener != null && listener.TryGetTarget(out target))
                {
                    target.onEmptyResponse();
                }
            }

        }
    }
}
