/*
 * Finds the spreadsheet columns that a BAPI command's mapped fields occupy, gives the Excel data
 * source read and write handlers, fills the date and decimal format lookup tables, and asks a
 * Ralnedor event for run, tracking and evaluation answers. The single-sheet method returns the
 * name of the column just past the highest mapped column. The multi-sheet method returns the
 * highest column per sheet, using EnterDataInDict as its accumulator. Both Init methods write the
 * same DateSAPHashValues and DecimalSAPHashValues fields, so whichever runs last decides the
 * formats. Each Ralnedor method builds one-row in and out DataTables, invokes the event and reads
 * its answer from row 0.
 */
namespace ShuttleEngine.ShuttleFile
{
    #region Namespaces

    using log4net;
    using DalbeTia;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Data;
    using Talberen.GuiScriptingInterface;
    using System.Windows.Forms;
    using System.Linq;

    using ShuttleEngine.AppOptions;
    using ShuttleEngine.CommandManager;
    using ShuttleEngine.DataSources;
    using ShuttleEngine.UtilityFiles;
    using static ShuttleEngine.UtilityFiles.RalnedorEvents;

    #endregion

    #region TxScript
    /// <summary>
    /// Contains the controlling code of the main engine of ShuttleEngine.Classic
    /// </summary>
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region Private Methods
        /// <summary>
        /// Gets the next Mappable Column to be used 
        /// </summary>
        /// <param name="pstrHeaderSheet">Name of the Header Sheet.</param>
        /// <returns>Next Mappable Column.</returns>
        private string GetNextMappableColumnForBapi(string pstrHeaderSheet)
        {
            string strReturnValue = string.Empty;
            string strField = string.Empty;
            // Running maximum of every column number seen. It starts at 0, so if nothing is mapped
            // the result is the name of column 1.
            short iMappedCol = 0;
            short iNextMapped = 0;
            IEnumerable<Category> objCategoryCollection = null;
            BapiCommand obj = null;
            Bapi objBapi = null;
            LogCol objLogCol = null;
            WarningLogCol objWarningLogCol = null;
            try
            {
                // The lookup uses IndexOf with a new, empty instance, so a match depends on how
                // LogCol defines equality. Only the first matching command is used.
                int index = _commandList.IndexOf(new LogCol());
                if (index > -1)
                {
                    //If any LogCol exist
                    objLogCol = _commandList[index] as LogCol;
                    strField = objLogCol.ColName;
                    // ColName holds a cell reference, and only its column part is kept before it
                    // is turned into a number.
                    strField = ExcelUtils.GetColumnNameFromCell(strField);
                    // When the spreadsheet option is on and the file is .xlsx, the SSG helpers do
                    // the name and number conversion; otherwise the plain helpers do. The method
                    // repeats this same test at every conversion, so both directions always use
                    // the same numbering.
                    if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                    { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                    else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                    if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                }
                index = _commandList.IndexOf(new WarningLogCol());
                if (index > -1)
                {
                    //If any Warning LogCol exist
                    objWarningLogCol = _commandList[index] as WarningLogCol;
                    // The warning log column only counts toward the maximum while it is active,
                    // unlike the log column above, which counts whenever it is present.
                    if (objWarningLogCol.Active)
                    {
                        strField = objWarningLogCol.ColName;
                        strField = ExcelUtils.GetColumnNameFromCell(strField);
                        if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                        { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                        else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                        if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                    }
                }

                // A Bapi object in the command list is used directly. Only when there is none is
                // the first BapiCommand's text deserialized into one.
                index = _commandList.IndexOf(new Bapi());
                if (index > -1)
                {
                    objBapi = _commandList[index] as Bapi;
                }
                else
                {
                    index = _commandList.IndexOf(new BapiCommand());
                    if (index > -1)
                    {
                        obj = _commandList[index] as BapiCommand;
                        objBapi = Controller.DeserializeToObject(obj.Text) as Bapi;
                    }
                }

                // The command list must hold a Bapi or a BapiCommand that deserializes to a Bapi.
                // Otherwise objBapi is still null here and this call throws.
                objCategoryCollection = objBapi.GetStructureCategory();
                foreach (var category in objCategoryCollection)
                {
                    foreach (var structure in category.Structure)
                    {
                        // A field counts only when Enable, Selected and EnableDisable are all true
                        // and its mapping type matches UPLOADFROMDS, compared without regard to
                        // case.
                        var list = structure.Fields.Where(x => x.Enable
                            && x.Selected
                            && x.EnableDisable
                            && x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        if (list.Count() > 0)
                        {
                            foreach (var field in list)
                            {
                                strField = field.FieldValue;

                                // With a header sheet given, FieldValue is expected as sheet:cell.
                                // A value that does not split into exactly two parts goes on as it
                                // stands, without the cell-to-column step.
                                if (string.IsNullOrEmpty(pstrHeaderSheet) == false)
                                {
                                    // If Multisheet flow.
                                    string[] strFieldValue = strField.Split(":".ToCharArray());

                                    // Check Loop Limited to any sheet is there or not. If not then ignore it.

                                    if (strFieldValue != null && strFieldValue.Length == 2)
                                    {
                                        // If loop Limited to only any worksheet then check for current sheet.
                                        // If current sheet is the Headersheet then only update Max Mapped Column for DataSource. Else skip.
                                        if (pstrHeaderSheet.Equals(strFieldValue[0], StringComparison.InvariantCultureIgnoreCase) == false)
                                        {
                                            continue;
                                        }
                                        // For example, with header sheet "Header" and FieldValue
                                        // "header:B4", the sheet names match without regard to
                                        // case, so "B4" is reduced to column B. A field on
                                        // "Items:B4" would have been skipped.
                                        strField = ExcelUtils.GetColumnNameFromCell(strFieldValue[1]);
                                    }
                                }
                                else
                                {
                                    // With no header sheet, the whole FieldValue is read as a
                                    // single cell reference, and any sheet prefix is not split
                                    // off.
                                    strField = ExcelUtils.GetColumnNameFromCell(strField);
                                }


                                if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                                else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                                if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                            }
                        }

                        // Fields read back from SAP are counted the same way as upload fields.
                        // Their columns therefore also lie before the returned column.
                        var listReadFromSap = structure.Fields.Where(x => x.Enable
                            && x.Selected
                            && x.EnableDisable
                            && x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        if (listReadFromSap.Count() > 0)
                        {
                            foreach (var field in listReadFromSap)
                            {
                                strField = field.FieldValue;

                                if (string.IsNullOrEmpty(pstrHeaderSheet) == false)
                                {
                                    // If Multisheet flow.
                                    string[] strFieldValue = strField.Split(":".ToCharArray());

                                    // Check Loop Limited to any sheet is there or not. If not then ignore it.

                                    if (strFieldValue != null && strFieldValue.Length == 2)
                                    {
                                        // If loop Limited to only any worksheet then check for current sheet.
                                        // If current sheet is the Headersheet then only update Max Mapped Column for DataSource. Else skip.
                                        if (pstrHeaderSheet.Equals(strFieldValue[0], StringComparison.InvariantCultureIgnoreCase) == false)
                                        {
                                            continue;
                                        }
                                        strField = ExcelUtils.GetColumnNameFromCell(strFieldValue[1]);
                                    }
                                }
                                else
                                {
                                    strField = ExcelUtils.GetColumnNameFromCell(strField);
                                }


                                if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                                else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                                if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                            }
                        }
                    }
                }

                // Table categories add a loop header column to the structure rules above. Their
                // fields then go through the same filters.
                objCategoryCollection = objBapi.GetTableCategories();
                foreach (var category in objCategoryCollection)
                {
                    if (string.IsNullOrEmpty(category.LoopHeaderData) == false)
                    {
                        // LoopHeaderData is split on commas, and its second part is taken as a
                        // column name directly, with no cell reduction and no sheet check. The
                        // value needs at least one comma, or the index [1] throws.
                        if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                        { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(category.LoopHeaderData.Split(new char[] { ',' })[1])); }
                        else { iNextMapped = ExcelUtils.GetColumnNumber(category.LoopHeaderData.Split(new char[] { ',' })[1]); }
                        if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                    }

                    // Each table's fields are filtered and converted exactly as the structure
                    // fields were.
                    foreach (var table in category.Table)
                    {

                        var list = table.Fields.Where(x => x.Enable
                            && x.Selected
                            && x.EnableDisable
                            && x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        if (list.Count() > 0)
                        {
                            foreach (var field in list)
                            {
                                strField = field.FieldValue;

                                if (string.IsNullOrEmpty(pstrHeaderSheet) == false)
                                {
                                    // If Multisheet flow.
                                    string[] strFieldValue = strField.Split(":".ToCharArray());

                                    // Check Loop Limited to any sheet is there or not. If not then ignore it.

                                    if (strFieldValue != null && strFieldValue.Length == 2)
                                    {
                                        // If loop Limited to only any worksheet then check for current sheet.
                                        // If current sheet is the Headersheet then only update Max Mapped Column for DataSource. Else skip.
                                        if (pstrHeaderSheet.Equals(strFieldValue[0], StringComparison.InvariantCultureIgnoreCase) == false)
                                        {
                                            continue;
                                        }
                                        strField = ExcelUtils.GetColumnNameFromCell(strFieldValue[1]);
                                    }
                                }
                                else
                                {
                                    strField = ExcelUtils.GetColumnNameFromCell(strField);
                                }


                                if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                                else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                                if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                            }
                        }

                        var listReadFromSap = table.Fields.Where(x => x.Enable
                                && x.Selected
                                && x.EnableDisable
                                && x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase));

                        if (listReadFromSap.Count() > 0)
                        {
                            foreach (var field in listReadFromSap)
                            {
                                strField = field.FieldValue;

                                if (string.IsNullOrEmpty(pstrHeaderSheet) == false)
                                {
                                    // If Multisheet flow.
                                    string[] strFieldValue = strField.Split(":".ToCharArray());

                                    // Check Loop Limited to any sheet is there or not. If not then ignore it.

                                    if (strFieldValue != null && strFieldValue.Length == 2)
                                    {
                                        // If loop Limited to only any worksheet then check for current sheet.
                                        // If current sheet is the Headersheet then only update Max Mapped Column for DataSource. Else skip.
                                        if (pstrHeaderSheet.Equals(strFieldValue[0], StringComparison.InvariantCultureIgnoreCase) == false)
                                        {
                                            continue;
                                        }
                                        strField = ExcelUtils.GetColumnNameFromCell(strFieldValue[1]);
                                    }
                                }
                                else
                                {
                                    strField = ExcelUtils.GetColumnNameFromCell(strField);
                                }


                                if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                { iNextMapped = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(strField)); }
                                else { iNextMapped = ExcelUtils.GetColumnNumber(strField); }

                                if (iNextMapped > iMappedCol) { iMappedCol = iNextMapped; }
                            }
                        }
                    }
                }
                // The result is one past the highest mapped column. For example, if the mapped
                // fields give 3, 5 and 4, the maximum is 5 and the name returned is the one for
                // column 6.
                iMappedCol++;
                // The same xlsx test chooses the name helper, so number and name use matching
                // schemes. GetColumnName takes its argument by ref.
                if (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                { strReturnValue = ExcelUtils.GetColumnNameForSSG(iMappedCol); }
                else { strReturnValue = ExcelUtils.GetColumnName(ref iMappedCol); }
            }
            finally
            {
                // There is no catch, so any exception from the lookups or conversions reaches the
                // caller; the finally only drops the local references.
                objCategoryCollection = null;
                objBapi = null;
                obj = null;
            }
            return strReturnValue;
        }

        /// <summary>
        /// Gets the next mapable column for multiple sheet bapi.
        /// 1. Description : Used to find out next mapable column number in both sheet.
        /// </summary>
        /// <returns>Dictionary containing sheetname:columnnumberIndex of Last Mapped Column.</returns>
        private Dictionary<string, short> GetNextMapableColumnForMultipleSheetBapi()
        {
            objLog.Debug("Get Next Mappable Columns for Multiple Sheet for Bapi.");

            IEnumerable<Category> objCategoryCollection = null;
            BapiCommand obj = null;
            Bapi objBapi = null;
            LogCol objLogCol = null;
            string strSplitter = ":";
            // Sheets are added as keys the first time a sheet:cell value names them. A sheet with
            // no mapped field never appears.
            Dictionary<string, short> dictReturnValue = new Dictionary<string, short>();
            // The xlsx test is computed once here and passed to every EnterDataInDict call,
            // instead of being repeated as in the single-sheet method.
            bool blnXlsx = (ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet && _datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase));
            try
            {
                int index = _commandList.IndexOf(new LogCol());
                if (index > -1)
                {
                    //If any LogCol exist
                    objLogCol = _commandList[index] as LogCol;
                    // The log column only counts if its ColName has the sheet:cell form, because
                    // EnterDataInDict ignores other values. Unlike the single-sheet method, no
                    // warning log column is considered here.
                    dictReturnValue = EnterDataInDict(dictReturnValue, objLogCol.ColName, blnXlsx);
                }

                // The Bapi lookup is the same as in GetNextMappableColumnForBapi, with the same
                // need for a Bapi or BapiCommand to be present.
                index = _commandList.IndexOf(new Bapi());
                if (index > -1)
                {
                    objBapi = _commandList[index] as Bapi;
                }
                else
                {
                    index = _commandList.IndexOf(new BapiCommand());
                    if (index > -1)
                    {
                        obj = _commandList[index] as BapiCommand;
                        objBapi = Controller.DeserializeToObject(obj.Text) as Bapi;
                    }
                }

                objCategoryCollection = objBapi.GetStructureCategory();
                foreach (var category in objCategoryCollection)
                {
                    foreach (var structure in category.Structure)
                    {
                        // Upload and read-from-SAP fields go through one filter here. There is no
                        // header-sheet check, so every sheet a field names gets its own maximum.
                        var list = structure.Fields.Where(x => x.Enable
                            && x.Selected
                            && x.EnableDisable
                            && (x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase)
                            || x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)));

                        if (list.Count() > 0)
                        {
                            foreach (var field in list)
                            {
                                dictReturnValue = EnterDataInDict(dictReturnValue, field.FieldValue, blnXlsx);
                            }
                        }
                    }
                }

                objCategoryCollection = objBapi.GetTableCategories();
                foreach (var category in objCategoryCollection)
                {
                    // For a table category with MultiLoopInfo, the text is parsed by a DoWhileCmd.
                    // Both the current and the parent sheet/column it names are recorded as
                    // mapped.
                    if (string.IsNullOrEmpty(category.MultiLoopInfo) == false)
                    {
                        DoWhileCmd objDoWhileCmd = new DoWhileCmd();
                        objDoWhileCmd.Parse(category.MultiLoopInfo, 0, 0);
                        // The names are joined with the same ":" splitter so that EnterDataInDict
                        // can split them back into sheet and column.
                        dictReturnValue = EnterDataInDict(dictReturnValue, objDoWhileCmd.CurrentSheetName + strSplitter + objDoWhileCmd.CurrentColumnName, blnXlsx);
                        dictReturnValue = EnterDataInDict(dictReturnValue, objDoWhileCmd.ParentSheetName + strSplitter + objDoWhileCmd.ParentColumName, blnXlsx);
                    }

                    foreach (var table in category.Table)
                    {

                        var list = table.Fields.Where(x => x.Enable
                            && x.Selected
                            && x.EnableDisable
                         && (x.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase)
                            || x.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)));

                        if (list.Count() > 0)
                        {
                            foreach (Fields field in list)
                            {
                                dictReturnValue = EnterDataInDict(dictReturnValue, field.FieldValue, blnXlsx);
                            }
                        }
                    }
                }
            }
            finally
            {
                objCategoryCollection = null;
                objBapi = null;
                obj = null;
            }
            objLog.Debug("Get Next Mappable Columns for Multiple Sheet for Bapi.");

            // Unlike the single-sheet method, the values are the highest mapped column numbers
            // themselves, not the next free column.
            return dictReturnValue;
        }

        /// <summary>
        /// 1. Description : To Enter Values in MappedColumn Dictionary.
        /// </summary>
        /// <param name="pdictMappedCol">Dictionary containing Sheetname:ColumnNumberIndex.</param>
        /// <param name="pstrMappedCol">Field containing Sheetname:ColumnName</param>
        /// <returns>Modified Dictionary</returns>
        private Dictionary<string, short> EnterDataInDict(Dictionary<string, short> pdictMappedCol, string pstrMappedCol, bool pblnXlsx)
        {
            objLog.Debug("Filling Dictionary for Mappable Columns for Multiple Sheet.");
            string strSplitter = ":";
            // The value must split on ":" into exactly two parts, and the dictionary must not be
            // null. Any other input leaves the dictionary unchanged, and no exception is raised.
            string[] strFieldValue = pstrMappedCol.Split(strSplitter.ToCharArray());
            if (strFieldValue != null && strFieldValue.Length == 2 && pdictMappedCol != null)
            {
                // A new sheet starts at 0 so that the comparison below has a value. Keys use the
                // dictionary's default comparer, so sheet names differing only in case become
                // separate entries.
                if (!pdictMappedCol.ContainsKey(strFieldValue[0]))
                {
                    pdictMappedCol.Add(strFieldValue[0], (short)0);
                }

                short iMappedCol = 0;

                if (pblnXlsx)
                {
                    // The cell part is reduced to its column and converted with the helper chosen
                    // by pblnXlsx, then narrowed to a short.
                    iMappedCol = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(ExcelUtils.GetColumnNameFromCell(strFieldValue[1])));
                }
                else
                {
                    iMappedCol = Convert.ToInt16(ExcelUtils.GetColumnNumber(ExcelUtils.GetColumnNameFromCell(strFieldValue[1])));
                }

                // Keeps the highest column per sheet. For example, "Sheet2:D7" and then
                // "Sheet2:B3" leave Sheet2 at 4, because 2 is not greater than 4.
                if (iMappedCol > pdictMappedCol[strFieldValue[0]]) { pdictMappedCol[strFieldValue[0]] = iMappedCol; }
            }
            objLog.Debug("Filling Dictionary for Mappable Columns for Multiple Sheet. : Success");
            // The same dictionary instance passed in is changed in place and returned, so callers
            // may reassign it or ignore the return value.
            return pdictMappedCol;
        }

        /// <summary>
        /// Event Handler to Write to Active Excel Cell
        /// </summary>
        /// <param name="pstrCellAddress"></param>
        /// <param name="pstrValue"></param>
        private void TxScript_WriteExcelValue(string pstrCellAddress, string pstrValue)
        {
            // A write goes through only when the data source is an ExcelDataSource; for any other
            // source, or none, the call does nothing.
            if (this._datasource != null && this._datasource is ExcelDataSource)
                (this._datasource as IDataSourceManager).WriteCell(pstrCellAddress, pstrValue);
        }

        /// <summary>
        /// Event Handler to Read Active Excel Cell
        /// </summary>
        /// <param name="strCellAddress"></param>
        private string TxScript_GetExcelValue(string strCellAddress)
        {
            string strCellValue = String.Empty;
            // A read returns the empty string unless the data source is an ExcelDataSource.
            if (this._datasource != null && this._datasource is ExcelDataSource)
                strCellValue = (this._datasource as IDataSourceManager).ReadCell(strCellAddress);

            return strCellValue;
        }

        /// <summary>
        /// Hash Tables initialized for SAP Date/Decimal Formats
        /// </summary>
        private void InitSapDateDecimalHashTables()
        {
            // Hash table with date format. 
            DateSAPHashValues = new Dictionary<string, string>();
            // Both tables are replaced with new dictionaries, so entries from an earlier
            // InitWFMDateDecimalHashTables call are dropped.
            DecimalSAPHashValues = new Dictionary<string, string[]>();

            // Keys are single characters, and each value is a .NET custom date format string. Keys
            // A, B and C all map to yyyy/MM/dd.
            DateSAPHashValues.Add("1", "dd.MM.yyyy");
            DateSAPHashValues.Add("2", "MM/dd/yyyy");
            DateSAPHashValues.Add("3", "MM-dd-yyyy");
            DateSAPHashValues.Add("4", "yyyy.MM.dd");
            DateSAPHashValues.Add("5", "yyyy/MM/dd");
            DateSAPHashValues.Add("6", "yyyy-MM-dd");
            DateSAPHashValues.Add("7", "yy.MM.dd");
            DateSAPHashValues.Add("8", "yy/MM/dd");
            DateSAPHashValues.Add("9", "yy-MM-dd");
            DateSAPHashValues.Add("A", "yyyy/MM/dd");
            DateSAPHashValues.Add("B", "yyyy/MM/dd");
            DateSAPHashValues.Add("C", "yyyy/MM/dd");

            // Hash table with decimal format
            DecimalSAPHashValues.Add(string.Empty, new string[] { ",", "." });
            // Each decimal entry holds two separator strings. X holds the default pair in reverse
            // order, and Y pairs a comma with a space.
            DecimalSAPHashValues.Add("X", new string[] { ".", "," });
            DecimalSAPHashValues.Add("Y", new string[] { ",", " " });
        }

        /// <summary>
        /// Hash Tables initialized for WinFormat Date/Decimal Formats
        /// </summary>
        private void InitWFMDateDecimalHashTables()
        {
            // This method writes the same two fields as InitSapDateDecimalHashTables, but keys the
            // date table by descriptive format labels instead of single characters.
            DateSAPHashValues = new Dictionary<string, string>();
            DecimalSAPHashValues = new Dictionary<string, string[]>();

            DateSAPHashValues.Add("DD.MM.YYYY", "dd.MM.yyyy");
            DateSAPHashValues.Add("MM/DD/YYYY", "MM/dd/yyyy");
            DateSAPHashValues.Add("MM-DD-YYYY", "MM-dd-yyyy");
            DateSAPHashValues.Add("YYYY.MM.DD", "yyyy.MM.dd");
            DateSAPHashValues.Add("YYYY/MM/DD", "yyyy/MM/dd");
            DateSAPHashValues.Add("YYYY-MM-DD", "yyyy-MM-dd");
            // Lookups must use these label strings exactly, padding spaces included. Several
            // labels map to the same .NET format string.
            DateSAPHashValues.Add("GYY.MM.DD     (Japanese Date", "yy.MM.dd");
            DateSAPHashValues.Add("GYY/MM/DD     (Japanese Date", "yy/MM/dd");
            DateSAPHashValues.Add("GYY-MM-DD     (Japanese Date", "yy-MM-dd");
            DateSAPHashValues.Add("YYYY/MM/DD   (Islamic Date 1", "yyyy/MM/dd");
            DateSAPHashValues.Add("YYYY/MM/DD   (Islamic Date 2", "yyyy/MM/dd");
            DateSAPHashValues.Add("YYYY/MM/DD   (Iranian Date)", "yyyy/MM/dd");

            // The decimal table is the same as the one in InitSapDateDecimalHashTables.
            DecimalSAPHashValues.Add(string.Empty, new string[] { ",", "." });
            DecimalSAPHashValues.Add("X", new string[] { ".", "," });
            DecimalSAPHashValues.Add("Y", new string[] { ",", " " });
        }


        /// <summary>
        /// Sends Table to Ralnedor with parameter to check if user can Run Scripts. If returned with value as true Script will run.
        /// </summary>
        /// <returns></returns>
        private bool ExecuteEhuttleEventForRun(ref bool pblnCheckinAtEnd, ref long plngralneDorRowLimit, ref bool pblnCloseWorkbook)
        {
            //Update Status in UI
            OnRunStatus(this, new StatusMessageEventArgs(ShuttleEngine.Resource.ShuttleResource.IDS_ValidateUserForRun));

            //DataTable for sending data to Trigger. Its input parameters of trigger.
            DataTable dtblInParameters = new DataTable();
            // Column types come from Type.GetType with type names, which gives the same types as
            // typeof for these core types.
            dtblInParameters.Columns.Add(new DataColumn("ExecuteAction", Type.GetType("System.Int32")));
            dtblInParameters.Columns.Add(new DataColumn("SapSystemName", Type.GetType("System.String")));
            dtblInParameters.Columns.Add(new DataColumn("SapClient", Type.GetType("System.String")));
            dtblInParameters.Columns.Add(new DataColumn("CanRunOnProduction", Type.GetType("System.Boolean")));
            dtblInParameters.Columns.Add(new DataColumn("XL_CheckedOut", Type.GetType("System.Boolean")));
            dtblInParameters.Columns.Add(new DataColumn("ValidateRun", Type.GetType("System.Boolean")));
            dtblInParameters.Columns.Add(new DataColumn("IsScheduleRun", Type.GetType("System.Boolean")));

            DataRow drnInParameters = dtblInParameters.NewRow();
            // The row sends the connected SAP system name and client, along with the
            // _validateRunData flag.
            drnInParameters["ExecuteAction"] = 3;    // Check for Run.
            drnInParameters["SapSystemName"] = this.mobjSapSystem.Connector.SystemName;
            drnInParameters["SapClient"] = this.mobjSapSystem.Connector.Client;
            // CanRunOnProduction is always sent as false and XL_CheckedOut as true; neither
            // depends on any state.
            drnInParameters["CanRunOnProduction"] = false;
            drnInParameters["XL_CheckedOut"] = true;
            drnInParameters["ValidateRun"] = _validateRunData;
            // IsScheduleRun is true for every command-line action other than Run, including when
            // no Run action was given.
            drnInParameters["IsScheduleRun"] = CommandLineParameterHandler.CommandCall_Action == CommandLineParameterHandler.ActionOnFile.Run ? false : true;
            dtblInParameters.Rows.Add(drnInParameters);

            //DataTable for getting retun value from Trigger. 
            DataTable dtblOutParameters = new DataTable();
            // The output table's columns are the answers the run check reads back after the event
            // is invoked.
            dtblOutParameters.Columns.Add(new DataColumn("ReturnValue", Type.GetType("System.Boolean")));
            dtblOutParameters.Columns.Add(new DataColumn("Error", Type.GetType("System.String")));
            dtblOutParameters.Columns.Add(new DataColumn("TransactionPerJob", Type.GetType("System.Int64")));
            dtblOutParameters.Columns.Add(new DataColumn("XL_CheckinAtEnd", Type.GetType("System.Boolean")));
            dtblOutParameters.Columns.Add(new DataColumn("CloseWorkbook", Type.GetType("System.Boolean")));

            DataRow drnOutParameters = dtblOutParameters.NewRow();
            // The defaults mean that if nothing changes the out row, ReturnValue stays false and
            // the run is refused.
            drnOutParameters["ReturnValue"] = false;
            drnOutParameters["Error"] = string.Empty;
            drnOutParameters["TransactionPerJob"] = 0;
            drnOutParameters["XL_CheckinAtEnd"] = false;
            drnOutParameters["CloseWorkbook"] = false;
            dtblOutParameters.Rows.Add(drnOutParameters);

            // Passing both table for invoking Trigger.
            RalneDorEventArgs ralneDorArgs = new RalneDorEventArgs(dtblInParameters, dtblOutParameters);
            // Both tables travel in the args object, and after the call the answer is read from
            // ralneDorArgs.OutTable, not from the local table.
            dl.Invoke(RalnedorEventType.Run, ralneDorArgs);

            // The value is turned into a string and parsed, so it must read as "True" or "False";
            // other text makes Convert.ToBoolean throw.
            bool blnReturnValue = Convert.ToBoolean(ralneDorArgs.OutTable.Rows[0]["ReturnValue"].ToString());
            if (blnReturnValue == true)
            {
                // The ref outputs are only written when the run is allowed. On refusal the caller
                // keeps whatever values it passed in.
                pblnCheckinAtEnd = Convert.ToBoolean(ralneDorArgs.OutTable.Rows[0]["XL_CheckinAtEnd"].ToString());
                // TransactionPerJob is read as a 64-bit count into plngralneDorRowLimit; if
                // untouched it is 0.
                plngralneDorRowLimit = Convert.ToInt64(ralneDorArgs.OutTable.Rows[0]["TransactionPerJob"].ToString());
                pblnCloseWorkbook = Convert.ToBoolean(ralneDorArgs.OutTable.Rows[0]["CloseWorkbook"].ToString());
            }

            return blnReturnValue;
        }

        /// <summary>
        /// Sends Table to Ralnedor with the SAP system and client to check if the run is to be tracked.
        /// </summary>
        /// <returns></returns>
        private bool ExecuteEhuttleEventForTrack()
        {
            //Update Status in UI
            OnRunStatus(this, new StatusMessageEventArgs(ShuttleEngine.Resource.ShuttleResource.IDS_ValidateUserForRun));

            //DataTable for sending data to Trigger. Its input parameters of trigger.
            DataTable dtblInParameters = new DataTable();
            // The tracking check sends only the SAP system name and client, and shows the same
            // status message as the run check.
            dtblInParameters.Columns.Add(new DataColumn("SapSystemName", Type.GetType("System.String")));
            dtblInParameters.Columns.Add(new DataColumn("SapClient", Type.GetType("System.String")));
            DataRow drnInParameters = dtblInParameters.NewRow();
            drnInParameters["SapSystemName"] = this.mobjSapSystem.Connector.SystemName;
            drnInParameters["SapClient"] = this.mobjSapSystem.Connector.Client;
            dtblInParameters.Rows.Add(drnInParameters);

            //DataTable for getting retun value from Trigger. 
            DataTable dtblOutParameters = new DataTable();
            dtblOutParameters.Columns.Add(new DataColumn("ReturnValue", Type.GetType("System.Boolean")));
            DataRow drnOutParameters = dtblOutParameters.NewRow();
            // The default false means the run is not tracked unless the answer sets ReturnValue.
            drnOutParameters["ReturnValue"] = false;
            dtblOutParameters.Rows.Add(drnOutParameters);

            // Passing both table for invoking Trigger.
            RalneDorEventArgs ralneDorArgs = new RalneDorEventArgs(dtblInParameters, dtblOutParameters);
            // The answer is read from the args' OutTable after this call, as in the run check.
            dl.Invoke(RalnedorEventType.CheckForTrack, ralneDorArgs);

            bool blnReturnValue = Convert.ToBoolean(ralneDorArgs.OutTable.Rows[0]["ReturnValue"].ToString());
            return blnReturnValue;
        }

        /// <summary>
        /// Checks if Script is Evaluation Mode
        /// </summary>
        /// <returns></returns>
        private bool IsLicenseEvaluation_Ralnedor()
        {
            //DataTable for getting retun value from Trigger. 
            DataTable dtblOutParameters = new DataTable();
            // Only an output table is built; the evaluation check sends no input data.
            dtblOutParameters.Columns.Add(new DataColumn("ReturnValue", Type.GetType("System.Boolean")));

            DataRow drnOutParameters = dtblOutParameters.NewRow();
            // ReturnValue defaults to false, so evaluation mode is reported only if the answer
            // sets it.
            drnOutParameters["ReturnValue"] = false;

            dtblOutParameters.Rows.Add(drnOutParameters);

            // A null is passed in place of an input table, so any handler must accept the args
            // with no input.
            RalneDorEventArgs ralneDorArgs = new RalneDorEventArgs(null, dtblOutParameters);
            dl.Invoke(RalnedorEventType.CheckEvaluation, ralneDorArgs);

            // The result is read from the local table rather than ralneDorArgs.OutTable, so the
            // handler must change that same table in place for its answer to be seen.
            return Convert.ToBoolean(dtblOutParameters.Rows[0]["ReturnValue"]);
        }

        #endregion Private Method
    }
    #endregion TxScript
}
