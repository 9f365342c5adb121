/*
 * Batches web page content writes into the shared page dictionary record through a nonblocking
 * state data object. UpdatePage records the UI dispatcher on its first call, then hands each URL
 * to its own DispatcherTimer, while the latest content for that URL waits in a static map until
 * the timer ticks. The tick writes one page entry, replacing the entry with the same URL or
 * appending a new one, and repeats until ChangedAndSync succeeds. Timers, pending content and
 * locks are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Framework.UI.Video;
using FrameWork.Communication4.CLR;
using static FrameWork.Data.WebServer.dictionary.Types;

namespace Framework.UI.Video.WebServer
{
	public class PageDictionary : StateDataNonblocking<FrameWork.Data.WebServer.dictionary.Builder>
	{
		public PageDictionary()
			: base("WebServer.page_dictionary", FrameWork.Data.WebServer.dictionary.CreateBuilder())
		{ }

		public PageDictionary(string name)
			: base(name, FrameWork.Data.WebServer.dictionary.CreateBuilder())
		{ }

		//lob these off to a UI thread for batching
		//Since on the compose side, this is used quite a bit
		protected const double INTERVAL_MS = 1000;
		protected const double INTERVAL_TALLY_MS = 55.5;
		static object m_updateLock = new object();
		static object m_callLock = new object();
		static Dispatcher _UiDispatcher = null;

		public const string TALLY = "tally";

		static Dictionary<string, DispatcherTimer> _UpdatePageTimers = new Dictionary<string, DispatcherTimer>();
		static Dictionary<string, string> _UpdatePageContent = new Dictionary<string, string>();
		public void UpdatePage(string url, string content)
		{
			//Ensure on a ui thread
			if (_UiDispatcher == null)
			{
				// Until the dispatcher is known, the update runs inside the posted delegate, which
				// first captures the main window's dispatcher so the timer below can be tied to
				// it.
				NetUtilities.BeginInvokeIfNecessary(() =>
				{
					_UiDispatcher = Application.Current.MainWindow.Dispatcher;
					PutUpdatePageOnTimer(url, content);
				});
				return;
			}
			PutUpdatePageOnTimer(url, content);
		}

		private void PutUpdatePageOnTimer(string url, string content)
		{
			lock (m_callLock)
			{
				//Set pending content
				_UpdatePageContent[url] = content;

				//Build specific url timer
				if (!_UpdatePageTimers.ContainsKey(url))
				{
					EventHandler onTick = null;
					_UpdatePageTimers[url] = new DispatcherTimer(DispatcherPriority.Background, _UiDispatcher);
					// The tally URL flushes after 55.5 ms, and every other URL after 1000 ms.
					_UpdatePageTimers[url].Interval = TimeSpan.FromMilliseconds((url.Equals(TALLY) ? INTERVAL_TALLY_MS : INTERVAL_MS));
					_UpdatePageTimers[url].Tick += onTick = delegate(object send, EventArgs args)
					{
						// Stopping first makes each Start produce a single write; updates that
						// arrive later start the timer again.
						_UpdatePageTimers[url].Stop();

						//Now write the proto
						var page = entry.CreateBuilder();
						page.Url = url;
						page.Timestamp = Environment.TickCount;

						//Get pending content
						lock (m_callLock)
						{
							string lastContent = string.Empty;
							// Only the newest content reaches the record: three updates for one
							// URL before a tick leave just the third in the map. If a tick finds
							// null, Content stays unset on the new entry.
							if ((_UpdatePageContent.TryGetValue(url, out lastContent)) && lastContent != null)
							{
								page.Content = lastContent;
							}
							// Clearing the pending slot marks the content as sent.
							_UpdatePageContent[url] = null;
						}

						lock (m_updateLock)
						{
							// The search and set repeat with the same page until ChangedAndSync
							// reports success.
							do
							{
								var contained = false;
								for (var p = 0; !contained && p < this.GetData().PagesList.Count(); p++)
								{
									if (this.GetData().PagesList[p].Url == url)
									{
										GetData().SetPages(p, page);
										contained = true;
									}
								}
								if (!contained)
								{
									GetData().AddPages(page);
								}
							} while (!ChangedAndSync());
						}
					};
					//We want the tally sent immediately
					if (url.Equals(TALLY))
					{
						// This runs only on the tally's first call: the write happens at once and
						// the timer isn't started. Later tally updates go through the timer.
						onTick.Invoke(null, EventArgs.Empty);
						return;
					}
				}

				//Actually go off to UI timer
				_UpdatePageTimers[url].Start();
			}
		}
	}
}
