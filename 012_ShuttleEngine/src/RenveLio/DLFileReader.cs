/*
 * Converts recorded Dataloader projects into Shuttle transformation scripts (.TxR). DLFileReader
 * is the entry point. With a destination folder, it hands an EasyTester list file to DLEasyTester,
 * which either reports existing targets or saves one chained .TxR per active project. Without one,
 * it loads a single project into the caller's TxScript. DLProjectReader reads a project's
 * CRLF-separated settings, then walks its recorded .vbs program against the Excel data source to
 * build field, condition and loop commands. DLProjectCmds holds the per-project command objects,
 * which are added to the output by reference, so values set while parsing appear in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.RenveLio
{
    /// <summary>
    /// Each public call builds a fresh nested reader, so nothing carries from one call into the
    /// next.
    /// </summary>
    public class DLFileReader
    {
        /// <summary>
        /// Created per call. ValidateETF clears it in its finally block, while Parse leaves the
        /// last instance referenced.
        /// </summary>
        private  DLEasyTester mobjDLEasyTester=null;
        /// <summary>
        /// Reader built by the single-project branch of Parse; it stays referenced after that call
        /// returns.
        /// </summary>
        private  DLProjectReader mobjDLProjectReader=null;
        
        #region Constructor

        public DLFileReader()
        {
            
        }
        #endregion Constructor

        /// <summary>
        /// Validates ETF file and returns list of files to be prompted for overwrite
        /// </summary>
        /// <param name="pstrDLFileName"></param>
        /// <param name="pstrFolderName"></param>
        /// <returns></returns>
        public List<string> ValidateETF(string pstrDLFileName, string pstrFolderName)
        {
            try
            {
                // A new instance is needed for every call because ValidateETF and Parse on
                // DLEasyTester both set the stored file text to null after splitting it. One
                // instance can therefore serve only one of them.
                mobjDLEasyTester = new DLEasyTester(pstrDLFileName, pstrFolderName);
                // Returns the full .TxR paths, in list order, of active projects whose target
                // already exists in the folder; the list is empty when none do.
                return mobjDLEasyTester.ValidateETF();
            }
            finally
            {
                mobjDLEasyTester = null;
            }
        }

        /// <summary>
        /// This method serializes the Easy Tester and Dataloader files to Shuttle format
        /// </summary>
        /// <param name="pstrDLFileName"></param>
        /// <param name="pstrFolderName"></param>
        /// <param name="pobjTxScript"></param>
        public void Parse(string pstrDLFileName, string pstrFolderName, TxScript pobjTxScript)
        {
            ArrayList lists = null;
            
            try
            {
                // A non-null folder selects list mode: pstrDLFileName names an EasyTester file,
                // and each active project in it is written as a .TxR into that folder. Null
                // selects single-project mode: pstrDLFileName is one Dataloader project, converted
                // in memory into pobjTxScript without writing a .TxR.
                if (pstrFolderName != null)
                {
                     mobjDLEasyTester = new DLEasyTester(pstrDLFileName, pstrFolderName);
                     // Writes every active project's .TxR, then returns the path of the first
                     // active one, which is loaded into the caller's script. When no project is
                     // active, the value is null.
                     string script = mobjDLEasyTester.Parse();
                     pobjTxScript.TxRfilename = script;
                     pobjTxScript.Open(script, string.Empty);                   
                }
                else
                {
                    mobjDLProjectReader = new DLProjectReader(pstrDLFileName);
                    // GetCommandList parses the project file and then its .vbs program. A null or
                    // empty result leaves pobjTxScript untouched.
                    lists = mobjDLProjectReader.GetCommandList();
                    if (lists!=null && lists.Count > 0)
                    {
                        // Replaces the script's commands and then resets its identity. The file
                        // name is empty while InitDataSource(true) runs and becomes Untitled.TxR
                        // afterwards. The lock flag and password are cleared, and only then is the
                        // new list serialized.
                        pobjTxScript.CommandList.Clear();
                        pobjTxScript.TxRfilename = string.Empty;
                        pobjTxScript.CommandList = lists;
                        pobjTxScript.InitDataSource(true);
                        pobjTxScript.TxRfilename = "Untitled.TxR";
                        pobjTxScript.IsSHUTTLEfileLocked = false;
                        pobjTxScript.SHUTTLEfilePassword = string.Empty;
                        pobjTxScript.SerializeCommandList();
                    }
                }   
            }
            finally
            {
                lists = null;
            }          
        }

        private class DLEasyTester
        {
            /// <summary>
            /// Entire file text. The first of ValidateETF or Parse to run sets it to null, so a
            /// second call on the same instance has nothing to split.
            /// </summary>
            private string mstrETFStream;
            private string mstrDestFolderName;
            /// <summary>
            /// A missing or unreadable list file fails here, before any parsing, with the exception
            /// StreamReader raises.
            /// </summary>
            public DLEasyTester(string pstrDLEasyTesterFileName, string pstrFolderName)
            {
                TextReader textReader=null;
                using (textReader = new StreamReader(pstrDLEasyTesterFileName))
                {
                    mstrETFStream = textReader.ReadToEnd();
                    textReader.Close();
                }
                mstrDestFolderName = pstrFolderName;
            }

            /// <summary>
            /// This method calls the writer methods to write the 
            /// DL mapping to Shuttle Transformation script
            /// </summary>
            public string Parse()
            {
                // Receives the .TxR path of the first active project and is the return value. It
                // stays null when the file has seven lines or fewer or no entry is active.
                string renamedDLProject=null;
                int index = 7;
                int toCount = 0;
                ArrayList objRenameProjectNames = null;

                try
                {
                    
                    // Lines are split on CRLF only, so the list file is expected to use Windows
                    // line endings.
                    Regex objNewLineDelimRegex = new Regex("\r\n");

                    string[] objEasyTesterFields = objNewLineDelimRegex.Split(mstrETFStream);

                    mstrETFStream = null;
                    //Check that the EasyTester file is not blank
                    toCount = objEasyTesterFields.Length;
                    if (toCount == 0)
                    {
                        throw new Exception("EasyTester file is empty.");
                    }

                    //Trim string fields
                    for (int tiFieldIndex = 0; tiFieldIndex < objEasyTesterFields.Length; tiFieldIndex++)
                    {
                        // Trimming lets the exact comparisons below ("[LastProt]", "True",
                        // "False", ".DLPrj") match lines that carry surrounding spaces.
                        objEasyTesterFields[tiFieldIndex] = objEasyTesterFields[tiFieldIndex].Trim();
                    }

                    //Read global parameters from ETF
                    string projectName = objEasyTesterFields[0];
                    string parameterizationFile = objEasyTesterFields[1];//False
                    string landscapeCreated = objEasyTesterFields[2];//True
                    string autoSuggestionInfoDialog = objEasyTesterFields[3];//True
                    string testDefinitionVersion = objEasyTesterFields[4];//3.1

                    //Last Protocol comes after Test Definition Version 3.1 and before first project
                    string lastProtocol = string.Empty;
                    if (objEasyTesterFields[5].Equals("[LastProt]"))
                    {
                        lastProtocol = objEasyTesterFields[6];
                    }

                    if (objEasyTesterFields.Length > 7)
                    {
                        objRenameProjectNames = new ArrayList();

                        //Read project names and store in temporary array
                        index = 7;
                        // The first pass only collects target names. Each entry is a .DLPrj file
                        // name followed, two lines on, by a True/False active flag. A recognised
                        // flag means a three-line entry; anything else means a two-line entry. The
                        // scan stops at the first empty line or the first line not ending in
                        // .DLPrj. Example: 7 a.DLPrj, 9 True, 10 b.DLPrj, 12 False, 13 c.DLPrj, 15
                        // True, 16 empty gives [a.TxR, c.TxR] under the destination folder.
                        while (objEasyTesterFields[index].Length > 0)
                        {
                            if (!objEasyTesterFields[index].EndsWith(".DLPrj", StringComparison.InvariantCultureIgnoreCase))
                                break;

                            //Check whether DL Project is active
                            if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase) || objEasyTesterFields[index + 2].Equals("False", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (objRenameProjectNames.Count == 0)
                                    {
                                        // Remember first shuttle file name to be loaded in UI
                                        renamedDLProject = Path.Combine(mstrDestFolderName, Path.GetFileNameWithoutExtension(objEasyTesterFields[index]) + ".TxR");
                                    }
                                    //remember all other shuttle files used for chaining
                                    objRenameProjectNames.Add(Path.Combine(mstrDestFolderName, Path.GetFileNameWithoutExtension(objEasyTesterFields[index]) + ".TxR"));
                                }
                                index += 3; //next DLPrj entry
                            }
                            else
                                index += 2; // Project is missing Abort option so only <filaname><cr> present for a project can be a result of an iRule clean up
                        }
 
                        //Write to TxR files
                        index = 7;//index of first DLPrj
                        // Index into objRenameProjectNames of the script that the next active
                        // project should link to. Starting at 1 makes each active project point at
                        // the one after it.
                        int patternMatch = 1;
                        string renamedDLProject1 = null;
                        // The second pass must apply exactly the same stepping and flag rules as
                        // the first, or active project k would no longer line up with name k in
                        // objRenameProjectNames.
                        while (objEasyTesterFields[index].Length > 0)
                        {
                            if (!objEasyTesterFields[index].EndsWith(".DLPrj", StringComparison.InvariantCultureIgnoreCase))
                                break;

                            //Check whether DL Project is active
                            if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase) || objEasyTesterFields[index + 2].Equals("False", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    renamedDLProject1 = null;
                                    // With active projects A, B, C the list is [A, B, C]. A links
                                    // to B (patternMatch 1→2), B links to C (2→3), and C gets null
                                    // because 3 is not below the count of 3. The scripts form a
                                    // chain ending at C.
                                    if (objRenameProjectNames.Count > 0 && patternMatch < objRenameProjectNames.Count)
                                    {
                                        renamedDLProject1 = objRenameProjectNames[patternMatch].ToString();
                                        patternMatch++;
                                    }
                                    // The .DLPrj name is used exactly as written in the list; a
                                    // relative name resolves against the process's current
                                    // directory when StreamReader opens it.
                                    SaveDLProjectToShuttleFile(objEasyTesterFields[index], renamedDLProject1);
                                }
                                index += 3; //next DLPrj entry
                            }
                            else
                                index += 2; // Project is missing Abort option so only <filaname><cr> present for a project can be a result of an iRule clean up
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    objRenameProjectNames = null;
                }

                return renamedDLProject;
            }//Parse

            /// <summary>
            /// Uses the same header and entry-walking rules as Parse but writes nothing. It only
            /// reports which active projects already have a .TxR target in the destination folder.
            /// </summary>
            public List<string> ValidateETF()
            {
                List<string> lstFilesToOverWrite = new List<string>();
               

                int index = 7;
                int toCount = 0;
                string fileToOverWrite = string.Empty;
                

                try
                {

                    Regex objNewLineDelimRegex = new Regex("\r\n");

                    string[] objEasyTesterFields = objNewLineDelimRegex.Split(mstrETFStream);

                    mstrETFStream = null;
                    //Check that the EasyTester file is not blank
                    toCount = objEasyTesterFields.Length;
                    if (toCount == 0)
                    {
                        throw new Exception("EasyTester file is empty.");
                    }

                    //Trim string fields
                    for (int tiFieldIndex = 0; tiFieldIndex < objEasyTesterFields.Length; tiFieldIndex++)
                    {
                        objEasyTesterFields[tiFieldIndex] = objEasyTesterFields[tiFieldIndex].Trim();
                    }

                    
                    //Read global parameters from ETF
                    string projectName = objEasyTesterFields[0];
                    string parameterizationFile = objEasyTesterFields[1];//False
                    string landscapeCreated = objEasyTesterFields[2];//True
                    string autoSuggestionInfoDialog = objEasyTesterFields[3];//True
                    string testDefinitionVersion = objEasyTesterFields[4];//3.1

                    //Last Protocol comes after Test Definition Version 3.1 and before first project
                    string lastProtocol = string.Empty;
                    if (objEasyTesterFields[5].Equals("[LastProt]"))
                    {
                        lastProtocol = objEasyTesterFields[6];
                    }

                    if (objEasyTesterFields.Length > 7)
                    {


                        //Read project names and collect existing target files
                        index = 7;
                        while (objEasyTesterFields[index].Length > 0)
                        {
                            //Check whether entry is a DL Project
                            if (!objEasyTesterFields[index].EndsWith(".DLPrj", StringComparison.InvariantCultureIgnoreCase))
                                break;

                            //Check whether DL Project is active
                            if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase) || objEasyTesterFields[index + 2].Equals("False", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (objEasyTesterFields[index + 2].Equals("True", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // The target path is built exactly as
                                    // SaveDLProjectToShuttleFile builds it: folder plus project
                                    // name without extension plus .TxR. If the two diverged, this
                                    // check would miss files that Parse later replaces.
                                    fileToOverWrite = Path.Combine(mstrDestFolderName, Path.GetFileNameWithoutExtension(objEasyTesterFields[index]) + ".TxR");
                                    if (File.Exists(fileToOverWrite))
                                    {
                                        lstFilesToOverWrite.Add(fileToOverWrite);
                                    }
                                }
                                index += 3; //next DLPrj entry
                            }
                            else
                                index += 2; // Project is missing Abort option so only <filaname><cr> present for a project can be a result of an iRule clean up
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return lstFilesToOverWrite;
            }//ValidateETF


            /// <summary>
            /// Prepares and transfers control to Project Reader class
            /// </summary>
            /// <param name="pstrProjectFileName"></param>
            /// <param name="pstrNextScriptName">Script to be linked after this one, if any</param>
            private void SaveDLProjectToShuttleFile(string pstrProjectFileName, string pstrNextScriptName)
            {
                // Converts one project with a fresh DLProjectReader and saves it as a .TxR named
                // after the project, in the destination folder.
                DLProjectReader objDLProjectReader = null;
                TxScript objTxScript = null;

                try
                {
                    objDLProjectReader = new DLProjectReader(pstrProjectFileName);
                    objTxScript = new TxScript();
                    objTxScript.CommandList = objDLProjectReader.GetCommandList();
                    if (pstrNextScriptName != null)
                    {
                        // Index 2 places the link after SaveDSonRun and TxVersion and ahead of the
                        // project title, following the header order of
                        // WriteTextCommandsToCommandSet.
                        objTxScript.CommandList.Insert(2, new LinkedScript(pstrNextScriptName, false, false, false, false));
                    }
                    // Target name is the project's file name without extension plus .TxR, matching
                    // the paths collected in Parse and ValidateETF.
                    objTxScript.Save(Path.Combine(mstrDestFolderName, Path.GetFileNameWithoutExtension(pstrProjectFileName) + ".TxR"), (short)ShuttleEngine.ShuttleFile.EnuSavingFor.Converter);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    objTxScript = null;
                    objDLProjectReader = null;
                }
            }//SaveDLProjectToShuttleFile
        }

        /// <summary>
        /// Converts one Dataloader project and its recorded .vbs program into Shuttle commands.
        /// GetCommandList is meant to run once per instance. ParseProject nulls the project text,
        /// and the loop buffer and line-item marker are left as ParseProgram ends.
        /// </summary>
        private class DLProjectReader
        {
            /// <summary>
            /// Collects everything parsed for this project; its command objects are later added by
            /// reference to the returned list.
            /// </summary>
            private DLProjectCmds mobjDLCommandList;
            private string mstrProjectStream;

            /// <summary>
            /// Buffer of an open loop. It is null when no loop is open. Otherwise it starts with a
            /// DoWhileCmd and gathers indented clones until a [-] marker flushes it into
            /// MapperCommandList.
            /// </summary>
            private ArrayList mobjDoWhileFieldsList;
            /// <summary>
            /// Marker text that opened the current loop. A value of [+2] makes each buffered
            /// command's row index shift by PlusTwoLoopRowOffset.
            /// </summary>
            private string mstrLineItemId;

            #region Constructor

            public DLProjectReader(string pstrDLFileName)
            {
                TextReader textReader=null;

                using (textReader = new StreamReader(pstrDLFileName))
                {
                    mstrProjectStream = textReader.ReadToEnd();
                    textReader.Close();
                }

                // ProjectFileName must be set here, because ParseProject resolves relative paths
                // against that file's folder.
                mobjDLCommandList = new DLProjectCmds();
                mobjDLCommandList.ProjectFileName = pstrDLFileName;

            }//Constructor

            #endregion Constructor

            internal ArrayList GetCommandList()
            {
                ArrayList objCommandList = new ArrayList();

                // ParseProject must run first: ParseProgram opens ProgramFileName and the workbook
                // named in DatasourceFileName, both filled in by ParseProject.
                ParseProject();

                ParseProgram();

                if (mobjDLCommandList.MapperCommandList.Count > 0)
                {
                    // Header commands go first, then the transaction name, a separator line and
                    // the converted mapper commands.
                    WriteTextCommandsToCommandSet(objCommandList);

                    WriteMapperCommandsToCommandSet(objCommandList);
                }

                return objCommandList;
            }//GetCommandList

            private void ParseProject()
            {
                Regex objNewLineDelimRegex = null;
                string[] objTinyFields = null;

                try
                {
                    objNewLineDelimRegex = new Regex("\r\n");

                    // Same CRLF-only split as the list file. Every line is trimmed before the
                    // fixed field positions below are read.
                    objTinyFields = objNewLineDelimRegex.Split(mstrProjectStream);

                    mstrProjectStream = null;

                    int toCount = objTinyFields.Length;
                    if (toCount == 0)
                        throw new Exception("Project file is empty.");

                    //Trim Fields
                    int tiFieldIndex;
                    for (tiFieldIndex = 0; tiFieldIndex < objTinyFields.Length; tiFieldIndex++)
                    {
                        objTinyFields[tiFieldIndex] = objTinyFields[tiFieldIndex].Trim();
                    }

                    bool valueRead = false;
                    long colNum = 0;
                    int intValue = 0;
                    string folderpath = string.Empty;
                    folderpath = Path.GetDirectoryName(mobjDLCommandList.ProjectFileName);
                    // The trailing separator matters because GetAbsolutePath joins by plain
                    // concatenation. Example: a project at C:\p\x.DLPrj gives C:\p\, and
                    // .\prog.vbs then becomes C:\p\prog.vbs.
                    folderpath = folderpath + Path.DirectorySeparatorChar;
                    //Read Project File

                    //iFields[2] = ProgramPath\ProgramName.vbs
                    mobjDLCommandList.ProgramFileName = GetAbsolutePath(folderpath, objTinyFields[2]);

                    //iFields[4] = logpath
                    mobjDLCommandList.LogFileName = GetAbsolutePath(folderpath, objTinyFields[4]);

                    //iFields[5] - Protocolpath
                    mobjDLCommandList.ProtocolPath = GetAbsolutePath(folderpath, objTinyFields[5]);

                    //iFields[6] = Project title
                    mobjDLCommandList.ProjectTitle.Text = objTinyFields[6];

                    //iFields[8] = DataSource Path and Name
                    mobjDLCommandList.DatasourceFileName.Filename = GetAbsolutePath(folderpath, objTinyFields[8]);

                    //iFields[11] = Sheet
                    mobjDLCommandList.RowSource.SheetName = objTinyFields[11];

                    //iFields[13] = First Row
                    valueRead = long.TryParse(objTinyFields[13], out colNum);
                    // On failure TryParse leaves colNum at 0, so the assignment is followed by a
                    // fallback to 4, matching the DLProjectCmds default.
                    mobjDLCommandList.StartRow.Number = colNum;
                    if (!valueRead)
                        mobjDLCommandList.StartRow.Number = 4;

                    //iFields[19] = StopAfterFirstRowFlag, iFields[12] = Last Row
                    if (objTinyFields[19].Equals("1"))
                    {
                        // A flag of 1 stores 0 as the stop count. Otherwise the count is last row
                        // minus first row plus one: first 4 and last 10 give 7. An unparsable last
                        // row gives 1. StartRow must already be set, because the count subtracts
                        // it.
                        mobjDLCommandList.StopAfterRow.Number = 0;
                    }
                    else
                    {
                        valueRead = long.TryParse(objTinyFields[12], out colNum);
                        mobjDLCommandList.StopAfterRow.Number = colNum - mobjDLCommandList.StartRow.Number + 1;
                        if (!valueRead)
                            mobjDLCommandList.StopAfterRow.Number = 1;
                    }

                    // Stored as read; it does not change the command list written below.
                    mobjDLCommandList.MinimizeSapGuiOnRun = objTinyFields[18];

                    //iFields[20]
                    //RunningMode
                    valueRead = int.TryParse(objTinyFields[20], out intValue);
                    // Zero maps to Step and any other number to Show. A failed parse also ends in
                    // Step, since TryParse yields 0 and the fallback repeats it.
                    mobjDLCommandList.RunMode.Value = Convert.ToInt16(intValue == 0 ? (short)ShuttleEngine.CommandManager.EnuRunMode.Step : (short)ShuttleEngine.CommandManager.EnuRunMode.Show);
                    if (!valueRead)
                        mobjDLCommandList.RunMode.Value = (short)ShuttleEngine.CommandManager.EnuRunMode.Step;

                    //iFields[22]
                    //PlusTwoLoopRowOffset
                    valueRead = int.TryParse(objTinyFields[22], out intValue);
                    // Only a parsable value replaces the default offset of 1 used by [+2] loops.
                    if (valueRead)
                        mobjDLCommandList.PlusTwoLoopRowOffset = intValue;
                }
                finally
                {
                    objNewLineDelimRegex = null;
                    objTinyFields = null;
                }
            }//ParseProject

            private void ParseProgram()
            {
                TextReader textReader = null;
                FieldCmd objFieldCmd = new FieldCmd();
                ExcelDataSource objMsExcel = null;
                bool blnLoopingRow = false;
                string[] objTinyFields = null;
                string stream = null;
                string vbsCmd = null;
                string txnRecording = null;
                string excelCol = null;
                short dotPos = -1;

                // Each CRLF-separated line of the program is one recorded GUI command. The lines
                // are not trimmed here, and the raw text is what ModifyVbsCmdForTxFVal later
                // rewrites.
                using (textReader = new StreamReader(mobjDLCommandList.ProgramFileName))
                {
                    stream = textReader.ReadToEnd();
                    textReader.Close();
                    Regex newlinedel = new Regex("\r\n");
                    objTinyFields = newlinedel.Split(stream);
                    mstrProjectStream = null;
                }

                try
                {
                    // Reads the project's workbook through the ExcelDataSource type, sharing the
                    // DatasourceFileName and RowSource command objects filled in by ParseProject.
                    objMsExcel = new SpreadSheetGear();
                    objMsExcel.DataSourceName = mobjDLCommandList.DatasourceFileName;
                    objMsExcel.RowSource = mobjDLCommandList.RowSource;

                    // When the workbook is missing, the not-found message below is thrown and no
                    // mapper command is added.
                    if (objMsExcel.DatasourceExists())
                    {
                        objMsExcel.Open();
                        objMsExcel.OpenDatasource();
                        objMsExcel.OpenRowsource();
                        // Cell at row 2, column 1 supplies the transaction name, stored in the
                        // SAPTxnName object that heads the mapper output.
                        mobjDLCommandList.SapTransactionName.Text = objMsExcel.Read(2, 1);

                        txnRecording = "Dataloader";


                        // The screen command is the first mapper entry, ahead of every converted
                        // line.
                        mobjDLCommandList.MapperCommandList.Add(new ScreenCmd(txnRecording, ".", mobjDLCommandList.SapTransactionName.Text));

                        // fieldStartIndex holds the last spreadsheet column consumed; each command
                        // mapped to the sheet takes fieldStartIndex + 1.
                        int fieldStartIndex = 0;
                        int optionParserOffset = 1;//option parser reads column for command list
                        
                        if (objTinyFields[0].IndexOf(@""").maximize", StringComparison.InvariantCultureIgnoreCase) > -1)
                            optionParserOffset = fieldStartIndex + 2;
                        else
                            optionParserOffset = fieldStartIndex + 1;

                        fieldStartIndex = optionParserOffset - 1;
                        for (int toCount = optionParserOffset; toCount < objTinyFields.Length; toCount++)
                        {
                            
                            // The trimmed copy is used for the tests below; the raw line
                            // objTinyFields[toCount] is what gets rewritten.
                            vbsCmd = objTinyFields[toCount].ToString().Trim();
                            objFieldCmd = new FieldCmd();
                            blnLoopingRow = false;
                            
                            //Ignore Blank strings
                            if (vbsCmd.Trim().Length == 0) { continue; }

                            // Window-maximize lines are dropped anywhere in the program and
                            // consume no column.
                            if (vbsCmd.IndexOf(@"wnd[0]"").maximize", StringComparison.InvariantCultureIgnoreCase) > -1) { continue; }

                            //Test and GetSetValue commands in EasyTester project file
                            if (vbsCmd.StartsWith("Test", StringComparison.InvariantCultureIgnoreCase))
                            {
                                //A Test command becomes a conditional comparing the control with the next Excel column
                                vbsCmd = vbsCmd.Split(' ')[1];

                                // Consumes the next column. Example: Test "wnd[0]/usr/txtX" with
                                // quotes removed becomes +IF#&[wnd[0]/usr/txtX | A1-TV | Compare]=
                                // followed by that column's name.
                                fieldStartIndex++;

                                dotPos = Convert.ToInt16(fieldStartIndex);
                                excelCol = ShuttleEngine.UtilityFiles.ExcelUtils.GetColumnName(ref dotPos);
                                excelCol = "+IF#&[" + vbsCmd.Replace("\"", string.Empty) + " | A1-TV | Compare]=" + excelCol;
                                mobjDLCommandList.MapperCommandList.Add(ShuttleCommand.GetCommandObject(excelCol, 0, 0, 0));
                                // The +EI is added immediately, so each Test yields an IF/end pair
                                // with nothing between. Its continue also skips the loop-marker
                                // checks, so Test commands are never buffered into an open loop.
                                mobjDLCommandList.MapperCommandList.Add(ShuttleCommand.GetCommandObject(@"+EI", 0, 0, 0));
                                continue;
                            }
                            else if (vbsCmd.StartsWith("GetSetValue", StringComparison.InvariantCultureIgnoreCase))
                            {
                                objFieldCmd.FieldName = "%GSVAL";
                                objFieldCmd.Description = "GetSetValue";
                                // The second space-separated token T becomes (T).text =
                                // "_TxFValTx_", and the command reads from the screen into the
                                // next column. Like Test, it bypasses loop buffering.
                                objFieldCmd.GuiScriptCommand = "(" + vbsCmd.Split(' ')[1] + ").text = \"_TxFValTx_\"";

                                fieldStartIndex++;

                                dotPos = Convert.ToInt16(fieldStartIndex);
                                objFieldCmd.MappedToValue = ShuttleEngine.UtilityFiles.ExcelUtils.GetColumnName(ref dotPos);
                                objFieldCmd.RowType = ShuttleEngine.CommandManager.EnuRowType.READFROMSAP_ROW;
                                objFieldCmd.MappingType = ShuttleEngine.CommandManager.EnuMappingType.READFROMSAP;

                                mobjDLCommandList.MapperCommandList.Add(objFieldCmd);
                                continue;
                            }

                            // Focus and caret commands become a fixed cursor-position field and
                            // consume no column. This test runs before the mapping check, so it
                            // wins over properties such as .text on the same line.
                            if (vbsCmd.IndexOf(".setfocus", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                                vbsCmd.IndexOf(".caretposition", StringComparison.InvariantCultureIgnoreCase) > -1)
                            {
                                objFieldCmd.FieldName = "BDC_CURSOR";
                                objFieldCmd.Description = "BDC_CURSOR";
                                objFieldCmd.MappingType = EnuMappingType.FIXEDVALUEUPLOAD;
                                objFieldCmd.GuiScriptCommand = ModifyVbsCmdForTxFVal(objTinyFields[toCount], objFieldCmd);
                            }
                            else if (!VbsCommandMappedWithExcel(vbsCmd))
                            {
                                //Assumes non-certified control and converts to FVU
                                objFieldCmd.MappingType = EnuMappingType.FIXEDVALUEUPLOAD;
                                objFieldCmd.GuiScriptCommand = ModifyVbsCmdForTxFVal(objTinyFields[toCount], objFieldCmd);
                                // SetFieldNameAndDesc derives the name from the rewritten command,
                                // because no spreadsheet column supplies one.
                                SetFieldNameAndDesc(objFieldCmd);
                            }// VBSCommandMappedwithexcel
                            else
                            {


                                // Mapped commands consume the next column. Row 3 supplies the
                                // description, and row 1 decides between fixed and uploaded
                                // values.
                                fieldStartIndex = fieldStartIndex + 1;
                                objFieldCmd.Description = objMsExcel.Read(3, fieldStartIndex);

                                vbsCmd = objMsExcel.Read(1, fieldStartIndex);

                                // *** in row 1 turns the column into a fixed value. The column is
                                // still consumed, but the value recorded in the script is kept,
                                // and SetFieldNameAndDesc replaces the provisional field name.
                                if (vbsCmd.Equals("***"))
                                {
                                    objFieldCmd.MappingType = EnuMappingType.FIXEDVALUEUPLOAD;
                                    objFieldCmd.GuiScriptCommand = objTinyFields[toCount];
                                    objFieldCmd.FieldName = objFieldCmd.Description;
                                    objFieldCmd.GuiScriptCommand = ModifyVbsCmdForTxFVal(objTinyFields[toCount], objFieldCmd);
                                    SetFieldNameAndDesc(objFieldCmd);
                                }
                                else
                                {
                                    objFieldCmd.MappingType = EnuMappingType.UPLOADFROMDS;
                                    objFieldCmd.GuiScriptCommand = ModifyVbsCmdForTxFVal(objTinyFields[toCount], objFieldCmd);

                                    dotPos = Convert.ToInt16(fieldStartIndex);
                                    // Replaces the recorded value that ModifyVbsCmdForTxFVal
                                    // stored with the column's name, so the value is read from the
                                    // sheet at run time.
                                    objFieldCmd.MappedToValue = ShuttleEngine.UtilityFiles.ExcelUtils.GetColumnName(ref dotPos);
                                    objFieldCmd.FieldName = GetFieldName(objFieldCmd.GuiScriptCommand);
                                    if (objFieldCmd.Description.Length == 0)
                                        objFieldCmd.Description = objFieldCmd.FieldName;

                                    // Row-selection commands consume one more column and are not
                                    // flagged as looping. Every other uploaded command is flagged
                                    // as looping when buffered.
                                    if (objTinyFields[toCount].IndexOf(".getAbsoluteRow", StringComparison.InvariantCultureIgnoreCase) > -1)
                                    {
                                        fieldStartIndex++;
                                        blnLoopingRow = false;
                                    }
                                    else
                                        blnLoopingRow = true;
                                }
                            }//VBScommandMappedwithexcel

                            //Check & Add DoWhile [To save DL Looping Information]
                            CheckAndAddDoWhileCmd(fieldStartIndex, objMsExcel);

                            //Add Command To DoWhile If Applicable
                            if (mobjDoWhileFieldsList != null)
                            {
                                //Modify command to pickup row pointer from next row if option '+2' is specified
                                if (mstrLineItemId != null)
                                {
                                    // The row shift is applied to objFieldCmd itself, before
                                    // buffering. Both the buffered clone and the directly added
                                    // command therefore carry the shifted row.
                                    if (mstrLineItemId.Equals("[+2]", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        ModifyVbsCmdForPlusTwoLoop(objFieldCmd, mobjDLCommandList.PlusTwoLoopRowOffset);
                                    }
                                }
                                // The DoWhile check just above runs first, so the command in the
                                // column that carries the opening marker is itself buffered.
                                // Commands that consume no column re-check the previous column,
                                // which is harmless: a loop opens only when none is open.
                                AddCommandToDoWhileFieldsList(objFieldCmd, blnLoopingRow);
                            }

                            if (objFieldCmd != null)
                            {
                                // The command is appended before the loop-end check that follows.
                                // A command sitting in the [-] column therefore lands inside the
                                // loop before LoopCmd closes it.
                                mobjDLCommandList.MapperCommandList.Add(objFieldCmd);
                            }

                            //Check & Add LoopCmd [To save DL Looping Information]
                            CheckAndAddLoopCmd(fieldStartIndex, objMsExcel, objFieldCmd, blnLoopingRow);
                        }

                        //Write Log Column option into ##TxR file
                        dotPos = Convert.ToInt16(fieldStartIndex + 2);
                        // The log column sits two past the last consumed column: last 10 gives
                        // column 12.
                        mobjDLCommandList.LogCol.ColName = ShuttleEngine.UtilityFiles.ExcelUtils.GetColumnName(ref dotPos);
                        mobjDLCommandList.LogCol.RowType = ShuttleEngine.CommandManager.EnuRowType.LOG_ROW;

                    }
                    else
                    {
                        // The message is the resource IDS_FileNotFound filled with the workbook
                        // path.
                        throw new Exception(string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_FileNotFound, mobjDLCommandList.DatasourceFileName.Filename));
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs whether conversion succeeded or threw, so the workbook opened above is
                    // closed on both paths.
                    if (objMsExcel != null)
                        objMsExcel.Close(true);

                    objMsExcel = null;
                }
            }//ParseProgram

            /// <summary>
            /// Example: ("wnd[0]/tbar[0]/btn[3]").press gives tempCmd .press. The last / then
            /// yields btn[3]").press, which is rewritten to btn[3].press, becomes btn[3].press()
            /// and gets the description Back   (F3).
            /// </summary>
            private void SetFieldNameAndDesc(FieldCmd objFieldCmd)
            {
                int x;
                // x + 2 lands on the dot after the closing parenthesis, so tempCmd starts with the
                // property name, for example .sendVKey "_TxFValTx_".
                x = objFieldCmd.GuiScriptCommand.IndexOf(@""").");
                string tempCmd = objFieldCmd.GuiScriptCommand.Substring(x+2);
                x = tempCmd.IndexOf(" ");
                if (x > -1)
                {
                    objFieldCmd.FieldName = tempCmd.Substring(0, x);
                }
                else
                {
                    objFieldCmd.FieldName = tempCmd;
                }
                if (tempCmd.StartsWith(".sendvkey", StringComparison.InvariantCultureIgnoreCase))
                {
                    // For a command such as ("wnd[0]").sendVKey "_TxFValTx_", the main window
                    // gives MainWindow.sendVKey(). Any other wnd[ gives Window.sendVKey(), and
                    // without either the name stays .sendVKey().
                    x = objFieldCmd.GuiScriptCommand.IndexOf(@"""wnd[0]""", StringComparison.InvariantCultureIgnoreCase);
                    if (x > -1)
                    {
                        objFieldCmd.FieldName = @"MainWindow.sendVKey()";
                    }
                    else
                    {
                        x = objFieldCmd.GuiScriptCommand.IndexOf(@"""wnd[", StringComparison.InvariantCultureIgnoreCase);
                        if (x > -1)
                        {
                            objFieldCmd.FieldName = @"Window.sendVKey()";
                        }
                    }
                }
                else if (tempCmd.Equals(".press", StringComparison.InvariantCultureIgnoreCase))
                {
                    x = objFieldCmd.GuiScriptCommand.LastIndexOf("/");
                    if (x > -1)
                    {
                        objFieldCmd.FieldName = objFieldCmd.GuiScriptCommand.Substring(x+1);
                        objFieldCmd.FieldName = objFieldCmd.FieldName.Replace(@""").", ".");
                    }
                    if (objFieldCmd.GuiScriptCommand.IndexOf(@"/tbar[0]/btn[3]""") > -1)
                    {
                        objFieldCmd.Description = "Back   (F3)";
                    }
                    else if (objFieldCmd.GuiScriptCommand.IndexOf(@"/tbar[0]/btn[15]""") > -1)
                    {
                        objFieldCmd.Description = "Log off   (Shift+F3)";
                    }
                }
                // Names ending in ")" are left alone; all others get "()". An empty description
                // falls back to the finished name.
                if (!objFieldCmd.FieldName.EndsWith(")"))
                    objFieldCmd.FieldName += "()";
                if (objFieldCmd.Description.Length == 0)
                    objFieldCmd.Description = objFieldCmd.FieldName;

            }

            /// <summary>
            /// Builds field name based on component name containing "/" also builds name based on property 
            /// used by vbs command e.g. press
            /// </summary>
            /// <param name="pstrVbsCommand"></param>
            /// <returns></returns>
            private string GetFieldName(string pstrVbsCommand)
            {
                // Example: ("wnd[0]/usr/ctxtX").text = "_TxFValTx_" splits into label
                // ("wnd[0]/usr/ctxtX and property .text = "_TxFValTx_". Cutting at the last / and
                // the first space gives ctxtX.text. Without "). the result is an empty string.
                string retVal=null;
                int x;
                x = pstrVbsCommand.IndexOf(@""").");
                string labelPortion = string.Empty;
                string propertyPortion = string.Empty;
                if (x > -1)
                {
                    labelPortion = pstrVbsCommand.Substring(0, x);
                    propertyPortion = pstrVbsCommand.Substring(x + 2);
                    // The last / is searched in the whole command and applied to the label part,
                    // which is a prefix of that command.
                    x = pstrVbsCommand.LastIndexOf("/");
                    if (x > -1)
                    {
                        labelPortion = labelPortion.Substring(x + 1);
                    }
                    x = propertyPortion.IndexOf(" ");
                    if (x > -1)
                    {
                        propertyPortion = propertyPortion.Substring(0, x);
                    }
                }
                retVal = labelPortion + propertyPortion;
                return retVal;
            }//GetFieldName

            /// <summary>
            /// Checks whether current cell defines a DoWhile Row, when such cell is found, it instantiates the DoWhileCmd object and
            /// sets the row position
            /// </summary>
            /// <param name="pintXLColumn"></param>
            /// <param name="objMsExcel"></param>
            private void CheckAndAddDoWhileCmd(int pintXLColumn,ExcelDataSource objMsExcel)
            {
                // Loop markers live one row below StartRow, and the header read as the doorstop is
                // in StartRow itself. With StartRow 4, markers come from row 5 and the header from
                // row 4.
                string strLineItemId = objMsExcel.Read(mobjDLCommandList.StartRow.Number + 1, pintXLColumn);
                strLineItemId = strLineItemId.Trim();
                if (strLineItemId.Length > 0)
                {
                    if (strLineItemId.Equals("[+1]", StringComparison.InvariantCultureIgnoreCase) ||
                        strLineItemId.Equals("<+>", StringComparison.InvariantCultureIgnoreCase) ||
                        strLineItemId.Equals("[+2]", StringComparison.InvariantCultureIgnoreCase) ||
                        strLineItemId.Equals("[+3]", StringComparison.InvariantCultureIgnoreCase) ||
                        strLineItemId.Equals("[+4]", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Set Derived Doorstop Value from Excel Column Header cell
                        if (mobjDoWhileFieldsList == null)
                        {
                            string strDerivedDoorStop = objMsExcel.Read(mobjDLCommandList.StartRow.Number, pintXLColumn);
                            strDerivedDoorStop = strDerivedDoorStop.Trim();
                            if (strDerivedDoorStop.Trim().Length == 0)
                            {
                                // An empty header cell is replaced by H as the doorstop value.
                                strDerivedDoorStop = "H";
                            }
                            mobjDoWhileFieldsList = new ArrayList();
                            Int16 colNum = Convert.ToInt16(pintXLColumn);
                            // The DoWhileCmd takes the column's name, the doorstop, the marker
                            // text, false and an empty string. It is the first entry of the
                            // buffer.
                            mobjDoWhileFieldsList.Add(new DoWhileCmd(ShuttleEngine.UtilityFiles.ExcelUtils.GetColumnName(ref colNum), strDerivedDoorStop, strLineItemId, false, string.Empty));
                            mstrLineItemId = strLineItemId;
                        }
                    }
                }
            }

            /// <summary>
            /// When LoopEnd delimiter [-] is found, this method flushes all buffered loop commands into
            /// MapperCommandList
            /// </summary>
            /// <param name="pintXLColumn"></param>
            /// <param name="objMsExcel"></param>
            /// <returns></returns>
            private bool CheckAndAddLoopCmd(int pintXLColumn,ExcelDataSource objMsExcel,FieldCmd objFieldCmd, bool pblnLoopingRow)
            {
                // Reads the same marker row as CheckAndAddDoWhileCmd. Returns true only when an
                // open loop was closed here.
                bool blnLoopingCmdFound = false;
                string readLoopEndDelimiter = objMsExcel.Read(mobjDLCommandList.StartRow.Number + 1, pintXLColumn);
                readLoopEndDelimiter = readLoopEndDelimiter.Trim();
                if (readLoopEndDelimiter.Length > 0)
                {
                    if (readLoopEndDelimiter.Equals("[-]", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (mobjDoWhileFieldsList != null)
                        {
                            // The flush order is DoWhileCmd, then the buffered clones in the order
                            // they were added, then LoopCmd.
                            mobjDoWhileFieldsList.Add(new LoopCmd());

                            for (int xx = 0; xx < mobjDoWhileFieldsList.Count; xx++)
                            {
                                mobjDLCommandList.MapperCommandList.Add(mobjDoWhileFieldsList[xx]);
                            }
                            // Resetting both fields lets a later opening marker start a new loop.
                            // A [-] met with no open loop changes nothing.
                            mobjDoWhileFieldsList = null;
                            mstrLineItemId = null;
                            blnLoopingCmdFound = true;
                        }
                    }
                }
                return blnLoopingCmdFound;
            }


            /// <summary>
            /// Buffers all future commands to be written to shuttle file into ArrayList. The array is flushed when the loop end delimiter "[-]" is found
            /// </summary>
            /// <param name="objFieldCmd"></param>
            private void AddCommandToDoWhileFieldsList(FieldCmd objFieldCmd, bool pblnLoopingRow)
            {
                if (mobjDoWhileFieldsList != null)
                {
                    // IndentLevel 1 and Looping_Row are set on the value Clone returns, not on
                    // objFieldCmd, which ParseProgram also adds to MapperCommandList.
                    FieldCmd objClonedClone = objFieldCmd.Clone();
                    objClonedClone.IndentLevel = 1;
                    objClonedClone.Looping_Row = pblnLoopingRow;
                    mobjDoWhileFieldsList.Add(objClonedClone);
                }
            }
            /// <summary>
            /// Checks whether the vbs command uses a property that is mapped to an Excel column
            /// </summary>
            /// <param name="pstrVbsCommand"></param>
            /// <returns></returns>
            private bool VbsCommandMappedWithExcel(string pstrVbsCommand)
            {
                // The first group of property tests is case-insensitive. The .select group below
                // compares case-sensitively.
                bool vbsMappedWithXL = false;
                if (pstrVbsCommand.IndexOf(".text", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                   pstrVbsCommand.IndexOf(".key", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                   pstrVbsCommand.IndexOf(".modifycell", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                   pstrVbsCommand.IndexOf(".getAbsoluteRow", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                   pstrVbsCommand.IndexOf(".sendVKey", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                   pstrVbsCommand.IndexOf(".press", StringComparison.InvariantCultureIgnoreCase) > -1
                   )
                {
                    vbsMappedWithXL = true;
                }
                else if (pstrVbsCommand.IndexOf(".select") > -1)
                {
                    // Example: ("x").selected = true is mapped; ("x").selected with no true or
                    // false is not. A plain .select counts as mapped only when "TAB" appears in
                    // the command, as in a tab-strip id.
                    if ((pstrVbsCommand.IndexOf("\").selected ") > -1)
                        && (pstrVbsCommand.IndexOf("true") <= -1) && (pstrVbsCommand.IndexOf("false") <= -1))
                    {
                        vbsMappedWithXL = false;
                    }
                    else
                    {
                        if (pstrVbsCommand.IndexOf("\").selected ") > -1)
                        {
                            if ((pstrVbsCommand.IndexOf("true") > -1) || (pstrVbsCommand.IndexOf("false") > -1))
                            {
                                vbsMappedWithXL = true;
                            }
                        }

                        if (pstrVbsCommand.IndexOf("TAB") > -1)
                        {
                            vbsMappedWithXL = true;
                        }

                    }
                }
                
                return vbsMappedWithXL;
            }

            /// <summary>
            /// Converts source vbs command to required format before uploading. Identifies SAP Controls which can
            /// take read input from xls, overrides all other vbs commands to be FVUpload type.
            /// </summary>
            /// <param name="pstrVbsCommand"></param>
            /// <returns></returns>
            private string ModifyVbsCmdForTxFVal(string pstrVbsCommand, FieldCmd pobjFieldCmd)
            {
                // Example: session.findById("wnd[0]/usr/ctxtX").text = "ABC" becomes
                // ("wnd[0]/usr/ctxtX").text = "_TxFValTx_", with MappedToValue ABC.
                string substrAfterProperty = null;
                string subtrAfterAsgnmt = null;
                string rhsValue = null;
                bool idxWhere = false;//True if last occurence of " " (or) "=" character is located
                string SIGNIFICANT_FIELD_PROPERTY = "\").";
                // "). marks the end of the control id; commands without it skip straight to the
                // empty-value default and prefix removal.
                int idxStart = pstrVbsCommand.IndexOf(SIGNIFICANT_FIELD_PROPERTY);
                if (idxStart > -1)
                {
                    substrAfterProperty = pstrVbsCommand.Substring(idxStart + SIGNIFICANT_FIELD_PROPERTY.Length);
                    substrAfterProperty = substrAfterProperty.Trim();
                    idxStart = -1;
                    // The first space or = after the property name separates the property from its
                    // value part. For sendVKey 0 the value part is 0.
                    for (int idx = 0; idx < substrAfterProperty.Length; idx++)
                    {
                        if (substrAfterProperty[idx] == ' ' || substrAfterProperty[idx] == '=')
                        {
                            subtrAfterAsgnmt = substrAfterProperty.Substring(idx).Trim();
                            idxWhere = true;
                            break;
                        }
                    }

                    if (idxWhere)
                    {
                        if (subtrAfterAsgnmt.StartsWith("=", StringComparison.InvariantCultureIgnoreCase))
                        {
                            rhsValue = subtrAfterAsgnmt.Substring(1).Trim();

                            //GetAbsoluteRow(4)
                            int idxStart1 = pstrVbsCommand.IndexOf(".getabsoluteRow(", StringComparison.InvariantCultureIgnoreCase);
                            if (idxStart1 > -1)
                            {
                                int idxEnd1 = pstrVbsCommand.IndexOf(")", idxStart1, StringComparison.InvariantCultureIgnoreCase);
                                string strMappedToValue = pstrVbsCommand.Substring(idxStart1 + 16, idxEnd1 - (idxStart1 + 16));
                                pobjFieldCmd.MappedToValue = strMappedToValue;//keep this in FieldCmd object
                                //start after "(" in ".getabsoluteRow(" and replace text with "_TxFValTx_"
                                pstrVbsCommand = pstrVbsCommand.Substring(0, idxStart1 + 16) + "\"_TxFValTx_\"" + pstrVbsCommand.Substring(idxEnd1);
                                pstrVbsCommand = pstrVbsCommand.Substring("session.findbyid".Length).Trim();
                                // The early return skips the empty-value default below.
                                return pstrVbsCommand;
                            }
                        }
                        else
                        {
                            // Without =, the last comma-separated argument is the value. For
                            // example, .modifyCell 0,"COL","V" gives "V".
                            idxStart = subtrAfterAsgnmt.LastIndexOf(",");
                            if (idxStart > -1)
                            {
                                rhsValue = subtrAfterAsgnmt.Substring(idxStart + 1).Trim();
                            }
                            else
                            {
                                rhsValue = subtrAfterAsgnmt.Trim();
                            }
                        }
                        if (rhsValue != null)
                        {
                            // Only the last occurrence is replaced, so identical text earlier in
                            // the control id stays intact. Example:
                            // session.findById("wnd[0]").sendVKey 0 becomes
                            // session.findById("wnd[0]").sendVKey "_TxFValTx_", with MappedToValue
                            // 0.
                            idxStart = pstrVbsCommand.LastIndexOf(rhsValue);
                            pstrVbsCommand = pstrVbsCommand.Remove(idxStart, rhsValue.Length);
                            pstrVbsCommand = pstrVbsCommand.Insert(idxStart, "\"_TxFValTx_\"");
                            // Surrounding quotes are stripped from the stored value but kept out
                            // of the rewritten command, which carries the quoted placeholder
                            // instead.
                            if (rhsValue.StartsWith(@"""") && rhsValue.EndsWith(@""""))
                            {
                                rhsValue = rhsValue.Substring(1, rhsValue.Length - 2);
                            }
                            pobjFieldCmd.MappedToValue = rhsValue;//keep this in FieldCmd object
                        }
                    }
                }

                // An empty recorded value is stored as a single space.
                if (pobjFieldCmd.MappedToValue.Length == 0)
                    pobjFieldCmd.MappedToValue = " ";

                // Removes the first 16 characters by length. The line is expected to begin with
                // session.findById, in any case, with no leading whitespace.
                pstrVbsCommand = pstrVbsCommand.Substring("session.findbyid".Length).Trim();

                return pstrVbsCommand;
            }//ModifyVbsCmdForTxFVal

            /// <summary>
            /// Example: ("wnd[0]/usr/tblX/txtY[1,3]").text = ... with offset 1 becomes
            /// ...txtY[1,4]).... A field name txtY[1,3].text becomes txtY[1,4].text. The command is
            /// left unchanged when the part after the comma is not a whole number.
            /// </summary>
            private void ModifyVbsCmdForPlusTwoLoop(FieldCmd pobjFieldCmd, int pintLoopOffset)
            {
                int x, y, z;
                string restOfCmd = string.Empty;
                string m = pobjFieldCmd.GuiScriptCommand;
                x = m.IndexOf("]\").", 0, StringComparison.InvariantCultureIgnoreCase);
                if (x > -1)
                {
                    restOfCmd = m.Substring(x);
                    m = m.Substring(0, x);

                    y = m.LastIndexOf("[", StringComparison.InvariantCultureIgnoreCase);
                    if (y > -1)
                    {
                        z = m.IndexOf(",", y, StringComparison.InvariantCultureIgnoreCase);
                        if (z > -1)
                        {
                            if ((z > y) && (z < x))
                            {
                                // tmp runs from the comma to the cut before ]"). and so holds only
                                // the row number.
                                string tmp = m.Substring(z + 1);
                                int newRowNum;
                                bool convertOk = int.TryParse(tmp, out newRowNum);
                                if (convertOk)
                                {
                                    m = m.Substring(0, z + 1) + (newRowNum + pintLoopOffset).ToString() + restOfCmd;
                                    pobjFieldCmd.GuiScriptCommand = m;

                                    y = pobjFieldCmd.FieldName.LastIndexOf("[");
                                    x = pobjFieldCmd.FieldName.LastIndexOf("]");
                                    z = pobjFieldCmd.FieldName.LastIndexOf(",");
                                    // The field name is shifted only when it has a comma between
                                    // its last [ and last ], using the same new row number as the
                                    // command.
                                    if ((z > y) && z < x)
                                    {
                                        pobjFieldCmd.FieldName = pobjFieldCmd.FieldName.Substring(0, z + 1) + (newRowNum + pintLoopOffset).ToString() + pobjFieldCmd.FieldName.Substring(x);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Fixed header order. SaveDLProjectToShuttleFile relies on it, because it inserts the
            /// linked script at index 2, right after TxVersion.
            /// </summary>
            private void WriteTextCommandsToCommandSet(ArrayList pobjCommandList)
            {
                pobjCommandList.Add(new SaveDSonRun("0", false));
                // The recorded version is that of the executing ShuttleEngine assembly.
                pobjCommandList.Add(new TxVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));
                // These are the same objects ParseProject and ParseProgram filled in, so their
                // parsed values appear in the header.
                pobjCommandList.Add(mobjDLCommandList.ProjectTitle);
                pobjCommandList.Add(new DataSourceType((short)ShuttleEngine.CommandManager.EnuDataSourceType.MsExcel));
                pobjCommandList.Add(mobjDLCommandList.DatasourceFileName);
                pobjCommandList.Add(mobjDLCommandList.RowSource);
                pobjCommandList.Add(mobjDLCommandList.StartRow);
                pobjCommandList.Add(mobjDLCommandList.StopAfterRow);
                pobjCommandList.Add(new MappingPattern((short)ShuttleEngine.CommandManager.MappingPatternType.ColumnBased));
                pobjCommandList.Add(mobjDLCommandList.LogCol);
                pobjCommandList.Add(mobjDLCommandList.SAPGuiReleaseNumber);
                pobjCommandList.Add(new LaunchGUI(true));
                pobjCommandList.Add(mobjDLCommandList.RunMode);
            }

            private void WriteMapperCommandsToCommandSet(ArrayList pobjCommandList)
            {
                pobjCommandList.Add(mobjDLCommandList.SapTransactionName);//SAPTxnName object
                // A comment-style separator row sits between the transaction name and the
                // converted commands.
                pobjCommandList.Add(new TextRow("'----------------------------------------------------------------------------"));

                for (int i = 0; i < mobjDLCommandList.MapperCommandList.Count; i++)
                {
                    pobjCommandList.Add(mobjDLCommandList.MapperCommandList[i]);
                }
            }

            /// <summary>
            /// Only paths starting with "." are resolved. Example: folder C:\p\ with .\prog.vbs
            /// gives C:\p\prog.vbs. Absolute paths and bare names are returned unchanged.
            /// </summary>
            private string GetAbsolutePath(string pstrSourcePath, string pstrRelativePath)
            {
                string absolutePath = pstrRelativePath;

                if (pstrRelativePath.StartsWith(".", StringComparison.InvariantCultureIgnoreCase))
                {
                    //Program file path in DL project file maybe relative as in "." when the vbs file
                    //has been selected from the default folder the first time project was saved
                    absolutePath = Path.GetFullPath(pstrSourcePath + absolutePath);
                }
                return absolutePath;
            }
        }

        /// <summary>
        /// Per-project settings and commands. Each command object is created once here, filled
        /// during parsing, and later added by reference to the output list.
        /// </summary>
        private class DLProjectCmds
        {
            private ShuttleEngine.CommandManager.EnuDataSourceType _datasourceType;

            private ShuttleEngine.CommandManager.TxRTitle            _projectTitle = new ShuttleEngine.CommandManager.TxRTitle();
            private ShuttleEngine.CommandManager.RowSourceCmd        _rowSource = new ShuttleEngine.CommandManager.RowSourceCmd();
            private ShuttleEngine.CommandManager.DatasourceNameCmd   _datasourceFileName = new ShuttleEngine.CommandManager.DatasourceNameCmd();
            /// <summary>
            /// Row 4 is the start row until ParseProject reads the project's first-row field or
            /// falls back to this same value.
            /// </summary>
            private ShuttleEngine.CommandManager.StartRow            _startRow = new ShuttleEngine.CommandManager.StartRow(4);
            private ShuttleEngine.CommandManager.StopAfterRow        _stopAfterRow = new ShuttleEngine.CommandManager.StopAfterRow(4);
            private ShuttleEngine.CommandManager.RunMode             _runMode = new ShuttleEngine.CommandManager.RunMode((short)ShuttleEngine.CommandManager.EnuRunMode.Step);
            private ShuttleEngine.CommandManager.SAPTxnName          _sapTransactionName = new ShuttleEngine.CommandManager.SAPTxnName();
            private ShuttleEngine.CommandManager.LogCol              _logCol = new ShuttleEngine.CommandManager.LogCol();
            private ShuttleEngine.CommandManager.SAPGuiRelease       _sAPGuiReleaseNumber = new ShuttleEngine.CommandManager.SAPGuiRelease("47");

            /// <summary>
            /// Commands after the transaction name: the screen command, converted fields, IF pairs
            /// and flushed loops, in program order.
            /// </summary>
            private ArrayList _mapperCommandList = new ArrayList();

            private string _projectFileName = string.Empty;
            private string _programFileName = string.Empty;
            private string _logFileName = string.Empty;
            private string _protocolPath = string.Empty;

            private string _minimizeSapGuiOnRun = "0";

            /// <summary>
            /// Row shift applied under a [+2] loop unless the project file supplies a number.
            /// </summary>
            private int _plusTwoLoopRowOffset = 1;

            #region Properties

            public string ProjectFileName
            {
                get { return _projectFileName; }
                set { _projectFileName = value; }
            }


            public string ProgramFileName
            {
                get { return _programFileName; }
                set { _programFileName = value; }
            }

            public string LogFileName
            {
                get { return _logFileName; }
                set { _logFileName = value; }
            }

            public string ProtocolPath
            {
                get { return _protocolPath; }
                set { _protocolPath = value; }
            }

            public ShuttleEngine.CommandManager.TxRTitle ProjectTitle
            {
                get { return _projectTitle; }
                set { _projectTitle = value; }
            }

            public ShuttleEngine.CommandManager.RowSourceCmd RowSource
            {
                get { return _rowSource; }
                set { _rowSource = value; }
            }

            public ShuttleEngine.CommandManager.StartRow StartRow
            {
                get { return _startRow; }
                set { _startRow = value; }
            }

            public ShuttleEngine.CommandManager.StopAfterRow StopAfterRow
            {
                get { return _stopAfterRow; }
                set { _stopAfterRow = value; }
            }

            public string MinimizeSapGuiOnRun
            {
                get { return _minimizeSapGuiOnRun; }
                set { _minimizeSapGuiOnRun = value; }
            }

            public ShuttleEngine.CommandManager.EnuDataSourceType DatasourceType
            {
                get { return _datasourceType; }
                set { _datasourceType = value; }
            }

            public ShuttleEngine.CommandManager.RunMode RunMode
            {
                get { return _runMode; }
                set { _runMode = value; }
            }

            public ShuttleEngine.CommandManager.DatasourceNameCmd DatasourceFileName
            {
                get { return _datasourceFileName; }
                set { _datasourceFileName = value; }
            }

            public ShuttleEngine.CommandManager.SAPTxnName SapTransactionName
            {
                get { return _sapTransactionName; }
                set { _sapTransactionName = value; }
            }

            public ShuttleEngine.CommandManager.LogCol LogCol
            {
                get { return _logCol; }
                set { _logCol = value; }
            }

            public ShuttleEngine.CommandManager.SAPGuiRelease SAPGuiReleaseNumber
            {
                get { return _sAPGuiReleaseNumber; }
                set { _sAPGuiReleaseNumber = value; }
            }

            public int PlusTwoLoopRowOffset
            {
                get { return _plusTwoLoopRowOffset; }
                set { _plusTwoLoopRowOffset = value; }
            }

            public ArrayList MapperCommandList
            {
                get { return _mapperCommandList; }
                set { _mapperCommandList = value; }
            }

            #endregion Properties
        }//DLProjectCmds

    }//DLFileReader
}//namespace
