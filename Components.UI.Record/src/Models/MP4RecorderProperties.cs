/*
 * Holds the MP4 profile chosen in a dialog and is itself the command that picks it. Executing it
 * with a profile stores that profile, marks the result as accepted and closes the attached
 * templated dialog if one is set. Clone copies the chosen profile into a new instance.
 */
namespace Components.UI.Record.Models
{
    using Framework.UI;
    using System.Windows.Input;

    public class MP4RecorderProperties : DialogModel, ICommand
    {
        #region Events
        public event System.EventHandler CanExecuteChanged;
        #endregion
        
        #region Constructors
        public MP4RecorderProperties()
        {
            // Defaults to the first MP4ProfileType UI item, so that list must not be empty.
            Profile = MP4ProfileType.UIItems[0] as MP4ProfileType;
        }
        #endregion

        #region Properties
        public MP4ProfileType Profile
        {
            get;
            set;
        }

        public ICommand SelectProfileCommand
        {
            get;
            private set;
        }
        #endregion

        #region Methods

        #region DialogModel Implementation
        public override object Clone()
        {
            MP4RecorderProperties ret = new MP4RecorderProperties
            {
                Profile = Profile,
            };
            return ret;
        }
        #endregion
        
        #region ICommand Implementation
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter that is not an MP4ProfileType leaves Profile null, and the dialog is
            // still accepted and closed.
            this.Profile = parameter as MP4ProfileType;
            this.DialogResult = true;
            if (TemplatedDialog != null)
            {
                TemplatedDialog.DialogResult = true;
                TemplatedDialog.Close();
            }
        }
        #endregion

        #endregion
    }
}
