namespace Framework.UI.Admin
{
    /// <summary>
    /// Asks whether to exit the program; OK (exit) answers true.
    /// </summary>
    public class ExitDialog : DialogModel
    {
        public string DialogTitle { get; set; }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
