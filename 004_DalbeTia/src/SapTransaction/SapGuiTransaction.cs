/*
 * Records and replays a transaction through a GUI scripting wrapper, using two row tables held in
 * `Data`. Record clears `BdcDataDescTable`, writes a start row and hooks the wrapper's session
 * events. It then blocks on a modal progress form while the event handlers append screen rows and
 * field rows. Run walks `BdcDataTable` from an offset and executes each row's command against the
 * session. Along the way it handles marker rows for index loops, if-on-index blocks, text checks
 * and file dialogs, and stores read values in `DownloadTable`. Both paths share `mobjWinDlg` and a
 * background worker that watches for a file dialog, guarded by `mobjWinDlgLock`.
 */
namespace DalbeTia.SapTransaction
{
	using log4net;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Windows.Forms;
	using DalbeTia.Common;
	using DalbeTia.GuiScripting;
	using static DalbeTia.Proxies.SAPContext;
	using DalbeTia.ResourceFiles;
	using Talberen.Common.SapConnectorApi;

	/// <summary>
	/// SapGuiTransaction class
	/// </summary>
	public class SapGuiTransaction : Transaction
	{
		/// <summary>
		/// Logger shared by all instances and named after the declaring class.
		/// </summary>
		private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Set only by the second constructor, before OpenGuiConnection hands it to the wrapper.
		/// </summary>
		private SapConnector mobjSapConnector;

		/// <summary>
		/// Field rows held back by AddRowFieldToBdcTable(true) on focus changes.
		/// SapGuiWrp_SessionChange appends them after the next screen row and then resets the list
		/// to null.
		/// </summary>
		private ArrayList rowarraylist;
		/// <summary>
		/// Runs FindDialogWindow. Record or Run create it only when it is null, and
		/// ReleaseBackgroundWorker disposes it and sets it back to null.
		/// </summary>
		private BackgroundWorker mobjBackgroundWorker;

		/// <summary>
		/// Shared between the UI thread and the dialog watcher. Record selects capture mode (true)
		/// or fill mode (false). The two rows are pending until AddScreenOfWinDlg writes them, and
		/// FileName is the text typed into the dialog during replay.
		/// </summary>
		private struct WinDlg
		{
			public bool Record;
			public DataRow ScreenWinDlg;
			public DataRow BdcRowWinDlg;
			public string FileName;
		}

		private WinDlg mobjWinDlg;
		/// <summary>
		/// Guards the pending dialog rows and the event-driven appends to BdcDataDescTable, which
		/// can run while the watcher thread builds rows.
		/// </summary>
		private readonly object mobjWinDlgLock = new object();
		
		private bool _readDisabledFields;
		/// <summary>
		/// Modal form shown for the whole recording; SapGuiWrp_SessionDestroy closes it, which lets
		/// Record continue.
		/// </summary>
		private RecordingInProgress mobjRecordingInProgress;

		private Form mobjParentForm;

		/// <summary>
		/// Created by OpenGuiConnection and left null if opening fails; Record disposes it and sets
		/// it to null when it finishes.
		/// </summary>
		private SapGuiWrapper mobjSapGuiWrp;

		/// <summary>
		/// Excel Reader Handler delegate
		/// </summary>
		public delegate string ExcelReaderHandler(string pstrCellAddress);

		/// <summary>
		/// ReadExcelValue
		/// </summary>
		public event ExcelReaderHandler ReadExcelValue;

		/// <summary>
		/// Excel Writer Handler delegate
		/// </summary>
		public delegate void ExcelWriterHandler(string pstrCellAddress, string pstrValue);
		/// <summary>
		/// WriteExcelValue
		/// </summary>
		public event ExcelWriterHandler WriteExcelValue;

