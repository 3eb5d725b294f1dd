/*
 * Converts portal license keys between a comma- or semicolon-separated string and a list of
 * ILicenseInfo entries, and checks or activates those keys through a QlmLicense object.
 * ValidatePortalCALs and ActivatePortalCALs each build and register their own license object with
 * nearly the same settings, then handle one key at a time. Both also take an activation key and a
 * computer key from each entry. Validation also asks the server for registration details on keys
 * that passed locally. Results come back through out and ref parameters, and the lastServerError
 * and LastServerErrorMessage fields on the instance are overwritten along the way.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
  public partial class LicenseCheck
  {
    /// <summary>
    /// Splits the input on both ',' and ';' and drops empty pieces, so ";;" yields an empty list. A
    /// null string throws from Split before the loop starts. SplitProductAndSerialNumber divides
    /// each piece into an activation key and a computer key. Any duplicates are left to
    /// AddOrReplaceLicenseInfo.
    /// </summary>
    public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(
      string portalLicenseKeys)
    {
      List<ILicenseInfo> newList = new List<ILicenseInfo>();
      QlmLicenseInfo qlmLicenseInfo1;
      foreach (string str1 in portalLicenseKeys.Split(new char[2]
      {
        ',',
        ';'
      }, StringSplitOptions.RemoveEmptyEntries))
      {
        string str2;
        string str3;
        QlmUserLicenseHelper.SplitProductAndSerialNumber(str1, out str2, out str3);
        qlmLicenseInfo1 = new QlmLicenseInfo();
        QlmLicenseInfo qlmLicenseInfo2 = qlmLicenseInfo1;
        qlmLicenseInfo2.ActivationKey = str2;
        qlmLicenseInfo2.ComputerKey = str3;
        QlmLicenseInfo qlmLicenseInfo3 = qlmLicenseInfo2;
        newList.AddOrReplaceLicenseInfo(qlmLicenseInfo3);
      }
      return newList;
    }

    /// <summary>
    /// Writes each entry as "activation|computer;", so K1/C1 and K2 with an empty computer key give
    /// "K1|C1;K2|;". An empty list gives an empty string. If skipInvalidLicenses is true, entries
    /// whose Status is Error are left out.
    /// </summary>
    public static string ConvertPortalUserLicensesFromListToCsv(
      List<ILicenseInfo> licenseInfoList,
      bool skipInvalidLicenses)
    {
      string str = string.Empty;
      foreach (ILicenseInfo newLicenseInfo in licenseInfoList)
      {
        if (!skipInvalidLicenses || QlmLicenseLib.ReturnStatus.Error != newLicenseInfo.Status)
          str = str + string.Format("{0}|{1};", newLicenseInfo.ActivationKey, newLicenseInfo.ComputerKey);
      }
      return str;
    }

    /// <summary>
    /// Returns false at once for a null or empty list. The result turns true only after
    /// registration succeeds, and any key that fails clears it for good. numLicenses still adds up
    /// the keys that passed. Because the catch swallows exceptions, the result and out values are
    /// whatever they held when the exception was thrown.
    /// </summary>
    public bool ValidatePortalCALs(
      List<ILicenseInfo> portalLicenseKeys,
      string computerID,
      out int numLicenses,
      out bool requiresActivation,
      out string keysToReactivate,
      out string errorMsg)
    {
      bool flag1 = false;
      requiresActivation = false;
      errorMsg = string.Empty;
      keysToReactivate = string.Empty;
      numLicenses = 0;
      // The out parameters are already set here, so callers get zero, false and empty strings on
      // this early return.
      if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
        return false;
      try
      {
        QlmLicense license = QlmLoader.NewLicense(false);
        this.InitializeLicense(license);
        license.SetLibrary(ELicenseEngineLibrary.DotNet);
        license.Version = this.ProductVersion;
        license.DefineProduct(12, null, QLM_TORBEREL_MAJOR_VERSION, 0, "", "CN=Advanced Police Data Service g2");
        license.PublicKey = "<public key>";
        license.VirtualizeFileSystem = false;
        license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
        license.XmlFileSignKey = this.ProductName2;
        license.DefaultWebServiceUrl = "cloud.qlmlicense.com";
        license.UseSecureConnection = true;
        license.StorageEncryptionAlgorigthm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
        license.VirtualizeRegistry = false;
        license.EvaluationPerUser = true;
        license.GracePeriod = 720;
        license.ComponentId = this.GetComponentId();
        this.RegisterLicense(license);
        flag1 = true;
        foreach (ILicenseInfo portalLicenseKey in portalLicenseKeys)
        {
          // Checks the computer key when one exists and falls back to the activation key
          // otherwise.
          string licenseKey = string.IsNullOrEmpty(portalLicenseKey.ComputerKey) ? portalLicenseKey.ActivationKey : portalLicenseKey.ComputerKey;
          bool flag4 = false;
          // errorMsg is overwritten on each pass, so after the loop it holds the message for the
          // last key, or a server error set further down.
          errorMsg = license.ValidateLicenseEx(licenseKey, computerID, true, true);
          int status = (int) license.GetStatus();
          bool needsActivation = this.IsTrue(status, 512);
          // If any of bits 8, 16, 256 or 128 is set, the whole result fails, and the key is not
          // added to keysToReactivate.
          if (this.IsTrue(status, 8) || this.IsTrue(status, 16) || this.IsTrue(status, 256) || this.IsTrue(status, 128))
          {
            flag1 = false;
          }
          else if (this.IsTrue(status, 4))
          {
            if (this.IsTrue(status, 64))
            {
              // Counts days since ExpiryDate. An expiry 10 days ago still adds LicenseCount; one
              // 30 days ago fails the result. A future expiry gives a negative value and is
              // counted. Either way the key is queued for reactivation.
              TimeSpan elapsed = DateTime.Now - license.ExpiryDate;
              if (elapsed.TotalDays < 24.0)
                numLicenses += license.LicenseCount;
              else
                flag1 = false;
              requiresActivation = true;
              keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
            }
            else if (needsActivation)
            {
              requiresActivation = true;
              keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
            }
            else
            {
              numLicenses += license.LicenseCount;
              flag4 = true;
            }
          }
          else if (this.IsTrue(status, 32))
          {
            flag1 = false;
            requiresActivation = true;
            keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
          }
          else if (needsActivation)
          {
            flag1 = false;
            requiresActivation = true;
            keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
          }
          else if (this.IsTrue(status, 2))
          {
            flag4 = true;
            numLicenses += license.LicenseCount;
          }
          // flag4 is set only on the two branches that counted licenses without asking for
          // reactivation, so only those keys are checked against the server.
          if (flag4)
          {
            ILicenseInfo regServerInfo = QlmLicenseLib.QlmLicense.NewLicenseInfo();
            // The error code and message are stored on the instance, so they reflect the most
            // recent key checked.
            if (!QlmLicenseLib.QlmLicense.GetRegistrationInformationFromServerEx(license, string.Empty, portalLicenseKey.ActivationKey, portalLicenseKey.ComputerKey, computerID, Environment.MachineName, false, out regServerInfo, out this.lastServerError, out this.LastServerErrorMessage))
            {
              // Only these two server errors queue the key for reactivation. Any other server
              // failure just fails the result and sets errorMsg.
              if (this.lastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch || this.lastServerError == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer)
              {
                requiresActivation = true;
                keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
              }
              errorMsg = this.LastServerErrorMessage;
              flag1 = false;
            }
            if (this.lastServerError == QlmLicenseLib.EServerErrorCode.NoError)
            {
              // requiresActivation carries over from earlier keys. Once it is true, every later
              // key that reaches this step is also added to keysToReactivate, even if its own
              // server data looks fine.
              bool flag5 = requiresActivation;
              requiresActivation = flag5 || regServerInfo.MaintenancePlanExpiryDate == DateTime.MinValue || !string.IsNullOrEmpty(regServerInfo.ComputerKey) || regServerInfo.MaintenancePlanDaysRemaining != -1;
              if (requiresActivation)
                keysToReactivate = keysToReactivate.AddKeyToReactivate(portalLicenseKey.ActivationKey, ",");
            }
          }
        }
      }
      catch
      {
      }
      return flag1;
    }

    /// <summary>
    /// Returns an empty string for a null list. Each non-empty CheckError is placed on its own
    /// line, and the result ends with a newline when any error was found.
    /// </summary>
    public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
    {
      string errorsFromLicenseInfoList;
      if (licenseInfoList == null)
      {
        errorsFromLicenseInfoList = string.Empty;
      }
      else
      {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (ILicenseInfo licenseInfo in licenseInfoList)
        {
          if (!string.IsNullOrEmpty(licenseInfo.CheckError))
            stringBuilder.AppendLine(licenseInfo.CheckError);
        }
        errorsFromLicenseInfoList = stringBuilder.ToString();
      }
      return errorsFromLicenseInfoList;
    }

    /// <summary>
    /// An empty or null key string counts as success, since there is nothing to activate. The setup
    /// matches ValidatePortalCALs except that EvaluationPerUser and GracePeriod are not set.
    /// </summary>
    public bool ActivatePortalCALs(
      string portalCALs,
      string computerID,
      string computerName,
      ref List<ILicenseInfo> licenseInfoList)
    {
      bool flag1 = false;
      if (string.IsNullOrEmpty(portalCALs))
        return true;
      try
      {
        QlmLicense license = QlmLoader.NewLicense(false);
        this.InitializeLicense(license);
        license.SetLibrary(ELicenseEngineLibrary.DotNet);
        license.Version = this.ProductVersion;
        license.DefineProduct(12, null, QLM_TORBEREL_MAJOR_VERSION, 0, "", "CN=Advanced Police Data Service g2");
        license.PublicKey = "<public key>";
        license.VirtualizeFileSystem = false;
        license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
        license.XmlFileSignKey = this.ProductName2;
        license.DefaultWebServiceUrl = "cloud.qlmlicense.com";
        license.UseSecureConnection = true;
        license.StorageEncryptionAlgorigthm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
        license.VirtualizeRegistry = false;
        license.ComponentId = this.GetComponentId();
        this.RegisterLicense(license);
        string[] strArray = portalCALs.Split(new char[2]
        {
          ',',
          ';'
        }, StringSplitOptions.RemoveEmptyEntries);
        // The result becomes true if any key's activation response parses successfully. It does
        // not require every key to succeed.
        flag1 = false;
        foreach (string str1 in strArray)
        {
          string activationKey;
          string computerKey;
          QlmUserLicenseHelper.SplitProductAndSerialNumber(str1, out activationKey, out computerKey);
          // When a piece has no activation key part, its computer key is sent for activation
          // instead.
          if (string.IsNullOrEmpty(activationKey))
            activationKey = computerKey;
          QlmHardware hardware = new QlmHardware();
          // Tells the server whether this machine is a Windows server or a workstation.
          EComputerType currentComputerType = hardware.IsWindowsServer() ? EComputerType.Server : EComputerType.Workstation;
          string response = string.Empty;
          license.ActivateLicenseEx(string.Empty, activationKey, string.Empty, computerID, computerName, this.ProductVersion, string.Empty, string.Empty, currentComputerType, true, false, out response);
          ILicenseInfo licenseInfo = QlmLicenseLib.QlmLicense.NewLicenseInfo();
          string message = string.Empty;
          if (license.ParseResults(response, ref licenseInfo, ref message))
            flag1 = true;
          // Each key's parsed info is added to the caller's list whether or not parsing succeeded,
          // so failed keys are recorded there too.
          licenseInfoList.AddOrReplaceLicenseInfo(licenseInfo);
        }
      }
      catch
      {
      }
      return flag1;
    }

    /// <summary>
    /// Defaults are three false flags and a true virtual file system flag. Non-administrators
    /// always keep these defaults. Administrators read each value from the current user's registry,
    /// using the same default when a value is missing.
    /// </summary>
    public static void GetLoggingOptions(
      out bool enableBADebug,
      out bool loadFromDll,
      out bool enableVirtualRegistry,
      out bool enableVirtualFileSystem)
    {
      enableBADebug = false;
      loadFromDll = false;
      enableVirtualRegistry = false;
      enableVirtualFileSystem = true;
      try
      {
        // If a registry read throws, the catch keeps the values read so far and leaves the rest at
        // their defaults.
        if (!IsUserAdministrator())
          return;
        enableBADebug = ReadRegistryFlag(Registry.CurrentUser, "<registry key>", "<debug value>", false);
        loadFromDll = ReadRegistryFlag(Registry.CurrentUser, "<registry key>", "<load from dll value>", false);
        enableVirtualRegistry = ReadRegistryFlag(Registry.CurrentUser, "<registry key>", "<virtual registry value>", false);
        enableVirtualFileSystem = ReadRegistryFlag(Registry.CurrentUser, "<registry key>", "<virtual file system value>", true);
      }
      catch
      {
      }
    }
  }
}
