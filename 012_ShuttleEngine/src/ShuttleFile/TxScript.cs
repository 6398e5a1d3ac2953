using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using Guid = System.Guid;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Net.Mail;
using System.Linq;
 
using System.ServiceModel;
using ShuttleEngine.AppOptions;
using ShuttleEngine.DataSources;
using ShuttleEngine.UtilityFiles;
using static ShuttleEngine.UtilityFiles.RalnedorEvents;
using Talberen.GuiScriptingInterface;
using log4net;
using log4net.Appender;
using DalbeTia;

using Microsoft.Win32;
using System.Windows.Forms;
using CommandManager = ShuttleEngine.CommandManager;
using ShuttleEngine.CommandManager;
using ShuttleEngine.Resource;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;
using System.Reflection;

namespace ShuttleEngine.ShuttleFile
{
    #region "TxScript Class"
    /// <summary>
    /// Class TxScript implements the IScript interface and hold the information
    /// of a command script, either opened from disk or embeded in a Excel workbook.
    /// </summary>
    [System.ServiceModel.CallbackBehavior(UseSynchronizationContext = false)]
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region "Public Member Declarations"
        /// <summary>
        /// This memorystream will be used for update single source,multiple source
        /// data for mapper dialog on cancel.This bit is intentionaly kept not disposed on
        /// opening and closing the application.(Memorystream will be disposed when ever 
        /// new tr is opened in the same session)
        /// </summary>
        MemoryStream mobjMemoryStream = null;
        /// <summary>
        /// This parameter is used to check the talberen mail sending state
        /// </summary>
        public MailSendingState IsMailSent = MailSendingState.NotSent;
        #endregion
        #region "Other Variable Declarations"
        private string _strDataFile;
        /// <summary>
        /// This attached data file is list of attached .Xls file sheets
        /// </summary>
        private string _attachedDataFile;
        /// <summary>
        /// If this resultFile is true,we are going to attach the run result and execfile.
        /// </summary>
        private bool _attachResultFile;
        /// <summary>
        /// This member is use to create message file,
        /// Invalid email
        ///  Mail sent sucessfully
        /// will transfer the  message in this object
        /// </summary>
        private MailMessage objMailMessage;
        /// <summary>
        /// This member will be used to determine the no.of times SAP connection
        /// will be created when we open .tr file in a single session
        /// </summary>
        public SapSystem mobjSapSystem;
        /// <summary>
        /// This Dictionary variable will be used to store the desired format for each column loaded as a datetime from excel
        /// </summary>
        public Dictionary<string, string> DateSAPHashValues;
        /// <summary>
        /// This Dictionary variable will be used to store the No.of decimal Places that each column had as per the SAP User specified locale
        /// </summary>
        public Dictionary<string, string[]> DecimalSAPHashValues;
        /// <summary>
        /// This member is use to determine the fast Mapping mode for the .TR file.
        /// IF it is normal it will trigger all the events,if it is fast cache
        /// only at the start and end of the mapping and if it is partial it will
        /// trigger  events only at seleted row and not at the last row.
        /// </summary>
        public CommandManager.MappingPatternType mobjMappingPatternType;
        #endregion
        #region "Private Member Declarations"
        private ShuttleCmdSet mobjCmdSet;
        private MemoryStream memRecordingBackupStream = null;
        private LogViewerManager mobjLogViewerMgr;
        private NotificationMail mobjNotificationMail;
        private Recorder mobjRecorder;
        private InstanceContext objContext;
        /// <summary>
        /// This flag skips the same-file-name check when the current script runs as a linked
        /// script.
        /// </summary>
        private bool mblnCurTxRinLinkedTxr = false;//This member is used to determine if the Current Tx is a LInked tx to avoid same file name error check
        private bool mblnLinkedTxr = false;//This member is used to determine if the Current Tx is a LInked tx to avoid psext file record entry.
        private bool mblnIsWebServiceCall = false;
        private BrineRioInterface _mobjServerInterface = null;
        bool blnRunReasonRequired = false;
       
