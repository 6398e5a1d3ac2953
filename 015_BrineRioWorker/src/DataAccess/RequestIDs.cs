namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Stores processed correlation ids
    /// </summary>
    class RequestIDs
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public RequestIDs()
        {}

        /// <summary>
        /// Constructor for RequestIDs
        /// </summary>
        /// <param name="id"></param>
        public RequestIDs(string id)
        {
            // A row here marks a correlation id as already handled by some worker; only its
            // existence matters.
            Id = id;
        }

        /// <summary>
        /// Correlation id
        /// </summary>
        public virtual string Id { get; protected set; }

        /// <summary>
        /// Overriding hashcode method
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Id must be set, because an instance made with the empty constructor throws here.
            return Id.GetHashCode();
        }
    }
}
