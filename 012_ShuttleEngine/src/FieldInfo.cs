/*
 * Describes one field: its name, a data type picked from a text label, and optionally its allowed
 * values stored as an XML string of a DataTable with its schema.
 */
using System;
using System.Data;
using System.IO;

namespace ShuttleEngine
{
    /// <summary>
    /// Class which Holds the field information
    /// </summary>
    public class FieldInfo
    {
        private string _name;
        private FieldDataType _fieldDataType = FieldDataType.String;
        private string _xmlListOfValues;

        /// <summary>
        /// Takes a name only; the type stays String and no value list is set.
        /// </summary>
        internal FieldInfo(string pstrName)
        {
            _name = pstrName;
        }

        internal FieldInfo(string pstrName, string pstrDataType, DataTable pdtListofValues)
        {
            
            _name = pstrName;

            if (!string.IsNullOrEmpty(pstrDataType))
            {
                // Matching ignores case: 'Date' and 'DATE' both give Date, while 'int' or any
                // other label falls back to String.
                switch (pstrDataType.ToLowerInvariant())
                {
                    case "bytearray":
                        _fieldDataType = FieldDataType.ByteArray;
                        break;
                    case "date":
                        _fieldDataType = FieldDataType.Date;
                        break;
                    default:
                        _fieldDataType = FieldDataType.String;
                        break;
                }
            }
            else
            {
                _fieldDataType = FieldDataType.String;
            }

            // A table with no rows is treated like null, so XmlListofValues stays null.
            if (pdtListofValues != null && pdtListofValues.Rows.Count > 0)
            {
                using (StringWriter writer = new StringWriter())
                {

                    // Writing the schema along with the rows lets a reader rebuild the column
                    // types, not just the values.
                    pdtListofValues.WriteXml(writer, XmlWriteMode.WriteSchema);
                    _xmlListOfValues = writer.ToString();
                }
            }
        }

        /// <summary>
        /// Name of the field
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Data type of the field
        /// </summary>
        public FieldDataType FieldDataType
        {
            get { return _fieldDataType; }
        }

        public string XmlListofValues
        {
            get { return _xmlListOfValues; }
        }
    }
}
