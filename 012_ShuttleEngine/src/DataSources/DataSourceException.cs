/*
 * Defines an assembly-internal ApplicationException for data source failures, built from a message
 * alone or a message plus the exception that caused it.
 */
using System;


namespace ShuttleEngine.DataSources
{
    internal sealed class DataSourceException : ApplicationException
    {

        public DataSourceException(
                string pstrMessage
            )
            : base(pstrMessage)
        {
        }

        /// <summary>
        /// Stores the causing exception as InnerException, so its message and stack trace stay
        /// reachable from this one.
        /// </summary>
        public DataSourceException(
                string pstrMessage,
                Exception innerException
            )
            : base(pstrMessage, innerException)
        {
           
        }

    }
}
