using belmelio.logic.Managing.Messages;

namespace belmelio.logic.Json
{
    /// <summary>
    /// A row of the filtering statistics as the table shows it: the view of ClassTableDB.
    /// </summary>
    public class ClassTable
    {
        public string Url { get; set; }
        public string Rule { get; set; }

        public static ClassTable From(ClassTableDB row)
        {
            return new ClassTable { Url = row.Url, Rule = row.Rule };
        }
    }
}
