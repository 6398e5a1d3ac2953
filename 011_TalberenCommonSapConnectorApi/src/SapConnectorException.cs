/*
 * Carries a user-facing message for connector failures, optionally with an inner exception;
 * SapConnector rethrows open and validation failures in it, keeping only the message.
 */
using System;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// To handle SapConnector related exceptions
    /// </summary>
    public class SapConnectorException : ApplicationException
    {
        public SapConnectorException(string pstrUserMessage)
            : base(pstrUserMessage)
        {
        }

        public SapConnectorException(
            string pstrUserMessage,
            Exception innerException)
            : base(pstrUserMessage, innerException)
        {
        }
    }
}
