// Stand-in for Processing.FileReader.Main.CLR.Base.BaseReader and BitmapUpdatedEventArgs: the engine's
// frame reader of a media file, which hands decoded frames (BGRA) to its handlers.
using System;
using Processing.FileReader.Main.CLR;

namespace Processing.FileReader.Main.CLR
{
    public class BitmapUpdatedEventArgs : EventArgs
    {
        public int Xres { get; set; }
        public int Yres { get; set; }
        public int Stride { get; set; }
        public IntPtr ImageData { get; set; }
    }
}

namespace Processing.FileReader.Main.CLR.Base
{
    public abstract class BaseReader : IDisposable
    {
        public event EventHandler OnInitialized;
        public event EventHandler<BitmapUpdatedEventArgs> OnImageUpdated;
        public event EventHandler<BitmapUpdatedEventArgs> OnThumbnailUpdated;

        public abstract double Duration();
        public abstract bool Error();
        public abstract int FrameRate_N();
        public abstract int FrameRate_D();
        public abstract bool IsStill();
        public abstract void UpdateThumb(double framePosition);
        public abstract void ReadFrame(double framePosition);
        public abstract void Flush();
        public abstract void Dispose();
    }
}
