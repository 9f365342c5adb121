// Stand-in for the engine's network output recorders: the engine marks each recorder of the record
// "Network.Output.Record.configuration" able to record (its enabled field) when it can write to the
// recorder's path, here when the path's folder exists. It looks again each second, as the UI sets paths.
using System;
using System.IO;
using System.Threading;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Network.Output;

namespace EngineStandIn
{
    internal sealed class Recorders : IDisposable
    {
        private readonly StateData<record.Builder> m_record = new StateData<record.Builder>("Network.Output.Record.configuration", record.CreateBuilder());
        private readonly Timer m_timer;

        public Recorders()
        {
            m_timer = new Timer(_ => Mark(), null, 0, 1000);
        }

        private void Mark()
        {
            lock (m_record)
            {
                do
                {
                    m_record.Sync();
                    record.Builder data = m_record.GetData();
                    bool changed = false;
                    for (int i = 0; i < data.RecordersCount; i++)
                    {
                        record.Types.recorder_type recorder = data.GetRecorders(i);
                        bool able = recorder.Path.Length > 0 && Directory.Exists(Path.GetDirectoryName(recorder.Path));
                        if (recorder.Enabled != able)
                        {
                            data.SetRecorders(i, recorder.ToBuilder().SetEnabled(able));
                            changed = true;
                        }
                    }
                    if (!changed)
                        return;
                } while (!m_record.ChangedAndSync());
            }
        }

        public void Dispose()
        {
            m_timer.Dispose();
            m_record.Dispose();
        }
    }
}
