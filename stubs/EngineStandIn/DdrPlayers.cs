// Stand-in for the engine's DDR players (the players Components.UI.DDR's DDRModel drives) on "playback:command",
// one player per output_idx: <playlist_update>/<playlist> (segments id, in, out in file seconds, spd_percent) and
// <playback_update> (local_seek_id + local_seek_time, skip, speed_factor_num/den with loop, jump_delta). Each
// player plays its segments from in to out, one after another (looping if told to), and reports its status to
// "UI|preview|<output_idx>:command" ten times a second while it plays and once after each command:
// <heads_up_display file_id="segment id" file_tc project_time project_len speed_num/> (times in 100 ns units,
// file_tc the position within the segment's file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace EngineStandIn
{
    internal sealed class DdrPlayers : CommunicationsServerInterface
    {
        private sealed class Player
        {
            public List<XElement> Items = new List<XElement>();
            public bool Loop;
            public int SpeedNum;
            public double Speed;
            public int Item;
            public double Time;
        }

        private readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();
        private readonly Server m_server;
        private readonly Timer m_timer;

        public DdrPlayers()
        {
            m_server = new Server("playback:command", this);
            m_timer = new Timer(_ => Tick(0.1), null, 100, 100);
        }

        public override void ProcessXml(Xml p_msg)
        {
            XElement command = XElement.Parse(p_msg.GetDataString());
            int index = (int)command.Attribute("output_idx");
            lock (m_players)
            {
                Player player;
                if (!m_players.TryGetValue(index, out player))
                    m_players[index] = player = new Player();
                if (command.Name == "playlist_update" || command.Name == "playlist")
                {
                    // The play head stays on its segment (by id) if the new list still has it.
                    int? id = player.Items.Count > 0 ? (int?)Id(player.Items[player.Item]) : null;
                    player.Items = command.Elements("segment").ToList();
                    int item = player.Items.FindIndex(segment => Id(segment) == id);
                    if (item < 0 || player.Time < In(player.Items[item]) || player.Time > Out(player.Items[item]))
                        Seek(player, Math.Max(item, 0));
                    else
                        player.Item = item;
                }
                if (command.Attribute("local_seek_id") != null)
                {
                    int item = player.Items.FindIndex(segment => Id(segment) == (int)command.Attribute("local_seek_id"));
                    if (item >= 0)
                    {
                        Seek(player, item);
                        player.Time = Math.Max(In(player.Items[item]), Math.Min((double)command.Attribute("local_seek_time"), Out(player.Items[item])));
                    }
                }
                if (command.Attribute("skip") != null)
                    Seek(player, player.Item + (int)command.Attribute("skip"));
                if (command.Attribute("speed_factor_num") != null)
                {
                    player.SpeedNum = (int)command.Attribute("speed_factor_num");
                    player.Speed = player.SpeedNum / (double)command.Attribute("speed_factor_den");
                    player.Loop = (int?)command.Attribute("loop") == 1;
                }
                if (command.Attribute("jump_delta") != null)
                    Move(player, (double)command.Attribute("jump_delta"));
                Report(index, player);
            }
        }

        private static int Id(XElement segment) { return (int)segment.Attribute("id"); }
        private static double In(XElement segment) { return (double)segment.Attribute("in"); }
        private static double Out(XElement segment) { return (double)segment.Attribute("out"); }
        private static double Rate(XElement segment) { return ((double?)segment.Attribute("spd_percent") ?? 100) / 100; }

        private static void Seek(Player player, int item)
        {
            player.Item = Math.Max(0, Math.Min(item, player.Items.Count - 1));
            player.Time = player.Items.Count > 0 ? In(player.Items[player.Item]) : 0;
        }

        private static void Stop(Player player, double time)
        {
            player.Time = time;
            player.Speed = player.SpeedNum = 0;
        }

        /// <summary>Moves the play head by seconds of output, across segments; at the list's ends it loops or stops.</summary>
        private static void Move(Player player, double seconds)
        {
            if (player.Items.Count == 0)
                return;
            player.Time += seconds * Rate(player.Items[player.Item]);
            while (true)
            {
                XElement item = player.Items[player.Item];
                if (player.Time > Out(item))
                {
                    if (player.Item + 1 < player.Items.Count || player.Loop)
                    {
                        double over = (player.Time - Out(item)) / Rate(item);
                        player.Item = (player.Item + 1) % player.Items.Count;
                        player.Time = In(player.Items[player.Item]) + over * Rate(player.Items[player.Item]);
                        continue;
                    }
                    Stop(player, Out(item));
                }
                else if (player.Time < In(item))
                {
                    if (player.Item > 0)
                    {
                        double under = (In(item) - player.Time) / Rate(item);
                        player.Item--;
                        player.Time = Out(player.Items[player.Item]) - under * Rate(player.Items[player.Item]);
                        continue;
                    }
                    Stop(player, In(item));
                }
                break;
            }
        }

        private void Tick(double seconds)
        {
            lock (m_players)
            {
                foreach (KeyValuePair<int, Player> player in m_players.Where(p => p.Value.Speed != 0 && p.Value.Items.Count > 0))
                {
                    Move(player.Value, seconds * player.Value.Speed);
                    Report(player.Key, player.Value);
                }
            }
        }

        private static void Report(int index, Player player)
        {
            if (player.Items.Count == 0)
                return;
            Func<XElement, double> length = item => (Out(item) - In(item)) / Rate(item);
            XElement segment = player.Items[player.Item];
            double before = player.Items.Take(player.Item).Sum(length);
            XElement status = new XElement("heads_up_display", new XAttribute("file_id", Id(segment)),
                new XAttribute("file_tc", Ticks(player.Time)), new XAttribute("project_time", Ticks(before + (player.Time - In(segment)) / Rate(segment))),
                new XAttribute("project_len", Ticks(player.Items.Sum(length))), new XAttribute("speed_num", player.SpeedNum));
            using (var xml = new Xml(status.ToString()))
                xml.Send(string.Format(CultureInfo.InvariantCulture, "UI|preview|{0}:command", index));
        }

        private static long Ticks(double seconds) { return (long)Math.Round(seconds * 10000000); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_timer.Dispose();
                m_server.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
