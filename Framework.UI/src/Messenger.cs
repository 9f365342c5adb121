using System;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;
using Google.ProtocolBuffers;

namespace Framework.UI
{
    /// <summary>
    /// Sends one protocol buffer message to a message-bus endpoint of the engine (e.g.
    /// "PTZ.command"): the message's type name and its bytes (base64) in one XML element.
    /// </summary>
    public static class Messenger
    {
        public static bool Send(IBuilderLite message, string destination)
        {
            IMessageLite built = message.WeakBuild();
            var xml = new XElement("message",
                new XAttribute("type", built.GetType().FullName),
                new XAttribute("data", Convert.ToBase64String(built.ToByteArray())));
            using (var msg = new Xml(xml.ToString()))
            {
                return msg.Send(destination);
            }
        }
    }
}
