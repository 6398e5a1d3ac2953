/*
 * Finishes a script run and loads secured scripts. RemoveDisabledFields prunes a Bapi object down
 * to the categories, tables, structures and fields that are still enabled. CalcTime rounds the
 * elapsed time, reports it through UpdateStatus_TimeTaken and writes the log record through
 * WriteLogInXml. SaveAndCloseAtEndOfRun saves and closes the datasource and can raise the AfterRun
 * event. SendNotificationMail reports the row counts by mail, either at once through a hosted mail
 * component or in the background over SMTP; WaitForMailSend then polls the shared IsMailSent state
 * until that background send ends. SecureOpen and ValidateSecureTemplate decrypt embedded scripts
 * and check them against a stored hash list.
 */
namespace ShuttleEngine.ShuttleFile
{
    using System.Data;
    using System.Net;
    using System.Net.Mail;
    using System.Security;
    using Talberen.GuiScriptingInterface;
    using ShuttleEngine.CommandManager;
    using static ShuttleEngine.UtilityFiles.RalnedorEvents;
    using ShuttleEngine.DataSources;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Microsoft.Win32;

    using DalbeTia;
    using ShuttleEngine.UtilityFiles;
    using ShuttleEngine.AppOptions;
    using System.ComponentModel;

    /// <summary>
    /// The Tx script.
    /// </summary>
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region Delegates and Events (1) 

        // Delegates (1) 

        /// <summary>
        /// The dlg send mail.
        /// </summary>
        private delegate void DlgSendMail(MailMessage objMessage);

        #endregion Delegates and Events 

        #region Properties (4) 

        /// <summary>
        /// Sets the str data file.
        /// </summary>
        public string StrDataFile
        {
            set
            {
                // Write-only. CreateMailBody prints the stored name on its data-file line. For
                // ExcelApp and ConnectApp runs, CreateMailBody first overwrites it with the
                // datasource's file name.
                this._strDataFile = value;
            }
        }

