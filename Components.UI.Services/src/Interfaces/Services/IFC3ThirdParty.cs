/*
 * Declares callbacks for recording start and finish, carrying a module index and video and audio
 * paths, plus capture completion.
 */
namespace Components.UI.Services.Interfaces.Services
{
    public interface IFC3ThirdParty
    {
        void NotifyRecordStarted(int recordModuleIndex, string videoFilePath, string audioFilePath);
        void NotifyRecordFinished(int recordModuleIndex, string videoFilePath, string audioFilePath);
        void NotifyCaptureFinished(string path);
    }
}
