/*
 * Encrypts and decrypts strings with Rijndael, deriving both key and IV from one password through
 * PBKDF2 (Rfc2898DeriveBytes) and carrying ciphertext as Base64 text. Both methods repeat the same
 * derivation, so text round-trips only under the same password. QueueManager uses Decrypt to
 * unpack its stored credentials.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace BrineRio.QueueManagement
{
    internal class Encryption
    {
        public static string Encrypt(string pstrInputText, string pstrEncryptionPassword)
        {
            string strReturnText = string.Empty;
            // The password's own UTF-8 bytes serve as the salt. Rfc2898DeriveBytes rejects salts
            // under 8 bytes, so a password shorter than 8 UTF-8 bytes throws.
            byte[] pwdbytes = UTF8Encoding.UTF8.GetBytes(pstrEncryptionPassword);
            RijndaelManaged rijndaelCrypto = null;
            Rfc2898DeriveBytes rfcCrypto = null;
            MemoryStream objStream = null;
            CryptoStream objCryptoStream = null;

            try
            {
                rijndaelCrypto = new RijndaelManaged();
                rfcCrypto = new Rfc2898DeriveBytes(pstrEncryptionPassword, pwdbytes);
                // The key and then the IV are taken from one derived stream, so the call order
                // decides which bytes land where. With RijndaelManaged's defaults (256-bit key,
                // 128-bit block) that is 32 key bytes followed by 16 IV bytes, and Decrypt must
                // read them in the same order.
                byte[] keyBytes = rfcCrypto.GetBytes(rijndaelCrypto.KeySize / 8);
                byte[] ivBytes = rfcCrypto.GetBytes(rijndaelCrypto.BlockSize / 8);
                byte[] plainBytes = UTF8Encoding.UTF8.GetBytes(pstrInputText);
                objStream = new MemoryStream();
                objCryptoStream = new CryptoStream(objStream, rijndaelCrypto.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write);
                objCryptoStream.Write(plainBytes, 0, plainBytes.Length);
                // Flushing writes the padded final block. A 5-byte input becomes one 16-byte
                // block, which is 24 Base64 characters, and an empty string still yields one
                // padding block.
                objCryptoStream.FlushFinalBlock();
                strReturnText = Convert.ToBase64String(objStream.ToArray());
            }
            finally
            {
                rijndaelCrypto = null;
                rfcCrypto = null;
                objCryptoStream = null;
                objStream = null;
            }
            return strReturnText;
        }

        public static string Decrypt(string pstrInputText, string pstrDecryptionPassword)
        {
            string strReturnText = string.Empty;
            byte[] pwdbytes = UTF8Encoding.UTF8.GetBytes(pstrDecryptionPassword);
            byte[] encryptedbytes = new byte[pstrInputText.Length + 1];
            RijndaelManaged rijndaelCrypto = null;
            Rfc2898DeriveBytes rfcCrypto = null;
            MemoryStream objStream = null;
            CryptoStream objCryptoStream = null;

            try
            {
                rijndaelCrypto = new RijndaelManaged();
                rfcCrypto = new Rfc2898DeriveBytes(pstrDecryptionPassword, pwdbytes);
                byte[] keyBytes = rfcCrypto.GetBytes(rijndaelCrypto.KeySize / 8);
                byte[] ivBytes = rfcCrypto.GetBytes(rijndaelCrypto.BlockSize / 8);
                encryptedbytes = Convert.FromBase64String(pstrInputText);
                objStream = new MemoryStream();
                objCryptoStream = new CryptoStream(objStream, rijndaelCrypto.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Write);
                objCryptoStream.Write(encryptedbytes, 0, encryptedbytes.Length);
                // A wrong password or altered ciphertext usually fails here on padding with a
                // CryptographicException. Malformed Base64 has already thrown a FormatException
                // above.
                objCryptoStream.FlushFinalBlock();
                Encoding enc = UTF8Encoding.UTF8;
                strReturnText = enc.GetString(objStream.ToArray());
            }
            finally
            {
                rijndaelCrypto = null;
                rfcCrypto = null;
                objCryptoStream = null;
                objStream = null;
            }
            return strReturnText;
        }
    }
}
