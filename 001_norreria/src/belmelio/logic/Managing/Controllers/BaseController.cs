/*
 * Sends a request through the ManagingClient singleton on a background task and races it against a
 * delay. The result goes to a weakly held listener: a non-null response goes to the subclass's
 * processResponse, and a null one goes to onEmptyResponse. If the delay finishes first, the
 * listener gets onTimeout. A flag shared by the two paths makes a response that arrives after the
 * timeout be dropped.
 */
using belmelio.logic.Managing.Messages;
using System;
using System.Threading.Tasks;

namespace belmelio.logic.Managing.Controllers
{
    using belmelio.logic.Managing.Client;

    public abstract class BaseController
    {
        public abstract void processResponse(Message responseMessage, WeakReference<IAnswerListener> listener);

        protected async void sendQuery(Message requestMessage, WeakReference<IAnswerListener> listener, int timeoutMs = 15000)
        {
            bool timeOutReached = false;
            var requestTask = new Task(() =>
            {
                Message response = ManagingClient.Instance.Request(requestMessage);

                // The awaiting code sets this flag once the delay wins, so a late response is
                // discarded rather than reported after onTimeout.
                if (timeOutReached)
                    return;

                if (response != null)
                    processResponse(response, listener);
                else
                {
                    IAnswerListener truelistener;
                    if (listener != null && listener.TryGetTarget(out truelistener))
                        new Task(() => truelistener.onEmptyResponse()).Start();
                }
            });
            requestTask.Start();

            // With the default 15000 ms, a request still running after 15 seconds is treated as
            // timed out.
            if (await Task.WhenAny(requestTask, Task.Delay(TimeSpan.FromMilliseconds(timeoutMs))) != requestTask)
            {
                timeOutReached = true;
                IAnswerListener truelistener;
                if (listener != null && listener.TryGetTarget(out truelistener))
                    new Task(() => truelistener.onTimeout()).Start();
            }
        }
    }
}
