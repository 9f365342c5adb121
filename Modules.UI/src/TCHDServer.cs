using FrameWork.Communication3.CLR;

namespace Modules.UI
{
    /// <summary>
    /// Requests to the engine's hardware output service. Its answers come back to the main
    /// window's HardwareOutResponseServer ("UI|hw_output:response"): a "refresh" answer updates
    /// the physical outputs of the output config panel.
    /// </summary>
    public class TCHDServer
    {
        public const string EngineEndpoint = "hw_output:command";
        public const string ReplyEndpoint = "UI|hw_output:response";

        private static readonly TCHDServer s_Instance = new TCHDServer();

        public static TCHDServer Instance()
        {
            return s_Instance;
        }

        /// <summary>Asks for the current hardware output setup.</summary>
        public void GetCurrentHWOutputSetup()
        {
            using (Xml msg = new Xml("<refresh reply=\"" + ReplyEndpoint + "\" />"))
            {
                msg.Send(EngineEndpoint);
            }
        }
    }
}
