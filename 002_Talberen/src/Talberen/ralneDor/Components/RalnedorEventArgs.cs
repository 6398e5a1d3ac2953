/*
 * Three structs of string constants used as column or key names, and every constant's value is
 * spelled exactly like its own identifier. RalnedorEventOutTableColumn and
 * RalnedorEventOutTableColumn_QS are public and share several keys such as ReturnValue, Error,
 * Exception, SheetName and XLSheetName. RalnedorEventArgsColumn is internal to this assembly. None
 * of the structs has instance fields, so each serves only as a named group for its constants.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// Because these are const, their values are copied into each assembly that uses them when it
    /// is built, so changing a value means rebuilding those assemblies too.
    /// </summary>
    public struct RalnedorEventOutTableColumn
    {
        public const String LinkedShuttleFile = "LinkedShuttleFile";
        public const String SheetName = "SheetName";
        public const String SAPObject = "SAPObject";
        public const String ShuttleFileDescription = "ShuttleFileDescription";
        public const String ShuttleFileName = "ShuttleFileName";
        public const String ReturnValue = "ReturnValue";
        public const String Error = "Error";
        public const String TransactionPerJob = "TransactionPerJob";
        /// <summary>
        /// XL_CheckinAtEnd is a different key from XL_CheckIn in RalnedorEventArgsColumn, and the
        /// two strings do not match each other.
        /// </summary>
        public const String XL_CheckinAtEnd = "XL_CheckinAtEnd";
        public const String FeatureValue = "FeatureValue";
        public const String XLSheetName = "XLSheetName";
        public const String ExixstingTitle = "ExixstingTitle";
        public const String Exception = "Exception";
        public const String DataSourceName = "DataSourceName";
        public const String RecordingMode = "RecordingMode";
        //Query Specfic
        public const String QueryTemplatePath = "QueryTemplatePath";
        public const String UploadSourcePath = "UploadSourcePath";
        public const String LocalQueryPath = "LocalQueryPath";
        public const String RunReason = "RunReason";
        public const String IsMultiSheetFile = "IsMultiSheetFile";
        public const String PasswordProtectedSheet = "PasswordProtectedSheet";
        public const String IsDocumentUploadType = "IsDocumentUploadType";
    }

    /// <summary>
    /// ReturnValue, Error, Exception, SheetName and XLSheetName hold the same text as in
    /// RalnedorEventOutTableColumn, so a table read with either struct's names finds the same
    /// columns.
    /// </summary>
    public struct RalnedorEventOutTableColumn_QS
    {        
        public const String SheetName = "SheetName";        
        public const String QueryFileDescription = "QueryFileDescription";
        public const String QueryFileName = "QueryFileName";
        public const String ReturnValue = "ReturnValue";
        public const String Error = "Error";        
        public const String XLSheetName = "XLSheetName";
        public const String Exception = "Exception";
        public const String ResultWriterType = "ResultWriterType";
        public const String ResultWriterPath = "ResultWriterPath";        
        public const String InputFilesList = "InputFilesList";
        public const String TablesUsed = "TablesUsed";
        public const String ContinueSubmit = "ContinueSubmit";
        public const String IsPublishSupported = "IsPublishSupported";
        public const String LinkedQueryFile = "LinkedQueryFile";
        public const String IsTemplateRequired = "IsTemplateRequired";
    }

    /// <summary>
    /// Being internal, only code in this assembly can name these constants, though the same strings
    /// can still be written elsewhere as literals.
    /// </summary>
    internal struct RalnedorEventArgsColumn
    {
        public const String ExecuteAction = "ExecuteAction";
        public const String SapSystemName = "SapSystemName";
        public const String SapClient = "SapClient";
        public const String XL_Version = "XL_Version";
        public const String XL_Application = "XL_Application";
        public const String XL_WorkBook = "XL_WorkBook";
        public const String XL_CheckIn = "XL_CheckIn";
        public const String XL_CheckedOut = "XL_CheckedOut";
        public const String XL_CallingCultureInfo = "XL_CallingCultureInfo";
        public const String FeatureKey = "FeatureKey";
        public const String CanRunOnProduction = "CanRunOnProduction";
        public const String RunError = "RunError";
        public const String ValidateRun = "ValidateRun";
        public const String IsScheduleRun = "IsScheduleRun";


    }
}
