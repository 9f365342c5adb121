using System;

namespace Framework.UI.Video.AudioControl
{
	/// <summary>
	/// The audio control record (named by fcName): one stream per input with its channel gains
	/// (linear ratios) and mutes.
	/// </summary>
	public class Configuration : RootViewModel
	{
		private readonly ThreadSafeObservableCollection<InputStream> _input = new ThreadSafeObservableCollection<InputStream>();

		public Configuration(string fcName)
		{
			FcName = fcName;
		}

		public string FcName { get; private set; }

		public ThreadSafeObservableCollection<InputStream> Input
		{
			get { return _input; }
		}

		/// <summary>
		/// Appends a new stream to Input; other lists go to the bound records.
		/// </summary>
		public new object AddDefaultItemToList(string listProperty, Type modelType = null)
		{
			if (!string.Equals(listProperty, "Input", StringComparison.OrdinalIgnoreCase)) { return base.AddDefaultItemToList(listProperty, modelType); }
			var stream = new InputStream(this, this);
			_input.Add(stream);
			return stream;
		}
	}

	/// <summary>
	/// The audio of one input: a gain ratio and a mute flag per channel.
	/// </summary>
	public class InputStream : ViewModel
	{
		public InputStream(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			AudioLevel = new ThreadSafeObservableCollection<float>();
			Mute = new ThreadSafeObservableCollection<bool>();
		}

		public ThreadSafeObservableCollection<float> AudioLevel { get; private set; }

		public ThreadSafeObservableCollection<bool> Mute { get; private set; }
	}
}
