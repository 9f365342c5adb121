/*
 * Decides where one input's timecode comes from and keeps that choice in the session. Setting
 * UseEmbeddedTimecode, or a ClockType change on the shared ProductionClockModel, runs
 * SetupTimecodeInputFc4. That method sets Input.Source and Input.SourceNum and saves the embedded
 * flag under a per-input session key. The constructor subscribes to the clock model before reading
 * the saved flag, so later clock changes reach this input.
 */
using Components.UI.Config;
using Framework.UI.Video.Timecode;
using System;
using System.ComponentModel;
using System.Windows;
namespace Modules2.Replay.WPF
{
    public class TimecodeInputConfig  : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TimecodeInputConfig(int input_no, Input input, ProductionClockModel clockModel)
        {
            this.InputNum = input_no;
            this.Input = input;
            this.ProductionClockModel = clockModel;

            this.ProductionClockModel.PropertyChanged += OnProductionClockPropertyChanged;

            string settings_EmbeddedUsed = SessionHandler.GetSessionHandler().GetAttribute("UseEmbeddedTimecodeFromSource_" + input_no.ToString());
            // Boolean.Parse throws FormatException on any text other than true or false. A saved
            // true runs the setup at once, while false matches the default and does nothing.
            this.UseEmbeddedTimecode = !string.IsNullOrEmpty(settings_EmbeddedUsed) ? Boolean.Parse(settings_EmbeddedUsed) : false;
        }

        ~TimecodeInputConfig()
        {
            // Removes the handler so the clock model no longer calls into this object.
            this.ProductionClockModel.PropertyChanged -= OnProductionClockPropertyChanged;
        }

        private void OnProductionClockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.PropertyName == "ClockType")
            {
                // Only ClockType changes alter the source; other properties are ignored.
                SetupTimecodeInputFc4();
            }
        }

        public int InputNum { get; set; }
        public Input Input { get; set; }
        public ProductionClockModel ProductionClockModel { get; set; }

        private bool m_use_embedded_timecode = false;
        public bool UseEmbeddedTimecode 
        {
            get
            {
                return m_use_embedded_timecode;
            }
            set
            {
                if (value == m_use_embedded_timecode)
                {
                    return;
                }
                m_use_embedded_timecode = value;
                NotifyPropertyChanged("UseEmbeddedTimecode");

                SetupTimecodeInputFc4();
            }
        }

        private void SetupTimecodeInputFc4()
        {
            // With no Input, nothing is set and the flag is not saved.
            if (this.Input == null)
            {
                return;
            }

            if (!UseEmbeddedTimecode)
            {
                //find sdi with same count as this.inputNum;
                ClockSourceType clockType = ProductionClockModel.GetValueFromDescription<ClockSourceType>(this.ProductionClockModel.ClockType);

                // The enum value doubles as the input number. Example: with InputNum 2, a clock of
                // value 2 selects this_input with SourceNum 2, while a clock of value 0 selects
                // other_input with SourceNum 0.
                int sdi_no = (int)clockType; // convert the input no to an sdi no

                if (clockType == ClockSourceType.eSystemclock)
                {
                    this.Input.Source = FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.system_time;
                    // -1 marks that no input supplies the time.
                    this.Input.SourceNum = -1;
                }
                else if (sdi_no == InputNum)
                {
                    this.Input.Source = FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.this_input;
                    this.Input.SourceNum = sdi_no;
                }
                else
                {
                    this.Input.Source = FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.other_input;
                    this.Input.SourceNum = sdi_no;
                }
            }
            else
            {
                // In this branch the embedded timecode comes from this input, whatever the
                // production clock is set to.
                this.Input.Source = FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.this_input;
                this.Input.SourceNum = InputNum;
            }

            //save settings
            SessionHandler.GetSessionHandler().SetAttribute("UseEmbeddedTimecodeFromSource_" + InputNum.ToString(), this.m_use_embedded_timecode.ToString(), true);
            return;
        }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
