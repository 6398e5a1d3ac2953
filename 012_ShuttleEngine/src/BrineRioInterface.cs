/*
 * Turns a recorded script's command list into what a web-service run needs: input and output field
 * lists, an XML data source rewritten from a request document, document upload details, and a byte
 * form of the script whose mapped names are valid WSDL names. Transaction scripts are read command
 * by command, while BAPI scripts are read from a Bapi object serialized in a BapiCommand's text
 * and walked by structure and table category. Field lists come back as a two-item ArrayList,
 * inputs then outputs, where a nested ArrayList stands for one loop or table group.
 * GetBytesofScriptForWebService renames mapped fields on the held commands themselves, so field
 * lists and data sources built after it see the new names.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using log4net;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using DalbeTia;
using DalbeTia.SapTransaction;
using ShuttleEngine.UtilityFiles;


#endregion

namespace ShuttleEngine
{
    /// <summary>
    /// Handles all the web service calls and return the values to the calling method
    /// </summary>
    /// <purpose>This class is dependent on only Windows shuttle server componnets.
    /// This class never depend on any smart client class components.
    /// Making any smart client component dependency is strictly avoided in this class</purpose>
    /// <remarks>
    /// This class contains methods to get input and output list for a transaction recorder script,
    /// get run results values for a transaction and also a BAPI json serialized script.
    /// This class also gives the information about, which objects are to be logined to SAP, logging is enable or not,
    /// template columns and so on
    /// </remarks>
    public class BrineRioInterface
    {
        #region Constructor

        /// <summary>
        /// Keeps a reference to the caller's command list rather than a copy, so renaming done
        /// later by GetBytesofScriptForWebService and values written by SetDocumentUploadInfo land
        /// on the caller's own command objects.
        /// </summary>
        public BrineRioInterface(ArrayList pCommandArray)
        {
            _mobjCommandList = pCommandArray;
            // Logon details start as a new empty object and are exposed only through the read-only
            // SapLogonData property, so they can only be changed through that one instance.
            _mobjLogonDetails = new LogonDetailsForServer();
        }

        #endregion

        #region Private Stuff

        /// <summary>
        /// Commands in script order. Lookups such as IndexOf(new ExtLogCol()) compare a fresh
        /// instance against each entry through Equals, so they depend on how the command types
        /// define equality, and they return the first match only.
        /// </summary>
        private ArrayList _mobjCommandList;
        /// <summary>
        /// Shared cursor for GetFieldListForTransaction: a recursive call for a loop body advances
        /// it to the loop's LoopCmd, and the calling level resumes from there instead of rescanning
        /// the body.
        /// </summary>
        private int _mintCommandCount;
        /// <summary>
        /// How many recursive calls of GetFieldListForTransaction are open. At zero a call starts
        /// reading from the first command.
        /// </summary>
        private int _mintNestingLevel;
        private DataTable _mobjROIDataTable;
        private LogonDetailsForServer _mobjLogonDetails = null;
        private int _currScriptIndex = 0;
        /// <summary>
        /// One logger for the type, named after the declaring class found through reflection when
        /// the type is initialized.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Properties

        public string SapTrace { get; set; }

        public bool CreateSapTrace { get; set; }

        public RunoptionsServer ObjRunOptions { get; set; }

        public LogonDetailsForServer SapLogonData
        {
            get { return _mobjLogonDetails; }
        }

        public AutoPostServicePorperties AutoPostProperties {get;set; }

        public DataTable ROIDataTable
        {
            get { return _mobjROIDataTable; }
            set { _mobjROIDataTable = value; }
        }

        public int CurrScriptIndex
        {
            get { return _currScriptIndex; }
            set { _currScriptIndex = value; }
        }

        public string SAPConnectionString { get; set; }

        public int DownloadListCount { get; set; }

        /// <summary>
        /// Null until SetDocumentUploadInfo finds a DocumentUploadCmd; each such call replaces it
        /// with a new object.
        /// </summary>
        public SapDocumentUploadInfo DocumentUploadInfo
        {
            get; private set;
        }

        #endregion

        #region All methods

        /// <summary>
        /// Get the list of input and output fields of a recorded script.
        /// </summary>
        /// <returns>FIeld list of both upload and download fields</returns>
        public ArrayList GetFieldListForTransaction()
        {
            // Scans enabled commands from the cursor and returns an ArrayList holding the input
            // list at index 0 and the output list at index 1. Upload-mapped fields, long-text
            // slots marked with '!' and row-condition operands become inputs; read-mapped fields
            // become outputs. A DoWhile starts a recursive scan of its body whose results are
            // nested as sublists, and a LoopCmd ends the current scan.
            objLog.Debug("Extracts the input and output list and create a list.");
            ShuttleCommand objCommand = null;
            FieldCmd objFieldCmd = null;
            IfCmd objIfCmd = null;

            ArrayList objFieldList = new ArrayList();
            ArrayList objInputFieldList = new ArrayList();
            ArrayList objOutputFieldList = new ArrayList();

            List<string> iInputFieldNames = new List<string>();

            Int16 iLongTextCount = 0;

            // Only the outermost call restarts from the first command; a nested call must keep the
            // cursor where the DoWhile left it, or it would rescan the whole script as its loop
            // body.
            if (_mintNestingLevel == 0)
            {
                _mintCommandCount = 0;
            }

            // There is no initializer because the cursor is the field itself, shared with the
            // recursive calls.
            for (; _mintCommandCount < _mobjCommandList.Count; _mintCommandCount++)
            {
                objCommand = _mobjCommandList[_mintCommandCount] as ShuttleCommand;

                if (objCommand.Enable)
                {
                    if (objCommand is FieldCmd)
                    {
                        objFieldCmd = objCommand as FieldCmd;

                        // Only UPLOADFROMDS and READFROMSAP add entries; SKIP and any other
                        // mapping type, such as a fixed-value upload, add nothing to either list.
                        if (objFieldCmd.MappingType != EnuMappingType.SKIP)
                        {
                            if (objFieldCmd.MappingType == EnuMappingType.UPLOADFROMDS)
                            {
                                // Each entry carries the mapped name, the user-defined type and
                                // the field's list of values, in that order.
                                objInputFieldList.Add(new FieldInfo(objFieldCmd.MappedToValue, objFieldCmd.UserDefinedFieldType, objFieldCmd.ListOfValues));
                            }
                            else if (objFieldCmd.MappingType == EnuMappingType.READFROMSAP)
                            {
                                objOutputFieldList.Add(new FieldInfo(objFieldCmd.MappedToValue, objFieldCmd.UserDefinedFieldType, objFieldCmd.ListOfValues));
                            }
                        }
                    }
                    else if (objCommand is DoWhileCmd)
                    {
                        //skip the do
                        _mintCommandCount++;

                        // The DoWhile was stepped over just above, so the nested call begins at
                        // the first command of the loop body, and the raised nesting level keeps
                        // it from resetting the cursor. It returns when it meets the matching
                        // LoopCmd, leaving the cursor on that command so the outer for's increment
                        // moves past it; inner DoWhiles recurse the same way.
                        _mintNestingLevel++;
                        ArrayList objOutputArray = GetFieldListForTransaction();
                        _mintNestingLevel--;
                        
                        // A loop's inputs and outputs join this level as one sublist each, and
                        // only when not empty. For example, a body with upload fields A and B and
                        // no read fields adds the sublist [A, B] to the inputs and nothing to the
                        // outputs.
                        if ((objOutputArray[0] as ArrayList).Count > 0)
                        {
                            objInputFieldList.Add(objOutputArray[0] as ArrayList);
                        }
                        if ((objOutputArray[1] as ArrayList).Count > 0)
                        {
                            objOutputFieldList.Add(objOutputArray[1] as ArrayList);
                        }
                    }
                    else if (objCommand is LoopCmd)
                    {
                        // The pair goes back without LogField, so a loop sublist holds only its
                        // own fields. A LoopCmd met at the outermost level also ends the scan here
                        // and skips the log entries.
                        return new ArrayList { objInputFieldList, objOutputFieldList };
                    }
                    else if (objCommand is CatVarsTableCmd)
                    {
                        CatVarsTableCmd oCatvars = objCommand as CatVarsTableCmd;
                        string strText = oCatvars.Text;
                        // Only the text after the last ';' is read, split on ','. Every item
                        // except the marker counts as one long-text slot, and items starting with
                        // '!' become inputs named after their slot number. For "X;+CVM,A,!B" the
                        // items are +CVM, A and !B, so A takes slot 1 and only LongText-2 is
                        // added.
                        if (strText.Contains(";+CVM,"))
                        {
                            string[] strarr = strText.Split(';');
                            string strLast = strarr[strarr.Length - 1];
                            strarr = strLast.Split(',');
                            foreach (string strValue in strarr)
                            {
                                if (!strValue.Equals("+CVM", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // The counter is local and shared by CVM and DTM commands, so
                                    // slots number on across both kinds within one call and
                                    // restart from zero in each nested loop scan.
                                    iLongTextCount++;
                                    if (strValue.StartsWith("!"))
                                    {
                                        objInputFieldList.Add(new FieldInfo("LongText-" + iLongTextCount));
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is CatDpTabTableCmd)
                    {
                        string strText = ((CatDpTabTableCmd)objCommand).Text;
                        // Same slot rule as the CVM branch, keyed on the DTM marker and sharing
                        // the same counter.
                        if (strText.Contains(";+DTM,"))
                        {
                            string[] strarr = new string[strText.Split(';').Length];
                            strarr = strText.Split(';');
                            string strLast = strarr[strarr.Length - 1];
                            strarr = strLast.Split(',');
                            foreach (string strValue in strarr)
                            {
                                if (!strValue.Equals("+DTM", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    iLongTextCount++;
                                    if (strValue.StartsWith("!"))
                                    {
                                        objInputFieldList.Add(new FieldInfo("LongText-" + iLongTextCount));
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is IfCmd)
                    {
                        objIfCmd = objCommand as IfCmd;

                        // Only row conditions add inputs: the left operand, the right operand when
                        // two fields are compared, and the second right operand for {BETWEEN} and
                        // {FROM_TO}. Each is typed String with no list of values and is added once
                        // per call, compared case-insensitively; the check covers only names taken
                        // from conditions.
                        if (objIfCmd.IfType == IfCmd.EnuIfType.IfRow)
                        {
                            if (!iInputFieldNames.Contains(objIfCmd.LhsOperand, StringComparer.OrdinalIgnoreCase))
                            {
                                objInputFieldList.Add(new FieldInfo(objIfCmd.LhsOperand, "String",null));
                                iInputFieldNames.Add(objIfCmd.LhsOperand);
                            }
                            if (objIfCmd.IsFieldCompare)
                            {
                                if (!iInputFieldNames.Contains(objIfCmd.RhsOperand, StringComparer.OrdinalIgnoreCase))
                                {
                                    objInputFieldList.Add(new FieldInfo(objIfCmd.RhsOperand, "String", null));
                                    iInputFieldNames.Add(objIfCmd.RhsOperand);
                                }

                                if ((objIfCmd.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                    || objIfCmd.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (!iInputFieldNames.Contains(objIfCmd.RhsOperand2, StringComparer.OrdinalIgnoreCase))
                                    {
                                        objInputFieldList.Add(new FieldInfo(objIfCmd.RhsOperand2, "String", null));
                                        iInputFieldNames.Add(objIfCmd.RhsOperand2);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // LogField closes the outputs of the outermost call, and of a nested one only if it
            // runs to the end of the list without meeting a LoopCmd.
            objOutputFieldList.Add(new FieldInfo("LogField"));

            // IndexOf ignores Enable, so a disabled ExtLogCol still adds the extended log output.
            if (_mobjCommandList.IndexOf(new ExtLogCol()) > -1)
            {
                objOutputFieldList.Add(new FieldInfo("ExtendedLogField"));
            }

            // Callers and the recursion above read the pair by position: inputs first, outputs
            // second.
            objFieldList.Add(objInputFieldList);
            objFieldList.Add(objOutputFieldList);

            objLog.Debug("Input and Output lists are filled successfully.");

            return objFieldList;
        }

        /// <summary>
        /// Gets the input and output fields for a BAPI script
        /// </summary>
        /// <returns>the FieldList</returns>
        public ArrayList GetFieldListForBAPI()
        {
            // Deserializes the Bapi from the first BapiCommand's text. Structure fields go
            // straight into the input or output list, while each table category gathers its
            // tables' fields into one input sublist and one output sublist. Operands of a field's
            // row conditions always go to the input side, whether the field uploads or downloads.
            // With no BapiCommand, or text that does not deserialize to a Bapi, the result holds
            // only the log entries.
            objLog.Debug("Extracts the input and output list and create a list for BAPI fields.");
            Bapi objBapiObject = null;
            IEnumerable<Category> objCategories = null;
            IEnumerable<Fields> objFieldList = null;
            IEnumerable<Fields> objOutputFieldList = null;

            ArrayList objFieldFinalList = new ArrayList();
            ArrayList objInputFieldList = new ArrayList();
            ArrayList objOutputFieldList1 = new ArrayList();
            ArrayList objInputStructureList = null;
            ArrayList objOutputStructureList = null;

            List<string> captions = new List<string>();

            var indexOfBapi = _mobjCommandList.IndexOf(new BapiCommand());

            if (indexOfBapi > -1)
            {
                // The as cast gives null for any other type, which skips all field collection
                // below.
                objBapiObject = Controller.DeserializeToObject(((BapiCommand)_mobjCommandList[indexOfBapi]).Text) as Bapi;
            }

            if (objBapiObject != null)
            {
                //To fill field list for structure fields
                objCategories = UtilityFunctions.GetStructureCategory(objBapiObject);

                // For structures the caption list spans every structure category, so a condition
                // operand shared by several structure fields is listed once.
                foreach (Category objCategory in objCategories)
                {
                    foreach (Structure objStructure in objCategory.Structure)
                    {
                        // A field counts only if Enable, Selected and EnableDisable are all true.
                        // MappingType is a string here, compared case-insensitively with the enum
                        // member's name.
                        objFieldList = objStructure.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));
                        if (objFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objFieldList)
                            {
                                // IfConditionStart only gates the work; the conditions themselves
                                // are read from IfCondition, each parsed as If command text, and
                                // only row conditions contribute operands.
                                if (objFields.IfConditionStart.Any())
                                {
                                    for (int i = 0; i < objFields.IfCondition.Count; i++)
                                    {
                                        string strCondition = objFields.IfCondition[i];

                                        IfCmd objIfCmdTemp = new IfCmd();

                                        objIfCmdTemp.Parse(strCondition, 0, 0);

                                        if (objIfCmdTemp.IfType == IfCmd.EnuIfType.IfRow)
                                        {
                                            // Operands are deduplicated case-insensitively against
                                            // earlier condition operands only, not against field
                                            // names.
                                            if (!captions.Contains(objIfCmdTemp.LhsOperand, StringComparer.OrdinalIgnoreCase))
                                            {
                                                objInputFieldList.Add(new FieldInfo(objIfCmdTemp.LhsOperand, "String", null));
                                                captions.Add(objIfCmdTemp.LhsOperand);
                                            }
                                            if (objIfCmdTemp.IsFieldCompare)
                                            {
                                                if (!captions.Contains(objIfCmdTemp.RhsOperand, StringComparer.OrdinalIgnoreCase))
                                                {
                                                    objInputFieldList.Add(new FieldInfo(objIfCmdTemp.RhsOperand, "String", null));
                                                    captions.Add(objIfCmdTemp.RhsOperand);
                                                }

                                                if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                                    || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    if (!captions.Contains(objIfCmdTemp.RhsOperand2, StringComparer.OrdinalIgnoreCase))
                                                    {
                                                        objInputFieldList.Add(new FieldInfo(objIfCmdTemp.RhsOperand2, "String", null));
                                                        captions.Add(objIfCmdTemp.RhsOperand2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The field follows its condition operands, named by FieldValue
                                // and typed by FieldType. A field F with a row condition on X
                                // yields X and then F in the inputs.
                                objInputFieldList.Add(new FieldInfo(objFields.FieldValue, objFields.FieldType, null));
                            }
                        }

                        objOutputFieldList = objStructure.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase));
                        if (objOutputFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objOutputFieldList)
                            {
                                if (objFields.IfConditionStart.Any())
                                {
                                    for (int i = 0; i < objFields.IfCondition.Count; i++)
                                    {
                                        string strCondition = objFields.IfCondition[i];

                                        IfCmd objIfCmdTemp = new IfCmd();

                                        objIfCmdTemp.Parse(strCondition, 0, 0);

                                        if (objIfCmdTemp.IfType == IfCmd.EnuIfType.IfRow)
                                        {
                                            if (!captions.Contains(objIfCmdTemp.LhsOperand, StringComparer.OrdinalIgnoreCase))
                                            {
                                                // Operands of a download field's conditions still go
                                                // to the input list; only the field itself goes to
                                                // the outputs.
                                                objInputFieldList.Add(new FieldInfo(objIfCmdTemp.LhsOperand, "String", null));
                                                captions.Add(objIfCmdTemp.LhsOperand);
                                            }
                                            if (objIfCmdTemp.IsFieldCompare)
                                            {
                                                if (!captions.Contains(objIfCmdTemp.RhsOperand, StringComparer.OrdinalIgnoreCase))
                                                {
                                                    objInputFieldList.Add(new FieldInfo(objIfCmdTemp.RhsOperand, "String", null));
                                                    captions.Add(objIfCmdTemp.RhsOperand);
                                                }

                                                if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                                    || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    if (!captions.Contains(objIfCmdTemp.RhsOperand2, StringComparer.OrdinalIgnoreCase))
                                                    {
                                                        objInputFieldList.Add(new FieldInfo(objIfCmdTemp.RhsOperand2, "String", null));
                                                        captions.Add(objIfCmdTemp.RhsOperand2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Download fields go to the outputs by FieldValue and FieldType.
                                objOutputFieldList1.Add(new FieldInfo(objFields.FieldValue, objFields.FieldType, null));
                            }
                        }
                    }
                }

                //To fill field list for Table fields
                objCategories = UtilityFunctions.GetTableCategories(objBapiObject);

                foreach (Category objCategory in objCategories)
                {
                    // Each table category starts a fresh caption list and fresh sublists, so
                    // operand deduplication is per category and all tables of one category pool
                    // into the same pair of sublists.
                    captions.Clear();
                    objInputStructureList = new ArrayList();
                    objOutputStructureList = new ArrayList();

                    foreach (Table objTable in objCategory.Table)
                    {
                        objFieldList = objTable.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));
                        if (objFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objFieldList)
                            {
                                if (objFields.IfConditionStart.Any())
                                {
                                    for (int i = 0; i < objFields.IfCondition.Count; i++)
                                    {
                                        string strCondition = objFields.IfCondition[i];

                                        IfCmd objIfCmdTemp = new IfCmd();

                                        objIfCmdTemp.Parse(strCondition, 0, 0);

                                        if (objIfCmdTemp.IfType == IfCmd.EnuIfType.IfRow)
                                        {
                                            if (!captions.Contains(objIfCmdTemp.LhsOperand, StringComparer.OrdinalIgnoreCase))
                                            {
                                                // Table conditions add their operands to the
                                                // category's input sublist, not to the top-level
                                                // inputs.
                                                objInputStructureList.Add(new FieldInfo(objIfCmdTemp.LhsOperand, "String", null));
                                                captions.Add(objIfCmdTemp.LhsOperand);
                                            }
                                            if (objIfCmdTemp.IsFieldCompare)
                                            {
                                                if (!captions.Contains(objIfCmdTemp.RhsOperand, StringComparer.OrdinalIgnoreCase))
                                                {
                                                    objInputStructureList.Add(new FieldInfo(objIfCmdTemp.RhsOperand, "String", null));
                                                    captions.Add(objIfCmdTemp.RhsOperand);
                                                }

                                                if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                                    || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    if (!captions.Contains(objIfCmdTemp.RhsOperand2, StringComparer.OrdinalIgnoreCase))
                                                    {
                                                        objInputStructureList.Add(new FieldInfo(objIfCmdTemp.RhsOperand2, "String", null));
                                                        captions.Add(objIfCmdTemp.RhsOperand2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                objInputStructureList.Add(new FieldInfo(objFields.FieldValue, objFields.FieldType, null));
                            }
                        }

                        objOutputFieldList = objTable.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase));
                        if (objOutputFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objOutputFieldList)
                            {
                                if (objFields.IfConditionStart.Any())
                                {
                                    for (int i = 0; i < objFields.IfCondition.Count; i++)
                                    {
                                        string strCondition = objFields.IfCondition[i];

                                        IfCmd objIfCmdTemp = new IfCmd();

                                        objIfCmdTemp.Parse(strCondition, 0, 0);

                                        if (objIfCmdTemp.IfType == IfCmd.EnuIfType.IfRow)
                                        {
                                            if (!captions.Contains(objIfCmdTemp.LhsOperand, StringComparer.OrdinalIgnoreCase))
                                            {
                                                objInputStructureList.Add(new FieldInfo(objIfCmdTemp.LhsOperand, "String", null));
                                                captions.Add(objIfCmdTemp.LhsOperand);
                                            }
                                            if (objIfCmdTemp.IsFieldCompare)
                                            {
                                                if (!captions.Contains(objIfCmdTemp.RhsOperand, StringComparer.OrdinalIgnoreCase))
                                                {
                                                    objInputStructureList.Add(new FieldInfo(objIfCmdTemp.RhsOperand, "String", null));
                                                    captions.Add(objIfCmdTemp.RhsOperand);
                                                }

                                                if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                                    || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    if (!captions.Contains(objIfCmdTemp.RhsOperand2, StringComparer.OrdinalIgnoreCase))
                                                    {
                                                        objInputStructureList.Add(new FieldInfo(objIfCmdTemp.RhsOperand2, "String", null));
                                                        captions.Add(objIfCmdTemp.RhsOperand2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                objOutputStructureList.Add(new FieldInfo(objFields.FieldValue, objFields.FieldType, null));
                            }
                        }
                    }

                    // A sublist is attached only when non-empty. A category whose tables hold
                    // upload field A and download field B adds [A] to the inputs and [B] to the
                    // outputs; one with only download fields adds nothing to the inputs.
                    if (objInputStructureList.Count > 0)
                    {
                        objInputFieldList.Add(objInputStructureList);
                    }

                    if (objOutputStructureList.Count > 0)
                    {
                        objOutputFieldList1.Add(objOutputStructureList);
                    }
                }
            }

            // LogField comes after every structure field and every table sublist.
            objOutputFieldList1.Add(new FieldInfo("LogField"));

            if (_mobjCommandList.IndexOf(new ExtLogCol()) > -1)
            {
                objOutputFieldList1.Add(new FieldInfo("ExtendedLogField"));
            }

            objFieldFinalList.Add(objInputFieldList);
            objFieldFinalList.Add(objOutputFieldList1);

            objLog.Debug("Input and Output lists are filled successfully for BAPI fields.");

            return objFieldFinalList;
        }
        public List<FieldInfo> GetDocumentUploadList()
        {
            // Returns null when the script has no DocumentUploadCmd, so callers must tell that
            // apart from a list. Otherwise the list holds the mapped column names of upload fields
            // in field order, then FILE_BYTES typed as a byte array, so it has at least one entry.
            List<FieldInfo> documentFields = null;
            int postCommandIndex = _mobjCommandList.IndexOf(new DocumentUploadCmd());

            if (postCommandIndex > -1)
            {
                documentFields = new List<FieldInfo>();
                DocumentUploadCmd documentUploadCmd = (DocumentUploadCmd)_mobjCommandList[postCommandIndex];

                foreach (DocField fieldName in documentUploadCmd.DocUploadObject.ObjectFields)
                {
                    if (fieldName.MappingType == EnuMappingType.UPLOADFROMDS)
                    {
                        documentFields.Add(new FieldInfo(fieldName.MappedColName));
                    }
                }

                documentFields.Add(new FieldInfo("FILE_BYTES", FieldDataType.ByteArray.ToString(), null));
            }

            return documentFields;
        }
        public void SetDocumentUploadInfo(string pstrRootNode, byte[] filebyteArray, string pstrNameSpace)
        {
            // The root argument is XML text, parsed here before the command lookup, so malformed
            // text throws even when the script has no document upload. Setting XmlResolver to null
            // stops the document from resolving external resources while it loads.
            XmlDocument objDoc = new XmlDocument();
            objDoc.XmlResolver = null;
            objDoc.LoadXml(pstrRootNode);
            XmlNamespaceManager objNamespaceMgr = new XmlNamespaceManager(objDoc.NameTable);
            // Lookups below use the tns prefix, so only elements in the given namespace match.
            objNamespaceMgr.AddNamespace("tns", pstrNameSpace);
            XmlNodeList oNodeList = null;

            int postCommandIndex = _mobjCommandList.IndexOf(new DocumentUploadCmd());

            // Without a DocumentUploadCmd nothing is set and DocumentUploadInfo keeps its earlier
            // value.
            if (postCommandIndex > -1)
            {
                DocumentUploadInfo = new SapDocumentUploadInfo();
                DocumentUploadCmd objDocUploadCmd = (DocumentUploadCmd)_mobjCommandList[postCommandIndex];

                foreach (DocField fieldName in objDocUploadCmd.DocUploadObject.ObjectFields)
                {
                    if (fieldName.MappingType == EnuMappingType.UPLOADFROMDS)
                    {
                        // The first element anywhere in the document named after the mapped column
                        // supplies the value; when none exists the field keeps whatever Value it
                        // already held.
                        oNodeList = objDoc.SelectNodes("//tns:" + fieldName.MappedColName, objNamespaceMgr);
                        if (oNodeList.Count > 0)
                        {
                            fieldName.Value = oNodeList[0].InnerText;
                        }
                    }
                    else if (fieldName.MappingType == EnuMappingType.SKIP)
                    {
                        // For a SKIP field the mapped column name itself is taken as the value;
                        // other mapping types keep their Value unchanged. The values are written
                        // onto the command's own DocField objects, so they persist after this
                        // call.
                        fieldName.Value = fieldName.MappedColName;
                    }
                }

                // The key is built from the values just written, so this must follow the loop
                // above.
                DocumentUploadInfo.ObjectKey = DocumentUploadManager.Instance.GetObjectKeyFromValues(objDocUploadCmd.DocUploadObject);
                // The file name comes from the field named exactly DOC-ATCH_FILE, compared
                // case-sensitively; First throws InvalidOperationException when no field has that
                // name.
                DocumentUploadInfo.FileName = objDocUploadCmd.DocUploadObject.ObjectFields.Where(x => x.Name.Equals("DOC-ATCH_FILE")).First().Value;
                DocumentUploadInfo.FileByteArray = filebyteArray;

                // The index variable is reused for the SAPTxnName command, whose text is the
                // transaction code used to look up the upload object; the script must contain such
                // a command.
                postCommandIndex = _mobjCommandList.IndexOf(new SAPTxnName());

                DocumentUploadInfo.ObjectName = ApplicationOptions.Instance.ShuttleRule.GetDocumentUploadObjectForTCode(((SAPTxnName)_mobjCommandList[postCommandIndex]).Text).ObjectName;
            }
        }

        public void CreateDataSource(XmlDocument pobjRootNode, XmlNamespaceManager pobjNamespace)
        {
            // Rewrites the request document in place into the run's data source. Walking enabled
            // commands in order, it replaces each tns element named after an upload field,
            // long-text slot or row-condition operand with a field element carrying the value,
            // turns LineItems elements into loop elements, and appends empty download field
            // elements where results will go. It ends with LogField and, when an ExtLogCol exists,
            // ExtendedLogField under the document's first child. The namespace manager must bind
            // the tns prefix.
            ShuttleCommand objCommand = null;
            DoWhileCmd objDoWhileCmd = null;
            FieldCmd objFieldCmd = null;
            IfCmd Ifcmd = null;

            XmlElement objNewElement = null;
            XmlNode ParentNode = null;
            XmlNodeList objNodeList = null, objLhsNodeList = null, objrhsNodeList = null, objrhsNodeList2 = null;

            int iCount = 0;
            // Long-text slots are numbered across the whole script here, nested loops included.
            int iLongTextCount = 0;
            // Open loops: a DoWhile is pushed and a LoopCmd pops it, so the top is the innermost
            // loop around the current command. DoWhile and LoopCmd must pair up, since popping an
            // empty stack throws.
            var objAllDowhile = new Stack<DoWhileCmd>();
            // Loops with no upload fields are found first so they get a placeholder loop element
            // instead of being looked up as LineItems elements, and they do not use up a LineItems
            // number.
            var readonlyDowhiles = FindReadOnlyLoops();

            for (int i = 0; i < _mobjCommandList.Count; i++)
            {
                objCommand = _mobjCommandList[i] as ShuttleCommand;

                if (objCommand.Enable)
                {
                    if (objCommand is FieldCmd)
                    {
                        objFieldCmd = objCommand as FieldCmd;

                        if (objFieldCmd.MappingType != EnuMappingType.SKIP)
                        {
                            if (objFieldCmd.MappingType == EnuMappingType.UPLOADFROMDS)
                            {
                                // Every element with that name, at any depth, is replaced; the new
                                // field element is inserted before the old one and the old one
                                // removed, so document order is kept.
                                objNodeList = pobjRootNode.SelectNodes("//tns:" + objFieldCmd.MappedToValue, pobjNamespace);

                                for (int j = 0; j < objNodeList.Count; j++)
                                {
                                    ParentNode = objNodeList[j].ParentNode;

                                    objNewElement = pobjRootNode.CreateElement("field");
                                    objNewElement.SetAttribute("fieldname", objFieldCmd.FieldName);
                                    objNewElement.SetAttribute("mappedname", objFieldCmd.MappedToValue);
                                    objNewElement.SetAttribute("fieldtype", "upload");
                                    objNewElement.InnerText = objNodeList[j].InnerText;
                                    ParentNode.InsertBefore(objNewElement, objNodeList[j]);
                                    ParentNode.RemoveChild(objNodeList[j]);
                                }
                            }
                            else if (objFieldCmd.MappingType == EnuMappingType.READFROMSAP)
                            {
                                objNewElement = pobjRootNode.CreateElement("field");
                                objNewElement.SetAttribute("fieldname", objFieldCmd.FieldName);
                                objNewElement.SetAttribute("mappedname", objFieldCmd.MappedToValue);
                                objNewElement.SetAttribute("fieldtype", "download");

                                // Outside any loop a download field is appended once under the
                                // document's first child. Inside a loop a copy goes into every
                                // loop element with the innermost loop's id, one per row: two
                                // request rows give loop elements with count 0 and 1, and each
                                // receives its own empty field.
                                if (objAllDowhile.Count == 0)
                                {
                                    pobjRootNode.FirstChild.AppendChild(objNewElement);
                                }
                                else
                                {
                                    objDoWhileCmd = objAllDowhile.Peek();
                                    // Loop elements are created without a namespace, so this query
                                    // uses no prefix and needs no namespace manager.
                                    objNodeList = pobjRootNode.SelectNodes("//loop[@id='" + objDoWhileCmd.LineItemId + "']");
                                    
                                    for (int k = 0; k < objNodeList.Count; k++)
                                    {
                                        objNodeList[k].AppendChild(objNewElement.Clone());
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is DoWhileCmd)
                    {
                        objDoWhileCmd = objCommand as DoWhileCmd;
                        objAllDowhile.Push(objDoWhileCmd);
                        // Loops with upload fields take LineItems numbers in script order, the
                        // first such loop reading LineItems1, the next LineItems2, and so on.
                        if (!readonlyDowhiles.Contains(objDoWhileCmd.LineItemId))
                        {
                            iCount++;
                            string strnode = "tns:LineItems" + iCount;
                            objNodeList = pobjRootNode.SelectNodes("//" + strnode, pobjNamespace);

                            if (objNodeList.Count != 0)
                            {
                                int c1 = 0;
                                XmlNode prevNode = null;

                                // Each LineItems element becomes a loop element holding a copy of
                                // its inner XML, with count restarting at 0 whenever the parent
                                // differs from the previous match's parent. Three LineItems2
                                // elements under one parent get 0, 1 and 2; a further one under
                                // another parent starts again at 0.
                                for (int index = 0; index < objNodeList.Count; index++)
                                {
                                    ParentNode = objNodeList[index].ParentNode;
                                    if (ParentNode != prevNode)
                                    {
                                        c1 = 0;
                                        prevNode = ParentNode;
                                    }

                                    objNewElement = pobjRootNode.CreateElement("loop");
                                    objNewElement.SetAttribute("id", objDoWhileCmd.LineItemId);
                                    objNewElement.SetAttribute("count", c1.ToString());
                                    objNewElement.InnerXml = objNodeList[index].InnerXml;

                                    ParentNode.InsertBefore(objNewElement, objNodeList[index]);
                                    ParentNode.RemoveChild(objNodeList[index]);
                                    c1++;
                                }
                            }
                        }
                        else
                        {
                            // A read-only loop gets one placeholder with count 0, which the
                            // download fields that follow in its body are appended to.
                            objNewElement = pobjRootNode.CreateElement("loop");
                            objNewElement.SetAttribute("id", objDoWhileCmd.LineItemId);
                            objNewElement.SetAttribute("count", "0");
                            // With one open loop this loop is the outermost. Otherwise
                            // ElementAt(1) is the next loop out, because a Stack enumerates from
                            // the top, so each row of the enclosing loop gets its own copy of the
                            // placeholder.
                            if (objAllDowhile.Count == 1)
                            {
                                //root node reference
                                pobjRootNode.FirstChild.AppendChild(objNewElement);
                            }
                            else
                            {
                                //append to the enclosing loop nodes
                                objDoWhileCmd = objAllDowhile.ElementAt(1);
                                objNodeList = pobjRootNode.SelectNodes("//loop[@id='" + objDoWhileCmd.LineItemId + "']");
                                for (int x = 0; x < objNodeList.Count; x++)
                                {
                                    objNodeList[x].AppendChild(objNewElement.Clone());
                                }
                            }
                        }
                    }
                    else if (objCommand is LoopCmd)
                    {
                        // Closing a loop makes the next outer loop current for later download
                        // fields.
                        objAllDowhile.Pop();
                    }
                    else if (objCommand is CatVarsTableCmd)
                    {
                        CatVarsTableCmd oCatvars = objCommand as CatVarsTableCmd;
                        string strText = oCatvars.Text;
                        // After the last ';', every item other than the marker takes the next slot
                        // number and only '!' items are mapped. SelectSingleNode picks the first
                        // tns:LongText-n element in the document, which is replaced by an upload
                        // field of that name; if none exists, nothing is added.
                        if (strText.Contains(";+CVM,"))
                        {
                            string[] strarr = strText.Split(';');
                            string strLast = strarr[strarr.Length - 1];
                            strarr = strLast.Split(',');
                            foreach (string strValue in strarr)
                            {
                                if (!strValue.Equals("+CVM", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    iLongTextCount++;
                                    if (strValue.StartsWith("!"))
                                    {
                                        var tempNode = pobjRootNode.CreateElement("field");
                                        tempNode.SetAttribute("fieldname", "LongText-" + iLongTextCount);
                                        var tempNode1 = pobjRootNode.SelectSingleNode("//tns:LongText-" + iLongTextCount, pobjNamespace);
                                        if (tempNode1 != null)
                                        {
                                            ParentNode = tempNode1.ParentNode;
                                            tempNode.InnerText = tempNode1.InnerText;
                                            tempNode.SetAttribute("mappedname", "LongText-" + iLongTextCount);
                                            tempNode.SetAttribute("fieldtype", "upload");
                                            ParentNode.InsertBefore(tempNode, tempNode1);
                                            ParentNode.RemoveChild(tempNode1);
                                        }
                                        tempNode1 = null;
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is CatDpTabTableCmd)
                    {
                        string strText = ((CatDpTabTableCmd)objCommand).Text;
                        // Same as the CVM branch, with the DTM marker and the same running
                        // counter.
                        if (strText.Contains(";+DTM,"))
                        {
                            string[] strarr = new string[strText.Split(';').Length];
                            strarr = strText.Split(';');
                            string strLast = strarr[strarr.Length - 1];
                            strarr = strLast.Split(',');
                            foreach (string strValue in strarr)
                            {
                                if (!strValue.Equals("+DTM", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    iLongTextCount++;
                                    if (strValue.StartsWith("!"))
                                    {
                                        var tempNode = pobjRootNode.CreateElement("field");
                                        tempNode.SetAttribute("fieldname", "LongText-" + iLongTextCount);
                                        var tempNode1 = pobjRootNode.SelectSingleNode("//tns:LongText-" + iLongTextCount, pobjNamespace);
                                        if (tempNode1 != null)
                                        {
                                            ParentNode = tempNode1.ParentNode;
                                            tempNode.InnerText = tempNode1.InnerText;
                                            tempNode.SetAttribute("mappedname", "LongText-" + iLongTextCount);
                                            tempNode.SetAttribute("fieldtype", "upload");
                                            ParentNode.InsertBefore(tempNode, tempNode1);
                                            ParentNode.RemoveChild(tempNode1);
                                        }
                                        tempNode1 = null;
                                    }
                                }
                            }
                        }
                    }
                    else if (objCommand is IfCmd)
                    {
                        Ifcmd = objCommand as IfCmd;

                        // Each operand's tns elements, at any depth, become upload field elements
                        // named by the operand, with no mappedname attribute. An element already
                        // replaced by an earlier field command no longer matches, since its
                        // replacement is not in the tns namespace.
                        objLhsNodeList = pobjRootNode.SelectNodes("//tns:" + Ifcmd.LhsOperand, pobjNamespace);

                        if (Ifcmd.IsFieldCompare)
                        {
                            objrhsNodeList = pobjRootNode.SelectNodes("//tns:" + Ifcmd.RhsOperand, pobjNamespace);

                            if ((Ifcmd.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                 || Ifcmd.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                            {
                                objrhsNodeList2 = pobjRootNode.SelectNodes("//tns:" + Ifcmd.RhsOperand2, pobjNamespace);
                            }
                        }

                        if (objLhsNodeList != null)
                        {
                            for (int j = 0; j < objLhsNodeList.Count; j++)
                            {
                                ParentNode = objLhsNodeList[j].ParentNode;

                                objNewElement = pobjRootNode.CreateElement("field");
                                objNewElement.SetAttribute("fieldname", Ifcmd.LhsOperand);
                                objNewElement.SetAttribute("fieldtype", "upload");

                                objNewElement.InnerText = objLhsNodeList[j].InnerText;
                                ParentNode.InsertBefore(objNewElement, objLhsNodeList[j]);
                                ParentNode.RemoveChild(objLhsNodeList[j]);
                            }
                        }

                        if (objrhsNodeList != null)
                        {
                            for (int k = 0; k < objrhsNodeList.Count; k++)
                            {
                                ParentNode = objrhsNodeList[k].ParentNode;

                                objNewElement = pobjRootNode.CreateElement("field");
                                objNewElement.SetAttribute("fieldname", Ifcmd.RhsOperand);
                                objNewElement.SetAttribute("fieldtype", "upload");
                                objNewElement.InnerText = objrhsNodeList[k].InnerText;
                                ParentNode.InsertBefore(objNewElement, objrhsNodeList[k]);
                                ParentNode.RemoveChild(objrhsNodeList[k]);
                            }
                        }

                        if (objrhsNodeList2 != null)
                        {
                            for (int l = 0; l < objrhsNodeList2.Count; l++)
                            {
                                ParentNode = objrhsNodeList2[l].ParentNode;

                                objNewElement = pobjRootNode.CreateElement("field");
                                objNewElement.SetAttribute("fieldname", Ifcmd.RhsOperand2);
                                objNewElement.SetAttribute("fieldtype", "upload");
                                objNewElement.InnerText = objrhsNodeList2[l].InnerText;
                                ParentNode.InsertBefore(objNewElement, objrhsNodeList2[l]);
                                ParentNode.RemoveChild(objrhsNodeList2[l]);
                            }
                        }

                        // The right-hand lists live outside the loop, so they are cleared here;
                        // otherwise a later condition without a field compare would process the
                        // previous condition's lists again.
                        objrhsNodeList = null;
                        objrhsNodeList2 = null;
                        objLhsNodeList = null;
                    }
                }
            }

            // The log column is added after all loops, under the first child, starting with run
            // set to false.
            objNewElement = pobjRootNode.CreateElement("LogField");
            objNewElement.SetAttribute("run", "false");
            pobjRootNode.FirstChild.AppendChild(objNewElement);

            // As in the field lists, a disabled ExtLogCol counts too.
            if (_mobjCommandList.IndexOf(new ExtLogCol()) > -1)
            {
                pobjRootNode.FirstChild.AppendChild(pobjRootNode.CreateElement("ExtendedLogField"));
            }
        }

        public void CreateDataSourceForBapi(XmlDocument pobjRootNode, XmlNamespaceManager pobjNamespace)
        {
            // Builds the data source for a BAPI script in place, reading the Bapi object from the
            // command list instead of deserializing a BapiCommand's text, and throwing when none
            // is found. Structure fields are handled first, then table categories that carry loop
            // information; condition operands become upload field elements, upload fields take
            // their values from the request, and download fields are added empty.
            objLog.Debug("Recursive method to generate XML datasource for Run");
            XmlElement objNewElement = null;
            XmlNode ParentNode = null;
            Bapi objBapiObject = null;
            XmlNodeList objNodeList;
            XmlNodeList condFieldnList;
            new Stack<DoWhileCmd>();

            int indexOfBapi = _mobjCommandList.IndexOf(new Bapi());

            if (indexOfBapi > -1)
            {
                objBapiObject = _mobjCommandList[indexOfBapi] as Bapi;
            }
            else
            {
                throw new Exception("BAPI command not found in the script");
            }

            //To fill node information for structure fields
            IEnumerable<Category> objCategories = UtilityFunctions.GetStructureCategory(objBapiObject);

            foreach (Category objCategory in objCategories)
            {
                foreach (Structure objStructure in objCategory.Structure)
                {
                    foreach (Fields objFields in objStructure.Fields)
                    {
                        // A field is used when Enable, Selected and EnableDisable hold and its
                        // mapping type is neither FIXEDVALUEUPLOAD nor the literal FIXEDVALUE,
                        // both compared case-sensitively. Its condition operands are converted
                        // before the field itself.
                        if (objFields.Enable && objFields.Selected && objFields.EnableDisable && (!objFields.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString())) && (!objFields.MappingType.Equals("FIXEDVALUE")))
                        {
                            if (objFields.IfConditionStart.Any())
                            {
                                for (int i = 0; i < objFields.IfCondition.Count; i++)
                                {
                                    string strCondition = objFields.IfCondition[i];

                                    IfCmd objIfCmdTemp = new IfCmd();

                                    objIfCmdTemp.Parse(strCondition, 0, 0);

                                    // Every element with the operand's name, at any depth, becomes
                                    // an upload field element with no mappedname attribute.
                                    condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.LhsOperand, pobjNamespace);

                                    if (condFieldnList != null)
                                    {
                                        for (int j = 0; j < condFieldnList.Count; j++)
                                        {
                                            ParentNode = condFieldnList[j].ParentNode;

                                            objNewElement = pobjRootNode.CreateElement("field");
                                            objNewElement.SetAttribute("fieldname", objIfCmdTemp.LhsOperand);
                                            objNewElement.SetAttribute("fieldtype", "upload");
                                            objNewElement.InnerText = condFieldnList[j].InnerText;
                                            ParentNode.InsertBefore(objNewElement, condFieldnList[j]);
                                            ParentNode.RemoveChild(condFieldnList[j]);
                                        }
                                    }

                                    if (objIfCmdTemp.IsFieldCompare)
                                    {
                                        condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.RhsOperand, pobjNamespace);

                                        if (condFieldnList != null)
                                        {
                                            for (int k = 0; k < condFieldnList.Count; k++)
                                            {
                                                ParentNode = condFieldnList[k].ParentNode;

                                                objNewElement = pobjRootNode.CreateElement("field");
                                                objNewElement.SetAttribute("fieldname", objIfCmdTemp.RhsOperand);
                                                objNewElement.SetAttribute("fieldtype", "upload");
                                                objNewElement.InnerText = condFieldnList[k].InnerText;
                                                ParentNode.InsertBefore(objNewElement, condFieldnList[k]);
                                                ParentNode.RemoveChild(condFieldnList[k]);
                                            }
                                        }

                                        if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                            || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.RhsOperand2, pobjNamespace);

                                            if (condFieldnList != null)
                                            {
                                                for (int k = 0; k < condFieldnList.Count; k++)
                                                {
                                                    ParentNode = condFieldnList[k].ParentNode;

                                                    objNewElement = pobjRootNode.CreateElement("field");
                                                    objNewElement.SetAttribute("fieldname", objIfCmdTemp.RhsOperand2);
                                                    objNewElement.SetAttribute("fieldtype", "upload");
                                                    objNewElement.InnerText = condFieldnList[k].InnerText;
                                                    ParentNode.InsertBefore(objNewElement, condFieldnList[k]);
                                                    ParentNode.RemoveChild(condFieldnList[k]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A structure field is named by Name and mapped by FieldValue. An
                            // upload field takes only the first matching element, and the swap is
                            // done through the first child, so that element must exist as a direct
                            // child of it. A download field is appended empty; a field of any
                            // other mapping type is built but never inserted.
                            objNewElement = pobjRootNode.CreateElement("field");
                            objNewElement.SetAttribute("fieldname", objFields.Name);
                            objNewElement.SetAttribute("mappedname", objFields.FieldValue);

                            if (objFields.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString()))
                            {
                                objNodeList = pobjRootNode.SelectNodes("//tns:" + objFields.FieldValue, pobjNamespace);

                                objNewElement.SetAttribute("fieldtype", "upload");
                                objNewElement.InnerText = objNodeList[0].InnerText;
                                pobjRootNode.FirstChild.InsertBefore(objNewElement, objNodeList[0]);
                                pobjRootNode.FirstChild.RemoveChild(objNodeList[0]);
                            }
                            else if (objFields.MappingType.Equals(EnuMappingType.READFROMSAP.ToString()))
                            {
                                objNewElement.SetAttribute("fieldtype", "download");
                                pobjRootNode.FirstChild.AppendChild(objNewElement);
                            }
                        }
                    }
                }
            }

            //To fill node information for Table fields
            int iCount = 0;
            IEnumerable<Table> enuTable = null;
            objCategories = UtilityFunctions.GetTableCategories(objBapiObject);

            foreach (Category objCategory in objCategories)
            {
                // Only categories with loop information are written; the fields of other table
                // categories get no elements.
                if (!string.IsNullOrEmpty(objCategory.XmlLoopInformation))
                {
                    // A category uses up a LineItems number when any of its tables has an
                    // UPLOADFROMDS field, checked case-sensitively and regardless of the enable
                    // flags.
                    enuTable = objCategory.Table.Where(x => x.Fields.Count(y => y.MappingType == EnuMappingType.UPLOADFROMDS.ToString()) > 0);

                    if (enuTable.Count() > 0)
                    {
                        iCount++;
                        var strnode = "tns:LineItems" + iCount;
                        objNodeList = pobjRootNode.SelectNodes("//" + strnode, pobjNamespace);

                        // Each LineItems element becomes a loop element numbered by its position
                        // among all matches in the document, not per parent, and must sit directly
                        // under the first child because the swap goes through it.
                        for (int i = 0; i < objNodeList.Count; i++)
                        {
                            objNewElement = pobjRootNode.CreateElement("loop");
                            objNewElement.SetAttribute("id", objCategory.XmlLoopInformation);
                            objNewElement.SetAttribute("count", i.ToString());
                            objNewElement.InnerXml = objNodeList[i].InnerXml;

                            pobjRootNode.FirstChild.InsertBefore(objNewElement, objNodeList[i]);
                            pobjRootNode.FirstChild.RemoveChild(objNodeList[i]);
                        }
                    }

                    foreach (Table objTable in objCategory.Table)
                    {
                        foreach (Fields objFields in objTable.Fields)
                        {
                            if (objFields.Enable && objFields.Selected && objFields.EnableDisable && (!objFields.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString())) && (!objFields.MappingType.Equals("FIXEDVALUE")))
                            {
                                if (objFields.IfConditionStart.Any())
                                {
                                    for (int i = 0; i < objFields.IfCondition.Count; i++)
                                    {
                                        string strCondition = objFields.IfCondition[i];

                                        IfCmd objIfCmdTemp = new IfCmd();

                                        objIfCmdTemp.Parse(strCondition, 0, 0);

                                        condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.LhsOperand, pobjNamespace);

                                        if (condFieldnList != null)
                                        {
                                            for (int j = 0; j < condFieldnList.Count; j++)
                                            {
                                                ParentNode = condFieldnList[j].ParentNode;

                                                objNewElement = pobjRootNode.CreateElement("field");
                                                objNewElement.SetAttribute("fieldname", objIfCmdTemp.LhsOperand);
                                                objNewElement.SetAttribute("fieldtype", "upload");
                                                objNewElement.InnerText = condFieldnList[j].InnerText;
                                                ParentNode.InsertBefore(objNewElement, condFieldnList[j]);
                                                ParentNode.RemoveChild(condFieldnList[j]);
                                            }
                                        }

                                        if (objIfCmdTemp.IsFieldCompare)
                                        {
                                            condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.RhsOperand, pobjNamespace);

                                            if (condFieldnList != null)
                                            {
                                                for (int k = 0; k < condFieldnList.Count; k++)
                                                {
                                                    ParentNode = condFieldnList[k].ParentNode;

                                                    objNewElement = pobjRootNode.CreateElement("field");
                                                    objNewElement.SetAttribute("fieldname", objIfCmdTemp.RhsOperand);
                                                    objNewElement.SetAttribute("fieldtype", "upload");
                                                    objNewElement.InnerText = condFieldnList[k].InnerText;
                                                    ParentNode.InsertBefore(objNewElement, condFieldnList[k]);
                                                    ParentNode.RemoveChild(condFieldnList[k]);
                                                }
                                            }

                                            if ((objIfCmdTemp.IfOperator.Equals("{BETWEEN}", StringComparison.InvariantCultureIgnoreCase))
                                                 || objIfCmdTemp.IfOperator.Equals("{FROM_TO}", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                condFieldnList = pobjRootNode.SelectNodes("//tns:" + objIfCmdTemp.RhsOperand2, pobjNamespace);

                                                if (condFieldnList != null)
                                                {
                                                    for (int k = 0; k < condFieldnList.Count; k++)
                                                    {
                                                        ParentNode = condFieldnList[k].ParentNode;

                                                        objNewElement = pobjRootNode.CreateElement("field");
                                                        objNewElement.SetAttribute("fieldname", objIfCmdTemp.RhsOperand2);
                                                        objNewElement.SetAttribute("fieldtype", "upload");
                                                        objNewElement.InnerText = condFieldnList[k].InnerText;
                                                        ParentNode.InsertBefore(objNewElement, condFieldnList[k]);
                                                        ParentNode.RemoveChild(condFieldnList[k]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Upload table fields replace every matching element wherever it
                                // lies in the document.
                                if (objFields.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString()))
                                {
                                    objNodeList = pobjRootNode.SelectNodes("//tns:" + objFields.FieldValue, pobjNamespace);

                                    for (int j = 0; j < objNodeList.Count; j++)
                                    {
                                        ParentNode = objNodeList[j].ParentNode;

                                        objNewElement = pobjRootNode.CreateElement("field");
                                        objNewElement.SetAttribute("fieldname", objFields.Name);
                                        objNewElement.SetAttribute("mappedname", objFields.FieldValue);
                                        objNewElement.SetAttribute("fieldtype", "upload");
                                        objNewElement.InnerText = objNodeList[j].InnerText;
                                        ParentNode.InsertBefore(objNewElement, objNodeList[j]);
                                        ParentNode.RemoveChild(objNodeList[j]);
                                    }
                                }
                                else
                                {
                                    // Any other mapping type that passes the filter, such as a
                                    // download, is added empty to every loop of this category.
                                    // When the category has no loop yet, one loop with count 0 is
                                    // created for the first such field, and later fields of the
                                    // category find that loop and go into it.
                                    objNodeList = pobjRootNode.SelectNodes("//loop[@id='" + objCategory.XmlLoopInformation + "']");
                                    objNewElement = pobjRootNode.CreateElement("field");
                                    objNewElement.SetAttribute("fieldname", objFields.Name);
                                    objNewElement.SetAttribute("mappedname", objFields.FieldValue);
                                    objNewElement.SetAttribute("fieldtype", "download");

                                    if (objNodeList.Count > 0)
                                    {
                                        for (int i = 0; i < objNodeList.Count; i++)
                                        {
                                            objNodeList[i].AppendChild(objNewElement.Clone());
                                        }
                                    }
                                    else
                                    {
                                        XmlElement loopNode = pobjRootNode.CreateElement("loop");
                                        loopNode.SetAttribute("id", objCategory.XmlLoopInformation);
                                        loopNode.SetAttribute("count", "0");
                                        loopNode.AppendChild(objNewElement);
                                        pobjRootNode.FirstChild.AppendChild(loopNode);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Log elements are added last, the same way as for transaction scripts.
            objNewElement = pobjRootNode.CreateElement("LogField");
            objNewElement.SetAttribute("run", "false");
            pobjRootNode.FirstChild.AppendChild(objNewElement);

            if (_mobjCommandList.IndexOf(new ExtLogCol()) > -1)
            {
                pobjRootNode.FirstChild.AppendChild(pobjRootNode.CreateElement("ExtendedLogField"));
            }

            objLog.Debug("DataSource node for a loop is created successfully.");
        }

        /// <summary>
        /// Prepare the script for BAPI usage.
        /// </summary>
        /// <returns>BAPI command in form of byte array</returns>
        public byte[] GetBytesofScriptForWebService()
        {
            // A BAPI script has its BapiCommand text replaced by the reserialized Bapi with
            // renamed fields; any other script has its field and document commands renamed. Both
            // changes are made to the commands held in the list, not to a copy, and the returned
            // bytes are then written from that list.
            objLog.Debug("Creating deep copy of the Command list");

            BapiCommand objBapiCommand = null;
            byte[] byteArray = null;
            int iBapiPosition = -1;

            // Only the first BapiCommand found is rewritten.
            iBapiPosition = _mobjCommandList.IndexOf(new BapiCommand());

            if (iBapiPosition > -1)
            {
                objBapiCommand = _mobjCommandList[iBapiPosition] as BapiCommand;
                objBapiCommand.Text = ChangeBAPIScriptForWSDLGeneration(objBapiCommand);
            }
            else
            {
                ChangeTxrScriptForWSDLGeneration();
            }

            byteArray = GetClonedScriptasByte();

            objLog.Debug("Created deep copy of the Command list");

            return byteArray;
        }

        /// <summary>
        /// Get the mapped field caption info from a given script data.
        /// </summary>
        /// <param name="scriptData">The script information as byte array</param>
        /// <returns>return dictionary which contains field name as key and caption as value</returns>
        public Dictionary<string, string> GetMappedFieldsNameInfo(byte[] scriptData)
        {
            // Maps each enabled upload field's mapped name to its cleaned screen field name,
            // reading a script opened from the given bytes rather than the held command list.
            // Names ValidateFieldName rejects are left out.
            Dictionary<string, string> objFileName = new Dictionary<string, string>();
            TxScript objTxScript = new TxScript();
            string strFieldName;
            try
            {
                objLog.Debug("Opening new txscript object for getting mapped fields info for F4 values.");
                objTxScript.Open(scriptData, string.Empty, string.Empty);

                var dicquery = from ShuttleCommand scmd in objTxScript.CommandList
                               where scmd is FieldCmd && scmd.Enable && (scmd as FieldCmd).MappingType == EnuMappingType.UPLOADFROMDS
                               select new { MappedToValue = (scmd as FieldCmd).MappedToValue, FieldName = (scmd as FieldCmd).FieldName };

                // Dictionary.Add throws on a repeated mapped name; the catch below logs it and the
                // dictionary comes back holding only the pairs added before the repeat. Any other
                // failure is likewise logged rather than thrown.
                if (dicquery.Count() > 0)
                {
                    foreach (var item in dicquery)
                    {
                        strFieldName = ValidateFieldName(item.FieldName);

                        if (!string.IsNullOrEmpty(strFieldName))
                        {
                            objFileName.Add(item.MappedToValue, strFieldName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Error in getting mappedfieldnameinfo ", ex);
            }
            finally
            {
                objTxScript = null;
            }

            return objFileName;
        }

        #endregion

        #region Private_Methods

        private string ValidateFieldName(string pstrFieldName)
        {
            // Returns an empty string for BDC_CURSOR, BDC_OKCODE and BDC_SUBSCR in any letter
            // case, which the caller takes as a signal to skip the field. Otherwise any text from
            // the first '(' on is cut, so "FIELD(2)" becomes "FIELD"; names without '(' pass
            // through unchanged.
            if (pstrFieldName.Equals("BDC_CURSOR", StringComparison.InvariantCultureIgnoreCase)
                   || pstrFieldName.Equals("BDC_OKCODE", StringComparison.InvariantCultureIgnoreCase)
                   || pstrFieldName.Equals("BDC_SUBSCR", StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Empty;
            }

            int space = pstrFieldName.IndexOf('(');

            if (space > -1)
            {
                pstrFieldName = pstrFieldName.Substring(0, space);
            }

            return pstrFieldName;
        }

        private List<string> FindReadOnlyLoops()
        {
            // Returns the LineItemId of each loop whose body, nested loops included, has no
            // enabled upload field. Only enabled field, DoWhile and LoopCmd commands are kept, so
            // indexes below refer to this filtered list.
            objLog.Info("Find the loops containing only read from SAP fields.");
            var retVal = new List<string>();
            var commands = new List<ShuttleCommand>();

            commands.AddRange(from ShuttleCommand i in _mobjCommandList
                              where i.Enable && (i is FieldCmd || i is DoWhileCmd || i is LoopCmd)
                              select i);

            // Maps each DoWhile's filtered index to the index of its closing LoopCmd; a script
            // without a DoWhile returns an empty list.
            var distMap = new Dictionary<int, int>();
            if (commands.FindIndex(x => x is DoWhileCmd) > -1)
            {
                int lastDoIndex = 0;
                int cntr = commands.Count;
                var doStack = new Stack<int>();
                for (int i = 0; i < cntr; i++)
                {
                    if (commands[i] is DoWhileCmd)
                    {
                        // A lastDoIndex of zero stands for no open loop, so it is not pushed;
                        // otherwise the enclosing loop's index is saved to be restored when the
                        // inner loop closes.
                        if (lastDoIndex != 0)
                            doStack.Push(lastDoIndex);
                        lastDoIndex = i;
                        distMap.Add(i, 0);
                        continue;
                    }

                    if (commands[i] is LoopCmd)
                    {
                        // The LoopCmd closes the most recently opened loop, and the enclosing one
                        // becomes current again.
                        distMap[lastDoIndex] = i;
                        lastDoIndex = doStack.Count > 0 ? doStack.Pop() : 0;
                        continue;
                    }
                }

                // Each loop's range runs from its DoWhile up to but not including its LoopCmd, so
                // upload fields inside a nested loop also count for the outer one. For the
                // filtered list DoWhile, read field, LoopCmd the map is {0: 2}, the search over
                // indexes 0 and 1 finds no upload field, and the loop is read-only. Every DoWhile
                // needs a closing LoopCmd, since the range length is taken from it.
                for (int i = 0; i < distMap.Keys.Count; i++)
                {
                    int j = distMap.Keys.ElementAt(i);
                    int count =
                        commands.FindIndex(j, distMap[j] - j,
                                           x =>
                                           x is FieldCmd && (x as FieldCmd).MappingType == EnuMappingType.UPLOADFROMDS);

                    if (count != -1) continue;
                    var cmd = (DoWhileCmd)commands[j];
                    retVal.Add(cmd.LineItemId);
                }
            }

            objLog.Info("Readonly loops list is fetched successfully.");
            return retVal;
        }

        private byte[] GetClonedScriptasByte()
        {
            objLog.Debug("Get cloned commandlist object into byte array");
            // Each kept command is written as its ToString text on its own line.
            var Final = new StringBuilder();
            byte[] byteData=null;

            // Skip the BAPI in Command list generation else it is invalid WSDL
            for (var i = 0; i < _mobjCommandList.Count; i++)
            {
                if (!(_mobjCommandList[i] is Bapi))
                    Final.AppendLine(_mobjCommandList[i].ToString());
            }

            // Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte-order mark, so
            // readers must decode with the same encoding.
            byteData = Encoding.Unicode.GetBytes(Final.ToString());

            objLog.Debug("Cloned commandlist object into byte array created.");
            return byteData;
        }

        /// <summary>
        /// Create a valid ncname string so it can be exported to SOAP WSDL
        /// </summary>
        /// <param name="pstrFieldName">Fieldname of a command</param>
        /// <param name="pstrDescription">Description of a command</param>
        /// <returns>A valid ncname string for WSDL</returns>
        private string CreateValidWsdlString(string pstrFieldName, string pstrDescription)
        {
            objLog.Debug("Creates valid NCName type string.");
            // The description is used unless it is blank after trimming, in which case the field
            // name is used.
            string strNewString = string.Empty;

            if (string.IsNullOrEmpty(pstrDescription.Trim()))
            {
                strNewString = pstrFieldName;
            }
            else
            {
                strNewString = pstrDescription;
            }

            var pattern = @"[^a-zA-Z0-9_\-]";
            // Every character other than an ASCII letter, digit, underscore or hyphen becomes an
            // underscore, and a leading digit or hyphen gets an underscore in front. "2nd Qty."
            // becomes "2nd_Qty_" and then "_2nd_Qty_".
            strNewString = Regex.Replace(strNewString, pattern, "_");

            pattern = @"^[\d\-]";
            strNewString = Regex.IsMatch(strNewString, pattern) ? "_" + strNewString : strNewString;

            objLog.Debug("Created valid NCName type string.");
            return strNewString;
        }

        /// <summary>
        /// Change the field name of a script to make it a valid operation name for WSDL export
        /// </summary>
        private void ChangeTxrScriptForWSDLGeneration()
        {
            // Renames each enabled field command that is not a fixed-value upload, whatever its
            // mapping, to a name built from its description, then does the same for the document
            // upload fields. One counter spans both passes: the first use of a name keeps it and
            // later ones get 1, 2 and so on, so three fields described "Qty" become Qty, Qty1 and
            // Qty2.
            Dictionary<string, int> changedTextsCounter = new Dictionary<string, int>();
            string strNewDescription = string.Empty;
            int CountOfDescription;

            var FieldList = from ShuttleCommand field in _mobjCommandList
                            where (field.Enable && field is FieldCmd && !((field as FieldCmd).MappingType == EnuMappingType.FIXEDVALUEUPLOAD))
                            select field as FieldCmd;


            foreach (FieldCmd objFieldCmd in FieldList)
            {
                strNewDescription = CreateValidWsdlString(objFieldCmd.FieldName, objFieldCmd.Description);

                if (changedTextsCounter.ContainsKey(strNewDescription))
                {
                    CountOfDescription = changedTextsCounter[strNewDescription];
                    changedTextsCounter[strNewDescription] = ++CountOfDescription;
                    strNewDescription += CountOfDescription;
                }
                else
                {
                    changedTextsCounter.Add(strNewDescription, 0);
                }

                // The new name replaces MappedToValue, which the field lists and the data source
                // use as the element name.
                objFieldCmd.MappedToValue = strNewDescription;
            }

            // A document field whose cleaned name matches a script field's gets a numeric suffix
            // too, since the counter carries over.
            int docIndex = _mobjCommandList.IndexOf(new DocumentUploadCmd());

            if (docIndex > -1)
            {
                DocumentUploadCmd objPostCmd = (DocumentUploadCmd)_mobjCommandList[docIndex];

                foreach (DocField objDocField in objPostCmd.DocUploadObject.ObjectFields)
                {
                    // A fixed value's MappedColName holds the value itself, as for field commands.
                    if (objDocField.MappingType == EnuMappingType.FIXEDVALUEUPLOAD)
                    {
                        continue;
                    }

                    // Document fields are named from Name and Description, and the result replaces
                    // MappedColName.
                    strNewDescription = CreateValidWsdlString(objDocField.Name, objDocField.Description);

                    if (changedTextsCounter.ContainsKey(strNewDescription))
                    {
                        CountOfDescription = changedTextsCounter[strNewDescription];
                        changedTextsCounter[strNewDescription] = ++CountOfDescription;
                        strNewDescription += CountOfDescription;
                    }
                    else
                    {
                        changedTextsCounter.Add(strNewDescription, 0);
                    }

                    objDocField.MappedColName = strNewDescription;
                }
            }
        }

        private string ChangeBAPIScriptForWSDLGeneration(BapiCommand pobjBapiCommand)
        {
            // Renames the FieldValue of each selected, enabled upload or download field,
            // structures first and then tables, with one counter across both so repeated names get
            // numeric suffixes as for transaction scripts, and returns the Bapi serialized back to
            // XML.
            Bapi objBapiObject = null;
            IEnumerable<Category> objCategories = null;
            IEnumerable<Fields> objFieldList = null;
            Dictionary<string,int> changedTextCounter = new Dictionary<string,int>();
            string strNewDescription=string.Empty;
            int CountOfDescription=0;
            

            objBapiObject = Controller.DeserializeToObject(pobjBapiCommand.Text) as Bapi;

            if (objBapiObject != null)
            {
                //To fill field list for structure fields
                objCategories = UtilityFunctions.GetStructureCategory(objBapiObject);

                foreach (Category objCategory in objCategories)
                {
                    foreach (Structure objStructure in objCategory.Structure)
                    {
                        objFieldList = objStructure.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && (x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase) || x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)));

                        if (objFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objFieldList)
                            {
                                strNewDescription = CreateValidWsdlString(objFields.Name, objFields.FieldDescription);

                                if (changedTextCounter.ContainsKey(strNewDescription))
                                {
                                    CountOfDescription = changedTextCounter[strNewDescription];
                                    changedTextCounter[strNewDescription] = ++CountOfDescription;
                                    strNewDescription += CountOfDescription;
                                }
                                else
                                {
                                    changedTextCounter.Add(strNewDescription, 0);
                                }
                                objFields.FieldValue = strNewDescription;
                            }    
                        }
                    }
                }

                //To fill field list for Table fields
                objCategories = UtilityFunctions.GetTableCategories(objBapiObject);

                foreach (Category objCategory in objCategories)
                {
                    foreach (Table objTable in objCategory.Table)
                    {
                        objFieldList = objTable.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && (x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase) || x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)));

                        if (objFieldList.Count() > 0)
                        {
                            foreach (Fields objFields in objFieldList)
                            {
                                strNewDescription = CreateValidWsdlString(objFields.Name, objFields.FieldDescription);

                                if (changedTextCounter.ContainsKey(strNewDescription))
                                {
                                    CountOfDescription = changedTextCounter[strNewDescription];
                                    changedTextCounter[strNewDescription] = ++CountOfDescription;
                                    strNewDescription += CountOfDescription;
                                }
                                else
                                {
                                    changedTextCounter.Add(strNewDescription, 0);
                                }
                                objFields.FieldValue = strNewDescription;
                            }
                        }
                    }
                }
            }

            // The returned text replaces the BapiCommand's text in GetBytesofScriptForWebService,
            // which is how the renaming reaches the script bytes.
            return Controller.SerializeToXml(objBapiObject, typeof(Bapi));
        }

        #endregion
    }
}
