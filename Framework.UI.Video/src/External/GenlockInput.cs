/*
 * A view model for genlock output settings: an enable flag, an offset and two frame delays. Each
 * is bound, has an Fc4Default given as a literal of the property's own type, and notifies only on
 * a change.
 */
using static FrameWork.Data.Ext.Output.input_settings.Types;

namespace Framework.UI.Video.External
{
	public class GenlockInput : ViewModel
	{
		private bool _GenlockEnabled;

		private ulong _GenlockOffset;

		private double _HorizontalFrameDelay;

		private double _VerticalFrameDelay;

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
		public bool GenlockEnabled
		{
			get
			{
				return _GenlockEnabled;
			}
			set
			{
				if (_GenlockEnabled != value)
				{
					_GenlockEnabled = value;
					NotifyPropertyChanged("GenlockEnabled");
				}
			}
		}

		/// <summary>
		/// The default 0UL is written with the suffix so its type matches the ulong property.
		/// </summary>
		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0UL)]
		public ulong GenlockOffset
		{
			get
			{
				return _GenlockOffset;
			}
			set
			{
				if (_GenlockOffset != value)
				{
					_GenlockOffset = value;
					NotifyPropertyChanged("GenlockOffset");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.0)]
		public double HorizontalFrameDelay
		{
			get
			{
				return _HorizontalFrameDelay;
			}
			set
			{
				// The double comparison is exact, so any difference at all raises a notification.
				if (_HorizontalFrameDelay != value)
				{
					_HorizontalFrameDelay = value;
					NotifyPropertyChanged("HorizontalFrameDelay");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.0)]
		public double VerticalFrameDelay
		{
			get
			{
				return _VerticalFrameDelay;
			}
			set
			{
				if (_VerticalFrameDelay != value)
				{
					_VerticalFrameDelay = value;
					NotifyPropertyChanged("VerticalFrameDelay");
				}
			}
		}

		/// <summary>
		/// The constructor only passes the owner and parent to the base class.
		/// </summary>
		public GenlockInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		public override void Init()
		{
			base.Init();
		}
	}
}
