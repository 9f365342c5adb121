// Stand-in for Processing.Text.CLR.TextLine: one editable text field of a title.
namespace Processing.Text.CLR
{
    public class TextLine
    {
        public string Text { get; set; }

        /// <summary>A paragraph takes several lines; a plain line takes one.</summary>
        public bool IsParagraph { get; set; }
    }
}
