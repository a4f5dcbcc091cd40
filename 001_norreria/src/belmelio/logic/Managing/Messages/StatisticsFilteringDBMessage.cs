/*
 * Carries statistics-filtering queries and their replies. A Select request writes a setting type
 * and a buffer size, and a Clear message writes only the setting type. A received Select message
 * is parsed by setting type into traffic totals, row counts, a table of URL rule rows, or a list
 * of blocked URLs with two counters each. Parsed results stay on the instance and are read through
 * the properties and the two getter methods, which return the field lists themselves rather than
 * copies.
 */
using belmelio.logic.Model.Enums;
using belmelio.utils.Converters;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace belmelio.logic.Managing.Messages
{
    /// <summary>
    /// One row of the accepted URL grid; the start and finish dates stay as the strings read from
    /// the stream.
    /// </summary>
    public class ClassTableDB
    {
        public string Url { get; set; }
        public string Rule { get; set; }
        public string Rule_Type { get; set; }
        public int Rule_Id { get; set; }
        public string StartDate { get; set; }
        public string FinishDate { get; set; }
    }

    public class StatisticsFilteringDBMessage : Message
    {
        /// <summary>
        /// Cleared and refilled only when an AcceptedUrlGrid reply reports at least one row.
        /// </summary>
        List<ClassTableDB> object_ClassTableDB = new List<ClassTableDB>();
        /// <summary>
        /// Each entry pairs a URL with a two-element array holding the two ULongs read for it, or
        /// two zeros when its count prefix is not 2.
        /// </summary>
        List<KeyValuePair<string, ulong[]>> object_List_Blocked = new List<KeyValuePair<string, ulong[]>>();

        /// <summary>
        /// Sent with a Select request and never set by LoadFromStream.
        /// </summary>
        public int OutSize { get; private set; }
        public short SettingType { get; private set; }
        public ulong TrafficResult { get; private set; }
        public ulong BlockResult { get; private set; }
        public int RowsCount { get; private set; }
        public int ThreatRowsCount { get; private set; }
        public List<ClassTableDB> GetTabsValueDB () => object_ClassTableDB;
        public List<KeyValuePair<string, ulong[]>> GetBlockedList () => object_List_Blocked;

        public override MessageTypes MessageType => MessageTypes.StatisticsFiltering;

        /// <summary>
        /// Builds a Clear message with SettingType 0.
        /// </summary>
        public StatisticsFilteringDBMessage(Direction dir) : base(ActionTypes.Clear, dir)
        {
            SettingType = 0;
        }
       
        public StatisticsFilteringDBMessage(Direction dir, GlobalSettingTypes settingType) : base(ActionTypes.Clear, dir)
        {
            SettingType = (short)settingType;
        }
        
        // for received
        public StatisticsFilteringDBMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
        {

        }
        // for requere
        public StatisticsFilteringDBMessage(GlobalSettingTypes settingType, int buff_size = 0) : base(ActionTypes.Select, Direction.Request)
        {
            // Request form: SaveToStream writes this setting type and OutSize after the base
            // header.
            SettingType = (short)settingType;
            OutSize = buff_size;
        }

        /// <summary>
        /// The base header is read first, and the body is parsed only for Select messages. A
        /// setting type that no case matches leaves nothing read after the type short.
        /// </summary>
        public override void LoadFromStream(Stream stream, IBinaryConverter converter)
        {
            base.LoadFromStream(stream, converter);
            if (ActionType == ActionTypes.Select)
            {
                SettingType = converter.GetShort(stream);

                switch (SettingType)
                {               
                    case (short)GlobalSettingTypes.AllTraffic:
                        {
                            // A count short comes before the totals, and the two ULongs are read
                            // only when it equals 2. Any other count leaves TrafficResult and
                            // BlockResult unchanged.
                            if (converter.GetShort(stream) == 2)
                            {
                                ulong trafRes = converter.GetULong(stream);
                                ulong blockRes = converter.GetULong(stream);
                                TrafficResult = trafRes;
                                BlockResult = blockRes;
                            }
                            break;
                        }

                    case (short)GlobalSettingTypes.AllTrafModel:
                        {
                            // Same rule as the traffic totals: both Ints are read only after a
                            // count of 2.
                            if (converter.GetShort(stream) == 2)
                            {
                                int rowsCount = converter.GetInt(stream);
                                int threatRowsCount = converter.GetInt(stream);
                                RowsCount = rowsCount;
                                ThreatRowsCount = threatRowsCount;
                            }
                            break;
                        }


                    case (short)GlobalSettingTypes.AcceptedUrlGrid:
                        {
                            // The row count here is an Int, unlike the Short count of the blocked
                            // grid. Zero or a negative value skips the loop and keeps the earlier
                            // rows.
                            int parce_rowCount = converter.GetInt(stream);
                            if (parce_rowCount > 0)
                            {
                                object_ClassTableDB.Clear();
                                for (int i = 0; i < parce_rowCount; i++)
                                {
                                    // The read order must match the sender: url, rule, rule type,
                                    // an Int id, then the start and finish strings.
                                    string parce_url = converter.GetString(stream);
                                    string parce_rule = converter.GetString(stream);
                                    string parce_ruleType = converter.GetString(stream);
                                    int parce_ruleID = converter.GetInt(stream);
                                    string parce_startDateTime = converter.GetString(stream);
                                    string parce_FinishDateTime = converter.GetString(stream);

                                    object_ClassTableDB.Add(new ClassTableDB()
                                    {
                                        Url = parce_url,
                                        Rule = parce_rule,
                                        Rule_Type = parce_ruleType,
                                        Rule_Id = parce_ruleID,
                                        StartDate = parce_startDateTime,
                                        FinishDate = parce_FinishDateTime
                                    });
                                }
                            }
                            break;
                        }
                    case (short)GlobalSettingTypes.BlockedTrafficGrid:
                        {
                            short parce_BlockedDictCount = converter.GetShort(stream);
                            if (parce_BlockedDictCount > 0)
                            {
                                object_List_Blocked.Clear();
                                for (short i = 0; i < parce_BlockedDictCount; i++)
                                {
                                    string array_URL = converter.GetString(stream);
                                    short arrayValues_Count = converter.GetShort(stream);

                                    ulong byte_parce_blocked = 0;
                                    ulong byte_blocked = 0;

                                    // Counters are read only when the count is exactly 2. For
                                    // example, a count of 0 consumes no ULongs and adds the entry
                                    // (url, [0, 0]).
                                    if (arrayValues_Count == 2)
                                    {
                                        byte_parce_blocked = converter.GetULong(stream);
                                        byte_blocked = converter.GetULong(stream);
                                    }

                                    object_List_Blocked.Add(new KeyValuePair<string, ulong []>(key: array_URL, value: new ulong[]{ byte_parce_blocked, byte_blocked }));
								}
                            }
                            break;
                        }
                }
            }
        }



        /// <summary>
        /// Select writes SettingType and then OutSize, and Clear writes only SettingType. Any other
        /// action writes just the base header.
        /// </summary>
        public override void SaveToStream(Stream stream, IBinaryConverter converter)
        {
            base.SaveToStream(stream, converter);
            if (ActionType == ActionTypes.Select)
            {
                converter.PutShort(stream, SettingType);
                converter.PutInt(stream, OutSize);
            }
            else if (ActionType == ActionTypes.Clear)
            {
                converter.PutShort(stream, SettingType);
            }
            
        }
    }
}
