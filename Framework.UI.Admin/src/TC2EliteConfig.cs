using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TC2 Elite: TC1's features and formats under its own name and launcher script.
    /// </summary>
    class TC2EliteConfig : TC1Config
    {
        public override string Name => "TC2Elite";
        public override ProductType ProductType => ProductType.TC2Elite;
        public override string VerboseName => "TriCaster TC2 Elite";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TC2Elite.xml";
    }
}
