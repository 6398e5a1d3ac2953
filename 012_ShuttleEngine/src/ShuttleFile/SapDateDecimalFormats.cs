using System;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Date and decimal formats of a SAP user.
    /// </summary>
    [Serializable]
    public struct SapDateDecimalFormats
    {
        public string StrdateFormat { get; set; }

        /// <summary>
        /// Arrays are reference types, so a copy of this struct shares the same array instance.
        /// </summary>
        public string[] StrdecimalFormat { get; set; }
    }

    /// <summary>
    /// SAP system, client and user of a logon.
    /// </summary>
    public struct SystemUserDetails
    {
        public string SapSystemName { get; set; }

        public string ClientNo { get; set; }

        public string UserName { get; set; }
    }
}
