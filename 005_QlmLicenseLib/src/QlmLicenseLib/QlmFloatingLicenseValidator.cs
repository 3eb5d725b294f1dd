using System;
using System.Security.Cryptography;
using System.Management;

namespace QlmLicenseLib
{
    /// <summary>
    /// Encapsulates logic for validating license during startup as well as subsequent periods as needed by floating license client.
    /// </summary>
    public class QlmFloatingLicenseValidator
    {
        private QlmLicense licenseKey = null;
        private String computerKey, computerID;
        private bool eval = false;
        private bool evalExpired = false;
        private int evalDays = -1;
        private VersionHandling versionHandling = VersionHandling.Standard;
        private int versionMajor = -1;
        private int versionMinor = -1;

        /// <summary>
        /// Creates license validator, using the specified Qlm License.
        /// </summary>
        /// <param name="license">QLM License.</param>
        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            licenseKey = license;
        }

        /// <summary>
        /// Creates license validator, using the specified Qlm License.
        /// </summary>
        /// <param name="license">QLM License.</param>
        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            licenseKey = license;
            // The application version stays at -1 here, so only AllowAnyVersion or Standard is
            // possible from this constructor.
            versionHandling = (allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard);
        }

        /// <summary>
        /// Creates license validator, using the specified Qlm License.
        /// </summary>
        /// <param name="license">QLM License.</param>
        /// <param name="versionHandling">Method for determining product vs application versions.</param>
        /// <param name="majorVersion">Specifies application major version.</param>
        /// <param name="minorVersion">Specifies application minorversion.</param>
        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            licenseKey = license;
            this.versionMajor = majorVersion;
            this.versionMinor = minorVersion;
            this.versionHandling = versionHandling;
        }

        /// <summary>
        /// Validates the license upon startup using the activation key and computer key stored for this application.
        /// </summary>
        /// <param name="computerID">Computer Identifier.</param>
        /// <param name="needsActivation">Indicates if computer activation key needs to get requested from the local server.</param>
        /// <param name="returnMsg">Error message.</param>
        /// <returns>Boolean indicating success (true) or failure (false).</returns>
        public bool ValidateLicenseAtStartup(String computerID, ref bool needsActivation, ref String returnMsg)
        {
            String _activationKeyConfig = String.Empty;
            String _computerKeyConfig = String.Empty;

            // Both outputs are reset before reading, so a failed lookup never leaves values from
            // the caller.
            returnMsg = String.Empty;
            needsActivation = false;

            // Values that are missing or fail StringChecks.lny leave the previously cached keys in
            // place. A later call can therefore reuse keys from an earlier read.
            CredentialsTryGetter.qqj(licenseKey, ref _activationKeyConfig, ref _computerKeyConfig);
            if (!StringChecks.lny(_activationKeyConfig))
            {
                // The activation key read from storage is cached in the computerKey field, which
                // the ActivationKey property returns.
                this.computerKey = _activationKeyConfig;
            }
            if (!StringChecks.lny(_computerKeyConfig))
            {
                // The computer key read from storage is cached in the computerID field, which the
                // ComputerKey property returns.
                this.computerID = _computerKeyConfig;
            }
            // The cached activation key is passed as the activationKey argument and the cached
            // computer key as computerKey. The caller's computerID is the identifier being
            // validated.
            return ValidateLicense(this.computerKey, this.computerID, computerID, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Validates the license and computer identifier using the specified computer key, or the product activation key when no computer key is given.
        /// </summary>
        /// <param name="activationKey">Product activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="computerID">Computer identifier used for validation.</param>
        /// <param name="needsActivation">Indicates if computer activation key needs to get requested from the local server.</param>
        /// <param name="returnMsg">Error message.</param>
        /// <returns>Boolean indicating success (true) or failure (false).</returns>
        public bool ValidateLicense(String activationKey, String computerKey, String computerID, ref bool needsActivation, ref String returnMsg)
        {
            String _key = computerKey;

            int _floatCount = 0;

            bool _result = false;

            // State from any earlier call is reset first, so the evaluation properties always
            // describe this call only.
            needsActivation = false;
            this.evalExpired = false;
            // This stays -1 unless an unexpired evaluation licence is found.
            this.evalDays = -1;
            this.eval = false;

            // The computer key takes precedence, and the activation key is used only when no
            // computer key is present. If both are missing, the method returns false with
            // needsActivation false and returnMsg not reassigned here.
            if (StringChecks.lny(_key))
            {
                _key = activationKey;
                if (StringChecks.lny(_key))
                {
                    return false;
                }
            }

            // The message comes from loading the key and is returned even when the flags later
            // reject the licence.
            returnMsg = ComputerKeyLoader.qwd(licenseKey, _key, computerID);

            _floatCount = (int)LicenseStatusReader.qsp(licenseKey);

            // The checks run in a fixed order and the first matching branch decides the result.
            // Flags 8, 16, 256 and 128 reject the licence before flags 32, 4 or 2 are looked at,
            // so reordering these branches changes which licences pass.
            if (this.QlmBitFlagSet(_floatCount, 8) ||
                this.QlmBitFlagSet(_floatCount, 16) ||
                this.QlmBitFlagSet(_floatCount, 256) ||
                this.QlmBitFlagSet(_floatCount, 128)
                )
            {
                _result = false;
            }
            else if (this.QlmBitFlagSet(_floatCount, 32))
            {
                // Under flag 32, only AllowAnyVersion and a satisfied AllowOlderVersion accept the
                // licence. Standard handling always rejects it.
                if (this.versionHandling == VersionHandling.AllowAnyVersion)
                {
                    _result = true;
                }
                else if (this.versionHandling == VersionHandling.AllowOlderVersion)
                {
                    _result = false;

                    // -1 means the application version was never given, and in that case the
                    // licence is rejected. The guard also matters because the Version constructor
                    // throws on negative components.
                    if ((this.versionMajor != -1) && (this.versionMinor != -1))
                    {
                        Version _ourVersion = new Version(versionMajor, versionMinor);
                        Version _fileVersion = new Version(ckd.rbb(licenseKey), cke.rbd(licenseKey));

                        // Older or equal application versions pass. For example, application 2.1
                        // against licence 2.0 passes, and 1.9 against 2.0 fails.
                        if (_ourVersion >= _fileVersion)
                        {
                            _result = true;
                        }
                    }
                }
                else
                {
                    _result = false;
                }
            }
            else if (this.QlmBitFlagSet(_floatCount, 4))
            {
                // A licence with flag 4 is marked as an evaluation even when it has expired.
                eval = true;
                if (this.QlmBitFlagSet(_floatCount, 64))
                {
                    _result = false;
                    evalExpired = true;
                }
                else
                {
                    _result = true;
                    evalDays = LicenseVersionReader.qwz(licenseKey);
                }
            }
            else if (this.QlmBitFlagSet(_floatCount, 2))
            {
                _result = true;
            }

            if (_result)
            {
                // This runs only when the licence already passed. It can set needsActivation but
                // never changes the result, so a caller may get true together with
                // needsActivation.
                if (LicenseValidityChecker.qxh(licenseKey, LicenseIdProvider.qxf(licenseKey)))
                {
                    needsActivation = true;
                    _result = true;
                }
            }
            return _result;
        }

        /// <summary>
        /// Erases the stored keys for this application.
        /// </summary>
        public void DeleteKeys()
        {
            // This erases the stored keys but not the keys cached in this object. ActivationKey
            // and ComputerKey keep their values until the next startup validation replaces them.
            LicenseKeyEraser.qtx(licenseKey);
        }

        /// <summary>
        /// Gets the current application activation key.
        /// </summary>
        public String ActivationKey
        {
            get
            {
                // This returns the activation key cached by ValidateLicenseAtStartup.
                return this.computerKey;
            }
        }

        /// <summary>
        /// Gets the current computer key.
        /// </summary>
        public String ComputerKey
        {
            get
            {
                // This returns the computer key cached by ValidateLicenseAtStartup.
                return this.computerID;
            }
        }

        /// <summary>
        /// Indicates whether license is an evaluation license.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return this.eval;
            }
        }

        /// <summary>
        /// Indicates expired state of evaluation license. Only used if <see cref="IsEvaluation"/> is true.
        /// </summary>
        public bool EvaluationExpired
        {
            get
            {
                return this.evalExpired;
            }
        }

        /// <summary>
        /// Indicates remaining days left on evaluationlicense.
        /// </summary>
        public int EvaluationRemainingDays
        {
            get
            {
                return this.evalDays;
            }
        }

        /// <summary>
        /// Gets or Sets Qlm License.
        /// </summary>
        public QlmLicense QlmLicense
        {
            get
            {
                QlmLicense _license = licenseKey;
                return _license;
            }

            set
            {
                licenseKey = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Version Handling for this Application.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get
            {
                // AllowOlderVersion reads as false here, just as Standard does.
                return versionHandling == VersionHandling.AllowAnyVersion;
            }

            set
            {
                // Setting this property can only choose AllowAnyVersion or Standard.
                // AllowOlderVersion is reachable only through the four-argument constructor.
                versionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
            }
        }


        /// <summary>
        /// Gets or Sets the application Major Version.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return versionMajor;
            }

            set
            {
                versionMajor = value;
            }
        }

        /// <summary>
        /// Gets or Sets the application Minor Version.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return versionMinor;
            }

            set
            {
                versionMinor = value;
            }
        }
        /// <summary>
        /// Tests Bit Flag.
        /// </summary>
        /// <param name="i_BitFlag">Bit flag to test.</param>
        /// <param name="i_PartOfCheck">Amount to test for.</param>
        /// <returns>Boolean indicating if "i_PartOfCheck" maps to "i_BitFlag".</returns>
        private bool QlmBitFlagSet(int i_BitFlag, int i_PartOfCheck)
        {
            if (((i_BitFlag & i_PartOfCheck) == i_PartOfCheck) ||
                    ((i_BitFlag & i_PartOfCheck) == i_BitFlag))
            {
                return true;
            }

            return false;
        }

        #region Nested types

        public enum VersionHandling
        {
            Standard,
            AllowAnyVersion,
            AllowOlderVersion
        };

        #endregion
    }
}
