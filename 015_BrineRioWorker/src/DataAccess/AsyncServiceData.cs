namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Represents class for storing async service params.
    /// </summary>
    class AsyncServiceData
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public AsyncServiceData()
        { }

        /// <summary>
        /// AsyncServiceData Constructor
        /// </summary>
        /// <param name="id"></param>
        public AsyncServiceData(string id)
        {
            // The correlation id is the primary key, so saving twice under one id replaces the
            // stored response.
            Id = id;
        }

        /// <summary>
        /// Correlation id
        /// </summary>
        public virtual string Id { get; protected set; }

        /// <summary>
        /// Response of async service call
        /// </summary>
        public virtual string Response { get; set; }

        /// <summary>
        /// Product id 
        /// </summary>
        public virtual int ProductId { get; set; }

        /// <summary>
        /// Overriding hashcode method
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Depends on Id being non-null, as with the other entities here.
            return Id.GetHashCode();
        }
    }
}
