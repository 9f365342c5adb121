/*
 * Keeps a JSON file of optional feature licences, each keyed by unlock code, and adds to it or
 * refreshes it by checking serials online. CheckOnInstalledFeatures runs from the constructor: it
 * loads the file, checks every stored entry online, and falls back to a locally encrypted expiry
 * date when the server gives no usable answer. It then fills the installed-feature lists and saves
 * the file. Continue registers a serial typed into EnteredSerial and writes a new or refreshed
 * entry. Both paths retry across successive hardware IDs, share the file through a static lock,
 * and report every outcome through OpenMsgBox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.WindowedControls;
using Framework.UI.Commands;
using Framework.UI.Localization;
using Newtonsoft.Json.Linq;
using CLR = FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    public class FeatureRegistration : DialogModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _EnteredSerial;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same serial
        /// twice notifies bindings once.
        /// </summary>
        public string EnteredSerial
        {
            get { return _EnteredSerial; }
            set
            {
                if (_EnteredSerial != value)
                {
                    _EnteredSerial = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("EnteredSerial"));
                    }
                }
            }
        }

        /// <summary>
        /// When false, Continue rejects serials that start with any entry in premiumAccessPrefixes.
        /// </summary>
        public bool AllowPremiumAccess { get; set; } = true;

        /// <summary>
        /// Each tuple is (display name, serial, days left), filled by CheckOnInstalledFeatures and
        /// read by FeatureListString.
        /// </summary>
        private List<(string, string, int)> _CurrentlyInstalledFeatures = new List<(string, string, int)>();
        /// <summary>
        /// Holds the original JSON keys of entries counted as installed; IsFeatureInstalled
        /// compares against them ignoring case.
        /// </summary>
        private List<string> _CurrentlyInstalledFeatureIds = new List<string>();

        /// <summary>
        /// Continue rejects any entered serial that starts with one of these prefixes, compared
        /// case-sensitively with StartsWith.
        /// </summary>
        private readonly string[] ProductSerials = new string[] {
            "01AF1","01AFP","01AFS","01DFP","01DFS","01DFW","01EFP","01EFS","01ZZ1","02AF1","02AFP","02AFS","02DFP","02DFS","02DFW","02EFP","02zz1","08AF1","08AFP","08AFS","08DFP","08DFS","08DFW","08EFP","08EFS","08ZZ1","08LFS","08LZ1","61A11","61D11","61ZZZ","68A11","68D11","68L11","68L12","81AF1","81DF1","81EF1","81PPP","88AF1","88DF1","88EF1","88PP1","8NN01","8NU01","8NU0E","8NUB1","8NUUE","8PN01","8PU01","8PU0E","8PUB1","8PUUE","8PLB1","8PLUE","9FUF1","9FUU1","9MUF1","9MUU1","9NUF1","9MLU1","9MLU2","NA204","NA205","NA206","NA304","NA305","NA306","NB104","NB105","NB106","NA708","NA709","NC105","NA201","NA202","NA203","NA700","NA712","NC712","NA301","NA302","NA303","NA713","NA714","NC714","NA507","NA508","NA509","NA704","NA705","NC705","NA517","NA518","NA519","NA710","NA711","NC711","NA104","NA105","NA106","NA706","NA707","NC707","NC800","NC80S","NC801","NC802","NC803","NC804","NC805","NC806","NA504","NA505","NA506","NA501","NA502","NA503","NA907","NA908","NA909","NA917","NA918","NA919","K1AF1","K8AF1","K1LF1","K8LF1","71UF1","72UF1","71LF1","72LF1","M1AF1","M8AF1","M1LF1","M8LF1","NA114","NA115","NA116","NA904","NA905","NA906","NA119","NA120","NA121","NA801","NA802","NA803","NA805","NA804","NA117","VS100","NA118","NA998","VS4000","NA999","NA994","NA995","NA996","NC1IN","NA997","NA9A6","NC1IO","NA9A7","NA9A8","NA9A9","NIP00","NIP01","NTIP1","NTIP2","NTIP3","NTIP4","NSP01","MDS1","NSP02","PLV01","HLC100","PLV02","LHEFE","PND01","PND02","PND03","PND04","PND05","FPR00","FPR01","FPR02","FPR03","FPR04","FPR05","FPR10","FPR11","FPR12","FPR13","FPR14","FPR15","FPR20","FPR21","FPR22","FPR23","FPR24","FPR25","FPR30","FPR31","FPR32","FPR33","FPR34","FPR35","FPR40","FPR41","FPR42","FPR43","FPR44","FPR45","FPR50","FPR51","FPR52","FPR53","FPR54","FPR55","VSP01","VSP02","VSP03","VSP04","VSP05","VSP06","VSP07","VSP08","VSP09","VSP10","VSP11","VSP12"
                                                      };

        /// <summary>
        /// Checked by Continue only when AllowPremiumAccess is false.
        /// </summary>
        private readonly string[] premiumAccessPrefixes = {
            "NSA01",
            "NSM01",
            "NS201",
            "NS202",
            "NS501",
            "NS502",
            "ND601"
        };

        /// <summary>
        /// Full path of the feature file; set once in the constructor before any load or save.
        /// </summary>
        protected string _jsonPath;
        /// <summary>
        /// In-memory copy of the file: each property name is an unlock code whose object holds
        /// unlock, serial, display_name, persistence and expiry_notified.
        /// </summary>
        protected JObject _jsonObject;
        /// <summary>
        /// Static, so the combined renewal warning in CheckOnInstalledFeatures appears at most once
        /// per process, across all instances.
        /// </summary>
        protected static bool _hasWarnedAboutSubscriptions = false;

        /// <summary>
        /// Collects features with 15 or fewer days left, or in grace, for the single combined
        /// renewal message.
        /// </summary>
        protected struct ExpiredFeature
        {
            public string FeatureName { get; set; }
            public bool GracePeriod { get; set; }
            public int DaysLeft { get; set; }
        }

        /// <summary>
        /// Falls back to a fixed directory when AllUsersProfile is unset or empty. The constructor
        /// then runs the full check, so building an instance can read the file, call the server,
        /// show dialogs and rewrite the file.
        /// </summary>
        public FeatureRegistration()
        {
            string allUsersEnv = Environment.GetEnvironmentVariable("AllUsersProfile");
            if (string.IsNullOrEmpty(allUsersEnv))
            {
                allUsersEnv = @"C:\ProgramData";
            }
            _jsonPath = Path.Combine(allUsersEnv, @"ZennoNia\Features\zennonia-features.v1.json");
            CheckOnInstalledFeatures();
        }

        public List<(string, string, int)> CurrentlyInstalledFeatures
        {
            get
            {
                return _CurrentlyInstalledFeatures;
            }
            set
            {
                _CurrentlyInstalledFeatures = value;
            }
        }

        public List<string> CurrentlyInstalledFeatureIds
        {
            get
            {
                return _CurrentlyInstalledFeatureIds;
            }
            set
            {
                _CurrentlyInstalledFeatureIds = value;
            }
        }

        public bool IsFeatureInstalled(string featureId)
        {
            return CurrentlyInstalledFeatureIds.Any(id => string.Equals(featureId, id, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsThereAtLeastOneFeature
        {
            get { return (_CurrentlyInstalledFeatures.Count > 0); }
        }

        /// <summary>
        /// Builds one line per feature, with the serial in brackets only when it is non-empty, for
        /// example "Maps (S1) 12 days left\n"; it returns an empty string when nothing is
        /// installed.
        /// </summary>
        public string FeatureListString
        {
            get
            {
                string FL = "";
                foreach ((string name, string serial, int daysLeft) in CurrentlyInstalledFeatures)
                {
                    FL += name;
                    if (!string.IsNullOrEmpty(serial))
                    {
                        FL += " (";
                        FL += serial;
                        FL += ")";
                    }
                    FL += string.Format(" {0} days left", daysLeft);
                    FL += "\n";
                }
                return FL;
            }
        }

        /// <summary>
        /// Static lock shared by every instance, so a load or save in one instance never overlaps
        /// file access in another.
        /// </summary>
        protected static object _jsonFileLock = new object();

        /// <summary>
        /// Writes the whole in-memory object over the file. The directory is created first so the
        /// first save on a new machine works. A write failure is shown to the user rather than
        /// thrown.
        /// </summary>
        public void SaveToJson()
        {
            lock (_jsonFileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_jsonPath));
                try
                {
                    File.WriteAllText(_jsonPath, _jsonObject.ToString());
                }
                catch
                {
                    OpenMsgBox("Save Failed", "Failed to write feature data to disk, please reenter serial number.");
                }
            }
        }

        /// <summary>
        /// Makes sure the file exists as "{}" before reading. If the contents fail to parse, the
        /// file is overwritten with "{}", so unreadable data is dropped. If even that fails, it
        /// falls back to an empty in-memory object, so _jsonObject is never left null.
        /// </summary>
        private void LoadFromJson()
        {
            lock (_jsonFileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_jsonPath));
                if (!File.Exists(_jsonPath))
                {
                    File.WriteAllText(_jsonPath, "{}");
                }
            }
            try
            {
                lock (_jsonFileLock)
                {
                    string json = File.ReadAllText(_jsonPath);
                    _jsonObject = JObject.Parse(json);
                }
            }
            catch
            {
                try
                {
                    lock (_jsonFileLock)
                    {
                        File.WriteAllText(_jsonPath, "{}");
                        string json = File.ReadAllText(_jsonPath);
                        _jsonObject = JObject.Parse(json);
                    }
                }
                catch
                {
                    _jsonObject = new JObject();
                }
            }
        }

        public void VisitStore()
        {
            Process.Start("https://store.vendor.example");
        }

        /// <summary>
        /// Each get builds a new DelegateCommand; the same holds for the two commands below.
        /// </summary>
        public ICommand VisitStoreCommand
        {
            get
            {
                return new DelegateCommand(VisitStore);
            }
        }

        public ICommand ContinueCommand
        {
            get
            {
                return new DelegateCommand(Continue);
            }
        }

        public ICommand KeyboardOptionsCommand
        {
            get
            {
                return new DelegateCommand(KeyboardOptions);
            }
        }

        /// <summary>
        /// Outside the hardware-ID retry loop, every path ends the same way: it raises change
        /// notices, removes broken keys, gives the once-per-process warning, saves, then reloads,
        /// so _jsonObject matches the file afterwards.
        /// </summary>
        public void CheckOnInstalledFeatures()
        {
            LoadFromJson();
            List<string> brokenUnlockCodes = new List<string>();
            List<ExpiredFeature> featuresNeedingSoonRenewal = new List<ExpiredFeature>();
            // Iterates over a copy because the loop body may add new keys to _jsonObject.
            foreach (var item in new JObject(_jsonObject))
            {
                bool tryAgain = false;
                int hardwareId = 0;
                // Repeats the same entry with the next hardware ID while the server says the
                // licence belongs to another device and a further ID exists.
                do
                {
                    // The following ID is fetched too; an empty result there means no more IDs are
                    // left to try.
                    string softwareHardwareId = CLR.PluginFeature.HardwareId(hardwareId);
                    string softwareOtherHardwareId = CLR.PluginFeature.HardwareId(hardwareId + 1);
                    tryAgain = false;
                    string unlockCode = item.Key;
                    string name = (string)item.Value["display_name"];
                    string persistedStr = (string)item.Value["persistence"];
                    string serial = (string)item.Value["serial"];
                    int daysLeft = 0;
                    ZennoNiaLrsError error = ZennoNiaLrsError.OK;
                    string description = null;
                    // An online check needs both a serial and an unlock code. Without them the
                    // entry is treated as InvalidSerial and handled by the offline decryption
                    // branch.
                    if (!string.IsNullOrEmpty(serial) && !string.IsNullOrEmpty(unlockCode))
                    {
                        try
                        {
                            string soapResult = null;
                            string newUnlockCode;
                            string newName;
                            // The server may return a replacement unlock code or display name, and
                            // these override the stored ones. Any exception is swallowed, leaving
                            // error at OK and daysLeft at 0.
                            daysLeft = ZennoNiaSubscriptionCheck.GetDaysLeft(serial, softwareHardwareId, out error, out soapResult, out newUnlockCode, out newName);
                            if (!string.IsNullOrEmpty(newUnlockCode))
                            {
                                unlockCode = newUnlockCode;
                            }
                            if (!string.IsNullOrEmpty(newName))
                            {
                                name = newName;
                            }
                            if (!string.IsNullOrEmpty(soapResult))
                            {
                                try
                                {
                                    XElement xml = XElement.Parse(soapResult);
                                    // Takes the text of the error element, or a fixed text if it
                                    // is missing, and upper-cases its first letter.
                                    description = (xml.Element("error") == null) ? "Error Message was in an unexpected format" : xml.Element("error").Value;
                                    if (!string.IsNullOrEmpty(description))
                                    {
                                        description = description[0].ToString().ToUpper() + description.Substring(1);
                                    }
                                }
                                catch
                                {
                                    description = "Error Message was in an unexpected format";
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        error = ZennoNiaLrsError.InvalidSerial;
                    }
                    // Forces UnknownError when no unlock code is available, even after the server
                    // call, so the offline branch runs.
                    if (string.IsNullOrEmpty(unlockCode))
                    {
                        error = ZennoNiaLrsError.UnknownError;
                    }
                    if (error == ZennoNiaLrsError.LicenseNotValidForDevice && !string.IsNullOrEmpty(softwareOtherHardwareId))
                    {
                        hardwareId++;
                        tryAgain = true;
                    }
                    else
                    {
                        if (error == ZennoNiaLrsError.OK || error == ZennoNiaLrsError.GracePeriod)
                        {
                            // With OK or GracePeriod but zero days, nothing is rewritten, and the
                            // entry is still counted below with 0 days.
                            if (daysLeft > 0)
                            {
                                string unlockCodeEnc = CLR.PluginFeature.UnlockCode(unlockCode, softwareHardwareId);
                                // The stored expiry is now plus the server's days left, kept as a
                                // tick count, so later offline checks can work out the remaining
                                // time.
                                DateTime expiryDate = DateTime.Now.AddDays(daysLeft);
                                string expiryTicks = expiryDate.Ticks.ToString();
                                string key1 = softwareHardwareId;
                                // The unlock code is doubled until it has at least 19 characters,
                                // because PerformEncryption returns null when any key is shorter
                                // than the value.
                                string key2 = unlockCode;
                                while (key2.Length < 19) key2 += key2;
                                string persisted = PerformEncryption(EncryptionOperation.Encrypt, expiryTicks, key1, key2);
                                // An existing key is updated in place. A server-issued code that
                                // is new to the file creates a fresh entry, and the old key is
                                // queued for removal so only the new code remains.
                                if (_jsonObject[unlockCode] != null)
                                {
                                    _jsonObject[unlockCode]["unlock"] = unlockCodeEnc;
                                    _jsonObject[unlockCode]["serial"] = serial;
                                    _jsonObject[unlockCode]["persistence"] = persisted;
                                }
                                else
                                {
                                    JObject newVal = new JObject();
                                    newVal.Add("unlock", unlockCodeEnc);
                                    newVal.Add("serial", serial);
                                    if (!string.IsNullOrEmpty(name))
                                    {
                                        newVal.Add("display_name", name);
                                    }
                                    newVal.Add("persistence", persisted);
                                    _jsonObject.Add(unlockCode, newVal);
                                    OpenMsgBox("Feature Enabled", "\"" + name + "\" successfully enabled.");
                                    if (item.Key != unlockCode)
                                    {
                                        brokenUnlockCodes.Add(item.Key);
                                    }
                                }
                            }
                        }
                        else if (error == ZennoNiaLrsError.SubscriptionExpired)
                        {
                            // An expired subscription is forced negative so the expiry notice
                            // below fires.
                            daysLeft = -1;
                        }
                        else
                        {
                            // Offline fallback: an entry with no stored persistence cannot be
                            // checked. It is marked for removal, and continue ends the do loop
                            // because tryAgain is false.
                            if (string.IsNullOrEmpty(persistedStr))
                            {
                                brokenUnlockCodes.Add(item.Key);
                                continue;
                            }
                            string key = unlockCode;
                            while (key.Length < 19) key += key;
                            bool tryAgain2 = false;
                            int hardwareId2 = 0;
                            bool success = false;
                            string expiresTicksStr = null;
                            do
                            {
                                tryAgain2 = false;
                                string softwareHID = CLR.PluginFeature.HardwareId(hardwareId2);
                                string softwareOtherHID = CLR.PluginFeature.HardwareId(hardwareId2 + 1);
                                // Decrypts with each hardware ID in turn. The ID that produced the
                                // data yields only digits, and a wrong one usually gives letters,
                                // which moves the loop to the next ID.
                                expiresTicksStr = PerformEncryption(EncryptionOperation.Decrypt, persistedStr, softwareHID, key);
                                bool failed = false;
                                foreach (char ch in expiresTicksStr)
                                {
                                    if (!char.IsDigit(ch))
                                    {
                                        failed = true;
                                        break;
                                    }
                                }
                                if (failed)
                                {
                                    // When no further ID exists, tryAgain2 stays false and the
                                    // loop ends with success still false.
                                    if (!string.IsNullOrEmpty(softwareOtherHID))
                                    {
                                        hardwareId2++;
                                        tryAgain2 = true;
                                    }
                                }
                                else
                                {
                                    success = true;
                                    break;
                                }
                            } while (tryAgain2);
                            // No hardware ID gave a digit-only result, so the entry is queued for
                            // removal and break leaves the retry loop for this entry.
                            if (!success)
                            {
                                brokenUnlockCodes.Add(item.Key);
                                break;
                            }
                            // Converts the remaining ticks to whole days, truncated toward zero.
                            // For example, 36 hours left gives 1, and 12 hours past expiry gives
                            // 0, not -1.
                            daysLeft = (int)TimeSpan.FromTicks(long.Parse(expiresTicksStr) - DateTime.Now.Ticks).TotalDays;
                        }
                        // The run-out notice for each entry is shown only once. The
                        // expiry_notified flag stored in the file suppresses it until the feature
                        // has time again.
                        if (daysLeft < 0)
                        {
                            if (!string.Equals((string)item.Value["expiry_notified"], "true"))
                            {
                                string msg = string.Format("Your subscription to \"{0}\" has run out.\n", name);
                                msg += "\nPlease contact your ZennoNia representative to renew your subscriptions or go to: https://store.vendor.example/ .";
                                OpenMsgBox("Please Renew", msg);
                                _jsonObject[unlockCode]["expiry_notified"] = "true";
                            }
                        }
                        else
                        {
                            // Clears the flag so a later expiry is announced again.
                            _jsonObject[unlockCode]["expiry_notified"] = "false";
                            // Features at or under 15 days are collected for the combined warning.
                            // Grace-period ones are worded as run out.
                            if (daysLeft <= 15)
                            {
                                featuresNeedingSoonRenewal.Add(new ExpiredFeature { FeatureName = name, GracePeriod = (error == ZennoNiaLrsError.GracePeriod), DaysLeft = daysLeft });
                            }
                            if (!tryAgain && daysLeft >= 0)
                            {
                                string displayName = (string)item.Value["display_name"];
                                string featureId = item.Key;
                                if (!string.Equals((string)_jsonObject[unlockCode]["expiry_notified"], "true"))
                                {
                                    // Only entries whose original record has a display name go
                                    // into the display list, and a serial already listed is not
                                    // added twice. The ID list stores the original key, not any
                                    // replacement code.
                                    if (!string.IsNullOrEmpty(displayName) && !CurrentlyInstalledFeatures.Any(feature => feature.Item2 == serial))
                                    {
                                        CurrentlyInstalledFeatures.Add((displayName, serial, daysLeft));
                                    }
                                    if (!string.IsNullOrEmpty(featureId) && !CurrentlyInstalledFeatureIds.Contains(featureId))
                                    {
                                        CurrentlyInstalledFeatureIds.Add(featureId);
                                    }
                                }
                            }
                        }
                    }
                } while (tryAgain);
            }
            // Notifies bindings of the derived properties, since the lists were changed in place
            // without their setters.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("FeatureListString"));
                PropertyChanged(this, new PropertyChangedEventArgs("IsThereAtLeastOneFeature"));
            }
            // Removed only after the loop, so keys are not deleted from the object while entries
            // are still being processed.
            foreach (var toBreak in brokenUnlockCodes)
            {
                _jsonObject.Remove(toBreak);
            }
            // One dialog lists every feature near expiry, then the static flag stops it appearing
            // again for other instances.
            if (!_hasWarnedAboutSubscriptions && featuresNeedingSoonRenewal.Count() > 0)
            {
                string msg = "";
                foreach (var feature in featuresNeedingSoonRenewal)
                {
                    if (feature.GracePeriod)
                    {
                        msg += string.Format("Your subscription to \"{0}\" has run out.\n", feature.FeatureName);
                    }
                    else
                    {
                        msg += string.Format("Your subscription to \"{0}\" has {1} day{2} remaining.\n", feature.FeatureName, feature.DaysLeft, feature.DaysLeft == 1 ? "" : "s");
                    }
                }
                msg += "\nPlease contact your ZennoNia representative to renew your subscriptions or go to: https://store.vendor.example/.";
                OpenMsgBox("Please Renew", msg);
                _hasWarnedAboutSubscriptions = true;
            }
            SaveToJson();
            LoadFromJson();
        }

        /// <summary>
        /// Registers EnteredSerial. The serial and prefix checks run before any server call, and
        /// each rejection shows a dialog and returns without changing the file.
        /// </summary>
        public void Continue()
        {
            bool tryAgain = false;
            int hardwareId = 0;
            do
            {
                tryAgain = false;
                if (string.IsNullOrEmpty(EnteredSerial))
                {
                    OpenMsgBox("Requires Serial", "Please enter a ZennoNia feature serial number.");
                    return;
                }
                if (ProductSerials.Any(pSerial => EnteredSerial.StartsWith(pSerial)))
                {
                    OpenMsgBox("Product Serial", "ZennoNia product serials may not be registered as features. Please install and run that product in order to enter this serial number.");
                    return;
                }
                if (!AllowPremiumAccess)
                {
                    if (premiumAccessPrefixes.Any(pSerial => EnteredSerial.StartsWith(pSerial)))
                    {
                        OpenMsgBox("Product Serial", "Premium Access is not compatible with this device.");
                        return;
                    }
                }
                int daysLeft = 0;
                // Starts as LibraryError, so if GetDaysLeft throws without setting error, the
                // library-error message is shown.
                ZennoNiaLrsError error = ZennoNiaLrsError.LibraryError;
                string description = null;
                string newUnlockCode = null;
                string newName = null;
                string softwareHardwareId = CLR.PluginFeature.HardwareId(hardwareId);
                string softwareOtherHardwareId = CLR.PluginFeature.HardwareId(hardwareId + 1);
                // The wait cursor is cleared right after the call, even when an exception is
                // swallowed.
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    string soapResult = null;
                    daysLeft = ZennoNiaSubscriptionCheck.GetDaysLeft(EnteredSerial, softwareHardwareId, out error, out soapResult, out newUnlockCode, out newName);
                    if (!string.IsNullOrEmpty(soapResult))
                    {
                        try
                        {
                            XElement xml = XElement.Parse(soapResult);
                            description = (xml.Element("error") == null) ? "Error Message was in an unexpected format" : (string)xml.Element("error");
                            if (!string.IsNullOrEmpty(description))
                            {
                                description = description[0].ToString().ToUpper() + description.Substring(1);
                            }
                        }
                        catch
                        {
                            description = "Error Message was in an unexpected format";
                        }
                    }
                }
                catch { }
                Mouse.OverrideCursor = null;
                // Moves to the next hardware ID when one exists. Only when the IDs are used up is
                // the conflict message shown.
                if (error == ZennoNiaLrsError.LicenseNotValidForDevice)
                {
                    if (!string.IsNullOrEmpty(softwareOtherHardwareId))
                    {
                        hardwareId++;
                        tryAgain = true;
                    }
                    else
                    {
                        OpenMsgBox("Conflict", "Serial number already registered to another machine. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                    }
                }
                else if (error == ZennoNiaLrsError.SubscriptionExpired)
                {
                    OpenMsgBox("Subscription Expired", "This feature has no time remaining on its subscription. Please check your account at https://store.vendor.example/ or contact your ZennoNia representative.");
                }
                else if (error == ZennoNiaLrsError.ServerUnavailable || error == ZennoNiaLrsError.RequiresLegacyRegistration || error == ZennoNiaLrsError.UnknownError)
                {
                    OpenMsgBox("ZennoNia Server Connection Failed", "ZennoNia server cannot be reached. Registering new features requires an internet connection. Please check your network connection and system clock or contact ZennoNia customer support. http://www.vendor.example/contact-us.html .");
                }
                else if (error == ZennoNiaLrsError.LibraryError)
                {
                    OpenMsgBox("Library Error - Registration", "Error calling registration libraries. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html .");
                }
                else if (error == ZennoNiaLrsError.NoActiveLicenseForSerial)
                {
                    OpenMsgBox("License not found", "Feature License not found for this serial number. Please reenter or contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                }
                else if (error == ZennoNiaLrsError.OK || error == ZennoNiaLrsError.GracePeriod)
                {
                    // A success with no unlock code means the serial has no feature attached. Zero
                    // or negative days is refused even though the server reported OK.
                    if (string.IsNullOrEmpty(newUnlockCode))
                    {
                        OpenMsgBox("No Feature Found", "No ZennoNia Feature found attached to this serial number. This may be the serial number for a ZennoNia Product. Please register your product with Product Registration provided on startup.");
                    }
                    else if (daysLeft <= 0)
                    {
                        OpenMsgBox("No Time Left", "No time left on this subscription. Please visit https://store.vendor.example to refill your subscription, or contact your ZennoNia representative or customer support. http://www.vendor.example/contact-us.html");
                    }
                    else
                    {
                        string unlockCodeEnc = CLR.PluginFeature.UnlockCode(newUnlockCode, softwareHardwareId);
                        DateTime expiryDate = DateTime.Now.AddDays(daysLeft);
                        string expiryTicks = expiryDate.Ticks.ToString();
                        string key1 = softwareHardwareId;
                        // Pads the key the same way as CheckOnInstalledFeatures, so the offline
                        // decryption there can read this value.
                        string key2 = newUnlockCode;
                        while (key2.Length < 19) key2 += key2;
                        string persisted = PerformEncryption(EncryptionOperation.Encrypt, expiryTicks, key1, key2);
                        // Re-entering the serial for a feature already present refreshes its
                        // stored values instead of adding a duplicate.
                        if (_jsonObject[newUnlockCode] != null)
                        {
                            _jsonObject[newUnlockCode]["unlock"] = unlockCodeEnc;
                            _jsonObject[newUnlockCode]["serial"] = EnteredSerial;
                            _jsonObject[newUnlockCode]["persistence"] = persisted;
                            OpenMsgBox("Feature already installed", "This feature, \"" + newName + "\" is already installed. License information has been refreshed.");
                        }
                        else
                        {
                            JObject newVal = new JObject();
                            newVal.Add("unlock", unlockCodeEnc);
                            newVal.Add("serial", EnteredSerial);
                            if (!string.IsNullOrEmpty(newName))
                            {
                                newVal.Add("display_name", newName);
                            }
                            newVal.Add("persistence", persisted);
                            _jsonObject.Add(newUnlockCode, newVal);
                            OpenMsgBox("Feature Enabled", "\"" + newName + "\" successfully enabled.");
                        }
                        // Saves and then reloads so _jsonObject matches what is on disk.
                        SaveToJson();
                        LoadFromJson();
                    }
                }
                else
                {
                    OpenMsgBox("License Error", "There was an error checking your serial. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                }
            } while (tryAgain);
        }

        /// <summary>
        /// Runs the constructor again, so the clone rereads and rechecks the file, and
        /// EnteredSerial is not copied.
        /// </summary>
        public override object Clone()
        {
            return new FeatureRegistration();
        }

        private enum EncryptionOperation { Decrypt = 0, Encrypt = 1 }

        /// <summary>
        /// Digit-wise base-36 cipher: 0-9 stand for 0-9, letters for 10-35, and any other character
        /// for 0. Encryption adds the key digits and a running offset equal to the negated sum of
        /// earlier plain digits, modulo 36. Decryption subtracts them. For example, encrypting "12"
        /// with key "11" gives "22", and decrypting "22" with "11" gives "12". Output is always
        /// upper case.
        /// </summary>
        private string PerformEncryption(EncryptionOperation operation, string valueStr, params string[] keyStrs)
        {
            // Every key must be at least as long as the value; otherwise null is returned.
            foreach (string key in keyStrs)
            {
                if (key.Length < valueStr.Length)
                {
                    return null;
                }
            }
            int add = 0;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < valueStr.Length; i++)
            {
                int value = 0;
                int charValue = 0;
                // The plain digit is read before the offset is applied; encryption uses it to
                // update add.
                if (char.IsDigit(valueStr[i]))
                {
                    charValue = valueStr[i] - '0';
                }
                else if (char.IsLetter(valueStr[i]))
                {
                    charValue = (char.ToUpper(valueStr[i]) - 'A') + 10;
                }
                value = charValue;
                // Encryption adds the offset carried from earlier characters, then subtracts this
                // plain digit from it, kept within 0-35.
                if (operation == EncryptionOperation.Encrypt)
                {
                    value += add;
                    add -= charValue;
                    while (add > 35) add -= 36;
                    while (add < 0) add += 36;
                }
                // Only the first valueStr.Length characters of each key are used, which the length
                // check above guarantees exist.
                foreach (string keyStr in keyStrs)
                {
                    int keyCharVal = 0;
                    if (char.IsDigit(keyStr[i]))
                    {
                        keyCharVal = keyStr[i] - '0';
                    }
                    if (char.IsLetter(keyStr[i]))
                    {
                        keyCharVal = (char.ToUpper(keyStr[i]) - 'A') + 10;
                    }
                    if (operation == EncryptionOperation.Encrypt)
                    {
                        value += keyCharVal;
                    }
                    else
                    {
                        value -= keyCharVal;
                    }
                }
                // In decryption, value is the recovered plain digit once the offset is removed, so
                // add tracks the same running sum as in encryption.
                if (operation == EncryptionOperation.Decrypt)
                {
                    value -= add;
                    add -= value;
                    while (add > 35) add -= 36;
                    while (add < 0) add += 36;
                }
                // Wraps the result into 0-35 before mapping it back to a digit or an upper-case
                // letter.
                while (value > 35)
                {
                    value -= 36;
                }
                while (value < 0)
                {
                    value += 36;
                }
                if (value < 0) throw new ArgumentOutOfRangeException();
                if (value < 10)
                {
                    sb.Append((char)('0' + value));
                }
                else
                {
                    sb.Append((char)('A' + (value - 10)));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs through NetUtilities.InvokeIfNecessary. The message is parented to TemplatedDialog
        /// when one is set, otherwise to the application's main window.
        /// </summary>
        private void OpenMsgBox(string title, string message)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                MessageDialogModel messageBox = new MessageDialogModel(title, message);
                if (TemplatedDialog == null)
                {
                    OpenDialog(messageBox, Application.Current.MainWindow);
                }
                else
                {
                    OpenDialog(messageBox, TemplatedDialog);
                }
            });
        }

        /// <summary>
        /// Runs "control input.dll" through SystemUtilities.RunCommandLine.
        /// </summary>
        private void KeyboardOptions()
        {
            SystemUtilities.RunCommandLine("control", "input.dll");
        }
    }
}
