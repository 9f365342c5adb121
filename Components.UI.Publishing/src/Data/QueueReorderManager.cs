/*
 * Reorders the publish queue by WPF drag-and-drop. ConfigureDrag puts a snapshot of the current
 * selection into a data object under the "QueueList" format and starts the drag. On drop, one of
 * the DoDragDrop overloads clears the drag bars and selection state, moves the dragged items above
 * or below the drop target, reselects them and scrolls to the last one. All moves act on the
 * shared QueueManager.QueueItems collection, and each reorder is persisted through
 * PublishingServices.Save.
 */
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Components.UI.Publishing.Data
{
    public static class QueueReorderManager
    {
        public static void ResetDragIndicators()
        {
            // Iterates a copy, so anything that changes QueueItems while the flags are reset
            // cannot break the enumeration.
            List<QueueItem> items = new List<QueueItem>(QueueManager.QueueItems);
            foreach (QueueItem item in items)
            {
                item.IsTopbarVisible = item.IsBottombarVisible = false;
            }
        }

        public static void DoDragDrop(QueueItemControl control, IDataObject data)
        {
            ResetDragIndicators();

            List<QueueItem> selectedItems = null;

            if (data.GetDataPresent("QueueList"))
            {
                QueueItem endItem = null;
                // This payload is the list built in ConfigureDrag, and the move helpers reverse it
                // in place.
                selectedItems = (List<QueueItem>)data.GetData("QueueList");

                QueueManager.ResetHighlightSelections();
                QueueManager.ResetLastSelectedItem();
                QueueManager.ClearSelections();

                if (control.DataContext != null && control.DataContext is QueueItem)
                {
                    endItem = control.DataContext as QueueItem;
                    if (endItem.IsTopbarVisible)
                    {
                        AddCollectionAboveItem(endItem, selectedItems);
                    }
                    else
                    {
                        AddCollectionBelowItem(endItem, selectedItems);
                    }
                }

                // The dragged items are reselected even when the drop control's DataContext is not
                // a QueueItem and nothing was moved.
                QueueManager.ForceSelectedItems(selectedItems);

                // After a move the list has been reversed, so Last() is the item that came first
                // in the dragged selection.
                selectedItems.Last().IsCommentSelected = true;

                PublishBinWindow.TriggerScrollViewerScrollChange(selectedItems.Last());
            }
        }

        public static void DoDragDrop(QueueItem item, IDataObject data)
        {
            ResetDragIndicators();

            List<QueueItem> selectedItems = null;

            if (data.GetDataPresent("QueueList"))
            {
                selectedItems = (List<QueueItem>)data.GetData("QueueList");
                if (item != null)
                {
                    QueueManager.ResetHighlightSelections();
                    QueueManager.ResetLastSelectedItem();
                    QueueManager.ClearSelections();

                    if (item != null)
                    {
                        if (item.IsTopbarVisible)
                        {
                            AddCollectionAboveItem(item, selectedItems);
                        }
                        else
                        {
                            AddCollectionBelowItem(item, selectedItems);
                        }
                    }

                    QueueManager.ForceSelectedItems(selectedItems);

                    selectedItems.Last().IsCommentSelected = true;

                    PublishBinWindow.TriggerScrollViewerScrollChange(selectedItems.Last());
                }
            }
        }

        /// <summary>
        /// Returns false for a null data object, so drag-over handlers can pass whatever they
        /// receive.
        /// </summary>
        public static bool IsQueueItemData(IDataObject data)
        {
            if (data == null) return false;

            return data.GetDataPresent("QueueList");
        }

        public static void ConfigureDrag(QueueItemControl control)
        {
            if (QueueManager.SelectedItems.Count > 0)
            {
                // Copies the selection so that later selection changes do not alter the payload
                // read back in DoDragDrop.
                List<QueueItem> selectedItems = new List<QueueItem>(QueueManager.SelectedItems);
                DataObject dataObject = new DataObject("QueueList", selectedItems);

                // In WPF this call blocks until the drop finishes or is cancelled.
                DragDrop.DoDragDrop(control, dataObject, DragDropEffects.All);
            }
        }

        static void AddCollectionAboveItem(QueueItem item, List<QueueItem> collection)
        {
            int pos = 0;

            // Reverses the caller's list in place, and the caller then reselects items in that
            // reversed order.
            collection.Reverse();

            foreach (var i in collection)
            {
                int oldPos = QueueManager.QueueItems.IndexOf(i);
                int newPos = QueueManager.QueueItems.IndexOf(item);
                if (oldPos < newPos)
                {
                    // When the item sits before the target, removing it shifts the target left by
                    // one, so the insert index drops by one and is never below pos, which stays 0.
                    newPos = Math.Max(newPos - 1, pos);
                }
                // For example, with [A,B,C] and A dropped above C, oldPos 0 and newPos 2 become 1,
                // and Move(0,1) gives [B,A,C].
                QueueManager.QueueItems.Move(oldPos, newPos);
            }

            PublishingServices.Save();
        }

        static void AddCollectionBelowItem(QueueItem item, List<QueueItem> collection)
        {
            collection.Reverse();

            foreach (var i in collection)
            {
                int oldPos = QueueManager.QueueItems.IndexOf(i);
                int newPos = QueueManager.QueueItems.IndexOf(item);
                if (oldPos > newPos)
                {
                    // For example, with [A,B,C] and C dropped below A, oldPos 2 > 0 gives newPos
                    // 1, producing [A,C,B]. Dropping A below C keeps newPos 2 because the removal
                    // already shifts C left, giving [B,C,A].
                    newPos++;
                }
                QueueManager.QueueItems.Move(oldPos, newPos);
            }

            // Persists the new order once, after all items have moved.
            PublishingServices.Save();
        }
    }
}
