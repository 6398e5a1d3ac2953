namespace BrineRio.BusinessLogic.Common
{
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Fault data returned when execution of service results in error
    /// </summary>
    [DataContract(Namespace = "http://talberen.com/server/")]
    internal class ServerFault
    {
        /// <summary>
        /// Error message containing more details
        /// </summary>
        [DataMember]
        public string DetailedError { get; set; }

        /// <summary>
        /// WS Error Code
        /// </summary>
        [DataMember]
        public int ErrorCode { get; set; }
    }
}
