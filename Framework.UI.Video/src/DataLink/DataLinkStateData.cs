/*
 * A process-wide singleton that mirrors the shared "DataLink.settings" key/value list into a local
 * cache. It expands %key% tokens from that cache and writes keys back. Each writer takes
 * m_ModifyLock, syncs and edits the builder, and repeats until ChangedAndSync returns true. It
 * then calls ProcessDataLinkChange, which compares the list with the cache and raises all-keys and
 * per-key events. The same comparison runs whenever the state-data callback fires.
 */
using FrameWork.Communication4.CLR;
using static FrameWork.Data.DataLink.settings.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Framework.UI.Video.DataLink
{
	public class DataLinkStateData
	{
		/// <summary>
		/// Any change to the watched state data triggers a full comparison, whatever the type
		/// argument.
		/// </summary>
		public class DataLinkCallback : ManagedEvent
		{
			protected DataLinkStateData _parent;

			public DataLinkCallback(DataLinkStateData parent)
			{
				_parent = parent;
			}

			public override void Changed<T>(StateData<T> data)
			{
				_parent.ProcessDataLinkChange();
			}
		}

		public class DataLinkChangeEventArgs : EventArgs
		{
			public string Key { get; set; }

			public string OldValue { get; set; }

			public string NewValue { get; set; }

			public DataLinkChangeEventArgs(string key, string oldValue, string newvalue)
			{
				Key = key;
				OldValue = oldValue;
				NewValue = newvalue;
			}
		}

		/// <summary>
		/// Gives each key its own list of handlers.
		/// </summary>
		public class DataLinkChangeEvent
		{
			public event EventHandler<DataLinkChangeEventArgs> Handler;

			public void TriggerChange(string key, string oldValue, string newvalue)
			{
				if (this.Handler != null)
				{
					this.Handler(this, new DataLinkChangeEventArgs(key, oldValue, newvalue));
				}
			}
		}

		private static DataLinkStateData m_Singleton = null;

		private static object m_InstanceCreationLock = new object();

		protected StateData<FrameWork.Data.DataLink.settings.Builder> m_dataLinkData;

		/// <summary>
		/// Dictionary lookups here are case-sensitive, while GetValue matches keys
		/// case-insensitively.
		/// </summary>
		protected Dictionary<string, string> m_DataLinkCache = new Dictionary<string, string>();

		private object m_ModifyLock = new object();

		protected Dictionary<string, DataLinkChangeEvent> m_DataLinkChangeEvents = new Dictionary<string, DataLinkChangeEvent>();

		private event EventHandler<DataLinkChangeEventArgs> Handler;

		private DataLinkStateData()
		{
			m_dataLinkData = new VmStateData<FrameWork.Data.DataLink.settings.Builder>("DataLink.settings", new DataLinkCallback(this));
		}

		/// <summary>
		/// Lazy creation with a double check, so concurrent first callers share one instance.
		/// </summary>
		public static DataLinkStateData GetDataLinkStateData()
		{
			if (m_Singleton == null)
			{
				lock (m_InstanceCreationLock)
				{
					if (m_Singleton == null)
					{
						m_Singleton = new DataLinkStateData();
					}
				}
			}
			return m_Singleton;
		}

		public string GetFinalString(string srcString)
		{
			// Null becomes an empty string, and whitespace-only input is returned unchanged.
			if (string.IsNullOrWhiteSpace(srcString))
			{
				return srcString ?? string.Empty;
			}
			string finalString = srcString;
			List<string> keys = FindKeys(srcString);
			if (keys.Count < 1)
			{
				return finalString;
			}
			// For example, take "Score %home% %% done" with home=3. The keys are [home], and the
			// result is "Score 3 % done". Keys not in the cache are replaced with an empty string.
			foreach (string item in keys)
			{
				string value = GetValue(item);
				string oldValue = "%" + item + "%";
				finalString = finalString.Replace(oldValue, value);
			}
			// This runs over the text after substitution, so a %% inside a substituted value is
			// also collapsed.
			finalString = finalString.Replace("%%", "%");
			return finalString;
		}

		public void SetKey(string key, string value)
		{
			lock (m_ModifyLock)
			{
				// A blank key returns early without raising any events.
				if (string.IsNullOrWhiteSpace(key))
				{
					return;
				}
				m_dataLinkData.Sync();
				// Each pass rebuilds the edit from GetData, so a retry starts from fresh data.
				do
				{
					FrameWork.Data.DataLink.settings.Builder data = m_dataLinkData.GetData();
					key_value_type.Builder builder = new key_value_type.Builder();
					builder.Key = key;
					builder.Value = value;
					int index = -1;
					// Only the first entry whose key is equal, with case counted, is replaced. If
					// no entry matches, the pair is appended.
					for (int i = 0; i < data.DatabaseCount; i++)
					{
						if (data.DatabaseList[i].Key == key)
						{
							index = i;
							break;
						}
					}
					if (index < 0)
					{
						data.AddDatabase(builder);
					}
					else
					{
						data.SetDatabase(index, builder);
					}
				}
				while (!m_dataLinkData.ChangedAndSync());
			}
			// Runs after the lock is released; the comparison takes the lock again itself.
			ProcessDataLinkChange();
		}

		/// <summary>
		/// Gives up after three attempts, then refreshes the cache and raises events.
		/// </summary>
		public void RemoveKey(string key)
		{
			lock (m_ModifyLock)
			{
				if (string.IsNullOrWhiteSpace(key))
				{
					return;
				}
				m_dataLinkData.Sync();
				int attempts = 0;
				do
				{
					attempts++;
					FrameWork.Data.DataLink.settings.Builder data = m_dataLinkData.GetData();
					// Only the first matching entry is removed on each pass.
					for (int i = 0; i < data.DatabaseCount; i++)
					{
						if (data.DatabaseList[i].Key == key)
						{
							data.DatabaseList.RemoveAt(i);
							break;
						}
					}
				}
				while (attempts < 3 && !m_dataLinkData.ChangedAndSync());
			}
			ProcessDataLinkChange();
		}

		public void SetKeys(Dictionary<string, string> keysd)
		{
			lock (m_ModifyLock)
			{
				Dictionary<string, string> unmatchedKeys = new Dictionary<string, string>(keysd);
				m_dataLinkData.Sync();
				do
				{
					// The copy is remade on every pass, so a retry treats all keys as unmatched
					// again.
					unmatchedKeys = new Dictionary<string, string>(keysd);
					FrameWork.Data.DataLink.settings.Builder data = m_dataLinkData.GetData();
					for (int i = 0; i < data.DatabaseCount; i++)
					{
						string key = data.DatabaseList[i].Key;
						if (unmatchedKeys.Keys.Contains(key))
						{
							string value = unmatchedKeys[key];
							key_value_type.Builder builder = new key_value_type.Builder();
							builder.Key = key;
							builder.Value = value;
							data.SetDatabase(i, builder);
							// Removing the key keeps the append step from adding it twice. If the
							// list holds the key twice, only the first entry is updated.
							unmatchedKeys.Remove(key);
						}
					}
					foreach (KeyValuePair<string, string> item in unmatchedKeys)
					{
						// Blank keys are skipped only when appending.
						if (!string.IsNullOrWhiteSpace(item.Key))
						{
							key_value_type.Builder builder = new key_value_type.Builder();
							builder.Key = item.Key;
							builder.Value = item.Value;
							data.AddDatabase(builder);
						}
					}
				}
				while (!m_dataLinkData.ChangedAndSync());
			}
			ProcessDataLinkChange();
		}

		public Dictionary<string, string> GetCurrentDictionary()
		{
			// Returns the live cache, not a copy, so callers see later updates.
			return m_DataLinkCache;
		}

		public List<string> GetCurrentKeys()
		{
			return m_DataLinkCache.Keys.ToList();
		}

		public void AttachToDataLinkKeyChange(string key, EventHandler<DataLinkChangeEventArgs> handler)
		{
			// The holder is created on first attach and stays after its handlers are removed.
			if (!m_DataLinkChangeEvents.ContainsKey(key))
			{
				m_DataLinkChangeEvents[key] = new DataLinkChangeEvent();
			}
			m_DataLinkChangeEvents[key].Handler += handler;
		}

		public void RemoveFromDataLinkKeyChange(string key, EventHandler<DataLinkChangeEventArgs> handler)
		{
			if (m_DataLinkChangeEvents.ContainsKey(key))
			{
				m_DataLinkChangeEvents[key].Handler -= handler;
			}
		}

		public void AttachToDataLinkAllKeysChange(EventHandler<DataLinkChangeEventArgs> handler)
		{
			this.Handler += handler;
		}

		public void RemoveFromDataLinkAllKeysChange(EventHandler<DataLinkChangeEventArgs> handler)
		{
			this.Handler -= handler;
		}

		private string GetValue(string dlkey)
		{
			// A linear, case-insensitive scan. A missing key yields an empty string.
			foreach (KeyValuePair<string, string> item in m_DataLinkCache)
			{
				if (string.Compare(item.Key, dlkey, true) == 0)
				{
					return item.Value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Each '%' toggles between outside and inside a key. Empty pairs produce nothing, and an
		/// unclosed trailing key is dropped, so "a%b" yields none. Repeated tokens are listed once
		/// for each time they appear.
		/// </summary>
		private List<string> FindKeys(string srcString)
		{
			List<string> keys = new List<string>();
			bool inKey = false;
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < srcString.Length; i++)
			{
				char c = srcString[i];
				if (c == '%')
				{
					if (!inKey)
					{
						inKey = true;
						stringBuilder = new StringBuilder();
					}
					else
					{
						inKey = false;
						if (stringBuilder.Length > 0)
						{
							keys.Add(stringBuilder.ToString());
						}
					}
				}
				else if (inKey)
				{
					stringBuilder.Append(c);
				}
			}
			return keys;
		}

		/// <summary>
		/// Compares the synced list with the cache and raises all-keys and per-key events for new,
		/// changed or removed entries. A removed key reports a null new value.
		/// </summary>
		protected void ProcessDataLinkChange()
		{
			lock (m_ModifyLock)
			{
				m_dataLinkData.Sync();
				foreach (key_value_type dataLink in m_dataLinkData.GetData().DatabaseList)
				{
					// A new key is reported with a null old value. Handlers run while m_ModifyLock
					// is held.
					if (!m_DataLinkCache.ContainsKey(dataLink.Key))
					{
						m_DataLinkCache[dataLink.Key] = dataLink.Value;
						this.Handler?.Invoke(this, new DataLinkChangeEventArgs(dataLink.Key, null, dataLink.Value));
						if (m_DataLinkChangeEvents.ContainsKey(dataLink.Key))
						{
							m_DataLinkChangeEvents[dataLink.Key].TriggerChange(dataLink.Key, null, dataLink.Value);
						}
					}
					else
					{
						if (string.Equals(m_DataLinkCache[dataLink.Key], dataLink.Value))
						{
							continue;
						}
						string oldValue = m_DataLinkCache[dataLink.Key];
						m_DataLinkCache[dataLink.Key] = dataLink.Value;
						if (oldValue != dataLink.Value && this.Handler != null)
						{
							this.Handler(this, new DataLinkChangeEventArgs(dataLink.Key, oldValue, dataLink.Value));
						}
						if (m_DataLinkChangeEvents.ContainsKey(dataLink.Key))
						{
							m_DataLinkChangeEvents[dataLink.Key].TriggerChange(dataLink.Key, oldValue, dataLink.Value);
						}
					}
				}
				// Keys in the cache but no longer in the list are removed. ToList takes a snapshot
				// so the cache can be changed during the loop.
				foreach (string key in m_DataLinkCache.Keys.Except(m_dataLinkData.GetData().DatabaseList.Select(x => x.Key)).ToList())
				{
					string oldValue = m_DataLinkCache[key];
					m_DataLinkCache.Remove(key);
					this.Handler?.Invoke(this, new DataLinkChangeEventArgs(key, oldValue, null));
					if (m_DataLinkChangeEvents.ContainsKey(key))
					{
						m_DataLinkChangeEvents[key].TriggerChange(key, oldValue, null);
					}
				}
			}
		}
	}
}
