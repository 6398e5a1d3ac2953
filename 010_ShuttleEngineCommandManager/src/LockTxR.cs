/*
 * Holds the password for the +NE command. The setter encrypts each value with EncryptionHandler
 * and EncryptKey before storing it, and the getter decrypts it, so the field holds cipher text
 * while callers see plain text. Parse passes the text after "+NE" through the setter, and ToString
 * reads it back through the getter.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using ShuttleEngine.ShuttleFile;
    using ShuttleEngine.UtilityFiles;
    using log4net;

    [Serializable]
    public sealed class LockTxR : ShuttleCommand
    {
        /// <summary>
        /// The same key is passed to EncryptString and DecryptString, which a round trip needs in
        /// order to recover the text.
        /// </summary>
        const string EncryptKey = "<ENCKEY>";

        private string _txrPasword;

        public LockTxR()
        {
            objLog.Debug("Default constructor called");
        }

        public LockTxR(string pstrValue)
        {
            objLog.Debug("Overloaded constructor called");
            TxrPasword = pstrValue;
        }

        public string TxrPasword
        {

            get
            {
                // An empty stored value is returned as it is, skipping decryption.
                if (_txrPasword.Length > 0)
                {

                    return EncryptionHandler.DecryptString(_txrPasword, EncryptKey);
                }
                return _txrPasword;
            }
            set
            {

                value = EncryptionHandler.EncryptString(value, EncryptKey); // encrypt Text
                // The comparison is made between encrypted forms. Because Parse also goes through
                // this setter, loading a script can set TxScript.DataChanged.
                if (_txrPasword != value)
                {
                    TxScript.DataChanged = true;
                }
                _txrPasword = value;
            }
        }

        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == this.GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +NE");
            // The text after the three-character prefix is taken untrimmed, so any spaces become
            // part of the password.
            TxrPasword = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command String - +NE");
            return "+NE" + TxrPasword;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
