using System;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Provides the exception handling for Shuttle Commands
    /// </summary>
    internal sealed class ShuttleCommandException : ApplicationException
    {
        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pstrMessage">Message</param>
        public ShuttleCommandException(string pstrMessage)
            : base(pstrMessage)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pstrMessage">Message</param>
        /// <param name="innerException">Inner Exception</param>
        public ShuttleCommandException(string pstrMessage, Exception innerException)
            : base(pstrMessage, innerException)
        {
        }
    }
}
