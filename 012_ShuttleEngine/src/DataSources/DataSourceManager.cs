using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using log4net;
using Microsoft.Vbe.Interop;
using ERPConnect;
using DalbeTia.Common;
using SpreadsheetGear.Windows.Forms;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using static ShuttleEngine.ShuttleFile.TxScript;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.Resource;

namespace ShuttleEngine.DataSources
{
  /// <summary>
  /// Event Handlers
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate DialogResult WriteHeadersHandler(object sender, ExportEventArgs e);
  /// <summary>
  /// Handlers return a DialogResult, so the caller can act on the user's choice.
  /// </summary>
  public delegate DialogResult WriteHeadersInvalidMappingHandler(object sender, ExportWriteHeaders e);
  /// <summary>
  /// Receives the message to show when the workbook cannot be accessed because Excel is editing a
  /// cell.
  /// </summary>
  public delegate void ExcelInEditingMode(string message);

 /// <summary>
  /// This is the main DataSourceManager class to handles all the datas stored/source 
  /// like in ( .XLS/ .MDB/ .XML )
  /// </summary>
  public interface IDataSourceManager
  {
    /// <summary>
    /// Gets or sets the datasource name cmd object.
    /// </summary>
    DatasourceNameCmd DataSourceName { get; set; }

    /// <summary>
    /// Gets or sets the Google SpreadsheetID
    /// </summary>
    GSpreadSheetIDCmd GoogleSpreadsheetID { get; set; }

    /// <summary>
    /// Gets or sets the data source stream the shuttle file.
    /// </summary>
    byte[] DataSourceStream { get; set; }

    /// <summary>
    /// Gets or sets the DataSet containing the data structure of the DataSource.
    /// </summary>
    DataSet DataStructure { get; set; }

    /// <summary>
    /// Gets or sets the DoWhileArray.
    /// </summary>
    ArrayList DoWhileArray { get; set; }

    /// <summary>
    /// Gets or set the value whether execcel sheet is being read as displayed.
    /// </summary>
    bool ReadAsDisplayed { set; get; }

    /// <summary>
    /// Gets or sets the counter which tracks do while loops.
    /// </summary>
    int DoWhileCounter { get; set; }

    /// <summary>
    /// Gets or sets whether to get or set values from sap or datasource
    /// </summary>
    bool GetSetValues { get; set; }

    /// <summary>
    /// Gets or sets HeaderRow.
    /// </summary>
    bool HeaderRow { get; set; }

    /// <summary>
    /// Gets or sets if it is a BapiShuttle file.
    /// </summary>
    bool IsBapiShuttleFile { get; set; }

    /// <summary>
    /// Gets or sets the excel busy status
    /// </summary>
    bool IsExcelBusy { get; set; }

    /// <summary>
    /// Gets or sets whether the current access is to a new database.
    /// </summary>
    bool IsNewDatabase { get; set; }


    /// <summary>
    /// Gets or sets boolean for the gui64bit call. 
    /// set only once over start up
    /// </summary>
    bool CallinsideGui64bitSerVice { get; set; }

    /// <summary>
    /// Gets or sets the LogCol object
    /// </summary>
    LogCol LogCol { get; set; }

    /// <summary>
    /// Gets or sets the mapping pattern type.
    /// </summary>
    MappingPatternType MappingPatternType { get; set; }

    /// <summary>
    /// Gets or sets the Password.
    /// </summary>
    string Password { get; set; }

    /// <summary>
    /// Gets or sets the range array
    /// </summary>
    long[,] RangeArray { get; set; }

    /// <summary>
    /// Gets Readonly.
    /// </summary>
    bool Readonly { get; set; }

    /// <summary>
    /// Gets or sets the rowsource name cmd object.
    /// </summary>
    RowSourceCmd RowSource { get; set; }

    /// <summary>
    /// Gets or sets SAPDateFormat.
    /// </summary>
    string SAPDateFormat { get; set; }

    /// <summary>
    /// Gets or sets TxRFilename.
    /// </summary>
    string TxrFilename { get; set; }

