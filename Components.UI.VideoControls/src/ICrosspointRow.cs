/*
 * Interfaces for named rows whose owner raises an event when a row's source changes.
 */
using System;

namespace Components.UI.VideoControls
{
    public interface ICrosspointRow
    {
        string DisplayName { get; set; }
    }

    public interface IHasCrosspointRows
    {
        event EventHandler<CrosspointRowChangedSourceEventArgs> CrosspointSourceChanged;

        ICrosspointRow GetRow(int index);
        /// <summary>
        /// Returns the row's source kind and index as two ints through out parameters.
        /// </summary>
        void GetCrosspointSource(int rowIndex, out int sourceType, out int sourceIndex);
    }
}
