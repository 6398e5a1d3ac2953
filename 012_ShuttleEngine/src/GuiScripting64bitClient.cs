using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Talberen.GuiScriptingInterface;

namespace ShuttleEngine
{
    /// <summary>
    /// Duplex WCF client: the InstanceContext receives callbacks from the service. Every call
    /// simply passes through to the channel.
    /// </summary>
    public class GuiScripting64bitClient : DuplexClientBase<IGuiScript64bitService>, IGuiScript64bitService
    {
        public GuiScripting64bitClient(InstanceContext callbackInstance)
            : base(callbackInstance) { }

        public GuiScripting64bitClient(InstanceContext callbackInstance, string endpointConfigurationName)
            : base(callbackInstance, endpointConfigurationName) { }


        /// <summary>
        /// The service is reached at GuiScriptingChannel's address, over the binding it makes from
        /// the given one.
        /// </summary>
        public GuiScripting64bitClient(InstanceContext callbackInstance, Binding binding, EndpointAddress endPointAdd)
            : base(callbackInstance, GuiScriptingChannel.CreateBinding(binding), GuiScriptingChannel.Address) { }
       

        public Talberen.GuiScriptingInterface.RecordingResult Record(Talberen.GuiScriptingInterface.RecordingParameters objRecordParams, string strAppGuid)
        {
            return base.Channel.Record(objRecordParams, strAppGuid);
        }

        public void RunTxr(Talberen.GuiScriptingInterface.ServiceRunOptions objRunOptions, string strAppGuid)
        {
            base.Channel.RunTxr(objRunOptions, strAppGuid);
        }

        /// <summary>
        /// The app GUID passed to each call identifies the calling application to the service.
        /// </summary>
        public int CloseGuiChanel(string strAppGuid)
        {
            return base.Channel.CloseGuiChanel(strAppGuid);
        }

        /// <summary>
        /// Mono reports a helper that is not listening yet as a socket error, which is the missing
        /// endpoint the callers wait for.
        /// </summary>
        public void Ping()
        {
            try
            {
                base.Channel.Ping();
            }
            catch (SocketException ex)
            {
                throw new EndpointNotFoundException(ex.Message, ex);
            }
        }
    }
}
