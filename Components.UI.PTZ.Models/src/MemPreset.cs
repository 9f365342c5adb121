using System.IO;
using System.Linq;
using Components.UI.Config;
using Components.UI.VideoControls;

namespace Components.UI.PTZ.Models
{
    /// <summary>
    /// A camera preset slot. Its thumbnail, alias and comment belong to the camera (its GlobalId),
    /// so they follow the camera when its connection changes; the slot counts as empty until a
    /// snapshot has been saved for it.
    /// </summary>
    public class MemPreset : VideoControls.PresetDock.MemPreset
    {
        private readonly Camera _camera;

        public MemPreset(int index, string name, Camera camera)
            : base(index, name, "jpg")
        {
            _camera = camera;
            UpdateThumbnail();
        }

        private string Key
        {
            get
            {
                var id = _camera.GlobalId;
                return id == null ? null : string.Join("_", id.Select(s => s ?? string.Empty)) + "_" + Index;
            }
        }

        private string SnapshotFilename
        {
            get
            {
                var key = Key;
                if (key == null) return null;
                key = string.Concat(key.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
                return SessionHandler.GetSessionHandler().GetDirectory() + @"presets\ptz\" + key + ".jpg";
            }
        }

        public string Alias
        {
            get { return Key == null ? string.Empty : SessionHandler.GetSessionHandler().GetAttribute(Key, "ptz_preset_aliases"); }
            set { SetText(value, "ptz_preset_aliases", "Alias"); }
        }

        public string Comment
        {
            get { return Key == null ? string.Empty : SessionHandler.GetSessionHandler().GetAttribute(Key, "ptz_preset_comments"); }
            set { SetText(value, "ptz_preset_comments", "Comment"); }
        }

        private void SetText(string value, string element, string property)
        {
            if (Key == null) return;
            SessionHandler.GetSessionHandler().SetAttribute(Key, value, element, true);
            NotifyPropertyChanged(property);
            _camera.UpdateDatalink(this);
        }

        public override bool IsEmpty
        {
            get { return SnapshotFilename == null || !File.Exists(SnapshotFilename); }
        }

        /// <summary>
        /// Points the thumbnail at this camera's snapshot file and reloads alias and comment.
        /// </summary>
        public void UpdateThumbnail()
        {
            DefaultThumbUri = SnapshotFilename == null ? string.Empty : "file://" + SnapshotFilename;
            RefreshThumbnail(true);
            NotifyPropertyChanged("Alias");
            NotifyPropertyChanged("Comment");
        }

        /// <summary>
        /// Grabs the camera's switcher input into the snapshot file; a camera without an input
        /// or identity takes none.
        /// </summary>
        public void SaveSnapshot()
        {
            var path = SnapshotFilename;
            var input = _camera.Column?.SwitcherInputNumber;
            if (path == null || input == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            TeeManager.SingletonInstance.TakeSnapshot(Framework.UI.Video.Switcher.Thumbnail.Thumbnail.VideoSourceType.Tch, input.Value, path, null, 200, false, false,
                (file, warning, error, data) =>
                {
                    if (!string.IsNullOrEmpty(error)) return;
                    UpdateThumbnail();
                    Config.UpdateXmlPage();
                });
        }
    }
}
