/*
 * Extends ListView so that programmatic selection changes set IsWithinSelection to true for their
 * duration, letting code that reacts to selection changes raised inside these calls tell them
 * apart from other changes.
 */
using Components.UI.Controls.ListViewSelectionHelper;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Components.UI.DDR
{
    public class MyListView : ListView, IMyListView
    {
        public bool IsWithinSelection { get; private set; } = false;

        public void SelectItems(IEnumerable items)
        {
            this.IsWithinSelection = true;
            try
            {
                this.SetSelectedItems(items);
            }
            finally
            {
                // The finally block clears the flag even if selecting throws.
                this.IsWithinSelection = false;
            }
        }

        /// <summary>
        /// Declared with new, so this wrapper runs only when called through a MyListView reference;
        /// a call through a ListView reference goes straight to the base method without setting the
        /// flag.
        /// </summary>
        public new void SelectAll()
        {
            this.IsWithinSelection = true;
            try
            {
                base.SelectAll();
            }
            finally
            {
                this.IsWithinSelection = false;
            }
        }

        public new void UnselectAll()
        {
            this.IsWithinSelection = true;
            try
            {
                base.UnselectAll();
            }
            finally
            {
                this.IsWithinSelection = false;
            }
        }
    }
}
