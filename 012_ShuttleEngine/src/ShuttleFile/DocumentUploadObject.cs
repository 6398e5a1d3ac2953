using System;
using System.Collections.Generic;
using System.Linq;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Represents the mapped columns of document upload object
    /// </summary>
    [Serializable]
    public class DocumentUploadObject
    {
        /// <summary>
        /// Object Name
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// Document upload object is valid for the given list of tx codes.
        /// </summary>
        public List<string> TxCodes { get; set; }

        /// <summary>
        /// List of fields associated with the Object;
        /// </summary>
        public List<DocField> ObjectFields { get; set; }

        /// <summary>
        /// Clones the current Object.
        /// </summary>
        public DocumentUploadObject Clone()
        {
            // Copies the lists as well as the object. TxCodes gets a new list and each DocField is
            // cloned, so editing the copy's fields leaves the loaded rule objects unchanged.
            // Throws NullReferenceException if TxCodes or ObjectFields is null.
            return new DocumentUploadObject
            {
                ObjectName = ObjectName,
                TxCodes = TxCodes.ToList(),
                ObjectFields = ObjectFields.Select(x => (DocField)x.Clone()).ToList()
            };
        }
    }

    /// <summary>
    /// Represents the current document type fields.
    /// </summary>
    [Serializable]
    public class DocField:ICloneable
    {
        /// <summary>
        /// Field Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Field Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Field Padding Enabled.
        /// </summary>
        public bool PaddingEnabled { get; set; }

        /// <summary>
        /// Field Length.
        /// </summary>
        public int FieldLength { get; set; }

        /// <summary>
        /// Name of the mapped column.
        /// </summary>
        public string MappedColName { get; set; }

        /// <summary>
        /// Type of the mapping.
        /// </summary>
        public ShuttleEngine.CommandManager.EnuMappingType MappingType { get; set; }

        /// <summary>
        /// Calculated value of the column.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Free text of the column.
        /// </summary>
        public string FreeText { get; set; }

        /// <summary>
        /// Memberwise copy. The string members are shared, but strings are immutable, so setting
        /// Value or FreeText on the copy does not change the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
