using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Components.UI.Config;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// What one monitor tile shows and how. Each setting is kept in the session under the tile's
    /// save name, so a tile finds its source and overlays again on the next start; IsFullScreen
    /// and CurrentScopesSource follow the layout and are not kept.
    /// </summary>
    public class IsoMonitorData : INotifyPropertyChanged
    {
        const string SessionSection = "iso_monitors";
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public IsoMonitorData(string saveName)
        {
            SaveName = saveName;
        }

        public string SaveName { get; private set; }

        public IsoSource IsoSource { get { return Get(IsoSource.None); } set { Set(value); } }
        public int IsoSourceIndex { get { return Get(-1); } set { Set(value); } }
        public int SwitcherIoIndex { get { return Get(-1); } set { Set(value); } }
        public IsoBus BusFollowing { get { return Get(IsoBus.None); } set { Set(value); } }
        public IsoMode IsoMode { get { return Get(IsoMode.Monitor); } set { Set(value); } }
        public IsoType IsoType { get { return Get(IsoType.Unknown); } set { Set(value); } }
        public ScopeType ScopeType { get { return Get(ScopeType.NotScope); } set { Set(value); } }
        public string ImagePath { get { return Get<string>(null); } set { Set(value); } }
        public bool ShowsMesClean { get { return Get(false); } set { Set(value); } }
        public bool ShowsAlpha { get { return Get(false); } set { Set(value); } }
        public bool IsPtzPresetsPane { get { return Get(false); } set { Set(value); } }
        public bool IsFullScreenTimecode { get { return Get(false); } set { Set(value); } }
        public bool IsFullScreenThumbnail { get { return Get(false); } set { Set(value); } }
        public bool IsTrackingVisible { get { return Get(false); } set { Set(value); } }
        public bool HasTallyBorders { get { return Get(false); } set { Set(value); } }
        public bool AreHotSpotsVisible { get { return Get(false); } set { Set(value); } }
        public bool ShowsIllegalColors { get { return Get(false); } set { Set(value); } }
        public bool IsHorizontalFlipped { get { return Get(false); } set { Set(value); } }
        public bool HasVuMeters { get { return Get(false); } set { Set(value); } }
        public bool HasExtraChannelsVuMeters { get { return Get(false); } set { Set(value); } }
        public bool HasTitleSafe { get { return Get(false); } set { Set(value); } }
        public bool HasSquareSafe { get { return Get(false); } set { Set(value); } }
        public bool Has43Safe { get { return Get(false); } set { Set(value); } }
        public bool HasCheckerboard { get { return Get(false); } set { Set(value); } }
        public bool HasCenterCross { get { return Get(false); } set { Set(value); } }
        public bool BlueOnly { get { return Get(false); } set { Set(value); } }
        public bool IsFullScreen { get { return Get(false, false); } set { Set(value, false); } }
        public string CurrentScopesSource { get { return Get(string.Empty, false); } set { Set(value ?? string.Empty, false); } }

        /// <summary>
        /// Every kept setting goes back to its default (in the session too).
        /// </summary>
        public void ClearData()
        {
            m_Values.Clear();
            var session = SessionHandler.GetSessionHandler();
            foreach (var name in SettingNames)
            {
                session.SetAttribute(SaveName + "_" + name, null, SessionSection, false);
            }
            foreach (var name in SettingNames)
            {
                Notify(name);
            }
        }

        /// <summary>
        /// Tells the tile to apply its source settings again.
        /// </summary>
        public void ResetSource()
        {
            foreach (var name in new[] { "IsoMode", "IsoSource", "IsoSourceIndex", "SwitcherIoIndex", "BusFollowing" })
            {
                Notify(name);
            }
        }

        /// <summary>
        /// Detaches every listener; the tile is gone.
        /// </summary>
        public void Cleanup()
        {
            PropertyChanged = null;
        }

        static readonly string[] SettingNames = Array.ConvertAll(typeof(IsoMonitorData).GetProperties(), p => p.Name);

        T Get<T>(T defaultValue, bool kept = true, [CallerMemberName] string name = null)
        {
            object value;
            if (m_Values.TryGetValue(name, out value))
            {
                return (T)value;
            }
            T result = defaultValue;
            if (kept)
            {
                string saved = SessionHandler.GetSessionHandler().GetAttribute(SaveName + "_" + name, SessionSection);
                if (!string.IsNullOrEmpty(saved))
                {
                    try
                    {
                        result = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), saved) : (T)Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        result = defaultValue;
                    }
                }
            }
            m_Values[name] = result;
            return result;
        }

        void Set<T>(T value, bool kept = true, [CallerMemberName] string name = null)
        {
            object old;
            if (m_Values.TryGetValue(name, out old) && Equals(old, value))
            {
                return;
            }
            m_Values[name] = value;
            if (kept)
            {
                SessionHandler.GetSessionHandler().SetAttribute(SaveName + "_" + name,
                    value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture), SessionSection, false);
            }
            Notify(name);
        }

        void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
