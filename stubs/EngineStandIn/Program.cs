// Stand-in for the video engine's launcher. It sends the start-up "config" XML (config.xml beside the
// program, or the file named as the first argument) to the UI's "UI:command" endpoint, retrying once a
// second until the UI takes it, then waits on "Application.Launcher" for the UI's <exit/>.
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace EngineStandIn
{
    internal static class Program
    {
        private sealed class Launcher : CommunicationsServerInterface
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

            var launcher = new Launcher();
            using (new Server("Application.Launcher", launcher))
            {
                Console.WriteLine("Sending {0} to UI:command ...", path);
                using (var xml = new Xml(config))
                {
                    while (!xml.Send("UI:command"))
                        Thread.Sleep(1000);
                }
                Console.WriteLine("The UI took the config; waiting for its exit.");
                launcher.Exit.WaitOne();
            }
            return 0;
        }
    }
}
