using System.Collections.ObjectModel;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    /// <summary>
    /// A frame buffer with no bin of its own: a title keyer's buffer whose content comes from the
    /// keyer's snapshot slots (lnkxml elements: filename, preset index, title data).
    /// </summary>
    public class StaticFrameBuffer : ITitleHost
    {
        public StaticFrameBuffer(int bufferNumber)
        {
            BufferNumber = bufferNumber;
            ShortcutsPrefix = string.Format("bfr{0}", bufferNumber);
            FbDataItem = new FBBinDataItem { Index = 0, ShortcutsPrefix = ShortcutsPrefix };
        }

        public int BufferNumber { get; }

        public string ShortcutsPrefix { get; }

        public DskModel Model { get; set; }

        public ObservableCollection<FBBinDataItem> DataItems { get; set; }

        /// <summary>
        /// The item now in the buffer.
        /// </summary>
        public FBBinDataItem FbDataItem { get; }

        /// <summary>
        /// The lnkxml of an item.
        /// </summary>
        public static XElement GetXml(FBBinDataItem item)
        {
            var lnkxml = new XElement("lnkxml",
                                      new XAttribute("filename", item.Filename ?? string.Empty),
                                      new XAttribute("preset", item.Index),
                                      new XAttribute("is_title", item.IsTitle),
                                      new XAttribute("is_animated", item.IsAnimated));
            if (item.ExtraData != null)
            {
                lnkxml.Add(new XElement(item.ExtraData));
            }
            return lnkxml;
        }

        /// <summary>
        /// Puts an lnkxml into an item; a null lnkxml leaves the item as it is.
        /// </summary>
        public static void ApplyXml(XElement lnkxml, string shortcutsPrefix, FBBinDataItem item)
        {
            if (lnkxml == null || item == null)
                return;
            item.ShortcutsPrefix = shortcutsPrefix;
            item.Filename = (string)lnkxml.Attribute("filename") ?? string.Empty;
            item.IsTitle = (bool?)lnkxml.Attribute("is_title") ?? false;
            item.IsAnimated = (bool?)lnkxml.Attribute("is_animated") ?? false;
            item.ExtraData = lnkxml.Element("data") != null ? new XElement(lnkxml.Element("data")) : null;
        }

        public XElement GetCurrentXml() => GetXml(FbDataItem);

        /// <summary>
        /// Loads a snapshot slot into the buffer and gives the keyer the state saved with it.
        /// </summary>
        public void LoadFromSnapshot(XElement lnkxml)
        {
            ApplyXml(lnkxml, ShortcutsPrefix, FbDataItem);
            XElement dsk = lnkxml.Element("data")?.Element("dsk");
            if (dsk != null && Model != null)
            {
                Model.LoadState(dsk, skipSource: true);
            }
        }
    }
}
