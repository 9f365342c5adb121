using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Switcher.SimulatedInputNS
{
    /// <summary>
    /// An attribute of the simulated_input XML was set. attrChgd is its dotted path from the root,
    /// e.g. "simulated_input.overlay#1.tbar.position"; a silent set ends in "_silent".
    /// </summary>
    public class AttributeChangedEventArgs : EventArgs
    {
        public AttributeChangedEventArgs(string attrChgd, object newValue)
        {
            this.attrChgd = attrChgd;
            NewValue = newValue;
        }

        public string attrChgd { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>The state of one M/E as the engine's simulated_input XML holds it.</summary>
    public interface ISimulatedInput
    {
        event EventHandler<AttributeChangedEventArgs> AttributeChanged;

        string effect { get; set; }

        string effect_Silent { set; }

        string default_effect { get; set; }

        bool preload { get; set; }

        BackgroundTBar tbar { get; }

        List<Overlay> overlay { get; }

        XElement ToXElement();
    }

    /// <summary>The main M/E: program and preview sources.</summary>
    public interface IMASimulatedInput : ISimulatedInput
    {
        string main_source { get; set; }

        string main_source_Silent { set; }

        string preview_source { get; set; }

        string preview_source_Silent { set; }
    }

    /// <summary>An M/E with four sources (A-D) on a numbered simulated input.</summary>
    public interface IMESimulatedInput : ISimulatedInput
    {
        int simulated_input_number { get; }

        SourceABCD source_a { get; }

        SourceABCD source_b { get; }

        SourceABCD source_c { get; }

        SourceABCD source_d { get; }
    }

    /// <summary>
    /// An element of the simulated_input XML. Setting one of its attributes raises the root's
    /// AttributeChanged with the attribute's path.
    /// </summary>
    public abstract class SimulatedInputElement
    {
        private const string SuffixSilent = "_silent";

        private readonly SimulatedInputElement _parent;

        protected SimulatedInputElement(SimulatedInputElement parent, string pathName)
        {
            _parent = parent;
            PathName = pathName;
        }

        /// <summary>The element's name in paths; overlays add "#" and their z-order position.</summary>
        protected string PathName { get; private set; }

        private string Path => _parent == null ? PathName : _parent.Path + "." + PathName;

        protected void Set<T>(ref T field, T value, string attribute, bool silent = false)
        {
            field = value;

            SimulatedInputElement root = this;
            while (root._parent != null)
                root = root._parent;

            ((SimulatedInput)root).OnAttributeChanged(Path + "." + attribute + (silent ? SuffixSilent : string.Empty), value);
        }
    }

    /// <summary>Placement, crop, border, layer order, tracking and animation of a source or keyer.</summary>
    public class Position : SimulatedInputElement
    {
        private double _offset_x, _offset_y, _scale_x = 1.0, _scale_y = 1.0, _rotation_x, _rotation_y, _rotation_z;
        private double _crop_left, _crop_right, _crop_top, _crop_bottom, _crop_smooth_horizontal, _crop_smooth_vertical;
        private double _smooth = -1.0, _speed = 1000.0, _track_me_position_parallax;
        private string _border_name = string.Empty;
        private int _layer_priority, _track_from = -1;
        private bool _track_me_position_enabled;

        internal Position(SimulatedInputElement parent) : base(parent, "position") { }

        public double offset_x { get => _offset_x; set => Set(ref _offset_x, value, nameof(offset_x)); }
        public double offset_y { get => _offset_y; set => Set(ref _offset_y, value, nameof(offset_y)); }
        public double scale_x { get => _scale_x; set => Set(ref _scale_x, value, nameof(scale_x)); }
        public double scale_y { get => _scale_y; set => Set(ref _scale_y, value, nameof(scale_y)); }
        public double rotation_x { get => _rotation_x; set => Set(ref _rotation_x, value, nameof(rotation_x)); }
        public double rotation_y { get => _rotation_y; set => Set(ref _rotation_y, value, nameof(rotation_y)); }
        public double rotation_z { get => _rotation_z; set => Set(ref _rotation_z, value, nameof(rotation_z)); }
        public double crop_left { get => _crop_left; set => Set(ref _crop_left, value, nameof(crop_left)); }
        public double crop_right { get => _crop_right; set => Set(ref _crop_right, value, nameof(crop_right)); }
        public double crop_top { get => _crop_top; set => Set(ref _crop_top, value, nameof(crop_top)); }
        public double crop_bottom { get => _crop_bottom; set => Set(ref _crop_bottom, value, nameof(crop_bottom)); }
        public double crop_smooth_horizontal { get => _crop_smooth_horizontal; set => Set(ref _crop_smooth_horizontal, value, nameof(crop_smooth_horizontal)); }
        public double crop_smooth_vertical { get => _crop_smooth_vertical; set => Set(ref _crop_smooth_vertical, value, nameof(crop_smooth_vertical)); }
        public string border_name { get => _border_name; set => Set(ref _border_name, value, nameof(border_name)); }
        public int layer_priority { get => _layer_priority; set => Set(ref _layer_priority, value, nameof(layer_priority)); }
        /// <summary>The column index followed, or -1 when tracking is off.</summary>
        public int track_from { get => _track_from; set => Set(ref _track_from, value, nameof(track_from)); }
        public bool track_me_position_enabled { get => _track_me_position_enabled; set => Set(ref _track_me_position_enabled, value, nameof(track_me_position_enabled)); }
        public double track_me_position_parallax { get => _track_me_position_parallax; set => Set(ref _track_me_position_parallax, value, nameof(track_me_position_parallax)); }
        public double smooth { get => _smooth; set => Set(ref _smooth, value, nameof(smooth)); }
        public double speed { get => _speed; set => Set(ref _speed, value, nameof(speed)); }

        internal XElement ToXElement()
        {
            return new XElement("position",
                new XAttribute(nameof(offset_x), offset_x), new XAttribute(nameof(offset_y), offset_y),
                new XAttribute(nameof(scale_x), scale_x), new XAttribute(nameof(scale_y), scale_y),
                new XAttribute(nameof(rotation_x), rotation_x), new XAttribute(nameof(rotation_y), rotation_y), new XAttribute(nameof(rotation_z), rotation_z),
                new XAttribute(nameof(crop_left), crop_left), new XAttribute(nameof(crop_right), crop_right),
                new XAttribute(nameof(crop_top), crop_top), new XAttribute(nameof(crop_bottom), crop_bottom),
                new XAttribute(nameof(crop_smooth_horizontal), crop_smooth_horizontal), new XAttribute(nameof(crop_smooth_vertical), crop_smooth_vertical),
                new XAttribute(nameof(border_name), border_name ?? string.Empty), new XAttribute(nameof(layer_priority), layer_priority),
                new XAttribute(nameof(track_from), track_from), new XAttribute(nameof(track_me_position_enabled), track_me_position_enabled),
                new XAttribute(nameof(track_me_position_parallax), track_me_position_parallax),
                new XAttribute(nameof(smooth), smooth), new XAttribute(nameof(speed), speed));
        }
    }

    /// <summary>
    /// The background T-bar. Its values are kept as the engine's text (a smoothness may list one
    /// value per axis, "2,2,2,2"). The Silent setters change a value without marking it for the
    /// next outgoing change message.
    /// </summary>
    public class BackgroundTBar : SimulatedInputElement
    {
        private string _position = "0", _speed = "0", _smooth = "0", _barrier = "0";
        private bool _reverse, _auto_dirn, _swap_at_end;

        internal BackgroundTBar(SimulatedInputElement parent) : base(parent, "tbar") { }

        public string position { get => _position; set => Set(ref _position, value, nameof(position)); }
        public string positionSilent { set => Set(ref _position, value, nameof(position), true); }
        public string speed { get => _speed; set => Set(ref _speed, value, nameof(speed)); }
        public string speedSilent { set => Set(ref _speed, value, nameof(speed), true); }
        public string smooth { get => _smooth; set => Set(ref _smooth, value, nameof(smooth)); }
        public string barrier { get => _barrier; set => Set(ref _barrier, value, nameof(barrier)); }
        public bool reverse { get => _reverse; set => Set(ref _reverse, value, nameof(reverse)); }
        public bool auto_dirn { get => _auto_dirn; set => Set(ref _auto_dirn, value, nameof(auto_dirn)); }
        public bool swap_at_end { get => _swap_at_end; set => Set(ref _swap_at_end, value, nameof(swap_at_end)); }

        internal XElement ToXElement()
        {
            return new XElement("tbar",
                new XAttribute(nameof(position), position), new XAttribute(nameof(speed), speed),
                new XAttribute(nameof(smooth), smooth), new XAttribute(nameof(barrier), barrier),
                new XAttribute(nameof(reverse), reverse), new XAttribute(nameof(auto_dirn), auto_dirn),
                new XAttribute(nameof(swap_at_end), swap_at_end));
        }
    }

    /// <summary>The T-bar of a keyer or of fade to black.</summary>
    public class OverlayTBar : SimulatedInputElement
    {
        private double _position, _speed, _smooth, _barrier;
        private short _update_with_transition;

        internal OverlayTBar(SimulatedInputElement parent) : base(parent, "tbar") { }

        public double position { get => _position; set => Set(ref _position, value, nameof(position)); }
        public double positionSilent { set => Set(ref _position, value, nameof(position), true); }
        public double speed { get => _speed; set => Set(ref _speed, value, nameof(speed)); }
        public double speedSilent { set => Set(ref _speed, value, nameof(speed), true); }
        public double smooth { get => _smooth; set => Set(ref _smooth, value, nameof(smooth)); }
        public double barrier { get => _barrier; set => Set(ref _barrier, value, nameof(barrier)); }
        /// <summary>1 when the keyer transitions together with the background.</summary>
        public short update_with_transition { get => _update_with_transition; set => Set(ref _update_with_transition, value, nameof(update_with_transition)); }

        internal XElement ToXElement()
        {
            return new XElement("tbar",
                new XAttribute(nameof(position), position), new XAttribute(nameof(speed), speed),
                new XAttribute(nameof(smooth), smooth), new XAttribute(nameof(barrier), barrier),
                new XAttribute(nameof(update_with_transition), update_with_transition));
        }
    }

    /// <summary>A keyer layer (or fade to black, the last one), named by its z-order position.</summary>
    public class Overlay : SimulatedInputElement
    {
        private string _source, _effect = string.Empty;

        internal Overlay(SimulatedInputElement parent, int zOrderPosition, string source) : base(parent, "overlay#" + zOrderPosition)
        {
            z_order_position = zOrderPosition;
            _source = source;
            position = new Position(this);
            tbar = new OverlayTBar(this);
        }

        public int z_order_position { get; private set; }

        public string source { get => _source; set => Set(ref _source, value, nameof(source)); }
        public string effect { get => _effect; set => Set(ref _effect, value, nameof(effect)); }
        public Position position { get; private set; }
        public OverlayTBar tbar { get; private set; }

        internal XElement ToXElement()
        {
            return new XElement("overlay",
                new XAttribute(nameof(z_order_position), z_order_position),
                new XAttribute(nameof(source), source ?? string.Empty), new XAttribute(nameof(effect), effect ?? string.Empty),
                position.ToXElement(), tbar.ToXElement());
        }
    }

    /// <summary>One of an M/E's sources A-D.</summary>
    public class SourceABCD : SimulatedInputElement
    {
        private string _source;

        internal SourceABCD(SimulatedInputElement parent, string name, string source) : base(parent, name)
        {
            _source = source;
            position = new Position(this);
        }

        public string source { get => _source; set => Set(ref _source, value, nameof(source)); }
        public string sourceSilent { set => Set(ref _source, value, nameof(source), true); }
        public Position position { get; private set; }

        internal XElement ToXElement()
        {
            return new XElement(PathName, new XAttribute(nameof(source), source ?? string.Empty), position.ToXElement());
        }
    }

    /// <summary>
    /// The root "simulated_input" element: background effect, T-bar and the overlays. The overlays
    /// are the keyers whose default source is given (null ones are left out), then fade to black
    /// keying the filler (black) source.
    /// </summary>
    public abstract class SimulatedInput : SimulatedInputElement, ISimulatedInput
    {
        private string _effect = string.Empty, _default_effect = string.Empty;
        private bool _preload;

        protected SimulatedInput(string key_source1, string key_source2, string key_source3, string key_source4, string filler_name)
            : base(null, "simulated_input")
        {
            tbar = new BackgroundTBar(this);
            overlay = new List<Overlay>();
            foreach (string key in new[] { key_source1, key_source2, key_source3, key_source4, filler_name }.Where(k => k != null))
                overlay.Add(new Overlay(this, overlay.Count, key));
        }

        public event EventHandler<AttributeChangedEventArgs> AttributeChanged;

        internal void OnAttributeChanged(string path, object value) => AttributeChanged?.Invoke(this, new AttributeChangedEventArgs(path, value));

        public string effect { get => _effect; set => Set(ref _effect, value, nameof(effect)); }
        public string effect_Silent { set => Set(ref _effect, value, nameof(effect), true); }
        public string default_effect { get => _default_effect; set => Set(ref _default_effect, value, nameof(default_effect)); }
        public bool preload { get => _preload; set => Set(ref _preload, value, nameof(preload)); }
        public BackgroundTBar tbar { get; private set; }
        public List<Overlay> overlay { get; private set; }

        public XElement ToXElement()
        {
            XElement xe = new XElement("simulated_input");
            AddSources(xe);
            xe.Add(new XAttribute(nameof(effect), effect ?? string.Empty), new XAttribute(nameof(default_effect), default_effect ?? string.Empty),
                new XAttribute(nameof(preload), preload), tbar.ToXElement(), overlay.Select(o => o.ToXElement()));
            return xe;
        }

        /// <summary>Adds what picks the background sources: attributes or source elements.</summary>
        protected abstract void AddSources(XElement xe);
    }

    /// <summary>The main M/E: program and preview sources.</summary>
    public class SimulatedInputMain : SimulatedInput, IMASimulatedInput
    {
        private string _main_source, _preview_source;

        public SimulatedInputMain(string main_source, string preview_source, string key_source1, string key_source2, string key_source3, string key_source4, string filler_name)
            : base(key_source1, key_source2, key_source3, key_source4, filler_name)
        {
            _main_source = main_source;
            _preview_source = preview_source;
        }

        public string main_source { get => _main_source; set => Set(ref _main_source, value, nameof(main_source)); }
        public string main_source_Silent { set => Set(ref _main_source, value, nameof(main_source), true); }
        public string preview_source { get => _preview_source; set => Set(ref _preview_source, value, nameof(preview_source)); }
        public string preview_source_Silent { set => Set(ref _preview_source, value, nameof(preview_source), true); }

        protected override void AddSources(XElement xe)
        {
            xe.Add(new XAttribute(nameof(main_source), main_source ?? string.Empty), new XAttribute(nameof(preview_source), preview_source ?? string.Empty));
        }
    }

    /// <summary>A virtual input's (or a preview's) M/E: sources A-D.</summary>
    public class SimulatedInputME : SimulatedInput, IMESimulatedInput
    {
        public SimulatedInputME(int simulated_input_number, string source_a, string source_b, string source_c, string source_d,
            string key_source1, string key_source2, string key_source3, string key_source4, string filler_name)
            : base(key_source1, key_source2, key_source3, key_source4, filler_name)
        {
            this.simulated_input_number = simulated_input_number;
            this.source_a = new SourceABCD(this, nameof(source_a), source_a);
            this.source_b = new SourceABCD(this, nameof(source_b), source_b);
            this.source_c = new SourceABCD(this, nameof(source_c), source_c);
            this.source_d = new SourceABCD(this, nameof(source_d), source_d);
        }

        public int simulated_input_number { get; private set; }
        public SourceABCD source_a { get; private set; }
        public SourceABCD source_b { get; private set; }
        public SourceABCD source_c { get; private set; }
        public SourceABCD source_d { get; private set; }

        protected override void AddSources(XElement xe)
        {
            xe.Add(new XAttribute(nameof(simulated_input_number), simulated_input_number),
                source_a.ToXElement(), source_b.ToXElement(), source_c.ToXElement(), source_d.ToXElement());
        }
    }

    /// <summary>A media player's M/E: sources A and B are its two players.</summary>
    public class SimulatedInputDDR : SimulatedInputME
    {
        public SimulatedInputDDR(int simulated_input_number, string source_a, string source_b, string source_c, string source_d,
            string key_source1, string key_source2, string key_source3, string key_source4, string filler_name)
            : base(simulated_input_number, source_a, source_b, source_c, source_d, key_source1, key_source2, key_source3, key_source4, filler_name)
        {
        }
    }
}
