namespace Modules.UI
{
    /// <summary>The tab strip of the lower tab pane, as the main window reaches it.</summary>
    public class LowerTabBar
    {
        public PtzTab TabPtz { get; } = new PtzTab();
    }

    /// <summary>
    /// The PTZ tab: the label of the input it controls, whose first three characters are the
    /// column id a PTZ config request opens.
    /// </summary>
    public class PtzTab
    {
        public string PtzInputLabel { get; set; }
    }
}
