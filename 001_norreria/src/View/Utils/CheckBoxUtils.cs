using System.Windows;
using System.Windows.Controls;

namespace norreria.View.Utils {
    /// <summary>
    /// Helper class that determines if a check box should be toggled if
    /// click by user
    /// </summary>
    public static class CheckBoxUtils {
        public static bool IsToggleable(object sender, RoutedEventArgs e = null) {

            if (e == null) {
                return IsCheckBoxEnabled(sender).Value;
            }
            else {
                if (e.OriginalSource is OriginalSourceArgument arg && arg.ByUser) {
                    if (!IsCheckBoxEnabled(sender).Value) return false;
                }
                return true;
            }
        }

        private static bool? IsCheckBoxEnabled(object sender) {
            CheckBox cb = sender as CheckBox;
            return cb != null ? cb.IsEnabled : (bool?)null;
        }

        /// <summary>
        /// Enables or disables the check box (disabled while its change waits for the service).
        /// </summary>
        public static void ToggleCheckBox(object sender, bool enabled) {
            CheckBox cb = sender as CheckBox;
            if (cb != null) {
                cb.IsEnabled = enabled;
            }
        }

        /// <summary>
        /// Checks an unchecked check box and unchecks a checked one.
        /// </summary>
        public static void ToggleCheckBox(CheckBox cb) {
            cb.IsChecked = cb.IsChecked != true;
        }

        public static int GetNext3State(int current, bool canFilter) {
            switch (current)
            {
                case -1:
                    return 0;
                case 0:
                    return canFilter ? 1 : -1;
                case 1:
                    return -1;
                default:
                    return -1;
            }
        }
    }
}
