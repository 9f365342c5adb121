/*
 * Defines a SwitcherRecorder whose final constructor flag is false. That flag is its only
 * difference from ISORecorder, which passes true.
 */
using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;
using System.Windows;

namespace Components.UI.Record.Models
{
    public class NDIRecorder : SwitcherRecorder
    {
        public NDIRecorder(IRecordService recordService, DataLinkDataProvider dtp, IRecordRow row) : base(recordService, dtp, row, false)
        {
        }
    }
}
