/*
 * Exposes license-key creation, validation and status queries by forwarding to netLicenseMgr,
 * adding pre-checks on the way in. ValidateLicense screens the key with StringChecks.kqi, can
 * verify SDK file integrity when validateIntegrity is set, and only reaches netLicenseMgr when
 * Holder245.rrj accepts this instance. The key-creation methods pass the caller's computer ID
 * through OverrideComputerID first and cast this library's ELicenseType to the MelleVio one by
 * numeric value.
 */
using System;
using System.Management;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        [SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            string strRetValue = String.Empty;

            // A true result here short-circuits validation: netLicenseMgr is never asked to
            // validate, and the caller gets whatever LogSourceProvider.nma returns instead of a
            // machine ID.
            bool ret = StringChecks.kqi(licenseKey);

            if (ret)
            {
                Holder243.rrf(netLicenseMgr, 8);
                strRetValue = LogSourceProvider.nma();

                return strRetValue;
            }

            string strErrorMsg = string.Empty;

            bool isOk = true;
            // The integrity check runs only when validateIntegrity is set; otherwise isOk stays
            // true and execution goes straight to the Holder245.rrj test.
            if (validateIntegrity)
                isOk = CheckSDKFileIntegrity(out strErrorMsg);

            if (!isOk)
            {
                // On integrity failure the error text is returned in place of a machine ID, so
                // callers cannot tell the two apart by type alone.
                strRetValue = strErrorMsg;
            }
            else if (Holder245.rrj(this))
            {
                string strMachineId = string.Empty;

                isOk = netLicenseMgr.ValidateLicense(licenseKey, out strMachineId);

                // A failed validation still returns the machine ID unless backwardCompatible is on
                // and neither product exists; only that combination yields an empty string. The
                // result is also empty when Holder245.rrj returns false.
                if (isOk || !backwardCompatible ||
                    Product1Exists() || Product2Exists())
                {
                    strRetValue = strMachineId;
                }
            }

            return strRetValue;
        }

        [SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string strVal = string.Empty;

            // A true result from ValidateLicenseStatus overrides whatever netLicenseMgr reports.
            if (ValidateLicenseStatus(ref strVal))
            {
                return ELicenseStatus.EKeyExceededAllowedInstances;
            }

            // The cast is by numeric value, so ELicenseStatus must keep the same numbering as the
            // manager's status codes.
            ELicenseStatus retValue = (ELicenseStatus)netLicenseMgr.GetStatus();

            return retValue;
        }

        [SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // OverrideComputerID runs before the call, so the key may be bound to a different ID
            // than the one passed in.
            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, OverrideComputerID(computerID));
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID)
        {
            return netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, OverrideComputerID(computerID));
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID, int features)
        {
            return netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, 
                (MelleVio.ELicenseType)licenseType, OverrideComputerID(computerID), features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID, int[] features)
        {
            return netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, OverrideComputerID(computerID), features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID, string features)
        {
            return netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, OverrideComputerID(computerID), features);
        }

        [SecuritySafeCritical]
        public bool IsEvaluation()
        {
            return netLicenseMgr.IsEvaluation();
        }

        [SecuritySafeCritical]
        public bool IsValid()
        {
            return netLicenseMgr.IsValid();
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            // The two trailing false arguments are fixed here; only the key and computer ID come
            // from the caller.
            return Holder260.rsn(this, licenseKey, computerID, false, false);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            string computerID = string.Empty;
            // The computer ID is always empty on this path, so binding comes from licenseBinding
            // rather than an explicit ID.
            return Holder261.rsp(this, licenseKey, computerID, licenseBinding,
                skipWrites, skipExpiryValidation, false);
        }
        
    }
}
