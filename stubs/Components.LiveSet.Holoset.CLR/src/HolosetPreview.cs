// Stands in for the native holoset renderer's CLR wrapper: the panorama ("cube map") it builds from
// a background image and mask, the video layers on it, its output states, and the live set it
// compiles. The panorama is kept as Bgra32 pixels; a view is sampled from it by pan, tilt and zoom
// (nearest pixel; video layers are not drawn). Compile writes the set as XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace Components.UI.LiveSetControls
{
    /// <summary>A named render target size.</summary>
    public class HolosetOutputState
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public class HolosetPreview
    {
        private class CubeMap
        {
            public int Width, Height;
            public byte[] Bgra;
        }

        private class VideoLayer
        {
            public bool Enabled, IsMasked;
            public double Scale, RotationX, RotationY, RotationZ;
        }

        private readonly Dictionary<string, HolosetOutputState> _outputs = new Dictionary<string, HolosetOutputState>();
        private readonly Dictionary<int, VideoLayer> _layers = new Dictionary<int, VideoLayer>();
        private readonly SortedDictionary<int, Point3> _presets = new SortedDictionary<int, Point3>();
        private CubeMap _cubeMap;
        private double _xFov = 360, _yFov = 180;
        private bool _cylinder;

        /// <summary>Degrees the panorama spans across and up.</summary>
        public double XFov { get { return _xFov; } }

        public double YFov { get { return _yFov; } }

        private struct Point3
        {
            public double X, Y, Z;
        }

        /// <summary>Takes a copy of width x height Bgra32 pixels; the state lives until ReleaseCubeMapState.</summary>
        public IntPtr LoadCubeMapImage(IntPtr bgra, int width, int height)
        {
            var map = new CubeMap { Width = width, Height = height, Bgra = new byte[width * height * 4] };
            Marshal.Copy(bgra, map.Bgra, 0, map.Bgra.Length);
            return GCHandle.ToIntPtr(GCHandle.Alloc(map));
        }

        /// <summary>
        /// The mask's first channel becomes the alpha (inverted on request). An unreadable image
        /// gives IntPtr.Zero.
        /// </summary>
        public IntPtr LoadCubeMapImage(string imageFile, string alphaFile, bool maskInverted)
        {
            try
            {
                BitmapSource image = Read(imageFile);
                var map = new CubeMap { Width = image.PixelWidth, Height = image.PixelHeight, Bgra = new byte[image.PixelWidth * image.PixelHeight * 4] };
                image.CopyPixels(map.Bgra, map.Width * 4, 0);
                if (alphaFile != null)
                {
                    BitmapSource mask = Read(alphaFile);
                    if (mask.PixelWidth != map.Width || mask.PixelHeight != map.Height)
                        mask = new TransformedBitmap(mask, new ScaleTransform((double)map.Width / mask.PixelWidth, (double)map.Height / mask.PixelHeight));
                    byte[] m = new byte[map.Bgra.Length];
                    new FormatConvertedBitmap(mask, PixelFormats.Bgra32, null, 0).CopyPixels(m, map.Width * 4, 0);
                    for (int i = 0; i < m.Length; i += 4)
                        map.Bgra[i + 3] = maskInverted ? (byte)(255 - m[i]) : m[i];
                }
                return GCHandle.ToIntPtr(GCHandle.Alloc(map));
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        private static BitmapSource Read(string file)
        {
            BitmapDecoder decoder = BitmapDecoder.Create(new Uri(System.IO.Path.GetFullPath(file)), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            return new FormatConvertedBitmap(decoder.Frames[0], PixelFormats.Bgra32, null, 0);
        }

        public System.Drawing.Size CubeMapSize(IntPtr state)
        {
            CubeMap map = (CubeMap)GCHandle.FromIntPtr(state).Target;
            return new System.Drawing.Size(map.Width, map.Height);
        }

        public void ReleaseCubeMapState(IntPtr state)
        {
            GCHandle.FromIntPtr(state).Free();
        }

        /// <summary>
        /// Shows a loaded panorama spanning xFov by yFov degrees. The resolution only sets the
        /// native texture size, which this stand-in samples at full size.
        /// </summary>
        public void SetCubeMapImage(IntPtr state, bool flip, double xFov, bool cylinder, double yFov, int resolution)
        {
            _cubeMap = (CubeMap)GCHandle.FromIntPtr(state).Target;
            _xFov = xFov;
            _yFov = yFov;
            _cylinder = cylinder;
        }

        public void AddOutputState(string name, int width, int height)
        {
            _outputs[name] = new HolosetOutputState { Width = width, Height = height };
        }

        /// <summary>Null when no state has that name.</summary>
        public HolosetOutputState GetOutputState(string name)
        {
            HolosetOutputState state;
            return _outputs.TryGetValue(name, out state) ? state : null;
        }

        /// <summary>
        /// Renders the view panned by offset (degrees) and zoomed by scale (0 shows 90 degrees
        /// across, 1 half that) into the bitmap, scaled to its size.
        /// </summary>
        public void Update(double scale, Point offset, HolosetOutputState state, WriteableBitmap target, bool refresh)
        {
            int w = target.PixelWidth, h = target.PixelHeight;
            byte[] pixels = new byte[w * h * 4];
            CubeMap map = _cubeMap;
            if (map != null)
            {
                double fovX = 90.0 / (1 + scale), fovY = fovX * h / w;
                for (int j = 0; j < h; j++)
                {
                    double tilt = offset.Y + ((double)j / h - .5) * fovY;
                    int sy = (int)((tilt / _yFov + .5) * map.Height);
                    if (sy < 0 || sy >= map.Height)
                        continue;
                    for (int i = 0; i < w; i++)
                    {
                        double pan = offset.X + ((double)i / w - .5) * fovX;
                        int sx = (int)((pan / _xFov + .5) * map.Width);
                        if (sx < 0 || sx >= map.Width)
                            continue;
                        Buffer.BlockCopy(map.Bgra, (sy * map.Width + sx) * 4, pixels, (j * w + i) * 4, 4);
                    }
                }
            }
            target.WritePixels(new Int32Rect(0, 0, w, h), pixels, w * 4, 0);
        }

        public void SetPreset(int index, double offsetX, double offsetY, double scale)
        {
            _presets[index] = new Point3 { X = offsetX, Y = offsetY, Z = scale };
        }

        public void SetVideoLayerPosition(int index, double scale, double rotationX, double rotationY, double rotationZ)
        {
            VideoLayer layer = Layer(index);
            layer.Scale = scale;
            layer.RotationX = rotationX;
            layer.RotationY = rotationY;
            layer.RotationZ = rotationZ;
        }

        public void SetVideoLayerEnabled(int index, bool enabled)
        {
            Layer(index).Enabled = enabled;
        }

        public void SetVideoLayerIsMasked(int index, bool isMasked)
        {
            Layer(index).IsMasked = isMasked;
        }

        /// <summary>The layer's placeholder image; video layers are not drawn by this stand-in.</summary>
        public void SetVideoLayerImage(int index, IntPtr bgra, int width, int height)
        {
            Layer(index);
        }

        private VideoLayer Layer(int index)
        {
            VideoLayer layer;
            if (!_layers.TryGetValue(index, out layer))
                _layers[index] = layer = new VideoLayer();
            return layer;
        }

        /// <summary>Writes the set (camera, presets, enabled layers, thumbnail view) to the file.</summary>
        public void Compile(string filename, double thumbnailPan, double thumbnailTilt, double thumbnailZoom)
        {
            new XElement("holoset",
                new XAttribute("x_fov", _xFov), new XAttribute("y_fov", _yFov), new XAttribute("cylinder", _cylinder),
                new XAttribute("thumbnail_pan", thumbnailPan), new XAttribute("thumbnail_tilt", thumbnailTilt), new XAttribute("thumbnail_zoom", thumbnailZoom),
                _presets.Select(p => new XElement("preset", new XAttribute("offset_x", p.Value.X), new XAttribute("offset_y", p.Value.Y), new XAttribute("scale", p.Value.Z))),
                _layers.Where(l => l.Value.Enabled).Select(l => new XElement("layer", new XAttribute("index", l.Key), new XAttribute("masked", l.Value.IsMasked),
                    new XAttribute("scale", l.Value.Scale), new XAttribute("rotation_x", l.Value.RotationX), new XAttribute("rotation_y", l.Value.RotationY), new XAttribute("rotation_z", l.Value.RotationZ))))
                .Save(filename);
        }
    }
}
