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


        public GuiScripting64bitClient(InstanceContext callbackInstance, Binding binding, EndpointAddress endPointAdd)
            : base(callbackInstance, binding, endPointAdd) { }
       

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

        public void Ping()
        {
            base.Channel.Ping();
        }
    }
}
