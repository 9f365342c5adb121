// Stand-in for FrameWork.Communication4.CLR.StateData<> and StateDataNonblocking<>: the holder of one
// named state record (a serialized protocol buffer with a version, see StateRecord) as a local builder.
// Sync reads newer data into it, ChangedAndSync writes it back when no one wrote in between (else it
// reads the newer data and answers false, so the caller edits again). Each write sets the change
// events of the record's other holders.
using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace FrameWork.Communication4.CLR
{
    public class StateData<T> : IDisposable where T : IBuilderLite
    {
        private readonly StateRecord m_record;
        private readonly T m_data;
        private readonly ICallbackInterface m_callback;
        private long m_version;

        public StateData(string name, IBuilderLite data)
            : this(name, data, null)
        {
        }

        public StateData(string name, IBuilderLite data, ICallbackInterface callback)
        {
            m_record = StateRecord.Get(name);
            m_data = (T)data;
            m_callback = callback;
            lock (m_record)
            {
                if (callback != null)
                    m_record.Callbacks.Add(callback);
            }
            Sync();
        }

        public T GetData()
        {
            return m_data;
        }

        public ICallbackInterface GetCallback()
        {
            return m_callback;
        }

        public bool SyncNeeded()
        {
            lock (m_record)
            {
                m_record.Refresh();
                return m_version != m_record.Version;
            }
        }

        /// <summary>Reads the record into the local data when it is newer; true when it was.</summary>
        public bool Sync()
        {
            lock (m_record)
            {
                m_record.Refresh();
                if (m_version == m_record.Version)
                    return false;
                m_data.WeakClear();
                m_data.WeakMergeFrom(ByteString.CopyFrom(m_record.Data));
                m_version = m_record.Version;
                return true;
            }
        }

        /// <summary>
        /// Writes the local data as the record's new value, unless another holder wrote since the last
        /// sync: then the newer data is read in and false is returned.
        /// </summary>
        public bool ChangedAndSync()
        {
            List<ICallbackInterface> others;
            lock (m_record)
            {
                if (!m_record.Commit(m_data.WeakBuildPartial().ToByteArray(), m_version))
                {
                    Sync();
                    return false;
                }
                m_version = m_record.Version;
                others = m_record.Callbacks.FindAll(c => c != m_callback);
            }
            StateRecord.Signal(others);
            return true;
        }

        /// <summary>Publishes the local data, as ChangedAndSync does; false when another holder wrote first.</summary>
        public bool Changed()
        {
            return ChangedAndSync();
        }

        /// <summary>True while no holder has written the record yet, so it still lacks its defaults.</summary>
        public bool RequiresRestoreDefaults()
        {
            lock (m_record)
            {
                m_record.Refresh();
                return m_record.Version == 0;
            }
        }

        public void Dispose()
        {
            lock (m_record)
            {
                if (m_callback != null)
                    m_record.Callbacks.Remove(m_callback);
            }
        }
    }

    /// <summary>The same record access as StateData.</summary>
    public class StateDataNonblocking<T> : StateData<T> where T : IBuilderLite
    {
        public StateDataNonblocking(string name, IBuilderLite data)
            : base(name, data)
        {
        }
    }
}
