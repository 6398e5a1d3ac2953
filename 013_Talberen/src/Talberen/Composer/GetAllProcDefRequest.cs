/*
 * Holds a request for process definitions: authType, domain, user and pw, plus list, site and
 * appUrl strings, each a data member serialized under its own field name.
 */
using Talberen.Composer;

namespace Talberen.Composer
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GetAllProcDefRequest
    {
        [DataMember]
        public string authType;

        [DataMember]
        public string domain;

        [DataMember]
        public string user;

        [DataMember]
        public string pw;

        [DataMember]
        public string list;

        [DataMember]
        public string site;

        [DataMember]
        public string appUrl;
    }
}
