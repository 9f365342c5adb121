// Stand-in for the video engine's launcher. It sends the start-up "config" XML (config.xml beside the
// program, or the file named as the first argument) to the UI's "UI:command" endpoint, retrying once a
// second until the UI takes it, then waits on "Application.Launcher" for the UI's <exit/> (a forced exit),
// or for the UI to set the named event "ZennoNia_Hide_Launcher" (its normal exit), which it answers with
// <exit/> on "UI:command" as the launcher does. The named event is the system's (shared by processes on
// Windows; under Mono within this process only). Meanwhile the replay players answer (ReplayPlayers.cs), the
// DDR players (DdrPlayers.cs), and the network output recorders whose folder exists are marked able to record
// (Recorders.cs).
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace EngineStandIn
{
    internal static class Program
    {
        private sealed class ExitListener : CommunicationsServerInterface
        {
            public readonly ManualResetEvent Exit = new ManualResetEvent(false);

            public override void ProcessXml(Xml p_msg)
            {
                if (XElement.Parse(p_msg.GetDataString()).Name == "exit")
                    Exit.Set();
            }
        }

        private static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
            string config = XElement.Load(path).ToString();
            Launcher.WriteConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.xml"));

            var launcher = new ExitListener();
            using (var hide = new EventWaitHandle(false, EventResetMode.ManualReset, "ZennoNia_Hide_Launcher"))
            using (new Server("Application.Launcher", launcher))
            using (new ReplayPlayers())
            using (new DdrPlayers())
            using (new Recorders())
            {
                Console.WriteLine("Sending {0} to UI:command ...", path);
                using (var xml = new Xml(config))
                {
                    while (!xml.Send("UI:command"))
                        Thread.Sleep(1000);
                }
                Console.WriteLine("The UI took the config; waiting for its exit.");
                if (WaitHandle.WaitAny(new WaitHandle[] { launcher.Exit, hide }) == 1)
                {
                    Console.WriteLine("The UI is closing; sending it <exit/>.");
                    using (var exit = new Xml("<exit/>"))
                        exit.Send("UI:command");
                }
            }
            return 0;
        }
    }
}
