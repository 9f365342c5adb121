using System.Linq;

namespace Modules.UI
{
	/// <summary>
	/// Media delegate of the replay controls: it drives the one DDR replay plays into (set through
	/// "timewarp_delegate" by the record configuration).
	/// </summary>
	public class TimewarpDelegate : MediaDelegate
	{
		public TimewarpDelegate()
			: this("timewarp")
		{
		}

		protected TimewarpDelegate(string prefix)
			: base(prefix)
		{
		}

		public override string[] Options => base.Options.Where(option => option.StartsWith("ddr")).ToArray();

		public override string[] ExcludeFromMultiSelect => Options;
	}

	/// <summary>
	/// The second replay controller's media delegate ("shatner_delegate"), kept on the same DDR.
	/// </summary>
	public class ShatnerDelegate : TimewarpDelegate
	{
		public ShatnerDelegate()
			: base("shatner")
		{
		}
	}
}
