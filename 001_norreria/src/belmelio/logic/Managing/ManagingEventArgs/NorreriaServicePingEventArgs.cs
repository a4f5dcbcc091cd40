/*
 * Delivers a single short value named ServicePing to listeners.
 */
using System;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class NorreriaServicePingEventArgs : EventArgs
    {

        public short ServicePing { get; set; }
    }
}
