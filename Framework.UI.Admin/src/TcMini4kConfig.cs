using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TriCaster Mini 4K: TC1's features and formats under its own name and launcher script.
    /// </summary>
    class TcMini4kConfig : TC1Config
    {
        public override string Name => "TCMINI4K";
        public override ProductType ProductType => ProductType.Mini4K;
        public override string VerboseName => "TriCaster Mini 4K";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TCMini4k.xml";
    }
}
