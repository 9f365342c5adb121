namespace Components.UI.RemoteStreaming.Controls
{
    using Components.UI.RemoteStreaming.Plugins;
    using Components.UI.RemoteStreaming.ViewModels;
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Base of the one-way converters that tell what kind of plugin a connection uses.
    /// </summary>
    public abstract class PluginTestConverter : IValueConverter
    {
        protected abstract bool Test(Plugin plugin);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Plugin plugin && Test(plugin);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// The panel collapses on True and its fields on False, so every plugin (each kind has its
    /// fields in the panel) gives neither; only no plugin gives False.
    /// </summary>
    public sealed class HybridPluginConverter : IValueConverter
    {
        public static readonly HybridPluginConverter Instance = new HybridPluginConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Plugin ? null : (object)false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// True for the network (SRT) connection, which shows port, address and passphrase.
    /// </summary>
    public sealed class NDIPluginConverter : PluginTestConverter
    {
        public static readonly NDIPluginConverter Instance = new NDIPluginConverter();
        protected override bool Test(Plugin plugin) { return plugin is SRTPlugin; }
    }

    public sealed class YouTubePluginConverter : PluginTestConverter
    {
        public static readonly YouTubePluginConverter Instance = new YouTubePluginConverter();
        protected override bool Test(Plugin plugin) { return plugin is YoutubePlugin; }
    }

    public sealed class RecordPluginConverter : PluginTestConverter
    {
        public static readonly RecordPluginConverter Instance = new RecordPluginConverter();
        protected override bool Test(Plugin plugin) { return plugin.IsRecorder; }
    }

    /// <summary>
    /// The SRT plugin's message to the user (what the far end should connect to).
    /// </summary>
    public sealed class SRTToMessageConverter : IValueConverter
    {
        public static readonly SRTToMessageConverter Instance = new SRTToMessageConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SRTPlugin)?.UserMessage ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
