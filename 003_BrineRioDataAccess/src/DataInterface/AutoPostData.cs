/*
 * Holds the payload, status code, error text, callback URL and ROI text of one auto-post session.
 * Callers set its Id through SetAssignedIdTo, because the Id setter inherited from DomainObject is
 * protected.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class AutoPostData : DomainObject<int>, IHasAssignedId<int>
    {
        public virtual string SessionId { get; set; }
        public virtual byte[] DataSource { get; set; }
        public virtual string StatusCode { get; set; }
        public virtual string ErrorMessage { get; set; }
        public virtual string CallBackServiceUrl { get; set; }
        public virtual string ROIData { get; set; }
        public virtual int ProductType { get; set; }
        public virtual string CurrentStatus { get; set; }
        public virtual DateTime LastUpdatedDateTime { get; set; }
        
        /// <summary>
        /// Only the type name and Id feed the hash, so two unsaved objects that both have the
        /// default Id of 0 hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.GetType().FullName + "|" + Id.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<int> Members

        public virtual void SetAssignedIdTo(int assignedId)
        {
            Id = assignedId;
        }

        #endregion
    }
}
