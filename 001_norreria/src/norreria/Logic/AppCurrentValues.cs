/*
 * Holds process-wide mutable counters in public static fields, each starting at zero.
 */
namespace norreria.Logic
{
    public static class AppCurrentValues
    {
        public static long traffic = 0;
        public static long count = 0;
        public static int SB_SitesCount = 0;
        public static int SB_ThreatsCount = 0;
    }
}
