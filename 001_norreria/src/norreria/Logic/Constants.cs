namespace norreria.Logic
{
    public static partial class Constants
    {
        /// <summary>
        /// Where the service drops the application update and its JSON data.
        /// </summary>
        public static string APP_UPDATE_FOLDER
        {
            get { return GlobalAppData + "Updates" + V.ci.bfr(); }
        }
    }
}
