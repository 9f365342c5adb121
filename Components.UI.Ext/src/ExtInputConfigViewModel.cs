using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Linq;
using Framework.UI.Video;
using Framework.UI.Video.AudioControl;
using Framework.UI.Video.AudioMixer;
using Framework.UI.Video.AutoColor;
using Framework.UI.Video.Network.Output;

namespace Components.UI.Ext
{
    /// <summary>
    /// Everything the configuration view shows for one numbered input: its source controllers,
    /// audio, meters, network output, recorders, procamp and auto colour. Derived view models load
    /// and save their own state.
    /// </summary>
    public class ExtInputConfigViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the new controller as sender when the video source controller is replaced.
        /// </summary>
        public event EventHandler ExternalInputSourceControllerChanged;

        private string m_Title;
        private int m_InputNum;
        private string m_GrabFolder;
        private string m_RecordFolder;
        private string m_GrabFileName;
        private string m_RecordFileName;
        private NDIRecorder m_NDIRecorder;
        private Recorder m_Recorder;
        private ExternalInputSourceController m_ExtInputVideoSourceController;
        private ExternalInputSourceController m_ExtInputAudioSourceController;
        private ExternalOutputSourceController m_ExtOutputVideoSourceController;
        private ExternalOutputSourceController m_ExtOutputAudioSourceController;
        private InputStream m_AudioStream;
        private VuLevel m_VULevel;
        private Output m_NetworkOutput;
        private Procamp m_Procamp;
        private InputAutoColorConfig m_AutoColor;
        private ObservableCollection<bool> m_ShowClippingWarning;
        private AlphaMatteSourceInput m_AlphaMatteSourceInput;
        private string m_HWInputDisplayName;
        private string m_ConnectionFormatName;
        private string m_InputAudioTypeName;

        public string Title { get { return m_Title; } set { Set(ref m_Title, value, "Title"); } }
        public int InputNum { get { return m_InputNum; } set { Set(ref m_InputNum, value, "InputNum"); } }
        public string GrabFolder { get { return m_GrabFolder; } set { Set(ref m_GrabFolder, value, "GrabFolder"); } }
        public string RecordFolder { get { return m_RecordFolder; } set { Set(ref m_RecordFolder, value, "RecordFolder"); } }
        public string GrabFileName { get { return m_GrabFileName; } set { Set(ref m_GrabFileName, value, "GrabFileName"); } }
        public string RecordFileName { get { return m_RecordFileName; } set { Set(ref m_RecordFileName, value, "RecordFileName"); } }
        public NDIRecorder NDIRecorder { get { return m_NDIRecorder; } set { Set(ref m_NDIRecorder, value, "NDIRecorder"); } }
        public Recorder Recorder { get { return m_Recorder; } set { Set(ref m_Recorder, value, "Recorder"); } }

        public ExternalInputSourceController ExtInputVideoSourceController
        {
            get { return m_ExtInputVideoSourceController; }
            set
            {
                if (Set(ref m_ExtInputVideoSourceController, value, "ExtInputVideoSourceController"))
                {
                    ExternalInputSourceControllerChanged?.Invoke(value, EventArgs.Empty);
                }
            }
        }

        public ExternalInputSourceController ExtInputAudioSourceController { get { return m_ExtInputAudioSourceController; } set { Set(ref m_ExtInputAudioSourceController, value, "ExtInputAudioSourceController"); } }
        public ExternalOutputSourceController ExtOutputVideoSourceController { get { return m_ExtOutputVideoSourceController; } set { Set(ref m_ExtOutputVideoSourceController, value, "ExtOutputVideoSourceController"); } }
        public ExternalOutputSourceController ExtOutputAudioSourceController { get { return m_ExtOutputAudioSourceController; } set { Set(ref m_ExtOutputAudioSourceController, value, "ExtOutputAudioSourceController"); } }
        public InputStream AudioStream { get { return m_AudioStream; } set { Set(ref m_AudioStream, value, "AudioStream"); } }
        public VuLevel VULevel { get { return m_VULevel; } set { Set(ref m_VULevel, value, "VULevel"); } }
        public Output NetworkOutput { get { return m_NetworkOutput; } set { Set(ref m_NetworkOutput, value, "NetworkOutput"); } }
        public Procamp Procamp { get { return m_Procamp; } set { Set(ref m_Procamp, value, "Procamp"); } }
        public InputAutoColorConfig AutoColor { get { return m_AutoColor; } set { Set(ref m_AutoColor, value, "AutoColor"); } }
        public ObservableCollection<bool> ShowClippingWarning { get { return m_ShowClippingWarning; } set { Set(ref m_ShowClippingWarning, value, "ShowClippingWarning"); } }
        public AlphaMatteSourceInput AlphaMatteSourceInput { get { return m_AlphaMatteSourceInput; } set { Set(ref m_AlphaMatteSourceInput, value, "AlphaMatteSourceInput"); } }
        public string HWInputDisplayName { get { return m_HWInputDisplayName; } set { Set(ref m_HWInputDisplayName, value, "HWInputDisplayName"); } }
        public string ConnectionFormatName { get { return m_ConnectionFormatName; } set { Set(ref m_ConnectionFormatName, value, "ConnectionFormatName"); } }
        public string InputAudioTypeName { get { return m_InputAudioTypeName; } set { Set(ref m_InputAudioTypeName, value, "InputAudioTypeName"); } }

        /// <summary>
        /// This input keeps no state of its own; derived view models read theirs from the element.
        /// </summary>
        public virtual void LoadState(XElement element)
        {
        }

        /// <summary>
        /// This input keeps no state of its own, so nothing is saved (null); derived view models
        /// return their element.
        /// </summary>
        public virtual XElement SaveState()
        {
            return null;
        }

        private bool Set<T>(ref T field, T value, string property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
            return true;
        }
    }
}
