using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the IP-only NC1 IO: NC1IO's features, formats and launcher script under its own name.
    /// </summary>
    class NC1IOIPConfig : NC1IOConfig
    {
        public override string Name => "NC1IOIP";
        public override ProductType ProductType => ProductType.NC1IOIP;
        public override string VerboseName => "ZennoNia NC1 IO IP";
        public override string GenericName => "NC1 Studio IP";
        public override string LauncherScriptPath => "NC1IO.xml";
    }
}
