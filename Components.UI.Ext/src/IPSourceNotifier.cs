/*
 * Tracks which remote source each switcher input uses. When input redundancy is enabled in
 * settings, it also links inputs that share a source so the later ones follow the first. SetSource
 * stores the new source and raises SourceChanged, then, inside a change block, rewrites
 * VideoFromSource for the input itself and for the groups of both its old and its new source.
 * Interactivity sources and sources named black or silence are never grouped, and
 * identify_sources_DataChanged unlinks inputs whose source turns out to be interactivity. A
 * VideoFromSource of -1 means the input takes video from itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Interfaces.Entities;
using Framework.UI.Video;
using Framework.UI.Video.RemoteSource;
using FrameWork.Versions.CLR;
using Components.UI.Switcher;

namespace Components.UI.Ext
{
    public class IPSourceNotifier : System.ComponentModel.INotifyPropertyChanged, ISourceNotifier
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event System.EventHandler<SourceChangedEventArgs> NdiCapabilitiesChanged;
        public event System.EventHandler<SourceChangedEventArgs> BeforeSourceChanging;
        public event System.EventHandler<SourceChangedEventArgs> SourceChanged;

        /// <summary>
        /// Read once when the type initializes; every redundancy step below is skipped unless the
        /// setting is exactly "true".
        /// </summary>
        static readonly bool InputRedundancy = (Access.Setting("/features/input_redundancy") == "true");
        private static object lock_object;

        /// <summary>
        /// Runs once, before the first instance exists, so links left over from a loaded preset are
        /// gone while _ipsources is still empty.
        /// </summary>
        static IPSourceNotifier()
        {
            lock_object = new object();
            lock (lock_object)
            {
                using (var change_block = new Framework.UI.Video.RootViewModel.ChangeBlock(ColumnList.InputSettings))
                {
                    // The body is rerun while ChangedAndSync reports false for the block, so it
                    // only assigns fixed values and is safe to repeat.
                    do
                    {
                        foreach (var x in ColumnList.InputSettings.PhysicalInputs)
                        {
                            x.VideoFromSource = -1; // set everything to "Off" (source of itself), so we don't see phantom redundancies when loading presets
                        }
                    } while (!ColumnList.InputSettings.ChangedAndSync(change_block));
                }
            }
        }

        #region Fields
        // Map to store info of inputs and corrsponding ipsources they use, Key -> Switcher index, value -> IPSourceBase
        private SortedDictionary<int, ISourceBase> _ipsources = new SortedDictionary<int, ISourceBase>();

        #endregion

        #region Constructors
        /// <summary>
        /// With redundancy off, IdentifySources stays null and no DataChanged handler is attached.
        /// </summary>
        internal IPSourceNotifier(IdentifySources identify_sources)
        {
            if (!InputRedundancy)
                return;

            IdentifySources = identify_sources;
            identify_sources.DataChanged += new System.EventHandler(identify_sources_DataChanged);
        }

        void identify_sources_DataChanged(object sender, EventArgs e)
        {
            if (!InputRedundancy)
                return;

            // check for existing sources
            if (IdentifySources == null || IdentifySources.Sources == null || ColumnList.InputSettings == null || ColumnList.InputSettings.PhysicalInputs == null)
                return;

            // Only sources categorized as interactivity matter here; an input whose stored source
            // has one of these URLs loses its link.
            var ips_sources = IdentifySources.Sources.Where(x => x != null && x.SourceType == FrameWork.Data.RemoteSource.identify_sources.Types.source_type.Types.source_category.INTERACTIVITY).ToArray();

            if (ips_sources == null)
                return;
            
            using (var change_block = new Framework.UI.Video.RootViewModel.ChangeBlock(ColumnList.InputSettings))
            {
                do
                {
                    // A snapshot of the map is iterated, and keys outside the physical input
                    // range, such as negative switcher indices stored by SetSource, are skipped.
                    foreach (var ipsource in _ipsources.ToArray())
                    {
                        if (ipsource.Value != null && ipsource.Key >= 0 && ipsource.Key < ColumnList.InputSettings.PhysicalInputs.Count && ips_sources.Any(x => (x.URL == ipsource.Value.URL)))
                        {
                            // interactivity source -> turn off (source of itself)
                            ColumnList.InputSettings.PhysicalInputs[ipsource.Key].VideoFromSource = -1;
                        }
                    }
                } while (!ColumnList.InputSettings.ChangedAndSync(change_block));    
            }
        }

        public IdentifySources IdentifySources { get; private set; }

        #endregion

        #region Public
        /// <summary>
        /// Returns null when no source was ever set for the index, and also when a null source was
        /// stored.
        /// </summary>
        public ISourceBase GetSourceOnSwitcher(int inputIndex)
        {
            if (!_ipsources.ContainsKey(inputIndex))
                return null;

            return _ipsources[inputIndex];
        }

        /// <summary>
        /// Matches by name only, ignoring case, and yields keys in ascending order because the map
        /// is sorted; a null source gives an empty array.
        /// </summary>
        public IEnumerable<int> GetSwitcherIndeciesBySource(ISourceBase source)
        {
            if (source == null)
                return new int[] { };

            // we could potentially have more than one so we return an array

            return _ipsources.Where(x => x.Value != null && string.Compare(x.Value.Name, source.Name, true) == 0).Select(x => x.Key).ToArray();
        }
        
        #endregion

        #region Private
        protected void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
        
        #endregion

        /// <summary>
        /// The source argument is null because the new source is not known yet at this point.
        /// </summary>
        internal void SourceIsChanging(ExternalInputSourceController input)
        {
            if (BeforeSourceChanging != null)
                BeforeSourceChanging(this, new SourceChangedEventArgs(input.SwitcherIn, null));
        }

        
        /// <summary>
        /// The map is updated and SourceChanged is raised before the redundancy checks, so
        /// listeners hear of every change, even with redundancy off, for non-video inputs or for
        /// negative indices.
        /// </summary>
        internal void SetSource(ExternalInputSourceController input, ISourceBase source)
        {
            // Captured before it is overwritten, so the group this input is leaving can be
            // recomputed without it.
            var oldsrc = _ipsources.ContainsKey(input.SwitcherIn) ? _ipsources[input.SwitcherIn] : null;

            _ipsources[input.SwitcherIn] = source;

            if (SourceChanged != null)
                SourceChanged(this, new SourceChangedEventArgs(input.SwitcherIn, source));

            if (!InputRedundancy)
                return;

            if (input.ModelType != ExternalInputSourceController.ExtInModelType.Video)
                return;

            if (input.SwitcherIn < 0)
                return;

            int switcher_numinputs = ColumnList.InputSettings.PhysicalInputs.Count;

            var setSrc = new Action<ISourceBase>((src) =>
            {
                // not a known redundant input/ou
                if (src == null || !(src is NDISourceModel || src is ExternalInputModel))
                    return;

                // interactivity, black and silence sources are never redundant
                var identifed_src = IdentifySources.Sources.FirstOrDefault(x => (x.URL) == src.URL);
                if ((identifed_src != null && identifed_src.SourceType == FrameWork.Data.RemoteSource.identify_sources.Types.source_type.Types.source_category.INTERACTIVITY) ||
                    string.Compare(src.Name, "black", true) == 0 || string.Compare(src.Name, "silence", true) == 0)
                {
                    // turn off the no loger used redundant input
                    if (switcher_numinputs > input.SwitcherIn)
                    {
                        ColumnList.InputSettings.PhysicalInputs[input.SwitcherIn].VideoFromSource = -1;
                    }
                    return;
                }


                // Group membership is keyed on URL and name together, so two sources with the same
                // name at different URLs stay separate.
                var sourceAddress = string.Format("{0}:{1}", src.URL, src.Name);
                // SortedDictionary enumerates keys in ascending order, so sources[0] is the lowest
                // switcher index that uses this source.
                var sources = _ipsources.Where(x => x.Value != null && string.Format("{0}:{1}", x.Value.URL, x.Value.Name) == sourceAddress).Select(x => x.Key).ToArray();
                if (sources.Length < 1)
                    return;

                // the first input is the primary, the others follow it
                if (switcher_numinputs > sources[0])
                {
                    ColumnList.InputSettings.PhysicalInputs[sources[0]].VideoFromSource = -1;
                }
                // For inputs 2, 5 and 7 sharing one source, input 2 is set to -1 and inputs 5 and
                // 7 to 2; indices beyond the physical input count are skipped.
                for (int s = 1; s < sources.Length; s++)
                {
                    if (switcher_numinputs > sources[s])
                    {
                        ColumnList.InputSettings.PhysicalInputs[sources[s]].VideoFromSource = sources[0];
                    }
                }
            });

            using (var change_block = new Framework.UI.Video.RootViewModel.ChangeBlock(ColumnList.InputSettings))
            {
                do
                {
                    // This input starts from itself, so it follows nothing unless the new group
                    // links it again.
                    if (switcher_numinputs > input.SwitcherIn)
                    {
                        ColumnList.InputSettings.PhysicalInputs[input.SwitcherIn].VideoFromSource = -1;
                    }
                    // The old source is handled first. This input is already replaced in the map,
                    // so its former group is relinked among the remaining inputs, and a single
                    // remaining input is set to -1.
                    setSrc(oldsrc);
                    // Handling the new source last means its grouping decides this input's final
                    // link.
                    setSrc(source);
                } while (!ColumnList.InputSettings.ChangedAndSync(change_block));
            }
        }

        /// <summary>
        /// Forwards to NdiCapabilitiesChanged with the input's switcher index; no state changes
        /// here.
        /// </summary>
        internal void OnNdiCapabilitiesChanged(ExternalInputSourceController input, ISourceBase source)
        {
            if (NdiCapabilitiesChanged != null)
                NdiCapabilitiesChanged(this, new SourceChangedEventArgs(input.SwitcherIn, source));
        }
    }
}
