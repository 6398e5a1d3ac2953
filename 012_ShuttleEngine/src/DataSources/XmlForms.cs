using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using static ShuttleEngine.ShuttleFile.TxScript;
using log4net;

namespace ShuttleEngine.DataSources
{
    /// <summary>
    /// This class implements XML Data Sources.
    /// </summary>
    public sealed class XmlForms : DataSource
    {
        public XmlForms(
            ref string pstrTxnFilename
            )
        {
            TxrFilename = pstrTxnFilename;
        }

        private const string FixedValue = "<#FIXED#>";

        private bool mReadonly;

        public override bool Readonly
        {
            get { return mReadonly; }
            set { mReadonly = value; }
        }

        private XmlDocument mobjXmlDocument;

        private string mstrLoopHierarchy = string.Empty;

        private short[] mashtLoopRowCounter;

        private short mshtDoWhileCounter;

        private bool mblnDataRead;

        private bool mblnDoWhile;

        private bool mblnNodeFound;

        private BackupDataForIfOnSapField mstructBackup;

        private bool mblnValueForBapi;

        /// <summary>
        /// A logger object for this class
        /// </summary>
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Structure which contains attributes that back-up loop header control 
        /// data so it can be later used during updating the checked ids.
        /// </summary>
        private struct BackupDataForIfOnSapField
        {
            public short[] LoopRowCounter;

            public short DoWhileCounter;

            public string LoopHierarchy;
        };

        private Dictionary<string, int> mobjDownloadFieldCounter = new Dictionary<string, int>();

