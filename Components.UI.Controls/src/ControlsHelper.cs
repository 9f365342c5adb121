using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Components.UI.Controls
{
    /// <summary>
    /// String, XML, collection and visual tree helpers shared by the UI parts (most are extension methods).
    /// </summary>
    public static class ControlsHelper
    {
        /// <summary>
        /// The main window implements this to hand out the native handles the switcher output is parented to.
        /// </summary>
        public interface IHasSwitcherHwnd
        {
            IntPtr GetSwitcherHandle();
            IntPtr GetContainerHandle();
        }

        /// <summary>When set, outgoing XML is checked for errors before it is sent.</summary>
        public static bool CheckForAnyErrors { get; set; }

        /// <summary>True when the switcher input carries a source fed by a local hardware input.</summary>
        public static bool IsHardwareInput(int switcherIndex)
        {
            Components.UI.Services.Interfaces.Entities.ISourceBase source = GetVideoSourceOnSwitcher(switcherIndex);
            return source != null && source.LocalHardwareInNumber >= 0;
        }

        /// <summary>True when an external (IP) video source is set on the switcher input.</summary>
        public static bool IsExternalVideoSourceInput(int switcherIndex)
        {
            return GetVideoSourceOnSwitcher(switcherIndex) != null;
        }

        private static Components.UI.Services.Interfaces.Entities.ISourceBase GetVideoSourceOnSwitcher(int switcherIndex)
        {
            var service = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<Components.UI.Services.Interfaces.Services.ISourceService>();
            var notifier = service == null ? null : service.GetNotifierForExternalInputViewModel("Video");
            return notifier == null ? null : notifier.GetSourceOnSwitcher(switcherIndex);
        }

        #region strings

        public static bool FastEquals(this string a, string b)
        {
            return string.Equals(a, b, StringComparison.Ordinal);
        }

        public static bool FastNotEquals(this string a, string b)
        {
            return !string.Equals(a, b, StringComparison.Ordinal);
        }

        public static bool NotEquals(this string a, string b)
        {
            return !string.Equals(a, b);
        }

        public static bool IsNOTNullOrEmptyOrEmptySpace(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        /// <summary>True for an object that is not null; a string or a collection must also not be empty.</summary>
        public static bool NotNullAndEmpty(this object o)
        {
            return o != null && !(o is string s && s.Length == 0) && !(o is System.Collections.ICollection c && c.Count == 0);
        }

        /// <summary>The object as T; throws when it is not one.</summary>
        public static T CastTo<T>(this object o)
        {
            return (T)o;
        }

        /// <summary>True when the numbers step by one; with inOrder false they are sorted first.</summary>
        public static bool IsConsecutive(this IEnumerable<int> numbers, bool inOrder)
        {
            List<int> list = inOrder ? numbers.ToList() : numbers.OrderBy(n => n).ToList();
            return list.Zip(list.Skip(1), (a, b) => b - a == 1).All(step => step);
        }

        public static bool NotNullEmptyWhiteSpace(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static bool IsNullEmptyEmptySpace(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        /// <summary>Returns <paramref name="value"/>, or <paramref name="fallback"/> when it is null or empty.</summary>
        public static string OrDefault(string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static string RemoveStrFromBeginning(this string s, string prefix)
        {
            return s != null && prefix != null && s.StartsWith(prefix, StringComparison.Ordinal) ? s.Substring(prefix.Length) : s;
        }

        public static string TrimIfEndsWith(this string s, string suffix)
        {
            return s != null && !string.IsNullOrEmpty(suffix) && s.EndsWith(suffix, StringComparison.Ordinal) ? s.Substring(0, s.Length - suffix.Length) : s;
        }

        /// <summary>Removes every trailing occurrence of <paramref name="suffix"/>.</summary>
        public static string TrimEnd(string s, string suffix)
        {
            if (s == null || string.IsNullOrEmpty(suffix))
                return s;
            while (s.EndsWith(suffix, StringComparison.Ordinal))
                s = s.Substring(0, s.Length - suffix.Length);
            return s;
        }

        public static string RemoveWhitespace(this string s)
        {
            return s == null ? null : new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        public static string Truncate(string s, int maxLength)
        {
            return s == null || s.Length <= maxLength ? s : s.Substring(0, maxLength);
        }

        /// <summary>Cuts <paramref name="s"/> to at most <paramref name="byteLength"/> UTF-8 bytes and pads it with spaces to exactly that many.</summary>
        public static string TruncateAndPadRightByteLength(string s, int byteLength)
        {
            s = s ?? string.Empty;
            while (Encoding.UTF8.GetByteCount(s) > byteLength)
                s = s.Substring(0, s.Length - 1);
            return s + new string(' ', byteLength - Encoding.UTF8.GetByteCount(s));
        }

        /// <summary>Repeats <paramref name="s"/> <paramref name="count"/> times joined by <paramref name="separator"/>;
        /// with <paramref name="trimLast"/> no separator follows the last one.</summary>
        public static string RepeatStringWithStrAppended(string s, int count, string separator, bool trimLast)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
                sb.Append(s).Append(separator);
            if (trimLast && sb.Length >= separator.Length && count > 0)
                sb.Length -= separator.Length;
            return sb.ToString();
        }

        /// <summary>Parses the text as an integer, 0 when it is not one.</summary>
        public static int ToInteger(this string s)
        {
            int result;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>The text with its first character in upper case ("switcher_v1" gives "Switcher_v1").</summary>
        public static string UppercaseFirstChar(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
        }

        /// <summary>Parses the text as a number (invariant culture), 0 when it is not one.</summary>
        public static double ToDouble(this string s)
        {
            double result;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
        }

        /// <summary>The number made of the trailing digits ("dsk12" gives 12), 0 when there are none.</summary>
        public static int ExtractNumberAtEnd(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;
            int i = s.Length;
            while (i > 0 && char.IsDigit(s[i - 1]))
                i--;
            return s.Substring(i).ToInteger();
        }

        /// <summary>The number made of all the digits in the text ("input_3" gives 3), 0 when there are none.</summary>
        public static int ExtractNumbersAsInt(this string s)
        {
            return s == null ? 0 : new string(s.Where(char.IsDigit).ToArray()).ToInteger();
        }

        public static double roundValue(double value, double step)
        {
            return Math.Round(value / step) * step;
        }

        /// <summary>The text without the given ending; text that does not end with it is returned as it is.</summary>
        public static string RemoveStrFromEnd(this string s, string end)
        {
            return s != null && !string.IsNullOrEmpty(end) && s.EndsWith(end, StringComparison.Ordinal) ? s.Substring(0, s.Length - end.Length) : s;
        }

        /// <summary>The text count times, numbered from start: "ptz_input".RepeatStringWithIndexAppended(2, 1) gives ptz_input1, ptz_input2.</summary>
        public static IEnumerable<string> RepeatStringWithIndexAppended(this string s, int count, int start)
        {
            return Enumerable.Range(start, count).Select(i => s + i.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region collections

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        /// <summary>The same as ForEach (the main window's deferred actions run through it).</summary>
        public static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>Adds <paramref name="value"/> to the list kept under <paramref name="key"/>, creating the list when needed.</summary>
        public static void AddOrUpdateList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> list;
            if (!dictionary.TryGetValue(key, out list))
                dictionary[key] = list = new List<TValue>();
            list.Add(value);
        }

        /// <summary>Adds <paramref name="value"/> to the set kept under <paramref name="key"/>, creating the set when needed.</summary>
        public static void AddOrUpdateList<TKey, TValue>(this IDictionary<TKey, HashSet<TValue>> dictionary, TKey key, TValue value)
        {
            HashSet<TValue> set;
            if (!dictionary.TryGetValue(key, out set))
                dictionary[key] = set = new HashSet<TValue>();
            set.Add(value);
        }

        /// <summary>The items ordered as in <paramref name="order"/>; items not in it come last, in their own order.</summary>
        public static List<T> OrderByUsingIndexOf<T>(this List<T> items, IList<T> order)
        {
            return items.OrderBy(i => order.IndexOf(i) < 0 ? int.MaxValue : order.IndexOf(i)).ToList();
        }

        public static Dictionary<HashSet<TKey>, TValue> CreateHashSetAsKeyDictionary<TKey, TValue>()
        {
            return new Dictionary<HashSet<TKey>, TValue>(HashSet<TKey>.CreateSetComparer());
        }

        public static List<T> EnumToList<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        public static bool IsKeyValuePairNotDefault<TKey, TValue>(KeyValuePair<TKey, TValue> pair)
        {
            return !pair.Equals(default(KeyValuePair<TKey, TValue>));
        }

        /// <summary>The pair is the default one (what FirstOrDefault gives when nothing matched).</summary>
        public static bool IsNull<TKey, TValue>(this KeyValuePair<TKey, TValue> pair)
        {
            return !IsKeyValuePairNotDefault(pair);
        }

        /// <summary>The bits as a number, bit 0 lowest; only the first 32 bits count.</summary>
        public static int ToInt(this System.Collections.BitArray bits)
        {
            int value = 0;
            for (int i = 0; i < Math.Min(bits.Length, 32); i++)
                if (bits[i]) value |= 1 << i;
            return value;
        }

        #endregion

        #region xml

        public static bool IsXAttributeExist(this XElement element, string name)
        {
            return element != null && element.Attribute(name) != null;
        }

        public static bool IsXAttributeExistAndNotNull(this XElement element, string name)
        {
            return element != null && element.Attribute(name) != null && !string.IsNullOrEmpty(element.Attribute(name).Value);
        }

        /// <summary>The attribute's value converted to T, or <paramref name="defaultValue"/> when it is missing or does not convert.</summary>
        public static T GetXAttrValueOrDefault<T>(this XAttribute attribute, T defaultValue)
        {
            if (attribute == null)
                return defaultValue;
            try
            {
                return (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static bool TryGetValueFromAttribute<T>(this XElement element, string name, out T value)
        {
            value = default(T);
            XAttribute attribute = element == null ? null : element.Attribute(name);
            if (attribute == null)
                return false;
            try
            {
                value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), attribute.Value, true) : (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Puts the attribute's value into <paramref name="value"/> (emptied first); false when the attribute is missing.</summary>
        public static bool TryGetValueFromAttribute(XElement element, string name, StringBuilder value)
        {
            value.Clear();
            XAttribute attribute = element == null ? null : element.Attribute(name);
            if (attribute == null)
                return false;
            value.Append(attribute.Value);
            return true;
        }

        public static bool XElementsEqual(XElement a, XElement b)
        {
            return XNode.DeepEquals(a, b);
        }

        /// <summary>Compares two elements after validating them against the schemas (filling defaults) and ordering their attributes.</summary>
        public static bool IsXElementsNormalizedEqual(XElement a, XElement b, XmlSchemaSet schemas)
        {
            return XNode.DeepEquals(Normalize(a, schemas), Normalize(b, schemas));
        }

        private static XElement Normalize(XElement element, XmlSchemaSet schemas)
        {
            XDocument doc = new XDocument(new XElement(element));
            if (schemas != null)
                doc.Validate(schemas, null, true);
            return NormalizeElement(doc.Root);
        }

        private static XElement NormalizeElement(XElement element)
        {
            return new XElement(element.Name,
                element.Attributes().Where(a => !a.IsNamespaceDeclaration).OrderBy(a => a.Name.ToString()),
                element.HasElements ? element.Elements().Select(NormalizeElement) : (object)element.Value);
        }

        #endregion

        #region visual tree

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                    return parent;
            }
            return LogicalTreeHelper.GetParent(child);
        }

        private static DependencyObject GetParentOrTemplatedParent(DependencyObject child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null && (fe.Parent != null || fe.TemplatedParent != null))
                return fe.Parent ?? fe.TemplatedParent;
            return GetParent(child);
        }

        private static T FindParent<T>(DependencyObject start, Func<DependencyObject, DependencyObject> up, Func<T, bool> match) where T : class
        {
            for (DependencyObject current = start == null ? null : up(start); current != null; current = up(current))
            {
                T found = current as T;
                if (found != null && (match == null || match(found)))
                    return found;
            }
            return null;
        }

        private static bool DoAction<T>(T found, Action<T> action) where T : class
        {
            if (found == null)
                return false;
            action(found);
            return true;
        }

        public static T FindSpecificParent<T>(this DependencyObject child, Func<T, bool> match = null) where T : DependencyObject
        {
            return FindParent(child, GetParent, match);
        }

        public static T FindSpecificVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            for (DependencyObject current = child; current != null; current = VisualTreeHelper.GetParent(current))
            {
                if (current is T)
                    return (T)current;
            }
            return null;
        }

        public static bool FindSpecificParentAndDoAction<T>(this DependencyObject child, Action<T> action) where T : DependencyObject
        {
            return DoAction(FindParent<T>(child, GetParent, null), action);
        }

        public static bool FindSpecificParentIncludingSelfAndDoAction<T>(this DependencyObject child, Action<T> action) where T : DependencyObject
        {
            return DoAction(child as T ?? FindParent<T>(child, GetParent, null), action);
        }

        public static bool FindSpecificParentByNameAndDoAction<T>(this DependencyObject child, string name, Action<T> action) where T : FrameworkElement
        {
            return DoAction(FindParent<T>(child, GetParent, p => p.Name == name), action);
        }

        public static bool FindSpecificParentOrTemplatedParentAndDoAction<T>(this FrameworkElement child, Action<T> action) where T : DependencyObject
        {
            return DoAction(FindParent<T>(child, GetParentOrTemplatedParent, null), action);
        }

        public static bool FindSpecificParentOrTemplatedParentByNameAndDoAction<T>(this FrameworkElement child, string name, Action<T> action) where T : FrameworkElement
        {
            return DoAction(FindParent<T>(child, GetParentOrTemplatedParent, p => p.Name == name), action);
        }

        /// <summary>Walks the visual tree first and the logical/templated parent where the visual tree ends.</summary>
        public static bool FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction<T>(this FrameworkElement child, Action<T> action) where T : DependencyObject
        {
            Func<DependencyObject, DependencyObject> up = d => (d is Visual ? VisualTreeHelper.GetParent(d) : null) ?? GetParentOrTemplatedParent(d);
            return DoAction(FindParent<T>(child, up, null), action);
        }

        public static DependencyObject FindVisualRoot(DependencyObject element)
        {
            DependencyObject current = element;
            for (DependencyObject parent = current; parent != null; parent = GetParent(parent))
                current = parent;
            return current;
        }

        public static Window GetParentWindow(this DependencyObject child)
        {
            return child as Window ?? FindParent<Window>(child, GetParent, null) ?? (child == null ? null : Window.GetWindow(child));
        }

        /// <summary>Every descendant of type T, depth first: the visual children and the logical ones (a tab
        /// item's content, a menu's items) that are not in the visual tree below their parent.</summary>
        public static IEnumerable<T> FindAllChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (T child in FindAllChildren<T>(parent, new HashSet<DependencyObject>()))
                yield return child;
        }

        private static IEnumerable<T> FindAllChildren<T>(DependencyObject parent, HashSet<DependencyObject> seen) where T : DependencyObject
        {
            if (parent == null)
                yield break;
            var children = Enumerable.Range(0, parent is Visual || parent is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(parent) : 0).Select(i => VisualTreeHelper.GetChild(parent, i))
                .Concat(LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>()).ToList();
            foreach (DependencyObject child in children)
            {
                if (!seen.Add(child))
                    continue;
                if (child is T)
                    yield return (T)child;
                foreach (T descendant in FindAllChildren<T>(child, seen))
                    yield return descendant;
            }
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            return FindAllChildren<T>(parent);
        }

        public static void FindAllCntrlsOfTypeTAndDoAction<T>(this DependencyObject parent, Action<T> action) where T : DependencyObject
        {
            foreach (T child in FindAllChildren<T>(parent).ToList())
                action(child);
        }

        /// <summary>The first visual descendant of type T with the given name (any T when the name is empty).</summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            return FindAllChildren<T>(parent).FirstOrDefault(c => string.IsNullOrEmpty(childName) || ((c as FrameworkElement) != null && (c as FrameworkElement).Name == childName));
        }

        public static T FindDeepVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindAllChildren<T>(parent).FirstOrDefault();
        }

        /// <summary>Where <paramref name="element"/>'s top left corner sits in <paramref name="relativeTo"/>'s coordinates.</summary>
        public static Point GetPosition(Visual relativeTo, Visual element)
        {
            return element.TransformToAncestor(relativeTo).Transform(new Point(0, 0));
        }

        public static bool IsCurrentMouseCoordinateWithinControlRelative2Window(FrameworkElement control)
        {
            Point p = Mouse.GetPosition(control);
            return p.X >= 0 && p.Y >= 0 && p.X <= control.ActualWidth && p.Y <= control.ActualHeight;
        }

        #endregion

        #region windows and files

        public static System.Windows.Forms.Screen GetWindowScreen(IntPtr handle)
        {
            return System.Windows.Forms.Screen.FromHandle(handle);
        }

        /// <summary>Centres <paramref name="window"/> on <paramref name="screen"/>'s working area (the owner gives the DPI scale).</summary>
        public static void SetWindowScreen(Window owner, Window window, System.Windows.Forms.Screen screen)
        {
            PresentationSource source = owner == null ? null : PresentationSource.FromVisual(owner);
            Matrix toDevice = source != null && source.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice : Matrix.Identity;
            System.Drawing.Rectangle area = screen.WorkingArea;
            Point topLeft = toDevice.Transform(new Point(area.Left, area.Top));
            Point size = toDevice.Transform(new Point(area.Width, area.Height));
            double width = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
            double height = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = topLeft.X + Math.Max(0, (size.X - width) / 2);
            window.Top = topLeft.Y + Math.Max(0, (size.Y - height) / 2);
        }

        /// <summary>The first visual descendant of type T, or null.</summary>
        public static T GetDescendantByType<T>(this Visual element) where T : Visual
        {
            return FindAllChildren<T>(element).FirstOrDefault();
        }

        /// <summary>Whether any part of the element lies within the container's visible area.</summary>
        public static bool IsUserControlPartiallyVisible(this FrameworkElement element, FrameworkElement container)
        {
            if (!element.IsVisible)
                return false;
            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            return new Rect(0, 0, container.ActualWidth, container.ActualHeight).IntersectsWith(bounds);
        }

        /// <summary>Runs a file system enumeration; false when it hit a folder it may not read or that went away.</summary>
        public static bool HandleEnumerateFilesDirectoriesTryCatch(Action enumerate)
        {
            try
            {
                enumerate();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
        }

        #endregion
    }

    /// <summary>The ref form of <see cref="ControlsHelper.TryGetValueFromAttribute{T}(XElement, string, out T)"/>: the value is left alone when the attribute is missing.</summary>
    public static class XElementExtensions
    {
        public static bool TryGetValueFromAttribute<T>(this XElement element, string name, ref T value)
        {
            T found;
            if (!element.TryGetValueFromAttribute(name, out found))
                return false;
            value = found;
            return true;
        }
    }
}
