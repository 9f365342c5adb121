// Stand-in for Processing.Ndi.Interop.CapabilitiesQuery, which asks a network video source for its
// capabilities XML and hands each reply to a callback. The stand-in has no network video connection,
// so no reply ever comes.
using System;

namespace Processing.Ndi.Interop
{
    public class CapabilitiesQuery : IDisposable
    {
        public CapabilitiesQuery(string sourceName, string url, Action<string> onReply)
        {
        }

        public void Dispose()
        {
        }
    }
}
