/*
 * Wraps the license manager held in netLicenseMgr so callers can validate keys, query status and
 * create keys, sending most work through helper classes that receive this instance.
 * ValidateLicense runs in a fixed order: an optional integrity step that sets up the manager, then
 * a binding check, then key validation with optional backward-compatible fallbacks. The
 * key-creation overloads all resolve the computer ID first and convert the license type enum
 * before delegating to the manager.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Timers;
using System.Net.NetworkInformation;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Validates the a license key.
        /// Returns the appname if the key is valid, otherwise an empty string is returned.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <returns>The app name or empty string.</returns>
        [SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            string appName;
            if (string.IsNullOrEmpty(licenseKey))
            {
                // An empty or null key never reaches the manager, and the result is whatever
                // LastErrorReader returns rather than a guaranteed empty string.
                LicenseManagerReset.Reset(netLicenseMgr, 8);
                appName = LastErrorReader.Read();
            }
            else
            {
                string msg = string.Empty;
                // When validateIntegrity is set, a failed CreateLicenseManager ends validation
                // with its message, so a non-empty result does not by itself prove the key is
                // valid.
                if (validateIntegrity)
                {
                    bool ret = CreateLicenseManager(ref msg);
                    if (ret == false)
                    {
                        return msg;
                    }
                }

                // This runs before the key is examined; if the binding check fails, the key is
                // never validated and the result is empty.
                if (!LicenseBindingChecker.Check(this))
                {
                    return string.Empty;
                }

                bool valid;
                string licenseInfo = string.Empty;
                // The fallback checkers run only when the manager rejects the key and
                // backwardCompatible is true, with CompatibilityChecker tried before
                // FallbackLicenseChecker; neither is given licenseKey, only this instance, and on
                // a fallback success licenseInfo keeps whatever the failed call left in it.
                valid = netLicenseMgr.ValidateLicenseKey(licenseKey, ref licenseInfo)
                    || (backwardCompatible
                        && (CompatibilityChecker.Check(this)
                            || FallbackLicenseChecker.Check(this)));
                if (valid)
                {
                    appName = licenseInfo;
                }
                else
                {
                    appName = string.Empty;
                }
            }
            return appName;
        }

        /// <summary>
        /// Returns the status for the license key.
        /// </summary>
        [SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string msg = string.Empty;
            ELicenseStatus result;
            // A true result from LicenseMessageReader forces EKeyExceededAllowedInstances whatever
            // the manager reports, and the message it fills is discarded.
            if (LicenseMessageReader.Read(this, ref msg))
            {
                result = ELicenseStatus.EKeyExceededAllowedInstances;
            }
            else
            {
                // The manager's status is cast by numeric value, so the members of ELicenseStatus
                // must keep the same values the manager returns.
                result = (ELicenseStatus)netLicenseMgr.GetLicenseStatus();
            }
            return result;
        }

        /// <summary>
        /// Creates a license key.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }

        /// <summary>
        /// Creates a license key.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // The caller's computerID is replaced by the resolver's result before use; the license
            // type is then converted to MelleVio.ELicenseType by numeric value, so both enums must
            // stay aligned.
            computerID = ComputerIdProvider2.Resolve(this, computerID);

            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Creates a license key.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = ComputerIdProvider2.Resolve(this, computerID);

            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Creates a license key.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
        {
            computerID = ComputerIdProvider2.Resolve(this, computerID);

            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        /// <summary>
        /// Creates a license key.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
        {
            computerID = ComputerIdProvider2.Resolve(this, computerID);

            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        /// <summary>
        /// Same flow as the other overloads, with the features passed as a string.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = ComputerIdProvider2.Resolve(this, computerID);

            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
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

        /// <summary>
        /// Calls the four-argument overload with false for both trailing flags.
        /// </summary>
        [SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            return ValidateLicenseEx(licenseKey, computerID, false, false);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            // No computer ID is passed here; the licenseBinding argument takes its place, and the
            // trailing argument to Validate is always false.
            string computerID = string.Empty;
            return BindingLicenseValidator.Validate(this, licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
        }
    }
}
