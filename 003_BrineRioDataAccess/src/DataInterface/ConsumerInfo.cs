/*
 * Describes a worker consumer by name, together with its capability rows. Each WorkerCapabilities
 * row points back to its consumer through the ConsumerName string, not through an object
 * reference. ConsumerInfo does not derive from DomainObject, so its name serves as its identity
 * and is set through its own SetAssignedIdTo.
 */
using System.Collections.Generic;

namespace BrineRio.DataAccess.DataInterface
{
    /// <summary>
    /// Provies info about a service consumer.
    /// </summary>
    public class ConsumerInfo
    {
        /// <summary>
        /// The name of a consumer.
        /// </summary>
        public virtual string ConsumerName { get; set; }

        /// <summary>
        /// The capabilities of the consumer.
        /// </summary>
        public virtual ICollection<WorkerCapabilities> Capabilities { get; set; }

        /// <summary>
        /// A null ConsumerName throws NullReferenceException here.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetType().FullName + "|" +
                   ConsumerName.GetHashCode()).GetHashCode();
        }

        public virtual void SetAssignedIdTo(string assignedId)
        {
            ConsumerName = assignedId;
        }
    }

    public class WorkerCapabilities : DomainObject<int>, IHasAssignedId<int>
    {
        public virtual string ConsumerName { get; set; }

        public virtual string CapabilityType { get; set; }

        /// <summary>
        /// The hash joins type name, Id and CapabilityType; a null CapabilityType throws
        /// NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetType().FullName + "|" +
                                Id.GetHashCode() + "|" +
                                CapabilityType.GetHashCode()).GetHashCode();            
        }

        #region IHasAssignedId<int> Members

        public virtual void SetAssignedIdTo(int assignedId)
        {
            Id = assignedId;
        }

        #endregion
    }
}
