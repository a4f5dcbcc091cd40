/*
 * Delivers a map of double keys to double values to listeners.
 */
using System;
using System.Collections.Generic;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class UpdatesListEventArgs : EventArgs
    {
        public Dictionary<double, double> Data;
    }
}
