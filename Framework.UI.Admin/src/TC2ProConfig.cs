using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TC2 Pro: TC1's features and formats under its own name and launcher script.
    /// </summary>
    class TC2ProConfig : TC1Config
    {
        public override string Name => "TC2Pro";
        public override ProductType ProductType => ProductType.TC2Pro;
        public override string VerboseName => "TriCaster TC2 Pro";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TC2Pro.xml";
    }
}
