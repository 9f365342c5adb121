/*
 * View model for an audio delegate bar. It builds the list of item names and exposes one command
 * which, while the bar is active, triggers the tcs_audio_delegate_flags shortcut with a bit flag
 * for the chosen item.
 */
using Components.UI.AudioMixer;
using Components.UI.Shortcuts;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Modules.UI
{
    public class TcsAudioBarViewModel
    {
        private readonly ObservableCollection<string> _itemHandler;
        private ICommand _command;
        Shortcuts m_ShortCuts;
        public bool IsActive { get; set; }

        public TcsAudioBarViewModel(AudioMixer4 AudioMixer)
        {
            m_ShortCuts = Shortcuts.GetShortcuts();
            _itemHandler = new ObservableCollection<String>();
            // Configured options take priority and are upper-cased. Otherwise the mixer's input
            // names are used, followed by three fixed entries.
            if (TcsAudioDelegate.TCSptions != null && TcsAudioDelegate.TCSptions.Count > 0)
            {
                foreach (string m_MaMe in TcsAudioDelegate.TCSptions)
                {
                    _itemHandler.Add(m_MaMe.ToUpper());
                }
            }
            else
            {
                foreach (String name in AudioMixer.InputNames)
                {
                    _itemHandler.Add(name);
                }
                _itemHandler.Add("AUX 1");
                _itemHandler.Add("PHONES");
                _itemHandler.Add("MASTER");
            }
        }
        public ObservableCollection<string> Items
        {
            get
            {
                return _itemHandler;
            }
        }
        public ICommand Command
        {
            get
            {
                // Created once and then cached. The parameter may be the item's index or its name;
                // any other type is ignored.
                return _command ?? (_command = new RelayCommand(x =>
                {
                    switch (x)
                    {
                        case int m_Index:
                            TriggerDelFlag(m_Index);
                            break;
                        case string m_String:
                            TriggerDel(m_String);
                            break;
                    }
                }));
            }
        }
        private void TriggerDelFlag(int Index)
        {
            if (IsActive)
                m_ShortCuts.TriggerShortcut("tcs_audio_delegate_flags", (int)Math.Pow((double)2, (double)Index));
        }
        private void TriggerDel(string Del)
        {
            if (!String.IsNullOrEmpty(Del))
            {
                // An exact, case-sensitive match on the displayed name, so with configured options
                // the name has to be upper case. A duplicate name resolves to its first position.
                int m_Index = _itemHandler.IndexOf(Del);
                if (m_Index != -1)
                {
                    TriggerDelFlag(m_Index);
                }
            }
        }
    }
}
