using System;
using System.Xml.Serialization;
using BrineRio.DataAccess.Utils;

namespace BrineRio.DataAccess.DataInterface
{
    /// <summary>
    /// A base class for DataInterface classes that are identified using the Id property.
    /// </summary>
    /// <typeparam name="TId">The IdType</typeparam>
    public class DomainObject<TId>
    {
        /// <summary>
        /// Starts at the default for TId, so a new object reports itself as transient.
        /// </summary>
        private TId id = default(TId);

        [XmlIgnore]
        public virtual TId Id
        {
            get { return id; }
            protected set { id = value; }
        }

        /// <summary>
        /// Tells whether the object has no identifier assigned yet.
        /// </summary>
        /// <returns>If it is transient or not</returns>
        public virtual bool IsTransient()
        {
            if ((Id != null) && (!Id.Equals(default(TId))))
            {
                return Id.Equals(default(TId));
            }

            return true;
        }

        /// <summary>
        /// Compares this object to the supplied <paramref name="compareTo"/> by their hash codes.
        /// </summary>
        /// <param name="compareTo">The object to compare (this) to</param>
        /// <returns>
        ///     <code>True</code> if both hash codes are equal,
        ///     otherwise <code>False</code>.
        /// </returns>
        private bool HasSameBusinessSignatureAs(DomainObject<TId> compareTo)
        {
            Check.Require(compareTo != null, "compareTo may not be null");

            // Equal hash codes count as a match here, so two different objects whose hashes
            // collide also match.
            return GetHashCode().Equals(compareTo.GetHashCode());
        }

        // Both must have a non-default ID and the IDs must be equal
        private bool HasSameNonDefaultIdAs(DomainObject<TId> compareTo)
        {
            Check.Require(compareTo != null, "compareTo may not be null");

            // True only when both ids are non-null, non-default and equal; two new objects with id
            // 0 never match.
            return (Id != null && !Id.Equals(default(TId)) && compareTo.Id != null && !compareTo.Id.Equals(default(TId))) &&
                   (Id.Equals(compareTo.Id));
        }

    }
}
