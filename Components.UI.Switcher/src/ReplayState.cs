/*
 * Holds the input and output recorder rows found for one Column and raises PropertyChanged when
 * either reference changes. The constructor fills both rows at once through Update. It also
 * registers with ServiceResolver so that, once an IRecordService is available, a change of the
 * output video source runs Update again. Update looks up both rows by column Id and does nothing
 * while the service cannot be resolved.
 */
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Models;
using FrameWork.Data;
using System.ComponentModel;

namespace Components.UI.Switcher
{
    public class ReplayState : INotifyPropertyChanged
    {
        private IRecordRow _inputRecorderRow;
        private IRecordRow _oututRecorderRow;

        public event PropertyChangedEventHandler PropertyChanged;

        public IRecordRow InputRecordRow
        {
            get { return _inputRecorderRow; }
            set 
            {
                // Reference comparison, so bindings are notified only when a different row object
                // is assigned.
                if (_inputRecorderRow == value)
                {
                    return;
                }
                _inputRecorderRow = value;
                NotifyPropertyChanged("InputRecordRow");
            }
        }

        public IRecordRow OutputRecordRow
        {
            get { return _oututRecorderRow; }
            set
            {
                if (_oututRecorderRow == value)
                {
                    return;
                }
                _oututRecorderRow = value;
                NotifyPropertyChanged("OutputRecordRow");
            }
        }

        public Column Column { get; private set; }

        public ReplayState(Column column)
        {
            Column = column;

            // The callback hooks the event only if OutputConfigPanel is non-null when it runs.
            ServiceResolver.AddServiceNotifier<IRecordService>((service) =>
                {
                    if (service.OutputConfigPanel != null)
                    {
                        service.OutputConfigPanel.OutputVideoSourceChanged += (s, args) => Update();
                    }
                });

            Update();
        }

        public void Update()
        {
            var recordService = ServiceResolver.ResolveService<IRecordService>();

            if (recordService != null)
            {
                // Either row may be set to null here, and RecorderStateConverter treats a null row
                // as failing every check.
                InputRecordRow = recordService.GetRecorderByColumnId(Column.Id, GetRecorderTypeEnum.Input, false);
                OutputRecordRow = recordService.GetRecorderByColumnId(Column.Id, GetRecorderTypeEnum.Output, false);
            }
        }

        protected void NotifyPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
