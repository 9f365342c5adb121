// Stand-in for the network video SDK wrapper's version query (Processing.Ndi.NDIMeta): the stand-in
// is no SDK, so the version it gives is the wrapper assembly's own.
namespace Processing.Ndi
{
    public static class NDIMeta
    {
        public static string GetNDIVersion()
        {
            return typeof(NDIMeta).Assembly.GetName().Version.ToString();
        }
    }
}
