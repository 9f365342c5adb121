using System.Xml.Linq;

namespace Components.UI.DDR.Interfaces
{
    /// <summary>
    /// The program's timecode server as a deck uses it: it passes each deck's play position and
    /// playlist on to its clients. It and DdrTcUpdate sit here, below the DDR part, so that
    /// WebServer.TimecodeServer (the server the program hands out) can implement it.
    /// </summary>
    public interface IDdrTimecodeServer
    {
        void UpdateTimecode(DdrTcUpdate update);

        void UpdatePlaylistXml(XElement xml);
    }
}
