/*
 * Lists three server states, OK, Error and Pending, numbered 0, 1 and 2, so a defaulted
 * StatusCodes reads as OK.
 */
using System;
using System.Runtime.Serialization;

#region Server And Service

namespace BrineRio.Common
{
    /// <summary>
    /// Server status
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public enum StatusCodes
    {
        /// <summary>
        /// [EnumMember] sends the member name on the wire, so renaming one changes what both ends
        /// expect.
        /// </summary>
        [EnumMember]
        OK,

        [EnumMember]
        Error,

        [EnumMember]
        Pending
    } ;

    #endregion Server And Service
}
