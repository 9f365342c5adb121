/*
 * A view model for a registration dialog that takes a serial number, checks it, and then either
 * closes the dialog with Ok or shows a message. The constructor sets up the shared Registration
 * object for a product category and fills EnteredSerial from the serial that object already holds.
 * The category and product type read back from that object drive every derived property: the
 * display name, the hint text, and which fallback paths are allowed. Continue is the main path. It
 * sorts the serial into a case, may ask the subscription check for the days left, and then
 * branches on the returned code, falling back to the older RegistrationWindow where the category
 * allows it. A second small class builds one shared registry security descriptor on first use.
 */
namespace Framework.UI.Admin
{
    #region Using Directives
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Linq;

    using FrameWork.Debug.CLR;
    using FrameWork.Versions.Base.CLR;

    using Framework.UI.Commands;

    using Components.UI.WindowedControls;
    #endregion

    /// <summary>
    /// Ok, OpenDialog and TemplatedDialog, used below, come from the DialogModel base.
    /// </summary>
    public class RegistrationDialogModel : DialogModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as true, so an empty serial closes the dialog with Ok unless the constructor
        /// argument turns this off.
        /// </summary>
        private bool _AllowContinueWithEmptySerial = true;
        private string _EnteredSerial;
        /// <summary>
        /// The object returned by Registration.GetRegistrationObject in the constructor; every
        /// category, type and registration query in this class goes through it.
        /// </summary>
        private Registration _Registration;
        /// <summary>
        /// Chooses between the templated message dialog and a plain MessageBox in OpenMsgBox.
        /// Continue also reads it to decide whether the user-info dialog may be opened at all.
        /// </summary>
        private bool _ZennoNiaStylesSupported = true;

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Only AllowContinueWithEmptySerial raises this event; the other setters change state
        /// without notifying, so bindings to them won't refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public Members
        /// <summary>
        /// The order matters: InitRegistrationObject must run before GetRegistrationObject so that
        /// the object fetched matches productCategory, and the serial is read only after that.
        /// </summary>
        public RegistrationDialogModel(ProductCategory productCategory, bool allowContinueWithEmptySerial = true)
        {
            // Set through the property rather than the field, so a false argument differs from the
            // initial true and raises PropertyChanged.
            AllowContinueWithEmptySerial = allowContinueWithEmptySerial;
            Registration.InitRegistrationObject(productCategory);
            _Registration = Registration.GetRegistrationObject();
            _EnteredSerial = _Registration.SerialNumber();
        }

        /// <summary>
        /// A plain setter with no notification; Continue reads the current value on every pass of
        /// its loop.
        /// </summary>
        public string EnteredSerial
        {
            get { return _EnteredSerial; }
            set { _EnteredSerial = value; }
        }

