namespace norreria.View.Ctrl
{
    /// <summary>
    /// The activation window's texts: the hint itself, and the key of the error text.
    /// </summary>
    static class TextResources
    {
        public static string Ctrl_Activation_LicenseNeederView_EnterKey
        {
            get { return global::V.ResourceStrings.GetValueByKey("Activation_EnterKey"); }
        }

        public const string LicensenNeederView_UnknownErrorOccured = "Activation_UnknownError";
    }
}

namespace norreria.View.Locale
{
    static class Error
    {
        // key of the text shown when the activation window cannot open
        public const string FiledelDamagedError = "Error_FilesDamaged";
    }

    static class Preferences
    {
        /// <summary>What a filter's update bar shows before its filter is bound.</summary>
        public static class Update
        {
            public static readonly string Description = string.Empty;
            public static readonly string Name = string.Empty;
            public static readonly string Ready = "Ready";
            public static readonly string Size = "0 B";
        }
    }
}
