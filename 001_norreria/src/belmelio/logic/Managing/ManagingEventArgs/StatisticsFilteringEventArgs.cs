/*
 * Groups filtering statistics for listeners: a setting type, traffic and block totals, two row
 * counts, ClassTableDB rows, and string keys paired with arrays of unsigned counts.
 */
using belmelio.logic.Managing.Messages;
using belmelio.logic.Model.Enums;
using System;
using System.Collections.Generic;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class StatisticsFilteringEventArgs : EventArgs
    {
       public short SettingType { get; set; }

        public ulong TrafficResult { get; set; }
        public ulong BlockResult { get; set; }
        public int RowsCount { get; set; }
        public int ThreatRowsCount { get; set; }
        public List<ClassTableDB> ValueTabDB { get; set; }

        public List<KeyValuePair<string, ulong []>> ValueTableBlocked { get; set; }
        
    }
}
