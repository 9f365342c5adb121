using System.Xml.Linq;
using Components.UI.Services.Interfaces.Services;
using FrameWork.Communication3.CLR;

namespace Modules.UI
{
    /// <summary>
    /// Tells listeners on the message bus (third-party tools) when a recording starts or finishes
    /// and when a capture is written: one message per event to the endpoint they listen on.
    /// </summary>
    public class FC3ThirdPartyService : IFC3ThirdParty
    {
        public const string Endpoint = "third_party:notify";

        public void NotifyRecordStarted(int recordModuleIndex, string videoFilePath, string audioFilePath)
        {
            Send(new XElement("record_started", new XAttribute("index", recordModuleIndex),
                new XAttribute("video", videoFilePath ?? ""), new XAttribute("audio", audioFilePath ?? "")));
        }

        public void NotifyRecordFinished(int recordModuleIndex, string videoFilePath, string audioFilePath)
        {
            Send(new XElement("record_finished", new XAttribute("index", recordModuleIndex),
                new XAttribute("video", videoFilePath ?? ""), new XAttribute("audio", audioFilePath ?? "")));
        }

        public void NotifyCaptureFinished(string path)
        {
            Send(new XElement("capture_finished", new XAttribute("path", path ?? "")));
        }

        private static void Send(XElement message)
        {
            using (Xml msg = new Xml(message.ToString(SaveOptions.DisableFormatting)))
            {
                msg.Send(Endpoint);
            }
        }
    }
}
