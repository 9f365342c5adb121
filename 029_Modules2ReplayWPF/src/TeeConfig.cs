using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The module parameters' input tee: each <c>&lt;tee name="..."/&gt;</c> is an endpoint that
    /// receives a copy of the inputs. No element: no tees.
    /// </summary>
    public class InputTeeConfig
    {
        public InputTeeConfig(XElement config)
        {
            Tees = config == null ? new List<string>()
                : config.Elements("tee").Select(tee => (string)tee.Attribute("name")).Where(name => !string.IsNullOrEmpty(name)).ToList();
        }

        public List<string> Tees { get; private set; }
    }

    /// <summary>
    /// The module parameters' output tee: each tee endpoint shows the active output, and is told
    /// when it changes.
    /// </summary>
    public class OutputTeeConfig : InputTeeConfig
    {
        public OutputTeeConfig(XElement config)
            : base(config)
        {
        }

        public void SetActiveOutput(int output)
        {
            foreach (string tee in Tees)
                new Xml(new XElement("source", new XAttribute("output", output)).ToString()).Send(tee);
        }
    }
}
