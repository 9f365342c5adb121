using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Components.UI.Shortcuts;

namespace Modules.UI
{

    /// <summary>
    /// Menu model for joystick modes. Commands accept either an item index or the item text, and do
    /// nothing while IsActive is false.
    /// </summary>
    public class TcsJoystickDelegateModel
    {
        public bool IsActive { get; set; }

        readonly ObservableCollection<string> _itemHandler;
        private ICommand _command;
        Shortcuts m_ShortCuts;

        public TcsJoystickDelegateModel()
        {
            m_ShortCuts = Shortcuts.GetShortcuts();
            _itemHandler = new ObservableCollection<string>() { "Pos/Scale", "Rotation", "Crop", "Reset" };
        }
        
        public ObservableCollection<string> Items
        {
            get { return _itemHandler; }
        }

        public ICommand Command
        {
            get
            {
                return _command ?? (_command =
                           new RelayCommand(x =>
                           {

                               // The command parameter may arrive as an index or as the item text.
                               // Any other type is ignored.
                               if (x is int)
                               {
                                   TriggerDelFlag((int)x);
                               }
                               else if (x is string)
                               {
                                   TriggerDel(x as string);
                               }
                           }));
            }
        }

        /// <summary>
        /// Items other than Reset send a single bit flag from their index: index 0 gives 1, 1 gives
        /// 2, and 2 gives 4.
        /// </summary>
        private void TriggerDelFlag(int Index)
        {
            if (IsActive)
            {
                // Reset is found by its position in the list, so reordering Items changes the flag
                // value sent for every other entry.
                if (Index == _itemHandler.IndexOf("Reset"))
                {
                    m_ShortCuts.TriggerShortcut("joystickmode_reset");
                    // The popup shortcut is sent 555 ms after the reset, on a thread-pool
                    // continuation rather than the UI thread.
                    Task.Delay(555).ContinueWith(_ => m_ShortCuts.TriggerShortcut("tcs_joystick_delegate_popup", false));
                }
                else
                    m_ShortCuts.TriggerShortcut("joystickmode_delegate_flags", (int)Math.Pow(2, Index));
            }
        }

        private void TriggerDel(string Del)
        {
            if (!string.IsNullOrEmpty(Del))
            {
                int index = _itemHandler.IndexOf(Del);
                if (index != -1)
                {
                    TriggerDelFlag(index);
                }
            }
        }
    }
}
