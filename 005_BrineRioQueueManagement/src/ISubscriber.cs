/*
 * Contract for a queue consumer that raises RequestReceived for each message and acknowledges it
 * later by correlation id.
 */
namespace BrineRio.QueueManagement
{
    public interface ISubscriber
    {
        event RequestReceivedDelegate RequestReceived;
        void Initialize();
        void SendAck(string correlationId);
        void CheckSubscription();
        void UnSubscribe();
    }

    public delegate void RequestReceivedDelegate(params object[] paramList);

}
