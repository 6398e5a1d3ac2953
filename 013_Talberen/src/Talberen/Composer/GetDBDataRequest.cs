/*
 * Holds a request for database data: type, authType, user, pw, server, database and table, all
 * strings.
 */
namespace Talberen.Composer {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// The class is a data contract, so only members marked DataMember are serialized, each under
    /// its own field name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GetDBDataRequest {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string type;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string authType;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string user;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string pw;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string server;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string database;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string table;
    }
}
