namespace BrineRio
{
    /// <summary>
    /// Product of a published service. The values are the ids of the ServiceType table
    /// (1 TRANSACTION, 2 QUERY); UNKNOWN is no product.
    /// </summary>
    public enum ProductEnum
    {
        UNKNOWN = 0,
        TRANSACTION = 1,
        QUERY = 2
    }

    /// <summary>
    /// Ids of the ServiceStatus table.
    /// </summary>
    internal enum ServiceStatusEnum
    {
        Active = 1,
        Deleted = 2
    }

    /// <summary>
    /// Status texts written to the history tables of asynchronous and auto-post requests.
    /// </summary>
    internal enum AsyncHistoryStatus
    {
        RequestPending,
        RequestCompleted,
        CheckStatusPending,
        CheckStatusCompleted,
        CallbackRetried
    }
}

namespace BrineRio.BusinessLogic.Common
{
    /// <summary>
    /// ServerFault.ErrorCode values of the caller checks and the auto-post calls.
    /// </summary>
    internal enum ErrorCodes
    {
        InternalServerError = 1,
        ANONYMOUS_CALL,
        UNAUTHENTICATED,
        NOT_AN_ALLOWED_IDENTITY,
        AutoPostLock
    }

    /// <summary>
    /// ServerFault.ErrorCode values of the query service.
    /// </summary>
    internal enum ServerErrorCodeEnum
    {
        WIS_GenericErrorCode = 100
    }
}
