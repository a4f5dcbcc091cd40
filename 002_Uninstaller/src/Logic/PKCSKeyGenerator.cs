using System;
using System.Security.Cryptography;
using System.Text;

namespace Uninstaller.Logic {
    public class PKCSKeyGenerator {

        private byte[] pfbKey = new byte[8];
        private byte[] pfbIv = new byte[8];
        private DESCryptoServiceProvider pDes = new DESCryptoServiceProvider();

        public PKCSKeyGenerator() {
        }

        public PKCSKeyGenerator(string keystring, byte[] salt, int iterationsMd5, int segments) {
            Generate(keystring, salt, iterationsMd5, segments);
        }

        public byte[] Key {
            get { return pfbKey; }
        }

        public byte[] IV {
            get { return pfbIv; }
        }

        public ICryptoTransform Encryptor {
            get { return pDes.CreateEncryptor(pfbKey, pfbIv); }
        }
        public ICryptoTransform Decryptor {
            get { return pDes.CreateDecryptor(pfbKey, pfbIv); }
        }

        public ICryptoTransform Generate(string keystring, byte[] salt, int iterationsMd5, int segments) {
            var descryptoBlockSize = 16;
            byte[] final = new byte[descryptoBlockSize * segments];

            var temppw = Encoding.UTF8.GetBytes(keystring);

            var allpw = new byte[temppw.Length + salt.Length];
            Array.Copy(temppw, allpw, temppw.Length);
            Array.Copy(salt, 0, allpw, temppw.Length, salt.Length);

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] mround = null;

            var inbuffer = new byte[descryptoBlockSize + allpw.Length];

            for (int i = 0; i < segments; i++) {
                if (i == 0)
                    mround = allpw;
                else {
                    Array.Copy(mround, inbuffer, mround.Length);
                    Array.Copy(allpw, 0, inbuffer, mround.Length, allpw.Length);
                    mround = inbuffer;
                }

                for (int j = 0; j < iterationsMd5; j++)
                    mround = md5.ComputeHash(mround);

                Array.Copy(mround, 0, final, i * descryptoBlockSize, mround.Length);
            }

            Array.Copy(final, 0, pfbKey, 0, 8);
            Array.Copy(final, 8, pfbIv, 0, 8);

            return Encryptor;
        }
    }
}
