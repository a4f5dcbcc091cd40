namespace belmelio.logic.Managing.Messages
{
    /// <summary>
    /// Message direction
    /// </summary>
    public enum Direction : byte    
    {
        /// <summary>
        /// Request
        /// </summary>
        Request = 0,

        /// <summary>
        /// Response to unique client
        /// </summary>
        Response = 1,

        /// <summary>
        /// Response to broadcast channel
        /// </summary>
        ResponseBroadcast = 2,
    }
}
