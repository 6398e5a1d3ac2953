/*
 * Defines data contracts for passing values across a serialization boundary: a status update with
 * a close flag, an error's message and stack trace, and a recording outcome with error number,
 * short and detailed text, an integer result and a DataTable. Each property only reads and writes
 * its backing field, so the classes carry no checks or logic.
 */
namespace Talberen.GuiScriptingInterface
{
    using System.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class UpdateStatusMessage
    {
        private string message;

        //
        // 摘要:
        //     update status message
        [DataMember]
        public string Message
        {
            get => message;
            set => message = value;
        }

        private bool close;

        //
        // 摘要:
        //     close or not close
        [DataMember]
        public bool Close
        {
            get => close;
            set => close = value;
        }
    }

    /// <summary>
    /// Holds an error only as two strings, so the receiver needs no exception type to read it.
    /// </summary>
    [DataContract]
    public class ShuttleException
    {
        private string message;

        //
        // 摘要:
        //     error Message
        [DataMember]
        public string Message
        {
            get => message;
            set => message = value;
        }

        private string stackTrace;

        //
        // 摘要:
        //     Error Stack Trace
        [DataMember]
        public string StackTrace
        {
            get => stackTrace;
            set => stackTrace = value;
        }
    }

    /// <summary>
    /// Nothing ties ErrNum, Result and the descriptions together; an unset member keeps its
    /// default, 0 or null, and is sent that way.
    /// </summary>
    [DataContract]
    public class RecordingResult
    {
        // error number
        private short sErrNum;

        [DataMember]
        public short ErrNum
        {
            get => sErrNum;
            set => sErrNum = value;
        }

        //
        // 摘要:
        //     short error message
        private string sShortErrDesc;

        //
        // 摘要:
        //     short error message
        [DataMember]
        public string ShortErrDesc
        {
            get => sShortErrDesc;
            set => sShortErrDesc = value;
        }

        // detail dialogDescr
        private string sDetailErrDesc;

        [DataMember]
        public string DetailErrDesc
        {
            get => sDetailErrDesc;
            set => sDetailErrDesc = value;
        }

        private int sResult;

        [DataMember]
        public int Result
        {
            get => sResult;
            set => sResult = value;
        }

        /// <summary>
        /// A DataTable with no TableName cannot be serialized, so the sender must name any table it
        /// sets here.
        /// </summary>
        private DataTable sIProperties;

        [DataMember]
        public DataTable RecordTable
        {
            get => sIProperties;
            set => sIProperties = value;
        }
    }
}
