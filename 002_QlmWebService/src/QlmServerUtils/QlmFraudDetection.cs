/*
 * Validates a license's activation key and optional computer key for one computer and decides
 * whether that computer holds a seat, can be auto-activated, or should be recorded as an illegal
 * computer. ValidateLicense drives everything. It loads the master license row, copies its columns
 * into the IsResult, and finds the product so a LicenseValidator can decode the keys. It then
 * checks seats through GetLicensedComputers, IsComputerRegistered and possibly ActivateLicense,
 * and finally compares the database's expiry date, features and seat counts with what the key
 * carries. The outcome lives in instance fields (status, message, status image, license count,
 * installed count, registered computers DataSet) that the read-only properties expose, so they
 * describe the last ValidateLicense call made on this instance. IsCountryBlocked is an independent
 * check that maps a caller IP to a location code and matches it against a configured block list.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using QlmLicenseLib;
using QlmWebService;
using Brilanor;
using CalneLio;
using ZallaTra;
using IsUtils;

namespace QlmServerUtils
{
	/// <summary>
	/// Used to handle License Key validation and registration
	/// </summary>
	public class QlmFraudDetection
	{
		/// <summary>
		/// Source name passed to every LogEvent call from this class; the name supplied by the
		/// constructor's caller travels separately in _caller.
		/// </summary>
		const string QlmCaller = "QlmFraudDetection";

		/// <summary>
		/// Outcome of the last validation as kept in the status field, exposed through Status; it
		/// is separate from the int status out parameter of ValidateLicense, which carries
		/// ELicenseStatus values instead.
		/// </summary>
		public enum StatusValue
		{
			NotSet = 0,
			ErrorMissingArguments,
			ErrorProductNotFound,
			ErrorLicenseKeyInvalid,
			SuccessLicenseKeyValid,
			ErrorKeyRevoked,
			ErrorKeyNotFound,
			ErrorLicenseExpired
		}

		/// <summary>
		/// Supplies the connection string for the typed table adapters and is the first argument of
		/// every LogEvent, FindProduct and GetDataSet call made here.
		/// </summary>
		QlmServerHelper.QlmContext QlmContext;

		// Database connection
		DbConnection dbConnection = null;

		// Used when encrypting/decrypting communication
		string CommunicationEncryptionKey;
		/// <summary>
		/// Web service address handed to ActivateLicenseForUserEx2 when ValidateLicense
		/// auto-activates a computer.
		/// </summary>
		string CommunityServerURL;

		/// <summary>
		/// Stays NotSet until a failing branch in ValidateLicense or ValidateActivationLicense
		/// assigns an error value; successful paths leave whatever value it already had.
		/// </summary>
		StatusValue status = StatusValue.NotSet;

		/// <summary>
		/// Cleared at the start of ValidateLicense and then overwritten by whichever branch runs
		/// last, so it holds only the final message of the last call.
		/// </summary>
		string activationLicenseKeyValidationMessage = string.Empty;
		/// <summary>
		/// The three image strings are set by the caller; currentStatusImage copies one of them at
		/// the moment a branch runs, so images must be assigned before ValidateLicense is called to
		/// have any effect.
		/// </summary>
		string _successImage = string.Empty;
		string _errorImage = string.Empty;
		string _warningImage = string.Empty;
		string currentStatusImage = string.Empty;
		string _caller = string.Empty;
		/// <summary>
		/// Default verbosity that the constructor replaces with the loggingLevel argument; it is
		/// passed to every LogEvent call.
		/// </summary>
		int _loggingLevel = 3;

		/// <summary>
		/// Set true once the activation-key validator exists, AND-ed with the activation-only
		/// validation, and forced false on an invalid key or an expired database date.
		/// </summary>
		bool alValid;
		/// <summary>
		/// When true, ValidateLicense may call ActivateLicense for a computer that is not yet
		/// registered, provided seats remain and the request allows auto-activation.
		/// </summary>
		bool _ForceActivation = true;
		/// <summary>
		/// Number of rows in ds whose computerID is non-empty; ValidateLicense adds one more when
		/// it appends the "(not registered)" row for a rejected computer.
		/// </summary>
		int _numInstalled = 0;
		/// <summary>
		/// Taken from the decoded license key, then replaced by the database NumLicenses value
		/// whenever that value is greater than zero.
		/// </summary>
		int _numLics;
		/// <summary>
		/// Registered computers filled by GetLicensedComputers and refreshed by ActivateLicense;
		/// GetLicensedComputers sets it to null when it could only find the license row and that
		/// row has no legacy key.
		/// </summary>
		DataSet ds = null;

		/// <summary>
		/// Built from the product found by ValidateActivationLicense, which may have been located
		/// through the computer key; the properties that describe the license read from this
		/// validator.
		/// </summary>
		LicenseValidator licValidateActivationLic;
		/// <summary>
		/// Either a second validator built from the product found by the activation key alone, or
		/// the same object as licValidateActivationLic when no computer key was sent.
		/// </summary>
		LicenseValidator licValidateComputerLic;

		/// <summary>
		/// Set by ValidateActivationLicense; ActivateLicense (through GetLicense), ShowVersionInfo
		/// and the violation messages read it, so it must be found first.
		/// </summary>
		QlmServerUtils.QlmProduct product;
		QlmProductMgr prodManager;
		QlmServerPropertyMgr spMgr;

		#region constructor
		/// <summary>
		/// Only stores the dependencies; nothing is queried until ValidateLicense runs. A null
		/// dbConnection makes GetLicensedComputers and IsComputerRegistered return false.
		/// </summary>
		public QlmFraudDetection(
			QlmServerHelper.QlmContext qlmContext,
			string webServiceUrl,
			string communicationEncryptionKey,
			DbConnection dbConnection,
			QlmProductMgr productMgr,
			QlmServerPropertyMgr spMgr,
			int loggingLevel,
			string caller
		)
		{
			this.dbConnection = dbConnection;
			this.QlmContext = qlmContext;
			this.CommunityServerURL = webServiceUrl;
			this.CommunicationEncryptionKey = communicationEncryptionKey;
			this._loggingLevel = loggingLevel;
			this._caller = caller;
			this.prodManager = productMgr;
			this.spMgr = spMgr;
		}
		#endregion

		#region properties
		/// <summary>
		/// Value set by the last validation; it can be stale from an earlier call because
		/// successful paths don't reset it.
		/// </summary>
		public StatusValue Status
		{
			get { return this.status; }
		}
		public string SuccessImage
		{
			get { return this._successImage; }
			set { this._successImage = value; }
		}
		public string ErrorImage
		{
			get { return this._errorImage; }
			set { this._errorImage = value; }
		}
		public string WarningImage
		{
			get { return this._warningImage; }
			set { this._warningImage = value; }
		}
		/// <summary>
		/// Empty until ValidateLicense picks SuccessImage, WarningImage or ErrorImage for the
		/// outcome.
		/// </summary>
		public string CurrentStatusImage
		{
			get { return this.currentStatusImage; }
		}
		/// <summary>
		/// Reflects alValid after the last call, including the expiry downgrade applied late in
		/// ValidateLicense.
		/// </summary>
		public bool LicenseKeyValid
		{
			get { return alValid; }
		}
		public string LicenseKeyValidationMessage
		{
			get { return activationLicenseKeyValidationMessage; }
		}
		/// <summary>
		/// Used by ValidateLicense for its default success message; a value of 0 or 1 selects the
		/// singular text.
		/// </summary>
		public int NumberOfLicenses
		{
			get { return _numLics; }
		}
		public string ProductName
		{
			get
			{
				// Empty until ValidateActivationLicense has found a product.
				if(null != product)
					return product.Name;
				return string.Empty;
			}
		}
		public QlmServerUtils.QlmProduct Product
		{
			get { return this.product; }
		}
		/// <summary>
		/// May be null, and may contain an extra row whose computerID ends in "(not registered)"
		/// that ValidateLicense added for display.
		/// </summary>
		public DataSet RegisteredComputersDataSet
		{
			get
			{
				return ds;
			}
		}
		public bool IsDemoLicense
		{
			get
			{
				// Both null checks guard calls made before ValidateLicense has created the
				// validator or decoded a license.
				if(null != licValidateActivationLic)
					if(null != licValidateActivationLic.license)
					{
						// IsBitSet accepts either direction of containment, so this is true when
						// the status holds every LS_DEMO bit or when the status's bits all lie
						// within LS_DEMO.
						ELicenseStatus LicenseStatus = licValidateActivationLic.license.GetStatus();
						return IsBitSet((int)LicenseStatus, (int)ELicenseStatus.LS_DEMO);
					}
				return false;
			}
		}

		/// <summary>
		/// Falls back to Activation before any validator exists.
		/// </summary>
		public MelleVio.ELicenseType LicenseType
		{
			get
			{
				if(null != licValidateActivationLic)
					if(null != licValidateActivationLic.license)
						return licValidateActivationLic.license.LicenseType;

				return MelleVio.ELicenseType.Activation;
			}
		}
		/// <summary>
		/// LS_INVALID is reported until a license has been decoded.
		/// </summary>
		public int LicenseStatus
		{
			get
			{
				if(null != licValidateActivationLic)
					if(null != licValidateActivationLic.license)
						return ((int)licValidateActivationLic.license.GetStatus());

				return (int)ELicenseStatus.LS_INVALID;
			}
		}
		/// <summary>
		/// ValidateLicense uses a value greater than zero to choose the duration-based evaluation
		/// message; zero means the specific expiry date message is used instead.
		/// </summary>
		public int DemoDuration
		{
			get
			{
				if(null != licValidateActivationLic)
					if(null != licValidateActivationLic.license)
						return licValidateActivationLic.license.Duration;

				return 0;
			}
		}
		/// <summary>
		/// DateTime.MinValue marks that no decoded license is available yet.
		/// </summary>
		public DateTime DemoExpiryDate
		{
			get
			{
				if(null != licValidateActivationLic)
					if(null != licValidateActivationLic.license)
						return licValidateActivationLic.license.ExpiryDate;

				return DateTime.MinValue;
			}
		}
		/// <summary>
		/// Includes the placeholder row counted for a computer that could not be registered.
		/// </summary>
		public int NumCopiesInstalled
		{
			get
			{
				return _numInstalled;
			}
		}
		/// <summary>
		/// Read only inside ValidateLicense when a computer is not yet registered.
		/// </summary>
		public bool ForceActivation
		{
			get { return _ForceActivation; }
			set { _ForceActivation = value; }
		}
		#endregion

		/// <summary>
		/// Locates the product whose version and encryption data are needed to decode the keys, and
		/// stores it in product. Returns true only when a product was found. A not-found result
		/// sets the status, image and message; an exception is only logged and leaves those fields
		/// unchanged.
		/// </summary>
		bool ValidateActivationLicense(string activationKey, string computerKey, string computerId)
		{

			bool ok = false;

			try
			{
				// Throwaway license object that FindProduct receives for decoding the key it
				// searches with.
				QlmLicenseLib.QlmLicense tempLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

				if(string.IsNullOrEmpty(computerKey))
				{
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 105, QlmLicenseLib.QlmEventType.Information, "ValidateActivationLicense", _caller, "Looking for activation key " + activationKey);
					// With no computer key, the activation key is the only way to find the
					// product.
					product = QlmDbUtils.FindProduct(QlmContext, prodManager, activationKey, computerId, tempLicense);

					// Turns a null computer key into an empty one; afterwards only the exception
					// log below reads it.
					computerKey = string.Empty;
				}
				else
				{
					// Tries the computer key first, then falls back to the activation key below,
					// so a computer key that decodes for no product doesn't fail the call.
					product = QlmDbUtils.FindProduct(QlmContext, prodManager, computerKey, computerId, tempLicense);
					if(null == product)
					{
						QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 125, QlmLicenseLib.QlmEventType.Information, "ValidateActivationLicense", _caller, "No product found for computer key " + computerKey + ", computer id " + computerId);
						product = QlmDbUtils.FindProduct(QlmContext, prodManager, activationKey, computerId, tempLicense);
					}
				}

				// Reached when both lookups returned null, or the single activation-key lookup
				// did.
				if(null == product)
				{
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 10, QlmLicenseLib.QlmEventType.Error, "ValidateActivationLicense", _caller, "Product not found " + activationKey);
					this.status = StatusValue.ErrorProductNotFound;
					currentStatusImage = ErrorImage;
					activationLicenseKeyValidationMessage = QlmServerUtilsResources.ProductNotFound;
				}
				else
				{
					ok = true;
				}
			}
			catch(System.Exception exc)
			{
				// An exception leaves ok false, so ValidateLicense treats it the same as a missing
				// product.
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 60, QlmLicenseLib.QlmEventType.Error, "ValidateActivationLicense", _caller, string.Format("{0}. Activation key: {1}, computer key: {2}, computer id: {3}", exc.ToString(), activationKey, computerKey, computerId));
			}

			return (ok);
		}
		/// <summary>
		/// Returns license info from the QLM database
		/// </summary>
		CalneLio.LicenseInfoDs.qryLicenseInfoRow GetLicenseDbInfo(QlmServerHelper.QlmContext qlmContext, string activationKey)
		{
			// Points a fresh adapter at the context's connection string and returns only the first
			// row of the result, or null when there is none; adapter exceptions propagate to
			// ValidateLicense's catch.
			var da = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
			da.Connection.ConnectionString = qlmContext.ConnectionString;
			CalneLio.LicenseInfoDs.qryLicenseInfoDataTable masterRecordsTable = da.GetLicenseInfo(activationKey);
			CalneLio.LicenseInfoDs.qryLicenseInfoRow masterDbRow = null;
			if (null != masterRecordsTable && masterRecordsTable.Rows.Count > 0)
			{
				masterDbRow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)(masterRecordsTable.Rows[0]);
			}
			return masterDbRow;
		}

		/// <summary>
		/// Validated the activation key and computer key (for computer locked licences).
		/// </summary>
		/// <param name="activationKey">the activation key</param>
		/// <param name="computerKey">the computer key</param>
		/// <returns>true if license is valid, false otherwise</returns>
		public bool ValidateLicense(
		string activationKey,
		string computerKey,
		string computerId,
		string computerName,
		string qlmVersion,
		bool autoActivate,
		QlmAspService.EComputerType computerType,
		string clientVersion,
		bool requireComputerKeyMatch,
		bool allowGenericKeys,
		IsResult isResult,
		out int status,
		out QlmLicenseLib.EServerErrorCode serverErrorCode)
		{

			// Passed by reference to both validator calls so they can report expiry; nothing later
			// in this method reads it.
			bool bExpired = false;
			// The only assignment of true happens after the combined key validation succeeds;
			// every later failure branch resets it to false.
			bool result = false;

			// Defaults give every early return LS_INVALID and UnknownError unless the branch
			// assigns something more specific.
			activationLicenseKeyValidationMessage = string.Empty;
			status = (int)ELicenseStatus.LS_INVALID;
			serverErrorCode = QlmLicenseLib.EServerErrorCode.UnknownError;

			try
			{
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 170, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, "Started. ");

				// Both keys empty: nothing can be looked up, so the call ends with a warning
				// instead of an error image.
				if ((string.IsNullOrEmpty(activationKey)) && (string.IsNullOrEmpty(computerKey)))
				{
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotProvided;

					this.status = StatusValue.ErrorMissingArguments;
					currentStatusImage = WarningImage;
					activationLicenseKeyValidationMessage = QlmServerUtilsResources.MissingArguments;

					QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "No activation key or computer key provided.");

					return false;
				}

				// The master row is looked up by activation key only; a null row ends the call as
				// License_NotFound before any key decoding.
				CalneLio.LicenseInfoDs.qryLicenseInfoRow masterRecordDbRow = GetLicenseDbInfo(QlmContext, activationKey);

				if (null == masterRecordDbRow)
				{
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotFound;

					this.status = StatusValue.ErrorKeyNotFound;
					currentStatusImage = WarningImage;
					activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.LicenseNotFound, activationKey);
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 16, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "Activation key '" + activationKey + "' not found");

					return false;
				}

				// Stays none when the column is null or its text isn't an ELicenseModel name; it
				// is read again only when choosing the error code for a seat violation.
				QlmAspService.ELicenseModel licenseMode = QlmAspService.ELicenseModel.none;
				if (!(masterRecordDbRow.IsLicenseModelNull()))
				{
					try
					{
						licenseMode = (QlmAspService.ELicenseModel)Enum.Parse(typeof(QlmAspService.ELicenseModel), masterRecordDbRow.LicenseModel);
					}
					catch
					{
						// ignore conversion exceptions
					}
				}
				// Runs before the revoked check, so a disabled key still returns its user, product
				// and order fields through isResult.
				WriteLicenseInfoResult(QlmContext, isResult, masterRecordDbRow);

				bool foundActivationKeyLic = (null != masterRecordDbRow);
				// A disabled row is reported as revoked with LS_REVOKED, before any key decoding
				// takes place.
				if (null != masterRecordDbRow && masterRecordDbRow.Disabled)
				{
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Revoked;

					this.status = StatusValue.ErrorKeyRevoked;
					currentStatusImage = ErrorImage;
					activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.LicenseRevoked, activationKey);
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 135, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, activationLicenseKeyValidationMessage);

					status = (int)ELicenseStatus.LS_REVOKED;
					return false;
				}
				if (foundActivationKeyLic == false)
				{
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotFound;

					this.status = StatusValue.ErrorKeyNotFound;
					currentStatusImage = ErrorImage;
					activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.LicenseNotFound, activationKey);
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 136, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, activationLicenseKeyValidationMessage);

					status = 0;
					return false;
				}

				//
				// We have to get the license's product information (major/minor/encryption key) in order
				// to be able to decrypt the license key
				//
				if (false == ValidateActivationLicense(activationKey, computerKey, computerId))
				{
					// ValidateActivationLicense already set the status and message when the
					// product was missing; this replaces the message and adds
					// License_ProductNotFound, while this.status keeps the value that method left.
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;

					currentStatusImage = ErrorImage;
					activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.ProductNotFound);
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 137, QlmLicenseLib.QlmEventType.Error, "ValidateLicense",
						_caller, activationLicenseKeyValidationMessage);
					return false;
				}

				// allowGenericKeys is forwarded so the validator decides itself whether generic
				// keys decode.
				licValidateActivationLic = new LicenseValidator(product, allowGenericKeys);

				// Starting true lets an activation-key-only request, which skips the computer-key
				// check, continue to the second validation.
				alValid = true;

				// validate the computer key. Activation key must be validated first in 
				// order to retrieve the product encryption key. If the validation fails
				// the computer key value will be empty. 
				if (!(string.IsNullOrEmpty(computerKey)))
				{
					// Full validation of activation key, computer key and computer id; it fills
					// the message and the int status, which the activation-only pass below won't
					// overwrite when a computer key exists.
					alValid = licValidateActivationLic.ValidateLicense(activationKey, computerKey, computerId, true, true, ref bExpired, ref activationLicenseKeyValidationMessage, out status);
					this._numLics = licValidateActivationLic.license.NumberOfLicenses;

					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 110, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, "license activated: " + computerKey + " " + computerId + " isValid: " + alValid + " " + activationLicenseKeyValidationMessage);
				}

				// Continues only with an activation key and a passing computer-key check;
				// otherwise the else branch fails with LS_INVALID and License_NotValid.
				if(!(string.IsNullOrEmpty(activationKey)) && (true == alValid))
				{
					// A second validator is built from the product found by activation key alone,
					// because the first may have been found through the computer key.
					if(!(string.IsNullOrEmpty(computerKey)))
					{
						QlmLicenseLib.QlmLicense tempLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
						QlmServerUtils.QlmProduct findProduct = QlmDbUtils.FindProduct(QlmContext, prodManager, activationKey, computerId, tempLicense);

						if(null != findProduct)
						{
							licValidateComputerLic = new LicenseValidator(findProduct, allowGenericKeys);
						}
						else
						{
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 130, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "Product not found " + activationKey);

							this.status = StatusValue.ErrorProductNotFound;
							currentStatusImage = ErrorImage;
							activationLicenseKeyValidationMessage = QlmServerUtilsResources.ProductNotFound;
							serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;

							return false;
						}
					}
					else
					{
						QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 175, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, "Validation only activation license");
						// Without a computer key there is only one product, so the same validator
						// is reused.
						licValidateComputerLic = licValidateActivationLic;
					}

					// Separate message and status holders keep the activation-only pass from
					// overwriting what the computer-key pass reported.
					string computerKeyResult = string.Empty;
					int tempStatus = (int)ELicenseStatus.LS_INVALID;

					// Validates the activation key with an empty computer key and id; AND-ing
					// means both passes must succeed for alValid to stay true.
					alValid &= licValidateComputerLic.ValidateLicense(activationKey, string.Empty, string.Empty, true, false, ref bExpired, ref computerKeyResult, out tempStatus);
					this._numLics = licValidateComputerLic.license.NumberOfLicenses;

					// With a computer key present the status from the full validation above
					// remains the reported one.
					if(string.IsNullOrEmpty(computerKey))
					{
						// validating just the activation key: get back the status
						status = tempStatus;
					}
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 115, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, "*** " + activationKey + " " + _numLics + " " + activationLicenseKeyValidationMessage + " " + alValid + " " + tempStatus);

					// The activation-only message is used when the first pass produced no message,
					// or when validation failed overall so the failing reason is shown.
					if (string.IsNullOrEmpty(activationLicenseKeyValidationMessage) || !alValid)
						activationLicenseKeyValidationMessage = computerKeyResult;
				}
				else
				{
					// alValid true here means the activation key was empty; false means a key
					// failed validation.
					if (alValid)
					{
						QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 140, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "not all license numbers are valid");
					}
					else
					{
						QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 141, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, activationLicenseKeyValidationMessage);
					}

					alValid = false;

					this.status = StatusValue.ErrorLicenseKeyInvalid;
					currentStatusImage = ErrorImage;
					status = (int)ELicenseStatus.LS_INVALID;
					serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotValid;

					return false;
				}

				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 55, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, activationKey + " " + computerKey + " " + computerId + " " + licValidateActivationLic.license.NumberOfLicenses + " " + activationLicenseKeyValidationMessage + " " + alValid);

				// A passing key sets the success image and result, but the seat, registration and
				// expiry checks below can still turn result back to false.
				if (alValid == true)
				{
					currentStatusImage = SuccessImage;
					result = true;
				}
				else
				{
					currentStatusImage = ErrorImage;
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 20, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "License is not valid: " + activationKey + " " + computerKey + " " + computerId + " " + licValidateActivationLic.license.NumberOfLicenses + " " + activationLicenseKeyValidationMessage + " " + alValid);
					return false;
				}

				// some fields may have been skiped during validation because a key 
				// was not provided to complete the entire "check"
				if (string.IsNullOrEmpty(activationLicenseKeyValidationMessage))
				{
					// Fills a default message only when validation left none. Example: 1 license
					// gives the OneLicenseValid text, 5 licenses give MultipleLicenseValid.
					if (1 >= NumberOfLicenses)
						activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.OneLicenseValid, NumberOfLicenses, ProductName);
					else
						activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.MultipleLicenseValid, NumberOfLicenses, ProductName);
				}

				// Evaluation text replaces any earlier message and forces the success image for
				// demo licenses.
				if (IsDemoLicense)
				{
					currentStatusImage = SuccessImage;

					if (DemoDuration > 0)
						activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.EvaluationMessageDuration, DemoDuration, ProductName);
					else
						activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.EvaluationMessageSpecificDate, DemoExpiryDate, ProductName);
				}

				// Formats version text from qlmVersion and the product's latest version; no field
				// of this class changes.
				ShowVersionInfo(product, qlmVersion);

				// Generic and trial keys skip every seat and registration check, so the result
				// from key validation stands.
				if (licValidateActivationLic.license.LicenseType == ELicenseType.PermanentGeneric ||
					licValidateActivationLic.license.LicenseType == ELicenseType.Trial)
				{
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 180, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, "Product is generic license type: " + licValidateActivationLic.license.LicenseType);
				}
				else
				{
					// The -1 defaults persist when the license row can't be read. In that case
					// availableLicenses stays -1, which satisfies the violation test further down,
					// and numberOfLicenses -1 blocks auto-activation.
					bool boolCanRegisterComputer = false;
					int userID = -1;
					int availableLicenses = -1;
					int numberOfLicenses = -1;
					bool bSeatInactivate = false;

					// A false return means neither computers nor a license row were found; the
					// outer else then records the computer as illegal.
					if (GetLicensedComputers(ref activationKey, computerKey, ref ds, ref userID, ref availableLicenses, ref numberOfLicenses))
					{
						// Counts the seats in use before any activation so the auto-activate test
						// compares against the current count.
						_numInstalled = GetNumCopiesInstalled(ds);
						// Without a computer id or computer key there is nothing to match against
						// a registration, so the computer is treated as allowed.
						if (string.IsNullOrEmpty(computerId)
							||
							(string.IsNullOrEmpty(computerKey))
						)
						{
							boolCanRegisterComputer = true;
						}
						if (!boolCanRegisterComputer)
						{
							// Also reports through bSeatInactivate whether the registered computer
							// key differs from the one sent, when a match is required.
							boolCanRegisterComputer = IsComputerRegistered(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out bSeatInactivate);
						}

						if (!boolCanRegisterComputer)
						{
							QlmDbUtils.LogEvent(
								QlmContext,
								QlmCaller,
								_loggingLevel,
								30,
								QlmEventType.Information,
								"ValidateLicense",
								_caller,
								string.Format(
									"Computer '{0}' failed validation. Checking if auto-activate is allowed. Activation Key '{1}', comp key = '{2}'. LicensesUsed = {3}. LicensesPermitted = {4}",
									computerId,
									activationKey,
									computerKey,
									_numInstalled,
									numberOfLicenses
								)
							);

							// Auto-activation requires ForceActivation, an activation key, a free
							// seat and the caller's autoActivate flag. Example: 3 licenses with 2
							// installed activates; 3 installed does not.
							if (ForceActivation)
							{
								if (!(string.IsNullOrEmpty(activationKey)) && (_numInstalled < numberOfLicenses) && autoActivate)
								{
									// ActivateLicense ignores its own result here; registration is
									// re-checked directly because ActivateLicense refreshes ds,
									// the seat counts and _numInstalled.
									ActivateLicense(ref activationKey, computerKey, computerId, computerName, qlmVersion, computerType, ref userID, ref availableLicenses, ref numberOfLicenses);
									boolCanRegisterComputer = IsComputerRegistered(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out bSeatInactivate);
								}
							}

							if (!boolCanRegisterComputer)
							{
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 40, QlmLicenseLib.QlmEventType.Warning, "ValidateLicense", _caller, string.Format("Computer '{0}' could not be registered. Activation Key '{1}', comp key = '{2}'. LicensesUsed = {3}. LicensesPermitted = {4}", computerId, activationKey, computerKey, _numInstalled, numberOfLicenses));

								// Adds a display row for the rejected computer and counts it.
								// Example: 3 permitted and 3 installed becomes 4, which then trips
								// the violation check below.
								if (null != ds && ds.Tables.Count > 0)
								{
									DataTable registeredComputers = ds.Tables[0];
									DataRow newRow = registeredComputers.NewRow();
									newRow["computerID"] = computerId + " (not registered)";
									registeredComputers.Rows.Add(newRow);
									_numInstalled++;
								}
								result = false;
							}
							else
							{
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 45, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, string.Format("Computer '{0}' was activated. Activation Key '{1}', comp key = '{2}'. LicensesUsed = {3}. LicensesPermitted = {4}", computerId, activationKey, computerKey, _numInstalled, numberOfLicenses));
							}
						}

						// A violation is more computers than licenses, or a negative floating seat
						// count. The checks are ordered so that a violation outranks the
						// not-registered and key-mismatch outcomes.
						if (_numInstalled > numberOfLicenses || availableLicenses < 0)
						{
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 46, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, string.Format("License violation for computer '{0}'. Activation Key '{1}', comp key = '{2}'. LicensesUsed = {3}. LicensesPermitted = {4}", computerId, activationKey, computerKey, _numInstalled, numberOfLicenses));

							// The offending computer is recorded with the seat counts as the
							// reason text, before the error code is chosen.
							string reason = string.Format(QlmServerUtilsResources.IllegalLicenseWarningExeededSeats, numberOfLicenses, _numInstalled);
							InsertIllegalComputerToDatabase(userID, activationKey, computerKey, computerId, computerName, qlmVersion, _caller, reason, computerType, clientVersion);
							currentStatusImage = ErrorImage;
							result = false;

							// The first matching test picks the code: a cloud license model or
							// cloud computer key gives NoMoreActivations; otherwise the engine
							// version, an empty product feature set and the IsCloudEngine setting
							// are checked in that order.
							if (QlmLicenseLib.QlmLicense.IsLicenseModelCloudLicense(licenseMode) || QlmLicenseLib.QlmLicense.IsLicenseKeyCloudLicense(computerKey))
							{
								serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations;
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 215, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, $"Error code: {serverErrorCode}");
							}
							else if (QlmLicenseLib.QlmLicense.IsEngineVersion6OrHigher(this.spMgr.GetServerProperty(string.Empty, "LicenseEngine", "EngineType", string.Empty)))
							{
								serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 220, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, $"Error code: {serverErrorCode}");
							}
							else if (string.IsNullOrEmpty(product.GetAllFeatures()))
							{
								serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 225, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, $"Error code: {serverErrorCode}");
							}
							else if (this.spMgr.GetServerProperty(string.Empty, "LicenseEngine", "IsCloudEngine", true))
							{
								serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations;
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 230, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, $"Error code: {serverErrorCode}");
							}
							else
							{
								serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
								QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 235, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, $"Error code: {serverErrorCode}");
							}

							// Chooses the singular or plural violation text from the permitted
							// count, and includes the product name and installed count.
							if (numberOfLicenses <= 1)
							{
								activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseViolation, numberOfLicenses, product.Name, _numInstalled);
							}
							else
							{
								activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseViolationPlural, numberOfLicenses, product.Name, _numInstalled);
							}
						}
						else if (!boolCanRegisterComputer)
						{
							// Registration failed without exceeding seats, so the computer is
							// recorded and License_NotActivatedOnServer is returned.
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 47, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, string.Format("Computer '{0}' is not registered. Activation Key '{1}', comp key = '{2}'. LicensesUsed = {3}. LicensesPermitted = {4}", computerId, activationKey, computerKey, _numInstalled, numberOfLicenses));

							InsertIllegalComputerToDatabase(userID, activationKey, computerKey, computerId, computerName, qlmVersion, _caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);
							serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
							currentStatusImage = ErrorImage;
							activationLicenseKeyValidationMessage = QlmServerUtilsResources.LicenseNotRegistered;
							result = false;
						}
						else if (bSeatInactivate)
						{
							// The computer is registered but its stored computer key differs from
							// the one sent; it is recorded and License_ComputerKeyMismatch is
							// returned.
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 150, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller, "cannot register computer '" + computerId + "'. Activation Key '" + activationKey + "', comp key = '" + computerKey + "'. LicensesUsed = " + _numInstalled + ". LicensesPermitted = " + numberOfLicenses);

							InsertIllegalComputerToDatabase(userID, activationKey, computerKey, computerId, computerName, qlmVersion, _caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);
							serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch;
							currentStatusImage = ErrorImage;
							activationLicenseKeyValidationMessage = QlmServerUtilsResources.LicenseComputerKeyMismatch;
							result = false;
						}
						else
						{
							// Success path: the message is rebuilt from the database license count
							// rather than NumberOfLicenses.
							if (numberOfLicenses <= 1)
							{
								activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.OneLicenseValid, numberOfLicenses, ProductName);
							}
							else
							{
								activationLicenseKeyValidationMessage = string.Format(QlmServerUtilsResources.MultipleLicenseValid, numberOfLicenses, ProductName);
							}

							CalneLio.LicenseKeysDs.LicenseKeysRow dr = null;
							String features = null;
							int floatingSeatsInDb = -1;
							int numLicensesInDb = -1;

							// With no row the out values keep their defaults, MinValue dates and
							// -1 counts, which skip every adjustment below.
							dr = GetLicenseInfoFromDb(activationKey, out DateTime expiryDate, out DateTime maintenancePlanDate, out features, out floatingSeatsInDb, out numLicensesInDb);
							if (null != dr)
							{
								// These extra fields go only to isResult; the validation outcome
								// doesn't depend on them.
								if (isResult != null)
								{
									if (!dr.IsLicenseModelNull())
									{
										// Here LicenseModel is an integer column cast to the enum,
										// unlike the master row, whose text is parsed by name.
										QlmAspService.ELicenseModel licenseModel = (QlmAspService.ELicenseModel)(int)dr.LicenseModel;
										isResult.WriteUniqueResultEx("licenseModel", licenseModel.ToString());
									}
									if (!dr.IsMaintenanceRenewalDateNull())
									{
										DateTime timeStamp = dr.MaintenanceRenewalDate;
										// The maintenance date uses the current culture for the
										// month name, unlike the invariant-culture date written by
										// WriteLicenseInfoResult.
										isResult.WriteUniqueResultEx("maintenance_renewal_date", timeStamp.ToString("dd-MMM-yyyy HH:mm", CultureInfo.CurrentCulture));
									}
								}
							}

							// the number of licenses stored in the Db takes precedence
							if (numLicensesInDb > 0)
							{
								// A non-positive database value, including the -1 default, keeps
								// the count decoded from the key.
								_numLics = numLicensesInDb;
							}

							// Expiry dates
							//
							// Some keys don't have an expiry date ie if not provided when activated.
							if (expiryDate > IsUtils.IsDate.MinAspValue)
							{
								// Appends the database expiry date to the existing success
								// message, separated by two spaces.
								activationLicenseKeyValidationMessage = string.Concat(activationLicenseKeyValidationMessage, "  ", string.Format(QlmServerUtilsResources.EvaluationMessageSpecificDate, expiryDate));

								// The database date is sent back only when it differs from the
								// key's expiry date by a day or more. Example: a 12-hour
								// difference isn't sent; a 40-hour difference is.
								if (Math.Abs(expiryDate.Subtract(licValidateActivationLic.license.ExpiryDate).TotalHours) >= 24)
								{
									if (isResult != null)
									{
										isResult.WriteResultEx("expiryDate", expiryDate.ToString("dd-MMM-yyyy HH:mm"));
									}
								}

								// One day of grace applies. Example: at 10:00 on the 15th the
								// cut-off is 10:00 on the 14th, so an expiry of 12:00 on the 14th
								// is still valid.
								if (expiryDate < DateTime.Now.AddDays(-1))
								{
									serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Expired;
									activationLicenseKeyValidationMessage = String.Format(QlmServerUtilsResources.Res_ActivationKeyExpired, expiryDate);
									result = false;
									alValid = false;

									this.status = StatusValue.ErrorLicenseExpired;
									this.currentStatusImage = ErrorImage;
									status = (int)ELicenseStatus.LS_EXPIRED;
								}
							}
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 48, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, string.Format("Expiry Date = {0} {1} and {2}", expiryDate.ToString("dd-MMM-yyyy HH:mm"), licValidateActivationLic.license.ExpiryDate.ToString("dd-MMM-yyyy HH:mm"), _numLics));

							// A maintenance date is appended only when the key hasn't just been
							// marked expired, so the expiry message stays last.
							if (maintenancePlanDate != DateTime.MinValue)
							{
								if(serverErrorCode != QlmLicenseLib.EServerErrorCode.License_Expired)
								{							
									activationLicenseKeyValidationMessage = string.Concat(activationLicenseKeyValidationMessage, "  ", String.Format(QlmServerUtilsResources.Res_MaintenancePlanExpiresOn, maintenancePlanDate));
								}
							}

							// Features
							String keyFeatures = licValidateActivationLic.license.GetFeaturesAsString();
							// When the database features differ from the key's, they are returned;
							// an empty database value is sent as "All".
							if (keyFeatures != features)
							{
								if (isResult != null)
								{
									if (string.IsNullOrEmpty(features))
									{
										features = "All";
									}
									isResult.WriteResultEx("features", features);
								}
							}
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 49, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, string.Format("features = {0} {1}", features, keyFeatures));

							// Add (updated) number of licenses if required
							int keyNumberOfLicenses = licValidateActivationLic.license.NumberOfLicenses;
							// Seat counts are returned when the key and the database differ,
							// except for the pair key 1 and database 0. Example: key 5 with
							// database 3 sends "3"; key 1 with database 0 sends nothing.
							if (keyNumberOfLicenses != floatingSeatsInDb)
							{
								// sometimes if we have just purchased a license the number of licenses may
								// still not be updated on refresh. We really want to sync the table with the 
								// license key number of licenses without causing confusion
								if (keyNumberOfLicenses != 1 || floatingSeatsInDb != 0)
								{
									if (isResult != null)
									{
										isResult.WriteResultEx("numlicenses", floatingSeatsInDb.ToString());
									}
								}
							}

							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 51, QlmLicenseLib.QlmEventType.Information, "ValidateLicense", _caller, string.Format("Number of Licenses = {0} {1}", floatingSeatsInDb, keyNumberOfLicenses));
						}
					}
					else
					{
						// No computers or license row matched, so the computer is recorded as
						// illegal and reported as not activated on the server.
						InsertIllegalComputerToDatabase(userID, activationKey, computerKey, computerId, computerName, qlmVersion, _caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);

						currentStatusImage = ErrorImage;
						serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
						result = false;
						activationLicenseKeyValidationMessage = QlmServerUtilsResources.LicenseNotRegistered;
					}
				}
			}
			catch (Exception e)
			{
				// Any exception fails the call with its message, while serverErrorCode keeps
				// whatever value it last had.
				currentStatusImage = ErrorImage;
				activationLicenseKeyValidationMessage = e.Message;
				result = false;
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 50, QlmLicenseLib.QlmEventType.Error, "ValidateLicense", _caller,
					$"Exception: {e.Message}. actKey: {activationKey}. CompKey: {computerKey}");
			}

			return result;
		}

		private void WriteLicenseInfoResult(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult isResult, CalneLio.LicenseInfoDs.qryLicenseInfoRow masterRecordDbRow)
		{
			try
			{
				// Copies every non-null master row column into isResult with WriteUniqueResultEx.
				// ValidateLicense later writes "features", "expiryDate" and "licenseModel" again
				// through its own calls.
				if (null != masterRecordDbRow && null != isResult)
				{
					if (!masterRecordDbRow.IsCompanyNull())
					{
						isResult.WriteUniqueResultEx("userCompany", masterRecordDbRow.Company);
					}

					if (!masterRecordDbRow.IsOrganizationNameNull())
					{
                        isResult.WriteUniqueResultEx("userOrganizationName", masterRecordDbRow.OrganizationName);
					}

					if (!masterRecordDbRow.IsFullNameNull())
					{
						isResult.WriteUniqueResultEx("userFullName", masterRecordDbRow.FullName);
					}

					if (!masterRecordDbRow.IsEmailNull())
					{
						isResult.WriteUniqueResultEx("userEmail", masterRecordDbRow.Email);
					}

					if (!masterRecordDbRow.IsProductIDNull())
					{
						isResult.WriteUniqueResultEx("productID", masterRecordDbRow.ProductID.ToString());
					}

					if (!masterRecordDbRow.IsProductNameNull())
					{
						isResult.WriteUniqueResultEx("productName", masterRecordDbRow.ProductName);
					}

					if (!masterRecordDbRow.IsMajorVersionNull())
					{
						isResult.WriteUniqueResultEx("majorVersion", masterRecordDbRow.MajorVersion);
					}

					if (!masterRecordDbRow.IsMinorVersionNull())
					{
						isResult.WriteUniqueResultEx("minorVersion", masterRecordDbRow.MinorVersion);
					}

					if (!masterRecordDbRow.IsFeaturesNull())
					{
						isResult.WriteUniqueResultEx("features", masterRecordDbRow.Features);
					}

					if (!masterRecordDbRow.IsSubscriptionDurationNull())
					{
						isResult.WriteUniqueResultEx("duration", masterRecordDbRow.SubscriptionDuration.ToString());
					}

					if (!masterRecordDbRow.IsFloatingSeatsNull())
					{
                        isResult.WriteUniqueResultEx("floatingSeats", masterRecordDbRow.FloatingSeats.ToString());
					}

					if (!masterRecordDbRow.IsNumLicensesNull())
					{
                        isResult.WriteUniqueResultEx("numLicenses", masterRecordDbRow.NumLicenses.ToString());
					}

					if (!masterRecordDbRow.IsAvailableLicensesNull())
					{
                        isResult.WriteUniqueResultEx("availableLicenses", masterRecordDbRow.AvailableLicenses.ToString());
					}

					if (!masterRecordDbRow.IsActivationKeyNull())
					{
                        isResult.WriteUniqueResultEx("avkey", masterRecordDbRow.ActivationKey);
					}

					if (!masterRecordDbRow.IsUserData1Null())
					{
                        isResult.WriteUniqueResultEx("userData", masterRecordDbRow.UserData1);
					}

					if (!masterRecordDbRow.IsPropertiesNull())
					{
                        isResult.WriteUniqueResultEx("productProperties", masterRecordDbRow.Properties);
					}

					if (!masterRecordDbRow.IsOrderIDNull())
					{
						isResult.WriteUniqueResultEx("orderID", masterRecordDbRow.OrderID);
					}

					if (!masterRecordDbRow.IsOrderStatusNull())
					{
						isResult.WriteUniqueResultEx("orderStatus", masterRecordDbRow.OrderStatus);
					}

					if (!masterRecordDbRow.IsCommentNull())
					{
						isResult.WriteUniqueResultEx("comment", masterRecordDbRow.Comment);
					}

					if (!masterRecordDbRow.IsGenericLicenseNull())
					{
						// Booleans are sent as lowercase "true" or "false" instead of the .NET
						// "True" or "False".
						isResult.WriteUniqueResultEx("genericLicense", masterRecordDbRow.GenericLicense.ToString().ToLower());
					}

					if (!masterRecordDbRow.IsDisabledNull())
					{
						isResult.WriteUniqueResultEx("disabled", masterRecordDbRow.Disabled.ToString().ToLower());
					}

					if (!masterRecordDbRow.IsLegacyKeyNull())
					{
						isResult.WriteUniqueResultEx("legacyKey", masterRecordDbRow.LegacyKey);
					}

					if (!masterRecordDbRow.IsAffiliateIDNull())
					{
                        isResult.WriteUniqueResultEx("affiliateID", masterRecordDbRow.AffiliateID);
					}

					if (!masterRecordDbRow.IsReceiptIDNull())
					{
                        isResult.WriteUniqueResultEx("receiptID", masterRecordDbRow.ReceiptID);
					}

					if (!masterRecordDbRow.IsMaintenanceRenewalDateNull())
					{
                        // Dates use the invariant culture and a fixed year-first format, so the
                        // text doesn't depend on server locale.
                        isResult.WriteUniqueResultEx("maintenanceRenewalDate", masterRecordDbRow.MaintenanceRenewalDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
					}

					if (!masterRecordDbRow.IsSubscriptionExpiryDateNull())
					{
                        isResult.WriteUniqueResultEx("expiryDate", masterRecordDbRow.SubscriptionExpiryDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
					}

					if (!masterRecordDbRow.IsActivationDateNull())
					{
                        isResult.WriteUniqueResultEx("activationDate", masterRecordDbRow.ActivationDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
					}

					if (!masterRecordDbRow.IsReleaseDateNull())
					{
						isResult.WriteUniqueResultEx("releaseDate", masterRecordDbRow.ReleaseDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
					}

					if (!masterRecordDbRow.IsLicenseModelNull())
					{
						isResult.WriteUniqueResultEx("licenseModel", masterRecordDbRow.LicenseModel);
					}
				}
			}
			catch (Exception exc)
			{
				// Failures are logged and swallowed so a bad column doesn't abort license
				// validation.
				QlmDbUtils.LogEvent(qlmContext, QlmCaller, _loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, "WriteLicenseInfoResult", string.Empty, exc.Message);
			}
		}

		/// <summary>
		/// Gets the attributes of a given license key from the database
		/// </summary>
		/// <param name="activationKey">the license key to look info for</param>
		/// <param name="expiryDate">output parameter: after this call it contains the key's expiry date</param>
		/// <param name="maintenancePlanDate">output parameter: after this call it contains the maintenance renewal date</param>
		/// <param name="features">output parameter: after this call it contains the key's features information</param>
		/// <param name="floatingSeatsInDb">output parameter: the number of floating seats stored in the database</param>
		/// <param name="numLicensesInDb">output parameter: the number of licenses stored in the database</param>
		/// <returns>A Db Row in the license keys table</returns>
		LicenseKeysDs.LicenseKeysRow GetLicenseInfoFromDb(string activationKey, out DateTime expiryDate, out DateTime maintenancePlanDate, out String features, out int floatingSeatsInDb, out int numLicensesInDb)
		{
			// Defaults are set before any query so every out value is defined even on exception;
			// callers treat MinValue and -1 as absent.
			expiryDate = DateTime.MinValue;
			maintenancePlanDate = DateTime.MinValue;
			features = string.Empty;
			floatingSeatsInDb = -1;
			numLicensesInDb = -1;

			LicenseKeysDs.LicenseKeysRow masterDbRow = null;

			try
			{
				LicenseKeysDsTableAdapters.LicenseKeysTableAdapter da =
							new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
				da.Connection.ConnectionString = QlmContext.ConnectionString;

				LicenseKeysDs.LicenseKeysDataTable masterRecordsTable = null;

				masterRecordsTable = da.GetLicenseInfo(activationKey);

				if (null != masterRecordsTable && masterRecordsTable.Rows.Count > 0)
				{
					// Only the first row for the key is used; a missing row returns null with all
					// defaults.
					masterDbRow = (LicenseKeysDs.LicenseKeysRow)(masterRecordsTable.Rows[0]);

					// Any failure reading the expiry date leaves it at DateTime.MinValue without
					// affecting the other columns.
					try
					{
						if (!masterDbRow.IsSubscriptionDurationNull())
						{
							expiryDate = masterDbRow.SubscriptionExpiryDate;
						}
					}
					catch
					{
					}

					if (!masterDbRow.IsMaintenanceRenewalDateNull())
					{
						maintenancePlanDate = masterDbRow.MaintenanceRenewalDate;
					}

					if (!masterDbRow.IsFeaturesNull())
					{
						features = masterDbRow.Features;
					}

					if (!masterDbRow.IsFloatingSeatsNull())
					{
						floatingSeatsInDb = masterDbRow.FloatingSeats;
					}
					if (!masterDbRow.IsNumLicensesNull())
					{
						numLicensesInDb = masterDbRow.NumLicenses;
					}
				}
			}
			catch (Exception e)
			{
				// A query failure is logged and returns null; out values already read before the
				// failure keep their values.
				QlmDbUtils.LogEvent(
					QlmContext,
					"QlmFraudDetection",
					_loggingLevel,
					145,
					QlmLicenseLib.QlmEventType.Error,
					"FraudDetection.GetLicenseInfoFromDb",
					_caller,
					string.Format("Exception getting expiry dates for the license {0}. Error: {1}", activationKey, e.Message)
				);
			}

			return masterDbRow;
		}

		void ShowVersionInfo(QlmProduct p, string qlmVersion)
		{
			// Starts from the user version text when qlmVersion is given, then appends the
			// product's latest version text when the product has one.
			String strVersion = string.Empty;

			if (false == string.IsNullOrEmpty(qlmVersion))
			{
				strVersion = String.Format(QlmServerUtilsResources.UserVersion, qlmVersion);
			}

			if (false == string.IsNullOrEmpty(p.LatestVersion))
			{
				strVersion = string.Concat(strVersion, String.Format(QlmServerUtilsResources.LatestVersion, p.LatestVersion));
			}
		}

		void InsertIllegalComputerToDatabase(
			int userID,
			string activationKey,
			string computerKey,
			string computerId,
			string computerName,
			string qlmVersion,
			string userAddress,
			string reason,
			EComputerType computerType,
			string clientVersion
		)
		{

			// Without an activation key, a search of uninstalled and registered computers may fill
			// activationKey by reference before the record is written.
			if (string.IsNullOrEmpty(activationKey))
			{
				bool b = false;
				IsComputerRegistered(ref activationKey, computerId, computerKey, true, true, out b);
			}

			// The illegal-computer record is stamped with the server's local time.
			QlmDbUtils.InsertIllegalComputer(
				QlmContext,
				userID,
				activationKey,
				computerKey,
				computerId,
				computerName,
				DateTime.Now,
				qlmVersion,
				userAddress,
				reason,
				computerType,
				clientVersion
			);
		}

		bool ShouldSearchComputerRegisteredHistory()
		{
			// True when the connection string contains "OleDb" or "Npgsql" (case-sensitive);
			// IsComputerRegistered then compares computer ids through lower() instead of exact
			// equality.
			if ((dbConnection.ConnectionString.IndexOf("OleDb", 0) != -1) ||
					(dbConnection.ConnectionString.IndexOf("Npgsql", 0) != -1))
			{
				return true;
			}

			return false;
		}

		bool IsComputerRegistered(
			ref string activationKey,
			string computerId,
			string computerKey,
			bool searchHistory,
			bool requireComputerKeyMatch,
			out bool computerKeyMismatch
		)
		{
			string storedProcName = default(string);
			string computersTableName = default(string);
			string strFilter = default(string);
			bool bRegistered = false;
			computerKeyMismatch = false;

			try
			{
				// Returns false early without a computer id or a connection; a computer is never
				// found registered without an id.
				if (string.IsNullOrEmpty(computerId))
				{
					return false;
				}
				if (null == this.dbConnection)
				{
					return false;
				}

				// Example filter for key K and id PC1: "(passed_qc_vw.Status='Active') AND
				// computerLicenseKey='K' OR computerID='PC1'", with single quotes escaped in both
				// values.
				strFilter = string.Empty;

				if (!(string.IsNullOrEmpty(activationKey)))
					strFilter = string.Concat(strFilter, string.Format("computerLicenseKey='{0}'", IsMiscPT.EscapeSingleQuotes(activationKey)));

				if (!(string.IsNullOrEmpty(computerId)))
				{
					if (strFilter.Length > 0)
					{
						strFilter = string.Concat(strFilter, " OR ");
					}
					if (true == ShouldSearchComputerRegisteredHistory())
					{
						strFilter = string.Concat(strFilter, string.Format("lower(computerID)=lower('{0}')", IsMiscPT.EscapeSingleQuotes(computerId)));
					}
					else
					{
						strFilter = string.Concat(strFilter, string.Format("computerID='{0}'", IsMiscPT.EscapeSingleQuotes(computerId)));
					}
				}
				strFilter = string.Concat("(passed_qc_vw.Status='Active') AND ", strFilter);

				storedProcName = "passed_qc_vw";
				computersTableName = "qry_Computers";

				// searchHistory switches the first source to uninstalled computers; the fallback
				// source is qry_Computers either way.
				if (searchHistory)
				{
					storedProcName = "uninstalled_computers";
					computersTableName = "qry_Computers";
				}

				// Any row in the first table of the result counts as registered.
				DataSet computers = QlmDbUtils.GetDataSet(QlmContext, this.dbConnection, storedProcName, strFilter);
				bRegistered = DataSetHasRows(computers);

				QlmDbUtils.LogEvent(QlmContext, "QlmFraudDetection", this._loggingLevel, 75, QlmEventType.Verbose, "IsComputerRegistered", _caller,
					string.Format("GetDataSet: table = {0}, filter = {1}, found = {2}, connection type = {3}", storedProcName, strFilter, bRegistered, this.dbConnection.GetType().Name));

				// Only the fallback lookup can fill a missing activation key from the row it
				// found, and it compares computer keys from that row.
				if (!bRegistered)
				{
					computers = QlmDbUtils.GetDataSet(QlmContext, this.dbConnection, computersTableName, strFilter);
					bRegistered = DataSetHasRows(computers);

					QlmDbUtils.LogEvent(QlmContext, "QlmFraudDetection", this._loggingLevel, 80, QlmEventType.Verbose, "IsComputerRegistered", _caller,
						string.Format("GetDataSet: table = {0}, filter = {1}, found = {2}, connection type = {3}", computersTableName, strFilter, bRegistered, this.dbConnection.GetType().Name));

					if (bRegistered)
					{
						// The first matching row is the one used, even when several computers
						// match the filter.
						var validateActLicRow = computers.Tables[0].Rows[0];
						if ((string.IsNullOrEmpty(activationKey)))
						{
							//activation key was not supplied, so store what we found
							activationKey = Convert.ToString(validateActLicRow["activationKey"]);
						}
						// A mismatch is reported separately; bRegistered stays true, so callers
						// must check computerKeyMismatch themselves.
						if (requireComputerKeyMatch)
						{
							String dbComputerKey = Convert.ToString(validateActLicRow["computerKey"]);

							computerKeyMismatch = string.Compare(computerKey, dbComputerKey) != 0;

							QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 165, QlmLicenseLib.QlmEventType.Information, "IsComputerRegistered", _caller, string.Format("Comparing {0} and {1}. MisMatch = {2}", computerKey, dbComputerKey, computerKeyMismatch));
						}
					}
				}
				else if (requireComputerKeyMatch)
				{
					// On a first-source hit the stored computer key of its first row is compared,
					// with the same rule as the fallback.
					String dbComputerKey = Convert.ToString(computers.Tables[0].Rows[0]["computerKey"]);

					computerKeyMismatch = string.Compare(computerKey, dbComputerKey) != 0;

					QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 160, QlmLicenseLib.QlmEventType.Information, "IsComputerRegistered", _caller, string.Format("Comparing {0} and {1}. MisMatch = {2}", computerKey, dbComputerKey, computerKeyMismatch));
				}
			}
			catch (Exception e)
			{
				// An exception returns whatever bRegistered held when it was thrown, with no
				// mismatch flagged.
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, this._loggingLevel, 155, QlmLicenseLib.QlmEventType.Error, "IsComputerRegistered", _caller, String.Format("Exception cheking if computer is registered. key: {0}, id: {1}. {2}", activationKey, computerId, e.Message));
			}

			return (bRegistered);
		}

		int GetNumCopiesInstalled(DataSet ds)
		{
			int NumCopiesInstalled = 0;
			try
			{
				// A null set, no tables or no rows count as zero installs.
				if (null == ds || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
				{
					return 0;
				}

				// Rows with a null or empty computerID are skipped. Example: ids "PC1", "" and
				// DBNull count as 1.
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					if (false == string.IsNullOrEmpty(Convert.ToString(row["computerID"])))
						++NumCopiesInstalled;
				}
			}
			catch (Exception exc)
			{
				QlmDbUtils.LogEvent(QlmContext, "QlmFraudDetection", _loggingLevel, 95, QlmLicenseLib.QlmEventType.Error,
					"GetNumCopiesInstalled", _caller, "Failed to read number of license copies. Error: " + exc.Message);
			}

			return (NumCopiesInstalled);
		}
		/// <summary>
		/// Looks up the computers registered for a license and the license's seat information.
		/// </summary>
		/// <param name="activationKey">The activation key </param>
		/// <param name="computerKey">if an activation key is not given try to find the license by the computer key</param>
		/// <param name="ds">The registered computers for this license</param>
		/// <param name="userID">user Id</param>
		/// <param name="availableLicenses">Number of floating seats</param>
		/// <param name="numberOfLicenses">Number of licenses</param>
		/// <returns>true if the license was found</returns>
		bool GetLicensedComputers(ref string activationKey, string computerKey, ref DataSet ds, ref int userID, ref int availableLicenses, ref int numberOfLicenses)
		{
			String stringFilter = default(string);
			String storedProc = default(string);

			bool result = false;

			try
			{
				// Returns false when there is no connection or no key to search by, leaving ds and
				// the seat values untouched.
				if (null == this.dbConnection)
				{
					return false;
				}

				if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
				{
					return false;
				}

				// Example filter: "(activationkey='K')". Computers are read first; license info is
				// read only when no computer rows exist.
				if (!(string.IsNullOrEmpty(activationKey)))
				{
					stringFilter = string.Format("activationkey='{0}'", IsMiscPT.EscapeSingleQuotes(activationKey));
					stringFilter = string.Concat(stringFilter, ")");
					stringFilter = string.Concat("(", stringFilter);

					// Computer rows are read first; license info is read only when no computers
					// exist for the key.
					storedProc = "qry_Computers";
					ds = QlmDbUtils.GetDataSet(QlmContext, dbConnection, storedProc, stringFilter);

					// With no registered computers, ds is replaced by the license row itself, so
					// result is true only if the license exists.
					if (!DataSetHasRows(ds))
					{
						storedProc = "qryLicenseInfo";
						ds = QlmDbUtils.GetDataSet(QlmContext, dbConnection, storedProc, stringFilter);

						// Did we actually find the license in the database?!
						if (DataSetHasRows(ds))
						{
							result = true;
							try
							{
								DataRow drow = ds.Tables[0].Rows[0];

								// These casts throw on DBNull; the catch then leaves the remaining
								// values at their earlier contents and skips the legacy key check.
								userID = (int)drow["UserID"];
								availableLicenses = (int)drow["FloatingSeats"];
								numberOfLicenses = (int)drow["NumLicenses"];

								// Get the Legacy Key from the database (could be the same as  
								// the original activation key)
								if (!(DBNull.Value.Equals(drow["LegacyKey"])))
								{
									// A null or empty LegacyKey clears ds, so
									// GetNumCopiesInstalled returns 0 and no placeholder row can
									// be added.
									if (string.IsNullOrEmpty(Convert.ToString(drow["LegacyKey"])))
									{
										ds = null; // don't want to validate registered computers for the latest key !
									}
								}
								else
								{
									ds = null;  // don't want to validate registered computers for the latest key !
								}
							}
							catch
							{
							}
						}
					}
					else
					{
						// Registered computers were found, so the license counts as found even if
						// its seat values can't be read.
						result = true;
						DataSet licenses = QlmDbUtils.GetDataSet(QlmContext, dbConnection, "qryLicenseInfo", stringFilter);

						if (DataSetHasRows(licenses))
						{
							try
							{
								DataRow drow = licenses.Tables[0].Rows[0];

								userID = (int)drow["UserID"];
								availableLicenses = (int)drow["FloatingSeats"];
								numberOfLicenses = (int)drow["NumLicenses"];
							}
							catch
							{
							}
						}
					}
				}
				else if (!(string.IsNullOrEmpty(computerKey)))
				{
					// try to find the license by the computer key
					stringFilter = string.Format("computerKey='{0}'", IsMiscPT.EscapeSingleQuotes(computerKey));
					stringFilter = string.Concat(stringFilter, ")");
					stringFilter = string.Concat("(", stringFilter);

					// The computer-key path also prefers computer rows and falls back to the
					// license row, then reads the activation key from the first row found.
					storedProc = "qry_Computers";
					ds = QlmDbUtils.GetDataSet(QlmContext, dbConnection, storedProc, stringFilter);

					if (!DataSetHasRows(ds))
					{
						storedProc = "qryLicenseInfo";
						ds = QlmDbUtils.GetDataSet(QlmContext, dbConnection, storedProc, stringFilter);
					}

					if (DataSetHasRows(ds))
					{
						try
						{
							// Get the activationKey from the latest computer we found
							activationKey = Convert.ToString(ds.Tables[0].Rows[0]["ActivationKey"]);

							// Recursing with the recovered key takes the activation-key path,
							// which rebuilds ds and the seat values and hands the key back to the
							// caller by reference.
							if (!(string.IsNullOrEmpty(activationKey)))
							{
								result = GetLicensedComputers(ref activationKey, computerKey, ref ds, ref userID, ref availableLicenses, ref numberOfLicenses);
							}
						}
						catch
						{
							// the activation key will not be found on the user data
						}
					}
				}
			}
			catch (System.Exception exp)
			{
				// Exceptions go only to debug output, not the event log, and result keeps the
				// value it had.
				System.Diagnostics.Debug.WriteLine(exp.Message);
			}

			return result;
		}

		QlmLicenseLib.QlmLicense GetLicense(QlmServerUtils.QlmProduct p)
		{
			// Builds a license object defined for the product and using the communication key, so
			// ActivateLicense can call the activation service for it.
			QlmLicenseLib.QlmLicense l = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
			l.CommunicationEncryptionKey = CommunicationEncryptionKey;

			l.DefineProduct(
				p.ID,
				p.Name,
				p.MajorVersion,
				p.MinorVersion,
				p.EncryptionKey,
				p.GUID
			);

			return l;
		}

		/// <summary>
		/// Activate a license for the first time
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <param name="computerId"></param>
		/// <param name="computerName"></param>
		/// <param name="qlmVersion"></param>
		/// <param name="computerType"></param>
		/// <param name="userID">user Id</param>
		/// <param name="availableLicenses">Number of floating seats</param>
		/// <param name="numberOfLicenses">Number of licenses</param>
		/// <returns></returns>
		bool ActivateLicense(
			ref string activationKey,
			string computerKey,
			string computerId,
			string computerName,
			string qlmVersion,
			EComputerType computerType,
			ref int userID,
			ref int availableLicenses,
			ref int numberOfLicenses
		)
		{

			// ValidateLicense doesn't use this return value and re-checks registration itself
			// instead.
			bool result = false;

			try
			{
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 35, QlmLicenseLib.QlmEventType.Information, "ActivateLicense", _caller, String.Format("Attempting to activate computer {0}, license key {1}, computer key {2}, num copies installed {3}, num licenses {4}", computerId, activationKey, computerKey, _numInstalled, numberOfLicenses));
				// Needs product from ValidateActivationLicense, so this must run after that
				// lookup.
				QlmLicenseLib.QlmLicense l = GetLicense(product);

				string strSvrMsg = string.Empty;
				// The activation request goes to CommunityServerURL and the reply text comes back
				// in strSvrMsg, which ParseResults reads below.
				l.ActivateLicenseForUserEx2(CommunityServerURL, activationKey, string.Empty, computerId, computerName, qlmVersion, string.Empty, string.Empty, computerType, true, out strSvrMsg);
				// For connection strings containing "OLEDB" (case-sensitive), the thread pauses
				// five seconds before the database is read again.
				if (dbConnection.ConnectionString.IndexOf("OLEDB", 0) != -1)
				{
					System.Threading.Thread.Sleep(5000);
				}

				ILicenseInfo li = new LicenseInfo();
				string strResult = string.Empty;
				// Only a reply that parses successfully refreshes ds, the seat values and
				// _numInstalled; a failed parse is just logged.
				if (l.ParseResults(strSvrMsg, ref li, ref strResult))
				{
					GetLicensedComputers(ref activationKey, computerKey, ref ds, ref userID, ref availableLicenses, ref numberOfLicenses);

					if (ds != null)
					{
						if (ds.Tables.Count > 0)
						{
							_numInstalled = GetNumCopiesInstalled(ds);
						}
					}

					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 85, QlmLicenseLib.QlmEventType.Information, "ActivateLicense", _caller, "License activated. Num copies installed = " + _numInstalled);
				}
				else
				{
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 90, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", _caller, "Failed to activate license. " + strResult);
				}
			}
			catch (System.Exception exc)
			{
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 65, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", _caller, string.Format("{0}. Activation key: {1}, computer key: {2}, computer id: {3}", exc.Message, activationKey, computerKey, computerId));
			}

			return result;
		}

		bool DataSetHasRows(DataSet ds)
		{
			DataTable dt = null;
			bool b = false;

			// Only the first table matters; true means it exists and has at least one row.
			if (null != ds)
			{
				// Check if any licenses have been found
				if (ds.Tables.Count > 0)
				{
					dt = ds.Tables[0];
					if (dt != null)
					{
						b = dt.Rows.Count > 0;
					}
				}
			}

			return b;
		}

		/// <summary>
		/// Checks whether the bits of one value are all contained in the other
		/// </summary>
		/// <param name="nVal1">the status value</param>
		/// <param name="nVal2">the bits to compare with</param>
		/// <returns>true if either value contains all the bits of the other</returns>
		bool IsBitSet(int nVal1, int nVal2)
		{
			// True when either value's set bits all lie within the other. Examples: 6 and 2 give
			// 2, equal to the second, so true; 5 and 2 give 0, so false; a zero in either argument
			// makes it true.
			if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
				return true;

			return false;
		}

		bool ActivationKeyExists(string activationKey, out bool keyNotFound)
		{
			bool keyExists = false;

			// keyNotFound is set for an empty key or when the query returns no row; an exception
			// leaves both results false.
			keyNotFound = false;
			if (string.IsNullOrEmpty(activationKey))
			{
				keyNotFound = true;
				return keyExists;
			}

			try
			{
				DbCommand dbCommand = ZallaTra.ZallaTraFactory.CreateCommand(dbConnection);
				// The count is turned into a single bit column, so the reader returns one row
				// whose value is cast to bool.
				string strCommand = string.Format("SELECT CAST(CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END AS BIT) AS ActKeyExists FROM qryLicenseInfo WHERE activationkey='{0}'", IsMiscPT.EscapeSingleQuotes(activationKey));
				dbCommand.CommandText = strCommand;

				DbDataReader reader = ZallaTra.ZallaTraFactory.ExecuteReader(dbCommand);

				// A value that can't be cast to bool is treated as not existing.
				if (reader.Read())
				{
					try
					{
						keyExists = (bool)(reader["ActKeyExists"]);
					}
					catch
					{
						keyExists = false;
					}
				}
				else
				{
					keyNotFound = true;
				}
			}
			catch
			{
			}

			return keyExists;
		}
		/// <summary>
		/// Returns true only when the IP resolves to a location code found in the configured list;
		/// every missing setting, lookup failure or exception returns false.
		/// </summary>
		public bool IsCountryBlocked(string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
		{
			message = string.Empty;

			try
			{
				// Always log that this function is called
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 185, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty, "Checking country blocking for " + userIP);
				// An empty IP or an unset lookup file path disables blocking for the call.
				if (string.IsNullOrEmpty(userIP))
				{
					return false;
				}

				string ipAddressLookupFilePath = this.spMgr.GetServerProperty(string.Empty, "QlmServer", "IpLookupFilePath", string.Empty);
				if (string.IsNullOrEmpty(ipAddressLookupFilePath))
				{
					return false;
				}
				string ipAddressLookupFile = this.spMgr.GetServerProperty(string.Empty, "QlmServer", "IpLookupFile", string.Empty);

				// The two listed addresses skip the lookup entirely and are logged as a failed
				// country lookup.
				if (!String.Equals(userIP, "172.0.0.1") && !String.Equals(userIP, "127.0.0.1"))
				{
					QlmHardware h = new QlmHardware();
					string strRC;
					// An empty location result means the address couldn't be placed, so it isn't
					// blocked.
					string igl = h.GetGeographicLocation(ipAddressLookupFilePath, userIP, ipAddressLookupFile, out strRC);

					if (!string.IsNullOrEmpty(igl))
					{
						string blockedCountries = this.spMgr.GetServerProperty(string.Empty, serverPropertyCategory, serverPropertyName, string.Empty);
						if (!String.IsNullOrEmpty(blockedCountries))
						{
							// The list accepts ';' or ',' as separators, and empty entries are
							// dropped. Example: "US;CA,FR" yields US, CA and FR.
							char[] splitter = { ';', ',' };
							string[] blockedCountriesArray;
							blockedCountriesArray = blockedCountries.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 190, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty, string.Format("Blocked locations setting (length {0}): {1}. ISO Lookup result: {2}", blockedCountries.Length, blockedCountries, igl));

							// The comparison ignores case, so "us" in the setting matches "US"
							// from the lookup.
							for (int i = 0; i < blockedCountriesArray.Length; ++i)
							{
								if (String.Equals(blockedCountriesArray[i], igl, System.StringComparison.CurrentCultureIgnoreCase))
								{
									// The message text is fixed and doesn't name the matched
									// location.
									message = String.Format("Your location is blocked. Code: {0}", 7);
									return true;
								}
							}
						}
						else
						{
							QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 195, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty, "Country blocking is not configured");
						}
					}
				}
				else
				{
					QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 200, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty, "Country Lookup failed for '" + userIP + "'");
				}
			}
			catch (Exception exc)
			{
				// Any exception is logged and the caller is not blocked.
				QlmDbUtils.LogEvent(QlmContext, QlmCaller, _loggingLevel, 205, QlmLicenseLib.QlmEventType.Error, "IsCountryBlocked", string.Empty, exc.Message);
			}
			return false;
		}

	}
}
