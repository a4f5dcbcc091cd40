/*
 * Maps a numeric response code to a resource key string through a chain of range and equality
 * tests, checked in order.
 */
using V;

namespace belmelio.logic.ServerAPIClient
{
    public class ServerApiResponseCodes
    {
        public static string getResourceKey(int responseCode)
        {
            string retVal;
            // Any code of 500 or more is caught here first; a code such as 401 or 200 matches no
            // branch and gets bns().
            if (responseCode >= 500)
            {
                retVal = V.ci.bnl();
            }
            else if (responseCode == 400)
            {
                retVal = V.ci.bnm();
            }
            else if (responseCode == 402)
            {
                retVal = V.ci.bnn();
            }
            else if (responseCode == 403)
            {
                retVal = V.ci.bno();
            }
            else if ((responseCode == 404) || (responseCode == 423))
            {
                retVal = V.ci.bnp();
            }
            else if ((responseCode == 406) || (responseCode == 410))
            {
                retVal = V.ci.bnq();
            }
            else if (responseCode == 416)
            {
                retVal = V.ci.bnr();
            }
            else
            {
                retVal = V.ci.bns();
            }
            return retVal;
        }

        /// <summary>
        /// This value equals the 403 case above, which maps to bno().
        /// </summary>
        public static readonly int FreeActivationNotPermittedAnymore = 403;
    }
}
