using System;
using QlmLicenseLib;

namespace QlmLicenseLib {
	/// <summary>
	/// A class that makes it easier to verify an application's floating network license.
	/// </summary>
	public class QlmFloatingLicenseValidator {
		QlmLicense qLicense;
		string sActivationKey;
		string sComputerKey;
		bool bIsEvaluation;
		bool bEvaluationExpired;
		int nEvaluationRemainingDays = -1;
		int nMajorVersion = -1;
		int nMinorVersion = -1;

		/// <summary>
		/// A enumeration that defines how to handle the version of the application during licence validation
		/// </summary>
		public enum VersionHandling {
			/// <summary>
			/// Use the default handling, which rejects a license that reports a wrong version
			/// </summary>
			Standard,

			/// <summary>
			/// Allow the user to run any version
			/// </summary>
			AllowAnyVersion,

			/// <summary>
			/// Requires MajorVersion and MinorVersion to be set, otherwise a wrong version is
			/// rejected.
			/// </summary>
			AllowOlderVersion
		};
		/// <summary>
		/// Defaults to Standard, the first member, when the single-argument constructor is used.
		/// </summary>
		VersionHandling nVersionHandling;


		/// <summary>
		/// Construct the class that validates a network license
		/// </summary>
		/// <param name="license">The QlmLicense object that represents the application's license</param>
		public QlmFloatingLicenseValidator(QlmLicense license) {
			qLicense = license;
		}


		/// <summary>
		/// Construct the class that validates a network license, and choose whether the license will validate when the version does not match the license file.
		/// </summary>
		/// <param name="license">The QlmLicense object that represents the application's license</param>
		/// <param name="allowDifferentVersions">
		/// Specify true to allow a major version that does not match the major version in the license file.
		/// Specify false to require that the MajorVersion property on the license match the major version in the license file.
		/// </param>
		public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions) {
			qLicense = license;
			nVersionHandling = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
		}


