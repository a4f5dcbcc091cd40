namespace belmelio.logic.Managing.Messages
{
    /// <summary>
    /// message type enum
    /// </summary>
    public enum MessageTypes : byte    
    {
        /// <summary>
        /// undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Service information
        /// </summary>
        WindowsService = 1,

        /// <summary>
        /// Filters list
        /// </summary>
        Filters = 2,
        /// <summary>
        /// resources update info
        /// </summary>
        ResourcesUpdate = 3,

        /// <summary>
        /// resources version
        /// </summary>
        ResourcesVersions = 4,

        /// <summary>
        /// Application Information (used in the messages regards to the application update info)
        /// </summary>
        ApplicationUpdate = 5,
        GlobalSettings = 6,
        Login = 7,
        Disconnect = 8,
        Success = 9,
        Applications = 10,
        Activation = 11,
        ExceptionDomains = 12,
        LangSetting = 13,
        Feedback = 14,
        Registration = 15,
        UserNotificationSubscription = 16,
        StartFiltering = 17,
        StopFiltering = 18,
        /// <summary>
        /// Traffic statistics information
        /// </summary>
        StatisticsFiltering = 19,
        /// <summary>
        /// Activation key info and activation end date
        /// </summary>
        VersionActivationAndDate = 20,

        WindowsServicePing = 30,        
    }
}
