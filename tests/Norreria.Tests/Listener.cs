using System;
using System.Collections.Concurrent;
using System.Threading;
using belmelio.logic.Managing;
using Xunit;

namespace Norreria.Tests
{
    /// <summary>
    /// An IAnswerListener that records what the controllers hand back, in order.
    /// An empty response or a timeout is recorded as null.
    /// </summary>
    class Listener : IAnswerListener
    {
        private readonly BlockingCollection<EventArgs> answers = new BlockingCollection<EventArgs>();
        public int EmptyResponses;

        public void onAnswer(EventArgs args)
        {
            answers.Add(args);
        }

        public void onEmptyResponse()
        {
            Interlocked.Increment(ref EmptyResponses);
            answers.Add(null);
        }

        public void onTimeout()
        {
            answers.Add(null);
        }

        /// <summary>Waits for the next callback and returns what it carried.</summary>
        public EventArgs Next()
        {
            if (!answers.TryTake(out var args, TimeSpan.FromSeconds(20)))
                throw new TimeoutException("no answer from the controller");
            return args;
        }

        public T Next<T>() where T : EventArgs
        {
            return Assert.IsType<T>(Next());
        }
    }
}
