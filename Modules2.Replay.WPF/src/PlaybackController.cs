using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Drives one engine player: it loads the output's project (its playlist or the delayed
    /// recording clip), plays, stops, jogs and skips it, and keeps the speed and loop state. ID is
    /// the player's own number; OutputNum is the output it serves now, which changes when a take
    /// trades players between outputs.
    /// </summary>
    public class PlaybackController
    {
        private readonly MainModel m_model;
        private int m_speed_num;
        private int m_speed_den = 1;
        private bool m_app_initialized;

        /// <summary>The speed play starts at (normal speed unless changed).</summary>
        public static int DefaultPlaySpeedNum { get; set; } = 1;
        public static int DefaultPlaySpeedDen { get; set; } = 1;

        public PlaybackController(int id, string playa_name, MainModel model)
        {
            ID = id;
            OutputNum = id;
            Name = string.Format(CultureInfo.InvariantCulture, "{0}|{1}:command", playa_name, id);
            m_model = model;
        }

        public int ID { get; private set; }

        /// <summary>The player's endpoint.</summary>
        public string Name { get; private set; }

        public int OutputNum { get; set; }

        public OutputModel OutputModel { get { return m_model.Output(OutputNum); } }

        public HeadsUpDisplayModel HUD { get { return OutputModel.HUD; } }

        /// <summary>The project loaded in the player; null in live mode.</summary>
        public XElement CurrentProject { get; private set; }

        /// <summary>Commands go out only once the program has started.</summary>
        public void AppInitialized()
        {
            m_app_initialized = true;
            RefreshProject();
        }

        /// <summary>Loads the output's project again (after the recording or the output changed).</summary>
        public void RefreshProject()
        {
            CurrentProject = BuildProject();
            if (CurrentProject != null)
                Send(new XElement("load", new XAttribute("output", OutputNum), CurrentProject));
        }

        /// <summary>Reloads the project and puts the play head at its start, or keeps it where it is.</summary>
        public void Recue(bool to_start)
        {
            RefreshProject();
            if (to_start)
                SeekToPlaylistItem(0);
        }

        public void SeekToPlaylistItem(int index)
        {
            Send(new XElement("seek", new XAttribute("item", index)));
        }

        /// <summary>Plays at the default speed, or at the speed set last.</summary>
        public void Play(bool default_speed)
        {
            if (default_speed || m_speed_num == 0)
            {
                m_speed_num = DefaultPlaySpeedNum != 0 ? DefaultPlaySpeedNum : 1;
                m_speed_den = DefaultPlaySpeedNum != 0 ? DefaultPlaySpeedDen : 1;
            }
            SendSpeed();
        }

        public void Stop()
        {
            m_speed_num = 0;
            m_speed_den = 1;
            SendSpeed();
        }

        public void SetPlaySpeed(int num, int den)
        {
            m_speed_num = num;
            m_speed_den = den;
            SendSpeed();
        }

        public void GetPlaySpeed(out int num, out int den)
        {
            num = m_speed_num;
            den = m_speed_den;
        }

        public bool IsStopped()
        {
            return m_speed_num == 0;
        }

        public bool IsPlaying()
        {
            return m_speed_num != 0;
        }

        /// <summary>Stopped with the play head at (or past) the project's end.</summary>
        public bool IsStoppedAtProjectEnd()
        {
            return IsStopped() && HUD.ProjectEnd >= 0 && HUD.ProjectTime >= HUD.ProjectEnd;
        }

        public bool GetLoop()
        {
            return OutputModel.LoopPlayback;
        }

        public void SetLoop(bool loop)
        {
            OutputModel.LoopPlayback = loop;
            Send(new XElement("loop", new XAttribute("value", loop)));
        }

        /// <summary>
        /// Takes the player's status for the output it serves (MainController hands it over): the project's
        /// item it shows (its index; that playlist item is marked on this output, the others not) and
        /// where it is, which the heads-up display shows. The player's message and attribute names
        /// here and in the commands of this class are guessed: &lt;status player="ID" item="i" item_time="s"
        /// project_time="s" project_end="s" speed="x"/&gt;, times in seconds.
        /// </summary>
        public void ProcessStatus(XElement status)
        {
            OutputModel output = OutputModel;
            int index = (int)status.Attribute("item");
            string label = string.Empty;
            double frame_rate = HUD.CurrentItemFrameRate;
            if (output.ActiveMode == OutputModel.Mode.ePlaylist && output.Playlist != null)
            {
                for (int i = 0; i < output.Playlist.Count; i++)
                {
                    PlayListItem item = output.Playlist[i];
                    item.SetOnOutput(OutputNum, i == index);
                    if (i == index)
                    {
                        label = item.ID + ":" + item.Alias;
                        frame_rate = item.FrameRate;
                    }
                }
            }
            else if (output.ActiveMode == OutputModel.Mode.eDelayed && output.DelayedModeClip != null)
            {
                label = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", output.DelayedModeClip.ID, output.LiveCamera + 1);
                frame_rate = output.DelayedModeClip.FrameRate;
            }
            HUD.Update(label, (double)status.Attribute("item_time"), frame_rate, (double)status.Attribute("project_time"),
                (double)status.Attribute("project_end"), (double)status.Attribute("speed"));
            // A player that reaches the project's end stops there by itself.
            if (HUD.PlaybackState == HeadsUpDisplayModel.PBStateEnum.eStop && HUD.ProjectEnd >= 0 && HUD.ProjectTime >= HUD.ProjectEnd)
                m_speed_num = 0;
        }

        public static void Ganged_PlaySpeed(PlaybackController[] playas, int num, int den, string master_name)
        {
            foreach (PlaybackController playa in Ganged(playas))
            {
                playa.m_speed_num = num;
                playa.m_speed_den = den;
            }
            SendGanged(playas, master_name, new XElement("play_speed", new XAttribute("num", num), new XAttribute("den", den)));
        }

        public static void Ganged_Stop(PlaybackController[] playas, string master_name)
        {
            Ganged_PlaySpeed(playas, 0, 1, master_name);
        }

        /// <summary>Moves the play heads by delta frames (local: from where each one is).</summary>
        public static void Ganged_Jog(PlaybackController[] playas, double delta, bool local, string master_name)
        {
            foreach (PlaybackController playa in Ganged(playas))
            {
                playa.m_speed_num = 0;
                playa.m_speed_den = 1;
            }
            SendGanged(playas, master_name, new XElement("jog", new XAttribute("delta", delta), new XAttribute("local", local)));
        }

        /// <summary>Jumps to the next (or previous) playlist item.</summary>
        public static void Ganged_Skip(PlaybackController[] playas, bool forward, string master_name)
        {
            SendGanged(playas, master_name, new XElement("skip", new XAttribute("forward", forward)));
        }

        /// <summary>The players the controls drive: all when outputs are synchronized, else the active one.</summary>
        private static PlaybackController[] Ganged(PlaybackController[] playas)
        {
            if (playas.Length == 0 || playas[0].m_model.SynchronizedOutputs)
                return playas;
            return playas.Where(playa => playa.OutputNum == playa.m_model.ActiveOutput).ToArray();
        }

        private static void SendGanged(PlaybackController[] playas, string master_name, XElement command)
        {
            // The players are named by their own numbers: after a take a player serves another output.
            command.Add(new XAttribute("players", string.Join(",", Ganged(playas).Select(playa => playa.ID))));
            new Xml(command.ToString()).Send(master_name);
        }

        private void SendSpeed()
        {
            Send(new XElement("play_speed", new XAttribute("num", m_speed_num), new XAttribute("den", m_speed_den)));
        }

        private void Send(XElement command)
        {
            if (m_app_initialized)
                new Xml(command.ToString()).Send(Name);
        }

        /// <summary>
        /// The playlist's items, or the delayed clip, as a project; live and clip modes have none.
        /// </summary>
        private XElement BuildProject()
        {
            OutputModel output = OutputModel;
            if (output.ActiveMode == OutputModel.Mode.ePlaylist && output.Playlist != null)
            {
                return new XElement("project", new XAttribute("loop", output.LoopPlayback),
                    output.Playlist.Select(item => Item(item.TrackNo, item.Angle, item.FilePath, item.InTC, item.OutTC)));
            }
            if (output.ActiveMode == OutputModel.Mode.eDelayed && output.DelayedModeClip != null)
            {
                Clip clip = output.DelayedModeClip;
                return new XElement("project", new XAttribute("loop", output.LoopPlayback),
                    Item(clip.TrackNo, output.LiveCamera, clip.FilePath, clip.InTC, clip.OutTC));
            }
            return null;
        }

        private static XElement Item(int track_no, int angle, string path, double in_tc, double out_tc)
        {
            XElement item = new XElement("item", new XAttribute("in", in_tc), new XAttribute("out", out_tc));
            if (path != null)
                item.Add(new XAttribute("path", path));
            else
                item.Add(new XAttribute("track_no", track_no), new XAttribute("angle", angle));
            return item;
        }
    }
}
