/*
 * Sends an activation query that carries a key and two size values, then turns the reply into a
 * listener callback. The listener is held only through a weak reference, so a listener that has
 * already been collected gets no callback at all.
 */
using System;
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Managing.Messages;

namespace belmelio.logic.Managing.Controllers
{
  public class ActivationController : BaseController
  {
    public void QueryActivation(IAnswerListener listener, string key, int width, int height)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new ActivationMessage(Direction.Request, key)
			{
				Width = width,
				Height = height
			};
      sendQuery(requestMessage, listenerRef, 15000);
    }

    public override void processResponse(Message responseMessage, WeakReference<IAnswerListener> listener)
    {
      IAnswerListener l;
      // There are three outcomes: an OKMessage gives onAnswer with empty args, an
      // ActivationMessage gives onAnswer with its HTTP status copied into ActivationEventArgs, and
      // any other message type gives onEmptyResponse.
      if (responseMessage is OKMessage)
      {
        if (listener != null && listener.TryGetTarget(out l))
        {
          l.onAnswer(EventArgs.Empty);
          return;
        }
      }
      else if(responseMessage is ActivationMessage)
      {
        
        if (listener != null && listener.TryGetTarget(out l))
        {
          ActivationEventArgs args = new ActivationEventArgs();
          args.ServerResponseHttpStatus = ((ActivationMessage)responseMessage).ServerResponseHttpStatus;
          l.onAnswer(args);
          return;
        }
      }
      else if (listener != null && listener.TryGetTarget(out l))
      {
        l.onEmptyResponse();
      }
    }
  }
}
