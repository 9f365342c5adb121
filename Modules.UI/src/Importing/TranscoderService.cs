using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Framework.UI;
using Modules.UI.Importing.ViewModels;

namespace Modules.UI.Importing
{
	/// <summary>
	/// The transcoding service other parts reach through ServiceResolver: each request becomes an
	/// item of the import list, which transcodes (or copies) it; StartTranscoding waits for it.
	/// </summary>
	public class TranscoderService : ITranscodingService
	{
		private readonly List<ImportItem> m_started = new List<ImportItem>();

		public static void Initialize()
		{
			ServiceResolver.Register<ITranscodingService>(new TranscoderService());
		}

		/// <summary>force_copy marks the file as no clip, so the import copies it as it is.</summary>
		public IImportableItem CreateTranscoder(string source, string destination, bool force_copy)
		{
			return new ImportItem(source) { ImportLocation = destination, IsClip = !force_copy };
		}

		public bool StartTranscoding(string source, string destination, out IImportableItem result)
		{
			var item = (ImportItem)CreateTranscoder(source, destination, false);
			result = item;
			lock (m_started)
				m_started.Add(item);
			// AddItems hands what it reads to the calling thread's dispatcher: the UI's.
			NetUtilities.InvokeIfNecessary(() => ImportConfiguration.AddItems(new[] { item }, false));
			var import = new ImportConfiguration();
			if (import.IsFastProcessing)
				import.BeginFastProcessing();
			else
				import.BeginProcessing();
			// Till the item's outcome; an item taken off the list before it started has none.
			while (item.State == ImportProcessingState.Processing || (item.State == ImportProcessingState.Waiting && import.ImportItemCollection.Contains(item)))
				Thread.Sleep(100);
			// An item cancelled while it ran (no longer started here) finishes its import, but not for the player.
			lock (m_started)
				if (!m_started.Remove(item) || item.State != ImportProcessingState.Complete)
					return false;
			// The import names its own file in the import folder; it goes where it was asked, unless
			// a player still holds an earlier file there (the same source transcoded for two clips).
			try
			{
				File.Delete(destination);
				File.Move(item.ImportLocation, destination);
			}
			catch (IOException)
			{
				return false;
			}
			item.ImportLocation = destination;
			return true;
		}

		/// <summary>Takes this service's unfinished items off the import list.</summary>
		public void CancelTranscoding()
		{
			List<ImportItem> pending;
			lock (m_started)
			{
				pending = m_started.Where(i => i.State != ImportProcessingState.Complete && i.State != ImportProcessingState.Corrupted).ToList();
				m_started.Clear();
			}
			if (pending.Count == 0)
				return;
			ImportConfiguration.ForceSelectedItems(pending);
			ImportConfiguration.DeleteSelections();
		}
	}
}
