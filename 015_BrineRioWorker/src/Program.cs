using System;
using log4net.Config;
using Mono.Unix;
using Mono.Unix.Native;

namespace BrineRio.Worker
{
    /// <summary>
    /// Console start of the worker: runs until SIGINT (Ctrl+C) or SIGTERM, then stops cleanly.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            XmlConfigurator.Configure();
            var stopSignals = new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };

            WorkerManager.Start();
            Console.WriteLine("BrineRio worker is running. Press Ctrl+C to stop.");
            UnixSignal.WaitAny(stopSignals);
            WorkerManager.Stop();
        }
    }
}
