namespace belmelio.logic.Model.Enums
{
    /// <summary>
    /// enum for Platform invoke Services to define the info type which we want to get about current user
    /// </summary>
    enum WTSInfoClass
    {
        /// <summary>
        /// current user name
        /// </summary>
        WTSUserName = 5,
        /// <summary>
        /// current user domain name
        /// </summary>
        WTSDomainName = 7
    }
}
