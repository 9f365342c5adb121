/*
 * Holds small UI model types for control surfaces: a bank selector that can follow a shared static
 * bank, a surface that caches one bitmap string for each of two named stripes, a shortcut filter
 * that marks matching events as handled, and a key made of product, surface, row type and bank.
 * GeminiSurface finds each bitmap buffer by the stripe name given to its constructor.
 * GetStripeBitmap picks the buffer by SelectedStripe, and SetStripeBitmap and BitmapEquals pick it
 * by a passed name. Clearing Connected, or calling Reset while connected, empties both buffers.
 * SurfaceBank compares its strings without regard to case, so it can serve as a dictionary key.
 */
using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Switcher;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FWVersions = global::FrameWork.Versions;
using sc = Components.UI.Shortcuts;
using u = Modules.UI;
using FrameWork.Versions.Base;

namespace Modules.UI
{
    public class GeminiSurfaceBankPerStripe
    {
        #region fields

        /// <summary>
        /// When true, Bank reads the static GlobalBank, so a change to GlobalBank reaches every
        /// instance at once. When false, this instance's StripeBank is used.
        /// </summary>
        public bool IsGlobalBank = true;
        public static int GlobalBank = 1;
        /// <summary>
        /// Copies GlobalBank only when the instance is created; later changes to GlobalBank do not
        /// update it.
        /// </summary>
        public int StripeBank = GlobalBank;
        public int Bank => IsGlobalBank ? GlobalBank : StripeBank;

        #endregion
    }

    public class GeminiSurface
    {
        /// <summary>
        /// Each pair maps a stripe name (First) to its cached bitmap text (Second). The builder is
        /// reused and is emptied by setting Length to 0.
        /// </summary>
        Components.UI.Controls.Pair<string, StringBuilder> _stripeBitmap1st;
        Components.UI.Controls.Pair<string, StringBuilder> _stripeBitmap2nd;
        bool _connected;

        public string BitmapId { get; set; }
        public int StripeIndex { get; set; }
        public string SelectedStripe { get; set; }
        public readonly string SurfaceName;
        public bool Connected
        {
            get { return _connected; }
            set
            {
                _connected = value;
                if (!_connected)
                {
                    // After a disconnect, BitmapEquals no longer matches the old text, so the next
                    // SetStripeBitmap stores it again and returns true.
                    _stripeBitmap1st.Second.Length = 0;
                    _stripeBitmap2nd.Second.Length = 0;
                }
            }
        }

        public GeminiSurface(string SurfName, string strip1st, string strip2nd)
        {
            SurfaceName = SurfName;
            _stripeBitmap1st = new Components.UI.Controls.Pair<string, StringBuilder>(strip1st, new StringBuilder());
            _stripeBitmap2nd = new Components.UI.Controls.Pair<string, StringBuilder>(strip2nd, new StringBuilder());
        }


        /// <summary>
        /// Returns the bitmap of the stripe named by SelectedStripe, or an empty string when
        /// SelectedStripe matches neither stripe name.
        /// </summary>
        public string GetStripeBitmap()
        {
            var stripeDel = SelectedStripe;
            if (_stripeBitmap1st.First.FastEquals(stripeDel)) { return _stripeBitmap1st.Second.ToString(); }
            else if (_stripeBitmap2nd.First.FastEquals(stripeDel)) { return _stripeBitmap2nd.Second.ToString(); }
            return string.Empty;
        }

        /// <summary>
        /// Returns false when the named stripe already holds exactly this bitmap, so callers can
        /// skip resending it; otherwise the cached text is replaced and the result is true. A name
        /// that matches neither stripe changes nothing and returns true.
        /// </summary>
        public bool SetStripeBitmap(string strip, string bitmap)
        {
            if (_stripeBitmap1st.First.FastEquals(strip))
            {
                if (BitmapEquals(strip, bitmap)) return false;
                _stripeBitmap1st.Second.Length = 0;
                _stripeBitmap1st.Second.Append(bitmap);
            }
            else if (_stripeBitmap2nd.First.FastEquals(strip))
            {
                if (BitmapEquals(strip, bitmap)) return false;
                _stripeBitmap2nd.Second.Length = 0;
                _stripeBitmap2nd.Second.Append(bitmap);
            }
            return true;
        }

