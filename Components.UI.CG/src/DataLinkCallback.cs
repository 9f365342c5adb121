/*
 * Relays each state-data change to the held IHasDatalink's OnDataLinkChanged, passing none of the
 * data on.
 */
using FrameWork.Communication4.CLR;

namespace Components.UI.CG
{
    public class DataLinkCallback : ManagedEvent
    {
        protected IHasDatalink _titleWindow;

        /// <summary>
        /// A null window is stored as is and throws NullReferenceException once Changed runs.
        /// </summary>
        public DataLinkCallback(IHasDatalink titleWindow) { _titleWindow = titleWindow; }

        public override void Changed<T>(StateData<T> data) { _titleWindow.OnDataLinkChanged(); }
    }
}
