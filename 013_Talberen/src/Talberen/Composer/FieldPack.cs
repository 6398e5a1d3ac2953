/*
 * Data-contract description of a versioned field pack. It holds identity and major/minor versions,
 * author, content, data connections, scope, comment and the forms that reference it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class FieldPack
    {
        [DataMember]
        public string guid { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public int majorVersion { get; set; }
        [DataMember]
        public int minorVersion { get; set; }
        [DataMember]
        public string description { get; set; }
        [DataMember]
        public string author { get; set; }
        [DataMember]
        public string content { get; set; }
        [DataMember]
        public string dataConnections { get; set; }
        [DataMember]
        public string creationDate { get; set; }
        [DataMember]
        public int scope { get; set; }
        [DataMember]
        public string comment { get; set; }
        [DataMember]
        public IList<FieldPackFormReference> references { get; set; }

        /// <summary>
        /// Joins only guid and majorVersion, so versions 1.0 and 1.3 of pack g share the id "g.1".
        /// </summary>
        public string getReferenceId() { return guid + "." + majorVersion; }
    }
}
