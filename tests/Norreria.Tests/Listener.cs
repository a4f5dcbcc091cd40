using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using belmelio.logic.Managing;

namespace Norreria.Tests
{
    /// <summary>
    /// An IAnswerListener that records what the controllers hand back.
    /// </summary>
    class Listener : IAnswerListener
    {
        private readonly List<EventArgs> answers = new List<EventArgs>();
        private readonly SemaphoreSlim signal = new SemaphoreSlim(0);
        public int EmptyResponses;

        public void onAnswer(EventArgs args)
        {
            lock (answers) answers.Add(args);
            signal.Release();
        }

        public void onEmptyResponse()
        {
            Interlocked.Increment(ref EmptyResponses);
            signal.Release();
        }

        public void onTimeout()
        {
            signal.Release();
        }

        /// <summary>Waits for the next callback and returns the answer it carried (null for an empty response).</summary>
        public EventArgs Next()
        {
            if (!signal.Wait(TimeSpan.FromSeconds(20)))
                throw new TimeoutException("no answer from the controller");
            lock (answers) return answers.Count > 0 ? answers[answers.Count - 1] : null;
        }

        public T Next<T>() where T : EventArgs
        {
            var args = Next();
            Assert.IsType<T>(args);
            return (T)args;
        }
    }
}
