/*
 * Returns output grab sources by index or as a list, and input ones by column.
 */
using System.Collections;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IGrabService
    {
        object GetOutputGrabSource(int index);
        object GetInputGrabSource(object column);
        IList GetOutputGrabSources();
    }
}
