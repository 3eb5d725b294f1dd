/*
 * Runs the licence checks of QlmLicense. It decides whether a check is needed, validates the
 * stored key and its state, activates an SDK licence, and checks the running assembly file for
 * trust. CheckLicenseStatus and CheckLicenseRefresh share one shape and differ only in the state
 * test, messages and log codes. With no sdkLicense set, they validate a fresh LicenseCheck, build
 * an error text with the key and computer id, log it, and then either throw or report depending on
 * verifyTrust. With sdkLicense set, they hand the check to LicenseCheckProxy. Small helpers test
 * flag subsets and date bounds and pick the web service URL.
 */
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Security.Cryptography;
using System.Management;
using System.Windows.Forms;
using QLM.Internal;
using System.Net.Http;
using System.Net.Http.Headers;

#pragma warning disable 1591

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Throws only when a check is required and a freshly created LicenseCheck fails
        /// validation. The exception text is whatever LicenseValidator.Validate wrote into
        /// errorMsg, which starts as an empty string.
        /// </summary>
        private void ThrowIfUnlicensed()
        {
            if (!LicenseGuard.IsCheckRequired(this))
                return;

            string errorMsg = String.Empty;
            LicenseCheck lc = LicenseCheckFactory.Create();

            if (!LicenseValidator.Validate(lc, ref errorMsg))
            {
                throw LicenseExceptionFactory.Create(errorMsg);
            }
        }

        /// <summary>
        /// The message written by LicenseStatusProxy.Check is dropped once the call returns.
        /// </summary>
        internal void ApplyLicenseKey(string registrationKey)
        {
            string errorMsg = null;
            LicenseStatusProxy.Check(this, registrationKey, true, ref errorMsg);
        }

        /// <summary>
        /// Returns false when validation or the state test fails and verifyTrust is false; with
        /// verifyTrust true, the same failures throw instead. This parameter hides the verifyTrust
        /// field that ValidateFile reads.
        /// </summary>
        internal bool CheckLicenseStatus(string registrationKey, bool verifyTrust, out string errorMsg)
        {
            var isValid = true;

            errorMsg = String.Empty;

            // When no check is required, the method returns true with an empty errorMsg.
            if (LicenseGuard.IsCheckRequired(this))
            {
                LicenseCheck lc = LicenseCheckFactory.Create();

                // Without an SDK licence the key is checked locally; with one, the SDK branch
                // below decides.
                if (StringChecks.IsNullOrEmpty(sdkLicense))
                {
                    if (LicenseValidator.Validate(lc, ref errorMsg))
                    {
                        // Passing validation is not enough: the LicenseCheck must also pass
                        // LicenseStatusChecks.IsValid. On failure the validator's message is kept
                        // and the key and computer id are appended.
                        isValid = LicenseStatusChecks.IsValid(lc);

                        if (!isValid)
                        {
                            errorMsg = Holder242.Concat(errorMsg, ErrorFormatter.Format(StringTable.Lookup(442769), LicenseKeyReader.GetKey(lc), ComputerIdProvider3.GetComputerId()));
                            StaticHolder118.Log(1, 440, StringTable.Lookup(442815), errorMsg);

                            // Throwing and reporting are alternatives, so a caller that asks for
                            // verification gets an exception and no report is made.
                            if (verifyTrust == true)
                                throw LicenseExceptionFactory.Create(errorMsg);

                            ErrorMessageBuilder2.Report(this, errorMsg, null, registrationKey);
                        }
                        else
                        {
                            StaticHolder118.Log(4, 445, StringTable.Lookup(442815), StringTable.Lookup(442375));
                        }
                    }
                    else
                    {
                        // The message depends on whether a key could be read. With no key, a fixed
                        // message replaces the validator text; otherwise the validator text is
                        // folded in with the key and computer id.
                        if (StringChecks.IsNullOrEmpty(LicenseKeyReader.GetKey(lc)))
                        {
                            errorMsg = MessageFormatter.Format(StringTable.Lookup(442393));
                        }
                        else
                        {
                            errorMsg = StringFormatter.Format(StringTable.Lookup(443262), LicenseKeyReader.GetKey(lc), ComputerIdProvider3.GetComputerId(), errorMsg);
                        }

                        StaticHolder118.Log(1, 450, StringTable.Lookup(442815), errorMsg);
                        isValid = false;

                        if (verifyTrust == true)
                            throw LicenseExceptionFactory.Create(errorMsg);

                        ErrorMessageBuilder2.Report(this, errorMsg, null, registrationKey);
                    }
                }
                else
                {
                    // isValid is not changed on this branch, so the method returns true unless the
                    // call throws. Any message the proxy writes still goes back through errorMsg.
                    LicenseCheckProxy.Validate(this, lc, ref errorMsg);
                }
            }

            return isValid;
        }

        /// <summary>
        /// A successful SdkActivation.Activate, or the bIsVirtualDirExist flag it sets, leads on to
        /// ActivationStatus.IsActivated. If neither holds, or the status is false, the method logs
        /// and throws.
        /// </summary>
        private void ValidateLicenseCheck(LicenseCheck lc, ref string errorMsg)
        {
            bool isValid = false;
            bool bIsVirtualDirExist = false;

            bool activated = SdkActivation.Activate(lc, sdkLicense, ref bIsVirtualDirExist, ref errorMsg);
            if (activated | bIsVirtualDirExist)
            {
                isValid = ActivationStatus.IsActivated(lc);
            }

            if (isValid == false)
            {
                // Two messages are built: strError names sdkLicense and goes only to the log,
                // while userError omits it and becomes the exception text. Any activation errorMsg
                // is appended to both.
                string strError = MessageFormatter2.Format(StringTable.Lookup(443040), sdkLicense);
                string userError = MessageFormatter.Format(StringTable.Lookup(443775));

                if (!StringChecks.IsNullOrEmpty(errorMsg))
                {
                    userError = Holder242.Concat(userError, errorMsg);
                    strError = Holder242.Concat(strError, errorMsg);
                }

                StaticHolder118.Log(1, 165, StringTable.Lookup(443650), strError);
                throw LicenseExceptionFactory.Create(userError);
            }
        }

        internal void RegisterLicenseKey(string registrationKey)
        {
            string errorMsg = null;
            LicenseRefreshProxy.Check(this, registrationKey, true, ref errorMsg);
        }

        /// <summary>
        /// Follows CheckLicenseStatus step for step, but tests LicenseRefreshChecks.IsValid and
        /// uses the refresh messages and log codes, so a change to one method's branches usually
        /// belongs in both.
        /// </summary>
        internal bool CheckLicenseRefresh(string registrationKey, bool verifyTrust, out string errorMsg)
        {
            var isValid = true;

            errorMsg = String.Empty;

            if (LicenseGuard.IsCheckRequired(this))
            {
                LicenseCheck lc = LicenseCheckFactory.Create();

                if (StringChecks.IsNullOrEmpty(sdkLicense))
                {
                    if (LicenseValidator.Validate(lc, ref errorMsg))
                    {
                        isValid = LicenseRefreshChecks.IsValid(lc);

                        if (!isValid)
                        {
                            errorMsg = Holder242.Concat(errorMsg, ErrorFormatter.Format(StringTable.Lookup(443859), LicenseKeyReader.GetKey(lc), ComputerIdProvider3.GetComputerId()));
                            StaticHolder118.Log(1, 505, StringTable.Lookup(443468), errorMsg);

                            if (verifyTrust == true)
                                throw LicenseExceptionFactory.Create(errorMsg);

                            ErrorMessageBuilder2.Report(this, errorMsg, null, registrationKey);
                        }
                        else
                        {
                            StaticHolder118.Log(4, 510, StringTable.Lookup(443468), StringTable.Lookup(443486));
                        }
                    }
                    else
                    {
                        if (StringChecks.IsNullOrEmpty(LicenseKeyReader.GetKey(lc)))
                        {
                            errorMsg = MessageFormatter.Format(StringTable.Lookup(443449));
                        }
                        else
                        {
                            errorMsg = StringFormatter.Format(StringTable.Lookup(443538), LicenseKeyReader.GetKey(lc), ComputerIdProvider3.GetComputerId(), errorMsg);
                        }

                        StaticHolder118.Log(1, 515, StringTable.Lookup(443468), errorMsg);
                        isValid = false;

                        if (verifyTrust == true)
                            throw LicenseExceptionFactory.Create(errorMsg);

                        ErrorMessageBuilder2.Report(this, errorMsg, null, registrationKey);
                    }
                }
                else
                {
                    LicenseCheckProxy.Validate(this, lc, ref errorMsg);
                }
            }

            return isValid;
        }

        public bool ValidateIntegrity(ref string errorMsg)
        {
            bool valid = false;

            // The result and errorMsg come straight from IntegrityValidator.Validate.
            valid = IntegrityValidator.Validate(this, ref errorMsg);

            return valid;
        }

        /// <summary>
        /// Returns true without checking the file when the verifyTrust field is off or the platform
        /// is not supported. Both tests run, because &amp; does not short-circuit.
        /// </summary>
        public bool ValidateFile(ref string errorMsg)
        {
            bool bResult = false;

            bool supported = PlatformCheck.IsSupported(ComputerIdProvider.GetCurrent());

            if (verifyTrust & supported)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // An assembly that is null or has an empty Location, as with one loaded from a
                // byte array, has no file on disk to check and is accepted.
                if (!AssemblyComparer.AreNotEqual(assembly, null) || StringChecks.IsNullOrEmpty(AssemblyInfoReader.GetLocation(assembly)))
                {
                    StaticHolder118.Log(4, 650, StringTable.Lookup(443942), MessageFormatter.Format(StringTable.Lookup(441526)));
                    bResult = true;
                }
                else
                {
                    StaticHolder118.Log(4, 655, StringTable.Lookup(443942), MessageFormatter2.Format(StringTable.Lookup(441547), AssemblyInfoReader.GetLocation(assembly)));
                    // Only here does the result depend on the file: FileTrustValidator gets the
                    // assembly path and the verifyTrust field, and may fill errorMsg.
                    bResult = FileTrustValidator.Validate(AssemblyInfoReader.GetLocation(assembly), verifyTrust, ref errorMsg);
                }
            }
            else
            {
                StaticHolder118.Log(4, 645, StringTable.Lookup(443942), MessageFormatter.Format(StringTable.Lookup(442225)));
                bResult = true;
            }

            return bResult;
        }

        public uint ValidateFile(string file, string password)
        {
            if (!AdminCheck.IsAdministrator())
                return 0;

            uint ret = 0;

            return ret;
        }

        /// <summary>
        /// True when either bit set lies wholly inside the other. For example, 0b0101 and 0b0100
        /// give 0b0100, which equals dwFlag, so the result is true. For 0b0110 and 0b0011 the AND
        /// is 0b0010, which matches neither, so the result is false. A zero argument always gives
        /// true.
        /// </summary>
        internal static bool IsFlagSubset(int iFlags, int dwFlag)
        {
            bool bResult = false;

            if ((iFlags & dwFlag) == iFlags || (iFlags & dwFlag) == dwFlag)
            {
                return true;
            }

            return bResult;
        }

        private bool IsDateInRange(DateTime value)
        {
            bool ret = false;

            // DateTime.MinValue is taken as an unset date and always counts as in range; any other
            // value is judged by LicenceExpiryComparer.Compare against dtMin.
            if (value == DateTime.MinValue || LicenceExpiryComparer.Compare(value, dtMin))
                ret = true;

            return ret;
        }

        protected string GetWebServiceUrl(string webServiceUrl)
        {
            // The configured URL is read first and replaced by webServiceUrl when that is
            // non-empty, so passing null or an empty string keeps the configured one.
            string strResult = ConnectionSettingsReader.GetWebServiceUrl(this);
            if (!StringChecks.IsNullOrEmpty(webServiceUrl))
            {
                strResult = webServiceUrl;
            }
            // With simulateNoConnectivity set, the method throws instead of returning, whichever
            // URL was chosen.
            if (simulateNoConnectivity)
                throw NullArgumentFactory.Create(StringTable.Lookup(442127));
            return strResult;
        }
    }
}