    /// <summary>
    /// Gets or sets ValidateExtLogCol.
    /// </summary>
    string ValidateExtLogCol { get; set; }

    /// <summary>
    /// Gets or sets ValidateLogCol.
    /// </summary>
    string ValidateLogCol { get; set; }

    /// <summary>
    /// Gets or sets XmlDocument.
    /// </summary>
    string XmlDocument { get; set; }

    /// <summary>
    /// Gets or sets strFilename.
    /// </summary>
    string strFullFilename { get; set; }

    /// <summary>
    /// Gets or sets the value of mblnIfOnSapField.
    /// </summary>
    bool mblnIfOnSapField { get; set; }

    /// <summary>
    /// Gets the error and result Excel log column positions
    /// </summary>
    ExtLogCol ExtLogCol { get; set; }

    /// <summary>
    /// Gets or sets the delay value.
    /// </summary>
    int DelayForCpuPerformance { get; set; }

    /// <summary>
    /// Gets or sets the type of marking to be used for errors.
    /// </summary>
    short ErrMarkType { get; set; }

    /// <summary>
    /// Gets or sets the color to be used for marking errors in excel.
    /// </summary>
    string ErrColor { get; set; }

    /// <summary>
    /// Gets or sets the color to be used for marking fixes in excel.
    /// </summary>
    string FixColor { get; set; }

    /// <summary>
    /// Gets or sets the error prefix text
    /// </summary>
    string ErrPrefixTextForExcel { get; set; }

    /// <summary>
    /// Gets or sets the fix prefix text
    /// </summary>
    string FixPrefixTextForExcel { get; set; }

    /// <summary>
    /// Gets XlSheetNamesArray.
    /// </summary>
    List<string> XLSheetNames { get; }

    /// <summary>
    /// Event fired when headers are to be written out.
    /// </summary>
    event WriteHeadersHandler WriteHeaders;

    /// <summary>
    /// Event fired when headers are to be written out for Invalid Mapping.
    /// </summary>
    event WriteHeadersInvalidMappingHandler WriteHeadersInvalidMappingHandler;

    /// <summary>
    /// Event fired when excel is in editing mode.
    /// </summary>
    event ExcelInEditingMode ExcelEditingMode;

    /// <summary>
    /// Gets or sets IsWebServiceCall.
    /// </summary>
    bool IsWebServiceCall { get; set; }

    /// <summary>
    /// Gets or sets IsMultipleSheet.
    /// </summary>
    bool IsMultipleSheet { set; }

    /// <summary>
    /// Gets or sets GoogleDocsSaveFilePath.
    /// </summary>
    string GoogleDocsSaveFilePath { get; set; }

    /// <summary>
    /// Gets or sets the Google Docs save type.
    /// </summary>
    SaveGoogleDocsType ObjSaveGoogleDocsType { get; set; }

    /// <summary>
    /// Gets or sets ExcelVisble.
    /// </summary>
    bool ExcelVisible { get; set; }

    /// <summary>
    /// Gets or sets IfonWholeScript.
    /// </summary>
    bool IfonWholeScript { get; set; }

    /// <summary>
    /// Gets or sets EmptyRowFound
    /// </summary>
    bool EmptyRowFound { get; set; }

    /// <summary>
    /// Appends the file extension supplied by FileType enum to the given filename
    /// </summary>
    /// <param name="strFilename">File name</param>
    /// <param name="fundFileType">File extension type</param>
    /// <returns>filename with extension</returns>
    string AddExtension(string strFilename, ExcelDataSource.FileType fileType);

    /// <summary>
    /// .
    /// </summary>
    /// <param name="loopHeaderData">.</param>
    /// <param name="loopingRows">.</param>
    /// <param name="multiLoopInfo">.</param>
    /// <param name="rowstart">.</param>
    /// <param name="strJoinKeyHeaderRow">.</param>
    /// <param name="maxDownloadCountForXML">.</param>
    /// <param name="xmlLoopInfo">.</param>
    /// <returns>.</returns>
    bool GetLoopInfoforCategory(string loopHeaderData, string loopingRows, string multiLoopInfo, ref int rowstart, string strJoinKeyHeaderRow, int maxDownloadCountForXML, string xmlLoopInfo);

