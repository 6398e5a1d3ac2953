/*
 * Data-contract request with site, account fields and app URL. Its guid and majorVersion match the
 * two parts of FieldPack.getReferenceId, and it adds betaname and betaemail.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class GetFieldPackRequest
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
        [DataMember]
        public string guid;
        [DataMember]
        public int majorVersion;
        [DataMember]
        public string betaname;
        [DataMember]
        public string betaemail;
    }
}