        public string AttachedDataFile
        {
            set
            {
                // Path of the file that the SMTP path of SendNotificationMail attaches when
                // AttachResultFile is true. A null or empty path means no attachment and no error
                // text in the body.
                this._attachedDataFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the run reason.
        /// </summary>
        public string RunReason
        {
            get
            {
                return _runReason;
            }
            set
            {
                // When non-empty, this value takes precedence over any ReasonForRun command.
                // WriteLogInXml trims it and stores it as the log's reason.
                _runReason = value;
            }
        }

        /// <summary>
        /// Gets or sets the attachng result flag.
        /// </summary>
        public bool AttachResultFile
        {
            get
            {
                return _attachResultFile;
            }
            set
            {
                // Only the internal SMTP path of SendNotificationMail reads this flag. The hosted
                // mail path never adds an attachment.
                _attachResultFile = value;
            }
        }
        #endregion Properties 

        #region Methods 

        /// <summary>
        /// The remove disabled fields.
        /// </summary>
        /// <param name="objBapiXmlObject">
        /// The obj bapi xml object.
        /// </param>
        private void RemoveDisabledFields(Bapi objBapiXmlObject)
        {
            objLog.Debug("Removing disabled and deselected fields");
            // The documentation text is emptied every time, whatever fields remain enabled
            // afterwards.
            objBapiXmlObject.Information.BAPIDocumentation = string.Empty;
            int indexOfCategory = 0;

            #region "Remove disabled Categories"

            // Each pass either removes the current category or increments indexOfCategory. The gap
            // between the count and the index therefore shrinks by one on every pass, so the loop
            // always ends.
            while (indexOfCategory < objBapiXmlObject.Information.Category.Count)
            {                
                // A dummy category is removed whole when any one of its tables or structures has
                // no enabled field. A table with no fields at all also counts as having none
                // enabled. Otherwise the dummy category is kept, and its tables and structures are
                // not pruned in this phase.
                if (objBapiXmlObject.Information.Category[indexOfCategory].DummyCategory == true)
                {
                    //if Category contains a Table whose Fields are all disabled remove that particular Parent category
                    var notEnabledTables = objBapiXmlObject.Information.Category[indexOfCategory]
                        .Table.Where(x => x.Fields.Where(y => y.Enable).Count() == 0);
                    if (notEnabledTables.Count() > 0)
                    {
                        objBapiXmlObject.Information.Category.RemoveAt(indexOfCategory);
                        continue;
                    }

                    //if Category contains a Structure whose Fields are all disabled remove that particular Parent category
                    var notEnabledStructures = objBapiXmlObject.Information.Category[indexOfCategory]
                        .Structure.Where(x => x.Fields.Where(y => y.Enable).Count() == 0);
                    if (notEnabledStructures.Count() > 0)
                    {
                        objBapiXmlObject.Information.Category.RemoveAt(indexOfCategory);
                        continue;
                    }
                    else
                    {
                        // Kept: every table and structure in this dummy category has at least one
                        // enabled field. Their disabled fields are stripped in the second phase.
                        indexOfCategory++;
                        continue;
                    }
                }

                // From here on the category is not a dummy. When it has tables, only the tables
                // are pruned, and the continue statements skip the structures branch. Its
                // structures are therefore left as they are in this phase.
                if (objBapiXmlObject.Information.Category[indexOfCategory].Table.Count > 0)
                {
                    int indexOfTable = 0;
                    // indexOfTable advances only past kept tables, because after RemoveAt the next
                    // table slides into the same index. Example: [T1 with enabled fields, T2 with
                    // none, T3 with enabled fields] removes T2 at index 1, then checks T3 at index
                    // 1, leaving [T1, T3].
                    while (indexOfTable < objBapiXmlObject.Information.Category[indexOfCategory].Table.Count)
                    {
                        Table objTable = objBapiXmlObject.Information.Category[indexOfCategory].Table[indexOfTable];
                        var enabledFields = objTable.Fields.Where(fields => fields.Enable);
                        
                        if (enabledFields.Count() == 0)
                        {
                            objBapiXmlObject.Information.Category[indexOfCategory].Table.RemoveAt(indexOfTable);
                        }
                        else
                        {
                            indexOfTable++;
                        }
                    }
                    //once it removes all the disabled fields again need to check and remove the category if contains zero tables
                    if (objBapiXmlObject.Information.Category[indexOfCategory].Table.Count == 0)
                    {
                        objBapiXmlObject.Information.Category.RemoveAt(indexOfCategory);
                        continue;
                    }
                    else
                    {
                        indexOfCategory++;
                        continue;
                    }
                }
                // Reached only when the category has no tables. Its structures are pruned the same
                // way as the tables above, and the category is dropped if none remain.
                if (objBapiXmlObject.Information.Category[indexOfCategory].Structure.Count > 0)
                {
                    int indexOfStructure = 0;
                    while (indexOfStructure < objBapiXmlObject.Information.Category[indexOfCategory].Structure.Count)
                    {                        
                        Structure objStructure = objBapiXmlObject.Information.Category[indexOfCategory].Structure[indexOfStructure];
                        var enabledFields = objStructure.Fields.Where(fields => fields.Enable);
                        
                        if (enabledFields.Count() == 0)
                        {
                            objBapiXmlObject.Information.Category[indexOfCategory].Structure.RemoveAt(indexOfStructure);
                        }
                        else
                        {
                            indexOfStructure++;
                        }
                    }
                    //once it removes all the disabled fields again need to check and remove the category if contains zero structures
                    if (objBapiXmlObject.Information.Category[indexOfCategory].Structure.Count == 0)
                    {
                        objBapiXmlObject.Information.Category.RemoveAt(indexOfCategory);
                        continue;
                    }
                    else
                    {
                        indexOfCategory++;
                        continue;
                    }
                } 
                // Reached only when the category has neither tables nor structures, so the
                // condition always holds here. Removing the category is what keeps the loop moving
                // in this case.
                if(objBapiXmlObject.Information.Category[indexOfCategory].Structure.Count == 0 && objBapiXmlObject.Information.Category[indexOfCategory].Table.Count == 0)
                {
                    objBapiXmlObject.Information.Category.RemoveAt(indexOfCategory);
                    continue;       
                }
                
            }

            #endregion "Remove disabled Categories"

            #region "Remove visibility false fields"

            // Second phase: each surviving table and structure, including those of kept dummy
            // categories, loses its disabled fields one by one. The first phase leaves only
            // containers with at least one enabled field, so none is emptied. Example: fields [A
            // on, B off, C on] become [A, C].
            foreach (Category objParentCategory in objBapiXmlObject.Information.Category)
            {
                for (int y = 0; y < objParentCategory.Table.Count; y++)
                {
                    objLog.Debug("Before objTable.Table[x] = " + objParentCategory.Table[y].Name + 
                        " Field count = " + objParentCategory.Table[y].Fields.Count);
                    
                    int indexOfFields = 0;
                    // indexOfFields does not advance after a removal, because the following field
                    // moves into the freed slot.
                    while (indexOfFields < objParentCategory.Table[y].Fields.Count)
                    {
                        if (objParentCategory.Table[y].Fields[indexOfFields].Enable == false)
                        {
                            objParentCategory.Table[y].Fields.Remove(objParentCategory.Table[y].Fields[indexOfFields]);
                        }
                        else
                        {
                            indexOfFields++;
                        }
                    }

                    objLog.Debug("After objTable.Table[x] = " + objParentCategory.Table[y].Name + 
                        " Field count = " + objParentCategory.Table[y].Fields.Count);
                }

                for (int z = 0; z < objParentCategory.Structure.Count; z++)
                {
                    objLog.Debug("Before objStructure.Structure[x] = " + objParentCategory.Structure[z].Name + 
                        " Field count = " + objParentCategory.Structure[z].Fields.Count);
                    
                    int indexOfFields = 0;
                    // Same in-place removal as for tables: the index stays put after a removal and
                    // advances only past an enabled field.
                    while (indexOfFields < objParentCategory.Structure[z].Fields.Count)
                    {
                        if (objParentCategory.Structure[z].Fields[indexOfFields].Enable == false)
                        {
                            objParentCategory.Structure[z].Fields.Remove(objParentCategory.Structure[z].Fields[indexOfFields]);
                        }
                        else
                        {
                            indexOfFields++;
                        }
                    }

                    objLog.Debug("After objStructure.Structure[x] = " + objParentCategory.Structure[z].Name + 
                        " Field count = " + objParentCategory.Structure[z].Fields.Count);
                }
            }

            #endregion "Remove visibility false fields"
            
            objLog.Debug("Removed disabled and deselected fields: Success");
        }

        #region "Mail processing"
        /// <summary>
        /// The wait for mail send.
        /// </summary>
        public void WaitForMailSend()
        {
            // This subject is formatted from the edition name and is used only in the status texts
            // below. It is built separately from the subject that SendNotificationMail puts on the
            // mail.
            string strMailSubject = string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailSubject, TxApp.ApplicationEdition.ToString());
            // SendMailCompleted moves IsMailSent off Sending from the background thread. DoEvents
            // keeps the window processing messages between checks, and each pass raises the
            // sending status again. If the state is not Sending on entry, the loop is skipped; the
            // hosted mail path, for example, never sets it.
            while (IsMailSent == MailSendingState.Sending)
            {
                objLog.Debug("Waiting as sending notification mail is in process");
                this.OnRunStatus(this, new StatusMessageEventArgs(ShuttleEngine.Resource.ShuttleResource.IDS_SendingMail));
                System.Windows.Forms.Application.DoEvents();
            }

            // Any state other than SendComplete or Failed after the loop produces no status
            // message.
            if (IsMailSent == MailSendingState.SendComplete)
            {
                objLog.Debug("Notification mail sent successfully");
                string strToken = string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailSent, strMailSubject);
                this.OnRunStatus(this, new StatusMessageEventArgs(strToken));
            }
            else if (IsMailSent == MailSendingState.Failed)
            {
                objLog.Error("Sending notification mail is failed");
                string strToken = "[" + strMailSubject + "] " + ShuttleEngine.Resource.ShuttleResource.IDS_EmailSendErr;
                this.OnRunStatus(this, new StatusMessageEventArgs(strToken));
            }
        }

