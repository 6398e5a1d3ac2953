/*
 * Exposes a per-call WCF service whose operations turn incoming run parameters into a queued
 * execution request and return that request's identifier. Execute, ExecuteMultiple, Validate and
 * their SAPParameters and SSO variants each build a TransactionAutoPostInfo and pass it to
 * ExecuteScripts. The info fixes whether scripts are only validated and which credentials travel
 * with the request. ExecuteScripts checks the caller's identity, checks the parameters through
 * ValidateAutoPostParameters, fills the info with the caller address and server settings, and
 * enqueues through TxAutoPostRequestHandler under a fresh Guid. Callers then poll CheckDataPosted
 * with that Guid, while GetPublishedServices is a separate lookup that flattens published service
 * data into a DataTable.
 */
namespace BrineRio
{
    using System;
    using System.Linq;
    using System.Text;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.Web;
    using System.Data;
    using BrineRio.Common;
    using BrineRio.BusinessLogic;
    using NHibernate.Exceptions;
    
    /// <summary>
    /// It's an Autopost webservice, which exports all methods as WCF services, which are Talberen specific.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class AutoPostService : IAutoPostService
    {
        #region IAutoPostService Members
        
        /// <summary>
        /// Pings the server.
        /// </summary>
        public void Ping()
        {
            // Unlike the execute and validate operations, no ValidateAllowedIdentity call is made
            // here before the work is handed to MetaService.Ping.
            ServerInterface.Logger.Debug("Recevied request.");
            MetaService objMetaService = new MetaService();
            objMetaService.Ping();
        }
        
        /// <summary>
        /// Executes a single transaction script.
        /// Can be used to execute a single Excel TxR file.
        /// </summary>
        /// <param name="runParameters">A <see cref="ServerRunnerParameters"/> instance.</param>
        /// <returns>Request Guid</returns>
        public string Execute(ServerRunnerParameters runParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");
            // Stays null when runParameters is null, so the request is rejected later by
            // ValidateAutoPostParameters inside ExecuteScripts with the null-parameters message
            // instead of failing here on a property access.
            MultiExecutionParameters multiParam = null;
            if (runParameters != null)
            {
                multiParam = new MultiExecutionParameters();
                multiParam.CallBackWebServiceUrl = runParameters.CallBackWebServiceUrl;
                multiParam.SAPConnectionString = runParameters.ConnectionString;
                multiParam.TransactionsPerRun = runParameters.TransactionPerRun;
                // The single script is wrapped in a one-element ScriptInfo array so it follows the
                // same path as ExecuteMultiple; index 0 is also the script whose data source
                // fields ValidateAutoPostParameters insists on.
                multiParam.TransactionScripts = new ScriptInfo[1];
                multiParam.TransactionScripts[0] = new ScriptInfo();
                multiParam.TransactionScripts[0].ScriptName = runParameters.ScriptName;
                multiParam.TransactionScripts[0].ScriptStream = runParameters.TxRFile;
                multiParam.TransactionScripts[0].DataSourceStream = runParameters.DataSource;
                multiParam.TransactionScripts[0].SheetName = runParameters.SheetName;
                // When no DataSourceName is given, it is derived from the script name: ScriptName
                // "Invoice.txr" gives "Invoice.xlsx", because GetFileNameWithoutExtension drops
                // any directory and the extension before ".xlsx" is appended.
                multiParam.TransactionScripts[0].DataSourceName = string.IsNullOrEmpty(runParameters.DataSourceName) ? System.IO.Path.GetFileNameWithoutExtension(runParameters.ScriptName) + ".xlsx" : runParameters.DataSourceName;
            }
            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            // ValidateScripts false marks a posting run; the Validate operations set it to true
            // and otherwise take the same route through ExecuteScripts.
            autoPostInfo.ValidateScripts = false;

            return ExecuteScripts(multiParam, autoPostInfo);
        }

        /// <summary>
        /// Executes multiple transaction scripts.
        /// </summary>
        /// <param name="runParameters">Multiple execution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <returns>Request Guid</returns>
        public string ExecuteMultiple(MultiExecutionParameters runParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            autoPostInfo.ValidateScripts = false;

            return ExecuteScripts(runParameters, autoPostInfo);
        }

        /// <summary>
        /// Executes multiple transaction scripts with SAP credentials.
        /// </summary>
        /// <param name="runParameters">Multiple execution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <param name="sapParameters">SAP Client parameters of type <see cref="SAPParameters"/></param>
        /// <returns>Request Guid</returns>
        public string ExecuteMultipleWithSAPCreds(MultiExecutionParameters runParameters, SAPParameters sapParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");
            // Only a null object or an empty UserName is rejected here; all other SAPParameters
            // fields go into the queued request as supplied, and the check happens before any Guid
            // is created.
            if (sapParameters == null || string.IsNullOrEmpty(sapParameters.UserName))
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            autoPostInfo.ValidateScripts = false;
            autoPostInfo.SAPParameters = sapParameters;

            return ExecuteScripts(runParameters, autoPostInfo);                   
        }

        /// <summary>
        /// Use this method if SAP credentials are passed as SSO parameters and the SAp connection string is passed as part of multiple execution paramerters.
        /// TxAutoPost
        /// </summary>
        /// <param name="runParameters">Multiple execution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <param name="ssoParameters">SAP creds for logons</param>
        /// <returns>Request Guid</returns>
        public string ExecuteMultipleWithSSO(MultiExecutionParameters runParameters, SSOParameters ssoParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");
            // This only checks that SAPParameters is present, not its UserName as
            // ExecuteMultipleWithSAPCreds does.
            if (ssoParameters == null || ssoParameters.SAPParameters == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            autoPostInfo.ValidateScripts = false;
            autoPostInfo.SAPParameters = ssoParameters.SAPParameters;

            // Windows credentials are required only when X509 SSO is off in the server
            // configuration; with X509SSO on, WindowsCreds stays unset and any Windows user name
            // or password sent by the caller plays no part.
            if (!ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
            {
                if (string.IsNullOrEmpty(ssoParameters.WindowsUserName) || string.IsNullOrEmpty(ssoParameters.WindowsPassword))
                {
                    throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSsoParameters);
                }

                autoPostInfo.WindowsCreds = new WindowsCreds(ssoParameters.WindowsUserName, ssoParameters.WindowsPassword);
            }

            return ExecuteScripts(runParameters, autoPostInfo);
        }


        /// <summary>
        /// Validates multiple transaction posting scripts
        /// </summary>
        /// <param name="runParameters">MultiExecution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <returns>Request Guid</returns>
        public string Validate(MultiExecutionParameters runParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            // Same route as ExecuteMultiple, but ValidateScripts true flags the queued request for
            // validation instead of posting.
            autoPostInfo.ValidateScripts = true;

            return ExecuteScripts(runParameters, autoPostInfo);
        }

        /// <summary>
        ///  Validates multiple transaction posting scripts with SAP credentials.
        /// </summary>
        /// <param name="runParameters">Multiple execution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <param name="sapParameters">SAP Client parameters of type <see cref="SAPParameters"/></param>
        /// <returns>Request Guid</returns>
        public string ValidateWithSAPCreds(MultiExecutionParameters runParameters, SAPParameters sapParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");
            // Same credential check as ExecuteMultipleWithSAPCreds: a null object or an empty
            // UserName fails before anything is enqueued.
            if (sapParameters == null || string.IsNullOrEmpty(sapParameters.UserName))
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            autoPostInfo.ValidateScripts = true;
            autoPostInfo.SAPParameters = sapParameters;

            return ExecuteScripts(runParameters, autoPostInfo);            
        }

        /// <summary>
        /// Use this method if SAP credentials are passed as SSO parameters and the SAp connection string is passed as part of multiple execution paramerters.
        /// </summary>
        /// <param name="runParameters">Multiple execution parameters of type <see cref="MultiExecutionParameters"/></param>
        /// <param name="ssoParameters">SAP creds for logons</param>
        /// <returns>Request Guid</returns>
        public string ValidateWithSSO(MultiExecutionParameters runParameters, SSOParameters ssoParameters)
        {
            ServerInterface.Logger.Debug("Recevied request.");
            if (ssoParameters == null || ssoParameters.SAPParameters == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            TransactionAutoPostInfo autoPostInfo = new TransactionAutoPostInfo();
            autoPostInfo.ValidateScripts = true;
            autoPostInfo.SAPParameters = ssoParameters.SAPParameters;

            // Mirrors ExecuteMultipleWithSSO: the Windows user name and password are demanded and
            // wrapped in WindowsCreds only when X509SSO is disabled.
            if (!ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
            {
                if (string.IsNullOrEmpty(ssoParameters.WindowsUserName) || string.IsNullOrEmpty(ssoParameters.WindowsPassword))
                {
                    throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSsoParameters);
                }

                autoPostInfo.WindowsCreds = new WindowsCreds(ssoParameters.WindowsUserName, ssoParameters.WindowsPassword);
            }

            return ExecuteScripts(runParameters, autoPostInfo);
        }

        
        /// <summary>
        /// Checks whether the SAP posting is completed or not.
        /// </summary>
        /// <param name="guid">Global Identifier for a particular execution.</param>
        /// <returns><see cref="ServerRunnerReturn"/></returns>
        public ServerRunnerReturn CheckDataPosted(string guid)
        {
            // The user name returned by the identity check is used only in the log line that
            // follows.
            string strUserName = ServerInterface.ValidateAllowedIdentity();
            ServerInterface.Logger.DebugFormat("{0}: Being checked whether SAP transaction is finished or not by user '{1}'.", guid, strUserName);

            try
            {
                TxAutoPostRequestHandler objHandler = new TxAutoPostRequestHandler();
                return objHandler.CheckRequestStatus(guid);
            }
            catch (FaultException<BrineRio.BusinessLogic.Common.ServerFault> fex)
            {
                // ServerFault faults from the handler, such as the AutoPostLock fault raised while
                // callbacks are being retried, are passed on as they are, so the client sees their
                // own ErrorCode rather than the InternalServerError wrapping below.
                throw fex;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and turned into a FaultException<ServerFault>
                // carrying InternalServerError, the exception message as the reason and the stack
                // trace in DetailedError.
                ServerInterface.Logger.Error("Exception occurred while checking Data Posted.", ex);
                throw new FaultException<BrineRio.BusinessLogic.Common.ServerFault>(
                    new BrineRio.BusinessLogic.Common.ServerFault { ErrorCode = (int)BrineRio.BusinessLogic.Common.ErrorCodes.InternalServerError, DetailedError = ex.StackTrace },
                    ex.Message);
            }
        }

        
        /// <summary>
        /// Fetches the services published for the given central URL with an empty service name and
        /// creator and ProductEnum.TRANSACTION. It returns them as a DataTable named ServiceData
        /// with one row per service.
        /// </summary>
        public DataTable GetPublishedServices(string centralUrl)
        {
            ServerInterface.Logger.Debug("GetPublishedServices for central url: " + centralUrl);

            // The caller's identity is checked before any service data is fetched.
            string strUserName = ServerInterface.ValidateAllowedIdentity();

            MetaService objMetaService = new MetaService();
            GetPublishedServiceData param = new GetPublishedServiceData();
            param.ServiceName = string.Empty;
            param.CentralUrl = centralUrl;
            param.CreatedUser = string.Empty;
            param.ProductId = ProductEnum.TRANSACTION;

            PublishedServiceData[] servicedata = objMetaService.GetPublishedServicesList(param);

            // Columns are added without a type, so each is a string column; rows are filled by
            // column name, so these five names and the names used in the loop must match exactly.
            DataTable table = new DataTable("ServiceData");
            table.Columns.Add("ServiceName");
            table.Columns.Add("ServiceDescription");
            table.Columns.Add("ServiceUrl");
            table.Columns.Add("SAPServer");
            table.Columns.Add("SAPClient");

            DataRow row = null;
            // An empty result array gives a table that has the columns but no rows.
            for (int cnt = 0; cnt < servicedata.Length; cnt++)
            {
                row = table.NewRow();
                row["ServiceName"] = servicedata[cnt].ServiceName;
                row["ServiceDescription"] = servicedata[cnt].ServiceDescription;
                row["ServiceUrl"] = servicedata[cnt].ServiceUrl;
                row["SAPServer"] = servicedata[cnt].SapServer;
                row["SAPClient"] = servicedata[cnt].SapClient;
                table.Rows.Add(row);
            }
            return table;
        }

        
        /// <summary>
        /// Common tail of every execute and validate operation. The Guid created first is logged
        /// with every message and, on success, is the key under which the request is stored and
        /// enqueued and the value returned to the caller.
        /// </summary>
        private string ExecuteScripts( MultiExecutionParameters runParameters, TransactionAutoPostInfo autoPostInfo)
        {
            //create new Guid
            string executionId = Guid.NewGuid().ToString();

            string strUserName;
            // Every step from the identity check to the enqueue is inside one try, so any failure
            // is logged with the execution id and the method throws instead of returning a Guid.
            try
            {
                strUserName = ServerInterface.ValidateAllowedIdentity();
                ServerInterface.Logger.DebugFormat("{0}: Caller {1} successfully validated against the configured identities.", executionId, strUserName);

                //validate the incoming parameters and throw exception if required properties are not set
                ValidateAutoPostParameters(runParameters);
                ServerInterface.Logger.Debug(executionId + ": Autopost execution parameters were successfully validated.");
                // Only the first script's names are logged; ValidateAutoPostParameters has already
                // ensured that element 0 exists and has a ScriptName and a DataSourceName.
                ServerInterface.Logger.DebugFormat("{0}: Autopost request recived for Excel file '{1}' and Transaction script '{2}'.",
                    executionId, runParameters.TransactionScripts[0].DataSourceName, runParameters.TransactionScripts[0].ScriptName);

                // Mono's WCF runs without the ASP.NET context: the address is the message's then.
                object remote;
                // With an ASP.NET context, the client address comes from the HTTP request.
                // Otherwise the RemoteEndpointMessageProperty of the incoming WCF message supplies
                // it, and an empty string is used if that property is absent.
                autoPostInfo.UserHostAddress = HttpContext.Current != null ? HttpContext.Current.Request.UserHostAddress
                    : OperationContext.Current.IncomingMessageProperties.TryGetValue(System.ServiceModel.Channels.RemoteEndpointMessageProperty.Name, out remote) ? ((System.ServiceModel.Channels.RemoteEndpointMessageProperty)remote).Address : string.Empty;
                // Performance counters are enabled only when they are installed and the
                // AutopostTxrRun setting is on. This and the following settings are copied from
                // the server configuration at enqueue time, so the request carries the values in
                // force when it was received.
                autoPostInfo.EnablePerfCounters = ServerInterface.PerfCountersInstalled && ServerInterface.ServerConfiguration.EnablePerfCounters.AutopostTxrRun;
                autoPostInfo.DelayForCpuPerformance = ServerInterface.ServerConfiguration.ExecutionSettings.DelayForCpuPerformance;
                autoPostInfo.IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;
                autoPostInfo.CreateWFMTrace = ServerInterface.ServerConfiguration.ExecutionSettings.TransactionWFMTrace;

                TxAutoPostRequestHandler objHandler = new TxAutoPostRequestHandler();
                // Enqueueing is the last step; if it throws, the catch blocks below run and no
                // Guid reaches the caller.
                objHandler.EnqueueRequest(runParameters, autoPostInfo, executionId);

            }
            catch (GenericADOException adoex)
            {
                ServerInterface.Logger.Error(executionId + ": NHibernate exception occurred in Transaction autopost request.", adoex);

                // NHibernate's GenericADOException is logged whole, but only its inner database
                // exception is passed on to the caller.
                throw adoex.InnerException;
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(executionId + ": Exception occurred in Transaction autopost request", ex);
                throw ex;
            }

            return executionId;
        }

       
        /// <summary>
        /// Gathers field-level problems into one message instead of failing on the first, except
        /// that a null runParameters throws at once. For example, TransactionsPerRun -1 together
        /// with an empty script array yields two lines in the error text.
        /// </summary>
        private void ValidateAutoPostParameters(MultiExecutionParameters runParameters)
        {
            StringBuilder errorDescription = new StringBuilder();

            if (runParameters == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_NullParameters);
            }

            // Zero is accepted; only negative values are flagged.
            if (runParameters.TransactionsPerRun < 0)
            {
                errorDescription.AppendLine(ServerResources.ServerResources.IDS_AutoPost_InvalidTPR);
            }

            if (runParameters.TransactionScripts == null || runParameters.TransactionScripts.Length == 0)
            {
                errorDescription.AppendLine(ServerResources.ServerResources.IDS_AutoPost_NoScriptProvided);
            }
            else
            {
                // Each script needs a name and a script stream; the first bad script appends one
                // message and ends the loop, so later scripts are not examined.
                for (int cnt = 0; cnt < runParameters.TransactionScripts.Length; cnt++)
                {
                    if (runParameters.TransactionScripts[cnt] == null || string.IsNullOrEmpty(runParameters.TransactionScripts[cnt].ScriptName)
                        || runParameters.TransactionScripts[cnt].ScriptStream == null  )
                    {
                        errorDescription.AppendLine(ServerResources.ServerResources.IDS_AutoPost_InvalidScriptParams);
                        break;
                    }
                    // Only the first script must carry DataSourceName, DataSourceStream and
                    // SheetName; later scripts may leave them empty.
                    if (cnt == 0)
                    {
                        if (string.IsNullOrEmpty(runParameters.TransactionScripts[0].DataSourceName) || runParameters.TransactionScripts[0].DataSourceStream == null 
                            || string.IsNullOrEmpty(runParameters.TransactionScripts[0].SheetName))
                        {
                            errorDescription.AppendLine(ServerResources.ServerResources.IDS_AutoPost_InvalidScriptParams);
                            break;
                        }
                    }
                }
            }            

            // This changes the caller's object and runs before the error check, so it applies even
            // when the parameters are then rejected.
            if (runParameters.CallBackWebServiceUrl == null)
            {
                // to prevent null references while saving callback service url in DB
                runParameters.CallBackWebServiceUrl = string.Empty;
            }

            if (errorDescription.Length > 0)
            {
                // All collected lines are passed as the first format argument of
                // IDS_AutoPost_InvalidParameters, so the caller gets them in a single exception.
                throw new Exception(string.Format(ServerResources.ServerResources.IDS_AutoPost_InvalidParameters, errorDescription.ToString()));
            }
        }


        #endregion
    }

}
