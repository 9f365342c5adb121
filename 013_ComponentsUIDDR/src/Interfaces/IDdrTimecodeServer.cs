using System.Xml.Linq;

namespace Components.UI.DDR.Interfaces
{
    /// <summary>
    /// The program's timecode server as a deck uses it: it passes each deck's play position and
    /// playlist on to its clients.
    /// </summary>
    public interface IDdrTimecodeServer
    {
        void UpdateTimecode(DdrTcUpdate update);

        void UpdatePlaylistXml(XElement xml);
    }
}