        #endregion
        #region "Other Variable Declarations"
        /// <summary>
        /// The default version is C, which Save writes as schema 11 in Unicode.
        /// </summary>
        short _sHUTTLEfileVersion = (short)ShuttleFileVersion.C;
        /// <summary>
        /// This is static, so the changed flag is shared by every TxScript instance.
        /// </summary>
        private static bool _dataChanged = false;
        private static bool _mapperDataChanged = false;
        private string _sHUTTLEfilePassword;
        private bool _isSHUTTLEfileLocked = false;
        /// <summary>
        /// These syntax error lists are static and shared by all instances. Clearing them in one
        /// instance clears them for all.
        /// </summary>
        private static ArrayList _syntaxError = new ArrayList();
        private static ArrayList _syntaxError_Open = new ArrayList();
        #endregion
        #region "Private Variable Declarations"
        private bool _isRun = false;
        private RunExecution _runExecutionStatus = RunExecution.None;
        private ArrayList _commandList;
        private bool _isAutoRun = false;
        private RunOptions _runOptions = default(RunOptions);
        private IDataSourceManager _datasource;
        private bool _validateRunData = false;
        private bool _commitRequired = false;
        private bool _isBapiShuttleFile = false;
        private CommandManager.MapperSheetType _mapperSheetType = CommandManager.MapperSheetType.None;
        private bool _isConsoleScheduled;
        /// <summary>
        /// blnStopRun will be true when the user clicks cancel run and false
        /// when running
        /// </summary>
        private bool blnStopRun = false;
        private long _lngralneDorRowLimit;
        /// <summary>
        /// Boolean variable to close the workbook at the end based on the
        /// CloseRalnedorWorkbook option configured in options dialog
        /// </summary>
        private bool blnCloseWorkbook = false;
        private bool _enqueueRequired;
        private LogStructure objLogStruct = default(LogStructure);
        private RunCmds objRunCmds = default(RunCmds);

        //Added inorder to get IdentifyBy when Key Columns were in column A
        private bool blnCheckinAtEnd = false;
        //Added inorder to run Approver in WFM mode
        bool WfmMode = false;        
        #endregion
        #region "Public Properties Declarations"

        /// <summary>
        /// This member will be true when user click on the server and get the Google ticket.Else false
        /// </summary>
        public static bool GoogleLicenceTicket
        {
            // This is backed by a static field, so the value is shared across all instances.
            get { return TxScript._googleLicenceTicket; }
            set { TxScript._googleLicenceTicket = value; }
        }
        #endregion
        #region "Event Declarations"
        // Handlers behind the events of TxScript.4.cs
        private StatusMessageEventHandler df;
        private RunLinkedScriptEventHandler dg;
        private RunLinkedScriptEventHandler dh;
        private NotifyRunEventHandler di;
        private SendEventForClosingWorkBook64bitGui dj;
        private NotifyRunEventHandler dk;
        private ShuttleEngine.UtilityFiles.RalnedorEvents.RalnedorEvent dl;
        #endregion
        #region "Public Methods"

