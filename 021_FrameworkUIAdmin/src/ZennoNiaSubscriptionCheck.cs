using System;
using System.Net;
using System.Xml.Linq;
using FrameWork.Versions.CLR;
using Newtonsoft.Json.Linq;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Client of the licence server, whose address is the setting /licensing/server (this machine
    /// when unset). The server answers a days-left request with
    /// &lt;result&gt;&lt;status/&gt;&lt;days/&gt;&lt;error/&gt;&lt;unlock_code/&gt;&lt;name/&gt;&lt;/result&gt;, status naming a
    /// ZennoNiaLrsError. An unreachable server gives ServerUnavailable and 0 days.
    /// </summary>
    public static class ZennoNiaSubscriptionCheck
    {
        private static string Server
        {
            get
            {
                string server = Access.Setting("/licensing/server");
                return (string.IsNullOrEmpty(server) ? "http://localhost/" : server).TrimEnd('/') + "/";
            }
        }

        public static int GetDaysLeft(string serial, string hardwareId, out ZennoNiaLrsError error, out string resultXml)
        {
            string unlockCode, name;
            return GetDaysLeft(serial, hardwareId, out error, out resultXml, out unlockCode, out name);
        }

        public static int GetDaysLeft(string serial, string hardwareId, out ZennoNiaLrsError error, out string resultXml, out string newUnlockCode, out string newName)
        {
            resultXml = newUnlockCode = newName = null;
            error = ZennoNiaLrsError.ServerUnavailable;
            try
            {
                using (var client = new WebClient())
                    resultXml = client.DownloadString(Server + "days_left?serial=" + Uri.EscapeDataString(serial ?? "") + "&hardware_id=" + Uri.EscapeDataString(hardwareId ?? ""));
            }
            catch (WebException)
            {
                return 0;
            }

            try
            {
                XElement result = XElement.Parse(resultXml);
                int days;
                if (!Enum.TryParse((string)result.Element("status"), true, out error))
                    error = ZennoNiaLrsError.UnknownError;
                newUnlockCode = (string)result.Element("unlock_code");
                newName = (string)result.Element("name");
                return int.TryParse((string)result.Element("days"), out days) ? days : 0;
            }
            catch (System.Xml.XmlException)
            {
                error = ZennoNiaLrsError.UnknownError;
                return 0;
            }
        }

        /// <summary>
        /// Sends the user's details registered to a serial; the server's JSON answer holds a
        /// "status" naming a ZennoNiaLrsError.
        /// </summary>
        public static void SendUserInfo(string serial, string hardwareId, UserInfoDialogModel userInfo, out ZennoNiaLrsError error, out string json)
        {
            json = null;
            error = ZennoNiaLrsError.ServerUnavailable;
            var request = new JObject
            {
                { "serial", serial },
                { "hardware_id", hardwareId },
                { "first_name", userInfo.FirstName },
                { "last_name", userInfo.LastName },
                { "email", userInfo.Email },
                { "street_address", userInfo.StreetAddress },
                { "city", userInfo.City },
                { "state", userInfo.State },
                { "postal_code", userInfo.PostalCode },
                { "phone", userInfo.PhoneNumber }
            };
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    json = client.UploadString(Server + "user_info", request.ToString());
                }
            }
            catch (WebException)
            {
                return;
            }

            try
            {
                if (!Enum.TryParse((string)JObject.Parse(json)["status"], true, out error))
                    error = ZennoNiaLrsError.UnknownError;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                error = ZennoNiaLrsError.UnknownError;
            }
        }
    }
}
