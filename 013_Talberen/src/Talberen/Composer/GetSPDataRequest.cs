/*
 * Holds a request for list data: site, domain, user and pw, plus spList, appUrl, taskSite and
 * statusSite strings, each a data member under its own name.
 */
namespace Talberen.Composer
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GetSPDataRequest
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
        public string spList;

        [DataMember]
        public string appUrl;

        [DataMember]
        public string taskSite;

        [DataMember]
        public string statusSite;
    }

}
