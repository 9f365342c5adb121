/*
 * Registers view-state requesters by name and initializes them, each optionally together with
 * their children.
 */
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IViewStateService
    {
        void RegisterRequester(string name, IViewStateRequester viewStateRequester, bool children);
        void Initialize(IViewStateRequester viewStateRequester, bool children);
    }
}
