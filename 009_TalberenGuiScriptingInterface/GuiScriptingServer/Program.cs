using System.ServiceModel;
using System.Threading;
using SAPFEWSELib;
using Talberen.GuiScriptingInterface;

namespace Talberen.GuiScriptingServer
{
    /// <summary>
    /// The GUI scripting helper: serves IGuiScript64bitService at GuiScriptingChannel's address
    /// until GuiScriptingChannel.StopLicServer ends the process.
    /// </summary>
    internal static class Program
    {
        [System.STAThread]
        private static void Main()
        {
            // SAP GUI runs beside the helper, and the engine finds it in the running object table.
            new GuiApplication();
            ServiceHost objHost = new ServiceHost(new GuiScript64bitService());
            objHost.AddServiceEndpoint(typeof(IGuiScript64bitService), GuiScriptingChannel.CreateBinding(new NetNamedPipeBinding()), GuiScriptingChannel.Address.Uri);
            objHost.Open();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
