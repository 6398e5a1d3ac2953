/*
 * Records one asynchronous request run for a session: start and finish times, product type, final
 * status and any execution error.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class AsyncRequestHistory : DomainObject<int>
    {
        public virtual string SessionId { get; set; }

        public virtual DateTime StartTime { get; set; }

        public virtual DateTime FinishTime { get; set; }

        public virtual int ProductType { get; set; }

        public virtual string Status { get; set; }

        public virtual string ExecutionError { get; set; }

        /// <summary>
        /// Both Id and SessionId feed the hash through one joined string, so a null SessionId
        /// throws NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                (GetType().FullName + "|" +
                Id.GetHashCode() + "|" +
                SessionId.GetHashCode()).GetHashCode();
        }
    }
}
