using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using QlmLicenseLib;

// ReSharper disable CheckNamespace
namespace QlmLicenseLib
// ReSharper restore CheckNamespace
{
    // ReSharper disable once InconsistentNaming
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Set to true indicates this license is an evaluation license.
        /// </summary>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public bool IsEvaluation() { return netLicenseMgr.IsEvaluation; }

        /// <summary>
        /// Returns true only if a valid license has been installed.
        /// </summary>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public bool IsValid() { return netLicenseMgr.IsValid(); }

        /// <summary>
        /// Single validation with writes and expiry checks on. It does no binding lookup, adapter
        /// retry or previous-key retry.
        /// </summary>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            return this.ValidateLicenseEx2(licenseKey, computerID, false, false);
        }

        /// <summary>
        /// Passes an empty computer ID so that ValidateLicenseEx4 derives one from the binding.
        /// Previous public keys are not tried.
        /// </summary>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            var CompID = string.Empty;
            return this.ValidateLicenseEx4(licenseKey, CompID, licenseBinding, skipWrites, skipExpiryValidation, false);
        }

		/// <summary>
		/// Validates with a computer ID taken from the binding when none is given. For MacAddress
		/// bindings it then retries each adapter. If usePreviousEncryptionKeys is set and the key
		/// was rejected, it also retries each earlier public key. The returned message is always
		/// from the last attempt made.
		/// </summary>
		[System.Security.SecuritySafeCritical]  // auto-generated
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            string[] arrayMACS = null;
            int i;
            string mac = string.Empty;
            string msg = string.Empty;
            if (string.IsNullOrEmpty(computerID))
            {
                // The ID is derived only when the caller gives none. An explicit ID is used as is,
                // even for MacAddress bindings.
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            }
            msg = this.ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            // The status is read after every attempt because the retries below depend on the
            // latest value, not on the message text.
            int nScanReason = (int)this.GetStatus();
            try
            {
                if (licenseBinding == ELicenseBinding.MacAddress)
                {
                    // IsStatusUsable is true while the license is expired or the key is wrong.
                    // Adapters are scanned only after such a failure.
                    if (IsStatusUsable(nScanReason))
                    {
                        // only enumerate MAC addresses on MAC address based licenses
                        arrayMACS = this.qlmHardware.GetMACAddresses(true).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        i = 0;
                        // Stops at the first adapter that clears both failures. For example, with
                        // adapters A,B,C, if B clears them then C is never tried.
                        while (IsStatusUsable(nScanReason) && i < arrayMACS.Length)
                        {
                            mac = arrayMACS[i];
                            msg = this.ValidateLicenseEx2(licenseKey, mac, skipWrites, skipExpiryValidation);
                            nScanReason = (int)this.GetStatus();
                            i += 1;
                        }
                        // After a successful scan, mac holds the adapter that passed. The
                        // previous-key retry below then reuses it, except for activation licenses.
                        // If no adapter passed, computerID is left unchanged.
                        if ((!IsStatusUsable(nScanReason)) && (!IsActivationLicense(LicenseType)))
                        {
                            computerID = mac;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // nScanReason keeps its last value here, so the previous-key step still runs after
                // an adapter error.
                msg = ex.Message;
            }
            // Only try the old keys if failure was due to a wrong encryption key.
            if (usePreviousEncryptionKeys)
            {
                if (IsWrongEncryptionKey(nScanReason))
                {
                    // PreviousPublicKeys is a comma-separated list, tried in order. Empty entries
                    // are dropped.
                    if ((!string.IsNullOrEmpty(PreviousPublicKeys)))
                    {
                        string[] arrayPreviousPublicKeys = PreviousPublicKeys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // PublicKey is instance state, so it is saved here and restored after the
                        // loop. Validation calls made after this one must not use an old key.
                        string originalPublicKey = PublicKey;
                        try
                        {
                            foreach (var previousPublicKey_loopVariable in arrayPreviousPublicKeys)
                            {
                                var previousPublicKey = previousPublicKey_loopVariable;
                                PublicKey = previousPublicKey;
                                msg = this.ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                                nScanReason = (int)this.GetStatus();
                                // A previous key counts only if it clears all four failures. In
                                // that case the status is forced to Valid and the loop ends.
                                if ((!IsWrongEncryptionKey(nScanReason)))
                                {
                                    if ((!IsExpiredMaintenance(nScanReason)))
                                    {
                                        if ((!IsLicenseExpired(nScanReason)))
                                        {
                                            if ((!IsMaximumRunCountReached(nScanReason)))
                                            {
                                                this.netLicenseMgr.Status = (int)QlmLicense.LicenseStatus.Valid;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception) { 
                        }
                        // Runs even after an exception in the loop, because the catch above
                        // swallows it. The status and message from the old key are kept.
                        PublicKey = originalPublicKey; // Revert back to original public key.
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// True for expired or wrong-key results, the two failures that justify another adapter.
        /// </summary>
        private bool IsStatusUsable(int nStatus)
		{
			return (IsLicenseExpired(nStatus) || IsWrongEncryptionKey(nStatus));
		}

		/// <summary>
		/// licenseBindingPerFeature holds comma-separated "feature:featureSet:binding" entries. The
		/// first entry whose feature is enabled gives the binding. An entry of -1:-1 sets the
		/// fallback, and a later fallback replaces an earlier one. Example:
		/// "1:2:MacAddress,-1:-1:VolumeSerialNumber" gives MacAddress if that feature is on,
		/// otherwise VolumeSerialNumber.
		/// </summary>
		public ELicenseBinding GetBindingFromFeature(string licenseKey)
		{
			ELicenseBinding licBinding = ELicenseBinding.None;
			ELicenseBinding defaultBinding = ELicenseBinding.None;
			if (!string.IsNullOrEmpty(licenseKey)) {
				if (!string.IsNullOrEmpty(licenseBindingPerFeature)) {
					QlmLicense tempLicense = new QlmLicense(this);
					// Validates on a separate instance built from this one, with writes and expiry
					// checks skipped, only to read its feature bits.
					tempLicense.ValidateLicenseEx2(licenseKey, string.Empty, true, true);
					char[] splitters = new char[] {
						','
					};
					string[] licenses = licenseBindingPerFeature.Split(splitters, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i <= licenses.Length - 1; i++) {
						string license = licenses[i];
						if (!string.IsNullOrEmpty(license)) {
							try {
								string[] fields = license.Split(new char[] {
									':'
								});
								// Entries with fewer than three fields, values outside the Int16
								// range or an unknown binding name throw. They are skipped by the
								// empty catch.
								short Feature = Convert.ToInt16(fields[0]);
								short featureSet = Convert.ToInt16(fields[1]);
								string binding = fields[2];
								if (((Feature != -1)
											|| (featureSet != -1))) {
									if (tempLicense.IsFeatureEnabledEx(Feature, featureSet)) {
										licBinding = ((ELicenseBinding) (Enum.Parse(typeof(ELicenseBinding), binding)));
										break;
									}
								} else {
									defaultBinding = ((ELicenseBinding) (Enum.Parse(typeof(ELicenseBinding), binding)));
								}
							} catch {
							}
						}
					}
				}
			}
			// Returns None when nothing matched and no fallback was given, or when the key or the
			// feature list is empty.
			if ((licBinding == ELicenseBinding.None)) {
				licBinding = defaultBinding;
			}

			return licBinding;

		}

		///<summary>Get the ID of hardware which is used to uniquely bind a license to your computer.
		/// </summary>
		///<returns>
		///<para> The method returns the computer ID string which can be used to identify a computer.
		///</para>
		///</returns>
		public string GetComputerID(ELicenseBinding licenseBinding)
		{
			return this.GetComputerIDEx1(licenseBinding, string.Empty);
		}

		///<summary>Gets the computer ID for the specified license binding
		///</summary>
		public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
		{
            ELicenseBinding lb = licenseBinding;
            // None is resolved from the license features. If that also gives None, the ID is an
            // empty string.
            if (licenseBinding == ELicenseBinding.None)
            {
                lb = GetBindingFromFeature(licenseKey);
            }
            string CompId = string.Empty;
            switch (lb)
            {
                case ELicenseBinding.UserDefined:
                    CompId = this.computerID;
                    break;
                case ELicenseBinding.MacAddress:
                    // A computerID set on this instance overrides the detected first adapter.
                    if (string.IsNullOrEmpty(this.computerID))
                    {
                        CompId = this.qlmHardware.GetFirstMACAddress(true);
                    }
                    else
                    {
                        CompId = this.computerID;
                    }
                    break;
                case ELicenseBinding.VolumeSerialNumber:
                    // Always reads the volume of C:, whatever drive the application runs from.
                    CompId = this.qlmHardware.GetVolumeSerialNumber(@"C:\");
                    break;
                case ELicenseBinding.SystemManagementBiosUuid:
                    CompId = this.qlmHardware.GetSMBiosUUID();
                    break;
                case ELicenseBinding.MotherBoardSerialNumber:
                    CompId = this.qlmHardware.GetMotherBoardSerialNumber();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    CompId = this.qlmHardware.GetUniqueSystemIdentifier1();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    // Here the out string carries error text, so it is logged when it is
                    // non-empty. The cases below log only when no ID comes back.
                    CompId = this.qlmHardware.GetUniqueSystemIdentifierEx2(out string tmpCompId);
                    if (!string.IsNullOrEmpty(tmpCompId))
                    {
                        this.LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", tmpCompId);
                    }
                    break;
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    CompId = this.qlmHardware.GetActiveDirectoryComputerDomain(out string computerIDA1);
                    if (string.IsNullOrEmpty(CompId))
                    {
                        this.LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", computerIDA1);
                    }
                    break;
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    CompId = this.qlmHardware.GetActiveDirectoryAppDomain(out string computerIDA2);
                    if (string.IsNullOrEmpty(CompId))
                    {
                        this.LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", computerIDA2);
                    }
                    break;
                case ELicenseBinding.LoggedInUser:
                    CompId = this.qlmHardware.GetLoggedInUser(out string computerIDA3);
                    if (string.IsNullOrEmpty(CompId))
                    {
                        this.LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", computerIDA3);
                    }
                    break;
                case ELicenseBinding.USBKey:
                    CompId = this.qlmHardware.GetUSBSerialNumber();
                    if (string.IsNullOrEmpty(CompId))
                    {
                        this.LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", "UnableToLocateUsbKey");
                    }
                    break;
                case ELicenseBinding.DockerContainer:
                    CompId = this.qlmHardware.GetMachineName();
                    if (string.IsNullOrEmpty(CompId))
                    {
                        LogEvent(QlmLogMsgType.Error, "GetComputerIDEx1", "QLMHardware", "DockerContainerHostnameNotFound");
                    }
                    break;
                case ELicenseBinding.None:
                    CompId = String.Empty;
                    break;
                // Any binding not listed falls back to the machine name.
                default:
                    CompId = Environment.MachineName;
                    break;
            }

            return CompId;
		}

		///<summary>Validates the specified license and returns license status details.
		///</summary>
		///<param name="licenseKey">The unique license key to validate.</param>
		///<param name="computerID">The computerID to use in the validation.</param>
		[System.Security.SecuritySafeCritical]  // auto-generated
		public string GetLicenseDetails(string licenseKey, string computerID)
		{
			// Both skip flags are true, so details can be read without run-count or event log
			// writes and without expiry checks.
			return this.ValidateLicenseEx2(licenseKey, computerID, true, true);
		}

		///<summary>Validates the specified license and returns license status details.
		/// </summary>
		/// <param name="licenseKey">The unique license key to validate.</param>
		/// <param name="computerID">The computer ID to use for locking</param>
		///<param name="skipWrites">Do not write to event log and registry based run counts.</param>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            string strErrorMessage = string.Empty;
			string strLicenseStatus = string.Empty;

            DisplayNagDialog();

			if ((validateIntegrity)) {
				// Integrity failure is reported as WrongEncryptionKey. That status also triggers
				// the adapter and previous-key retries in ValidateLicenseEx4.
				if ((!ValidateIntegrity(ref strLicenseStatus))) {
					// if integrity could not be validated, return detailed status 
					this.netLicenseMgr.Status = (int)QlmLicense.LicenseStatus.WrongEncryptionKey;
					return strLicenseStatus;
				}
			}

            // Stored before the key is checked, so it is updated even when validation fails.
            this.ComputerIdentifier = computerID;

			// An empty key is also reported as WrongEncryptionKey.
			if (string.IsNullOrEmpty(licenseKey)) {
				this.netLicenseMgr.Status = (int)QlmLicense.LicenseStatus.WrongEncryptionKey;
                return Resources.Res_LicenseKeyEmpty;
			}

			if (UseDotNetLib) {
				string compID = this.ToBase64IfMultibyte(computerID);
				if ((!netLicenseMgr.ValidateLicenseEx(licenseKey, compID, skipWrites, skipExpiryValidation, out strErrorMessage))) {
                    // Returns early only when a backward-compatible license failed to decode and
                    // other engines are allowed. In every other failure the properties are still
                    // read and warnings appended.
                    if ((this.backwardCompatible))
                    {
                        if ((!this.LicenseDecodedCorrectly))
                        {
                            if ((!this.UseDotNetLibOnly))
                            {
                                return strErrorMessage;
							}
						}
					}
				}

				string propWarnings;
				if ((ReadLicenseProps(out propWarnings))) {
					strErrorMessage = strErrorMessage + propWarnings;
				}
				return strErrorMessage;
			}

			return strErrorMessage;
		}

		/// <summary>Gets the number of days left for a limited or time-based license
		/// </summary>
		public int Duration {
            [System.Security.SecuritySafeCritical]  // auto-generated
            get { return this.netLicenseMgr.Duration; }
		}

		/// <summary>Gets the licensed feature set for the current license
		/// </summary>
		///<value>Correspondes with the 32-bit value of the generated license</value>
		public int Features {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.Features[0]; }
		}

		/// <summary>Gets the licensed feature set for the current license
		/// </summary>
		///<param name="featureSet">Feature set to get</param>
		///<value>Correspondes with the 32-bit value of the generated license</value>
		[System.Security.SecuritySafeCritical]  // auto-generated
		public int GetFeatures(int featureSet)
        {
            // featureSet indexes the array directly, so a value outside its bounds throws.
            return this.netLicenseMgr.Features[featureSet];
        }

        /// <summary>Gets the licensed features set for the current license as an integer array
        /// </summary>
        ///<value>Correspondes with the 32-bit value of the generated license</value>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public int[] GetFeatures()
        {
            return this.netLicenseMgr.Features;
        }

        [System.Security.SecuritySafeCritical]  // auto-generated
        public string GetFeaturesAsString()
        {
            string strFeatures = string.Empty;
            // Eight feature sets, 0 to 7. Only sets with a value above zero appear in the string.
            int nCnt = 8;
            if (UseDotNetLib)
            {
                for (int i = 0; i < nCnt; i++)
                {
                    int nFeatures = this.netLicenseMgr.GetFeatures(i);
                    if (nFeatures > 0)
                    {
                        strFeatures += this.BuildFeatureString(i.ToString(), nFeatures.ToString());
                    }
                }
            }
            else
            {
                return string.Empty;
            }

            return strFeatures;
        }

        /// <summary>Gets the licensed product id of the License
        /// </summary>
        public int ProductID {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.ProductID; }
		}

		/// <summary>
		/// Gets the license product major version number 
		/// </summary>
		public int MajorVersion {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.MajorVersion; }
		}

		/// <summary>
		/// Gets the license product minor version number 
		/// </summary>
		public int MinorVersion {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.MinorVersion; }
		}

        /// <summary>
        /// Gets whether the specified feature is enabled or not for the current license
        /// </summary>
        [System.Security.SecuritySafeCritical]  // auto-generated
        public bool IsFeatureEnabled(int featureID)
        {
            return this.netLicenseMgr.IsFeatureEnabled(0, featureID);
        }

        [System.Security.SecuritySafeCritical]  // auto-generated
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return this.netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
        }

        /// <summary>
        /// Gets the number of days left for a limited or time-based license
        /// </summary>
        public int DaysLeft {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.DaysLeft; }
		}

		/// <summary>Gets/sets whether to round the expiry date to the end of day or not (local time) 
		/// </summary>
		///<value>True; (default).Specifies the license expires at 23:59 (local time) regardless of the ExpiryDate set in the license.
		///False: Expires at exact time specified in the license</value>
		public bool ExpiryDateRoundHoursUp {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get {
				// Reads as true when the .NET engine is off or the read throws.
				try {
					if (UseDotNetLib) {
						return this.netLicenseMgr.ExpiryDateRoundHoursUp;
					} else {
						return true;
					}
				} catch {
					return true;
				}
			}
			set {
				// Setting is ignored when the .NET engine is off.
				if (UseDotNetLib) {
					this.netLicenseMgr.ExpiryDateRoundHoursUp = value;
				}
			}
		}
		/// <summary>Gets the expiry date of the loaded license (GMT)
		/// </summary>
		public DateTime ExpiryDate {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.ExpiryDate; }
		}

		/// <summary>Gets the installation date of the first ever license that was used.
		/// </summary>
		public DateTime InstallationDate {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.InstallationDate; }
		}

		/// <summary>Set to the path of the file to log debug info to (must be writeable)
		/// </summary>
		public string LogFile {
			[System.Security.SecuritySafeCritical]  // auto-generated
			set {
				netLicenseMgr.LogFile = Environment.ExpandEnvironmentVariables(value);
				// The core log name is derived only once, while QlmLogFile is empty. It is built
				// from the value as given, before environment variables are expanded. Example:
				// C:\logs\app.log gives C:\logs\app_QlmCore.log.
				if ((string.IsNullOrEmpty(QlmLogFile))) {
					string extension = Path.GetExtension(value);
					QlmLogFile = Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value)) + "_QlmCore" + extension;
				}
			}

		}

		public static string QlmLogFile {
			get {
				try {
					return qlmLogFile;
				} catch
				{
					return string.Empty;
				}
			}
			set {
				// Static, so one value is shared by every instance and by the logging class.
				qlmLogFile = value;
				VelsaTo.QlmLogEvent.QlmLogFile = value;
			}
		}

        /// <summary>Method to set the version used when generating the license for e.g. 1.0
		/// </summary>
        public void SetVersion(string version)
            {
                this.Version = version;
            }

            /// <summary>Gets/Sets the version used when generating the license
            ///</summary>
            public string Version { 
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return this.netLicenseMgr.Version; }
			[System.Security.SecuritySafeCritical]  // auto-generated
			set {
				// Unsupported versions are replaced by a placeholder before reaching the engine.
				// The getter reads the engine value, not engineVersion.
				if (IsVersionSupported(value))
				{
					this.engineVersion = value;
				}
				else
				{
					this.engineVersion = "APP VERSION HERE";
				}
				this.netLicenseMgr.Version = this.engineVersion;
            }
		}
        private bool IsVersionSupported(string ev)
        {
            // Null or empty is accepted as supported.
            if (string.IsNullOrEmpty(ev))
                return true;

            // A string that is not a version, such as "abc", throws here instead of returning
            // false.
            var actualVersion = new Version(ev);

            foreach (var version in qlmVersions)
            {
                var qlmVersion = new Version(version);
                // Version equality counts components: "1.0" does not equal "1.0.0", because the
                // build part is -1 against 0.
                if (actualVersion == qlmVersion)
                    return true;
            }

            return false;
        }

		///<summary>The type of license
		///</summary>
		public ELicenseType LicenseType {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return ((ELicenseType)this.netLicenseMgr.LicenseType); }
		}

		/// <summary>The number of licenses applies to concurrent licenses; returns the number of feature bits in the license
		/// </summary>
		public int NumberOfLicenses {
			[System.Security.SecuritySafeCritical]  // auto-generated
			get { return netLicenseMgr.NumberOfLicenses; }
		}

        public string ProxyUser {
            get { return this.wsUtils.ProxyUser; }
            set { this.wsUtils.ProxyUser = value; }
        }
		public string ProxyPassword {
			get { return this.wsUtils.ProxyPassword; }
			set { this.wsUtils.ProxyPassword = value; }
		}
		public string ProxyDomain {
			get { return this.wsUtils.ProxyDomain; }
			set { this.wsUtils.ProxyDomain = value; }
        }
		public string ProxyHost {
			get { return this.wsUtils.ProxyHost; }
			set { this.wsUtils.ProxyHost = value; }
        }
		public int ProxyPort {
			get { return this.wsUtils.ProxyPort; }
			set { this.wsUtils.ProxyPort = value; }
        }
		public bool UseProxyServer {
			get { return this.wsUtils.UseProxy; }
			set { this.wsUtils.UseProxy = value; }
        }


		public bool UseProxyHost {
			get { return this.wsUtils.UseProxyHost; }
			set { this.wsUtils.UseProxyHost = value; }
        }
		public bool EnableRedirectUrl {
			get { return this.wsUtils.enableRedirectUrl; }
			set { this.wsUtils.enableRedirectUrl = value; }
        }
		public bool EnableDRSite {
			get { return this.wsUtils.EnableDRSite; }
			set { this.wsUtils.EnableDRSite = value; }
		}
		public string RedirectorUrl {
			get { return this.wsUtils.RedirectorUrl; }
			set { this.wsUtils.RedirectorUrl = value; }
        }
		public string CommunicationEncryptionKey {
			get { return this.wsUtils.CommunicationEncryptionKey; }
			set {
				this.wsUtils.CommunicationEncryptionKey = value;
                // The admin key is copied only while it is empty. Set AdminEncryptionKey after
                // this property to keep it distinct.
                if ((string.IsNullOrEmpty(wsUtils.AdminEncryptionKey)))
                {
                    // Inherit the admin and comm encryption key if one is
                    // not specified in the portal.
                    wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey;
                }
            }
		}
		public string AdminEncryptionKey {
			get { return this.wsUtils.AdminEncryptionKey; }
			set{this.wsUtils.AdminEncryptionKey = value;}
        }
		public string FloatingDbPassword {
			get { return this.wsUtils.FloatingDbPassword; }
			set { this.wsUtils.FloatingDbPassword = value; }
        }
		public bool VerifyTrust {
			// Always reads false, and assignments are ignored.
			get { return false; }
			set { }
		}
		public string DefaultWebServiceUrl {
			get { return defaultWebServiceUrl; }
			set { defaultWebServiceUrl = value; }
        }
		public string GUID {
			get { return guid; }
			set {
				this.guid = value;
			}
		}
		public string EncryptionKey {
			get { return encryptionKey; }
			set {
				this.encryptionKey = value;
			}
		}
	}
}
