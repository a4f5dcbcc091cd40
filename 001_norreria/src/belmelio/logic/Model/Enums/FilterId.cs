namespace belmelio.logic.Model.Enums
{
    /// <summary>
    /// This enum contains constants for different ids of filters
    /// </summary>
    public enum FilterId
    {
        /// <summary>
        /// giving information about js filters (methods of application)
        /// </summary>
        DEFINITIONS = 20,
        /// <summary>
        /// giving information about domain whitelist check status - TO EXCLUDE from filtering or not to exclude
        /// this is domain-wide method
        /// </summary>
        WHITE_LIST_DOMAIN = 40,
        
        //SafeBrowsing constants
        /// <summary>
        /// SafeBrowsing windows platform - Malware
        /// </summary>
        SB_WINDOWS_MALWARE = 55,
        /// <summary>
        /// SafeBrowsing windows platform - Social & Engineering
        /// </summary>
        SB_WINDOWS_SOCENGINEERING = 56,
        /// <summary>
        /// SafeBrowsing windows platform - Uncertain"
        /// </summary>
        SB_WINDOWS_UNWANTEDSOFTWARE = 57, 

        /// <summary>
        /// to Insert the js resource into HEAD of site
        /// </summary>
        JS_RESOURCE_FILTER = 74,
        /// <summary>
        /// TO INSERT THE CSS INTO HTML CODE -- used in all previous versions. to apply the resource definitions
        /// </summary>
        SCRIPLET_FILTER = 1900,
        /// <summary>
        /// TO INSERT THE CSS INTO HTML CODE -- used after ver. 1.6.3013.6673. Used to apply resource defenitions
        /// </summary>
        SCRIPLET_FILTER_RECOURCES = 1901, 
        /// <summary>
        /// to apply the dns definitions on windows xp-message box is closed from server
        /// </summary>
        WINDOWS_EXTENDED_DNS = 950,
        /// <summary>
        /// to apply user application list settings
        /// </summary>
        APPS_SETTINGS = 951,
        FILTER_1001 = 1001,
        FILTER_1002 = 1002,
        FILTER_1003 = 1003,
        FILTER_1004 = 1004,
        FILTER_1005 = 1005,
        FILTER_1006 = 1006,
        FILTER_1007 = 1007,
        FILTER_1008 = 1008,
        FILTER_1104 = 1104,
        FILTER_1105 = 1105,
        FILTER_1113 = 1113,
        FILTER_1216 = 1216,
        FILTER_1219 = 1219
    }
}
