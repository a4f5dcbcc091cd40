/*
 * Integer codes for the main window's display modes, spaced by two from 0 to 8.
 */
namespace norreria
{
    public class MainWindowUIModes
    {
        public static readonly int Standart = 0;
        public static readonly int ServiceUnavailable = 2;
        public static readonly int Activating = 4;
        public static readonly int TrialExpired = 6;
        public static readonly int LicenseExpired = 8;
    }
}
