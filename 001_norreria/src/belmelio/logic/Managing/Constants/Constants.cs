namespace belmelio.logic.Managing.Constants
{
    /// <summary>
    /// What the exception-domains view checks a domain with, and the names it looks up.
    /// </summary>
    public static class Constants
    {
        public const string _HTTP = "http://";

        // the host of an address: scheme, "www." and what follows the host are dropped
        public const string REGEXP_MATCH_SUBSIMBOLICDOMAIN = @"^(?:[a-zA-Z]+://)?(?:www\.)?([^/:?#]+).*$";
        public const string REGEXP_REPLASE_SUBSIMBOLICDOMAIN = "$1";

        public const string LV_DOMAIN = "DomainNameList";
        public const string CONTEXT_MENU_ADDRESS = "DomainContextMenu";
    }

    public static class StringConstants
    {
        // key of the text shown for a domain that is not valid
        public const string INVALID_INPUT = "Error_InvalidInput";
    }
}
