/*
 * Loads a rule file into a DataSet when constructed, from ShuttleRule.xml beside the executing
 * assembly or from a given path, and also parses its DOCUMENTUPLOAD section with LINQ to XML into
 * a list of DocumentUploadObject. Callers then use PopulatralneDorRule(name, mode) to set
 * TxnRecordMode and LaunchGUI for one transaction from the TXNRULE table, trying exact name
 * matches before pattern rows. The ERRORS, COMMITCODES, BACKUPSAPDATA and CONTROLIDNOTFOUNDRULE
 * tables are queried through the Is... and Get... methods, while WfmRecordingMode reloads the file
 * on every call. When the file is missing or unreadable the DataSet stays null, and the methods
 * that test it fall back to their defaults.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.ShuttleFile
{
    public sealed class ShuttleRule
    {
        #region 'Required Objects'

        // Create the Logging object of specified type.
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Column names of the rule tables; the methods below index rows by literal strings with
        /// the same values.
        /// </summary>
        private struct Columns
        {
            public const string TransactionName = "TXNNAME";
            public const string RecordingMode = "TXNDEFMODE";
            public const string LaunchGui = "LAUNCHGUI";
            public const string MessageId = "MSGID";
            public const string MessageNo = "MSGNO";
            public const string CommitCode = "COMMITCODE";
            public const string TCode = "TCODE";
        }

        #endregion 'Required Objects'

        #region "ShuttleRule Variables"

        /// <summary>
        /// Field initializers run before either constructor body, so the path overload replaces
        /// this default before the file is read.
        /// </summary>
        private string mstrShuttleRulePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ShuttleRule.xml");
        /// <summary>
        /// Starting recording mode; PopulatralneDorRule overwrites it with the caller's mode and
        /// then with any matching rule.
        /// </summary>
        private int _txnRecordMode = 2;
        /// <summary>
        /// ReadXml infers the tables from element names, e.g. TXNRULE, ERRORS, COMMITCODES; null
        /// when the file is missing or failed to load.
        /// </summary>
        private DataSet mdsetShuttleRule;
        /// <summary>
        /// The ERRORS table that IsError scans; null when the file has no ERRORS elements.
        /// </summary>
        private DataTable mdtblErrors;

        private bool _launchGUI = false;

        /// <summary>
        /// Stays null when the file is missing or its DOCUMENTUPLOAD section fails to parse, and
        /// GetDocumentUploadObjectForTCode then returns null.
        /// </summary>
        private List<DocumentUploadObject> lstDocObjects;

        #endregion "ShuttleRule Variables"

        #region "ShuttleRule Constructors"

        public ShuttleRule()
        {
            objLog.Debug("Initializing Rule file");
            PopulatralneDorRule();
            objLog.Debug("Initializing Rule file : Success");
        }

        public ShuttleRule(string pstrShuttleRulePath)
        {
            objLog.Debug("Overload constructor for SERVER.");
            mstrShuttleRulePath = pstrShuttleRulePath;
            // The path must be assigned before loading, since the load reads mstrShuttleRulePath.
            PopulatralneDorRule();
            objLog.Debug("Overload constructor for SERVER : Success");
        }

        #endregion "ShuttleRule Constructors"

        #region "ShuttleRule Properties"

        /// <summary>
        /// Recording mode like CATT or eCATT or VBScript
        /// Same as mintRecordingMode for legacy.
        /// </summary>
        public int TxnRecordMode
        {
            get { return _txnRecordMode; }
            set { _txnRecordMode = value; }
        }

        /// <summary>
        /// Whether Shuttle GUI needs to be launched or not.
        /// Same as mblnLaunchGUISHUTTLE for legacy.
        /// </summary>
        public bool LaunchGUI
        {
            get { return _launchGUI; }
            set { _launchGUI = value; }
        }

        #endregion "ShuttleRule Properties"

        #region "Public Methods"

        /// <summary>
        /// Populates Shuttle Rule parameters based on Transaction Name and Recording mode from registry.
        /// </summary>
        /// <param name="pstrTxnName"></param>
        /// <param name="penuRecMode"></param>
        public void PopulatralneDorRule(string pstrTxnName, RecordingModes penuRecMode)
        {
            objLog.Debug("Getting Recording mode");
            // The caller's mode is stored first so it stands when no rule matches or a rule
            // starting with '*' ends the search; Convert.ToInt32 yields the enum's underlying
            // number.
            _txnRecordMode = Convert.ToInt32(penuRecMode); // CInt(penuRecMode)
            // Reset on every call so the flag from a previous transaction never carries over to
            // one whose rule has no LAUNCHGUI value.
            _launchGUI = false;
            string txnName;

            // If dataset is valid, then populate properties else do nothing
            if (!(mdsetShuttleRule == null))
            {
                objLog.Debug("Populating shuttle rules from data set");
                // Method 1: Try for perfect matching of the TransactionName
                foreach (DataRow dr in mdsetShuttleRule.Tables["TXNRULE"].Rows)
                {
                    txnName = dr["TXNNAME"].ToString();
                    if (txnName.Equals(pstrTxnName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Perfect match
                        if (dr["TXNDEFMODE"] != null)
                        {
                            // TryParse writes straight into _txnRecordMode, so a cell that doesn't
                            // parse as an integer leaves 0 there, not the caller's mode.
                            int.TryParse(dr["TXNDEFMODE"].ToString(), out _txnRecordMode);
                        }
                        if (dr["LAUNCHGUI"] != DBNull.Value)
                        {
                            // Convert.ToBoolean accepts text such as "true" or "False"; other text
                            // throws FormatException to the caller.
                            _launchGUI = Convert.ToBoolean(dr["LAUNCHGUI"]);
                        }
                        return;
                    }
                }

                // Method 2: Try to find Regex pattern match.
                // A rule name starting with '*' ends the search and keeps the current recording mode.
                Regex r;
                // Second pass, in table order: the first pattern row that matches wins; plain
                // names were already tried in the first pass.
                foreach (DataRow dr in mdsetShuttleRule.Tables["TXNRULE"].Rows)
                {
                    txnName = dr["TXNNAME"].ToString();
                    if (txnName.StartsWith("*"))
                    {
                        return;
                    }
                    else if (txnName.IndexOf("*") > -1 ||
                            (txnName.IndexOf("^") > -1 || txnName.IndexOf("]") > -1 || txnName.IndexOf("$") > -1))
                    {
                        // An invalid pattern makes the Regex constructor throw ArgumentException,
                        // which is not caught here.
                        r = new Regex(txnName);
                        if (r.IsMatch(pstrTxnName))
                        {
                            if (dr["TXNDEFMODE"] != null)
                            {
                                int.TryParse(dr["TXNDEFMODE"].ToString(), out _txnRecordMode);
                            }

                            if (dr["LAUNCHGUI"] != DBNull.Value)
                            {
                                _launchGUI = Convert.ToBoolean(dr["LAUNCHGUI"]);
                            }

                            return;
                        }
                    }
                }
                // This is to keep the errors table so while "is error" checks it does the check correctly
                mdtblErrors = mdsetShuttleRule.Tables["ERRORS"];
            }
            objLog.Debug("Populate Shuttle Rule : Success");
        }

        /// <summary>
        /// Returns the recording from ShuttleFile.
        /// </summary>
        public string WfmRecordingMode(string pstrTxnName)
        {
            objLog.Debug("Populating document upload information from ShuttleRule.xml");
            string recordingMode = string.Empty;
            // The file is read again on each call, apart from the DataSet; Load is outside the
            // try, so a missing or malformed file throws to the caller.
            XDocument shuttleDoc = XDocument.Load(mstrShuttleRulePath);
            try
            {
                if (shuttleDoc.Root.Element("WFM") != null && shuttleDoc.Root.Element("WFM").Element("TXNNAME") != null)
                {
                    // The first TXNNAME child whose NAME attribute matches, ignoring case, gives
                    // its TXNDEFMODE text. No match makes FirstOrDefault return null, so the
                    // result is null here but empty when WFM or its TXNNAME children are absent. A
                    // child missing NAME or TXNDEFMODE throws NullReferenceException, which is
                    // logged below, and the empty default is returned.
                    recordingMode = shuttleDoc.Root.Element("WFM").Elements("TXNNAME")
                                .Where(y => y.Attribute("NAME").Value.Equals(pstrTxnName, StringComparison.InvariantCultureIgnoreCase))
                                .Select(y => y.Element("TXNDEFMODE").Value).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.StackTrace);
            }

            return recordingMode;
        }

        /// <summary>
        /// Returns true if SAP Message ID/error present in RID is present in ShuttleRule.xml as an error.
        /// </summary>
        public bool IsError(string pstrMsgID)
        {
            objLog.Debug("Comparing Error String with SAP message ID, return true if matches");
            bool boolisError = false;
            if (!(mdtblErrors == null))
            {
                string errorMsgID = string.Empty;
                int count = mdtblErrors.Rows.Count;
                // Every row is compared without stopping early; the key is MSGID followed directly
                // by MSGNO, e.g. MSGID "V1" and MSGNO "320" give "V1320", matched ignoring case.
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = mdtblErrors.Rows[i];
                    errorMsgID = dr["MSGID"].ToString() + dr["MSGNO"].ToString();
                    if (errorMsgID.Equals(pstrMsgID, StringComparison.OrdinalIgnoreCase))
                    {
                        boolisError = true;
                    }
                }
            }
            objLog.Debug("Comparing Error String with SAP message ID : Success");
            return boolisError;
        }

        /// <summary>
        /// Returns true if Shuttle Rule have list of COMMIT Codes matching to COMMIT Code passed/present in RunCommandSet during Validation
        /// </summary>
        public bool IsCommitCode(string pstrCommitCode)
        {
            objLog.Debug("Checking if Shuttle Rule has same COMMIT Code as present in RunCommandSet while Validation");
            bool isCommitCode = false;
            if (!(mdsetShuttleRule == null))
            {
                string commitCode = string.Empty;
                // True if any row's COMMITCODE equals the argument ignoring case; the loop runs to
                // the end either way.
                foreach (DataRow dr in mdsetShuttleRule.Tables["COMMITCODES"].Rows)
                {
                    if (dr["COMMITCODE"] != null)
                    {
                        commitCode = dr["COMMITCODE"].ToString();
                        if (commitCode.Equals(pstrCommitCode, StringComparison.OrdinalIgnoreCase))
                        {
                            isCommitCode = true;
                        }
                    }
                }
            }
            objLog.Debug("Checking if Shuttle Rule has same COMMIT Code as present in RunCommandSet while Validation : Success");
            return isCommitCode;
        }

        /// <summary>
        /// Returns true if back up is configured and tcode is present in ShuttleRule.xml file.
        /// </summary>
        public bool IsTcodeAvailableForBackUp(string pstrTcode)
        {
            bool isTcodeAvailableForBackUp = false;
            if (!(mdsetShuttleRule == null))
            {
                string tcode = string.Empty;
                // Same scan over BACKUPSAPDATA: any TCODE equal to the argument, ignoring case,
                // gives true.
                foreach (DataRow dr in mdsetShuttleRule.Tables["BACKUPSAPDATA"].Rows)
                {
                    if (dr["TCODE"] != null)
                    {
                        tcode = dr["TCODE"].ToString();
                        if (tcode.Equals(pstrTcode, StringComparison.OrdinalIgnoreCase))
                        {
                            isTcodeAvailableForBackUp = true;
                        }
                    }
                }
            }
            return isTcodeAvailableForBackUp;
        }

        public DocumentUploadObject GetDocumentUploadObjectForTCode(string pstrTxCode)
        {
            if (lstDocObjects == null)
                return null;
            // The argument is upper-cased but stored codes are compared exactly, so a TXCODE
            // written in lower case in the file never matches; a null argument throws. Example:
            // "va01" becomes "VA01" and matches an object listing "VA01".
            IEnumerable<DocumentUploadObject> objResult = lstDocObjects.Where(x => x.TxCodes.Contains((pstrTxCode).ToUpperInvariant()));

            // With several objects listing the same code, the first in file order is returned.
            if (objResult.Count() > 0)
                return objResult.First();
            return null;
        }

        internal DataRow[] GetListOfAlternativeControlIds(string pstrTransactionCode)
        {
            DataRow[] controlidRow = null;
            // Returns null, not an empty array, when the rules or this table are absent, so
            // callers must check for null.
            if (mdsetShuttleRule != null && mdsetShuttleRule.Tables.Contains("CONTROLIDNOTFOUNDRULE"))
            {
                // Single quotes are doubled for DataTable.Select filter syntax, e.g. O'X becomes
                // 'O''X'; a null code is matched as an empty name.
                string transactionCode = (pstrTransactionCode ?? string.Empty).Replace("'", "''");
                controlidRow = mdsetShuttleRule.Tables["CONTROLIDNOTFOUNDRULE"].Select("TXNNAME = '" + transactionCode + "'");
            }
            return controlidRow;
        }

        #endregion "Public Methods"

        #region "Private Methods"

        #region "XML Methods"

        /// <summary>
        /// Reads ShuttleRule Xml file and populates corresponding collections using Data set object.
        /// </summary>
        private void PopulatralneDorRule()
        {
            // A missing file is not reported: the DataSet stays null and the lookup methods that
            // test it return their defaults.
            if (File.Exists(mstrShuttleRulePath))
            {
                try
                {
                    objLog.Debug("Reading ShuttleRule Xml file");
                    mdsetShuttleRule = new DataSet();
                    mdsetShuttleRule.ReadXml(mstrShuttleRulePath);
                    // ERRORS may be absent, leaving mdtblErrors null, so IsError returns false.
                    mdtblErrors = mdsetShuttleRule.Tables["ERRORS"];

                    try
                    {
                        // Separate try so a bad DOCUMENTUPLOAD section only leaves lstDocObjects
                        // null and keeps the loaded rules.
                        PopulateDocUploadInfo();
                    }
                    catch (Exception ex)
                    {
                        objLog.Error("Exception thrown in reading document upload information", ex);
                    }
                    objLog.Debug("Shuttle Rule Xml Read and Data set populated");
                }
                catch
                {
                    // Any read failure drops the whole DataSet, so later lookups act as if no file
                    // existed.
                    objLog.Error("Exception thrown in reading Shuttle Rule Xml");
                    // Check the mdsetShuttleRule in popuaterules
                    mdsetShuttleRule = null;
                }
            }
        }

        private void PopulateDocUploadInfo()
        {
            objLog.Debug("Populating document upload information from ShuttleRule.xml");

            // The same file is parsed a second time, with LINQ to XML, to build typed objects.
            XDocument shuttleDoc = XDocument.Load(mstrShuttleRulePath);

            // Throws NullReferenceException when DOCUMENTUPLOAD or any Name, Description, Length
            // or Padding attribute is missing, and FormatException when Length isn't an integer or
            // Padding isn't true/false. lstDocObjects is assigned only after ToList finishes, so a
            // failure leaves it null. MappedColName, MappingType, Value and FreeText stay at their
            // defaults.
            lstDocObjects = shuttleDoc.Root.Element("DOCUMENTUPLOAD").Elements("OBJECTNAME")
                        .Select(y => new DocumentUploadObject
                        {
                            ObjectName = y.Attribute("Name").Value,
                            TxCodes = y.Elements("TXCODE")
                                       .Select(x => x.Value).ToList(),
                            ObjectFields = y.Elements("FIELD").Select(z => new DocField
                            {
                                Name = z.Attribute("Name").Value,
                                Description = z.Attribute("Description").Value,
                                FieldLength = Convert.ToInt32(z.Attribute("Length").Value),
                                PaddingEnabled = Convert.ToBoolean(z.Attribute("Padding").Value)
                            }).ToList(),
                        }).ToList();
        }

        #endregion "XML Methods"

        #endregion "Private Methods"
    }
}
