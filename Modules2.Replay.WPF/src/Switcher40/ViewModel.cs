namespace Modules2.Replay.WPF.Switcher40
{
    /// <summary>
    /// The view model of the 40-input switcher surface, made once the config has set up the
    /// shortcuts; it works through the replay controller.
    /// </summary>
    public class ViewModel
    {
        private readonly MainController m_controller;

        public ViewModel(MainController controller)
        {
            m_controller = controller;
        }
    }
}
