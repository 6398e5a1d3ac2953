namespace Talberen.WSDLParsingEngine
{
    // "InfopathElementScope" is enum that specifies very primary category of infopath element
    public enum InfopathElementScope
    {
        /// <summary>
        /// Each field belongs to exactly one scope; NonServiceField has no service binding.
        /// </summary>
        Input,
        Output,
        Fault,
        InputSOAPHeader,
        OutputSOAPHeader,
        NonServiceField
    }
}
