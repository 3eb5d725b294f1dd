/*
 * Checks and releases product licenses through the QlmLicense client, and converts portal key
 * strings into ILicenseInfo records and back. Each licensing method builds its own QlmLicense and
 * runs ApplyLicenseSettings before applying its own product, key-storage and web-service settings.
 * It then calls the library to validate, activate or release, and reads the outcome from the
 * status bits or from ParseResults. ValidateExtensionLicense uses the status bits to decide
 * whether to query the server, activate locally, or both, and leaves server errors in the shared
 * LastServerError and LastErrorMessage fields. The static helpers split pipe-delimited keys and
 * comma or semicolon lists without touching instance state.
 */
namespace QLM.Internal;

using System;
using System.Collections.Generic;
using QlmLicenseLib;

public partial class LicenseCheck
{
    public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, 
        int productID, int majorVersion, int minorVersion, string publicKey, 
        out ILicenseInfo licenseInfo, out QlmLicense _license)
    {
        string licenseKey = default;
        string activationResponse = default;
        int flags = 0;        
        bool ans = true;
        bool validateOnline = false, localValidation = false;
        TimeSpan ts = new ();
        string licenseData = string.Empty;
        bool expired = false;
                
        licenseInfo = new LicenseInfo();
        _license = null;

        // Either key alone is enough; only when both are null or empty does the method stop here,
        // with _license still null and no library call made.
        if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
        {
            licenseInfo.SetErrorMessage($"Invalid licenses. Check activation key ({productID}, {majorVersion}{minorVersion}) and computer key");
            return false;
        }
            
        licenseInfo.SetActivationKey(activationKey);
        licenseInfo.SetComputerKey(computerKey);
        
        try
        {
            _license = QlmExtension.CreateLicense();
            // The library's computer key comes from ComputerKey2 on this instance; the computerKey
            // argument is used only for licenseInfo, as the key to validate and in the online
            // call.
            _license.SetComputerKey(ComputerKey2);
            ApplyLicenseSettings(_license);
            Logger.Log(4, 85, QlmConst.MODULE_LIC_CHECK, string.Format(QlmConst.LOG_LICENSE_SETTINGS, _license.MajorVersion, _license.MinorVersion, _license.ProductName));
            _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            _license.DefineProduct(productID, "TorbeRel", majorVersion, minorVersion, "", "");
            _license.StorePublicKey(publicKey);
            _license.SetAllowReRegister(false);
            _license.StoreKeysTo(EStoreKeysTo.EFileCommonData);
            _license.SetProductKey(ProductKey);
            _license.SetWebServiceUrl(QlmConst.WEB_SERVICE_URL);
            _license.SetAutoReconnect(true);
            _license.SetEncryptionAlg(QlmEncryptionAlgorigthm.None);  
            _license.SetValidateMajorVersion(false);
            _license.SetValidateOnServer(true);
            _license.SetOfflineConnectionGraceMinutes(720);       // 12 hours
            activationResponse = string.Empty;
            QlmExtension.SetSecurityProtocol(QlmExtension.GetSecurityProtocol());

            // Prefers the computer key: with computerKey "CK" and activationKey "AK"
            // ValidateLicense receives "CK"; with an empty computerKey it receives "AK".
            licenseKey = computerKey;
            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseKey = activationKey;
            }

            licenseData = _license.ValidateLicense (licenseKey, computerID, forceOnlineValidation: true, scanForFileLicenses: true);

            // The first matching branch below wins, so a status with several tested bits set is
            // handled by the earliest branch that tests one of them.
            flags = (int)_license.Status();

            licenseInfo.SetLicenseStatus(flags);
            licenseInfo.SetExpiryDate(_license.ExpiryDate);
            licenseInfo.SetDaysLeft(_license.DaysLeft);
            licenseInfo.SetErrorMessage(licenseData);
            // Read once here because this bit is consulted in two separate branches below.
            expired = IsTrue(flags, 512);

            // Check if license is active and not expired            
            if (IsTrue(flags, 8) || IsTrue(flags, 16) || IsTrue(flags, 256) || IsTrue(flags, 128))
            {
                // Rejects outright; neither the online check nor local activation runs, so the
                // method returns false.
                ans = false;
            }
            else if (IsTrue(flags, 4))
            {
                // Within the bit-4 case there are three outcomes: a time-limited grace check plus
                // activation, activation alone when expired, or an online check otherwise.
                if (IsTrue(flags, 64))
                {
                    ts = DateTime.Now - _license.ExpiryDate;
                    // With an expiry of 08:00 yesterday, a check at 07:30 today gives 23.5 hours
                    // and true; at 09:00 it gives 25 hours and false.
                    ans = ts.TotalHours < 24d;
                    localValidation = true;
                }
                else if (expired)
                {
                    // ans stays true here, but the activation step below replaces it with the
                    // ParseResults outcome.
                    localValidation = true;
                }
                else
                {
                    validateOnline = true;
                }
            }
            else if (IsTrue(flags, 32))
            {
                // Both follow-ups run, so this false can still become true if ParseResults
                // succeeds during activation.
                ans = false;
                validateOnline = true;
                localValidation = true;
            }
            else if (expired)
            {
                ans = false;
                localValidation = true;
            }
            else if (IsTrue(flags, 2))
            {
                // When none of the tested bits is set, no follow-up runs and the method returns
                // the initial true.
                validateOnline = true;
            }

            if (validateOnline)
            {
                // Instant validation against License server
                ILicenseInfo response = new LicenseInfo();
                // Fills response, LastServerError and LastErrorMessage by reference, so these
                // fields keep this call's outcome after the method returns.
                var ok = QlmExtension.ValidateLicenseOnlineWithoutProductID(_license, string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false, ref response, ref LastServerError, ref LastErrorMessage);
                if (ok == false)
                {
                    // A computer-key mismatch falls through to local activation, which can turn
                    // ans back to true.
                    if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                        localValidation = true;
                    
                    licenseInfo.SetErrorCode(LastServerError);
                    licenseInfo.SetErrorMessage(LastErrorMessage);
                    licenseData = LastErrorMessage;
                    ans = false;
                }
                
                if (LastServerError == EServerErrorCode.No_Error)
                {
                    // Requests activation when the server reports an expiry date, a license type,
                    // or an expire-days value other than -1; the |= keeps any true set earlier.
                    localValidation |= (response.ExpireDate() != DateTime.MinValue || !string.IsNullOrEmpty(response.LicenseType()) || response.ExpireDays() != -1);
                }
            }
            
            // Activate the license and read back the server response
            if (localValidation)
            {
                // Activation uses activationKey rather than the computer-key-first licenseKey, and
                // ParseResults then fills licenseInfo and decides ans.
                _license.ActivateLicense(string.Empty, activationKey, computerID, out activationResponse);
                ans = _license.ParseResults(activationResponse, ref licenseInfo, ref LastErrorMessage);

                // License is valid but expired, allow one day of grace
                if (licenseInfo.ErrorCode() == EServerErrorCode.License_Expired)
                {
                    // Measured from the expiry date in the parsed response, not from
                    // _license.ExpiryDate.
                    ts = DateTime.Now - licenseInfo.ExpiryDate();
                    ans = ts.TotalHours < 24d;
                }
            }
        }
        catch (Exception ex) 
        {
            // Any exception, including from the online or activation calls, is logged and makes
            // the result false; licenseInfo keeps whatever fields were set before the failure.
            Logger.Log(1, 90, QlmConst.MODULE_LIC_CHECK, $"Unexpected Error. {ExceptionUtils.GetInnerException(ex)}");
            ans = false;
        }

        return ans;
    }
    
    
    /// <summary>
    /// Release License for Portal
    /// </summary>
    /// <param name="portalLicenseKey"></param>
    /// <param name="computerID"></param>
    /// <param name="errorMsg"></param>
    /// <param name="licenseInfo"></param>
    /// <returns></returns>
    public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
    {
        string releaseResponse = default;
        bool releasedOk = false;

        errorMsg = string.Empty;
        // FallbackKey is cleared before the release is attempted, whether or not the release then
        // succeeds.
        this.FallbackKey = string.Empty;
        licenseInfo = null;
        
        try
        {
            QlmLicense _license = QlmExtension.CreateLicense();

            ApplyLicenseSettings(_license);
            _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            _license.SetComputerKey(ComputerKey2);
            // Product 11 here; ReleasePortalCAL runs the same sequence with product 12.
            _license.DefineProduct(11, "TorbeRel", QLM_TORBEREL_MAJOR_VERSION, 0, "", "QLMUser");
            _license.StorePublicKey(QlmConst.PUBLIC_KEY_EIK);
            _license.SetAllowReRegister(false);
            _license.StoreKeysTo(EStoreKeysTo.EFileCommonData);
            _license.SetProductKey(ProductKey);
            _license.SetWebServiceUrl(QlmConst.WEB_SERVICE_URL);
            _license.SetAutoReconnect(true);
            _license.SetEncryptionAlg(QlmEncryptionAlgorigthm.None);
            _license.SetValidateMajorVersion(false);
            _license.SetUserData(GetUserData());

            releaseResponse = string.Empty;
            _license.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out releaseResponse);
            // Created only after ReleaseLicense returns, so an exception during setup or the
            // release call leaves licenseInfo null and the result false.
            licenseInfo = new LicenseInfo();

            // Success depends only on ParseResults, which also fills errorMsg by reference; an
            // exception leaves errorMsg empty.
            if (_license.ParseResults(releaseResponse, ref licenseInfo, ref errorMsg))
            {
                releasedOk = true;  
            } 
        }
        catch
        {
        }

        return (releasedOk);
    }
    
    /// <summary>
    /// Release CAL for Portal
    /// </summary>
    /// <param name="portalCAL"></param>
    /// <param name="computerID"></param>
    /// <param name="errorMsg"></param>
    /// <param name="licenseInfo"></param>
    /// <returns></returns>
    public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
    {
        string releaseResponse = default;
        bool releasedOk = false;

        errorMsg = string.Empty;
        // As in ReleasePortalLicense, the fallback key is cleared up front regardless of the
        // outcome.
        this.FallbackKey = string.Empty;
        licenseInfo = null;
        
        try
        {
            QlmLicense _license = QlmExtension.CreateLicense();

            ApplyLicenseSettings(_license);
            _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            _license.SetComputerKey(ComputerKey2);
            // Differs from ReleasePortalLicense only in the product ID passed here.
            _license.DefineProduct(12, "TorbeRel", QLM_TORBEREL_MAJOR_VERSION, 0, "", "QLMUser");
            _license.StorePublicKey(QlmConst.PUBLIC_KEY_EIK);
            _license.SetAllowReRegister(false);
            _license.StoreKeysTo(EStoreKeysTo.EFileCommonData);
            _license.SetProductKey(ProductKey);
            _license.SetWebServiceUrl(QlmConst.WEB_SERVICE_URL);
            _license.SetAutoReconnect(true);
            _license.SetEncryptionAlg(QlmEncryptionAlgorigthm.None);
            _license.SetValidateMajorVersion(false);
            _license.SetUserData(GetUserData());
            
            releaseResponse = string.Empty;
            _license.ReleaseLicense(string.Empty, portalCAL, computerID, out releaseResponse);
            // Stays null if setup or the release call throws.
            licenseInfo = new LicenseInfo();

            if (_license.ParseResults(releaseResponse, ref licenseInfo, ref errorMsg))
            {
                releasedOk = true;  
            }
        }
        catch
        {
        }

        return (releasedOk);
    }
    
    
    #region Support methods

    /// <summary>
    /// Helper method to transform string into the LicenseKey and the ComputerKey for lib consumption
    /// </summary>
    /// <param name="portalLicenseKey"></param>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)        // LicenseKey & ComputerKeyID
    {
        char [] delimiter = {'|'};
   
        activationKey = string.Empty;
        // Trim throws on a null input; without the cloud marker both outputs end up as the whole
        // trimmed string.
        computerKey = portalLicenseKey.Trim();

        // Extract license key and given ComputerID from file
        if (portalLicenseKey.Contains(QlmConst.EXTERNAL_CLOUD))
        {
            // "AK|CK" gives activation key "AK" and computer key "CK"; if the input has the marker
            // but no '|', activationKey stays empty and computerKey is the whole trimmed input.
            string[] keyList = portalLicenseKey.Split(delimiter);
            if (keyList != null && keyList.Length > 1)
            {
                activationKey = keyList[0].Trim();
                computerKey = keyList[1].Trim();
                // For "AK||CK3" the second part is empty, so the third part "CK3" becomes the
                // computer key; parts after the third are ignored.
                if (keyList.Length > 2 && string.IsNullOrEmpty(computerKey))
                {
                    computerKey = keyList[2].Trim();
                }
            }
        }
        else
            activationKey = computerKey;

    }

    /// <summary>
    /// Convert CSV string of User Licenses to a list
    /// </summary>
    /// <param name="portalLicenseKeys"></param>
    /// <returns>Returns one ILicenseInfo object per key in the CSV string</returns>
    public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
    {
        List<ILicenseInfo> userCALList = new ();
        // Both separators count and empty pieces are dropped, so "K1;K2,,K3" yields three entries;
        // a null input throws.
        string[] keyArray = portalLicenseKeys.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

        int i = 0;
        while (i < keyArray.Length)
        {
            // Each piece is parsed on its own, so one entry with the pipe format and one without
            // can sit in the same list.
            ExtractPortalLicenses(keyArray[i], out string activationKey, out string computerKey);
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.SetActivationKey(activationKey);
            licenseInfo.SetComputerKey(computerKey);
            userCALList.Add(licenseInfo);
            i++;
        }

        return (userCALList);
    }

    /// <summary>
    /// Convert list of User Licenses to CSV string format
    /// </summary>
    /// <param name="licenseInfoList"></param>
    /// <param name="skipInvalidLicenses"></param>
    /// <returns>Returns the licenses as a CSV string</returns>
    public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
    {
        string portalUserLicensesCsv = string.Empty;
        foreach (ILicenseInfo licenseInfo in licenseInfoList)
        {
            // With skipInvalidLicenses false every entry is written; with true only entries whose
            // Status() is ReturnStatus.Error are dropped.
            if (!skipInvalidLicenses || licenseInfo.Status() != ReturnStatus.Error)
                portalUserLicensesCsv += $"{licenseInfo.ComputerKey()},{licenseInfo.ActivationKey()};";
        }
        // Each kept entry is written as computer key, comma, activation key, semicolon, so two
        // entries give "C1,A1;C2,A2;" with a trailing semicolon, and an empty list gives an empty
        // string.
        return (portalUserLicensesCsv);
    }

    #endregion
}
