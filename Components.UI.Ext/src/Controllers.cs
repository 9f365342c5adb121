/*
 * Holds one launcher controller, one switcher controller and one media controller, so callers can
 * pass the three around as a single object. The parameterless constructor creates all three. The
 * other constructor lets callers share existing switcher and media controllers, while the launcher
 * is always a new instance. Only Switcher can be replaced after construction.
 */
using Components.UI.VideoControls;

namespace Components.UI.Ext
{
    public class Controllers
    {
        private LauncherController _launcherController = null;
        private SwitcherController _switcherController = null;
        private MediaController _mediaController = null;

        public LauncherController Launcher { get { return _launcherController; } }

        public SwitcherController Switcher
        {
            get
            {
                return _switcherController;
            }
            set
            {
                if (_switcherController != value)
                {
                    _switcherController = value;
                }
            }
        }

        public MediaController MediaController
        {
            get
            {
                return _mediaController;
            }
        }


        public Controllers()
        {
            _launcherController = new LauncherController();
            _switcherController = new SwitcherController();
            _mediaController = new MediaController();
        }

        /// <summary>
        /// A null argument is replaced by a new instance, so right after construction no property
        /// returns null. Switcher can still be set to null later through its setter.
        /// </summary>
        public Controllers(SwitcherController switcherController, MediaController mediaController)
        {
            _launcherController = new LauncherController();
            _switcherController = switcherController != null ? switcherController : new SwitcherController();
            _mediaController = mediaController != null ? mediaController : new MediaController();
        }
    }
}
