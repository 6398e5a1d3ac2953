/*
 * Declares three DataContract types sharing one XML namespace: two user-and-password pairs, one
 * for SAP and one for Windows, and a value-with-description pair named F4HelpResult.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using BrineRio.Common;

namespace BrineRio
{
    /// <summary>
    /// Only the DataMember properties are serialized, and both sides must use the same contract
    /// namespace or the members will not be matched.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/server")]
    public class SAPCredentials
    {
        [DataMember]
        public string SAPUser { get; set; }
        [DataMember]
        public string SAPPassword { get; set; }
    }

    [DataContract(Namespace = "http://contracts.example/server")]
    public class WindowsCredentials
    {
        [DataMember]
        public string WindowsUserName { get; set; }
        [DataMember]
        public string WindowsPassword { get; set; }
    }

    [DataContract(Namespace = "http://contracts.example/server")]
    public class F4HelpResult
    {
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public string Description { get; set; }
    }
}
