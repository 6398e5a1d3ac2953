/*
 * Contract for sending a correlation-tagged object to a queue.
 */
namespace BrineRio.QueueManagement
{
    public interface IPublisher
    {
        void PublishRequest(string correlationId, object data);
    }
}
