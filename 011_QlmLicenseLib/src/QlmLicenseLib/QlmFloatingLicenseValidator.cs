using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Use the floating license validator class when you expect to encounter floating licenses in the wild AND you also want to fallback to trying to determine if a site license with specific features already exists.
    /// If you're only theoretically expecting floating licenses and the customer hasn't actually purchased one, then use the QlmLicenseValidator class instead.
    /// </summary>

    public class QlmFloatingLicenseValidator
    {
        /// <summary>
        /// Enum for controlling how version validation happens when a floating license is found.
        /// </summary>
        public enum VersionHandling
        {
            /// <summary>
            /// Standard version validation: The floating license version must match the product using the QLM SDK. 
            /// </summary>
            Standard,

            /// <summary>
            /// Allow any version for the floating license: Any version of the floating license is valid, even if it doesn't match the product using the QLM SDK,
            /// even if it's older or newer.
            /// </summary>
            AllowAnyVersion,

            /// <summary>
            /// Partial version validation: the license version is compared against the supplied Major and Minor version.
            /// Both the Major and the Minor version must be supplied.
            /// </summary>
            AllowOlderVersion
        }

        private string _activationKey;
        private string _computerKey;
        private QlmLicense _qlmLicense = null;
        private bool _isEval = false;
        private bool _expired = false;
        private int _remainingDays = -1;
        private VersionHandling _versionHandling = VersionHandling.Standard;
        private int _majorVersion = -1;
        private int _minorVersion = -1;

        /// <summary>
        /// QlmFloatingLicenseValidator constructor.
        /// </summary>
        /// <param name="license">
        /// Pass an empty (new) license to this validator. When validation succeeds, this object will hold a populated license with details about the license validated.
        /// </param>
        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            this._qlmLicense = license;
        }

        /// <summary>
        /// QlmFloatingLicenseValidator constructor.
        /// </summary>
        /// <param name="license">
        /// Pass an empty (new) license to this validator. When validation succeeds, this object will hold a populated license with details about the license validated.
        /// </param>
        /// <param name="allowDifferentVersions">true to allow floating licenses to pass thrugh if the version doesn't match the product using the SDK. false otherwise.</param>
        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            this._qlmLicense = license;
            // true maps to AllowAnyVersion and false maps to Standard. This constructor can never
            // select AllowOlderVersion.
            this._versionHandling = (allowDifferentVersions == true) ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }

        /// <summary>
        /// QlmFloatingLicenseValidator constructor.
        /// </summary>
        /// <param name="license">
        /// Pass an empty (new) license to this validator. When validation succeeds, this object will hold a populated license with details about the license validated.
        /// </param>
        /// <param name="versionHandling">
        /// Determines how version validation will happen. A value of AllowAnyVersion indicates that the floating license will always pass version validation. 
        /// A value of AllowOlderVersion indicates that the license version is compared against the supplied major and minor version; both must be supplied.
        /// </param>
        /// <param name="majorVersion">Ignored unless versionHandling has been set to AllowOlderVersion.</param>
        /// <param name="minorVersion">Ignored unless versionHandling has been set to AllowOlderVersion.</param>
        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            this._qlmLicense = license;
            this._versionHandling = versionHandling;
            this._majorVersion = majorVersion;
            this._minorVersion = minorVersion;
        }

        /// <summary>
        /// Use this method to validate a stored floating license at startup.
        /// </summary>
        /// <param name="computerID">A computer ID to bind to. You can pass an empty string.</param>
        /// <param name="needsActivation">Set to true by the validation logic when the computer still needs to be activated.</param>
        /// <param name="returnMsg">Return parameter holding the message produced by the validation.</param>
        /// <returns>true if the floating license is legit and within the rules covered by the license properties. false otherwise.</returns>

        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;

            returnMsg = string.Empty;
            needsActivation = false;

            StaticHolder154.avta(this._qlmLicense, ref activationKey, ref computerKey);
            // The stored fields are only replaced when a non-blank key is read. A blank read keeps
            // the keys from an earlier call or earlier read, and those kept keys are the ones
            // validated below.
            if (!StringChecks.aelr(activationKey)) this._activationKey = activationKey;
            if (!StringChecks.aelr(computerKey)) this._computerKey = computerKey;

            return this.ValidateLicense(this._activationKey, this._computerKey, computerID, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Use this method to validate a floating license, if one exists.
        /// </summary>
        /// <param name="activationKey">An activation key for a floating license. Used when no computer key is supplied.</param>
        /// <param name="computerKey">Paired with the activation key, this is the computer key for the floating license. If blank, the activation key is validated instead. If both are blank, validation fails.</param>
        /// <param name="computerID">If your key is bound to a computer ID, you can pass it here.</param>
        /// <param name="needsActivation">Set to true by the validation logic when the computer still needs to be activated.</param>
        /// <param name="returnMsg">Return parameter holding the message produced by the validation.</param>
        /// <returns>true if the floating license is legit and within the rules covered by the license properties. false otherwise.</returns>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            bool ret = false;
            string computerKeyActual = computerKey;
            int userProps = 0;

            // The outputs and evaluation state are reset on every call, so IsEvaluation,
            // EvaluationExpired and EvaluationRemainingDays only describe the most recent
            // validation.
            needsActivation = false;
            this._isEval = false;
            this._expired = false;
            this._remainingDays = -1;

            // A blank computer key falls back to the activation key. If both are blank, validation
            // stops here: returnMsg keeps whatever the caller passed in and the license object is
            // not touched.
            if (StringChecks.aelr(computerKeyActual))
            {
                computerKeyActual = activationKey;
                if (StringChecks.aelr(computerKeyActual))
                {
                    return false;
                }
            }

            // This must run before the status flags are read on the next line, because those flags
            // describe whichever key was passed here. The caller's returnMsg is overwritten with
            // this call's result.
            returnMsg = StaticHolder206.avxa(this._qlmLicense, computerKeyActual, computerID);

            userProps = (int)StaticHolder170.avug(this._qlmLicense);
            // The order of these branches sets precedence. Any of flags 8, 16, 256 or 128 rejects
            // the license even if 32, 4 or 2 is also set. Flag 32 is checked before 4 and 2, so a
            // status of 32 | 2 is decided only by the version rules, and 4 | 2 is handled as an
            // evaluation. A status with none of these flags leaves ret false.
            if (this.bitmatch(userProps, 8) || this.bitmatch(userProps, 16) || this.bitmatch(userProps, 256) || this.bitmatch(userProps, 128))
            {
                ret = false;
            }
            else if (this.bitmatch(userProps, 32))
            {
                if (this._versionHandling == VersionHandling.AllowAnyVersion)
                {
                    ret = true;
                }
                else if (this._versionHandling == VersionHandling.AllowOlderVersion)
                {
                    // -1 is the field default, so a validator built without explicit versions
                    // always fails this branch. Setting only MajorVersion or only MinorVersion
                    // fails it as well.
                    if (this._majorVersion != -1 && this._minorVersion != -1)
                    {
                        System.Version currentVersion = Holder434.agcj(this._majorVersion, this._minorVersion);
                        System.Version licenseVersion = Holder434.agcj(StaticHolder265.awbo(this._qlmLicense), StaticHolder266.awbq(this._qlmLicense));

                        ret = Holder268.afpp(licenseVersion, currentVersion);
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    // Standard handling never accepts a license that reaches the flag 32 branch.
                    ret = false;
                }
            }
            else if (this.bitmatch(userProps, 4))
            {
                this._isEval = true;
                // Flag 64 on an evaluation marks it expired. In that case _remainingDays stays -1
                // and _isEval stays true.
                if (this.bitmatch(userProps, 64))
                {
                    ret = false;
                    this._expired = true;
                }
                else
                {
                    ret = true;
                    // The remaining day count is only filled in for an evaluation that has not
                    // expired. In every other outcome it is -1.
                    this._remainingDays = StaticHolder216.avxu(this._qlmLicense);
                }
            }
            else if (this.bitmatch(userProps, 2))
            {
                ret = true;
            }

            // The activation check only runs for a license that already passed. A pending
            // activation sets needsActivation without failing validation, so the caller gets true
            // together with needsActivation true.
            if (ret == true)
            {
                if (StaticHolder220.avyc(this._qlmLicense, StaticHolder219.avya(this._qlmLicense)))
                {
                    needsActivation = true;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Use this method to delete any stored floating license keys.
        /// </summary>
        public void DeleteKeys()
        {
            StaticHolder181.avvc(this._qlmLicense);
        }

        #region Properties
        /// <summary>
        /// The floating license activation key read by ValidateLicenseAtStartup. Always check to see that the Activation key is not empty before using this value.
        /// </summary>
        public string ActivationKey
        {
            // This is null until ValidateLicenseAtStartup reads a non-blank activation key.
            // ValidateLicense never updates it.
            get { return this._activationKey; }
        }

        /// <summary>
        /// The floating license computer key read by ValidateLicenseAtStartup. Always check to see that the Computer key is not empty before using this value.
        /// </summary>
        public string ComputerKey
        {
            get { return this._computerKey; }
        }

        /// <summary>
        /// Specifies whether or not the license is an evaluation license.
        /// </summary>
        public bool IsEvaluation
        { 
            get { return this._isEval; }
        }

        /// <summary>
        /// Specifies whether or not the evaluation license is expired.
        /// </summary>
        public bool EvaluationExpired
        {
            get { return this._expired; }
        }

        /// <summary>
        /// Specifies the remaining number of evaluation days left. Only use this in the event that the license is an evaluation license that is not expired.
        /// </summary>
        public int EvaluationRemainingDays
        { 
            // The value is -1 unless the last validation found an evaluation license that had not
            // expired.
            get { return this._remainingDays; }
        }

        /// <summary>
        /// Pass the QlmLicense object (pass an empty license object) which can hold information about the floating license set after validation has succeeded.
        /// </summary>
        public QlmLicense QlmLicense
        {
            get { return this._qlmLicense; }
            // Replacing the license here affects later validations and DeleteKeys. The state from
            // the previous validation is not cleared.
            set { this._qlmLicense = value; }
        }

        /// <summary>
        /// A convenience property which indicates if version validation should be by-passed for the floating license.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get { return (this._versionHandling == VersionHandling.AllowAnyVersion); }
            // Setting false switches to Standard even when AllowOlderVersion was active. The
            // getter returns false for both Standard and AllowOlderVersion.
            set { this._versionHandling = (value == true) ? VersionHandling.AllowAnyVersion : VersionHandling.Standard; }
        }

        /// <summary>
        /// The major version value being used for version validation when AllowOlderVersion is active.
        /// </summary>
        public int MajorVersion
        {
            get { return this._majorVersion; }
            set { this._majorVersion = value; }
        }

        /// <summary>
        /// The minor version value being used for version validation when AllowOlderVersion is active.
        /// </summary>
        public int MinorVersion
        {
            get { return this._minorVersion; }
            set { this._minorVersion = value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// For the single-bit flags used here this is true when the flag bit is set in
        /// userPropsTest, and also whenever userPropsTest is 0, because 0 &amp; flag equals 0. A
        /// zero status therefore matches every flag and is rejected by the first branch of
        /// ValidateLicense.
        /// </summary>
        private bool bitmatch(int userPropsTest, int searchedFlag)
        {
            bool ret = false;
            if ((userPropsTest & searchedFlag) == userPropsTest || (userPropsTest & searchedFlag) == searchedFlag)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        #endregion
    }
}
