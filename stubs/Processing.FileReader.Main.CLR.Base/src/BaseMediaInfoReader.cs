// Stand-in for Processing.FileReader.Main.CLR.Base.BaseMediaInfoReader: what the engine's media
// reader tells about a file.
namespace Processing.FileReader.Main.CLR.Base
{
    public abstract class BaseMediaInfoReader
    {
        public bool IsClip { get; protected set; }
        public bool IsProRes { get; protected set; }
        public bool HasAlpha { get; protected set; }
        public bool IsAudio { get; protected set; }
        public bool IsMov { get; protected set; }
        public bool IsSHQ { get; protected set; }
        public double Framerate { get; protected set; }
        public double Duration { get; protected set; }
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public bool HasError { get; protected set; }
    }
}
