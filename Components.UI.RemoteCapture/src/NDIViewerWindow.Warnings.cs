using System.Windows;

namespace Components.UI.RemoteCapture
{
    public partial class NDIViewerWindow
    {
        /// <summary>
        /// Tells the user that a still of the named output cannot be taken: no grab folder is set.
        /// </summary>
        public void ShowGrabPathNotSetWarningDialog(string outputName)
        {
            MessageBox.Show(this, "No folder is set for the stills of " + outputName + ". Please choose a grab folder first.", "Grab Folder Not Set", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Warns that an input (inputNum, or any input when inputNum is -1) has no record folder and asks
        /// whether to record the others anyway; true means go on.
        /// </summary>
        public bool? ShowRecordPathNotSetWarningDialog(int inputNum)
        {
            string which = inputNum < 0 ? "Some inputs have" : "Input " + (inputNum + 1) + " has";
            return MessageBox.Show(this, which + " no record folder set. Record the others anyway?", "Record Folder Not Set", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }
    }
}
