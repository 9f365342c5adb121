using FrameWork.Communication3.CLR;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using System.Windows;

namespace Components.UI.VideoControls.PresetDock
{
    /// <summary>
    /// NotAnimating is kept apart from Off so "not moving" can be told from "animating towards
    /// off".
    /// </summary>
    public enum AnimatingState { On, Off, NotAnimating };
    
    #region Interfaces
    /// <summary>
    /// If you implement this interface, then your tab with presets can:
    ///  + Save to a preset
    ///  + load from a preset
    ///  + preview a preset (generate a thumbnail that will represent a specific preset as you select it from the combo box)
    /// </summary>
    public interface I_TabWithPresets
    {
        // This is what makes a 'Tag' in the preset itself.  This is the string element, 'lum' for instance
        string[] AcceptableTags
        {
            get;
        }
        // Some tabs (such as LMK) can be regular generic xml, others (such as keyers) must be presets
        bool IsPresetXml
        {
            get;
        }
        // Generate the thumbnail to this preset
        void GenerateThumbnailForPreset(Preset pli);
        // save of your internal state to the given preset
        void SaveToPreset(Preset pli);
        // load into your internal state from the given preset. Call to given preset's IsValid before this to "verify" the want you load is exactly what you want. Returns Success/Fail
        bool LoadFromPreset(Preset pli);
    }
    //Interface that allows a PRESET_TAB_COMPONENT to have a component for it
    public interface I_PresetTabComponent
    {
        /// <summary>
        /// Returns this component's state as XML for the owning preset tab to store.
        /// </summary>
        XmlTree GetComponentXML();
        /// <summary>
        /// Should accept XML produced by GetComponentXML, so the two must stay in step.
        /// </summary>
        void SetWithXML(XmlTree x);
        void ResetComponentToDefaults();

    }
    #endregion
}
