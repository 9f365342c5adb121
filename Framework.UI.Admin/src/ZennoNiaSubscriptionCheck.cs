// Stand-in for the licence server's answers (the vendor's licence and registration service, which
// can't be had). It contacts nothing and reads no setting: every days-left request and every
// user-info submission is answered ServerUnavailable with 0 days and no unlock code, so every
// licence, registration and feature check refuses. It stays in this assembly (not in stubs/) because
// its signatures use this assembly's ZennoNiaLrsError and UserInfoDialogModel.
namespace Framework.UI.Admin
{
    public static class ZennoNiaSubscriptionCheck
    {
        public static int GetDaysLeft(string serial, string hardwareId, out ZennoNiaLrsError error, out string resultXml)
        {
            string unlockCode, name;
            return GetDaysLeft(serial, hardwareId, out error, out resultXml, out unlockCode, out name);
        }

        public static int GetDaysLeft(string serial, string hardwareId, out ZennoNiaLrsError error, out string resultXml, out string newUnlockCode, out string newName)
        {
            resultXml = newUnlockCode = newName = null;
            error = ZennoNiaLrsError.ServerUnavailable;
            return 0;
        }

        public static void SendUserInfo(string serial, string hardwareId, UserInfoDialogModel userInfo, out ZennoNiaLrsError error, out string json)
        {
            json = null;
            error = ZennoNiaLrsError.ServerUnavailable;
        }
    }
}
