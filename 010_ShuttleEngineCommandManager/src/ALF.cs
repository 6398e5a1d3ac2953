/*
 * Models the #AL command, whose argument is either a path ending in ".alf" (any case) or,
 * otherwise, a connection string. The two forms are kept apart, and each setter empties the other
 * field. File arguments go through CheckFileExist, which writes a syntax error message into
 * ErrorneousText[0] when the path is empty or no such file exists, and clears that slot otherwise.
 * ToString writes the command back only in file form.
 */
using System;
using System.IO;
using System.Reflection;
using Talberen.Transaction.MetaDataReader.Resource;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class ALF : ShuttleCommand
    {
        private string _filename = string.Empty;
        private string _connectionString = string.Empty;

        public ALF()
        {
            objLog.Debug("Default Constructor Called - #AL");
        }

        public ALF(String pFilename)
        {
            objLog.Debug("OverLoaded Constructor Called - #AL");
            if (pFilename.EndsWith(".alf", StringComparison.OrdinalIgnoreCase))
            {
                Filename = pFilename.Trim();
                _connectionString = string.Empty;
            }
            else
            {
                Filename = string.Empty;
                _connectionString = pFilename.Trim();
            }
        }

        public String Filename
        {
            get
            {
                // Each read of Filename re-runs the existence check, so the error slot reflects
                // the file system at the moment of the read. In connection-string mode the error
                // is simply cleared.
                _filename = _filename.Trim();
                if (_connectionString.Length == 0)
                {
                    CheckFileExist(_filename);
                }
                else
                {
                    ErrorneousText[0] = string.Empty;
                }
                return _filename;
            }
            set
            {
                value = value.Trim();
                _filename = value;
                // An empty filename is stored here without being flagged.
                if (_filename.Length > 0)
                {
                    CheckFileExist(_filename);
                }
                _connectionString = string.Empty;
            }
        }

        public String ConnectionString
        {
            get
            {
                _connectionString = _connectionString.Trim();
                return _connectionString;
            }
            set
            {
                value = value.Trim();
                _connectionString = value;
                _filename = string.Empty;
                ErrorneousText[0] = string.Empty;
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
            objLog.Debug("Parsing the Command - #AL");
            // Drops the three-character "#AL" prefix. For example, "#ALC:\data\x.ALF" leaves
            // "C:\data\x.ALF", which passes the suffix test and is stored through the Filename
            // setter.
            string pstrTemp = pstrCmd.Substring(3);
            ErrorneousText[0] = string.Empty;
            if (pstrTemp.EndsWith(".alf", StringComparison.OrdinalIgnoreCase))
            {
                Filename = pstrTemp.Trim();
                CheckFileExist(_filename);
                _connectionString = string.Empty;
            }
            else
            {
                _connectionString = pstrTemp.Trim();
                _filename = string.Empty;
                ErrorneousText[0] = string.Empty;
            }

            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;

        }

        public override String ToString()
        {
            objLog.Debug("Getting Command string - #AL");
            // Returns null when no filename is held, so a command in connection-string form
            // produces no text.
            return _filename.Length > 0 ? "#AL" + _filename : null;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private void CheckFileExist(string pstrFilename)
        {
            // Starts from a cleared slot so that only this check's outcome remains.
            ErrorneousText[0] = string.Empty;
            // No check is made while a connection string is held.
            if(_connectionString.Length == 0)
            {
                if (pstrFilename.Length == 0)
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_ALFFile;
                }
                else if (!File.Exists(pstrFilename))
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_ALFFilenotExist;
                }
            }
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
