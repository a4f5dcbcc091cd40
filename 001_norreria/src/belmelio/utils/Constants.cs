using belmelio.logic.Model.Enums;

namespace belmelio.utils
{
    public static class Constants
    {
        // keys of resources that the views look up
        public const string RES_MENU_CONTEXT_CLEAR_STATISTICS = "MenuContextClearStatistics";
        public const string RES_SYMBOL_UPDATE_BASE = "SymbolUpdateBase";
        public const string RES_SYMBOL_UPDATE_LOAD = "SymbolUpdateLoad";

        /// <summary>
        /// Bits of the settings mask (1 &lt;&lt; GlobalSettingTypes).
        /// </summary>
        public enum SettingsEnum : long
        {
            ADLOCKER = 1L << (int)GlobalSettingTypes.AdLocker,
            MESSENGER = 1L << (int)GlobalSettingTypes.Safebrowsing
        }
    }
}
