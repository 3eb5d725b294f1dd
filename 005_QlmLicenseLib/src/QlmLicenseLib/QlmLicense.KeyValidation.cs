/*
 * Decides whether this component is licensed, reports the outcome, and checks the integrity of the
 * running assembly. ValidateLicenseKey and CheckLicenseKey share one flow: when a check is
 * required they get a LicenseCheck, and if sdkLicense is empty they open the license reader, judge
 * the result, log it, and then either throw or pass the message to ErrorMessageBuilder.Report,
 * depending on showErrorMessage. A non-empty sdkLicense sends both methods to
 * LicenseErrorHandler.Handle instead. ApplyLicenseCheck throws when verification or expiry fails.
 * ValidateFile decides whether the executing assembly's file is verified, and otherwise reports
 * success.
 */
using System;
using System.Reflection;
using QLM.Internal;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns without doing anything when no check is required; otherwise the text that
        /// LicenseReader.Open writes into message becomes the exception text if opening fails.
        /// </summary>
        private void CheckLicense()
        {
            if (LicenseStatus.IsCheckRequired(this))
            {
                string message = string.Empty;

                LicenseCheck l = LicenseCheckFactory.GetInstance();

                if (!LicenseReader.Open(l, ref message))
                {
                    throw LicenseExceptionFactory.Create(message);
                }
            }
        }

        internal void ApplyLicenseKey(string fileName)
        {
            // The applier's error text stays local and is not returned to the caller.
            string errorMessage = null;
            LicenseKeyApplier.Apply(this, fileName, true, ref errorMessage);
        }

        /// <summary>
        /// Returns true when no check is required, when the license evaluates as valid, or on the
        /// sdkLicense branch unless the handler throws. With showErrorMessage set, a failure throws
        /// instead of returning false.
        /// </summary>
        internal bool ValidateLicenseKey(string fileName, bool showErrorMessage, out string errorMessage)
        {
            bool isLicensed = true;
            errorMessage = string.Empty;

            if (LicenseStatus.IsCheckRequired(this))
            {
                LicenseCheck l = LicenseCheckFactory.GetInstance();

                if (VersionStringChecker.IsNullOrEmpty(sdkLicense))
                {
                    if (LicenseReader.Open(l, ref errorMessage))
                    {
                        isLicensed = LicenseCheckResult2.Evaluate(l);

                        if (!isLicensed)
                        {
                            // Appends license info and machine id to whatever text Open left in
                            // errorMessage, so the reader's own message is kept at the front.
                            errorMessage = StringConcatenator.Concat(errorMessage, MessageFormatterEx.Format(StringResourceLookup.GetString(126062), LicenseInfoProvider.GetInfo(l), MachineIdProvider.GetMachineId()));
                            DiagnosticLogger.Log(1, 440, StringResourceLookup.GetString(126048), errorMessage);

                            if (showErrorMessage)
                                throw LicenseExceptionFactory.Create(errorMessage);

                            // Reached only when showErrorMessage is false; the method then returns
                            // false after reporting.
                            ErrorMessageBuilder.Report(this, errorMessage, null, fileName);
                        }
                        else
                        {
                            DiagnosticLogger.Log(4, 445, StringResourceLookup.GetString(126048), StringResourceLookup.GetString(126936));
                        }
                    }
                    else
                    {
                        // Empty license info gives a fixed message that replaces the reader's
                        // error. Otherwise the info, the machine id and the reader's error are all
                        // passed as format arguments.
                        if (VersionStringChecker.IsNullOrEmpty(LicenseInfoProvider.GetInfo(l)))
                            errorMessage = MessageFormatter4.Format(StringResourceLookup.GetString(126966));
                        else
                            errorMessage = ArgFormatter.Format(StringResourceLookup.GetString(126739), LicenseInfoProvider.GetInfo(l), MachineIdProvider.GetMachineId(), errorMessage);

                        DiagnosticLogger.Log(1, 450, StringResourceLookup.GetString(126048), errorMessage);

                        isLicensed = false;
                        if (showErrorMessage)
                            throw LicenseExceptionFactory.Create(errorMessage);

                        ErrorMessageBuilder.Report(this, errorMessage, null, fileName);
                    }
                }
                else
                {
                    // isLicensed is not changed here, so the return value stays true unless the
                    // handler throws.
                    LicenseErrorHandler.Handle(this, l, ref errorMessage);
                }
            }

            return isLicensed;
        }

        /// <summary>
        /// Returns silently on success and throws on any failure. Expiry is checked only when
        /// Verify returns true or sets sdkFlag; if neither happens, isValid stays false and the
        /// method throws.
        /// </summary>
        void ApplyLicenseCheck(LicenseCheck l, ref string errorMessage)
        {
            bool isValid = false;
            bool sdkFlag = false;

            bool isLicensed = LicenseVerifier.Verify(l, sdkLicense, ref sdkFlag, ref errorMessage);
            if (isLicensed | sdkFlag)
            {
                isValid = LicenseExpiryChecker.Check(l);
            }

            if (!isValid)
            {
                string logMessage = MessageFormatter.Format(StringResourceLookup.GetString(126601), sdkLicense);
                string exceptionMessage = MessageFormatter4.Format(StringResourceLookup.GetString(126552));

                // The reason from Verify is added to both the log text and the exception text, but
                // only when Verify supplied one.
                if (!VersionStringChecker.IsNullOrEmpty(errorMessage))
                {
                    exceptionMessage = StringConcatenator.Concat(exceptionMessage, errorMessage);
                    logMessage = StringConcatenator.Concat(logMessage, errorMessage);
                }

                DiagnosticLogger.Log(1, 165, StringResourceLookup.GetString(126503), logMessage);
                throw LicenseExceptionFactory.Create(exceptionMessage);
            }
        }

        internal void RemoveLicenseKey(string fileName)
        {
            // As with ApplyLicenseKey, the remover's error text is not passed back.
            string errorMessage = null;
            LicenseKeyRemover.Remove(this, fileName, true, ref errorMessage);
        }

        /// <summary>
        /// Same flow as ValidateLicenseKey, but it decides with LicenseTrialChecker.Check and uses
        /// its own resource ids and log codes.
        /// </summary>
        internal bool CheckLicenseKey(string fileName, bool showErrorMessage, out string errorMessage)
        {
            bool isLicensed = true;
            errorMessage = string.Empty;

            if (LicenseStatus.IsCheckRequired(this))
            {
                LicenseCheck l = LicenseCheckFactory.GetInstance();

                if (VersionStringChecker.IsNullOrEmpty(sdkLicense))
                {
                    if (LicenseReader.Open(l, ref errorMessage))
                    {
                        // Unlike ValidateLicenseKey, the result here comes from the trial check
                        // rather than LicenseCheckResult2.Evaluate.
                        isLicensed = LicenseTrialChecker.Check(l);

                        if (!isLicensed)
                        {
                            errorMessage = StringConcatenator.Concat(errorMessage, MessageFormatterEx.Format(StringResourceLookup.GetString(125379), LicenseInfoProvider.GetInfo(l), MachineIdProvider.GetMachineId()));
                            DiagnosticLogger.Log(1, 505, StringResourceLookup.GetString(126517), errorMessage);

                            if (showErrorMessage)
                                throw LicenseExceptionFactory.Create(errorMessage);

                            ErrorMessageBuilder.Report(this, errorMessage, null, fileName);
                        }
                        else
                        {
                            DiagnosticLogger.Log(4, 510, StringResourceLookup.GetString(126517), StringResourceLookup.GetString(125355));
                        }
                    }
                    else
                    {
                        if (VersionStringChecker.IsNullOrEmpty(LicenseInfoProvider.GetInfo(l)))
                            errorMessage = MessageFormatter4.Format(StringResourceLookup.GetString(125262));
                        else
                            errorMessage = ArgFormatter.Format(StringResourceLookup.GetString(125159), LicenseInfoProvider.GetInfo(l), MachineIdProvider.GetMachineId(), errorMessage);

                        DiagnosticLogger.Log(1, 515, StringResourceLookup.GetString(126517), errorMessage);

                        isLicensed = false;
                        if (showErrorMessage)
                            throw LicenseExceptionFactory.Create(errorMessage);

                        ErrorMessageBuilder.Report(this, errorMessage, null, fileName);
                    }
                }
                else
                {
                    LicenseErrorHandler.Handle(this, l, ref errorMessage);
                }
            }

            return isLicensed;
        }
        #region Integrity Checks
        /// <summary>
        /// Validate integrity of QLM Components
        /// </summary>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            // Delegates entirely to IntegrityChecker.Verify, which may fill errorMsg.
            var ret = IntegrityChecker.Verify(this, ref errorMsg);
            return ret;
        }
        public bool ValidateFile(ref string errorMsg)
        {
            var ret = false;

            // The non-short-circuit & always runs HashComputer.Compute, even when the verifyTrust
            // field is false. Verification goes ahead only when both are true.
            var verifyTrust = this.verifyTrust & HashComputer.Compute(AssemblyFinder.Find());

            if (verifyTrust)
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                // The file is verified only when the attribute check passes and the assembly has a
                // non-empty location; an assembly loaded from memory reports an empty Location.
                if (AssemblyChecker.HasAttribute(executingAssembly, null) && !VersionStringChecker.IsNullOrEmpty(AssemblyLocationGetter.GetLocation(executingAssembly)))
                {
                    DiagnosticLogger.Log(4, 655, StringResourceLookup.GetString(125019), MessageFormatter.Format(StringResourceLookup.GetString(125033), AssemblyLocationGetter.GetLocation(executingAssembly)));
                    ret = FileVerifier.Verify(AssemblyLocationGetter.GetLocation(executingAssembly), this.verifyTrust, ref errorMsg);
                    return ret;
                }

                DiagnosticLogger.Log(4, 650, StringResourceLookup.GetString(125019), MessageFormatter4.Format(StringResourceLookup.GetString(124940)));
            }
            else
            {
                DiagnosticLogger.Log(4, 645, StringResourceLookup.GetString(125019), MessageFormatter4.Format(StringResourceLookup.GetString(125907)));
            }

            // Both skip paths fall through to true, so this method returns false only when
            // FileVerifier.Verify does.
            ret = true;
            return ret;
        }

        public UInt32 ValidateFile(string file, string password)
        {
            ElevationCheck.IsElevated();
            return 0;
        }
        #endregion
        internal static bool FlagsMatch(int bitmask, int bitsWanted)
        {
            // True when either value's bits are a subset of the other's. For example, bitmask
            // 0b0110 with bitsWanted 0b0010 gives 0b0010, which equals bitsWanted, so the result
            // is true. Bitmask 0b0101 with bitsWanted 0b0110 gives 0b0100, which matches neither,
            // so the result is false. A bitmask of 0 always matches.
            var ret = ((bitmask & bitsWanted) == bitmask || (bitmask & bitsWanted) == bitsWanted);
            return ret;
        }

        bool IsDateValid(DateTime dt)
        {
            // DateTime.MinValue is accepted outright as an unset date; any other value is judged
            // against dtMin by DateRangeChecker.
            var ret = DateEqualityChecker.Matches(dt, DateTime.MinValue) || DateRangeChecker.Check(dt, dtMin);
            return ret;
        }

        protected string GetWebServiceUrl(string webServiceUrl)
        {
            string ret;

            // The resolver always runs, but a non-empty argument overrides its result.
            ret = WebServiceResolver.Resolve(this);
            if (!VersionStringChecker.IsNullOrEmpty(webServiceUrl))
                ret = webServiceUrl;
            // Checked after the URL is chosen, so simulated no-connectivity throws whether or not
            // an override was given.
            if (simulateNoConnectivity)
                throw ExceptionFactory4.Create(StringResourceLookup.GetString(125951));
            return ret;
        }
    }
}