		/// <summary>
		/// Construct the class that validates a network license, and choose how a different version number is handled
		/// </summary>
		/// <param name="license">The QlmLicense object that represents the application's license</param>
		/// <param name="versionHandling">
		/// Specify versionHandling to determine how the validator will handle a different version of the product in the license file.
		/// </param>
		/// <param name="majorVersion">The major version number to use when evaluating the license</param>
		/// <param name="minorVersion">The minor version number to use when evaluating the license</param>
		public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion) {
			qLicense = license;
			nVersionHandling = versionHandling;
			nMajorVersion = majorVersion;
			nMinorVersion = minorVersion;
		}


		/// <summary>
		/// Validate the application network license option. 
		/// </summary>
		/// <param name="computerID">An identification number that is unique to this computer, 
		/// typically provided by "QlmLicenseLib.QlmLicense.GetComputerID"</param>
		/// <param name="needsActivation"> On return, will be set to true if the license is valid and its license type
		/// requires activation</param>
		/// <param name="returnMsg"> On return, will contain the message returned by the license validation.</param>
		/// <returns>True if validation was successful, false otherwise.</returns>
		public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg) {
			returnMsg = string.Empty;
			string sTheActivationKey = string.Empty;
			string sTheComputerKey = string.Empty;
			needsActivation = false;
			qLicense.ReadKeys(ref sTheActivationKey, ref sTheComputerKey);

			// this reads any stored keys
			if (!string.IsNullOrEmpty(sTheActivationKey)) {
				sActivationKey = sTheActivationKey; // found something, pass it along to the license
			}
			if (!string.IsNullOrEmpty(sTheComputerKey)) {
				sComputerKey = sTheComputerKey;
			}
			// Empty stored keys do not clear the fields. A later call therefore reuses keys kept
			// from an earlier call, or passed to ValidateLicense as arguments.
			return ValidateLicense(sActivationKey, sComputerKey, computerID, ref needsActivation, ref returnMsg);
		}


		/// <summary>
		/// Validate the application network license option once. 
		/// </summary>
		/// <param name="activationKey">The activation key assigned to this customer for this product.
		///  It is used when no computer key is supplied.</param>
		/// <param name="computerKey">The computer key assigned to this customer at the last activation.
		/// When supplied, it is validated instead of the activation key.</param>
		/// <param name="computerID">An identification number that is unique to this computer, 
		/// typically provided by "QlmLicenseLib.QlmLicense.GetComputerID"</param>
		/// <param name="needsActivation"> On return, will be set to true if the license is valid and its license type
		/// requires activation</param>
		/// <param name="returnMsg"> On return, will contain the message returned by the license validation.</param>
		/// <returns>True if validation was successful, false otherwise.</returns>
		public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg) {
			bool bReturnValue = false;
			string sActKey;
			// State is reset before any early return, so the evaluation properties never carry
			// results from a previous call.
			bIsEvaluation = needsActivation = false;
			nEvaluationRemainingDays = -1;
			bEvaluationExpired = false;
			// A computer key takes precedence over the activation key. When both are empty, this
			// returns false without calling the library and leaves returnMsg unchanged.
			if (!string.IsNullOrEmpty(computerKey)) {
				sActKey = computerKey;
			} else {
				sActKey = activationKey;
				if (string.IsNullOrEmpty(sActKey)) {
					return false;
				}
			}

			returnMsg = qLicense.ValidateLicenseEx(sActKey, computerID);
			int nStatus = (int)qLicense.GetStatus();
			// Rejection flags are tested first. A wrong version only matters when veValidLicense
			// is also reported, so the version policy can never rescue an expired license or one
			// that needs activation.
			if (IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veEvaluationExpired) ||
				IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veSubscriptionExpired) ||
				IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veActivationRequired) ||
				!IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veValidLicense)) {
				bReturnValue = false;
			} else if (IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veWrongVersion)) {
				if (nVersionHandling == VersionHandling.AllowAnyVersion) {
					bReturnValue = true;
				} else if (nVersionHandling == VersionHandling.AllowOlderVersion) {
					// -1 means no version was given. In that case AllowOlderVersion rejects the
					// license instead of guessing a bound. Other negative values would make the
					// Version constructor throw ArgumentOutOfRangeException.
					if (nMajorVersion == -1 || nMinorVersion == -1) {
						bReturnValue = false;
					} else {
						Version minVersion = new Version(nMajorVersion, nMinorVersion);
						Version productVersion = new Version(qLicense.MajorVersion, qLicense.MinorVersion);
						// Accepts the QlmLicense's version when it is at or below the configured
						// one. With 3.2 configured, 3.1 and 3.2 pass and 4.0 fails.
						bReturnValue = productVersion <= minVersion;
					}

				} else {
					bReturnValue = false;
				}
			} else if (IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veEvaluation)) {
				bIsEvaluation = true;
				if (IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veExpired)) {
					bEvaluationExpired = true;
					bReturnValue = false;
				} else {
					bReturnValue = true;
					// DaysLeft is recorded only for an unexpired evaluation. In every other case
					// EvaluationRemainingDays stays -1.
					nEvaluationRemainingDays = qLicense.DaysLeft;
				}
			} else if (IsStatus(nStatus, (int)QlmLicense.enumValidationErrors.veActive)) {
				// A status that matches none of these branches leaves the result false.
				bReturnValue = true;
			}
			// needsActivation is only raised for a license that has already passed. A rejected
			// license always reports false.
			if (bReturnValue) {
				if (qLicense.IsActivationLicense(qLicense.LicenseType)) {
					needsActivation = true;
					bReturnValue = true;
				}
			}

			return bReturnValue;
		}


		/// <summary>
		/// Delete any stored keys
		/// </summary>
		public void DeleteKeys() {
			qLicense.DeleteKeys();
		}

		/// <summary>
		/// Returns the activation key if one was read with "ValidateLicenseAtStartup"
		/// </summary>
		public string ActivationKey {
			get {
				return sActivationKey;
			}
		}

		/// <summary>
		/// Returns the computer key if one was read with "ValidateLicenseAtStartup"
		/// </summary>
		public string ComputerKey {
			get {
				return sComputerKey;
			}
		}

		/// <summary>
		/// If the application's license is an evaluation license, this property will return true
		/// </summary>
		public bool IsEvaluation {
			get {
				return bIsEvaluation;
			}
		}


		/// <summary>
		/// If the application's evaluation license has expired, this property will return true
		/// </summary>
		public bool EvaluationExpired {
			get {
				return bEvaluationExpired;
			}
		}


		/// <summary>
		/// If the application's license is a valid evaluation license, this property will return the
		/// number of days until the license expires, otherwise -1.
		/// </summary>
		public int EvaluationRemainingDays {
			get {
				return nEvaluationRemainingDays;
			}
		}


		/// <summary>
		/// The QlmLicense that is currently being validated.
		/// </summary>
		public QlmLicense QlmLicense {
			get {
				return qLicense;
			}
			set {
				qLicense = value;
			}
		}


		/// <summary>
		/// Set to true to allow the user to use any version number to use the license
		/// </summary>
		public bool AllowDifferentVersions {
			get {
				return nVersionHandling == VersionHandling.AllowAnyVersion;
			}
			set {
				// Setting false also replaces AllowOlderVersion with Standard. The getter reports
				// false for AllowOlderVersion.
				nVersionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
			}
		}


		/// <summary>
		/// The major version number that the license's version is compared with when older versions are allowed.
		/// 
		/// A value of -1 means that no version was specified.
		/// </summary>
		public int MajorVersion {
			get {
				return nMajorVersion;
			}
			set {
				nMajorVersion = value;
			}
		}


		/// <summary>
		/// The minor version number that the license's version is compared with when older versions are allowed.
		/// 
		/// A value of -1 means that no version was specified.
		/// </summary>
		public int MinorVersion {
			get {
				return nMinorVersion;
			}
			set {
				nMinorVersion = value;
			}
		}


		/// <summary>
		/// Returns true when either value's set bits are all contained in the other's. For example,
		/// with status 5 and flag 4, 5 &amp; 4 is 4, so it matches. A status of 0 matches every
		/// flag, because 0 &amp; x is always 0.
		/// </summary>
		bool IsStatus(int nVal1, int nVal2) {
			if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2)) {
				return true;
			} else {
				return false;
			}
		}

	};
};
