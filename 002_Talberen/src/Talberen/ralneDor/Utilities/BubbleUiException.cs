using System;

namespace Talberen.ralneDor.Utilities
{
    /// <summary>
    /// An error whose message is meant to reach the user interface. Each layer wraps the error it
    /// caught with the same message, so the text shown is the one first raised.
    /// </summary>
    public class BubbleUiException : ApplicationException
    {
        public BubbleUiException(string message)
            : base(message)
        {
        }

        public BubbleUiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
