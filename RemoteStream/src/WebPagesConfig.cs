/*
 * Builds the hosted web pages for the streaming channels and prepares a locally installed
 * streaming engine to serve them. WebPageConfigDialog keeps a list of WebPageConfig entries: it
 * loads them from the user data element "streaming_web_configs", pads them with defaults, writes
 * them back and clones them. WriteHtmlFiles turns each entry into an HTML page from a template, a
 * logo PNG and a block in one shared player script. It then deletes HTML pages that are no longer
 * configured and edits the engine's live application configuration, stopping and restarting its
 * services around the save. WebPageConfig holds one page's settings, cleans its name and exposes
 * commands for the logo, URL and embed snippet.
 */
using Components.UI.Config;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Admin;
using Framework.UI.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.ComponentModel;
using System.Net.Configuration;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Diagnostics.Eventing;
using System.Security.Policy;
using System.Security.Permissions;

namespace RemoteStream
{
    public class WebPageConfigDialog : DialogModel
    {
        /// <summary>
        /// LoadFromUserDataOrDefaults pads the list to at least this many entries; extra saved
        /// entries are kept as loaded.
        /// </summary>
        public const int NumPageConfigs  = 4;
        public const string Logo1Default = "mds-logo.png";

        /// <summary>
        /// Searched for engine installs; the last subfolder in sorted order whose name contains
        /// "Wowza Streaming Engine" is used.
        /// </summary>
        public const string WowzaRootDir = @"C:\Wowza Media Systems";

        public const int DescriptionMargin = 225;

        /// <summary>
        /// Largest logo size in pixels; a bigger image is scaled down before being written next to
        /// the pages.
        /// </summary>
        public const int LogoWidth = 140;
        public const int LogoHeight = 50;

        private string _EmbedCode;
        public string EmbedCode
        {
            get { return _EmbedCode; }
            set { _EmbedCode = value; }
        }

        private string _PageNumber;
        public string PageNumber
        {
            get { return _PageNumber; }
            set { _PageNumber = value; }
        }


        private List<WebPageConfig> _Configs = new List<WebPageConfig>();
        public List<WebPageConfig> Configs
        {
            get { return _Configs; }
            set { _Configs = value; }
        }


        public WebPageConfigDialog()
        {
        }

        ~WebPageConfigDialog()
        {
        }

        public void LoadFromUserDataOrDefaults()
        {
            XElement pageConfigs = Components.UI.Config.UserHandler.GetUserHandler().GetXmlElement("streaming_web_configs");
            if (pageConfigs != null)
            {
                int count = 0;
                // Every child element advances count, not only valid pages, so PageIndex is the
                // element's position among all children; a skipped malformed page still uses up an
                // index.
                foreach (XElement pageElem in pageConfigs.Elements())
                {
                    if (pageElem.Name.LocalName == "page")
                    {
                        string pageName = (string)pageElem.Attribute("page_name");
                        string title = (string)pageElem.Attribute("title");
                        string description = (string)pageElem.Attribute("description");
                        string logo1Path = (string)pageElem.Attribute("logo1_path");

                        // A page lacking any of the four attributes is dropped rather than loaded
                        // with nulls.
                        if (pageName != null &&
                            title != null &&
                            description != null &&
                            logo1Path != null
                            )
                        {
                            Configs.Add(new WebPageConfig() 
                            {
                                PageName = pageName,
                                Description = description,
                                Title = title,
                                Logo1Path = logo1Path,
                                PageIndex = count,
                            });
                        }
                    }
                    count++;
                }
            }

            // Each missing position i gets a default entry. With two saved pages, positions 2 and
            // 3 become "index3" and "index4", titled "Channel 3" and "Channel 4"; position 0 is
            // named "index" rather than "index1".
            for (int i = 0; i < NumPageConfigs; ++i)
            {
                if (Configs.Count <= i)
                {
                    string defaultLogoPath = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.DefaultApplicationData) + "template" + @"\mds-logo.png";
                    string pageName = "index" + (i + 1).ToString();
                    if (i == 0)
                    {
                        pageName = "index";
                    }
                    Configs.Add(new WebPageConfig()
                    {
                        Title = "Channel " + (i + 1).ToString(),
                        Description = "",
                        PageName = pageName,
                        Logo1Path = defaultLogoPath,
                        PageIndex = i
                    });
                }
            }
        }

