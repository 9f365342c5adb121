/*
 * Runs a dialog where the user enters a serial number and contact details to register a product,
 * or continues without registering. The constructor sets up the shared registration object for a
 * product category, reads its stored serial, and loads user info from the registry into a snapshot
 * and an editable clone. Registering sends the edited info on a background task behind a wait
 * dialog. Back on the UI thread it then queries the remaining days, applies the serial and
 * timeout, and closes with Ok on success; error codes become message boxes. Serials starting with
 * "AVTS" skip the network path in both the register and continue commands and go through a
 * test-mode check.
 */
using FrameWork.Debug.CLR;
using Framework.UI.Commands;
using Framework.UI.Localization;
using FrameWork.Win32Utilities;
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using Components.UI.WindowedControls;
using System;
using System.Windows.Interop;

namespace Framework.UI.Admin
{
  public class RegistrationAndUserInfoDialog : DialogModel, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Defaults to false in its metadata, but the constructor sets it from the
    /// allowContinueWithEmptySerial argument.
    /// </summary>
    public static readonly DependencyProperty AllowContinueProperty =
    DependencyProperty.Register("AllowContinue", typeof(bool), typeof(RegistrationAndUserInfoDialog), new PropertyMetadata(false));

    /// <summary>
    /// Starts as the registration object's stored serial and is read by every command; its setter
    /// raises no PropertyChanged.
    /// </summary>
    private string _EnteredSerial;
    public string EnteredSerial
    {
      get => _EnteredSerial;
      set { _EnteredSerial = value; }
    }

    /// <summary>
    /// Decides whether ContinueUnregistered may close the dialog; the setter raises PropertyChanged
    /// only when the value actually changes.
    /// </summary>
    private bool _AllowContinueWithEmptySerial = true;
    public bool AllowContinueWithEmptySerial
    {
      get => _AllowContinueWithEmptySerial;
      set
      {
        if (_AllowContinueWithEmptySerial != value)
        {
          _AllowContinueWithEmptySerial = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AllowContinueWithEmptySerial"));
        }
      }
    }

    public bool AllowContinue
    {
      get => (bool)GetValue(AllowContinueProperty);
      set { SetValue(AllowContinueProperty, value); }
    }

    private Registration _Registration;
    public Registration RegistrationObject => _Registration;

    /// <summary>
    /// _oldUserInfo keeps the registry snapshot, while _newUserInfo is a clone that the UI edits
    /// and SendUserInfo saves and sends.
    /// </summary>
    private UserInfoDialogModel _oldUserInfo;
    private UserInfoDialogModel _newUserInfo;
    public UserInfoDialogModel NewUserInfo => _newUserInfo;

    public RegistrationAndUserInfoDialog(ProductCategory productCategory, bool allowContinueWithEmptySerial = true)
    {
      AllowContinueWithEmptySerial = allowContinueWithEmptySerial;

      // Init has to run before GetRegistrationObject so that the object returned belongs to the
      // given category.
      Registration.InitRegistrationObject(productCategory);
      _Registration = Registration.GetRegistrationObject();
      _EnteredSerial = _Registration.SerialNumber();

      AllowContinue = allowContinueWithEmptySerial;

      RegistryKey userInfo = UserInfoDialogModel.GetUserInfoRegistryKey();

      _oldUserInfo = new UserInfoDialogModel { EditMode = true };
      _oldUserInfo.LoadFromRegistry(userInfo);
      _newUserInfo = (UserInfoDialogModel)_oldUserInfo.Clone();
    }

