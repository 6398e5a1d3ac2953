using System.Collections;
using Talberen.WSDLParsingEngine;

namespace WFDesigner
{
    /// <summary>
    /// A node of the element tree the form is built from: a field or a group of fields.
    /// </summary>
    public interface IInfoPathElement
    {
        IInfoPathElement Parent { get; }
        ArrayList Children { get; }
        string DataType { get; }
        string InfoPathFieldName { get; set; }
        string WebServiceFieldName { get; }
        bool Repeating { get; }
        string DefaultValue { get; }
        InfopathElementScope ElementScope { get; }
        bool Active { get; set; }
        void Visit(InfoPathElementVisitorContext theContext, IInfoPathElementVisitor v);
    }
}
