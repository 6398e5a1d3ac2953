/*
 * Data-contract request carrying a site, domain, user and pw fields, and an app URL.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class GetSolutionsListDataRequest
    {
        [DataMember]
        public string site;
        [DataMember]
        public string domain;
        [DataMember]
        public string user;
        [DataMember]
        public string pw;
        [DataMember]
        public string appUrl;
    }
}