        public bool AllowContinueWithEmptySerial
        {
            get { return _AllowContinueWithEmptySerial; }
            set 
            {
                // Fires only on a real change, so setting the same value twice raises the event
                // once at most.
                if ( _AllowContinueWithEmptySerial != value)
                {
                    _AllowContinueWithEmptySerial = value;

                    if ( PropertyChanged != null )
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AllowContinueWithEmptySerial"));
                    }
                }
            }
        }

        public Registration RegistrationObject
        {
            get { return _Registration; }
        }

        /// <summary>
        /// Takes the DescriptionAttribute text of the category's enum field, then may replace it
        /// depending on the folder the entry assembly runs from.
        /// </summary>
        public string ProductDisplayName
        {
            get
            {
                ProductCategory productCategory = _Registration.ProductCategory();

                // Looks up the enum field whose name equals the current category value, so that
                // its attributes can be read.
                var fieldInfo = productCategory.GetType().GetField(productCategory.ToString());
                // The default used when the field carries no DescriptionAttribute.
                string productName = "TriCaster";

                var attributes = (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                // Only the first attribute is used; passing false means inherited attributes are
                // not searched.
                if ( attributes != null && attributes.Length > 0 )
                {
                    productName = attributes[0].Description;
                }

                // Both replacements are case-sensitive substring tests. A name containing the
                // default text is swapped only when the entry folder path contains the first
                // marker. A name containing the other brand text is swapped only when the path
                // contains the second marker.
                if (productName.Contains("TriCaster"))
                {
                    // Tests the full directory path of the entry assembly, so the marker can match
                    // any folder along the path, not just the last one.
                    if (new DirectoryInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).FullName.Contains("VMC1"))
                    {
                        productName = "VMC";
                    }
                }
                else if (productName.Contains("ZennoNia") && new DirectoryInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).FullName.Contains("Selroto IO Module"))
                {
                    productName = "Galvavik IO";
                }

                return productName;
            }
        }

        /// <summary>
        /// The hint is chosen by category alone. Four categories share the card-and-case hint,
        /// External_Device gets the case-only hint, and every other category gets the store-account
        /// hint.
        /// </summary>
        public string SerialInstructions
        {
            get
            {
                ProductCategory ProdCat = _Registration.ProductCategory();
                if (ProdCat == ProductCategory.Unknown ||
                    ProdCat == ProductCategory.USB_Dongle ||
                    ProdCat == ProductCategory.Windows_Legacy ||
                    ProdCat == ProductCategory.Software_Only)
                {
                    return "(found on your registration card and also on your ZennoNia product case)";
                }
                else if (ProdCat == ProductCategory.External_Device)
                {
                    return "(found on your product case)";
                }
                else
                {
                    return "(found in your account at store.vendor.example, or on your registration card)";
                }
            }
        }

        /// <summary>
        /// True only for these two categories; for every other category OpenOldRegistration shows
        /// an error instead of the legacy window.
        /// </summary>
        public bool CanUseOldRegistration
        {
            get
            {
                return _Registration.ProductCategory() == ProductCategory.TriCaster || _Registration.ProductCategory() == ProductCategory.Software_Only;
            }
        }

        /// <summary>
        /// The exact complement of CanUseOldRegistration, so in the NoActiveLicenseForSerial branch
        /// of Continue each category gets exactly one of the two fallback paths.
        /// </summary>
        public bool SupportsLicenseCreationForm
        {
            get
            {
                return !CanUseOldRegistration;
            }
        }

        /// <summary>
        /// The result is true when the category is outside the seven listed or the type is one of
        /// the six listed. It is false only for a listed category paired with an unlisted type.
        /// Example: Software_Only with PWO_Software_Manager gives true through productTypeIsSwOnly,
        /// while Software_Only with TCXD410 gives false.
        /// </summary>
        public bool IsSwOnlyProduct
        {
            get
            {
                bool productCategoryIsSWOnly = _Registration.ProductCategory() == ProductCategory.Unknown ||
                                               _Registration.ProductCategory() == ProductCategory.USB_Dongle ||
                                               _Registration.ProductCategory() == ProductCategory.Windows_Legacy||
                                               _Registration.ProductCategory() == ProductCategory.Software_Only ||
                                               _Registration.ProductCategory() == ProductCategory.Wowza ||
                                               _Registration.ProductCategory() == ProductCategory.Production_Arsenal ||
                                               _Registration.ProductCategory() == ProductCategory.External_Device;
                bool productTypeIsSwOnly = _Registration.ProductType() == ProductType.PWO_Zax_IO_Module ||
                                           _Registration.ProductType() == ProductType.PWO_Galvavik_IO_Module ||
                                           _Registration.ProductType() == ProductType.PWO_Software_Manager;
                bool productTypeIsStudio = _Registration.ProductType() == ProductType.TCXDSTUDIO_HDMI ||
                                           _Registration.ProductType() == ProductType.TCXDSTUDIO_SDI;

                // Continue uses this result to let a serial with the prefix skip the hardware
                // check.
                return _Registration.ProductType() == ProductType.TCXD1000_BRD ||
                       productTypeIsSwOnly ||
                       productTypeIsStudio ||
                       !productCategoryIsSWOnly;
            }
        }

        /// <summary>
        /// True for one category only; Continue then widens the user-info destination to All.
        /// </summary>
        public bool SendUserInfoToWowza
        {
            get
            {
                return _Registration.ProductCategory() == ProductCategory.Wowza;
            }
        }

        /// <summary>
        /// Calls Ok only when the legacy window was accepted; cancelling it leaves this dialog
        /// open.
        /// </summary>
        public void UseOldRegistration()
        {
            if (OpenOldRegistration())
            {
                Ok();
            }
        }

        /// <summary>
        /// Passes the store address to the shell so the default handler opens it; the returned
        /// process is ignored.
        /// </summary>
        public void VisitStore()
        {
            Process.Start("https://store.vendor.example");
        }

        #region Commands
        /// <summary>
        /// Each of these getters builds a new DelegateCommand on every read rather than caching
        /// one.
        /// </summary>
        public ICommand UseOldRegistrationCommand
        {
            get { return new DelegateCommand(UseOldRegistration); }
        }

        public ICommand VisitStoreCommand
        {
            get { return new DelegateCommand(VisitStore); }
        }

        public ICommand ContinueCommand
        {
            get { return new DelegateCommand(Continue); }
        }

        public ICommand KeyboardOptionsCommand
        {
            get { return new DelegateCommand(KeyboardOptions); }
        }
        #endregion

        /// <summary>
        /// A plain flag with no notification; it must be set before Continue runs to affect the
        /// message style and the user-info path.
        /// </summary>
        public bool ZennoNiaStylesSupported
        {
            get { return _ZennoNiaStylesSupported; }
            set { _ZennoNiaStylesSupported = value; }
        }

        /// <summary>
        /// Checks the entered serial and settles the registration. shouldCreateLicenseRequest lives
        /// outside the loop, so a second pass that hits NoActiveLicenseForSerial again shows the
        /// failure message instead of reopening the user-info dialog.
        /// </summary>
        public void Continue()
        {
            bool shouldCreateLicenseRequest = false;
            bool shouldContinue = false;

            // Only the user-info path sets shouldContinue; every other outcome runs a single pass.
            do
            {
                // Cleared at the start of each pass, so a request for another pass never carries
                // over.
                shouldContinue = false;

                if (string.IsNullOrEmpty(EnteredSerial))
                {
                    if (AllowContinueWithEmptySerial)
                    {
                        Ok();
                    }
                    else
                    {
                        OpenMsgBox("Requires Serial", string.Format("Serial number required for {0}. Please enter your serial number.",
                        ProductDisplayName));
                    }
                    // Both empty-serial outcomes return here, so an empty serial never reaches the
                    // subscription check and never loops.
                    return;
                }

                // daysLeft and errorCode change only in the subscription-check branch. The
                // prefixed serial that passes the hardware test therefore leaves settledLocally
                // false and errorCode OK, and is handled by the OK branch below with daysLeft
                // still 0.
                int daysLeft = 0;
                ZennoNiaLrsError errorCode = ZennoNiaLrsError.OK;
                string errorMessage = null;

                bool bypassLRS = false;
                // Set when the outcome was decided without the subscription check; the result
                // branch then only tests IsRegistered.
                bool settledLocally = false;

                // Cleared after the try/catch. Because the catch swallows every exception, the
                // wait cursor is reset whatever happens inside.
                Mouse.OverrideCursor = Cursors.Wait;



                try
                {
                    // An ordinal, case-insensitive prefix test, so a lowercase prefix matches too.
                    if (EnteredSerial.StartsWith("AVTS", StringComparison.OrdinalIgnoreCase))
                    {
                        // The serial is stored before the hardware test; only the else branch
                        // below clears it again.
                        _Registration.SetSerialNumber(EnteredSerial);

                        // The two marker tests are case-sensitive. With short-circuit ||, the
                        // hardware query runs only when every earlier test is false.
                        if (bypassLRS || EnteredSerial.Contains("NC1IO") || EnteredSerial.Contains("3PLAYPRO") || IsSwOnlyProduct ||
                            FrameWork.Win32Utilities.Utilities.HasZennoNiaHardware())
                        {
                            _Registration.SetSerialNumber(EnteredSerial);
                        }
                        else
                        {
                            // settledLocally then makes the result branch call Ok only if
                            // IsRegistered still reports true after this clear.
                            _Registration.NukeRegistration();
                            settledLocally = true;
                            OpenMsgBox("Hardware Not Detected", "ZennoNia Hardware Not Detected. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                        }
                    }
                    else if (_Registration.IsRegistered() && !WindowsLock.ShouldWindowsBeLocked())
                    {
                        // For an already registered machine that ShouldWindowsBeLocked doesn't
                        // require locked, the new serial is stored with no server check.
                        _Registration.SetSerialNumber(EnteredSerial);
                        settledLocally = true;
                    }
                    else
                    {
                        string daysLeftInfoXml = null;
                        // GetDaysLeft returns the days remaining and passes a status code and an
                        // XML detail string back through out parameters.
                        daysLeft = ZennoNiaSubscriptionCheck.GetDaysLeft(EnteredSerial,
                                                                       _Registration.HardwareId(),
                                                                       out errorCode, out daysLeftInfoXml);

                        if (!String.IsNullOrEmpty(daysLeftInfoXml))
                        {
                            try
                            {
                                XElement daysLeftInfo = XElement.Parse(daysLeftInfoXml);
                                // A missing error element and XML that fails to parse both end
                                // with the same fixed text.
                                errorMessage = daysLeftInfo.Element("error") == null ? "Error Message was in an unexpected format" : (string)daysLeftInfo.Element("error");
                                if (!String.IsNullOrEmpty(errorMessage))
                                {
                                    // Capitalises only the first character; for example "serial
                                    // not found" becomes "Serial not found".
                                    errorMessage = errorMessage[0].ToString().ToUpper() + errorMessage.Substring(1);
                                }
                            }
                            catch
                            {
                                errorMessage = "Error Message was in an unexpected format";
                            }
                        }
                    }
                }
                catch
                {
                }

                Mouse.OverrideCursor = null;

                // Tested first, so test mode overrides settledLocally and every error code.
                if (_Registration.IsAvTestMode())
                {
                    MessageBox.Show("AV Test Mode.");
                    Ok();
                }
                else if (settledLocally)
                {
                    // When this is false no message follows here, and the dialog stays open.
                    if (_Registration.IsRegistered())
                        Ok();
                }
                else if (errorCode == ZennoNiaLrsError.LicenseNotValidForDevice)
                {
                    // The registration is cleared before the message is shown, so the stored
                    // serial is gone whatever the user does next.
                    _Registration.NukeRegistration();
                    OpenMsgBox("Conflict", "Serial number already registered to another machine. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                }
                else if (errorCode == ZennoNiaLrsError.NoActiveLicenseForSerial)
                {
                    // Ensure a fresh UserInfoDialog
                    UserInfoDialogModel.ClearHasUserInfoBeenSent();

                    // Categories that can use the old window go straight to it with the serial
                    // filled in; the others take the user-info path.
                    if (!SupportsLicenseCreationForm)
                    {
                        if (OpenOldRegistration(EnteredSerial))
                        {
                            Ok();
                        }
                    }
                    else if (!shouldCreateLicenseRequest)
                    {
                        // With the styles flag off, the dialog closes with Ok and no license
                        // request is made.
                        if (ZennoNiaStylesSupported)
                        {
                            UserInfoDestination destination = UserInfoDestination.ZennoNia;
                            if (SendUserInfoToWowza)
                            {
                                destination = UserInfoDestination.All;
                            }
                            // The outcome is read back through the static sent flag, which the
                            // Clear call above reset so that an earlier send doesn't count.
                            UserInfoDialogModel.OpenDialogAndSendUserInfo(EnteredSerial, RegistrationObject.HardwareId(), destination);

                            // Once the info is sent, the next pass calls the subscription check
                            // again; if it still returns NoActiveLicenseForSerial, the failure
                            // message appears.
                            if (UserInfoDialogModel.HasUserInfoBeenSentToZennoNia())
                            {
                                shouldContinue = true;
                            }
                            else
                            {
                                // This branch runs only when CanUseOldRegistration is false, so
                                // OpenOldRegistration shows its license error and returns false,
                                // and Ok is not called.
                                if (OpenOldRegistration(EnteredSerial))
                                {
                                    Ok();
                                }
                            }

                            shouldCreateLicenseRequest = true;
                            // In a do-while, continue jumps to the while test, so the loop repeats
                            // only if shouldContinue was set above; otherwise it ends here.
                            continue;
                        }
                        else
                        {
                            Ok();
                        }
                    }
                    else
                    {
                        OpenMsgBox("License creation failed", "Failed to create license. Check that the serial number was entered correctly, or please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                    }
                }
                else if (errorCode == ZennoNiaLrsError.SubscriptionExpired)
                {
                    // A timeout of 0 records that no subscription time is left.
                    _Registration.SetRegistrationTimeout(0);
                    OpenMsgBox("Subscription Expired", "This system has no time remaining on its subscription. Please check your account at https://store.vendor.example/ .");
                }
                else if (errorCode == ZennoNiaLrsError.ServerUnavailable ||
                         errorCode == ZennoNiaLrsError.RequiresLegacyRegistration ||
                         errorCode == ZennoNiaLrsError.UnknownError)
                {
                    // Either can't talk to server or they are using an old serial number that doesn't talk to LRS yet, try the old registration dialog
                    if (!OpenOldRegistration(EnteredSerial))
                    {
                        // shouldContinue is false on this path, so continue ends the loop without
                        // Ok, and the dialog stays open after the legacy window is cancelled.
                        continue;
                    }

                    Ok();
                }
                else if (errorCode == ZennoNiaLrsError.OK || errorCode == ZennoNiaLrsError.GracePeriod)
                {                                                            
                    // SetSerialNumber returns false when the registration object rejects the
                    // serial for its category.
                    if (!_Registration.SetSerialNumber(EnteredSerial))
                    {
                        OpenMsgBox("Bad serial",
                        string.Format("Registration object rejected Serial {0} for product category {1}. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html",
                        EnteredSerial, ProductDisplayName));
                    }
                    else
                    {
                        // Example: a grace-period reply with daysLeft of 5 sets the timeout to 5;
                        // the prefixed serial arrives here with 0.
                        _Registration.SetRegistrationTimeout(daysLeft);

                        if (_Registration.IsRegistered())
                        {
                            Ok();
                        }
                        else
                        {
                            // If storing the serial and timeout still leaves the machine
                            // unregistered, the legacy window is tried as a last step.
                            if (OpenOldRegistration(EnteredSerial))
                            {
                                Ok();
                            }
                        }
                    }
                }
                else
                {
                    // Catches every code not handled above.
                    OpenMsgBox("License Error", "There was an error checking your license. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
                }
            }
            while (shouldContinue);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a fresh model for the same category only. The entered serial and the styles flag
        /// are not copied, the empty-serial flag goes back to true, and the constructor sets up the
        /// shared registration object again.
        /// </summary>
        public override object Clone()
        {
            return new RegistrationDialogModel(RegistrationObject.ProductCategory());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// MessageBox.Show takes the text first and the caption second, hence the swapped order
        /// compared with this method.
        /// </summary>
        private void OpenMsgBox(string title, string message)
        {
            if (ZennoNiaStylesSupported)
            {
                OpenDialog(new MessageDialogModel(title, message), TemplatedDialog);
            }
            else
            {
                MessageBox.Show(message, title);
            }
        }

        private void KeyboardOptions()
        {
            // Starts the Windows control panel with input.dll as its argument.
            SystemUtilities.RunCommandLine("control", "input.dll");
        }

        /// <summary>
        /// Returns true only when ShowDialog returns true; a false or null dialog result gives
        /// false. For categories where CanUseOldRegistration is false, it logs, shows a license
        /// error and returns false without opening any window.
        /// </summary>
        private bool OpenOldRegistration(string serialToUse = null)
        {
            bool success = false;
            if (CanUseOldRegistration)
            {
                // The using block disposes the window when the block exits, whatever the dialog
                // result.
                using ( RegistrationWindow rw = new RegistrationWindow() )
                {
                    // With null, the window keeps its own serial text; UseOldRegistration calls
                    // this method that way.
                    if ( serialToUse != null )
                    {
                        rw.SetSerialNumberText(serialToUse);
                    }

                    // Called before ShowDialog so that the setting is in place while the window is
                    // shown.
                    rw.SetMaskEnabled(false);

                    if (rw.ShowDialog() == true)
                    {
                        success = true;
                    }
                }
            }
            else
            {
                DebugOut.FrameworkDebugOutput("Can't use old registration", "Reg");
                OpenMsgBox("License Error", "There was an error checking your license. Please check your network connection and system clock or contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
            }
            return success;
        }
        #endregion
    }

    /// <summary>
    /// Hands every caller the same RegistrySecurity instance, built on first use.
    /// </summary>
    public class ZennoNiaRegistrySecurity
    {
        #region Private Fields     
        /// <summary>
        /// Null until the first call, then kept for the life of the process.
        /// </summary>
        private static System.Security.AccessControl.RegistrySecurity m_RegistrySecurity;
        #endregion

        #region Public Methods
        public static System.Security.AccessControl.RegistrySecurity GetZennoNiaRegistrySecurity()
        {
            // Later calls return the same object, including any rules that callers have added to
            // it since.
            if (m_RegistrySecurity == null)
            {
                m_RegistrySecurity = new System.Security.AccessControl.RegistrySecurity();
                // A single allow rule giving the Everyone group full control. ContainerInherit
                // passes it on to subkeys, and PropagationFlags.None keeps it on the key itself as
                // well.
                System.Security.AccessControl.RegistryAccessRule rule = new System.Security.AccessControl.RegistryAccessRule("Everyone", System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                m_RegistrySecurity.AddAccessRule(rule);
            }

            return m_RegistrySecurity;
        }
        #endregion
    }
}