    /// <summary>
    /// Makes the sheet with the given sheetname as the current sheet being worked on.
    /// </summary>
    /// <param name="strCurrentSheetName"></param>
    /// <param name="strCurrentColumnName"></param>
    /// <param name="strparentSheet"></param>
    /// <param name="parentCol"></param>
    /// <param name="excelRowNo"></param>
    /// <returns>.</returns>
    string SetCurrentSheetMultisheet(string strCurrentSheetName, string strCurrentColumnName, string strparentSheet, string parentCol, ref int excelRowNo);

    /// <summary>
    /// Check if a command can be generated in the given sheet or not.
    /// </summary>
    /// <param name="pstrExcelFilename">string</param>
    /// <param name="pstrSheetName">string</param>
    /// <returns>string</returns>
    bool CanPublishInSheet(string pstrExcelFilename, string pstrSheetName);

    /// <summary>
    /// Check the opened file extension to see if it matches what we expect 
    /// </summary>
    /// <returns></returns>
    bool CheckExtension();

    ///<summary>
    /// Check the opened file extension (Design time functionality)
    ///</summary>
    bool CheckExtension_Template();

    /// <summary>
    /// Checks if the embedded shuttle file's description is present in excel or not
    /// </summary>
    /// <param name="pstrFileName">string</param>
    /// <param name="strEmbeddedObjectName">string</param>
    /// <returns>bool</returns>
    bool CheckIfDescriptionExists(string pstrFileName, string strEmbeddedObjectName);

    /// <summary>
    /// Checks if the given sheet is valid or not.
    /// </summary>
    /// <param name="pstrFileName">string</param>
    /// <param name="pstrSheetName">string</param>
    /// <returns>string</returns>
    bool CheckIfSheetExists(string pstrFileName, string pstrSheetName);

    /// <summary>
    /// This method clears the log columns for a particular row.
    /// </summary>
    /// <param name="pstructLog">LogStructure</param>
    /// <param name="pblnClearColor">bool</param>
    void ClearLog(LogStructure pstructLog, bool pblnClearColor);

    /// <summary>
    /// This method clears the log columns for a particular row.
    /// </summary>
    /// <param name="pobjLogStruct">LogStructure</param>
    /// <param name="lngRowNumber">long</param>
    void ClearLogForValidation(LogStructure pobjLogStruct, long lngRowNumber);

    /// <summary>
    /// This will close the excel application along
    /// </summary>
    /// <param name="pblnCloseApplicationinEnd">bool</param>
    void Close(bool pblnCloseApplicationinEnd);

    /// <summary>
    /// This method closes any opened workbooks.
    /// </summary>
    /// <param name="pblnSaveChanges">bool</param>
    /// <param name="pstrFilename">string</param>
    void CloseBook(bool pblnSaveChanges, string pstrFilename);

    /// <summary>
    /// Checks if the data source exists or not.
    /// It also validates the name of the data source supplied with the naming standard
    /// prescribed for the respective data source.
    /// </summary>
    /// <returns></returns>
    bool DatasourceExists();

    /// <summary>
    /// Takes a flag and reports whether the empty-row threshold has been reached.
    /// </summary>
    bool EmptyThresholdLimitReached(bool blnValue);
    /// <summary>
    /// Exports the data table into MS Excel application showing only the required columns.
    /// It handles only few specific cases dependent on the requirement identified at that point in time.
    /// Hence it has limitations in handling all requirements.
    /// </summary>
    /// <param name="pdtExport">DataTable</param>
    /// <param name="pstrTotalTime">string</param>
    /// <param name="pstrTotalRecords">string</param>
    /// <param name="pstrFileName">string</param>
    /// <param name="pstrAppName">string</param>
    void ExportLogDataTable(DataTable pdtExport, string pstrTotalTime, string pstrTotalRecords, string pstrFileName, string pstrAppName);

