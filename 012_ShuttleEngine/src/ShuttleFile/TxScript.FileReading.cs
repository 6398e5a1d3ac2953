/*
 * Loads shuttle script files into the command set, and adjusts the loaded commands from
 * command-line parameters. OpenV8 reads a schema header line, a hash line and a Base64 body line,
 * decodes the body, checks its MD5 hash and passes the text to ReadV7. OpenV7 does the same with
 * plain text taken from a file or from the caller. ReadV7 goes through the text line by line and
 * joins multi-line +SP/#SP and +FN/?FN blocks, with their notes, into single tab-separated
 * commands for mobjCmdSet, tracking indentation for +DO/+IF/+ES constructs.
 * ModifyCommandsForParams rejects data-source values the app type or licence cannot open, applies
 * parameter commands, and refreshes lock, auto-run and data-source state.
 */
namespace ShuttleEngine.ShuttleFile
{
    using System;
    using System.Data;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.ServiceModel;
    using System.Text;
    using Talberen.GuiScriptingInterface;
    using log4net;
    using ShuttleEngine;
    using ShuttleEngine.AppOptions;
    using ShuttleEngine.CommandManager;
    using ShuttleEngine.Resource;
    using ShuttleEngine.UtilityFiles;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using System.Linq;
    using System.ServiceModel.Description;

    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region Dispatching and Processing methods

        /// <summary>
        /// Method to make runtime command changes based on the params sent from the
        /// command line.
        /// </summary>
        /// <param name="pstrParams">
        /// Command line paramater(s).
        /// </param>
        private void ModifyCommandsForParams(string pstrParams)
        {
            int datasourceIndex;

            // Each of the three checks reads the DataSourceType value from
            // mobjCmdSet.CommandArray. Before it throws, it clears _commandList and runs
            // DeserializralneDorSnapShot when mobjMemoryStream is not null.
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.DesktopApp ||
                ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
            {
                // The desktop check applies only when the call is not a web-service call.
                // Web-service calls are handled by the enterprise check that follows.
                if (ApplicationOptions.Instance.IsWebServiceCall == false)
                {
                    //Validate datasource for true desktop enterprise with XMl forms(XMLFormSchemaDef, Key)
                    datasourceIndex = mobjCmdSet.CommandArray.IndexOf(new DataSourceType());
                    datasourceIndex = Convert.ToInt32(((DataSourceType)mobjCmdSet.CommandArray[datasourceIndex]).Value);

                    // A value of 2 cannot be opened by desktop or connect runs. The exception
                    // message joins the IDM_ErrOpenFile text, formatted with the script file name,
                    // and the IDM_OpeningFileHavingXMLFormsWithDesktopApplication text.
                    if (datasourceIndex == 2)
                    {
                        // The list is emptied before throwing, so no half-accepted commands stay
                        // loaded once the exception propagates.
                        _commandList.Clear();

                        // The file name is captured here only for the error message.
                        // strLastFileName is not updated on this path.
                        string file = _txRfilename;

                        if (mobjMemoryStream != null)
                        {
                            DeserializralneDorSnapShot();
                        }

                        throw new ShuttleCommandException(string.Format(ShuttleResource.IDM_ErrOpenFile, file) + "\n\n" +
                                                          ShuttleResource.IDM_OpeningFileHavingXMLFormsWithDesktopApplication);

                    }
                }
            }

            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp ||
                ApplicationOptions.Instance.IsWebServiceCall)
            {
                // Validate datasource for web/enterprise with Google or local Forms(GoogleDocDef or FormDef)

                datasourceIndex = mobjCmdSet.CommandArray.IndexOf(new DataSourceType());
                datasourceIndex = Convert.ToInt32(((DataSourceType)mobjCmdSet.CommandArray[datasourceIndex]).Value);

                // For enterprise runs and for any web-service call, a value of 3 is refused with
                // the IDM_OpeningGoogleDataScript message.
                if (datasourceIndex == 3)
                {
                    _commandList.Clear();

                    string file = _txRfilename;

                    if (mobjMemoryStream != null)
                    {
                        DeserializralneDorSnapShot();
                    }

                    throw new ShuttleCommandException(string.Format(ShuttleResource.IDM_ErrOpenFile, file) + "\n\n" +
                                                      ShuttleResource.IDM_OpeningGoogleDataScript);
                   
                }
            }

            // This check runs for every app type whenever GoogleLicenceTicket is false. Unlike the
            // two checks above, it throws a plain Exception rather than a ShuttleCommandException.
            if (!GoogleLicenceTicket)
            {
                //Validate datasource for when no google licence with datasource for Google or local Forms(GoogleDocDef or FormDef)

                datasourceIndex = mobjCmdSet.CommandArray.IndexOf(new DataSourceType());
                datasourceIndex = Convert.ToInt32(((DataSourceType)mobjCmdSet.CommandArray[datasourceIndex]).Value);

                if (datasourceIndex == 3)
                {
                    _commandList.Clear();

                    string file = _txRfilename;

                    if (mobjMemoryStream != null)
                    {
                        DeserializralneDorSnapShot();
                    }

                    throw new Exception(string.Format(ShuttleResource.IDM_ErrOpenFile, file) + "\n\n" + ShuttleResource.IDM_NoGoogleLicense);
                }
            }

