// Stand-in for the ERPConnect library (SAP RFC client): the error of a failed logon or call.
using System;

namespace ERPConnect
{
    /// <summary>
    /// A logon, communication or call error. ABAPException holds the name of the ABAP exception
    /// a function module raised, and is empty for other errors.
    /// </summary>
    public class ERPException : Exception
    {
        public ERPException(string message)
            : this(message, string.Empty)
        {
        }

        public ERPException(string message, string abapException)
            : base(message)
        {
            this.ABAPException = abapException ?? string.Empty;
        }

        public string ABAPException { get; private set; }
    }
}
