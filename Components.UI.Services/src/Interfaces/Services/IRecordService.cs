/*
 * Declares recording control: starting and stopping dashboard recording, the replay duration,
 * network recorder lists, lookup of recorder rows, and the attached config panels and view model.
 */
using Components.UI.Services.Interfaces.Entities;
using System.Collections;

namespace Components.UI.Services.Interfaces.Services
{
    public enum GetRecorderTypeEnum
    {
        OnlyInput, OnlyOutput, InputThenOutput,
        /// <summary>
        /// These alias the first three members, so Input equals OnlyInput, Output equals OnlyOutput
        /// and OutputOrInput equals InputThenOutput.
        /// </summary>
        Input = OnlyInput, Output = OnlyOutput, OutputOrInput = InputThenOutput
    }

    public interface IRecordService
    {
        bool IsRecording { get; }
        void StartDashboardRecording();
        void StopDashboardRecording();
        double ReplayDuration { get; }

        IList NetworkOutputRecorders { get; set; }
        IList NetworkInputRecorders { get; set; }

        IRecordRow GetOutputRecorder(int index);
        /// <summary>
        /// Defaults are InputThenOutput and must_be_enabled false.
        /// </summary>
        IRecordRow GetRecorderByColumnId(string colId, GetRecorderTypeEnum type = GetRecorderTypeEnum.InputThenOutput, bool must_be_enabled = false);

        IRecordRow[] GetOutputRecorders();

        object OutputRecordViewModel { get; set; }
        IOutputConfigPanel OutputConfigPanel { get; set; }
        IInputConfigPanel InputConfigPanel { get; set; }
    }
}
