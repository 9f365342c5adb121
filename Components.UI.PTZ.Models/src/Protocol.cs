using System;
using Framework.UI.Video;

namespace Components.UI.PTZ.Models
{
	/// <summary>
	/// One camera control protocol the engine offers. A protocol with a ParentId is a variant
	/// listed under its parent.
	/// </summary>
	public class Protocol : ViewModel<FrameWork.Data.PTZ.config.Types.protocol_type.Builder>
	{
		private String _id;
		private String _parentId;
		private String _name;
		private FrameWork.Data.PTZ.config.Types.connection_type_enum _type;
		private bool _canSetChainIndex;
		private bool _canSetIpPort;
		private Int32 _defaultIpPort;

		public Protocol(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public String Id
		{
			get { return _id; }
			set { if (value == _id) { return; } _id = value; NotifyPropertyChanged("Id"); }
		}

		[VmBinding]
		public String ParentId
		{
			get { return _parentId; }
			set { if (value == _parentId) { return; } _parentId = value; NotifyPropertyChanged("ParentId"); }
		}

		[VmBinding]
		public String Name
		{
			get { return _name; }
			set { if (value == _name) { return; } _name = value; NotifyPropertyChanged("Name"); }
		}

		[VmBinding]
		public FrameWork.Data.PTZ.config.Types.connection_type_enum Type
		{
			get { return _type; }
			set { if (value == _type) { return; } _type = value; NotifyPropertyChanged("Type"); }
		}

		[VmBinding]
		public bool CanSetChainIndex
		{
			get { return _canSetChainIndex; }
			set { if (value == _canSetChainIndex) { return; } _canSetChainIndex = value; NotifyPropertyChanged("CanSetChainIndex"); }
		}

		[VmBinding]
		public bool CanSetIpPort
		{
			get { return _canSetIpPort; }
			set { if (value == _canSetIpPort) { return; } _canSetIpPort = value; NotifyPropertyChanged("CanSetIpPort"); }
		}

		[VmBinding]
		public Int32 DefaultIpPort
		{
			get { return _defaultIpPort; }
			set { if (value == _defaultIpPort) { return; } _defaultIpPort = value; NotifyPropertyChanged("DefaultIpPort"); }
		}
	}

	/// <summary>
	/// A camera's login for protocols that need one.
	/// </summary>
	public class Auth : ViewModel<FrameWork.Data.PTZ.config.Types.auth_type.Builder>
	{
		private String _username;
		private String _password;

		public Auth(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public String Username
		{
			get { return _username; }
			set { if (value == _username) { return; } _username = value; NotifyPropertyChanged("Username"); }
		}

		[VmBinding]
		public String Password
		{
			get { return _password; }
			set { if (value == _password) { return; } _password = value; NotifyPropertyChanged("Password"); }
		}
	}
}
