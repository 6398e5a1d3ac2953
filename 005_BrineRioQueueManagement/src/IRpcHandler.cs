/*
 * Contract for a request-reply call whose reply comes back as T.
 */
namespace BrineRio.QueueManagement
{
    public interface IRpcHandler
    {
        T Call<T>(string correlationId, object data) where T : class;
    }
}
