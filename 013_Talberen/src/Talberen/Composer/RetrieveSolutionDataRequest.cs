/*
 * Holds a request for solution data: site, domain, user and pw, the solutionName and the appUrl,
 * each a string data member serialized under its own field name.
 */
namespace Talberen.Composer {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class RetrieveSolutionDataRequest {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string site;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string domain;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string user;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string pw;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string solutionName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string appUrl;
    }
}