        /// <summary>
        /// This method will be used to check whether the file to be opened is a valid one or not.
        /// This should be called by the host before actually opening the file through the
        /// overloaded method Open(string pstrFileName, string pstrCommands).
        /// </summary>
        /// <remarks>
        /// pstrFileName parameter contains the path of the file to be verified.
        /// </remarks>
        public bool ValidatralneDorFile(string pstrFileName)
        {
            objLog.Debug("validating the .bak file before restoring,returns true if validated else exception");
            StreamReader objStreamReader = null;

            try
            {
                objStreamReader = File.OpenText(pstrFileName);

                string ver = objStreamReader.ReadLine();
                // The first line picks the format. Schema 9 is accepted with no further check,
                // while schemas 10 and 11 must carry a hash line and a Base64 body. Any other
                // first line, including an empty file whose ReadLine returns null, ends up
                // reported as a corrupt backup.
                if (ver.CompareTo("'File Schema=9") == 0)
                {
                    objLog.Debug("File schema 9, returned true");
                    return true;
                }

                else if (ver.CompareTo("'File Schema=10") != 0 && ver.CompareTo("'File Schema=11") != 0)
                {
                    throw new ShuttleFileException(ShuttleResource.IDM_BackupFile_Corrupt);
                }
                // Schema 11 is written by SaveV8 with Encoding.Unicode and schema 10 with the
                // default writer. This flag must match that choice, or the decoded text and its
                // hash will not agree.
                var isUnicode = true;
                if (ver.CompareTo("'File Schema=10") == 0)
                {
                    isUnicode = false;
                }

                // This layout mirrors SaveV8: line two holds the hash and line three holds the
                // Base64 of the same text the hash was taken over.
                string hash = objStreamReader.ReadLine();
                string data = FromBase64(objStreamReader.ReadLine(), isUnicode);

                if (!VerifyMd5Hash(data, hash, isUnicode))
                    throw new ShuttleFileException(ShuttleResource.IDM_BackupFile_Corrupt);
            }
            catch (SecurityException defaultSecurityException)
            {
                objLog.Error("Security Exception found", defaultSecurityException);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_SecurityExpOnOpenFile, pstrFileName)
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, defaultSecurityException.Message),
                    defaultSecurityException);
            }
            catch
            {
                // This bare catch also catches the corrupt-file exception thrown inside the try,
                // so every non-security failure reaches the caller as the same corrupt-backup
                // message.
                objLog.Error("Exception found");
                throw new ShuttleFileException(ShuttleResource.IDM_BackupFile_Corrupt);
            }
            finally
            {
                // The reader is closed on every path, including the early return for schema 9.
                if (objStreamReader != null)
                {
                    objStreamReader.Close();
                }
            }

            objLog.Debug("Validation : Success");
            return true;
        }

        /// <summary>
        /// This method will be used to open the template file decoded.
        /// </summary>
        /// <param name="pstrFileData">Filedata information with header information( version,downlod option,data source etc)</param>
        public void OpenDirectTemplateFile(string pstrFileData)
        {
            CommandManager.Bapi objBapi = null;

            try
            {
                // The previous script is discarded before the template header is built.
                _commandList.Clear();

                if (SyntaxError_Open.Count > 0)
                {
                    SyntaxError_Open.Clear();
                }
                    _isBapiShuttleFile = true;

                // The running assembly's version is written both into the header comment and into
                // the TxVersion command.
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                pstrFileData = Controller.Compress(pstrFileData);

                objBapi = Controller.DeserializeToObject(pstrFileData) as CommandManager.Bapi;

                // A synthetic header is built in the order a schema 9 script starts with. The row,
                // mode and type values are fixed defaults for a direct template.
                _commandList.Add(new CommandManager.TextRow("'File Schema=9"));
                _commandList.Add(new CommandManager.TextRow("'" + "Generated by Talberen TRANSACTION " + version));
                _commandList.Add(new CommandManager.DatasourceNameCmd("Untitled.xls"));
                _commandList.Add(new CommandManager.GSpreadSheetIDCmd(string.Empty));
                _commandList.Add(new CommandManager.StartRow(2));
                _commandList.Add(new CommandManager.StopAfterRow(10));
                _commandList.Add(new CommandManager.TxVersion(version));
                _commandList.Add(new CommandManager.DataSourceType(0));
                _commandList.Add(new CommandManager.RowSourceCmd("Sheet1"));
                _commandList.Add(new CommandManager.RunMode(3));
                _commandList.Add(new CommandManager.MultipleSheetMapping(0));
                _commandList.Add(new CommandManager.LogCol(string.Empty));
                _commandList.Add(new CommandManager.WarningLogCol(string.Empty));
                // Line breaks are stripped so the command stays on a single line when a save
                // writes one command per line.
                _commandList.Add(new CommandManager.BapiCommand(pstrFileData = pstrFileData.Replace(Environment.NewLine, string.Empty)));

                // The deserialized Bapi object sits after its BapiCommand. Saves skip the Bapi
                // object and rebuild it from nothing.
                _commandList.Add(objBapi);
                RemoveDisabledFields(objBapi);

                InitDataSource(false); 
            }
            finally
            {
                // There is no catch here, so deserialization failures reach the caller unwrapped,
                // with _commandList already cleared.
                objBapi = null;
            }
        }
      
        /// <summary>
        /// This method will be used to open the template file.The method will be called
        /// only by the host application like ADDIn,Console.
        /// This should be called by the host before actually opening the file through the
        /// overloaded method Open(string pstrFileName, string pstrCommands).
        /// </summary>
        /// <param name="pstrFileName">Path of the file to be opened.</param>
        /// <param name="pstrCommands">Shuttle File data.</param>
        /// <remarks>
        /// 
        /// Initially the host applications(Addings countaining template list box) would
        /// have opened the template based on the user selction and would have kept the
        /// content in a string buffer. It would have the command object and at the same
        /// time will keep the file name as well *.TXR for the Addins/Console app. If user
        /// selects a file form Addins windows list box this overloaded method will called.
        /// 
        /// At this point of time application should have the file content in a string buffer as
        /// well as have the pstrFileName which is used to give a title bar.
        /// 
        /// </remarks>
        public void Open(string pstrFileName, string pstrCommands, string pstrParams)
        {
            objLog.Debug("Opening Txr file from AddIn");
            // Clearing first snapshots the previous commands so a mapper cancel can still restore
            // them.
            ClearShuttleData();
            try
            {
                OpenV7(pstrFileName, pstrCommands);

                // A blank or whitespace-only name gives the generic embedded title.
                if (pstrFileName.Trim().Length == 0)
                {
                    _txRfilename = "Embedded TRANSACTION script";
                }
                else
                {
                    _txRfilename = "Embedded TRANSACTION script (" + pstrFileName + ")";
                }
                // The data source is initialised at open time only for the enterprise app type.
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    InitDataSource(false);
                }

                //Mapping Pattern       
                if (_commandList != null)
                {
                    // When the script has no MappingPattern command, mobjMappingPatternType keeps
                    // whatever value it already had.
                    int pattern = _commandList.IndexOf(new CommandManager.MappingPattern());
                    if (pattern != -1)
                    {
                        mobjMappingPatternType = ((CommandManager.MappingPattern)_commandList[pattern]).Pattern;
                    }
                }
            }
            catch (SecurityException sex)
            {
                objLog.Error("Shuttle File Exception", sex);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_SecurityExpOnOpenFile, pstrFileName)
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, sex.Message), sex);
            }
            catch (Exception expT)
            {
                objLog.Error("Shuttle File Exception", expT);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrOpenFile, pstrFileName)
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, expT.Message), expT);
            }
            //if file is opened for console Validation
            //Validation also encapsulated with in the Shuttle File DLL to take care
            //Shuttle parses through XML as this is embedded
            //format is changed hence the standard Shuttle File Validation will not apply to embedded
            if (CommandLineParameterHandler.BlnIsEmbedded)
            {
                ModifyCommandsForParams(pstrParams);
                if (mobjCmdSet.IsCommandSetValid() == false)
                {
                    _commandList.Clear();
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrOpenFile, pstrFileName)
                        + "\n\n" + ShuttleResource.IDM_File_Corrupt);
                }
            }
            objLog.Debug("Opening Txr file from AddIn : Success");
        }
        #region "Added for Recording to send edited values as Analytics"
        public void Open(byte[] pabytFileData, string pstrFileData, string pstrParams)
        {
            ClearShuttleData();

            // A non-empty byte array takes precedence and replaces pstrFileData with its decoded
            // text.
            if (pabytFileData != null && pabytFileData.Length > 0)
            {
                StreamReader objFastReader = null;

                try
                {
                    objFastReader = new StreamReader(new MemoryStream(pabytFileData));
                    pstrFileData = objFastReader.ReadToEnd();
                }
                catch (Exception defaultException)
                {
                    throw new ShuttleFileException(
                        string.Format(ShuttleResource.IDM_ErrMsg, defaultException.Message), defaultException);
                }
                finally
                {
                    if (objFastReader != null)
                    {
                        objFastReader.Close();
                        objFastReader = null;
                    }
                }
            }

            StringReader objExtnReader = new StringReader(pstrFileData);
            bool isUnicode = false;
            try
            {
                // Unlike ValidatralneDorFile, the schema header is compared case-insensitively
                // here.
                string sVersion = objExtnReader.ReadLine();

                if (sVersion.Equals("'File Schema=11", StringComparison.InvariantCultureIgnoreCase) || sVersion.Equals("'File Schema=10", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (sVersion.Equals("'File Schema=11", StringComparison.InvariantCultureIgnoreCase))
                    {
                        isUnicode = true;
                    }
                    string m_signature = objExtnReader.ReadLine();

                    pstrFileData = FromBase64(objExtnReader.ReadLine(), isUnicode);

                    if (!VerifyMd5Hash(pstrFileData, m_signature, isUnicode))
                    {
                        throw new ShuttleFileException(ShuttleResource.IDM_File_Corrupt);
                    }
                }
                else if (!sVersion.Equals("'File Schema=9", StringComparison.InvariantCultureIgnoreCase) && pabytFileData != null)
                {
                    System.Text.UnicodeEncoding u = new System.Text.UnicodeEncoding();
                    System.Text.Decoder decode = u.GetDecoder();
                    int charCount = decode.GetCharCount(pabytFileData, 0, pabytFileData.Length);
                    char[] chars = new char[charCount];
                    decode.GetChars(pabytFileData, 0, pabytFileData.Length, chars, 0);
                    pstrFileData = new string(chars);
                }

                // Whatever path produced the text, ReadV7 parses it.
                ReadV7(pstrFileData);

                if (mobjCmdSet.IsCommandSetValid() == false)
                {
                    _commandList.Clear();
                    throw new ShuttleFileException(ShuttleResource.IDM_File_Corrupt);
                }
            }
            catch (Exception defaultException)
            {
                throw new ShuttleFileException(
                    string.Format(ShuttleResource.IDM_ErrMsg, defaultException.Message), defaultException);
            }
            finally
            {
                objExtnReader.Dispose();
                objExtnReader = null;
            }
            // The folder string is joined without a separator, so it must carry its own trailing
            // one.
            _txRfilename = ApplicationOptions.Instance.PathDefaults.Folder_TxR + "Untitled.TxR";

            // Parameters are applied after validation and outside the try, so their exceptions are
            // not wrapped.
            ModifyCommandsForParams(pstrParams);
        }
        #endregion
        /// <summary>
        /// This method will be used to open the template file from ralnedor , console,
        /// GUI scripting or from Command prompt.The method will be called
        /// only by the host application like addin countaining templates list box. This should
        /// be called by the host before actually opening the file through the overloaded method Open(string pstrFileName, string pstrCommands).
        /// </summary>
        /// <param name="pstrFileName">Path of the file to be opened.</param>
        /// <remarks>
        /// Initially the host applications(ralnedor,Addins countaining template list box) wouldhave opened the template based on the user selction
        /// and would have kept the content in a string buffer. It would have the command object
        /// and at the same time will keep the file name as well *.TXR for the ralnedor/Addins app.
        /// If user selects a file form Addins windows list box this overloaded method will
        /// called.
        /// At this point of time application should have the file content in a string buffer as
        /// well as have the pstrFileName which is used to give a title bar.
        /// string  strCommands;
        /// strCommands = MyFileReader.ReadToEnd();
        /// txScript.Open("c:\1.txr", strCommands);
        /// </remarks>
        public void Open(string pstrFileName, string pstrParams)
        {
            objLog.Debug("Opening Txr file either from command prompt or dash board");
            ClearShuttleData();

            //check if the file exists else inform the caller/host
            if (File.Exists(pstrFileName) == false)
            {
                objLog.Debug("File doesn't exist");
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_FileNotFound, pstrFileName));
            }

            //if the file path specified exists then we send the contents to the overload
            //open method for further processing
            objLog.Debug("File exists, first try to open as version 8 shuttle file");
            try
            {
                // V8 is tried first and any failure falls back to V7. The V8 exception is
                // discarded, so a reported error always comes from the V7 attempt.
                OpenV8(pstrFileName);
            }
            catch
            {
                //When excel is closing the this loop execute
                //Environment is In between close and call the catch method execute backup file
                //no data in command set getting the exception
                try
                {
                    objLog.Debug("Couldn't open as version 8, try to open as version 7 file");
                    OpenV7(pstrFileName,string.Empty);
                }
                catch (SecurityException defaultSecurityException)
                {
                    objLog.Error("security Exception found", defaultSecurityException);
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_SecurityExpOnOpenFile, pstrFileName)
                        + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, defaultSecurityException.Message),
                        defaultSecurityException);
                }
                catch (Exception defaultException)
                {
                    objLog.Error("Error in opening file", defaultException);
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrOpenFile, pstrFileName)
                        + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, defaultException.Message), defaultException);
                }
            }
            // Whichever reader succeeded, the command set is validated here. On failure the list
            // is emptied so no half-loaded script remains.
            if (mobjCmdSet.IsCommandSetValid() == false)
            {
                _commandList.Clear();
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrOpenFile, pstrFileName) + "\n\n" + ShuttleResource.IDM_File_Corrupt);
            }

            // The file name is recorded only after a successful load and validation.
            _txRfilename = pstrFileName;

            //Modify the contents of the ShuttleFile and update with the Parameters
            ModifyCommandsForParams(pstrParams);
        }
        /// <summary>
        /// This method will be used to save the file. This method will be called by the
        /// host. The host should keep track of the file which has been opened earlier so
        /// that this functionality works. Addins should track the *.TXR file name which is opened
        /// via the windows dropdown file name. Host should update the file content into the
        /// string buffer. The instance of the txScript interface is passed to the Save event.
        /// host can access the object and access the string buffer and it can save it to
        /// the file mentioned as the parameter of it. It will fire a event once the saving
        /// process is completed. Host will take care of SUCCESS/failure message recococomendations
        /// for the save process.
        /// </summary>
        /// <param name="psFileName">Path of save file name.</param>
        /// <param name="intFilter">Indicates the Address type.</param>
        public void Save(string psFileName, short intFilter)
        {
            objLog.Debug("Calling Appropriate Save method- version 7/8 and based on encoding- Default/Unicode");
            // Cell-based mapping commands are adjusted before any format is written, so the main
            // file and any backup both see the edited list.
            EditCommandsForCellBasedMapping();

            ArrayList collCommandSet;

            // intFilter is read as a ShuttleFileVersion. C writes schema 11 (Unicode), E writes
            // schema 10 (default encoding) and D writes schema 9. Any other value writes no file,
            // yet _txRfilename below is still updated.
            switch ((ShuttleFileVersion)intFilter)
            {
                case ShuttleFileVersion.C:
                    SaveV8(psFileName, _commandList, true);
                    break;
                case ShuttleFileVersion.E:
                    SaveV8(psFileName, _commandList, false);
                    break;
                case ShuttleFileVersion.D:
                    SaveV7(psFileName, _commandList);
                    break;
            }

            _txRfilename = psFileName;

            // A backup is written only when a recording backup stream exists. Its content comes
            // from DeserializeCommandList, not from the current _commandList.
            if (memRecordingBackupStream != null)
            {
                objLog.Debug("Generating backup file");
                // The last four characters are replaced, so "a.txr" becomes "a.bak". A name
                // shorter than four characters makes Substring throw.
                psFileName = psFileName.Substring(0, psFileName.Length - 4) + ".bak";
                collCommandSet = DeserializeCommandList();

                switch ((ShuttleFileVersion)intFilter)
                {
                    case ShuttleFileVersion.C:
                        SaveV8(psFileName, collCommandSet, true);
                        break;
                    case ShuttleFileVersion.E:
                        SaveV8(psFileName, collCommandSet, false);
                        break;
                    case ShuttleFileVersion.D:
                        SaveV7(psFileName, collCommandSet);
                        break;
                }

                // Clearing the stream means the next save writes no .bak unless a new recording
                // backup is made.
                memRecordingBackupStream = null;
            }

            objLog.Debug("Calling Appropriate Save method- version 7/8 and based on encoding- Default/Unicode : Success");
        }
        /// <summary>
        /// This method will be used to save the file in the version 8 or beyond.
        /// after saving the file information about the file will be sent as a event.
        /// If there is a error while saving the event will have the link to the help file.
        /// </summary>
        /// <param name="psFileName">File name to be save</param>
        /// <param name="pobjArrCmd">ArrayList file name to be save</param>
        /// <param name="pblnUnicode">bool to determine the encoding</param>
        public void SaveV8(string psFileName, ArrayList pobjArrCmd, bool pblnUnicode)
        {
            objLog.Debug("Saving txR file of version 8");
            StreamWriter objStreamWriter = null;
            FileStream fsOut = null;

            string strVariable = string.Empty;
            object objCmdObj;
            string strHash = string.Empty;

            try
            {
                // Bapi commands are refreshed before serialising so the written text reflects the
                // current template state.
                GetBapiUpdatedCommand();

                if (pblnUnicode)
                {
                    objLog.Debug("Saving File in Unicode Encoding - File Schema 11");
                    // The Unicode path opens the file with FileShare.None and explicit UTF-16. The
                    // other path uses File.CreateText, which writes UTF-8. The schema header must
                    // name the encoding actually used, because readers choose isUnicode from it.
                    fsOut = new FileStream(psFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                    objStreamWriter = new StreamWriter(fsOut, Encoding.Unicode);
                    objStreamWriter.WriteLine("'File Schema=11");
                }
                else
                {
                    objLog.Debug("Saving File in Default Encoding- File Schema 10");
                    objStreamWriter = File.CreateText(psFileName);
                    objStreamWriter.WriteLine("'File Schema=10");
                }

                // The body is each non-Bapi command's ToString followed by CRLF. For commands "A"
                // and "B" it is "A\r\nB\r\n". The hash and the Base64 line are both taken over
                // exactly this text, in the order ValidatralneDorFile and Open read them back.
                int iIndexCounter = pobjArrCmd.Count;

                for (int iCounter = 0; iCounter < iIndexCounter; iCounter++)
                {
                    objCmdObj = pobjArrCmd[iCounter];

                    //BAPI/Idoc output xml file should not be saved along with command file
                    strVariable = objCmdObj.ToString();
                    if (strVariable != null)
                    {
                        // If it's not a Bapi command save it to output  
                        if (!(objCmdObj is CommandManager.Bapi))
                        {
                            strVariable = strVariable + "\r\n";
                            strHash = strHash + strVariable;
                        }
                    }
                }
                objStreamWriter.WriteLine(GetMd5Hash(strHash, pblnUnicode));
                objStreamWriter.WriteLine(ToBase64(strHash, pblnUnicode));
            }
            catch (SecurityException defaultSecurityException)
            {
                objLog.Error("Security Exception thrown", defaultSecurityException);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_SecurityExpOnSaveFile, psFileName)
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, defaultSecurityException.Message),
                    defaultSecurityException);
            }
            catch (Exception defaultException)
            {
                objLog.Error("Shuttle File thrown", defaultException);
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, defaultException.Message), defaultException);
            }
            finally
            {
                // The writer is closed before the stream so its buffered text is flushed into the
                // file first.
                if (objStreamWriter != null)
                {
                    objStreamWriter.Close();
                }

                if (fsOut != null)
                {
                    fsOut.Close();
                }
            }
            objLog.Debug("Saving txR file of version 8 : Success");
        }
        /// <summary>
        /// This method will be used to save the file in the version 7.
        /// after saving the file information about the file will be sent as a event.
        /// If there is a error while saving the event will have the link to the help file.
        /// </summary>
        /// <param name="psFileName">File name to be save</param>
        /// <param name="pobjArrCmd">ArrayList file name to be save</param>
        public void SaveV7(string psFileName, ArrayList pobjArrCmd)
        {
            objLog.Debug("Saving the TxR file for version 7");
            StreamWriter objStreamWriter = null;
            FileStream fsOut = null;

            //Gettin the data and converting it to a String type
            string strVariable = string.Empty;
            object objCmdObj;

            //Index check to determine the columnmapping existance
            //Ralnedor don't support the format- hence prevent the save nad inform about the same
            short intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.RunMode()));

            if (intIndex != -1)
            {
                CommandManager.RunMode objRunMode = (CommandManager.RunMode)(pobjArrCmd[intIndex]);

                // GUI scripting scripts cannot be expressed in schema 9, so the save is refused
                // before the file is touched.
                if (objRunMode.Value == (short)CommandManager.RunModeConstants.GUIScripting)
                {
                    objLog.Error("Do not save GUI scripting based SHUTTLEfile in v7 format");
                    throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                        + "\n\n" + ShuttleResource.IDM_GuiScriptingNotSupported);
                }
            }

            //Check for else command
            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.ElseCmd()));

            if (intIndex != -1)
            {
                objLog.Error("Donot save Else command in the v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_ElseNotSupported);
            }

            //Check for KC
            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.KC()));

            if (intIndex != -1)
            {
                objLog.Error("Do not save KC command in the v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_KCNotSupported);
            }

            //Check for NoProdServerWarning
            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.NoProdServerWarning()));

            if (intIndex != -1)
            {
                objLog.Error("Donot save NoProdServerWarning command in the v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_NoProdServerWarningNotSupported);
            }

            //Check for validate run
            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.ValidateRun()));

            if (intIndex != -1)
            {
                objLog.Error("Do not save ValidateRun command in v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_ValidateRun);
            }
            //End Session
            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.EndSession()));

            if (intIndex != -1)
            {
                objLog.Error("Do not save EndSession command in v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_EndSession);
            }

            intIndex = (short)(pobjArrCmd.IndexOf(new CommandManager.TimeStampLog()));
            if (intIndex != -1)
            {
                objLog.Error("Do not save Timestamp log command in v7 file");
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + ShuttleResource.IDM_V7Timestamp);
            }

            //end for V8 featured command
            try
            {
                GetBapiUpdatedCommand();
              
                fsOut = new FileStream(psFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                objLog.Debug("File Opened to write data");
                // Schema 9 has no hash or Base64 body. Lines are written as plain text in the
                // default ANSI encoding.
                objStreamWriter = new StreamWriter(fsOut, Encoding.Default);
                objStreamWriter.WriteLine("'File Schema=9");
                objLog.Debug("Wrote File Schema and Data");
                int intCounter;
                int intIndexCounter = pobjArrCmd.Count;

                for (intCounter = 0; intCounter < intIndexCounter; intCounter++)
                {
                    objCmdObj = pobjArrCmd[intCounter];

                    strVariable = objCmdObj.ToString();

                    if (strVariable != null)
                    {
                        //If it's not Cell Mapping,Column Comments,Cell comments
                        // If it's not a Bapi command save it to output  
                        if (!((objCmdObj is CommandManager.Bapi)) && !((objCmdObj is CommandManager.BapiCommand)))
                        {
                            if (strVariable.StartsWith("+MDCM", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+MDCB", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+MDDT", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+MDPC", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+MDSS", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+RC", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("&AVGRECORDTIME", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("&MAPPINGPATTERN", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("+TV", StringComparison.InvariantCultureIgnoreCase) == false
                                && strVariable.StartsWith("#BD", StringComparison.InvariantCultureIgnoreCase) == false)
                            {
                                // A +NE command is reduced to the bare prefix, and anything after
                                // "+NE" is dropped in V7 output.
                                if (strVariable.StartsWith("+NE", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objStreamWriter.WriteLine("+NE");
                                }
                                else
                                {
                                    objStreamWriter.WriteLine(strVariable);
                                }
                            }
                        }
                    }
                }
            }
            catch (SecurityException sw)
            {
                objLog.Error("Security Exception Thrown", sw);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_SecurityExpOnSaveFile, psFileName)
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, sw.Message), sw);
            }
            catch (Exception expT)
            {
                objLog.Error("Shuttle File Exception Thrown", expT);
                throw new ShuttleFileException(ShuttleResource.IDM_ErrSavingFile + psFileName
                    + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, expT.Message), expT);
            }
            finally
            {
                if (objStreamWriter != null)
                {
                    objStreamWriter.Close();
                }
                if (fsOut != null)
                {
                    fsOut.Close();
                }
            }
            objLog.Debug("Saving the TxR file for version 7 : Success");
        }
        #region "Added for Recording toustore single source vaues in uncancellable manner"
        /// <summary>
        /// This method will create a copy of single source  till sabedialog is
        /// invoked and closed the memory stream will be disposed to get the values updated on cancelling.
        /// </summary>
        public void CreatralneDorSnapShot()
        {
            objLog.Debug("Serializing command array into memorystream for mapper changes");
            BinaryFormatter objBinaryFormatter = null;
            ShuttleSnapShot objShuttleSnapShot = null;
            mobjMemoryStream = null;
            try
            {
                objShuttleSnapShot = new ShuttleSnapShot();
                objBinaryFormatter = new BinaryFormatter();
                mobjMemoryStream = new MemoryStream();
                // BinaryFormatter serialises the list into the stream, so later edits to
                // _commandList do not change the snapshot.
                objShuttleSnapShot.ObjCommandList = _commandList;
                objShuttleSnapShot.StrFileName = strLastFileName;
                objShuttleSnapShot.ObjSyntaxError = SyntaxError_Open;
                objShuttleSnapShot.BlnDataChanged = DataChanged;
                objShuttleSnapShot.BlnMapperDataChanged = MapperDataChanged;
                objBinaryFormatter.Serialize(mobjMemoryStream, objShuttleSnapShot);
                mobjMemoryStream.Flush();
                // The position is rewound so the stream is ready to read.
                // DeserializralneDorSnapShot also rewinds before reading.
                mobjMemoryStream.Position = 0;
            }
            catch (Exception defaultException)
            {
                objLog.Error("Exception Found", defaultException);
            }
            finally
            {
                objBinaryFormatter = null;
                objShuttleSnapShot = null;
            }
            objLog.Debug("Serializing command array into memorystream for mapper changes : Success");
        }

        /// <summary>
        /// method will be called when cancelled in Mapper Dialog to get back the orginal Command Array 
        /// </summary>
        public void DeserializralneDorSnapShot()
        {
            objLog.Debug("Deserializing command array into memorystream for mapper changes");
            BinaryFormatter objBinaryFormatter = null;
            ShuttleSnapShot objShuttleSnapShot = null;
            try
            {
                // With no snapshot, nothing is restored and the current state is kept.
                if (mobjMemoryStream != null)
                {
                    objBinaryFormatter = new BinaryFormatter();
                    mobjMemoryStream.Position = 0;
                    objShuttleSnapShot = (ShuttleSnapShot)objBinaryFormatter.Deserialize(mobjMemoryStream);
                    _commandList = objShuttleSnapShot.ObjCommandList;
                    // The command set and _commandList are given the same restored list so both
                    // see identical commands.
                    mobjCmdSet.CommandArray = objShuttleSnapShot.ObjCommandList;
                    // The file name saved from strLastFileName is restored into _txRfilename.
                    _txRfilename = objShuttleSnapShot.StrFileName;
                    DataChanged = objShuttleSnapShot.BlnDataChanged;
                    MapperDataChanged = objShuttleSnapShot.BlnMapperDataChanged;
                }
                else
                {
                    return;
                }
            }
            catch (Exception defaultException)
            {
                objLog.Error("Exception Found", defaultException);
            }
            finally
            {
                objBinaryFormatter = null;
                objShuttleSnapShot = null;
                // A snapshot restores only once. The reference is cleared whether the restore
                // succeeded or failed, so a second cancel changes nothing.
                mobjMemoryStream = null;
            }
            objLog.Debug("Deserializing command array into memorystream for mapper changes : Success");
        }

        /// <summary>
        /// Need to call this when memory stream is not to use
        /// </summary>
        public void DeletralneDorSnapShot()
        {
            // Repeated calls do nothing once the stream is gone.
            if (mobjMemoryStream != null)
            {
                mobjMemoryStream.Dispose();
                mobjMemoryStream = null;
            }
        }
        #endregion

        #endregion
        #region "Other Private Methods"
        /// <summary>
        /// this method will be used to clear the commandlist
        /// </summary>
        private void ClearShuttleData()
        {
            // The snapshot is taken before clearing so a mapper cancel can bring back the script
            // being replaced.
            if (_commandList != null && _commandList.Count > 0)
            {
                CreatralneDorSnapShot();
            }
            if (_commandList.Count > 0)
            {
                _commandList.Clear();
            }
            // Syntax errors from the previous open are dropped so they are not reported against
            // the next script.
            if (SyntaxError_Open.Count > 0)
            {
                SyntaxError_Open.Clear();
            }  
        }

        #endregion
    }
    #endregion
}
