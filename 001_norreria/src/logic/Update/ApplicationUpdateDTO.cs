/*
 * Carries update details as public string fields, with ReleaseNotes decoding the Base64 release
 * notes using the character encoding named in releasenotesencoding.
 */
using System;
using System.Linq;
using System.Text;

namespace belmelio.logic.Update
{
    public class ApplicationUpdateDTO
    {
        public string forced;

        public string apkurl;

        public string moreinfourl;

        public string version;

        public string datetime;

        public string releasenotesencoding;

        public string releasenotesurl;

        public string releasenotes;


        public string ReleaseNotes
        {
            get {
                byte[] result = System.Convert.FromBase64String(releasenotes);
                // The getter writes the lowercased, rewritten name back into the field; a null
                // name throws here, and a name GetEncoding does not know makes that call throw.
                releasenotesencoding = releasenotesencoding.ToLowerInvariant();
                if (releasenotesencoding.Contains(V.ci.bnj()))
                {
                    releasenotesencoding = releasenotesencoding.Replace(V.ci.bnj(), V.ci.bnk());
                }
                return System.Text.Encoding.GetEncoding(releasenotesencoding).GetString(result);
            }
        }
    }
}
