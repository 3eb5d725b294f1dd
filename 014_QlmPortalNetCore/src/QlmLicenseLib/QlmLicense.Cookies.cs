using Application = QlmLicense.Properties.LanguageResources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

//**************************************************************************
/// <summary>
/// Provides common classes and services to applications that require registration.
/// </summary>
public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Registers a cookie.
    /// </summary>
    /// <param name="data">The data</param>
    /// <param name="cookieName">The cookie Name</param>
    /// <param name="index">
    /// Zero-based index indicating where to insert the data if more data needs to be appended to an existing cookie.
    /// </param>
    /// <param name="userLevelResult">Output parameter. activation on the user level succeeded. </param>
    /// <param name="machineLevelResult">Output parameter. activation on the machine level succeeded. </param>
    /// <param name="errorMessage">Output parameter. Error message is any.</param>
    /// <returns>Indicates success or failure as a boolean value.</returns>
    public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
    {
        var success = true;

        var cookieData = "";
        List<string> list = null;
        errorMessage = string.Empty;

        // The whole stored value is read here (index -1, so it is not split) and decrypted. If it
        // cannot be read or decrypted it counts as empty, and an indexed write then starts from an
        // empty list rather than from the old segments.
        ReadCookie(cookieName, -1, out var existingCookie);

        userLevelResult = machineLevelResult = false;
        if (index != -1)
        {
            if (!string.IsNullOrEmpty(existingCookie))
            {
                list = new List<string>(existingCookie.Split(new[] { '~' }));
            }
            else
            {
                list = new List<string>();
            }

            // Pads with empty segments so that slot index exists. For example, existing "a~b" with
            // index 4 gives a, b, "", "", "" and stores "a~b~~~data". When index equals the count
            // no padding happens, and the block further down appends instead.
            if (list.Count < index)
                for (var i = 0; i <= index; i++)
                    if (list.Count < i + 1) list.Insert(i, "");
        }

        LogEvent(3, 0, "Debug", string.Format("Inserting at index : {0}", index));

        if (list != null)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (i == index)
                {
                    cookieData = cookieData + data;
                }
                else
                {
                    cookieData = cookieData + list[i];
                }
                if (i != list.Count - 1) cookieData = cookieData + "~";
            }

            // Index is one past the last segment, so the data goes after the old value. For
            // example, "a~b" with index 2 gives "a~b~data", and an empty cookie with index 0 gives
            // just "data".
            if (index >= list.Count)
            {
                if (!string.IsNullOrEmpty(existingCookie)) cookieData = existingCookie + "~";
                cookieData = cookieData + data;
            }
        }
        else
        {
            // Index -1 replaces the whole cookie with data.
            cookieData = data;
        }

        // Only the default algorithm value encrypts with CommunicationEncryptionKey; any other
        // value stores the text as is. ReadCookie applies the same test, so both sides must agree.
        if (EncryptionAlgorithm == default(QlmEncryptionAlgorigthm))
            data = wsUtils.EncryptData(cookieData, CommunicationEncryptionKey, encryptionEncoding);
        else
            data = cookieData;

        var isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        if (StoreKeysLocation == EStoreKeysTo.LocalFileSystem)
        {
            LogEvent(3, 0, "Debug", string.Format("Storing in LocalFileSystem: {0}", data));
            success =
                IsStore.WriteData($"{GUID}{DirectorySeparator}{cookieName}",
                    data, StoreKeysOptions, out userLevelResult, out machineLevelResult, out errorMessage);
        }
        else if ((storeKeysTo == EStoreKeysTo.WindowsRegistry) && isWindows)
        {
            LogEvent(3, 0, "Debug", string.Format("Storing in WindowsRegistry: {0}", data));
            success = RegistryLicenseStore.SaveLicenseKeys($"{GUID}{WindowsRegistrySeparator}{cookieName}", data,
                StoreKeysOptions, Write32bitRegistryEntries, OverrideEncryptionKey, out userLevelResult,
                out machineLevelResult, out errorMessage);
        }
        else if (StoreKeysLocation == EStoreKeysTo.CommonApplicationData)
        {
            var commonAppDataPath = GetStoreKeysFolderPath();
            var commonApplicationDataFilePath = GetSuffixedFilePath(cookieName);
            // One file serves both levels, so the single write result is reported as both the user
            // and the machine result.
            machineLevelResult = success = IsCommonStore.WriteData(commonAppDataPath, commonApplicationDataFilePath, data,
                out errorMessage);
            userLevelResult = success;
        }

        return success;
    }

    /// <summary>
    /// Retrieves the contents of the the specified cookie.
    /// </summary>
    /// <param name="cookieName">Cookie to retrieve.</param>
    /// <param name="index">Zero-based index indicating which instance of the cookie to return.</param>
    /// <param name="data">Output parameter. The cookie value.</param>
    /// <returns>True if the cookie is found, false if it is not found.</returns>
    public bool ReadCookie(string cookieName, int index, out string data)
    {
        data = string.Empty;

        if (StoreKeysLocation == EStoreKeysTo.LocalFileSystem)
        {
            var targetLocation = GUID + DirectorySeparator + cookieName;
            LogEvent(3, 0, "Debug", string.Format("Reading Cookie In LocalFileSystem: {0}", targetLocation));
            data = IsStore.ReadData(targetLocation, FavorMachineLevelLicenseKey, ReadPreviousVersionKeys);
        }
        else if (StoreKeysLocation == EStoreKeysTo.WindowsRegistry)
        {
            // On other platforms a registry store reads as not found, with data left empty.
            if (!OperatingSystem.IsWindows())
                return false;

            var targetLocation = GUID + WindowsRegistrySeparator + cookieName;
            LogEvent(3, 0, "Debug", string.Format("Reading Cookie In WindowsRegistry: {0}", targetLocation));
            data = RegistryLicenseStore.ReadLicenseKeyWithPreference(targetLocation, FavorMachineLevelLicenseKey,
                OverrideKeyStoreRegistry);
        }
        else if (StoreKeysLocation == EStoreKeysTo.CommonApplicationData)
        {
            var commonAppDataPath = GetStoreKeysFolderPath();
            var commonApplicationDataFilePath = GetSuffixedFilePath(cookieName);
            data = IsCommonStore.ReadData(commonAppDataPath, commonApplicationDataFilePath);
        }

        // A value that fails to decrypt is treated as absent, not returned raw.
        if (EncryptionAlgorithm == default(QlmEncryptionAlgorigthm))
        {
            LogEvent(3, 0, "Debug", string.Format("Cookie is: {0} : {1}", cookieName, data));
            var decryptedCookie = string.Empty;
            var decryptError = string.Empty;
            if (wsUtils.DecryptData(data, CommunicationEncryptionKey, encryptionEncoding, ref decryptedCookie,
                    ref decryptError))
            {
                data = decryptedCookie;
                LogEvent(3, 0, "Debug", string.Format("Decrypted cookie {0} : {1}", cookieName, data));
            }
            else
            {
                LogEvent(1, 0, "Error", string.Format("Failed to decrypt : {0}", cookieName));

                data = string.Empty;
            }
        }

        // Index -1 returns the whole decrypted value, separators included.
        if (!string.IsNullOrEmpty(data) && index != -1)
        {
            var values = data.Split(new[] { '~' });
            if (index < values.Length)
                data = values[index];
            else
                data = String.Empty;
        }

        // An empty segment, such as a padding slot left by StoreCookie, reads as not found.
        return data.Length > 0;
    }

    /// <summary>
    /// Deletes a cookie from the system.
    /// </summary>
    /// <param name="cookieName">Name of cookie to delete.</param>
    public virtual void DeleteCookie(string cookieName)
    {
        string errorMessage;
        if (storeKeysTo == EStoreKeysTo.LocalFileSystem)
        {
            IsStore.ClearData(GUID + DirectorySeparator + cookieName, StoreKeysOptions, out errorMessage);
        }
        else if ((storeKeysTo == EStoreKeysTo.WindowsRegistry) && OperatingSystem.IsWindows())
        {
            RegistryLicenseStore.DeleteLicenseKeys(GUID + WindowsRegistrySeparator + cookieName, overrideKeyStoreRegistry,
                StoreKeysOptions, out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.CommonApplicationData)
        {
            var commonAppDataPath = GetStoreKeysFolderPath();
            var commonApplicationDataFilePath = GetSuffixedFilePath(cookieName);
            IsCommonStore.ClearData(commonAppDataPath, commonApplicationDataFilePath, out errorMessage);
        }
    }

    /// <summary>
    /// Used to create a deactivation code. 
    /// </summary>
    /// <param name="activationKey">The activation key needed to create the deactivation key.</param>
    /// <param name="computerID">The computer ID for which to create a deactivation code.</param>
    /// <param name="licenseBinding">The strength of the computer ID to create. Select the strongest that is acceptable to the user.
    /// </param>
    /// <returns> The created deactivation key.</returns>
    public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
    {
        // A null or empty computer ID is replaced by this machine's ID for the given binding.
        if (string.IsNullOrEmpty(computerID)) computerID = GetComputerID(licenseBinding);
        return QlmMisc.CreateDeactivationCode(activationKey, computerID, CommunicationEncryptionKey, DateTime.UtcNow);
    }

    /// <summary>
    ///  Retrieves the number of instances of this application that are currently running.
    /// </summary>
    /// <returns>Returns the number of running instances of this particular application executable.</returns>
    public virtual int GetNumberOfRunningInstances()
    {
        return GetNumberOfRunningInstancesEx1(false);
    }

    /// <summary>
    /// Retrieves the number of instances of this application that are currently running.
    /// </summary>
    /// <param name="perSessionOnly">if True, only counts processes that are running in the same Windows session (i.e. a Remote Desktop session))</param>
    /// <returns>Returns the number of running instances of this particular application executable.</returns>
    public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
    {
        var totalNumberOfInstancesRunning = 0;

        try
        {
            // The first command-line argument is compared without its folder and extension,
            // ignoring case. The current process is counted too when its name matches, so a single
            // running copy yields 1.
            var name = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            name = Path.GetFileNameWithoutExtension(name);

            var mySessionId = -1;
            // The session ID is only read when filtering by session; -1 is never compared.
            if (perSessionOnly)
            {
                mySessionId = Process.GetCurrentProcess().SessionId;
            }

            var processes = Process.GetProcesses();
            for (var i = 0; i < processes.Length; i++)
            {
                var p = processes[i];
                if (string.Compare(p.ProcessName, name, true) == 0)
                {
                    if (!perSessionOnly || mySessionId == p.SessionId)
                    {
                        totalNumberOfInstancesRunning++;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // On failure the error is logged and the count reached so far is returned, usually 0,
            // instead of throwing.
            LogEvent(1, 0, Application.Form_Exception,
                string.Format(
                    Application.Error_FailedToRetrieveNumberOfRunningApplications, e.Message));
        }

        return totalNumberOfInstancesRunning;
    }

    /// <summary>
    /// Retrieves the list of processes (or "instances") of this application that are currently running.
    /// </summary>
    /// <returns>Returns an array of Processes.</returns>
    public virtual Process[] GetRunningInstances()
    {
        // If an exception occurs, this one-element array holding a null entry is what gets
        // returned.
        var ret = new Process[1];

        try
        {
            var name = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            name = Path.GetFileNameWithoutExtension(name);

            var procList = new List<Process>();
            var processes = Process.GetProcesses();
            for (var i = 0; i < processes.Length; i++)
            {
                var p = processes[i];
                if (string.Compare(p.ProcessName, name, true) == 0)
                    procList.Add(p);
            }

            if (procList.Count > 0)
            {
                Array.Resize(ref ret, procList.Count);
                ret = procList.ToArray();
            }
            else
            {
                // No match returns null, not an empty array. Callers must handle both this and the
                // one-element case.
                ret = null;
            }
        }
        catch (Exception e)
        {
            LogEvent(1, 0, Application.Form_Exception,
                string.Format(
                    Application.Error_FailedToRetrieveNumberOfRunningApplications2, e.Message));
        }

        return ret;
    }

    /// <summary>
    /// Checks out (activates) a license on the license server for offline usage for a certain period of time.
    /// </summary>
    /// <param name="webServiceUrl">The URL of the license server's asmx web service.</param>
    /// <param name="activationKey">The activation key to use to register the product.</param>
    /// <param name="computerID">The computerID to register the product for.</param>
    /// <param name="offlineExpiryDate">The expiration date to checkout the license until.</param>
    /// <param name="errorMessage">Output parameter.  Error message if one occurred.</param>
    /// <returns>True if the check out operation succeeded.</returns>
    public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID,
        DateTime offlineExpiryDate, out string errorMessage)
    {
        var response = string.Empty;
        errorMessage = string.Empty;
        var success = false;

        try
        {
            // The nag dialog and the server license check run before anything is sent. Only
            // WebException is caught below, so any other exception from these steps reaches the
            // caller.
            DisplayNagDialog();

            ValidateServerLicenseOrThrow(webServiceUrl);

            // Only the activation key is encrypted, with the web service utilities' key. The
            // computer ID and expiry date are sent as given.
            var sActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            // The server type picks the call path. On the SOAP path, .Result blocks until the call
            // completes, and a fault in the asynchronous call surfaces wrapped in an
            // AggregateException rather than as a WebException.
            if (UseNetCoreServer(webServiceUrl))
                response = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl),
                    sActivationKey, computerID, offlineExpiryDate);
            else
                response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension)
                    .CheckOutForOfflineUsageAsync(QlmWebServiceUtils.soapExtension, sActivationKey, computerID,
                        offlineExpiryDate).Result.response;
        }
        catch (WebException exc)
        {
            // A transport error becomes an error response, so ParseResults reports it through
            // errorMessage.
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer,
                exc, webServiceUrl);
        }

        ILicenseInfo li = new LicenseInfo();

        // The parsed license info is discarded; only the success flag is returned.
        if (ParseResults(response, ref li, ref errorMessage))
            success = true;
        return success;
    }

    /// <summary>
    /// Method that determines if the licenseLevels passed in are activation licenses or subscription licenses.
    /// </summary>
    public bool IsActivationLicense(ELicenseType licenseType)
    {
        return IsAnActivationLicense(licenseType);
    }

    /// <summary>
    /// Method that determines if the license type passed in is a generic license.
    /// </summary>
    public bool IsGenericLicense(ELicenseType licenseType)
    {
        // True only for GenericEvaluation, GenericLicensed and GenericExpired.
        if (licenseType != ELicenseType.GenericEvaluation)
        {
            if (licenseType != ELicenseType.GenericLicensed)
            {
                if (licenseType != ELicenseType.GenericExpired)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Determines based on the ELicenseType whether the license is an activation style license.
    /// Activation style licenses are such licenses that do not periodically check in with the license server.
    /// Activated, Registered, Unregistered, Expired, Licensed, Evaluation and Trial level licenses
    /// are all activation style licenses.
    /// </summary>
    /// <param name="licenseType"></param>
    /// <returns></returns>
    public static bool IsAnActivationLicense(ELicenseType licenseType)
    {
        // True for Licensed, Trial, Expired, Unregistered, Activated and Registered. Disabled and
        // every other type return false.
        if (licenseType != ELicenseType.Licensed)
        {
            if (licenseType != ELicenseType.Trial)
            {
                if (licenseType != ELicenseType.Expired)
                {
                    if (licenseType != ELicenseType.Disabled)
                    {
                        if (licenseType != ELicenseType.Unregistered)
                        {
                            if (licenseType != ELicenseType.Activated)
                            {
                                if (licenseType == ELicenseType.Registered)
                                    return true;
                                return false;
                            }

                            return true;
                        }

                        return true;
                    }

                    return false;
                }

                return true;
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// This method should be called to clear all cached results to date that are cached due to a previous call.
    /// The next call to .Verify() or .VerifyNK() will then call the server and/or re-evaluate for the license's status.
    /// </summary>
    public void ClearValidationResults()
    {
        netLicenseMgr.ClearValidationResults();
    }

    /// <summary>
    /// Deletes the activation key and associated license information from all possible locations 
    /// (i.e. local hard drive, registry, common application data).
    /// </summary>
    public void DeleteAllKeys()
    {
        // DeleteKeys acts on the current StoreKeysLocation, so the property is switched for each
        // location and restored in finally. Other calls on this instance in the meantime see the
        // temporary location.
        var originalLocation = StoreKeysLocation;
        // An exception from any location is swallowed and skips the locations after it.
        try
        {
            StoreKeysLocation = EStoreKeysTo.LocalFileSystem;
            DeleteKeys();
            StoreKeysLocation = EStoreKeysTo.WindowsRegistry;
            DeleteKeys();
            StoreKeysLocation = EStoreKeysTo.CommonApplicationData;
            DeleteKeys();
        }
        catch
        {
            // ignored
        }
        finally
        {
            StoreKeysLocation = originalLocation;
        }
    }
}
