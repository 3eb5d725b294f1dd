/*
 * Checks licenses, evaluation keys, the running assembly's signature and the web service address,
 * mostly on the legacy path. When IsLegacy() is true, the license and evaluation checks build a
 * fresh LicenseCheck and branch on whether sdkLicense is set. Without one they verify the license
 * and test for a developer or evaluation license. A failure is logged, then thrown or handed to
 * WebExceptionHandler. With an sdkLicense, ThrowOnLicenseMismatch decides instead. When IsLegacy()
 * is false, each check returns success with an empty error.
 */
using QLM.CORE;
using QLM.Internal;
using System;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region legacy

        /// <summary>
        /// Only the legacy path is checked. The exception message is the error text produced by the
        /// verification call.
        /// </summary>
        private void VerifyLicenseOrThrow()
        {
            if (IsLegacy())
            {
                string err;
                LicenseCheck licenseCheck = LicenseCheckFactory.Create();
                if (!LicenCheckVerifyLicenseX(licenseCheck, out err))
                {
                    throw new Exception(err);
                }
            }
        }

        /// <summary>
        /// Passes shouldThrow as true, so a failed check surfaces as an exception and the returned
        /// flag can be ignored.
        /// </summary>
        internal void ApplyLicenseKey(string webServiceUrl)
        {
            string err;
            TryValidateLicense(webServiceUrl, true, out err);
        }

        /// <summary>
        /// Returns true when IsLegacy() is false, and also after a successful sdkLicense check.
        /// Returns false only when shouldThrow is false and the check failed, with err holding the
        /// logged message.
        /// </summary>
        internal bool TryValidateLicense(string webServiceUrl, bool shouldThrow, out string err)
        {
            bool passed = true;
            err = String.Empty;
            if (IsLegacy())
            {
                LicenseCheck licenseCheck = LicenseCheckFactory.Create();
                if (String.IsNullOrEmpty(sdkLicense))
                {
                    if (LicenCheckVerifyLicenseX(licenseCheck, out err))
                    {
                        // Verification alone is not enough: the license must also be a developer
                        // license, or the call fails.
                        passed = LicenseCheckHasDeveloperLicense(licenseCheck);
                        if (!passed)
                        {
                            // Appends the formatted detail, built from the license used and the
                            // application data path, to whatever error text verification produced.
                            err = String.Concat(err, String.Format(ResourceStringLookup.GetString(76558), licenseCheck.LicenceUsed, ApplicationDataPathProvider.GetPath()));
                            ErrorReporter.LogAuditNoException(QlmLogType.Verbose, 440, ResourceStringLookup.GetString(76664), err);
                            if (shouldThrow)
                            {
                                throw new Exception(err);
                            }

                            // Without throwing, the failure goes to WebExceptionHandler along with
                            // the caller's URL, and false is returned.
                            WebExceptionHandler.Handle(this, err, null, webServiceUrl);
                        }
                        else
                        {
                            ErrorReporter.LogAuditNoException(QlmLogType.Important, 445, ResourceStringLookup.GetString(76664), ResourceStringLookup.GetString(76000));
                        }
                    }
                    else
                    {
                        // The message depends on whether a license value was recorded: there is
                        // one generic text when none was, otherwise a text naming the license, the
                        // data path and the verifier's error.
                        if (String.IsNullOrEmpty(licenseCheck.LicenceUsed))
                        {
                            err = String.Format(ResourceStringLookup.GetString(75910));
                        }
                        else
                        {
                            err = String.Format(ResourceStringLookup.GetString(75819), licenseCheck.LicenceUsed, ApplicationDataPathProvider.GetPath(), err);
                        }

                        ErrorReporter.LogAuditNoException(QlmLogType.Verbose, 450, ResourceStringLookup.GetString(76664), err);
                        passed = false;
                        if (shouldThrow)
                        {
                            throw new Exception(err);
                        }

                        WebExceptionHandler.Handle(this, err, null, webServiceUrl);
                    }
                }
                else
                {
                    // Passing here leaves passed true. Failure throws whatever shouldThrow is.
                    ThrowOnLicenseMismatch(licenseCheck, ref err);
                }
            }

            return passed;
        }

        /// <summary>
        /// Either a true verification result or the accepted flag lets the license reach the
        /// validity test. Any other outcome throws, so the method returns normally only for a valid
        /// license.
        /// </summary>
        private void ThrowOnLicenseMismatch(LicenseCheck pLicenseCheck, ref string err)
        {
            var isValid = false;
            var accepted = false;
            var verified = LicenseCheckVerifySdkLicense(pLicenseCheck, sdkLicense, ref accepted, ref err);
            // Both results are already computed, so the non-short-circuit OR only combines them.
            if (verified | accepted)
            {
                isValid = LicenseCheckIsValid(pLicenseCheck);
            }

            if (!isValid)
            {
                // The log text carries the key itself only when it is empty, and four asterisks
                // otherwise.
                var logMessage = String.Format(ResourceStringLookup.GetString(76177), String.IsNullOrEmpty(sdkLicense) ? sdkLicense : "****");
                var errorMessage = String.Format(ResourceStringLookup.GetString(76128));
                // Error text from the SDK verification is appended to both the log and the thrown
                // message.
                if (!String.IsNullOrEmpty(err))
                {
                    errorMessage = String.Concat(errorMessage, err);
                    logMessage = String.Concat(logMessage, err);
                }

                ErrorReporter.LogAuditNoException(QlmLogType.Verbose, 165, ResourceStringLookup.GetString(76087), logMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Throwing counterpart of TryValidateEvaluation. The result flag is discarded.
        /// </summary>
        internal void ApplyEvaluationKey(string webServiceUrl)
        {
            string error;
            TryValidateEvaluation(webServiceUrl, true, out error);
        }

        /// <summary>
        /// Mirrors TryValidateLicense, except that a verified license must be an evaluation
        /// license. It logs under its own codes and message texts.
        /// </summary>
        internal bool TryValidateEvaluation(string webServiceUrl, bool shouldThrow, out string err)
        {
            var isValid = true;
            err = String.Empty;
            var isLegacy = IsLegacy();
            if (isLegacy)
            {
                var pLicenseCheck = LicenseCheckFactory.Create();
                var isSdkLicense = !String.IsNullOrEmpty(sdkLicense);
                if (!isSdkLicense)
                {
                    if (LicenCheckVerifyLicenseX(pLicenseCheck, out err))
                    {
                        isValid = LicenseCheckHasEvaluationLicense(pLicenseCheck);
                        if (!isValid)
                        {
                            err = String.Concat(err, String.Format(ResourceStringLookup.GetString(75461), pLicenseCheck.LicenceUsed, ApplicationDataPathProvider.GetPath()));
                            ErrorReporter.LogAuditNoException(QlmLogType.Verbose, 505, ResourceStringLookup.GetString(75453), err);
                            if (shouldThrow)
                            {
                                throw new Exception(err);
                            }

                            WebExceptionHandler.Handle(this, err, null, webServiceUrl);
                        }
                        else
                        {
                            ErrorReporter.LogAuditNoException(QlmLogType.Important, 510, ResourceStringLookup.GetString(75453), ResourceStringLookup.GetString(75443));
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(pLicenseCheck.LicenceUsed))
                        {
                            err = String.Format(ResourceStringLookup.GetString(75374));
                        }
                        else
                        {
                            err = String.Format(ResourceStringLookup.GetString(75767), pLicenseCheck.LicenceUsed, ApplicationDataPathProvider.GetPath(), err);
                        }

                        ErrorReporter.LogAuditNoException(QlmLogType.Verbose, 515, ResourceStringLookup.GetString(75453), err);
                        isValid = false;
                        if (shouldThrow)
                        {
                            throw new Exception(err);
                        }

                        WebExceptionHandler.Handle(this, err, null, webServiceUrl);
                    }
                }
                else
                {
                    // The same SDK check is shared with the license path. It does not consider
                    // evaluation status.
                    ThrowOnLicenseMismatch(pLicenseCheck, ref err);
                }
            }

            return isValid;
        }

        /// <summary>
        /// True when either mask's bits are all contained in the other. For example, nAll 0b0110
        /// and nGiven 0b0010 give 0b0010, which equals nGiven, so the result is true. With 0b0100
        /// and 0b0010 the AND is 0, so it is false. A zero on either side always yields true.
        /// </summary>
        internal static bool HasAllFlags(int nAll, int nGiven)
        {
            var retval = false;
            if ((nAll & nGiven) == nAll || (nAll & nGiven) == nGiven)
            {
                retval = true;
            }

            return retval;
        }

        #region IsDateValid

        /// <summary>
        /// Returns true for the DateTime.MinValue default, or for any time that IsBeforeDate
        /// reports as earlier than dtMin. Every other time returns false.
        /// </summary>
        private bool IsDateValid(DateTime prospectiveLocalTime)
        {
            if (prospectiveLocalTime == DateTime.MinValue || prospectiveLocalTime.IsBeforeDate(dtMin))
            {
                return true;
            }

            return false;
        }

        #endregion IsDateValid

        #region ValidateFile

        /// <summary>
        /// Delegates directly to ValidateIntegrityAndReset. The error text comes back through the
        /// same ref parameter.
        /// </summary>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            return ValidateIntegrityAndReset(ref errorMsg);
        }

        /// <summary>
        /// Validates that this dll or exe has been signed when trust verification is enabled.
        /// </summary>
        /// <returns>Returns a bool</returns>
        public bool ValidateFile(ref string errorMsg)
        {
            var b = false;
            var isSigned = DirectoryChecker2.Check(ComputerIdProvider.GetId());
            // The signature check runs only when verifyTrust is on and the DirectoryChecker2
            // result for the computer id is true. Otherwise it logs and returns true, leaving
            // errorMsg untouched.
            var bFin = verifyTrust && isSigned;
            if (bFin)
            {
                // If the executing assembly has no file location, the check is skipped and the
                // method returns true.
                var qlmSig = Assembly.GetExecutingAssembly();
                if (qlmSig != null && !String.IsNullOrEmpty(qlmSig.Location))
                {
                    var location = qlmSig.Location;
                    ErrorReporter.LogAuditNoException(QlmLogType.Important, 655, ResourceStringLookup.GetString(75619), String.Format(ResourceStringLookup.GetString(75633), location));
                    // GetIsSigned decides the result and sets errorMsg.
                    b = GetIsSigned(location, verifyTrust, out errorMsg);
                }
                else
                {
                    ErrorReporter.LogAuditNoException(QlmLogType.Important, 650, ResourceStringLookup.GetString(75619), String.Format(ResourceStringLookup.GetString(75564)));
                    b = true;
                }
            }
            else
            {
                ErrorReporter.LogAuditNoException(QlmLogType.Important, 645, ResourceStringLookup.GetString(75619), String.Format(ResourceStringLookup.GetString(74987)));
                b = true;
            }

            return b;
        }

        public uint ValidateFile(string file, string password)
        {
            var b = 0u;
            return b;
        }

        #endregion ValidateFile

        /// <summary>
        /// A non-empty argument overrides the default URL. The default is still computed first.
        /// </summary>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            var url = DefaultUrlProvider.GetDefaultUrl(this);
            if (!String.IsNullOrEmpty(webServiceUrl))
            {
                url = webServiceUrl;
            }

            // The simulated no-connectivity flag fails every call with the error from
            // ErrorFactory2, whatever URL was resolved.
            if (simulateNoConnectivity)
            {
                throw ErrorFactory2.Create(ResourceStringLookup.GetString(74911));
            }

            return url;
        }

        #endregion Legacy
    }
}
