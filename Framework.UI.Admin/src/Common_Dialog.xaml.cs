namespace Framework.UI.Admin
{
    /// <summary>
    /// A message box to put in a popup: a title, a warning line, a message and two buttons whose
    /// texts and handlers the caller sets. The frame shows once the caller makes Warning_Border
    /// visible.
    /// </summary>
    public partial class Common_Dialog
    {
        public Common_Dialog()
        {
            InitializeComponent();
        }
    }
}
