/*
 * Defines two classes whose readonly fields hold column-name strings, one set for authorization
 * fields and one for query run (ROI) records. Each constructor gives every field a string equal to
 * the field's own name. A caller creates an instance and reads, for example, FieldName to get
 * "FieldName" instead of repeating the literal. The names in AuthorizationFieldColumns equal the
 * property names of QueryAuthorizationField, and those in QueryRoiColumns equal the property names
 * of QueryRoiDetails.
 */
namespace BrineRio.Common
{
    // Authorization Field Columns
    public class AuthorizationFieldColumns
    {
        public readonly string AuthorizationText;
        public readonly string FieldName;

        public readonly string FieldText;

        public readonly string ObjectName;

        public readonly string TableName;

        /// <summary>
        /// The fields are readonly, so this constructor is the only place they can be set and every
        /// instance carries the same values.
        /// </summary>
        public AuthorizationFieldColumns()
        {
            AuthorizationText = "AuthorizationText";
            FieldName = "FieldName";
            FieldText = "FieldText";
            ObjectName = "ObjectName";
            TableName = "TableName";
        }
    }

    // Query Roi Columns
    public class QueryRoiColumns
    {
        public readonly string QueryFileName;

        public readonly string DateTimeOfRun;

        public readonly string SAPSystem;

        public readonly string SAPClient;

        public readonly string SAPUser;

        public readonly string NumberOfRecords;

        public readonly string TimeToExecute;

        public readonly string OutputFileName;

        public readonly string ReasonForRun;

        public readonly string TablesUsed;

        public readonly string TalberenUserName;

        public readonly string OutputFields;

        public readonly string SelectionFields;

        public readonly string UnattendedLogMessage;

        public readonly string TimeOfOccurence;

        public QueryRoiColumns()
        {
            QueryFileName = "QueryFileName";
            DateTimeOfRun = "DateTimeOfRun";
            SAPSystem = "SAPSystem";
            SAPClient = "SAPClient";
            SAPUser = "SAPUser";
            NumberOfRecords = "NumberOfRecords";
            TimeToExecute = "TimeToExecute";

            // Roi Data columns
            OutputFileName = "OutputFileName";
            ReasonForRun = "ReasonForRun";
            TablesUsed = "TablesUsed";
            TalberenUserName = "TalberenUserName";
            OutputFields = "OutputFields";
            SelectionFields = "SelectionFields";
            UnattendedLogMessage = "UnattendedLogMessage";
            TimeOfOccurence = "TimeOfOccurence";
        }
    }
}
