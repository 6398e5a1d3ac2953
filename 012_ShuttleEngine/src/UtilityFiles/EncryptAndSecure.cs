/*
 * Provides DES string encryption, along with several EventArgs classes that carry status, logon,
 * linked-script, notification and export data to event handlers. Cryptor picks one of two key
 * strings from a flag, takes its first eight characters as the key bytes, and uses a fixed IV held
 * in a field. Encrypt outputs Base64 ciphertext and Decrypt expects that same Base64 form, so a
 * value only decrypts with the same flag it was encrypted with. The EventArgs classes are plain
 * holders whose constructors set their properties.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ShuttleEngine.UtilityFiles
{
    public sealed class Cryptor
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// key and sEncryptionKey are reassigned at the start of every Encrypt and Decrypt call, so
        /// nothing carries over between calls, but calls made on one Cryptor instance share these
        /// fields.
        /// </summary>
        private byte[] key = new byte[0];
        /// <summary>
        /// The same IV is used in both directions; changing it makes previously encrypted text
        /// undecryptable.
        /// </summary>
        private byte[] rgbIV = new byte[] { 18, 52, 86, 120, 144, 171, 205, 239 };
        private string sEncryptionKey = string.Empty;

        /// <summary>
        /// Unlike Encrypt this has no catch: non-Base64 input raises FormatException from
        /// Convert.FromBase64String, and input whose padding does not check out raises
        /// CryptographicException at FlushFinalBlock, both reaching the caller.
        /// </summary>
        public string Decrypt(string stringToDecrypt, bool pblnSecure)
        {
            objLog.Debug("Decrypting the string");
            if (pblnSecure)
            {
                sEncryptionKey = "<SECURE_KEY>";
            }
            else
            {
                sEncryptionKey = "<STANDARD_KEY>";
            }
            // DES needs an 8-byte key; the first eight characters yield eight bytes when each is a
            // single-byte UTF-8 character.
            key = Encoding.UTF8.GetBytes(sEncryptionKey.Substring(0, 8));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputBytes = Convert.FromBase64String(stringToDecrypt);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(key, rgbIV), CryptoStreamMode.Write);
            cryptoStream.Write(inputBytes, 0, inputBytes.Length);
            // FlushFinalBlock decrypts the last block and removes padding, so the memory stream
            // holds the complete plaintext only after this call.
            cryptoStream.FlushFinalBlock();
            Encoding encoding = Encoding.UTF8;
            objLog.Debug("Decrypting the string : Success");
            return encoding.GetString(memoryStream.ToArray());
        }

        /// <summary>
        /// Returns Base64 ciphertext; on any exception, including a null input, it logs the error
        /// and returns the exception message instead, so the result is either ciphertext or an
        /// error text.
        /// </summary>
        public string Encrypt(string stringToEncrypt, bool pblnSecure)
        {
            objLog.Debug("Encrypting the string");
            try
            {
                if (pblnSecure)
                {
                    sEncryptionKey = "<SECURE_KEY>";
                }
                else
                {
                    sEncryptionKey = "<STANDARD_KEY>";
                }
                key = Encoding.UTF8.GetBytes(sEncryptionKey.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputBytes = Encoding.UTF8.GetBytes(stringToEncrypt);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(key, rgbIV), CryptoStreamMode.Write);
                cryptoStream.Write(inputBytes, 0, inputBytes.Length);
                // Pads and writes the final block; without it the last partial block would be
                // missing from the output.
                cryptoStream.FlushFinalBlock();
                objLog.Debug("Encrypting the string : Success");
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found", ex);
                return ex.Message;
            }
        }
    }

    /// <summary>
    /// Carries a status message to handlers; Message stays null when the parameterless constructor
    /// is used.
    /// </summary>
    public sealed class StatusMessageEventArgs : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string _message;

        public StatusMessageEventArgs()
        {
        }

        public StatusMessageEventArgs(string pMessage)
        {
            objLog.Debug("Constructor Called");
            _message = pMessage;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }

    /// <summary>
    /// Carries logon state: IsConnected, and IsStopRun, which stays false unless the two-argument
    /// constructor or the setter sets it.
    /// </summary>
    public sealed class SapLogonEventArgs : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _isStopRun;
        private bool _isConnected;

        public SapLogonEventArgs()
        {
        }

        public SapLogonEventArgs(bool pConnected)
        {
            objLog.Debug("Constructor Called");
            _isConnected = pConnected;
        }

        public SapLogonEventArgs(bool pConnected, bool pStopRun)
        {
            objLog.Debug("Overloaded Constructor Called");
            _isConnected = pConnected;
            _isStopRun = pStopRun;
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        public bool IsStopRun
        {
            get { return _isStopRun; }
            set { _isStopRun = value; }
        }
    }

    /// <summary>
    /// Carries one flag, IsRunLinkedScript, which is false unless set by the one-argument
    /// constructor or the setter.
    /// </summary>
    public sealed class RunLinkedScriptEventArgs : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _isRunLinkedScript;

        public RunLinkedScriptEventArgs()
        {
            objLog.Debug("Constructor Called");
        }

        public RunLinkedScriptEventArgs(bool pValue)
        {
            objLog.Debug("Overloaded Constructor Called");
            _isRunLinkedScript = pValue;
        }

        public bool IsRunLinkedScript
        {
            get { return _isRunLinkedScript; }
            set { _isRunLinkedScript = value; }
        }
    }

    /// <summary>
    /// Carries one flag, IsNotifyIcon, which is false unless set by the one-argument constructor or
    /// the setter.
    /// </summary>
    public sealed class NotifyRunEventArgs : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _isNotifyIcon;

        public NotifyRunEventArgs()
        {
            objLog.Debug("Constructor Called");
        }

        public NotifyRunEventArgs(bool pValue)
        {
            objLog.Debug("Overloaded Constructor Called");
            _isNotifyIcon = pValue;
        }

        public bool IsNotifyIcon
        {
            get { return _isNotifyIcon; }
            set { _isNotifyIcon = value; }
        }
    }

    /// <summary>
    /// Carries a message together with a CancelOption flag; the two-argument constructor sets both
    /// at once.
    /// </summary>
    public sealed class ExportEventArgs : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string _message;
        private bool _cancelOption;

        public ExportEventArgs()
        {
            objLog.Debug("Constructor Called");
        }

        public ExportEventArgs(string pMessage, bool canceloption)
        {
            objLog.Debug("Overloaded Constructor Called");
            _message = pMessage;
            _cancelOption = canceloption;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public bool CancelOption
        {
            get { return _cancelOption; }
            set { _cancelOption = value; }
        }
    }

    /// <summary>
    /// Carries an ArrayList of invalid data; InvalidData is null until the one-argument constructor
    /// or the setter assigns it.
    /// </summary>
    public sealed class ExportWriteHeaders : EventArgs
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ExportWriteHeaders()
        {
            objLog.Debug("Constructor Called");
        }

        public ExportWriteHeaders(ArrayList parInvalid)
        {
            objLog.Debug("Overloaded Constructor Called");
            InvalidData = parInvalid;
        }

        public ArrayList InvalidData { get; set; }
    }
}
