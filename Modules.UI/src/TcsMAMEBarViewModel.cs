/*
 * View model for a MAIN and M/E selector bar. Choosing an item while the bar is active triggers
 * the tcs_delegate_flags shortcut with that item's bit. It then maps the item to its virtual-input
 * code and triggers virtualinputs_delegate_flags with the bit for that code's position in the
 * virtual-input options, and also triggers follow_preview when the code is main.
 */
using Components.UI.Shortcuts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Modules.UI
{
    public class TcsMAMEBarViewModel
    {
        private readonly ObservableCollection<string> _itemHandler;
        private ICommand _command;
        static Shortcuts m_ShortCuts;
        public bool IsActive { get; set; }
        /// <summary>
        /// Pairs each display name with its virtual-input code. The list order sets both the item
        /// indexes and the TCS flag bits.
        /// </summary>
        static List<(string,string)> MaMesToVIOptions = new List<(string,string)>();

        static TcsMAMEBarViewModel()
        {
            m_ShortCuts = Shortcuts.GetShortcuts();
            MaMesToVIOptions = new List<(string, string)>() { ("MAIN","main"), ("M/E 1","v1"), ("M/E 2","v2"), ("M/E 3","v3"), ("M/E 4","v4") };
        }

        public TcsMAMEBarViewModel()
        {
            // Shows only the display names, in list order, so item index i matches
            // MaMesToVIOptions entry i.
            _itemHandler = new ObservableCollection<String>(MaMesToVIOptions.Select(kk => kk.Item1));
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
                // Accepts either an index or a display name; any other parameter type is ignored.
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
            {
                // For example, index 2 (M/E 2) sends 4 here.
                m_ShortCuts.TriggerShortcut("tcs_delegate_flags", (int)Math.Pow((double)2, (double)Index));
                SetVirtualInputsDelFlag(Index);
            }
        }
        public static void SetVirtualInputsDelFlag(int Index)
        {
            // Indexes past the end of the mapping are ignored. The virtual-input flag comes from
            // the code's position in VirtualInputsOptions, not from Index: M/E 1 maps to v1, and
            // if v1 is third in the options the flag is 4.
            if (Index < MaMesToVIOptions.Count)
            {
                var vInActual = MaMesToVIOptions.ElementAt(Index).Item2;
                /*VirtualInputs delegate must be thriggered as well, be aware of indexes being aligned 
                (main index is the same in both delegates, but TCS button indexes don't necessarily 
                align with VI buttons' indexes; e.g External, TCS, M/E 1, M/E 2, ... VS External (New), Main, M/E 1, ...)*/
                if (VirtualInputsDelegate.VirtualInputsOptions.Count() > 0)
                {
                    var vinIndex = VirtualInputsDelegate.VirtualInputsOptions.ToList().IndexOf(vInActual);
                    if (vinIndex != -1)
                    {
                        long vinX = (long)Math.Pow(2, vinIndex);
                        m_ShortCuts.TriggerShortcut("virtualinputs_delegate_flags", vinX);
                        //Check if action relates to main for Follow Preview
                        if (vInActual.Equals("main"))
                        {
                            // Choosing MAIN also turns follow preview on.
                            m_ShortCuts.TriggerShortcut("follow_preview", true);
                        }
                    }
                }
            }
        }
        private void TriggerDel(string Del)
        {
            if (!String.IsNullOrEmpty(Del))
            {
                // An exact match on the display name; for example, M/E 3 resolves to index 3.
                int m_Index = _itemHandler.IndexOf(Del);
                if (m_Index != -1)
                {
                    TriggerDelFlag(m_Index);
                }
            }
        }

    }

}
