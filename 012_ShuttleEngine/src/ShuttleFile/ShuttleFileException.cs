using System;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Reports a failure to open, save, record or run a script, optionally wrapping the
    /// underlying exception.
    /// </summary>
    public sealed class ShuttleFileException : ApplicationException
    {
        public ShuttleFileException(string pstrMessage)
            : base(pstrMessage)
        {
        }

        public ShuttleFileException(string pstrMessage, Exception innerException)
            : base(pstrMessage, innerException)
        {
        }
    }
}
