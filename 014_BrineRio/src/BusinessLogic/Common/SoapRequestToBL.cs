namespace BrineRio.BusinessLogic.Common
{
    using BrineRio.Common;
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Carries one parsed SOAP call through the business layer. Request validation fills
    /// ServiceMethod and ResponseElement, and under SSO UserName may be replaced with the
    /// domain-qualified Windows name.
    /// </summary>
    internal class SoapRequestToBL
    {
        /// <summary>
        /// Request Id
        /// </summary>
        public string RequestId { get; set; }
        /// <summary>
        /// Service Name
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// Windows User Name
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Request Document
        /// </summary>
        public XDocument RequestDocument { get; set; }
        /// <summary>
        /// Request Type
        /// </summary>
        public ProductEnum ServiceType { get; set; }
        /// <summary>
        /// Response to be generated
        /// </summary>
        public string ResponseElement { get; set; }
        /// <summary>
        /// Service method being called
        /// </summary>
        public ServiceMethod ServiceMethod { get; set; }
    }
    
    /// <summary>
    /// Object to hold Business Logic response
    /// </summary>
    internal class XmlServicesResponse
    {
        /// <summary>
        /// Response XML
        /// </summary>
        public string XmlDatasource { get; set; }

        /// <summary>
        /// Engine Elapse Time
        /// </summary>
        public long EngineElapsedTime { get; set; }
    }
}
