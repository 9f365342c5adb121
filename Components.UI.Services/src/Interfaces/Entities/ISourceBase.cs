using System.ComponentModel;

namespace Components.UI.Services.Interfaces.Entities
{
    /// <summary>
    /// Basic interface for source informations.
	/// Used in the context when the source type is unknown
	/// and only some common members must be accessed.
    /// </summary>
    public interface ISourceBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The display members are settable and the type raises PropertyChanged, so bound views can
        /// follow edits.
        /// </summary>
        string DisplayCategory { get; set; }
        string DisplayItemLabel { get; set; }
        string ThumbnailFilename { get; set; }

        string Name { get; }
		/// <summary>
		/// The remaining members are read-only identity data shared by every source type.
		/// </summary>
		int LocalHardwareInNumber { get; }
		string URL { get; }
		bool SupportsAutoColor { get; }
	}
}
