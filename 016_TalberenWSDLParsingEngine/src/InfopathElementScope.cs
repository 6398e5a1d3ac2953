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
        NonServiceField,
        // Used by the form builder (WFDesigner): the root group of a form, an element that is both
        // sent and returned, and one that only the output schema holds.
        Root,
        InputAndOutput,
        OutputSchemaOnly
    }
}
