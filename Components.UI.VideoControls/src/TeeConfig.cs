using Components.UI.VideoControls.Entities;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The video routes of the tee: which NDI input each tee output (switcher input or external
    /// hardware output) carries. Each change is sent through the TeeManager.
    /// </summary>
    public class TeeConfig
    {

        public TeeConfig()
        {
            MainTeeMgr = TeeManager.SingletonInstance;
        }

        public TeeManager MainTeeMgr { get; private set; }

        /// <summary>
        /// The NDI input of switcher input index, or Ext_NotFound past the NDI slots.
        /// </summary>
        public TeeInID_Video IndexToVidInID_NDI(int index)
        {
            return index >= 0 && index < (int)TeeInID_Video.Count ? (TeeInID_Video)index : TeeInID_Video.Ext_NotFound;
        }

        public TeeInID_Audio IndexToAudInID_NDI(int index)
        {
            return index >= 0 && index < (int)TeeInID_Audio.Count ? (TeeInID_Audio)index : TeeInID_Audio.None;
        }

        /// <summary>
        /// The tee output of external output index, or None past the external outputs.
        /// </summary>
        public TeeOutID_Video IndexToVidOutID_ExtOut(int index)
        {
            int id = (int)TeeOutID_Video.ExtHWOut1 + index;
            return index >= 0 && id < (int)TeeOutID_Video.Count ? (TeeOutID_Video)id : TeeOutID_Video.None;
        }

        public void Route(TeeInID_Video input, TeeOutID_Video output)
        {
            if (output == TeeOutID_Video.None || output == TeeOutID_Video.Count)
                return;
            MainTeeMgr.SetAndSendMapping("video", input == TeeInID_Video.None ? null : new TeeSource(TeeSourceType.net, (int)input), ToTeeSource(output));
        }

        public void Clear(TeeOutID_Video output)
        {
            Route(TeeInID_Video.None, output);
        }

        private static TeeSource ToTeeSource(TeeOutID_Video output)
        {
            return output >= TeeOutID_Video.ExtHWOut1
                ? new TeeSource(TeeSourceType.output, output - TeeOutID_Video.ExtHWOut1)
                : new TeeSource(TeeSourceType.input, (int)output);
        }
    }
}
