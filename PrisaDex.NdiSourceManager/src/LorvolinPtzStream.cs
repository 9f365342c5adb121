/*
 * Names one Lorvolin PTZ stream by index, with "stream_{0}" as its URL pattern and "Stream {0}" as
 * its display label.
 */
namespace PrisaDex.NdiSourceManager
{
    public class LorvolinPtzStream : IpCameraStream
    {
        public override string UrlFormat
        {
            get { return "stream_{0}"; }
        }
        public override string StreamFriendlyFormat
        {
            get { return "Stream {0}"; }
        }

        public LorvolinPtzStream(int index)
        {
            _index = index;
        }
    }
}
