using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using ObjShuttleControl = DalbeTia.Proxies.SAPContext;
using ShuttleResource = ShuttleEngine.Resource.ShuttleResource;
using Logger = log4net.ILog;
using LogManager = log4net.LogManager;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This is a class for DFL Table Command
    /// </summary>
    [Serializable]
    public sealed class CatDpFldTableCmd : ShuttleCommand
    {
        /// <summary>
        /// Create a logger instance for this class
        /// </summary>
        static Logger objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Control Rows array
        /// </summary>
        private string[] _strArrCtrlRows ;

        /// <summary>
        /// String value
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// String value
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Control rows array as property - 1st Dimension
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return _strArrCtrlRows;
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }
        #endregion

        /// <summary>
        /// Default Construcor
        /// </summary>
        public CatDpFldTableCmd()
            : base()
        {
        }

        /// <summary>
        /// Constructor with Control Data object as parameter.
        /// </summary>
        /// <param name="pobjData"></param>
        /// <param name="pblnUnicodeData"></param>
        public CatDpFldTableCmd(ObjShuttleControl.CNTDPFLDTable pobjData, bool pblnUnicodeData)
            : base()
        {
            objLog.Debug("Constructor called. Control data is recreated after replacing control characters");
            int intSapTableCounter;
            string strSinleRowData = string.Empty;
            string strSingleRow = string.Empty;

            int intRowNumber = pobjData.RowCount;
            if (intRowNumber < 1)
            {
                _text = string.Empty;
            }
            else
            {
                ObjShuttleControl.CNTDPFLDStructure objControlData = null;

                for (intSapTableCounter = 0; intSapTableCounter < intRowNumber; intSapTableCounter++)
                {
                    objControlData = pobjData.Rows[intSapTableCounter];
                    //Creat DFL row with ",|" as an input parameter in format and replaces all the end of line carriage with "|"
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ABLNR) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.COMMID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.SUBID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.CALLNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ITYPE) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ISUBTYPE) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.IDATE) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ITIME) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.IDESC) + ",";
                    if (pblnUnicodeData == true)
                    {
                        int intISize = objControlData.ISIZE;
                        string strBlockSize = string.Empty;
                        if (intISize > 0)
                        {
                            // In Unicode mode, a size wider than 16 bits keeps only its high bits,
                            // which is the same as shifting right by 16. For example, 0x50000
                            // (327680) is written as 5. A size of zero or less writes an empty
                            // field.
                            strBlockSize = Convert.ToString(intISize, 2);
                            if (strBlockSize.Length > 16)
                            {
                                strBlockSize = strBlockSize.Substring(0, (strBlockSize.Length - 16));
                                intISize = Convert.ToInt32(strBlockSize, 2);
                            }
                            strBlockSize = Convert.ToString(intISize);
                        }
                        strSinleRowData = strSinleRowData + strBlockSize + ",";
                    }
                    else
                    {
                        // In non-Unicode mode, the size is written as a plain decimal.
                        strSinleRowData = strSinleRowData + objControlData.ISIZE.ToString() + ",";
                    }
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.IPLATTFORM) + ",";
                    // Removes the trailing comma after the last field.
                    strSinleRowData = strSinleRowData.Substring(0, strSinleRowData.Length - 1);
                    strSingleRow = strSingleRow + strSinleRowData + ";";
                    strSinleRowData = string.Empty;
                }
                // Removes the trailing ';' after the last row. This is only reached when at least
                // one row exists, so the string is never empty here.
                strSingleRow = strSingleRow.Substring(0, strSingleRow.Length - 1);
                _text = strSingleRow;
            }
            objLog.Debug("Text property is set with created control data");
        }


        /// <summary>
        /// Compares an object with this object
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Equality depends only on the runtime type, so any two commands of the same class are
            // equal. pobjTemp must not be null.
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// Returns hashcode of this object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The constant hash code matches the type-only Equals.
            return 0;
        }

        /// <summary>
        /// Sets the text variable with text data
        /// </summary>
        /// <param name="pstrCmd">Command line text</param>
        /// <param name="plngLineNo">Line Number of the command code</param>
        /// <param name="pintIndentLevel">Level of indent for the command</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");
            // The first four characters are the command tag, for example "+DFL", and are dropped.
            // A command shorter than four characters throws here.
            _text = pstrCmd.Substring(4).Trim();
            if (_text.Length > 0)
            {
                // When the text is empty, StrArrCtrlRows keeps whatever value it had before.
                StrArrCtrlRows = _text.Split(';');
            }
            base.LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Returns object containing +DFL control rows as property
        /// </summary>
        /// <param name="pblnUnicode"></param>
        /// <returns></returns>
        public ObjShuttleControl.CNTDPFLDTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +DFL command table");
            ObjShuttleControl.CNTDPFLDTable objData = ObjShuttleControl.GetRfcObject<ObjShuttleControl.CNTDPFLDTable>(pblnUnicode);

            if (_text.Length > 0)
            {
                long intCounterControl;
                string[] strAryRows;
                string[] strAryRow;
                strAryRows = _text.Split(';');

                int intNoOfControlRows = strAryRows.Length;
                ObjShuttleControl.CNTDPFLDStructure objControlValues = null;
                for (intCounterControl = 0; intCounterControl < intNoOfControlRows; intCounterControl++)
                {
                    try
                    {
                        strAryRow = strAryRows[intCounterControl].Split(',');

                        ReplaceControlCharacters(ref strAryRow);

                        int intISize = 0;
                        // A size that is missing from the text or not a number leaves intISize at
                        // 0 instead of failing. A missing column still fails on the other indexes
                        // and is wrapped below.
                        int.TryParse(strAryRow[9], out intISize);
                        objControlValues = objData.AddRow();
                        objControlValues.ABLNR = strAryRow[0];
                        objControlValues.COMMID = strAryRow[1];
                        objControlValues.SUBID = strAryRow[2];
                        objControlValues.CALLNO = strAryRow[3];
                        objControlValues.ITYPE = strAryRow[4];
                        objControlValues.ISUBTYPE = strAryRow[5];
                        objControlValues.IDATE = strAryRow[6];
                        objControlValues.ITIME = strAryRow[7];
                        objControlValues.IDESC = strAryRow[8];
                        objControlValues.ISIZE = intISize;
                        objControlValues.IPLATTFORM = strAryRow[10];
                    }
                    catch (Exception objException)
                    {
                        objLog.Error("Exception found while creating control data from text", objException);
                        // Any parse or index error in a row stops the whole conversion and is
                        // reported with the command type's name.
                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDS_ErrControlData_Run, this.GetType().Name), objException);
                    }
                }
            }

            objLog.Debug("+DFL command table is created successfully");

            return objData;
        }

        /// <summary>
        /// Returns formatted script text for this command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "+DFL" + _text;
        }

        /// <summary>
        /// This function enables the code of the command
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            //Not In use
        }
    }

    /// <summary>
    /// This is a class for DFO Table Command
    /// </summary>
    [Serializable]
    public sealed class CatDpForTableCmd : ShuttleCommand
    {
        /// <summary>
        /// Create a logger instance for this class
        /// </summary>
        static Logger objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Control Rows array
        /// </summary>
        private string[] _strArrCtrlRows = null;

        /// <summary>
        /// Text 
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// String value
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Control rows array as property - 1st Dimension
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return _strArrCtrlRows;
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }

        #endregion

        /// <summary>
        /// Default Construcor
        /// </summary>
        public CatDpForTableCmd()
            : base()
        {
        }


        /// <summary>
        /// Constructor with Control Data object as parameter.
        /// </summary>
        /// <param name="pobjData"></param>
        public CatDpForTableCmd(ObjShuttleControl.CNTDPFORTable pobjData)
            : base()
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");
            int intSapTableCounter;
            string strSinleRowData = string.Empty;
            string strSingleRow = string.Empty;

            int intRowNumber = pobjData.RowCount;
            if (intRowNumber < 1)
            {
                _text = string.Empty;
            }
            else
            {
                ObjShuttleControl.CNTDPFORStructure objControlData = null;
                for (intSapTableCounter = 0; intSapTableCounter < intRowNumber; intSapTableCounter++)
                {
                    objControlData = pobjData.Rows[intSapTableCounter];
                    //Creat DFO row with ",|" as an input parameter in format and replaces all the end of line carriage with "<ret>"
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ABLNR) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.COMMID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.SUBID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.CALLNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.LINNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.TABNAME) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.FIELDNAME) + ",";
                    strSinleRowData = strSinleRowData + objControlData.IPOSITION.ToString() + ",";
                    strSinleRowData = strSinleRowData + objControlData.IOFFSET.ToString() + ",";
                    strSinleRowData = strSinleRowData + objControlData.INTLENGTH.ToString() + ",";
                    strSinleRowData = strSinleRowData + objControlData.DECIMALS.ToString() + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.EXID) + ",";
                    strSinleRowData = strSinleRowData.Substring(0, strSinleRowData.Length - 1);
                    strSingleRow = strSingleRow + strSinleRowData + ";";
                    strSinleRowData = string.Empty;
                }
                strSingleRow = strSingleRow.Substring(0, strSingleRow.Length - 1);
                _text = strSingleRow;
            }
            objLog.Debug("Text property is set with created control data");
        }


        /// <summary>
        /// Compares an object with this object
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// Returns hashcode of this object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Sets the text data from the commad code
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="plngLineNo"></param>
        /// <param name="pintIndentLevel"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");
            _text = pstrCmd.Substring(4).Trim();
            if (_text.Length > 0)
            {
                StrArrCtrlRows = _text.Split(';');
            }
            base.LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Returns object containing +DFO control rows as property
        /// </summary>
        /// <param name="pblnUnicode"></param>
        /// <returns></returns>
        public ObjShuttleControl.CNTDPFORTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +DFO command table");
            ObjShuttleControl.CNTDPFORTable objData = ObjShuttleControl.GetRfcObject<ObjShuttleControl.CNTDPFORTable>(pblnUnicode);

            if (_text.Length > 0)
            {
                long intCounterControl;
                string[] strAryRows;
                string[] strAryRow;
                strAryRows = _text.Split(';');

                int intNoOfControlRows = strAryRows.Length;
                ObjShuttleControl.CNTDPFORStructure objControlValues = null;
                for (intCounterControl = 0; intCounterControl < intNoOfControlRows; intCounterControl++)
                {
                    try
                    {
                        strAryRow = strAryRows[intCounterControl].Split(',');

                        ReplaceControlCharacters(ref strAryRow);

                        objControlValues = objData.AddRow();
                        objControlValues.ABLNR = strAryRow[0];
                        objControlValues.COMMID = strAryRow[1];
                        objControlValues.SUBID = strAryRow[2];
                        objControlValues.CALLNO = strAryRow[3];
                        objControlValues.LINNO = strAryRow[4];
                        objControlValues.TABNAME = strAryRow[5];
                        objControlValues.FIELDNAME = strAryRow[6];
                        // The numeric columns are converted with Convert.ToInt32, so a non-numeric
                        // value throws and is reported through the catch below.
                        objControlValues.IPOSITION = Convert.ToInt32(strAryRow[7]);
                        objControlValues.IOFFSET = Convert.ToInt32(strAryRow[8]);
                        objControlValues.INTLENGTH = Convert.ToInt32(strAryRow[9]);
                        objControlValues.DECIMALS = Convert.ToInt32(strAryRow[10]);
                        objControlValues.EXID = strAryRow[11];
                    }
                    catch (Exception objException)
                    {
                        objLog.Error("Exception found while creating control data from text", objException);
                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDS_ErrControlData_Run, this.GetType().Name), objException);
                    }
                }
            }

            objLog.Debug("+DFO command table is created successfully");
            return objData;
        }

        /// <summary>
        /// Returns formatted script text for this command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "+DFO" + _text;
        }

        /// <summary>
        /// This function enables the code of the comman
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            //Not In use
        }
    }

    /// <summary>
    /// This is a class for DPR Table Command
    /// </summary>
    [Serializable]
    public sealed class CatDpProTableCmd : ShuttleCommand
    {
        /// <summary>
        /// Create a logger instance for this class
        /// </summary>
        static Logger objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Control Rows array
        /// </summary>
        private string[] _strArrCtrlRows = null;

        /// <summary>
        /// Text 
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// String Value as property
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Control rows array as property - 1st Dimension
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return _strArrCtrlRows;
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }
        #endregion

        /// <summary>
        /// Default Construcor
        /// </summary>
        public CatDpProTableCmd()
            : base()
        {
        }

        /// <summary>
        /// Constructor with Control Data object as parameter.
        /// </summary>
        /// <param name="pobjData"></param>
        public CatDpProTableCmd(ObjShuttleControl.CNTDPPROTable pobjData)
            : base()
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");
            int intSapTableCounter;
            string strSinleRowData = string.Empty;
            string strSingleRow = string.Empty;

            int intRowNumber = pobjData.RowCount;
            if (intRowNumber < 1)
            {
                _text = string.Empty;
            }
            else
            {
                ObjShuttleControl.CNTDPPROStructure objControlData = null;

                for (intSapTableCounter = 0; intSapTableCounter < intRowNumber; intSapTableCounter++)
                {
                    objControlData = pobjData.Rows[intSapTableCounter];
                    //Creat DPR row with ",|" as an input parameter in format and replaces all the end of line carriage with "<ret>"
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ABLNR) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.COMMID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.SUBID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.CALLNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.LINNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.PROPNAME) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.PROPVAL) + ",";
                    strSinleRowData = strSinleRowData.Substring(0, strSinleRowData.Length - 1);
                    strSingleRow = strSingleRow + strSinleRowData + ";";
                    strSinleRowData = string.Empty;
                }
                strSingleRow = strSingleRow.Substring(0, strSingleRow.Length - 1);
                _text = strSingleRow;
            }
            objLog.Debug("Text property is set with created control data");
        }

        /// <summary>
        /// Compares an object with this object
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// Returns hashcode of this object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Sets the text variable with text data
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="plngLineNo"></param>
        /// <param name="pintIndentLevel"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");
            _text = pstrCmd.Substring(4).Trim();
            if (_text.Length > 0)
            {
                StrArrCtrlRows = _text.Split(';');
            }
            base.LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Returns object containing +DPR control rows as property
        /// </summary>
        /// <param name="pblnUnicode"></param>
        /// <returns></returns>
        public ObjShuttleControl.CNTDPPROTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +DPR command table");
            ObjShuttleControl.CNTDPPROTable objData = ObjShuttleControl.GetRfcObject<ObjShuttleControl.CNTDPPROTable>(pblnUnicode);

            if (_text.Length > 0)
            {
                long intCounterControl;
                string[] strAryRows;
                string[] strAryRow;
                strAryRows = _text.Split(';');

                int intNoOfControlRows = strAryRows.Length;
                ObjShuttleControl.CNTDPPROStructure objControlValues = null;
                for (intCounterControl = 0; intCounterControl < intNoOfControlRows; intCounterControl++)
                {
                    try
                    {
                        strAryRow = strAryRows[intCounterControl].Split(',');

                        ReplaceControlCharacters(ref strAryRow);

                        objControlValues = objData.AddRow();
                        objControlValues.ABLNR = strAryRow[0];
                        objControlValues.COMMID = strAryRow[1];
                        objControlValues.SUBID = strAryRow[2];
                        objControlValues.CALLNO = strAryRow[3];
                        objControlValues.LINNO = strAryRow[4];
                        objControlValues.PROPNAME = strAryRow[5];
                        objControlValues.PROPVAL = strAryRow[6];
                    }
                    catch (Exception objException)
                    {
                        objLog.Error("Exception found while creating control data from text", objException);
                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDS_ErrControlData_Run, this.GetType().Name), objException);
                    }
                }
            }
            objLog.Debug("+DPR command table is created successfully");
            return objData;
        }

        /// <summary>
        /// Returns formatted script text for this command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "+DPR" + _text;
        }

        /// <summary>
        /// This function enables the code of the command
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            //Not In use
        }
    }

    /// <summary>
    /// This is a class for DTA Table Command
    /// </summary>
    [Serializable]
    public sealed class CatDpTabTableCmd : ShuttleCommand
    {
        /// <summary>
        /// Create a logger instance for this class
        /// </summary>
        static Logger objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Control rows array
        /// </summary>
        private string[] _strArrCtrlRows;

        /// <summary>
        /// Text command for DTA Table, this contains the command text written in Mapper column.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// This variable contains the actual command text after splitting into blocking factor number of rows.
        /// </summary>
        private string _textRun = string.Empty;

        /// <summary>
        /// String value
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // The script's change flags are raised only when the value actually differs.
                if (_text != value)
                {
                    _text = value;
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
            }
        }

        /// <summary>
        /// String value
        /// </summary>
        public string TextRun
        {
            get
            {
                return _textRun;
            }
            set
            {
                _textRun = value;
            }
        }


        /// <summary>
        /// Control rows array as property - 1st Dimension
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return _strArrCtrlRows;
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }

        #endregion

        /// <summary>
        /// Default Construcor
        /// </summary>
        public CatDpTabTableCmd()
            : base()
        {
        }

        /// <summary>
        /// Constructor with Control Data object as parameter.
        /// </summary>
        /// <param name="pobjData"></param>
        public CatDpTabTableCmd(ObjShuttleControl.CNTDPTABTable pobjData)
            : base()
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");
            int intSapTableCounter, intByteArrLength;
            string strSinleRowData = string.Empty;
            string strSingleRow = string.Empty;

            int intRowNumber = pobjData.RowCount;
            if (intRowNumber < 1)
            {
                _text = string.Empty;
            }
            else
            {
                ObjShuttleControl.CNTDPTABStructure objControlData = null;

                for (intSapTableCounter = 0; intSapTableCounter < intRowNumber; intSapTableCounter++)
                {
                    objControlData = pobjData.Rows[intSapTableCounter];
                    //Creat DTA row with ",|" as an input parameter in format and replaces all the end of line carriage with "<ret>"
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.ABLNR) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.COMMID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.SUBID) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.CALLNO) + ",";
                    strSinleRowData = strSinleRowData + ReplaceControlCharacters(objControlData.LINNO) + ",";
                    // AUSRICHTER is written as a number, without control-character replacement.
                    strSinleRowData = strSinleRowData + objControlData.AUSRICHTER + ",";
                    byte[] busByteArray;
                    busByteArray = objControlData.DATA;
                    intByteArrLength = busByteArray.Length;
                    string strHexaValue = string.Empty;
                    for (int intCounter = 0; intCounter < intByteArrLength; intCounter++)
                    {
                        // "X" formatting drops the leading zero, so single digits are padded to
                        // keep two hex digits per byte. For example, 10 becomes "0A".
                        strHexaValue = busByteArray[intCounter].ToString("X");
                        strSinleRowData = strSinleRowData + (((strHexaValue.Length == 1) ? "0" : string.Empty) + strHexaValue);
                    }
                    strSingleRow = strSingleRow + strSinleRowData + ";";
                    strSinleRowData = string.Empty;
                }
                strSingleRow = strSingleRow.Substring(0, strSingleRow.Length - 1);
                _text = strSingleRow;
            }
            objLog.Debug("Text property is set with created control data");
        }


        /// <summary>
        /// Compares an object with this object
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// Returns hashcode of this object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// This method stores the value for the DTA command which is mapped by the user in mapper.
        /// </summary>
        /// <param name="pstrCatDPTabFieldMapping"></param>
        /// <param name="pstrDFLCommandText"></param>
        /// <param name="pobjDataSource"></param>
        /// <remarks>
        /// This method checks if field is of type TEXT, RTF or X-R3ABAP. and store it to "_textrun" variable after processing it.
        /// "_text" variable contains the values like with "!" sign("!E-text"). "_textrun" variable contains the actual value that should be run on SAP
        /// </remarks> 
        public void Process(string pstrCatDPTabFieldMapping, string pstrDFLCommandText, ShuttleEngine.DataSources.IDataSourceManager pobjDataSource)
        {
            objLog.Debug("+DTA command is processing to set the long text as mapped in mapper");
            // Substring(5) skips the 5-character prefix of the mapping text. The rest is a
            // comma-separated list, one entry per long-text field.
            string[] strFieldMapping = pstrCatDPTabFieldMapping.Substring(5).Split(',');
            string strRun = string.Empty;
            if (_text.Length > 0)
            {
                int introw;
                string[] strDFLRowsArr = pstrDFLCommandText.Split(';');
                string[] stringDFLRow_i, stringArray;
                int k;

                string[] strArrRowsDTA = _text.Split(';');
                int intNbrRowsDFL = strDFLRowsArr.Length;
                int intNbrRowsDTA = strArrRowsDTA.Length;
                int intDTARowCounter = 0;

                // A trailing "+DTM," row is not a data block, so it is left out of the count and
                // never matched against +DFL rows.
                if (strArrRowsDTA[intNbrRowsDTA - 1].StartsWith("+DTM,", StringComparison.InvariantCultureIgnoreCase))
                {
                    intNbrRowsDTA--;
                }
                for (introw = 0; introw < intNbrRowsDFL; introw++)
                {
                    stringDFLRow_i = strDFLRowsArr[introw].Split(',');

                    // DTA rows are scanned from the current +DFL index onward. This relies on both
                    // lists being ordered by CALLNO, and the scan stops at the first DTA row whose
                    // CALLNO is greater.
                    for (k = introw; k < intNbrRowsDTA; k++)
                    {
                        stringArray = strArrRowsDTA[k].Split(',');
                        // CALLNO (index 3) is compared as a number here, but as text in the
                        // equality check below. Both sides must therefore be written the same way,
                        // for example with the same zero padding.
                        if (Convert.ToInt32(stringArray[3]) > Convert.ToInt32(stringDFLRow_i[3]))
                        {
                            break;
                        }
                        //do mapping from a dfl row
                        if (stringArray[3] == stringDFLRow_i[3])
                        {
                            //checking the Type Of DFL Rows
                            string strType = stringDFLRow_i[5];
                            // Only TEXT, RTF and X-R3ABAP fields take a mapped long text. They are
                            // matched case-insensitively against the type in +DFL column 5.
                            if (strType.Equals("TEXT", StringComparison.InvariantCultureIgnoreCase) ||
                                strType.Equals("RTF", StringComparison.InvariantCultureIgnoreCase) ||
                                strType.Equals("X-R3ABAP", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // strFieldMapping is indexed by the count of long-text fields seen
                                // so far, not by row. The mapping list must hold one entry per
                                // long-text field, in script order.
                                string ctrlArrayElement = strFieldMapping[intDTARowCounter];
                                // A value counts as a data-source reference only when its one and
                                // only "!" is the first character. For example, "!E-text" is read
                                // from the source, while "a!b" and "!!x" are used as written.
                                if (ctrlArrayElement.LastIndexOf("!") == 0)
                                {
                                    if (pobjDataSource is ShuttleEngine.DataSources.XmlForms)
                                    {
                                        // XML form sources are read by the 1-based key
                                        // "LongText-n". The name after "!" is not used for them.
                                        ctrlArrayElement = pobjDataSource.Read("LongText-" + (intDTARowCounter + 1).ToString());
                                    }
                                    else
                                    {
                                        ctrlArrayElement = pobjDataSource.Read(ctrlArrayElement.Substring(1));
                                    }
                                }
                                strRun = strRun + GetMappedRowsString(strArrRowsDTA, k, ctrlArrayElement);
                                intDTARowCounter++;
                                // One mapped value replaces all template rows for this CALLNO, so
                                // the search moves on to the next +DFL row.
                                break;
                            }
                            else
                            {
                                //for +DFL rows which are not of type TEXT or X-R3ABAP.
                                strRun = strRun + strArrRowsDTA[k] + ";";
                            }
                        }
                    }
                }
            }
            // If nothing was produced, _textRun keeps its earlier value and is not cleared.
            if (strRun.Length > 0)
            {
                strRun = strRun.Substring(0, strRun.Length - 1);
                _textRun = strRun;
            }
            objLog.Debug("+DTA command is processed");
        }

        /// <summary>
        /// Returns object containing +DTA control rows as property
        /// </summary>
        /// <param name="pblnUnicode"></param>
        /// <returns></returns>
        public ObjShuttleControl.CNTDPTABTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +DTA command table");
            ObjShuttleControl.CNTDPTABTable objData = ObjShuttleControl.GetRfcObject<ObjShuttleControl.CNTDPTABTable>(pblnUnicode);

            if (_text.Length > 0)
            {
                long intCounterControl;
                string[] strAryRows;
                string[] strAryRow;

                strAryRows = _text.Split(';');

                // The expanded run text from Process is used in place of the script text whenever
                // it exists.
                if (_textRun.Length > 0)
                {
                    strAryRows = _textRun.Split(';');
                }

                int intNoOfControlRows = strAryRows.Length;
                ObjShuttleControl.CNTDPTABStructure objControlValues = null;
                for (intCounterControl = 0; intCounterControl < intNoOfControlRows; intCounterControl++)
                {
                    try
                    {
                        strAryRow = strAryRows[intCounterControl].Split(',');

                        ReplaceControlCharacters(ref strAryRow);
                        // "+DTM" rows are kept in the text but never sent as table rows.
                        if (!(strAryRow[0].Equals("+DTM", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            objControlValues = objData.AddRow();
                            objControlValues.ABLNR = strAryRow[0];
                            objControlValues.COMMID = strAryRow[1];
                            objControlValues.SUBID = strAryRow[2];
                            objControlValues.CALLNO = strAryRow[3];
                            objControlValues.LINNO = strAryRow[4];
                            objControlValues.AUSRICHTER = Convert.ToInt32(strAryRow[5]);
                            string strByteValue = strAryRow[6];
                            // The byte buffer is sized from column 5, not from the length of the
                            // hex string. Unused bytes stay zero.
                            byte[] bHexaValue = new byte[Convert.ToInt32(strAryRow[5])];
                            int intNoOfBytes = (strByteValue.Length) / 2;
                            int intCounter = 0;
                            for (int j = 0; j < intNoOfBytes * 2 && intCounter < bHexaValue.Length; j = j + 2)
                            {
                                // Two hex digits are parsed per byte, for example "4A" becomes 74.
                                bHexaValue[intCounter++] = (byte)int.Parse(strByteValue.Substring(j, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            objControlValues.DATA = bHexaValue;
                        }
                    }
                    catch (Exception objException)
                    {
                        objLog.Error("Exception found while creating control data from text", objException);
                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDS_ErrControlData_Run, this.GetType().Name), objException);
                    }
                }
            }

            objLog.Debug("+DTA command table is created successfully");
            return objData;
        }

        /// <summary>
        /// Stores the 'Text' information for the command
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="plngLineNo"></param>
        /// <param name="pintIndentLevel"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");
            _text = pstrCmd.Substring(4).Trim();
            if (_text.Length > 0)
            {
                StrArrCtrlRows = _text.Split(';');
            }
            base.LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Returns MapperRow having information about Mandant, dtaType, Field, Kind Of Mapping, MappedValue, JobLog
        /// </summary>
        /// <param name="pshtCntDoWhile"></param>
        /// <param name="pintDataSourceType"></param>
        /// <param name="pintRecordNumber"></param>
        /// <returns></returns>
        public System.Windows.Forms.DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, int pintRecordNumber)
        {
            objLog.Debug("Getting the mapper row for long text mapping");
            System.Windows.Forms.DataGridViewRow dgrNew = new System.Windows.Forms.DataGridViewRow();
            // This row replaces the one created on the line above. Its cells are then filled as a
            // fixed-value upload labelled with the 1-based record number and typed "HEXTYPE".
            dgrNew = GetOneMappingRowForCtrls(pintDataSourceType);
            dgrNew.Cells[0].Value = string.Empty;
            dgrNew.Cells[1].Value = true;
            dgrNew.Cells[3].Value = EnuMappingType.FIXEDVALUEUPLOAD.ToString();
            dgrNew.Cells[4].Value = string.Empty;
            dgrNew.Cells[5].Value = string.Empty;
            dgrNew.Cells[2].Value = "Long Text - " + pintRecordNumber.ToString();
            dgrNew.Cells[6].Value = "HEXTYPE";
            SetReadOnlyCellsInMapperRow(dgrNew);
            objLog.Debug("One mapper row for long text mapper is created");
            return dgrNew;
        }

        /// <summary>
        /// Sets the mapped value for the mapper row
        /// </summary>
        /// <param name="pobjRow"></param>
        /// <param name="pstrMappedvalue"></param>
        public override void WriteMapperRow(System.Windows.Forms.DataGridViewRow pobjRow, string pstrMappedvalue)
        {
            objLog.Debug("Mapped value is set for long text mapper row");
            pobjRow.Cells[4].Value = pstrMappedvalue;
        }

        /// <summary>
        /// Returns formatted script text for this command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ("+DTA" + _text);
        }

        /// <summary>
        /// Sets a few columns readonly in the mapper row
        /// </summary>
        /// <param name="pobjRow"></param>
        protected internal override void SetReadOnlyCellsInMapperRow(System.Windows.Forms.DataGridViewRow pobjRow)
        {
            // The flag, label and column-5 cells are locked, so only the mapped value in column 4
            // can be edited.
            pobjRow.Cells[0].ReadOnly = true;
            pobjRow.Cells[2].ReadOnly = true;
            pobjRow.Cells[5].ReadOnly = true;
        }

        /// <summary>
        /// This function enables the code of the command
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            //Not In use
        }

        /// <summary>
        /// This function creates the text data depending upon blocking factor that user has mapped in +DFL and returns it.
        /// </summary>
        /// <param name="strArrRowsDTA"></param>
        /// <param name="intDTARowCounter"></param>
        /// <param name="pstrValue"></param>
        /// <returns></returns>
        private string GetMappedRowsString(string[] strArrRowsDTA, int intDTARowCounter, string pstrValue)
        {
            objLog.Debug("Creating rows according to blocking factor");
            string _textRun = string.Empty;

            string[] strDTArows = strArrRowsDTA[intDTARowCounter].Split(',');
            int intBlockSize = 0;
            int nbrRow = 0;
            int intOffset = 0;
            int textPos = -1;
            // textlen is taken before the escape characters are replaced. A CRLF expands one char
            // 2 into two characters, so the real length can end up larger than textlen.
            int textlen = pstrValue.Length;
            int len = 0;

            // This undoes the escaping applied to mapped values: char 3 goes back to ",", char 4
            // to ";" and char 2 to a CRLF. It has to happen here, after the value has passed
            // through the comma- and semicolon-separated script text.
            pstrValue = pstrValue.Replace(Convert.ToChar(3).ToString(), ",");
            pstrValue = pstrValue.Replace(Convert.ToChar(4).ToString(), ";");
            pstrValue = pstrValue.Replace(Convert.ToChar(2).ToString(), "\r\n");

            bool isUnicode = false;
            // The block counts as Unicode when the second or first byte of the template hex data
            // is "00", as in "4100" or "0041". This decides whether every character gets a "00"
            // suffix.
            isUnicode = strDTArows[6].Substring(2, 2).Equals("00") || strDTArows[6].Substring(0, 2).Equals("00") ? true : false;

            string _strDef_high_two = "20";
            string _strDef_high_four = isUnicode == true ? "00" : string.Empty;
            if (isUnicode)
            {
                //Finding the location of 2000 hex and adding 5 to it to point to last charater
                textPos = strDTArows[6].LastIndexOf(_strDef_high_two + _strDef_high_four) + 5;
                //Getting the last charater
                if (textPos > strDTArows[6].Length)
                    textPos = strDTArows[6].Length - 1;
            }
            else
            {
                // For non-Unicode templates, the first "000" marks where the text area ends. If
                // "000" is not found, IndexOf returns -1 and textPos becomes 0.
                textPos = strDTArows[6].IndexOf("000") + 1;
            }

            // Rounds textPos down to an even index so it falls on a byte boundary of the hex
            // string, where every two hex digits make one byte. For example, 9 becomes 8 and 8
            // stays 8.
            if (textPos > -1) textPos = textPos % 2 == 0 ? textPos : textPos - 1;

            // nbrRow is the number of hex digits written into each generated row. Unicode rows
            // always take 288 digits. Other rows take textPos / 2, so a textPos of 8 gives 4
            // digits, which is two characters.
            nbrRow = isUnicode ? 288 : textPos / 2;
            len = textPos / 2;


            if (isUnicode)
            {
                // Each Unicode character becomes four hex digits (two for the character and "00"
                // after it), so the length is counted in hex digits. For example, 10 characters
                // become 40 digits.
                textlen = textlen * 4;
            }
            // This is the number of rows to generate, rounded up by the check below. For example,
            // 40 digits with nbrRow 288 gives one row, and 10 digits with nbrRow 4 gives 3 rows.
            int iteration = Convert.ToInt32(textlen / nbrRow);


            if (textlen % nbrRow > 0)
            {
                iteration += 1;
            }
            // intOffset is the exclusive character index where the current row's text stops. It
            // starts at the whole value, counted twice for Unicode, and is capped at one row's
            // worth. After each row it moves forward by nbrRow.
            intOffset = isUnicode ? (pstrValue.Length * 2) : pstrValue.Length;
            if (intOffset > nbrRow)
            {
                intOffset = nbrRow;
            }
            int Index = 0, j;
            string strCounter, strHex, strtxtChar;
            int i;
            for (j = 1; j <= iteration; j++)
            {
                // Every generated row copies the first four key fields of the template row. Only
                // the row counter and the hex data change from row to row.
                _textRun = _textRun + strDTArows[0] + ",";
                _textRun = _textRun + strDTArows[1] + ",";
                _textRun = _textRun + strDTArows[2] + ",";
                _textRun = _textRun + strDTArows[3] + ",";
                strCounter = j.ToString();
                // The row counter goes into LINNO as 10 digits with leading zeros. For example,
                // row 3 becomes "0000000003". Rows are numbered from 1.
                string strfillIndex = strCounter.PadLeft(10, '0');
                _textRun = _textRun + strfillIndex + ",";

                _textRun = _textRun + strDTArows[5] + ",";
                strHex = string.Empty;
                for (; intBlockSize < pstrValue.Length; intBlockSize++)
                {
                    if (intBlockSize >= intOffset)
                        break;
                    strtxtChar = pstrValue.Substring(intBlockSize, 1);
                    i = Convert.ToChar(strtxtChar);
                    // Each character becomes two lowercase hex digits, plus "00" in Unicode mode.
                    // For example, 'A' becomes "41", or "4100" in Unicode mode.
                    strHex = strHex + string.Format("{0:x2}", Convert.ToUInt32(i.ToString())) + _strDef_high_four;
                    // Once the row's hex reaches nbrRow digits, Unicode mode jumps intBlockSize to
                    // intOffset. This ends the row early, so a row never holds more than one
                    // block.
                    if (strHex.Length >= nbrRow)
                    {
                        if (isUnicode)
                        {
                            Index = intBlockSize;
                            intBlockSize = intOffset;
                        }
                        else
                            Index = intBlockSize;
                    }
                    else
                    {
                        Index = intBlockSize;
                    }
                }
                // The next row resumes at the character after the last one emitted. Index
                // therefore has to point at the last character consumed in this row.
                intBlockSize = Index + 1;
                intOffset = intOffset + nbrRow;
                int subIndex = strHex.Length + 1;
                // This fills the rest of the text area with space characters ("20", or "2000" in
                // Unicode mode) up to len. It advances 2 or 4 digits per space.
                while (subIndex <= len)
                {
                    strHex = strHex + _strDef_high_two + _strDef_high_four;
                    subIndex = subIndex + (isUnicode ? 4 : 2);
                }
                //irrespective of whether Data type is unicode or not the length is set as received from call.
                int _intDTALength = Convert.ToInt32(strDTArows[5]) * 2;
                strHex = strHex.PadRight(_intDTALength, '0');
                _textRun = _textRun + strHex + ";";
            }

            objLog.Debug("Rows are created depending upon Blocking factor");
            return _textRun;
        }
    }

    /// <summary>
    /// This is a class for SVARS Table Command
    /// </summary>
    [Serializable]
    public sealed class CatSVarsTableCmd : ShuttleCommand
    {
        /// <summary>
        /// Create a logger instance for this class
        /// </summary>
        static Logger objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region PROPERTIES

        /// <summary>
        /// Style variables name and values, splitted on the basis of ";".
        /// </summary>
        private string[] _strArrCtrlRows;

        /// <summary>
        /// Run style variables name and values from mapper, when the value exceeds 255 chars are splitted by shuttle.
        /// Splitted value is then written in _textRun. Splitting of value only occurs for style variable at +CVS, which contains "<item><ABLNR>"
        /// </summary>
        private string _textRun = string.Empty;

        /// <summary>
        /// Text to be run in SAP, contains a starting "<item><ABLNR>" command which contains the command followed by style variable name and value.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// String Value
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
            }
        }

        /// <summary>
        /// Style variable  name and value as property - 1st Dimension
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return _strArrCtrlRows;
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }

        /// <summary>
        /// String Value
        /// </summary>
        public string TextRun
        {
            get
            {
                return _textRun;
            }
            set
            {
                _textRun = value;
            }
        }

        #endregion
        /// <summary>
        /// Default Construcor
        /// </summary>
        public CatSVarsTableCmd()
            : base()
        {
        }

        /// <summary>
        /// Constructor with Control Data object as parameter.
        /// </summary>
        /// <param name="pstrData"></param>
        public CatSVarsTableCmd(string pstrData)
            : base()
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");
            // Separators and CRLFs inside values are escaped to chars 3, 4 and 2 before the XML is
            // flattened into comma/semicolon text. They are turned back in the DTA long-text
            // builder.
            pstrData = pstrData.Replace(",", Convert.ToChar(3).ToString());
            pstrData = pstrData.Replace(";", Convert.ToChar(4).ToString());
            pstrData = pstrData.Replace("\r\n", Convert.ToChar(2).ToString());
            // Input of 20 characters or fewer is treated as having no rows.
            if (pstrData.Length <= 20)
            {
                pstrData = string.Empty;
            }
            else
            {
                // Strips the opening wrapper (7 characters) and the closing one (8 characters
                // before the last character), so that only the item elements remain.
                pstrData = pstrData.Remove(0, 7);
                pstrData = pstrData.Remove(pstrData.Length - 9, 8);
                pstrData = pstrData.Replace("<ITEM><ABLNR>", string.Empty);
                pstrData = pstrData.Replace("<ITEM><ABLNR>", string.Empty);
                pstrData = pstrData.Replace("<item><ABLNR>", string.Empty);
                // Each closing/opening tag pair becomes a field separator, and each item close
                // becomes a row separator, giving the layout ABLNR,COMMID,SUBID,CALLNO,VARNO,VALUE
                // per row.
                pstrData = pstrData.Replace("</ABLNR><COMMID>", ",");
                pstrData = pstrData.Replace("</COMMID><SUBID>", ",");
                pstrData = pstrData.Replace("</SUBID><CALLNO>", ",");
                pstrData = pstrData.Replace("</CALLNO><VARNO>", ",");
                pstrData = pstrData.Replace("</VARNO><VALUE>", ",");
                pstrData = pstrData.Replace("</VALUE></ITEM>", ";");
                pstrData = pstrData.Replace("</VALUE></item>", ";");
                // Removes the ';' left by the last item.
                pstrData = pstrData.Remove(pstrData.Length - 1, 1);
            }
            _text = pstrData;
            if (_text.Length > 0)
            {
                _strArrCtrlRows = _text.Split(';');
            }
            objLog.Debug("Text property is set with created control data");
        }

        /// <summary>
        /// Compares an object with this object
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// Returns hashcode of this object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Returns prepared object from the command Text
        /// </summary>
        /// <param name="pblnUnicode"></param>
        /// <returns></returns>
        public ObjShuttleControl.CNTSVARSStructureTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +CVS command table");
            ObjShuttleControl.CNTSVARSStructureTable objData = ObjShuttleControl.GetRfcObject<ObjShuttleControl.CNTSVARSStructureTable>(pblnUnicode);
            if (_text.Length > 0)
            {
                long intCounterControl;
                string[] strAryRows;
                string[] strAryRow;

                strAryRows = _text.Split(';');

                int intNoOfControlRows = strAryRows.Length;
                ObjShuttleControl.CNTSVARSStructure objControlValues = null;

                for (intCounterControl = 0; intCounterControl < intNoOfControlRows; intCounterControl++)
                {
                    try
                    {
                        strAryRow = strAryRows[intCounterControl].Split(',');

                        ReplaceControlCharacters(ref strAryRow);

                        objControlValues = objData.AddRow();
                        objControlValues.ABLNR = strAryRow[0];
                        objControlValues.COMMID = strAryRow[1];
                        objControlValues.SUBID = strAryRow[2];
                        objControlValues.CALLNO = strAryRow[3];
                        objControlValues.VARNO = strAryRow[4];
                        objControlValues.VALUE1 = strAryRow[5];
                    }
                    catch (Exception objException)
                    {
                        objLog.Error("Exception found while creating control data from text", objException);
                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDS_ErrControlData_Run, this.GetType().Name), objException);
                    }
                }
            }
            // Puts back the original text that Modify saved, so the mapped values are sent once
            // and the script keeps its own text.
            if (_textRun.Length > 0)
            {
                _text = _textRun;
            }
            objLog.Debug("+CVS command table is created successfully");
            return objData;
        }

        /// <summary>
        /// Stores the text data from the command line
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="plngLineNo"></param>
        /// <param name="pintIndentLevel"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");
            _text = pstrCmd.Substring(4).Trim();
            if (_text.Length > 0)
            {
                _strArrCtrlRows = _text.Split(';');
            }
            base.LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Returns formatted script text for this command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the tag is written, so the style-variable rows never go into the script text.
            return ("+CVS" + string.Empty);
        }

        /// <summary>
        /// Modifies the 'Text' depending upon the value mapped in the mapper
        /// </summary>
        /// <param name="pobjTextPositions"></param>
        /// <param name="pstrDataValue"></param>
        internal void Modify(System.Collections.ArrayList pobjTextPositions, string[] pstrDataValue)
        {
            objLog.Debug("Modifiying the +CVS command _Text property to upload data for more than 255 characters");
            StringBuilder strStyleVariables = new StringBuilder();
            string strCounter = string.Empty;
            int j = 0;
            for (int i = 0; i < pobjTextPositions.Count; i++)
            {
                strCounter = pobjTextPositions[i].ToString();
                strCounter = strCounter.PadLeft(10, '0');
                // Stored rows are consumed in order. A row is used only when its CALLNO matches
                // the current position and the mapped value is "1".
                if (null != _strArrCtrlRows && j < _strArrCtrlRows.Length)
                {
                    string[] strSingleControlArr = new string[_strArrCtrlRows[j].Split(',').Length];
                    strSingleControlArr = _strArrCtrlRows[j].Split(',');
                    if ((strSingleControlArr[3].Equals(strCounter)) && (pstrDataValue[i].Equals("1")))
                    {
                        // The "1" is replaced with the stored value of that row.
                        pstrDataValue[i] = strSingleControlArr[5];
                        j++;
                    }
                }
                // Every position becomes one row with fixed ids and VARNO, and CALLNO padded to 10
                // digits. For example, position 7 gives
                // "TXSHUTTLE,00000001,00000001,0000000007,0000000001,value".
                strStyleVariables.Append("TXSHUTTLE,00000001,00000001," + strCounter + ",0000000001," + pstrDataValue[i] + ";");
            }
            if (strStyleVariables.Length > 0)
            {
                strStyleVariables = strStyleVariables.Remove(strStyleVariables.Length - 1, 1);
                // The current text is saved so that GetSapTable can put it back after the rows are
                // built.
                _textRun = _text;
                _text = strStyleVariables.ToString();
            }
            objLog.Debug("+CVS command is modified");
        }

        /// <summary>
        /// This function enables the code of the comman
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            //Not In use
        }
    }
}
