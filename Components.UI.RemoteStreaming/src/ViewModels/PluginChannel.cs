/*
 * Bindable settings for a single channel: name, protocol, stream id, primary and backup URLs, id,
 * access and refresh tokens, and format. Each property reads and writes the base class's property
 * store under a string key, and the class holds no other logic.
 */
using Components.UI.Controls;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public sealed class PluginChannel : DynamicBindableObject
    {
		public string Name
		{
			get{ return GetPropertyValue<string>( "Name" ); }
			set{ SetPropertyValue( "Name", value );	}
		}

        public string Protocol
        {
            get { return GetPropertyValue<string>("Protocol"); }
            set { SetPropertyValue("Protocol", value); }
        }

        public string StreamId
        {
            get { return GetPropertyValue<string>("StreamId"); }
            set { SetPropertyValue("StreamId", value); }
        }

        public string PrimaryUrl
        {
            get { return GetPropertyValue<string>("PrimaryUrl"); }
            set { SetPropertyValue("PrimaryUrl", value); }
        }

        public string BackupUrl
        {
            get { return GetPropertyValue<string>("BackupUrl"); }
            set { SetPropertyValue("BackupUrl", value); }
        }

        public string ID
        {
            get { return GetPropertyValue<string>("ID"); }
            set { SetPropertyValue("ID", value); }
        }

        public string AccessToken
        {
            get { return GetPropertyValue<string>("AccessToken"); }
            set { SetPropertyValue("AccessToken", value); }
        }

        public string RefreshToken
        {
            get { return GetPropertyValue<string>("RefreshToken"); }
            set { SetPropertyValue("RefreshToken", value); }
        }
        
        /// <summary>
        /// This property reads and writes the store key "Format", not a key matching the property's
        /// own name, so any code that looks up the store by key must use "Format".
        /// </summary>
        public string Foramt
        {
            get { return GetPropertyValue<string>("Format"); }
            set { SetPropertyValue("Format", value); }
        }
    }
}
