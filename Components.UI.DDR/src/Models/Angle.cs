namespace Components.UI.DDR.Models
{
    /// <summary>
    /// One recorded camera angle of a clip: its title and the file that holds it.
    /// </summary>
    public class Angle
    {
        public Angle(string title, string path)
        {
            Title = title;
            Path = path;
        }

        public string Title { get; private set; }

        public string Path { get; private set; }
    }
}
