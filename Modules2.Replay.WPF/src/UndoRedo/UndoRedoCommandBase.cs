using System.Windows;
using System.Windows.Input;

using Framework.UI.Commands;

namespace Modules2.Replay.WPF.UndoRedo
{
    /// <summary>
    /// The undo and redo commands (Ctrl+Z, Ctrl+Y); they act on the main window's undo model.
    /// </summary>
    public class UndoRedoCommandBase
    {
        public UndoRedoCommandBase()
        {
            UndoCommand = new DelegateCommand(() => { if (Target != null) Target.Undo(); });
            RedoCommand = new DelegateCommand(() => { if (Target != null) Target.Redo(); });
        }

        public ICommand UndoCommand { get; private set; }
        public ICommand RedoCommand { get; private set; }

        private static UndoRedoModelBase Target
        {
            get
            {
                App app = Application.Current as App;
                return app != null && app.Window != null ? app.Window.UndoRedo : null;
            }
        }
    }
}
