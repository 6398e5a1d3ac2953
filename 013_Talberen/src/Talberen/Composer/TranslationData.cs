/*
 * Holds translation data: the bing_clientid and bing_secretcode strings, from, toCode and toName,
 * a content array of strings, and xmlTranslations as a single string, each a data member under its
 * own field name.
 */
namespace Talberen.Composer {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class TranslationData {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string bing_clientid;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string bing_secretcode;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string from;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string toCode;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string toName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] content;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string xmlTranslations;
    }
}
