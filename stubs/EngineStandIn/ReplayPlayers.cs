// Stand-in for the engine's replay players (the players Modules2.Replay.WPF drives): one endpoint a
// player, "replay_player|N:command" (load, seek, play_speed, loop), and the ganged endpoint "replay_player"
// (play_speed, jog, skip for the players named). Each player plays the items it was told to load, from in
// to out, one after another (looping if told to), and reports its status to
// "UI:command" ten times a second while it plays and once after each command: <status player="N" item="i"
// item_time="s" project_time="s" project_end="s" speed="x"/> (item_time is the position within the item's
// source).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace EngineStandIn
{
    internal sealed class ReplayPlayers : CommunicationsServerInterface
    {
        private const string Name = "replay_player";
        private const int Players = 4;
        private const double FrameTime = 1001.0 / 30000.0;

        private sealed class Player
        {
            public int Id;
            public List<XElement> Items = new List<XElement>();
            public bool Loop;
            public double Speed;
            public int Item;
            public double Time;
        }

        private readonly Player[] m_players = Enumerable.Range(0, Players).Select(i => new Player { Id = i }).ToArray();
        private readonly List<Server> m_servers = new List<Server>();
        private readonly Timer m_timer;

        public ReplayPlayers()
        {
            m_servers.Add(new Server(Name, this));
            for (int i = 0; i < Players; i++)
                m_servers.Add(new Server(string.Format(CultureInfo.InvariantCulture, "{0}|{1}:command", Name, i), new PlayerServer(this, m_players[i])));
            m_timer = new Timer(_ => Tick(0.1), null, 100, 100);
        }

        private sealed class PlayerServer : CommunicationsServerInterface
        {
            private readonly ReplayPlayers m_par;
            private readonly Player m_player;
            public PlayerServer(ReplayPlayers par, Player player) { m_par = par; m_player = player; }
            public override void ProcessXml(Xml p_msg) { m_par.Command(XElement.Parse(p_msg.GetDataString()), new[] { m_player }); }
        }

        /// <summary>A ganged command: for the players it names.</summary>
        public override void ProcessXml(Xml p_msg)
        {
            XElement command = XElement.Parse(p_msg.GetDataString());
            int[] players = ((string)command.Attribute("players") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            Command(command, m_players.Where(player => players.Contains(player.Id)).ToArray());
        }

        private void Command(XElement command, IEnumerable<Player> players)
        {
            lock (m_players)
            {
                foreach (Player player in players)
                {
                    switch (command.Name.LocalName)
                    {
                        case "load":
                            XElement project = command.Element("project");
                            player.Items = project.Elements("item").ToList();
                            player.Loop = (bool)project.Attribute("loop");
                            // The play head stays where it is if that is still within its item.
                            if (player.Item >= player.Items.Count || player.Time < In(player.Items[player.Item]) || player.Time > Out(player.Items[player.Item]))
                                Seek(player, player.Item < player.Items.Count ? player.Item : 0);
                            break;
                        case "seek":
                            Seek(player, (int)command.Attribute("item"));
                            break;
                        case "play_speed":
                            player.Speed = (double)command.Attribute("num") / (double)command.Attribute("den");
                            break;
                        case "loop":
                            player.Loop = (bool)command.Attribute("value");
                            break;
                        case "jog":
                            player.Speed = 0;
                            Move(player, (double)command.Attribute("delta") * FrameTime);
                            break;
                        case "skip":
                            Seek(player, player.Item + ((bool)command.Attribute("forward") ? 1 : -1));
                            break;
                    }
                    Report(player);
                }
            }
        }

        private static double In(XElement item) { return (double)item.Attribute("in"); }
        private static double Out(XElement item) { return (double)item.Attribute("out"); }

        private static void Seek(Player player, int item)
        {
            player.Item = Math.Max(0, Math.Min(item, player.Items.Count - 1));
            player.Time = player.Items.Count > 0 ? In(player.Items[player.Item]) : 0;
        }

        /// <summary>Moves the play head by seconds, across items; at the project's ends it loops or stops.</summary>
        private static void Move(Player player, double seconds)
        {
            player.Time += seconds;
            while (player.Items.Count > 0)
            {
                XElement item = player.Items[player.Item];
                if (player.Time > Out(item))
                {
                    if (player.Item + 1 < player.Items.Count || player.Loop)
                    {
                        double over = player.Time - Out(item);
                        player.Item = (player.Item + 1) % player.Items.Count;
                        player.Time = In(player.Items[player.Item]) + over;
                        continue;
                    }
                    player.Time = Out(item);
                    player.Speed = 0;
                }
                else if (player.Time < In(item))
                {
                    if (player.Item > 0)
                    {
                        double under = In(item) - player.Time;
                        player.Item--;
                        player.Time = Out(player.Items[player.Item]) - under;
                        continue;
                    }
                    player.Time = In(item);
                    player.Speed = 0;
                }
                break;
            }
        }

        private void Tick(double seconds)
        {
            lock (m_players)
            {
                foreach (Player player in m_players.Where(p => p.Speed != 0 && p.Items.Count > 0))
                {
                    Move(player, seconds * player.Speed);
                    Report(player);
                }
            }
        }

        private static void Report(Player player)
        {
            if (player.Items.Count == 0)
                return;
            double before = player.Items.Take(player.Item).Sum(item => Out(item) - In(item));
            XElement status = new XElement("status", new XAttribute("player", player.Id), new XAttribute("item", player.Item),
                new XAttribute("item_time", player.Time), new XAttribute("project_time", before + (player.Time - In(player.Items[player.Item]))),
                new XAttribute("project_end", player.Items.Sum(item => Out(item) - In(item))), new XAttribute("speed", player.Speed));
            using (var xml = new Xml(status.ToString()))
                xml.Send("UI:command");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_timer.Dispose();
                m_servers.ForEach(server => server.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}