    public string ProductDisplayName
    {
      get
      {
        var enumType = _Registration.ProductCategory();
        // Finds the enum field by its name to read its DescriptionAttribute; without one, the
        // default name assigned below is kept.
        var fi = enumType.GetType().GetField(enumType.ToString());

        string displayName = "TriCaster";
        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes != null && attributes.Length > 0)
        {
          displayName = attributes[0].Description;
        }
        // Only when the description contains the default name does the entry assembly's folder
        // path choose a more specific name; the checks run in order, so the first match wins.
        if (displayName.Contains("TriCaster"))
        {
          // check for special product names
          var dir = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
          if (dir.FullName.Contains("VMC1"))
            displayName = "VMC";
          else if (dir.FullName.Contains("Verdi"))
            displayName = "Verdi";
          else if (dir.FullName.Contains("Vectar"))
            displayName = "Vectar";
        }
        return displayName;
      }
    }

    public string SerialInstructions
    {
      get
      {
        // The four listed software categories get one hint and the composer category another;
        // every other category gets the account/registration-card hint.
        ProductCategory category = _Registration.ProductCategory();
        if (category == ProductCategory.PC_LS_WS_SW ||
            category == ProductCategory.PC_X ||
            category == ProductCategory.PC_LS_SW ||
            category == ProductCategory.PC_LS)
            return "(found on your registration card and also on your ZennoNia product case)";
        if (category == ProductCategory.PC_COMPOSER)
          return "(found on your product case)";
        return "(found in your account at store.vendor.example, or on your registration card)";
      }
    }

    public bool IsSwOnlyProduct
    {
      get
      {
        // Returns true for LATIN_SERVER_SW, any of the three mini types, either genlock type, or
        // any category outside the seven listed; it is false only for a listed category with some
        // other type. CheckAvTestMode uses it as one way past the hardware check.
        var isSoftwareProduct = _Registration.ProductCategory() == ProductCategory.PC_LS_WS_SW ||
                                _Registration.ProductCategory() == ProductCategory.PC_X ||
                                _Registration.ProductCategory() == ProductCategory.PC_LS_SW ||
                                _Registration.ProductCategory() == ProductCategory.PC_LS ||
                                _Registration.ProductCategory() == ProductCategory.PC_VNCC ||
                                _Registration.ProductCategory() == ProductCategory.PC_VMC ||
                                _Registration.ProductCategory() == ProductCategory.PC_COMPOSER;
        var isMiniProduct = _Registration.ProductType() == ProductType.PRO_TLRX ||
                            _Registration.ProductType() == ProductType.PRO_TL ||
                            _Registration.ProductType() == ProductType.PRO_TR;
        var isGenlockProduct = _Registration.ProductType() == ProductType.PRO_VIP_GENLOCK ||
                               _Registration.ProductType() == ProductType.PRO_VIP_GENLOCK_PRO;
        return _Registration.ProductType() == ProductType.LATIN_SERVER_SW ||
               isMiniProduct ||
               isGenlockProduct ||
               !isSoftwareProduct;
      }
    }

    public void VisitStore()
    {
      Process.Start(@"https://store.vendor.example");
    }
    /// <summary>
    /// Each property read builds a new DelegateCommand.
    /// </summary>
    public ICommand VisitStoreCommand => new DelegateCommand(VisitStore);

    public ICommand ContinueUnregisteredCommand => new DelegateCommand(ContinueUnregistered);

    public ICommand RegisterProductCommand => new DelegateCommand(RegisterProduct);

    public ICommand KeyboardOptionsCommand => new DelegateCommand(KeyboardOptions);

    private void CheckAvTestMode()
    {
      // The prefix test ignores case, so "avts..." qualifies as well.
      if (EnteredSerial.StartsWith("AVTS", StringComparison.OrdinalIgnoreCase))
      {
        _Registration.SetSerialNumber(EnteredSerial);
        // The test serial passes if it contains one of the three markers, the product counts as
        // software-only here, or the hardware is detected; otherwise the registration is wiped.
        if (EnteredSerial.Contains("TCMINI4K") ||  // the Mini tests don't care if it has the hardware
            EnteredSerial.Contains("NC1IO") || 
            EnteredSerial.Contains("3PLAYPRO") || 
            IsSwOnlyProduct ||
            Utilities.HasZennoNiaHardware())
        {
          _Registration.SetSerialNumber(EnteredSerial);
          // Ok closes the dialog only when the registration object accepts test mode; on rejection
          // the dialog stays open after the message.
          if (_Registration.IsAvTestMode())
          {
            OpenMsgBox("AV Test Mode", "AV Test Mode.");
            Ok();
          }
          else
          {
            OpenMsgBox("Bad serial", "AV Test serial not accepted.");
          }
        }
        else
        {
          _Registration.NukeRegistration();
          OpenMsgBox("Hardware Not Detected", "ZennoNia Hardware Not Detected. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
        }
      }
    }

    public void SendUserInfo()
    {
      // With no user-info object, nothing is sent and no wait dialog appears.
      if (_newUserInfo != null)
      {
        // if we're going to send this info, we don't want any previously sent info to be used anymore
        UserInfoDialogModel.ClearHasUserInfoBeenSent();

        // The wait cursor and wait dialog cover the background send; both are reset in the
        // dispatcher callback below.
        Mouse.OverrideCursor = Cursors.Wait;

        WaitDialogModel waitDialog = new WaitDialogModel(LocalizedString.GetStringResource("PleaseWait"), LocalizedString.GetStringResource("PleaseWaitEllipsis"));

        Task.Run(() =>
        {
          ZennoNiaLrsError registrationErrorCode = ZennoNiaLrsError.OK;
          try
          {
            RegistryKey userInfoRegKey = UserInfoDialogModel.GetUserInfoRegistryKey();

            // The edits are saved to the registry before sending, so they are kept even if the
            // send fails.
            _newUserInfo.SaveToRegistry(userInfoRegKey);
            string json = string.Empty;

            ZennoNiaSubscriptionCheck.SendUserInfo(EnteredSerial, _Registration.HardwareId(), _newUserInfo, out registrationErrorCode, out json);

            // SentToZennoNia is written only on success; ClearHasUserInfoBeenSent above has already
            // dropped any earlier flag.
            if (registrationErrorCode == ZennoNiaLrsError.OK)
              userInfoRegKey.SetValue("SentToZennoNia", 1, RegistryValueKind.DWord);
            else
              DebugOut.FrameworkDebugOutput("Error sending User Information to ZennoNia: " + registrationErrorCode.ToString());
          }
          catch
          {
            DebugOut.FrameworkDebugOutput("Unexpected error sending User Information to ZennoNia.");
          }

          // Marshals back to the UI thread to close the wait dialog, clear the cursor and finish
          // the flow; this runs after both success and failure.
          Application.Current.Dispatcher.Invoke(() =>
          {
            waitDialog.Ok();
            Mouse.OverrideCursor = null;
            FinalizeSendUserInfo(registrationErrorCode);
          });
        });

        // The task is already started when the wait dialog opens, and it is closed by
        // waitDialog.Ok from the dispatcher callback.
        OpenDialog(waitDialog, null);
      }
    }

    private void FinalizeSendUserInfo(ZennoNiaLrsError registrationErrorCode)
    {
      // A failed send shows its error and stops; no days query is made.
      if (registrationErrorCode != ZennoNiaLrsError.OK)
      {
        ShowErrorMessage(registrationErrorCode);
        return;
      }

      int extraDaysToAddToRegistration = 0;
      ZennoNiaLrsError registrationCheckErrorCode = ZennoNiaLrsError.OK;
      string errorMessage = null;

      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        string nlf = null;
        // Runs synchronously on the UI thread under the wait cursor and returns the days to add,
        // plus an optional XML string in nlf.
        extraDaysToAddToRegistration = ZennoNiaSubscriptionCheck.GetDaysLeft(EnteredSerial, _Registration.HardwareId(), out registrationCheckErrorCode, out nlf);

        if (!string.IsNullOrEmpty(nlf))
        {
          try
          {
            // The text of the root's "error" child is taken. A missing child or unparsable XML
            // yields the fixed format message. For example, <r><error>bad key</error></r> gives
            // "Bad key".
            var rootElement = XElement.Parse(nlf);

            errorMessage = rootElement.Element("error") == null ? "Error Message was in an unexpected format" : (string)rootElement.Element("error");
            // Uppercases only the first character; an empty string is left unchanged.
            if (!string.IsNullOrEmpty(errorMessage))
            {
              // capitalize the first letter
              errorMessage = errorMessage[0].ToString().ToUpper() + errorMessage.Substring(1);
            }
          }
          catch
          {
            errorMessage = "Error Message was in an unexpected format";
          }
        }
      }
      catch
      {
        // Any exception from the days query becomes UnknownError, so ShowErrorMessage reports a
        // failure.
        registrationCheckErrorCode = ZennoNiaLrsError.UnknownError;
      }

      Mouse.OverrideCursor = null;

      // GracePeriod is treated like OK here, so the serial is still applied.
      if (registrationCheckErrorCode == ZennoNiaLrsError.OK || registrationCheckErrorCode == ZennoNiaLrsError.GracePeriod)
      {
        // The serial is applied to the registration object only after the server check passes; if
        // it is rejected, the dialog stays open.
        if (_Registration.SetSerialNumber(EnteredSerial) == false)
          OpenMsgBox("Bad serial", string.Format("Registration object rejected Serial {0} for product category {1}. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html", EnteredSerial, ProductDisplayName));
        else
        {
          // Sets the timeout from the returned days, then checks IsRegistered before closing.
          _Registration.SetRegistrationTimeout(extraDaysToAddToRegistration);
          if (_Registration.IsRegistered())
            Ok();
          else
            OpenMsgBox("Registration set timeout failed", string.Format("Registration could not set serial {0} with extra days. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html", EnteredSerial));
        }
      }
      else
      {
        ShowErrorMessage(registrationCheckErrorCode);
      }
    }

    public void ContinueUnregistered()
    {
      // An empty serial closes only when allowed. A non-empty "AVTS" serial goes to test mode, and
      // any other non-empty serial closes only when allowed; otherwise nothing happens.
      if (string.IsNullOrEmpty(EnteredSerial))
      {
        if (AllowContinueWithEmptySerial)
        {
          Ok();
        }
        else
        {
          OpenMsgBox("Requires Serial", $"Serial number required for {ProductDisplayName}. Please enter your serial number.");
        }
      }
      else
      {
        if (EnteredSerial.StartsWith("AVTS", StringComparison.OrdinalIgnoreCase))
        {
          CheckAvTestMode();
        }
        else if (AllowContinueWithEmptySerial)
        {
          Ok();
        }
      }
    }

    private void ShowErrorMessage(ZennoNiaLrsError errorCode)
    {
      // Only LicenseNotValidForDevice wipes the registration and only SubscriptionExpired zeroes
      // the timeout. GracePeriod and OK show nothing, and unlisted codes get the generic license
      // message.
      switch (errorCode)
      {
        case ZennoNiaLrsError.LicenseNotValidForDevice:
          // this key is already in use on a different machine... nuke the registration
          _Registration.NukeRegistration();
          OpenMsgBox("Conflict", "Serial number already registered to another machine. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
          break;

        case ZennoNiaLrsError.NoActiveLicenseForSerial:
          // this is probably an unknown key... do nothing, leave the page how it is, and ask the user to try again
          OpenMsgBox("Failed to Register", "An unknown error has occurred while sending your information. Please check your network connection and try again or continue unregistered.");
          break;

        case ZennoNiaLrsError.SubscriptionExpired:
          // zero out the registration so that it doesn't run
          _Registration.SetRegistrationTimeout(0);
          OpenMsgBox("Subscription Expired", "This system has no time remaining on its subscription. Please check your account at https://store.vendor.example/ .");
          break;

        case ZennoNiaLrsError.ServerUnavailable:
          // server not available
          OpenMsgBox("Server Unavailable", "A network error has occurred. Please check the network connection and try again or continue unregistered.");
          break;


        case ZennoNiaLrsError.RequiresLegacyRegistration:
          // this is probably an unknown key... do nothing, leave the page how it is, and ask the user to try again
          OpenMsgBox("Failed to Register", "An unknown error has occurred. Please check your information and try again or continue unregistered.");
          break;

        case ZennoNiaLrsError.UnknownError:
          // this is probably an unknown key... do nothing, leave the page how it is, and ask the user to try again
          OpenMsgBox("Failed to Register", "An unknown error has occurred. Please check your information and try again or continue unregistered.");
          break;

        case ZennoNiaLrsError.GracePeriod:
          break;

        case ZennoNiaLrsError.OK:
          break;

        default:
          OpenMsgBox("License Error", "There was an error checking your license. Please contact ZennoNia customer support. http://www.vendor.example/contact-us.html");
          break;
      }
    }

    public void RegisterProduct()
    {
      // The order is: empty serial, then test serial, then user-info validity; only valid info
      // reaches SendUserInfo.
      if (string.IsNullOrEmpty(EnteredSerial))
      {
        OpenMsgBox("Requires Serial", $"Serial number and user information are required for {ProductDisplayName} registration.");
      }
      else if (EnteredSerial.StartsWith("AVTS", StringComparison.OrdinalIgnoreCase))
      {
        CheckAvTestMode();
      }
      else if (_newUserInfo == null || !_newUserInfo.IsValid())
      {
        // Reports the first failing area: email, then the four address fields, then a phone with
        // fewer than seven digits (e.g. "555-12-3" has six and fails), and otherwise a generic
        // message.
        if (!_newUserInfo.HasValidEmail)
        {
          OpenMsgBox("Incomplete Information", "A valid email and all required fields must be entered.");
        }
        else if (string.IsNullOrEmpty(_newUserInfo.StreetAddress) ||
          string.IsNullOrEmpty(_newUserInfo.State) ||
          string.IsNullOrEmpty(_newUserInfo.City) ||
          string.IsNullOrEmpty(_newUserInfo.PostalCode))
        {
          OpenMsgBox("Incomplete Information", "A valid address and all required fields must be entered.");
        }
        else if (_newUserInfo.PhoneNumber == null || _newUserInfo.PhoneNumber.Count(c => char.IsDigit(c)) < 7)
        {
          OpenMsgBox("Incomplete Information", "A valid phone number and all required fields must be entered.");
        }
        else
        {
          OpenMsgBox("Incomplete Information", string.Format("All required fields must be entered for {0} registration.", ProductDisplayName));
        }
      }
      else
      {
        SendUserInfo();
      }
    }

    public override object Clone()
    {
      // Reruns the constructor for the same category, so the serial and user info are reloaded,
      // and allowContinueWithEmptySerial takes its default of true.
      return new RegistrationAndUserInfoDialog(this.RegistrationObject.ProductCategory());
    }

    private void OpenMsgBox(string title, string message)
    {
      MessageDialogModel msg = new MessageDialogModel(title, message);
      // Message boxes pass TemplatedDialog to OpenDialog, whereas the wait dialog passes null.
      OpenDialog(msg, TemplatedDialog);
    }

    private void KeyboardOptions()
    {
      // Launches the Windows control panel with input.dll, which opens the keyboard and
      // input-language settings.
      SystemUtilities.RunCommandLine("control", "input.dll");
    }
  }
}
