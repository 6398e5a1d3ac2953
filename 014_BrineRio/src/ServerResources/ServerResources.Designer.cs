namespace BrineRio.ServerResources
{
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ServerResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ServerResources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BrineRio.ServerResources.ServerResources", typeof(ServerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Anonymous calls are not allowed. Call the service with Windows credentials.
        /// </summary>
        internal static string IDS_AnonymousCall
        {
            get
            {
                return ResourceManager.GetString("IDS_AnonymousCall", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid auto-post parameters:
        /// </summary>
        internal static string IDS_AutoPost_InvalidParameters
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_InvalidParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Valid SAP credentials are required: provide at least the SAP user name.
        /// </summary>
        internal static string IDS_AutoPost_InvalidSapCreds
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_InvalidSapCreds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - Each transaction script needs a script name and script stream; the first script also needs a data source name, data source stream and sheet name.
        /// </summary>
        internal static string IDS_AutoPost_InvalidScriptParams
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_InvalidScriptParams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Windows user name and password are required for single sign-on.
        /// </summary>
        internal static string IDS_AutoPost_InvalidSsoParameters
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_InvalidSsoParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The number of transactions per run cannot be negative.
        /// </summary>
        internal static string IDS_AutoPost_InvalidTPR
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_InvalidTPR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - No transaction script was provided.
        /// </summary>
        internal static string IDS_AutoPost_NoScriptProvided
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_NoScriptProvided", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The auto-post execution parameters are not defined.
        /// </summary>
        internal static string IDS_AutoPost_NullParameters
        {
            get
            {
                return ResourceManager.GetString("IDS_AutoPost_NullParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The SAP system and SAP client are required.
        /// </summary>
        internal static string IDS_BlankSapParams
        {
            get
            {
                return ResourceManager.GetString("IDS_BlankSapParams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The script URL and script version are required.
        /// </summary>
        internal static string IDS_BlankScriptParams
        {
            get
            {
                return ResourceManager.GetString("IDS_BlankScriptParams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The service name is required.
        /// </summary>
        internal static string IDS_EmptyServiceName
        {
            get
            {
                return ResourceManager.GetString("IDS_EmptyServiceName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error returned by the central site: {0}
        /// </summary>
        internal static string IDS_ErrFromCentral
        {
            get
            {
                return ResourceManager.GetString("IDS_ErrFromCentral", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A service with this name is already published for central site '{0}', SAP system '{1}' and client '{2}'.
        /// </summary>
        internal static string IDS_ExistingService
        {
            get
            {
                return ResourceManager.GetString("IDS_ExistingService", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No value help was found for SAP field '{0}' in service '{1}'.
        /// </summary>
        internal static string IDS_F4Help_InvalidSapField
        {
            get
            {
                return ResourceManager.GetString("IDS_F4Help_InvalidSapField", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The transaction auto-post was aborted by the worker. Last status: {0}
        /// </summary>
        internal static string IDS_FatalErrorInAutoPost
        {
            get
            {
                return ResourceManager.GetString("IDS_FatalErrorInAutoPost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The query auto-post was aborted by the worker. Last status: {0}
        /// </summary>
        internal static string IDS_FatalErrorInQueryAutoPost
        {
            get
            {
                return ResourceManager.GetString("IDS_FatalErrorInQueryAutoPost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The cache timeout must be at least 60 seconds.
        /// </summary>
        internal static string IDS_InvalidCacheTimeout
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidCacheTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The central site URL is required.
        /// </summary>
        internal static string IDS_InvalidCentralUrl
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidCentralUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User '{0}' has no valid licence on the central site.
        /// </summary>
        internal static string IDS_InvalidCentralUser
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidCentralUser", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid request status call: the SessionId element is missing.
        /// </summary>
        internal static string IDS_InvalidCheckRequestStatuscall
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidCheckRequestStatuscall", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A valid product and session id are required to delete ROI data.
        /// </summary>
        internal static string IDS_InvalidDeleteRoiDataParameters
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidDeleteRoiDataParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The chunk number must be 1 or more.
        /// </summary>
        internal static string IDS_InvalidF4Param_ChunkNumber
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_ChunkNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The chunk size must be 1 or more.
        /// </summary>
        internal static string IDS_InvalidF4Param_ChunkSize
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_ChunkSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The SAP field name is required.
        /// </summary>
        internal static string IDS_InvalidF4Param_FieldName
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_FieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The search parameters are not defined.
        /// </summary>
        internal static string IDS_InvalidF4Param_Null
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_Null", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The SAP user name is required in the SAP credentials.
        /// </summary>
        internal static string IDS_InvalidF4Param_SapCreds
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_SapCreds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The Windows user name and password are required in the Windows credentials.
        /// </summary>
        internal static string IDS_InvalidF4Param_WindowsCreds
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Param_WindowsCreds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid value help parameters:
        /// </summary>
        internal static string IDS_InvalidF4Params
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidF4Params", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A batch size of 1 or more, a valid product and a session id are required to get ROI data.
        /// </summary>
        internal static string IDS_InvalidGetRoiDataParameters
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidGetRoiDataParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid method '{0}'.
        /// </summary>
        internal static string IDS_InvalidMethod
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidMethod", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid namespace in the request.
        /// </summary>
        internal static string IDS_InvalidNamespace
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidNamespace", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid publish parameters:
        /// </summary>
        internal static string IDS_InvalidPublishParams
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidPublishParams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The record count cannot be negative.
        /// </summary>
        internal static string IDS_InvalidRecordCount
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidRecordCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The SAPCredentials element needs both SAPUser and SAPPassword.
        /// </summary>
        internal static string IDS_InvalidSapCredsElement
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidSapCredsElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid token in the request header.
        /// </summary>
        internal static string IDS_InvalidToken
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidToken", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User '{0}' is not an allowed identity on this server.
        /// </summary>
        internal static string IDS_InvalidUserIdentity
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidUserIdentity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The WindowsCredentials element needs both WindowsUserName and WindowsPassword.
        /// </summary>
        internal static string IDS_InvalidWindowsCredsElement
        {
            get
            {
                return ResourceManager.GetString("IDS_InvalidWindowsCredsElement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SAP credentials are required for this method.
        /// </summary>
        internal static string IDS_MissingSapCreds
        {
            get
            {
                return ResourceManager.GetString("IDS_MissingSapCreds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Windows credentials are required for integrated logon.
        /// </summary>
        internal static string IDS_MissingWindowsCreds
        {
            get
            {
                return ResourceManager.GetString("IDS_MissingWindowsCreds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The queue credentials are not set in the server database.
        /// </summary>
        internal static string IDS_NoUserCredsInDB
        {
            get
            {
                return ResourceManager.GetString("IDS_NoUserCredsInDB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Service '{0}' does not exist.
        /// </summary>
        internal static string IDS_NonExistingService
        {
            get
            {
                return ResourceManager.GetString("IDS_NonExistingService", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The publish parameters are not defined.
        /// </summary>
        internal static string IDS_NullPublishParameter
        {
            get
            {
                return ResourceManager.GetString("IDS_NullPublishParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to - The script stream is required.
        /// </summary>
        internal static string IDS_NullScriptStream
        {
            get
            {
                return ResourceManager.GetString("IDS_NullScriptStream", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pending callbacks are being sent; try again later.
        /// </summary>
        internal static string IDS_PendingCallbackJobs
        {
            get
            {
                return ResourceManager.GetString("IDS_PendingCallbackJobs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User '{0}' is not authenticated.
        /// </summary>
        internal static string IDS_UnAuthenticatedUser
        {
            get
            {
                return ResourceManager.GetString("IDS_UnAuthenticatedUser", resourceCulture);
            }
        }
    }
}
