using norreria.Logic;

namespace belmelio.settings
{
    public partial class GlobalSettings
    {
        /// <summary>
        /// The user's settings directory (roaming application data), ending in a separator.
        /// </summary>
        private string getSettingsDirName()
        {
            return Constants.UserAppData;
        }
    }
}
