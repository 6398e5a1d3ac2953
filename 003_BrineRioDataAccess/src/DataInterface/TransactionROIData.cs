/*
 * Carries the figures of one transaction upload run for a session. These cover SAP system, user,
 * client and transaction code, records uploaded and run errors, manual and shuttle upload times,
 * time saved, recording mode and failure reason. Id is XmlIgnore in DomainObject, so the XML holds
 * seventeen ordered elements, and the Id is set only through SetAssignedIdTo.
 */
using System;
using System.Xml.Serialization;
using BrineRio.DataAccess.Utils;

namespace BrineRio.DataAccess.DataInterface
{
    public class TransactionRoiData : DomainObject<int>, IHasAssignedId<int>
    {
        /// <summary>
        /// Order runs from 0 to 16 with no gaps. Adding a field means appending it at 17, or
        /// renumbering the others, which changes the element sequence any reader of the XML sees.
        /// </summary>
        [XmlElementAttribute(Order = 0)]
        public virtual String TxRTitle { get; set; }

        [XmlElementAttribute(Order = 1)]
        public virtual String DataFile { get; set; }

        [XmlElementAttribute(Order = 2)]
        public virtual DateTime ActivityDateTime { get; set; }

        [XmlElementAttribute(Order = 3)]
        public virtual String SAPSystem { get; set; }

        [XmlElementAttribute(Order = 4)]
        public virtual String SAPUser { get; set; }

        [XmlElementAttribute(Order = 5)]
        public virtual String SAPClient { get; set; }

        [XmlElementAttribute(Order = 6)]
        public virtual Int32 RecordsUploaded { get; set; }

        [XmlElementAttribute(Order = 7)]
        public virtual Int32 RunErrors { get; set; }

        [XmlElementAttribute(Order = 8)]
        public virtual String ReasonForRun { get; set; }

        [XmlElementAttribute(Order = 9)]
        public virtual String ManualUploadTime { get; set; }

        [XmlElementAttribute(Order = 10)]
        public virtual String ShuttleUploadTime { get; set; }

        [XmlElementAttribute(Order = 11)]
        public virtual String TimeSaved { get; set; }

        [XmlElementAttribute(Order = 12)]
        public virtual String TotalTimeSaved { get; set; }

        [XmlElementAttribute(Order = 13)]
        public virtual String RecordingMode { get; set; }

        [XmlElementAttribute(Order = 14)]
        public virtual String SAPTCode { get; set; }

        [XmlElementAttribute(Order = 15)]
        public virtual String RunFailReason { get; set; }

        [XmlElementAttribute(Order = 16)]
        public virtual String SessionId { get; set; }

        public override int GetHashCode()
        {
            // ActivityDateTime is a value type, so unlike the other records this hash never throws
            // on a missing field. Unsaved records with the same activity time hash alike.
            return 
                (GetType().FullName + "|" + 
                Id.GetHashCode() + "|" + 
                ActivityDateTime.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<int> Members

        public virtual void SetAssignedIdTo(int assignedId)
        {
            // The check screens out 0, the value IsTransient reads as unassigned.
            Check.Require(assignedId != 0, "assignedId may not be null or empty");
            Id = assignedId;
        }

        #endregion
    }
}
