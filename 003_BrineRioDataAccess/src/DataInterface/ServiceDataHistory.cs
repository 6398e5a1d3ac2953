/*
 * Records one change to a service: its service id, name, URL, type and status, plus who made the
 * change and when. Its own int Id is separate from ServiceId, which is a string like ServiceData's
 * Id.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class ServiceDataHistory : DomainObject<int>
    {
        public virtual String ServiceId { get; set; }
        public virtual String ServiceName { get; set; }
        public virtual String ServiceUrl { get; set; }
        public virtual DateTime LastUpdatedTime { get; set; }
        public virtual String LastUpdatedUser { get; set; }
        public virtual ServiceType ServiceType { get; set; }
        public virtual ServiceStatus ServiceStatus { get; set; }

        public override int GetHashCode()
        {
            // A null ServiceId throws NullReferenceException here.
            return 
                (GetType().FullName + "|" + 
                Id.GetHashCode() + "|" + 
                ServiceId.GetHashCode()).GetHashCode();
        }
    }
}
