/*
 * Holds a request to publish a field pack: site, domain, user and pw, the pack's id, name,
 * description and author, int major and minor version numbers, content and dataConnections
 * strings, a newMajorVersion flag, an int scope, a comment, and betaname and betaemail.
 */
using System.Runtime.Serialization;
namespace Talberen.Composer
{
    public class PublishFieldPackRequest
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
        public string id;
        [DataMember]
        public string name;
        [DataMember]
        public int majorVersion;
        [DataMember]
        public int minorVersion;
        [DataMember]
        public string description;
        [DataMember]
        public string author;
        [DataMember]
        public string content;
        [DataMember]
        public string dataConnections;
        [DataMember]
        public bool newMajorVersion;
        [DataMember]
        public int scope;
        [DataMember]
        public string comment;
        [DataMember]
        public string betaname;
        [DataMember]
        public string betaemail;
    }
}