        /// <summary>
        /// Writes every entry in list order and replaces the stored element. PageIndex is not
        /// saved, so on the next load it comes from the element's position.
        /// </summary>
        public void SaveToUserData()
        {
            XElement pageConfigs = new XElement("streaming_web_configs");
            foreach (WebPageConfig config in Configs)
            {
                XElement pageElem = new XElement("page");

                pageElem.SetAttributeValue("page_name", config.PageName);
                pageElem.SetAttributeValue("title", config.Title);
                pageElem.SetAttributeValue("description", config.Description);
                pageElem.SetAttributeValue("logo1_path", config.Logo1Path);
                
                pageConfigs.Add(pageElem);
            }

            Components.UI.Config.UserHandler.GetUserHandler().SetXmlElement(pageConfigs, true);
        }

        public void WriteHtmlFiles()
        {
            List<string> newPageNames = new List<string>();

            string dir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.DefaultApplicationData);

            string jsFilename = "wowza.js";
            string jsPath = dir + jsFilename;

            List<string> jsLines = new List<string>();
            foreach (WebPageConfig conf in Configs)
            {
                string newPageName = conf.PageName;
                if (String.IsNullOrEmpty(newPageName))
                {
                    newPageName = "index";
                }

                // Names that clash, ignoring case, get a number appended: two entries named "news"
                // produce news.html and news1.html.
                int add = 0;
                while (newPageNames.Any(s => s.Equals(newPageName, StringComparison.OrdinalIgnoreCase)))
                {
                    add++;
                    newPageName = conf.PageName + add.ToString();
                }

                string templatePath = dir + @"template\" + "mds-hosted-page.html";
                string filePath = dir + newPageName + ".html";

                // The channel number is the entry's 1-based position in Configs. It links the
                // page's template values, the logo file name (channel03_logo.png for the third
                // entry) and the player element id in the script.
                int channelNumber = Configs.IndexOf(conf) + 1;
                string logo1Filename = String.Format(@"channel{0:D2}_logo.png", channelNumber);

                // Uses the first IPv4 address of this host; First throws when there is none, which
                // ends the whole write.
                IPAddress localIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(ip => !ip.IsIPv6LinkLocal && ip.AddressFamily == AddressFamily.InterNetwork);

                //////// HTML

                ZennoNiaWebTemplate htmlTemplate = new ZennoNiaWebTemplate(templatePath);

                // Values substituted into the template page for this channel; the same host,
                // channel number and title also go into the script block below.
                htmlTemplate.SetReplacementDictionary(new Dictionary<string, string> 
                {
                    { "channel_number", channelNumber.ToString() },
                    { "title", conf.Title },
                    { "description", conf.Description },
                    { "logo1_filename", logo1Filename },
                    { "source_url", String.Format(@"http://{0}:1935/live/Channel{1:d2}/playlist.m3u8?DVR", localIP.ToString(), channelNumber)}
                });

                //////// JS

                jsLines.Add(String.Format(@"if (document.getElementById('playerElement{0}') != null) {{", channelNumber));
                // Each block creates a player only on a page that contains its element, so one
                // shared script serves every page.
                jsLines.Add(String.Format(@"	WowzaPlayer.create('playerElement{0}',", channelNumber));
                jsLines.Add(@"	{");
                jsLines.Add(String.Format(@"		""license"":""http://{0}/License.txt"",", localIP.ToString()));
                // JsonConvert.ToString quotes and escapes the text, so quotes or line breaks in a
                // title or description stay inside the string literal.
                jsLines.Add(String.Format(@"		""title"":{0},", Newtonsoft.Json.JsonConvert.ToString(conf.Title)));
                jsLines.Add(String.Format(@"		""description"":{0},", Newtonsoft.Json.JsonConvert.ToString(conf.Description)));
                jsLines.Add(String.Format(@"		""sourceURL"":""http://{0}:1935/live/Channel{1:d2}/playlist.m3u8?DVR"",", localIP.ToString(), channelNumber));
                jsLines.Add(@"		""autoPlay"":false,");
                jsLines.Add(@"		""volume"":""75"",");
                jsLines.Add(@"		""mute"":false,");
                jsLines.Add(@"		""loop"":false,");
                jsLines.Add(@"		""audioOnly"":false,");
                jsLines.Add(@"		""uiShowQuickRewind"":false");
                jsLines.Add(@"	});");
                jsLines.Add(@"");
                jsLines.Add(@"}");
                jsLines.Add(@"");

                // A page with no logo gets a line in the script that hides the logo image element
                // on that page only (the page holding its player element), where that image exists.
                if (String.IsNullOrEmpty(conf.Logo1Path))
                {
                    jsLines.Add(String.Format(@"if (document.getElementById('playerElement{0}') != null && document.getElementById(""logo_img"") != null) document.getElementById(""logo_img"").style.display = ""none"";", channelNumber));
                }

                //////// Logo Files
                bool scaled = false;
                // A logo wider than 140 or taller than 50 pixels is scaled and saved as PNG. A
                // smaller one whose path does not end in "png" (case-sensitive) is re-encoded as
                // PNG. Otherwise, or if loading or saving throws, the file is copied unchanged. A
                // missing or empty path writes no logo file.
                if (File.Exists(conf.Logo1Path))
                {
                    try
                    {
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(conf.Logo1Path))
                        {
                            if (image.Width > LogoWidth || image.Height > LogoHeight)
                            {
                                using (System.Drawing.Image scaledImage = ImageUtilities.ScaleImageMin(image, LogoWidth, LogoHeight))
                                {
                                    scaledImage.Save(dir + logo1Filename, System.Drawing.Imaging.ImageFormat.Png);
                                    scaled = true;
                                }
                            }
                            else if(!conf.Logo1Path.EndsWith("png"))
                            {
                                image.Save(dir + logo1Filename, System.Drawing.Imaging.ImageFormat.Png);
                                scaled = true;
                            }
                        }
                    }
                    catch { }
                    if (!scaled)
                    {
                        File.Copy(conf.Logo1Path, dir + logo1Filename, true);
                    }
                }