        /// <summary>
        /// The send notification mail.
        /// </summary>
        /// <param name="plngTotalProcessed">
        /// The plng total processed.
        /// </param>
        /// <param name="plngTotalSuccess">
        /// The plng total success.
        /// </param>
        /// <param name="pstrEmailAddresses">
        /// The pstr email addresses.
        /// </param>
        /// <param name="pstrFailureReason">
        /// Reason for receiving mail
        /// </param>
        private void SendNotificationMail(long plngTotalProcessed, long plngTotalSuccess, string pstrEmailAddresses, string pstrFailureReason)
        {
            string strAttachment = string.Empty;
            string strTemp = string.Empty;
            // The edition name is compared ordinally and case-sensitively with one value; every
            // other edition gets the second label. The label fills the subject and, through
            // CreateMailBody, the header and footer.
            if (string.Equals(TxApp.ApplicationEdition.ToString(), "transactionSHUTTLE"))
            {
                strTemp = "TRANSACTION";
            }
            else
            {
                strTemp = "RUNNER for TRANSACTION";
            }

            // Hosted path: the send is synchronous, and a reply starting with "OK" counts as
            // success. No file is attached, so the body gets an empty attachment error. Exceptions
            // become a status message and are not rethrown, and IsMailSent is not touched.
            if (ApplicationOptions.Instance.InternalMailSettings.UseTalberenEmail)
            {
                objLog.Debug("Sending notification mail via Talberen email server");
                //send mail through the hosted email server
                mobjNotificationMail.FromAddress = "notification@mailservice.example";
                // Semicolon separators are turned into commas, so "a;b" becomes "a,b".
                mobjNotificationMail.ToAddress = pstrEmailAddresses.Replace(';', ',');
                mobjNotificationMail.EmailComponentURL = "http://apps.mailservice.example/customemail/default.aspx";
                mobjNotificationMail.Subject = string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailSubject, strTemp);
                mobjNotificationMail.Body = this.CreateMailBody(plngTotalProcessed, plngTotalSuccess, strTemp, pstrFailureReason, string.Empty);
                try
                {
                    string strResult = mobjNotificationMail.Send();
                    if (strResult.StartsWith("OK"))
                    {
                        string strToken = string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailSent, mobjNotificationMail.Subject);
                        this.OnRunStatus(this, new StatusMessageEventArgs(strToken));
                    }
                    else
                    {
                        string strToken = "[" + mobjNotificationMail.Subject + "] " + ShuttleEngine.Resource.ShuttleResource.IDS_EmailSendErr;
                        this.OnRunStatus(this, new StatusMessageEventArgs(strToken));
                    }
                }
                catch (Exception ex)
                {
                    objLog.Error("Exception found while sending notification mail", ex);
                    this.OnRunStatus(this, new StatusMessageEventArgs(ex.Message));
                }

