using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TCS: TC1's features and formats under its own name and launcher script.
    /// </summary>
    class TCSConfig : TC1Config
    {
        public override string Name => "TCS";
        public override ProductType ProductType => ProductType.TCS;
        public override string VerboseName => "TriCaster TCS";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TCS.xml";
    }
}
