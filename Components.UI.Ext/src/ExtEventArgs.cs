using System;

namespace Components.UI.Ext
{
    /// <summary>
    /// The add entry of a source menu that was clicked.
    /// </summary>
    public class ComboActionEventArgs : EventArgs
    {
        public ComboAction Action { get; set; }
    }

    /// <summary>
    /// A network source saved in the session has come online under its label.
    /// </summary>
    public class NDISourceAppearedArgs : EventArgs
    {
        public NDISourceAppearedArgs(string name, NDISourceModel source)
        {
            Name = name;
            Source = source;
        }

        public string Name { get; private set; }
        public NDISourceModel Source { get; private set; }
    }

    /// <summary>
    /// A network source went offline; Source names it by address, port and description.
    /// </summary>
    public class NDISourceOfflineArgs : EventArgs
    {
        public class OfflineSource
        {
            public uint IpAddress { get; set; }
            public uint PortNo { get; set; }
            public string Description { get; set; }
        }

        public OfflineSource Source { get; set; }
    }

    /// <summary>
    /// A source that mirrors another input.
    /// </summary>
    public interface IFollowSource
    {
        int FollowingIndex { get; }
    }

    /// <summary>
    /// The switcher's link in the controller set; nothing calls into it yet.
    /// </summary>
    public class SwitcherController
    {
    }
}
