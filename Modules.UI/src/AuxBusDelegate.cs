using Components.UI.Shortcuts;

namespace Modules.UI
{
    /// <summary>
    /// Forwards source selections under the auxbus prefix to each selected aux bus, wrapped in
    /// begin and finish change shortcuts.
    /// </summary>
    public class AuxBusDelegate : Delegate
    {
        static readonly string Prefix = "auxbus";
        static readonly string AuxBusShortcutSelect = "auxbus_delegate";

        /// <summary>
        /// The order must match eAuxBusOptions, because As_AuxBusOptions casts the array index to
        /// the enum.
        /// </summary>
        static readonly string[] AuxBusOptions = { "fx", "auxout", "overlay0", "overlay1" };
        static readonly string[] AuxBusShortcuts = { "auxbus_select", "auxbus_select_named_input" };

        internal enum eAuxBusOptions
        {
            eFx,          //0
            eAuxOut,  //1
            eOverlay0, //2
            eOverlay1 //3
        };

        public AuxBusDelegate() : base(Prefix, AuxBusShortcutSelect)
        {
            Init();
        }

        public override string[] Options { get { return AuxBusOptions; } }
        public override string[] ClientShortcuts { get { return AuxBusShortcuts; } }

        int Manage_Shortcut_Value(int InputValue, AuxBusDelegate.eAuxBusOptions AuxBus_index)
        {
            int outputValue = InputValue;

            return outputValue;
        }

        int Manage_State_Value(int InputValue, AuxBusDelegate.eAuxBusOptions AuxBus_index)
        {
            int outputValue = InputValue;

            return outputValue;
        }

        AuxBusDelegate.eAuxBusOptions As_AuxBusOptions(string AuxBusName)
        {
            // eFx - 1 is -1, which is returned when the name matches no option.
            AuxBusDelegate.eAuxBusOptions outputValue = AuxBusDelegate.eAuxBusOptions.eFx - 1; //invalid option by default

            for (int auxBus_index = 0; auxBus_index < Options.Length; auxBus_index++)
            {
                if (Options[auxBus_index] == AuxBusName)
                {
                    outputValue = (AuxBusDelegate.eAuxBusOptions)auxBus_index;
                    break;
                }
            }
            return outputValue;
        }

        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // Begin and finish are sent even when the name lacks the prefix and nothing is
            // forwarded.
            ms_shortcuts.TriggerShortcut(SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.Mixed, false);

            if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
            {
                foreach (var option in SelectedOptions)
                {
                    AuxBusDelegate.eAuxBusOptions auxBus_index = As_AuxBusOptions(option.Prefix);
                    // The aux output accepts 32 sources and the other buses accept 16. For
                    // example, value 20 reaches auxout but is dropped for fx.
                    int sourcesRange = (auxBus_index == AuxBusDelegate.eAuxBusOptions.eAuxOut) ? 32 : 16;
                    int SourceValue = 0;

                    // Only the first occurrence is replaced, so auxbus_select becomes
                    // overlay0_select.
                    var delegateShortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
                    ShortcutEventArgs newSourceShortcut = e.Clone();
                    newSourceShortcut.ShortcutName = delegateShortcutName;
                    newSourceShortcut.CreatedByDelegate = true;

                    // SourceValue is assigned inside the condition, before the range check.
                    if (e.Value is int && (SourceValue = (int)e.Value) < sourcesRange)
                    {
                        newSourceShortcut.Value = Manage_Shortcut_Value(SourceValue, auxBus_index);
                        // The original is marked delegated once any bus receives the forwarded
                        // shortcut.
                        e.Delegated = true;
                        ms_shortcuts.TriggerShortcut(delegateShortcutName, newSourceShortcut, ShortcutProcessing.Mixed, e.IsLogged);
                    }

                    else if (e.Value is string && !string.IsNullOrEmpty((string)e.Value))
                    {
                        newSourceShortcut.Value = (string)e.Value;
                        e.Delegated = true;
                        ms_shortcuts.TriggerShortcut(delegateShortcutName, newSourceShortcut, ShortcutProcessing.Mixed, e.IsLogged);
                    }
                }
            }

            ms_shortcuts.TriggerShortcut(SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.Mixed, false);
        }
    }
}
