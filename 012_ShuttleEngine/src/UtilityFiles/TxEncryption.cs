using log4net;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Decrypt uses TripleDES with an MD5-derived key, while EncryptQuerystrings uses DES with a
    /// SHA-1-derived key. The two are not inverses of each other.
    /// </summary>
    public sealed class TxEncryption
    {
        // Create the Logging object of specified type.
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DEFAULT_KEY = "CHANGEME";

        public static string Decrypt(string cipherString, string key)
        {
            objLog.Debug("Decrypting a String using dual encryption method");
            byte[] results;

            // Step 1. We hash the passphrase using MD5
            // We use the MD5 hash generator as the result is a 128 bit byte array
            // which is a valid length for the TripleDES encoder we use below
            byte[] inputByteArray = Convert.FromBase64String(cipherString);
            // MD5 yields 16 bytes, which TripleDES accepts as a key.
            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            results = HashProvider.ComputeHash(Encoding.UTF8.GetBytes(key));
            HashProvider.Clear();

            // Step 2. Create a new TripleDESCryptoServiceProvider object
            TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();

            // Step 3. Setup the key, mode and padding
            tdesProvider.Key = results;
            // ECB takes no IV, so the key and ciphertext are all that decryption needs.
            tdesProvider.Mode = CipherMode.ECB;
            tdesProvider.Padding = PaddingMode.PKCS7;

            // Step 4. Create the decryptor
            ICryptoTransform Decryptor = tdesProvider.CreateDecryptor();
            // A wrong key or truncated input usually fails the PKCS7 padding check and throws
            // CryptographicException.
            byte[] resultArray = Decryptor.TransformFinalBlock
                    (inputByteArray, 0, inputByteArray.Length);
            // Step 5. Clear the TripleDes Crypto provider and return the clear String
            tdesProvider.Clear();

            objLog.Debug("Returning a DeCrypted clear String : Success");
            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Encrypts query string based on the key.
        /// Replacing System.Web.HttpServerUtility.UrlTokenEncode as it 
        /// causes out of memory exception with long GUID.
        /// </summary>
        public static string EncryptQuerystrings(NameValueCollection unencryptedStrings, string pstrkey)
        {
            objLog.Debug("Encrypting Query String");
            StringBuilder dataToEncrypt = new StringBuilder();
            foreach (var key in unencryptedStrings.Keys)
            {
                if (dataToEncrypt.Length > 0)
                {
                    dataToEncrypt.Append("&");
                }
                // Pairs are joined as key=value with '&' and nothing is escaped. A value
                // containing '&' or '=' cannot be split back apart after decryption.
                dataToEncrypt.Append(string.Format("{0}={1}", key, unencryptedStrings[(string)key]));
            }
            objLog.Debug("Encrypting Query String : Success");
            // The "request=" prefix makes the result usable directly as a query string.
            return "request=" + Encrypt(dataToEncrypt.ToString(), pstrkey);
        }

        /// <summary>
        /// Encrypts string based on the key.
        /// </summary>
        private static string Encrypt(string stringToEncrypt, string pstrkey)
        {
            objLog.Debug("Encrypting the String");
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // used to write encrypted string to a stream
            var ms = new MemoryStream();

            // Brings the key to exactly 8 characters before hashing.
            CheckKey(ref pstrkey);

            // KeySize is 64 bits, so both key and IV are the first 8 bytes of the same SHA-1 hash
            // of the key.
            des.Key = HashKey(pstrkey, (des.KeySize / 8));
            des.IV = HashKey(pstrkey, (des.KeySize / 8));

            CryptoStream cs;
            byte[] inputArray = Encoding.UTF8.GetBytes(stringToEncrypt);
            cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputArray, 0, inputArray.Length);
            cs.FlushFinalBlock();

            objLog.Debug("Encrypting the String : Success");
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Checks the key if its valid if not makes it valid key.
        /// </summary>
        private static void CheckKey(ref string keyToCheck)
        {
            objLog.Debug("Checking whether the key is valid, otherwise make it valid");
            // Longer keys are cut to 8 characters. A 3-character key keeps its 3 characters and
            // takes DEFAULT_KEY's characters at positions 3 to 7. A null key throws.
            keyToCheck = keyToCheck.Length > 8 ? keyToCheck.Substring(0, 8) : keyToCheck;
            if (keyToCheck.Length < 8)
            {
                for (int i = keyToCheck.Length; i < 8; i++)
                {
                    keyToCheck += DEFAULT_KEY[i];
                }
            }
            objLog.Debug("Checking whether the key is valid, otherwise make it valid : Success");
        }

        /// <summary>
        /// Hashes the passphrase using SHA1 and truncates it to the given length.
        /// </summary>
        private static byte[] HashKey(string pstrkey, int length)
        {
            // always use same key as this is the only way for the return link to
            // decrypt the querystring
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            objLog.Debug("Hashing the key");
            byte[] key = Encoding.UTF8.GetBytes(pstrkey);
            byte[] full_key = sha.ComputeHash(key);

            // we just want a 64 bit long key to pass to des so copy just the first 8 bytes
            byte[] output = new byte[length];
            // SHA-1 gives 20 bytes, so length must not exceed 20.
            Array.Copy(full_key, 0, output, 0, length);
            objLog.Debug("Returning Truncated Hash");
            return output;
        }
    }
}
