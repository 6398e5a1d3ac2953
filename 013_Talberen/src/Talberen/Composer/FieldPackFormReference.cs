/*
 * Data-contract link to a form by site GUID, form name and version.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class FieldPackFormReference
    {
        [DataMember]
        public string siteGUID { get; set; }
        [DataMember]
        public string formName { get; set; }
        [DataMember]
        public int version { get; set; }
    }
}
