/*
 * Models a camera's connection settings as bound view models: a connection type plus serial and IP
 * sub-settings. Every setter returns early on an unchanged value and raises property change. The
 * serial and IP setters push the new value to the camera's macros through the parent chain, from
 * the sub-setting to Connection to Camera. They then refresh the camera's thumbnail paths for the
 * values that affect them.
 */
using System;
using Framework.UI.Video;

namespace Components.UI.PTZ.Models
{
	public class Connection : ViewModel<FrameWork.Data.PTZ.config.Types.connection_setting.Builder>
	{
		private FrameWork.Data.PTZ.config.Types.connection_type_enum _type;
		private Connection_Serial _serial;
		private Connection_IP _ip;

		public Connection(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public FrameWork.Data.PTZ.config.Types.connection_type_enum Type
		{
			get { return _type; }
			set
			{
				if (value == _type) { return; }

				_type = value;
				NotifyPropertyChanged("Type");
				// Changing the type only refreshes thumbnail paths; nothing is sent to the macros.
				Camera.UpdateThumbnailPaths();
			}
		}

		[VmBinding]
		public Connection_Serial Serial
		{
			get { return _serial; }
			set
			{
				if (value == _serial) { return; }

				_serial = value;
				NotifyPropertyChanged("Serial");
			}
		}

		[VmBinding("Ip")]
		public Connection_IP IP
		{
			get { return _ip; }
			set
			{
				if (value == _ip) { return; }

				_ip = value;
				NotifyPropertyChanged("IP");
			}
		}


        /// <summary>
        /// The parent cast to Camera, or null when the parent is something else.
        /// </summary>
        public Camera Camera { get { return _parent as Camera; } }
	}

	public class Connection_Serial : ViewModel<FrameWork.Data.PTZ.config.Types.connection_serial_setting.Builder>
	{
		private String _port;
		private Int32 _chain_Index;
		private Int32 _speed;
		
		public Connection_Serial(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public String Port
		{
			get { return _port; }
			set
			{
				if (value == _port) { return; }

				_port = value;
				NotifyPropertyChanged("Port");
				// Order matters: listeners are notified first, then the macros get the new port,
				// then thumbnail paths are rebuilt.
				Connection.Camera.SendToMacros(Constants.Commands.SetSerialPort, value);
				Connection.Camera.UpdateThumbnailPaths();
			}
		}

		[VmBinding]
		public Int32 Speed
		{
			get { return _speed; }
			set
			{
				if (value == _speed) { return; }

				_speed = value;
				NotifyPropertyChanged("Speed");
				// Baud rate is sent to the macros but doesn't refresh thumbnail paths, unlike port
				// and chain index.
				Connection.Camera.SendToMacros(Constants.Commands.SetSerialBaudrate, value);
			}
		}

		[VmBinding]
		public Int32 ChainIndex
		{
			get { return _chain_Index; }
			set
			{
				if (value == _chain_Index) { return; }

				_chain_Index = value;
				NotifyPropertyChanged("ChainIndex");
				Connection.Camera.SendToMacros(Constants.Commands.SetChainIndex, value);
				Connection.Camera.UpdateThumbnailPaths();
			}
		}

        /// <summary>
        /// Walks up to the parent Connection, whose Camera property the setters use.
        /// </summary>
        public Connection Connection { get { return _parent as Connection; } }
	}

    public class Connection_IP : ViewModel<FrameWork.Data.PTZ.config.Types.connection_ip_setting.Builder>
    {
        private String _address;
        private Int32 _port;

        public Connection_IP(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        { }

        [VmBinding]
        public String Address
        {
            get { return _address; }
            set
            {
                if (value == _address) { return; }

                _address = value;
                NotifyPropertyChanged("Address");
                // Both IP setters send their value to the macros and then refresh thumbnail paths,
                // the same way the serial port does.
                Connection.Camera.SendToMacros(Constants.Commands.SetIPAddress, value);
                Connection.Camera.UpdateThumbnailPaths();
            }
        }

        [VmBinding]
        public Int32 Port
        {
            get { return _port; }
            set
            {
                if (value == _port) { return; }

                _port = value;
                NotifyPropertyChanged("Port");
                Connection.Camera.SendToMacros(Constants.Commands.SetIPPort, value);
                Connection.Camera.UpdateThumbnailPaths();
            }
        }



        public Connection Connection { get { return _parent as Connection; } }
    
    }
}