    /// <summary>
    /// Checks whether a particular field exists in the specified data table/sheet
    /// Example FieldExists("Email","IA101")
    /// Here if IA101 is 'Data' sheet, then Email column is checked whether it exists or not
    /// </summary>
    /// <param name="pstrFieldname">string</param>
    /// <param name="pstrTableName">string</param>
    /// <returns>bool</returns>
    bool FieldExists(string pstrFieldname, string pstrTableName);

    /// <summary>
    /// Looks up a particular row number for a column by searching for a keyword in the same column
    /// Example
    /// FindRowNumber("ID-No","12345")
    /// Here search is performed for the keyword "12345"  in "ID-No" Column
    /// </summary>
    /// <param name="pstrColumn">string</param>
    /// <param name="pstrIDValue">string</param>
    /// <returns>long</returns>
    long FindRowNumber(string pstrColumn, string pstrIDValue);

    /// <summary>
    /// Creates an excel file with the headers in the array list
    /// containing the commands.
    /// The first commandgroup command of the scriptexecution is identified and
    /// its associated materialnumber command is used to retrieve the data for
    /// the tables commands that follow the command group command.
    /// The header names for the table contain two lines.. First line contains
    /// the unique column name used by the engine.. Second line contains 
    /// the column name with the description acquired from SAP.
    /// </summary>
    /// <param name="alstCommandList">array list containing the commands.</param>
    /// <param name="strExcelFilename">name of the file where the generated headers will be stored.</param>
    /// <param name="strSheetName">name of the sheet inside the file.</param>
    void GenerateExcelFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName);

