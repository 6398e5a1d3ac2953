/*
 * Provides a pair of static helpers that turn a string into Base64 DES ciphertext and back, using
 * UTF-8 text and the first eight characters of the given key. A string from EncryptString decrypts
 * with DecryptString only when both keys share the same first eight characters. Errors are logged
 * and rethrown.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Encryption and De-Cryption APIs
    /// </summary>
    internal static class EncryptionHandler
    {
        // Create the Logging object of specified type.
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Encrypts plain text based on key and returns encrypted string.
        /// </summary>
        internal static string EncryptString(string strText, string strEncrKey)
        {
            objLog.Debug("Encrypting string based on encryption key");
            byte[] byKey = null;
            byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            try
            {
                // A key shorter than eight characters makes Substring throw
                // ArgumentOutOfRangeException, which the catch logs and rethrows.
                byKey = Encoding.UTF8.GetBytes(strEncrKey.Substring(0, 8));
                byte[] InputByteArray = Encoding.UTF8.GetBytes(strText);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                // In write mode the encryptor transforms whatever is written and stores the
                // ciphertext in ms.
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(byKey, IV), CryptoStreamMode.Write);
                cs.Write(InputByteArray, 0, InputByteArray.Length);
                // Writes the final padded block; without it ms.ToArray would miss the last block.
                cs.FlushFinalBlock();
                objLog.Debug("Returns Encrypted string : Success");
                return Convert.ToBase64String(ms.ToArray());
            }
            catch (Exception e)
            {
                objLog.Error("Exception found", e);
                throw;
            }
        }

        /// <summary>
        /// Decrypts cipher text based on key and returns plain text.
        /// </summary>
        internal static string DecryptString(string strText, string sDecrKey)
        {
            objLog.Debug("Decrypting string based on Decryption key");
            byte[] byKey = null;
            byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] inputByteArray = new byte[strText.Length + 1];

            try
            {
                byKey = Encoding.UTF8.GetBytes(sDecrKey.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // Text that isn't valid Base64 throws FormatException, which is logged and
                // rethrown.
                inputByteArray = Convert.FromBase64String(strText);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(byKey, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Also checks and strips the padding; a wrong key or damaged input usually fails
                // here with CryptographicException.
                cs.FlushFinalBlock();
                Encoding encoding = Encoding.UTF8;
                objLog.Debug("Returns Decrypted string : Success");
                // The plaintext bytes collected in ms are decoded as UTF-8, mirroring
                // EncryptString.
                return encoding.GetString(ms.ToArray());
            }
            catch (Exception e)
            {
                objLog.Error("Exception found", e);
                throw;
            }
        }
    }
}
