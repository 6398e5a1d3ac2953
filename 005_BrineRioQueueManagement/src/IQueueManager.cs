/*
 * Contract for handing out publishers, subscribers and RPC handlers per QueueInfo, and for
 * managing cached broker connections.
 */
using System.Collections.Generic;

namespace BrineRio.QueueManagement
{
    public interface IQueueManager
    {
        IPublisher GetPublisher(QueueInfo queueInfo);
        ISubscriber GetSubscriber(QueueInfo queueInfo);
        IRpcHandler GetRpcHandler(QueueInfo queueInfo);
        void CloseAllStaticConnections();
        List<string> GetConnectionList(string managementPort);
    }
}
