/*
 * Compares the programs registered for uninstall with a whitelist of XML regex rules and records
 * which ones are unapproved. When WindowsLock.ShouldWindowsBeLocked returns true, the constructor
 * loads a user whitelist file from the common application-data folder, falling back to a built-in
 * resource. It then reads both registry uninstall views into _AppList, marks matching entries as
 * passed and writes a log. ValidateWhitelist rebuilds UnapprovedList, which HaveUnapproved reads.
 * The steps share _AppList and m_xeWhitelist, so validation needs the whitelist loaded and the
 * registry read first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;
using FrameWork.Win32Utilities;
using Microsoft.Win32;
using Components.UI.Config;

namespace Framework.UI.Admin
{
    public class Whitelist
    {
        /// <summary>
        /// Root of the loaded whitelist; it stays null until a LoadWhitelist call succeeds, and
        /// each later successful load replaces it.
        /// </summary>
        private XElement m_xeWhitelist = null;
        /// <summary>
        /// Filled only by ReadRegUninstallList, which appends, so each call adds another copy of
        /// every entry.
        /// </summary>
        private List<UninstallItem> _AppList = new List<UninstallItem>();
        private List<String> _UnapprovedList = new List<String>();
        public Whitelist()
        {
            // When this returns false, nothing is loaded or checked, UnapprovedList stays empty
            // and HaveUnapproved is false.
            if (WindowsLock.ShouldWindowsBeLocked())
            {
                UserHandler.GetUserHandler().InitUserHandler();

                // see if user has created a whitelist. use it if they have.
                string xmlpath = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.CommonAppData) + "whitelist.xml";

                // The || short-circuits, so the built-in resource is tried only when the user file
                // is missing or fails to load. If both fail, no check runs.
                if ((LoadWhitelist(xmlpath) != false) ||
                    (LoadWhitelist("pack://application:,,,/Framework.UI.Admin;component/XML/XD Whitelist.xml") != false))
                {
                    ReadRegUninstallList();
                    ValidateWhitelist();
                    WriteLog();
                }
            }
        }

        /// <summary>
        /// One registry uninstall entry. Passed starts false and is set once a whitelist element or
        /// the folder fallback accepts it.
        /// </summary>
        private class UninstallItem
        {
            public String Key_name { get; set; }
            public String Display_name { get; set; }
            public String Publisher { get; set; }
            public String Display_version { get; set; }
            public String Install_location { get; set; }
            public String Uninstall_string { get; set; }
            public Boolean Passed { get; set; }
            public UninstallItem(String key, String name, String publisher,
                                 String version, String location, String uninstall )
            {
                // Nulls become empty strings, so the regex matching and ToLower calls in
                // ValidateWhitelist always get a string.
                Key_name = key != null ? key : String.Empty;
                Display_name = name != null ? name : String.Empty;
                Publisher = publisher != null ? publisher : String.Empty;
                Display_version = version != null ? version : String.Empty;
                Install_location = location != null ? location : String.Empty;
                Uninstall_string = uninstall != null ? uninstall : String.Empty;
                Passed = false;
            }

            /// <summary>
            /// Formats the entry as a block of labelled lines for whitelist.log.
            /// </summary>
            public override String ToString()
            {
                return String.Format("\r\nKey: {0}\r\nDisplay Name: {1}\r\nPublisher: {2}\r\nDisplay Version: {3}\r\nInstall Location: {4}\r\nUninstall String: {5}\r\n",
                     Key_name,
                     Display_name,
                     Publisher,
                     Display_version,
                     Install_location,
                     Uninstall_string);
            }
        }

        /// <summary>
        /// Reflects the list as last built by ValidateWhitelist.
        /// </summary>
        public bool HaveUnapproved
        {
            get { return UnapprovedList.Count > 0; }
        }

        /// <summary>
        /// Returns the live list, which ValidateWhitelist clears and refills, so a caller holding
        /// it sees those changes.
        /// </summary>
        public List<string> UnapprovedList
        {
            get
            {
                return _UnapprovedList;
            }
        }

        // returns true if loaded
        public bool LoadWhitelist(string path)
        {
            bool result = false;

            try
            {
                // Accepts both absolute file paths and pack URIs; a relative path makes the Uri
                // constructor throw, and the method returns false.
                Uri path_uri = new Uri(path);

                // A non-file URI is read as an application resource; any failure to get or parse
                // it ends in the catch.
                if (path_uri.IsFile == false)
                {
                    var re = new StreamReader(Application.GetResourceStream(path_uri)?.Stream);
                    m_xeWhitelist = XElement.Parse(re.ReadToEnd());

                    result = true;
                }
                else if (File.Exists(path_uri.LocalPath) == true)
                {
                    // A file path that does not exist returns false without touching
                    // m_xeWhitelist.
                    m_xeWhitelist = XElement.Load(path_uri.LocalPath);
                    result = true;
                }
            }
            catch 
            {
                // Read or parse errors leave m_xeWhitelist as it was.
                result = false;
            }
            return result;
        }

        // read the uninstall regkeys, load them into a list.(64- and 32-bit)
        public void ReadRegUninstallList()
        {
            RegistryKey uninstallKeys = null;
            // Pass 0 reads the 32-bit view under Wow6432Node and pass 1 reads the native view, so
            // a program registered in both appears twice.
            for (int win32AndWin64 = 0; win32AndWin64 < 2; win32AndWin64++)
            {
                if (win32AndWin64 == 0)
                {
                    uninstallKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", false);
                }
                else
                {
                    uninstallKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", false);
                }

                // A missing key, or one with no subkeys, is skipped.
                if (uninstallKeys != null && uninstallKeys.SubKeyCount > 0)
                {
                    foreach (String subKeyName in uninstallKeys.GetSubKeyNames())
                    {
                        RegistryKey appKey = uninstallKeys.OpenSubKey(subKeyName);
                        if (appKey != null)
                        {
                            // Values that are absent or not strings become null here and empty in
                            // UninstallItem.
                            String DisplayName = appKey.GetValue("DisplayName") as String;
                            String Publisher = appKey.GetValue("Publisher") as String;
                            String DisplayVersion = appKey.GetValue("DisplayVersion") as String;
                            String InstallLocation = appKey.GetValue("InstallLocation") as String;
                            String UninstallString = appKey.GetValue("UninstallString") as String;

                            _AppList.Add(new UninstallItem(subKeyName, DisplayName, Publisher,
                                                           DisplayVersion, InstallLocation, UninstallString));
                        }
                    }
                }
            }
        }

        // Some products do not use a recognizable name in regkeys.
        public bool ValidateWhitelist()
        {
            // The program-data and program-files paths are each combined with a fixed subfolder
            // and lowercased for the fallback test below. Assigning Environment.CurrentDirectory
            // changes the process-wide current directory, which stays at the program-files folder
            // after the method returns.
            string ProgramData = Environment.GetEnvironmentVariable("ProgramData");
            Environment.CurrentDirectory = ProgramData;
            var ProgramData_LowerCase = ProgramData;
            ProgramData_LowerCase = Path.Combine(ProgramData_LowerCase, "ZennoNia").ToLower();

            string ProgramFiles = Environment.GetEnvironmentVariable("ProgramFiles");
            Environment.CurrentDirectory = ProgramFiles;
            var ProgramFiles_LowerCase = ProgramFiles;
            ProgramFiles_LowerCase = Path.Combine(ProgramFiles_LowerCase, "ZennoNia").ToLower();

            // uses one or more fields in an xml element to identify a product
            try
            {
                
                // Each "uninstall" element anywhere in the document is one rule, taken as its
                // attribute list, and each rule is tried against every entry that has not passed
                // yet.
                foreach (var xaProductCheck in m_xeWhitelist.Descendants("uninstall").Select(WhiteList => WhiteList.Attributes()))
                {
                    for (int i = 0; i < _AppList.Count; ++i)
                    {
                        if (!_AppList[i].Passed) // we haven't found a match yet
                        {
                            // All of an element's attributes must match: the loop stops at the
                            // first one that does not. An element with no attributes leaves match
                            // false. An attribute name outside the six cases leaves match
                            // unchanged, so it stops the loop when it comes first and is ignored
                            // after a match.
                            Boolean match = false;

                            foreach (XAttribute xaAttributeCheck in xaProductCheck)
                            {
                                // xaAtrributeCheck = e.g. key_name
                                try
                                {
                                switch (xaAttributeCheck.Name.ToString())
                                {
                                    case "key_name":
                                        // Attribute values are regex patterns made
                                        // case-insensitive by "(?i)". A bad pattern throws and is
                                        // treated as no match for that entry, so matching of the
                                        // remaining entries goes on.
                                        match = Regex.IsMatch(_AppList[i].Key_name, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                        break;
                                    case "display_name":
                                        match = Regex.IsMatch(_AppList[i].Display_name, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                        break;
                                    case "publisher":
                                       match = Regex.IsMatch(_AppList[i].Publisher, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                       break;
                                    case "display_version":
                                        match = Regex.IsMatch(_AppList[i].Display_version, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                        break;
                                    case "install_location":
                                         match = Regex.IsMatch(_AppList[i].Install_location, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                         break;
                                    case "uninstall_string":
                                        match = Regex.IsMatch(_AppList[i].Uninstall_string, ("(?i)" + xaAttributeCheck.Value.ToString()));
                                        break;
                                }
                                }
                                catch (ArgumentException)
                                {
                                    match = false;
                                }

                                if (match == false)
                                     break;
                            }

                            // Fallback: an entry whose install location or uninstall string,
                            // lowercased, contains one of the two lowercased fixed folders or the
                            // fixed root folder passes anyway. This runs inside the element loop,
                            // so it only applies when the whitelist has at least one "uninstall"
                            // element.
                            if (match == false)
                            {
                                if (!String.IsNullOrEmpty(_AppList[i].Install_location))
                                {
                                    if (_AppList[i].Install_location.ToLower().Contains(ProgramData_LowerCase) == true)
                                    {
                                        match = true;
                                    }
                                    else if (_AppList[i].Install_location.ToLower().Contains(ProgramFiles_LowerCase) == true)
                                    {
                                        match = true;
                                    }
                                    else if (_AppList[i].Install_location.ToLower().Contains("c:\\tricaster") == true)
                                    {
                                        match = true;
                                    }
                                }

                                if (!String.IsNullOrEmpty(_AppList[i].Uninstall_string))
                                {
                                    if (_AppList[i].Uninstall_string.ToLower().Contains(ProgramData_LowerCase) == true)
                                    {
                                        match = true;
                                    }
                                    else if (_AppList[i].Uninstall_string.ToLower().Contains(ProgramFiles_LowerCase) == true)
                                    {
                                        match = true;
                                    }
                                    else if (_AppList[i].Uninstall_string.ToLower().Contains("c:\\tricaster") == true)
                                    {
                                        match = true;
                                    }
                                }
                            }

                            // Once set, Passed keeps the entry out of all later rule checks.
                            if (match == true)
                            {
                                _AppList[i].Passed = true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // build lists of unrecognized software for use by XD.
            _UnapprovedList.Clear();

            // Exceptions during matching, such as a null m_xeWhitelist when nothing was loaded,
            // are swallowed above, so this list is still built from whatever was marked as passed.
            foreach (UninstallItem uitem in _AppList.Where(uitem => !uitem.Passed))
            {
                // The display name is preferred; entries without one are listed by registry key,
                // and entries with neither are left out.
                if (!String.IsNullOrEmpty(uitem.Display_name))
                {
                    _UnapprovedList.Add(uitem.Display_name);
                }
                else if (!String.IsNullOrEmpty(uitem.Key_name))
                {
                    _UnapprovedList.Add("Unknown: reg key=\"" + uitem.Key_name + "\"");
                }
            }

            return HaveUnapproved;
        }

        // write the flagged and passed uninstall entries to a log file.
        public void WriteLog()
        {
            // The log goes to the user directory from UserHandler and overwrites any earlier
            // whitelist.log.
            UserHandler.GetUserHandler().InitUserHandler();

            TextWriter whitelist_log = new StreamWriter(UserHandler.GetUserHandler().GetDirectory() + "whitelist.log");

            // These are deferred queries, so each Count() and foreach filters _AppList again.
            var unapproved = _AppList.Where(uitem => !uitem.Passed);
            var approved   = _AppList.Where(uitem => uitem.Passed);

            // These placeholder texts use Write without a line break, so the next "//" line
            // follows on the same line.
            if (_AppList.Count == 0)
                whitelist_log.Write("No items found.");

            whitelist_log.WriteLine("//");
            whitelist_log.WriteLine("// 1) Flagged Items: Installed Items Not Found in Whitelist");
            whitelist_log.WriteLine("//");

            if (unapproved.Count() > 0)
            {
                foreach (UninstallItem uitem in unapproved)
                {
                    whitelist_log.Write(uitem.ToString());
                }
            }
            else
            {
                whitelist_log.Write("No flagged items found.");
            }

            whitelist_log.WriteLine("//");
            whitelist_log.WriteLine("// 2) Passed Items: Installed Items Found in Whitelist");
            whitelist_log.WriteLine("//");

            if (approved.Count() > 0)
            {
                foreach (UninstallItem uitem in approved)
                {
                    whitelist_log.Write(uitem.ToString());
                }
            }
            else
            {
                whitelist_log.Write("No passed items found.");
            }

            // Close flushes the buffered text to the file.
            whitelist_log.Close();
        }
    }
}
