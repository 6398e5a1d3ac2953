/*
 * Names one service type by an int Id; only the type name and Id feed its hash.
 */
using System;
using System.Xml.Serialization;

namespace BrineRio.DataAccess.DataInterface
{
    public class ServiceType : DomainObject<int>
    {
        public virtual String Type { get; set; }

        public override int GetHashCode()
        {
            return (this.GetType().FullName + "|" + Id.GetHashCode()).GetHashCode();
        }
    }
}