        /// <summary>    
        ///     Gets the next line to be processed from the data source.
        /// </summary>
        /// <param name="pobjDataTable">
        ///     Current row of the data source represented as a data table.
        /// </param>
        /// <param name="pRunType">
        ///     Run type could be Main or ControlID.
        /// </param>
        /// <param name="pstrDoWhileIdCheck">
        ///     Loop ID check condition.
        /// </param>
        /// <param name="palstMappedFields">
        ///     List of fields mapped in the sheet
        /// </param>
        /// <returns>
        ///     True if another row is available
        ///     False if the end of the table is reached
        /// </returns>
        public override bool GetNextRow(
            ref DataTable pobjDataTable,
            RunType pRunType,
            string pstrDoWhileIdCheck,
            ArrayList palstMappedFields
            )
        {
            objLog.Debug("Reading XML data of next row");
            ///
            /// Populate the internal xml document with values from the data source if it is a header.
            ///
            if (!mblnDoWhile)
            {
                // A header row is read only once per document load. PopulateXmlDocument sets
                // mblnDataRead, so any later header call without a loop returns false.
                if (mblnDataRead)
                {
                    return false;
                }
                objLog.Debug("Reading header XML data");
                // Reloads the document from dsXmlDocument and resets all loop counters and the
                // hierarchy to the root.
                PopulateXmlDocument();
            }

            ///
            /// Get the field values to be searched in the Xml document.
            ///
            DataRow objDataRow = pobjDataTable.NewRow();
            int shtColCount = pobjDataTable.Columns.Count;
            string strFieldValue = string.Empty;
            string strFieldName = string.Empty;
            int shtFixedCount = 0;
            for (int count = 0; count < shtColCount; count++)
            {
                strFieldName = pobjDataTable.Columns[count].Caption;
                /// Read the @mappedname for RFC/BAPI call and @fieldname for others 
                if (IsBapiShuttleFile)
                {
                    // Bapi column captions may carry a prefix before "<#>". Only the part after
                    // the marker is the field name looked up in the XML. Fixed-value columns are
                    // counted as filled and skipped, so the row is not read for them.
                    if (strFieldName.IndexOf("<#>") > -1 && !strFieldName.StartsWith(FixedValue))
                    {
                        strFieldName = strFieldName.Substring(strFieldName.IndexOf("<#>") + 3);
                    }
                    else if (strFieldName.StartsWith(FixedValue))
                    {
                        ++shtFixedCount;
                        continue;
                    }
                }
                strFieldValue = Read(strFieldName);
                // For web service call date value from Xml file is in yyy-MM-dd therefore to maintained uniformity i converting it to yyyyMMdd
                if (IsBapiShuttleFile && pobjDataTable.Columns[count].ExtendedProperties.ContainsValue("Date"))
                {
                    if (!AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
                    {
                        // Read the value from a local machine based on the culture option.
                        CultureInfo culture = Thread.CurrentThread.CurrentCulture;

                        DateTime dtFormattedDate;

                        // Parses with the current thread culture first. Convert.ToDateTime below
                        // is a second attempt, and if both fail the raw value is kept and only an
                        // error is logged.
                        bool objConvert = DateTime.TryParse(strFieldValue, culture, DateTimeStyles.None, out dtFormattedDate);

                        if (objConvert == true)
                        {
                            strFieldValue = dtFormattedDate.ToString("yyyyMMdd");
                        }
                        else
                        {
                            try
                            {
                                // The format was set already as yyyyMMdd. So no need to have a check
                                dtFormattedDate = Convert.ToDateTime(strFieldValue);
                                strFieldValue = dtFormattedDate.ToString("yyyyMMdd");
                            }
                            catch
                            {
                                objLog.Error("Datetime couldnot be converted");
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // when the datetime format is passed directly from the web services the format passed is yyyy-MM-dd
                            strFieldValue = DateTime.ParseExact(strFieldValue, "yyyy-MM-dd", null).ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                        }
                        catch
                        {
                            objLog.Error("Datetime couldnot be converted");
                        }
                    }
                }
                if (string.IsNullOrEmpty(strFieldValue))
                {
                    // Empty values count the same as fixed columns. If every column ends up this
                    // way and no node was found, the row is treated as absent.
                    ++shtFixedCount;
                }
                objDataRow[count] = strFieldValue;
            }
            // Ends the loop when every column was fixed or empty and no matching field or child
            // loop node was found. Resetting mblnDoWhile lets the next header call return false
            // once the data has been read.
            if ((shtColCount == shtFixedCount) && mblnNodeFound == false)
            {
                mblnDoWhile = false;
                return false;
            }


            pobjDataTable.Rows.Add(objDataRow);

            // Advances the row index of the current nesting level, so the next call builds an
            // XPath with the next @count. The loop overload relies on this increment to move from
            // count='0' to count='1' and onward.
            mashtLoopRowCounter[mshtDoWhileCounter]++;
            mblnDoWhile = false;
            objLog.Debug("Next XML data row is read");
            return true;
        }
 
        /// <summary>
        ///     Retrieves the next row from the XML document when a loop is encountered.
        /// </summary>
        /// <param name="pobjDataTable">
        ///     Data table representing the current row for the loop.
        /// </param>
        /// <param name="pobjDoWhile">
        ///     Do While command object for the corresponding loop.
        /// </param>
        /// <param name="pRunType">
        ///     Run type timing for the transaction.
        /// </param>
        /// <returns>
        ///     True: If an row is found for the corresponding loop
        ///     False: No element found inside the corresponding loop.
        /// </returns>
        public override bool GetNextRow(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile, RunType pRunType, ArrayList palstMappedFields)
        {

            objLog.Debug("Getting XML data for next line item row");
            mblnDoWhile = true;
            mblnNodeFound = false;
            // A value of -1 marks a level whose loop has not been entered yet. Only then is a new
            // loop step with count='0' appended to the hierarchy, so re-entering the same loop for
            // later rows reuses the existing step.
            if (mashtLoopRowCounter[mshtDoWhileCounter] == -1)
            {
                mstrLoopHierarchy += "loop[@id='" + pobjDoWhile.LineItemId + "' and @count='0']/";
                mashtLoopRowCounter[mshtDoWhileCounter] = 0;
            }
            ///
            /// Find the index of count within by searching from the last occurrence
            /// of loop id. This is required so that a count in the previous
            /// loop hierarchies does not get replaced.
            ///
            int intNodeCountIndexInXPath = mstrLoopHierarchy.LastIndexOf("count=") + ("count='".Length);

            // Everything after the last count value is dropped and rebuilt. Any deeper loop steps
            // appended earlier are cut off here as well.
            mstrLoopHierarchy = mstrLoopHierarchy.Substring(0, intNodeCountIndexInXPath)
                                + mashtLoopRowCounter[mshtDoWhileCounter].ToString() + "']/";

            XmlNodeList objLoopFields = mobjXmlDocument.SelectNodes(mstrLoopHierarchy + "field");
            XmlNode objLoopNode = mobjXmlDocument.SelectSingleNode(mstrLoopHierarchy + "loop");

            /// If the loop doesnt have a field node, but has a child loop stil consider this row as valid
            if ((objLoopFields == null || objLoopFields.Count == 0) && objLoopNode != null)
            {
                mblnNodeFound = true;
            }

            ///
            /// Get the next row for this loop.
            ///
            if (!GetNextRow(ref pobjDataTable, pRunType, string.Empty, null))
            {
                ///
                /// If no new row is available for this loop
                /// then trim the hierarchy by removing the
                /// nested loop's hierarchy.
                /// Reset the row counter to 0
                /// Decrement the loop nesting level.
                ///
                mstrLoopHierarchy = mstrLoopHierarchy.Substring(0, mstrLoopHierarchy.LastIndexOf("loop"));
                mashtLoopRowCounter[mshtDoWhileCounter] = -1;
                mshtDoWhileCounter--;
                return false;

            }
            objLog.Debug("XML data for next line item row is read");
            return true;
        }

        public override bool GetNextRowForBapi(System.Data.DataSet objRunDataSet, RunType runType, string strDoWhile, ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            
            bool bolRowExists = false;

            int intCurRowIndex = 0;
            int intDataTableColumnsCount = 0;

            // Each Bapi read starts from level 0. Inside the loop below, the level is set to 1 for
            // every table.
            mshtDoWhileCounter = 0;

            if (objRunDataSet.Tables.Count > 0)
            {
                foreach (DataTable objDataTable in objRunDataSet.Tables)
                {
                    DataTable dtCurrentTable = objDataTable;
                    var result = from x in dtCurrentTable.Columns.Cast<DataColumn>()
                                 where x.ColumnName.StartsWith(FixedValue)
                                 select x; 

                    intDataTableColumnsCount = (intDataTableColumnsCount + objDataTable.Columns.Count);
                    mshtDoWhileCounter = 1;
                    mblnDataRead = false;

                    /// if BAPI has only fixed values then dont read the XML data
                    if (result.Count() > 0 && result.Count() == dtCurrentTable.Columns.Count)
                    {
                        intCurRowIndex = intCurRowIndex + result.Count();

                        continue;
                    }
                    
                    // intDataTableColumnsCount accumulates across tables. The comparison holds
                    // only while every table so far has been all-fixed.
                    if ((intDataTableColumnsCount >= 0) && (intDataTableColumnsCount == intCurRowIndex))
                    {
                        bolRowExists = true;
                    }
                    else
                    {
                        bolRowExists = GetNextRow(ref dtCurrentTable, runType, strDoWhile, parrMappedFields);
                    }

                    if (bolRowExists == true) 
                    {
                        mblnValueForBapi = true;
                    }

                    /// keep the structure as is
                    if (!bolRowExists && objDataTable.Rows.Count > 0)
                    {
                        /// remove the row added in the dataset
                        objDataTable.Rows.RemoveAt(objDataTable.Rows.Count - 1);
                    }

                }

            }
            else  
            {
                mblnValueForBapi = false;
            }

            if ((intDataTableColumnsCount >= 0) && (intDataTableColumnsCount == intCurRowIndex))
            {
                mblnValueForBapi = true;
            }

            // The document is loaded here if no header read has loaded it yet, so later Write and
            // Read calls have a document to work on.
            if (mobjXmlDocument == null)
            {
                PopulateXmlDocument();
            }

            // Marking the data as read makes a later header GetNextRow return false.
            mblnDataRead = true;
            objLog.Debug("Read next row from Row source : Success");
            return mblnValueForBapi;
        }

        /// <summary>
        ///     Reads a value corresponding to a field from the
        ///     Xml document.
        /// </summary>
        /// <param name="pstrCellAddress"> 
        ///     Field's name
        /// </param>
        /// <returns>
        ///     Value of the Field contained inside 
        ///     the Xml represented as a string.
        /// </returns>
        public override string Read(string pstrCellAddress)
        {
            objLog.Debug("Reading data from XML node for " + pstrCellAddress);
            string strFieldValue = string.Empty;
            XmlNodeList objXmlNodeList = null;
            XmlNode objXmlNode = null;
            string strNodeAttribute = string.Empty;

            /// For BAPI try to find element with fieldname otherwise use mappedname
            if (IsBapiShuttleFile) 
            {
                strNodeAttribute = "@fieldname";
            } else {
                strNodeAttribute = "@mappedname";
            }
            // Only nodes with fieldtype 'upload' supply a value, and when several match, the last
            // one wins. The second query also matches download fields, so the field counts as
            // found even though no value is taken from it.
            objXmlNodeList = mobjXmlDocument.SelectNodes(
                                    mstrLoopHierarchy + "field[" +
                                    strNodeAttribute + "='" + pstrCellAddress +
                                    "' and @fieldtype='upload']");
            // The cell address is inserted into the XPath literally. A name containing a single
            // quote makes the expression invalid.
            objXmlNode = mobjXmlDocument.SelectSingleNode(mstrLoopHierarchy + "field[" +
                                    strNodeAttribute + "='" + pstrCellAddress + "']");
            if (objXmlNodeList.Count != 0)
            {
                strFieldValue = objXmlNodeList[objXmlNodeList.Count - 1].InnerText;
                mblnNodeFound = true;
            }
            else if (objXmlNode != null)
            {
                mblnNodeFound = true;
            }

            return strFieldValue;
        }

        /// <summary>
        ///     Reads a value corresponding to a field from the
        ///     Xml document.
        /// </summary>
        /// <param name="pstrCellAddress"> 
        ///     Field's name
        /// </param>
        /// <param name="pobjIfCmd">If Command Associated with the same</param>
        /// <param name="pblnInnerMostLoop">Loops Of Which the Command Is Part</param>
        /// <returns>
        ///     Value of the Field contained inside 
        ///     the Xml represented as a string.
        /// </returns>
        public override string Read(string pstrCellAddress, IfCmd pobjIfCmd, bool pblnInnerMostLoop)
        {
            string strFieldValue = string.Empty;
            // This overload always matches on @fieldname, whatever the file type.
            XmlNodeList objXmlNodeList = mobjXmlDocument.SelectNodes(
             mstrLoopHierarchy + "field[@fieldname='" +
             pstrCellAddress + "' and @fieldtype='upload']");
            if (objXmlNodeList.Count != 0)
            {
                strFieldValue = objXmlNodeList[objXmlNodeList.Count - 1].InnerText;
                mblnNodeFound = true;
            }
            return strFieldValue;
        }

        /// <summary>
        ///     Writes a value to the XML document inside the current loop.
        /// </summary>
        /// <param name="pastrReadFromSAP"> 
        ///     A 2D Array containing 
        ///     col 0: Name field cell address and row number.
        /// 
        /// </param>
        /// <returns>
        ///     N/A
        /// </returns>
        public override void Write(string[,] pastrReadFromSAP, bool pblnValidate)
        {
            objLog.Debug("Writing values for 'Read from SAP' fields into XML");
            XmlNodeList objXmlNodeList = null;
            string strColAddress = string.Empty;
            string strCellValue = string.Empty;
            int intRowNumber = 0;
            string strNodeAttribute = string.Empty;
            if (IsBapiShuttleFile)
            {
                strNodeAttribute = "@fieldname";
            }
            else 
            {
                strNodeAttribute = "@mappedname";
            }
            // Length of a two-column array divided by 2 gives the row count. For example, a [5,2]
            // array has Length 10, which gives 5 rows.
            for (int intErrorNumber = 0; intErrorNumber < pastrReadFromSAP.Length / 2; intErrorNumber++)
            {
                if (!string.IsNullOrEmpty(pastrReadFromSAP[intErrorNumber, 0]))
                {
                    try
                    {
                        // Column 0 has the form "name.row". Everything before the last dot is the
                        // field name, and the number after the first dot selects which matching
                        // download node receives the value. For example, "AMOUNT.2" writes to the
                        // third AMOUNT download field.
                        strColAddress = pastrReadFromSAP[intErrorNumber, 0].Substring(0, pastrReadFromSAP[intErrorNumber, 0].LastIndexOf('.'));

                        strCellValue = pastrReadFromSAP[intErrorNumber, 1];
                        int.TryParse(pastrReadFromSAP[intErrorNumber, 0].Substring(pastrReadFromSAP[intErrorNumber, 0].IndexOf('.') + 1), out intRowNumber);

                        // If an dowhile identifier occurs twice selected all instances i.e. with "##".
                        objXmlNodeList = mobjXmlDocument.SelectNodes("//field[" + strNodeAttribute + "='" + strColAddress + "' and @fieldtype='download']");
                    
                        // An index past the matching nodes, or a malformed address, throws. This
                        // is caught below, so that entry is only logged and the remaining entries
                        // are still written.
                        objXmlNodeList[intRowNumber].InnerText = strCellValue;
                    }
                    catch(Exception ex)
                    {
                        objLog.Error("Exception occurred while writing downloaded data.",ex);
                    }
                }
            }
            // Copies the updated XML back to dsXmlDocument, so the next PopulateXmlDocument starts
            // from these values.
            dsXmlDocument = mobjXmlDocument.InnerXml;
            objLog.Debug("Downloaded data is written into XML document");
        }

        /// <summary>
        ///     Writes a value to the XML document inside the current loop.
        /// </summary>
        /// <param name="pdtDownloadTableSet"> 
        /// This is a dataset containing only tables of DataType Download from Subroutine that is sent from Write Method in Engine.cs.
        /// Each Table contains a 2d array, 
        /// this array has 2 columns and number of rows is dependent on the number instances of the same column name passed around,
        /// the Colums are
        /// Col 0 : Table Name.column address and row number.
        /// Col 1 : CellValue (the value to be passed to the document in the same instance that it was passed with in the array that represents the table).
        /// 
        /// </param>
        /// <returns>
        ///     N/A
        /// </returns>
        public override void WriteDownloadData(DataSet pdtDownloadTableSet)
        {
            objLog.Debug("Writing values for 'Read from SAP' fields into XML");
            XmlNodeList objXmlNodeList = null;
            string strColAddress = string.Empty;
            string strCellValue = string.Empty;
            int intRowNumber = -1;
            string strTableName = string.Empty;
            string strNodeAttribute = string.Empty;
            if(IsBapiShuttleFile){
                strNodeAttribute = "@fieldname";
            }else {
                strNodeAttribute = "@mappedname";
            }

            foreach (DataTable objDataTable in pdtDownloadTableSet.Tables)
            {
                intRowNumber = -1;
                strTableName = string.Empty;
                for (int intErrorNumber = 0; intErrorNumber < objDataTable.Rows.Count; intErrorNumber++)
                {
                    strColAddress = objDataTable.Rows[intErrorNumber][0].ToString();
                    // If an dowhile identifier occurs twice selected all instances i.e. with "##".
                    objXmlNodeList = mobjXmlDocument.SelectNodes(
                        "//field[" + strNodeAttribute + "='" + strColAddress + "']");

                    // The row index goes up only when the address repeats the first name seen in
                    // this table. For example, rows A, B, A, B write A and B to instance 0, then
                    // both to instance 1.
                    if (string.IsNullOrEmpty(strTableName) || strColAddress.Equals(strTableName, StringComparison.InvariantCultureIgnoreCase)) 
                    {
                        intRowNumber += 1;
                        strTableName = objDataTable.Rows[intErrorNumber][0].ToString();
                    }

                    strCellValue = objDataTable.Rows[intErrorNumber][1].ToString();
                    // No exception handling here: an index beyond the matching nodes throws out of
                    // the whole method.
                    objXmlNodeList[intRowNumber].InnerText = strCellValue;
                }
            }
            dsXmlDocument = mobjXmlDocument.InnerXml;
            objLog.Debug("Downloaded data is written into XML document");
        }

        /// <summary>
        /// Writes logs into the log file
        /// </summary>
        /// <param name="pstructLog"> Log structure
        /// </param>
        /// <returns>
        /// N/A
        /// </returns>
        public override void WriteLog(LogStructure pstructLog)
        {
            string strError = string.Empty;
            if (pstructLog.LogError == true)
            {
                // Only error entries get a prefix. Web service calls use "Err:", while other calls
                // use the configured prefix.
                strError = mblnIsWebServiceCall ? "Err:" : ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForAccess;
            }

            // A LogField element with a "run" attribute must exist, or the next line throws.
            // ExtendedLogField is optional.
            XmlNode objLogNode = mobjXmlDocument.SelectSingleNode("//LogField");

            objLogNode.Attributes["run"].Value = "true";
            objLogNode.InnerText = strError + pstructLog.LogFieldMsg;
            ///
            /// Write extended error if available
            ///
            objLogNode = mobjXmlDocument.SelectSingleNode("//ExtendedLogField");
            if (objLogNode != null)
            {
                objLogNode.InnerText = pstructLog.ExtLogFieldMsg;
            }
            dsXmlDocument = mobjXmlDocument.InnerXml;
        }

        // code added for incrementing the download field counter
        public override int GetDownloadFieldCounter(string pstrFieldName)
        {
            if (!mobjDownloadFieldCounter.ContainsKey(pstrFieldName))
            {
                mobjDownloadFieldCounter.Add(pstrFieldName,0);
            }
            // Returns the current count and then increments it. The first call for a name returns
            // 0, the next returns 1.
            return mobjDownloadFieldCounter[pstrFieldName]++;
        }

        public override void SetTableCounter(bool pblnIncrement)
        {
            objLog.Debug("Setting table counter");
            if (pblnIncrement == true)
            {
                // Bapi files use one fixed level, 1 inside a table and 0 outside, instead of
                // nesting deeper.
                if (IsBapiShuttleFile) {
                    mshtDoWhileCounter = 1;
                } else {
                    //if Xml not Bapi file then standard logic apply 
                    mshtDoWhileCounter++;
                }
            }
            else
            {
                if (IsBapiShuttleFile) {
                   mshtDoWhileCounter = 0;
                } else {
                    //if Xml not Bapi file then standard logic apply
                    mshtDoWhileCounter--;
                }
            }
        }

        /// <summary>
        /// Creates backup of the fields used to track loop nesting level, 
        /// row numbers and loop hierarchy
        /// Sets the fields to be used for 'Read From SAP' command, depending upon the identifier
        /// </summary>
        /// <param name="pblnCreateBackup">
        /// For True - Create backup
        /// For False - Restore from backup
        /// </param>
        /// <returns>
        /// N/A
        /// </returns>
        public override void SetControlData(bool pblnCreateBackup)
        {
            if (pblnCreateBackup)
            {
                mstructBackup.DoWhileCounter = mshtDoWhileCounter;
                // The clone keeps the saved counters independent of the changes made below. On
                // restore, that saved array itself becomes the live array.
                mstructBackup.LoopRowCounter = (short[])mashtLoopRowCounter.Clone();
                mstructBackup.LoopHierarchy = mstrLoopHierarchy;
                ///Only row counter 0 is required for Ifcmd operation so no need to set remaining counters to '-1'
                mashtLoopRowCounter[0] = mstructBackup.LoopRowCounter[0];
                // The bound of 10 matches the array size created in PopulateXmlDocument.
                for (short shtCount = 1; shtCount < 10; shtCount++)
                {
                    mashtLoopRowCounter[shtCount] = -1;
                }
                mstrLoopHierarchy = "/shuttlefile/";
                mshtDoWhileCounter = 0;
            }
            else
            {
                mshtDoWhileCounter = mstructBackup.DoWhileCounter;
                mashtLoopRowCounter = mstructBackup.LoopRowCounter;
                mstrLoopHierarchy = mstructBackup.LoopHierarchy;
            }
        }


        public override bool GetLoopInfoforCategory(string loopHeaderData, string loopingRows, string multiLoopInfo, ref int rowstart, string strJoinKeyHeaderRow, int maxDownloadCountForXML, string xmlLoopInfo)
        {
            /// select loop element at the specified loop index from the XML.
            /// If the loop hierarchy is recognized in the document then return
            /// true else false.

            XmlNode loopNode = mobjXmlDocument.SelectSingleNode("//loop[@id='" +
                                                                xmlLoopInfo + "' and @count='" +
                                                                rowstart + "']");

            /// If current loop does not exist then
            /// if user wants only fixed no of loops 
            /// then create a temp element at at the current index
            /// and since this loop does not have any field data associated it will be ignored during download.
            /// If user wants to create dynamic no of loops depending upon number of children nodes choosen
            /// do not create temp element but just return false signifying end of loop.
            if (loopNode == null)
            {
                // A nonzero maximum caps the number of loop rows. With a maximum of 0, clones keep
                // being created, so the caller must stop in some other way.
                if (maxDownloadCountForXML != 0 && rowstart >= maxDownloadCountForXML)
                    return false;

                // Requires the element at rowstart-1 to exist. With rowstart 0 and no matching
                // loop, the clone call fails on null.
                XmlNode prevLoopElement = mobjXmlDocument.SelectSingleNode(
                                                        "//loop[@id='" + xmlLoopInfo +
                                                        "' and @count='" + (rowstart - 1) + "']");

                loopNode = prevLoopElement.CloneNode(true);
                loopNode.Attributes["count"].Value = rowstart.ToString();
                
                foreach (XmlNode temploopNode in loopNode.ChildNodes)
                {
                    // Clears every direct child, so the clone keeps its structure without the
                    // previous row's values. Text inside nested children is cleared along with
                    // them.
                    temploopNode.InnerText = string.Empty;
                }
                // Inserting right after the previous element keeps the loop rows in count order.
                // The clone is inserted under the same parent as prevLoopElement.
                prevLoopElement.ParentNode.InsertAfter(loopNode, prevLoopElement);

                ///  to insert new element after previous element.
                ///  Thus ensuring that the loop is coming in the right order in the downloaded shuttle file.
            }
            return (loopNode != null);
        }

        public override bool DatasourceExists()
        {
            /// Always true as no validation is to be done
            /// for the xml
            return true;
        }


        public override void OpenDatasource()
        {
            /// Data souce need not be opened
            /// data is read into an in memory DOM
        }

        public override void LaunchApplication(string pstrFileName)
        {
            /// Applications need not be Launched
            /// This operation is performed by
            /// the Office Application in Office file
            /// Sources
        }

        public override bool RowsourceExists(string pstrTableName)
        {
            //As there is no Sheet therfore no need to check for its existence.
            return true;
        }

        public override bool RowsourceNamingCheck()
        {
            return true;
        }

        public override bool CheckExtension()
        {
            return true;
        }

        public override bool FieldExists(string pstrFieldname, string pstrTableName)
        {
            /// Always return true throwing no exception
            /// as a check does not needs to be performed.
            return true;
        }

        public override void GeneratePreview(DataGridView pdgvPreview, bool blnIsUntitled)
        {
        }

        public override void SavePreview(string pstrFileName, string pstrSheetName, DataGridView pDGV)
        {
        }
        public override bool IsFirstTransaction()
        {
            /// if the file is xml then every transaction is the first
            /// and should be opened in a different directory
            return true;
        }

        public override void Close(bool pblnCloseApplicationinEnd)
        {
            /// Balnk implementation as the file need not be closed.
            return;
        }

        public override void Validate(ref LogStructure pobjLogStruct)
        {
            /// Blank Implementation as XML files do not need to be validated
            /// no macros are to be created for XML Files with out Macros
        }

        public override string[] GetTableList()
        {
            return null;
        }

        /// <summary>
        /// Do nothing since there is no Read From SAP in a shuttle that had Xml as Datasource Type. 
        /// </summary>
        /// <param name="pstrColAddress"></param>
        /// <param name="pstrNameField"></param>
        /// <param name="pstrDescField"></param>
        public override void WriteReadFromSAPHeader(string pstrColAddress, string pstrNameField, string pstrDescField)
        {

        }

        public override long GetCurrentRowNumber()
        {
            return (0);
        }

        /// <summary>
        /// For every download, this method gets called by Engine to write the downloaded value into the Xml
        /// </summary>
        /// <param name="xmlLoopInfo">The loop id (empty if it is header or no loop)</param>
        /// <param name="lineItemCounter">The 0-based count of the loop</param>
        /// <param name="fieldName">Download field name</param>
        /// <param name="value">The downloaded value</param>
        /// <example>WriteDownloadData("TRAN", 3, "INVOICE_LIST-INVOICEDOCNUMBER", "#INV0001")</example>
        internal void WriteDownloadData(string xmlLoopInfo, int lineItemCounter, string fieldName, string value)
        {
            // Both the loop and the field are optional. When either is missing, the value is
            // silently dropped.
            XmlNode loopNode = mobjXmlDocument.SelectSingleNode("//loop[@id='" +
                                                               xmlLoopInfo + "' and @count='" +
                                                               lineItemCounter + "']");
            if (loopNode != null)
            {
                XmlNode fieldNode = loopNode.SelectSingleNode("field[@fieldname='" + fieldName + "']");
                if (fieldNode != null)
                {
                    fieldNode.InnerText = value;
                }
            }
        }

        /// <summary>
        /// Creates a new XML document object and populates it with values from data source
        /// </summary>
        /// <returns>
        /// N/A
        /// </returns>        
        private void PopulateXmlDocument()
        {
            mobjXmlDocument = new XmlDocument();
            // With no resolver, external entities and DTD references in the input are not fetched.
            mobjXmlDocument.XmlResolver = null;
            mobjXmlDocument.LoadXml(dsXmlDocument);

            /// Reset the hierarchy and loop row counters
            mstrLoopHierarchy = "/shuttlefile/";

            // Nesting depth is limited to 10 levels. A deeper loop goes past the array bounds.
            mashtLoopRowCounter = new short[10];
            mshtDoWhileCounter = 0;

            for (short intLoopCount = 0; intLoopCount < 10; intLoopCount++)
            {
                mashtLoopRowCounter[intLoopCount] = -1;
            }
            // Level 0 starts at row 0 as the header. The other levels start at -1, meaning not yet
            // entered.
            mashtLoopRowCounter[mshtDoWhileCounter] = 0;

            // set this variable to un-lock upload read.
            mblnDataRead = true;
            // Clears the found flag so that only nodes matched in the next reads count.
            mblnNodeFound = false;
        }
    }
}
