/*
 * Encrypts text to Base64 and decrypts it again with keys derived by PBKDF2 (Rfc2898DeriveBytes)
 * from a passphrase and a fixed 13-byte salt. Encryption uses AES, or RijndaelManaged in the
 * internal variant. Decryption is a chain: DecryptString tries AES, and on a
 * CryptographicException it tries the Rijndael routine, which in turn tries DES with the
 * passphrase's first 8 characters as key. One entry point can therefore read text produced by any
 * of the three ciphers, and only the passphrase and the Base64 text pass along the chain.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;

namespace Talberen.Common.SapConnectorApi.AutoLogon
{
    public static class EncryptionHandler
    {
        private static readonly log4net.ILog mobjLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Key and IV come from one PBKDF2 stream. With the provider's default 256-bit key and
        /// 128-bit block, the first 32 bytes become the key and the next 16 the IV, so the two
        /// GetBytes calls must stay in this order. The provider's default mode and padding apply,
        /// and DecryptString reads the resulting Base64 text.
        /// </summary>
        public static string EncryptString(string pstrInputText, string pstrEncrytionString)
        {
            mobjLog.Debug("Entering, Cipher for AesCryptoServiceProvider, Encrypt()");
            string result = string.Empty;
            // The salt never changes, so one passphrase always gives the same key and IV, and
            // equal plaintexts give equal ciphertexts. Rfc2898DeriveBytes needs at least 8 salt
            // bytes, and this array has 13.
            byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            AesCryptoServiceProvider aesCryptoProvider = null;
            Rfc2898DeriveBytes derivedBytes = null;
            MemoryStream memStreamCrypto = null;
            CryptoStream cryptoStream = null;

            try
            {
                aesCryptoProvider = new AesCryptoServiceProvider();
                derivedBytes = new Rfc2898DeriveBytes(pstrEncrytionString, salt);
                byte[] key = derivedBytes.GetBytes(aesCryptoProvider.KeySize / 8);
                byte[] iv = derivedBytes.GetBytes(aesCryptoProvider.BlockSize / 8);
                // UTF-8 keeps non-ASCII text intact; every decryption step decodes with UTF-8 as
                // well.
                byte[] dataBytes = Encoding.UTF8.GetBytes(pstrInputText);
                memStreamCrypto = new MemoryStream();
                cryptoStream = new CryptoStream(memStreamCrypto, aesCryptoProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write);

                cryptoStream.Write(dataBytes, 0, dataBytes.Length);
                // FlushFinalBlock encrypts and pads the last partial block. Without it the memory
                // stream would lack the final block, and decryption would fail.
                cryptoStream.FlushFinalBlock();
                result = Convert.ToBase64String(memStreamCrypto.ToArray());
            }
            catch (Exception ex)
            {
                // Logs the error and rethrows with throw;, so the caller sees the original
                // exception and stack trace.
                mobjLog.Warn("Error in Cipher for AesCryptoServiceProvider, Encrypt()", ex);
                throw;
            }
            finally
            {
                aesCryptoProvider = null;
                derivedBytes = null;
                cryptoStream = null;
                memStreamCrypto = null;
            }

            mobjLog.Debug("Exiting, Cipher for AesCryptoServiceProvider, Encrypt()");
            return result;
        }

        /// <summary>
        /// Encrypt any string
        /// </summary>
        /// <param name="pstrInputText">Input string</param>
        /// <param name="pstrEncrytionString">string to be used as key</param>
        internal static string EncryptString_RijndaelManaged(string pstrInputText, string pstrEncrytionString)
        {
            // Uses the same derivation, salt, stream handling and Base64 output as EncryptString,
            // but through RijndaelManaged at its default 256-bit key and 128-bit block.
            // DecryptString_RijndaelManaged reads its output.
            mobjLog.Debug("Entering, Cipher for v8, Encrypt()");
            string result = string.Empty;
            byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            RijndaelManaged rijndailManaged = null;
            Rfc2898DeriveBytes derivedBytes = null;
            MemoryStream memStreamCrypto = null;
            CryptoStream cryptoStream = null;

            try
            {
                rijndailManaged = new RijndaelManaged();
                derivedBytes = new Rfc2898DeriveBytes(pstrEncrytionString, salt);
                byte[] key = derivedBytes.GetBytes(rijndailManaged.KeySize / 8);
                byte[] iv = derivedBytes.GetBytes(rijndailManaged.BlockSize / 8);
                byte[] dataBytes = Encoding.UTF8.GetBytes(pstrInputText);
                memStreamCrypto = new MemoryStream();
                cryptoStream = new CryptoStream(memStreamCrypto, rijndailManaged.CreateEncryptor(key, iv), CryptoStreamMode.Write);

                cryptoStream.Write(dataBytes, 0, dataBytes.Length);
                cryptoStream.FlushFinalBlock();
                result = Convert.ToBase64String(memStreamCrypto.ToArray());
            }
            catch (Exception ex)
            {
                mobjLog.Warn("Error in Cipher for v8, Encrypt()", ex);
                throw;
            }
            finally
            {
                rijndailManaged = null;
                derivedBytes = null;
                cryptoStream = null;
                memStreamCrypto = null;
            }

            mobjLog.Debug("Exiting, Cipher for v8, Encrypt()");
            return result;
        }

        /// <summary>
        /// Decrypt any string
        /// </summary>
        /// <param name="pstrInputText">Input is string</param>
        /// <param name="pstrDecrytionString">string to be used as key</param>
        public static string DecryptString(string pstrInputText, string pstrDecrytionString)
        {
            // First step of the decryption chain. Each later step derives its own key from the
            // same passphrase.
            mobjLog.Debug("Entering, Cipher for AesCryptoServiceProvider, Decrypt()");
            string result = string.Empty;
            byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] dataBytes = new byte[pstrInputText.Length + 1];
            AesCryptoServiceProvider aesCryptoProvider = null;
            Rfc2898DeriveBytes derivedBytes = null;
            MemoryStream memStreamCrypto = null;
            CryptoStream cryptoStream = null;

            try
            {
                aesCryptoProvider = new AesCryptoServiceProvider();
                derivedBytes = new Rfc2898DeriveBytes(pstrDecrytionString, salt);
                byte[] key = derivedBytes.GetBytes(aesCryptoProvider.KeySize / 8);
                byte[] iv = derivedBytes.GetBytes(aesCryptoProvider.BlockSize / 8);
                // Text that is not valid Base64 throws FormatException. That is not a
                // CryptographicException, so it is logged and rethrown without trying the other
                // ciphers.
                dataBytes = Convert.FromBase64String(pstrInputText);
                memStreamCrypto = new MemoryStream();
                cryptoStream = new CryptoStream(memStreamCrypto, aesCryptoProvider.CreateDecryptor(key, iv), CryptoStreamMode.Write);

                cryptoStream.Write(dataBytes, 0, dataBytes.Length);
                // A wrong key, or data from another cipher, typically fails the padding check here
                // and raises the CryptographicException that starts the fallback.
                cryptoStream.FlushFinalBlock();
                Encoding encoder = Encoding.UTF8;
                result = encoder.GetString(memStreamCrypto.ToArray());
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // The fallback's result replaces this one. Its exceptions leave this method
                // directly, because an exception thrown inside a catch block is not caught by the
                // later catch of the same try.
                result = DecryptString_RijndaelManaged(pstrInputText, pstrDecrytionString);
            }
            catch (Exception ex)
            {
                mobjLog.Warn("Error in Cipher for AesCryptoServiceProvider, Decrypt()", ex);
                throw;
            }
            finally
            {
                aesCryptoProvider = null;
                derivedBytes = null;
                cryptoStream = null;
                memStreamCrypto = null;
            }

            mobjLog.Debug("Exiting, Cipher for v8, Decrypt()");
            return result;
        }

        /// <summary>
        /// Second step of the chain: the same work as DecryptString but with RijndaelManaged,
        /// falling back to DES on a CryptographicException.
        /// </summary>
        internal static string DecryptString_RijndaelManaged(string pstrInputText, string pstrDecrytionString)
        {
            mobjLog.Debug("Entering, Cipher for v8, Decrypt()");
            string result = string.Empty;
            byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] dataBytes = new byte[pstrInputText.Length + 1];
            RijndaelManaged rijndailManaged = null;
            Rfc2898DeriveBytes derivedBytes = null;
            MemoryStream memStreamCrypto = null;
            CryptoStream cryptoStream = null;

            try
            {
                rijndailManaged = new RijndaelManaged();
                derivedBytes = new Rfc2898DeriveBytes(pstrDecrytionString, salt);
                byte[] key = derivedBytes.GetBytes(rijndailManaged.KeySize / 8);
                byte[] iv = derivedBytes.GetBytes(rijndailManaged.BlockSize / 8);
                dataBytes = Convert.FromBase64String(pstrInputText);
                memStreamCrypto = new MemoryStream();
                cryptoStream = new CryptoStream(memStreamCrypto, rijndailManaged.CreateDecryptor(key, iv), CryptoStreamMode.Write);

                cryptoStream.Write(dataBytes, 0, dataBytes.Length);
                cryptoStream.FlushFinalBlock();
                Encoding encoder = Encoding.UTF8;
                result = encoder.GetString(memStreamCrypto.ToArray());
            }
            catch (CryptographicException)
            {
                result = DecryptString_DES(pstrInputText, pstrDecrytionString);
            }
            catch (Exception ex)
            {
                mobjLog.Warn("Error in Cipher for v8, Decrypt()", ex);
                throw;
            }
            finally
            {
                rijndailManaged = null;
                derivedBytes = null;
                cryptoStream = null;
                memStreamCrypto = null;
            }
            mobjLog.Debug("Exiting, Cipher for v8, Decrypt()");
            return result;
        }

        /// <summary>
        /// Last step of the chain, with no further fallback. The key is the UTF-8 bytes of the
        /// passphrase's first 8 characters, and the fixed salt array is passed as the IV. A
        /// passphrase shorter than 8 characters throws ArgumentOutOfRangeException from Substring.
        /// Any failure here is logged once, then propagates through both callers to the caller of
        /// DecryptString.
        /// </summary>
        private static string DecryptString_DES(string pstrInputText, string pstrDecryptionString)
        {
            mobjLog.Debug("Entering, Cipher for v8, Decrypt DES()");
            string result = string.Empty;
            byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] dataBytes = new byte[pstrInputText.Length + 1];
            byte[] keyBytes = { };

            DESCryptoServiceProvider descsp = null;
            MemoryStream ms = null;
            CryptoStream cs = null;
            try
            {
                keyBytes = Encoding.UTF8.GetBytes(pstrDecryptionString.Substring(0, 8));
                descsp = new DESCryptoServiceProvider();
                dataBytes = Convert.FromBase64String(pstrInputText);
                ms = new MemoryStream();
                cs = new CryptoStream(ms, descsp.CreateDecryptor(keyBytes, salt), CryptoStreamMode.Write);
                cs.Write(dataBytes, 0, dataBytes.Length);
                cs.FlushFinalBlock();
                Encoding encoder = Encoding.UTF8;
                result = encoder.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                mobjLog.Warn("Error in Cipher for v8, Decrypt DES()", ex);
                throw;
            }
            finally
            {
                descsp = null;
                ms = null;
                cs = null;
            }

            mobjLog.Debug("Exiting, Cipher for v8, Decrypt DES()");
            return result;
        }
    }
}
