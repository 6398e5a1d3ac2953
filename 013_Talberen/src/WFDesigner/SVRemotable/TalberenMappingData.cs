/*
 * Holds one field mapping as five values that the constructor sets together and only getters
 * expose, so an entry never changes after it is made. Because the class is Serializable, an entry,
 * and the collection that holds it, can be serialized along with its private fields.
 */
using System;

namespace SVRemotable
{
    /// <summary>
    /// Links one form field to the web-service field it is sent to or filled from.
    /// </summary>
    [Serializable]
    public class TalberenMappingData
    {
        private string dataType;
        private string infoPathField;
        private string webServiceField;
        private bool repeating;
        /// <summary>
        /// The element kind is kept as plain text; nothing here checks what it holds.
        /// </summary>
        private string elementType;

        public TalberenMappingData(string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theElementType)
        {
            dataType = theDataType;
            infoPathField = theInfoPathField;
            webServiceField = theWebServiceField;
            repeating = theRepeating;
            elementType = theElementType;
        }

        public string DataType
        {
            get { return dataType; }
        }

        public string InfoPathFieldName
        {
            get { return infoPathField; }
        }

        public string WebServiceFieldName
        {
            get { return webServiceField; }
        }

        public bool Repeating
        {
            get { return repeating; }
        }

        public string ElementType
        {
            get { return elementType; }
        }
    }
}
