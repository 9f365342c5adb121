using System.Collections.Generic;
using System.Xml.Linq;

namespace Framework.UI
{
    /// <summary>
    /// The hardware inputs the engine offers for mapping, taken from its "mappable_hardware_config"
    /// section: one entry per child element, named by its "name" attribute (or its text).
    /// </summary>
    public class HwInputList : List<string>
    {
        public static readonly HwInputList Instance = new HwInputList();

        public void InitializeWithConfig(XElement config)
        {
            Clear();
            if (config == null)
            {
                return;
            }
            foreach (var input in config.Elements())
            {
                Add((string)input.Attribute("name") ?? input.Value);
            }
        }
    }
}
