/*
 * Data-contract payload naming a form and a name template, together with site, app URL and domain,
 * user and pw fields.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class DeleteNameTemplateData
    {
        [DataMember]
        public string formName;
        [DataMember]
        public string nameTemplate;
        [DataMember]
        public string site;
        [DataMember]
        public string appUrl;
        [DataMember]
        public string domain;
        [DataMember]
        public string user;
        [DataMember]
        public string pw;

    }
}
