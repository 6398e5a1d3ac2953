/*
 * Names one service status by an int Id; only the type name and Id feed its hash.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class ServiceStatus : DomainObject<int>
    {
        public virtual String Status { get; set; }

        public override int GetHashCode()
        {
            return (this.GetType().FullName + "|" + Id.GetHashCode()).GetHashCode();
        }
    }
}