                //////// Lists
                htmlTemplate.OutputToFile(filePath);
                // The recorded name feeds both the duplicate check above and the cleanup below.
                newPageNames.Add(newPageName);
            }

            // Deletes every .html file in the output folder whose name is not one of the pages
            // just written, including pages left by earlier runs under old names; failed deletions
            // are ignored.
            List<string> deletePaths = new List<string>();
            foreach (var path in Directory.GetFiles(dir, "*.html"))
            {
                bool found = false;
                foreach (var page in newPageNames)
                {
                    // Case is ignored, as in the duplicate check above.
                    if (String.Equals(Path.GetFileNameWithoutExtension(path), page, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                    }
                }
                if (found == false)
                {
                    deletePaths.Add(path);
                }
            }

            foreach (var path in deletePaths)
            {
                try
                {
                    File.Delete(path);
                }
                catch { }
            }

            // The script file is rewritten on every run, with all blocks joined by newlines.
            string jsFile = String.Join("\n", jsLines);
            File.WriteAllText(jsPath, jsFile);


            string wowzaDir = null;
            if (Directory.Exists(WowzaRootDir))
            {
                wowzaDir = Directory.GetDirectories(WowzaRootDir)
                    .Where(d => d.Contains("Wowza Streaming Engine"))
                    .OrderBy(d => d)
                    .LastOrDefault();
            }

            // If Wowza Streaming Engine is installed automatically add the current system to the whitelist
            if (wowzaDir != null)
            {
                string applicationXmlPath = wowzaDir + @"\conf\live\Application.xml";

                // These start true so that, if loading fails before they are checked, nothing is
                // added to a document that was never read.
                bool hasWhitelist = true;
                bool hasDvr = true;
                XElement dvrPassword = null;

                bool save = false;

                XElement xmllive = null;
                XElement streams = null;
                XElement dvrRecorders = null, dvrStore = null, dvrWindowDuration = null, httpStreams = null;
                XDocument appDoc = null;
                try
                {
                    appDoc = XDocument.Load(applicationXmlPath);
                    xmllive = appDoc.Root;

                    // Each lookup expects the element to exist; a missing element throws and goes
                    // to the catch below.
                    hasWhitelist = xmllive.Element("Application").Element("Properties").Elements("Property").Any(prop => prop.Element("Name").Value == "securityPublishIPWhiteList");
                    dvrPassword = xmllive.Element("Application").Element("Properties").Elements("Property").Where(prop => prop.Element("Name").Value == "securityPublishRequirePassword").FirstOrDefault();

                    streams = xmllive.Element("Application").Element("Streams").Element("LiveStreamPacketizers");
                    dvrRecorders = xmllive.Element("Application").Element("DVR").Element("Recorders");
                    dvrStore = xmllive.Element("Application").Element("DVR").Element("Store");
                    dvrWindowDuration = xmllive.Element("Application").Element("DVR").Element("WindowDuration");

                    httpStreams = xmllive.Element("Application").Element("HTTPStreamers");

                    hasDvr = xmllive.Element("Application").Element("Manager").Element("Properties").Elements("Property").Any(prop => prop.Element("Name").Value == "DVREnable");
                }
                catch
                {
                    Utilities.FrameworkDebugOutput("Failed to set whitelist for localhost in Wowza Streaming Engine. Wowza Streaming Engine conf was not in expected location or format.");
                }

                if (!hasWhitelist)
                {
                    xmllive.Element("Application").Element("Properties").Add(new XElement("Property",
                                new XElement("Name", "securityPublishIPWhiteList"),
                                new XElement("Value", "127.0.0.1"),
                                new XElement("Type", "String")
                                ));

                    save = true;
                }

                // A publish password requirement whose value is "true" (any case) is switched to
                // "false".
                if (dvrPassword != null && dvrPassword.Element("Value") != null && string.Equals(dvrPassword.Element("Value").Value, "true", StringComparison.OrdinalIgnoreCase))
                {
                    dvrPassword.Element("Value").Value = "false";
                    save = true;
                }

                // The packetizer list is extended, not replaced: a value "x" becomes
                // "x,dvrstreamingpacketizer", and an empty value becomes just the new name. The
                // Contains check is case-sensitive.
                if (streams != null && !streams.Value.Contains("dvrstreamingpacketizer"))
                {
                    if (String.IsNullOrEmpty(streams.Value))
                    {
                        streams.Value = "dvrstreamingpacketizer";
                    }
                    else
                    {
                        streams.Value += ",dvrstreamingpacketizer";
                    }
                    save = true;
                }

                // Recorders, Store and WindowDuration are overwritten with fixed values whenever
                // they differ, ignoring case.
                if (dvrRecorders != null && !String.Equals(dvrRecorders.Value, "dvrrecorder", StringComparison.OrdinalIgnoreCase))
                {
                    dvrRecorders.Value = "dvrrecorder";
                    save = true;
                }
                if (dvrStore != null && !String.Equals(dvrStore.Value, "dvrfilestorage", StringComparison.OrdinalIgnoreCase))
                {
                    dvrStore.Value = "dvrfilestorage";
                    save = true;
                }

                if (dvrWindowDuration != null && !String.Equals(dvrWindowDuration.Value, "3600", StringComparison.OrdinalIgnoreCase))
                {
                    dvrWindowDuration.Value = "3600";
                    save = true;
                }

                if (httpStreams != null && !httpStreams.Value.Contains("dvrchunkstreaming"))
                {
                    if (String.IsNullOrEmpty(httpStreams.Value))
                    {
                        httpStreams.Value = "dvrchunkstreaming";
                    }
                    else
                    {
                        httpStreams.Value += ",dvrchunkstreaming";
                    }
                    save = true;
                }

                // DVREnable is added as true only when absent; an existing entry keeps its value.
                if (!hasDvr)
                {
                    xmllive.Element("Application").Element("Manager").Element("Properties").Add(new XElement("Property",
                                new XElement("Name", "DVREnable"),
                                new XElement("Value", "true"),
                                new XElement("Type", "Boolean")
                                ));

                    save = true;
                }

                // Services are touched only when something changed. Each running service whose
                // display name starts with the engine name is stopped, waiting up to 5000 ms. The
                // file is then saved, and any of those services found Stopped is started with the
                // same wait. A failure on one service is logged, and the others still go ahead.
                if (save)
                {
                    try
                    {

                        ServiceController[] services = ServiceController.GetServices().Where(srv => srv.DisplayName.StartsWith("Wowza Streaming Engine")).ToArray();
                        int timeoutMilliseconds = 5000;


                        foreach (var service in services)
                        {
                            try
                            {
                                if (service.Status == ServiceControllerStatus.Running)
                                {
                                    TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                                    service.Stop();
                                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                                }
                            }
                            catch
                            {
                                Utilities.FrameworkDebugOutput(String.Format("Failed to stop Wowza Engine service {0}.", service.DisplayName));
                            }
                        }
                        //Saving
                        using (XmlTextWriter writer = new XmlTextWriter(applicationXmlPath, new UTF8Encoding(false)))
                        {
                            writer.Formatting = Formatting.Indented;
                            writer.Indentation = 1;
                            writer.IndentChar = '\t';
                            appDoc.Save(writer);
                        }

                        //Restarting
                        foreach (var service in services)
                        {
                            try
                            {
                                if (service.Status == ServiceControllerStatus.Stopped)
                                {
                                    TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                                    service.Start();
                                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                                }
                            }
                            catch
                            {
                                Utilities.FrameworkDebugOutput(String.Format("Failed to start Wowza Engine service {0}.", service.DisplayName));
                            }
                        }
                    }
                    catch
                    {
                        Utilities.FrameworkDebugOutput("Failed to set whitelist for localhost in Wowza Streaming Engine. Wowza Streaming Engine conf failed to save.");
                    }
                }
            }
        }

        /// <summary>
        /// Only Configs is copied, each entry cloned, so edits to the copy leave this dialog's
        /// entries alone; EmbedCode and PageNumber start unset.
        /// </summary>
        public override object Clone()
        {
            return new WebPageConfigDialog
            {
                Configs = Configs.Select(conf => conf.Clone() as WebPageConfig).ToList()
            };
        }

    }

    public class WebPageConfig : ICloneable, INotifyPropertyChanged
    {

        private string _PageName;
        public string PageName
        {
            get { return _PageName; }
            set
            {
                if (_PageName != value)
                {
                    string pageName = value;
                    
                    // Removes all invalid characters from name
                    foreach (char newc in (new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()) + @"#[]@!$&'()+,;=").Distinct())
                    {
                        pageName = pageName.Replace(newc.ToString(), "");
                    }
                    _PageName = pageName;
                    // Url is derived from PageName, so its bindings are notified as well.
                    // PageIndex, Title and Description raise no notification.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("PageName"));
                        PropertyChanged(this, new PropertyChangedEventArgs("Url"));
                    }
                }
            }
        }

        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        private string _Logo1Path;
        public string Logo1Path
        {
            get { return _Logo1Path; }
            set 
            {
                if (_Logo1Path != value)
                {
                    _Logo1Path = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Logo1Path"));
                    }
                }
            }
        }

        public string Url
        {
            get
            {
                string pageDirectory = String.Equals("index", PageName, StringComparison.OrdinalIgnoreCase)? "": PageName +".html";
                return "http://" + (NetUtilities.GetLocalIPAddressString() ?? NetworkUtilities.GetComputerName()) + @"/" + pageDirectory;
            }
        }

        #region Commands
        /// <summary>
        /// Each access builds a new command object.
        /// </summary>
        public ICommand Logo1ClearCommand { get { return new DelegateCommand(Logo1Clear); } }
        public ICommand Logo1BrowseCommand { get { return new DelegateCommand(Logo1Browse); } }
        public ICommand CopyUrlToClipboardCommand { get { return new DelegateCommand(CopyUrlToClipboard); } }
        public ICommand GoToUrlCommand { get { return new DelegateCommand(GoToUrl); } }
        public ICommand CopyEmbedCommand { get { return new DelegateCommand(CopyEmbed); } }


        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion
        private void CopyEmbed()
        {
            // The div id uses PageIndex + 1, and a player appears only when that matches the
            // number the generated script gives this entry, its position in Configs + 1.
            System.Windows.Forms.Clipboard.SetText("<div id=\"playerElement" + Convert.ToString(PageIndex + 1) +"\" style=\"height: 100%;\"></div>\n<script type=\"text/javascript\" src=\"http://player.wowza.com/player/latest/wowzaplayer.min.js\"></script>\n<script type=\"text/javascript\" src=\"wowza.js\"></script>");
        }

        public void Logo1Clear()
        {
            // An empty path makes WriteHtmlFiles write no logo file and add the script line that
            // hides the logo image.
            Logo1Path = "";
        }

        public void Logo1Browse()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Title = Framework.UI.Localization.LocalizedString.GetStringResource("SelectLogoOne");
            dialog.Filter = "Images (*.*)|*.*";
            dialog.Multiselect = false;
            // ShowDialog returns a nullable bool; only a true result sets the path, and only to a
            // file that exists.
            if (dialog.ShowDialog().Value)
            {
                if (File.Exists(dialog.FileName))
                {
                    Logo1Path = dialog.FileName;
                }
            }
        }

        public void CopyUrlToClipboard()
        {
            System.Windows.Forms.Clipboard.SetText(Url);
        }

        public void GoToUrl()
        {
            // Opens the page URL with the system's default handler for it.
            System.Diagnostics.Process.Start(Url);
        }

        public object Clone()
        {
            // Copies all five settings; event subscribers are not copied, and PageName passes
            // through its setter again, which leaves an already cleaned name unchanged.
            return new WebPageConfig
            {
                PageName = PageName,
                PageIndex = PageIndex,
                Title = Title,
                Description = Description,
                Logo1Path = Logo1Path,
            };
        }
    }
}