                objLog.Debug("Notification mail is sent successfully");
            }
            else
            {
                try
                {
                    objLog.Debug("Sending notification mail via internal email server");
                    //send mail through user specific email server
                    this.IsMailSent = MailSendingState.Sending;

                    // Host and port come from the internal mail settings.
                    // SmtpDeliveryMethod.Network hands the message straight to that server.
                    SmtpClient objSmtpClient = new SmtpClient(ApplicationOptions.Instance.InternalMailSettings.Host, ApplicationOptions.Instance.InternalMailSettings.Port);
                    objSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                    // The SMTP server is reached with the credentials of the current Windows
                    // account. No user name or password is set here.
                    // Mono refuses UseDefaultCredentials = true; this is what that setter does on .NET.
                    objSmtpClient.Credentials = CredentialCache.DefaultNetworkCredentials;

                    // objMailMessage is a field because SendMailCompleted disposes it on the
                    // background thread once the send ends.
                    objMailMessage = new MailMessage();
                    objMailMessage.From = new MailAddress(ApplicationOptions.Instance.InternalMailSettings.EmailAddress);
                    // MailAddressCollection.Add accepts a comma-separated list, which is why
                    // semicolons are replaced first.
                    objMailMessage.To.Add(pstrEmailAddresses.Replace(';', ','));
                    objMailMessage.Subject = string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailSubject, strTemp);
                    objMailMessage.IsBodyHtml = true;

                    if (_attachResultFile == true)
                    {
                        objLog.Info("Result file is being attached to email.");

                        try
                        {
                            //Attach Result File
                            if (!String.IsNullOrEmpty(_attachedDataFile))
                            {
                                FileInfo oFile = new FileInfo(_attachedDataFile);
                                // The limit is multiplied by 1,000,000 bytes. With a limit of 5, a
                                // 6,000,000-byte file is not attached, and the body carries
                                // IDM_ExceedingFileSize instead. A 4,000,000-byte file is
                                // attached.
                                if (oFile.Length > (ApplicationOptions.Instance.InternalMailSettings.AttachmentSizeLimit * 1000000))
                                {
                                    strAttachment = ShuttleEngine.Resource.ShuttleResource.IDM_ExceedingFileSize;
                                }
                                else
                                {
                                    Attachment oAttachment = new Attachment(_attachedDataFile);
                                    objMailMessage.Attachments.Add(oAttachment);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while sizing or attaching the file, such as
                            // FileNotFoundException from FileInfo.Length for a missing file,
                            // becomes red text in the body. The mail is still sent.
                            objLog.Error("Error in attaching result file in mail : ", e);
                            strAttachment = ShuttleEngine.Resource.ShuttleResource.IDM_AttachmentFailed + e.Message;
                        }
                    }
                    // The body is built after the attachment step so that any attachment error
                    // text can be included.
                    objMailMessage.Body = this.CreateMailBody(plngTotalProcessed, plngTotalSuccess, strTemp, pstrFailureReason, strAttachment);
                    // Returns at once. The send finishes on another thread, and SendMailCompleted
                    // records the outcome in IsMailSent.
                    this.SendMailAsynch(objSmtpClient, objMailMessage);
                }
                catch (Exception ex)
                {
                    // Reached only for failures before the background send starts, for example a
                    // FormatException from MailAddress or To.Add on a malformed address.
                    objLog.Error("Exception found while sending notification mail", ex);
                    this.IsMailSent = MailSendingState.Failed;
                    this.OnRunStatus(this, new StatusMessageEventArgs(ex.Message));
                }
                objLog.Debug("Notification mail is sent successfully");
            }
        }

        /// <summary>
        /// The send mail asynch.
        /// </summary>
        /// <param name="smtp">The SMTP.</param>
        /// <param name="pobjMailMessage">
        /// The pobj mail message.
        /// </param>
        private void SendMailAsynch(SmtpClient smtp, MailMessage pobjMailMessage)
        {
            objLog.Debug("Sending notification mail after Run");
            // Wrapping SmtpClient.Send in DlgSendMail lets BeginInvoke run it on a thread-pool
            // thread. The delegate is passed as the state object, so SendMailCompleted can call
            // EndInvoke on the same instance.
            DlgSendMail objDelegate = new DlgSendMail(smtp.Send);
            AsyncCallback objCallback = new AsyncCallback(SendMailCompleted);
            objDelegate.BeginInvoke(pobjMailMessage, objCallback, objDelegate);
        }

        /// <summary>
        /// The send mail completed.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        private void SendMailCompleted(IAsyncResult result)
        {
            objLog.Debug("Sending notification mail asynchronously");
            DlgSendMail objDelagate = (DlgSendMail)result.AsyncState;
            try
            {
                // EndInvoke rethrows any exception that Send raised on the worker thread, which
                // sends control to the catch block.
                objDelagate.EndInvoke(result);
                if (objMailMessage != null)
                {
                    // The message is disposed on both outcomes, which also disposes its
                    // attachments. IsMailSent is set only afterwards, so WaitForMailSend leaves
                    // its loop after the message has been released.
                    objMailMessage.Dispose();
                }
                IsMailSent = MailSendingState.SendComplete;
                objLog.Debug("Notification mail has been sent successfully");
            }
            catch (Exception ex)
            {
                objLog.Error("An error occurred while sending notification mail", ex);
                if (objMailMessage != null)
                {
                    objMailMessage.Dispose();
                }
                IsMailSent = MailSendingState.Failed;
            }
        }

        /// <summary>
        /// Create email body
        /// </summary>
        /// <param name="plngTotalProcessed"></param>
        /// <param name="plngTotalSuccess"></param>
        /// <param name="pstrApplicationName"></param>
        /// <param name="pstrFailReason"></param>
        /// <param name="pstrAttachmentError"></param>
        /// <returns></returns>
        private string CreateMailBody(long plngTotalProcessed, long plngTotalSuccess, string pstrApplicationName, string pstrFailReason, string pstrAttachmentError)
        {
            objLog.Debug("Creating notification mail body");
            //if the run was done on excel app or connect app then take the data file name from the datasource
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ExcelApp || ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
            {
                // For these run types, the data file named in the mail is the current datasource's
                // file rather than the value set through StrDataFile.
                this._strDataFile = Datasource.DataSourceName.Filename;
            }

            // The body is built in a fixed order: greeting, header with the application label,
            // script name (_txRfilename), data file, the three row counts, optional red
            // fail-reason and attachment lines, then the footer.
            StringBuilder objBodyHtml = new StringBuilder(@"<Html><head></head><body>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_User + ",<br><br>" + string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_Header, pstrApplicationName) + "<br>");
            objBodyHtml.Append(string.Format("<br>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_SHUTTLEfile, this._txRfilename));
            objBodyHtml.Append(string.Format("<br>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_DataFile, this._strDataFile));
            objBodyHtml.Append(string.Format("<br><br>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_RowsProcessed, plngTotalProcessed.ToString()));
            objBodyHtml.Append(string.Format("<br>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_RowsProcessedSuccess, plngTotalSuccess.ToString()));
            // Example: 120 processed and 115 successful gives 5 failed rows.
            var failedRows = plngTotalProcessed - plngTotalSuccess;
            objBodyHtml.Append(string.Format("<br>" + ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_RowsProcessedFailed, failedRows.ToString()));

            //if run fail reason is not empty
            if (!string.IsNullOrEmpty(pstrFailReason))
            {
                // Only runs with a fail reason get this red line, formatted through
                // IDS_ScheduleFailReason.
                objBodyHtml.Append("<br><br><font color='RED'>" + string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_ScheduleFailReason, pstrFailReason) + "</font>");
            }

            //if result attachment is not empty
            if (!string.IsNullOrEmpty(pstrAttachmentError))
            {
                // The attachment error text is appended as given, in red. It is empty when the
                // file was attached or attaching was not requested.
                objBodyHtml.Append("<br><br><font color='RED'>" + pstrAttachmentError + "</font>");
            }
            objBodyHtml.Append("<br><br>" + string.Format(ShuttleEngine.Resource.ShuttleResource.IDS_EmailText_Footer, pstrApplicationName) + "</body></html>");
            objLog.Debug("Notification mail body created");

            return objBodyHtml.ToString();
        }
        #endregion

        #region "Write log in xml"
        /// <summary>
        /// The update status_ time taken.
        /// </summary>
        /// <param name="pobjTimeTaken">
        /// The pobj time taken.
        /// </param>
        /// <param name="plngTotalProcessed">
        /// The plng total processed.
        /// </param>
        /// <param name="plngTotalSuccess">
        /// The plng total success.
        /// </param>
        private void UpdateStatus_TimeTaken(TimeSpan pobjTimeTaken, long plngTotalProcessed, long plngTotalSuccess)
        {
            objLog.Debug("After Run, updating status bar with total time taken");
            string final_statement = string.Empty;
            // Only Hours, Minutes and Seconds are printed, each as two digits, and the Days part
            // is not shown. A span of 1 day 2 h 5 min 3 s prints as 02:05:03.
            string strTimeTaken = pobjTimeTaken.Hours.ToString("00") + ":" + pobjTimeTaken.Minutes.ToString("00") + ":" + pobjTimeTaken.Seconds.ToString("00");
            // Eight messages are possible: stopped or finished, validation or normal run, and all
            // rows successful or only some. Any run state other than Finished, such as a stop or
            // an error, takes the stopped wording.
            if (this._runExecutionStatus != RunExecution.Finished)
            {
                //the set of statement is executed if Run is stopped/havingerror
                if (_validateRunData == false)
                {
                    if (plngTotalSuccess != plngTotalProcessed)
                    {
                        // Example: 8 successes out of 10 fill the "N out of N" text with the time,
                        // 8 and 10. With 10 out of 10, the shorter text below gets the time and
                        // 10.
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_StoppedTimeForNoutOfNTxns, strTimeTaken, plngTotalSuccess.ToString(), plngTotalProcessed.ToString());
                    }
                    else
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_StoppedTimeForNTxns, strTimeTaken, plngTotalProcessed.ToString());
                    }
                }
                else
                {
                    if (plngTotalSuccess != plngTotalProcessed)
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_Validate_StoppedTimeForNoutOfNTxns, strTimeTaken, plngTotalSuccess.ToString(), plngTotalProcessed.ToString());
                    }
                    else
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_Validate_StoppedTimeForNTxns, strTimeTaken, plngTotalProcessed.ToString());
                    }
                }
            }
            else
            {
                //the set of statement is executed when the Run is finished
                if (_validateRunData == false)
                {
                    if (plngTotalSuccess != plngTotalProcessed)
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_FinishedForNoutOfNTxns, strTimeTaken, plngTotalSuccess.ToString(), plngTotalProcessed.ToString());
                    }
                    else
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_FinishedTimeForNTxns, strTimeTaken, plngTotalProcessed.ToString());
                    }
                }
                else
                {
                    if (plngTotalSuccess != plngTotalProcessed)
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_Validate_FinishedTimeForNoutofMTxns, strTimeTaken, plngTotalSuccess.ToString(), plngTotalProcessed.ToString());
                    }
                    else
                    {
                        final_statement = string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_Validate_FinishedTimeForNTxns, strTimeTaken, plngTotalProcessed.ToString());
                    }
                }
            }


            this.OnRunStatus(this, new StatusMessageEventArgs(final_statement));
            objLog.Debug("After run, status message is set");
        }

        /// <summary>
        /// The write log in xml.
        /// </summary>
        /// <param name="pobjStartTime">
        /// The pobj start time.
        /// </param>
        /// <param name="plngTotalProcessed">
        /// The plng total processed.
        /// </param>
        /// <param name="plngTotalSuccess">
        /// The plng total success.
        /// </param>
        /// <param name="pUpldTime">
        /// The p upjd time.
        /// </param>
        /// <param name="plngTotalBDCRows">
        /// The plng total bdc rows.
        /// </param>
        /// <param name="pstrRunFailReason">
        /// The pstr run fail reason.
        /// </param>
        private void WriteLogInXml(DateTime pobjStartTime, long plngTotalProcessed, long plngTotalSuccess, TimeSpan pUpldTime, long plngTotalBDCRows, string pstrRunFailReason)
        {
            objLog.Debug("Writing log of Run transactions into xml file");
            // The log viewer manager is shared state on this script. Its properties are filled in
            // below and written once by Save at the end.
            LogViewerManager objWriteXMLLog = this.mobjLogViewerMgr;
            //load xml file when application run was from excel app or connect app and not from a web service call
            if ((ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ExcelApp) || ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
            {
                // A log file is loaded only for ExcelApp or ConnectApp runs that are not web
                // service calls. In all other cases no file is loaded here.
                if (!ApplicationOptions.Instance.IsWebServiceCall)
                {
                    objWriteXMLLog.LoadXMLFile(ApplicationOptions.Instance.PathDefaults.Folder_Log, true);
                }
            }
            int nIndex = 0;
            ArrayList commandList = this._commandList;
            //TxRTitle command in the list
            nIndex = commandList.IndexOf(new TxRTitle());
            if (nIndex != -1)
            {
                objWriteXMLLog.TxrTitle = ((TxRTitle)commandList[nIndex]).Text.Trim();
            }

            if (WfmMode)
            {
                objWriteXMLLog.RecordingMode = ShuttleEngine.Resource.ShuttleResource.IDG_Mode_WFM;
            }
            else
            {
                objWriteXMLLog.RecordingMode = this.GetRecordingMode();
            }

            if (objWriteXMLLog.TxrTitle.Length > 0)
            {
                // Example: the title "Invoice upload" and the file "a.txr" give "Invoice upload
                // @@@ a.txr". An empty TxrTitle leaves only the file name.
                objWriteXMLLog.TxrTitle = objWriteXMLLog.TxrTitle + " @@@ " + this.TxRfilename;
            }
            else
            {
                objWriteXMLLog.TxrTitle = this.TxRfilename;
            }

            if (this._datasource != null)
            {
                // DataFile is set only when a datasource exists; otherwise it keeps the manager's
                // current value.
                objWriteXMLLog.DataFile = this._datasource.DataSourceName.Filename;
            }
            objWriteXMLLog.ActivityDateTime = pobjStartTime;
            // The connector's system name, client and user name are recorded with each log entry.
            objWriteXMLLog.SAPSystem = this.mobjSapSystem.Connector.SystemName;
            objWriteXMLLog.SAPClient = this.mobjSapSystem.Connector.Client;
            objWriteXMLLog.SAPUser = this.mobjSapSystem.Connector.UserName;
            objWriteXMLLog.RecordsUploaded = plngTotalProcessed;
            // Errors are derived, not counted: 50 processed with 47 successes logs 3 errors.
            objWriteXMLLog.RunErrors = plngTotalProcessed - plngTotalSuccess;
            objWriteXMLLog.RunFailReason = pstrRunFailReason;

            objWriteXMLLog.ReasonForRun = string.Empty;
            if (this._runReason.Length > 0)
            {
                objWriteXMLLog.ReasonForRun = this._runReason.Trim();
            }
            else
            {
                //RunReason command is in the list
                nIndex = commandList.IndexOf(new ReasonForRun());
                if (nIndex != -1)
                {
                    objWriteXMLLog.ReasonForRun = ((ReasonForRun)commandList[nIndex]).Text;
                }
            }
            objLog.Debug("Calculating ROI details for current log");
            double Temp = 0.0;
            objWriteXMLLog.RunTime = pUpldTime;

            //check if the avg record time is avaialble or RecordTime command is in the Txr file
            nIndex = commandList.IndexOf(new AvgRecordTime());
            // An AvgRecordTime command takes precedence over a RecordTime command. RecordTime text
            // is parsed with TimeSpan.TryParse, which leaves avgTime at TimeSpan.Zero when the
            // text cannot be parsed.
            int nIndexRecTime = commandList.IndexOf(new RecordTime());
            if (nIndex > -1 || nIndexRecTime > -1)
            {
                AvgRecordTime objAvgRecordTime;
                if (nIndex > -1)
                {
                    objAvgRecordTime = commandList[nIndex] as AvgRecordTime;
                }
                else
                {
                    TimeSpan avgTime;
                    TimeSpan.TryParse(((RecordTime)commandList[nIndexRecTime]).Text, out avgTime);
                    objAvgRecordTime = new AvgRecordTime(avgTime, this.mobjCmdSet.EnabledRows);
                }
                // Defaults to zero. When no rows were processed, both divisions are skipped: the
                // manual time stays zero and ShuttleUploadTime gets pUpldTime unchanged.
                objWriteXMLLog.ManualUploadTime = new TimeSpan(0, 0, 0);
                if (plngTotalProcessed != 0)
                {
                    if (objAvgRecordTime.Number > 0)
                    {
                        Temp = objAvgRecordTime.Number;

                        //condition for bdc recording start
                        Temp = (Temp * plngTotalBDCRows) / plngTotalProcessed;
                        Temp = Math.Ceiling(Temp);
                        //condition for bdc recording end
                        objWriteXMLLog.ManualUploadTime = new TimeSpan(0, 0, Convert.ToInt32(Temp));
                        // The value is already whole seconds, so ParseTimeSpan only changes a zero
                        // result, for instance from zero BDC rows, into one second.
                        objWriteXMLLog.ManualUploadTime = this.ParseTimeSpan(objWriteXMLLog.ManualUploadTime);
                    }
                   
                    // Per-record time is total seconds divided by processed rows. Math.Round sends
                    // halves to the even neighbour: 125 s over 4 rows gives 31.25 → 31, and 61 s
                    // over 2 rows gives 30.5 → 30. ParseTimeSpan then turns a zero result into one
                    // second.
                    double timeTaken = Convert.ToDouble(Math.Round(pUpldTime.TotalSeconds / plngTotalProcessed));
                    pUpldTime = this.ParseTimeSpan(new TimeSpan(0, 0, Convert.ToInt32(timeTaken)));
                }
                objWriteXMLLog.ShuttleUploadTime = pUpldTime;
            }
            else
            {
                // With neither command in the script, both upload times are logged as zero.
                objWriteXMLLog.ManualUploadTime = new TimeSpan(0, 0, 0);
                objWriteXMLLog.ShuttleUploadTime = new TimeSpan(0, 0, 0);
            }

            //SAPTxnName command is in the list
            nIndex = commandList.IndexOf(new SAPTxnName());
            // A SAPTxnName command wins. Otherwise, for a Bapi script with a non-empty
            // _functionModule, that name is used; if neither applies, SAPTCode keeps its current
            // value.
            if (nIndex != -1)
            {
                objWriteXMLLog.SAPTCode = ((SAPTxnName)commandList[nIndex]).Text.Trim();
            }
            else if (_isBapiShuttleFile && !string.IsNullOrEmpty(this._functionModule))
            {
                objWriteXMLLog.SAPTCode = this._functionModule;
            }

            objWriteXMLLog.Save(true);
            objLog.Debug("Log values are saved into xml file");
        }

        /// <summary>
        /// Round the time upto second with half second precision
        /// </summary>
        /// <param name="pTimespan"></param>
        /// <returns></returns>
        private TimeSpan ParseTimeSpan(TimeSpan pTimespan)
        {
            objLog.Debug("Parsing time span for Run i.e. seconds are rounded");
            //Round the recording time to greater if half second and ignore if less then half second. 
            if (pTimespan.Hours == 0 && pTimespan.Minutes == 0 && pTimespan.Seconds == 0)
            {
                return new TimeSpan(0, 0, 0, 1, 0);
            }
            else if (pTimespan.Milliseconds >= 500)
            {
                // Half a second or more rounds up, and the TimeSpan constructor carries the 60th
                // second into the next minute: 00:01:59.700 becomes 00:02:00, while 00:00:04.400
                // becomes 00:00:04.
                pTimespan = new TimeSpan(pTimespan.Days, pTimespan.Hours, pTimespan.Minutes, pTimespan.Seconds + 1, 0);
            }
            else
            {
                pTimespan = new TimeSpan(pTimespan.Days, pTimespan.Hours, pTimespan.Minutes, pTimespan.Seconds, 0);
            }
            objLog.Debug("Run time is parsed");
            return pTimespan;
        }

        /// <summary>
        /// The calc time.
        /// </summary>
        /// <param name="objStartTime">
        /// The obj start time.
        /// </param>
        /// <param name="lngTotalProcessed">
        /// The lng total processed.
        /// </param>
        /// <param name="lngTotalSuccess">
        /// The lng total success.
        /// </param>
        /// <param name="plngTotalBdcRows">
        /// The plng total bdc rows.
        /// </param>
        /// <param name="upldTime">
        /// The upld time.
        /// </param>
        /// <param name="strRunFailReason">
        /// The strrunfail reason.
        /// </param>
        private void CalcTime(ref DateTime objStartTime, long lngTotalProcessed, long lngTotalSuccess, long plngTotalBdcRows, ref TimeSpan upldTime, string strRunFailReason)
        {
            objLog.Debug("Calculating time taken to upload data and update that in log viewer");
            //when the run is not fail
            try
            {
                if (string.IsNullOrEmpty(strRunFailReason))
                {
                    // upldTime is a ref parameter, so the caller receives this rounded elapsed
                    // time. On the failure branch it reaches WriteLogInXml unchanged from the
                    // caller's value.
                    upldTime = ParseTimeSpan(DateTime.Now.Subtract(objStartTime));

                    //On the Run, the total time taken is updated into the status bar
                    this.UpdateStatus_TimeTaken(upldTime, lngTotalProcessed, lngTotalSuccess);
                    //on successfull run data is saved into xml log
                    //if we are in validate mode we will not update the log hence this condition is checked
                    if (_validateRunData == false && lngTotalProcessed > 0)
                    {
                        //the logging into the xml file are being done here
                        this.WriteLogInXml(objStartTime, lngTotalProcessed, lngTotalSuccess, upldTime, plngTotalBdcRows, strRunFailReason);
                    }
                }
                else
                {
                    //on fail run also data needs to be saved into xml
                    this.WriteLogInXml(objStartTime, lngTotalProcessed, lngTotalSuccess, upldTime, plngTotalBdcRows, strRunFailReason);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the status update or the log write is replaced by a new
                // Exception. Its message is IDM_ErrWriteXMLLog, two line breaks, then the original
                // message; the original is not kept as InnerException.
                throw new Exception(ShuttleEngine.Resource.ShuttleResource.IDM_ErrWriteXMLLog + Environment.NewLine + Environment.NewLine + ex.Message);
            }

            objLog.Debug("ROI details are calculated and log viewer is updated");
        }
        #endregion

        #region "After run excel closing and ralnedor events"
        /// <summary>
        /// Performs functions before Run is completed
        /// </summary>
        /// <param name="pblnCloseDsAfterRun"></param>
        /// <param name="pblnCheckin"></param>
        /// <param name="blnRunHasError"></param>
        /// <param name="pblnCloseWorkbook"></param>
        private void SaveAndCloseAtEndOfRun(bool pblnCloseDsAfterRun, bool pblnCheckin, bool blnRunHasError, bool pblnCloseWorkbook)
        {
            if (_datasource is MsAccess)
            {
                // MsAccess datasources are closed with true and the method returns. There is no
                // #XS save and no AfterRun event, and pblnCloseDsAfterRun is not used.
                _datasource.Close(true);
                return;
            }

            objLog.Debug("Saving datasource file at the end of Run for #XS command");
            //save datasource at end of run (if #XS 11)
            int nIndex = this._commandList.IndexOf(new SaveDSonRun());
            if (nIndex != -1)
            {
                if (((SaveDSonRun)this._commandList[nIndex]).Param1 != "0" || _datasource is SpreadSheetGear || _isConsoleScheduled || ApplicationOptions.Instance.DataSourceDefaults.ExcelComInBG || CommandLineParameterHandler.CommandCall_Action == CommandLineParameterHandler.ActionOnFile.Run)
                {
                    _datasource.Save();
                }
            }

            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && _validateRunData == false)
            {
                // The AfterRun event is raised only for EnterpriseApp runs that are not validation
                // runs. It comes before the final Close, so handlers run while the datasource is
                // still open, unless check-in already closed the workbook.
                this.ExecuteRalnedorEventAfterRun(pblnCloseDsAfterRun, pblnCheckin, blnRunHasError, pblnCloseWorkbook);
            }

            // The final close uses the caller's flag.
            _datasource.Close(pblnCloseDsAfterRun);
            objLog.Debug("Datasource saved and closed according to #XS command");
        }

        /// <summary>
        /// Execute the shuttle event
        /// </summary>
        /// <param name="pblnCloseDsAfterRun"></param>
        /// <param name="pblnCheckin"></param>
        /// <param name="pblnRunHasError"></param>
        /// <param name="pblnCloseWorkbook"></param>
        private void ExecuteRalnedorEventAfterRun(bool pblnCloseDsAfterRun, bool pblnCheckin, bool pblnRunHasError, bool pblnCloseWorkbook)
        {
            //ralnedor events will be invoked here
            if (this.Datasource is ShuttleEngine.DataSources.ExcelDataSource)
            {
                // Only ExcelDataSource datasources raise the event; for any other datasource the
                // method does nothing. The workbook is saved first, then closed only when both
                // pblnCheckin and pblnCloseWorkbook are true.
                this.Datasource.Save();
                if (pblnCheckin)
                {
                    if (pblnCloseWorkbook)
                    {
                        this.Datasource.CloseBook(true, this._datasource.strFullFilename);
                    }
                }


                RalnedorEvent objRalnedorEvents;
                RalneDorEventArgs objEnterpriseEventArgs = null;
                // Handlers receive a single-row DataTable with three Boolean columns: XL_CheckIn
                // from pblnCheckin, XL_CheckedOut always true, and RunError from pblnRunHasError.
                // pblnCloseDsAfterRun is not used in this method.
                DataTable dtblParams = new DataTable();
                dtblParams.Columns.Add(new DataColumn("XL_CheckIn", System.Type.GetType("System.Boolean")));
                dtblParams.Columns.Add(new DataColumn("XL_CheckedOut", System.Type.GetType("System.Boolean")));
                dtblParams.Columns.Add(new DataColumn("RunError", System.Type.GetType("System.Boolean")));
                DataRow dtRowParams = dtblParams.NewRow();

                dtRowParams["XL_CheckIn"] = pblnCheckin;
                dtRowParams["XL_CheckedOut"] = true;
                dtRowParams["RunError"] = pblnRunHasError;
                dtblParams.Rows.Add(dtRowParams);

                objEnterpriseEventArgs = new RalneDorEventArgs(dtblParams, null);

                objRalnedorEvents = this.dl;
                // The event args carry the parameter table and null for their second argument.
                objRalnedorEvents.Invoke(RalnedorEventType.AfterRun, objEnterpriseEventArgs);
            }
        }
        #endregion 

        #region "TxScript Initialization"
        /// <summary>
        /// The secure open.
        /// </summary>
        /// <param name="pstrFileName">
        /// The pstr file name.
        /// </param>
        /// <param name="pstrStream">
        /// The pstr stream.
        /// </param>
        public void SecureOpen(string pstrFileName, string pstrStream)
        {
            objLog.Debug("Secure reading SHUTTLEfile and creating command list");
            // Both lists are emptied before decryption, so a repeated open on the same script
            // starts OpenV7 with empty lists.
            if (_commandList.Count > 0)
            {
                _commandList.Clear();
            }
            if (SyntaxError_Open.Count > 0)
            {
                SyntaxError_Open.Clear();
            }
            try
            {
                // The script contents come only from the decrypted pstrStream. pstrFileName is
                // used for OpenV7 and for the display label.
                string DecryptData = objCryptor.Decrypt(pstrStream, true);
                OpenV7(pstrFileName, DecryptData);
                if (pstrFileName.Trim().Length == 0)
                {
                    // A blank or whitespace-only name gives the plain label, while "a.txr" gives
                    // "Embedded TRANSACTION script (a.txr)". CreateMailBody prints this label as
                    // the script name.
                    this._txRfilename = "Embedded TRANSACTION script";
                }
                else
                {
                    this._txRfilename = "Embedded TRANSACTION script (" + pstrFileName + ")";
                }
            }
            catch (SecurityException ex)
            {
                // SecurityException has to be caught before the general Exception clause, because
                // C# rejects a catch of a derived type after one of its base. Both clauses wrap
                // the error in a new Exception that names the file.
                objLog.Error("Security Exception found while opening TxR file", ex);
                throw new Exception(string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_SecurityExpOnOpenFile,pstrFileName) + "\n\n" + string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_ErrMsg, ex.Message));
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while opening TxR file", ex);
                throw new Exception(string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_ErrOpenFile,pstrFileName)+"\n\n" + string.Format(ShuttleEngine.Resource.ShuttleResource.IDM_ErrMsg, ex.Message)); 
            }

            objLog.Debug("File opened successfully");
        }

        /// <summary>
        /// The validate secure template.
        /// </summary>
        /// <param name="pstrHashValues">
        /// The pstr hash values.
        /// </param>
        /// <param name="pstrTCodes">
        /// The pstr t codes.
        /// </param>
        /// <param name="parrShuttleFiles">
        /// The parr shuttle files.
        /// </param>
        /// <param name="pshtStartIndex">
        /// The start index.
        /// </param>
        public void ValidateSecureTemplate(string pstrHashValues, string pstrTCodes, ArrayList parrShuttleFiles, int pshtStartIndex)
        {
            objLog.Debug("Validating secure template");
            try
            {
                string strTxRToBeValidated;
                string strMD5HashValue;

                string strHashValue = objCryptor.Decrypt(pstrHashValues, true);
                // The decrypted hash list is split on StrDelimiter with empty entries kept, so
                // positions stay aligned with the files.
                string[] strHashArray = strHashValue.Split(new string[] { TxScript.StrDelimiter }, StringSplitOptions.None);
                // File i is checked against entry pshtStartIndex + i. With start index 2 and three
                // files, entries 2, 3 and 4 are used. An empty file list passes without any check.
                for (int i = 0; i < parrShuttleFiles.Count; i++)
                {
                    strTxRToBeValidated = objCryptor.Decrypt(parrShuttleFiles[i].ToString(), true);
                    strMD5HashValue = strHashArray[pshtStartIndex + i];
                    if (this.VerifyMd5Hash(strTxRToBeValidated, strMD5HashValue, true) == false)
                    {
                        // A mismatch throws so that it ends in the same catch as every other
                        // failure.
                        throw new Exception();
                    }
                }
            }
            catch (Exception e)
            {
                objLog.Error(e.Message, e);
                // Every failure ends as the same "Shuttle template is corrupt" message, with the
                // cause only in the log. This covers a decryption error, a hash list too short for
                // the index, and a hash mismatch.
                throw new Exception("Shuttle template is corrupt");                
            }
            objLog.Debug("Secure template is validated and found no problem");
        }
        #endregion   
        #endregion Methods
    }
}