            // This is reached only after all three data-source checks pass.
            strLastFileName = _txRfilename;

            // The list is a copy made with ToList, so removing the #S1 entry below leaves the
            // static CommandParameters array untouched.
            List<string> objParameters = null;
            //#S1 means the .txr is embedded and the element S1 is params
            if (CommandLineParameterHandler.CommandParameters != null &&
               CommandLineParameterHandler.CommandParameters.Length > 0)
            {
                objParameters = CommandLineParameterHandler.CommandParameters.ToList();

                // Only embedded files after the first one drop the #S1 entry. Only the first
                // matching entry is removed, and the match ignores case because of ToUpper.
                if (CommandLineParameterHandler.BlnIsFirstEmbeddedFile == false &&
                    CommandLineParameterHandler.BlnIsEmbedded)
                {
                    for (int i = 0; i < objParameters.Count; i++)
                    {
                        if (objParameters[i].ToUpper().Contains("#S1"))
                        {
                            objParameters.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Non-empty pstrParams replaces the whole list taken from CommandLineParameterHandler,
            // not just some of its entries.
            if (pstrParams.Length > 0)
            {
                objParameters = CommandLineParameterHandler.PopulateCommandLineParameter(pstrParams).ToList();
                objLog.Debug("Command line parameter populated in array");
            }

            if (objParameters != null)
            {
                // The data source is read from _commandList here, and ds stays 0 when no
                // DataSourceType command exists.
                int carryDSIndex = _commandList.IndexOf(new DataSourceType());

                int ds = 0;

                if (carryDSIndex > -1)
                {
                    ds = ((DataSourceType)_commandList[carryDSIndex]).Value;
                }

                // load the linked Excel or Access file only if DataSose Excel or SQLite is set in 
                // command to ensure a linked file is not reloaded at every run
                if (mintPreviousDS == -1 || mintPreviousDS == ds)
                {
                    objLog.Debug("Linking Excel to access file and vice versa");

                    string commands = string.Empty;

                    // Entry 0 is skipped unless mblnLinkedTxr is set. For example, with {"script",
                    // "#AT", "+RTnightly"} the loop starts at "#AT", sets _attachResultFile, then
                    // sets _runReason to "nightly".
                    short parameterStartIndex = 1;

                    if (mblnLinkedTxr)
                    {
                        parameterStartIndex = 0;
                    }

                    for (short i = parameterStartIndex; i < objParameters.Count; i++)
                    {
                        commands = objParameters[i].Trim();

                        if (commands.Length > 0)
                        {
                            // #E, #AT and +RT ignore case. The -SCH test below uses the default
                            // culture-sensitive, case-sensitive StartsWith.
                            if (commands.StartsWith("#E", StringComparison.OrdinalIgnoreCase))
                            {
                                // parameter to email results
                                mstrEmailAddresses = commands.Substring(2);
                            }
                            else if (commands.Equals("#AT", StringComparison.OrdinalIgnoreCase))
                            {
                                // parameter to attach the results file
                                _attachResultFile = true;
                            }
                            else if (commands.StartsWith("+RT", StringComparison.OrdinalIgnoreCase))
                            {
                                //Dynamic change of reason while running a txr run from filesystem
                                //_runReason change reflect in run time statistics tab
                                _runReason = commands.Substring(3);
                            }
                            else
                                if (commands.StartsWith("-SCH"))
                                {
                                    //Scheduled task for connect desktop apps and normal desktop apps
                                    if (commands.Length > 4)
                                    {
                                        mobjLogViewerMgr.ScheduledTask = commands.Substring(4);
                                    }
                                }
                                else
                                {
                                    // Any other non-empty parameter is treated as a command and
                                    // handed to ModifyCommand, together with whether the loaded
                                    // file is a BAPI script.
                                    mobjCmdSet.ModifyCommand(commands.Trim(), _isBapiShuttleFile);
                                }
                        }
                    }
                }
            }

            objParameters = null;

            // Embedded runs keep the static parameters so that later embedded files can still read
            // them. Other runs clear them so they are not applied twice.
            if (CommandLineParameterHandler.BlnIsEmbedded == false)
            {
                CommandLineParameterHandler.CommandParameters = null;
            }

            int index = -1;

            // Lock state is derived again from the command list, so a LockTxR command supplied as
            // a parameter above takes effect here.
            index = _commandList.IndexOf(new LockTxR());

            if (index != -1)
            {
                objLog.Debug("Txr file is locked");
                _isSHUTTLEfileLocked = true;
                _sHUTTLEfilePassword = ((LockTxR)_commandList[index]).TxrPasword;
            }
            else
            {
                objLog.Debug("Txr file is not locked");
                _isSHUTTLEfileLocked = false;
            }

            index = _commandList.IndexOf(new AR());

            if (index != -1)
            {
                objLog.Debug("AutoRun Txr file");
                // _isAutoRun is only ever set to true from the AR value. An AR command whose value
                // is false leaves any earlier _isAutoRun value in place.
                if (((AR)_commandList[index]).Value)
                {
                    _isAutoRun = ((AR)_commandList[index]).Value;
                }
            }
            else
            {
                objLog.Debug("Don't Auto run Txr");
                _isAutoRun = false;
            }

            // The embedded flag is passed straight through to InitDataSource.
            if (CommandLineParameterHandler.BlnIsEmbedded)
            {
                InitDataSource(true);
            }
            else
            {
                InitDataSource(false);
            }
            // The static DataChanged flag is reset after all the changes above.
            TxScript.DataChanged = false;
        }

        /// <summary>
        /// Verifies if txr is version 7 (with Hash) or below.
        /// </summary>
        /// <param name="psFileName">
        /// Name of Txr File.
        /// </param>
        private void OpenV7(string psFileName, string pstrCommands)
        {
            objLog.Debug("Opening Txr Version 7 or below");

            // An empty pstrCommands means the text is read from psFileName. Otherwise the given
            // text is parsed and the file is not opened.
            if (pstrCommands.Length == 0)
            {
                StreamReader hFile = null;

                try
                {
                    // ANSI encoding
                    hFile = new StreamReader(psFileName, Encoding.Default);

                    ReadV7(hFile.ReadToEnd());

                    // The version is set to 3 only on the file path and only after ReadV7 returns.
                    // An exception from ReadV7 skips it, and the finally block still closes the
                    // reader.
                    _sHUTTLEfileVersion = 3;
                }
                finally
                {
                    if (hFile != null)
                    {
                        hFile.Close();
                    }
                }
            }
            else
            {
                ReadV7(pstrCommands);
            }

            objLog.Debug("Opening Txr Version 7 or below : Success");
        }

        /// <summary>
        /// Verifies if txr is version 8 (with Hash) or 9 (with Hash and unicode).
        /// </summary>
        /// <param name="psFileName">
        /// Name of Txr File.
        /// </param>
        private void OpenV8(string psFileName)
        {
            StreamReader hFile = null;

            objLog.Debug("Opening Version 8 TxR");

            try
            {
                // File.OpenText reads as UTF-8. Only the first three lines are used: the schema
                // header, the hash and the Base64 body, and any later lines are ignored.
                hFile = File.OpenText(psFileName);
                // File Schema
                string sInfo = hFile.ReadLine();

                // The header must match one of the two texts exactly, because CompareTo is case-
                // and culture-sensitive. Anything else, including schema 9, is rejected here.
                if (sInfo.CompareTo("'File Schema=10") != 0 && sInfo.CompareTo("'File Schema=11") != 0)
                {
                    objLog.Error("File Schema is neither 10 nor 11");
                    throw new ShuttleFileException(ShuttleResource.IDM_Invalid_Schema10_File);
                }

                // Schema 11 maps to Unicode decoding and version 1. Schema 10 switches both to
                // byte-wise decoding and version 2.
                bool pblnIsUnicode = true;
                _sHUTTLEfileVersion = 1;

                if (sInfo.CompareTo("'File Schema=10") == 0)
                {
                    pblnIsUnicode = false; // schema 10 -- > uses default (ANSI) encoding
                    _sHUTTLEfileVersion = 2;
                }

                // Hash
                string Hash = hFile.ReadLine();

                // Encoded Strings
                string strDec = FromBase64(hFile.ReadLine(), pblnIsUnicode);

                objLog.Debug("File Decoded");

                // The hash is computed over the decoded text with the same Unicode flag, so a file
                // whose body was altered after saving fails here with IDM_File_Corrupt.
                if (!(VerifyMd5Hash(strDec, Hash, pblnIsUnicode)))
                {
                    throw new ShuttleFileException(ShuttleResource.IDM_File_Corrupt);
                }

                // ReadV7 sees only the verified, decoded body and never the header or hash lines.
                ReadV7(strDec);

                objLog.Debug("File is valid and successfully read");
            }
            finally
            {
                if (hFile != null)
                {
                    hFile.Close();
                }
            }
        }

        /// <summary>
        /// Read older version's TXRs.
        /// </summary>
        /// <param name="pstrCommands">
        /// Content of the Txr File.
        /// </param>
        private void ReadV7(string pstrCommands)
        {
            objLog.Debug("Reading Txr File");

            // These per-file members are reset first so that BAPI, lock and password state from a
            // previously loaded file does not carry over.
            _lineItemExtLogCol = string.Empty;
            _functionModule = string.Empty;
            _isBapiShuttleFile = false;
            _commitRequired = false;
            _enqueueRequired = false;
            _sHUTTLEfilePassword = string.Empty;
            _isSHUTTLEfileLocked = false;

            // The strLast* buffers hold the parts of the block still being assembled. An SP block
            // needs +SP/#SP, +SN and optional -SP lines; an FN block needs +FN/?FN, optional -FN
            // and +FC, and an FV line.
            string strLastLine = string.Empty;
            string strLastSP = string.Empty;
            string strLastSN = string.Empty;
            string strLastEndSP = string.Empty;
            string strLastFN = string.Empty;
            string strLastEndFN = string.Empty;
            string strLastFC = string.Empty;
            string strLastFV = string.Empty;

            string strLastField = string.Empty;

            string strCommandNote = string.Empty;
            string strInnerNote = string.Empty;
            string strConditionNote = string.Empty;

            string strCommand = string.Empty;
            string dataenqueue = string.Empty;

            bool isBlankAfterBlock = false;
            bool isNoteAfterBlock = false;
            bool isCommandLine = false;
            bool isBlankLine = false;
            bool isNoteLine = false;

            bool isMultiSheetExists = false;
            bool isDORowBased = false;

            int counter = 0;
            int newIndentIndex = 0;
            int loopStartTagCgm = 0;

            string strLastDataType = string.Empty;
            string strLastUDFType = string.Empty;
            string loopEndTagCgm = string.Empty;

            // The non-null seed lets the while loop start. The loop ends once ReadLine returns
            // null and the null line is skipped with continue.
            strLastLine = "---";

            StringReader objReader = null;
            try
            {
                objLog.Debug("Read commands and set parameter as per commands");
                objReader = new StringReader(pstrCommands);
                while (strLastLine != null)
                {
                    strLastLine = objReader.ReadLine();

                    if (strLastLine == null)
                    {
                        continue;
                    }
                    // A +CN line is held in dataenqueue and not counted. CheckConstructNotes later
                    // attaches it to the next loop or condition line.
                    if (strLastLine.StartsWith("+CN"))
                    {
                        dataenqueue = strLastLine;
                        continue;
                    }

                    // If a BAPI Txr, set isBapiShuttleFile flag
                    if (strLastLine.StartsWith("&BAPI:"))
                    {
                        // The flag is set on any &BAPI: line, and the line itself still goes on to
                        // be processed as an ordinary command line.
                        _isBapiShuttleFile = true;
                    }

                    //Sheet type for Native Binary Mapper.
                    if (strLastLine.StartsWith("&<SHEETTYPE>"))
                    {
                        // The leading '&' is dropped so the rest parses as XML. For
                        // "&<SHEETTYPE><TypeVal>1</TypeVal></SHEETTYPE>", MapperSheetType becomes
                        // the enum value 1, and the default sheet mapping inserted in the finally
                        // block is skipped.
                        var objData = from c in XElement.Parse(strLastLine.Substring(1)).Elements()
                                      select c;
                        foreach (var element in objData)
                        {
                            XElement xmldata = element;
                            string strEleValue = xmldata.Name.LocalName;
                            switch (strEleValue)
                            {
                                case "TypeVal":
                                    this.MapperSheetType = (MapperSheetType)Convert.ToInt16(xmldata.Value.Trim());
                                    isMultiSheetExists = true;
                                    break;
                            }
                        }
                    }

                    // Schema 9 header lines are dropped before the counter advances, so they are
                    // not counted.
                    if (strLastLine.CompareTo("'File Schema=9") == 0)
                    {
                        continue;
                    }

                    // counter is the running line number passed to AddCommand. +CN and schema-9
                    // lines do not advance it.
                    counter++;

                    // These flags describe only the current line and are cleared at the start of
                    // each pass.
                    isBlankAfterBlock = false;
                    isNoteAfterBlock = false;
                    isCommandLine = false;
                    isBlankLine = false;
                    isNoteLine = false;

                    /* if this line is empty */
                    if (strLastLine.Length == 0)
                    {
                        // The empty command code marks a blank line, and a single quote marks a
                        // note line, for the switch below.
                        strCommand = string.Empty;
                    }
                    else if (strLastLine[0] == '\'')
                    {
                        // if this is a comment
                        strCommand = "'";
                    }
                    else
                    {
                        // +RR is rewritten to +RT. Because the +RT test is an else branch, a
                        // rewritten +RR line is not checked for a time value in the same pass.
                        if (strLastLine.StartsWith("+RR", StringComparison.OrdinalIgnoreCase))
                        {
                            strLastLine = strLastLine.Replace("+RR", "+RT");
                        }
                        else if (strLastLine.StartsWith("+RT", StringComparison.OrdinalIgnoreCase))
                        {
                            // The text after +RT is parsed as a TimeSpan. For "+RT00:00:30", ts is
                            // 30 seconds, so the line becomes "+RC00:00:30". Text that does not
                            // parse leaves ts at zero and the line unchanged.
                            var time = strLastLine.Substring(3);
                            TimeSpan ts;
                            TimeSpan.TryParse(time.ToString(), out ts);
                            if (ts.TotalSeconds > 0)
                            {
                                strLastLine = strLastLine.Replace("+RT", "+RC");
                            }
                        }

                        // A leading '%' is skipped when taking the three-character code. "%+IF x"
                        // gives "+IF", and a lone "%" gives an empty code.
                        if (strLastLine[0] == '%')
                        {
                            strCommand = strLastLine.Substring(1, Math.Min(3, strLastLine.Length - 1)).ToUpperInvariant();
                            loopEndTagCgm = strCommand;
                        }
                        else
                        {
                            // Lines shorter than three characters give a shorter code, for example
                            // "ab" gives "AB".
                            strCommand = strLastLine.Substring(0, Math.Min(3, strLastLine.Length)).ToUpperInvariant();
                            loopEndTagCgm = strCommand;
                        }
                    }

                    switch (strCommand)
                    {
                        // A new SP header discards any SN and -SP parts still held for the
                        // previous SP block.
                        case "+SP":
                        case "#SP":
                            strLastSP = strLastLine;
                            strLastSN = string.Empty;
                            strLastEndSP = string.Empty;
                            break;
                        case "+SN":
                            strLastSN = strLastLine;
                            break;
                        case "-SP":
                            strLastEndSP = strLastLine;
                            break;
                        // A new FN header clears the -FN, FV and FC parts held for the previous FN
                        // block.
                        case "+FN":
                        case "?FN":
                            strLastFN = strLastLine;
                            strLastEndFN = string.Empty;
                            strLastFV = string.Empty;
                            strLastFC = string.Empty;
                            break;
                        case "-FN":
                            strLastEndFN = strLastLine;
                            break;
                        case "+FC":
                            strLastFC = strLastLine;
                            break;
                        case "*FV":
                        case "+FV":
                        case "@FV":
                            strLastFV = strLastLine;
                            break;
                        case "+FL":
                            strLastField = strLastLine;
                            break;
                        case "+FT":
                            strLastDataType = strLastLine;
                            break;
                        case "+UT":
                            strLastUDFType = strLastLine;
                            break;
                        case "'":
                            // Notes in an open header, meaning before +SN or before -FN, become
                            // the command note, and notes inside the body become the inner note.
                            // For an FN block that has seen -FN, the second branch already
                            // matches, so only a closed SP block reaches the note-after-block
                            // branch.
                            if ((strLastSP.Length > 0 && strLastSN.Length == 0) ||
                                (strLastFN.Length > 0 && strLastEndFN.Length == 0))
                            {
                                strCommandNote = strCommandNote + (strCommandNote.Length > 0 ? "\n" : string.Empty) + strLastLine;
                            }
                            else if ((strLastSP.Length > 0 && strLastSN.Length > 0 && strLastEndSP.Length == 0) ||
                                     (strLastFN.Length > 0 && strLastEndFN.Length > 0))
                            {
                                strInnerNote = strInnerNote + (strInnerNote.Length > 0 ? "\n" : string.Empty) + strLastLine;
                            }
                            else if ((strLastSP.Length > 0 && strLastSN.Length > 0 && strLastEndSP.Length > 0) ||
                                     (strLastFN.Length > 0 && strLastEndFN.Length > 0))
                            {
                                isNoteAfterBlock = true;
                            }
                            else
                            {
                                isNoteLine = true;
                            }
                            break;
                        case "":
                            // Blank lines inside an open header are dropped entirely, and continue
                            // also skips the flush and add steps below.
                            if ((strLastSP.Length > 0 && strLastSN.Length == 0) ||
                                (strLastFN.Length > 0 && strLastEndFN.Length == 0))
                            {
                                continue;
                            }
                            if ((strLastSP.Length > 0 && strLastSN.Length > 0 && strLastEndSP.Length == 0) ||
                                (strLastFN.Length > 0 && strLastEndFN.Length > 0))
                            {
                                break;
                            }
                            if ((strLastSP.Length > 0 && strLastSN.Length > 0 && strLastEndSP.Length > 0) ||
                                (strLastFN.Length > 0 && strLastEndFN.Length > 0))
                            {
                                isBlankAfterBlock = true;
                            }
                            else
                            {
                                isBlankLine = true;
                            }
                            break;
                        // +NE, #AR and every code not listed above are stand-alone command lines.
                        // This includes +LO, +EI, +DO, +IF and +ES.
                        case "+NE":
                        case "#AR":
                        default:
                            isCommandLine = true;
                            break;
                    }
                    // strConditionNote holds the current line only when it is a loop or condition
                    // line. Its being non-empty also triggers the SP flush below.
                    strConditionNote = string.Empty;
                    if (strCommand == "+LO"
                        || strCommand == "+EI"
                        || strCommand == "+DO"
                        || strCommand == "+IF"
                        || strCommand == "+ES")
                    {
                        strConditionNote = strLastLine;
                    }
                    // Any +DO line marks the script as row based. The finally block then inserts
                    // the Single sheet mapping when no SHEETTYPE line was seen.
                    if (strCommand == "+DO")
                    {
                        isDORowBased = true;
                    }
                    // The +FT and +UT values are not cleared after use, so once both have been
                    // seen they are written on every later line to whichever FieldCmd is nearest
                    // the end at that moment.
                    if (strLastDataType.Length > 0 && strLastUDFType.Length > 0)
                    {
                        FieldCmd objCmd = null;

                        // The search runs backward from the last entry and stops before reaching
                        // index 1, taking the first FieldCmd it finds.
                        for (int i = 1; i != mobjCmdSet.CommandArray.Count - 1; i++)
                        {
                            if (mobjCmdSet.CommandArray[mobjCmdSet.CommandArray.Count - i] is FieldCmd)
                            {
                                objCmd = (FieldCmd)mobjCmdSet.CommandArray[mobjCmdSet.CommandArray.Count - i];
                                break;
                            }
                        }

                        if (objCmd != null)
                        {
                            // The value is the text after the three-character code. For example,
                            // "+FTCHAR" gives the DataType "CHAR".
                            int prefixLength = 3;
                            objCmd.DataType = strLastDataType.Substring(prefixLength);
                            objCmd.UserDefinedFieldType = strLastUDFType.Substring(prefixLength);
                        }
                    }

                    if (strLastField.Length > 0)
                    {
                        FieldCmd objCmd = null;

                        for (int i = 1; i != mobjCmdSet.CommandArray.Count - 1; i++)
                        {
                            if (mobjCmdSet.CommandArray[mobjCmdSet.CommandArray.Count - i] is FieldCmd)
                            {
                                objCmd = (FieldCmd)mobjCmdSet.CommandArray[mobjCmdSet.CommandArray.Count - i];
                                break;
                            }
                        }

                        if (objCmd != null)
                        {
                            // strLastLine is the +FL line itself, because strLastField was set in
                            // this same pass. strLastField is cleared straight afterwards, so the
                            // list is applied only once.
                            objCmd.ProcessFieldList(strLastLine);
                        }

                        strLastField = string.Empty;
                    }
                    else if ((strLastFN.Length > 0 ||
                              isBlankAfterBlock ||
                              isNoteAfterBlock ||
                              strConditionNote.Length > 0) &&
                             strLastSP.Length > 0 &&
                             strLastSN.Length > 0)
                    {
                        // The SP block is flushed when a +FN arrives, when a blank or note follows
                        // a closed block, or when a condition line arrives. For example, "+SP a",
                        // "+SN b", "-SP c" and then a blank line give "+SP a\t+SN b\t-SP c".
                        strCommand = strLastSP +
                                     (strCommandNote.Length > 0 ? "\t" + strCommandNote : string.Empty) +
                                     "\t" +
                                     strLastSN +
                                     (strInnerNote.Length > 0 ? "\t" + strInnerNote : string.Empty) +
                                     (strLastEndSP.Length > 0 ? "\t" + strLastEndSP : string.Empty);

                        mobjCmdSet.AddCommand(strCommand, counter, -1, ref newIndentIndex, ref loopStartTagCgm);

                        // The blank or note that closed the block is added as its own command
                        // right after the joined one. isBlankLine and isNoteLine stay false here,
                        // so it is not added a second time below.
                        if (isBlankAfterBlock || isNoteAfterBlock)
                        {
                            CheckConstructNotes(ref strLastLine, ref dataenqueue, loopEndTagCgm, counter);
                            mobjCmdSet.AddCommand(strLastLine, counter, -1, ref newIndentIndex, ref loopStartTagCgm);
                        }

                        strLastSP = string.Empty;
                        strLastSN = string.Empty;
                        strLastEndSP = string.Empty;
                        strCommandNote = string.Empty;
                        strInnerNote = string.Empty;
                    }
                    else if ((strLastSP.Length > 0 ||
                              !isBlankAfterBlock ||
                              isNoteAfterBlock ||
                              strConditionNote.Length > 0) &&
                             strLastFN.Length > 0 &&
                             strLastFV.Length > 0)
                    {
                        // An FN block is usually flushed in the same pass in which its FV line
                        // arrives. For "+FN x", "+FC y", "+FV z", the result is "+FN x\t+FC y\t+FV
                        // z", and any -FN text is placed before the inner note.
                        strCommand = strLastFN +
                                     (strCommandNote.Length > 0 ? "\t" + strCommandNote : string.Empty) +
                                     (strLastEndFN.Length > 0 ? "\t" + strLastEndFN : string.Empty) +
                                     (strInnerNote.Length > 0 ? "\t" + strInnerNote : string.Empty) +
                                     (strLastFC.Length > 0 ? "\t" + strLastFC : string.Empty) +
                                     "\t" +
                                     strLastFV;

                        mobjCmdSet.AddCommand(strCommand, counter, -1, ref newIndentIndex, ref loopStartTagCgm);

                        if (isBlankAfterBlock || isNoteAfterBlock)
                        {
                            CheckConstructNotes(ref strLastLine, ref dataenqueue, loopEndTagCgm, counter);
                            mobjCmdSet.AddCommand(strLastLine, counter, -1, ref newIndentIndex, ref loopStartTagCgm);
                        }

                        strLastFN = string.Empty;
                        strLastFV = string.Empty;
                        strCommandNote = string.Empty;
                        strInnerNote = string.Empty;
                        strLastFC = string.Empty;
                    }

                    // Stand-alone lines are added one by one. Lines that only fill block buffers
                    // are not added here.
                    if (isCommandLine || isBlankLine || isNoteLine)
                    {
                        // Check whether loop end or if and while end command then put in collection
                        if (strConditionNote.Length > 0)
                        {
                            // The flushes above overwrite strCommand with the joined block text,
                            // so for condition lines the three-character code is taken again from
                            // the line itself.
                            if (strLastLine[0] == '%')
                            {
                                strCommand = strLastLine.Substring(1, Math.Min(3, strLastLine.Length - 1)).ToUpperInvariant();
                            }
                            else
                            {
                                strCommand = strLastLine.Substring(0, Math.Min(3, strLastLine.Length)).ToUpperInvariant();
                            }
                            strConditionNote = string.Empty;
                        }

                        // Closing and else lines move out one level before they are added, and
                        // opening and else lines move in one level after. For example, +IF is
                        // added at level 0 and opens level 1, +ES is added at 0 and reopens 1, and
                        // +EI returns to 0.
                        if (strCommand == "+LO" ||
                            strCommand == "+EI" ||
                            strCommand == "+ES")
                        {
                            // Lines starting with '%' are added without changing the indent or
                            // loop depth.
                            if (!strLastLine.Trim().StartsWith("%"))
                            {
                                newIndentIndex -= 1;

                                if (strCommand == "+LO")
                                {
                                    loopStartTagCgm -= 1;
                                }
                            }
                        }

                        // A held +CN line is attached before the current line is added, so the
                        // appended text is part of the command AddCommand receives.
                        CheckConstructNotes(ref strLastLine, ref dataenqueue, loopEndTagCgm, counter);
                        mobjCmdSet.AddCommand(strLastLine, counter, -1, ref newIndentIndex, ref loopStartTagCgm);

                        if (strCommand == "+DO" ||
                            strCommand == "+IF" ||
                            strCommand == "+ES")
                        {
                            if (!strLastLine.Trim().StartsWith("%"))
                            {
                                newIndentIndex += 1;

                                if (strCommand == "+DO")
                                {
                                    loopStartTagCgm += 1;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (objReader != null)
                {
                    objReader.Close();
                }

                // This finally block runs even when parsing throws, so BAPI field cleanup and the
                // default sheet mapping are still applied to whatever was loaded.
                if (_isBapiShuttleFile)
                {
                    int BapiCommandIndex = _commandList.IndexOf(new Bapi());

                    if (BapiCommandIndex > -1)
                    {
                        this.RemoveDisabledFields(_commandList[BapiCommandIndex] as Bapi);
                    }
                }

                if (!(isMultiSheetExists))
                {
                    // When no MappingPattern command exists, the index is -1, so the mapping is
                    // inserted at position 0.
                    int mappingpatternIndex = _commandList.IndexOf(new MappingPattern());
                    int newIndex = mappingpatternIndex + 1;

                    if (isDORowBased == true)
                    {
                        this.MapperSheetType = MapperSheetType.Single;
                        this._commandList.Insert(newIndex, new MultipleSheetMapping(1));
                    }
                    else
                    {
                        this.MapperSheetType = MapperSheetType.Native;
                        this._commandList.Insert(newIndex, new MultipleSheetMapping(0));
                    } 
                }
            }

            objLog.Debug("Reading Txr File : Success");
        }

        /// <summary>
        /// This acts only when a held +CN line exists, the next line is not empty, and the current
        /// line's code is +LO, +EI, +DO, +IF or +ES. It adds the held line as its own command with
        /// indent and loop counters starting at zero, appends it to the next line, and clears it.
        /// Otherwise the held line waits for a later construct line.
        /// </summary>
        private void CheckConstructNotes(ref string strNextLine, ref string strConditionNote, string strConditionCommand, int intCurser)
        {
            // The non-short-circuit & and | operators evaluate every test, which does no harm here
            // because none of them has side effects.
            if (!(string.IsNullOrEmpty(strConditionNote)) & !(string.IsNullOrEmpty(strNextLine)) & (strConditionCommand.Equals("+LO") | strConditionCommand.Equals("+EI") | strConditionCommand.Equals("+DO") | strConditionCommand.Equals("+IF") | strConditionCommand.Equals("+ES")))
            {
                int newIndentIndex = 0;
                int loopEndTagCag = 0;
                mobjCmdSet.AddCommand(strConditionNote, intCurser, -1, ref newIndentIndex, ref loopEndTagCag);
                strNextLine = strNextLine + strConditionNote;
                strConditionNote = string.Empty;
            }
        }
        #endregion Dispatching and Processing methods

        #region Utility methods

        /// <summary>
        /// Gets the MD5 hash of the specified input.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <param name="pblnUnicode">use Unicode encoding if set to <c>true</c>.</param>
        /// <returns>MD5 Hash.</returns>
        private string GetMd5Hash(string input, bool pblnUnicode)
        {
            objLog.Debug("Getting Hash");
            // Create a new Stringbuilder to store String.
            StringBuilder sBuilder = new StringBuilder();

            // Create MD5 Hash.
            MD5 md5Hash = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data;

            // The Unicode flag chooses UTF-16 or the ANSI code page, and it must match the one
            // used when the hash was written, or the hex strings will differ.
            System.Text.Encoding enc = pblnUnicode ? System.Text.Encoding.Unicode : System.Text.Encoding.Default;
            data = md5Hash.ComputeHash(enc.GetBytes(input));

            objLog.Debug("Input String has been converted to byte array");

            // Loop through each byte of the hashed data and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // Each hash byte becomes two lowercase hex digits, for example 0x0A gives "0a", so
                // the 16-byte MD5 digest yields 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            objLog.Debug("Getting Hash : Success");
            return sBuilder.ToString();
        }

        /// <summary>
        /// Determines if the Calculated Hash equals the MD5 hash.
        /// </summary>
        /// <param name="pstrInput">String.</param>
        /// <param name="pstrMd5Hash">MD5 Hash.</param>
        /// <param name="pblnUnicode">Use Unicode Encoding if set to <c>true</c></param>
        /// <returns>
        /// 	<c>true</c> if the calculated hash equals the MD5 hash; otherwise, <c>false</c>.
        /// </returns>
        private bool VerifyMd5Hash(string pstrInput, string pstrMd5Hash, bool pblnUnicode)
        {
            objLog.Debug("Verifying hash- returns true if varified");
            // Hash the input.
            bool valid = false;
            string hashOfInput = GetMd5Hash(pstrInput, pblnUnicode);

            // Create a StringComparer an comare the hashes.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            // The comparison ignores case, so a stored hash written in uppercase hex still matches
            // the lowercase result of GetMd5Hash.
            if (comparer.Compare(hashOfInput, pstrMd5Hash) == 0)
            {
                valid = true;
            }
            objLog.Debug("Verifying Hash : Success");
            // Return true if successful.
            return valid;
        }

        /// <summary>
        /// Encodes a String into Base64 encoded Unicode String.
        /// </summary>
        /// <param name="input">String.</param>
        /// <param name="pblnUnicode">use Unicode encoding if set to <c>true</c>.</param>
        /// <returns>Unicode encoded Base64 String.</returns>
        private string ToBase64(string input, bool pblnUnicode)
        {
            // The encoding is chosen with the same flag rule as GetMd5Hash, and the returned text
            // is the Base64 form of the encoded bytes.
            System.Text.Encoding enc = pblnUnicode ? System.Text.Encoding.Unicode : System.Text.Encoding.Default;
            objLog.Debug("Encoding SHUTTLEfile string");
            return (Convert.ToBase64String(enc.GetBytes(input)));
        }

        /// <summary>
        /// Decodes a Base64 encoded Unicode String.
        /// </summary>
        /// <param name="pstrInput">Base64 String.</param>
        /// <param name="pblnUnicode">use Unicode encoding if set to <c>true</c>.</param>
        /// <returns>Decoded Unicode String.</returns>
        private string FromBase64(string pstrInput, bool pblnUnicode)
        {
            objLog.Debug("Decoding SHUTTLEfile string");
            string sOut = string.Empty;
            // Convert the input string to a byte array.
            byte[] bytes = Convert.FromBase64String(pstrInput);

            // Unicode bodies are decoded as UTF-16, with a char array sized by GetCharCount before
            // decoding.
            if (pblnUnicode)
            {
                // Create a new Unicode decoder object.
                UnicodeEncoding unicode = new UnicodeEncoding();
                Decoder uniDecoder = unicode.GetDecoder();
                // Check how many chars the byte array would encompass.
                int charCount = uniDecoder.GetCharCount(bytes, 0, bytes.Length);
                char[] decodedChar = new char[charCount];
                // Decode the array.
                uniDecoder.GetChars(bytes, 0, bytes.Length, decodedChar, 0);
                sOut = new string(decodedChar);
            }
            else
            {
                // Do only char conversion for schema8
                System.Text.StringBuilder sb = new StringBuilder();
                for (int i = 0; i < bytes.Length; ++i)
                {
                    sb.Append(Convert.ToChar(bytes[i]));
                }

                sOut = sb.ToString();
            }

            objLog.Debug("Decoding : Success");
            return sOut;
        }

        /// <summary>
        /// This does something only when both a Bapi and a BapiCommand command exist. The Bapi
        /// object is serialized to XML and stored as the BapiCommand text. If either command is
        /// missing, nothing changes.
        /// </summary>
        private void GetBapiUpdatedCommand()
        {
            int index = _commandList.IndexOf(new Bapi());
            int bapiCommandTextIndex = _commandList.IndexOf(new BapiCommand());
            BapiCommand bapiCmdText = null;
            if (index > -1)
            {
                Bapi bapiCommand = _commandList[index] as Bapi;
                if (bapiCommandTextIndex > -1)
                {
                    bapiCmdText = _commandList[bapiCommandTextIndex] as BapiCommand;
                    bapiCmdText.Text = Controller.SerializeToXml(bapiCommand, typeof(Bapi));
                }
            }
        }

        /// <summary>
        /// For cell based mapper, some commands need to be removed/enabled/disabled mandatorily
        /// on order that the results are displayed/logged properly.
        /// </summary>
        private void EditCommandsForCellBasedMapping()
        {
            int index = -1;

            // Changes are made only for the cell-based mapping pattern. Other patterns leave the
            // list as it is.
            if (mobjMappingPatternType == MappingPatternType.CellBased)
            {
                // Remove commands which won't be supported for cell based mapper
                index = _commandList.IndexOf(new RunNotPosted());

                // Only the first RunNotPosted entry found by IndexOf is removed, and the same
                // holds for DelayBetweenTxn below.
                if (index != -1)
                {
                    _commandList.RemoveAt(index);
                }

                index = _commandList.IndexOf(new DelayBetweenTxn());

                if (index != -1)
                {
                    _commandList.RemoveAt(index);
                }

                // Disable some commands which won't be supported for cell based mapper
                index = _commandList.IndexOf(new SaveDSonRun());

                // A Param1 of "0" is kept, and any other value is forced to "1".
                if (index != -1 && ((SaveDSonRun)_commandList[index]).Param1 != "0")
                {
                    ((SaveDSonRun)_commandList[index]).Param1 = "1";
                }

                index = _commandList.IndexOf(new LinkedScript());

                // Both carry-row flags of the linked script are cleared, so no row position is
                // carried across runs.
                if (index != -1)
                {
                    ((LinkedScript)_commandList[index]).CarryOnEndRow = false;
                    ((LinkedScript)_commandList[index]).CarryOnStartRow = false;
                }
            }
        }
        #endregion Utility methods
    }
}
