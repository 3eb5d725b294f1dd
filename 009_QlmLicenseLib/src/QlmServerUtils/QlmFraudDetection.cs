#nullable enable
#pragma warning disable CS1591 // Ignoring missing XML Comment warnings
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using QlmLicenseLib;

namespace QlmServerUtils
{
	/// <summary>
	/// This class detects fraudulent activations or usage of a license.
	/// </summary>	    
	public class QlmFraudDetection
	{
		/// <summary>
		/// Status enumeration
		/// </summary>
		public enum StatusValue
		{
			/// <summary>
			/// Status is not set
			/// </summary>
			NotSet = 0,
			/// <summary>
			/// Missing arguments detected
			/// </summary>
			ErrorMissingArguments = 1,
			/// <summary>
			/// Product not found
			/// </summary>
			ErrorProductNotFound = 2,
			/// <summary>
			/// License or computer key is invalid
			/// </summary>
			ErrorLicenseKeyInvalid = 3,
			/// <summary>
			/// License or computer key is valid
			/// </summary>
			SuccessLicenseKeyValid = 4,
			/// <summary>
			/// The license or computer is blacklisted.
			/// </summary>
			ErrorKeyRevoked = 5,
			/// <summary>
			/// The license cannot be found.
			/// </summary>
			ErrorKeyNotFound = 6,
			/// <summary>
			/// The license is expired.
			/// </summary>
			ErrorLicenseExpired = 7
		}

		private const string QlmClassName = "QlmFraudDetection";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="qlmContext">Qlm execution context, using Microsoft.Data.SqlClient (for SQL Server or Azure SQL StorageEngines).</param>
		/// <param name="webServiceUrl">Url to Activation WebService - Deprecated, should be empty.</param>
		/// <param name="communicationEncryptionKey">communication key for Activation WebService - Deprecated, should be empty.</param>
		/// <param name="dbConnection">A DbConnection using Microsoft.Data.SqlClient or OleDb.</param>
		/// <param name="productMgr">A Products manager.</param>
		/// <param name="spMgr">A Server Properties manager.</param>
		/// <param name="loggingLevel">Logging level.</param>
		/// <param name="caller">Source of the call, for logging purposes.</param>
		public QlmFraudDetection(QlmServerHelper.QlmContext qlmContext, string webServiceUrl, string communicationEncryptionKey,
						  DbConnection dbConnection, QlmProductMgr productMgr, QlmServerPropertyMgr spMgr, int loggingLevel, string caller)
		{
			m_connection = dbConnection;
			m_webServiceUrl = webServiceUrl;
			m_communicationEncryptionKey = communicationEncryptionKey;
			m_loggingLevel = loggingLevel;
			m_caller = caller;
			m_qlmContext = qlmContext;
			m_productMgr = productMgr;
			m_spMgr = spMgr;
		}

		/// <summary>
		/// The Status value after calling ValidateLicense.
		/// </summary>
		public StatusValue Status { get => m_status; }

		/// <summary>
		/// The Success image to display
		/// </summary>
		public string SuccessImage { get => m_successImage; set => m_successImage = value; }

		/// <summary>
		/// The Error image to display
		/// </summary>
		public string ErrorImage { get => m_errorImage; set => m_errorImage = value; }


		/// <summary>
		/// The Warning image to display
		/// </summary>
		public string WarningImage { get => m_warningImage; set => m_warningImage = value; }

		/// <summary>
		/// The current status image to display
		/// </summary>
		public string CurrentStatusImage { get => m_currentStatusImage; }

		/// <summary>
		/// True if the license key is valid.
		/// </summary>
		public bool LicenseKeyValid { get => m_licenseKeyValid; }

		/// <summary>
		/// The Validation message.
		/// </summary>
		public string LicenseKeyValidationMessage { get => m_licenseKeyValidationMessage; }

		/// <summary>
		/// Number of Licenses available for the current License Key.
		/// </summary>
		public int NumberOfLicenses { get => m_numberOfLicenses; }

