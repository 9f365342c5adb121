using System.Windows.Controls;

namespace Components.UI.Macros
{
    /// <summary>
    /// The mark shown beside a gesture that another macro also uses.
    /// </summary>
    public class ConflictLabel : Label
    {
        public ConflictLabel()
        {
            this.Content = "!";
        }
    }
}
