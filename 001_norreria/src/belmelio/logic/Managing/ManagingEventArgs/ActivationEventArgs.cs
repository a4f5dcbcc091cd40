/*
 * Event data that passes an activation reply's HTTP status and text to listeners.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class ActivationEventArgs : EventArgs
    {
        public int ServerResponseHttpStatus { get; set; }
        public string Text { get; set; }
    }
}
