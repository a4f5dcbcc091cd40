using System;
using System.Text;
using Uninstaller.Logic;

namespace Reporting {
    partial class UrlCipher {

        static readonly int iterationMD5;
        static readonly byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        // with no MD5 rounds the DES key is the password's bytes: eight at most
        static string Password() {
            return "N0rr3r1a";
        }

        public static string decryptData(string cipherText) {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentException("Illegal argument");

            PKCSKeyGenerator generator = new PKCSKeyGenerator(Password(), salt, iterationMD5, 1);

            var decryptor = generator.Decryptor;

            var s = cipherText.Replace("%0A", "\n").Replace("%25", "%");
            var buffer = Convert.FromBase64String(s.Replace('_', '/').Replace('-', '+'));

            var result = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);

            return Encoding.UTF8.GetString(result);
        }

        public static string encryptData(string encryptedText) {
            if (string.IsNullOrEmpty(encryptedText))
                throw new ArgumentException("Illegal argument");

            PKCSKeyGenerator generator = new PKCSKeyGenerator(Password(), salt, iterationMD5, 1);

            var encryptor = generator.Encryptor;

            var buffer = Encoding.UTF8.GetBytes(encryptedText);

            var result = encryptor.TransformFinalBlock(buffer, 0, buffer.Length);

            var s =Convert.ToBase64String(result).Replace('+', '-').Replace('/', '_');
            return s.Replace("%", "%25").Replace("\n", "%0A");
        }
    }
}
