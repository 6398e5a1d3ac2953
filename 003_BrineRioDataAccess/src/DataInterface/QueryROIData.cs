/*
 * Carries the figures of one query run for a session: query and output file names, SAP system,
 * user and client, record count, run time, reason, and the tables and fields used. The Id
 * inherited from DomainObject is marked XmlIgnore, so the XML form holds only the fourteen ordered
 * elements below. The Id is set separately through SetAssignedIdTo.
 */
using System;
using System.Xml.Serialization;
using BrineRio.DataAccess.Utils;

namespace BrineRio.DataAccess.DataInterface
{
    public class QueryRoiData : DomainObject<int>, IHasAssignedId<int>
    {
        /// <summary>
        /// Order values 0 to 13 fix the element sequence during XML serialization. Once any member
        /// has an Order, XmlSerializer requires one on every serialized member, so a new property
        /// needs its own unique Order.
        /// </summary>
        [XmlElementAttribute(Order = 0)]
        public virtual String QueryFileName { get; set; }

        [XmlElementAttribute(Order = 1)]
        public virtual DateTime DateTimeOfRun { get; set; }

        [XmlElementAttribute(Order = 2)]
        public virtual String SAPSystem { get; set; }

        [XmlElementAttribute(Order = 3)]
        public virtual String SAPUser { get; set; }

        [XmlElementAttribute(Order = 4)]
        public virtual String SAPClient { get; set; }

        [XmlElementAttribute(Order = 5)]
        public virtual Int32 NumberOfRecords { get; set; }
       
        [XmlElementAttribute(Order = 6)]
        public virtual String TalberenUserName { get; set; }

        [XmlElementAttribute(Order = 7)]
        public virtual String TimeToExecute { get; set; }

        [XmlElementAttribute(Order = 8)]
        public virtual String OutputFileName { get; set; }

        [XmlElementAttribute(Order = 9)]
        public virtual String ReasonForRun { get; set; }

        [XmlElementAttribute(Order = 10)]
        public virtual String TablesUsed { get; set; }

        [XmlElementAttribute(Order = 11)]
        public virtual String OutputFields { get; set; }

        [XmlElementAttribute(Order = 12)]
        public virtual String SelectionFields { get; set; }

        [XmlElementAttribute(Order = 13)]
        public virtual String SessionId { get; set; }

        /// <summary>
        /// A null QueryFileName throws NullReferenceException here.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (GetType().FullName + "|" +
                Id.GetHashCode() + "|" +
                QueryFileName.GetHashCode()).GetHashCode();
        }

        #region IHasAssignedId<int> Members

        public virtual void SetAssignedIdTo(int assignedId)
        {
            // The check screens out 0, which is the value IsTransient treats as having no
            // identifier.
            Check.Require(assignedId != 0, "assignedId may not be null or empty");
            Id = assignedId;
        }

        #endregion
    }
}
