/*
 * Data-contract request parameters: a domain, user and password plus a search string.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class GetADGroupsParameters
    {
        [DataMember]
        public string domain;
        [DataMember]
        public string user;
        [DataMember]
        public string password;
        [DataMember]
        public string searchString;
    }
}