        /// <summary>
        /// Compares against the cached text of the stripe with this name; an unknown name gives
        /// false.
        /// </summary>
        public bool BitmapEquals(string strip, string bitmap)
        {
            if (_stripeBitmap1st.First.FastEquals(strip))
            {
                return _stripeBitmap1st.Second.ToString().FastEquals(bitmap);
            }
            else if (_stripeBitmap2nd.First.FastEquals(strip))
            {
                return _stripeBitmap2nd.Second.ToString().FastEquals(bitmap);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the first stripe name and then the second, in the order given to the constructor.
        /// </summary>
        public List<string> GetStripes()
        {
            return new List<string>() { _stripeBitmap1st.First, _stripeBitmap2nd.First };
        }

        public GeminiSurface CloneMe()
        {
            // MemberwiseClone would share the StringBuilders, so each pair is rebuilt with a new
            // builder that holds a copy of the text; later edits to either object's bitmaps do not
            // affect the other.
            var clone = (GeminiSurface)MemberwiseClone();
            clone._stripeBitmap1st = new Components.UI.Controls.Pair<string, StringBuilder>(_stripeBitmap1st.First, new StringBuilder(_stripeBitmap1st.Second.ToString()));
            clone._stripeBitmap2nd = new Components.UI.Controls.Pair<string, StringBuilder>(_stripeBitmap2nd.First, new StringBuilder(_stripeBitmap2nd.Second.ToString()));
            return clone;
        }

        public void Reset()
        {
            // Does nothing while disconnected.
            if (_connected)
            {
                _stripeBitmap1st.Second.Length = 0;
                _stripeBitmap2nd.Second.Length = 0;
            }
        }
    }

    /// <summary>
    /// Marks a shortcut event as handled when its name is in the plain name filter, when its name
    /// and value match a name-value entry, or when it is a per-stripe delegate flags shortcut whose
    /// value hits both masks of either mask pair.
    /// </summary>
    public class ShortcutTranslator : sc.Filter
    {
        #region fields

        private HashSet<string> _shortCuts2IgnoreAlwaysAndForEva = new HashSet<string>();
        private HashSet<string> _Shortcuts2FilterOut = new HashSet<string>();
        private Dictionary<string, object> _Shortcuts2FilterOutWithValues = new Dictionary<string, object>();

        #endregion
        #region constructor

        public ShortcutTranslator()
        {
            // Builds one "_delegate_flags" shortcut name for each name from
            // ProductSurfaceDelegate.GetStripeNames; none of the public methods remove these
            // names.
            ControlsHelper.ForEach(ProductSurfaceDelegate.GetStripeNames(), strip => _shortCuts2IgnoreAlwaysAndForEva.Add(strip + "_delegate_flags"));
        }

        #endregion
        #region methods

        public void Add2Filter(List<string> list)
        {
            list.ForEach(shortcut => _Shortcuts2FilterOut.Add(shortcut));
        }

        public void RemoveFromFilter(List<string> list)
        {
            list.ForEach(shortcut => _Shortcuts2FilterOut.Remove(shortcut));
        }

        /// <summary>
        /// Each shortcut keeps at most one filtered value; adding the same shortcut again replaces
        /// its value.
        /// </summary>
        public void Add2Filter(string shortcut, object value)
        {
            _Shortcuts2FilterOutWithValues.AddOrUpdate(shortcut, value);
        }

        public void RemoveFromFilter(string shortcut)
        {
            _Shortcuts2FilterOutWithValues.Remove(shortcut);
        } 

        #endregion
        #region overrides

        public override sc.ShortcutEventArgs FilterShortcut(sc.ShortcutEventArgs args)
        {
            // The checks run in order and the first match wins. Each check compares the name with
            // FastEquals against every entry.
            if (_Shortcuts2FilterOut.Any(shortcut => args.ShortcutName.FastEquals(shortcut)))
                args.Handled = true;
            else if (args.Value != null && _Shortcuts2FilterOutWithValues.Any(kv => args.ShortcutName.FastEquals(kv.Key) && args.Value.Equals(kv.Value)))
                args.Handled = true;
            else if (_shortCuts2IgnoreAlwaysAndForEva.Any(shortcut => args.ShortcutName.FastEquals(shortcut)))
            {
                // The value is cast to int and used as a bit mask. The event is handled when the
                // value shares a bit with GetMaMEsPrevEnums and also a bit with GetMixOutEnums, or
                // else a bit with GetMixEnums and also one with GetOutEnums; the two bits need not
                // be the same.
                if (args.Value != null && (u.ProductSurfaceDelegate.GetMaMEsPrevEnums() & (int)args.Value) != 0 && (u.ProductSurfaceDelegate.GetMixOutEnums() & (int)args.Value) != 0)
                    args.Handled = true;
                else if (args.Value != null && (u.ProductSurfaceDelegate.GetMixEnums() & (int)args.Value) != 0 && (u.ProductSurfaceDelegate.GetOutEnums() & (int)args.Value) != 0)
                    args.Handled = true;
            }
            return args;
        } 

        #endregion
    }

    /// <summary>
    /// Immutable key for one bank of one row type on one surface of one product;
    /// ProductSurfaceDelegate looks up component name lists with it.
    /// </summary>
    public struct SurfaceBank
    {
        public readonly string Product;
        public readonly string Surface;
        public readonly string RowType;
        public readonly int Bank;

        public SurfaceBank(string product, string surface, string rowType, int bank)
            : this()
        {
            Product = product;
            Surface = surface;
            RowType = rowType;
            Bank = bank;
        }

        public static bool operator ==(SurfaceBank b1, SurfaceBank b2)
        {
            // Bank must match exactly, while the three strings are compared ordinally ignoring
            // case, so "CS450" and "cs450" are equal.
            var ret = (b1.Bank == b2.Bank
                && string.Equals(b1.Product, b2.Product, StringComparison.OrdinalIgnoreCase)
                && string.Equals(b1.Surface, b2.Surface, StringComparison.OrdinalIgnoreCase)
                && string.Equals(b1.RowType, b2.RowType, StringComparison.OrdinalIgnoreCase));

            return ret;
        }
        public static bool operator !=(SurfaceBank b1, SurfaceBank b2)
        {
            var ret = !((b1.Bank == b2.Bank
                && string.Equals(b1.Product, b2.Product, StringComparison.OrdinalIgnoreCase)
                && string.Equals(b1.Surface, b2.Surface, StringComparison.OrdinalIgnoreCase))
                && string.Equals(b1.RowType, b2.RowType, StringComparison.OrdinalIgnoreCase));

            return ret;
        }
        public override bool Equals(object obj)
        {
            return obj is SurfaceBank && this == (SurfaceBank)obj;
        }

        public override int GetHashCode()
        {
            int hash = 13;
            // Every key with a null string gets the hash 13. Otherwise the strings are lower-cased
            // so that keys that differ only in case give the same hash, as equality requires; for
            // example, the hash starts as 13*7 plus the hash of the lower-cased product.
            if (Product == null || Surface == null || RowType == null) return hash;
            hash = (hash * 7) + Product.ToLower().GetHashCode();
            hash = (hash * 7) + Surface.ToLower().GetHashCode();
            hash = (hash * 7) + RowType.ToLower().GetHashCode();
            hash = (hash * 7) + Bank.GetHashCode();
            return hash;
        }
    }
}
