/*
 * Tracks which of dsk1 and dsk2 the control surface has selected, from the state of the
 * "tcs_dsk_src_delegate_flags" shortcut. The flag is read as a single set bit whose position
 * indexes the fixed options none, dsk1 and dsk2. The result is kept in two selection flags that
 * are never both true, and no client shortcuts are exposed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Windows.Controls;

using Components.UI.Switcher;
using Components.UI.Controls;
using Components.UI.Shortcuts;


using Modules.UI;




using System.Windows.Threading;

namespace Modules.UI
{
    public class TcsDskSrcDelegate : Components.UI.Shortcuts.Delegate
    {
        private static readonly string Prefix = "tcs";
        private static readonly string delegateName = "tcs_dsk_src_delegate";

        /// <summary>
        /// The order fixes the bit mapping: flag 1 is none, 2 is dsk1 and 4 is dsk2.
        /// </summary>
        private static readonly string[] TCSptions = new string[]
        { "none",
          "dsk1",
          "dsk2"};

        private static readonly string[] Suffixes = new string[]
        { "_dsk_src_delegate_flags", 
          "_dsk_src_delegate"};

        #region IsDsk1Selected
        public bool IsDsk1Selected { get; set; }
        #endregion IsDsk1Selected

        #region IsDsk2Selected
        public bool IsDsk2Selected { get; set; }
        #endregion IsDsk2Selected



        public TcsDskSrcDelegate()
            : base(Prefix, delegateName)
        {
            ms_shortcuts.AttachToStateChange("tcs_dsk_src_delegate_flags",OnStateTcsTransDelegateChanged);
            base.Init();
        }


        public override string[] Options
        {
            get
            {
                return TCSptions;
            }
        }

        /// <summary>
        /// Returns an empty array, because this delegate reacts only to state feedback.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                List<string> shortcuts = new List<string>();

                

                return shortcuts.ToArray();
            }
        }

        /// <summary>
        /// Turns the flag into a bit position, so 4 gives log2 = 2 and selects dsk2. A value that
        /// is neither int nor long, or a position outside 0..2 such as flag 8, leaves both
        /// selections as they were; "none" clears both.
        /// </summary>
        private void OnStateTcsTransDelegateChanged(object sender, FeedbackEventArgs e)
        {
            int index = -1;
            if (e.Value is long)
            {
                long flag = (long)e.Value;

                index = (int)Math.Log(flag, 2);

            }
            else if (e.Value is int)
            {
                int flag = (int)e.Value;
                index = (int)Math.Log(flag, 2);
            }
            if (index != -1 && index >= 0 && index < TCSptions.Count())
            {
                string selectedOption = TCSptions[index];

                if (selectedOption.Equals("dsk1"))
                {
                    IsDsk1Selected = true;
                    IsDsk2Selected = false;
                }
                else if (selectedOption.Equals("dsk2"))
                {
                    IsDsk1Selected = false;
                    IsDsk2Selected = true;
                }
                else
                {
                    IsDsk1Selected = false;
                    IsDsk2Selected = false;
                }

            }
        }
    }
}
