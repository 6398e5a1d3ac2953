/*
 * Turns a numeric error code into a localized detail message and keeps the last code reported
 * along with its short text. WriteError is the only writer, and the three read-only properties
 * return what it stored.
 */
using DalbeTia.ResourceFiles;

public class ErrorDescription
{
    /// <summary>
    /// The array index is the error number, so 0 maps to the success text and 24 to the last entry.
    /// Inserting or reordering entries changes the meaning of every code after that point.
    /// </summary>
    private string[] internalErrDesc = {
        MyResource.IDS_Successful,
        MyResource.IDS_ConnectionIsNotOpen,
        MyResource.IDS_RecorderFailed,
        MyResource.IDS_RunnerFailed,
        MyResource.IDS_UnknownError,
        MyResource.IDS_AuthorizationFailed,
        MyResource.IDS_Bdc_InvalidMode,
        MyResource.IDS_Bdc_InvalidTransaction,
        MyResource.IDS_Bdc_InvalidUpdate,
        MyResource.IDS_Bdc_SystemFailure,
        MyResource.IDS_ReadTable_DataBufferExceeded,
        MyResource.IDS_ReadTable_FieldNotValid,
        MyResource.IDS_ReadTable_NotAuthorized,
        MyResource.IDS_ReadTable_OptionNotValid,
        MyResource.IDS_ReadTable_TableNotAvailable,
        MyResource.IDS_ReadTable_TableWithoutData,
        MyResource.IDS_AbapCallTransaction_CallTransactionDenied,
        MyResource.IDS_AbapCallTransaction_TcodeInvalid,
        MyResource.IDS_TAM_UserAccessPassed,
        MyResource.IDS_TAM_UserAccessFailed,
        MyResource.IDS_TAM_UnknownError,
        MyResource.IDS_TAM_NotAvailable,
        MyResource.IDS_TAM_NotAuthorized,
        MyResource.IDS_TAM_LogWritten,
        MyResource.IDS_TAM_LogWriteFailed,
        };

    private short _errNum = 0; public short ErrNum { get { return _errNum; } }
    private string _shortErrDesc; public string ShortErrDesc { get { return _shortErrDesc; } }
    private string _detailErrDesc; public string DetailErrDesc { get { return _detailErrDesc; } }

    public void WriteError(short fErrNum, string fShortErr)
    {
        _errNum = fErrNum;
        _shortErrDesc = fShortErr;
        // A code outside 0 to 24 throws IndexOutOfRangeException here. By then the number and the
        // short text have already been replaced, while the detail keeps its earlier value.
        _detailErrDesc = internalErrDesc[fErrNum];
    }

    public ErrorDescription()
    {
    }

}
