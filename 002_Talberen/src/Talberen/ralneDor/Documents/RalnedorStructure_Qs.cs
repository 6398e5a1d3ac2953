using System.Collections.Generic;

namespace Talberen.ralneDor.Documents
{
    /// <summary>
    /// This is the query-script counterpart of RalnedorStructure. A default instance has all five
    /// document fields null.
    /// </summary>
    public struct RalnedorStructure_Qs
    {
        public QueryFileDoc QueryFileDoc;
        public QsInputFileDocs QsInputFileDocs;
        public QsTemplateDoc QsTemplateDoc;
        public QsDataDictionaryDoc QsDataDictionaryDoc;
        public QsDataFileDoc QsDataFileDoc;
    }

    public enum SAPSystemType
    {
        /// <summary>
        /// CRM is the zero value, so an unset SAPSystemType reads as CRM, not ERP.
        /// </summary>
        CRM = 0,
        ERP = 1
    }

    /// <summary>
    /// Data Dictionary generation type
    /// </summary>
    public enum DataDictionaryType
    {
        /// <summary>
        /// When the generation type is Tables
        /// </summary>
        Tables,
        /// <summary>
        /// When the generation type is Queries
        /// </summary>
        Queries,
        /// <summary>
        /// When the generation type is Logical Database(LDB)
        /// </summary>
        LDB,
        /// <summary>
        /// When the generation type is RS
        /// </summary>
        Reports
    }
}
