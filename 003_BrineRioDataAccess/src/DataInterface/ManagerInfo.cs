/*
 * Stores one key/value setting row with an int Id. The hash joins type name, Id and InfoKey, so a
 * null InfoKey throws.
 */
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class ManagerInfo : DomainObject<int>, IHasAssignedId<int>
    {
        public virtual string InfoKey { get; set; }

        public virtual string Value { get; set; }

        public override int GetHashCode()
        {
            return (GetType().FullName + "|" +
                   Id.GetHashCode() + "|" +
                   InfoKey.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<int> Members

        /// <summary>
        /// Sets the protected Id; no value is rejected here.
        /// </summary>
        public virtual void SetAssignedIdTo(int assignedId)
        {
            Id = assignedId;
        }

        #endregion
    }
}
