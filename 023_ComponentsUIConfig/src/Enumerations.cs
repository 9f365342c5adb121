using Framework.Versions.CLR;

using System;

namespace Components.UI.Config {
    public enum PriorityLevel {
        None = 100,
        Custom = 200,
        Low = 300,
        Medium = 400,
        High = 500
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
