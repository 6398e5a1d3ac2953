/*
 * Holds the state shared by InfoPath element nodes: parent link, data type, InfoPath and web
 * service field names, repeating flag, default value, scope and a child list. The tree is built
 * from the child side. InfoPathElementFieldImpl constructors add themselves to their parent's
 * Children, while this class only creates and exposes that list.
 */
using System.Collections;
using Talberen.WSDLParsingEngine;

namespace WFDesigner
{
    public class InfoPathElementCommon
    {
        private IInfoPathElement parent;
        private string dataType;
        private string infoPathField;
        private string webServiceField;
        private bool repeating;
        /// <summary>
        /// The constructor always overwrites this initializer, so a null theDefaultValue leaves
        /// DefaultValue null.
        /// </summary>
        private string defaultValue = string.Empty;
        /// <summary>
        /// Each node gets its own list, handed out directly through Children so that child
        /// constructors can append to it.
        /// </summary>
        private ArrayList children = new ArrayList();
        private InfopathElementScope objElementScope;

        public InfoPathElementCommon(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theDefaultValue, InfopathElementScope pobjElementScope)
        {
            parent = theParent;
            dataType = theDataType;
            infoPathField = theInfoPathField;
            webServiceField = theWebServiceField;
            repeating = theRepeating;
            defaultValue = theDefaultValue;
            objElementScope = pobjElementScope;
        }

        /// <summary>
        /// Parent, WebServiceFieldName and Repeating are fixed at construction; DataType,
        /// InfoPathFieldName, DefaultValue and ElementScope can be changed later.
        /// </summary>
        public IInfoPathElement Parent
        {
            get { return parent; }
        }

        public ArrayList Children
        {
            get { return children; }
        }

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        public string InfoPathFieldName
        {
            get { return infoPathField; }
            set { infoPathField = value; }
        }

        public string WebServiceFieldName
        {
            get { return webServiceField; }
        }

        public bool Repeating
        {
            get { return repeating; }
        }

        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public InfopathElementScope ElementScope
        {
            get { return objElementScope; }
            set { objElementScope = value; }
        }
    }
}