		/// <summary>
		/// Class constructor 
		/// </summary>
		public SapGuiTransaction(SapConnector pobjConnector): base(ref pobjConnector)
		{
			// This constructor opens no GUI connection, so the wrapper stays null and Record, Run
			// and the ReadDisabledFields subscription all need the other constructor.
			mobjLog.Debug("SapGuiTransaction constructor");
			mobjLog.Debug("SapGuiTransaction constructor: Success");
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		public SapGuiTransaction(SapConnector pobjSapConnector, string pstrTxnCode, bool pblnUseAttachToFireFighter, Form pobjParentForm, bool guiScriptingwithAbap4Call): base(ref pobjSapConnector)
		{
			mobjLog.Debug("SapGuiTransaction constructor");

			// These fields must be set before OpenGuiConnection, which reads the connector, the
			// parent form and the transaction code.
			mobjSapConnector = pobjSapConnector;
			mobjParentForm = pobjParentForm;
			TransactionCode = pstrTxnCode;
			OpenGuiConnection(pblnUseAttachToFireFighter, guiScriptingwithAbap4Call);

			// The description table is rebuilt only when the BDC table has no rows. The seven
			// columns are the names the recording code writes; FNAM is column index 3, which
			// AddRowFieldToBdcTable compares on.
			if (Data.BdcDataTable.RowCount == 0)
			{
				Data.BdcDataDescTable = new DataTable();
				Data.BdcDataDescTable.Columns.Add("PROGRAM");
				Data.BdcDataDescTable.Columns.Add("DYNBEGIN");
				Data.BdcDataDescTable.Columns.Add("DYNPRO");
				Data.BdcDataDescTable.Columns.Add("FNAM");
				Data.BdcDataDescTable.Columns.Add("FVAL");
				Data.BdcDataDescTable.Columns.Add("DESCRIPTION");
				Data.BdcDataDescTable.Columns.Add("READONLY");
			}
			mobjLog.Debug("SapGuiTransaction constructor: Success");
		}
	
		/// <summary>
		/// ReadDisabledFields
		/// </summary>
		public bool ReadDisabledFields
		{
			get
			{
				return _readDisabledFields;
			}
			// Stores the flag, then subscribes or unsubscribes the focus handler and tells the
			// wrapper to register focus events. With no wrapper, only the flag changes.
			set
			{
				_readDisabledFields = value;

				if (mobjSapGuiWrp != null)
				{
					if (_readDisabledFields)
					{
						mobjSapGuiWrp.SessionFocusChanged += new EventHandler(MobjSapGuiWrp_SessionFocusChanged);
					}
					else
					{
						mobjSapGuiWrp.SessionFocusChanged -= new EventHandler(MobjSapGuiWrp_SessionFocusChanged);
					}

					mobjSapGuiWrp.RegisterFocusEvent(_readDisabledFields);
				}
			}
		}
		
		/// <summary>
		/// Start recording steps into BDC table
		/// </summary>
		public override void Record()
		{
			mobjLog.Debug("SapGuiTransaction Record()");

			DataRow objDataRow = null;

			try
			{
				// Starts a fresh recording: the first row is the transaction start marker, with
				// DYNBEGIN "T" and the transaction code in FNAM.
				Data.BdcDataDescTable.Clear();

				//Add start transaction
				objDataRow = Data.BdcDataDescTable.NewRow();
				objDataRow["DYNBEGIN"] = "T";
				objDataRow["DYNPRO"] = "0000";
				objDataRow["PROGRAM"] = string.Empty;
				objDataRow["FNAM"] = this.TransactionCode;
				objDataRow["FVAL"] = string.Empty;
				objDataRow["DESCRIPTION"] = string.Empty;
				objDataRow["READONLY"] = false;
				Data.BdcDataDescTable.Rows.Add(objDataRow);

				// Handlers are attached before StartTransactionToRecording so that the first
				// screen change is already recorded.
				mobjSapGuiWrp.InitGuiEventsForRecording();
				mobjSapGuiWrp.SessionChange += new EventHandler(SapGuiWrp_SessionChange);
				mobjSapGuiWrp.SessionError += new EventHandler<SessionErrorEventArgs>(SapGuiWrp_SessionError);
				mobjSapGuiWrp.SessionDestroy += new EventHandler(SapGuiWrp_SessionDestroy);
	
				mobjSapGuiWrp.StartTransactionToRecording();

				//Execute windows dialog search
				mobjWinDlg.Record = true;
				// Record = true puts the watcher into capture mode. It is started only if no
				// worker exists, and cancellation is enabled so ReleaseBackgroundWorker can stop
				// it.
				if (mobjBackgroundWorker == null)
				{
					mobjBackgroundWorker = new BackgroundWorker();
					mobjBackgroundWorker.WorkerSupportsCancellation = true;
					mobjBackgroundWorker.DoWork += new DoWorkEventHandler(this.FindDialogWindow);
					mobjBackgroundWorker.RunWorkerAsync();
				}

				mobjRecordingInProgress = new RecordingInProgress(this);

				mobjRecordingInProgress.Owner = mobjParentForm;
				// ShowDialog blocks here until the form closes, for example through
				// SessionDestroy. Meanwhile the wrapper's event handlers fill the table.
				mobjRecordingInProgress.ShowDialog();

				// Writes a dialog captured after the last screen change, which would otherwise be
				// lost.
				AddScreenOfWinDlg();

				mobjLog.Debug("SapGuiTransaction Record(): Success");
			}
			finally
			{
				this.mobjRecordingInProgress = null;
				GC.Collect();
				objDataRow = null;

				// The wrapper is disposed even after a failure, so this instance cannot record or
				// run again without a new wrapper.
				mobjSapGuiWrp.Dispose();
				mobjSapGuiWrp = null;

				// Visual styles are re-enabled and pending messages pumped before the watcher is
				// stopped; Run's finally block does the same.
				Application.EnableVisualStyles();
				Application.DoEvents();
				Application.VisualStyleState = (System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled);
				Application.EnableVisualStyles();
				Application.DoEvents();

				ReleaseBackgroundWorker();
			}
	
		}

		/// <summary>
		/// Run transaction
		/// </summary>
		public override void Run()
		{
			mobjLog.Debug("SapGuiTransaction Run()");
			int intRow = 0;
			int intDownloadRow = 0;
			// Row 0 is always skipped. If its command contains ".maximize", row 1 is skipped too
			// and the loop starts at 2; otherwise it starts at 1.
			int offset = 2;
			long lngUpperLimit;
			// Cleared when the start fails or the session ends, which also suppresses
			// EndTransaction at the end.
			bool blnTxnStarted = true;

			bool blnVfyTextResult = false;
			string strRplValue = null;
			string strFullVbsCmd = null;
			string strVbsCmd = null;
			string strSkipScreenField = null;

			// The loop options are non-null only between their "X" and "END" marker rows.
			// blnRunLines is false while an if-block repeats for FindAll, which suppresses the "?"
			// read rows on repeated passes.
			BDCDATAStructure objBDCDATAGsStructure = null;
			IndexLoopingOptions objIndexLoopingOptions = null;
			IfOnIndexFieldOptions objIfOnIndexFieldOptions = null;
			bool blnRunLines = true;

			try
			{
				// The log starts as success ("S") with empty text; the catch blocks below switch
				// it to "E".
				Data.LogObject.MSGTX = string.Empty;
				Data.LogObject.MSGTY = "S";
				strSkipScreenField = string.Empty;
				
				// If the start fails, no row is executed and the log stays at success.
				if (!mobjSapGuiWrp.StartTransactionToRun())
					blnTxnStarted = false;

				if (blnTxnStarted)
				{
					mobjSapGuiWrp.ListOfAlternativeControlIds = this.Options.ListOfAlternativeControlIds;

					if (this.Data.BdcDataTable.Rows[0].VbsCommand.IndexOf(".maximize", StringComparison.OrdinalIgnoreCase) == -1)
					{
						offset = 1;
					}

					lngUpperLimit = this.Data.BdcDataTable.RowCount - 1;

					for (intRow = offset; intRow <= lngUpperLimit; intRow++)
					{
						// After a command fails with a handled skipscreen error,
						// strSkipScreenField keeps that row's skipscreen value. Later rows with
						// the same non-empty value are passed over, while rows with an empty or
						// different value still run.
						objBDCDATAGsStructure = this.Data.BdcDataTable.Rows[intRow];

						//skipscreen - only execute vbs commands with additional skipscreen field name
						if (objBDCDATAGsStructure.skipScreenField.Length <= 0 || strSkipScreenField.Length <= 0 ||
							!objBDCDATAGsStructure.skipScreenField.Equals(strSkipScreenField))
						{
							// Loop and IF marker rows carry no field name, so an empty FNAM still
							// goes through the marker checks.
							if (objBDCDATAGsStructure.FNAM != null)
							{
								// A file-dialog row issues no command: its FVAL becomes the file
								// name and the watcher starts in fill mode. Both spellings of the
								// field name are matched.
								if (objBDCDATAGsStructure.FNAM.Equals("Windows_Dialog_File", StringComparison.InvariantCultureIgnoreCase) ||
									objBDCDATAGsStructure.FNAM.Equals("Windows_Dailog_File", StringComparison.InvariantCultureIgnoreCase))
								{
									mobjWinDlg.FileName = objBDCDATAGsStructure.FVAL;
									mobjWinDlg.Record = false;
									if (mobjBackgroundWorker == null)
									{
										mobjBackgroundWorker = new BackgroundWorker();
										mobjBackgroundWorker.DoWork += new DoWorkEventHandler(FindDialogWindow);
									}
									if (!mobjBackgroundWorker.IsBusy)
										mobjBackgroundWorker.RunWorkerAsync();
									continue;
								}

								// Index-loop start marker. The first arrival creates the options
								// with OldRowIndex -1 and raises it to 0, and the next command
								// fetches the GUI row. "END" drops the options, which ends row
								// substitution.
								if (objBDCDATAGsStructure.IndexLoop.Equals("X"))
								{
									if (objIndexLoopingOptions == null)
									{
										objIndexLoopingOptions = new IndexLoopingOptions();
										objIndexLoopingOptions.OldRowIndex = -1;
									}

									objIndexLoopingOptions.IndexFieldName = objBDCDATAGsStructure.IndexLoopFieldname;
									objIndexLoopingOptions.ReadNextRowIndicator = true;
									objIndexLoopingOptions.OldRowIndex++;
									continue;
								}
								else if (objBDCDATAGsStructure.IndexLoop.Equals("END"))
								{
									objIndexLoopingOptions = null;
									continue;
								}
								else if (objBDCDATAGsStructure.IfOnIndexField.Equals("X"))
								{
									//start compare on index field
									objIfOnIndexFieldOptions = this.InitIfOnIndexFieldOptions(intRow, objBDCDATAGsStructure, objIfOnIndexFieldOptions);
									continue;
								}
								else if (objBDCDATAGsStructure.IfOnIndexField.Equals("END"))
								{
									//end compare on index field
									if (objIfOnIndexFieldOptions != null)
									{
										// At END the block finishes when FindAll is off or no
										// further match exists (NewRowIndex -1), and reads resume.
										// Otherwise intRow becomes one before the IF row; for
										// example, IF at 10 gives 9, the loop's ++ returns to 10,
										// and the next match is searched.
										if (!objIfOnIndexFieldOptions.FindAll || objIfOnIndexFieldOptions.NewRowIndex == -1)
										{
											objIfOnIndexFieldOptions = null;
											blnRunLines = true;
											continue;
										}
										else
										{
											//loop over the if block for compare on index field
											intRow = objIfOnIndexFieldOptions.BdcTableIfRow - 1;
											blnRunLines = false;
											continue;
										}
									}
									else
									{
										// An END marker with no open block only re-enables reads.
										blnRunLines = true;
										continue;
									}

								}
								else if (objBDCDATAGsStructure.VerifyText.Equals("X"))
								{
									// Each verify row fills the next DownloadTable slot with a
									// pass or fail text. DownloadTable therefore needs one entry
									// for each verify row and each executed read row.
									blnVfyTextResult = mobjSapGuiWrp.VerifyText(objBDCDATAGsStructure);
									Data.DownloadTable[intDownloadRow].FVAL = blnVfyTextResult ? "Test Passed" : "Test Failed";
									Data.DownloadTable[intDownloadRow].DYNPRO = "0000";
									Data.DownloadTable[intDownloadRow].DYNPRO = "WriteAsCommentInExcel";
									intDownloadRow++;
									continue;
								}
								else if ((objIfOnIndexFieldOptions != null) && (objIfOnIndexFieldOptions.NewRowIndex == -1))
								{
									// Inside an if-block whose search found no row, every row is
									// skipped until the END marker.
									continue;
								}
							}

							//replace _TxFVal_ with the current value from excel
							if (objBDCDATAGsStructure.FVAL != null)
							{
								// Builds the command to run: the row's value replaces the
								// _TxFValTx_ placeholder in the recorded command.
								strVbsCmd = objBDCDATAGsStructure.VbsCommand;

								//escape quotations in VFAL
								strRplValue = objBDCDATAGsStructure.FVAL.Replace("\"", "\"\"");
								if ((strVbsCmd.IndexOf(".SETCURRENTCELL", StringComparison.InvariantCultureIgnoreCase) > -1)
									|| (strVbsCmd.IndexOf(".CURRENTCELLCOLUMN", StringComparison.InvariantCultureIgnoreCase) > -1))
								{
									// For cell-position commands a single space stands for an
									// empty value.
									if (strRplValue.Equals(" ", StringComparison.InvariantCultureIgnoreCase))
									{
										strRplValue = string.Empty;
									}
								}

								//IndexLooping is on
								if (objIndexLoopingOptions != null)
								{
									if (objIndexLoopingOptions.ReadNextRowIndicator)
									{
										// Only the first command after the marker asks the wrapper
										// for a row. Once a row of 0 or more is found, later
										// commands reuse it, while -1 keeps the request open and
										// is substituted as "-1".
										objIndexLoopingOptions.NewRowIndex = mobjSapGuiWrp.GetNextRowOfGuiComponent(objIndexLoopingOptions.StackIndexedControl, objIndexLoopingOptions.OldRowIndex, strVbsCmd, objIndexLoopingOptions.IndexFieldName);
										if (objIndexLoopingOptions.NewRowIndex > -1) //row is there
										{
											objIndexLoopingOptions.ReadNextRowIndicator = false;
										}
									}

									strVbsCmd = this.ReplaceRowNoInVbsCmd(strVbsCmd, objIndexLoopingOptions.NewRowIndex.ToString());
								}

								//IndexLooping with compare on index is on
								if (objIfOnIndexFieldOptions != null)
								{
									// Applied after the index-loop substitution, so the if-block
									// row wins when both are active.
									strVbsCmd = this.ReplaceRowNoInVbsCmd(strVbsCmd, objIfOnIndexFieldOptions.NewRowIndex.ToString());
								}

								if (strRplValue.StartsWith("_GetSetAddress_", StringComparison.InvariantCultureIgnoreCase))
								{
									// The text after the prefix is a cell address passed to the
									// ReadExcelValue handler, whose result replaces the value. The
									// quote doubling above has already run by this point.
									strRplValue = ReadExcelValue(strRplValue.Substring("_GetSetAddress_".Length));
								}

								// A newline becomes `" & vbcrlf & "`, so a\nb inside the command's
								// quotes becomes "a" & vbcrlf & "b" and stays one expression.
								strRplValue = strRplValue.Replace("\n", "\"" + " & vbcrlf & " + "\"");
								strVbsCmd = strVbsCmd.Replace("_TxFValTx_", strRplValue);

								//Insert Session.FindById
								strFullVbsCmd = "Session.FindById" + strVbsCmd;

								// Rows with DYNBEGIN "?" read a value: TransformVbsCmd turns the
								// command into an expression and its result goes into
								// DownloadTable. All other rows run as plain statements.
								if (Data.BdcDataTable.Rows[intRow].DYNBEGIN == "?")
								{
									try
									{
										if (blnRunLines)
										{
											Data.DownloadTable[intDownloadRow].FVAL = mobjSapGuiWrp.ExecuteVbsCommandAsMethod(TransformVbsCmd(strFullVbsCmd));
											Data.DownloadTable[intDownloadRow].DYNPRO = "0000";

											//put the field value into the excel
											if (objBDCDATAGsStructure.FNAM.Equals("%GSVAL",StringComparison.InvariantCultureIgnoreCase))
											{
												// The row's PROGRAM with its dots removed is the
												// target cell address; for example, "A.1" becomes
												// "A1".
												string workingstr = Data.DownloadTable[intDownloadRow].PROGRAM;
												workingstr = workingstr.Replace(".", string.Empty);
												WriteExcelValue(workingstr, Data.DownloadTable[intDownloadRow].FVAL);	
											}

											intDownloadRow++;
										}
									}
									catch (COMException ex)
									{
										// Only these two COM codes are checked for skipscreen. If
										// HandleSkipscreenException returns true, the row's
										// skipscreen value is remembered and the row is dropped;
										// otherwise the exception goes to the outer catch.
										if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
										{
											if (HandleSkipscreenException(objBDCDATAGsStructure.skipScreenField, offset, intRow))
											{
												strSkipScreenField = objBDCDATAGsStructure.skipScreenField;
												continue;
											}
											else
											{
												throw ex;
											}
										}
										else
										{
											throw ex;
										}
									}
								}
								else
								{
									try
									{
										 mobjSapGuiWrp.ExecuteVbsCommand(strFullVbsCmd);
									}
									catch (COMException ex)
									{
										// Same skipscreen handling as for the read rows above.
										if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
										{
											if (HandleSkipscreenException(objBDCDATAGsStructure.skipScreenField, offset, intRow))
											{
												strSkipScreenField = objBDCDATAGsStructure.skipScreenField;
												continue;
											}
											else
											{
												throw ex;
											}
										}
										else
										{
											throw ex;
										}
									}
								} //if (Data.BdcDataTable.Rows[intRow].DYNBEGIN == "?")

								// In step-by-step mode every executed command waits for the user
								// to confirm.
								if (Options.ProcessingMode == TransactionProcessingModes.StepByStepExecution)
								{
									MessageBox.Show(MyResource.IDS_PressOKtoContinue, MyResource.IDC_StepByStep, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								}

								//After vbs command execution if session ends, break the loop
								if (!mobjSapGuiWrp.IsSessionAlive())
								{
									blnTxnStarted = false;
									break;
								}

								if (blnTxnStarted)
								{
									// When the wrapper reports a message, it is appended to
									// ExtendedLog. In DisplayScreensOnError mode, type "E" or "A"
									// also pauses for the user.
									if (mobjSapGuiWrp.FillLogObject(Data.LogObject))
									{
										if (Options.ProcessingMode == TransactionProcessingModes.DisplayScreensOnError)
										{
											if (Data.LogObject.MSGTY == "E" || Data.LogObject.MSGTY == "A")
											{
												MessageBox.Show(MyResource.IDS_PressOKtoContinue, MyResource.IDC_StepByStep, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
											}
										}
										Data.ExtendedLog = Data.ExtendedLog + "- " + Data.LogObject.MSGTX + Environment.NewLine;
									}

									//check, if main window is reached, exit loop
									if (mobjSapGuiWrp.MainScreenReached())
									{
										break;
									}

								} //if (blnTxnStarted)
							} //if (objBDCDATAGsStructure.FVAL != null)
						} //compare skipscreen field
					} // for (intRow = offset; intRow <= lngUpperLimit; intRow++)
				}

				mobjLog.Debug("SapGuiTransaction Run(): Success");
			}
			catch (COMException e)
			{
				mobjLog.Error("Com exception: " + e.Message, e);

				string strError = e.Message;
				int intPos = -1;

				// For these two codes: if the log is not already "E", the message names the
				// failing row's description and field name. If it is already "E", the session's
				// own text is kept and the method returns, which still runs finally but skips
				// EndTransaction.
				if (e.ErrorCode == -2146827669 || e.ErrorCode == 619)
				{
					//check first if field is disabled
					if(!this.Data.LogObject.MSGTY.Equals("E"))
					{
						strError = MyResource.IDS_ErrGS_CtrlIDNotFound;

						if(!string.IsNullOrEmpty(strVbsCmd))
						{
							strError = strError + objBDCDATAGsStructure.Description.Trim() + " - " + objBDCDATAGsStructure.FNAM.Trim();
						}
					}
					else
					{
						strError = this.Data.LogObject.MSGTX;
						this.Data.LogObject.MSGTY = "E";
						return;
					}
					
				}
				else if (e.ErrorCode == -2146827671)
				{
					// Appends the text after the first `")` found from index 2 onward. For
					// example, `("wnd[0]/usr/txtA").text = "x"` gives `.text = "x"`.
					strError = e.Message + ": ";

					if(!string.IsNullOrEmpty(strVbsCmd))
					{
						intPos = strVbsCmd.IndexOf("\")", 2);
						strError += strVbsCmd.Substring(intPos + 2);
					}

				}
				
				else if (e.ErrorCode == -2146827286)
				{
					strError = MyResource.IDS_SyntaxError + " " + strVbsCmd;
				}

				else if (e.ErrorCode == -2146827864)
				{
					strError = MyResource.IDS_ObjectRequired + " " + strVbsCmd;
				}

				else if (e.ErrorCode == -2146827858)
				{
					strError = MyResource.IDS_ErrRunningScriptingEngine;
				}

				else if (e.ErrorCode == -2146827675)
				{
					strError = e.Message + " " + strVbsCmd;
				}

				else if (e.ErrorCode == -2147418094)
				{
					// For this code the connection is closed and the method returns without
					// setting an error and without EndTransaction.
					CloseGuiConnection();
					return;
				}

				// Merging: empty text is set; existing "E" text gets the new error on a new line;
				// any other text is replaced. The type becomes "E" in every case.
				if(string.IsNullOrEmpty(Data.LogObject.MSGTX))
				{
					Data.LogObject.MSGTX = strError;
				}
				else
				{
					if (Data.LogObject.MSGTY == "E")
					{
						Data.LogObject.MSGTX = Data.LogObject.MSGTX + Environment.NewLine + strError;
					}
					else
					{
						Data.LogObject.MSGTX = strError;
					}
				}
 				Data.LogObject.MSGTY = "E";
			}

			catch (Exception e)
			{
				mobjLog.Error("Run(), error description: " + MyResource.IDS_Desc, e);
				// Any other exception replaces the log text outright instead of merging it.
				Data.LogObject.MSGTX = MyResource.IDS_Error + Environment.NewLine + Environment.NewLine + MyResource.IDS_Desc + e.Message;
				Data.LogObject.MSGTY = "E";
			}
			finally
			{
				strRplValue = null;
				strVbsCmd = null;
				objBDCDATAGsStructure = null;
				
				Application.EnableVisualStyles();
				Application.DoEvents();
				Application.VisualStyleState = (System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled);
				Application.EnableVisualStyles();
				Application.DoEvents();

				ReleaseBackgroundWorker();
			}

			if (blnTxnStarted)
			{
				// Reached only when no catch returned early and the session stayed alive.
				mobjSapGuiWrp.EndTransaction();
			}
			mobjLog.Debug("Run(): Success ");
		}

		public void CloseGuiConnection()
		{
			mobjLog.Debug("CloseGuiConnectionn()");
			// Pending dialog rows are written before the connection closes so that they reach the
			// table.
			AddScreenOfWinDlg();
			mobjSapGuiWrp.CloseGuiConnection();
			mobjLog.Debug("CloseGuiConnectionn(): Success");
		}

		/// <summary>
		/// Handles the skipscreen exception. If more than one control has been called on the current screen 
		/// and at least one skipscreen field is active, an exception is thrown.
		/// </summary>
		private bool HandleSkipscreenException(string strCurrentSkipscreen, int offset, int intRow)
		{
			// Returns true, telling Run to skip the row, when it has a skipscreen value and is
			// either at the offset or follows a row with a different value. For example, if rows 5
			// and 6 share "S1" and row 4 has "", a failure at 5 gives true and a failure at 6
			// gives false.
			Boolean blnSkipscreenException = false;
			if (!string.IsNullOrEmpty(strCurrentSkipscreen))
			{
				if (intRow > offset)
				{
					BDCDATAStructure objBDCDATAGsStructureSkipscreen = this.Data.BdcDataTable.Rows[intRow - 1];
					if (objBDCDATAGsStructureSkipscreen != null && !objBDCDATAGsStructureSkipscreen.skipScreenField.Equals(strCurrentSkipscreen)) 
					{
						blnSkipscreenException = true;
					}
					else
					{
						blnSkipscreenException = false;
					}
				} 
				else 
				{
					blnSkipscreenException = true; 
				}
			} 
			else 
			{
				blnSkipscreenException = false;
			}
			return blnSkipscreenException;
		}

		/// <summary>
		/// Focus changes hold the field row in memory instead of appending it. Exceptions are shown
		/// in a message box rather than returned to the wrapper's event source.
		/// </summary>
		private void MobjSapGuiWrp_SessionFocusChanged(object sender, EventArgs e)
		{
			try
			{
				mobjLog.Debug("Gui SessionChange()");
				lock (mobjWinDlgLock)
				{
					this.AddRowFieldToBdcTable(true);
				}
				mobjLog.Debug("Gui SessionChange(): Success");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, MyResource.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}

		}

		/// <summary>
		/// Cancels a busy worker that supports cancellation, waits 100 ms, then disposes it.
		/// Setting the field to null is also what ends FindDialogWindow's loop, and every exception
		/// here is ignored.
		/// </summary>
		private void ReleaseBackgroundWorker()
		{
			try
			{
				if (mobjBackgroundWorker != null)
				{
					if (mobjBackgroundWorker.WorkerSupportsCancellation && mobjBackgroundWorker.IsBusy)
					{
						mobjBackgroundWorker.CancelAsync();
						Thread.Sleep(100);
					}

					mobjBackgroundWorker.Dispose();
					mobjBackgroundWorker = null;
				}
			}
			catch
			{
			}

		}

		/// <summary>
		/// Turns a recorded write into a readable expression. If the command contains "=", it is
		/// cut before the character preceding "=": `X.text = "a"` becomes `X.text`. A modifyCell
		/// command becomes getCellValue, and any other command yields an empty string.
		/// </summary>
		private static string TransformVbsCmd(string pstrVbsCmd)
		{
			mobjLog.Debug("TransformVbsCmd()");

			string strResult = string.Empty;
			bool blnIsModifyCell = false;

			try
			{
				if (pstrVbsCmd.IndexOf("=") >= 0)
				{
					//assignments to Excel cells inside Vbs must be ommitted
					pstrVbsCmd = pstrVbsCmd.Substring(0, pstrVbsCmd.IndexOf("=") - 1);
					strResult = pstrVbsCmd;
				}

				//.modifyCell(0, "MATNR") -> .getCellValue(0, "MATNR")
				else if (pstrVbsCmd.IndexOf(".modifyCell ", StringComparison.InvariantCultureIgnoreCase) >= 0)
				{
					// For example, `Session.FindById("g").modifyCell 0, "MATNR", "x"` splits into
					// the prefix, row 0 and cell MATNR, and gives
					// `Session.FindById("g").getCellValue(0, "MATNR")`.
					blnIsModifyCell = true;
					int intStart = pstrVbsCmd.IndexOf(".modifyCell ", StringComparison.InvariantCultureIgnoreCase);
					
					string strFirstPart = pstrVbsCmd.Substring(0, intStart);
					pstrVbsCmd = pstrVbsCmd.Substring(intStart + ".modifyCell ".Length).Trim();
					
					intStart = pstrVbsCmd.IndexOf(",");
					string strRow = pstrVbsCmd.Substring(0, intStart);
					strRow = strRow.Replace("\"", string.Empty);
					pstrVbsCmd = pstrVbsCmd.Substring(intStart + ",".Length).Trim();
					

					intStart = pstrVbsCmd.IndexOf(",");
					string strCell = pstrVbsCmd.Substring(0, intStart);
					strCell = strCell.Replace("\"", string.Empty);

					strResult = strFirstPart + ".getCellValue(" + strRow + ", \"" + strCell + "\")";
				}
				mobjLog.Debug("TransformVbsCmd(): Success");
			}
			catch
			{
				// A parsing failure on a modifyCell command returns a resource message in place of
				// the expression; any other failure is rethrown.
				if (blnIsModifyCell)
				{
					strResult = MyResource.IDS_ErrReadFromSapOnGrid;
				}
				else
				{
					throw;
				}
			}
			
			return strResult;
		}

		/// <summary>
		/// Closing the recording form ends ShowDialog in Record. Exceptions, such as the form
		/// already being null, are ignored.
		/// </summary>
		private void SapGuiWrp_SessionDestroy(object sender, EventArgs e)
		{
			try
			{
				mobjLog.Debug("Gui SessionDestroy()");
				CloseFormRecordingInProgress();
				mobjLog.Debug("Gui SessionDestroy(): Success");
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Order matters: the screen row comes first, then the held-back field rows, then the
		/// current control's row, all under the shared lock.
		/// </summary>
		private void SapGuiWrp_SessionChange(object sender, EventArgs e)
		{
			try
			{
				mobjLog.Debug("Gui SessionChange()");
				lock (mobjWinDlgLock)
				{
				this.AddRowScreenToBdcTable();
				//add items later
				if ( rowarraylist != null )
				{
					for (int i = 0; i < rowarraylist.Count; i++)
					{
						Data.BdcDataDescTable.Rows.Add( (DataRow)rowarraylist[i] );
					}
					rowarraylist = null;
				} //items added

				this.AddRowFieldToBdcTable(false);
				}
				mobjLog.Debug("Gui SessionChange(): Success");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, MyResource.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Shows and logs the error; recording continues.
		/// </summary>
		private void SapGuiWrp_SessionError(object sender, SessionErrorEventArgs e)
		{
			MessageBox.Show(e.ErrorId + " " + e.Desc1 + " " + e.Desc2 + " " + e.Desc3 + " " + e.Desc4, "Session Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			mobjLog.Debug("Gui SessionError(): " + e.ErrorId + " " + e.Desc1 + " " + e.Desc2 + " " + e.Desc3 + " " + e.Desc4);
		}

		/// <summary>
		/// Init the structure with required values to check if a row with specific field value exists in a gui table control.
		/// </summary>
		/// <param name="intRow">BDC table row</param>
		/// <param name="objBDCDATAGsStructure">BDC table row structure</param>
		/// <param name="objIfOnIndexFieldOptions">Lookup structure</param>
		private IfOnIndexFieldOptions InitIfOnIndexFieldOptions(int intRow, BDCDATAStructure objBDCDATAGsStructure, IfOnIndexFieldOptions objIfOnIndexFieldOptions)
		{
			// Options are created on the first arrival at the IF marker. Each call then searches
			// from StartPosition and moves it past the match, so a match at 3 gives 4, and -1
			// resets it to 0.
			if (objIfOnIndexFieldOptions == null)
			{
				objIfOnIndexFieldOptions = new IfOnIndexFieldOptions();
				if(objBDCDATAGsStructure.IfFindAll.Equals("X"))
				{
					objIfOnIndexFieldOptions.FindAll = true;
				}
				objIfOnIndexFieldOptions.ReadNextRowIndicator = true;
				objIfOnIndexFieldOptions.BdcTableIfRow = intRow;
				objIfOnIndexFieldOptions.IndexFieldName = objBDCDATAGsStructure.LhsOperand;
			}

			objIfOnIndexFieldOptions.NewRowIndex = mobjSapGuiWrp.FindNextRowOfGuiComponent(objIfOnIndexFieldOptions.IndexFieldName, objBDCDATAGsStructure.IfOperator, objBDCDATAGsStructure.IfRhsOperand1, objBDCDATAGsStructure.IfRhsOperand2, objIfOnIndexFieldOptions.FindAll, objIfOnIndexFieldOptions.StartPosition, objIfOnIndexFieldOptions.OldRowIndex);
			objIfOnIndexFieldOptions.StartPosition = objIfOnIndexFieldOptions.NewRowIndex + 1;
			objIfOnIndexFieldOptions.ReadNextRowIndicator = false;

			return objIfOnIndexFieldOptions;
		}

		private void AddRowFieldToBdcTable(bool pblnKeepRowinMemory)
        {
            mobjLog.Debug("Add field row to bdc table");

            DataRow row = null;

			try
			{

				// Caret and scroll changes are not recorded as field rows.
				if ( (mobjSapGuiWrp.GuiCtrl.CallString.IndexOf("CaretPosition", StringComparison.InvariantCultureIgnoreCase) != -1)
					|| (mobjSapGuiWrp.GuiCtrl.CallString.IndexOf(".firstVisibleRow ", StringComparison.InvariantCultureIgnoreCase) != -1)
					|| (mobjSapGuiWrp.GuiCtrl.CallString.IndexOf(".firstVisibleColumn ", StringComparison.InvariantCultureIgnoreCase) != -1))
				{
					return;
				}

				row = Data.BdcDataDescTable.NewRow();
				row["DYNBEGIN"] = string.Empty;
				row["DYNPRO"] = "0000";
				// 16 is the length of "Session.FindById", the prefix Run puts in front of each
				// command.
				row["PROGRAM"] = mobjSapGuiWrp.GuiCtrl.CallString.Substring(16);
				row["DESCRIPTION"] = mobjSapGuiWrp.GuiCtrl.Description.Length > 0 ? mobjSapGuiWrp.GuiCtrl.Description : mobjSapGuiWrp.GuiCtrl.TypeName;

				// FNAM is the last segment of the control ID; for example, "wnd[0]/usr/txtA" gives
				// "txtA".
				int intPos = mobjSapGuiWrp.GuiCtrl.ID.LastIndexOf("/");
				row["FNAM"] = mobjSapGuiWrp.GuiCtrl.ID.Substring(intPos + 1);

				//substitute field name with shell name
				if (mobjSapGuiWrp.GuiCtrl.TypeName.Equals("GuiMainWindow", StringComparison.InvariantCultureIgnoreCase))
				{
					//main window does not have a name
					row["FNAM"] = "MainWindow";
				}
				else if (row["FNAM"].ToString().Equals("Shell", StringComparison.InvariantCultureIgnoreCase))
				{
					row["FNAM"] = mobjSapGuiWrp.GuiCtrl.Name;
				}

				//if value is fixed
				if (mobjSapGuiWrp.GuiCtrl.CallString.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) > -1)
				{
					row["FVAL"] = mobjSapGuiWrp.GuiCtrl.FixedValue.Substring(1, mobjSapGuiWrp.GuiCtrl.FixedValue.Length - 2);
					row["FNAM"] = row["FNAM"] + "." + mobjSapGuiWrp.GuiCtrl.PropertyName;
				}
				//it can be a method with fixed value for selection
				else if (mobjSapGuiWrp.GuiCtrl.CallString.LastIndexOf("\").") > -1)
				{
					if(mobjSapGuiWrp.GuiCtrl.FixedValue.Length > 0)
					{
						row["FVAL"] = mobjSapGuiWrp.GuiCtrl.FixedValue.Substring(1, mobjSapGuiWrp.GuiCtrl.FixedValue.Length - 2);
					}
					// Rewrites the method name into call syntax: the first space becomes "(", the
					// last comma is removed and ")" is appended. For example, "selectItem x,"
					// becomes "selectItem(x)" and "press" becomes "press()".
					intPos = mobjSapGuiWrp.GuiCtrl.MethodName.IndexOf(" ");
					if(intPos > 0)
					{
						mobjSapGuiWrp.GuiCtrl.MethodName = mobjSapGuiWrp.GuiCtrl.MethodName.Remove(intPos, 1);
						mobjSapGuiWrp.GuiCtrl.MethodName = mobjSapGuiWrp.GuiCtrl.MethodName.Insert(intPos, "(");
					}
					else
					{
						mobjSapGuiWrp.GuiCtrl.MethodName = mobjSapGuiWrp.GuiCtrl.MethodName + "(";
					}
					intPos = mobjSapGuiWrp.GuiCtrl.MethodName.LastIndexOf(",");
					if(intPos > 0)
					{
						mobjSapGuiWrp.GuiCtrl.MethodName = mobjSapGuiWrp.GuiCtrl.MethodName.Remove(intPos, 1);
					}
					mobjSapGuiWrp.GuiCtrl.MethodName = mobjSapGuiWrp.GuiCtrl.MethodName + ")";
					row["FNAM"] = row["FNAM"] + "." + mobjSapGuiWrp.GuiCtrl.MethodName;

				}
				row["READONLY"] = mobjSapGuiWrp.GuiCtrl.ReadOnly;

				// When rows are held back, the first row kept for an FNAM wins and later rows with
				// the same FNAM are dropped.
				if (pblnKeepRowinMemory == false)
				{
					Data.BdcDataDescTable.Rows.Add(row);
				}
				else
				{

					bool match = false;
					// The list is created on the first held-back row. Rows are stored once for
					// each FNAM (column 3).
					if ( rowarraylist == null )
					{
						rowarraylist = new ArrayList();
					}
					foreach (DataRow r in rowarraylist)
					{
						if (row.ItemArray[3].Equals(r.ItemArray[3]))
						{
							match = true;
							break;
						}
					}
					if (!match)
					{
						rowarraylist.Add( (DataRow)row );
					}
				}

				mobjLog.Debug("Add field row to bdc table: Success");
						
			}
			finally
			{
				row = null;
			}

        }

		private void AddRowScreenToBdcTable()
		{
			mobjLog.Debug("Add screen row to bdc table");

			DataRow row = null;

			try
			{
				// A screen row is added only when the description is non-empty and has changed.
				// Pending dialog rows are written first, so they land before the new screen.
				// LastScreenDescription is updated in every case.
				if (mobjSapGuiWrp.GuiCtrl.ScreenDescription != mobjSapGuiWrp.GuiCtrl.LastScreenDescription && !string.IsNullOrEmpty(mobjSapGuiWrp.GuiCtrl.ScreenDescription))
				{
					AddScreenOfWinDlg();

					row = Data.BdcDataDescTable.NewRow();
					row["DYNBEGIN"] = "X";
					row["DYNPRO"] = ".";
					row["PROGRAM"] = mobjSapGuiWrp.GuiCtrl.ScreenDescription;
					row["FNAM"] = string.Empty;
					row["FVAL"] = string.Empty;
					row["DESCRIPTION"] = string.Empty;
					row["READONLY"] = false;

					Data.BdcDataDescTable.Rows.Add(row);

				}

				mobjSapGuiWrp.GuiCtrl.LastScreenDescription = mobjSapGuiWrp.GuiCtrl.ScreenDescription;

				mobjLog.Debug("Add screen row to bdc table: Success");
			}
			finally
			{
				row = null;
			}
	
		}

		/// <summary>
		/// Puts the loop's current GUI row into a recorded command. For bracketed IDs, the digits
		/// after the last comma before `]")` are replaced, so `[3,1]").text` with row 7 becomes
		/// `[3,7]").text`.
		/// </summary>
		private string ReplaceRowNoInVbsCmd(string pstrVbsCmd, string pstrNewRowIndex)
		{
			if (pstrVbsCmd.IndexOf(".modifyCell ", StringComparison.InvariantCultureIgnoreCase) > -1)
			{
				// Session.findById("..../usr/GridViewCtrl").modifyCell(0, "ZZKWMENG", _TxFValTx_)
				int intPos = pstrVbsCmd.IndexOf(".modifyCell ", StringComparison.InvariantCultureIgnoreCase);
				int intStart = pstrVbsCmd.IndexOf("\"", intPos);
				int intEnd = pstrVbsCmd.IndexOf(",", intStart);
				string strRowValue = pstrVbsCmd.Substring(intStart, intEnd - intStart);
				pstrVbsCmd = pstrVbsCmd.Substring(0, intStart + 1) + pstrNewRowIndex + pstrVbsCmd.Substring(intEnd - 1);
			}
			else if ((pstrVbsCmd.IndexOf("]\").text", StringComparison.InvariantCultureIgnoreCase) > -1)
					|| (pstrVbsCmd.IndexOf("]\").key", StringComparison.InvariantCultureIgnoreCase) > -1)
					|| (pstrVbsCmd.IndexOf("]\").selected", StringComparison.InvariantCultureIgnoreCase) > -1)
					|| (pstrVbsCmd.IndexOf("]\").setFocus", StringComparison.InvariantCultureIgnoreCase) > -1))
			{
				//"..[1]").text
				//"..[1]").key
				//"..[1]").selected
				//"..[1]").setFocus
				int intPos = pstrVbsCmd.IndexOf("]\").");
				string strSubStr = pstrVbsCmd.Substring(0, intPos - 1);
				int intStart = strSubStr.LastIndexOf(",");

				pstrVbsCmd = pstrVbsCmd.Substring(0, intStart + 1) + pstrNewRowIndex + "]" + pstrVbsCmd.Substring(intPos + 1);
				pstrVbsCmd = pstrVbsCmd.Trim();
			}
			else if (pstrVbsCmd.IndexOf(").selected", StringComparison.InvariantCultureIgnoreCase) > -1)
			{
				int intPos = pstrVbsCmd.IndexOf(").selected");
				string strSubStr = pstrVbsCmd.Substring(0, intPos - 1);
				int intStart = strSubStr.LastIndexOf("\"");
				pstrVbsCmd = pstrVbsCmd.Substring(0, intStart + 1) + pstrNewRowIndex + "\")" + pstrVbsCmd.Substring(intPos + 1);
				pstrVbsCmd = pstrVbsCmd.Trim();
			}
			return pstrVbsCmd;
		}

		/// <summary>
		/// If opening fails, the wrapper is disposed and set to null, and an exception is thrown.
		/// Its text is the wrapper's error, or a resource message chosen by the attach mode, so the
		/// constructor fails with it.
		/// </summary>
		private void OpenGuiConnection(bool pblnUseAttachToFireFighter, bool guiScriptingwithAbap4Call)
		{
			mobjLog.Debug("Open Gui Connection");

			string strErrorText = null;
            
			try
			{
				mobjSapGuiWrp = new SapGuiWrapper();
				mobjSapGuiWrp.SapConnector = mobjSapConnector;

				mobjSapGuiWrp.TransactionCode = TransactionCode;
				mobjSapGuiWrp.GUiScriptingwithAbap4Call = guiScriptingwithAbap4Call;
                if (!mobjSapGuiWrp.OpenGuiConnection(pblnUseAttachToFireFighter, mobjParentForm))
                {
                    strErrorText = mobjSapGuiWrp.ErrorString;

                    if (mobjSapGuiWrp != null)
                        mobjSapGuiWrp.Dispose();
                    mobjSapGuiWrp = null;

                    if (strErrorText.Length == 0)
                    {
                        strErrorText = pblnUseAttachToFireFighter ? MyResource.IDS_LaunchSesforFF : MyResource.IDM_ErrLaunchingSapGui;
                    }

                    mobjLog.Debug("Open Gui Connection error: " + strErrorText);
                    throw new Exception(strErrorText);
                }
			}
			
			finally
			{
				strErrorText = null;
			}
		
		}

		private delegate void FormCloseDelegate();

		private void CloseFormRecordingInProgress()
		{ 
			mobjLog.Debug("Closing recording in progress form");

			// When called from another thread, the method re-invokes itself on the form's thread,
			// where Close ends ShowDialog in Record.
			if (mobjRecordingInProgress.InvokeRequired)
			{
				mobjRecordingInProgress.Invoke(new FormCloseDelegate(CloseFormRecordingInProgress));
			}
			else
			{
				mobjRecordingInProgress.Close();
				mobjRecordingInProgress.Dispose();
				mobjRecordingInProgress = null;
			}
			mobjLog.Debug("Closing recording in progress form: Success");

		}
	
		/// <summary>
		/// Appends the pending dialog screen row and field row as a pair. Both are cleared in
		/// finally even if the add fails, so each captured dialog is written at most once. Errors
		/// are ignored.
		/// </summary>
		private void AddScreenOfWinDlg()
		{
			lock (mobjWinDlgLock)
			{
			try
			{
				mobjLog.Debug("Add windows dialog screen");

				if (mobjWinDlg.ScreenWinDlg != null)
				{
					Data.BdcDataDescTable.Rows.Add(mobjWinDlg.ScreenWinDlg);
					Data.BdcDataDescTable.Rows.Add(mobjWinDlg.BdcRowWinDlg);
				}

				mobjLog.Debug("Add windows dialog screen: Success");
			}
			catch
			{

			}
            finally
            {
                mobjWinDlg.BdcRowWinDlg = null;
                mobjWinDlg.ScreenWinDlg = null;
            }
			}
		}

		/// <summary>
		/// Executes in background to find windows modal dialog.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FindDialogWindow(object sender, DoWorkEventArgs e)
		{
			mobjLog.Debug("Find windows dialog started in separate thread");

			IntPtr hwndDlgRoot = IntPtr.Zero;
			IntPtr hwndDlgInput = IntPtr.Zero;
			IntPtr hwndDlgOk = IntPtr.Zero;
			int i = 0;
			ArrayList arrWindowsList = null;

			try
			{
				// The loop ends only when the worker field becomes null or cancellation is
				// pending. Finding a dialog ends only the current scan of the window list.
				while (true)
				{
					if (this.mobjBackgroundWorker == null)
						break;

					try
					{
						if (this.mobjBackgroundWorker.CancellationPending)
						{
							e.Cancel = true;
							break;
						}
					}
					catch
					{
					}
			
					arrWindowsList = WindowsDialogList.GetList(); //find windows whose parent/owner is the SapLoginControl for this thread
					if (arrWindowsList.Count > 0)
					{
						for (i = 0; i <= arrWindowsList.Count - 1; i++)
						{
							hwndDlgRoot = (IntPtr)arrWindowsList[i];
							// A window counts as the file dialog when both child items with IDs 1
							// and 1148 exist.
							hwndDlgOk = SafeNativeMethods.GetDlgItem(hwndDlgRoot, 1);
							hwndDlgInput = SafeNativeMethods.GetDlgItem(hwndDlgRoot, 1148);
							if (hwndDlgInput != IntPtr.Zero && hwndDlgOk != IntPtr.Zero)
							{
								// Capture mode builds a screen row plus a file-name row with
								// placeholder value "untitled"; a later detection overwrites rows
								// not yet written. Fill mode waits, sets the input text to
								// FileName, waits again, and then sends a button press to item 1.
								if (this.mobjWinDlg.Record)
								{
									lock (mobjWinDlgLock)
									{
									this.mobjWinDlg.ScreenWinDlg = Data.BdcDataDescTable.NewRow();
									this.mobjWinDlg.ScreenWinDlg["DYNBEGIN"] = "X";
									this.mobjWinDlg.ScreenWinDlg["DYNPRO"] = ".";
									this.mobjWinDlg.ScreenWinDlg["PROGRAM"] = "Windows Dialog";
									this.mobjWinDlg.ScreenWinDlg["FNAM"] = string.Empty;
									this.mobjWinDlg.ScreenWinDlg["FVAL"] = string.Empty;
									this.mobjWinDlg.ScreenWinDlg["DESCRIPTION"] = string.Empty;
									this.mobjWinDlg.ScreenWinDlg["READONLY"] = false;

									this.mobjWinDlg.BdcRowWinDlg = Data.BdcDataDescTable.NewRow();
									this.mobjWinDlg.BdcRowWinDlg["DYNBEGIN"] = string.Empty;
									this.mobjWinDlg.BdcRowWinDlg["DYNPRO"] = "0000";
									this.mobjWinDlg.BdcRowWinDlg["PROGRAM"] = string.Empty;
									this.mobjWinDlg.BdcRowWinDlg["DESCRIPTION"] = "File name";
									this.mobjWinDlg.BdcRowWinDlg["FNAM"] = "Windows_Dialog_File";
									this.mobjWinDlg.BdcRowWinDlg["FVAL"] = "untitled";
									this.mobjWinDlg.BdcRowWinDlg["READONLY"] = false;
									}
								}
								else
								{
									Thread.Sleep(2000);
									SafeNativeMethods.SendMessage(hwndDlgInput, SafeNativeMethods.WM_SETTEXT, IntPtr.Zero, this.mobjWinDlg.FileName);
									Thread.Sleep(1000); //VBScript is too fast
									SafeNativeMethods.SendDlgItemMessage(hwndDlgRoot, 1, SafeNativeMethods.WM_LBUTTONDOWN, 1, 0);
									SafeNativeMethods.SendDlgItemMessage(hwndDlgRoot, 1, SafeNativeMethods.WM_LBUTTONUP, 1, 0);
								}
								break;
							}
						}
					}
				}
			}
			finally
			{
				arrWindowsList = null;
				mobjLog.Debug("Find windows dialog started in separate thread: Success");
			}
		}

		/// <summary>
		/// State for one index-loop block in Run. Run sets OldRowIndex to -1 on creation, and the
		/// stack is passed to the wrapper with every row lookup.
		/// </summary>
		private class IndexLoopingOptions
		{
			private string _indexFieldName;
			private bool _readNextRowIndicator;
			private int _newRowIndex;
			private int _oldRowIndex;
			private Stack _stackIndexedControl;

			public IndexLoopingOptions()
			{
				_indexFieldName = string.Empty;
				_newRowIndex = 0;
				_stackIndexedControl = new Stack();
			}

			public string IndexFieldName
			{
				get { return this._indexFieldName ; }
				set { this._indexFieldName = value; }
			}

			public bool ReadNextRowIndicator
			{
				get { return this._readNextRowIndicator ; }
				set { this._readNextRowIndicator = value; }
			}

			public int NewRowIndex
			{
				get { return this._newRowIndex ; }
				set { this._newRowIndex = value; }
			}

			public int OldRowIndex
			{
				get { return this._oldRowIndex ; }
				set { this._oldRowIndex = value; }
			}

			public Stack StackIndexedControl
			{
				get { return this._stackIndexedControl ; }
				set { this._stackIndexedControl = value; }
			}
		}

		/// <summary>
		/// State for one if-on-index block in Run. StartPosition starts at 0 and moves past each
		/// match, and BdcTableIfRow is the IF row that Run jumps back to when FindAll is set.
		/// </summary>
		private class IfOnIndexFieldOptions
		{
			private string _indexFieldName;
			private bool _readNextRowIndicator;
			private bool _findAll;
			private int _newRowIndex;
			private int _oldRowIndex;
			private int _startPosition;
			private int _bdcTableIfRow;

			public IfOnIndexFieldOptions()
			{
				_startPosition = 0;
			}

			public string IndexFieldName
			{
				get { return this._indexFieldName; }
				set { this._indexFieldName = value; }
			}

			public bool ReadNextRowIndicator
			{
				get { return this._readNextRowIndicator; }
				set { this._readNextRowIndicator = value; }
			}

			public bool FindAll
			{
				get { return this._findAll; }
				set { this._findAll = value; }
			}

			public int NewRowIndex
			{
				get { return this._newRowIndex; }
				set { this._newRowIndex = value; }
			}

			public int OldRowIndex
			{
				get { return this._oldRowIndex; }
				set { this._oldRowIndex = value; }
			}

			public int StartPosition
			{
				get { return this._startPosition; }
				set { this._startPosition = value; }
			}

			public int BdcTableIfRow
			{
				get { return this._bdcTableIfRow; }
				set { this._bdcTableIfRow = value; }
			}
		}
	}
}
