/*
 * Builds exception-domain requests as DomainMessage values and reports the replies to the caller's
 * listener. Each query wraps the listener in a weak reference before sending, so the controller
 * never keeps it alive. When a reply arrives, processResponse copies the domain list and the
 * Update flag into DomainEventArgs and hands them to onAnswer.
 */
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Managing.Messages;
using belmelio.logic.Model.ModelView;
using System;

namespace belmelio.logic.Managing.Controllers
{
  public class DomainsController : BaseController
  {
    public void QueryLoadExceptionDomains(IAnswerListener listener)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new DomainMessage(ActionTypes.Select, Direction.Request);
      sendQuery(requestMessage, listenerRef, 15000);
    }

    /// <summary>
    /// One insert overload passes raw fields to DomainMessage's three-argument constructor; the
    /// other sends a whole DomainModel with ActionTypes.Insert.
    /// </summary>
    public void QueryInsertExceptionDomain(IAnswerListener listener, string source, string domainName, int otherParam)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new DomainMessage(source, domainName, otherParam);
      sendQuery(requestMessage, listenerRef, 15000);
    }

    public void QueryInsertExceptionDomain(IAnswerListener listener, DomainModel model)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new DomainMessage(ActionTypes.Insert, model);
      sendQuery(requestMessage, listenerRef, 15000);
    }

    public void QueryRemoveExceptionDomain(IAnswerListener listener, DomainModel model)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new DomainMessage(ActionTypes.Delete, model);
      sendQuery(requestMessage, listenerRef, 15000);
    }

    public void QueryClearExceptionDomains(IAnswerListener listener)
    {
      var listenerRef = new WeakReference<IAnswerListener>(listener);
      var requestMessage = new DomainMessage(ActionTypes.Clear, Direction.Request);
      sendQuery(requestMessage, listenerRef, 15000);
    }

    public override void processResponse(Message responseMessage, WeakReference<IAnswerListener> listener)
    {
      IAnswerListener l;
      // Only DomainMessage replies produce a callback. An OKMessage, any other type, or a
      // collected listener is dropped without calling onEmptyResponse.
      if (responseMessage is DomainMessage)
      {
        if (listener != null && listener.TryGetTarget(out l))
        {
          var eventArgs = new DomainEventArgs();
          eventArgs.Update = ((DomainMessage)responseMessage).Update;
          eventArgs.DomainModelArray = ((DomainMessage) responseMessage).DomainModelArray;
          l.onAnswer(eventArgs);
        }
      }
    }
  }
}