    /// <summary>
    /// NEW FUNCTIONALITY
    /// This method takes a command list to generate an automap file
    /// </summary>
    /// <param name="alstCommandList"></param>
    /// <param name="strExcelFilename"></param>
    /// <param name="strSheetName"></param>
    void GenerateAutoMapFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName);

    /// <summary>
    /// Populates the log table with the data from the LogStructure object
    /// </summary>
    /// <param name="pstructLog">LogStructure</param>
    void WriteLog(LogStructure pstructLog);

    /// <summary>
    /// Read the data from a cell
    /// </summary>
    /// <param name="plngRowNumber">long</param>
    /// <param name="pintColumnIndex">int</param>
    /// <returns>string</returns>
    string Read(long plngRowNumber, int pintColumnIndex);

    /// <summary>
    /// Read the data from a particular cell.
    /// </summary>
    /// <param name="pstrCellAddress">string</param>
    /// <returns>string</returns>
    string Read(string pstrCellAddress);

    /// <summary>
    /// This method reads the valud of the source cell based on the action controls by the IC_Cmd required by mapping.
    /// </summary>
    /// <param name="pstrCellAddress"></param>
    /// <param name="pobjIfCmd"></param>
    /// <param name="isInnerMostLoop"></param>
    /// <returns></returns>
    string Read(string pstrCellAddress, IfCmd pobjIfCmd, bool pblnInnerMostLoop);

    /// <summary>
    /// Read the data from a particular cell of the embedded shuttle file
    /// </summary>
    /// <param name="pstrFilename">string</param>
    /// <param name="pstrCellAddress">string</param>
    /// <returns>string</returns>
    string ReadEmbeddedFile(string pstrFilename, string pstrCellAddress);

    /// <summary>
    /// This method References the COM Excel object to running excel process 
    /// throguh the ROT method
    /// </summary>
    ///<param name="strFilename"></param>
    void ReadXLobjectFromROT(string strFilename);

    /// <summary>
    /// Releases com objects of row source and closes the app without checkin if it
    /// was checked out automatically by call method.
    /// </summary>
    void ReleaseDSObjects();

    /// <summary>
    /// Releases com objects of rowsource and closes the file i.e checkin if it was checked out automatically.
    /// </summary>
    ///<param name="pblnCheckInAtEnd">Indicates whether to check in the output row source after saving.</param>
    void ReleaseDSObjects(bool pblnCheckInAtEnd);

    /// <summary>
    /// Checks whether the RowSource exists and verifies the sheet exists with it.
    /// </summary>
    /// <param name="pstrRowSourceName"></param>
    /// <returns></returns>
    bool RowsourceExists(string pstrRowSourceName);

    /// <summary>
    /// Validates the name of the rowsource.
    /// The TxRs can be directly published to Ecc tables and hence allows a very limited control
    /// over the source files generated.
    /// </summary>
    /// <returns></returns>
    bool RowsourceNamingCheck();

    /// <summary>
    /// Save current run in Excel
    /// </summary>
    void Save();

    /// <summary>
    /// Save previewed results to specific filename and sheetname
    /// </summary>
    /// <param name="pstrFileName"></param>
    /// <param name="pstrSheetName"></param>
    /// <param name="pDGV"></param>
    void SavePreview(string pstrFileName, string pstrSheetName, DataGridView pDGV);

    /// <summary>
    /// Saves the preview to the requested filename and sheetname as the way it's spreadsheetgear does.
    /// </summary>
    /// <param name="pstrFileName"></param>
    /// <param name="pstrSheetName"></param>
    /// <param name="workBookGrid"></param>
    void SavePreview(string pstrFileName, string pstrSheetName, WorkbookView workBookGrid);

    /// <summary>
    /// Selects the specified cell on the current or specified XL sheet.
    /// </summary>
    /// <param name="pstrCellAddress"></param>
    void SelectExcelCell(string pstrCellAddress);

    /// <summary>
    /// This Method is used to make all the connection with OLEDB and gets the schema of the  tables in the data source.
    /// This also makes a copy of the data source for backup purposes.
    /// </summary>
    /// <param name="bool"></param>
    void SetControlData(bool pblnCreateBackup);

    /// <summary>
    /// Set the current row.
    /// </summary>
    void SetCurrentRowForLoop();

    /// <summary>
    /// Sets the current row number for the data being worked on
    /// </summary>
    /// <param name="lngValue">long</param>
    void SetCurrentRowNumber(long lngValue);

    /// <summary>
    /// Gets the current row number for the data being worked on
    /// </summary>
    /// <returns>long</returns>
    long GetCurrentRowNumber();

    /// <summary>
    /// Sets the header row number for the data.
    /// </summary>
    void SetHeaderRowNumber();
    /// <summary>
    /// This Method saves the header styles for log header cells
    /// </summary>
    /// <param name="p"></param>
    /// <param name="p_2"></param>
    void SetLogHeaderformat(string p, string p_2);

    /// <summary>
    /// Sets the ranges for the paste upload method.
    /// </summary>
    /// <param name="plngRangeArray">long[,]</param>
    void SetRanges(long[,] plngRangeArray);

    /// <summary>
    /// Sets the Row position array to the value passed.
    /// </summary>
    /// <param name="paintRowPos">int[]</param>
    void SetRowPosArray(int[] paintRowPos);

    /// <summary>
    /// Sets the table counter to the value passed or increments/decrements the existing table counter.
    /// </summary>
    /// <param name="pintCounter">int</param>
    /// <param name="pblnIncrement">bool</param>
    void SetTableCounter(int pintCounter, bool pblnIncrement);

    /// <summary>
    /// Sets the table counter to pintCurrentRow.
    /// </summary>
    /// <param name="pintCurrentRow">int</param>
    void SetTableCounter(int pintCurrentRow);

    /// <summary>
    /// Increments or decrements the table counter.
    /// </summary>
    /// <param name="pblnIncrement">bool</param>
    void SetTableCounter(bool pblnIncrement);

    /// <summary>
    /// Get the next row containing data for the mapped fields in the command.
    /// This is the way of reading from the sheet for "&FNC=RUN".
    /// </summary>
    /// <param name="pobjDataTable">ref DataTable</param>
    /// <param name="pobjDoWhile">DoWhileCmd</param>
    /// <param name="pblnhaveInnerMostLoop">bool</param>
    /// <param name="parrMappedFields">ArrayList</param>
    /// <returns>bool</returns>
    bool GetNextRow(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile, RunType pRunType, ArrayList parrMappedFields);

    /// <summary>
    /// returns the next row contains data for the mapped fields in the command. Called when processing with the BoundingMethod=EndDoWhile and runmethod=SINGLE .
    /// if any of the above conditions fails BCK-END(CandT) consider as mappingpattern , which will forcefully enter the control in the below function only.
    /// This one of the from the function
    /// </summary>
    /// <param name="runType"></param>
    /// <returns></returns>
    bool GetNextRow(ref DataTable pobjDataTable, RunType pRunType, string pstrDoWhileIdCheck, ArrayList parrMappedFields);

    /// <summary>
    /// Gets the next row for the BAPI category type for processing.
    /// </summary>
    /// <param name="objRunDataSet"></param>
    /// <param name="runType"></param>
    /// <param name="strDoWhile"></param>
    /// <param name="parrMappedFields"></param>
    /// <returns></returns>
    bool GetNextRowForBapi(DataSet objRunDataSet, RunType runType, string strDoWhile, ArrayList parrMappedFields);

    /// <summary>
    /// Gets the field counter for downloaded data.
    /// </summary>
    /// <param name="pstrFieldName">Field Name</param>
    /// <returns>int</returns>
    int GetDownloadFieldCounter(string pstrFieldName);

    /// <summary>
    /// Gets the field list for the particular table
    /// </summary>
    /// <param name="pstrTablename">Table Name</param>
    /// <returns>string[]</returns>
    string[] GetFieldList(string pstrTablename);

    /// <summary>
    /// Gets the header row.
    /// </summary>
    /// <returns>long</returns>
    long GetHeaderRow();

    /// <summary>
    /// Gets the log field list for the passed in table.
    /// </summary>
    /// <param name="pstrTablename"></param>
    /// <returns></returns>
    string[] GetLogFieldList(string pstrTablename);

    /// <summary>
    /// Gets the header  row number.
    /// </summary>
    /// <returns></returns>
    long GetHeaderRowNumber();

    /// <summary>
    /// Gets the rows positions.
    /// </summary>
    /// <returns>integer array</returns>
    int[] GetRowPosArray();

    /// <summary>
    /// Gets the table counter.
    /// </summary>
    /// <returns>int</returns>
    int GetTableCounter();

    /// <summary>
    /// Gets the list of tables in the data source except the log and Instructions tables.
    /// </summary>
    /// <returns></returns>
    string[] GetTableList();

    /// <summary>
    /// Checks whether this is the first transaction or not.
    /// </summary>
    /// <returns></returns>
    bool IsFirstTransaction();

    /// <summary>
    /// Launches the application to open the named file in the required version of excel.
    /// </summary>
    /// <param name="pstrFileName"></param>
    void LaunchApplication(string pstrFileName);

    /// <summary>
    /// Open the specified sheet in the specified excel file for processing purposes.
    /// If this method is called.. run method "CommandProcessor.CreateCapturedInputFile" must be called
    /// to complete the steps.
    /// </summary>
    void Open();

    /// <summary>
    /// Method makes the complete file checked out if readonly and then Opens the rowsource.
    /// </summary>
    void OpenDatasource();

    /// <summary>
    /// Method makes the complete file checked out if readonly and then Opens the rowsource.
    /// </summary>
    void OpenRowsource();

    /// <summary>
    /// Pops the last header and checks if it's true or false. 
    /// This method is required when we have a set of 2 or more consecutive 
    /// BCK-END loop commands, so it just pops off one item for one loop 
    /// that got cancelled during execution.
    /// </summary>
    void PopDoHeaderRow();

    /// <summary>
    /// Pushes in a value which represents whether the loop identified at runtime based on loop counter
    /// as having header row or not.
    /// </summary>
    /// <param name="blnValue">bool</param>
    void PushDoHeaderRow(bool blnValue);

    /// <summary>
    /// Sample read with the sheetname and address.
    /// </summary>
    /// <param name="pstrCellAddress">string</param>
    /// <returns>string</returns>
    string ReadCell(string pstrCellAddress);

    /// <summary>
    /// Validates the current row and updates the log structure with the result.
    /// </summary>
    /// <param name="pobjLogStruct">LogStructure</param>
    void Validate(ref LogStructure pobjLogStruct);

    /// <summary>
    /// This routine Writes the current state of executed run to downloaded excel file itself
    /// based on the available informaion from the table and the rowno.
    /// </summary>
    /// <param name="pstrField"></param>
    /// <param name="pstrValue"></param>
    void Write(string pstrField, string pstrValue);

    /// <summary>
    /// Writes the read from SAP values
    /// </summary>
    /// <param name="pastrReadFromSAP"></param>
    /// <param name="pblnValidate"></param>
    void Write(string[,] pastrReadFromSAP, bool pblnValidate);

    /// <summary>
    /// Writes the value to a particular cell.
    /// </summary>
    /// <param name="pstrCellAddress">string</param>
    /// <param name="pstrValue">string</param>
    void WriteCell(string pstrCellAddress, string pstrValue);

    /// <summary>
    /// Writes downloaded data into sheet
    /// </summary>
    /// <param name="pdtDownloadTableSet">System.Data.DataSet</param>
    void WriteDownloadData(DataSet pdtDownloadTableSet);

    /// <summary>
    /// Populates the log table with the data from the LogStructure object
    /// </summary>
    /// <param name="pstructLog">LogStructure</param>
    /// <param name="pstrRowNumber">string</param>
    void WriteLineItemLog(LogStructure pstructLog, string pstrRowNumber);

    /// <summary>
    /// Writes the header for read from SAP fields.
    /// </summary>
    /// <param name="pstrColAddress"></param>
    /// <param name="pstrNameField"></param>
    /// <param name="pstrDescField"></param>
    void WriteReadFromSAPHeader(string pstrColAddress, string pstrNameField, string pstrDescField);

    /// <summary>
    /// This method logs the current log structures validation into the data source.
    /// </summary>
    /// <param name="pstructLog"></param>
    /// <param name="pintTblCounter"></param>
    void WriteValidatedLog(LogStructure pstructLog, int pintTblCounter);

    /// <summary>
    /// Writes the mapping headers for the commands into the given sheet of the file.
    /// </summary>
    /// <param name="pCommandList">ArrayList object containing the commands.</param>
    /// <param name="pstrFilename">File name</param>
    /// <param name="pstrSheet">Sheet name</param>
    /// <param name="pblnAddSheet">Whether to add the sheet</param>
    /// <param name="blnRalnedorOverwriteHeaders">Whether to overwrite existing headers</param>
    void WriteMappingHeaders(ArrayList pCommandList, string pstrFilename, string pstrSheet, bool pblnAddSheet, bool blnRalnedorOverwriteHeaders);

    /// <summary>
    /// Publishes a shuttlefile in Excel for the scriptobject passed in.
    /// </summary>
    /// <param name="pCommandList">ArrayList object containing the commands.</param>
    /// <param name="pstrExcelFilename">Excel file name</param>
    /// <param name="pstrSheetName">Sheet name</param>
    /// <param name="pblnLockSheet">bool Lock the sheet</param>
    /// <param name="pstrStream">Stream of the embedded file</param>
    /// <param name="pblnCarryOnStartRow">Start row for carry on</param>
    /// <param name="pblnCarryOnStopAfterRows">Stop carry on after</param>
    /// <param name="pstrEmbeddedObjectName">Stream</param>
    /// <param name="parrstrTxRfilename">Tx filename</param>
    void GeneratePublishedFile(ArrayList pCommandList, string pstrExcelFilename, string pstrSheetName, bool pblnLockSheet,
                               ArrayList pstrStream, ArrayList pblnCarryOnStartRow, ArrayList pblnCarryOnStopAfterRows,
                               string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename, string pstrScriptFileName, string pstrScriptVersion);

    /// <summary>
    /// Publishes a shuttlefile in Excel for the scriptobject passed in. Call from Scheduler.
    /// </summary>
    /// <param name="pCommandList">ArrayList object containing the commands.</param>
    /// <param name="strExcelFilename">Excel file name</param>
    /// <param name="strSheetName">Sheet name</param>
    /// <param name="alstFileStream">Stream of the embedded file</param>
    /// <param name="alstCarryOnStartRow">Start row for carry on</param>
    /// <param name="alstCarryOnStopAfterRows">Stop carry on after</param>
    /// <param name="strEmbeddedObjectName">Stream</param>
    /// <param name="alstTxRfilename">Tx filename</param>
    void GeneratePublishedFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName, ArrayList alstFileStream,
                                              ArrayList alstCarryOnStartRow, ArrayList alstCarryOnStopAfterRows, string strEmbeddedObjectName,
                                              ArrayList alstTxRfilename, string strScriptFileName, string strScriptVersion);

    /// <summary>
    /// Generate the secure template.
    /// </summary>
    /// <param name="pCommandList"><see cref="ArrayList"/></param>
    /// <param name="pstrExcelFilename"><see cref="string"/></param>
    /// <param name="pstrSheetName"><see cref="string"/></param>
    /// <param name="pstrStream"><see cref="ArrayList"/></param>
    /// <param name="pblnCarrySettings"><see cref="ArrayList"/></param>
    /// <param name="pstrEmbeddedObjectName"><see cref="string"/></param>
    /// <param name="parrstrTxRfilename"><see cref="ArrayList"/></param>
    /// <param name="pstrMD5Hash"><see cref="string"/></param> 
    void GenerateSecureTemplate(ArrayList pCommandList, string pstrExcelFilename, string pstrSheetName, ArrayList pstrStream,
                                               ArrayList pblnCarrySettings, string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename,
                                               string pstrMD5Hash, string pstrUserInfo, string pstrTCodes);

    /// <summary>
    /// Saves the current preview on the given workbookview gridobject.
    /// </summary>
    /// <param name="dGV"></param>
    void GeneratePreview(DataGridView dGV, bool blnIsUntitled);

    /// <summary>
    /// Saves the contents of the datatable passed in as a parameter to a file in the 
    /// </summary>
    /// <param name="workbookGrid"></param>
    /// <param name="blnIsUntitled"></param>
    void GeneratePreview(WorkbookView workbookGrid, bool blnIsUntitled, ref string[] astrRowsources, bool blnShowFirstSheet, bool blnChangingSheet);

    /// <summary>
    /// Generates the preview on the passed DataGrid Object
    /// </summary>
    /// <param name="dGV"></param>
    /// <param name="blnIsUntitled"></param>
    /// <param name="pblnChangingSheet"></param>
    /// <param name="pastrRowsources"></param>
    /// <param name="pblnShowFirstSheet"></param>
    void GeneratePreview(DataGridView dGV, bool blnIsUntitled, bool pblnChangingSheet, ref string[] pastrRowsources, bool pblnShowFirstSheet, float pfltDPIy);

    /// <summary>
    /// Adds a new sheet to the current data source.
    /// </summary>
    void AddNewSheet();
    /// <summary>
    /// Returns the last used row number of the named sheet.
    /// </summary>
    long GetLastRowNumberForSheet(string pSheetName);

    #region Used by Macro API.
    /// <summary>
    /// Creates the backup table schema for the given column address.
    /// </summary>
    void CreateBackupTableSchema(string pstrColAddress);

    /// <summary>
    /// Syncs the Sheet in the Primary datasource with the copy in the target.
    /// </summary>
    void SyncBackupDataSource();


    /// <summary>
    /// This is the method which will play with the XL object model to enable
    /// the functionality for the sheets in the workbook.
    ///This is used by the BDC and CATT processing models.
    /// </summary>
    void PopSheetValues();


    /// <summary>
    /// Counterpart of PopSheetValues.
    /// </summary>
    void PushSheetValues();

    /// <summary>
    /// Sets the current XL sheet being used for read write operations to the given sheetname.
    /// </summary>
    /// <param name="pSheetName"></param>
    /// <returns></returns>
    bool SetCurrentXLSheet(string pSheetName);


    #endregion
  }
}
