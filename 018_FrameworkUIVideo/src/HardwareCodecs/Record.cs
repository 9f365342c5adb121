// Stand-in for the engine's hardware-codec record state ("Switcher.record": per output the encoder
// settings and the muxers writing it out, each muxer with its status). The state is held in this
// process only: no engine encodes it, so a muxer's status changes only when the program sets it.
using System.Collections.Generic;
using System.ComponentModel;
using static FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types;
using static FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types;
using static FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types;

namespace Framework.UI.Video.HardwareCodecs.Switcher
{
	/// <summary>
	/// The record outputs of the switcher. Edits are made inside a RootViewModel.ChangeBlock.
	/// </summary>
	public class Record : RootViewModel
	{
		public List<RecordOutput> Outputs { get; } = new List<RecordOutput>();

		/// <summary>
		/// Appends a new output with default settings ("Outputs" is the only list).
		/// </summary>
		public new object AddDefaultItemToList(string listProperty, System.Type modelType = null)
		{
			var output = new RecordOutput();
			Outputs.Add(output);
			return output;
		}
	}

	public class RecordOutput
	{
		public class FramerateType
		{
			public int N { get; set; }
			public int D { get; set; } = 1;
			public double Value { get { return D == 0 ? 0.0 : (double)N / D; } }
		}

		public class VideoCodecSettingsType
		{
			public e_codec_profile CodecProfile { get; set; }
			public FramerateType Framerate { get; } = new FramerateType();
			public int XRes { get; set; }
			public int YRes { get; set; }
			public float AspectRatio { get; set; }
			public int AverageBitrate { get; set; }
			public int MaxBitrate { get; set; }
		}

		public class AudioCodecSettingsType
		{
			public int NumChannels { get; set; }
			public int Bitrate { get; set; }
			public int SampleRate { get; set; }
		}

		public class AudioSettingsType
		{
			public bool AGC { get; set; }
			public float LevelDB { get; set; }
		}

		public class Muxer
		{
			public class StatusType : INotifyPropertyChanged
			{
				private e_codec_status m_State;
				private long m_NumFrames;
				private string m_CodecError;
				private string m_CodecMessage;

				public event PropertyChangedEventHandler PropertyChanged;

				public e_codec_status State { get { return m_State; } set { Set(ref m_State, value, nameof(State)); } }
				public long NumFrames { get { return m_NumFrames; } set { Set(ref m_NumFrames, value, nameof(NumFrames)); } }
				public string CodecError { get { return m_CodecError; } set { Set(ref m_CodecError, value, nameof(CodecError)); } }
				public string CodecMessage { get { return m_CodecMessage; } set { Set(ref m_CodecMessage, value, nameof(CodecMessage)); } }

				private void Set<T>(ref T field, T value, string name)
				{
					if (EqualityComparer<T>.Default.Equals(field, value))
						return;
					field = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
				}
			}

			public class MuxerSettingsType
			{
				public e_container_format Format { get; set; }
			}

			public Muxer(RecordOutput recordOutput)
			{
				RecordOutput = recordOutput;
			}

			public RecordOutput RecordOutput { get; private set; }
			public StatusType Status { get; } = new StatusType();
			public MuxerSettingsType MuxerSettings { get; } = new MuxerSettingsType();
			public string Filename { get; set; }
		}

		public int VideoOutputIndex { get; set; }
		public int AudioOutputIndex { get; set; }
		public VideoCodecSettingsType VideoCodecSettings { get; } = new VideoCodecSettingsType();
		public AudioCodecSettingsType AudioCodecSettings { get; } = new AudioCodecSettingsType();
		public AudioSettingsType AudioSettings { get; } = new AudioSettingsType();
		public List<Muxer> Muxers { get; } = new List<Muxer>();

		/// <summary>
		/// Appends a new muxer ("Muxers" is the only list).
		/// </summary>
		public object AddDefaultItemToList(string listProperty, System.Type modelType = null)
		{
			var muxer = new Muxer(this);
			Muxers.Add(muxer);
			return muxer;
		}

		public bool RemoveFromList(int index, string listProperty)
		{
			if (index < 0 || index >= Muxers.Count)
				return false;
			Muxers.RemoveAt(index);
			return true;
		}

		public void Clear(string listProperty)
		{
			Muxers.Clear();
		}
	}
}
