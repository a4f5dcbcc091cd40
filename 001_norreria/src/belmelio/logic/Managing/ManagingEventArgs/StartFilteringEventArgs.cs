/*
 * Carries one start-filtering flag; the constructor sets it to false, which is also the default
 * for a bool.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class StartFilteringEventArgs : EventArgs
    {
        public StartFilteringEventArgs()
        {
            IsStartingFiltering = false;
        }
        public bool IsStartingFiltering { get; set; }
    }
}
