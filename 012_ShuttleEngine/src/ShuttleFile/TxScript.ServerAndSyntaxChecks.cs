/*
 * Collects the data-source columns a script maps to, reports whether upload mappings exist, reads
 * a property from a command in the script, gathers syntax errors when the mapper closes, and
 * prepares and launches a server-side run. Every path works on the shared _commandList, and most
 * branch on IsBapiShuttleFile so that BAPI scripts take their own route. CheckForSyntaxErrors
 * stores one validation list in _syntaxError and returns the other, and it keeps the change flags
 * as they were. RunServerScript rewrites _commandList with data source, row source, ALF and save
 * commands, then calls PreRunChecks before Run or RunBapi.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Talberen.GuiScriptingInterface;
using log4net;
using System.Xml.Linq;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.AppOptions;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Controls;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region Mobile Application

        /// <summary>
        /// Gets the first mappable columns.
        /// </summary>
        /// <returns>Dictionary of uploadable columns.</returns>
        public System.Collections.Generic.Dictionary<string, short> GetNextMapableColumnForMultipleSheet()
        {
            objLog.Debug("Get Next Mappable Columns for Multiple Sheet.");
            // JOIN builds the sheet-and-column keys for loop commands, so sheet "Sheet2" and
            // column "Id" become "Sheet2:Id".
            const string JOIN = ":";
            Dictionary<string, short> htMappedColumns = new Dictionary<string, short>();

            // BAPI scripts take their columns entirely from
            // GetNextMapableColumnForMultipleSheetBapi, and none of the command scanning below
            // applies to them.
            if (!IsBapiShuttleFile)
            {
                // isExcel is true only when the spreadsheet option is on and the file name ends in
                // ".xlsx" in any letter case, so "Data.XLSX" counts and "Data.xls" does not. The
                // same flag goes unchanged to every EnterDataInDict call.
                var isExcel = ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet &&
                              _datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase);

                // With no commands, the method returns the empty dictionary created above.
                if (_commandList.Count > 0)
                {
                    FieldCmd fldCmd = null;
                    CatVarsTableCmd catVarCmd = null;
                    CatDpTabTableCmd catDptabCmd = null;
                    DoWhileCmd doWhileCmd = null;
                    LogCol LogColCmd = null;
                    DocumentUploadCmd documentUploadCmd = null;

                    foreach (ShuttleCommand shuttlecommand in _commandList)
                    {
                        // Disabled commands add no columns, even when they hold a mapping.
                        if (shuttlecommand.Enable == false)
                            continue;

                        if (shuttlecommand is FieldCmd)
                        {
                            fldCmd = shuttlecommand as FieldCmd;
                            // Only mapping types ranked at or above UPLOADFROMDS in the enum order
                            // refer to a source column, so reordering EnuMappingType changes which
                            // fields are collected.
                            if (fldCmd.MappingType >= EnuMappingType.UPLOADFROMDS)
                            {
                                htMappedColumns = EnterDataInDict(htMappedColumns, fldCmd.MappedToValue, isExcel);
                            }
                        }
                        else if (shuttlecommand is DoWhileCmd)
                        {
                            doWhileCmd = shuttlecommand as DoWhileCmd;
                            // Each loop command adds two keys, one for the current sheet and
                            // column and one for the parent sheet and column.
                            htMappedColumns = EnterDataInDict(htMappedColumns, doWhileCmd.CurrentSheetName + JOIN + doWhileCmd.CurrentColumnName, isExcel);
                            htMappedColumns = EnterDataInDict(htMappedColumns, doWhileCmd.ParentSheetName + JOIN + doWhileCmd.ParentColumName, isExcel);
                        }
                        else if (shuttlecommand is LogCol)
                        {
                            LogColCmd = shuttlecommand as LogCol;
                            htMappedColumns = EnterDataInDict(htMappedColumns, LogColCmd.ColName, isExcel);
                        }
                        //WP-10254
                        else if (shuttlecommand is DocumentUploadCmd)
                        {
                            documentUploadCmd = shuttlecommand as DocumentUploadCmd;
                            // Unlike the field check above, this test matches UPLOADFROMDS
                            // exactly, and it skips fields whose mapped column name is null or
                            // empty.
                            foreach (DocField df in documentUploadCmd.DocUploadObject.ObjectFields)
                            {
                                if (df.MappingType == EnuMappingType.UPLOADFROMDS && !string.IsNullOrEmpty(df.MappedColName))
                                {
                                    htMappedColumns = EnterDataInDict(htMappedColumns, df.MappedColName, isExcel);
                                }
                            }
                        }
                        else if (shuttlecommand is CatVarsTableCmd)
                        {
                            catVarCmd = shuttlecommand as CatVarsTableCmd;
                            // Only the last ';' segment is parsed. Its first five characters, the
                            // length of "+CVM,", are cut off and the rest is split on commas.
                            if (catVarCmd.Text.Contains(";+CVM,"))
                            {
                                string[] splitLine = new string[catVarCmd.Text.Split(';').Length];
                                splitLine = catVarCmd.Text.Split(';');
                                string[] tempString = splitLine[splitLine.Length - 1].Substring(5).Split(',');
                                foreach (string cstr in tempString)
                                {
                                    // An entry counts only when its sole '!' is the first
                                    // character. For the segment "+CVM,!Col1,x!y,!a!b" only "Col1"
                                    // is added: "x!y" has its '!' later, and "!a!b" has a second
                                    // '!'.
                                    if (cstr.LastIndexOf("!") == 0)
                                    {
                                        string column = cstr.Substring(1);
                                        htMappedColumns = EnterDataInDict(htMappedColumns, column, isExcel);
                                    }
                                }
                            }
                        }
                        else if (shuttlecommand is CatDpTabTableCmd)
                        {
                            catDptabCmd = shuttlecommand as CatDpTabTableCmd;
                            // This uses the same parsing as the CVM branch, with "+DTM," as the
                            // five-character prefix in the last segment.
                            if (catDptabCmd.Text.Contains(";+DTM,"))
                            {
                                string[] splitLine = new string[catDptabCmd.Text.Split(';').Length];
                                splitLine = catDptabCmd.Text.Split(';');
                                string[] tempString = splitLine[splitLine.Length - 1].Substring(5).Split(',');
                                foreach (string cstr in tempString)
                                {
                                    if (cstr.LastIndexOf("!") == 0)
                                    {
                                        string column = cstr.Substring(1);
                                        htMappedColumns = EnterDataInDict(htMappedColumns, column, isExcel);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                htMappedColumns = GetNextMapableColumnForMultipleSheetBapi();
            }

            objLog.Debug("Get Next Mappable Columns for Multiple Sheet. : Success");
            return htMappedColumns;
        }

        #endregion

        #region ALF For Automation

        /// <summary>
        /// Checks whether an upload field exists
        /// </summary>
        /// <returns>true/false value for upload field exists or not</returns>
        public bool UploadFieldExists()
        {
            // Non-BAPI scripts ask the command set whether an upload field exists, and BAPI
            // scripts check their mappings through CheckMappingExists.
            if (!_isBapiShuttleFile)
            {
                return mobjCmdSet.UploadFieldExists();
             
            }
            return CheckMappingExists();
        }

        #endregion

        #region Property value by reflection

        /// <summary>
        /// Method to get pass the class name and property name to get the property value of the class.
        /// </summary>
        /// <typeparam name="T">The generic type.</typeparam>
        /// <param name="pType">The class to get.</param>
        /// <param name="pstrPropName">The property name of the class.</param>
        /// <returns>The value of the property.</returns>
        public T GetPropertyValue<T>(Type pType, string pstrPropName)
        {
            objLog.Debug("Getting dynamically the property value of a command");
            T t;
            t = default(T);
            // A fresh instance of pType serves only as the search key for IndexOf. Because
            // Invoke(null) passes no arguments, the first public constructor returned must take
            // none.
            var instance = pType.GetConstructors()[0].Invoke(null);

            var i = _commandList.IndexOf(instance);

            // When no matching command is found, default(T) is returned, for example null for a
            // string or 0 for an int.
            if (i > -1)
            {
                var obj = _commandList[i];
                // The property is read by name at run time, and the cast fails if the returned
                // value is not a T.
                t = (T)obj.GetType().InvokeMember(pstrPropName, BindingFlags.GetProperty, null, obj, null);
            }
            return t;
        }

        #endregion

        #region Fill CheckSyntaxCmdList and mapping hashtable for validation in clickonce
        /// <summary>
        /// Check the Syntax Error for the commands for Clickonce mapper closing 
        /// </summary>
        /// <param name="pblnMapperClosing">Whether the mapper is closing</param>
        /// <returns>Arraylist for Syntax Error</returns>
        public ArrayList CheckForSyntaxErrors(bool pblnMapperClosing)
        {
            objLog.Debug("Getting Syntax Error on closing of mapper");
            // The mapping pattern type is copied onto the data source before validation, so the
            // validators see the current setting.
            _datasource.MappingPatternType = mobjMappingPatternType;
            ArrayList verificationResult;
            bool isGSheetDS = _datasource is GoogleSpreadSheet;
            // Both change flags are saved here and written back after validation. Checking syntax
            // therefore leaves the script's changed state exactly as it was before the call.
            bool tempDataChanged = _dataChanged;
            bool tempmapperDataChanged = _mapperDataChanged;
            if (!IsBapiShuttleFile)
            {
                // The validation result holds two lists: element 0 becomes _syntaxError, and
                // element 1 is what this method returns.
                verificationResult = mobjCmdSet.ValidateCmdSet(_datasource, _txRfilename, isGSheetDS);
                _syntaxError = verificationResult[0] as ArrayList;
            }
            else
            {
                // BAPI scripts are validated as a BAPI object, and the null and false arguments
                // are passed as given.
                verificationResult = mobjCmdSet.ValidateBapiObject(_datasource, _txRfilename, null, false, isGSheetDS);
                _syntaxError = verificationResult[0] as ArrayList;
            }

            // When the mapper is closing, messages about data files, ALF and NT files, self-links
            // and EL columns are dropped from _syntaxError. ArrayList.Remove removes only the
            // first match and does nothing when the message is absent. The list returned from
            // element 1 is not changed here.
            if (pblnMapperClosing)
            {
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_F1FilenotExist);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_ALFFile);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_ALFFilenotExist);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_CannotLnktoItself);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_ELColErr);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_NTFile);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_NTFilenotExist);
                _syntaxError.Remove(ShuttleResource.IDS_SyntaxError_NTFileInvalid);
                _syntaxError.Remove(ShuttleResource.IDM_DataFile_Specify);
            }
            _dataChanged = tempDataChanged;
            _mapperDataChanged = tempmapperDataChanged;
            objLog.Debug("Getting Syntax Error on closing of mapper : Success");
            return verificationResult[1] as ArrayList;
        }
        #endregion
        #region : Auto Post

        /// <summary>
        /// Runs Auto Post Script Without SAP launcher.
        /// </summary>
        public void RunServerScript()
        {
            try
            {
                // The method does anything only for a web service call that has auto-post
                // properties and a first script entry. Otherwise it returns without running.
                if (ApplicationOptions.Instance.IsWebServiceCall && _mobjServerInterface.AutoPostProperties != null && _mobjServerInterface.AutoPostProperties.ObjScriptInfo[0] != null)
                {
                    string dataSourceName = _mobjServerInterface.AutoPostProperties.ObjScriptInfo[0].DataSourceName;
                    string sheetName = ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[0].SheetName;

                    // A new DatasourceNameCmd is the search key. If no match is found, a command
                    // with the incoming name is added; if one is found, its Filename is
                    // overwritten.
                    int sourceNameIndex =
                        _commandList.IndexOf(new CommandManager.DatasourceNameCmd());
                    if (sourceNameIndex == -1)
                    {
                        _commandList.Add(new CommandManager.DatasourceNameCmd(dataSourceName));
                    }
                    else
                    {
                        ((CommandManager.DatasourceNameCmd)_commandList[sourceNameIndex]).Filename = dataSourceName;
                    }

                    // The row source follows the same add-or-update pattern, using the sheet name
                    // from the first script entry.
                    int rowSourceIndex = _commandList.IndexOf(new RowSourceCmd());
                    {
                        if (rowSourceIndex == -1)
                        {
                            _commandList.Add(new RowSourceCmd(sheetName));
                        }
                        else
                        {
                            ((RowSourceCmd)_commandList[rowSourceIndex]).SheetName = sheetName;
                        }
                    }

                    // The ALF command is added if absent and then looked up again. This puts the
                    // connection string on whichever ALF instance is in the list.
                    if (_commandList.IndexOf(new ALF()) == -1)
                    {
                        _commandList.Add(new ALF());
                    }

                    int alfIndex = _commandList.IndexOf(new ALF());
                    ((ALF)_commandList[alfIndex]).ConnectionString = _mobjServerInterface.SAPConnectionString;
                    // This save command is appended on every call without checking for one already
                    // present, so calling the method twice leaves two in the list.
                    _commandList.Add(new CommandManager.SaveDSonRun("END", true));
                    _mobjServerInterface.AutoPostProperties.DataSourceFile = _mobjServerInterface.AutoPostProperties.ObjScriptInfo[0].DataSourceStream;

                    // The shared command-line action is set to Run before the run starts.
                    CommandLineParameterHandler.CommandCall_Action = CommandLineParameterHandler.ActionOnFile.Run;

                    TxRfilename = _mobjServerInterface.AutoPostProperties.ObjScriptInfo[0].ScriptName;
                    // The run options are rebuilt from scratch each time: debugging is off, the
                    // CPU delay comes from the server run options, and the version is read from
                    // the executing assembly.
                    runOptions = new RunOptions();
                    runOptions.DelayForCpuPerformance = _mobjServerInterface.ObjRunOptions.IntDelayPerformance;
                    runOptions.DebugFlag = false;
                    runOptions.DebugType = ' ';
                    runOptions.AppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    runOptions.AppName = "TRANSACTION";
                    runOptions.RunType = RunType.Run;
                    // If PreRunChecks returns false, nothing runs and the method ends without an
                    // error.
                    if (PreRunChecks())
                    {
                        if (IsBapiShuttleFile)
                        {
                            // The BAPI function module and the commit and enqueue flags come from
                            // the Bapi command in the list. If there is none, RunBapi is still
                            // called and these properties keep their earlier values.
                            int index = CommandList.IndexOf(new Bapi());
                            if (index > -1)
                            {
                                var objBapi = CommandList[index] as Bapi;
                                FunctionModule = objBapi.Information.FunctionModuleName;
                                CommitRequired = objBapi.Information.CommitRequired;
                                EnqueueRequired = objBapi.Information.EnqueueRequired;
                            }
                            RunBapi(false, null);
                        }
                        else
                        {
                            Run(false, null);
                        }
                    }              
                }               
            }
            catch (Exception ae)
            {
                // Any failure, including a missing first script entry, is logged at debug level
                // and rethrown as a ShuttleFileException built from its message alone.
                objLog.Debug(ae.Message);
                throw new ShuttleFileException(ae.Message);
            }
        }

        #endregion
    }
}
