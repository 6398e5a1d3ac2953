/*
 * Holds one field row of a transaction script: its field name, description, GUI command, mapping
 * type, mapped value, looping and skip flags, and an optional list of allowed values. Parse fills
 * the object from tab-separated text parts, and ToString writes it back as newline-separated lines
 * that Parse can read again. The property setters raise TxScript.DataChanged and MapperDataChanged
 * and keep RowType consistent with the mapping type and field name. GetMapperRow and the
 * WriteMapperRow overloads move data to and from a grid row. The two Process overloads fill upload
 * and download structures at run time.
 */
using System;
using System.Data;
using System.Globalization;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using log4net;
using ShuttleEngine.ShuttleFile;
using DalbeTia.Proxies;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Clone uses MemberwiseClone, so a copy shares reference-type members such as the
    /// list-of-values table with the instance it came from.
    /// </summary>
    [Serializable()]
    public sealed class FieldCmd : ShuttleCommand, ICloneable
    {
        /// <summary>
        /// Column names of the list-of-values table, which InitalizeListOfValues creates with
        /// string columns.
        /// </summary>
        public const string ListValueColumnFval = "FVal";
        public const string ListValueColumnFDesc = "FDesc";
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        string _fieldName = string.Empty;
        string _description = string.Empty;
        string _guiScriptCommand = string.Empty;
        /// <summary>
        /// Parse stores the first part that starts with an apostrophe in _comment1 and any later
        /// one in _comment2. ToString writes _comment1 before the description line and _comment2
        /// after it.
        /// </summary>
        string _comment2 = string.Empty;
        string _comment1 = string.Empty;
        EnuMappingType _mappingType;
        string _mappedToValue = string.Empty;
        bool _skipTxnIfEmpty;
        bool _readOnlyFld_Row;
        bool _looping_Row;
        bool _isValidateByList;
        /// <summary>
        /// Created lazily by the ListOfValues getter, or filled from the "+FL" part by
        /// ProcessFieldList.
        /// </summary>
        DataTable _listOfValues;
        int _doIndentLevel;
        /// <summary>
        /// A value of -1 means no conversion. The value-taking Process overload calls
        /// ConvertToMbyteStr only when this is greater than -1.
        /// </summary>
        int _multiByteCodePage = -1;

        /// <summary>
        /// Set from the "+UT" part. The value "Date", compared case-sensitively, turns on
        /// date-format conversion in Process.
        /// </summary>
        public string UserDefinedFieldType { get; set; }
        /// <summary>
        /// Set from the "+FT" part and written back as "+FT" by ToString.
        /// </summary>
        public string DataType = string.Empty;

        /// <summary>
        /// A new command starts as a fixed-value row. The mapping type keeps the enum's default
        /// until it is set.
        /// </summary>
        public FieldCmd()
        {
            objLog.Debug("Default Constructor called");
            RowType = EnuRowType.FIXEDVALUE_ROW;
        }

        /// <summary>
        /// MappingType is set before FieldName, and this order matters. For a FIXEDVALUEUPLOAD
        /// field named BDC_CURSOR, the MappingType setter still sees an empty name and sets
        /// FIXEDVALUE_ROW. The FieldName setter then changes it to BDCCURSOR_ROW.
        /// </summary>
        internal FieldCmd(string pFieldName, string pDescription, EnuMappingType pMappingType, string pMappedToValue,
            string pGuiScriptCommand, bool pReadOnlyFld_Row, bool pEnable, bool readOnly_sapGui)
        {
            objLog.Debug("Loaded Constructor called");
            MappingType = pMappingType;
            FieldName = pFieldName;
            Description = pDescription;
            // The mapped value and the read-only flag go to the fields directly. The empty-value
            // check in the MappedToValue setter does not run here, so the change flags are raised
            // explicitly below.
            _mappedToValue = pMappedToValue;
            _readOnlyFld_Row = pReadOnlyFld_Row;
            _guiScriptCommand = pGuiScriptCommand;
            ReadonlyMode_Gui = readOnly_sapGui;
            Enable = pEnable;

            TxScript.DataChanged = true;
            TxScript.MapperDataChanged = true;
        }

        #region ShuttleCommand Properties

        /// <summary>
        /// Every setter in this region that compares the new value with the old one raises both
        /// change flags only on an actual change.
        /// </summary>
        public string FieldName
        {
            get
            {
                return _fieldName;
            }
            set
            {
                if (value != _fieldName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                // The comparison above uses the untrimmed value, but the stored name is trimmed.
                // Assigning " A " when the name is "A" still raises the change flags.
                _fieldName = value.Trim();
                // The two special names are matched case-insensitively and override the row type.
                // Any other name leaves RowType unchanged.
                if (_fieldName.ToUpperInvariant() == "BDC_CURSOR")
                {
                    RowType = EnuRowType.BDCCURSOR_ROW;
                }
                else if (_fieldName.ToUpperInvariant() == "BDC_OKCODE")
                { 
                    RowType = EnuRowType.BDCOKCODE_ROW; 
                }

                // This resets all error texts, including any that an earlier Parse part recorded.
                // Afterwards only the missing-name error can be set.
                this.ClearErrorneousText();
                if (_fieldName.Length == 0)
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_FieldNameMissing;
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                short pos = -1;
                if (value != _description)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _description = value;
                // The marker "&FT&" splits free-text notes from the description. For example,
                // "Amount&FT&check sign" gives Description "Amount" and FreeText "check sign".
                // When the text starts with the marker, the description becomes empty.
                pos = (short)_description.IndexOf("&FT&", StringComparison.OrdinalIgnoreCase);
                if (pos >= 0)
                {
                    FreeText = _description.Substring(pos + 4);
                    if (pos > 0)
                    {
                        _description = _description.Substring(0, pos);
                    }
                    else
                    {
                        _description = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The setter maps each of the three mapping types shown to a row type. READFROMSAP gives
        /// READFROMSAP_ROW and UPLOADFROMDS gives UPLOAD_ROW. FIXEDVALUEUPLOAD gives FIXEDVALUE_ROW
        /// except for the two BDC names.
        /// </summary>
        public EnuMappingType MappingType
        {
            get
            {
                return _mappingType;
            }
            set
            {
                if (value != _mappingType)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _mappingType = value;
                // With FIXEDVALUEUPLOAD the row becomes a fixed-value row unless the name is
                // BDC_CURSOR or BDC_OKCODE.
                if (_mappingType == EnuMappingType.FIXEDVALUEUPLOAD && _fieldName.ToUpperInvariant() != "BDC_CURSOR" &&
                    _fieldName.ToUpperInvariant() != "BDC_OKCODE")
                {
                    this.RowType = EnuRowType.FIXEDVALUE_ROW;
                }

                if (_mappingType == EnuMappingType.READFROMSAP)
                {
                    this.RowType = EnuRowType.READFROMSAP_ROW;
                }
                else if (_mappingType == EnuMappingType.UPLOADFROMDS)
                {
                    this.RowType = EnuRowType.UPLOAD_ROW;
                }
            }
        }

        /// <summary>
        /// This setter, unlike the assignments in Parse, resets the error texts and flags an empty
        /// value as missing.
        /// </summary>
        public string MappedToValue
        {
            get
            {
                return _mappedToValue;
            }
            set
            {
                if (value != _mappedToValue)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _mappedToValue = value;
                this.ClearErrorneousText();
                if (_mappedToValue.Length == 0)
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_FieldValueMissing;
                }
            }
        }

        public string GuiScriptCommand
        {
            get
            {
                return _guiScriptCommand;
            }
            set
            {
                if (value != _guiScriptCommand)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _guiScriptCommand = value;
            }
        }

        /// <summary>
        /// ToString writes "*Fv#" when this is set and looping is off. Parse sets it back from a
        /// "*FV#" part.
        /// </summary>
        public bool SkipTxnIfEmpty
        {
            get
            {
                return _skipTxnIfEmpty;
            }
            set
            {
                if (value != _skipTxnIfEmpty)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _skipTxnIfEmpty = value;
            }
        }

        public bool ReadOnlyFld_Row
        {
            get
            {
                return _readOnlyFld_Row;
            }
            set
            {
                if (value != _readOnlyFld_Row)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _readOnlyFld_Row = value;
            }
        }

        public bool Looping_Row
        {
            get
            {
                return _looping_Row;
            }
            set
            {
                if (value != _looping_Row)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _looping_Row = value;
            }
        }

        public string Comment1
        {
            get
            {
                return _comment1;
            }
            set
            {
                if (value != _comment1)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _comment1 = value;
            }
        }

        public string Comment2
        {
            get
            {
                return _comment2;
            }
            set
            {
                if (value != _comment2)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _comment2 = value;
            }
        }

        /// <summary>
        /// Negative levels are clamped to 0. Level 0 means the row is outside any do block, so
        /// looping is switched off there. This setter does not raise the change flags.
        /// </summary>
        public int DoIndentLevel
        {
            get
            { 
                return _doIndentLevel; 
            }
            set
            {
                _doIndentLevel = value;

                if (_doIndentLevel <= -1) 
                {
                   _doIndentLevel = 0; 
                } 
                
                if (_doIndentLevel == 0)
                {
                   _looping_Row =false; 
                }
            }
        }


        public int MultiByteCodePage
        {
            get
            {
                return _multiByteCodePage;
            }
            set
            {
                _multiByteCodePage = value;
            }
        }

        public bool IsValidatebyList
        {
            get
            {
                return _isValidateByList;
            }
            set
            {
                if (value != _isValidateByList)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }

                _isValidateByList = value;
            }
        }

        /// <summary>
        /// The getter never returns null. When no list was loaded, it creates an empty table named
        /// after the current field.
        /// </summary>
        public DataTable ListOfValues
        {
            get
            {
                if (_listOfValues == null)
                {
                    InitalizeListOfValues();
                }
                return _listOfValues;
            }
            set
            {
                _listOfValues = value;
                TxScript.DataChanged = true;
                TxScript.MapperDataChanged = true;
            }
        }

        /// <summary>
        /// Supplies the source and destination date formats that the value-taking Process overload
        /// uses for "Date" fields.
        /// </summary>
        public SapSourcedestDateDecformats MobjSapSourcedestDatedecformats { get; set; }
        #endregion

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Each tab-separated part begins with a three-character prefix, optionally preceded by
        /// "%", which disables the whole command. shtFlag is the offset where the payload starts.
        /// For example, "%+FNabc" is read with prefix "+FN" and payload "abc". Assignments made
        /// straight to fields here do not raise the change flags.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel, int pintDoIndentLevel)
        {
            objLog.Debug("Parsing Field Command: " + pstrCmd);
            bool blnDisable = false;
            short shtFlag;
            short shtCnt = 0;
            string strCmdPreFix;
            string[] strSplitedLines = pstrCmd.Split('\t');
            string strSubCmd = string.Empty;

            // Only the first part decides whether the command is disabled. The same one-character
            // skip is then applied to every prefix except +UT, +FT and +FL.
            blnDisable = strSplitedLines[0].StartsWith("%");
            shtFlag = (short)(blnDisable ? 4 : 3);
            Enable = !blnDisable;
            this.LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            DoIndentLevel = pintDoIndentLevel;
            this.ClearErrorneousText();
            objLog.Debug("Reading the splited array and filling the data in Field class properties");
            for (short cnt = 0; cnt < strSplitedLines.Length; cnt++)
            {
                strSubCmd = strSplitedLines[cnt];
                if (strSubCmd.Length > 0)
                {
                    // ToString writes +UT, +FT and +FL without the "%" marker even when the command
                    // is disabled. These parts are therefore read at offset 3, and shtFlag stays 3
                    // for the parts after them.
                    if (strSubCmd.StartsWith("+UT", StringComparison.InvariantCultureIgnoreCase) ||
                        strSubCmd.StartsWith("+FT", StringComparison.InvariantCultureIgnoreCase) ||
                        strSubCmd.StartsWith("+FL", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strCmdPreFix = strSubCmd.Substring(0, 3).ToUpperInvariant();
                        shtFlag = 3;
                    }
                    else
                    {
                        strCmdPreFix = strSubCmd.Substring(blnDisable ? 1 : 0, 3).ToUpperInvariant();
                    }

                    // A part that starts with an apostrophe is a comment, not a field part. Its
                    // whole text, marker included, is kept.
                    if (strCmdPreFix[0] == '\'')
                    {
                        if (shtCnt == 0)
                        {
                            _comment1 = strSubCmd;
                            shtCnt = 1;
                        }
                        else
                        {
                            _comment2 = strSubCmd;
                        }
                    }
                    else
                    {
                        objLog.Debug("Entering Switch, processing as per field command");
                        switch (strCmdPreFix)
                        {
                            // Field parts go through the property setters, which trim the name,
                            // set the BDC row types and reset the error texts.
                            case "+FN":
                                //Update data on Field Name field
                                this.FieldName = strSubCmd.Substring(shtFlag);
                                break;
                            // "?FN" marks the row as read-only in both the row flag and the GUI
                            // mode. ToString writes "?Fn" again only for READFROMSAP rows whose
                            // row flag is set.
                            case "?FN":
                                FieldName = strSubCmd.Substring(shtFlag);
                                _readOnlyFld_Row = true;
                                ReadonlyMode_Gui = true;
                                break;
                            case "-FN":
                                //Update data on Description field
                                this.Description = strSubCmd.Substring(shtFlag);
                                break;

                            // The GUI command is stored raw, without the change flags or any
                            // trimming.
                            case "+FC":
                                //Update data on GUI Scripting field
                                _guiScriptCommand = strSubCmd.Substring(shtFlag);
                                break;

                            // The BDC_CURSOR and BDC_OKCODE rows keep their row type and mapping
                            // type. Every other row becomes a fixed-value upload.
                            case "+FV":
                                //Update data on MappedValue field
                                if (RowType != EnuRowType.BDCCURSOR_ROW && RowType != EnuRowType.BDCOKCODE_ROW)
                                {
                                    this.MappingType = EnuMappingType.FIXEDVALUEUPLOAD;
                                    this.RowType = EnuRowType.FIXEDVALUE_ROW;
                                }
                                
                                _mappedToValue = strSubCmd.Substring(shtFlag);
                                // A fixed value that starts with "?" or "!" is recorded as an
                                // error in slot 1, because those markers belong to the "*FV" form.
                                // An empty value is recorded as missing.
                                if (strSubCmd.Length > shtFlag)
                                {
                                    var togglechar = strSubCmd.Substring(shtFlag, 1);
                                    if (togglechar == "?")
                                    {
                                        ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldReplaceAsterics;
                                    }
                                    else if (togglechar == "!")
                                    {
                                        ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldMissingAsterics;
                                    }
                                }
                                else
                                {
                                    ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldValueMissing;
                                }
                                if (ErrorneousText[0].Length > 0)
                                {
                                    ErrorneousCmd = "+FV";
                                }
                                break;
                            // The character after the prefix selects the mapping. "*FV!ColA" means
                            // upload from the data source with value "ColA". "*FV#ColA" means the
                            // same and also sets skip-if-empty. "*FV?x" means read with value "x".
                            // Any other marker records the missing-operator error.
                            case "*FV":
                                //Update data on MappedValue field
                                if (strSubCmd.Length > shtFlag)
                                {
                                    if (strSubCmd.Substring(shtFlag, 1) != "#" && strSubCmd.Substring(shtFlag, 1) != "!" && strSubCmd.Substring(shtFlag, 1) != "?")
                                    {
                                        ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldMissingOprAll;
                                    }
                                    if (strSubCmd.Substring(shtFlag, 1) == "#" || strSubCmd.Substring(shtFlag, 1) == "!" || strSubCmd.Substring(shtFlag, 1) == "?")
                                    {
                                        // The marker is dropped, so the mapped value is the text
                                        // after it.
                                        _mappedToValue = strSubCmd.Substring((shtFlag + 1));
                                        if (strSubCmd.Substring(shtFlag, 1) == "!" || strSubCmd.Substring(shtFlag, 1) == "#")
                                        {
                                            this.MappingType = EnuMappingType.UPLOADFROMDS;
                                            // This offset equals shtFlag for this prefix, so the
                                            // check asks whether the marker is "#".
                                            if (strSubCmd.Substring((blnDisable ? 4 : 3), 1) == "#")
                                            {
                                                _skipTxnIfEmpty = true;
                                            }
                                            if (strSubCmd.Substring((blnDisable ? 1 : 0), 1) == "@")
                                            {
                                                _looping_Row = true;
                                            }
                                        }
                                        else
                                        {
                                            this.MappingType = EnuMappingType.READFROMSAP;
                                        }
                                    }
                                }
                                else
                                {
                                    ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldValueMissing;
                                }

                                // When no error was recorded, a marker other than "!", "#" or "?"
                                // is reported in slot 0 as an invalid column.
                                if (ErrorneousText[0].Length == 0 && ErrorneousText[1].Length == 0)
                                {
                                    if (strSubCmd.Substring(shtFlag, 1) != "!" && strSubCmd.Substring(shtFlag, 1) != "#" && strSubCmd.Substring(shtFlag, 1) != "?")
                                        ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_FieldInvalidCol;
                                }

                                if (ErrorneousText[0].Length > 0)
                                {
                                    ErrorneousCmd = "*FV";
                                }
                                break;
                            // The loop form accepts only "!". Looping stays on only when
                            // DoIndentLevel is above 0, that is, inside a do block. "#" still
                            // stores the value and sets READFROMSAP, but records the
                            // key-column-loop error. Any other marker records the missing-operator
                            // error.
                            case "@FV":
                                //Update data on MappedValue field
                                if (strSubCmd.Length > shtFlag)
                                {
                                    if (strSubCmd.Substring(shtFlag, 1) == "#" || strSubCmd.Substring(shtFlag, 1) == "!")
                                    {
                                        _mappedToValue = strSubCmd.Substring((shtFlag + 1));
                                        if (strSubCmd.Substring(shtFlag, 1) == "!")
                                        {
                                            this.MappingType = EnuMappingType.UPLOADFROMDS;
                                            if (strSubCmd.Substring((blnDisable ? 1 : 0), 1) == "@")
                                            {
                                                _looping_Row = true;
                                                if (DoIndentLevel == 0)
                                                {
                                                    _looping_Row = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            this.MappingType = EnuMappingType.READFROMSAP;
                                        }

                                    }
                                    else
                                    {
                                        ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldMissingOprExc;
                                    }
                                    if (strSubCmd.Substring(shtFlag, 1) == "#")
                                    {
                                        ErrorneousText[1] = ShuttleResource.IDS_SyntaxError_FieldKeyColLoopAssign;
                                    }
                                    if (ErrorneousText[0].Length == 0 && ErrorneousText[1].Length == 0)
                                    {
                                        if (strSubCmd.Substring(shtFlag, 1) != "!" && strSubCmd.Substring(shtFlag, 1) != "#" && strSubCmd.Substring(shtFlag, 1) != "?")
                                            ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_FieldInvalidCol;
                                    }
                                }

                                if (ErrorneousText[0].Length > 0)
                                {
                                    ErrorneousCmd = "@FV";
                                }
                                break;

                            // The whole part goes to ProcessFieldList, which reads the validate
                            // digit at index 3 and the XML after it.
                            case "+FL":
                            //Update data on List of values
                                ProcessFieldList(strSubCmd);
                                break;

                            case "+FT":
                                DataType = strSubCmd.Substring(shtFlag);
                                break;

                            case "+UT":
                                this.UserDefinedFieldType = strSubCmd.Substring(shtFlag);
                                break; 
                        }
                    }
                }
            }
            objLog.Debug("Parsing Field Command : Success");
        }

        /// <summary>
        /// Produces one line per part, joined with Environment.NewLine. The name line comes first,
        /// then the optional comment, the "-Fn" description, the second comment, the optional "+FC"
        /// line, the value line whose prefix depends on the mapping type, and finally the +FL, +FT
        /// and +UT lines. Parse matches prefixes case-insensitively, so the mixed-case "+Fn" and
        /// "-Fn" are read back.
        /// </summary>
        public override string ToString()
        {
            objLog.Debug("Getting command string of field command");
            string strReturnValue = string.Empty;
            string strComments = string.Empty;
            string strDisable = string.Empty;
            strDisable = !Enable ? "%" : string.Empty;
            strComments = _comment1.Length > 0 ? Environment.NewLine + _comment1 : string.Empty;
            // FreeText is appended behind the "&FT&" marker, so the Description setter can split
            // it off again when the line is parsed.
            strComments += Environment.NewLine + strDisable + "-Fn" + _description + (FreeText.Length > 0 ? "&FT&" + FreeText : string.Empty);
            strComments += _comment2.Length > 0 ? Environment.NewLine + _comment2 : string.Empty;
            if (_guiScriptCommand.Length > 0)
            {
                strComments += Environment.NewLine + strDisable + "+FC" + _guiScriptCommand;
            }

            objLog.Debug("Entering Switch, processing as per mapping type");
            // For UPLOADFROMDS, looping takes priority over skip-if-empty. A row with both flags
            // set is written as "@Fv!" and loses the "#" marker.
            switch (_mappingType)
            {
                case EnuMappingType.FIXEDVALUEUPLOAD:
                    objLog.Debug("Mapping Type- Fixed value upload");
                    strReturnValue = strDisable + "+Fn" + _fieldName;
                    strReturnValue += strComments;
                    strReturnValue += Environment.NewLine + strDisable + "+Fv" + _mappedToValue;
                    break;
                case EnuMappingType.UPLOADFROMDS:
                    objLog.Debug("Mapping Type- Upload from Data source");
                    strReturnValue = strDisable + "+Fn" + _fieldName;
                    strReturnValue += strComments;
                    if (_looping_Row)
                    {
                        strReturnValue += Environment.NewLine + strDisable + "@Fv!" + _mappedToValue;
                    }
                    else if (_skipTxnIfEmpty)
                    {
                        strReturnValue += Environment.NewLine + strDisable + "*Fv#" + _mappedToValue;
                    }
                    else
                    {
                        strReturnValue += Environment.NewLine + strDisable + "*Fv!" + _mappedToValue;
                    }
                    break;
                case EnuMappingType.READFROMSAP:
                    objLog.Debug("Mapping Type- Read from SAP");
                    if (_readOnlyFld_Row)
                    {
                        strReturnValue = strDisable + "?Fn" + _fieldName;
                    }
                    else
                    {
                        strReturnValue = strDisable + "+Fn" + _fieldName;
                    }
                    strReturnValue += strComments;
                    strReturnValue += Environment.NewLine + strDisable + "*Fv?" + _mappedToValue;
                    break;
            }

            // The list flag is written as digit 1 or 0 at index 3, where ProcessFieldList reads
            // it. The XML of a non-empty list is appended to this same line.
            strReturnValue += Environment.NewLine + "+FL" + (_isValidateByList ? 1 : 0);
            
            if (_listOfValues != null && _listOfValues.Rows.Count > 0)
            {
                var xmlValue = string.Empty;
                using (StringWriter stream = new StringWriter())
                {
                    // The table is renamed to the current field name before it is written, so a
                    // renamed field writes its list under the new name.
                    if (_listOfValues.TableName != _fieldName)
                    {
                        _listOfValues.TableName = _fieldName;
                    }
                    _listOfValues.WriteXml(stream);
                    xmlValue = stream.ToString();
                    // CRLF pairs are removed so the XML stays on the "+FL" line.
                    xmlValue = xmlValue.Replace("\r\n", string.Empty);
                }
                if (xmlValue.Length > 0)
                {
                    strReturnValue += xmlValue;
                }
            }
                        
            strReturnValue += Environment.NewLine + "+FT" + DataType;
            strReturnValue += Environment.NewLine + "+UT" + this.UserDefinedFieldType;
            objLog.Debug("Getting command string of field commands : Success");
            return strReturnValue;
        }

        /// <summary>
        /// Processes the field command and writes the related output.
        /// </summary>
        public void Process(ref DalbeTia.Proxies.SAPContext.BDCDATAStructure pobjUploadRow, ref DalbeTia.Proxies.SAPContext.BDCDATAStructure pobjDownloadRow, string pField, bool pblnTrimData)
        {
            // Fills the per-run structures according to the mapping type. A fixed value produces
            // only an upload row, and the download row is set to null. A read produces a download
            // row, plus an upload row only when a GUI command exists. UPLOADFROMDS and any other
            // type leave both rows as they are.
            objLog.Debug("Setting Download row properties as per mapping type- read from sap/Data source/Fixed value");
            var pStrFieldName = _fieldName; 
            // A leading zero after an opening parenthesis is dropped. For example, "TAB-COL(01)"
            // becomes "TAB-COL(1)".
            pStrFieldName = pStrFieldName.Replace("(0","(");
            switch (_mappingType)
            {
                case EnuMappingType.FIXEDVALUEUPLOAD:
                    pobjDownloadRow = null;
                    if (_guiScriptCommand.Length > 0)
                    {
                        pobjUploadRow.VbsCommand = _guiScriptCommand;
                        pobjUploadRow.Description = _description;
                    }
                    pobjUploadRow.FNAM = pStrFieldName;
                    // With a GUI command the fixed value is passed untrimmed. Without one,
                    // pblnTrimData decides whether it is trimmed.
                    if (_guiScriptCommand.Length > 0)
                    {
                        pobjUploadRow.FVAL = _mappedToValue;
                    }
                    else
                    {
                        pobjUploadRow.FVAL = pblnTrimData ? _mappedToValue.Trim() : _mappedToValue;
                    }

                    break;
                case EnuMappingType.READFROMSAP:
                    if (_guiScriptCommand.Length > 0)
                    {
                        pobjUploadRow.VbsCommand = _guiScriptCommand;
                        pobjUploadRow.FNAM = pStrFieldName;
                        pobjUploadRow.FVAL = pblnTrimData ? _mappedToValue : _mappedToValue;
                        pobjUploadRow.DYNBEGIN = "?";
                        pobjUploadRow.Description = _description;
                    }
                    else
                    {
                        // Without a GUI command, a read produces no upload row, and the caller's
                        // reference becomes null.
                        pobjUploadRow = null;
                    }
                    // The download row carries pField as PROGRAM and "?" in DYNBEGIN, the same
                    // marker a read upload row gets.
                    pobjDownloadRow.PROGRAM = pField;
                    pobjDownloadRow.DYNBEGIN = "?";
                    pobjDownloadRow.FNAM = pStrFieldName;
                    break;
            }
            objLog.Debug("Setting Download row properties : Success");
        }

        /// <summary>
        /// Processes the field command and writes the related output.
        /// </summary>
        public void Process(ref DalbeTia.Proxies.SAPContext.BDCDATAStructure pobjUploadRow, string pstrValue, bool pblnTrimData)
        {
            // Builds the upload row for a value that comes from the data source. The steps run in
            // a fixed order: optional code-page conversion, then optional trimming, then optional
            // date conversion. The date parse therefore sees the converted and trimmed text.
            objLog.Debug("Setting Upload row properties");
            var pStrFieldName = _fieldName;
            pStrFieldName = pStrFieldName.Replace("(0", "(");
            if (_guiScriptCommand.Length > 0)
            {
                pobjUploadRow.VbsCommand = _guiScriptCommand;
                pobjUploadRow.Description = _description;
            }
            pobjUploadRow.FNAM = pStrFieldName;

            if (MultiByteCodePage > -1)
                pstrValue = UtilityFunctions.ConvertToMbyteStr(_multiByteCodePage, pstrValue);

            pstrValue = pblnTrimData ? pstrValue.Trim() : pstrValue;

            // Conversion runs only when the field type is exactly "Date", the format object is set
            // and a source date format is present. The destination format is not checked here.
            if (UserDefinedFieldType != null
                && UserDefinedFieldType.Equals("Date") && this.MobjSapSourcedestDatedecformats != null
                && !string.IsNullOrEmpty(this.MobjSapSourcedestDatedecformats.SourceDatedecformats.StrdateFormat))
            {
                //Convert to date of destination
                try
                {
                    objLog.Info("Date value before convert : " + pstrValue);
                    // The value is parsed with the source format using the current culture,
                    // because the provider is null, and written in the destination format with the
                    // invariant culture. For example, with source "dd.MM.yyyy" and destination
                    // "yyyyMMdd", a value in day-month-year form is rewritten as eight digits,
                    // year first.
                    pstrValue =
                        DateTime.ParseExact(pstrValue, MobjSapSourcedestDatedecformats.SourceDatedecformats.StrdateFormat, null).ToString(
                           MobjSapSourcedestDatedecformats.DestDatedecimalformats.StrdateFormat, DateTimeFormatInfo.InvariantInfo);
                    objLog.Info("Date value after convert : " + pstrValue);
                }
                catch (Exception e)
                {
                    // On any parse or format failure the error is logged and the unconverted value
                    // is still written to FVAL.
                    objLog.Error("Error occured while converting string to datetime", e);
                }
            }
            pobjUploadRow.FVAL = pstrValue;
            objLog.Debug("Setting Upload row properties : Success");
        }

        #region ICloneable Members
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// This is a shallow copy. Strings and value fields are copied, while the list-of-values
        /// DataTable and the format object are shared with the original.
        /// </summary>
        public FieldCmd Clone()
        {
            FieldCmd objCmdField = this.MemberwiseClone() as FieldCmd;
            return objCmdField;
        }

        /// <summary>
        /// Only upload-from-data-source rows get a backup copy; every other mapping type returns
        /// null. The copy reads the field back instead of uploading it. Its value is prefixed with
        /// the sheet name and "!", so backup sheet "Bak" and value "ColA" give "Bak!ColA". The
        /// copy's setters raise the change flags.
        /// </summary>
        public FieldCmd BackupFieldClone(string pstrBackupSheetName)
        {
            if (_mappingType == EnuMappingType.UPLOADFROMDS)
            {
                FieldCmd oBjFieldCmd = this.MemberwiseClone() as FieldCmd;
                oBjFieldCmd.MappingType = EnuMappingType.READFROMSAP;
                oBjFieldCmd.MappedToValue = pstrBackupSheetName + "!" + oBjFieldCmd.MappedToValue;
                return oBjFieldCmd;
            }

            return null;
        }
        #endregion ICloneable Members

        #region IShuttleCommand Members

        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns mapper row");
            DataGridViewRow objMapperRow = new DataGridViewRow();
            // GetOneMappingRow supplies the row, so the DataGridViewRow created above is replaced
            // right away.
            objMapperRow = GetOneMappingRow(pintDataSourceType, pshtRunMode);
            // The command object itself is stored in a cell, which lets grid code reach the
            // command from the row.
            objMapperRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            objMapperRow.Cells[(int)MapperColName.RowType].Value = RowType;
            objMapperRow.Cells[(int)MapperColName.Enable].Value = Enable;
            objMapperRow.Cells[(int)MapperColName.MappingType].Value = _mappingType.ToString();
            objMapperRow.Cells[(int)MapperColName.MappedToValue_txt].Value = _mappedToValue;
            objMapperRow.Cells[(int)MapperColName.FldName].Value = _fieldName;
            objMapperRow.Cells[(int)MapperColName.FldDesc].Value = _description;
            objMapperRow.Cells[(int)MapperColName.Notes].Value = FreeText;
            objMapperRow.Cells[(int)MapperColName.FieldType].Value = this.UserDefinedFieldType;
            ((ExtendedControls.TextAndImageCell)objMapperRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            // The loop checkbox is editable only inside a do-while (count above 0) and only for
            // upload-from-data-source rows. In every other case it is read-only.
            if (pshtCntDoWhile > 0)
            {
                if (_mappingType == EnuMappingType.UPLOADFROMDS)
                {
                    objMapperRow.Cells[(int)MapperColName.LoopXL].ReadOnly = false;
                }
                else
                {
                    objMapperRow.Cells[(int)MapperColName.LoopXL].ReadOnly = true;
                }
            }
            else
            {
                objMapperRow.Cells[(int)MapperColName.LoopXL].ReadOnly = true;
            }

            // Some cells are always locked, whatever the mapping type.
            SetReadOnlyCellsInMapperRow(objMapperRow);
            objLog.Debug("Setting Mapper row properties and return mapper row : Success");
            return objMapperRow;
        }

        /// <summary>
        /// Moves the row one indent level in or out and mirrors the new level in the expert-screen
        /// cell. IndentLevel has no bounds check here.
        /// </summary>
        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            if (blnIncIndentLevel)
            {
                IndentLevel = IndentLevel + 1;
            }
            else
            {
                IndentLevel = IndentLevel - 1;
            }
            ((ExtendedControls.TextAndImageCell)pobjRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }

        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel, bool pblnChangeDoWhileIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            if (blnIncIndentLevel)
            {
                IndentLevel = IndentLevel + 1;
            }
            else
            {
                IndentLevel = IndentLevel - 1;
            }
            // The do-block level changes only on request. Lowering it to 0 or below goes through
            // the DoIndentLevel setter, which clamps the level at 0 and switches looping off.
            if (pblnChangeDoWhileIndentLevel)
            {
                if (blnIncIndentLevel)
                {
                    DoIndentLevel = DoIndentLevel + 1;
                }
                else
                {
                    DoIndentLevel = DoIndentLevel - 1;
                }
            }
            ((ExtendedControls.TextAndImageCell)pobjRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }

        /// <summary>
        /// Writes one edited grid cell back into the command through the property setters, so the
        /// change flags, row types and error texts update as they would during parsing. Columns not
        /// listed here are ignored.
        /// </summary>
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            objLog.Debug("Update the changes made as per formatted value");
            switch (pColName)
            {
                case (int)MapperColName.FldDesc:
                    this.Description = pFormattedValue.ToString().Trim();
                    break;
                case (int)MapperColName.FldName:
                    if (_guiScriptCommand.Length > 0)
                    {
                        try
                        {
                            // The GUI command is rewritten first, because UpdateFieldCommand takes
                            // the current FieldName as the old name. If the name were assigned
                            // first, the old parts could not be found. An invalid new name throws
                            // and leaves both the name and the command unchanged.
                            UpdateFieldCommand(this.FieldName, pFormattedValue.ToString().Trim());
                        }
                        catch (ShuttleCommandException exc)
                        {
                            throw exc;
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                    this.FieldName = pFormattedValue.ToString().Trim();
                    break;
                // The text is matched case-insensitively against the three type names. Any other
                // text leaves the mapping type unchanged.
                case (int)MapperColName.MappingType:
                    switch (pFormattedValue.ToString().ToUpperInvariant())
                    {
                        case "UPLOADFROMDS":
                            MappingType = EnuMappingType.UPLOADFROMDS;
                            break;
                        case "READFROMSAP":
                            MappingType = EnuMappingType.READFROMSAP;
                            break;
                        case "FIXEDVALUEUPLOAD":
                            MappingType = EnuMappingType.FIXEDVALUEUPLOAD;
                            break;
                    }
                    break;
                case (int)MapperColName.MappedToValue_txt:
                    this.MappedToValue = pFormattedValue.ToString();
                    break;
                case (int)MapperColName.Notes:
                    this.FreeText = pFormattedValue.ToString().Trim();
                    break;
                // These casts require the cell value to be a bool, and anything else throws
                // InvalidCastException.
                case (int)MapperColName.LoopXL:
                    Looping_Row = (bool)pFormattedValue;
                    break;
                case (int)MapperColName.Enable:
                    Enable = (bool)pFormattedValue;
                    break;
            }
            objLog.Debug("update the changes made as per formatted value : Success");
        }

        #endregion IShuttleCommand Members

        /// <summary>
        /// Reads a "+FL" part. The character at index 3 is the validate flag, and the rest is the
        /// XML of the list table. For example, "+FL1&lt;xml&gt;" turns validation on and loads the
        /// table from "&lt;xml&gt;". A missing or non-digit flag character leaves validation off.
        /// </summary>
        public void ProcessFieldList(string pstrFldList)
        {
            short shtIsValidateByList = 0;
            if (pstrFldList.Trim().Length > 3)
            {
                short.TryParse(pstrFldList.Substring(3, 1), out shtIsValidateByList);
            }
            try
            {
                _isValidateByList = shtIsValidateByList == 1;
                // A bare "+FL0" has no XML, so the current list, whatever it is, is kept.
                if (pstrFldList.Length > 4)
                {
                    string strTableStructure = pstrFldList.Substring(4).Trim();
                    StringReader objStringReader = new StringReader(strTableStructure);
                    DataSet objDataSet = new DataSet();
                    // DTDs are rejected and no external resources are resolved while the list XML
                    // is read.
                    XmlReaderSettings objReaderSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    objDataSet.ReadXml(XmlReader.Create(objStringReader, objReaderSettings));
                    // Only the first table of the parsed set is used. XML that contains no table
                    // makes this index throw, which the catch below handles.
                    _listOfValues = objDataSet.Tables[0];
                }
            }
            catch
            {
                // Any failure while reading the XML replaces the list with an empty two-column
                // table. The validate flag set above is kept.
                InitalizeListOfValues();
            }
        }

        /// <summary>
        /// Locks the basic screen, line number, expert screen and field type cells, whatever the
        /// mapping type.
        /// </summary>
        protected internal override void SetReadOnlyCellsInMapperRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("Setting Mapper row cells read only");
            pobjRow.Cells[(int)MapperColName.Screen_Basic].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.LineNo].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Screen_Expert].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FieldType].ReadOnly = true;
            objLog.Debug("Setting Mapper row cells read only : Success");
        }

        /// <summary>
        /// Enables or disables the command through the Enable property.
        /// </summary>
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        /// <summary>
        /// Keeps the GUI command in step with a renamed field. Both names are read as
        /// "prefix.element", with an optional trailing "()". Each part of the old name is replaced
        /// by the matching part of the new name. Only the new name is validated. An old name
        /// without a dot makes the Substring call below throw.
        /// </summary>
        private void UpdateFieldCommand(string pstrOldValue, string pstrNewValue)
        {
            objLog.Debug("Updating Gui script command +FC as per field name command +FN");
            // The new name needs a dot with text before the first dot and text after it, up to any
            // second dot.
            if (pstrNewValue.IndexOf('.') < 0 || pstrNewValue.Split('.')[0].Length == 0 || pstrNewValue.Split('.')[1].Length == 0)
            {
                throw new ShuttleCommandException(ShuttleResource.IDM_InvalidGuiField);
            }

            //Define subsitute value
            string strOldValue = pstrOldValue.Substring(0, pstrOldValue.IndexOf('.'));
            string strOldValue2 = string.Empty;
            if (pstrOldValue.EndsWith("()"))
            {
                // The length subtracts the dot and the two characters of "()". For example,
                // "wnd.txtA()" has length 10 and the dot at index 3, which gives Substring(4, 4) =
                // "txtA".
                strOldValue2 = pstrOldValue.Substring(pstrOldValue.IndexOf('.') + 1, pstrOldValue.Length - pstrOldValue.IndexOf('.') - 3);
            }
            else
            {
                strOldValue2 = pstrOldValue.Substring(pstrOldValue.IndexOf('.') + 1);
            }
            //Define new value
            string strNewValue = pstrNewValue.Substring(0, pstrNewValue.IndexOf('.'));
            string strNewValue2 = string.Empty;
            if (pstrNewValue.EndsWith("()"))
            {
                strNewValue2 = pstrNewValue.Substring(pstrNewValue.IndexOf('.') + 1, pstrNewValue.Length - pstrNewValue.IndexOf('.') - 3);
            }
            else
            {
                strNewValue2 = pstrNewValue.Substring(pstrNewValue.IndexOf('.') + 1);
            }
            //Update fc with the new value            
            if (_guiScriptCommand.Contains(strOldValue))
            {
                // Every occurrence is replaced, not just the first. With old "wnd.txtA()" and new
                // "wnd2.txtB", each "wnd" becomes "wnd2".
                _guiScriptCommand = _guiScriptCommand.Replace(strOldValue, strNewValue);
            }

            // The element part is replaced after the prefix, so this search runs on the already
            // updated text. In the same example, each "txtA" then becomes "txtB".
            if (_guiScriptCommand.Contains(strOldValue2))
            {
                _guiScriptCommand = _guiScriptCommand.Replace(strOldValue2, strNewValue2);
            }
            objLog.Debug("Updating Gui script command +FC as per field name command +FN : Success");
        }
        /// <summary>
        /// Creates an empty table named after the current field, with FVal and FDesc string
        /// columns. The ListOfValues getter and the error path of ProcessFieldList use it.
        /// </summary>
        private void InitalizeListOfValues()
        {
            _listOfValues = new DataTable(_fieldName);
            _listOfValues.Columns.Add(new DataColumn(ListValueColumnFval, Type.GetType("System.String")));
            _listOfValues.Columns.Add(new DataColumn(ListValueColumnFDesc, Type.GetType("System.String")));
        }
    }
}
