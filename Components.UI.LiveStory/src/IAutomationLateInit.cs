/*
 * Contract with one parameterless method, LateInit, that implementing classes provide.
 */
namespace Components.UI.LiveStory
{
    public interface IAutomationLateInit
    {
        void LateInit();
    }

}
