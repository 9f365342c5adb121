using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Components.UI.Controls;
using System;
using Framework.UI.Video;

namespace Components.UI.FileBrowsers
{
    /// <summary>
    /// Helper class with extension method to sort and to add an item 
    /// keeping the ThreadSafeObservableCollection sorted. Sorting
    /// us such that the youngest file will be the first.
    /// </summary>
    public static class WriteableBitmapUriSourceListHelper
    {
        /// <summary>
        /// Compares two WriteableBitmapUriSources based on 
        /// their file last write time and sorts them such that the
        /// youngest file will be the last.
        /// </summary>
        private static Comparison<FileIconSource> _comparison =
            (wbus1, wbus2) =>
                DateTime.Compare(wbus1.TheFileInfo.LastWriteTime, wbus2.TheFileInfo.LastWriteTime);

        /// <summary>
        /// Compares two WriteableBitmapUriSources based on 
        /// their file last write time and sorts them such that the
        /// youngest file will be the first.
        /// </summary>
        private static Comparison<FileIconSource> _comparisonReverse =
            (wbus1, wbus2) => DateTime.Compare(wbus2.TheFileInfo.LastWriteTime, wbus1.TheFileInfo.LastWriteTime);

        /// <summary>
        /// Sorts the ThreadSafeObservableCollection of WriteableBitmapUriSources based on 
        /// their file last write time sorting them such that the
        /// youngest file will be the first.  Since we're a static method 
        /// we get access to a reference to our WriteableBitmapUriSourceList
        /// as a param on the pre-pended extension method!  This means we can 
        /// elegantly implement SELF SORTING LISTS!
        /// </summary>
        /// <param name="WBUSL"></param>
        /// <param name="UIContext"></param>
        public static void Sort(this ThreadSafeObservableCollection<FileIconSource> WBUSL, SynchronizationContext UIContext)
        {
            // Reads fresh timestamps from disk through Filename on every compare, rather than
            // using TheFileInfo. A missing file reports the earliest possible time and sorts last.
            Comparison<FileIconSource> sortFunction = (wbus1, wbus2) => System.DateTime.Compare(new System.IO.FileInfo(wbus1.Filename).LastWriteTime, new System.IO.FileInfo(wbus2.Filename).LastWriteTime);
            if (WBUSL.IsDisposed)
            {
                return;
            }

            // Sorts a copy in ascending order and then reverses it, giving newest first. List.Sort
            // is not stable, so the order of equal timestamps is not fixed.
            List<FileIconSource> sortedList = WBUSL.ToList();
            sortedList.Sort(sortFunction);
            sortedList.Reverse();

            // Moves each item into slot i. Earlier slots are already final, so the item is
            // normally found at i or later.
            for (int i = 0; i < sortedList.Count; i++)
            {
                int currentIndex = WBUSL.IndexOf(sortedList[i]);
                int newIndex = i;

                if (currentIndex != newIndex)
                {
                    // Disposal mid-loop stops the sort and leaves the collection partly ordered.
                    if (WBUSL.IsDisposed)
                    {
                        break;
                    }

                    FileIconSource wbus = WBUSL[currentIndex];

                    WBUSL.RemoveAt(currentIndex);

                    // After RemoveAt, later indices shift down by one. Example: moving from 2 to
                    // target 5 inserts at 4.
                    if (newIndex > currentIndex)
                        newIndex--;
                    WBUSL.Insert(newIndex, wbus);
                }
            }
        }

        /// <summary>
        /// Adds a new WriteableBitmapUriSource to the ThreadSafeObservableCollection and puts it in the correct 
        /// order based on the file last write time.  Sorting is such that the
        /// youngest file will be the first. Since we're a static method we get access to a 
        /// reference to our WriteableBitmapUriSourceList as a param on the pre-pended 
        /// extension method!  This means we can elegantly implement SELF INSERTING SORTED LISTS!
        /// </summary>
        /// <param name="WBUSL"></param>
        /// <param name="item"></param>
        /// <param name="UIContext"></param>
        public static void AddSorted(this ThreadSafeObservableCollection<FileIconSource> WBUSL, FileIconSource item, SynchronizationContext UIContext)
        {
            if (WBUSL.IsDisposed)
            {
                return;
            }
            // An empty collection, or an item without TheFileInfo, is simply appended. In every
            // branch the item is added only through UIContext, so a null UIContext means nothing
            // is added.
            if ((!WBUSL.IsDisposed && WBUSL.Count == 0) || item.TheFileInfo == null)
            {
                if (UIContext != null)
                    UIContext.Send(delegate
                        {
                            try
                            {
                                // Send waits until the delegate has run on the UI context. The
                                // collection may have been disposed in the meantime, hence the
                                // re-check and the ignored ObjectDisposedException.
                                if (WBUSL != null && !WBUSL.IsDisposed)
                                {
                                    WBUSL.Add(item);
                                }
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }, null);
            }
            else
            {
                bool added = true;
                // Finds the first existing entry older than the item and inserts before it.
                // Entries without TheFileInfo are skipped. Equal times place the item after the
                // existing ones. Example: times 10, 8, 5 with item 7 gives index 2.
                for (int i = 0; i < WBUSL.Count; ++i)
                {
                    if (WBUSL.IsDisposed)
                    {
                        break;
                    }

                    if (WBUSL[i].TheFileInfo != null && _comparisonReverse(WBUSL[i], item) >= 1)
                    {
                        if (UIContext != null)
                            if (!WBUSL.IsDisposed && WBUSL.Count == 0)
                            {
                                UIContext.Send(delegate
                                    {
                                        try
                                        {
                                            if (WBUSL != null && !WBUSL.IsDisposed)
                                            {
                                                WBUSL.Add(item);
                                            }
                                        }
                                        catch (ObjectDisposedException)
                                        {
                                        }
                                    }, null);
                            }
                            else
                            {
                                // Send is synchronous, so the captured i is still the loop's
                                // current value when the delegate runs.
                                UIContext.Send(delegate
                                    {
                                        try
                                        {
                                            if (WBUSL != null && !WBUSL.IsDisposed)
                                            {
                                                WBUSL.Insert(i, item);
                                            }
                                        }
                                        catch (ObjectDisposedException)
                                        {
                                        }
                                    }, null);
                            }
                        added = false;
                        break;
                    }
                }

                // No older entry was found, so the item goes to the end.
                if (added && UIContext != null)
                {
                    UIContext.Send(delegate
                        {
                            try
                            {
                                if (WBUSL != null && !WBUSL.IsDisposed)
                                {
                                    WBUSL.Add(item);
                                }
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }, null);
                }
            }
        }
    }
}
