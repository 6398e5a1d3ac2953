/*
 * Stores the response, status, context data and product type of one asynchronous request, found by
 * its session id.
 */
namespace BrineRio.DataAccess.DataInterface
{
    public class AsyncRequestData : DomainObject<int>
    {
        public virtual string SessionId { get; set; }
        public virtual string ResponseData { get; set; }
        public virtual string Status { get; set; }
        public virtual int ProductType { get; set; }
        public virtual string ContextData { get; set; }

        /// <summary>
        /// The hash is taken over one joined string of type name, Id hash and SessionId hash; a
        /// null SessionId throws NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                (GetType().FullName + "|" + 
                Id.GetHashCode() + "|" + 
                SessionId.GetHashCode()).GetHashCode();
        }
    }
}
