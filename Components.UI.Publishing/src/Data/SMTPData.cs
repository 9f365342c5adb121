/*
 * Holds SMTP delivery settings and converts them to and from one export string of the form
 * host:port?key=value&.... HasVerifyProperties gates GetExportLocation, which returns an empty
 * string while the settings are incomplete. IsValidEmail works with DomainMapper, which converts
 * an international domain to ASCII before the address pattern is checked. FromExportLocation
 * parses the string back, undoing the escaping and the username and password encoding that
 * GetExportLocation applies.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Components.UI.Publishing.Data
{
    public sealed class SMTPData
    {
        public int Port { get; set; }
        public bool UseAuthentication { get; set; }
        public bool EnableSSL { get; set; }
        public string Host { get; set; }
        public string Sender { get; set; }
        public string Recipient { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }

        public bool HasVerifyProperties()
        {
            // A port of 0 counts as unset, which is also what FromExportLocation leaves when no
            // port parses.
            bool hasHost = (string.IsNullOrEmpty(Host) == false) && (Port != 0);
            bool senderIsValidEmail = IsValidEmail(Sender);
            bool recipientIsValidEmail = IsValidEmail(Recipient);
            // Credentials are required only when authentication is on.
            bool hasAuth = (UseAuthentication == false) || (UseAuthentication == true && !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password));
            // The non-short-circuit & evaluates every check, and all four must hold.
            return (hasHost & senderIsValidEmail & recipientIsValidEmail & hasAuth);
        }

        public string GetExportLocation()
        {
            if (HasVerifyProperties())
            {
                string exportLocation = string.Format("{0}:{1}?sender={2}&recipient={3}&auth={4}&ssl={5}",
                    Host, Port, Uri.EscapeDataString(Sender), Uri.EscapeDataString(Recipient), 
                    UseAuthentication.ToString().ToLower(), EnableSSL.ToString().ToLower());
                if (UseAuthentication)
                {
                    // Username and password are each turned into UTF-8 bytes and then Base64, the
                    // characters are reversed, and the result is escaped, which FromExportLocation
                    // undoes step by step.
                    string newUsername = new string((Convert.ToBase64String(Encoding.UTF8.GetBytes(Username))).Reverse().ToArray());
                    string newPassword = new string((Convert.ToBase64String(Encoding.UTF8.GetBytes(Password))).Reverse().ToArray());
                    exportLocation += string.Format("&user={0}&credentials={1}", Uri.EscapeDataString(newUsername), Uri.EscapeDataString(newPassword));
                }
                return exportLocation;
            }
            else
                return string.Empty;
        }

        private bool IsValidEmail(string value)
        {
            bool isValid = false;
            string tmpValue = value;

            if (string.IsNullOrEmpty(value))
            {
                return isValid;
            }

            try
            {
                // Replaces "@domain" with "@" plus the ASCII form of the domain. If DomainMapper
                // fails, it returns an empty string, the "@" disappears and the pattern below
                // cannot match.
                tmpValue = Regex.Replace(value, @"(@)(.+)$", this.DomainMapper, RegexOptions.None,
                    TimeSpan.FromMilliseconds(200));

                if (!string.IsNullOrEmpty(tmpValue))
                {
                    // Both regex calls have timeouts, and a timeout or any other exception is
                    // swallowed by the catch, leaving the result false.
                    isValid = Regex.IsMatch(tmpValue, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                                                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                                                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                }
            }
            catch
            {

            }

            return isValid;
        }

        private string DomainMapper(Match match)
        {
            string result = string.Empty;

            IdnMapping idn = new IdnMapping();

            // Group 1 holds "@" and group 2 holds everything after it, as captured by the pattern
            // in IsValidEmail.
            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);

                result = match.Groups[1].Value + domainName;
            }
            catch
            {

            }

            // Returns an empty string when IdnMapping rejects the domain.
            return result;
        }

        public static SMTPData FromExportLocation(string exportLocation)
        {
            SMTPData data = new SMTPData();
            // A null or empty input returns default settings with port 0, which fail
            // HasVerifyProperties.
            if (!string.IsNullOrEmpty(exportLocation))
            {
                string[] args = exportLocation.Split('?');
                string[] hostPortPair = args[0].Split(':');
                data.Host = hostPortPair[0];
                int port;
                // A missing or non-numeric port leaves Port at 0.
                if (hostPortPair.Length > 1 && int.TryParse(hostPortPair[1], out port))
                {
                    data.Port = port;
                }
                if (args.Length > 1)
                {
                    string[] parameters = args[1].Split('&');
                    foreach (string parameter in parameters)
                    {
                        string[] parameterPair = parameter.Split('=');
                        // Parameters without "=" are skipped, unknown keys are ignored, and keys
                        // match regardless of case.
                        if (parameterPair.Length > 1)
                        {
                            string paramKey = parameterPair[0];
                            string paramValue = parameterPair[1];
                            if (string.Compare(paramKey, "sender", true) == 0)
                            {
                                data.Sender = Uri.UnescapeDataString(paramValue);
                            }
                            else if (string.Compare(paramKey, "recipient", true) == 0)
                            {
                                data.Recipient = Uri.UnescapeDataString(paramValue);
                            }
                            else if (string.Compare(paramKey, "auth", true) == 0)
                            {
                                data.UseAuthentication = paramValue.Equals("true");
                            }
                            else if (string.Compare(paramKey, "tls", true) == 0 || string.Compare(paramKey, "ssl", true) == 0)
                            {
                                data.EnableSSL = paramValue.Equals("true");
                            }
                            else if (string.Compare(paramKey, "user", true) == 0)
                            {
                                char[] reverseChars = Uri.UnescapeDataString(paramValue).Reverse().ToArray();
                                // Reverses the transformation from GetExportLocation by
                                // unescaping, reversing the characters and decoding Base64.
                                // Malformed Base64 makes Convert throw, and this method does not
                                // catch that exception.
                                byte[] encodedData = Convert.FromBase64CharArray(reverseChars, 0, reverseChars.Length);
                                data.Username = Encoding.UTF8.GetString(encodedData);
                            }
                            else if (string.Compare(paramKey, "credentials", true) == 0)
                            {
                                char[] reverseChars = Uri.UnescapeDataString(paramValue).Reverse().ToArray();
                                byte[] encodedData = Convert.FromBase64CharArray(reverseChars, 0, reverseChars.Length);
                                data.Password = Encoding.UTF8.GetString(encodedData);
                            }
                        }
                    }
                }
            }
            return data;
        }
    }
}
