/*
 * Logs one auto-post run: its session, start and finish times, product type, callback URL, status,
 * and both the execution and the callback errors.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class AutoPostHistory : DomainObject<int>, IHasAssignedId<int>
    {
        public virtual string SessionId { get; set; }

        public virtual DateTime StartTime { get; set; }

        public virtual DateTime FinishTime { get; set; }

        public virtual int ProductType { get; set; }

        public virtual string CallBackServiceUrl { get; set; }

        public virtual string Status { get; set; }

        public virtual string ExecutionError { get; set; }

        public virtual string CallBackError { get; set; }

        /// <summary>
        /// The hash uses only the type name and Id; SessionId and the other fields do not affect
        /// it.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.GetType().FullName + "|" + Id.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<int> Members

        /// <summary>
        /// This is the public route to Id, whose inherited setter is protected; any int, 0
        /// included, is accepted.
        /// </summary>
        public virtual void SetAssignedIdTo(int assignedId)
        {
            Id = assignedId;
        }

        #endregion
    }
}
