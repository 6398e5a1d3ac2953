/*
 * Starts, finds and stops a separate GuiScriptingServer helper process, and defines the duplex WCF
 * contract used to talk to it. StartguiScriptingServer and StopLicServer both locate the helper
 * through GetServerProcesses and act only on its first match. Clients connect to Address with the
 * NetTcpBinding from CreateBinding and call IGuiScript64bitService. They receive progress through
 * IGuiScriptingRunstatusCallback on the same channel. Errors while starting, finding or stopping
 * the helper are caught and discarded.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace Talberen.GuiScriptingInterface
{

    public class GuiScriptingChannel
    {

        /// <summary>
        /// Launches at most one helper per call and returns without waiting for its service to
        /// start listening.
        /// </summary>
        public static void StartguiScriptingServer()

        {
            bool blnRunning = false;

            try
            {
                Process[] ARR = GetServerProcesses();

                // Only the first match counts: finding none, or a first match that has already
                // exited, means not running and leads to a launch.
                if (!(ARR.Length == 0 || ARR[0].HasExited))
                {
                    blnRunning = true;
                }
            }
            catch
            {
                blnRunning = false;
            }

            if (!blnRunning)
            {
                try
                {
                    // For an assembly in <dir>, this gives
                    // <dir>/GuiScripting64Bit/GuiScriptingServer.exe.
                    string strAppPath = Path.Combine(Path.GetDirectoryName
                        (Assembly.GetExecutingAssembly().Location), "GuiScripting64Bit",
                        "GuiScriptingServer.exe");

                    var objScriptsrvc = new Process();

                    objScriptsrvc.StartInfo.FileName = strAppPath;

                    objScriptsrvc.StartInfo.UseShellExecute = false;

                    objScriptsrvc.StartInfo.CreateNoWindow = true;
                    objScriptsrvc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    if (Environment.OSVersion.Version.Major >= 6) //for vista or win7
                    {
                        WindowsIdentity identity = WindowsIdentity.GetCurrent();
                        var objwindowsPrincipal = new WindowsPrincipal(identity);
                        if (objwindowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            objScriptsrvc.StartInfo.Verb = "runas";
                        }

                    }
                    // A failed start, such as one from a missing executable, is swallowed, so it
                    // shows up only when a client later tries to connect.
                    objScriptsrvc.Start();

                }
                catch
                {
                    //No Action
                }
            }
        }

        /// <summary>
        /// The helper's processes. Mono runs an .exe as a process named after the runtime, so there
        /// the helper is found by its command line.
        /// </summary>
        private static Process[] GetServerProcesses()
        {
            Process[] ARR = Process.GetProcessesByName("GuiScriptingServer");
            // Mono.Runtime resolves only under Mono, so on any other runtime an empty lookup by
            // name is the final answer.
            if (ARR.Length > 0 || Type.GetType("Mono.Runtime") == null)
            {
                return ARR;
            }
            return Process.GetProcesses().Where(p =>
            {
                // Unreadable /proc entries, such as those of processes that exited mid-scan, are
                // skipped. Any command line that contains the file name counts as a match.
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("GuiScriptingServer.exe"); }
                catch { return false; }
            }).ToArray();
        }

        /// <summary>
        /// The service's address: the GUISCRIPTING64BIT_ADDRESS environment variable, which the
        /// started helper inherits, else TCP on this machine.
        /// </summary>
        public static EndpointAddress Address
        {
            get { return new EndpointAddress(Environment.GetEnvironmentVariable("GUISCRIPTING64BIT_ADDRESS") ?? "net.tcp://127.0.0.1:8765/GuiScripting64bitService"); }
        }

        /// <summary>
        /// Mono's WCF has no duplex channel over named pipes, so TCP carries the duplex contract,
        /// with the timeouts the caller gave.
        /// </summary>
        public static Binding CreateBinding(Binding pobjBinding)
        {
            // Only the four timeouts come from the passed binding. Security is off, and the
            // message size limit is raised to int.MaxValue so that large payloads such as a
            // DataTable fit.
            return new NetTcpBinding(SecurityMode.None)
            {
                OpenTimeout = pobjBinding.OpenTimeout, CloseTimeout = pobjBinding.CloseTimeout,
                SendTimeout = pobjBinding.SendTimeout, ReceiveTimeout = pobjBinding.ReceiveTimeout,
                MaxReceivedMessageSize = int.MaxValue
            };
        }

        public static void StopLicServer()
        {
            try
            {
                Process[] ARR = GetServerProcesses();

                if (ARR.Length > 0)
                {
                    ARR[0].Kill();
                    // Kill does not wait, so this spins until the process has exited. An
                    // exception, such as one from an already exited process, ends in the catch.
                    while (!ARR[0].HasExited)
                    {
                    }
                }
            }
            catch
            {
                //No Action
            }
        }
    }

    /// <summary>
    /// Clients must supply an IGuiScriptingRunstatusCallback implementation when they open the
    /// channel, and the service calls it over the same connection.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IGuiScriptingRunstatusCallback))]
    [ServiceKnownType(typeof(string))]
    public interface IGuiScript64bitService
    {
        [OperationContract(IsOneWay = false)]
        RecordingResult Record(RecordingParameters objRecordParams, string strAppGuid);

        [FaultContract(typeof(ShuttleException))]
        [OperationContract]
        void RunTxr(ServiceRunOptions objRunOptions, string strAppGuid);

        [OperationContract]
        int CloseGuiChanel(string strAppGuid);

        [OperationContract]
        void Ping();
        
    }

    public interface IGuiScriptingRunstatusCallback
    {
        /// <summary>
        /// These are request-reply operations, so ref arguments travel back and the client's
        /// changes to msg or message reach the service.
        /// </summary>
        [OperationContract]
        void OnCallbackNotify(ref NotifyMessage msg);

        [OperationContract]
        void UpdateStatusMsg(ref UpdateStatusMessage message);

        [OperationContract]
        void CloseWorkBookAddin64bitGuiScripting();

        [OperationContract]
        void SendConnectLog64bitGuiScripting(DataTable objtable);

        [OperationContract]
        void SendLogForXmlForms(string strXmlDocument);
    }
}
