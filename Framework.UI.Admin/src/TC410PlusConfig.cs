using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the TC410 Plus: the XD410's features and formats under its own name and launcher script.
    /// </summary>
    class TC410PlusConfig : XD410Config
    {
        public override string Name => "TC410Plus";
        public override ProductType ProductType => ProductType.TC410Plus;
        public override string VerboseName => "TriCaster TC410 Plus";
        public override string GenericName => "TriCaster";
        public override string LauncherScriptPath => "TriCaster410Plus.xml";
    }
}
