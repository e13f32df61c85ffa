/*
 * Turns a string into Base64 text encrypted with Rijndael, and back again. Both directions derive
 * key and IV the same way from the same fixed password and salt. So DecodeString reverses
 * EncodeString only while those inputs, the UTF-16 encoding and the order of the GetBytes calls
 * stay identical.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BriveVik.GeoCoder.Common.Helper
{
    public class Cryptography
    {
        /// <summary>
        /// Returns null for null. Otherwise the UTF-16 bytes are encrypted with the first 32
        /// derived bytes as key and the next 16 from the same derived stream as IV.
        /// </summary>
        public static string EncodeString(string str)
        {
            if (str == null)
            {
                return null;
            }
            //#00
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(str);
            //#01
            PasswordDeriveBytes pdb = new PasswordDeriveBytes("PLACEHOLDER_PASSWORD", new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 });
            //#02
            return Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16)));
        }

        private static byte[] Encrypt(byte[] clearText, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            //#01
            Rijndael alg = Rijndael.Create();
            //#02
            alg.Key = Key;
            // Closing the CryptoStream below writes the final padded block, so the MemoryStream is
            // only read after that.
            alg.IV = IV;
            //#03
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            //#04
            cs.Write(clearText, 0, clearText.Length);
            //#05
            cs.Close();
            //#06
            return ms.ToArray();
        }

        /// <summary>
        /// Expects Base64 produced by EncodeString; text that is not valid Base64 makes
        /// Convert.FromBase64String throw a FormatException.
        /// </summary>
        public static string DecodeString(string strEncrypted)
        {
            //#00
            byte[] cipherBytes = Convert.FromBase64String(strEncrypted);
            //#01
            PasswordDeriveBytes pdb = new PasswordDeriveBytes("PLACEHOLDER_PASSWORD", new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 });
            //#02
            byte[] clearBytes = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            //#03
            return System.Text.Encoding.Unicode.GetString(clearBytes);
        }

        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            //#01
            MemoryStream ms = new MemoryStream();
            //#02
            Rijndael alg = Rijndael.Create();
            //#03
            alg.Key = Key;
            alg.IV = IV;
            //#04
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            //#05
            cs.Write(cipherData, 0, cipherData.Length);
            //#06
            cs.Close();
            //#07
            return ms.ToArray();
        }
    }
}
