namespace QLM.Internal;

using System;
using System.Collections.Generic;
using QlmLicenseLib;
using QLM.Web;

/// <summary>
/// Implements functions to be able to perform online license validation against QLM Online Server.
/// </summary>
public partial class LicenseCheck
{
    /// <summary>
    /// Performs license validation for a Web Extension. The local license status is evaluated first.
    /// Depending on that status, the license is then checked online and/or refreshed from the server.
    /// After calling this method, you can check the output licenseInfo for the status of the extension license.
    /// </summary>
    /// <param name="activationKey">Activation key</param>
    /// <param name="computerKey">Computer key</param>
    /// <param name="computerID">Computer ID</param>
    /// <param name="productID">Product ID of the Web Extension</param>
    /// <param name="majorVersion">Major Version of the Web Extension</param>
    /// <param name="minorVersion">Minor Version of the Web Extension</param>
    /// <param name="publicKey">Your public key</param>
    /// <param name="licenseInfo">An output LicenseInfo object that can be used to check more license status</param>
    /// <param name="_license">An output QlmLicense object used for the validation</param>
    /// <returns>True if license check is success, false otherwise</returns>
    public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
    {
        bool success = true;
        bool refreshLicense = false;
        bool checkOnline = false;
        string errorMsg = string.Empty;
        string computerList = string.Empty;
        int licenseStatus = 0;
        bool renewRequired = false;

        licenseInfo = new LicenseInfo();
        // If both keys are empty, _license stays null on return.
        _license = null;

        //  at least one of the keys is required
        if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
        {
            licenseInfo.ErrorDesc = $"{ResourceStrings.Get(33361)}{productID}{ResourceStrings.Get(33300)}{majorVersion}{minorVersion}{ResourceStrings.Get(33325)}";
            return false;
        }

        licenseInfo.ActivationKey = activationKey;
        licenseInfo.ComputerKey = computerKey;

        try
        {
            // _license is handed to the caller through the out parameter even when an exception is
            // caught, so it may be partly configured.
            _license = new QlmLicense(false);
            _license.EncryptionKey = this.PortalAccessKey;
            this.ApplyLicenseSettings(_license);
            SupportMethods.LogError(4, 85, ResourceStrings.Get(33327), string.Format(ResourceStrings.Get(33338), _license.ApplicationMajorVersion, _license.ApplicationMinorVersion, _license.ApplicationName));
            _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            _license.DefineProduct(productID, ResourceStrings.Get(40299), majorVersion, minorVersion, "", "");
            _license.PublicKey = publicKey;
            _license.AllowDatabaseStorage = false;
            _license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
            _license.CommunicationEncryptionKey = this.EncryptionKey;
            _license.DefaultWebServiceUrl = ResourceStrings.Get(40348);
            _license.AllowNoCloudBackup = true;
            _license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
            _license.AllowXmlFileStorage = false;
            _license.AllowOfflineUse = true;
            _license.OfflineGracePeriod = 720;
            computerList = string.Empty;

            //  if user provides computer key, that has priority, otherwise we use activation key
            string licenseKey = computerKey;
            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseKey = activationKey;
            }

            // Decryption loads the key into _license, so GetStatus below reflects this key and
            // computerID. The error text it returns is kept as the default ErrorDesc.
            errorMsg = TorbeRelConnector.DecryptString(_license, licenseKey, computerID, true, true);

            licenseStatus = (int)_license.GetStatus();
            licenseInfo.LicenseStatus = licenseStatus;
            licenseInfo.LastLicenseCheckUTC = _license.LastLicenseUpdateUtc;
            licenseInfo.LicenseCheckRetries = _license.LicenseCheckRetries;
            licenseInfo.ErrorDesc = errorMsg;

            // Read once here because it drives both the flag-4 branch and the standalone renewal
            // branch.
            renewRequired = this.HasStatusFlag(licenseStatus, 512);

            // The order of these branches matters. Any of flags 8, 16, 256 or 128 fails at once,
            // before flag 4 is looked at, so a license carrying both gets no online check and no
            // refresh.
            if (this.HasStatusFlag(licenseStatus, 8) || this.HasStatusFlag(licenseStatus, 16) || this.HasStatusFlag(licenseStatus, 256) || this.HasStatusFlag(licenseStatus, 128))
            {
                success = false;
            }
            else if (this.HasStatusFlag(licenseStatus, 4))
            {
                // With flag 64 the result depends only on time since the last update. A refresh is
                // still requested whether the grace is granted or not.
                if (this.HasStatusFlag(licenseStatus, 64))
                {
                    //  Allow the license to work up to 24 hours after the last update
                    TimeSpan elapsed = DateTime.UtcNow.Subtract(_license.LastLicenseUpdateUtc);
                    // Strictly under 24 hours. At exactly 24.0 hours the license is rejected.
                    if (elapsed.TotalHours < 24)
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                    refreshLicense = true;
                }
                else if (renewRequired)
                {
                    refreshLicense = true;
                }
                else
                {
                    checkOnline = true;
                }
            }
            else if (this.HasStatusFlag(licenseStatus, 32))
            {
                success = false;
                checkOnline = true;
                refreshLicense = true;
            }
            else if (renewRequired)
            {
                success = false;
                refreshLicense = true;
            }
            else if (this.HasStatusFlag(licenseStatus, 2))
            {
                checkOnline = true;
            }

            if (checkOnline)
            {
                ILicenseInfo serverLicenseInfo = new LicenseInfo();
                if (!TorbeRelConnector.GetLicenseInfo(_license, "", activationKey, computerKey, computerID, Environment.MachineName, false, ref serverLicenseInfo, out this.LastServerError, out this.LastServerMessage))
                {
                    // A computer key mismatch is the only server error that also triggers
                    // reactivation. Other errors just fail and report the server message.
                    if (this.LastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                    {
                        refreshLicense = true;
                    }

                    licenseInfo.ErrorCode = this.LastServerError;
                    licenseInfo.ErrorDesc = this.LastServerMessage;
                    errorMsg = this.LastServerMessage;
                    success = false;
                }

                // LastServerError is a field that GetLicenseInfo sets through an out parameter. It
                // holds this call's result, not an earlier one.
                if (this.LastServerError == EServerErrorCode.NoError)
                {
                    // A successful server reply still forces a refresh if any of these holds: the
                    // expiry date is unset, a product name came back, or ExpiryHours is anything
                    // but -1. The |= keeps a refresh already requested by the status rules or by a
                    // computer key mismatch.
                    refreshLicense |= (serverLicenseInfo.ExpiryDate == DateTime.MinValue)
                        || !string.IsNullOrEmpty(serverLicenseInfo.ProductName)
                        || (serverLicenseInfo.ExpiryHours != -1);
                }
            }

            // Activation writes its result into computerList, and GetGalleryLicense then reads it.
            // Its success value overrides every earlier decision.
            if (refreshLicense)
            {
                TorbeRelConnector.ActivateLicense(_license, string.Empty, activationKey, computerID, out computerList);

                success = TorbeRelConnector.GetGalleryLicense(_license, computerList, ref licenseInfo, out this.LastServerMessage);
                // An expired license gets the same 24-hour grace as the offline case, measured
                // from the last check time that GetGalleryLicense wrote into licenseInfo. For
                // example, a last check 23.5 hours ago gives success; 24 hours or more gives
                // failure, whatever GetGalleryLicense returned.
                if (licenseInfo.ErrorCode == EServerErrorCode.License_Expired)
                {
                    TimeSpan elapsed = DateTime.UtcNow.Subtract(licenseInfo.LastLicenseCheckUTC);
                    if (elapsed.TotalHours < 24)
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            success = false;
            SupportMethods.LogError(1, 90, ResourceStrings.Get(33327), string.Format(ResourceStrings.Get(40313), ex.Message));
        }

        return success;
    }

    /// <summary>
    /// Release portal user license
    /// </summary>
    /// <param name="portalLicenseKey">The portal license key to release</param>
    /// <param name="computerID">Computer ID</param>
    /// <param name="errorMsg">Message returned by the server</param>
    /// <param name="licenseInfo">License information returned by the server</param>
    /// <returns>True if the license was released, false otherwise</returns>
    public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
    {
        bool result = false;

        errorMsg = string.Empty;
        this.ActivationCode = string.Empty;
        // If an exception occurs before licenseInfo is created, it is returned as null despite the
        // non-nullable type. Callers must check it when the result is false.
        licenseInfo = null!;

        try
        {
            QlmLicense license;

            license = new QlmLicense(false);
            this.ApplyLicenseSettings(license);
            license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            license.EncryptionKey = this.PortalAccessKey;
            license.DefineProduct(11, ResourceStrings.Get(39638), QLM_TORBEREL_MAJOR_VERSION, 0, "", ResourceStrings.Get(37322));
            license.PublicKey = ResourceStrings.Get(37375);
            license.AllowDatabaseStorage = false;
            license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
            license.CommunicationEncryptionKey = this.EncryptionKey;
            license.DefaultWebServiceUrl = ResourceStrings.Get(39771);
            license.AllowNoCloudBackup = true;
            license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
            license.AllowXmlFileStorage = false;
            license.StoreKeysLocation = this.KeysLocation;

            string response = string.Empty;
            // The release response is passed as-is into GetGalleryLicense. The release call's own
            // return value is not checked, so its outcome is judged from that response only.
            TorbeRelConnector.ReleaseLicense(license, string.Empty, portalLicenseKey, computerID, out response);

            licenseInfo = new LicenseInfo();

            bool ret = TorbeRelConnector.GetGalleryLicense(license, response, ref licenseInfo, out errorMsg);
            if (ret)
            {
                result = true;
            }
        }
        catch
        {
            // Just swallow all exceptions
        }

        return result;
    }

    /// <summary>
    /// Release portal client access license
    /// </summary>
    /// <param name="portalCAL">The portal client access license to release</param>
    /// <param name="computerID">Computer ID</param>
    /// <param name="errorMsg">Message returned by the server</param>
    /// <param name="licenseInfo">License information returned by the server</param>
    /// <returns>True if the license was released, false otherwise</returns>
    public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
    {
        bool result = false;

        errorMsg = string.Empty;
        this.ActivationCode = string.Empty;
        licenseInfo = null!;

        try
        {
            QlmLicense license;

            license = new QlmLicense(false);
            this.ApplyLicenseSettings(license);
            license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            license.EncryptionKey = this.PortalAccessKey;
            license.DefineProduct(12, ResourceStrings.Get(37092), QLM_TORBEREL_MAJOR_VERSION, 0, "", ResourceStrings.Get(36998));
            license.PublicKey = ResourceStrings.Get(37039);
            license.AllowDatabaseStorage = false;
            license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
            license.CommunicationEncryptionKey = this.EncryptionKey;
            license.DefaultWebServiceUrl = ResourceStrings.Get(37054);
            license.AllowNoCloudBackup = true;
            license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
            license.AllowXmlFileStorage = false;
            license.StoreKeysLocation = this.KeysLocation;

            string response = string.Empty;
            // Same flow as ReleasePortalLicense, but with product 12 and its own key and URL
            // resources.
            TorbeRelConnector.ReleaseLicense(license, string.Empty, portalCAL, computerID, out response);

            licenseInfo = new LicenseInfo();

            bool ret = TorbeRelConnector.GetGalleryLicense(license, response, ref licenseInfo, out errorMsg);
            if (ret)
            {
                result = true;
            }
        }
        catch
        {
            // Just swallow all exceptions
        }

        return result;
    }

    /// <summary>
    /// Extracts the activation key and computer key from the portal key.
    /// </summary>
    /// <param name="portalLicenseKey">The portal license key</param>
    /// <param name="activationKey">The extracted activation key from the portal key</param>
    /// <param name="computerKey">Taken from the portal key if the computer key is provided; the whole decoded portal key otherwise</param>
    public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
    {
        activationKey = string.Empty;
        // Without a delimiter, both outputs are the whole URL-decoded input.
        computerKey = portalLicenseKey.URLDecoded();

        char[] delimiter = { '|' };

        // The delimiter test uses a resource string, while the split below always uses '|'.
        bool hasDelimiter = portalLicenseKey.Contains(ResourceStrings.Get(37630));

        if (hasDelimiter)
        {
            var data = portalLicenseKey.Split(delimiter);
            // A key that holds the delimiter but splits into a single part leaves activationKey
            // empty and computerKey as the full decoded input.
            if (data != null && data.Length > 1)
            {
                activationKey = data[0].URLDecoded();
                computerKey = data[1].URLDecoded();

                // An empty second field, as in "A||C", falls back to the third field. Any fields
                // after that are ignored.
                bool useNextValue = data.Length > 2 && string.IsNullOrEmpty(computerKey);
                if (useNextValue)
                {
                    computerKey = data[2].URLDecoded();
                }
            }
        }
        else
        {
            activationKey = computerKey;
        }
    }

    public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
    {
        char[] delimiter = { ',', ';' };
        var licenseInfoList = new List<ILicenseInfo>();

        // Both ',' and ';' separate keys, and empty entries are dropped. For example, "a;;b,"
        // gives two licenses. A null input throws.
        var allPortalLicenses = portalLicenseKeys.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
        foreach (var portalLicenseKey in allPortalLicenses)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            ExtractPortalLicenses(portalLicenseKey, out activationKey, out computerKey);

            var licenseInfo = new LicenseInfo();
            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            licenseInfoList.Add(licenseInfo);
        }
        return licenseInfoList;
    }

    public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
    {
        string portalLicenses = string.Empty;
        foreach (var licenseInfo in licenseInfoList)
        {
            // Only entries whose Status is Error are skipped, and only when requested. All other
            // statuses are written.
            if (skipInvalidLicenses && licenseInfo.Status == ReturnStatus.Error)
                continue;

            // Each entry is formatted from a resource template with ActivationKey and ComputerKey.
            // Any separator between entries comes only from that template, so an empty list
            // returns an empty string.
            portalLicenses = string.Concat(portalLicenses, string.Format(ResourceStrings.Get(93478), licenseInfo.ActivationKey, licenseInfo.ComputerKey));
        }
        return portalLicenses;
    }
}
