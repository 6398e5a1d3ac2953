/*
 * Data-contract request holding one string, wsdlURL.
 */
using System.Runtime.Serialization;

namespace Talberen.Composer
{
    [DataContract]
    public class GetWebServiceRequest
    {

        [DataMember]
        public string wsdlURL { get; set; }


    }
}
