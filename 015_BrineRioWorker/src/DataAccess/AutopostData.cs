using System;

namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Class to store autopost response data in db.
    /// </summary>
    class AutopostData
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public AutopostData()
        { }

        /// <summary>
        /// Autopost response data
        /// </summary>
        /// <param name="id"></param>
        public AutopostData(string id)
        {
            // The id is the message correlation id and the primary key, so saving again under the
            // same id overwrites the earlier row.
            Id = id;
        }

        /// <summary>
        /// Correlation id
        /// </summary>
        public virtual string Id { get; protected set; }

        /// <summary>
        /// Data Source
        /// </summary>
        public virtual Byte[] DataSource { get; set; }

        /// <summary>
        /// Error Message
        /// </summary>
        public virtual string ErrorMessage { get; set; }

        /// <summary>
        /// ROI Data
        /// </summary>
        public virtual string ROIData { get; set; }

        /// <summary>
        /// Overriding hashcode method
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes only by Id, so the constructor must be given a non-null id before the object
            // is put in a set or the session.
            return Id.GetHashCode();
        }
    }
}
