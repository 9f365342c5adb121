using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TC2 Core: TC1's features and formats under its own name and launcher script.
    /// </summary>
    class TC2CoreConfig : TC1Config
    {
        public override string Name => "TC2Core";
        public override ProductType ProductType => ProductType.TC2Core;
        public override string VerboseName => "TriCaster TC2 Core";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TC2Core.xml";
    }
}
