using System;

namespace Components.UI.Config {
    /// <summary>
    /// Weight of a notification; a larger value is more severe. Names that differ only in case
    /// are the same level.
    /// </summary>
    public enum PriorityLevel {
        None = 100,
        Custom = 200,
        DEBUG = 210,
        Informational = 220,
        INFO = Informational,
        Message = 230,
        About = 240,
        Low = 300,
        Default = 350,
        Normal = 360,
        Medium = 400,
        Alert = 410,
        Warning = 420,
        WARNING = Warning,
        Problem = 430,
        FormattingError = 440,
        High = 500,
        Error = 510,
        ERROR = Error,
        Exception = 520,
        USER_INTERVENTION = 530,
        Very_High = 600,
        HIGHEST = 610,
        SeriousError = 620,
        Critical = 630,
        EMERGENCY_4 = 640
    }
    /// <summary>
    /// Each member is its own bit, so filters combine with OR.
    /// </summary>
    [Flags]
    public enum RegChangeNotifyFilter {
        Key = 0x0001,
        Attribute = 0x0002,
        Value = 0x0004,
        Security = 0x0008,
    }





}
