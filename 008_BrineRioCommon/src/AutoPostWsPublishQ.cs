/*
 * PublishQParameters sends a script blob with a service name, product type and logon options for
 * publishing. PublishQResponse returns the generated WSDL, a modified script blob, a GUI flag and
 * field-mapping XML, or error text in ErrorMessage.
 */
using System;

namespace BrineRio.Common
{
    [Serializable]
    public class PublishQParameters
    {
        public string ProductType { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// The stream
        /// </summary>
        public byte[] ScriptBlob { get; set; }

        public bool IsGenerateAsyncMethods { get; set; }

        public bool IsIntegratedLogon { get; set; }

        public bool IsX509SSOLogon { get; set; }
    }

    [Serializable]
    public class PublishQResponse
    {
        public string GeneratedWsdl { get; set; }

        public byte[] ModifiedScriptBlob { get; set; }

        public bool IsGuiEnabled { get; set; }

        public string FieldsMappingXml { get; set; }

        public string ErrorMessage { get; set; }
    }
}
