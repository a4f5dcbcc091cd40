namespace belmelio.logic.Managing.Messages
{
    /// <summary>
    /// Action type in message 
    /// </summary>
    public enum ActionTypes : byte    
    {
        /// <summary>
        /// data request
        /// </summary>
        Select = 1,

        /// <summary>
        /// data add request
        /// </summary>
        Insert = 2,

        /// <summary>
        /// data remove request
        /// </summary>
        Delete = 3,

        /// <summary>
        /// data update request
        /// </summary>
        Update = 4,
        Error = 5,
        Service = 6,
        Clear = 7,    
        Refresh = 8,

        /// <summary>
        /// filter status toggle: an update of the filter's Active flag
        /// </summary>
        toggleStatus = Update,
    }
}
