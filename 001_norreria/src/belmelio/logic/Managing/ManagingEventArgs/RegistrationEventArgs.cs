/*
 * Event data that passes a registration reply's HTTP status and text to listeners.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class RegistrationEventArgs : EventArgs
    {
        public int ServerResponseHttpStatus { get; set; }
        public string Text { get; set; }
    }
}
