/*
 * Returns presets, optionally only those that have a name.
 */
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IPresetService
    {
        IPreset[] GetPresets(bool must_have_name);
    }
}
