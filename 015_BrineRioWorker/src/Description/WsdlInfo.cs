namespace BrineRio.Worker.Description
{
    /// <summary>
    /// A service to be published: what the WSDL generator (ServiceDescription) is given, and what it
    /// hands back through the same object.
    /// </summary>
    class WsdlInfo
    {
        public string ServiceName { get; set; }

        /// <summary>
        /// The script. CreateTransactionWsdl replaces it with the script whose fields carry the
        /// names the WSDL gives them, the one the service runs.
        /// </summary>
        public byte[] ScriptBlob { get; set; }

        /// <summary>
        /// Whether the service also gets the async methods (RunAsync, RunWithSAPCredsAsync and
        /// GetRequestStatus).
        /// </summary>
        public bool IsGenerateAsyncMethods { get; set; }

        /// <summary>
        /// The server logs on to SAP as the caller's Windows user; unless IsCertSSO, the caller's
        /// request carries the Windows credentials.
        /// </summary>
        public bool IsIntegratedLogon { get; set; }

        public bool IsCertSSO { get; set; }

        /// <summary>
        /// Set by CreateTransactionWsdl: the script runs through SAP GUI scripting.
        /// </summary>
        public bool IsGuiEnabled { get; set; }
    }
}
