using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Framework.UI;
using FrameWork.Communication3.CLR;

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
        /// Puts an lnkxml into an item; a null lnkxml leaves the item as it is. One with no is_title
        /// (a buffer's own lnkxml) keeps what the file's extension gave.
        /// </summary>
        public static void ApplyXml(XElement lnkxml, string shortcutsPrefix, FBBinDataItem item)
        {
            if (lnkxml == null || item == null)
                return;
            item.ShortcutsPrefix = shortcutsPrefix;
            item.Filename = (string)lnkxml.Attribute("filename") ?? string.Empty;
            item.IsTitle = (bool?)lnkxml.Attribute("is_title") ?? item.IsTitle;
            item.IsAnimated = (bool?)lnkxml.Attribute("is_animated") ?? false;
            item.ExtraData = lnkxml.Element("data") != null ? new XElement(lnkxml.Element("data")) : null;
        }

        /// <summary>
        /// The lnkxml of what the buffer holds now: its BUFFER n\BUFFER n.lnkxml (which a bin's
        /// buffer writes too) read into the item where there is one, else the item.
        /// </summary>
        public XElement GetCurrentXml()
        {
            if (File.Exists(LnkXmlPath))
                ApplyXml(XElement.Load(LnkXmlPath), ShortcutsPrefix, FbDataItem);
            return GetXml(FbDataItem);
        }

        /// <summary>
        /// BUFFER n\BUFFER n.lnkxml in the frame buffers' watch folder; null with no folder.
        /// </summary>
        private string LnkXmlPath
        {
            get
            {
                string watchFolder = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.FrameBuffer);
                return string.IsNullOrEmpty(watchFolder) ? null : Path.Combine(watchFolder, string.Format("BUFFER {0}\\BUFFER {1}.lnkxml", BufferNumber, BufferNumber));
            }
        }

        /// <summary>
        /// Loads a snapshot slot into the buffer, gives the keyer the state saved with it and
        /// writes the buffer's lnkxml, which the engine shows.
        /// </summary>
        public void LoadFromSnapshot(XElement lnkxml)
        {
            ApplyXml(lnkxml, ShortcutsPrefix, FbDataItem);
            XElement dsk = lnkxml.Element("data")?.Element("dsk");
            if (dsk != null && Model != null)
            {
                Model.LoadState(dsk, skipSource: true);
            }
            WriteLnkXml();
        }

        /// <summary>
        /// Writes BUFFER n\BUFFER n.lnkxml in the frame buffers' watch folder from the item now in
        /// the buffer, as a bin's buffer does (FrameBufferItem.WriteLnkXmlFromPreset), and asks the
        /// file watcher to reload it.
        /// </summary>
        private void WriteLnkXml()
        {
            string lnkXmlPath = LnkXmlPath;
            if (lnkXmlPath == null)
                return;
            // Don't allow a recursive lnkxml pointing to itself
            if (IoPathUtilities.ComparePaths(lnkXmlPath, FbDataItem.Filename) == 0)
                return;

            var lnkxml = new XElement("lnkxml",
                                      new XAttribute("filename", FbDataItem.Filename ?? string.Empty),
                                      new XAttribute("preset", FbDataItem.Index),
                                      new XAttribute("uuid", Guid.NewGuid()));
            if (FbDataItem.IsTitle && FbDataItem.ExtraData != null && FbDataItem.ExtraData.HasElements)
                lnkxml.Add(FbDataItem.ExtraData);
            SaveLnkXml(lnkxml, lnkXmlPath);
            using (Xml xml = new Xml(new XElement("refresh", new XAttribute("input", BufferNumber - 1)).ToString()))
            {
                xml.Send("filewatcher:command");
            }
        }

        /// <summary>
        /// Saves a buffer's lnkxml through a temp file copied over it, so the watcher never reads
        /// a half-written one; a failed try is retried twice after 10 ms.
        /// </summary>
        internal static void SaveLnkXml(XElement lnkxml, string lnkXmlPath)
        {
            string tempFile = Path.GetTempFileName();
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    lnkxml.Save(tempFile);
                    File.Copy(tempFile, lnkXmlPath, true);
                    File.Delete(tempFile);
                    break;
                }
                catch
                {
                    Thread.Sleep(10);
                }
            }
        }
    }
}
