namespace Talberen.WSDLParsingEngine
{
    /// <summary>
    /// This class holds details on WSDL operations
    /// </summary>
    public class WSDLOperation
    {
        /// <summary>
        /// Fields start empty rather than null, so an unset operation reads back as empty strings.
        /// </summary>
        private string strOperationName = string.Empty;
        private string strOperationInput = string.Empty;
        private string strOperationOutput = string.Empty;

        public WSDLOperation()
        {  }

        /// <summary>
        /// Gets or Sets the operation name
        /// </summary>
        public string OperationName
        {
            get { return strOperationName; }
            set { strOperationName = value; }
        }

        /// <summary>
        /// Gets or Sets the operation input
        /// </summary>
        public string OperationInput
        {
            get { return strOperationInput; }
            // Any value is stored as given, with no check; assigning null makes the getter return
            // null.
            set { strOperationInput = value; }
        }

        /// <summary>
        /// Gets or Sets the operation output
        /// </summary>
        public string OperationOutput
        {
            get { return strOperationOutput; }
            set { strOperationOutput = value; }
        }
    }
}
