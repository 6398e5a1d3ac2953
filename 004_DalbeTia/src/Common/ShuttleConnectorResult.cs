/*
 * Lists result codes 0 to 26 that connector operations report. The prefixes group them into Bdc,
 * ReadTable, AbapCallTransaction and TAM cases.
 */
namespace DalbeTia.Common
{
    public enum ShuttleConnectorResult
    {
        Successful = 0,
        ConnectionIsNotOpen = 1,
        RecorderFailed = 2,
        RunnerFailed = 3,
        UnknownError = 4,
        AuthorizationFailed = 5,
        Bdc_InvalidMode = 6,
        Bdc_InvalidTransaction = 7,
        Bdc_InvalidUpdate = 8,
        Bdc_SystemFailure = 9,
        ReadTable_DataBufferExceeded = 10,
        ReadTable_FieldNotValid = 11,
        ReadTable_NotAuthorized = 12,
        ReadTable_OptionNotValid = 13,
        ReadTable_TableNotAvailable = 14,
        ReadTable_TableWithoutData = 15,
        AbapCallTransaction_CallTransactionDenied = 16,
        AbapCallTransaction_TcodeInvalid = 17,
        TAM_UserAccessPassed = 18,
        TAM_UserAccessFailed = 19,
        TAM_UnknownError = 20,
        TAM_NotAvailable = 21,
        TAM_NotAuthorized = 22,
        TAM_LogWritten = 23,
        TAM_LogWriteFailed = 24,
        FunctionModuleNotFound = 25,
        WAMAccessForceFullSessionEnd = 26,
        /// <summary>
        /// These two are aliases, so they equal Successful (0) and TAM_UserAccessFailed (19). A
        /// switch cannot list an alias and its target as separate cases.
        /// </summary>
        Success = Successful,
        UserAuthorizationFailure = TAM_UserAccessFailed
    }
}
