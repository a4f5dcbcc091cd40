using System.Linq;

namespace norreria.View.Utils {
    /// <summary>
    /// Class which returns if the CheckBox was
    /// changed by the user or programmatically
    /// from the event argument
    /// </summary>
    public class OriginalSourceArgument {
        public bool ByUser { set; get; }
    }

}
