/*
 * Keeps the ordered list of parsed script commands for one file and turns it into what a run
 * needs. Commands enter through AddCommand, ModifyCommand and AddRangeCommand. ValidateCmdSet or
 * ValidateBapiObject then checks them against the data source and collects the mapped field names.
 * GetRuncmdset folds the flat list into a nested run set in which each If, Else or Do block
 * becomes a sub-list headed by its command, and CreateDataTable adds one run-data column per
 * mapped field. InitializeTables creates the upload and download BDC tables, which Process fills
 * by walking the nested set and restarting each Do block until the data source returns no further
 * line item; the BAPI overload of Process walks categories and tables into per-table DataTables
 * instead. Mapped fields, the invalid-value log, the counters in ObjValidateRun and the run-data
 * table are shared across these calls, so validation and run-set building must precede Process,
 * and ReleaseObjectsAfterRun drops the run state.
 */
#region Using

using ShuttleEngine.AppOptions;
using ERPConnect;
using log4net;
using DalbeTia.Proxies;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BDCDATAStructure = DalbeTia.Proxies.SAPContext.BDCDATAStructure;
using BDCDATATable = DalbeTia.Proxies.SAPContext.BDCDATATable;

#endregion Using

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    ///   This class is created to maintain command set for current file 
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class ShuttleCmdSet
    {
        #region ValidateRun

        /// <summary>
        /// Starts with validation switched off: every flag is false, there are ten skip-row slots
        /// and two log slots. Because this is a field holding a struct, statements such as
        /// this.ObjValidateRun.IntDoWhileLevel++ change the stored value in place. Copying the
        /// struct to a local first would only change the copy.
        /// </summary>
        internal ValidateRun ObjValidateRun = new ValidateRun(false);

        // A structure holding information during validation.
        internal struct ValidateRun
        {
            /// <summary>
            /// Switches Process into its validation branches. A Do block is then not restarted at
            /// its Loop row, rows already validated are skipped through AintSkipRowsOnValidate, and
            /// the row number is recorded instead of writing the "Item row" message.
            /// </summary>
            public bool BlnValidate;
            /// <summary>
            /// Holds one count per do-while nesting level of the line-item rows already consumed,
            /// indexed by IntDoWhileLevel. The array has ten entries, so the usable levels are 0 to
            /// 9. On loop exit a child level's count is added into its parent level.
            /// </summary>
            public int[] AintSkipRowsOnValidate;
            /// <summary>
            /// Goes up by one when a DOWHILE_ROW is entered during validation and down by one at
            /// the matching LOOP_ROW or when the loop runs out of rows. It selects the slot in
            /// AintSkipRowsOnValidate.
            /// </summary>
            public int IntDoWhileLevel;
            /// <summary>
            /// Each Process call resets this to false. It becomes true during validation when
            /// GetNextRow finds no further line item for a Do block.
            /// </summary>
            public bool BlnEndOfLineItem;
            /// <summary>
            /// When this is true on entering a Do during validation, the skip count for that level
            /// is reduced by one before it is applied, so one row is read again. It is cleared once
            /// used and whenever a loop runs out of rows.
            /// </summary>
            public bool BlnRunAgain;
            /// <summary>
            /// Receives the data-source row number as text, either at the second element of a block
            /// after a line item was read, or when a loop produced no line items at all.
            /// </summary>
            public string StrLineNumberForLog;
            /// <summary>
            /// Process checks this for non-Excel sources before restoring a saved table counter at
            /// the current do-while level.
            /// </summary>
            public bool BlnFirstAccessData;
            /// <summary>
            /// Slot 0 keeps the deepest do-while level reached for non-Excel sources, and slot 1
            /// keeps the table counter plus one that was current when that level was first reached.
            /// </summary>
            public int[] AintLogLineItem;
            public bool BlnDataChanged;
            /// <summary>
            /// Set true whenever a Do block reads a line item during validation, and false when an
            /// Excel loop at some level consumed no rows.
            /// </summary>
            public bool BlnLineItemPresent;

            /// <summary>
            /// Copies the single flag into every boolean member. It also allocates new arrays, so
            /// two ValidateRun values never share their counters.
            /// </summary>
            public ValidateRun(bool pblnValidate)
            {
                BlnValidate = pblnValidate;
                BlnEndOfLineItem = pblnValidate;
                BlnRunAgain = pblnValidate;
                BlnFirstAccessData = pblnValidate;
                BlnDataChanged = pblnValidate;
                BlnLineItemPresent = pblnValidate;
                AintSkipRowsOnValidate = new int[10];
                AintLogLineItem = new int[2];
                IntDoWhileLevel = 0;
                StrLineNumberForLog = string.Empty;
            }
        }

        #endregion ValidateRun

        #region Variables

        /// <summary>
        /// Logger named after the declaring type; every method here writes its debug, warning and
        /// error messages through it.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Datatable holding the data of the mapped columns for the run
        /// </summary>
        internal DataTable ObjDtRunData;

        /// <summary>
        /// Flat, ordered list of every command in the file. It is the list the constructor
        /// received, so commands added here are visible to the caller that owns that list.
        /// </summary>
        private ArrayList mobjArrCmd;
        /// <summary>
        /// Nested run set built by GetRuncmdset. Each element is either a command or an ArrayList
        /// whose first element is the IfCmd or DoWhileCmd that opened the block, and Process and
        /// CreateDataTable rely on that layout.
        /// </summary>
        private ArrayList mRunCmdset;
        /// <summary>
        /// Scratch rows filled by each command's Process call and then copied by
        /// AddRowsToBdcTables. A null download row means the current command produced only an
        /// upload row.
        /// </summary>
        private BDCDATAStructure objUploadRow, objDownloadRow;
        /// <summary>
        /// Number of screens for which a read-from-SAP screen row was created on the first pass.
        /// InitializeTables resets it to zero.
        /// </summary>
        private int mintScreenCountForLogViewer;
        private Bapi mobjBapiXmlObject;
        private DataSet objDataSetForUpload;
        /// <summary>
        /// Running count of skipped screens in GUI scripting mode. It forms the numeric suffix of
        /// the skipScreenField tag, so the third skipped screen tags its rows "skipscreen3".
        /// </summary>
        private long dynbeginforSkipFieldRows;
        /// <summary>
        /// True while the rows being built belong to a screen marked SkipScreen in GUI scripting
        /// mode; it decides whether the copied rows get a skipscreen tag.
        /// </summary>
        private bool skipscreenField;
        /// <summary>
        /// Count of enabled screen and field commands found by the last GetRuncmdset call,
        /// including fields inside If and Do blocks.
        /// </summary>
        private int mintEnabledRows;
        private BDCDATATable objUploadTable;
        private BDCDATATable objDownloadTable;
        private DataSet objDataSetForDownload;
        private DataSet mobjDataSetForStructure;
        /// <summary>
        /// One ArrayList per range-based (not id-based) Do command seen during ValidateCmdSet. Each
        /// holds the mapped values of the looping fields inside that Do, and the lists are handed
        /// to the data source as DoWhileArray.
        /// </summary>
        private ArrayList marrDoWhileFields;
        /// <summary>
        /// Maps the text of an outermost do-while command to its ID column.
        /// ResetRowOnameIndentatedLoops uses it so each such loop, and each ID column, repositions
        /// the data source only once.
        /// </summary>
        private Dictionary<string, string> mDowhileCommand;
        private DataSet mobjDataSet;
        private MappingPatternType mobjMappingPattern;
        /// <summary>
        /// Data-source field names referenced by the script, collected during validation. Process
        /// passes it to the data source's GetNextRow and to If commands so they know which fields
        /// to read.
        /// </summary>
        private ArrayList mobjArrMappedFields;
        private IDataSourceManager _dataSource;
        /// <summary>
        /// Maps a 1-based counter to the resolved data-source column of every read-from-SAP row
        /// built by Process. The counter text is passed to the field command so its downloaded
        /// value can later be written to that column.
        /// </summary>
        private Dictionary<int, string> _backupList;
        /// <summary>
        /// Set by Process once any upload row has been produced, so callers can tell whether the
        /// transaction carries uploaded data.
        /// </summary>
        private bool _uploadVariableFound;
        private MapperSheetType _mapperSheetType;
        /// <summary>
        /// Only a setter exists, so code in this class never reads the list back.
        /// </summary>
        private List<string> _xlSheetList;
        /// <summary>
        /// Starts true; the BAPI Process sets it false when a loop reads a line item and true again
        /// when the loop runs out of rows.
        /// </summary>
        private bool mblnLineItemNotFound = true;
        /// <summary>
        /// Caches the evaluated result of each BAPI field condition string, keyed by the condition
        /// text including any leading '!'. The BAPI Process clears it after every field, so a
        /// cached result lives only while one field's conditions are combined.
        /// </summary>
        private Dictionary<string, bool> mIfConditionDictionary = new Dictionary<string, bool>();
        /// <summary>
        /// Row of the data source that holds the multi-byte code-page markers. -1 means none; the
        /// MultiByteColumn command sets it in GetRuncmdset, and only values above zero trigger the
        /// code-page reading.
        /// </summary>
        private int mintMultiByteRow = -1;
        /// <summary>
        /// Works as a stack of InvalidValueList entries, one per open Do block, with the innermost
        /// at index 0. An entry is inserted at the front on each DOWHILE_ROW and removed when its
        /// loop row is reached or its loop runs out of rows.
        /// </summary>
        private ArrayList objInvalidLogList = new ArrayList();
        /// <summary>
        /// Maps a mapped column name to the first value that failed its list-of-values check. Later
        /// failures in the same column are not recorded.
        /// </summary>
        private Dictionary<string, string> _objInvaliddataLog = new Dictionary<string, string>();
        /// <summary>
        /// Date in yyyyMMdd form. A web-service XML date field whose converted value equals it is
        /// left out of the upload entirely.
        /// </summary>
        private string skipDateValue = "17000101";

        #endregion Variables

        #region constructor

        /// <summary>
        /// Keeps the reference itself rather than a copy, so this object and the caller work on the
        /// same command list.
        /// </summary>
        internal ShuttleCmdSet(ref ArrayList pobjArrayList)
        {
            mobjArrCmd = pobjArrayList;
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Get or set the sheet type for Datasource.
        /// </summary>
        public MapperSheetType MapperSheetType
        {
            get { return _mapperSheetType; }
            set { _mapperSheetType = value; }
        }

        /// <summary>
        /// Gets or sets the excel sheet list field.
        /// </summary>
        public List<string> XLSheetList
        {
            // Write-only: the list is stored but nothing in this class reads it.
            set { _xlSheetList = value; }
        }

        /// <summary>
        /// Dictionary for invalid field and its values
        /// </summary>
        public Dictionary<string, string> ObjInvalidDataLog
        {
            get { return this._objInvaliddataLog; }
            set { this._objInvaliddataLog = value; }
        }

        /// <summary>
        /// Property for Mapping Datasource as internal variable _DataSource
        /// </summary>
        internal IDataSourceManager DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// Get or Set Dictionary data structure which contains Do command information.
        /// </summary>
        internal Dictionary<string, String> DowhileCommandDictionary
        {
            get { return mDowhileCommand; }
            set { mDowhileCommand = value; }
        }

        /// <summary>
        /// Exposes the same flat list as mobjArrCmd, so assigning it replaces the command list used
        /// by every other method.
        /// </summary>
        internal ArrayList CommandArray
        {
            get { return mobjArrCmd; }
            set { mobjArrCmd = value; }
        }

        internal Dictionary<int, string> BackupList
        {
            get { return _backupList; }
            set { _backupList = value; }
        }

        /// <summary>
        /// Exposes the nested run set built by GetRuncmdset. ReleaseObjectsAfterRun sets it to
        /// null.
        /// </summary>
        internal ArrayList RunCommandArray
        {
            get { return mRunCmdset; }
            set { mRunCmdset = value; }
        }

        /// <summary>
        /// Count of enabled screen and field commands from the last GetRuncmdset call.
        /// </summary>
        internal int EnabledRows
        {
            get { return mintEnabledRows; }
            set { mintEnabledRows = value; }
        }

        internal int ScreenCountForLogViewer
        {
            get { return mintScreenCountForLogViewer; }
            set { mintScreenCountForLogViewer = value; }
        }

        internal ArrayList MappedFieldsArray
        {
            get { return mobjArrMappedFields; }
            set { mobjArrMappedFields = value; }
        }

        internal MappingPatternType MappingPattern
        {
            get { return mobjMappingPattern; }
            set { mobjMappingPattern = value; }
        }

        internal Bapi BapiXmlObject
        {
            get { return mobjBapiXmlObject; }
            set { mobjBapiXmlObject = value; }
        }

        internal DataSet DSCommandSet
        {
            get { return mobjDataSet; }
            set { mobjDataSet = value; }
        }

        internal DataSet DataSetForStructure
        {
            get { return mobjDataSetForStructure; }
            set { mobjDataSetForStructure = value; }
        }

        internal DataSet DataSetForUpload
        {
            get { return objDataSetForUpload; }
            set { objDataSetForUpload = value; }
        }

        internal DataSet DataSetForDownload
        {
            get { return objDataSetForDownload; }
            set { objDataSetForDownload = value; }
        }

        internal Dictionary<string, bool> IfConditionDictionary
        {
            get { return mIfConditionDictionary; }
            set { mIfConditionDictionary = value; }
        }

        internal bool LineItemNotFound
        {
            get { return mblnLineItemNotFound; }
            set { mblnLineItemNotFound = value; }
        }

        internal ArrayList DoWhileFieldsArray
        {
            get { return marrDoWhileFields; }
            set { marrDoWhileFields = value; }
        }

        internal BDCDATATable UploadTable
        {
            get { return objUploadTable; }
            set { objUploadTable = value; }
        }

        internal BDCDATATable DownloadTable
        {
            get { return objDownloadTable; }
            set { objDownloadTable = value; }
        }

        internal bool UploadVariableFound
        {
            get { return _uploadVariableFound; }
            set { _uploadVariableFound = value; }
        }

        /// <summary>
        /// Read-only: the skip date cannot be changed from outside.
        /// </summary>
        internal string SkipDateValue
        {
            get { return this.skipDateValue; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Method to parse and add the command to command list
        /// </summary>
        /// <param name="pstrCmd">Command to be added</param>
        /// <param name="pintLineNo">Line number</param>
        /// <param name="pintInsertPosition">Position of command to be added (-1 for end of the list)</param>
        /// <param name="pintIndentLevel">Indent level of command</param>
        /// <param name="pintDoIndentLevel">Loop do count</param>
        internal void AddCommand(string pstrCmd, int pintLineNo, int pintInsertPosition, ref int pintIndentLevel, ref int pintDoIndentLevel)
        {
            objLog.Debug("Adding command into commandlist");
            // Parses the command text into the matching command object, carrying the script line
            // number and the current If and Do indent levels.
            ShuttleCommand objShuttleCommand = ShuttleCommand.GetCommandObject(pstrCmd, pintLineNo, pintIndentLevel, pintDoIndentLevel);
            // A BAPI command carries a serialized Bapi in its text. The deserialized Bapi object
            // is appended before the BapiCommand itself, so the list holds both, and it always
            // goes to the end even when an insert position is given.
            if (objShuttleCommand is BapiCommand)
            {
                BapiCommand objCommand = objShuttleCommand as BapiCommand;
                this.mobjArrCmd.Add(Controller.DeserializeToObject(objCommand.Text) as CommandManager.Bapi);
            }

            // -1 appends. Any other value is passed to Insert, which shifts the commands at and
            // after that position one place right and accepts only positions from 0 to Count.
            if (pintInsertPosition == -1)
            {
                this.mobjArrCmd.Add(objShuttleCommand);
            }
            else
            {
                this.mobjArrCmd.Insert(pintInsertPosition, objShuttleCommand);
            }

            objLog.Debug("command added: " + pstrCmd);
        }

        /// <summary>
        /// Method to add the command to commandlist
        /// </summary>
        /// <param name="pObj">Command object</param>
        internal void AddCommand(object pObj)
        {
            // An AvgRecordTime command is always placed at index 1, just after the first command.
            // Insert(1) requires the list to hold at least one element already.
            if (pObj is AvgRecordTime)
            {
                this.mobjArrCmd.Insert(1, pObj);
            }
            else
            {
                this.mobjArrCmd.Add(pObj);
            }
        }

        /// <summary>
        /// Checks for Datasource and textRow
        /// </summary>
        /// <returns>Returns false if Datasource or textRow : true, if Datasource and textrow are missing</returns>
        internal bool IsCommandSetValid()
        {
            objLog.Debug("Checking if commandlist contains any command");
            // A blank DatasourceNameCmd is used as the search key, so finding the file's
            // data-source command depends on how that command type defines equality. Without it
            // the set is invalid.
            if (this.mobjArrCmd.IndexOf(new DatasourceNameCmd()) == -1)
            {
                return false;
            }

            // The set is valid as soon as any command is not a TextRow; a list made only of text
            // rows is invalid.
            foreach (ShuttleCommand objShuttleCommand in this.mobjArrCmd)
            {
                if (!(objShuttleCommand is TextRow))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method to modify the command in the commandlist
        /// </summary>
        /// <param name="pstrCommandName">Name of the command to be modified</param>
        /// <param name="pblnbyPassCommandinBapi">Bypass the checking for Backup Sapdata option for bypass validation</param>
        internal void ModifyCommand(string pstrCommandName, bool pblnbyPassCommandinBapi)
        {
            objLog.Debug("Modify command in command list");
            // Parses the new command text with line number and indent levels set to zero; it
            // replaces an existing command of the same kind or is appended.
            ShuttleCommand objModifiedCommand = ShuttleCommand.GetCommandObject(pstrCommandName, 0, 0, 0);
            // In the runSHUTTLE edition these command kinds are protected: the request is logged
            // as an error and the list is left unchanged.
            if (TxApp.ApplicationEdition == TxApp.Edition.runSHUTTLE)
            {
                if (objModifiedCommand is AE || objModifiedCommand is AR || objModifiedCommand is LinkedScript || objModifiedCommand is SkipFldIndicator ||
                    objModifiedCommand is BD || objModifiedCommand is KC || objModifiedCommand is RunNotPosted || objModifiedCommand is DelayBeforeLogon || objModifiedCommand is SaveDSonRun)
                {
                    objLog.Error(string.Format("Command {0} can not be modified", pstrCommandName));
                    return;
                }
            }

            // When the bypass flag is set, the BD command that turns on backup of SAP data cannot
            // be changed either.
            if (pblnbyPassCommandinBapi && objModifiedCommand is BD)
            {
                objLog.Error(string.Format("Command {0} can not be modified", pstrCommandName));
                return;
            }

            // Finds the existing command that equals the new one. Replacing it at the same index
            // keeps its position; for example a command at index 4 is removed and the new one
            // inserted at 4. When none is found the new command goes to the end.
            int intCommandIndex = this.mobjArrCmd.IndexOf(objModifiedCommand, 0);
            if (intCommandIndex == -1)
            {
                this.mobjArrCmd.Add(objModifiedCommand);
            }
            else
            {
                this.mobjArrCmd.RemoveAt(intCommandIndex);
                this.mobjArrCmd.Insert(intCommandIndex, objModifiedCommand);
            }

            objLog.Debug(string.Format("Command {0} is modified in the command list", pstrCommandName));
        }

        /// <summary>
        /// Method to add or modify Range of rows command in command list
        /// </summary>
        /// <param name="pstrRangeOfRows">Range of rows</param>
        internal void AddRangeCommand(string pstrRangeOfRows)
        {
            objLog.Debug("Adding Range command to command list");
            // Keeps at most one RangeOfRows command: a blank probe finds an existing one, whose
            // Range text is then overwritten instead of adding a second.
            int intCommandIndex = this.mobjArrCmd.IndexOf(new RangeOfRows());
            if (intCommandIndex == -1)
            {
                this.mobjArrCmd.Add(new RangeOfRows(pstrRangeOfRows));
            }
            else
            {
                ((RangeOfRows)this.mobjArrCmd[intCommandIndex]).Range = pstrRangeOfRows;
            }
        }

        /// <summary>
        /// Method to check for same do indent level multiple loops
        /// </summary>
        /// <param name="palstRunCmd">Runcommandlist</param>
        /// <param name="pintCounter">Level counter</param>
        /// <returns>True, if continue indent exists, else false</returns>
        internal bool CheckForSameDoWhileIndentLevels(ArrayList palstRunCmd, ref int pintCounter)
        {
            objLog.Debug("Checking for same indent level multiple loops in case of validation");
            bool blnEqualLevelsFound = false;
            // Walks nested block lists recursively, sharing one depth counter through the ref
            // parameter. A Do deeper than the counter raises the counter; a Do at or below it
            // means two loops sit at the same indent level. For example, Do at indent 1 moves the
            // counter from 0 to 1, and a second Do at indent 1 then reports true.
            for (int intCounter = 0; intCounter < palstRunCmd.Count; intCounter++)
            {
                if (palstRunCmd[intCounter] is ArrayList)
                {
                    blnEqualLevelsFound = CheckForSameDoWhileIndentLevels(palstRunCmd[intCounter] as ArrayList, ref pintCounter);
                }
                else if (palstRunCmd[intCounter] is DoWhileCmd)
                {
                    int iIndentLevel = ((DoWhileCmd)palstRunCmd[intCounter]).IndentLevel;
                    if (iIndentLevel > pintCounter)
                    {
                        pintCounter++;
                    }
                    else
                    {
                        blnEqualLevelsFound = true;
                    }
                }

                // The search stops at the first equal level found; a true result from a nested
                // list also ends the outer loop.
                if (blnEqualLevelsFound)
                {
                    break;
                }
            }

            objLog.Debug("Multiple loops found: " + blnEqualLevelsFound.ToString());
            return blnEqualLevelsFound;
        }

        /// <summary>
        /// To check if commandlist contains any upload field
        /// </summary>
        /// <returns>True if it contains upload fields</returns>
        internal bool UploadFieldExists()
        {
            objLog.Debug("Checking if command list contains any upload field or not");
            bool blnUploadFieldExists = false;
            // Each element is cast to ShuttleCommand. The search returns at the first enabled
            // field command whose mapping type is UPLOADFROMDS; disabled commands are ignored.
            foreach (ShuttleCommand objShuttleCmd in this.mobjArrCmd)
            {
                if (objShuttleCmd.Enable)
                {
                    FieldCmd objFieldCmd = objShuttleCmd as FieldCmd;
                    if (objFieldCmd != null && objFieldCmd.MappingType == EnuMappingType.UPLOADFROMDS)
                    {
                        blnUploadFieldExists = true;
                        break;
                    }
                }
            }

            objLog.Debug("Command list contains upload field: " + blnUploadFieldExists.ToString());
            return blnUploadFieldExists;
        }

        /// <summary>
        /// Method to return all the false if condition commands in dictionary
        /// </summary>
        /// <returns>List of false conditions in dictionary</returns>
        internal IEnumerable<string> GetFalseIfCondition()
        {
            // The query is deferred, so it reflects the dictionary at the time the result is
            // enumerated. The BAPI Process clears the dictionary after each field.
            return this.mIfConditionDictionary.Where(x => x.Value == false).Select(x => x.Key);
        }

        /// <summary>
        /// To create datatable for Bapi dummy data table
        /// </summary>
        /// <param name="strTableName">Table name</param>
        /// <returns>Returns DataTable for Bapi</returns>
        internal DataTable CreateDataTableForBapi(string strTableName)
        {
            // All four columns are strings. FillDataForBapiUploadDownload writes the field name at
            // index 0, the value at index 1 and the padding type by column name; FIELDMAPPED is
            // not written there.
            DataTable objDataTableForUpload = new DataTable(strTableName)
            {
                Columns =
                {
                    new DataColumn("FIELDNAME", typeof(string)),
                    new DataColumn("FIELDVALUE", typeof(string)),
                    new DataColumn("FIELDMAPPED", typeof(string)),
                    new DataColumn("PADDINGTYPE", typeof(string))
                }
            };
            return objDataTableForUpload;
        }

        /// <summary>
        /// Method to set the multibyte code page
        /// </summary>
        /// <param name="pobjDataSource">Mapped datasource</param>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        internal void SetCodePageForBapi(IDataSourceManager pobjDataSource)
        {
            // Runs only after GetRuncmdset has read a MultiByteColumn command that set a row above
            // zero. Otherwise every field keeps its current MultiByteCodePage.
            if (this.mintMultiByteRow > 0)
            {
                string strCellName = string.Empty;
                string strCellValue = string.Empty;

                var categories = UtilityFunctions.GetTableCategories(this.mobjBapiXmlObject);
                IEnumerable<Fields> fields = null;

                foreach (Category category in categories)
                {
                    foreach (Table table in category.Table)
                    {
                        // Only fields that are selected, enabled in both flags and mapped as
                        // UPLOADFROMDS get a code page; read-from-SAP and fixed-value fields are
                        // skipped.
                        fields = table.Fields.Where(x => x.Selected && x.Enable && x.EnableDisable &&
                            x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        foreach (Fields fld in fields)
                        {
                            // Combines the column part of the field's mapped cell, as returned by
                            // GetColumnNameFromCell, with the code-page row. If that column is "B"
                            // and the row is 3, the cell read is "B3".
                            strCellName = ExcelUtils.GetColumnNameFromCell(fld.FieldValue) + this.mintMultiByteRow.ToString();
                            strCellValue = pobjDataSource.Read(strCellName);
                            // A cell starting with "*DB" (in any case) holds a code page after
                            // those three characters; "*DB 932" gives 932. An unparsable remainder
                            // leaves TryParse at 0. Any other cell content sets -1, which means no
                            // conversion in FillDataForBapiUploadDownload.
                            if (strCellValue.StartsWith("*DB", StringComparison.InvariantCultureIgnoreCase))
                            {
                                int intCodepage;
                                int.TryParse(strCellValue.Substring(3).Trim(), out intCodepage);

                                fld.MultiByteCodePage = intCodepage;
                            }
                            else
                            {
                                fld.MultiByteCodePage = -1;
                            }
                        }
                    }
                }

                // Repeats the same code-page lookup for the fields of the BAPI's structures, which
                // are held apart from its tables.
                var structCategories = UtilityFunctions.GetStructureCategory(this.mobjBapiXmlObject);
                foreach (Category structCategory in structCategories)
                {
                    foreach (Structure structure in structCategory.Structure)
                    {
                        fields = structure.Fields.Where(x => x.Selected &&
                            x.Enable && x.EnableDisable && x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        foreach (Fields fld in fields)
                        {
                            strCellName = ExcelUtils.GetColumnNameFromCell(fld.FieldValue) + this.mintMultiByteRow.ToString();
                            strCellValue = pobjDataSource.Read(strCellName);

                            if (strCellValue.StartsWith("*DB", StringComparison.InvariantCultureIgnoreCase))
                            {
                                int intCodepage;
                                int.TryParse(strCellValue.Substring(3).Trim(), out intCodepage);

                                fld.MultiByteCodePage = intCodepage;
                            }
                            else
                            {
                                fld.MultiByteCodePage = -1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to add the backup commands in commandlist
        /// </summary>
        /// <param name="pobjTempRunCmdset">Runcommandset</param>
        /// <param name="pstrBackupSheetName">Backup sheetname</param>
        internal void AddBackupCommandstoRuncmdset(ArrayList pobjTempRunCmdset, string pstrBackupSheetName)
        {
            objLog.Debug("Adding the backup commands in commandlist for 'Backup SAP Data' feature");
            // The end bound is kept in a variable because inserting backup clones makes the list
            // longer while it is walked.
            int intLoop = pobjTempRunCmdset.Count;
            for (int intCounter = 0; intCounter < intLoop; intCounter++)
            {
                object objCommand = pobjTempRunCmdset[intCounter];
                if (objCommand is FieldCmd)
                {
                    FieldCmd objFieldCommand = (FieldCmd)objCommand;
                    FieldCmd objBackupFieldCommand = objFieldCommand.BackupFieldClone(pstrBackupSheetName);
                    if (objBackupFieldCommand != null)
                    {
                        // The clone goes in front of its original field. Both indexes move up by
                        // one: the counter, so the original now at the next position is passed
                        // over, and the end bound, which grew with the list. A field at index 2
                        // thus yields the clone at 2, the original at 3, and the walk continues at
                        // 4.
                        pobjTempRunCmdset.Insert(intCounter, objBackupFieldCommand);
                        intCounter++;
                        intLoop++;
                    }
                }
                else if (objCommand is ArrayList)
                {
                    // Nested If and Do block lists get their backup clones the same way. A null
                    // clone means that field has no backup command.
                    this.AddBackupCommandstoRuncmdset((ArrayList)pobjTempRunCmdset[intCounter], pstrBackupSheetName);
                }
            }

            objLog.Debug("Backup commands are added");
        }

        /// <summary>
        /// Method to get run command set from Datasource for the selected commands
        /// </summary>
        /// <param name="pobjLogStru">Logstructure</param>
        /// <param name="pobjRunCmds">Runconfiguration</param>
        /// <param name="pobjRunOptions">Runoptions</param>
        /// <param name="pDataSource">Datasource object</param>
        internal void GetRuncmdset(TxScript.LogStructure pobjLogStru, TxScript.RunCmds pobjRunCmds, TxScript.RunOptions pobjRunOptions, IDataSourceManager pDataSource)
        {
            // The data source must be stored first, because the three-argument overload checks its
            // type (XmlForms, MsAccess) while building the run set.
            this._dataSource = pDataSource;
            this.GetRuncmdset(pobjLogStru, pobjRunCmds, pobjRunOptions);
        }

        /// <summary>
        /// Method to get run command set from Datasource for the selected commands
        /// </summary>
        /// <param name="pobjLogStru">Logstructure</param>
        /// <param name="pobjRunCmds">Runconfiguration</param>
        /// <param name="pobjRunOptions">Runoptions</param>
        internal void GetRuncmdset(TxScript.LogStructure pobjLogStru, TxScript.RunCmds pobjRunCmds, TxScript.RunOptions pobjRunOptions)
        {
            objLog.Debug("Creating the command set for Run from the command list recursively");
            // Suffix given to upload and read field names for XML form sources, starting at 1 and
            // shared by both kinds. Fields MATNR and QTY, in that order, become MATNR1 and QTY2.
            int intDataChangeCounter = 1;
            // Every call starts with an empty backup list and an empty run set, so a previously
            // built run set is discarded.
            this._backupList = new Dictionary<int, string>();
            this.mRunCmdset = new ArrayList();
            // arrtemp is the list that receives commands at the current nesting depth; it starts
            // as the top-level run set.
            ArrayList arrtemp = new ArrayList();
            // Holds the parent list of each open block, indexed by nesting depth. Depth 1 has no
            // slot because its parent is always mRunCmdset. With fifty slots, depths up to 49 can
            // be recorded.
            ArrayList[] arrtemp1 = new ArrayList[50];
            bool blnUploadVariableFound = false;

            ShuttleCommand objShuttleCommand;
            // Next free position in MessageTranslationArray; each translation fills two
            // consecutive slots.
            short shtMessageTranslationLen = 0;
            // Index, in the current list, of the most recent screen other than the Windows dialog
            // in GUI scripting mode. Windows dialog file fields are inserted at that position.
            int intScreenIndex = -1;
            int intIfCounter = 0;
            mintEnabledRows = 0;

            arrtemp = this.mRunCmdset;

            // The run mode is read before the loop, so the RunMode == 2 checks inside the loop
            // already apply to commands that come before the RunMode command itself.
            int intRunModeIndex = this.mobjArrCmd.IndexOf(new RunMode());
            if (intRunModeIndex > -1)
            {
                pobjRunCmds.RunMode = ((RunMode)this.mobjArrCmd[intRunModeIndex]).Value;
            }

            pobjRunCmds.MapperSheetType = this._mapperSheetType;
            // GUI scripting is used only for run mode 2; every other value selects the BDC path.
            pobjRunCmds.GuiScriptingMode = pobjRunCmds.RunMode == 2 ? true : false;

            int intCommandSetLength = this.mobjArrCmd.Count;
            for (int intCounter = 0; intCounter < intCommandSetLength; intCounter++)
            {
                // Elements that are not ShuttleCommand objects are passed over, and disabled
                // commands contribute nothing to the run set or to the run settings.
                objShuttleCommand = mobjArrCmd[intCounter] as ShuttleCommand;
                if (objShuttleCommand != null)
                {
                    if (objShuttleCommand.Enable)
                    {
                        // Cases are chosen by the exact runtime type name, so a subclass of a
                        // listed command, or a renamed type, falls into the default branch and is
                        // ignored.
                        switch (objShuttleCommand.GetType().Name)
                        {
                            case "ScreenCmd":
                                {
                                    this.mintEnabledRows++;
                                    arrtemp.Add(objShuttleCommand);

                                    // One skippable screen is enough to mark the whole run as
                                    // having conditions on SAP screens.
                                    if (((ScreenCmd)objShuttleCommand).SkipScreen)
                                    {
                                        pobjRunCmds.IfOnSapScreen = true;
                                    }

                                    if (pobjRunCmds.RunMode == 2 && !((ScreenCmd)objShuttleCommand).ScreenName.Equals("Windows Dialog", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        intScreenIndex = arrtemp.Count - 1;
                                    }

                                    break;
                                }

                            case "FieldCmd":
                                {
                                    this.mintEnabledRows++;
                                    FieldCmd objField = null;
                                    // For XML form sources outside web-service calls the field is
                                    // cloned, so numbering its MappedToValue does not change the
                                    // command stored in mobjArrCmd.
                                    if (this._dataSource is XmlForms && !ApplicationOptions.Instance.IsWebServiceCall)
                                    {
                                        objField = (objShuttleCommand as FieldCmd).Clone();
                                        if (objField.RowType == EnuRowType.UPLOAD_ROW || objField.RowType == EnuRowType.READFROMSAP_ROW)
                                        {
                                            // Only upload and read-from-SAP rows receive a
                                            // numbered name; text rows keep their mapping.
                                            objField.MappedToValue = objField.FieldName + intDataChangeCounter;
                                            intDataChangeCounter++;
                                        }
                                    }
                                    else
                                    {
                                        objField = objShuttleCommand as FieldCmd;
                                    }

                                    // add table field of Control fields into runcommand set for Recording other than webservice scenario
                                    if (pobjRunCmds.RunMode == 2)
                                    {
                                        // Both spellings of the dialog file field are accepted.
                                        // The original command is inserted at the remembered
                                        // screen index, which puts it just before that screen, and
                                        // the break leaves the switch so the field gets no upload
                                        // handling. At least one non-dialog screen must already
                                        // have been seen, or the index is still -1.
                                        if (objField.FieldName.Equals("Windows_Dialog_File", StringComparison.InvariantCultureIgnoreCase) ||
                                            objField.FieldName.Equals("Windows_Dailog_File", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            arrtemp.Insert(intScreenIndex, objShuttleCommand);
                                            break;
                                        }
                                    }

                                    // An upload field is what keeps the run set from being cleared
                                    // at the end. When a backup row source has been set by an
                                    // earlier BD command, a backup clone of the field is added as
                                    // well; a BD command placed after the field has no effect on
                                    // it.
                                    if (objField.MappingType == EnuMappingType.UPLOADFROMDS)
                                    {
                                        blnUploadVariableFound = true;
                                        if (pobjRunCmds.BackupSAPData_Rowsource.Length > 0)
                                        {
                                            FieldCmd backupField = objField.BackupFieldClone(pobjRunCmds.BackupSAPData_Rowsource);
                                            if (pobjRunCmds.MapperSheetType == MapperSheetType.Multiple)
                                            {
                                                // With multiple sheets the backup target joins the
                                                // row source, the sheet part of the mapping and the
                                                // full mapping. A mapping "Header:B" with row source
                                                // R gives "RHeader!Header:B".
                                                backupField.MappedToValue = pobjRunCmds.BackupSAPData_Rowsource + objField.MappedToValue.Split(":".ToCharArray())[0] + "!" + objField.MappedToValue;
                                            }
                                            else if (this._dataSource is MsAccess)
                                            {
                                                // For Access sources the table part before the dot
                                                // is used instead, so "Orders.Qty" with row source R
                                                // gives "ROrders!Orders.Qty".
                                                backupField.MappedToValue = pobjRunCmds.BackupSAPData_Rowsource + objField.MappedToValue.Split('.')[0] + "!" + objField.MappedToValue;
                                            }

                                            if (backupField != null)
                                            {
                                                pobjRunCmds.ReadFromSAPExists = true;
                                                // The backup field is appended before the field
                                                // itself, so in the run set the read of the current
                                                // SAP value comes ahead of the upload.
                                                arrtemp.Add(backupField);
                                            }
                                        }
                                    }
                                    else if (objField.MappingType == EnuMappingType.READFROMSAP)
                                    {
                                        // Any read-from-SAP field makes the run fetch values back
                                        // from SAP; the field named %GSVAL also turns on the
                                        // get/set value mode.
                                        pobjRunCmds.ReadFromSAPExists = true;
                                        if (objField.FieldName.Equals("%GSVAL"))
                                        {
                                            pobjRunCmds.GetSetValue = true;
                                        }
                                    }

                                    // XML form runs keep the renamed clone in the run set; every
                                    // other source keeps the original command object.
                                    if (this._dataSource is XmlForms && !ApplicationOptions.Instance.IsWebServiceCall)
                                    {
                                        arrtemp.Add(objField);
                                    }
                                    else
                                    {
                                        arrtemp.Add(objShuttleCommand);
                                    }
                                }

                                break;

                            case "IfCmd":
                            case "DoWhileCmd":
                                {
                                    if (objShuttleCommand.GetType().Name.Equals("DoWhileCmd", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // LoopCount counts Do commands only; If commands open a
                                        // block the same way but are not counted.
                                        pobjRunCmds.LoopCount = pobjRunCmds.LoopCount + 1;
                                    }

                                    intIfCounter++;
                                    // Before a nested block opens, the list being filled is saved
                                    // as the parent for the new depth. At depth 1 nothing is saved
                                    // because the parent is mRunCmdset. For example Do (depth 1),
                                    // then If (depth 2) saves the Do list in slot 2.
                                    if (intIfCounter > 1)
                                    {
                                        arrtemp1[intIfCounter] = arrtemp;
                                    }

                                    // The block's first element is its opening command. Process
                                    // reads element 0 of a nested list as a DoWhileCmd and the
                                    // Else case reads it as an IfCmd, so this order must be kept.
                                    arrtemp = new ArrayList();
                                    arrtemp.Add(objShuttleCommand);
                                    pobjRunCmds.IfOrDoExists = true;

                                    if (objShuttleCommand is IfCmd)
                                    {
                                        // Verifying text needs data read back from SAP; an If on
                                        // an SAP field needs the run to evaluate SAP field values.
                                        if (((IfCmd)objShuttleCommand).IfType == IfCmd.EnuIfType.VerifyText)
                                        {
                                            pobjRunCmds.ReadFromSAPExists = true;
                                        }
                                        else if (((IfCmd)objShuttleCommand).IfType == IfCmd.EnuIfType.IfOnSAPField)
                                        {
                                            pobjRunCmds.IfOnSapField = true;
                                        }
                                    }
                                    else
                                    {
                                        // Only the first Do in the script sets LoopKeyValue and
                                        // FirstLoopIdentifier. The identifier joins the header
                                        // sheet and parent column with "@" for multiple sheets,
                                        // and the header row id and ID column otherwise, so
                                        // "Orders" and "OrderId" give "Orders@OrderId".
                                        if (pobjRunCmds.FirstLoopIdentifier.Length == 0)
                                        {
                                            DoWhileCmd firstLoop = objShuttleCommand as DoWhileCmd;
                                            pobjRunCmds.LoopKeyValue = firstLoop.LineItemId;
                                            if (pobjRunCmds.MapperSheetType == MapperSheetType.Multiple)
                                            {
                                                pobjRunCmds.FirstLoopIdentifier = firstLoop.HeaderSheetName + "@" + firstLoop.ParentColumName;
                                            }
                                            else
                                            {
                                                pobjRunCmds.FirstLoopIdentifier = firstLoop.HeaderRowId + "@" + firstLoop.IDCol;
                                            }
                                        }
                                    }

                                    break;
                                }

                            case "ElseCmd":
                                {
                                    // Else closes the open If block with a generated EndIfCmd and
                                    // starts a sibling block headed by a copy of that If marked
                                    // IsElse. The current list must therefore start with an IfCmd.
                                    // The depth counter is unchanged because one block closes and
                                    // another opens at the same depth.
                                    arrtemp.Add(new EndIfCmd());
                                    IfCmd objNewIfCmd = new IfCmd();
                                    string strIfCmd = ((IfCmd)arrtemp[0]).ToString();
                                    objNewIfCmd.Parse(strIfCmd, -1, 0);
                                    objNewIfCmd.IsElse = true;

                                    // The closed If block is appended to its parent; the parent
                                    // becomes the current list again and is saved once more for
                                    // the Else block that follows.
                                    if (intIfCounter > 1)
                                    {
                                        arrtemp1[intIfCounter].Add(arrtemp);
                                        arrtemp = arrtemp1[intIfCounter];
                                    }
                                    else
                                    {
                                        this.mRunCmdset.Add(arrtemp);
                                        arrtemp = this.mRunCmdset;
                                    }

                                    if (intIfCounter > 1)
                                    {
                                        arrtemp1[intIfCounter] = arrtemp;
                                    }

                                    arrtemp = new ArrayList();
                                    arrtemp.Add(objNewIfCmd);
                                    break;
                                }

                            case "LoopCmd":
                            case "EndIfCmd":
                                {
                                    // Loop and EndIf close the current block: the command is
                                    // appended, the block goes into its parent, and the depth
                                    // drops by one. Trace: Do, If, F, EndIf, Loop gives [Do, [If,
                                    // F, EndIf], Loop] inside the top-level list.
                                    arrtemp.Add(objShuttleCommand);
                                    if (intIfCounter > 1)
                                    {
                                        arrtemp1[intIfCounter].Add(arrtemp);
                                        arrtemp = arrtemp1[intIfCounter];
                                    }
                                    else
                                    {
                                        this.mRunCmdset.Add(arrtemp);
                                        arrtemp = this.mRunCmdset;
                                    }

                                    intIfCounter--;

                                    break;
                                }

                            case "LogCol":
                                {
                                    LogCol objCommand = objShuttleCommand as LogCol;

                                    // With multiple sheets a column written as "Sheet:Col" is
                                    // split into header sheet and log field. "Sheet1:b" gives
                                    // Sheet1 and B, while ":B" gives an empty sheet that is stored
                                    // as ".".
                                    if (this._mapperSheetType == MapperSheetType.Multiple && objCommand.ColName.IndexOf(":") != -1)
                                    {
                                        pobjLogStru.HeaderSheetName = objCommand.ColName.Split(':')[0].Trim();
                                        pobjLogStru.LogField = objCommand.ColName.Split(':')[1].Trim().ToUpperInvariant();

                                        if (String.IsNullOrEmpty(pobjLogStru.HeaderSheetName))
                                        {
                                            pobjLogStru.HeaderSheetName = ".";
                                        }
                                    }
                                    else
                                    {
                                        pobjLogStru.LogField = objCommand.ColName.Trim().ToUpperInvariant();
                                    }

                                    break;
                                }

                            case "ValidateLogCol":
                                {
                                    ValidateLogCol objCommand = objShuttleCommand as ValidateLogCol;
                                    // The validation, warning and extended log columns are stored
                                    // trimmed and upper-cased, like the main log field.
                                    pobjLogStru.ValidateLogField = objCommand.ColName.Trim().ToUpperInvariant();
                                    break;
                                }

                            case "WarningLogCol":
                                {
                                    WarningLogCol objCommand = objShuttleCommand as WarningLogCol;
                                    pobjLogStru.WarningLogField = objCommand.ColName.Trim().ToUpperInvariant();
                                    pobjLogStru.WarningLogActive = objCommand.Active;
                                    break;
                                }

                            case "ExtLogCol":
                                {
                                    ExtLogCol objCommand = objShuttleCommand as ExtLogCol;
                                    pobjLogStru.ExtLogField = objCommand.ColName.Trim().ToUpperInvariant();
                                    pobjLogStru.ExtLogType = objCommand.ExtLogType;
                                    break;
                                }

                            case "LaunchGUI":
                                {
                                    LaunchGUI objCommand = objShuttleCommand as LaunchGUI;
                                    pobjRunCmds.LaunchGUI = objCommand.Value;
                                    break;
                                }

                            case "DelayBeforeLogon":
                                {
                                    DelayBeforeLogon objCommand = objShuttleCommand as DelayBeforeLogon;
                                    pobjRunCmds.DelayBeforeLogon = objCommand.Value;
                                    break;
                                }

                            case "DelayBetweenTxn":
                                {
                                    DelayBetweenTxn objCommand = objShuttleCommand as DelayBetweenTxn;
                                    pobjRunCmds.DelayBetweenTxn = objCommand.Value;
                                    break;
                                }

                            case "LinkedScript":
                                {
                                    LinkedScript objCommand = objShuttleCommand as LinkedScript;

                                    pobjRunCmds.NextTxrName = objCommand.Filename;
                                    break;
                                }

                            case "ALF":
                                {
                                    ALF objCommand = objShuttleCommand as ALF;

                                    // need to check for BW Connection String
                                    if (objCommand.ConnectionString.Length > 0)
                                    {
                                        pobjRunCmds.AlfFile = objCommand.ConnectionString;
                                    }
                                    else
                                    {
                                        pobjRunCmds.AlfFile = objCommand.Filename;
                                    }

                                    break;
                                }

                            case "SAPTxnName":
                                {
                                    SAPTxnName objCommand = objShuttleCommand as SAPTxnName;

                                    pobjRunCmds.TxnCode = objCommand.Text;
                                    break;
                                }

                            case "RunMode":
                                {
                                    RunMode objCommand = objShuttleCommand as RunMode;

                                    pobjRunCmds.RunMode = objCommand.Value;
                                    break;
                                }

                            case "RunOnErrorsCmd":
                                {
                                    pobjRunCmds.RunOnErrors = true;
                                    break;
                                }

                            case "RunNotPosted":
                                {
                                    pobjRunCmds.RunNotPosted = true;
                                    break;
                                }

                            case "MessageTranslation":
                                {
                                    MessageTranslation objCommand = (MessageTranslation)objShuttleCommand;
                                    //// Message id and number
                                    pobjRunCmds.MessageTranslationArray[shtMessageTranslationLen] = (objCommand).MsgIdAndNo;

                                    //// Translated message text
                                    pobjRunCmds.MessageTranslationArray[shtMessageTranslationLen + 1] = (objCommand).Text;
                                    shtMessageTranslationLen += 2;

                                    break;
                                }

                            case "ExtendedMessage":
                                {
                                    pobjRunCmds.ExtendedMessage = true;
                                    break;
                                }

                            case "AE":
                                {
                                    pobjRunCmds.CloseAppAfterRun = true;
                                    break;
                                }

                            case "KC":
                                {
                                    pobjRunCmds.KeepConnectionAlive = true;
                                    break;
                                }

                            case "SaveDSonRun":
                                {
                                    SaveDSonRun objCommand = objShuttleCommand as SaveDSonRun;

                                    pobjRunCmds.SaveDSAfterInterval = objCommand.SaveAfterInterval;
                                    pobjRunCmds.CloseDSAfterRun = objCommand.Param2;
                                    break;
                                }

                            case "SkipFldIndicator":
                                {
                                    SkipFldIndicator objCommand = objShuttleCommand as SkipFldIndicator;

                                    pobjRunCmds.SkipFieldIndicator = objCommand.Text;
                                    break;
                                }

                            case "BD":
                                {
                                    // Backup SAP data is skipped when it is controlled by the server
                                    // or when the run only validates the data.
                                    if (pobjRunCmds.ServerControlsBackupSAPData || pobjRunOptions.ValidateRunData)
                                    {
                                        break;
                                    }

                                    // The backup row source is "BK_" followed by the current date
                                    // and time in yyyyMMdd_HHmmss form. Upload fields placed after
                                    // the BD command see it and get backup clones.
                                    pobjRunCmds.BackupSAPData_Rowsource = "BK_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
                                    break;
                                }

                            case "NoProdServerWarning":
                                {
                                    NoProdServerWarning objCommand = objShuttleCommand as NoProdServerWarning;

                                    pobjRunCmds.NoProductionServerWarning = objCommand.Value;
                                    break;
                                }

                            case "EndSession":
                                {
                                    EndSession objCommand = objShuttleCommand as EndSession;

                                    pobjRunCmds.EndSessionValue = objCommand.Number;
                                    break;
                                }

                            case "MultiByteColumn":
                                {
                                    MultiByteColumn objCommand = (MultiByteColumn)objShuttleCommand;
                                    // Stores the row holding the code-page markers; SetCodePage
                                    // and SetCodePageForBapi read it later.
                                    this.mintMultiByteRow = objCommand.Text;
                                    break;
                                }

                            case "TimeStampLog":
                                {
                                    TimeStampLog objCommand = (TimeStampLog)objShuttleCommand;
                                    pobjRunCmds.AppendTimeStampLog = objCommand.Value;
                                    break;
                                }

                            case "CatBdcDataTableCmd":
                            case "CatParamsTableCmd":
                            case "CatVerbsTableCmd":
                            case "CatVarsTableCmd":
                            case "CatDpFldTableCmd":
                            case "CatDpForTableCmd":
                            case "CatDpProTableCmd":
                            case "CatDpTabTableCmd":
                                {
                                    // Any of these table commands marks the run as carrying
                                    // control data.
                                    pobjRunCmds.ControlDataPresent = true;
                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
            }

            // Without at least one enabled upload field the run set is emptied. The run settings
            // gathered above stay in pobjRunCmds.
            if (!blnUploadVariableFound)
            {
                this.mRunCmdset.Clear();
            }

            // For enterprise runs the server's values for RunNotPosted and the production-server
            // warning replace what the script set, but only where the server controls them.
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
            {
                if (pobjRunCmds.ServerControlsRunNotPosted)
                {
                    pobjRunCmds.RunNotPosted = pobjRunCmds.ServerValueOfRunNotPosted;
                }

                if (pobjRunCmds.ServerControlsNoProdSvrWarning)
                {
                    pobjRunCmds.NoProductionServerWarning = pobjRunCmds.ServerValueOfNoProdSvrWarning;
                }
            }
        }

        /// <summary>
        /// Method to create datatable from mapped fields
        /// </summary>
        /// <param name="pobjTempRunCmdset">Temporary cmdset</param>
        /// <param name="pblnXmlForm">Xmlform true or false</param>
        /// <param name="pobjMappingPatternType">Mapping type</param>
        internal void CreateDataTable(ArrayList pobjTempRunCmdset, bool pblnXmlForm, MappingPatternType pobjMappingPatternType)
        {
            objLog.Debug("Creating datatable for Run from mapped fields recursively, which will contain data from datasource");
            // An empty command list leaves ObjDtRunData unchanged, possibly still null.
            if (this.mobjArrCmd.Count == 0)
            {
                return;
            }

            // Create a new DataTable titled 'RunData'
            if (this.ObjDtRunData == null)
            {
                // The table is created once and then reused, so recursive calls for nested blocks
                // add their columns to the same RunData table.
                this.ObjDtRunData = new DataTable("RunData");
            }

            foreach (var objRunCmd in pobjTempRunCmdset)
            {
                if (objRunCmd is FieldCmd)
                {
                    FieldCmd objTempCommand = (FieldCmd)objRunCmd;
                    // Only upload and read-from-SAP fields become columns; text rows and other
                    // commands are not read from the data source.
                    if (objTempCommand.MappingType == EnuMappingType.UPLOADFROMDS || objTempCommand.MappingType == EnuMappingType.READFROMSAP)
                    {
                        DataColumn dtcFieldName = null;
                        try
                        {
                            // For cell-based mapping outside web-service calls the column caption
                            // records the mapping type name, for example "UPLOADFROMDS"; other
                            // cases add a plain string column.
                            if (pobjMappingPatternType == MappingPatternType.CellBased && !ApplicationOptions.Instance.IsWebServiceCall)
                            {
                                dtcFieldName = new DataColumn(objTempCommand.MappedToValue, Type.GetType("System.String"));
                                dtcFieldName.Caption = objTempCommand.MappingType.ToString();
                                this.ObjDtRunData.Columns.Add(dtcFieldName);
                            }
                            else
                            {
                                this.ObjDtRunData.Columns.Add(objTempCommand.MappedToValue, Type.GetType("System.String"));
                            }
                        }
                        catch (Exception objDataException)
                        {
                            objLog.Warn(objDataException.Message, objDataException);
                        }
                    }
                }
                else if (objRunCmd is ArrayList)
                {
                    pobjTempRunCmdset = (ArrayList)objRunCmd;
                    this.CreateDataTable(pobjTempRunCmdset, pblnXmlForm, pobjMappingPatternType);
                }
            }

            objLog.Debug("Run datatable is created");
        }

        /// <summary>
        /// Method to set the multibyte code page
        /// </summary>
        /// <param name="pobjTempRunCmdset">Temporary cmdset</param>
        /// <param name="pobjDataSource">Mapped datasource</param>
        internal void SetCodePage(ArrayList pobjTempRunCmdset, IDataSourceManager pobjDataSource)
        {
            // Returns at once when the command list is empty. Like SetCodePageForBapi, it acts
            // only when a multi-byte row above zero was set.
            if (this.mobjArrCmd.Count.Equals(0))
            {
                return;
            }

            FieldCmd objTempCommand;
            string strCellName = string.Empty;
            string strCellValue = string.Empty;

            // Get the value for Multibyte code-page
            if (this.mintMultiByteRow > 0)
            {
                foreach (var objRunCmd in pobjTempRunCmdset)
                {
                    if (objRunCmd is FieldCmd)
                    {
                        objTempCommand = objRunCmd as FieldCmd;

                        if (objTempCommand.MappingType == EnuMappingType.UPLOADFROMDS)
                        {
                            try
                            {
                                // The column part of the field's MappedToValue is combined with
                                // the code-page row. If GetColumnNameFromCell gives "C" and the
                                // row is 2, cell "C2" is read.
                                strCellName = ExcelUtils.GetColumnNameFromCell(objTempCommand.MappedToValue) + this.mintMultiByteRow.ToString();
                                strCellValue = pobjDataSource.Read(strCellName);
                                // A "*DB" prefix followed by a number sets that code page; other
                                // content sets -1, which means the value is not converted.
                                if (strCellValue.StartsWith("*DB", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    int intCodepage;
                                    int.TryParse(strCellValue.Substring(3).Trim(), out intCodepage);

                                    objTempCommand.MultiByteCodePage = intCodepage;
                                }
                                else
                                {
                                    objTempCommand.MultiByteCodePage = -1;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (objRunCmd is ArrayList)
                    {
                        // Nested If and Do blocks are handled recursively with the same data
                        // source.
                        this.SetCodePage(objRunCmd as ArrayList, pobjDataSource);
                    }
                }
            }
        }

        /// <summary>
        /// Method to remove 'ReadFromSAP' fields in runcommandset
        /// </summary>
        /// <param name="pobjTempRunCmdset">Temporary cmdset</param>
        internal void RemoveReadFromSapFields(ArrayList pobjTempRunCmdset)
        {
            objLog.Debug("Removing 'Read from SAP' fields from run command set for batch mode and for SAP release 45");
            // Walking from the end means RemoveAt only shifts entries that have already been
            // visited. For [A, R1, B, R2] the walk removes R2 at index 3, then R1 at index 1,
            // leaving [A, B].
            for (int intCounter = pobjTempRunCmdset.Count - 1; intCounter >= 0; intCounter--)
            {
                object objRunCmd = pobjTempRunCmdset[intCounter];
                if (objRunCmd is FieldCmd)
                {
                    FieldCmd objTempCommand = (FieldCmd)objRunCmd;
                    if (objTempCommand.MappingType == EnuMappingType.READFROMSAP)
                    {
                        pobjTempRunCmdset.RemoveAt(intCounter);
                    }
                }
                else if (objRunCmd is ArrayList)
                {
                    this.RemoveReadFromSapFields((ArrayList)objRunCmd);
                }
            }

            objLog.Debug("'Read from SAP' fields are removed");
        }

        /// <summary>
        /// Method to initialize upload and download tables
        /// </summary>
        /// <param name="pblnGuiScriptingMode">Use gui scripting method to run</param>
        /// <param name="pblnUnicode">True in unicode system otherwise false</param>
        internal void InitializeTables(bool pblnGuiScriptingMode, bool pblnUnicode)
        {
            objLog.Debug("Upload and download tables are initialized");
            // Both tables are created fresh for the run, so Process must come after this call.
            // Process reads rows from these tables by position and AddRowsToBdcTables appends to
            // them.
            this.objUploadTable = SAPContext.GetRfcObject<BDCDATATable>(pblnGuiScriptingMode, pblnUnicode);
            this.objDownloadTable = SAPContext.GetRfcObject<BDCDATATable>(pblnGuiScriptingMode, pblnUnicode);
            mintScreenCountForLogViewer = 0;
        }

        /// <summary>
        /// Method to create upload and download tables for the commandset
        /// </summary>
        /// <param name="objDS">Datasource</param>
        /// <param name="blnFirstTime">Boolean value if first line item</param>
        /// <param name="pobjTempRunCmdset">Temporary cmdset</param>
        /// <param name="pobjLogStruct">Logstructure</param>
        /// <param name="pobjReadIfonSAP">Check for if on sap field condition</param>
        /// <param name="pblnReadFromSap">True if readfromsap field exist</param>
        /// <param name="pstrSkipFldIndicator">SkipfieldIndicator</param>
        /// <param name="pblnRequiredField">Check for required field</param>
        /// <param name="pblnTrimData">Check whether data must be trimmed</param>
        /// <param name="pblnUnicodeSapServer">Check whether unicode sap server exists</param>
        /// <param name="pshtDoWhileCounter">Do loop counter</param>
        /// <param name="pblnInnerMostLoop">Checks for inner most loop</param>
        /// <param name="pblnGuiScriptingMode">Use gui scripting method to run</param>
        /// <param name="pobjobjSapSourcedestDateDecformats">Contains the Sap sourcedest date and dec formats</param>
        internal void Process(ref IDataSourceManager objDS, bool blnFirstTime, ArrayList pobjTempRunCmdset, TxScript.LogStructure pobjLogStruct, ReadIfonSAP pobjReadIfonSAP,
            bool pblnReadFromSap, string pstrSkipFldIndicator, ref bool pblnRequiredField, bool pblnTrimData, bool pblnUnicodeSapServer, ref short pshtDoWhileCounter,
            ref bool pblnInnerMostLoop, bool pblnGuiScriptingMode, SapSourcedestDateDecformats pobjobjSapSourcedestDateDecformats)
        {
            objLog.Debug("Preparing upload and download table recursively");
            DataRow objDataRow;
            // The last run-data row supplies values for looping fields, and row 0 supplies header
            // values. ObjDtRunData must therefore already hold at least one row.
            DataRow objRowForLog = this.ObjDtRunData.Rows[this.ObjDtRunData.Rows.Count - 1];
            DataRow objRow = this.ObjDtRunData.Rows[0];
            // Position in the upload and download tables for the current command. On later passes
            // (blnFirstTime false) it selects the row built on the first pass, whose value is
            // overwritten, so every branch that added a row must also advance it in the same
            // order. It is local to each recursive call.
            int intRowCounter = 0;
            bool blnFillRow = false;
            string strDoCommand = string.Empty;
            string strColName = string.Empty;
            int intObjLength = pobjTempRunCmdset.Count;
            EnuRowType enuRowType = EnuRowType.CMD_ROW;
            // Cleared on entry so that only the Do block being processed can signal the end of its
            // line items.
            this.ObjValidateRun.BlnEndOfLineItem = false;

            for (int intTempRunCmdSetCounter = 0; intTempRunCmdSetCounter < intObjLength; intTempRunCmdSetCounter++)
            {
                blnFillRow = false;

                // The row type is taken only from command entries. For a nested list the previous
                // value remains, but the nested-list branch below is checked first.
                if (pobjTempRunCmdset[intTempRunCmdSetCounter].GetType().Name != "ArrayList")
                {
                    enuRowType = ((ShuttleCommand)pobjTempRunCmdset[intTempRunCmdSetCounter]).RowType;
                }

                // To handle the validate log message to be set back if it is not empty
                if (this._mapperSheetType != MapperSheetType.Multiple && intTempRunCmdSetCounter == 1 && strDoCommand.Length > 0)
                {
                    if (this.ObjValidateRun.BlnValidate)
                    {
                        this.ObjValidateRun.StrLineNumberForLog = objDS.GetCurrentRowNumber().ToString();
                    }
                    else
                    {
                        // Write To Excel sheet if reset was missed out due to exception
                        if (objDS.MappingPatternType != MappingPatternType.CellBased)
                        {
                            objDS.Write(pobjLogStruct.LogField, " Item row " + strDoCommand + ": See log below");
                        }
                    }
                }

                if (blnFirstTime)
                {
                    // On the first pass each command gets fresh scratch rows, so values left by
                    // the previous command cannot leak into the row being built.
                    objUploadRow = SAPContext.GetRfcObject<BDCDATAStructure>(pblnGuiScriptingMode, pblnUnicodeSapServer);
                    objDownloadRow = SAPContext.GetRfcObject<BDCDATAStructure>(pblnGuiScriptingMode, pblnUnicodeSapServer);
                }

                if (pobjTempRunCmdset[intTempRunCmdSetCounter].GetType().Name == "ArrayList")
                {
                    if (this.mobjMappingPattern == MappingPatternType.CellBased && !this.ObjValidateRun.BlnValidate)
                    {
                        // A nested list begins with its opening command. For a range-based Do in
                        // cell-based runs outside validation, the source moves to one row before
                        // StartRowXL, so "5" sets row 4 and the next read lands on row 5; an
                        // unparsable start row gives -1.
                        DoWhileCmd objDoWhileCmd = (pobjTempRunCmdset[intTempRunCmdSetCounter] as ArrayList)[0] as DoWhileCmd;
                        //// Move this condition to processing only if it is Range Cond
                        if (objDoWhileCmd != null && !objDoWhileCmd.IdBased)
                        {
                            long intRowOfData = 0;
                            long.TryParse(objDoWhileCmd.StartRowXL, out intRowOfData);
                            objDS.DoWhileCounter += 1;
                            objDS.SetCurrentRowNumber(intRowOfData - 1);
                        }
                    }

                    // The nested block is processed with the same shared state; a return inside it
                    // ends only that block and the caller continues with the next entry.
                    this.Process(ref objDS, blnFirstTime, (System.Collections.ArrayList)pobjTempRunCmdset[intTempRunCmdSetCounter], pobjLogStruct, pobjReadIfonSAP,
                        pblnReadFromSap, pstrSkipFldIndicator, ref pblnRequiredField, pblnTrimData, pblnUnicodeSapServer, ref pshtDoWhileCounter, ref pblnInnerMostLoop, pblnGuiScriptingMode, pobjobjSapSourcedestDateDecformats);
                }
                else
                {
                    if (enuRowType == EnuRowType.CONDITIONAL_ROW)
                    {
                        bool blnIfCommand;
                        IfCmd objRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as IfCmd;

                        // Index-field and verify-text conditions also produce an upload row, so
                        // they count as filled rows. Other condition types are only evaluated
                        // against the data source.
                        if (objRunCommand.IfType == IfCmd.EnuIfType.IfOnIndexField)
                        {
                            blnIfCommand = objRunCommand.Process(this.objUploadRow, objDS, pblnTrimData, pblnInnerMostLoop, this.mobjArrMappedFields);
                            objDownloadRow = null;
                            blnFillRow = true;
                            intRowCounter++;
                        }
                        else if (objRunCommand.IfType == IfCmd.EnuIfType.VerifyText)
                        {
                            blnIfCommand = objRunCommand.Process(this.objUploadRow, this.objDownloadRow, objDS, pblnTrimData, pblnInnerMostLoop, this.mobjArrMappedFields);
                            blnFillRow = true;
                            intRowCounter++;
                        }
                        else
                        {
                            blnIfCommand = objRunCommand.Process(ref objDS, pblnTrimData, pblnInnerMostLoop, this.mobjArrMappedFields, pobjReadIfonSAP);
                        }

                        // A false condition returns from this call, which skips the rest of the
                        // block; when the block is the entire nested If list, the parent carries
                        // on after it.
                        if (!blnIfCommand)
                        {
                            return;
                        }
                    }
                    // If the field is a record based command
                    else if (enuRowType == EnuRowType.UPLOAD_ROW)
                    {
                        FieldCmd objRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as FieldCmd;
                        objRunCommand.MobjSapSourcedestDatedecformats = pobjobjSapSourcedestDateDecformats;
                        string strFieldValueToUpload = string.Empty;
                        // Check whether upload table contains row corresponding to empty row or not
                        if (!blnFirstTime)
                        {
                            // Later passes reuse the upload row built at the same position on the
                            // first pass instead of adding a new one.
                            objUploadRow = this.objUploadTable[intRowCounter];
                        }

                        strColName = objRunCommand.MappedToValue;
                        // Looping fields take their value from the last run-data row, the current
                        // line item; non-looping fields use row 0, the header data.
                        if (objRunCommand.Looping_Row)
                        {
                            strFieldValueToUpload = objRowForLog[strColName].ToString();
                            // In web-service calls with XML forms a value of a single backslash
                            // means the field is not sent at all.
                            if (strFieldValueToUpload.Equals("\\") && ApplicationOptions.Instance.IsWebServiceCall && objDS is XmlForms)
                            {
                                continue;
                            }

                            if (objRunCommand.UserDefinedFieldType != null && objRunCommand.UserDefinedFieldType.Equals("Date", StringComparison.InvariantCultureIgnoreCase)
                                && ApplicationOptions.Instance.IsWebServiceCall && objDS is XmlForms)
                            {
                                string temp = strFieldValueToUpload;
                                try
                                {
                                    string s = "yyyy-MM-dd";
                                    temp = System.DateTime.ParseExact(temp, s, null).ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                                }
                                catch (Exception exp)
                                {
                                    objLog.Error("Datetime couldnot be converted", exp);
                                }

                                if (temp.Equals(skipDateValue))
                                {
                                    continue;
                                }
                            }

                            // Validation check by list of values
                            if (objRunCommand.IsValidatebyList)
                            {
                                //--------******Check-data-before-check-for-defined-Validation----Start-------
                                string strFieldValuetoUploadTrim = strFieldValueToUpload;
                                // The value is trimmed when trimming is on. A value equal to the
                                // skip indicator, or empty for a skip-if-empty field, is not
                                // checked against the list.
                                bool isProcessDone = CheckdatabeforeValidatebyList(pstrSkipFldIndicator, pblnTrimData, objRunCommand, ref strFieldValuetoUploadTrim);

                                //--------******Check-data-before-check-for-defined-Validation----END---------
                                if (isProcessDone)
                                {
                                    DataTable objDtForList = objRunCommand.ListOfValues;
                                    bool blnResult = ValidateUploadValueforDefinedSet(objDtForList, strFieldValuetoUploadTrim);

                                    if (!blnResult)
                                    {
                                        // A failed check is recorded only when the list has
                                        // entries, and only the first bad value per column is
                                        // kept.
                                        if (objDtForList.Rows.Count > 0)
                                        {
                                            string strFieldMappedToValue = string.Empty;
                                            strFieldMappedToValue = objRunCommand.MappedToValue;

                                            if (!this.ObjInvalidDataLog.ContainsKey(strFieldMappedToValue))
                                            {
                                                this.ObjInvalidDataLog.Add(strFieldMappedToValue, strFieldValuetoUploadTrim);
                                            }

                                            // For single-sheet, non-cell-based runs outside
                                            // validation, the failing column is also added to the
                                            // innermost loop's entry. The first failure stores the
                                            // row number; later ones append with commas, so QTY
                                            // and then PRICE give "QTY,PRICE". An entry must
                                            // already exist from the enclosing Do.
                                            if (this._mapperSheetType != MapperSheetType.Multiple && !this.ObjValidateRun.BlnValidate && objDS.MappingPatternType != MappingPatternType.CellBased)
                                            {
                                                if (string.IsNullOrEmpty(((InvalidValueList)objInvalidLogList[0]).InvalidFieldList))
                                                {
                                                    ((InvalidValueList)objInvalidLogList[0]).ExcelrowNumber = objDS.GetCurrentRowNumber();
                                                    ((InvalidValueList)objInvalidLogList[0]).InvalidFieldList = strFieldMappedToValue;
                                                }
                                                else
                                                {
                                                    ((InvalidValueList)objInvalidLogList[0]).InvalidFieldList = ((InvalidValueList)objInvalidLogList[0]).InvalidFieldList + "," + strFieldMappedToValue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The value is uploaded even when it failed the list check; the check
                            // only records it for the log.
                            objRunCommand.Process(ref objUploadRow, strFieldValueToUpload, pblnTrimData);
                        }
                        else
                        {
                            objDataRow = objRow;
                            strFieldValueToUpload = objDataRow[strColName].ToString();
                            if (strFieldValueToUpload.Equals("\\") && ApplicationOptions.Instance.IsWebServiceCall && objDS is XmlForms)
                            {
                                continue;
                            }

                            if (objRunCommand.UserDefinedFieldType != null && objRunCommand.UserDefinedFieldType.Equals("Date", StringComparison.InvariantCultureIgnoreCase)
                                && ApplicationOptions.Instance.IsWebServiceCall && objDS is XmlForms)
                            {
                                string temp = strFieldValueToUpload;
                                try
                                {
                                    string s = "yyyy-MM-dd";
                                    temp = System.DateTime.ParseExact(temp, s, null).ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                                }
                                catch (Exception exp)
                                {
                                    objLog.Error("Datetime couldnot be converted", exp);
                                }

                                if (temp.Equals(skipDateValue))
                                {
                                    continue;
                                }
                            }

                            // Validation check by list of values
                            if (objRunCommand.IsValidatebyList)
                            {
                                string strFieldMappedToValue = string.Empty;
                                strFieldMappedToValue = objRunCommand.MappedToValue;

                                //--------******Check-data-before-check-for-defined-Validation----Start-------
                                string strFieldValuetoUploadTrim = strFieldValueToUpload;
                                bool isProcessDone = CheckdatabeforeValidatebyList(pstrSkipFldIndicator, pblnTrimData, objRunCommand, ref strFieldValuetoUploadTrim);

                                //--------******Check-data-before-check-for-defined-Validation----END---------

                                if (isProcessDone)
                                {
                                    DataTable objDtForList = objRunCommand.ListOfValues;
                                    bool blnResult = ValidateUploadValueforDefinedSet(objDtForList, strFieldValuetoUploadTrim);

                                    if (!blnResult)
                                    {
                                        if (objDtForList.Rows.Count > 0)
                                        {
                                            if (!this.ObjInvalidDataLog.ContainsKey(strFieldMappedToValue))
                                            {
                                                this.ObjInvalidDataLog.Add(strFieldMappedToValue, strFieldValuetoUploadTrim);
                                            }
                                        }
                                    }
                                }
                            }

                            objRunCommand.Process(ref objUploadRow, strFieldValueToUpload, pblnTrimData);
                        }

                        //// if the skip field indicator is used, the field is skipped
                        if (pstrSkipFldIndicator.Length > 0 && objUploadRow.FVAL.Equals(pstrSkipFldIndicator))
                        {
                            continue;
                        }

                        // An empty value in a field marked to skip the transaction clears the
                        // caller's required-field flag through the ref parameter.
                        if (objRunCommand.SkipTxnIfEmpty && objUploadRow.FVAL.Length == 0)
                        {
                            pblnRequiredField = false;
                        }

                        // Only an upload row is copied for this command; clearing the download row
                        // keeps AddRowsToBdcTables from adding one.
                        objDownloadRow = null;
                        intRowCounter++;
                        blnFillRow = true;
                        this._uploadVariableFound = true;
                    }
                    else if (enuRowType == EnuRowType.READFROMSAP_ROW)
                    {
                        FieldCmd objRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as FieldCmd;

                        // Check whether Download table contains row corresponding to empty row or not
                        if (!blnFirstTime)
                        {
                            // Later passes reuse the download row at the same position instead of
                            // adding one.
                            objDownloadRow = objDownloadTable[intRowCounter];
                        }

                        if (objDS is XmlForms)
                        {
                            // XML form sources name the target by appending the data source's
                            // download counter for that field, giving "MATNR.2" for MATNR.
                            strColName = objRunCommand.MappedToValue + "." + ((XmlForms)objDS).GetDownloadFieldCounter(objRunCommand.MappedToValue);
                        }
                        else
                        {
                            if (objDS.MappingPatternType == MappingPatternType.RangeBased)
                            {
                                if (objDS is MsAccess)
                                {
                                    // Access names the target table.field followed by the current
                                    // record number, so "Orders.Qty" at record 7 gives
                                    // "Orders.Qty.7".
                                    strColName = objRunCommand.MappedToValue + "." + objDS.GetCurrentRowNumber();
                                }
                                else
                                {
                                    if (this._mapperSheetType == MapperSheetType.Multiple)
                                    {
                                        int seperatorIndex = objRunCommand.MappedToValue.IndexOf('!');
                                        if (seperatorIndex > -1)
                                        {
                                            // A mapping such as "RHeader!Header:B" takes the sheet
                                            // between '!' and ':' (Header) and its last row, using
                                            // the header row when the last row is 1. It yields
                                            // "RHeader!B.12" when that row is 12.
                                            long lastRow = objDS.GetLastRowNumberForSheet(objRunCommand.MappedToValue.Substring(seperatorIndex + 1).Trim().Split(':')[0]);
                                            if (lastRow == 1)
                                            {
                                                lastRow = objDS.GetHeaderRowNumber();
                                            }

                                            strColName = objRunCommand.MappedToValue.Substring(0, seperatorIndex).Trim() + "!" + objRunCommand.MappedToValue.Split(':')[1] + "." + lastRow;
                                        }
                                        else
                                        {
                                            // Without '!', "Header:B" becomes "Header!B." followed
                                            // by the header row number.
                                            strColName = objRunCommand.MappedToValue.Split(':')[0] + "!" + objRunCommand.MappedToValue.Split(':')[1] + "." + objDS.GetHeaderRowNumber();
                                        }
                                    }
                                    else
                                    {
                                        // Single-sheet range mapping appends the header row after
                                        // a dot, so "B" with header row 12 gives "B.12".
                                        strColName = objRunCommand.MappedToValue + "." + objDS.GetHeaderRowNumber();
                                    }
                                }
                            }
                            else
                            {
                                // Cell-based mapping keeps a full cell reference such as "C7". A
                                // bare column gets the header row appended, so "C" with header row
                                // 12 gives "C12".
                                if (!char.IsDigit(objRunCommand.MappedToValue[objRunCommand.MappedToValue.Length - 1]))
                                {
                                    strColName = objRunCommand.MappedToValue + objDS.GetHeaderRowNumber();
                                }
                                else
                                {
                                    strColName = objRunCommand.MappedToValue;
                                }
                            }
                        }

                        // Counters run 1, 2, 3 in the order read rows are met. The third read row
                        // stores its column under key 3 and passes "3" to its command.
                        int backupCounter = this._backupList.Count + 1;
                        this._backupList.Add(backupCounter, strColName);
                        objRunCommand.Process(ref objUploadRow, ref objDownloadRow, backupCounter.ToString(), pblnTrimData);
                        intRowCounter++;
                        blnFillRow = true;
                    }
                    else if (enuRowType == EnuRowType.LOOP_ROW)
                    {
                        //// To handle the validate log message to be set back for last element in invalid log list
                        if (this._mapperSheetType != MapperSheetType.Multiple && !this.ObjValidateRun.BlnValidate && objDS.MappingPatternType != MappingPatternType.CellBased)
                        {
                            // At the end of an iteration the innermost loop's collected invalid
                            // columns are written to the log column of the stored row. A log field
                            // "Z" and row 12 write cell "Z12". The entry is then removed.
                            if (objInvalidLogList.Count > 0 && (InvalidValueList)objInvalidLogList[0] != null)
                            {
                                long excelrowNumber = ((InvalidValueList)objInvalidLogList[0]).ExcelrowNumber;
                                if (!string.IsNullOrEmpty(((InvalidValueList)objInvalidLogList[0]).InvalidFieldList))
                                {
                                    string invalidFieldValue = ShuttleResource.IDT_InvalidLineitemLog + ((InvalidValueList)objInvalidLogList[0]).InvalidFieldList;
                                    objDS.WriteCell(pobjLogStruct.LogField + excelrowNumber.ToString(), invalidFieldValue);
                                }

                                objInvalidLogList.RemoveAt(0);
                            }
                        }

                        if (!this.ObjValidateRun.BlnValidate)
                        {
                            // Setting the counter to -1 makes the for loop start again at 0, so
                            // the block reruns from its DoWhileCmd, which reads the next line
                            // item. The block ends only through the return taken when no row is
                            // left.
                            intTempRunCmdSetCounter = -1;
                        }
                        else
                        {
                            // No need to skip rows when in validation case
                            this.ObjValidateRun.IntDoWhileLevel--;
                            if (objDS is ExcelDataSource)
                            {
                                objDS.SetCurrentRowNumber(objDS.GetHeaderRow() - 1);
                                ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel] -= 1;
                            }
                            else if (objDS is MsAccess)
                            {
                                ((MsAccess)objDS).PopTableCounter();
                            }
                        }

                        // Undoes the position pushed when the line item was read: sheet values for
                        // multiple sheets, otherwise the do-header row. For XML forms the table
                        // counter steps back instead.
                        if (objDS is ExcelDataSource)
                        {
                            if (this._mapperSheetType == MapperSheetType.Multiple)
                            {
                                objDS.PopSheetValues();
                            }
                            else
                            {
                                objDS.PopDoHeaderRow();
                            }

                            pblnInnerMostLoop = false;
                        }
                        else if (objDS is XmlForms)
                        {
                            objDS.SetTableCounter(false);
                        }

                        // Drops the last run-data row, the line item read in this iteration, so
                        // the next iteration's row becomes the last one while row 0 keeps the
                        // header data.
                        this.ObjDtRunData.Rows.RemoveAt(this.ObjDtRunData.Rows.Count - 1);
                    }
                    else if (enuRowType == EnuRowType.DOWHILE_ROW)
                    {
                        //// include the below conditions for multiple excel datasource
                        if (this._mapperSheetType != MapperSheetType.Multiple && !this.ObjValidateRun.BlnValidate && objDS.MappingPatternType != MappingPatternType.CellBased)
                        {
                            // Opens a new invalid-value entry at the front for this loop; it is
                            // removed at the loop's LOOP_ROW or when the loop finds no row.
                            objInvalidLogList.Insert(0, new InvalidValueList());
                        }

                        DoWhileCmd objDoWhileCmd = pobjTempRunCmdset[intTempRunCmdSetCounter] as DoWhileCmd;
                        // The counter is shared by reference across the whole run, so only the
                        // very first Do entered positions an Excel source and saves its header row
                        // or sheet values.
                        pshtDoWhileCounter += 1;
                        if (pshtDoWhileCounter == 1 && objDS is ExcelDataSource)
                        {
                            if (this.mobjMappingPattern == MappingPatternType.CellBased)
                            {
                                long intFoundAtRow = 0;
                                if (objDoWhileCmd.IdBased)
                                {
                                    // An id-based loop in cell-based mapping searches the ID
                                    // column for the line-item id. A match at row 8 sets row 7, so
                                    // the next read returns row 8; a result of 0 leaves the
                                    // position unchanged.
                                    intFoundAtRow = objDS.FindRowNumber(objDoWhileCmd.IDCol, objDoWhileCmd.LineItemId);
                                    if (intFoundAtRow > 0)
                                    {
                                        objDS.SetCurrentRowNumber(intFoundAtRow - 1);
                                    }
                                }
                                else
                                {
                                    // In case of validation, we need to process range condition when we encounter the DO command and not
                                    // at the end of the current Line item
                                    if (this.ObjValidateRun.BlnValidate)
                                    {
                                        // Move this condition to processing only if it is Range Cond
                                        long intRowOfData = 0;
                                        long.TryParse(objDoWhileCmd.StartRowXL, out intRowOfData);
                                        objDS.DoWhileCounter += 1;
                                        objDS.SetCurrentRowNumber(intRowOfData - 1);
                                    }
                                }
                            }

                            if (this._mapperSheetType == MapperSheetType.Multiple)
                            {
                                objDS.PushSheetValues();
                            }
                            else
                            {
                                objDS.SetHeaderRowNumber();
                                objDS.PushDoHeaderRow(true);
                            }
                        }

                        if (objDS is ExcelDataSource && !(this.ObjValidateRun.BlnValidate))
                        {
                            // Outside validation the outermost loop may be moved to the header row
                            // once, see ResetRowOnameIndentatedLoops.
                            this.ResetRowOnameIndentatedLoops(objDS, objDoWhileCmd);
                        }

                        if (this.ObjValidateRun.BlnValidate)
                        {
                            this.ObjValidateRun.IntDoWhileLevel++;
                            if (objDS is ExcelDataSource)
                            {
                                long intCurrentRowNumber = objDS.GetCurrentRowNumber();
                                // Rows already validated at this level are skipped. Current row 10
                                // with a skip count of 3 moves to row 13; when BlnRunAgain is set
                                // the count first drops to 2, giving row 12.
                                if (this.ObjValidateRun.BlnRunAgain)
                                {
                                    this.ObjValidateRun.BlnRunAgain = false;
                                    this.ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel] -= 1;
                                }

                                intCurrentRowNumber += (ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel]);
                                objDS.SetCurrentRowNumber(intCurrentRowNumber);
                            }
                            else
                            {
                                // For non-Excel sources the deepest level reached and its table
                                // counter plus one are kept for the log.
                                if (this.ObjValidateRun.IntDoWhileLevel > this.ObjValidateRun.AintLogLineItem[0])
                                {
                                    this.ObjValidateRun.AintLogLineItem[0] = this.ObjValidateRun.IntDoWhileLevel;
                                    this.ObjValidateRun.AintLogLineItem[1] = objDS.GetTableCounter() + 1;
                                }

                                if (objDS is MsAccess)
                                {
                                    ((MsAccess)objDS).PushTableCounter();
                                }

                                if (this.ObjValidateRun.BlnFirstAccessData)      // Blnfirstaccessdata becomes false when run goes to lineitem.
                                {
                                    // A non-zero skip count means this level was visited before,
                                    // so the source's table counter for it is restored, in the
                                    // second form as well when the row is to be read again.
                                    if (this.ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel] != 0)
                                    {
                                        objDS.SetTableCounter(this.ObjValidateRun.IntDoWhileLevel);
                                        if (this.ObjValidateRun.BlnRunAgain)
                                        {
                                            objDS.SetTableCounter(this.ObjValidateRun.IntDoWhileLevel, false);
                                        }
                                    }
                                }
                            }
                        }

                        if (objDS is XmlForms)
                        {
                            // XML forms step their table counter forward before each read; the
                            // LOOP_ROW and end-of-loop paths step it back.
                            objDS.SetTableCounter(true);
                        }

                        // GetNextRow reads the next line item into the run data for this Do; a
                        // true result means a row was found.
                        if (objDS.GetNextRow(ref this.ObjDtRunData, objDoWhileCmd, TxScript.RunType.Run, this.mobjArrMappedFields))
                        {
                            if (objDS is ExcelDataSource)
                            {
                                if (this._mapperSheetType == MapperSheetType.Multiple)
                                {
                                    objDS.PushSheetValues();
                                }
                                else
                                {
                                    objDS.PushDoHeaderRow(false);
                                }

                                pblnInnerMostLoop = true;
                            }

                            // After the read, the last run-data row holds the new line item. Its
                            // id is kept for the "Item row" log message.
                            objRowForLog = this.ObjDtRunData.Rows[this.ObjDtRunData.Rows.Count - 1];
                            strDoCommand = objDoWhileCmd.LineItemId;

                            if (this.ObjValidateRun.BlnValidate)
                            {
                                this.ObjValidateRun.BlnLineItemPresent = true;
                                // Counts the line item just consumed at this level so a later
                                // validation pass can skip past it.
                                this.ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel]++;

                                //// Store access table's Row Counter for later retrieval incase of overlaps.
                                if (objDS is MsAccess)
                                {
                                    ((MsAccess)objDS).StoreRowCounterForValidate(this.ObjValidateRun.IntDoWhileLevel - 1);
                                    if (!this.ObjValidateRun.BlnRunAgain)
                                    {
                                        // Access keeps the row counter for this level, and unless
                                        // the row is to be read again its table counter is set for
                                        // the level.
                                        objDS.SetTableCounter(this.ObjValidateRun.IntDoWhileLevel - 1, false);
                                    }

                                    this.ObjValidateRun.BlnRunAgain = false;
                                }
                            }

                            // For an index-based loop the Do command itself writes an upload row,
                            // so it counts like a field.
                            if (objDoWhileCmd.IndexBasedLoop)
                            {
                                objDoWhileCmd.Process(objUploadRow);
                                objDownloadRow = null;
                                blnFillRow = true;
                                intRowCounter++;
                            }
                        }
                        else
                        {
                            //// To handle the validate log message to be set back for last element in invalid log list
                            if (objInvalidLogList.Count > 0)
                            {
                                // No further line item: this loop's invalid-value entry is dropped
                                // without writing it to the log.
                                objInvalidLogList.RemoveAt(0);
                            }

                            this.ObjValidateRun.BlnRunAgain = false;
                            strDoCommand = string.Empty;
                            if (this.ObjValidateRun.BlnValidate)
                            {
                                if (objDS is ExcelDataSource)
                                {
                                    // The rows consumed by the finished child level are added to
                                    // its parent, so a parent count of 2 and a child count of 3
                                    // leave 5. A child count of 0 means the loop had no line
                                    // items, and the current row is recorded for the log.
                                    this.ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel - 1] += (ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel]);
                                    //// No line item, so no way to come out of loop in update mode- so return invalid line no as -1 from here
                                    if (ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel] == 0)
                                    {
                                        this.ObjValidateRun.BlnLineItemPresent = false;
                                        this.ObjValidateRun.StrLineNumberForLog = objDS.GetCurrentRowNumber().ToString();
                                    }
                                }

                                // The finished level's count goes back to zero before the level is
                                // closed, so a later loop at the same depth starts fresh.
                                ObjValidateRun.AintSkipRowsOnValidate[this.ObjValidateRun.IntDoWhileLevel] = 0;
                                this.ObjValidateRun.IntDoWhileLevel--;
                                this.ObjValidateRun.BlnEndOfLineItem = true;
                            }

                            if (objDoWhileCmd.IndexBasedLoop)
                            {
                                // For an index-based loop the last element of the block must be
                                // its LoopCmd. Its closing row is built and copied at once with
                                // the GUI-scripting fields, because the return below skips the
                                // normal copy.
                                LoopCmd objRunCommand = (LoopCmd)pobjTempRunCmdset[pobjTempRunCmdset.Count - 1];
                                objRunCommand.Process(objUploadRow);
                                objDownloadRow = null;
                                this.AddRowsToBdcTables(true);
                            }

                            return;
                        }
                    }
                    else if (enuRowType == EnuRowType.SCREEN_ROW)
                    {
                        if (!pblnGuiScriptingMode)
                        {
                            // In BDC mode screen rows are built and copied only on the first pass.
                            // The counter moves on every pass so positions stay aligned with the
                            // first-pass layout.
                            if (blnFirstTime)
                            {
                                ScreenCmd objScreenRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as ScreenCmd;
                                objScreenRunCommand.Process(ref objUploadRow, ref objDownloadRow, pblnReadFromSap);

                                if (pblnReadFromSap)
                                {
                                    mintScreenCountForLogViewer++;
                                }

                                blnFillRow = true;
                            }

                            intRowCounter++;
                        }
                        else
                        {
                            // GUI scripting adds no screen row. A skippable screen raises the tag
                            // counter and marks the following rows until a screen that is not
                            // skippable.
                            ScreenCmd objScreenRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as ScreenCmd;
                            if (objScreenRunCommand.SkipScreen)
                            {
                                this.dynbeginforSkipFieldRows++;
                                this.skipscreenField = true;
                            }
                            else
                            {
                                this.skipscreenField = false;
                            }
                        }
                    }
                    else if (enuRowType == EnuRowType.ENDIF_ROW)
                    {
                        // An EndIf produces a row only in GUI scripting mode; in BDC mode it adds
                        // nothing and does not move the counter.
                        if (pblnGuiScriptingMode)
                        {
                            EndIfCmd objRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as EndIfCmd;
                            objRunCommand.Process(objUploadRow);
                            objDownloadRow = null;
                            blnFillRow = true;
                            intRowCounter++;
                        }
                    }
                    // If the field is a plain text field
                    else
                    {
                        // Plain text rows have fixed values, so they are built only once; later
                        // passes just step past their position.
                        if (blnFirstTime)
                        {
                            FieldCmd objRunCommand = pobjTempRunCmdset[intTempRunCmdSetCounter] as FieldCmd;
                            objRunCommand.MobjSapSourcedestDatedecformats = pobjobjSapSourcedestDateDecformats;
                            objRunCommand.Process(ref objUploadRow, ref objDownloadRow, string.Empty, pblnTrimData);
                            blnFillRow = true;
                        }

                        intRowCounter++;
                    }
                }

                if (blnFillRow)
                {
                    // Rows are copied into the tables only on the first pass; later passes changed
                    // the existing rows in place.
                    if (blnFirstTime)
                    {
                        if (pblnGuiScriptingMode)
                        {
                            if (skipscreenField)
                            {
                                if (objUploadRow != null)
                                {
                                    // Rows under a skippable screen carry a tag with the current
                                    // skip count, so the third such screen gives "skipscreen3".
                                    // All other rows get an empty tag.
                                    objUploadRow.skipScreenField = "skipscreen" + dynbeginforSkipFieldRows.ToString();
                                }

                                if (objDownloadRow != null)
                                {
                                    objDownloadRow.skipScreenField = "skipscreen" + dynbeginforSkipFieldRows.ToString();
                                }
                            }
                            else
                            {
                                if (objUploadRow != null)
                                {
                                    objUploadRow.skipScreenField = string.Empty;
                                }

                                if (objDownloadRow != null)
                                {
                                    objDownloadRow.skipScreenField = string.Empty;
                                }
                            }
                        }

                        this.AddRowsToBdcTables(pblnGuiScriptingMode);
                    }
                }
            }

            objLog.Debug("Upload and download tables are prepared");
        }

        /// <summary>
        /// Checks the flat command list against the data source and returns two lists, syntax
        /// errors and unresolved mappings. It also rebuilds the mapped field names and do-while
        /// field lists, so it must run before CreateDataTable and Process, which use them.
        /// </summary>
        internal ArrayList ValidateCmdSet(IDataSourceManager pobjDataSource, string pstrTxrFileName, bool pblnGoogleCheck)
        {
            objLog.Debug("Doing integration validation on command list");
            ArrayList alstSyntaxError = new ArrayList();
            ArrayList palstInvalidMapping = new ArrayList();
            ArrayList alstCommandResult = new ArrayList();
            short shtVariablesFound = 0;
            short shtSAPReleaseverion = 0;
            short shtEndLoopFound = 0;
            mobjArrMappedFields = new ArrayList();
            short shtLinkedScriptCount = 0;
            bool blnReadFromSAPFound = false;
            short shtDOCount = 0;
            string strSheetName = string.Empty;
            ArrayList altMappedtable = new ArrayList();
            Stack<string> objStack = new Stack<string>();
            this.marrDoWhileFields = new ArrayList();
            string strParentSheetColumnName = string.Empty;
            string strValidateLogTableName = string.Empty;
            string strDatacolumnname = string.Empty;
            // The DataSourceType command holds the source kind, which is converted to a number and
            // compared with EnuDataSourceType values. Without that command validation stops at
            // once, returning the missing-command error and an empty mapping list.
            int intDataSourceIndex = this.mobjArrCmd.IndexOf(new DataSourceType());
            if (intDataSourceIndex > -1)
            {
                intDataSourceIndex = Convert.ToInt32(((DataSourceType)(this.mobjArrCmd[intDataSourceIndex])).Value);
            }

            if (intDataSourceIndex == -1)
            {
                objLog.Error("No datasource command found");
                alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_DSCmdMissing);
                return new ArrayList { alstSyntaxError, palstInvalidMapping };
            }

            int intCommandSetLength = this.mobjArrCmd.Count;
            for (int intCounter = 0; intCounter < intCommandSetLength; intCounter++)
            {
                ShuttleCommand objCommand = this.mobjArrCmd[intCounter] as ShuttleCommand;
                if (objCommand != null && objCommand.Enable)
                {
                    // Parse errors stored on a command, up to two messages, are copied into the
                    // error list.
                    if (objCommand.ErrorneousText[0] != null && objCommand.ErrorneousText[0].Length > 0)
                    {
                        alstSyntaxError.Add(objCommand.ErrorneousText[0]);
                        if (objCommand.ErrorneousText[1] != null && objCommand.ErrorneousText[1].Length > 0)
                        {
                            alstSyntaxError.Add(objCommand.ErrorneousText[1]);
                        }
                    }

                    if (objCommand is RowSourceCmd)
                    {
                        // The row source's sheet name is kept for the BW check after the loop.
                        strSheetName = ((RowSourceCmd)objCommand).SheetName;
                    }
                    else if (objCommand is IfCmd)
                    {
                        objLog.Debug("Validating If command");
                        IfCmd objIfCmdCommand = objCommand as IfCmd;
                        CheckIfCondition(pobjDataSource, pblnGoogleCheck, alstSyntaxError, objStack, objIfCmdCommand, palstInvalidMapping);
                    }
                    else if (objCommand is ElseCmd)
                    {
                        objLog.Debug("Validating 'Else' command");
                        // Block pairing uses a stack of "IF", "ELSE" and "DO". An Else needs an If
                        // on top; it then pushes "IF" and "ELSE", so a second Else finds "ELSE" on
                        // top and is reported. Structural errors end validation at once with the
                        // errors found so far.
                        if (objStack.Count == 0)
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_ElseWithoutIfCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }

                        if (objStack.Pop() != "IF")
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_ElseWithoutIfCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }

                        objStack.Push("IF");
                        objStack.Push("ELSE");
                    }
                    else if (objCommand is EndIfCmd)
                    {
                        objLog.Debug("Validating 'EndIf' command");
                        if (objStack.Count == 0)
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IfCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }

                        string strPopped = objStack.Pop();

                        // An EndIf removes an Else together with its If, or a lone If; a Do on top
                        // means the blocks cross and is reported.
                        if (strPopped == "ELSE")
                        {
                            objStack.Pop();
                        }
                        else if (strPopped != "IF")
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IfCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }
                    }
                    else if (objCommand is DoWhileCmd)
                    {
                        objLog.Debug("Validating 'DoWhile' command");
                        DoWhileCmd objDoWhileCmdCommand = objCommand as DoWhileCmd;
                        // The loop's columns or tables are checked first, then "DO" is pushed so
                        // the matching Loop can pop it. For Access, the last Do's header row id is
                        // kept for the validate-log check.
                        this.CheckLoopForScript(pobjDataSource, pblnGoogleCheck, alstSyntaxError, palstInvalidMapping, objStack, objCommand);
                        if (pobjDataSource is MsAccess)
                        {
                            strParentSheetColumnName = objDoWhileCmdCommand.HeaderRowId;
                        }

                        objStack.Push("DO");
                        shtDOCount++;
                    }
                    else if (objCommand is LoopCmd)
                    {
                        objLog.Debug("Validating 'Loop' command");
                        if (objStack.Count == 0)
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_DoCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }

                        // A Loop must close a Do; an If or Else still open on top means the blocks
                        // cross.
                        if (objStack.Pop() != "DO")
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_DoCmdMissing);
                            return new ArrayList { alstSyntaxError, palstInvalidMapping };
                        }

                        shtEndLoopFound++;
                    }
                    else if (objCommand is ValidateLogCol)
                    {
                        // A validate-log column written as "table.column" is split, so
                        // "Orders.Log" gives table Orders and column Log, which the Access check
                        // below compares with the loop table.
                        if ((objCommand as ValidateLogCol).ColName.IndexOf(".", StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            strValidateLogTableName = (objCommand as ValidateLogCol).ColName.Split('.')[0];
                            strDatacolumnname = (objCommand as ValidateLogCol).ColName.Split('.')[1];
                        }
                    }
                    else if (objCommand is WarningLogCol)
                    {
                        // A missing warning column is reported only as an unresolved mapping, and
                        // only when the Google check is on, the option to show the warning column
                        // is set and the column is active.
                        if (!string.IsNullOrEmpty(((WarningLogCol)objCommand).ColName) && (!pobjDataSource.FieldExists(((WarningLogCol)objCommand).ColName, string.Empty))
                            && (ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle) && ((WarningLogCol)objCommand).Active)
                        {
                            if (pblnGoogleCheck)
                            {
                                palstInvalidMapping.Add(((WarningLogCol)objCommand).ColName);
                            }
                        }
                    }
                    else if (objCommand is DocumentUploadCmd)
                    {
                        foreach (DocField docFld in (objCommand as DocumentUploadCmd).DocUploadObject.ObjectFields)
                        {
                            // Document upload fields cannot be read from SAP. Their upload
                            // mappings are checked only for Excel sources: as cells for cell-based
                            // mapping, otherwise as columns, and for multiple sheets also against
                            // the parent sheet.
                            if (docFld.MappingType == EnuMappingType.READFROMSAP)
                            {
                                alstSyntaxError.Add(ShuttleResource.IDS_FileAttachmentSyntaxErr);
                            }
                            else if (docFld.MappingType == EnuMappingType.UPLOADFROMDS && intDataSourceIndex == (int)EnuDataSourceType.MsExcel)
                            {
                                if (pobjDataSource.MappingPatternType == MappingPatternType.CellBased)
                                {
                                    if (!ExcelUtils.CellExists(docFld.MappedColName, pobjDataSource.DataSourceName.Filename))
                                    {
                                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, docFld.MappedColName));
                                    }
                                }
                                else
                                {
                                    bool blnSheetExists = true;
                                    if (this._mapperSheetType != MapperSheetType.Multiple)
                                    {
                                        blnSheetExists = ExcelUtils.ColumnExists(docFld.MappedColName, pobjDataSource.DataSourceName.Filename);
                                        if (!blnSheetExists)
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, docFld.MappedColName));
                                        }
                                    }
                                    else
                                    {
                                        blnSheetExists = ExcelUtils.ColumnExists(docFld.MappedColName, pobjDataSource.DataSourceName.Filename, pobjDataSource.XLSheetNames);

                                        if (!docFld.MappedColName.Split(':')[0].Equals(this.GetParentSheetName(objCommand, false), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, docFld.MappedColName));
                                        }

                                        if (!blnSheetExists && this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, docFld.MappedColName));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is FieldCmd)
                    {
                        FieldCmd objRunCommand = objCommand as FieldCmd;
                        // Only field commands whose mapping type is not the enum's zero value are
                        // checked and recorded.
                        if (objRunCommand.MappingType != 0)
                        {
                            // For Loop fields, apply the must have all before-fields mapped condition
                            if (pobjDataSource.MappingPatternType == MappingPatternType.CellBased && this.marrDoWhileFields.Count > 0 && objRunCommand.Looping_Row && shtDOCount > 0 && shtDOCount > shtEndLoopFound && !(this.marrDoWhileFields[this.marrDoWhileFields.Count - 1] as ArrayList).Contains(objRunCommand.MappedToValue))
                            {
                                (this.marrDoWhileFields[this.marrDoWhileFields.Count - 1] as ArrayList).Add(objRunCommand.MappedToValue);
                            }

                            if (objRunCommand.Looping_Row)
                            {
                                shtVariablesFound++;
                            }

                            if (objRunCommand.MappingType == EnuMappingType.READFROMSAP)
                            {
                                blnReadFromSAPFound = true;
                            }

                            if (intDataSourceIndex == (int)EnuDataSourceType.MsExcel)
                            {
                                // Column checks apply to range-based mapping and to any field
                                // inside an open loop, except cell-based non-looping upload
                                // fields, which are checked as cells. Outside loops cell-based
                                // fields are always checked as cells.
                                if (pobjDataSource.MappingPatternType == MappingPatternType.RangeBased || shtDOCount > shtEndLoopFound)
                                {
                                    if (!objRunCommand.Looping_Row && pobjDataSource.MappingPatternType == MappingPatternType.CellBased && objRunCommand.MappingType == EnuMappingType.UPLOADFROMDS)
                                    {
                                        if (!ExcelUtils.CellExists(objRunCommand.MappedToValue, pobjDataSource.DataSourceName.Filename))
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, objRunCommand.MappedToValue));
                                        }
                                    }
                                    else
                                    {
                                        bool blnSheetExists = true;
                                        if (this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            blnSheetExists = ExcelUtils.ColumnExists(objRunCommand.MappedToValue, pobjDataSource.DataSourceName.Filename, pobjDataSource.XLSheetNames);
                                            bool flag = false;
                                            if (objRunCommand.MappingType == EnuMappingType.UPLOADFROMDS)
                                            {
                                                flag = !objRunCommand.Looping_Row;
                                            }

                                            // With multiple sheets the sheet before ':' must match
                                            // the sheet of the enclosing loop. Non-looping upload
                                            // fields must instead match the header sheet of the
                                            // MultipleSheetMapping command.
                                            if (!objRunCommand.MappedToValue.Split(':')[0].Equals(this.GetParentSheetName(objCommand, flag), StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, objRunCommand.MappedToValue));
                                            }
                                        }
                                        else
                                        {
                                            blnSheetExists = ExcelUtils.ColumnExists(objRunCommand.MappedToValue, pobjDataSource.DataSourceName.Filename);
                                        }

                                        if (!blnSheetExists)
                                        {
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, objRunCommand.MappedToValue));
                                            }
                                            else
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, objRunCommand.MappedToValue));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (!ExcelUtils.CellExists(objRunCommand.MappedToValue, pobjDataSource.DataSourceName.Filename))
                                    {
                                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, objRunCommand.MappedToValue));
                                    }
                                }
                            }
                            else if (intDataSourceIndex == (int)EnuDataSourceType.GoogleSheet)
                            {
                                if (pobjDataSource.MappingPatternType == MappingPatternType.RangeBased || shtDOCount > shtEndLoopFound)
                                {
                                    if (!objRunCommand.Looping_Row && pobjDataSource.MappingPatternType == MappingPatternType.CellBased && objRunCommand.MappingType == EnuMappingType.UPLOADFROMDS)
                                    {
                                        if (!GoogleUtils.CellExists(objRunCommand.MappedToValue))
                                        {
                                            // For Google sheets a failed check becomes a syntax
                                            // error only when the Google check is off; with it on,
                                            // a non-empty mapping is listed as unresolved instead.
                                            if (!pblnGoogleCheck)
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, objRunCommand.MappedToValue));
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(objRunCommand.MappedToValue))
                                                {
                                                    palstInvalidMapping.Add(objRunCommand.MappedToValue);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        bool blnSheetExists = true;
                                        if (this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            blnSheetExists = GoogleUtils.ColumnExists(objRunCommand.MappedToValue);
                                        }
                                        else
                                        {
                                            blnSheetExists = GoogleUtils.ColumnExists(objRunCommand.MappedToValue);
                                        }

                                        if (!blnSheetExists)
                                        {
                                            string strDataSourceString = null;
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                strDataSourceString = string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, objRunCommand.MappedToValue);
                                            }
                                            else
                                            {
                                                strDataSourceString = string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, objRunCommand.MappedToValue);
                                            }

                                            if (!pblnGoogleCheck)
                                            {
                                                alstSyntaxError.Add(strDataSourceString);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(objRunCommand.MappedToValue))
                                                {
                                                    palstInvalidMapping.Add(objRunCommand.MappedToValue);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (!GoogleUtils.CellExists(objRunCommand.MappedToValue))
                                    {
                                        if (!pblnGoogleCheck)
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, objRunCommand.MappedToValue));
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(objRunCommand.MappedToValue))
                                            {
                                                palstInvalidMapping.Add(objRunCommand.MappedToValue);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string strTableName = string.Empty;
                                string strFieldName = string.Empty;
                                bool blnFieldNameError = false;
                                // Other sources expect "Table.Field"; the mapping is trimmed in
                                // place on the command. "Orders.Qty" gives table Orders and field
                                // Qty. A mapping without a dot, or starting with one, is an error
                                // except for XML forms.
                                objRunCommand.MappedToValue = objRunCommand.MappedToValue.Trim();
                                int intSeparatorIndex = objRunCommand.MappedToValue.IndexOf('.');
                                if (intSeparatorIndex >= 1)
                                {
                                    strTableName = objRunCommand.MappedToValue.Substring(0, intSeparatorIndex).Trim();
                                    strFieldName = objRunCommand.MappedToValue.Substring(intSeparatorIndex + 1).Trim();
                                    // Each table name is recorded once, for the BW row-source
                                    // check after the loop.
                                    if (altMappedtable.IndexOf(strTableName) == -1)
                                    {
                                        altMappedtable.Add(strTableName);
                                    }

                                    if (strTableName.Length == 0 || strFieldName.Length == 0)
                                    {
                                        blnFieldNameError = true;
                                    }
                                    else if (!pobjDataSource.FieldExists(strFieldName, strTableName))
                                    {
                                        blnFieldNameError = true;
                                    }
                                }
                                else
                                {
                                    blnFieldNameError = true;
                                }

                                if (blnFieldNameError && !(pobjDataSource is XmlForms))
                                {
                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidFileName, objRunCommand.MappedToValue));
                                }
                            }

                            if (!((ArrayList)mobjArrMappedFields).Contains(objRunCommand.MappedToValue.ToUpperInvariant()))
                            {
                                mobjArrMappedFields.Add(objRunCommand.MappedToValue.ToString());
                            }
                        }
                    }
                    else if (objCommand is SAPGuiRelease)
                    {
                        shtSAPReleaseverion = Convert.ToInt16(((SAPGuiRelease)objCommand).Version);
                    }
                    else if (objCommand is LinkedScript)
                    {
                        objLog.Debug("Validating 'LinkedScript' command");
                        shtLinkedScriptCount++;
                        LinkedScript lnkcmd = objCommand as LinkedScript;
                        // A linked script may not name the current file, compared without case,
                        // and every linked script after the first adds another error.
                        if (lnkcmd.Filename.ToLower() == pstrTxrFileName.ToLower())
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_CannotLnktoItself);
                        }

                        if (shtLinkedScriptCount > 1)
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_MoreThan1NtCmds);
                        }
                    }
                    else if (objCommand is CatVarsTableCmd)
                    {
                        string strCommandText = (objCommand as CatVarsTableCmd).Text;
                        if (strCommandText.Length > 0)
                        {
                            // Only a non-empty +CVM table command is checked; ValidateCVMMapping
                            // looks for its ";+CVM," part.
                            this.ValidateCVMMapping(alstSyntaxError, altMappedtable, strCommandText, pobjDataSource, palstInvalidMapping, pblnGoogleCheck);
                        }
                    }
                    else if (objCommand is CatDpTabTableCmd)
                    {
                        string strCommandText = (objCommand as CatDpTabTableCmd).Text;
                        // DTM mappings are checked only when the command text contains ";+DTM,".
                        if ((strCommandText.Length > 0) && strCommandText.Contains(";+DTM,"))
                        {
                            this.ValidateDTMMapping(alstSyntaxError, altMappedtable, strCommandText, pobjDataSource, palstInvalidMapping, pblnGoogleCheck);
                        }
                    }
                }
            }

            // When validating an Access source, a validate-log column in "table.column" form is
            // required. With any Do present, its table must equal the header row id of the last
            // Do.
            if (pobjDataSource is MsAccess && this.ObjValidateRun.BlnValidate)
            {
                if (string.IsNullOrEmpty(strDatacolumnname))
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_ValidateLogColumn);
                }
                else
                {
                    if (shtDOCount > 0 && !strValidateLogTableName.Equals(strParentSheetColumnName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_ValidateLogColumnTable);
                    }
                }
            }

            // Blocks left open each add one error. An unmatched Else leaves "ELSE" above "IF"; the
            // "ELSE" entry adds nothing and the "IF" beneath it reports the missing EndIf.
            while (objStack.Count > 0)
            {
                switch (objStack.Pop())
                {
                    case "DO":
                        alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_LoopCmdMissing);
                        break;

                    case "IF":
                        alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IfCmdMissing);
                        break;
                }
            }

            // The data source receives the do-while field lists collected above, one list per
            // range-based Do.
            pobjDataSource.DoWhileArray = this.marrDoWhileFields;

            // Looping fields are only valid inside a Do, so finding some with no Do at all is an
            // error.
            if (shtDOCount == 0 && shtVariablesFound > 0)
            {
                alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_LoopRowsWithoutDo);
            }

            // Read-from-SAP fields need SAP GUI release 46 or higher. Without a SAPGuiRelease
            // command the release stays 0 and the check fails.
            if (blnReadFromSAPFound && shtSAPReleaseverion < 46)
            {
                alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_ReadSAPReleaseErr);
            }

            //// validate ALF mapping
            if (intDataSourceIndex == (int)EnuDataSourceType.BW)
            {
                // For BW sources, once any table is mapped, the selected row source table must be
                // among them.
                if (altMappedtable.Count > 0 && altMappedtable.IndexOf(strSheetName) == -1)
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_SelTblNotMapped);
                }
            }

            alstCommandResult.Add(alstSyntaxError);
            alstCommandResult.Add(palstInvalidMapping);

            objLog.Debug("Command set is validated. Errors found: " + alstSyntaxError.Count.ToString());
            // The result holds two lists: index 0 is the syntax errors and index 1 is the mappings
            // that did not resolve.
            return alstCommandResult;
        }

        /// <summary>
        /// Method to do integration validation on Bapi
        /// </summary>
        /// <param name="objDataSource">Mapped datasource</param>
        /// <param name="strTxrFileName">Filename</param>
        /// <param name="objRunCommand">Runconfiguration</param>
        /// <param name="pblnCreateColumns">Check whether column must be created or not</param>
        /// <param name="pblnGoogleCheck">Check whether google filename row exists or not</param>
        /// <returns>Returns list of errors if found, else returns 0</returns>
        internal ArrayList ValidateBapiObject(IDataSourceManager objDataSource, string strTxrFileName, TxScript.RunCmds objRunCommand, bool pblnCreateColumns, bool pblnGoogleCheck)
        {
            // Checks a BAPI script: command-level checks first, then the selected structures and
            // tables. With pblnCreateColumns set it also rebuilds the run-data table and the two
            // DataSets that the BAPI Process reads.
            objLog.Debug("Doing integration validation on command list");
            ArrayList alstSyntaxError = new ArrayList();
            ArrayList palstInvalidMapping = new ArrayList();
            ArrayList alstCommandResult = new ArrayList();
            int shtLinkedScriptCount = 0;
            string strHeaderSheet = string.Empty;
            Bapi objRunCommandSetForBapi = null;
            ShuttleCommand objCommand = null;
            LinkedScript objLnkcmd = null;
            IEnumerable<Category> categories = null;
            mobjArrMappedFields = new ArrayList();

            bool isXmlDataSource = objDataSource is XmlForms;

            // Create a new DataTable titled 'RunData'
            if (pblnCreateColumns)
            {
                // New objects replace any earlier run data, table data set and structure data set,
                // so columns from a previous validation do not remain.
                this.ObjDtRunData = new DataTable("RunData");
                this.mobjDataSet = new DataSet();
                this.mobjDataSetForStructure = new DataSet();
            }

            int intDataSourceIndex = this.mobjArrCmd.IndexOf(new DataSourceType());
            if (intDataSourceIndex > -1)
            {
                intDataSourceIndex = Convert.ToInt32(((DataSourceType)(this.mobjArrCmd[intDataSourceIndex])).Value);
            }

            if (intDataSourceIndex == -1)
            {
                objLog.Error("No datasource command found");
                alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_DSCmdMissing);
                return new ArrayList { alstSyntaxError, palstInvalidMapping };
            }

            foreach (object mobjtemparray in this.mobjArrCmd)
            {
                if (mobjtemparray is ShuttleCommand)
                {
                    objCommand = mobjtemparray as ShuttleCommand;
                    if (objCommand.ErrorneousText[0] != null && objCommand.ErrorneousText[0].Length > 0)
                    {
                        alstSyntaxError.Add(objCommand.ErrorneousText[0]);
                        if (objCommand.ErrorneousText[1] != null && objCommand.ErrorneousText[1].Length > 0)
                        {
                            alstSyntaxError.Add(objCommand.ErrorneousText[1]);
                        }
                    }

                    if (objCommand is Bapi)
                    {
                        // The Bapi object in the command list becomes the one later processed; if
                        // several are present the last one wins.
                        objRunCommandSetForBapi = mobjtemparray as Bapi;
                        this.mobjBapiXmlObject = objRunCommandSetForBapi;
                    }
                    else if (objCommand is LinkedScript)
                    {
                        shtLinkedScriptCount++;
                        objLnkcmd = objCommand as LinkedScript;
                        // The file names are lower-cased and compared ignoring case, so any
                        // difference in case is ignored.
                        if (objLnkcmd.Filename.ToLower().Equals(strTxrFileName.ToLower(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_CannotLnktoItself);
                        }

                        if (shtLinkedScriptCount > 1)
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_MoreThan1NtCmds);
                        }
                    }
                    else if (objCommand is MultipleSheetMapping)
                    {
                        MultipleSheetMapping multipleSheet = objCommand as MultipleSheetMapping;
                        // The header sheet is passed on to CheckStructCategory, where multi-sheet
                        // structure fields must map to it.
                        strHeaderSheet = multipleSheet.HeaderSheet;
                    }
                    else if (objCommand is LogCol)
                    {
                        // Missing log and warning columns are reported only as unresolved
                        // mappings, and only when the Google check is on; warning columns also
                        // need the show option and must be active.
                        if (!string.IsNullOrEmpty(((LogCol)objCommand).ColName) && (!objDataSource.FieldExists(((LogCol)objCommand).ColName, string.Empty)))
                        {
                            if (pblnGoogleCheck)
                            {
                                palstInvalidMapping.Add(((LogCol)objCommand).ColName);
                            }
                        }
                    }
                    else if (objCommand is WarningLogCol)
                    {
                        if (!string.IsNullOrEmpty(((WarningLogCol)objCommand).ColName) && (!objDataSource.FieldExists(((WarningLogCol)objCommand).ColName, string.Empty)))
                        {
                            if (pblnGoogleCheck && ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle && ((WarningLogCol)objCommand).Active)
                            {
                                palstInvalidMapping.Add(((WarningLogCol)objCommand).ColName);
                            }
                        }
                    }
                }
            }

            try
            {
                // Structures are checked before tables. The structure check fills
                // mobjDataSetForStructure with a combined table; the table check adds one
                // DataTable per BAPI table to mobjDataSet.
                categories = UtilityFunctions.GetStructureCategory(this.mobjBapiXmlObject);
                this.CheckStructCategory(objDataSource, objRunCommand, pblnCreateColumns, alstSyntaxError, categories, isXmlDataSource, strHeaderSheet, palstInvalidMapping, pblnGoogleCheck);
                categories = UtilityFunctions.GetTableCategories(this.mobjBapiXmlObject);
                this.CheckTableCategory(objDataSource, objRunCommand, pblnCreateColumns, alstSyntaxError, categories, isXmlDataSource, palstInvalidMapping, pblnGoogleCheck);
            }
            finally
            {
                objRunCommandSetForBapi = null;
                objCommand = null;
                objLnkcmd = null;
                categories = null;
            }

            objLog.Debug("Command set is validated. Errors found: " + alstSyntaxError.Count.ToString());
            alstCommandResult.Add(alstSyntaxError);
            alstCommandResult.Add(palstInvalidMapping);
            return alstCommandResult;
        }

        internal void ReleaseObjectsAfterRun()
        {
            this.objUploadTable = null;
            this.objDownloadTable = null;
            if (this.ObjDtRunData != null)
            {
                this.ObjDtRunData.Dispose();
                this.ObjDtRunData = null;
            }

            this.mRunCmdset = null;
        }

        /// <summary>
        /// Fills the BAPI upload and download DataTables from the data source: each looping
        /// category is walked table by table, reading line items until the data source has no more.
        /// The DataSets for upload and download must be assigned beforehand, since tables are added
        /// to them at the end.
        /// </summary>
        internal void Process(ref IDataSourceManager objDS, bool blnFirstTime, TxScript.LogStructure pobjLogStruct, bool pblnReadFromSap, string pstrSkipFldIndicator, ref bool pblnRequiredField, bool pblnTrimData)
        {
            objLog.Debug("Preparing upload and download table recursively");
            this.ObjValidateRun.BlnEndOfLineItem = false;
            DoWhileCmd objDoWhileCommand = null;
            string strDoCommand = string.Empty;
            long lngDoCommand = 0;
            IEnumerable<Category> categories = null;
            int intRowCounter = 0;
            int intParentRowCounter = -1;
            bool isXmlDataSource = objDS is XmlForms;
            // The global data-changed flags are saved here and restored in the finally block, so
            // reading rows in this method leaves them as they were on entry.
            bool blnDataChangedValue = TxScript.DataChanged;
            bool blnMapperDataChangedValue = TxScript.MapperDataChanged;

            if (this.mobjBapiXmlObject != null)
            {
                try
                {
                    DataTable objDataTableForProcess = null;
                    categories = UtilityFunctions.GetTableCategories(this.mobjBapiXmlObject);
                    objDS.SetHeaderRowNumber();
                    foreach (Category category in categories)
                    {
                        // Only categories with loop information are processed. intParentRowCounter
                        // numbers them from 0, so the first looping category sees 0.
                        if (!string.IsNullOrEmpty(category.LoopingRows) ||
                            !string.IsNullOrEmpty(category.LoopHeaderData) || !string.IsNullOrEmpty(category.XmlLoopInformation))
                        {
                            intParentRowCounter++;
                            foreach (Table table in category.Table)
                            {
                                // Every table gets an upload table with the four fixed columns and
                                // a download table with one column per read-from-SAP field.
                                DataTable objDataTableForUpload = this.CreateDataTableForBapi(table.Name);
                                DataTable objDataTableForDownload = new DataTable(table.Name);
                                this.CreateDownloaddataTable(objDS, category, table, objDataTableForDownload);

                                // Mapped data won't be added if the table name is Return
                                if (!table.Name.Equals("Return", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objDataTableForProcess = this.mobjDataSet.Tables[table.Name];
                                    if (this._mapperSheetType != MapperSheetType.Multiple)
                                    {
                                        // For single-sheet mapping the source returns to the
                                        // header row for the first mapped table, and for a
                                        // non-dummy table in the first looping category.
                                        if (intRowCounter == 0 || (!category.DummyCategory && intParentRowCounter == 0))
                                        {
                                            objDS.SetCurrentRowNumber(objDS.GetHeaderRow());
                                        }
                                    }

                                    intRowCounter++;

                                    if (objDataTableForProcess != null)
                                    {
                                        if (!isXmlDataSource)
                                        {
                                            // A cell-based range loop runs up to EndRowXL times,
                                            // because the count drops by one per row read. An end
                                            // row of "10" allows ten reads, and "0" uses the
                                            // configured row count instead.
                                            if (this.mobjMappingPattern == MappingPatternType.CellBased && !string.IsNullOrEmpty(category.LoopingRows))
                                            {
                                                objDoWhileCommand = new DoWhileCmd();
                                                objDoWhileCommand.Parse(category.LoopingRows, 0, 0);
                                                if (!objDoWhileCommand.IdBased)
                                                {
                                                    long.TryParse(objDoWhileCommand.EndRowXL, out lngDoCommand);
                                                    if (objDoWhileCommand.EndRowXL.Equals("0"))
                                                    {
                                                        lngDoCommand = ApplicationOptions.Instance.MsOfficeStructure.RowCount;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (this._mapperSheetType == MapperSheetType.Multiple)
                                                {
                                                    objDoWhileCommand = new DoWhileCmd();
                                                    objDoWhileCommand.Parse(category.MultiLoopInfo, 0, 0);
                                                }
                                                else
                                                {
                                                    // The loop header data is split on commas and its
                                                    // parts are passed in the order 1, 0, 2.
                                                    string[] strArrayLoopHeader = category.LoopHeaderData.Split(',');
                                                    objDoWhileCommand = new DoWhileCmd(strArrayLoopHeader[1], strArrayLoopHeader[0], strArrayLoopHeader[2], false, string.Empty);
                                                }

                                                // A count of -1 never reaches 0 by decrementing, so
                                                // the loop below ends only when GetNextRow finds no
                                                // row.
                                                lngDoCommand = -1;
                                            }
                                        }
                                        else
                                        {
                                            objDoWhileCommand = new DoWhileCmd("A", "H", category.XmlLoopInformation, false, string.Empty);
                                            lngDoCommand = -1;
                                        }

                                        if (this.mobjMappingPattern == MappingPatternType.CellBased)
                                        {
                                            if (!objDoWhileCommand.IdBased)
                                            {
                                                // Cell-based loops start one row before their first
                                                // data row so the first read returns it: start row 5
                                                // sets row 4. An id-based loop starts one row before
                                                // the row holding the id and is unbounded.
                                                objDS.SetCurrentRowNumber(Convert.ToInt64(objDoWhileCommand.StartRowXL) - 1);
                                            }
                                            else
                                            {
                                                objDS.SetCurrentRowNumber(objDS.FindRowNumber(objDoWhileCommand.IDCol, objDoWhileCommand.LineItemId) - 1);
                                                lngDoCommand = -1;
                                            }
                                        }

                                        if (this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            objDS.PushSheetValues();
                                        }

                                        while (lngDoCommand != 0)
                                        {
                                            if (this.mobjMappingPattern == MappingPatternType.CellBased)
                                            {
                                                objDS.PushDoHeaderRow(true);
                                            }

                                            if (isXmlDataSource)
                                            {
                                                objDS.SetTableCounter(true);
                                            }

                                            if (this.mobjMappingPattern == MappingPatternType.RangeBased && objDS is ExcelDataSource)
                                            {
                                                this.ResetRowOnameIndentatedLoops(objDS, objDoWhileCommand);
                                            }

                                            // Each successful read adds a line item to this
                                            // table's data; FillDataForBapiUploadDownload then
                                            // reads its last row.
                                            if (objDS.GetNextRow(ref objDataTableForProcess, objDoWhileCommand, TxScript.RunType.Run, this.mobjArrMappedFields))
                                            {
                                                if (this._mapperSheetType == MapperSheetType.Multiple)
                                                {
                                                    objDS.PushSheetValues();
                                                }
                                                else
                                                {
                                                    objDS.PushDoHeaderRow(false);
                                                }

                                                strDoCommand = objDoWhileCommand.LineItemId;
                                                this.mblnLineItemNotFound = false;

                                                foreach (Fields fields in table.Fields)
                                                {
                                                    if (fields.Enable && fields.Selected && fields.EnableDisable)
                                                    {
                                                        if (!fields.MappingType.Equals(EnuMappingType.READFROMSAP.ToString()))
                                                        {
                                                            for (int conditionCounter = 0; conditionCounter < fields.IfCondition.Count; conditionCounter++)
                                                            {
                                                                IfCmd objIfCmd = new IfCmd();
                                                                int intElse;

                                                                // A condition starting with '!' is an else branch:
                                                                // the '!' is removed and the If is evaluated with
                                                                // IsElse set. The result is cached under the full
                                                                // text, '!' included.
                                                                if (fields.IfCondition[conditionCounter].IndexOf("!") != 0)
                                                                {
                                                                    intElse = 0;
                                                                }
                                                                else
                                                                {
                                                                    intElse = 1;
                                                                }

                                                                bool blnElseCondition = (intElse != 0);
                                                                objIfCmd.Parse(fields.IfCondition[conditionCounter], 0, 0);

                                                                // if condition doesn't exist in dictionary, insert new 
                                                                if (!this.mIfConditionDictionary.ContainsKey(fields.IfCondition[conditionCounter]))
                                                                {
                                                                    if (!blnElseCondition)
                                                                    {
                                                                        objIfCmd.Parse(fields.IfCondition[conditionCounter], 0, 0);
                                                                        if (objIfCmd.Process(ref objDS, pblnTrimData, true, null, null))
                                                                        {
                                                                            // if they are two same if condition (same in row and column), then insert into dictionary once
                                                                            if (!this.mIfConditionDictionary.ContainsKey(fields.IfCondition[conditionCounter]))
                                                                            {
                                                                                this.mIfConditionDictionary.Add(fields.IfCondition[conditionCounter], true);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (!this.mIfConditionDictionary.ContainsKey(fields.IfCondition[conditionCounter]))
                                                                            {
                                                                                this.mIfConditionDictionary.Add(fields.IfCondition[conditionCounter], false);
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        objIfCmd.Parse(fields.IfCondition[conditionCounter].Substring(1), 0, 0);
                                                                        objIfCmd.IsElse = true;
                                                                        if (objIfCmd.Process(ref objDS, pblnTrimData, true, null, null))
                                                                        {
                                                                            // if they are two same if condition (same in row and column), then insert into dictionary once
                                                                            if (!this.mIfConditionDictionary.ContainsKey(fields.IfCondition[conditionCounter]))
                                                                            {
                                                                                this.mIfConditionDictionary.Add(fields.IfCondition[conditionCounter], true);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (!this.mIfConditionDictionary.ContainsKey(fields.IfCondition[conditionCounter]))
                                                                            {
                                                                                this.mIfConditionDictionary.Add(fields.IfCondition[conditionCounter], false);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // A field is read only if all its conditions are
                                                            // true, so conditions X and !Y give result(X) AND
                                                            // result(else of Y). A field with no conditions
                                                            // keeps its current ReadData value.
                                                            if (fields.IfCondition.Count > 0)
                                                            {
                                                                bool blnResult = true;
                                                                for (int intCnt = 0; intCnt < fields.IfCondition.Count; intCnt++)
                                                                {
                                                                    blnResult = blnResult && Convert.ToBoolean(this.mIfConditionDictionary[fields.IfCondition[intCnt]]);
                                                                }

                                                                fields.ReadData = blnResult;
                                                            }
                                                        }

                                                        // The cache is cleared after every field, so a
                                                        // condition shared by two fields is evaluated again
                                                        // for each.
                                                        this.mIfConditionDictionary.Clear();

                                                        DataRow objDataRow = null;
                                                        if (!table.Name.Equals("Return", StringComparison.InvariantCultureIgnoreCase) && this.mobjDataSet.Tables.Contains(table.Name))
                                                        {
                                                            int intDataRowIndex = this.mobjDataSet.Tables[table.Name].Rows.Count - 1;
                                                            if (fields.Enable && fields.Selected)
                                                            {
                                                                this.FillDataForBapiUploadDownload(table, objDataTableForUpload, objDataTableForDownload, objDataRow, intDataRowIndex, fields, ref pblnRequiredField, isXmlDataSource);

                                                                // Range-based single-sheet runs write the "Item row"
                                                                // message to the log column for every field filled.
                                                                if (this.mobjMappingPattern == MappingPatternType.RangeBased && this._mapperSheetType != MapperSheetType.Multiple)
                                                                {
                                                                    objDS.Write(pobjLogStruct.LogField, " Item row " + strDoCommand + ": See log below");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                this.mIfConditionDictionary.Clear();
                                            }
                                            else
                                            {
                                                // No line item left: the loop counter is set to 0,
                                                // the line-item flag becomes true, XML sources step
                                                // their table counter back, and the loop ends.
                                                this.ObjValidateRun.BlnRunAgain = false;
                                                strDoCommand = string.Empty;
                                                lngDoCommand = 0;
                                                this.mblnLineItemNotFound = true;

                                                if (isXmlDataSource)
                                                {
                                                    objDS.SetTableCounter(false);
                                                }

                                                break;
                                            }

                                            // A table with no columns still received a row from
                                            // the read, which is removed again.
                                            if (objDataTableForProcess.Columns.Count == 0)
                                            {
                                                objDataTableForProcess.Rows.RemoveAt(objDataTableForProcess.Rows.Count - 1);
                                            }

                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                objDS.PopSheetValues();
                                            }

                                            lngDoCommand--;
                                        }

                                        // After a break the count is 0, so pushed positions are
                                        // popped here: the do-header row for cell-based mapping,
                                        // sheet values for multiple sheets.
                                        if (lngDoCommand == 0 || lngDoCommand < -1)
                                        {
                                            if (this.mobjMappingPattern == MappingPatternType.CellBased)
                                            {
                                                objDS.PopDoHeaderRow();
                                            }
                                            else if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                objDS.PopSheetValues();
                                            }
                                        }
                                    }
                                }

                                // A download table is kept only if it has columns and an upload
                                // table only if it received rows. A table whose name is already in
                                // the set is not added again.
                                if (objDataTableForDownload.Columns.Count > 0 && !this.objDataSetForDownload.Tables.Contains(objDataTableForDownload.TableName))
                                {
                                    this.objDataSetForDownload.Tables.Add(objDataTableForDownload);
                                }

                                if (objDataTableForUpload.Rows.Count > 0 && !this.objDataSetForUpload.Tables.Contains(objDataTableForUpload.TableName))
                                {
                                    this.objDataSetForUpload.Tables.Add(objDataTableForUpload);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    categories = null;
                    objDoWhileCommand = null;
                    TxScript.DataChanged = blnDataChangedValue;
                    TxScript.MapperDataChanged = blnMapperDataChangedValue;
                }

                objLog.Debug("Upload and download tables are prepared");
            }
        }

        private void CreateDownloaddataTable(IDataSourceManager objDS, Category cat, Table table, DataTable objDataTableForDownload)
        {
            DataColumn colDownload;
            foreach (Fields fields in table.Fields)
            {
                // Only selected, enabled read-from-SAP fields become download columns; their
                // extended properties keep the mapping, loop data and conditions for writing the
                // values back later.
                if (fields.Enable && fields.Selected && fields.EnableDisable && fields.MappingType.Equals(EnuMappingType.READFROMSAP.ToString()))
                {
                    colDownload = new DataColumn();
                    colDownload.ColumnName = fields.Name;
                    colDownload.ExtendedProperties.Add("MAPPEDTOVALUE", fields.FieldValue);
                    colDownload.ExtendedProperties.Add("LOOPINFO", cat.LoopingRows);
                    colDownload.ExtendedProperties.Add("LOOPHEADER", cat.LoopHeaderData);
                    colDownload.ExtendedProperties.Add("IFCONDITION", fields.IfCondition);

                    if (MappingPattern == MappingPatternType.RangeBased)
                    {
                        // For range-based mapping data starts on the row after the header.
                        colDownload.ExtendedProperties.Add("StartRow", objDS.GetHeaderRow() + 1);
                    }
                    else
                    {
                        DoWhileCmd doWhileCommand = new DoWhileCmd();
                        doWhileCommand.Parse(cat.LoopingRows, -1, -1);
                        string[] arrStr = cat.LoopingRows.Split(':');
                        if (doWhileCommand.IdBased)
                        {
                            // An id-based cell loop takes the ID column from the first ':' part,
                            // without its first nine characters, and the id from the second part,
                            // then searches for the row holding that id.
                            string strIdCol = arrStr[0].Substring(9);
                            string strId = arrStr[1];
                            colDownload.ExtendedProperties.Add("StartRow", objDS.FindRowNumber(strIdCol, strId));
                        }
                        else
                        {
                            colDownload.ExtendedProperties.Add("StartRow", doWhileCommand.StartRowXL);
                        }
                    }

                    // A field name already present is not added again.
                    if (!objDataTableForDownload.Columns.Contains(fields.Name))
                    {
                        objDataTableForDownload.Columns.Add(colDownload);
                    }
                }
            }
        }

        private bool CheckdatabeforeValidatebyList(string pstrSkipFldIndicator, bool pblnTrimData, FieldCmd objFld, ref string strFieldValuetoUploadTrim)
        {
            bool isProcessDone = true;

            // The trimmed value is returned through the ref parameter and is the value checked
            // against the list.
            if (pblnTrimData)
            {
                strFieldValuetoUploadTrim = strFieldValuetoUploadTrim.Trim();
            }

            // The check is skipped when the value equals the skip indicator, or is empty for a
            // field marked to skip the transaction, because such values are not uploaded as data.
            if (pstrSkipFldIndicator.Length > 0 && strFieldValuetoUploadTrim.Equals(pstrSkipFldIndicator))
            {
                isProcessDone = false;
            }

            if (objFld.SkipTxnIfEmpty && strFieldValuetoUploadTrim.Length == 0)
            {
                isProcessDone = false;
            }

            return isProcessDone;
        }

        private void CheckIfCondition(IDataSourceManager pobjDataSource, bool pblnGoogleCheck, ArrayList alstSyntaxError, Stack<string> objStack, IfCmd objIfCmdCommand, ArrayList palstInvalidMapping)
        {
            string strLHSOperand = objIfCmdCommand.LhsOperand;
            string strRHSOperand = objIfCmdCommand.RhsOperand;
            string strRHSOperand2 = objIfCmdCommand.RhsOperand2;
            bool errorFound = false;
            // Cell-based Excel checks only conditions outside any Do. The LHS and RHS operands are
            // checked as cells, except that the LHS of an If on an SAP field is not.
            if (pobjDataSource is ExcelDataSource && pobjDataSource.MappingPatternType == MappingPatternType.CellBased)
            {
                if (objStack.Count == 0 || (objStack.Count > 0 && !objStack.Contains("DO")))
                {
                    if (pobjDataSource is GoogleSpreadSheet)
                    {
                        // For Google sheets an unresolved operand becomes a syntax error only when
                        // the Google check is off; with it on, a non-empty operand is listed as
                        // unresolved and the error is cleared.
                        if (objIfCmdCommand.IfType == IfCmd.EnuIfType.IfRow && !GoogleUtils.CellExists(strLHSOperand))
                        {
                            errorFound = true;
                            if (pblnGoogleCheck)
                            {
                                if (!string.IsNullOrEmpty(strLHSOperand))
                                {
                                    palstInvalidMapping.Add(strLHSOperand);
                                    errorFound = false;
                                }
                            }
                        }

                        if (objIfCmdCommand.IsFieldCompare && !errorFound)
                        {
                            if (!string.IsNullOrEmpty(strRHSOperand) && !GoogleUtils.CellExists(strRHSOperand))
                            {
                                errorFound = true;
                                if (pblnGoogleCheck)
                                {
                                    if (!string.IsNullOrEmpty(strRHSOperand))
                                    {
                                        palstInvalidMapping.Add(strRHSOperand);
                                        errorFound = false;
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(strRHSOperand2) && !GoogleUtils.CellExists(strRHSOperand2))
                            {
                                errorFound = true;
                                if (pblnGoogleCheck)
                                {
                                    if (!string.IsNullOrEmpty(strRHSOperand2))
                                    {
                                        palstInvalidMapping.Add(strRHSOperand2);
                                        errorFound = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!ExcelUtils.CellExists(strLHSOperand, pobjDataSource.DataSourceName.Filename) && objIfCmdCommand.IfType != IfCmd.EnuIfType.IfOnSAPField)
                        {
                            errorFound = true;
                        }

                        if (objIfCmdCommand.IsFieldCompare && !errorFound)
                        {
                            if ((!ExcelUtils.CellExists(strRHSOperand, pobjDataSource.DataSourceName.Filename) && strRHSOperand.Length > 0) ||
                                (!ExcelUtils.CellExists(strRHSOperand2, pobjDataSource.DataSourceName.Filename) && strRHSOperand2.Length > 0))
                            {
                                errorFound = true;
                            }
                        }
                    }
                }

                // In cell-based Excel, NotFirstTransaction and IfRow conditions are always
                // reported as errors, whatever their operands.
                if (objIfCmdCommand.IfType == IfCmd.EnuIfType.NotFirstTransaction || objIfCmdCommand.IfType == IfCmd.EnuIfType.IfRow)
                {
                    errorFound = true;
                }

                if (errorFound)
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IFPrmError);
                }
            }
            else
            {
                if (objIfCmdCommand.IsFieldCompare)
                {
                    // Field-compare operands are checked as fields: plain names for Excel sources,
                    // "Table.Field" for Access, so "Orders.Qty" checks field Qty in table Orders.
                    if (pobjDataSource is ExcelDataSource)
                    {
                        if (!string.IsNullOrEmpty(strRHSOperand) && !pobjDataSource.FieldExists(strRHSOperand, string.Empty))
                        {
                            errorFound = true;
                            if (pblnGoogleCheck && !string.IsNullOrEmpty(strRHSOperand))
                            {
                                palstInvalidMapping.Add(strRHSOperand);
                                errorFound = false;
                            }
                        }

                        if (!string.IsNullOrEmpty(strRHSOperand2) && !pobjDataSource.FieldExists(strRHSOperand2, string.Empty))
                        {
                            errorFound = true;
                            if (pblnGoogleCheck && !string.IsNullOrEmpty(strRHSOperand2))
                            {
                                palstInvalidMapping.Add(strRHSOperand2);
                                errorFound = false;
                            }
                        }
                    }
                    else if (pobjDataSource is MsAccess)
                    {
                        if ((!string.IsNullOrEmpty(strRHSOperand) && (!pobjDataSource.FieldExists(strRHSOperand.Substring(strRHSOperand.IndexOf(".") + 1), strRHSOperand.Substring(0, strRHSOperand.IndexOf("."))))) ||
                            (!string.IsNullOrEmpty(strRHSOperand2) && !pobjDataSource.FieldExists(strRHSOperand2.Substring(strRHSOperand2.IndexOf(".") + 1), strRHSOperand2.Substring(0, strRHSOperand2.IndexOf(".")))))
                        {
                            alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IFPrmError);
                        }
                    }
                }

                // An IfRow condition needs a non-empty LHS that exists in the source; with the
                // Google check on, an unresolved Excel name is listed as unresolved instead of
                // being reported.
                if (objIfCmdCommand.IfType == IfCmd.EnuIfType.IfRow)
                {
                    if (string.IsNullOrEmpty(strLHSOperand))
                    {
                        errorFound = true;
                    }
                    else if (pobjDataSource is ExcelDataSource)
                    {
                        errorFound = !pobjDataSource.FieldExists(strLHSOperand, string.Empty);
                        if (pblnGoogleCheck)
                        {
                            if (errorFound && !string.IsNullOrEmpty(strLHSOperand))
                            {
                                palstInvalidMapping.Add(strLHSOperand);
                                errorFound = false;
                            }
                        }
                    }
                    else if (pobjDataSource is MsAccess)
                    {
                        errorFound = !pobjDataSource.FieldExists(strLHSOperand.Substring(strLHSOperand.IndexOf(".") + 1), strLHSOperand.Substring(0, strLHSOperand.IndexOf(".")));
                    }
                }

                if (errorFound)
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IFPrmError);
                }
            }

            if (objIfCmdCommand.IfType == IfCmd.EnuIfType.VerifyText)
            {
                // VerifyText is allowed only with cell-based mapping on Excel or SpreadSheetGear
                // sources.
                if ((!(pobjDataSource is ExcelDataSource) && !(pobjDataSource is SpreadSheetGear)) || pobjDataSource.MappingPatternType != MappingPatternType.CellBased)
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IFVerify);
                }
            }

            // In an access datasource the fields mapped in the if condition are added to the mapped fields
            if (pobjDataSource is MsAccess)
            {
                // For Access sources the condition's operands become mapped fields, so the data
                // source reads them with each record.
                if (strLHSOperand.Length > 0)
                {
                    mobjArrMappedFields.Add(strLHSOperand);
                }

                if (strRHSOperand.Length > 0)
                {
                    mobjArrMappedFields.Add(strRHSOperand);
                }

                if (strRHSOperand2.Length > 0)
                {
                    mobjArrMappedFields.Add(strRHSOperand2);
                }
            }

            // "IF" is pushed even when errors were found, so the later Else and EndIf still pair
            // up correctly.
            objStack.Push("IF");
        }

        private void ResetRowOnameIndentatedLoops(IDataSourceManager objDS, DoWhileCmd objDoWhile)
        {
            // For the outermost loop the current row is reset to the header row
            // when the value of the id column matches the loop's header row id.
            // Each do-while command is handled only once, identified by its text.
            String strIDcolVal = String.Empty;
            // The header row is read once and used both to check the id value and as the row to
            // move to.
            long intHeaderRow = objDS.GetHeaderRow();

            // Applies only to outermost loops not met before. A loop whose ID column is already
            // registered under another command is also passed over.
            if (objDoWhile.IndentLevel == 0 && mDowhileCommand != null && !mDowhileCommand.ContainsKey(objDoWhile.ToString()) && !(mDowhileCommand.ContainsValue(objDoWhile.IDCol)))
            {
                mDowhileCommand.Add(objDoWhile.ToString(), objDoWhile.IDCol);
                if (this.mobjMappingPattern == MappingPatternType.RangeBased)
                {
                    // Range-based mapping reads the ID column on the header row, so "A" with
                    // header row 12 reads "A12". When that value equals the loop's header row id
                    // the source moves to the header row.
                    strIDcolVal = objDS.Read(objDoWhile.IDCol + intHeaderRow).Trim();
                    if (strIDcolVal.Equals(objDoWhile.HeaderRowId))
                    {
                        objDS.SetCurrentRowNumber(intHeaderRow);
                    }
                }
                else if (this.mobjMappingPattern == MappingPatternType.CellBased)
                {
                    if (objDoWhile.IdBased)
                    {
                        // Cell-based id loops read the row below the header ("A13" for header row
                        // 12) and move to the header row when it holds the line-item id.
                        strIDcolVal = objDS.Read(objDoWhile.IDCol + (intHeaderRow + 1)).Trim();
                        if (strIDcolVal.Equals(objDoWhile.LineItemId))
                        {
                            objDS.SetCurrentRowNumber(objDS.GetHeaderRow());
                        }
                    }
                }
            }
        }

        private void FillDataForBapiUploadDownload(Table objTable, DataTable objDataTableForUpload, DataTable objDataTableForDownload, DataRow objRow, int intRowCount, Fields objField, ref bool pblnRequiredField, bool pblnXmlDataSource)
        {
            // Fields whose conditions were false (ReadData false) add nothing to the upload table.
            if (objField.ReadData)
            {
                // Load upload fields into dictionary corresponding to the table name
                if (objField.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    string strFieldValueToUpload = string.Empty;

                    // Values are stored in the table's data under the column "FieldValue<#>Name",
                    // for example "B<#>MATNR", taken from the last line item read.
                    strFieldValueToUpload = this.mobjDataSet.Tables[objTable.Name].Rows[intRowCount][objField.FieldValue + "<#>" + objField.Name].ToString();

                    // In web-service XML runs an empty value adds no row, and neither does a date
                    // field equal to skipDateValue.
                    if (string.IsNullOrEmpty(strFieldValueToUpload) && ApplicationOptions.Instance.IsWebServiceCall)
                    {
                        if (pblnXmlDataSource)
                        {
                            return;
                        }
                    }

                    if (objField.FieldType != null && objField.FieldType.Equals("DATE", StringComparison.InvariantCultureIgnoreCase) && ApplicationOptions.Instance.IsWebServiceCall)
                    {
                        if (pblnXmlDataSource && strFieldValueToUpload.Equals(skipDateValue))
                        {
                            return;
                        }
                    }

                    objRow = objDataTableForUpload.Rows.Add();
                    objRow[0] = objField.Name;
                    // The padding type is sent when padding is on. With padding off it becomes
                    // "NA", or empty when no type is set.
                    if (objField.IsPadding)
                    {
                        objRow["PADDINGTYPE"] = objField.PaddingType;
                    }
                    else if (string.IsNullOrEmpty(objField.PaddingType))
                    {
                        objRow["PADDINGTYPE"] = string.Empty;
                    }
                    else
                    {
                        objRow["PADDINGTYPE"] = "NA";
                    }

                    // A code page of -1 means no conversion; any other value, including 0 from an
                    // unparsable marker, converts the text to that multi-byte code page.
                    if (objField.MultiByteCodePage > -1)
                    {
                        // Convert it to MultiByte
                        strFieldValueToUpload = UtilityFunctions.ConvertToMbyteStr(objField.MultiByteCodePage, strFieldValueToUpload);
                    }

                    objRow[1] = strFieldValueToUpload;
                    objLog.Info("UPLOADFROMDS -> Table Name = " + objDataTableForUpload.TableName + "Field Name = " + objField.Name + "Field Value = " + objRow[1].ToString());

                    // An empty value in a field marked to skip the transaction clears the caller's
                    // flag. Its row has already been added.
                    if (objField.SkipTransactionifEmpty && string.IsNullOrEmpty(objRow[1].ToString()))
                    {
                        pblnRequiredField = false;
                        return;
                    }
                }
                else if (objField.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                    objField.MappingType.Equals("FIXEDVALUE", StringComparison.InvariantCultureIgnoreCase))
                {
                    objRow = objDataTableForUpload.Rows.Add();
                    objRow[0] = objField.Name;
                    if (objField.IsPadding)
                    {
                        objRow["PADDINGTYPE"] = objField.PaddingType;
                    }
                    else if (string.IsNullOrEmpty(objField.PaddingType))
                    {
                        objRow["PADDINGTYPE"] = string.Empty;
                    }
                    else
                    {
                        objRow["PADDINGTYPE"] = "NA";
                    }

                    objRow[1] = objField.FieldValue;
                    objLog.Info("FIXEDVALUE -> Table Name = " + objDataTableForUpload.TableName + "Field Name = " + objField.Name + "Field Value = " + objRow[1].ToString());
                }
            }
        }

        private void ValidateCVMMapping(ArrayList palstSyntaxError, ArrayList pMappedTable, string strCVACommandText, IDataSourceManager pobjDataSource, ArrayList pInvalidMappedList, bool pblnGoogleCheck)
        {
            // The mapping list is the last ';' part of the command after its first five
            // characters, split on commas. "...;+CVM,!A,B" gives "!A" and "B". Only entries whose
            // sole '!' is the first character are mappings.
            if (strCVACommandText.Contains(";+CVM,"))
            {
                objLog.Debug("Validating +CVM command, used for long text mapping");
                bool blnFieldNameError = false;
                string[] strSepColList = strCVACommandText.Split(';');
                string[] strColList = strSepColList[strSepColList.Length - 1].Substring(5).Split(',');

                if (pobjDataSource is MsAccess)
                {
                    objLog.Debug("Validating +CVM command for Access datasource");
                    for (int intIndex = 0; intIndex < strColList.Length; intIndex++)
                    {
                        //// check Column is Mapped
                        strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(3).ToString(), ",");
                        strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(4).ToString(), ";");

                        if (strColList[intIndex].LastIndexOf("!") == 0)
                        {
                            string strTableName = string.Empty;
                            string strFieldName = string.Empty;
                            // The dot position counts the leading '!', so "!Orders.Qty" has its
                            // dot at 7, giving table "Orders" from the characters 1 to 6 and field
                            // "Qty".
                            int intSeparatorIndex = strColList[intIndex].IndexOf('.');
                            this.mobjArrMappedFields.Add(strColList[intIndex].Substring(1));
                            if (intSeparatorIndex >= 1)
                            {
                                strTableName = strColList[intIndex].Substring(1, intSeparatorIndex - 1).Trim();
                                strFieldName = strColList[intIndex].Substring(intSeparatorIndex + 1).Trim();
                                if (pMappedTable.IndexOf(strTableName) == -1)
                                {
                                    pMappedTable.Add(strTableName);
                                }

                                if (strTableName.Length == 0 || strFieldName.Length == 0)
                                {
                                    blnFieldNameError = true;
                                }
                                else if (!pobjDataSource.FieldExists(strFieldName, strTableName))
                                {
                                    blnFieldNameError = true;
                                }
                            }
                            else
                            {
                                blnFieldNameError = true;
                                palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidFileName, strColList[intIndex].Substring(1)));
                            }

                            if (blnFieldNameError)
                            {
                                blnFieldNameError = false;
                                palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidFileName, strColList[intIndex].Substring(1)));
                            }
                        }
                    }
                }
                else
                {
                    objLog.Debug("Validating +CVM command for Excel datasource");
                    for (int intIndex = 0; intIndex < strColList.Length; intIndex++)
                    {
                        strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(3).ToString(), ",");
                        strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(4).ToString(), ";");
                        if (strColList[intIndex].LastIndexOf("!") == 0)
                        {
                            this.mobjArrMappedFields.Add(strColList[intIndex].Substring(1));
                            // Excel entries are checked as columns: across the listed sheets for
                            // multiple-sheet mapping, otherwise through the data source. With the
                            // Google check on, failures are listed as unresolved instead.
                            if (this._mapperSheetType == MapperSheetType.Multiple)
                            {
                                blnFieldNameError = !ExcelUtils.ColumnExists(strColList[intIndex].Substring(1), pobjDataSource.DataSourceName.Filename, pobjDataSource.XLSheetNames);
                            }
                            else if (!pobjDataSource.FieldExists(strColList[intIndex].Substring(1), string.Empty))
                            {
                                blnFieldNameError = true;
                            }

                            if (blnFieldNameError)
                            {
                                blnFieldNameError = false;
                                if (!pblnGoogleCheck)
                                {
                                    palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, strColList[intIndex].Substring(1)));
                                }
                                else
                                {
                                    pInvalidMappedList.Add(strColList[intIndex].Substring(1));
                                }
                            }
                        }
                    }
                }
            }

            objLog.Debug("+CVM command validated");
        }

        private void ValidateDTMMapping(ArrayList palstSyntaxError, ArrayList pMappedTable, string pstrDTACommandText, IDataSourceManager pobjDataSource, ArrayList palstInvalidMapping, bool pblnGoogleCheck)
        {
            objLog.Debug("Validating +CVM command, used for long text mapping");
            bool blnFieldNameError = false;
            int intIndex = 0;

            // The DTM mapping list uses the same layout as +CVM: the last ';' part after its first
            // five characters, split on commas, with characters 3 and 4 turned back into a comma
            // and a semicolon.
            string[] strSepColList = pstrDTACommandText.Split(';');
            string[] strColList = strSepColList[strSepColList.Length - 1].Substring(5).Split(',');

            if (pobjDataSource is MsAccess)
            {
                objLog.Debug("Validating +CVM command for Access datasource");
                intIndex = 0;
                for (; intIndex < strColList.Length; intIndex++)
                {
                    strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(3).ToString(), ",");
                    strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(4).ToString(), ";");
                    if (strColList[intIndex].LastIndexOf("!") == 0)
                    {
                        string strTableName = string.Empty;
                        string strFieldName = string.Empty;
                        int intSeparatorIndex = strColList[intIndex].IndexOf('.');
                        this.mobjArrMappedFields.Add(strColList[intIndex].Substring(1));
                        // Access entries must have the "!Table.Field" form. The table is recorded
                        // for the BW check and both parts must exist in the source.
                        if (intSeparatorIndex >= 1)
                        {
                            strTableName = strColList[intIndex].Substring(1, intSeparatorIndex - 1).Trim();
                            strFieldName = strColList[intIndex].Substring(intSeparatorIndex + 1).Trim();
                            if (pMappedTable.IndexOf(strTableName) == -1)
                            {
                                pMappedTable.Add(strTableName);
                            }

                            if (strTableName.Length == 0 || strFieldName.Length == 0)
                            {
                                blnFieldNameError = true;
                            }
                            else if (!pobjDataSource.FieldExists(strFieldName, strTableName))
                            {
                                blnFieldNameError = true;
                            }
                        }
                        else
                        {
                            blnFieldNameError = true;
                            palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidFileName, strColList[intIndex].Substring(1)));
                        }

                        if (blnFieldNameError)
                        {
                            blnFieldNameError = false;
                            palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidFileName, strColList[intIndex].Substring(1)));
                        }
                    }
                }
            }
            else
            {
                objLog.Debug("Validating +CVM command for Excel datasource");
                intIndex = 0;
                for (; intIndex < strColList.Length; intIndex++)
                {
                    strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(3).ToString(), ",");
                    strColList[intIndex] = strColList[intIndex].Replace(Convert.ToChar(4).ToString(), ";");
                    if (strColList[intIndex].LastIndexOf("!") == 0)
                    {
                        this.mobjArrMappedFields.Add(strColList[intIndex].Substring(1));
                        if (this._mapperSheetType == MapperSheetType.Multiple)
                        {
                            blnFieldNameError = !ExcelUtils.ColumnExists(strColList[intIndex].Substring(1), pobjDataSource.DataSourceName.Filename, pobjDataSource.XLSheetNames);
                        }
                        else if (!pobjDataSource.FieldExists(strColList[intIndex].Substring(1), string.Empty))
                        {
                            blnFieldNameError = true;
                        }

                        if (blnFieldNameError)
                        {
                            blnFieldNameError = false;
                            if (!pblnGoogleCheck)
                            {
                                palstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, strColList[intIndex].Substring(1)));
                            }
                            else
                            {
                                // With the Google check on, only non-empty names are listed as
                                // unresolved.
                                if (!string.IsNullOrEmpty(strColList[intIndex].Substring(1)))
                                {
                                    palstInvalidMapping.Add(strColList[intIndex].Substring(1));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddRowsToBdcTables(bool pblnGuiScripting)
        {
            // The scratch row's values are copied into a new row owned by the upload table. GUI
            // scripting also copies the script, loop and condition fields. A null scratch row adds
            // nothing.
            if (objUploadRow != null)
            {
                BDCDATAStructure objData = this.objUploadTable.AddRow();
                objData.PROGRAM = this.objUploadRow.PROGRAM;
                objData.DYNPRO = this.objUploadRow.DYNPRO;
                objData.DYNBEGIN = this.objUploadRow.DYNBEGIN;
                objData.FNAM = this.objUploadRow.FNAM;
                objData.FVAL = this.objUploadRow.FVAL;
                if (pblnGuiScripting)
                {
                    objData.VbsCommand = this.objUploadRow.VbsCommand;
                    objData.IndexLoop = this.objUploadRow.IndexLoop;
                    objData.IndexLoopFieldname = this.objUploadRow.IndexLoopFieldname;
                    objData.IfOnIndexField = this.objUploadRow.IfOnIndexField;
                    objData.IfFindAll = this.objUploadRow.IfFindAll;
                    objData.Description = this.objUploadRow.Description;
                    objData.LhsOperand = this.objUploadRow.LhsOperand;
                    objData.IfRhsOperand1 = this.objUploadRow.IfRhsOperand1;
                    objData.IfRhsOperand2 = this.objUploadRow.IfRhsOperand2;
                    objData.IfOperator = this.objUploadRow.IfOperator;
                    objData.VerifyText = this.objUploadRow.VerifyText;
                    objData.skipScreenField = this.objUploadRow.skipScreenField;
                }
            }

            // Download rows copy fewer GUI fields than upload rows: the If operands, operator and
            // find-all flag are not copied.
            if (objDownloadRow != null)
            {
                BDCDATAStructure objData = this.objDownloadTable.AddRow();
                objData.PROGRAM = this.objDownloadRow.PROGRAM;
                objData.DYNPRO = this.objDownloadRow.DYNPRO;
                objData.DYNBEGIN = this.objDownloadRow.DYNBEGIN;
                objData.FNAM = this.objDownloadRow.FNAM;
                objData.FVAL = this.objDownloadRow.FVAL;
                if (pblnGuiScripting)
                {
                    objData.VbsCommand = this.objDownloadRow.VbsCommand;
                    objData.IndexLoop = this.objDownloadRow.IndexLoop;
                    objData.IndexLoopFieldname = this.objDownloadRow.IndexLoopFieldname;
                    objData.IfOnIndexField = this.objDownloadRow.IfOnIndexField;
                    objData.Description = this.objDownloadRow.Description;
                    objData.VerifyText = this.objDownloadRow.VerifyText;
                    objData.skipScreenField = this.objDownloadRow.skipScreenField;
                }
            }
        }

        private void CheckLoopInAccess(IDataSourceManager pobjDataSource, ArrayList alstSyntaxError, DoWhileCmd objDoWhileCmdCommand)
        {
            string strHeaderField = string.Empty;
            string strLineItemField = string.Empty;

            IEnumerable<string> strMsAccessTableList, strMsAccessTableList1;

            //// Check for tablenames
            string[] strTablenames = pobjDataSource.GetTableList();
            // For Access, a loop's ID column and header row id name the header and line-item
            // tables; each is matched ignoring case against the database's table list and reported
            // when absent.
            strMsAccessTableList = from string x in strTablenames where x.Equals(objDoWhileCmdCommand.IDCol, StringComparison.InvariantCultureIgnoreCase) select x;
            strMsAccessTableList1 = from string x in strTablenames where x.Equals(objDoWhileCmdCommand.HeaderRowId, StringComparison.InvariantCultureIgnoreCase) select x;
            if (strMsAccessTableList.Count() == 0)
            {
                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_ErrorInHeaderTable, objDoWhileCmdCommand.IDCol));
            }

            if (strMsAccessTableList1.Count() == 0)
            {
                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_ErrorInLineItemTable, objDoWhileCmdCommand.HeaderRowId));
            }

            // The line-item id holds the join as "HeaderField=ItemField". Tables Orders and Items
            // with "OrderId=OrderRef" give "Orders.OrderId" and "Items.OrderRef". Each field is
            // checked against the matched table name.
            if (objDoWhileCmdCommand.LineItemId.IndexOf('=') > -1)
            {
                strHeaderField = objDoWhileCmdCommand.IDCol + "." + objDoWhileCmdCommand.LineItemId.Substring(0, objDoWhileCmdCommand.LineItemId.IndexOf('='));
                strLineItemField = objDoWhileCmdCommand.HeaderRowId + "." + objDoWhileCmdCommand.LineItemId.Substring(objDoWhileCmdCommand.LineItemId.IndexOf('=') + 1);

                if (strMsAccessTableList.Count() > 0)
                {
                    if (!pobjDataSource.FieldExists(strHeaderField.Substring(strHeaderField.IndexOf(".") + 1), strMsAccessTableList.First()))
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_ErrorinTableField, strHeaderField.Substring(strHeaderField.IndexOf(".") + 1), strMsAccessTableList.First()));
                    }
                }

                if (strMsAccessTableList1.Count() > 0)
                {
                    if (!pobjDataSource.FieldExists(strLineItemField.Substring(strLineItemField.IndexOf(".") + 1), strMsAccessTableList1.First()))
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_ErrorinTableField, strLineItemField.Substring(strLineItemField.IndexOf(".") + 1), strMsAccessTableList1.First()));
                    }
                }

                // Both join fields become mapped fields so records can be matched. A line-item id
                // without '=' is reported as a join error.
                this.mobjArrMappedFields.Add(strLineItemField);
                this.mobjArrMappedFields.Add(strHeaderField);
            }
            else
            {
                alstSyntaxError.Add(ShuttleResource.IDS_ErrorInJoinCondition);
            }
        }

        private string GetParentSheetName(ShuttleCommand objCmd, bool pCheckMasterSheetOnly)
        {
            string strMasterSheetName = string.Empty;
            int counter = 0;

            // A Loop command starts with one closed level counted, so the walk below skips its own
            // Do and finds the enclosing loop.
            if (objCmd.RowType == EnuRowType.LOOP_ROW)
            {
                counter++;
            }

            try
            {
                int index = -1;

                if (pCheckMasterSheetOnly)
                {
                    // With pCheckMasterSheetOnly only the header sheet of the MultipleSheetMapping
                    // command is returned, empty when there is none.
                    index = this.CommandArray.IndexOf(new MultipleSheetMapping());
                    if (index != -1)
                    {
                        strMasterSheetName = ((MultipleSheetMapping)this.CommandArray[index]).HeaderSheet;
                    }
                }
                else
                {
                    // Walks back from the command: each Loop counts a closed block and each Do at
                    // count 0 is the enclosing loop. For [Mapping, Do1, Do2, Loop, Field] the walk
                    // from Field passes Loop and Do2 and returns Do1's current sheet. Reaching the
                    // mapping command first gives its header sheet.
                    index = this.CommandArray.IndexOf(objCmd);
                    if (index != -1)
                    {
                        int startIndex = index - 1;

                        for (int i = startIndex; i > -1; i--)
                        {
                            ShuttleCommand shCmd = this.CommandArray[i] as ShuttleCommand;
                            if (shCmd.RowType == EnuRowType.LOOP_ROW)
                            {
                                counter++;
                            }
                            else if (shCmd.RowType == EnuRowType.DOWHILE_ROW)
                            {
                                if (counter == 0)
                                {
                                    DoWhileCmd doWhileCommand = shCmd as DoWhileCmd;
                                    strMasterSheetName = doWhileCommand.CurrentSheetName;
                                    break;
                                }
                                else
                                {
                                    counter--;
                                }
                            }
                            else if (shCmd is MultipleSheetMapping)
                            {
                                MultipleSheetMapping sheet = shCmd as MultipleSheetMapping;
                                strMasterSheetName = sheet.HeaderSheet;
                                break;
                            }
                        }
                    }
                    else
                    {
                        strMasterSheetName = string.Empty;
                    }
                }
            }
            catch (Exception objException)
            {
                throw objException;
            }

            objLog.Debug("GetParentSheetName : Success");
            return strMasterSheetName;
        }

        private string GetParentSheetName(Category pcategoryObject)
        {
            string sheetName = string.Empty;
            DoWhileCmd doWhileCommand = null;

            // The sheet is the current sheet of the category's multi-loop, empty when the category
            // has none.
            if (!string.IsNullOrEmpty(pcategoryObject.MultiLoopInfo))
            {
                doWhileCommand = new DoWhileCmd();
                doWhileCommand.Parse(pcategoryObject.MultiLoopInfo, 0, 0);
                sheetName = doWhileCommand.CurrentSheetName;
            }

            return sheetName;
        }

        private void CheckTableCategory(IDataSourceManager objDataSource, TxScript.RunCmds objRunCommand, bool pblnCreateColumns, ArrayList alstSyntaxError, IEnumerable<Category> categories, bool blnXmlDataSource, ArrayList palstInvalidMapping, bool pblnGoogleCheck)
        {
            bool blnSheetExists = true;
            string errorMessage = string.Empty;
            int intReadFromSAPFieldsCount = 0;
            int intReadFromSAPExists = 0;

            foreach (Category category in categories)
            {
                // Categories with no selected field in any table are passed over.
                if (this.IsBAPICategorySelected(category))
                {
                    if (!blnXmlDataSource)
                    {
                        // Loop data is checked by mapping pattern: multi-loop information for
                        // multiple sheets, loop header data for single-sheet range mapping,
                        // looping rows for cell-based mapping. Absent loop data is an error naming
                        // the category.
                        if (objDataSource.MappingPatternType == MappingPatternType.RangeBased)
                        {
                            if (this._mapperSheetType == MapperSheetType.Multiple)
                            {
                                if (!string.IsNullOrEmpty(category.MultiLoopInfo))
                                {
                                    this.ValidateLoop(objDataSource, category.MultiLoopInfo, alstSyntaxError, objRunCommand, pblnGoogleCheck, palstInvalidMapping);
                                }
                                else
                                {
                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_NoMultiloopInfo, category.CategoryName));
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(category.LoopHeaderData))
                                {
                                    this.ValidateLoop(objDataSource, category.LoopHeaderData, alstSyntaxError, objRunCommand, pblnGoogleCheck, palstInvalidMapping);
                                }
                                else
                                {
                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_NoMappingForloop, category.CategoryName));
                                }
                            }
                        }
                        else
                        {
                            ////Check for Missing (Cell-based)
                            if (string.IsNullOrEmpty(category.LoopingRows))
                            {
                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_NoRangeSpecified, category.CategoryName));
                            }
                            else
                            {
                                this.ValidateLoop(objDataSource, category.LoopingRows, alstSyntaxError, objRunCommand, pblnGoogleCheck, palstInvalidMapping);
                            }
                        }
                    }

                    List<string> structRFS = new List<string>();
                    foreach (var objRestructureTable in category.Table)
                    {
                        // Collects every read-from-SAP field of the category as "Table-Field", the
                        // form an If on an SAP field must use as its LHS.
                        var structVAR = objRestructureTable.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)).Select(x => objRestructureTable.Name + "-" + x.Name);
                        structRFS.AddRange(structVAR);
                    }

                    int ifONsapCounter = 0;
                    DataTable objDatatable = null;
                    foreach (Table table in category.Table)
                    {
                        if (pblnCreateColumns)
                        {
                            objDatatable = new DataTable(table.Name);
                        }

                        foreach (Fields fld in table.Fields)
                        {
                            if (fld.IfConditionStart.Count > 0)
                            {
                                for (int intCounter = 0; intCounter < fld.IfConditionStart.Count; intCounter++)
                                {
                                    // The conditions starting at this field are the last ones in
                                    // IfCondition. With three conditions, one of which starts
                                    // here, the one at index 2 is checked.
                                    string strIfCondition = fld.IfCondition[fld.IfCondition.Count - fld.IfConditionStart.Count + intCounter];
                                    IfCmd objIfCommand = new IfCmd();
                                    objIfCommand.Parse(strIfCondition, 0, 0);
                                    if (objIfCommand.IfType == IfCmd.EnuIfType.IfOnSAPField)
                                    {
                                        // Counts open If-on-SAP-field conditions. Upload and
                                        // fixed-value fields inside one are reported, and the
                                        // count drops again where those conditions end.
                                        ifONsapCounter++;
                                        if (!structRFS.Contains(objIfCommand.LhsOperand))
                                        {
                                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_BapiIfOnSAP_LHS, strIfCondition, objIfCommand.LhsOperand));
                                        }
                                    }
                                }
                            }

                            if (fld.Enable && fld.Selected && fld.EnableDisable)
                            {
                                if (fld.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (ifONsapCounter > 0)
                                    {
                                        alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_BapiIfOnSAPUpload);
                                    }

                                    // Counts upload and fixed-value fields across all categories
                                    // checked so far; the end-row check below uses it.
                                    intReadFromSAPFieldsCount++;
                                    if (!blnXmlDataSource)
                                    {
                                        if (this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                                            // With multiple sheets the field's sheet must be the
                                            // current sheet of the category's multi-loop.
                                            if (!fld.FieldValue.Split(':')[0].Equals(this.GetParentSheetName(category), StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, fld.FieldValue));
                                            }
                                        }
                                        else
                                        {
                                            if (objDataSource is GoogleSpreadSheet)
                                            {
                                                blnSheetExists = GoogleUtils.ColumnExists(fld.FieldValue);
                                                if (pblnGoogleCheck && !blnSheetExists)
                                                {
                                                    if (!string.IsNullOrEmpty(fld.FieldValue))
                                                    {
                                                        palstInvalidMapping.Add(fld.FieldValue);
                                                        blnSheetExists = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename);
                                            }
                                        }

                                        if (!blnSheetExists)
                                        {
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, fld.FieldValue));
                                            }
                                            else
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, fld.FieldValue));
                                            }
                                        }
                                    }

                                    if (pblnCreateColumns)
                                    {
                                        objRunCommand.ReadFromSAPExists = true;
                                        // Upload columns are named "FieldValue<#>Name",
                                        // read-from-SAP columns get a leading "!", and fixed
                                        // values get "<#FIXED#>". Date fields carry a "Type"
                                        // extended property, and cell-based mapping stores the
                                        // mapping type in the caption.
                                        if (!objDatatable.Columns.Contains(fld.FieldValue + "<#>" + fld.Name))
                                        {
                                            fld.ReadData = true;
                                            this.mobjArrMappedFields.Add(fld.FieldValue);
                                            objDatatable.Columns.Add(new DataColumn(fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                            if (fld.FieldType.Equals("DATE", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                objLog.Debug("Extended Properties Added");
                                                objDatatable.Columns[fld.FieldValue + "<#>" + fld.Name].ExtendedProperties.Add("Type", "Date");
                                            }

                                            if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                            {
                                                objDatatable.Columns[fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.UPLOADFROMDS.ToString();
                                            }
                                        }

                                        fld.ReadData = true;
                                    }
                                }
                                else if (fld.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    intReadFromSAPExists++;
                                    if (fld.IfCondition.Count > 0)
                                    {
                                        for (int intCounter = 0; intCounter < fld.IfCondition.Count; intCounter++)
                                        {
                                            string strIfCondition = fld.IfCondition[intCounter];
                                            IfCmd objIfCommand = new IfCmd();
                                            objIfCommand.Parse(strIfCondition, 0, 0);
                                            // Read-from-SAP fields cannot use NotFirstTransaction
                                            // or IfRow conditions.
                                            if (objIfCommand.IfType == IfCmd.EnuIfType.NotFirstTransaction || objIfCommand.IfType == IfCmd.EnuIfType.IfRow)
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDT_InvalidIffirstCondition, strIfCondition, fld.Name));
                                            }
                                        }
                                    }

                                    if (!blnXmlDataSource)
                                    {
                                        if (this._mapperSheetType == MapperSheetType.Multiple)
                                        {
                                            blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                                            if (!fld.FieldValue.Split(':')[0].Equals(this.GetParentSheetName(category), StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, fld.FieldValue));
                                            }
                                        }
                                        else
                                        {
                                            if (objDataSource is GoogleSpreadSheet)
                                            {
                                                blnSheetExists = GoogleUtils.ColumnExists(fld.FieldValue);
                                                if (pblnGoogleCheck && !blnSheetExists)
                                                {
                                                    if (!string.IsNullOrEmpty(fld.FieldValue))
                                                    {
                                                        palstInvalidMapping.Add(fld.FieldValue);
                                                        blnSheetExists = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename);
                                            }
                                        }

                                        if (!blnSheetExists)
                                        {
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, fld.FieldValue));
                                            }
                                            else
                                            {
                                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, fld.FieldValue));
                                            }
                                        }
                                    }

                                    if (pblnCreateColumns)
                                    {
                                        fld.ReadData = true;
                                        objRunCommand.ReadFromSAPExists = true;
                                        if (!objDatatable.Columns.Contains("!" + fld.FieldValue + "<#>" + fld.Name))
                                        {
                                            fld.ReadData = true;
                                            this.mobjArrMappedFields.Add(fld.FieldValue);
                                            objDatatable.Columns.Add(new DataColumn("!" + fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                            if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                            {
                                                objDatatable.Columns["!" + fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.READFROMSAP.ToString();
                                            }
                                        }
                                    }
                                }
                                else if (fld.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString(), StringComparison.InvariantCultureIgnoreCase) || fld.MappingType.Equals("FIXEDVALUE", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (ifONsapCounter > 0)
                                    {
                                        alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_BapiIfOnSAPFixed);
                                    }

                                    intReadFromSAPFieldsCount++;
                                    if (pblnCreateColumns)
                                    {
                                        fld.ReadData = true;
                                        //// to use fixed value in if condition. changes in runcommandset for fixed value
                                        objDatatable.Columns.Add(new DataColumn("<#FIXED#>" + fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                        if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                        {
                                            objDatatable.Columns["<#FIXED#>" + fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.FIXEDVALUEUPLOAD.ToString();
                                        }
                                    }
                                }
                            }

                            if (fld.IfConditionEnd.Count > 0)
                            {
                                for (int intCounter = 0; intCounter < fld.IfConditionEnd.Count; intCounter++)
                                {
                                    string strIfCondition = fld.IfCondition[fld.IfCondition.Count - fld.IfConditionEnd.Count + intCounter];
                                    IfCmd objIfCommand = new IfCmd();
                                    objIfCommand.Parse(strIfCondition, 0, 0);
                                    if (objIfCommand.IfType == IfCmd.EnuIfType.IfOnSAPField)
                                    {
                                        ifONsapCounter--;
                                    }
                                }
                            }
                        }

                        // A table's DataTable is added to the data set only when it has columns.
                        if (pblnCreateColumns && objDatatable.Columns.Count > 0)
                        {
                            this.mobjDataSet.Tables.Add(objDatatable);
                        }

                        // In cell-based mapping, read-only categories with an open-ended range
                        // loop (end row "0") are reported once per category name.
                        if (objDataSource.MappingPatternType == MappingPatternType.CellBased && intReadFromSAPFieldsCount == 0 && intReadFromSAPExists > 0)
                        {
                            if (!string.IsNullOrEmpty(category.LoopingRows))
                            {
                                DoWhileCmd doWhileCommand = new DoWhileCmd();
                                doWhileCommand.Parse(category.LoopingRows, 0, 0);

                                if (!doWhileCommand.IdBased && doWhileCommand.EndRowXL.Equals("0"))
                                {
                                    errorMessage = string.Format(ShuttleResource.IDS_SyntaxError_EndRowError, category.CategoryName);
                                    if (!alstSyntaxError.Contains(errorMessage))
                                    {
                                        alstSyntaxError.Add(errorMessage);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsBAPICategorySelected(Category cat)
        {
            bool isSelected = true;

            // A category is unselected when none of its tables, or when it has no tables none of
            // its structures, has a selected field. A category with neither is treated as
            // selected.
            if (cat.Table.Count > 0)
            {
                var bapitables = from Table x in cat.Table where (from Fields y in x.Fields where y.Selected == true select y).Count() == 0 select x;
                if (bapitables.Count() == cat.Table.Count)
                {
                    isSelected = false;
                }
            }
            else if (cat.Structure.Count > 0)
            {
                var bapistructs = from Structure x in cat.Structure where (from Fields y in x.Fields where y.Selected == true select y).Count() == 0 select x;
                if (bapistructs.Count() == cat.Structure.Count)
                {
                    isSelected = false;
                }
            }

            return isSelected;
        }

        private bool ValidateUploadValueforDefinedSet(DataTable objListVal, string strFieldValuetoUploadTrim)
        {
            DataRow[] result;

            // An exact match is tried first. Quotes are doubled for the filter expression, so
            // O'Neil becomes 'O''Neil', and a null value is matched as empty.
            result = objListVal.Select("FVal = '" + (strFieldValuetoUploadTrim ?? string.Empty).Replace("'", "''") + "'");
            if (result == null || result.Count() == 0)
            {
                // check for wildcard characters and match the value
                // search for rows containing * or ?
                IEnumerable<string> objAllWCMatches;
                // List entries in the first column containing '*' or '?' are tried as anchored
                // patterns. '*' matches any run of characters and '?' at most one, so "A?C"
                // matches both "AC" and "ABC". Other characters in an entry are used as
                // regular-expression syntax as they stand.
                objAllWCMatches = from x in objListVal.AsEnumerable() where x[0].ToString().Contains('*') || x[0].ToString().Contains('?') select x[0].ToString();
                int loopCntr;

                for (loopCntr = 0; loopCntr < objAllWCMatches.Count(); loopCntr++)
                {
                    string str = objAllWCMatches.ElementAt(loopCntr);
                    str = str.Replace("*", @"[\w\W]*");
                    str = str.Replace("?", @"[\w\W]?");
                    str = "^" + str + "$";
                    Regex regex = new Regex(str);
                    if (regex.IsMatch(strFieldValuetoUploadTrim))
                    {
                        // Matching wildcard is there
                        return true;
                    }
                }

                // With no exact or wildcard match the value is invalid; an empty list also ends
                // here.
                return false;
            }
            else
            {
                return true;
            }
        }

        private void CheckStructCategory(IDataSourceManager objDataSource, TxScript.RunCmds objRunCommand, bool pblnCreateColumns, ArrayList alstSyntaxError, IEnumerable<Category> categories, bool blnXmlDataSource, string pstrHeaderSheet, ArrayList palstInvalidMapping, bool pblnGoogleCheck)
        {
            bool blnSheetExists = true;
            DataTable objDatatable = null;
            if (pblnCreateColumns)
            {
                // All structure fields of all categories share one combined table, added to
                // mobjDataSetForStructure at the end even when it has no columns.
                objDatatable = new DataTable("CombinedTable");
            }

            foreach (Category category in categories)
            {
                if (this.IsBAPICategorySelected(category))
                {
                    foreach (Structure structure in category.Structure)
                    {
                        foreach (Fields fld in structure.Fields)
                        {
                            if (fld.IfConditionStart.Count > 0)
                            {
                                for (int intCounter = 0; intCounter < fld.IfConditionStart.Count; intCounter++)
                                {
                                    string strIfCondition = fld.IfCondition[fld.IfCondition.Count - fld.IfConditionStart.Count + intCounter];
                                    IfCmd objIfCommand = new IfCmd();
                                    objIfCommand.Parse(strIfCondition, 0, 0);
                                    if (objIfCommand.IfType == IfCmd.EnuIfType.IfOnSAPField)
                                    {
                                        // If conditions on SAP fields are not allowed on structure
                                        // fields and are reported for each one.
                                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_BapiIfOnSAP_Struct, strIfCondition));
                                    }
                                }
                            }

                            if (fld.Enable && fld.Selected && fld.EnableDisable)
                            {
                                if (fld.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (!blnXmlDataSource)
                                    {
                                        if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                        {
                                            // In cell-based mapping structure fields are checked
                                            // as cells. For Google sheets with the check on,
                                            // non-empty names are listed as unresolved and other
                                            // failures are reported.
                                            if (objDataSource is GoogleSpreadSheet)
                                            {
                                                if (!GoogleUtils.CellExists(fld.FieldValue))
                                                {
                                                    if (pblnGoogleCheck && !string.IsNullOrEmpty(fld.FieldValue))
                                                    {
                                                        palstInvalidMapping.Add(fld.FieldValue);
                                                    }
                                                    else
                                                    {
                                                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, fld.FieldValue));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!ExcelUtils.CellExists(fld.FieldValue, objDataSource.DataSourceName.Filename))
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, fld.FieldValue));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                                                // With multiple sheets structure fields must map to
                                                // the header sheet of the MultipleSheetMapping
                                                // command.
                                                if (!fld.FieldValue.Split(':')[0].Equals(pstrHeaderSheet, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, fld.FieldValue));
                                                }
                                            }
                                            else
                                            {
                                                if (objDataSource is GoogleSpreadSheet)
                                                {
                                                    blnSheetExists = GoogleUtils.ColumnExists(fld.FieldValue);
                                                    if (pblnGoogleCheck && !blnSheetExists)
                                                    {
                                                        if (!string.IsNullOrEmpty(fld.FieldValue))
                                                        {
                                                            palstInvalidMapping.Add(fld.FieldValue);
                                                            blnSheetExists = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename);
                                                }
                                            }

                                            if (!blnSheetExists)
                                            {
                                                if (this._mapperSheetType == MapperSheetType.Multiple)
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, fld.FieldValue));
                                                }
                                                else
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, fld.FieldValue));
                                                }
                                            }
                                        }
                                    }

                                    // Column names follow the same scheme as in
                                    // CheckTableCategory, and date fields are marked with the
                                    // "Type" extended property.
                                    if (pblnCreateColumns)
                                    {
                                        if (!objDatatable.Columns.Contains(fld.FieldValue + "<#>" + fld.Name))
                                        {
                                            fld.ReadData = true;
                                            this.mobjArrMappedFields.Add(fld.FieldValue);
                                            objDatatable.Columns.Add(new DataColumn(fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                            if (fld.FieldType.Equals("DATE", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                objDatatable.Columns[fld.FieldValue + "<#>" + fld.Name].ExtendedProperties.Add("Type", "Date");
                                            }

                                            if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                            {
                                                objDatatable.Columns[fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.UPLOADFROMDS.ToString();
                                            }
                                        }

                                        fld.ReadData = true;
                                    }
                                }
                                else if (fld.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (!blnXmlDataSource)
                                    {
                                        if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                        {
                                            if (objDataSource is GoogleSpreadSheet)
                                            {
                                                if (!GoogleUtils.CellExists(fld.FieldValue))
                                                {
                                                    if (pblnGoogleCheck && !string.IsNullOrEmpty(fld.FieldValue))
                                                    {
                                                        palstInvalidMapping.Add(fld.FieldValue);
                                                    }
                                                    else
                                                    {
                                                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, fld.FieldValue));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!ExcelUtils.CellExists(fld.FieldValue, objDataSource.DataSourceName.Filename))
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidCellName, fld.FieldValue));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (this._mapperSheetType == MapperSheetType.Multiple)
                                            {
                                                blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                                                if (!fld.FieldValue.Split(':')[0].Equals(pstrHeaderSheet, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidMapSheet, fld.FieldValue));
                                                }
                                            }
                                            else
                                            {
                                                if (objDataSource is GoogleSpreadSheet)
                                                {
                                                    blnSheetExists = GoogleUtils.ColumnExists(fld.FieldValue);
                                                    if (pblnGoogleCheck && !blnSheetExists)
                                                    {
                                                        if (!string.IsNullOrEmpty(fld.FieldValue))
                                                        {
                                                            palstInvalidMapping.Add(fld.FieldValue);
                                                            blnSheetExists = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    blnSheetExists = ExcelUtils.ColumnExists(fld.FieldValue, objDataSource.DataSourceName.Filename);
                                                }
                                            }

                                            if (!blnSheetExists)
                                            {
                                                if (this._mapperSheetType == MapperSheetType.Multiple)
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColSheetName, fld.FieldValue));
                                                }
                                                else
                                                {
                                                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_SyntaxError_InvalidColName, fld.FieldValue));
                                                }
                                            }
                                        }
                                    }

                                    if (pblnCreateColumns)
                                    {
                                        fld.ReadData = true;
                                        objRunCommand.ReadFromSAPExists = true;
                                        if (!objDatatable.Columns.Contains("!" + fld.FieldValue + "<#>" + fld.Name))
                                        {
                                            fld.ReadData = true;
                                            this.mobjArrMappedFields.Add(fld.FieldValue);
                                            objDatatable.Columns.Add(new DataColumn("!" + fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                            if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                            {
                                                objDatatable.Columns["!" + fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.READFROMSAP.ToString();
                                            }
                                        }
                                    }
                                }
                                else if (fld.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString(), StringComparison.InvariantCultureIgnoreCase) || fld.MappingType.Equals("FIXEDVALUE", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (pblnCreateColumns)
                                    {
                                        fld.ReadData = true;

                                        //// to use fixed value in if condition. changes in runcommandset for fixed value
                                        objDatatable.Columns.Add(new DataColumn("<#FIXED#>" + fld.FieldValue + "<#>" + fld.Name, typeof(string)));
                                        if (objDataSource.MappingPatternType == MappingPatternType.CellBased)
                                        {
                                            objDatatable.Columns["<#FIXED#>" + fld.FieldValue + "<#>" + fld.Name].Caption = EnuMappingType.FIXEDVALUEUPLOAD.ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (pblnCreateColumns)
            {
                this.mobjDataSetForStructure.Tables.Add(objDatatable);
            }
        }

        private void ValidateLoop(IDataSourceManager objDataSource, string strDoCmd, ArrayList alstSyntaxError, TxScript.RunCmds pobjRunCommands, bool pblnGoogleCheck, ArrayList palstInvalidMapping)
        {
            bool blnLoopSheetExists = true;
            // For multiple sheets the loop's parent and current sheet columns, written
            // "sheet:column", must exist and both become mapped fields. The first loop also sets
            // FirstLoopIdentifier as header sheet "@" parent column.
            if (this.MapperSheetType == MapperSheetType.Multiple)
            {
                string strParentSheetColName = string.Empty;
                DoWhileCmd doloop = new DoWhileCmd();
                doloop.Parse(strDoCmd, 0, 0);
                strParentSheetColName = doloop.ParentSheetName + ":" + doloop.ParentColumName;
                this.mobjArrMappedFields.Add(strParentSheetColName);
                if (pobjRunCommands != null && string.IsNullOrEmpty(pobjRunCommands.FirstLoopIdentifier))
                {
                    pobjRunCommands.FirstLoopIdentifier = doloop.HeaderSheetName + "@" + doloop.ParentColumName;
                }

                blnLoopSheetExists = ExcelUtils.ColumnExists(strParentSheetColName, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                if (!blnLoopSheetExists)
                {
                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidMultiLoopParentContent, strParentSheetColName));
                }

                strParentSheetColName = doloop.CurrentSheetName + ":" + doloop.CurrentColumnName;
                blnLoopSheetExists = ExcelUtils.ColumnExists(strParentSheetColName, objDataSource.DataSourceName.Filename, objDataSource.XLSheetNames);
                if (!blnLoopSheetExists)
                {
                    alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidMultiLoopCurrentContent, strParentSheetColName));
                }

                this.mobjArrMappedFields.Add(strParentSheetColName);
            }
            else
            {
                if (objDataSource.MappingPatternType == MappingPatternType.RangeBased)
                {
                    // Single-sheet range loops are comma-separated; the second part is the ID
                    // column. For the first loop that part is also joined with the first part as
                    // "first@second" in FirstLoopIdentifier.
                    string[] strDo = strDoCmd.Split(',');

                    if (objDataSource is GoogleSpreadSheet)
                    {
                        blnLoopSheetExists = GoogleUtils.ColumnExists(strDo[1]);
                        if (pblnGoogleCheck && !blnLoopSheetExists)
                        {
                            if (!string.IsNullOrEmpty(strDo[1]))
                            {
                                palstInvalidMapping.Add(strDo[1]);
                                blnLoopSheetExists = true;
                            }
                        }
                    }
                    else
                    {
                        blnLoopSheetExists = ExcelUtils.ColumnExists(strDo[1], objDataSource.DataSourceName.Filename);
                    }

                    if (objDataSource.MappingPatternType == MappingPatternType.RangeBased && !blnLoopSheetExists)
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdColumn, strDo[1]));
                    }
                    else
                    {
                        this.mobjArrMappedFields.Add(strDo[1]);
                        if (pobjRunCommands != null && string.IsNullOrEmpty(pobjRunCommands.FirstLoopIdentifier))
                        {
                            pobjRunCommands.FirstLoopIdentifier = strDo[0] + "@" + strDo[1];
                        }
                    }
                }
                else
                {
                    DoWhileCmd doloop = new DoWhileCmd();
                    doloop.Parse(strDoCmd, 0, 0);

                    // In cell-based mapping only id-based loops are checked, and only for Excel
                    // and Google sources; others keep the default "exists".
                    if (doloop.IdBased)
                    {
                        if (objDataSource is ExcelDataSource)
                        {
                            blnLoopSheetExists = ExcelUtils.ColumnExists(doloop.IDCol, objDataSource.DataSourceName.Filename);
                        }
                        else if (objDataSource is GoogleSpreadSheet)
                        {
                            blnLoopSheetExists = GoogleUtils.ColumnExists(doloop.IDCol);
                        }

                        if (!blnLoopSheetExists)
                        {
                            if (pblnGoogleCheck && !string.IsNullOrEmpty(doloop.IDCol))
                            {
                                palstInvalidMapping.Add(doloop.IDCol);
                            }
                            else
                            {
                                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdColumn, doloop.IDCol));
                            }
                        }
                    }
                }
            }
        }

        private void CheckLoopForScript(IDataSourceManager pobjDataSource, bool pblnGoogleCheck, ArrayList alstSyntaxError, ArrayList alstInvalidMapping, Stack<string> objStack, ShuttleCommand objCommand)
        {
            bool blnSheetExists = true;
            DoWhileCmd objDoWhileCmdCommand = objCommand as DoWhileCmd;

            // An index-based loop cannot be combined with the BD backup command anywhere in the
            // script.
            if (objDoWhileCmdCommand.IndexBasedLoop)
            {
                int backupIndex = this.mobjArrCmd.IndexOf(new BD());
                if (backupIndex > -1)
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_IndexLoopWithBackupSapData);
                }
            }

            if (pobjDataSource is MsAccess)
            {
                // Access loops need an ID column, a header row id and a line-item id;
                // CheckLoopInAccess then checks the tables and join fields.
                if (string.IsNullOrEmpty(objDoWhileCmdCommand.IDCol) || string.IsNullOrEmpty(objDoWhileCmdCommand.HeaderRowId) || string.IsNullOrEmpty(objDoWhileCmdCommand.LineItemId))
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_InvalidLoop);
                    return;
                }

                this.CheckLoopInAccess(pobjDataSource, alstSyntaxError, objDoWhileCmdCommand);
                return;
            }

            if (pobjDataSource.MappingPatternType == MappingPatternType.RangeBased)
            {
                // With multiple sheets the parent column is checked first, then the current
                // column. Each failure adds its own error and resets the flag, so the generic
                // id-column error below is not added as well.
                if (this._mapperSheetType == MapperSheetType.Multiple)
                {
                    blnSheetExists = ExcelUtils.ColumnExists(objDoWhileCmdCommand.ParentColumName, pobjDataSource.DataSourceName.Filename);
                    if (blnSheetExists)
                    {
                        blnSheetExists = ExcelUtils.ColumnExists(objDoWhileCmdCommand.CurrentColumnName, pobjDataSource.DataSourceName.Filename);
                        if (!blnSheetExists)
                        {
                            alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdCurrentColumn, objDoWhileCmdCommand.CurrentColumnName));
                            blnSheetExists = true;
                        }
                    }
                    else
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdParentColumn, objDoWhileCmdCommand.ParentColumName));
                        blnSheetExists = true;
                    }
                }
                else
                {
                    if (pobjDataSource is GoogleSpreadSheet)
                    {
                        blnSheetExists = GoogleUtils.ColumnExists(objDoWhileCmdCommand.IDCol);
                    }
                    else if (pobjDataSource is ExcelDataSource)
                    {
                        blnSheetExists = ExcelUtils.ColumnExists(objDoWhileCmdCommand.IDCol, pobjDataSource.DataSourceName.Filename);
                    }
                }

                // A missing ID column becomes a syntax error, or with the Google check on an
                // unresolved mapping when the name is non-empty.
                if (!blnSheetExists)
                {
                    if (!pblnGoogleCheck)
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdColumn, objDoWhileCmdCommand.IDCol));
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objDoWhileCmdCommand.IDCol))
                        {
                            alstInvalidMapping.Add(objDoWhileCmdCommand.IDCol);
                        }
                    }
                }

                // Loop columns become mapped fields: parent and current "sheet:column" for
                // multiple sheets, the ID column otherwise.
                if (this._mapperSheetType == MapperSheetType.Multiple)
                {
                    this.mobjArrMappedFields.Add(objDoWhileCmdCommand.ParentSheetName + ":" + objDoWhileCmdCommand.ParentColumName);
                    this.mobjArrMappedFields.Add(objDoWhileCmdCommand.CurrentSheetName + ":" + objDoWhileCmdCommand.CurrentColumnName);
                }
                else
                {
                    this.mobjArrMappedFields.Add(objDoWhileCmdCommand.IDCol);
                }

                return;
            }

            #region IndentatedLoop

            if (!objDoWhileCmdCommand.IdBased)
            {
                // Each cell-based range loop starts a new do-while field list, filled by the
                // looping fields in ValidateCmdSet. Such a loop cannot sit inside another Do and
                // needs both a start and an end row.
                marrDoWhileFields.Add(new ArrayList());
                if (objStack.Count > 0 && objStack.Contains("DO"))
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_SyntaxError_RangeBasedNestedLoop);
                }
                else if (string.IsNullOrEmpty(objDoWhileCmdCommand.EndRowXL) || string.IsNullOrEmpty(objDoWhileCmdCommand.StartRowXL))
                {
                    alstSyntaxError.Add(ShuttleResource.IDS_ErrorinLoopRange);
                }
            }
            else if (pobjDataSource is GoogleSpreadSheet)
            {
                // Id-based cell loops must have their ID column in the sheet; Google failures
                // follow the Google check routing.
                if (!GoogleUtils.ColumnExists(objDoWhileCmdCommand.IDCol))
                {
                    if (!pblnGoogleCheck)
                    {
                        alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdColumn, objDoWhileCmdCommand.IDCol));
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objDoWhileCmdCommand.IDCol))
                        {
                            alstInvalidMapping.Add(objDoWhileCmdCommand.IDCol);
                        }
                    }
                }
            }
            else if (!ExcelUtils.ColumnExists(objDoWhileCmdCommand.IDCol, pobjDataSource.DataSourceName.Filename))
            {
                alstSyntaxError.Add(string.Format(ShuttleResource.IDS_InvalidIdColumn, objDoWhileCmdCommand.IDCol));
            }

            #endregion IndentatedLoop
        }
        #endregion methods

        /// <summary>
        /// Collects the invalid columns of one loop iteration: the data-source row to log and the
        /// comma-separated list of columns that failed their list-of-values check.
        /// </summary>
        internal class InvalidValueList
        {
            public long ExcelrowNumber { get; set; }
            public string InvalidFieldList { get; set; }
        }
    }
}
