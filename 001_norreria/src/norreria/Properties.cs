namespace norreria
{
    /// <summary>
    /// The languages (V.Languages) and where their dictionaries are, as Lang reads them.
    /// </summary>
    class Properties
    {
        public static V.Languages Instance
        {
            get { return V.Languages.Instance(); }
        }

        public static readonly string DEFAULT_LANGUAGE = V.ci.bgv();

        public const string LANGUAGE_CODE_DE = "de";
        public const string LANGUAGE_CODE_ES = "es";
        public const string LANGUAGE_CODE_FR = "fr";
        public const string LANGUAGE_CODE_NL = "nl";
        public const string LANGUAGE_CODE_PL = "pl";
        public const string LANGUAGE_CODE_PT = "pt";
        public const string LANGUAGE_CODE_RU = "ru";
        public const string LANGUAGE_CODE_SK = "sk";
        public const string LANGUAGE_CODE_UK = "uk";

        public const string LANGUAGE_XAML_FOR_DICTIONARIES = "/Resources/Lang/";
        public const string LANGUAGE_XAML_PATH = LANGUAGE_XAML_FOR_DICTIONARIES + "lang.{0}.xaml";
        public const string LANGUAGE_PATH_XAML_EN = LANGUAGE_XAML_FOR_DICTIONARIES + "lang.en.xaml";

        public static class Resources
        {
            public const string litVersion = "Version ";
        }
    }
}
