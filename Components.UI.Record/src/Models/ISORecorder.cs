/*
 * Defines a recorder that is a SwitcherRecorder built with its final constructor flag set to true.
 * NDIRecorder differs only by passing false.
 */
using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;
using System.Windows;

namespace Components.UI.Record.Models
{
    public class ISORecorder : SwitcherRecorder
    {
        public ISORecorder(IRecordService recordService, DataLinkDataProvider dtp, IRecordRow row) : base(recordService, dtp, row, true)
        {
        }
    }
}
