using System;
using System.Linq;

namespace belmelio.logic.Managing
{
    /// <summary>
    /// Interface that should be implemented by object which are placed in request to communication manager
    /// it provides functionality to process cases when server ansewer came OR when conncetion
    /// with server error OR the there is sbady in  response to client
    /// </summary>
    public interface IAnswerListener
    {
        /// <summary>
        /// callback that calls to handle cases when answer from server was received
        /// </summary>
        /// <param name="args"></param>
        void onAnswer(EventArgs args);

        /// <summary>
        /// callbeck to handle cases when there is nobody  to process answer from server
        /// </summary>
        void onEmptyResponse();

        /// <summary>
        /// callback to handle cases when there is no answer from server
        /// </summary>
        void onTimeout();
    }
}
