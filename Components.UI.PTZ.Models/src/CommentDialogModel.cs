/*
 * Holds an alias and a comment as WPF dependency properties, so a dialog view can bind to them and
 * both start as empty strings when not set. It can also copy itself together with its dialog
 * result.
 */
using System.Windows;
using Framework.UI;

namespace Components.UI.PTZ.Models
{
    public class CommentDialogModel : DialogModel
    {
        public CommentDialogModel(string alias, string comment)
        {
            Alias = alias;
            Comment = comment;
        }

        public string Header { get; set; } 

        public static readonly DependencyProperty AliasProperty =
            DependencyProperty.Register("Alias", typeof(string), typeof(CommentDialogModel), new PropertyMetadata(string.Empty));

        public string Alias
        {
            get { return (string)GetValue(AliasProperty); }
            set { SetValue(AliasProperty, value); }
        }

        public static readonly DependencyProperty CommentProperty =
            DependencyProperty.Register("Comment", typeof(string), typeof(CommentDialogModel), new PropertyMetadata(string.Empty));

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public override object Clone()
        {
            // The copy carries Alias, Comment and DialogResult only; Header is neither passed to
            // the constructor nor assigned here, so a clone's Header is null.
            return new CommentDialogModel(Alias, Comment) { DialogResult = DialogResult };
        }
    }
}