		/// <summary>
		/// The ProductName of the matching product.
		/// </summary>		
		public string ProductName
		{
			get
			{
				if (m_product != null)
				{
					return m_product.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// The matching Product
		/// </summary>
		public QlmProduct? Product { get => m_product; }

		/// <summary>
		/// DataSet containing all computers registered
		/// </summary>
		public System.Data.DataSet? RegisteredComputersDataSet { get => m_registeredComputersDataSet; }

		/// <summary>
		/// If True the current license is a demo license.
		/// </summary>
		public bool IsDemoLicense
		{
			get
			{
				if (m_licenseValidator != null && m_licenseValidator.license != null)
				{
					ELicenseStatus status = m_licenseValidator.license.GetStatus();
					return IsFlagSet((int)status, 4);
				}
				return false;
			}
		}

		/// <summary>
		/// License Type
		/// </summary>
		public ELicenseType LicenseType
		{
			get
			{
				if (m_licenseValidator != null && m_licenseValidator.license != null)
				{
					return m_licenseValidator.license.LicenseType;
				}
				// Activation is reported as the type until ValidateLicense has built a validator.
				return ELicenseType.Activation;
			}
		}

		/// <summary>
		/// License Status
		/// </summary>
		public int LicenseStatus
		{
			get
			{
				if (m_licenseValidator != null && m_licenseValidator.license != null)
				{
					return (int)m_licenseValidator.license.GetStatus();
				}
				// 8 is returned when no license has been validated yet. It matches the initial
				// status in ValidateLicense.
				return 8;
			}
		}

		/// <summary>
		/// Number of days for the demo license.
		/// </summary>
		public int DemoDuration
		{
			get
			{
				if (m_licenseValidator != null && m_licenseValidator.license != null)
				{
					return m_licenseValidator.license.Duration;
				}
				return 0;
			}
		}

		/// <summary>
		/// Expiry Date for demo license
		/// </summary>
		public DateTime DemoExpiryDate
		{
			get
			{
				if (m_licenseValidator != null && m_licenseValidator.license != null)
				{
					return m_licenseValidator.license.ExpiryDate;
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Number of Computers registered with current Activation Key.
		/// </summary>
		public int NumCopiesInstalled
		{
			get { return m_numCopiesInstalled; }
		}

		/// <summary>
		/// If True the specified machine with 'ComputerKey' will be automatically registered.
		/// </summary>
		public bool ForceActivation { get => m_forceActivation; set => m_forceActivation = value; }

		#region Member functions

		/// <summary>
		/// use activation key or computer key to find the product.
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <param name="computerId"></param>
		/// <returns></returns>
		private bool FindProduct(string activationKey, string computerKey, string computerId)
		{
			bool ret = false;
			try
			{
				// This license object is passed to FindProduct as working state and is not kept.
				QlmLicenseLib.QlmLicense licenseObj = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

				if (string.IsNullOrEmpty(computerKey))
				{
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 105, QlmEventType.Information, "FraudDetection.FindProduct", m_caller,
										string.Format("Activation Key: {0}, ComputerKey is empty", activationKey));
					// With no computer key, only the activation key can locate the product.
					m_product = QlmDbUtils.FindProduct(m_qlmContext, m_productMgr, activationKey, computerId, licenseObj);
					computerKey = string.Empty;

				}
				else
				{
					// The computer key is tried first, then the activation key as a fallback.
					m_product = QlmDbUtils.FindProduct(m_qlmContext, m_productMgr, computerKey, computerId, licenseObj);
					if (m_product == null)
					{
						QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 125, QlmEventType.Information, "FraudDetection.FindProduct", m_caller,
										"Could not find product that corresponds to ComputerKey: " + computerKey + " and ComputerID: " + computerId);
						m_product = QlmDbUtils.FindProduct(m_qlmContext, m_productMgr, activationKey, computerId, licenseObj);
					}
				}
				if (m_product == null)
				{
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 10, QlmEventType.Error, "FraudDetection.FindProduct", m_caller,
						string.Format("The product that corresponds to ActivationKey={0} was not found", activationKey));
					m_status = StatusValue.ErrorProductNotFound;
					m_currentStatusImage = m_errorImage;
					m_licenseKeyValidationMessage = QlmServerUtilsResources.ProductNotFound;
				}
				else
				{
					ret = true;
				}

			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 60, QlmEventType.Error, "FraudDetection.FindProduct", m_caller,
					string.Format("Exception finding product: {0}. ActivationKey={1}, ComputerKey={2}, ComputerID={3}",
					ex.Message, activationKey, computerKey, computerId));
			}

			return ret;
		}

		/// <summary>
		/// Find LicenseInfo by the ActivationKey.
		/// </summary>
		/// <returns>The row in qryLicenseInfo with the data. If null there was no license key information.</returns>
		private CalneLio.LicenseInfoDs.qryLicenseInfoRow? GetLicenseInfo(QlmServerHelper.QlmContext qlmContext, string activationKey)
		{
			CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qryLicenseInfoTbl = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
			qryLicenseInfoTbl.Connection.ConnectionString = qlmContext.ConnectionString;
			CalneLio.LicenseInfoDs.qryLicenseInfoDataTable? licenseInfoTable = qryLicenseInfoTbl.GetLicenseInfo(activationKey);
			CalneLio.LicenseInfoDs.qryLicenseInfoRow? row = null;
			if (licenseInfoTable != null && licenseInfoTable.Rows.Count > 0)
			{
				row = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)licenseInfoTable.Rows[0];
			}
			return row;
		}

		/// <summary>
		/// Checks the validity of the specified activation and computer key.
		/// </summary>
		/// <param name="activationKey">The activation key provided by the customer. This key is required.</param>
		/// <param name="computerKey">The optional computerkey. This key is provided by QLM in response to a GetKeyID call.  It is required for Subscription/VersionUpgrade licenses. It is not required for (Permanent and Appllication Demo). If the activation key provided is a generic activation key the computerKey can be empty even for subscriptions.</param>
		/// <param name="computerId">The computerId of the client's machine. ComputerId is required for (Permanent, Appllication Demo). It is required for subscriptions if we must activate the software automatically.</param>
		/// <param name="computerName">Machine Name of the specified machine.</param>
		/// <param name="qlmVersion">Version of the QLM Client. If empty QLM version will not be validated.</param>
		/// <param name="autoActivate">Controls whether the computer will be activated automatically if there is enough licenses</param>
		/// <param name="computerType">Type of computer.</param>
		/// <param name="clientVersion">Client Version.</param>
		/// <param name="requireComputerKeyMatch">If True then the computerKey is <b>required</b> if a computer is already registered with activationKey.</param>
		/// <param name="allowGenericKeys">If True then generic keys will be allowed.</param>
		/// <param name="isResult">Class that will be used to write info into the result XML.</param>
		/// <param name="status">Validation status as an integer.</param>
		/// <param name="serverErrorCode">The server error code.</param>
		/// <returns>True if the license is valid</returns>
		/// <remarks>In the event of an error, reason will be automatically be provided.
		/// This function will return false if:
		/// * The product was not found in the products triad.
		/// * The activation key provided does not match the product.
		/// * Floating licenses number exceeded.
		/// * The license is not <b>Permanent</b>, and the computer key does not match the activation key.
		/// </remarks>
		public bool ValidateLicense(string activationKey, string computerKey, string computerId, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType,
			string clientVersion, bool requireComputerKeyMatch, bool allowGenericKeys, Brilanor.IsResult isResult, out int status, out EServerErrorCode serverErrorCode)
		{
			bool isValid = false;
			bool isValidTmp = false;
			m_licenseKeyValidationMessage = string.Empty;
			// 8 is the fallback status, the same value LicenseStatus reports when no license is
			// loaded.
			status = 8;
			serverErrorCode = EServerErrorCode.UnknownError;

			try
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 170, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller, " Start");
				// If both activationKey and computerKey are empty: issue an Error 1 (MissingArguments)
				if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
				{
					serverErrorCode = EServerErrorCode.License_MissingArgument;
					m_status = StatusValue.ErrorMissingArguments;
					m_currentStatusImage = m_warningImage;
					m_licenseKeyValidationMessage = QlmServerUtilsResources.MissingArguments;

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 15, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
						string.Format("The activation key and computer key are not specified."));
					return false;
				}

