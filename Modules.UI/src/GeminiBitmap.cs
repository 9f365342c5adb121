using System.Drawing;
using System.Text;

namespace Modules.UI
{
    /// <summary>
    /// Picture for the strip OLED of a Gemini surface: the name of the delegate the strip drives
    /// (with "+" when several are combined), white on black, in the half of the screen of the
    /// strip (position 1 left, 2 right). "blank" gives an empty picture. GetBase16 gives it as the
    /// surface takes it: 1 bit per pixel, rows top to bottom, most significant bit first, in hex.
    /// </summary>
    public class GeminiBitmap
    {
        public const int Width = 128;
        public const int Height = 32;

        private readonly string _delegate;
        private readonly int _position;
        private readonly bool _isCombo;

        public GeminiBitmap(string delegateName, int position, bool isCombo)
        {
            _delegate = delegateName;
            _position = position;
            _isCombo = isCombo;
        }

        public string GetBase16()
        {
            using (var bmp = new Bitmap(Width, Height))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Black);
                    if (_delegate != "blank")
                    {
                        using (var font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold, GraphicsUnit.Pixel))
                        {
                            var area = new RectangleF(_position == 2 ? Width / 2 : 0, 0, Width / 2, Height);
                            var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                            g.DrawString(_delegate.ToUpperInvariant() + (_isCombo ? "+" : ""), font, Brushes.White, area, format);
                        }
                    }
                }

                var hex = new StringBuilder(Width * Height / 4);
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x += 8)
                    {
                        int b = 0;
                        for (int i = 0; i < 8; i++)
                            if (bmp.GetPixel(x + i, y).GetBrightness() > 0.5f)
                                b |= 0x80 >> i;
                        hex.Append(b.ToString("X2"));
                    }
                }
                return hex.ToString();
            }
        }
    }
}
