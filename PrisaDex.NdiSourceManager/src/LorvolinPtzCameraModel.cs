/*
 * Describes a Lorvolin PTZ RTSP source whose URL path ends with a stream chosen by index. The
 * index is stored twice: as SelectedStreamIndex, which is saved to the registry and used by Clone,
 * and as the SelectedStream object, which builds the URL. Only the constructors set both, so code
 * that changes one must also change the other.
 */
using Microsoft.Win32;
using System.Collections.Generic;

namespace PrisaDex.NdiSourceManager
{
    public class LorvolinPtzCameraModel : IpCameraModel
    {

        public string Username { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Each read builds a new list of four streams with indices 0 to 3, so editing the returned
        /// list has no lasting effect.
        /// </summary>
        public static List<LorvolinPtzStream> AvailableStreams
        {
            get
            {
                var streams = new List<LorvolinPtzStream>() { };
                for (var i = 0; i < 4; i++)
                {
                    streams.Add(new LorvolinPtzStream(i));
                }
                return streams;
            }
        }
        /// <summary>
        /// Setting this does not update SelectedStreamIndex, and the reverse is also true.
        /// </summary>
        public LorvolinPtzStream SelectedStream { get; set; }
        public int SelectedStreamIndex { get; set; }

        /// <summary>
        /// A new source defaults to port 554 and stream 0.
        /// </summary>
        public LorvolinPtzCameraModel()
        {
            Port = 554;
            SelectedStreamIndex = 0;
            SelectedStream = new LorvolinPtzStream(0);
        }

        /// <summary>
        /// Any integer is accepted as streamIndex, even though AvailableStreams offers only 0 to 3.
        /// </summary>
        public LorvolinPtzCameraModel(string cameraName, string memo, string ip, string username, string password, int port, int streamIndex)
        {
            CameraName = cameraName;
            Memo = memo;
            Ip = ip;
            Username = username;
            Password = password;
            Port = port;
            SelectedStreamIndex = streamIndex;
            // Url dereferences SelectedStream, so it must be set before Url is read.
            SelectedStream = new LorvolinPtzStream(streamIndex);
        }

        public override string Manufacturer
        {
            get
            {
                return "Lorvolin";
            }
        }

        public override string CameraType
        {
            get
            {
                return "Lorvolin PTZ";
            }
        }

        public override string Url
        {
            get
            {
                // SelectedStream.GetUrl() supplies the last path segment after
                // "/MediaInput/h264/". A null SelectedStream makes this getter throw
                // NullReferenceException.
                return "rtsp://" + formatUsernameAndPassword(Username, Password) + Ip + ":" + Port + "/MediaInput/h264/" + SelectedStream.GetUrl();
            }
        }

        public override void SaveToRegistry(RegistryKey key)
        {
            key.SetValue("Enabled", Enabled ? 1 : 0, RegistryValueKind.DWord);
            key.SetValue("ClockType", ClockType, RegistryValueKind.DWord);
            key.SetValue("Manufacturer", Manufacturer);
            key.SetValue("CameraType", CameraType);
            key.SetValue("URL", Url);
            if (CameraName != null)
                key.SetValue("Name", CameraName);
            if (Memo != null)
                key.SetValue("Memo", Memo);
            if (Ip != null)
                key.SetValue("IP", Ip);
            if (Username != null)
                key.SetValue("Username", Username);
            if (Password != null)
                key.SetValue("Password", Password);
            key.SetValue("Port", Port, RegistryValueKind.DWord);
            // Only the index is persisted, not the stream object. The URL saved above already
            // contains that stream's segment.
            key.SetValue("StreamIndex", SelectedStreamIndex, RegistryValueKind.DWord);
            key.Close();
        }

        public override object Clone()
        {
            // Passing SelectedStreamIndex means the clone builds a new stream object from the
            // index instead of sharing SelectedStream.
            return CopyModes(new LorvolinPtzCameraModel(CameraName, Memo, Ip, Username, Password, Port, SelectedStreamIndex));
        }
    }
}
