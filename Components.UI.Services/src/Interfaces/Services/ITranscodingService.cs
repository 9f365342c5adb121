/*
 * Starts or cancels transcoding from a source path to a destination, or creates a transcoder item,
 * optionally forcing a plain copy.
 */
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
	public interface ITranscodingService
	{
		bool StartTranscoding(string source, string destination, out IImportableItem result);
		void CancelTranscoding();
		IImportableItem CreateTranscoder(string source, string destination, bool force_copy);
	}
}
