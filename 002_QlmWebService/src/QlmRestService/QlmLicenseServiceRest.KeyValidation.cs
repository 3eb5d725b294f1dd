/*
 * Validates a license key for one computer and writes the outcome into an IsResult builder passed
 * by reference. The method first loads the key's database row. For multi-seat keys it also loads
 * the activation-log row for this computer, then resolves the product both from the explicit ID
 * and version and from the key itself. It returns early with an error when the key can't be
 * matched, the computer ID is blocked, or product validation fails. Otherwise it either activates
 * the key for this computer and re-validates the issued key, or runs a fraud-detection validation
 * against the registered data. It then writes changed user data and computer names back to the
 * database and appends license details, and the finally block signs the result whenever sign is
 * true, on every exit path.
 */
using Asp.Versioning;
using IsUtils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi;
using QlmLicenseLib;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.ProductKeyDsTableAdapters;
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using System.ServiceModel.Channels;


namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
		/// <summary>
		/// A productID, majorVersion or minorVersion of -1 means unknown; each is filled from the
		/// product decoded from the key before the product lookup. activateIfNeeded both enables
		/// the activation path, when the status reports no seats or an unregistered computer, and
		/// is passed to fraud detection as ForceActivation. isResult is a ref parameter because the
		/// finally block hands it by reference to SignProductXml.
		/// </summary>
		public static void ValidateLicenseKey2(QlmContext qlmContext, ref Brilanor.IsResult isResult, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, bool oaep, bool sign, int productID, int majorVersion, int minorVersion, bool activateIfNeeded, bool writeBOM, EComputerType computerType)
        {
			// This license object is configured before product decoding and later holds the
			// status, features, duration and expiry that are written into the final result.
			QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            // Starts as EKeyUnknown and is overwritten by product validation, activation or fraud
            // detection; the value left here is the Status written near the end.
            int i_status = (int)MelleVio.ELicenseStatus.EKeyUnknown;
			HttpContext httpContext = qlmContext.HttpContext;
			// Product found from the explicit ID and version. It is re-resolved from the key when
			// missing, replaced after activation, and also passed to signing, so it can still be
			// null on early exits.
			QlmProduct _product = null;
			// The registered values come from the key row or the activation-log row and stay empty
			// when the database has no value.
			string registeredComputerId = string.Empty;
			string registeredComputerKey = string.Empty;
			string registeredComputerName = string.Empty;
			string registeredComputerType = string.Empty;
			string userData1Tmp = string.Empty;
			string aLogUserData1Tmp = string.Empty;
			// DateTime.MinValue serves as "not known"; the activation date is written to the
			// result only when it differs from MinValue.
			DateTime activationDate = DateTime.MinValue;
			DateTime expiryDate = DateTime.MinValue;
			DateTime maintenanceExpiryDate = DateTime.MinValue;
			// Holds the key row's Properties column and is emitted as PrintingProccessInt when
			// set.
			string processForPrintout = string.Empty;
			// Holds the key row's LicenseModel text, which the activation path parses into
			// ELicenseModel.
			string licenseInfo = string.Empty;
			// Stays NoError unless an earlier check fails. Any other value makes the method return
			// right after the blocked-computer check, so product validation never runs after a
			// recorded error.
			EServerErrorCode serverErrorCode = EServerErrorCode.NoError;
			string message = string.Empty;
			string errorMessage = string.Empty;
			try
			{
                // The processing timestamp is written first so that every result, including early
                // error returns, carries it.
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProcessNode, DateTime.Now.ToString(QlmLicenseLib.QlmConstants.DateFormat, null));

                // i1 is 0 when the client sent no version; the server's own version is
                // substituted, so later calls always receive a version string.
                int i1 = (IsString.IsNotSet(qlmVersion)) ? 0 : 1;

                if (0 == i1)
                {
                    qlmVersion = GetServerQlmVersion(qlmContext);
                }

                // loggingLevel is a static field, so this assignment applies to every QlmDbUtils
                // caller in the process, not only to this request.
                QlmDbUtils.loggingLevel = LoggingLevel;
                // Both keys pass through ResolveConfigValue before any lookup, so every query
                // below uses the resolved values.
                activationKey = ResolveConfigValue(activationKey);
                computerKey = ResolveConfigValue(computerKey);

                // -1 means the caller named no product. A failed lookup only logs a warning;
                // _product stays null and is resolved again from the key further down.
                if (productID != -1)
                {
                    _product = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);

                    if (_product == null)
                    {
                        message = string.Format("Product {0} {1}.{2} not found.", productID, majorVersion, minorVersion);
                        LogEvent(qlmContext, LOGMODULE, 2670, QlmEventType.Warning, LOGCATEGORY, string.Empty, message);
                    }
                    else
                    {
                        LogEvent(qlmContext, LOGMODULE, 2675, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Found product {0} {1}.{2} found", productID, majorVersion, minorVersion));
                    }
                }

                // This adapter is used only in the final sync block, to update the key row's user
                // data and computer name.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter activationKeyAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                SetConnectionString(activationKeyAdapter.Connection, GetConnectionString());

                // This table stays null unless the key has more than one license; the sync block
                // checks for null before using it.
                ActivationLogDs.ActivationLogDataTable activationLogDataTable = null;
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                SetConnectionString(activationLogAdapter.Connection, GetConnectionString());

                // When only a computer key is supplied, the activation key registered for that
                // computer is looked up. If none is found, the request ends with
                // License_MissingArgument.
                if (IsString.IsNotSet(activationKey) && !IsString.IsNotSet(computerKey))
                {
                    activationKey = GetActivationKeyForComputer(qlmContext, computerKey, computerID);
                    if (IsString.IsNotSet(activationKey))
                    {
                        serverErrorCode = EServerErrorCode.License_MissingArgument;
                        errorMessage = string.Format(GetResource(QlmDbUtils.LICENSE_INVALID_NO_MATCH), nameof(activationKey));
                        isResult.WriteError(errorMessage, (int)serverErrorCode);
                        LogEvent(qlmContext, LOGMODULE, 11225, QlmEventType.Warning, LOGCATEGORY, string.Empty, errorMessage);
                        return;
                    }
                }

                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter licenseKeyTableAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                SetConnectionString(licenseKeyTableAdapter.Connection, GetConnectionString());
                // All license details are read from the first row returned for the activation key;
                // any further rows are only counted in the log line.
                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dataTable = licenseKeyTableAdapter.GetLicenseInfo(activationKey);
                CalneLio.LicenseInfoDs.qryLicenseInfoRow row = null;
                CalneLio.ActivationLogDs.ActivationLogRow row2 = null;

                // -1 marks values the row did not supply and is written to the result as-is. For
                // example, a null FloatingSeats column yields "-1" for FloatingSeatsInt.
                int numLicenses = -1;
                int availableLicenses = -1;
                int floatingSeats = -1;
                int registeredUserID = -1;

                // null means the row has no feature list; the features decoded by the license
                // object are reported instead.
                string features = null;
                if (dataTable != null && dataTable.Count > 0)
                {
                    LogEvent(qlmContext, LOGMODULE, 5030, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Got {0} rows for license {1}.", dataTable.Count, activationKey));

                    // row is set only when the key was found. Code after the validation step
                    // relies on this, because a missing key has already returned at the error
                    // check.
                    row = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)dataTable[0];
                    if (row != null)
                    {
                        // numLicenses selects where the per-computer registration is read: above 1
                        // from the activation-log row for this key and computer ID, otherwise from
                        // the key row itself.
                        numLicenses = row.NumLicenses;

                        if (!row.IsFloatingSeatsNull())
                        {
                            floatingSeats = row.FloatingSeats;
                        }

                        if (!row.IsSubscriptionExpiryDateNull())
                        {
                            expiryDate = row.SubscriptionExpiryDate;
                        }

                        if (!row.IsLicenseModelNull())
                        {
                            licenseInfo = row.LicenseModel;
                        }

                        if (!row.IsFeaturesNull())
                        {
                            features = row.Features;
                        }

                        if (!row.IsPropertiesNull())
                        {
                            processForPrintout = row.Properties;
                        }

                        if (!row.IsMaintenanceRenewalDateNull())
                        {
                            maintenanceExpiryDate = row.MaintenanceRenewalDate;
                        }

                        if (!row.IsUserData1Null())
                        {
                            userData1Tmp = row.UserData1;
                        }

                        if (!row.IsAvailableLicensesNull())
                        {
                            availableLicenses = row.AvailableLicenses;
                        }

                        if (numLicenses > 1)
                        {
                            // The activation log is queried by key and computer ID together. With
                            // no matching row, the registered values stay empty and the activation
                            // date stays MinValue.
                            activationLogDataTable = activationLogAdapter.GetActivationLogInfo(activationKey, computerID);
                            if (activationLogDataTable.Count > 0)
                            {
                                row2 = (CalneLio.ActivationLogDs.ActivationLogRow)activationLogDataTable[0];

                                if (!row2.IsComputerKeyNull())
                                {
                                    registeredComputerKey = row2.ComputerKey;
                                }

                                if (!row2.IsComputerNameNull())
                                {
                                    registeredComputerName = row2.ComputerName.Trim();
                                }

                                if (!row2.IsComputerIDNull())
                                {
                                    registeredComputerId = row2.ComputerID.Trim();
                                }

                                // The computer type is read from the key row here, not from the
                                // activation-log row.
                                if (!row.IsComputerTypeNull())
                                {
                                    registeredComputerType = row.ComputerType;
                                }

                                if (!row2.IsUserData1Null())
                                {
                                    aLogUserData1Tmp = row2.UserData1;
                                }

                                if (!row2.IsActivationDateNull())
                                {
                                    activationDate = row2.ActivationDate;
                                }

                                if (!row2.IsUserIDNull())
                                {
                                    registeredUserID = row2.UserID;
                                }
                            }
                        }
                        else
                        {
                            // Single-seat branch: the key row itself records which computer the
                            // key is locked to.
                            if (!row.IsActivationDateNull())
                            {
                                activationDate = row.ActivationDate;
                            }

                            if (!row.IsComputerKeyNull())
                            {
                                registeredComputerKey = row.ComputerKey;
                            }

                            if (!row.IsComputerNameNull())
                            {
                                registeredComputerName = row.ComputerName.Trim();
                            }

                            if (!row.IsComputerTypeNull())
                            {
                                registeredComputerType = row.ComputerType;
                            }

                            // The mismatch check runs only when both the registered ID and the
                            // caller's ID are non-empty. An empty side skips it, so a request
                            // without a computer ID never triggers it.
                            if (!row.IsComputerIDNull())
                            {
                                registeredComputerId = row.ComputerID.Trim();

                                if ((!IsString.IsNotSet(registeredComputerId)))
                                {
                                    if ((!IsString.IsNotSet(computerID)))
                                    {
                                        // The comparison ignores case. A key registered to "ABC"
                                        // passes for "abc", while "ABD" records an illegal
                                        // computer and sets an error that stops the method before
                                        // validation.
                                        if (string.Compare(computerID, registeredComputerId, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            // These temporaries feed only the error message and
                                            // the illegal-computer record; activationDate and
                                            // registeredUserID are left unchanged.
                                            DateTime activationDateTemp = DateTime.MinValue;
                                            if (!row.IsActivationDateNull())
                                            {
                                                activationDateTemp = row.ActivationDate;
                                            }

                                            int registeredUserIDTemp = -1;
                                            if (!row.IsUserIDNull())
                                            {
                                                registeredUserIDTemp = row.UserID;
                                            }

                                            // Setting this code means the later NoError test
                                            // fails, so the method returns after the
                                            // blocked-computer check with this error and status
                                            // already written.
                                            serverErrorCode = EServerErrorCode.License_Release_ActivatedOnAnotherSystem;

                                            errorMessage = string.Format(GetResource(LanguageTokens.RegisteredComputer), activationKey, registeredComputerId, registeredComputerName, registeredComputerKey, activationDateTemp);

                                            isResult.WriteError(errorMessage, (int)serverErrorCode);
                                            isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)ELicenseStatus.License_ValidationLibError).ToString());

                                            // An empty client version is recorded when the row has
                                            // none.
                                            string clientVersion = row.IsClientVersionNull() ? string.Empty : row.ClientVersion.Trim();
                                            // When the caller sent EComputerType.None, the
                                            // registered type text is parsed instead. A parse
                                            // failure is swallowed and the type stays None, which
                                            // is also what the result reports.
                                            if (computerType == EComputerType.None)
                                            {
                                                if (!IsString.IsNotSet(registeredComputerType))
                                                {
                                                    try
                                                    {
                                                        computerType = (EComputerType)Enum.Parse(typeof(EComputerType), registeredComputerType);
                                                    }
                                                    catch { }
                                                }
                                            }

                                            // -1 is recorded as the user ID when the key row has
                                            // no UserID.
                                            QlmDbUtils.InsertIllegalComputer(qlmContext, registeredUserIDTemp, activationKey, computerKey, computerID, computerName, DateTime.Now, qlmVersion, GetCallingUser(qlmContext), errorMessage, computerType, clientVersion);

                                            LogEvent(qlmContext, LOGMODULE, 5035, QlmEventType.Warning, LOGCATEGORY, string.Empty,
                                                                        errorMessage);
                                        }
                                    }
                                }
                            }
                        }

                        // The caller's computer key is replaced by the registered one, even when
                        // the registered one is empty. The caller's computer ID is kept unless it
                        // was empty, in which case the registered ID fills it.
                        computerKey = registeredComputerKey;
                        if (IsString.IsNotSet(computerID))
                        {
                            computerID = registeredComputerId;
                        }
                    }
                }
                else
                {
                    // Unknown key: the error and a default status are written. With an explicit
                    // product the method continues, so the product lookup and blocked-computer
                    // check still run, but the NoError test later ends it.
                    serverErrorCode = EServerErrorCode.License_NotFound;
                    isResult.WriteError(string.Format(GetResource(QlmDbUtils.LICENSE_NOT_FOUND), activationKey), (int)serverErrorCode);
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)default(ELicenseStatus)).ToString());
                    if (null == _product)
                    {
                        return;
                    }
                }

                // The computer key is used for model decoding only when both it and the computer
                // ID are set. Otherwise the activation key is used; for example, an empty computer
                // key after the registered-key overwrite falls back to the activation key.
                string computerKeyForModel;
                if (!IsString.IsNotSet(computerKey) && !IsString.IsNotSet(computerID))
                {
                    computerKeyForModel = computerKey;
                }
                else
                {
                    computerKeyForModel = activationKey;
                }

				// These settings must be in place before FindProduct, which receives this license
				// object for decoding. The grace period of 0 allows no date-tampering grace.
				license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
				license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
				license.Version = qlmVersion;
				license.DateTamperingGracePeriod = 0;
				license.AllowGenericKeys = GetServerProperty(qlmContext, "QlmLicenseServices", "AllowGenericKeys", false);

                // The product is decoded from the key. If that fails and the candidate was the
                // computer key, the activation key is tried as well.
                QlmProduct keyProduct = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), computerKeyForModel, computerID, license);

                if (keyProduct == null)
                {
                    if (computerKeyForModel != activationKey)
                    {
                        keyProduct = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, computerID, license);
                    }
                }

                if (keyProduct == null)
                {
                    // This error is written only when nothing failed earlier, so an earlier
                    // message such as License_NotFound isn't followed by a second product error.
                    if (serverErrorCode == EServerErrorCode.NoError)
                    {
                        // QLM database has no knowledge of this model
                        string statusMessage = license.GetErrorMessage(computerKeyForModel, (int)license.GetStatus());
                        string license_errorMessage;
                        // The message names the computer ID only when a computer key is present.
                        if (IsString.IsNotSet(computerKey))
                        {
                            license_errorMessage = string.Format(GetResource(QlmDbUtils.LICENSE_INVALID_NO_MODEL), computerKeyForModel, statusMessage);
                        }
                        else
                        {
                            license_errorMessage = string.Format(GetResource(QlmDbUtils.LICENSE_INVALID_NO_MODEL_FOR_COMPUTER), computerKeyForModel, computerID, statusMessage);
                        }

                        LogEvent(qlmContext, LOGMODULE, 1470, QlmEventType.Error, LOGCATEGORY, string.Empty, license_errorMessage);
                        serverErrorCode = EServerErrorCode.License_NoProduct;
                        isResult.WriteError(license_errorMessage, (int)serverErrorCode);
                        isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)ELicenseStatus.EKeyUnknown).ToString());
                    }
                }
                else
                {
                    LogEvent(qlmContext, LOGMODULE, 2665, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Found product '{0}'", keyProduct.FullName));
                }

                // Without an explicit product, each -1 field is taken from the decoded product.
                // For example, productID -1, major 2 and minor -1 with a key decoding to product 5
                // v3.1 give a lookup of 5, 2.1.
                if (null == _product)
                {
                    if (productID == -1)
                    {
                        if (keyProduct != null)
                        {
                            productID = keyProduct.ID;
                        }
                    }

                    if (majorVersion == -1)
                    {
                        if (keyProduct != null)
                        {
                            majorVersion = keyProduct.MajorVersion;
                        }
                    }

                    if (minorVersion == -1)
                    {
                        if (keyProduct != null)
                        {
                            minorVersion = keyProduct.MinorVersion;
                        }
                    }

                    // If no product was decoded, the lookup runs with whatever -1 values remain.
                    _product = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
                }

                if (_product == null)
                {
                    LogEvent(qlmContext, LOGMODULE, 2671, QlmEventType.Error, LOGCATEGORY, string.Empty, string.Format("Product {0} {1}.{2} not found.", productID, majorVersion, minorVersion));

                }
                else
                {
                    LogEvent(qlmContext, LOGMODULE, 2672, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Found product {0} {1}.{2} found", productID, majorVersion, minorVersion));
                }

                // The blocked-computer check runs even after earlier errors, and it overrides them
                // with its own error and status.
                if (QlmServerUtils.QlmOptions.IsComputerIDBlocked(qlmContext, GetServerPropertyMgr(qlmContext), computerID, LoggingLevel))
                {
                    serverErrorCode = EServerErrorCode.RequestBlocked_ComputerIDRestriction;
                    string message2 = string.Format(GetResource(QlmDbUtils.QLMSERVER_COMPUTERID_BLOCKED), computerID);
                    isResult.WriteError(message2, (int)serverErrorCode);
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)ELicenseStatus.EKeyMachineInvalid).ToString());
                    LogEvent(qlmContext, LOGMODULE, 9820, QlmEventType.Warning, LOGCATEGORY, string.Empty, message2);
                    return;
                }

                // ValidateProductLicense fills this message; it is reused as the error text on
                // failure and as the result text on the activation path.
                string eolMessage = string.Empty;

                if (serverErrorCode == EServerErrorCode.NoError)
                {
                    // The return value decides success, but the numeric status is always read back
                    // from the license object. A failed validation converts that status into a
                    // server error code and ends the request.
                    bool validated = ValidateProductLicense(qlmContext, computerKeyForModel, computerID, true, license, _product, expiryDate, ref eolMessage);
                    i_status = (int)license.GetStatus();

                    if (!validated)
                    {
                        serverErrorCode = GetServerErrorCodeFromStatus(i_status);
                        isResult.WriteError(eolMessage, (int)serverErrorCode);
                        isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, i_status.ToString());
                        LogEvent(qlmContext, LOGMODULE, 2330, QlmEventType.Error, LOGCATEGORY, string.Empty, eolMessage);
                        return;
                    }

                    LogEvent(qlmContext, LOGMODULE, 2680, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Validated the license '{0}'", computerKeyForModel));
                }
                else
                {
                    // Every earlier error was already written to the result, so the method only
                    // exits here; the finally block still signs.
                    return;
                }

                // Features stored on the key row take precedence over the features decoded from
                // the key.
                string features_Temp = license.GetFeaturesAsString();
                if (features != null)
                {
                    features_Temp = features;
                }

                LogEvent(qlmContext, LOGMODULE, 2685, QlmEventType.Information, LOGCATEGORY, string.Empty, string.Format("Lock the license '{0}'", activationKey));
                // VerifyKeyAndRenewal receives isResult and can write into it. A false return
                // reports License_ComputerIDNotRegistered and stops, so no details or summary
                // fields are appended.
                if (!VerifyKeyAndRenewal(qlmContext, activationKey, productID, majorVersion, minorVersion, qlmVersion, computerKey, computerID, computerName, _product.Name, expiryDate, maintenanceExpiryDate, isResult))
                {
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)ELicenseStatus.License_ComputerIDNotRegistered).ToString());
                    return;
                }
                else
                {
                    // The status is tested as flags: activation is attempted only when it carries
                    // EKeyOutOfSeats or License_ComputerIDNotRegistered and the caller allowed
                    // activation.
                    if ((IsMiscPT.CompareFlag(i_status, (int)ELicenseStatus.EKeyOutOfSeats) || IsMiscPT.CompareFlag(i_status, (int)ELicenseStatus.License_ComputerIDNotRegistered)) && activateIfNeeded)
                    {
                        string licenseKeyValidationMessage = string.Empty;
                        ELicenseModel eLicenseModel = ELicenseModel.none;
                        try
                        {
                            // An unparsable or empty model string leaves ELicenseModel.none, which
                            // then decides the trial check below.
                            eLicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseInfo);
                        }
                        catch { }

                        // The per-client trial limit is enforced only for evaluation keys whose
                        // model is a trial model. Exceeding it ends the request with
                        // License_Locked and EKeyExceededAllowedInstances.
                        if (license.IsEvaluation())
                        {
                            if (QlmLicense.IsLicenseModelTrialLicense(eLicenseModel))
                            {
                                if (ExceedsNumberOfTrialLicensesPerClient(qlmContext, activationKey, computerID, computerName, productID, out message))
                                {
                                    isResult.WriteError(message, (int)EServerErrorCode.License_Locked);
                                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, ((int)ELicenseStatus.EKeyExceededAllowedInstances).ToString());
                                    LogEvent(qlmContext, LOGMODULE, 2335, QlmEventType.Error, LOGCATEGORY, string.Empty, message);

                                    return;
                                }
                            }
                        }

                        // The key will now be activated and locked for future use of this computer
                        Brilanor.IsResult isResultActivate = new Brilanor.IsResult();
                        // Activation writes into its own result inside an Activation element, so
                        // its XML can be parsed separately before anything reaches the caller's
                        // result.
                        isResultActivate.WriteStartElement("Activation");

                        // For multi-seat keys, the activation-log user data is sent when supplied;
                        // otherwise the key-level user data is used.
                        string userData1Temp = userData1;
                        if (numLicenses > 1)
                        {
                            if (!IsString.IsNotSet(aLogUserData1))
                            {
                                userData1Temp = aLogUserData1;
                            }
                        }

                        _ActivateKeyForUser(qlmContext, isResultActivate, activationKey, email, computerID, computerName, productID, majorVersion, minorVersion, qlmVersion,
                                            userData1Temp, affiliateID, 0, IsBool.IsNotSet, activateIfNeeded, string.Empty, true, string.Empty);

                        // The element must be closed before GetResult so that the text is complete
                        // XML for parsing and logging.
                        isResultActivate.WriteFullEndElement();
                        string xmlresult = isResultActivate.GetResult();
                        LogEvent(qlmContext, LOGMODULE, 2340, QlmEventType.Information, LOGCATEGORY, string.Empty, xmlresult);

                        // license2 is used only to parse the activation XML into license2Info.
                        // Validation of the issued key is done with the original license object.
                        QlmLicense license2 = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                        license2.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
                        license2.Version = qlmVersion;

                        ILicenseInfo license2Info = new LicenseInfo();
                        licenseKeyValidationMessage = string.Empty;
                        if (license2.ParseResults(xmlresult, ref license2Info, ref licenseKeyValidationMessage))
                        {
                            // On a successful parse, the activation date reported becomes the
                            // server's current time.
                            activationDate = DateTime.Now;

                            LogEvent(qlmContext, LOGMODULE, 2345, QlmEventType.Information, LOGCATEGORY, string.Empty, licenseKeyValidationMessage);

                            // The product and validation are recomputed from the newly issued
                            // computer key. The status, features and expiry written at the end
                            // therefore reflect the activated key, not the one that was sent in.
                            _product = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), license2Info.ComputerKey, computerID, license);
                            ValidateProductLicense(qlmContext, license2Info.ComputerKey, computerID, false, license, _product, expiryDate, ref eolMessage);
                            i_status = (int)license.GetStatus();

                            features_Temp = license.GetFeaturesAsString();

                            if (features != null)
                            {
                                features_Temp = features;
                            }

                            // An empty message yields the generic validation text as the result;
                            // otherwise the validation message is returned as the result text. The
                            // License_EOL flag only selects which log line is written.
                            if (IsString.IsNotSet(eolMessage))
                            {
                                if (IsMiscPT.IsTrue(i_status, (int)ELicenseStatus.License_EOL))
                                {
                                    LogEvent(qlmContext, LOGMODULE, 2360, QlmEventType.Information, LOGCATEGORY, string.Empty, GetResourceForLog(qlmContext, LanguageTokens.LicenseValidate));
                                }
                                else
                                {
                                    LogEvent(qlmContext, LOGMODULE, 2365, QlmEventType.Information, LOGCATEGORY, string.Empty, "The license key is close to close to end of life.");
                                }

                                isResult.WriteResult(GetResource(LanguageTokens.LicenseValidate));
                            }
                            else
                            {
                                isResult.WriteResult(eolMessage);
                                LogEvent(qlmContext, LOGMODULE, 2355, QlmEventType.Information, LOGCATEGORY, string.Empty, eolMessage);
                            }

                            // The issued key, company, name and email come from the parsed
                            // activation result; the product fields come from the re-resolved
                            // product and the possibly filled-in IDs.
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.LicenseKey, license2Info.ComputerKey.Trim());
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ComputerID, computerID);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Company, license2Info.Company);

                            // The key row's organization name is preferred; the customer's
                            // organization name is used only when the key row has none.
                            string orgName2 = string.Empty;
                            if (row.IsOrganizationNameNull())
                            {
                                if (!row.IsCustomerOrganizationNameNull())
                                {
                                    orgName2 = row.CustomerOrganizationName;
                                }
                            }
                            else
                            {
                                orgName2 = row.OrganizationName;
                            }

                            if (!IsString.IsNotSet(orgName2))
                            {
                                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.OrganizationName, orgName2);
                            }

                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Fullname, license2Info.FullName);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Email, license2Info.Email);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProductID, productID.ToString());
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProductName, _product.Name);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.MajorVersion, majorVersion.ToString());
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.MinorVersion, minorVersion.ToString());
                        }
                        else
                        {
                            // When parsing fails, the raw activation output is merged into the
                            // caller's result and the status becomes License_ValidationLibError.
                            // Whatever registered computer details the parse produced are added.
                            isResult.MergeResults(isResultActivate);

                            i_status = (int)ELicenseStatus.License_ValidationLibError;
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ComputerName, license2Info.RegisteredComputerName);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.RegisteredComputerID, license2Info.RegisteredComputerID);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.RegisteredComputerKey, license2Info.RegisteredComputerKey);
                            LogEvent(qlmContext, LOGMODULE, 2370, QlmEventType.Error, LOGCATEGORY, string.Empty, licenseKeyValidationMessage);
                        }
                    }
                    else
                    {
                        // No activation path: the registered values are reported. computerKey
                        // already holds the registered key whenever the key row was read, so the
                        // fallback rarely differs.
                        if (!IsString.IsNotSet(registeredComputerKey))
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.LicenseKey, registeredComputerKey);
                        }
                        else
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.LicenseKey, computerKey);
                        }

                        if (!IsString.IsNotSet(registeredComputerName))
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.RegisteredComputerName, registeredComputerName);
                        }

                        if (!IsString.IsNotSet(registeredComputerId))
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ComputerID, registeredComputerId);
                        }
                        else
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ComputerID, computerID);
                        }

                        // dataTable[0] is the same row as row; the contact fields are written only
                        // when not null.
                        if (!dataTable[0].IsCompanyNull())
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Company, dataTable[0].Company);
                        }

                        if (!dataTable[0].IsFullNameNull())
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Fullname, dataTable[0].FullName);
                        }

                        if (!dataTable[0].IsEmailNull())
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.Email, dataTable[0].Email);
                        }

                        // These product fields come from the key-decoded product, not from the
                        // product resolved by ID.
                        if (keyProduct != null)
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProductID, keyProduct.ID.ToString());
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProductName, keyProduct.Name);
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.MajorVersion, keyProduct.MajorVersion.ToString());
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.MinorVersion, keyProduct.MinorVersion.ToString());
                        }

                        // The connection is used only for fraud detection and is closed after it
                        // finishes.
                        DbConnection conn = GetConnection(qlmContext);
                        // The base URL keeps the absolute URI up to and including
                        // "/QlmWebService.asmx", or "/validatelicense2" when the first isn't
                        // present. For example, ".../api/validatelicense2?key=K" keeps
                        // ".../api/validatelicense2".
                        string URL = QlmServerHelper.QlmContext.HttpContextGetAbsoluteUri(httpContext);
                        string txt = "/QlmWebService.asmx";
                        int i = URL.IndexOf(txt);
                        if (i == -1)
                        {
                            i = URL.IndexOf("/validatelicense2");
                            txt = "/validatelicense2";
                        }

                        string url4 = URL.Substring(0, i + txt.Length);

                        QlmServerUtils.QlmFraudDetection oQlmFraudDetection = new QlmServerUtils.QlmFraudDetection(qlmContext, url4, GetCommunicationEncryptionKey(),
                                                                                                        conn, GetProductMgr(qlmContext), GetServerPropertyMgr(qlmContext), LoggingLevel, GetRemoteIpAddress(qlmContext));

                        oQlmFraudDetection.ForceActivation = activateIfNeeded;

                        // Computer locking comes from a server property that defaults to false;
                        // the generic-keys flag reuses the value set on the license earlier.
                        bool bComputerLocking = GetServerProperty(qlmContext, "ComputerLocking", false);
                        bool allowGenericKeys = license.AllowGenericKeys;
                        // ValidateLicense writes into the caller's result and overwrites both
                        // i_status and serverErrorCode through out parameters. Its message becomes
                        // the error or the result text depending on the return value.
                        bool b = oQlmFraudDetection.ValidateLicense(activationKey, computerKey, computerID, computerName, qlmVersion, true, computerType, string.Empty, bComputerLocking, allowGenericKeys, isResult, out i_status, out serverErrorCode);
                        if (!b)
                        {
                            isResult.WriteError(oQlmFraudDetection.LicenseKeyValidationMessage, (int)serverErrorCode);
                            LogEvent(qlmContext, LOGMODULE, 2375, QlmEventType.Error, LOGCATEGORY, string.Empty, oQlmFraudDetection.LicenseKeyValidationMessage);
                        }
                        else
                        {
                            isResult.WriteResult(oQlmFraudDetection.LicenseKeyValidationMessage);
                            LogEvent(qlmContext, LOGMODULE, 2380, QlmEventType.Information, LOGCATEGORY, string.Empty, oQlmFraudDetection.LicenseKeyValidationMessage);
                        }
                        ZallaTra.ZallaTraFactory.CloseConnection(conn);
                    }
                }

                // Database sync runs after any successful path. Its exceptions are logged and
                // swallowed, so a failed update does not change the validation outcome.
                try
                {
                    if (row != null)
                    {
                        if (numLicenses > 1)
                        {
                            if (activationLogDataTable != null)
                            {
                                if (activationLogDataTable.Count > 0)
                                {
                                    if (!IsString.IsNotSet(aLogUserData1))
                                    {
                                        // The user data comparison ignores case, so "abc" against
                                        // stored "ABC" writes nothing; the computer name
                                        // comparison is case-sensitive, so "PC1" against "pc1"
                                        // triggers an update.
                                        if (string.Compare(aLogUserData1, aLogUserData1Tmp, true) != 0)
                                        {
                                            activationLogAdapter.UpdateActivationLogUserData(aLogUserData1, activationKey, computerID);
                                            aLogUserData1Tmp = aLogUserData1;
                                        }
                                    }

                                    if (!IsString.IsNotSet(computerName))
                                    {
                                        if (string.Compare(computerName, registeredComputerName, false) != 0)
                                        {
                                            activationLogAdapter.UpdateComputerName(computerName, DateTime.Now, activationKey, computerID);
                                        }
                                    }
                                }
                            }
                        }

                        // Key-level user data is updated only when the key has a registered
                        // computer ID and the new text differs, ignoring case.
                        if (!IsString.IsNotSet(userData1) && !IsString.IsNotSet(registeredComputerId))
                        {
                            if (string.Compare(userData1, userData1Tmp, true) != 0)
                            {
                                activationKeyAdapter.SetUserData(userData1, activationKey);
                                userData1Tmp = userData1;
                            }
                        }

                        // For single-seat keys, the computer name is kept current on the key row
                        // itself; for multi-seat keys it was updated in the activation log above.
                        if (numLicenses == 1 && !IsString.IsNotSet(registeredComputerId))
                        {
                            if (!IsString.IsNotSet(computerName))
                            {
                                if (string.Compare(computerName, registeredComputerName, false) != 0)
                                {
                                    activationKeyAdapter.UpdateComputerName(computerName, DateTime.Now, activationKey);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    LogEvent(qlmContext, LOGMODULE, 2475, QlmEventType.Error, LOGCATEGORY, string.Empty, ExceptionMessageMultiline(exc));
                }

                // The expiry defaults to the license object's value but is replaced by the row's
                // subscription expiry when present. Both are formatted with the invariant culture.
                DateTime expiryDate1 = license.ExpiryDate;
                string expiryDateStr = expiryDate1.ToString(DateFormats.DateTimeFormat, CultureInfo.InvariantCulture);

                if (row != null)
                {
                    if (!row.IsSubscriptionExpiryDateNull())
                    {
                        try
                        {
                            expiryDate1 = row.SubscriptionExpiryDate;
                            expiryDateStr = expiryDate1.ToString(DateFormats.DateTimeFormat, CultureInfo.InvariantCulture);
                        }
                        catch (Exception exc)
                        {
                            LogEvent(qlmContext, LOGMODULE, 1915, QlmEventType.Error, LOGCATEGORY, string.Empty, ExceptionMessageMultiline(exc));
                        }
                    }
                }

                // The final status is whatever the last step produced: product validation,
                // activation re-validation, or fraud detection.
                isResult.WriteResultEx(QlmLicenseLib.QlmConstants.Status, i_status.ToString());

                // Unloaded counters appear as -1 here. UsersCountInt and OrgaNumComputers both
                // report numLicenses.
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.FeaturesInt, features_Temp);
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.EvaluationDaysInt, license.Duration.ToString());
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.FloatingSeatsInt, floatingSeats.ToString());
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.UsersCountInt, numLicenses.ToString());
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.OrgaNumComputers, numLicenses.ToString());
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.AvailableLicenses, availableLicenses.ToString());
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ExpiryDateInt, expiryDateStr);
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.LicenseKeyInt, activationKey);
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.UserData1Int, userData1Tmp);

                // Multi-seat extras: supplied activation-log user data replaces the stored value
                // in the output, and the customer's name and number are added when the registered
                // user ID resolves to a customer.
                if (numLicenses > 1)
                {
                    if (!IsString.IsNotSet(aLogUserData1))
                    {
                        aLogUserData1Tmp = aLogUserData1;
                    }

                    if (registeredUserID != -1)
                    {
                        CalneLio.CustomersDs.CustomersRow customer = null;
                        if (TryGetCustomerById(qlmContext, registeredUserID, ref customer))
                        {
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.OrganizationNameInt, GetCustomerString(customer, "CustomerName"));
                            isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.OrgCustomerNo, GetCustomerString(customer, "CustomerNo"));
                        }
                    }

                    isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ActivationLogUserData1Int, aLogUserData1Tmp);
                }

                // Product data is emitted only when the resolved product exists and has data.
                if (_product != null)
                {
                    if (!IsString.IsNotSet(_product.ProductData))
                    {
                        isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ProductDataInt, _product.ProductData);
                    }
                }

                if (!IsString.IsNotSet(processForPrintout))
                {
                    isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.PrintingProccessInt, processForPrintout);
                }

                if (row != null)
                {
                    if (!row.IsMaintenanceRenewalDateNull())
                    {
                        isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.MaintenanceExpiryDateInt, row.MaintenanceRenewalDate.ToString(DateFormats.DateTimeFormat, CultureInfo.InvariantCulture));
                    }
                }

                // The activation date comes from the database, or from the current time after a
                // successful activation, and is skipped while it is still MinValue.
                if (DateTime.Compare(activationDate, DateTime.MinValue) != 0)
                {
                    isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ActivationDateInt, activationDate.ToString(DateFormats.DateTimeFormat, CultureInfo.InvariantCulture));
                }

                // Unlike the other dates, the server time is formatted with the current culture.
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ServerSysDateTimeInt, DateTime.Now.ToString(DateFormats.DateTimeFormat));

                if (!IsString.IsNotSet(licenseInfo))
                {
                    isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.LicenseInfoInt, licenseInfo);
                }

                // Reports the caller's computer type, or the registered type parsed in the
                // illegal-computer branch.
                isResult.WriteUniqueResultEx(QlmLicenseLib.QlmConstants.ComputerTypeInt, computerType.ToString());
                return;
            }
            catch (Exception exc)
            {
                // Any exception is logged and returned as a License_SOAPException error; the
                // finally block still runs, so signing happens on this path too.
                LogEvent(qlmContext, LOGMODULE, 1290, QlmEventType.Error, LOGCATEGORY, string.Empty, ExceptionMessageMultiline(exc));
                isResult.WriteError(ExceptionMessageMultiline(exc), (int)EServerErrorCode.License_SOAPException);
                return;
            }
            finally
            {
                // The outer element is closed only when signing and is not opened in this method.
                // The signature algorithm comes from a server property defaulting to 1, and
                // _product may be null after an early exit.
                if (sign)
                {
                    isResult.WriteFullEndElement();

                    IsUtils.IsRSACrypt.ESignatureAlgorithm signatureAlgorithm = (IsUtils.IsRSACrypt.ESignatureAlgorithm)GetServerProperty(qlmContext, "QlmLicenseServices", "Signature_Algorithm_Id", 1);
                    SignProductXml(qlmContext, ref isResult, _product, writeBOM, signatureAlgorithm);
                }

                // The end-of-method event is logged on every exit path, including early returns
                // and exceptions.
                LogEvent(qlmContext, LOGMODULE, 1295, QlmEventType.Information, LOGCATEGORY, string.Empty, QlmDbUtils.END_METHOD);
            }
        }
	}
}
