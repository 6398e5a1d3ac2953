/*
 * Mutable settings describing one queue: its name, how to declare and consume it, and its TTL,
 * prefetch and timeout values.
 */
namespace BrineRio.QueueManagement
{
    public class QueueInfo
    {
        string _exchangeName = string.Empty;
        /// <summary>
        /// x-message-ttl is in milliseconds, so by default messages expire after 10 seconds.
        /// </summary>
        int _messageTTL = 10000;

        public string QueueName { get; set; }
        public bool IsDynamicQueue { get; set; }
        public bool IsRPCDurableQueue { get; set; }
        public bool IsDeadQueue { get; set; }
        public int Prefetch { get; set; }
        /// <summary>
        /// This is in seconds; RpcHandler multiplies it by 1000 for its wait.
        /// </summary>
        public int Timeout { get; set; }
        public int MessageTTL
        {
            get { return _messageTTL; }
            set { _messageTTL = value; }
        }
        public string ExchangeName
        {
            get { return _exchangeName; }
            set { _exchangeName = value; }
        }
    }
}