				//First we see if the key exists in the ActivationKeys		
				CalneLio.LicenseInfoDs.qryLicenseInfoRow? infoRow = GetLicenseInfo(m_qlmContext, activationKey);
				if (infoRow == null)
				{
					serverErrorCode = EServerErrorCode.License_NotFound;
					m_status = StatusValue.ErrorKeyNotFound;
					m_currentStatusImage = m_warningImage;
					m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseNotFound, activationKey);

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 16, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
						"The activation key " + activationKey + " was not found .");
					return false;
				}

				ELicenseModel licenseModel = ELicenseModel.none;
				if (!infoRow.IsLicenseModelNull())
				{
					try
					{
						// A model string that does not parse leaves the model as none, which then
						// falls through to the server property checks when choosing the error
						// code.
						licenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), infoRow.LicenseModel);
					}
					catch
					{
						// ignore.
					}
				}

				//Write Info into the result.
				WriteQlmInfoResult(m_qlmContext, isResult, infoRow);

				bool blacklisted = (infoRow == null);

				// Determine if the key was revoked.
				if (infoRow != null && !infoRow.IsDisabledNull() && infoRow.Disabled)
				{
					serverErrorCode = EServerErrorCode.License_Revoked;
					m_status = StatusValue.ErrorKeyRevoked;
					m_currentStatusImage = m_errorImage;
					m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseRevoked, activationKey);

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 135, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
										m_licenseKeyValidationMessage);
					// A revoked key reports status 2048, distinct from the other failure paths.
					status = 2048;
					return false;
				}

				if (blacklisted)
				{
					serverErrorCode = EServerErrorCode.License_NotFound;
					m_status = StatusValue.ErrorKeyNotFound;
					m_currentStatusImage = m_errorImage;
					m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseNotFound, activationKey);

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 136, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
										m_licenseKeyValidationMessage);
					status = 0;
					return false;
				}

				if (!FindProduct(activationKey, computerKey, computerId))
				{
					serverErrorCode = EServerErrorCode.License_NoProduct;
					m_currentStatusImage = m_errorImage;
					m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.ProductNotFound);
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 137, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
										m_licenseKeyValidationMessage);
					return false;
				}

				m_licenseValidator = new LicenseValidator(m_product, allowGenericKeys);
				m_licenseKeyValid = true;
				if (!string.IsNullOrEmpty(computerKey))
				{
					m_licenseKeyValid = m_licenseValidator.ValidateLicense(activationKey, computerKey, computerId, true, true, ref isValidTmp, ref m_licenseKeyValidationMessage, out status);

					m_numberOfLicenses = m_licenseValidator.license.NumberOfLicenses;

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 110, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
								string.Format("Validated computer key. ComputerKey={0}, ComputerID={1}, licenseValid={2}, Message={3}",
			   computerKey, computerId, m_licenseKeyValid.ToString(), m_licenseKeyValidationMessage));
				}

				if (!string.IsNullOrEmpty(activationKey) && m_licenseKeyValid)
				{
					// now validate the product with the activation key.
					if (!string.IsNullOrEmpty(computerKey))
					{
						QlmLicense licenseObj = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
						// With a computer key, m_product may have been found through that key. The
						// activation key is resolved separately so it is validated against its own
						// product.
						QlmProduct? prod = QlmDbUtils.FindProduct(m_qlmContext, m_productMgr, activationKey, computerId, licenseObj);
						if (prod != null)
						{
							m_licenseValidatorNoComputerKey = new LicenseValidator(prod, allowGenericKeys);
						}
						else
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 130, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
																		string.Format("The product that corresponds to ActivationKey={0} was not found", activationKey));
							m_status = StatusValue.ErrorProductNotFound;
							m_currentStatusImage = m_errorImage;
							m_licenseKeyValidationMessage = QlmServerUtilsResources.ProductNotFound;
							serverErrorCode = EServerErrorCode.License_NoProduct;
							return false;
						}
					}
					else
					{
						QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 175, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									"No computerKey was specified. Using default LicenseValidator.");
						m_licenseValidatorNoComputerKey = m_licenseValidator;
					}

					string message2 = string.Empty;
					int status2 = 8;
					// The activation key is validated again without the computer key. The &= means
					// both validations must pass for the license to stay valid.
					m_licenseKeyValid &= m_licenseValidatorNoComputerKey.ValidateLicense(activationKey, string.Empty, string.Empty, true, false, ref isValidTmp, ref message2, out status2);

					m_numberOfLicenses = m_licenseValidatorNoComputerKey.license.NumberOfLicenses;

					// Only without a computer key does the activation-only status replace the
					// status from the computer key validation.
					if (string.IsNullOrEmpty(computerKey))
					{
						// Force the use of the status2, because there was no ComputerKey specified.
						// and most likely we need to send SubsExpired, VersionUpgradeExpired or CertificateExpired.
						status = status2;
					}

					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 115, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
							string.Format("Validated activation key. ActivationKey={0}, NumberOfLicense={1}, Message={2}, licenseValid={3}, Status={4}",
						   activationKey, m_numberOfLicenses.ToString(), m_licenseKeyValidationMessage, m_licenseKeyValid.ToString(), status2.ToString()));

					// The activation-only message replaces the first one when the first is empty
					// or the combined result failed, so the reported reason matches the failure.
					if (string.IsNullOrEmpty(m_licenseKeyValidationMessage) || !m_licenseKeyValid)
					{
						m_licenseKeyValidationMessage = message2;
					}
				}
				else
				{
					if (m_licenseKeyValid)
					{
						QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 140, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
										string.Format("The activation key is not specified."));
					}
					else
					{
						QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 141, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
											m_licenseKeyValidationMessage);
					}
					m_licenseKeyValid = false;
					m_status = StatusValue.ErrorLicenseKeyInvalid;
					m_currentStatusImage = m_errorImage;
					status = 8;
					serverErrorCode = EServerErrorCode.License_NotValid;
					return false;
				}


				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 55, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
						string.Format("Validated license. ActivationKey={0}, ComputerKey={1}, ComputerID={2}, NumberOfLicense={3}, Message={4}, licenseValid={5}",
					   activationKey, computerKey, computerId, m_licenseValidator.license.NumberOfLicenses.ToString(), m_licenseKeyValidationMessage, m_licenseKeyValid.ToString()));
				if (m_licenseKeyValid)
				{
					m_currentStatusImage = m_successImage;
					isValid = true;
				}
				else
				{
					m_currentStatusImage = m_errorImage;
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 20, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
						string.Format("Error validating license. ActivationKey={0}, ComputerKey={1}, ComputerID={2}, NumberOfLicense={3}, Message={4}, licenseValid={5}",
						activationKey, computerKey, computerId, m_licenseValidator.license.NumberOfLicenses.ToString(), m_licenseKeyValidationMessage, m_licenseKeyValid.ToString()));
					return false;
				}

				if (m_licenseKeyValidationMessage.Length == 0)
				{
					if (NumberOfLicenses <= 1)
					{
						m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.OneLicenseValid,
						NumberOfLicenses, ProductName);
					}
					else
					{
						m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.MultipleLicenseValid,
						NumberOfLicenses, ProductName);
					}
				}
				if (IsDemoLicense)
				{
					m_currentStatusImage = m_successImage;
					if (DemoDuration > 0)
					{
						m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.EvaluationMessageDuration,
						DemoDuration, ProductName);
					}
					else
					{
						m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.EvaluationMessageSpecificDate, DemoExpiryDate.ToShortDateString(), ProductName);
					}
				}

				CheckProductVersion(m_product, qlmVersion);

				// Generic and trial licenses skip all machine registration and seat accounting.
				if (m_licenseValidator.license.LicenseType == ELicenseType.PermanentGeneric || m_licenseValidator.license.LicenseType == ELicenseType.Trial)
				{
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 180, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
						string.Format("Generic license detected. License Type: {0}", m_licenseValidator.license.LicenseType));
				}
				else
				{

					bool isRegistered = false;
					// Now search to see if the computerKey is contained within activationKey.
					int userId = -1;
					int availableLicenses = -1;
					int numLicenses = -1;
					bool writeComputerKeyMismatchWarning = false;
					bool checkComputerKeyMismatch = requireComputerKeyMatch;

					// FindLicense may fill in activationKey through the ref parameter when only a
					// computer key was usable. The later registration checks and logs see that
					// resolved key.
					if (FindLicense(ref activationKey, computerKey, ref m_registeredComputersDataSet, ref userId, ref availableLicenses, ref numLicenses))
					{
						m_numCopiesInstalled = GetNumberOfActivatedComputers(m_registeredComputersDataSet);

						// Without both a computer ID and a computer key there is nothing to match
						// against a registered machine. In that case the request is treated as
						// registered and only the seat count is checked.
						if (string.IsNullOrEmpty(computerId) || string.IsNullOrEmpty(computerKey))
						{
							isRegistered = true;
						}
						else
						{
							isRegistered = IsComputerRegistered(ref activationKey, computerId, computerKey, false, checkComputerKeyMismatch, out writeComputerKeyMismatchWarning);
						}

						if (!isRegistered)
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 30, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									string.Format("Computer {0} is not registered. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
										computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

							if (m_forceActivation)
							{
								// Now, register the machine with the license.
								if (!string.IsNullOrEmpty(activationKey) && (m_numCopiesInstalled < numLicenses) && autoActivate)
								{
									ReactivateComputer(ref activationKey, computerKey, computerId, computerName, qlmVersion, computerType, ref userId, ref availableLicenses, ref numLicenses);
									// Registration is confirmed by querying the tables again
									// rather than by what ReactivateComputer returns.
									isRegistered = IsComputerRegistered(ref activationKey, computerId, computerKey, false, checkComputerKeyMismatch, out writeComputerKeyMismatchWarning);
								}
							}

							if (!isRegistered)
							{
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 40, QlmEventType.Warning, "FraudDetection.ValidateLicense", m_caller,
									   string.Format("Computer {0} could not be registered. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
											computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

								if (m_registeredComputersDataSet != null && m_registeredComputersDataSet.Tables.Count > 0)
								{
									// Let's add the computer to the dataset with a marker that will make the client program know that the computer cannot be registered.
									System.Data.DataTable dataTable = m_registeredComputersDataSet.Tables[0];
									System.Data.DataRow newRow = dataTable.NewRow();
									// A marker row is added so the client sees this machine in the
									// returned list flagged as not registered.
									newRow["ComputerId"] = computerId + " - [Not Registered]";
									dataTable.Rows.Add(newRow);
									// Keeps the count equal to the rows in the dataset. The
									// increment can itself push the count over the limit: for
									// example, 3 installed with 3 licenses becomes 4 > 3, and the
									// seat violation branch below fires.
									m_numCopiesInstalled++; // Accounts for the above additional line.
								}

								isValid = false;
							}
							else
							{
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 45, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									string.Format("Computer {0} was registered successfully. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
											computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));
							}
						}

						// Check for license violations.
						if (m_numCopiesInstalled > numLicenses || availableLicenses < 0)
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 46, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
										string.Format("Detected illegal computer {0}. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
											computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

							// Log it
							string msg = string.Format(QlmServerUtilsResources.IllegalLicenseWarningExeededSeats, numLicenses, m_numCopiesInstalled);
							// Log the illegal computer.
							LogIllegalComputer(userId, activationKey, computerKey, computerId, computerName, qlmVersion, m_caller, msg, computerType, clientVersion);

							m_currentStatusImage = m_errorImage;
							isValid = false;

							// Determine if we need to return cloud license or desktop license error codes.
							if (QlmLicense.IsLicenseModelCloudLicense(licenseModel) || QlmLicense.IsLicenseKeyCloudLicense(computerKey))
							{
								serverErrorCode = EServerErrorCode.License_NoMoreActivations;
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 215, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									$"Detected Cloud License - Setting Server Error Code to {serverErrorCode}");
							}
							else if (QlmLicense.IsEngineVersion6OrHigher(m_spMgr.GetServerProperty(String.Empty, "options", "defaultQlmVersion", String.Empty)))
							{
								serverErrorCode = EServerErrorCode.License_Illegal;
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 220, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									$"Detected Cloud License because Engine Version is >= 6.0.00 - Setting Server Error Code to {serverErrorCode}");
							}
							else if (string.IsNullOrEmpty(m_product.GetAllFeatures()))
							{
								serverErrorCode = EServerErrorCode.License_Illegal;
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 225, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									$"Detected Non-Cloud License because Engine Version is < 6.0.00 and no features exist - Setting Server Error Code to {serverErrorCode}");
							}
							else if (m_spMgr.GetServerProperty(String.Empty, "options", "enableCloudLicenses", true))
							{
								serverErrorCode = EServerErrorCode.License_NoMoreActivations; // Assume Cloud License.
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 230, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									$"Assuming Cloud License because Engine Version is < 6.0.00 and enableCloudLicenses is true - Setting Server Error Code to {serverErrorCode}");
							}
							else
							{
								serverErrorCode = EServerErrorCode.License_Illegal; // Assume Desktop License.
								QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 235, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
									$"Assuming Non-cloud License because Engine Version is < 6.0.00 and enableCloudLicenses is false - Setting Server Error Code to {serverErrorCode}");
							}

							if (numLicenses <= 1)
							{
								m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseViolation,
								numLicenses, m_product.Name, m_numCopiesInstalled);
							}
							else
							{
								m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.LicenseViolationPlural,
								numLicenses, m_product.Name, m_numCopiesInstalled);
							}

						}
						else if (!isRegistered)
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 47, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
									string.Format("Detected illegal computer {0} that was not registered. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
										computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

							// Log the illegal computer.
							LogIllegalComputer(userId, activationKey, computerKey, computerId, computerName, qlmVersion, m_caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);
							serverErrorCode = EServerErrorCode.License_NotActivatedOnServer;
							m_currentStatusImage = m_errorImage;
							m_licenseKeyValidationMessage = QlmServerUtilsResources.LicenseNotRegistered;
							isValid = false;

						}
						else if (writeComputerKeyMismatchWarning)
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 150, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
									string.Format("Detected illegal computer {0} with a computerKey mismatch. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
										computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

							// Log the illegal computer.
							LogIllegalComputer(userId, activationKey, computerKey, computerId, computerName, qlmVersion, m_caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);
							serverErrorCode = EServerErrorCode.License_ComputerKeyMismatch;
							m_currentStatusImage = m_errorImage;
							m_licenseKeyValidationMessage = QlmServerUtilsResources.LicenseComputerKeyMismatch;
							isValid = false;
						}
						else
						{
							// Everything looks valid, let's add some info on how many licenses are available.	
							if (numLicenses <= 1)
							{
								m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.OneLicenseValid, numLicenses, ProductName);
							}
							else
							{
								m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.MultipleLicenseValid, numLicenses, ProductName);
							}

							// Now see if there have been any server side changes
							DateTime defaultExpiryDate;
							DateTime defaultMaintenanceRenewalDate;
							string defaultFeatures;
							int defaultFloatingSeats;
							int defaultNumLicenses;
							CalneLio.LicenseKeysDs.LicenseKeysRow? row = GetLicenseInfoFromDb(activationKey, out defaultExpiryDate, out defaultMaintenanceRenewalDate,
								out defaultFeatures, out defaultFloatingSeats, out defaultNumLicenses);

							if (row != null && isResult != null)
							{
								if (!row.IsLicenseModelNull())
								{
									ELicenseModel lm = (ELicenseModel)row.LicenseModel;
									isResult.WriteUniqueResultEx("licenseModel", lm.ToString());
								}
								if (!row.IsMaintenanceRenewalDateNull())
								{
									// Invariant culture keeps the date format fixed regardless of
									// the server's locale.
									isResult.WriteUniqueResultEx("maintenanceRenewalDate", row.MaintenanceRenewalDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
								}
							}

							// -1 from GetLicenseInfoFromDb means the column was NULL. Only a
							// positive seat count from the database overrides the license value.
							if (defaultNumLicenses > 0)
							{
								m_numberOfLicenses = defaultNumLicenses;
							}
							if (defaultExpiryDate > IsUtils.IsDate.MinAspValue)
							{
								m_licenseKeyValidationMessage += " " + string.Format(QlmServerUtilsResources.EvaluationMessageSpecificDate, defaultExpiryDate.ToShortDateString());

								// Now check if this value is different from the one in the license itself.
								if (Math.Abs((defaultExpiryDate - m_licenseValidator.license.ExpiryDate).TotalHours) >= 24) // Ignore any time within the same day.
								{
									if (isResult != null)
									{
										isResult.WriteResultEx("newExpiryDate", defaultExpiryDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
									}
								}

								// For this date we have to do the check ourselves because QLM checks at the hour level and our dates are always at midnight.
								if (defaultExpiryDate < System.DateTime.UtcNow.AddDays(-1))
								{
									serverErrorCode = EServerErrorCode.License_Expired;
									m_licenseKeyValidationMessage = string.Format(QlmServerUtilsResources.Res_ActivationKeyExpired, defaultExpiryDate.ToShortDateString());
									isValid = false;
									m_licenseKeyValid = false;
									m_status = StatusValue.ErrorLicenseExpired;
									m_currentStatusImage = m_errorImage;
									// 64 is the status sent for this server-side expiry.
									status = 64;
								}
							}
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 48, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
								string.Format("Detecting server side changes. Expiry Date in DB: {0}, Expiry Date in license: {1}, NumLicenses: {2}",
								defaultExpiryDate.ToString("G", System.Globalization.CultureInfo.InvariantCulture), m_licenseValidator.license.ExpiryDate.ToString("G", System.Globalization.CultureInfo.InvariantCulture), m_numberOfLicenses));

							// The maintenance date is not appended once the license has been
							// reported expired.
							if (defaultMaintenanceRenewalDate != DateTime.MinValue && serverErrorCode != EServerErrorCode.License_Expired)
							{
								m_licenseKeyValidationMessage += " " + string.Format(QlmServerUtilsResources.Res_MaintenancePlanExpiresOn, defaultMaintenanceRenewalDate.ToShortDateString());
							}

							// Now check if the list of features has changed.
							string currentFeatures = m_licenseValidator.license.GetFeaturesAsString();
							if (currentFeatures != defaultFeatures)
							{
								if (isResult != null)
								{
									if (string.IsNullOrEmpty(defaultFeatures))
									{
										// An empty feature list is sent as "0:0;" so the client
										// receives an explicit no-features value rather than an
										// empty one.
										defaultFeatures = "0:0;"; //no features
									}
									isResult.WriteResultEx("newFeatures", defaultFeatures);
								}
							}

							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 49, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
								string.Format("Detecting server side changes. Features in DB: {0}, Features in license: {1}",
								defaultFeatures, currentFeatures));

							int seats = m_licenseValidator.license.NumberOfLicenses;
							if (seats != defaultFloatingSeats)
							{
								// Seats may legitimately differ: if license.NumberOfLicenses == 1 and defaultFloatingSeats == 0 it is okay.
								if (seats != 1 || defaultFloatingSeats != 0)
								{
									if (isResult != null)
									{
										isResult.WriteResultEx("newFloatingSeats", defaultFloatingSeats.ToString());
									}
								}
							}

							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 51, QlmEventType.Information, "FraudDetection.ValidateLicense", m_caller,
								string.Format("Detecting server side changes. Seats in DB: {0}, Seats in license: {1}",
								defaultFloatingSeats, seats));
						}
					}
					else
					{
						// We could not find the license in the database, yet QLM says that it's valid. Which means that the client program
						// has already activated the software without talking to the server. Attempt to log the illegal computer.
						LogIllegalComputer(userId, activationKey, computerKey, computerId, computerName, qlmVersion, m_caller, QlmServerUtilsResources.IllegalLicenseWarningNotRegistered, computerType, clientVersion);
						m_currentStatusImage = m_errorImage;
						serverErrorCode = EServerErrorCode.License_NotActivatedOnServer;
						isValid = false;
						m_licenseKeyValidationMessage = QlmServerUtilsResources.LicenseNotRegistered;
					}
				}
			}
			catch (Exception ex)
			{
				m_currentStatusImage = m_errorImage;
				m_licenseKeyValidationMessage = ex.Message;
				isValid = false;
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 50, QlmEventType.Error, "FraudDetection.ValidateLicense", m_caller,
									string.Format("Exception validate the license {0}. ActivationKey={1}, ComputerKey={2}", ex.Message, activationKey, computerKey));
			}
			return isValid;
		}

		/// <summary>
		/// Write all QLM Info obtained from qryLicenseKeyInfo into the result.
		/// </summary>
		/// <param name="qlmContext"></param>
		/// <param name="isResult"></param>
		/// <param name="infoRow"></param>
		private void WriteQlmInfoResult(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult? isResult, CalneLio.LicenseInfoDs.qryLicenseInfoRow? infoRow)
		{
			try
			{
				if (infoRow != null && isResult != null)
				{

					if (!infoRow.IsCompanyNull())
					{
						isResult.WriteUniqueResultEx("userCompany", infoRow.Company);
					}
					if (!infoRow.IsOrganizationNameNull())
					{
						isResult.WriteUniqueResultEx("userOrganizationName", infoRow.OrganizationName);
					}
					if (!infoRow.IsFullNameNull())
					{
						isResult.WriteUniqueResultEx("userFullName", infoRow.FullName);
					}
					if (!infoRow.IsEmailNull())
					{
						isResult.WriteUniqueResultEx("userEmail", infoRow.Email);
					}
					if (!infoRow.IsProductIDNull())
					{
						isResult.WriteUniqueResultEx("productID", infoRow.ProductID.ToString());
					}

					if (!infoRow.IsProductNameNull())
					{
						isResult.WriteUniqueResultEx("productName", infoRow.ProductName);
					}

					if (!infoRow.IsMajorVersionNull())
					{
						isResult.WriteUniqueResultEx("majorVersion", infoRow.MajorVersion);
					}

					if (!infoRow.IsMinorVersionNull())
					{
						isResult.WriteUniqueResultEx("minorVersion", infoRow.MinorVersion);
					}

					if (!infoRow.IsFeaturesNull())
					{
						isResult.WriteUniqueResultEx("features", infoRow.Features);
					}

					if (!infoRow.IsSubscriptionDurationNull())
					{
						isResult.WriteUniqueResultEx("duration", infoRow.SubscriptionDuration.ToString());
					}

					if (!infoRow.IsFloatingSeatsNull())
					{
						isResult.WriteUniqueResultEx("floatingSeats", infoRow.FloatingSeats.ToString());
					}

					if (!infoRow.IsNumLicensesNull())
					{
						isResult.WriteUniqueResultEx("numLicenses", infoRow.NumLicenses.ToString());
					}
					if (!infoRow.IsAvailableLicensesNull())
					{
						isResult.WriteUniqueResultEx("availableLicenses", infoRow.AvailableLicenses.ToString());
					}

					if (!infoRow.IsActivationKeyNull())
					{
						isResult.WriteUniqueResultEx("avkey", infoRow.ActivationKey);
					}

					if (!infoRow.IsUserData1Null())
					{
						isResult.WriteUniqueResultEx("userData", infoRow.UserData1);
					}

					if (!infoRow.IsPropertiesNull())
					{
						isResult.WriteUniqueResultEx("productProperties", infoRow.Properties);
					}

					if (!infoRow.IsOrderIDNull())
					{
						isResult.WriteUniqueResultEx("orderID", infoRow.OrderID);
					}

					if (!infoRow.IsOrderStatusNull())
					{
						isResult.WriteUniqueResultEx("orderStatus", infoRow.OrderStatus);
					}

					if (!infoRow.IsCommentNull())
					{
						isResult.WriteUniqueResultEx("comment", infoRow.Comment);
					}

					if (!infoRow.IsGenericLicenseNull())
					{
						isResult.WriteUniqueResultEx("genericLicense", infoRow.GenericLicense.ToString().ToLower());
					}

					if (!infoRow.IsDisabledNull())
					{
						isResult.WriteUniqueResultEx("disabled", infoRow.Disabled.ToString().ToLower());
					}

					if (!infoRow.IsLegacyKeyNull())
					{
						isResult.WriteUniqueResultEx("legacyKey", infoRow.LegacyKey);
					}

					if (!infoRow.IsAffiliateIDNull())
					{
						isResult.WriteUniqueResultEx("affiliateID", infoRow.AffiliateID);
					}

					if (!infoRow.IsReceiptIDNull())
					{
						isResult.WriteUniqueResultEx("receiptID", infoRow.ReceiptID);
					}

					if (!infoRow.IsMaintenanceRenewalDateNull())
					{
						isResult.WriteUniqueResultEx("maintenanceRenewalDate", infoRow.MaintenanceRenewalDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
					}

					if (!infoRow.IsSubscriptionExpiryDateNull())
					{
						isResult.WriteUniqueResultEx("expiryDate", infoRow.SubscriptionExpiryDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
					}

					if (!infoRow.IsActivationDateNull())
					{
						isResult.WriteUniqueResultEx("activationDate", infoRow.ActivationDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
					}

					if (!infoRow.IsReleaseDateNull())
					{
						isResult.WriteUniqueResultEx("releaseDate", infoRow.ReleaseDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
					}

					if (!infoRow.IsLicenseModelNull())
					{
						isResult.WriteUniqueResultEx("licenseModel", infoRow.LicenseModel);
					}
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(qlmContext, QlmClassName, m_loggingLevel, 145, QlmEventType.Error, "WriteLicenseInfoResult", string.Empty, ex.Message);
			}
		}

		/// <summary>
		/// Given an activation key we extract the MaintenanceRenewalDate, FloatingSeats and NumLicenses in this key..
		/// </summary>
		private CalneLio.LicenseKeysDs.LicenseKeysRow? GetLicenseInfoFromDb(string activationKey, out DateTime expiryDate, out DateTime maintenanceRenewalDate, out string features,
			out int floatingSeats, out int NumLicenses)
		{
			expiryDate = DateTime.MinValue;
			maintenanceRenewalDate = DateTime.MinValue;
			features = string.Empty;
			// -1 marks a NULL or missing column for floatingSeats and NumLicenses. expiryDate and
			// maintenanceRenewalDate stay DateTime.MinValue in that case.
			floatingSeats = -1;
			NumLicenses = -1;
			CalneLio.LicenseKeysDs.LicenseKeysRow? row = null;

			try
			{
				CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter qryLicenseInfoTbl = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
				qryLicenseInfoTbl.Connection.ConnectionString = m_qlmContext.ConnectionString;

				CalneLio.LicenseKeysDs.LicenseKeysDataTable? licenseKeysTbl = null;
				licenseKeysTbl = qryLicenseInfoTbl.GetLicenseInfo(activationKey);
				if (licenseKeysTbl != null && licenseKeysTbl.Rows.Count > 0)
				{
					// Only the first matching LicenseKeys row is used.
					row = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeysTbl.Rows[0];
					try
					{
						if (!row.IsSubscriptionExpiryDateNull())
						{
							expiryDate = (System.DateTime)row.SubscriptionExpiryDate;
						}
					}
					catch
					{
					}
					if (!row.IsMaintenanceRenewalDateNull())
					{
						maintenanceRenewalDate = (System.DateTime)row.MaintenanceRenewalDate;
					}

					if (!row.IsFeaturesNull())
					{
						features = row.Features;
					}

					if (!row.IsFloatingSeatsNull())
					{
						floatingSeats = row.FloatingSeats;
					}

					if (!row.IsNumLicensesNull())
					{
						NumLicenses = row.NumLicenses;
					}
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 145, QlmEventType.Error, "FraudDetection.GetLicenseInfoFromDb", m_caller,
								string.Format("Exception getting expiry dates for the license {0}. Error: {1}", activationKey, ex.Message));
			}

			return row;
		}

		/// <summary>
		/// Checks the agains the current version of the product agains the most up to date product version of the product.
		/// </summary>
		private void CheckProductVersion(QlmProduct product, String qlmVersion)
		{
			string ver = string.Empty;

			if (!string.IsNullOrEmpty(qlmVersion))
			{
				ver = string.Format(QlmServerUtilsResources.UserVersion, qlmVersion);
			}

			if (!string.IsNullOrEmpty(product.LatestVersion))
			{
				ver += string.Format(QlmServerUtilsResources.LatestVersion, product.LatestVersion);
			}

		}

		/// <summary>
		/// Logs an illegal computer.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <param name="computerId"></param>
		/// <param name="machineName"></param>
		/// <param name="qlmVersion"></param>
		/// <param name="caller"></param>
		/// <param name="message"></param>
		/// <param name="computerType"></param>
		/// <param name="clientVersion"></param>
		private void LogIllegalComputer(int userId, string activationKey, string computerKey, string computerId,
							    string machineName, String qlmVersion, string caller, string message, EComputerType computerType,
								string clientVersion)
		{
			if (string.IsNullOrEmpty(activationKey))
			{
				bool writeComputerKeyMismatchWarning;
				// With no activation key, the key is recovered from the history tables so the
				// illegal computer entry can be tied to a license.
				IsComputerRegistered(ref activationKey, computerId, computerKey, true, true, out writeComputerKeyMismatchWarning);
			}

			QlmDbUtils.InsertIllegalComputer(m_qlmContext, userId, activationKey, computerKey, computerId, machineName, DateTime.UtcNow, qlmVersion, caller, message, computerType, clientVersion);
		}

		/// <summary>
		/// Checks if the database connection is OleDb
		/// </summary>
		/// <returns></returns>
		private bool IsOleDbConnection()
		{
			// The connection is treated as OleDb when the Jet or ACE provider name appears
			// anywhere in the connection string.
			if (m_connection.ConnectionString.IndexOf("Microsoft.Jet.OLEDB", 0) != -1 ||
				m_connection.ConnectionString.IndexOf("Microsoft.ACE.OLEDB", 0) != -1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if the computer that specified the computerId and activationKey is registered already.
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerId"></param>
		/// <param name="computerKey"></param>
		/// <param name="checkHistory"></param>
		/// <param name="checkComputerKeyMismatch"></param>
		/// <param name="writeComputerKeyMismatchWarning"></param>
		/// <returns></returns>
		/// <remarks>Returns true if any activationKey is activated which such computerId.</remarks>
		private bool IsComputerRegistered(ref string activationKey, string computerId, string computerKey, bool checkHistory, bool checkComputerKeyMismatch, out bool writeComputerKeyMismatchWarning)
		{
			bool ret = false;
			writeComputerKeyMismatchWarning = false;

			try
			{
				if (string.IsNullOrEmpty(computerId))
				{
					return false;
				}

				if (m_connection == null)
				{
					return false;
				}

				string strFilter = string.Empty;
				List<(string Name, string Value)> filterParameters = new List<(string Name, string Value)>();
				if (!string.IsNullOrEmpty(activationKey))
				{
					strFilter += " ActivationKey=" + ParameterMarker("ActivationKey");
					filterParameters.Add(("ActivationKey", activationKey));
				}
				if (!string.IsNullOrEmpty(computerId))
				{
					if (strFilter.Length > 0)
					{
						strFilter += " and ";
					}
					strFilter += "ComputerId=" + ParameterMarker("ComputerId");
					filterParameters.Add(("ComputerId", computerId));
				}
				strFilter = " where " + strFilter;

				string tableName = "LicenseKeys";
				string historyTableName = "ActivationLog";
				if (checkHistory)
				{
					// With checkHistory set, LicenseKeysHistory is searched first and
					// ActivationLog second.
					tableName = "LicenseKeysHistory";
					historyTableName = "ActivationLog";
				}

				DataSet ds = GetFilteredDataSet(tableName, strFilter, filterParameters.ToArray());
				ret = IsDataSetValid(ds);
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 75, QlmEventType.Verbose, "FraudDetection.IsComputerRegistered", m_caller,
								string.Format("Checked if computer is registered in table {0} using filter: {1}. Result: {2}",
							   tableName, strFilter, ret.ToString()));

				if (!ret)
				{
					// Check in history table.
					ds = GetFilteredDataSet(historyTableName, strFilter, filterParameters.ToArray());
					ret = IsDataSetValid(ds);
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 80, QlmEventType.Verbose, "FraudDetection.IsComputerRegistered", m_caller,
								string.Format("Checked if computer is registered in table {0} using filter: {1}. Result: {2}",
							   historyTableName, strFilter, ret.ToString()));

					// If the computer is in the history, it means it was already registered but the software was uninstalled.
					// if it's not already set, then fill in the ActivationKey.
					if (ret)
					{
						// The first matching row alone decides the key fill-in and the mismatch
						// check below.
						System.Data.DataRow row = ds.Tables[0].Rows[0];
						if (string.IsNullOrEmpty(activationKey))
						{
							activationKey = row["ActivationKey"].ToString();
						}

						// Now, check if the computerKey is the same, otherwise alert the  customer.
						if (checkComputerKeyMismatch)
						{
							string computerKeyHistory = row["ComputerKey"].ToString();
							writeComputerKeyMismatchWarning = string.Compare(computerKey, computerKeyHistory) != 0;
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 165, QlmEventType.Information, "FraudDetection.IsComputerRegistered", m_caller,
										string.Format("Checked for computerKey mismatch. Client Computer Key: {0}, Server Computer Key: {1}, Mismatch: {2}", computerKey, computerKeyHistory, writeComputerKeyMismatchWarning));
						}
					}
				}
				else
				{
					if (checkComputerKeyMismatch)
					{
						// If the computer exists, we check if the computer key matches the one in QLM, that's a potential security issue.
						// another machine may have stolen this computer id.
						string computerKeyRegisteredFromDB = ds.Tables[0].Rows[0]["ComputerKey"].ToString();
						// A machine whose ID matches but whose computer key differs is flagged, so
						// a reused computer ID on another machine shows up as a mismatch.
						writeComputerKeyMismatchWarning = string.Compare(computerKey, computerKeyRegisteredFromDB) != 0;
						QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 160, QlmEventType.Information, "FraudDetection.IsComputerRegistered", m_caller,
									string.Format("Checked for computerKey mismatch. Client Computer Key: {0}, Server Computer Key: {1}, Mismatch: {2}", computerKey, computerKeyRegisteredFromDB, writeComputerKeyMismatchWarning));
					}
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 155, QlmEventType.Error, "FraudDetection.IsComputerRegistered", m_caller,
								string.Format("Exception checking if Activation Key {0}, ComputerID: {1} is registered. Error: {2}", activationKey, computerId, ex.Message));
			}

			return ret;
		}

		/// <summary>
		/// Counts how many entries are present in a dataset using the ComputerId column.
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		private int GetNumberOfActivatedComputers(DataSet? ds)
		{
			int numCopies = 0;
			try
			{
				if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
				{
					return 0;
				}

				foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
				{
					// DBNull converts to an empty string, so rows with a missing ComputerID are
					// not counted. Marker rows added for unregistered machines do count.
					if (!string.IsNullOrEmpty(dr["ComputerID"].ToString()))
					{
						numCopies++;
					}
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 95, QlmEventType.Error, "FraudDetection.GetNumberOfActivatedComputers", m_caller,
								string.Format("Error checking activated computers: {0}", ex.Message));
			}

			return numCopies;
		}

		/// <summary>
		/// Finds the license by the activationKey or computerKey.
		/// </summary>
		/// <param name="activationKey">The activation key to find.</param>
		/// <param name="computerKey">The computer key. If the activationKey is specified, ComputerKey is not used. (the method returns an empty ComputerKey)</param>
		/// <param name="ds">The dataset from LicenseKeys or ActivationLog that contains the information for this license key. </param>
		/// <param name="userId">The UserID who generated the license key.</param>
		/// <param name="availableLicenses">The number of floating licenses available in the LicenseKeys table.</param>
		/// <param name="numLicenses">The number of floating licenses in the activation key.</param>
		/// <returns>True if successful.</returns>
		private bool FindLicense(ref string activationKey, string computerKey, ref DataSet? ds, ref int userId, ref int availableLicenses, ref int numLicenses)
		{
			bool licenseFound = false;

			try
			{
				if (m_connection == null)
				{
					return false;
				}

				if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
				{
					return false;
				}

				if (!string.IsNullOrEmpty(activationKey))
				{
					//License Keys and Activation Log Filter
					string filter = " ActivationKey=" + ParameterMarker("ActivationKey") + " ";
					// Ascending activation date makes Rows[0] the earliest activation wherever
					// callers read the first row.
					filter += " Order By ActivationDate Asc ";
					filter = " Where " + filter;
					(string Name, string Value) keyParameter = ("ActivationKey", activationKey);

					//First we see if the key exists in the ActivationKeys
					string tableName = "ActivationLog";
					ds = GetFilteredDataSet(tableName, filter, keyParameter);

					bool dataSetValid = IsDataSetValid(ds);
					if (!dataSetValid)
					{
						//Check if it exists in the license keys table.
						tableName = "LicenseKeys";
						ds = GetFilteredDataSet(tableName, filter, keyParameter);
						if (IsDataSetValid(ds))
						{
							// The license counts as found even if reading the extra columns below
							// throws. userId, availableLicenses and numLicenses then keep the
							// caller's -1 values.
							licenseFound = true;

							// get extra information
							try
							{
								System.Data.DataRow row = ds.Tables[0].Rows[0];
								userId = (int)row["UserID"];
								availableLicenses = (int)row["AvailableLicenses"];
								numLicenses = (int)row["NumLicenses"];
								if (!row.IsNull("ComputerID"))
								{
									// If ComputerID is set it is an specific order, not a blanket license key.
									if (string.IsNullOrEmpty(row["ComputerID"].ToString()))
									{
										// A LicenseKeys row without a ComputerID describes an
										// unactivated order, not a machine. Dropping the dataset
										// makes the activated computer count 0 instead of 1.
										ds = null;
									}
								}
								else
								{
									// Same rule when ComputerID is NULL: no machine is counted.
									ds = null;
								}
								licenseFound = true;
							}
							catch
							{
							}
						}
					}
					else
					{
						licenseFound = true;

						//Get the copies license from LicenseKeysTbl if it is the first usage.
						//so check if the license key table has license with this activation key
						DataSet licKeyDs = GetFilteredDataSet("LicenseKeys", filter, keyParameter);
						if (IsDataSetValid(licKeyDs))
						{
							try
							{
								// The seat counts always come from LicenseKeys, while the returned
								// dataset stays the ActivationLog rows used for counting machines.
								System.Data.DataRow currentRow = licKeyDs.Tables[0].Rows[0];
								userId = (int)currentRow["UserID"];
								availableLicenses = (int)currentRow["AvailableLicenses"];
								numLicenses = (int)currentRow["NumLicenses"];
							}
							catch
							{
							}
						}
					}
				}
				else if (!string.IsNullOrEmpty(computerKey))
				{
					string filter = " ComputerKey=" + ParameterMarker("ComputerKey") + " ";
					filter += " Order By ActivationDate Asc ";
					filter = " Where " + filter;
					(string Name, string Value) keyParameter = ("ComputerKey", computerKey);

					//First we see if the key exists in the ActivationKeys
					string tableName = "ActivationLog";
					ds = GetFilteredDataSet(tableName, filter, keyParameter);

					if (!IsDataSetValid(ds))
					{
						tableName = "LicenseKeys";
						ds = GetFilteredDataSet(tableName, filter, keyParameter);
					}
					if (IsDataSetValid(ds))
					{
						try
						{
							activationKey = ds.Tables[0].Rows[0]["ActivationKey"].ToString();
							if (!string.IsNullOrEmpty(activationKey))
							{
								// The second call takes the activation key branch, because the key
								// is now non-empty. Recursion is therefore at most one level deep.
								licenseFound = FindLicense(ref activationKey, computerKey, ref ds, ref userId, ref availableLicenses, ref numLicenses);
							}
						}
						catch
						{
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

			return licenseFound;
		}

		/// <summary>
		/// Returns the parameter placeholder for the current connection type.
		/// </summary>
		private string ParameterMarker(string name)
		{
			// OleDb binds parameters by position, not by name. The markers in a filter must appear
			// in the same order as the parameters are added in GetFilteredDataSet.
			return IsOleDbConnection() ? "?" : "@" + name;
		}

		/// <summary>
		/// Reads all rows of a table matching the given filter, binding the filter values as parameters.
		/// </summary>
		private DataSet GetFilteredDataSet(string tableName, string filter, params (string Name, string Value)[] parameters)
		{
			DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(m_connection);
			// Only fixed table names from this class are concatenated here. All caller-supplied
			// values go through parameters.
			cmd.CommandText = "SELECT * FROM " + tableName + filter;
			foreach ((string Name, string Value) p in parameters)
			{
				DbParameter parameter = cmd.CreateParameter();
				parameter.ParameterName = "@" + p.Name;
				parameter.Value = p.Value;
				cmd.Parameters.Add(parameter);
			}
			DataSet ds = new DataSet();
			using (DbDataReader reader = ZallaTra.ZallaTraFactory.ExecuteReader(cmd))
			{
				// The table is loaded under tableName, and callers always read Tables[0].
				ds.Load(reader, LoadOption.OverwriteChanges, tableName);
			}
			return ds;
		}

		/// <summary>
		/// Clones QlmLicense object from a Product Object
		/// </summary>
		/// <param name="product"></param>
		/// <returns></returns>
		private QlmLicense GetQlmLicFromProduct(QlmProduct product)
		{
			QlmLicense licenseObj = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
			licenseObj.CommunicationEncryptionKey = m_communicationEncryptionKey;
			licenseObj.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
			return licenseObj;
		}

		/// <summary>
		/// Forces the license to be activated for a given computerKey
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <param name="computerId"></param>
		/// <param name="machineName"></param>
		/// <param name="qlmVersion"></param>
		/// <param name="computerType"></param>
		/// <param name="userId"></param>
		/// <param name="availableLicenses"></param>
		/// <param name="numLicenses"></param>
		/// <returns></returns>
		private bool ReactivateComputer(ref string activationKey, string computerKey, string computerId, string machineName, string qlmVersion,
			EComputerType computerType, ref int userId, ref int availableLicenses, ref int numLicenses)
		{
			bool isValid = false;
			string result;
			string resultMsg;
			try
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 35, QlmEventType.Information, "FraudDetection.ReactivateComputer", m_caller,
						string.Format("Computer {0} will now be registered. ActivationKey={1}, ComputerKey={2}, Copies Installed={3}, Number of licenses={4}",
						computerId, activationKey, computerKey, m_numCopiesInstalled, numLicenses));

				//Use product object to create a qlmLicLocalObj Object whose purpose is to register the computer
				QlmLicense qlmLicLocalObj = GetQlmLicFromProduct(m_product);
				result = string.Empty;

				qlmLicLocalObj.ActivateLicenseForUserEx2(m_webServiceUrl, activationKey, string.Empty, computerId, machineName, qlmVersion, string.Empty
												  , string.Empty, computerType, true, out result);

				//If it's Jet or Access, QLM gets confused.. put a delay to prevent from getting confused.				
				if (m_connection.ConnectionString.IndexOf("Microsoft.Jet.OLEDB", 0) != -1)
				{
					// Jet databases get a five-second pause before reading back the activation
					// result.
					System.Threading.Thread.Sleep(5000);
				}

				QlmLicenseLib.ILicenseInfo licInfo = new QlmLicenseLib.LicenseInfo();
				resultMsg = string.Empty;
				if (qlmLicLocalObj.ParseResults(result, ref licInfo, ref resultMsg))
				{
					// The registered computer list and count are reloaded so the caller's re-check
					// and seat comparison see the new activation.
					FindLicense(ref activationKey, computerKey, ref m_registeredComputersDataSet, ref userId, ref availableLicenses, ref numLicenses);
					if (m_registeredComputersDataSet != null && m_registeredComputersDataSet.Tables.Count > 0)
					{
						m_numCopiesInstalled = GetNumberOfActivatedComputers(m_registeredComputersDataSet);
					}
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 85, QlmEventType.Information, "FraudDetection.ReactivateComputer", m_caller,
						string.Format("Number of copies Registered: {0}", m_numCopiesInstalled));
				}
				else
				{
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 90, QlmEventType.Error, "FraudDetection.ReactivateComputer", m_caller,
						string.Format("Error activating license: {0}", resultMsg));
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 65, QlmEventType.Error, "FraudDetection.ReactivateComputer", m_caller,
										string.Format("Exception reactivating license: {0}. ActivationKey={1}, ComputerKey={2}, ComputerID={3}",
					ex.Message, activationKey, computerKey, computerId));
			}

			return isValid;
		}

		/// <summary>
		/// Checks whether the dataset contains values.
		/// </summary>
		/// <param name="ds">Dataset with the license information and a list of installed computers</param>
		/// <returns>True if DataSet is valid</returns>
		private bool IsDataSetValid(DataSet? ds)
		{
			bool retVal = false;

			if (ds != null && ds.Tables.Count > 0)
			{
				System.Data.DataTable table;
				table = ds.Tables[0];
				if (table != null)
				{
					retVal = table.Rows.Count > 0;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Checks if a given flag is set.
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="flagToCheck"></param>
		/// <returns></returns>
		private bool IsFlagSet(int flag, int flagToCheck)
		{
			// True when the masked bits equal either the whole status or the whole flag.
			if ((flag & flagToCheck) == flag || (flag & flagToCheck) == flagToCheck)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks that the given activation key is not disabled.
		/// </summary>
		/// <remarks>If the activation key is disabled, returns true.
		/// If activation key is can't be found in the database, returns false, blacklisted it will also be set to true.
		/// If activation key has NOT been deactivaed will return false and blacklisted will be set to false.</remarks>
		private bool IsActivationKeyDisabled(string activationKey, out bool blackListed)
		{
			bool retVal = false;
			blackListed = false;

			if (string.IsNullOrEmpty(activationKey))
			{
				blackListed = true;
				return retVal;
			}

			try
			{
				//We need to do this with ADO.NET direct.
				System.Data.Common.DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(m_connection);

				string parseQuery = IsOleDbConnection()
					? "SELECT * FROM LicenseKeys where ActivationKey = ?"
					: "SELECT * FROM LicenseKeys where ActivationKey = @ActivationKey";

				cmd.CommandText = parseQuery;
				System.Data.Common.DbParameter parameter = cmd.CreateParameter();
				parameter.ParameterName = "@ActivationKey";
				parameter.Value = activationKey;
				cmd.Parameters.Add(parameter);
				System.Data.Common.DbDataReader reader = ZallaTra.ZallaTraFactory.ExecuteReader(cmd);
				if (reader.Read())
				{
					try
					{
						// A missing or non-boolean Disabled column is read as not disabled.
						retVal = (bool)reader["Disabled"];
					}
					catch
					{
						retVal = false;
					}
				}
				else
				{
					// not found.
					blackListed = true;
				}
			}
			catch
			{
			}

			return retVal;
		}

		/// <summary>
		/// Checks if the Country corresponding to User's IP is blocked.
		/// </summary>
		/// <param name="userIP">Requester's IP</param>
		/// <param name="serverPropertyCategory">The ServerProperty's category that indicates blocked countries.</param>
		/// <param name="serverPropertyName">The ServerProperty's name that indicates blocked countries, ie IP</param>
		/// <returns></returns>
		public bool IsCountryBlocked(string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
		{
			message = string.Empty;
			try
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 185, QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
										string.Format("Checking if IP Address {0} is blocked by country.", userIP));
				if (string.IsNullOrEmpty(userIP))
				{
					return false;
				}

				// Without a configured geolocation service URL, no country is ever blocked.
				string geolocationService = m_spMgr.GetServerProperty(string.Empty, "security", "geoLocationServiceUrl", string.Empty);
				if (string.IsNullOrEmpty(geolocationService))
				{
					return false;
				}

				string apiKey = m_spMgr.GetServerProperty(string.Empty, "security", "geoLocationServiceApiKey", string.Empty);

				// Loopback addresses are never geolocated or blocked.
				if (userIP != "127.0.0.1" && userIP != "::1")
				{
					// Attempt to locate the requester's country using their IP address
					QlmHardware hardware = new QlmHardware();
					string error;
					string country = hardware.GetGeographicLocation(geolocationService, userIP, apiKey, out error);

					if (!string.IsNullOrEmpty(country))
					{
						// Have we marked the country as blocked?
						string countries = m_spMgr.GetServerProperty(string.Empty, serverPropertyCategory, serverPropertyName, string.Empty);
						if (!string.IsNullOrEmpty(countries))
						{
							char[] separator = { ';', ',' };
							// Blocked countries may be separated by ';' or ','. Empty entries are
							// dropped and comparison ignores case.
							string[] blockedCountries = countries.Split(separator, StringSplitOptions.RemoveEmptyEntries);
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 190, QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
									string.Format("Found {0} countries that should be blocked. Blocked Countries: {1}. User country: {2}", countries.Length, countries, country));
							foreach (string blockedCountry in blockedCountries)
							{
								if (string.Compare(blockedCountry, country, StringComparison.OrdinalIgnoreCase) == 0)
								{
									// The message carries the numeric value of ErrorLicenseExpired
									// as its error code.
									message = string.Format("The operation was blocked. Error Code: {0}", (int)StatusValue.ErrorLicenseExpired);
									return true;
								}
							}
						}
						else
						{
							QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 195, QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
									string.Format("There are no countries configured to be blocked."));
						}
					}
				}
				else
				{
					QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 200, QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
											string.Format("Requesting IP is internal - It will not be blocked. IP: {0}", userIP));
				}
			}
			catch (Exception ex)
			{
				QlmDbUtils.LogEvent(m_qlmContext, QlmClassName, m_loggingLevel, 205, QlmEventType.Error, "IsCountryBlocked", string.Empty,
										ex.Message);
			}

			return false;
		}

	#endregion

	#region Member variables
	private DbConnection m_connection;
		private string m_webServiceUrl;
		private string m_communicationEncryptionKey;
		private StatusValue m_status;
		private string m_successImage = string.Empty;
		private string m_errorImage = string.Empty;
		private string m_warningImage = string.Empty;
		private string m_currentStatusImage = string.Empty;
		private bool m_licenseKeyValid;
		private int m_numCopiesInstalled;
		private int m_numberOfLicenses;
		private DataSet? m_registeredComputersDataSet;

		private LicenseValidator? m_licenseValidator;
		private LicenseValidator? m_licenseValidatorNoComputerKey;
		private string m_licenseKeyValidationMessage = string.Empty;
		private QlmProduct? m_product;
		private QlmProductMgr m_productMgr;
		private QlmServerPropertyMgr m_spMgr;
		private QlmServerHelper.QlmContext m_qlmContext;
		private string m_caller = string.Empty;
		/// <summary>
		/// Logging level 3 applies until the constructor sets it.
		/// </summary>
		private int m_loggingLevel = 3;
		/// <summary>
		/// Forced activation is on by default, so unregistered machines are registered
		/// automatically when seats remain and autoActivate is set.
		/// </summary>
		private bool m_forceActivation = true;
		#endregion
	}
}
