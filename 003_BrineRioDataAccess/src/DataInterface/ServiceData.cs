/*
 * Describes a published service: its URLs, script blob and version, WSDL, SAP connection fields,
 * cache settings, and linked ServiceType and ServiceStatus objects. Unlike the other records, its
 * Id is a string. An unassigned Id is therefore null, and IsTransient reports true until
 * SetAssignedIdTo gives it a value.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class ServiceData : DomainObject<string>, IHasAssignedId<string>
    {
        public virtual String ServiceName { get; set; }
        public virtual String ServiceDescription { get; set; }
        public virtual String ServiceUrl { get; set; }
        public virtual byte[] ScriptBlob { get; set; }
        public virtual String WSDL { get; set; }
        public virtual String CentralUrl { get; set; }
        public virtual String SapServer { get; set; }
        public virtual String SapClient { get; set; }
        public virtual String SapUser { get; set; }
        public virtual DateTime CreatedTime { get; set; }
        public virtual String CreatedUser { get; set; }
        public virtual String ScriptUrl { get; set; }
        public virtual String ScriptVersion { get; set; }
        public virtual Boolean GuiEnabled { get; set; }
        public virtual Boolean EnableCache { get; set; }
        public virtual Int32 CacheTimeout { get; set; }
        public virtual String SystemUsageLevel { get; set; }
        public virtual String FieldMappings { get; set; }
        public virtual ServiceType ServiceType { get; set; }
        public virtual ServiceStatus ServiceStatus { get; set; }

        /// <summary>
        /// Both Id and ServiceName feed the hash. Calling it while either one is null throws
        /// NullReferenceException, which includes any object not yet given an Id.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                (GetType().FullName + "|" + 
                Id.GetHashCode() + "|" + 
                ServiceName.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<string> Members

        /// <summary>
        /// Any string, including null or empty, is accepted.
        /// </summary>
        public virtual void SetAssignedIdTo(string assignedId)
        {
            Id = assignedId;
        }

        #endregion
    }
}
