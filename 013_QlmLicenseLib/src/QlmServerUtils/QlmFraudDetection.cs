/*
 * Validates a license activation key and the computer presenting it against the license server's
 * database, and also offers a separate check that blocks requests by the country of the caller's
 * IP address. ValidateLicense drives the work: it reads the key's license-info row, rejects
 * missing or revoked keys, resolves the product, and runs one or two LicenseValidator passes. For
 * non-generic keys it then loads the registered computers, may auto-activate the computer through
 * the web service, and enforces the activation limit. It finally compares the server's expiry,
 * features and license count with the key and reports differences into the supplied IsResult. The
 * outcome is left in instance fields exposed by the properties, so they are meaningful only after
 * a ValidateLicense call, and the DbConnection and product manager must be supplied through the
 * constructor before any method that queries runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;

using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using static CalneLio.LicenseInfoDs;
using static CalneLio.LicenseKeysDs;
using Brilanor;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds the result of the most recent validation in its fields, so one instance serves one
    /// request at a time; the properties read those fields rather than recomputing anything.
    /// </summary>
    public class QlmFraudDetection
    {
        private const string LogSource = "QlmFraudDetection";

        /// <summary>
        /// Used for the raw data-set queries built in FindComputerId, GetRegisteredComputers and
        /// GetFlag, and its connection string is searched for provider names; the typed table
        /// adapters connect through qlmContext.ConnectionString instead.
        /// </summary>
        private DbConnection DbConnection = null;

        /// <summary>
        /// Endpoint passed to QlmLicense.ActivateLicense when ActivateComputer registers a computer
        /// automatically.
        /// </summary>
        private string WebServiceUrl;
        /// <summary>
        /// Copied onto every license built by CreateLicense before it talks to the web service.
        /// </summary>
        private string CommunicationEncryptionKey;
        /// <summary>
        /// ValidateLicense assigns this only on specific failure paths (missing arguments, key not
        /// found, revoked, product not found, invalid key, expired), never on success.
        /// </summary>
        private StatusValue status;
        /// <summary>
        /// Result of the LicenseValidator passes; ValidateLicense can also clear it later when the
        /// server says the license has expired.
        /// </summary>
        private bool licenseKeyValid;
        private string licenseKeyValidationMessage = String.Empty;
        /// <summary>
        /// Starts as the count embedded in the validated key and is replaced by the server's
        /// MaxLicenses when that column holds a positive value.
        /// </summary>
        private int numberOfLicenses;
        /// <summary>
        /// Number of registered computers with a non-empty computer column; ValidateLicense adds
        /// one more when it appends a "not activated" placeholder row.
        /// </summary>
        private int numCopiesInstalled;

        /// <summary>
        /// Filled by GetRegisteredComputers; set to null when only the license-key row was found
        /// and it carries no computer key, and may get an extra placeholder row for an unactivated
        /// computer.
        /// </summary>
        private DataSet registeredComputersDataSet = null;

        /// <summary>
        /// The three image strings are supplied by the caller; the class only copies one of them
        /// into currentStatusImage to mark the outcome.
        /// </summary>
        private string successImage = String.Empty;
        private string errorImage = String.Empty;
        private string warningImage = String.Empty;
        private string currentStatusImage = String.Empty;

        /// <summary>
        /// Built from the product found by ValidateProduct, which may have been looked up through
        /// the computer key; its license supplies the type, demo state and embedded expiry used
        /// later.
        /// </summary>
        private LicenseValidator licenseValidator;
        /// <summary>
        /// Second validator for the activation-key-only pass; either built from a product looked up
        /// by activation key or the same instance as licenseValidator when no computer key was
        /// given.
        /// </summary>
        private LicenseValidator licenseValidator2;
        /// <summary>
        /// Set by ValidateProduct; later read for the product name, license policy and when
        /// building the license for auto-activation.
        /// </summary>
        private QlmProduct qlmProduct;
        private QlmProductMgr qlmProductMgr;

        private QlmServerPropertyMgr qlmServerPropertyMgr;

        private QlmContext qlmContext;

        /// <summary>
        /// The default of 3 is replaced by the constructor argument before any method runs.
        /// </summary>
        private int loggingLevel = 3;

        /// <summary>
        /// When false, ValidateLicense never tries to register an unknown computer automatically,
        /// whatever autoActivate says.
        /// </summary>
        private bool forceActivation = true;

        /// <summary>
        /// Passed as the source of every log entry and activation event written by ValidateLicense
        /// and its helpers.
        /// </summary>
        private string caller = String.Empty;

        /// <summary>
        /// Only stores its arguments; no database or web work happens until a validation method is
        /// called.
        /// </summary>
        public QlmFraudDetection(QlmContext qlmContext, string webServiceUrl, string communicationEncryptionKey, DbConnection dbConnection, QlmProductMgr productMgr, QlmServerPropertyMgr spMgr, int loggingLevel, string caller)
        {
            this.DbConnection = dbConnection;
            this.qlmServerPropertyMgr = spMgr;
            this.WebServiceUrl = webServiceUrl;
            this.qlmContext = qlmContext;
            this.CommunicationEncryptionKey = communicationEncryptionKey;
            this.qlmProductMgr = productMgr;
            this.loggingLevel = loggingLevel;
            this.caller = caller;
        }

        // Properties
        public StatusValue Status
        {
            // Reflects the last failure recorded by ValidateLicense, or NotSet if none has been
            // recorded yet on this instance.
            get { return this.status; }
        }

        /// <summary>
        /// Image used for a successful validation; the caller must set it before validating, since
        /// ValidateLicense copies whatever value is here.
        /// </summary>
        public string SuccessImage
        {
            get { return this.successImage; }
            set { this.successImage = value; }
        }

        /// <summary>
        /// Image used when validation fails for revocation, a missing product, an invalid or
        /// expired key, or activation problems.
        /// </summary>
        public string ErrorImage
        {
            get { return this.errorImage; }
            set { this.errorImage = value; }
        }


        /// <summary>
        /// Image used when arguments are missing or the key is not on the server.
        /// </summary>
        public string WarningImage
        {
            get { return this.warningImage; }
            set { this.warningImage = value; }
        }

        /// <summary>
        /// One of the three caller-supplied images, chosen by the last ValidateLicense call.
        /// </summary>
        public string CurrentStatusImage
        {
            get { return this.currentStatusImage; }
        }

        /// <summary>
        /// True only when the key passed every LicenseValidator pass and has not since been marked
        /// expired.
        /// </summary>
        public bool LicenseKeyValid
        {
            get { return this.licenseKeyValid; }
        }


        /// <summary>
        /// Text for display built by ValidateLicense; it holds the exception message if validation
        /// threw.
        /// </summary>
        public string LicenseKeyValidationMessage
        {
            get { return this.licenseKeyValidationMessage; }
        }

        /// <summary>
        /// Derived count of licenses; see numberOfLicenses for how it is replaced by the server
        /// value.
        /// </summary>
        public int NumberOfLicenses
        {
            get { return this.numberOfLicenses; }
        }

        /// <summary>
        /// Empty until ValidateProduct has found a product, so messages built before that point
        /// carry an empty name.
        /// </summary>
        public string ProductName
        {
            get
            {
                if (this.qlmProduct != null)
                {
                    return this.qlmProduct.Name;
                }
                return(string.Empty);
            }
        }

        /// <summary>
        /// Null until ValidateProduct succeeds.
        /// </summary>
        public QlmProduct Product
        {
            get { return this.qlmProduct; }
        }

        /// <summary>
        /// May be null or include a placeholder row whose computer name ends with a "not activated"
        /// suffix, so callers must not treat every row as a real activation.
        /// </summary>
        public DataSet RegisteredComputersDataSet
        {
            get { return registeredComputersDataSet; }
        }

        /// <summary>
        /// Tests the bit value 4 of the license's validation state through IsFlagSet; without a
        /// validated license it reports false.
        /// </summary>
        public bool IsDemoLicense
        {
            get
            {
                if (this.licenseValidator != null)
                {
                    if (licenseValidator.license != null)
                    {
                        ELicenseStatus eValidationState = QlmLicenseExtensions.GetValidationState(licenseValidator.license);
                        return IsFlagSet((int)eValidationState, 4);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Falls back to Activation when no validator or license exists yet, so the fallback cannot
        /// be told apart from a real activation license.
        /// </summary>
        public ELicenseType LicenseType
        {
            get
            {
                if (this.licenseValidator != null)
                {
                    if (licenseValidator.license != null)
                    {
                        return QlmLicenseExtensions.GetLicenseType(licenseValidator.license);
                    }
                }
                return ELicenseType.Activation;
            }
        }

        /// <summary>
        /// Returns 8 when nothing has been validated, the same value ValidateLicense places in its
        /// out status before doing any work.
        /// </summary>
        public int LicenseStatus
        {
            get
            {
                if (this.licenseValidator != null)
                {
                    if (licenseValidator.license != null)
                    {
                        return (int)QlmLicenseExtensions.GetValidationState(licenseValidator.license);
                    }
                }
                return 8;
            }
        }

        /// <summary>
        /// Zero when no license exists; ValidateLicense uses a positive value to pick the "demo for
        /// N days" message over the "licensed until" date message.
        /// </summary>
        public int DemoDuration
        {
            get
            {
                if (this.licenseValidator != null)
                {
                    if (licenseValidator.license != null)
                    {
                        return QlmLicenseExtensions.GetDemoDays(licenseValidator.license);
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// DateTime.MinValue when no license exists; ValidateLicense also compares this embedded
        /// date with the server expiry date.
        /// </summary>
        public DateTime DemoExpiryDate
        {
            get
            {
                if (this.licenseValidator != null)
                {
                    if (licenseValidator.license != null)
                    {
                        return QlmLicenseExtensions.GetDemoExpiryDate(licenseValidator.license);
                    }
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Set from the registered-computer count during ValidateLicense and refreshed by
        /// ActivateComputer.
        /// </summary>
        public int NumCopiesInstalled
        {
            get { return this.numCopiesInstalled; }
        }

        /// <summary>
        /// Lets the caller disable automatic registration of unknown computers for the next
        /// validation.
        /// </summary>
        public bool ForceActivation
        {
            get
            {
                return this.forceActivation;
            }
            set
            {
                this.forceActivation = value;
            }
        }

        /// <summary>
        /// Finds the product for a key and stores it in qlmProduct: with a computer key it tries
        /// that key first and falls back to the activation key, otherwise it looks up by activation
        /// key alone. On failure it records ErrorProductNotFound and the message; an exception is
        /// only logged and also yields false, leaving status untouched.
        /// </summary>
        private bool ValidateProduct(string activationKey, string computerKey, string computerId)
        {
            bool bStatus = false;
            try
            {
                // A fresh empty license object is handed to each GetProduct call made here.
                QlmLicense license = QlmLicenseExtensions.Create(false, String.Empty, String.Empty, String.Empty, false);

                if (String.IsNullOrEmpty(computerKey))
                {
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 105, QlmEventType.Information, Strings.ValidateProductFromFile, this.caller, String.Format(Strings.DetailsQlmFraudDetectionValidateProductCalled, activationKey));
                    this.qlmProduct = this.qlmProductMgr.GetProduct(this.qlmContext, activationKey, computerId, license);
                }
                else
                {
                    this.qlmProduct = this.qlmProductMgr.GetProduct(this.qlmContext, computerKey, computerId, license);
                    if (this.qlmProduct == null)
                    {
                        QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 125, QlmEventType.Information, Strings.ValidateProductFromFile, this.caller, String.Concat(Strings.DetailsProductNotFoundForComputerKey, computerKey, Strings.DetailsProductLookupComputerId, computerId));
                        // Falls back to the activation key when the computer key did not resolve
                        // to a product, so a computer key unknown to the server can still validate
                        // by activation key.
                        this.qlmProduct = this.qlmProductMgr.GetProduct(this.qlmContext, activationKey, computerId, license);
                    }
                }

                // Reached after either lookup path; the same failure state is recorded whichever
                // key was tried last.
                if (this.qlmProduct == null)
                {
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 10, QlmLicenseLib.QlmEventType.Error, Strings.ValidateProductFromFile, this.caller, String.Format(Strings.DetailsProductNotFoundFromCode, activationKey));

                    this.status = StatusValue.ErrorProductNotFound;
                    this.currentStatusImage = this.errorImage;
                    this.licenseKeyValidationMessage = ProductMgr.MessageProductNotFound;
                }
                else
                {
                    bStatus = true;
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 60, QlmEventType.Error, Strings.ValidateProductFromFile, this.caller, String.Format(Strings.DetailsErrorValidatingProduct, ex.Message, activationKey, computerKey, computerId));
            }
            return (bStatus);
        }

        /// <summary>
        /// Reads the license-info view for an activation key and returns its first row or null when
        /// nothing matches; exceptions are not caught here and fall through to ValidateLicense's
        /// handler.
        /// </summary>
        private CalneLio.LicenseInfoDs.qryLicenseInfoRow GetLicenseInfo(QlmContext qlmContext, string sActivationKey)
        {
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter daClientOptionsLicenseInfo = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            // The adapter is pointed at the context's connection string, not at the DbConnection
            // used for the raw queries elsewhere.
            daClientOptionsLicenseInfo.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable tableClientLicenseInfo = daClientOptionsLicenseInfo.GetDataByActivationKey(sActivationKey);
            CalneLio.LicenseInfoDs.qryLicenseInfoRow rowClientLicenseInfo = null;
            if (tableClientLicenseInfo != null)
            {
                if (tableClientLicenseInfo.Rows.Count > 0)
                {
                    rowClientLicenseInfo = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)tableClientLicenseInfo.Rows[0];
                }
            }
            return(rowClientLicenseInfo);
        }

        /// <summary>
        /// Runs the full validation and returns true only if every stage passes; the out status and
        /// serverErrorCode, plus the instance fields, explain the outcome. Order matters: the
        /// license-info row, revocation and product lookups must precede the validators, because
        /// the validators need qlmProduct and later steps read licenseValidator.license. Generic
        /// and trial keys stop after key validation; other keys go on to computer registration,
        /// limit checks and server comparisons, which may push extra entries into isResult. A null
        /// isResult is accepted and simply skips reporting.
        /// </summary>
        public bool ValidateLicense(
            string activationKey, 
            string computerKey, 
            string computerId, 
            string computerName, 
            string qlmVersion, 
            bool autoActivate, 
            QlmLicenseLib.EComputerType computerType, 
            string clientVersion, 
            bool requireComputerKeyMatch, 
            bool allowGenericKeys,
            Brilanor.IsResult isResult,
            out int status,
            out EServerErrorCode serverErrorCode)
        {
            bool bStatus = false;
            bool activationStatus = false;
            bool computerStatus = false;

            // Resets the outputs this call owns; each early return then sets the error code for
            // its own case, and the catch block leaves serverErrorCode at whatever was last
            // assigned.
            this.licenseKeyValidationMessage = String.Empty;
            status = 8;

            serverErrorCode = QlmLicenseLib.EServerErrorCode.UnknownError;

            try
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 170, QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, Strings.DetailsQlmFraudDetectionValidateLicenseCalled);

                // An activation key alone or a computer key alone is enough to proceed; only when
                // both are empty does the call stop with License_NotProvided.
                if (String.IsNullOrEmpty(activationKey))
                {
                    // Without an activation key, a computer key is required
                    if (String.IsNullOrEmpty(computerKey))
                    {
                        serverErrorCode =QlmLicenseLib.EServerErrorCode.License_NotProvided;
                        this.status = StatusValue.ErrorMissingArguments;
                        this.currentStatusImage = warningImage;
                        this.licenseKeyValidationMessage = Strings.MessageMissingArguments;
                        QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsMissingArguments));
                        return false;
                    }
                }

                // The lookup is made with activationKey even when only a computer key was
                // supplied; a null row ends the call with License_NotFound and the warning image.
                CalneLio.LicenseInfoDs.qryLicenseInfoRow rowLicenseInfo = GetLicenseInfo(this.qlmContext, activationKey);

                if (rowLicenseInfo == null)
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotFound;
                    this.status = StatusValue.ErrorKeyNotFound;
                    this.currentStatusImage = warningImage;
                    this.licenseKeyValidationMessage = String.Format(Strings.MessageKeyNotFound, activationKey);
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 16, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Concat(Strings.DetailsActivationKeyNotFoundOnServer, activationKey, Strings.MessageProductAssociatedToKeyNotFound));
                    return false;
                }

                // Text in Model that names no ELicenseModel member is ignored and the model stays
                // none, which later affects how an exceeded limit is reported.
                ELicenseModel eLicenseModel = ELicenseModel.none;
                if (!rowLicenseInfo.IsModelNull())
                {
                    try
                    {
                        eLicenseModel = (ELicenseModel)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), rowLicenseInfo.Model);
                    }
                    catch
                    {

                    }
                }

                // License details are copied into isResult before the revocation check, so a
                // revoked key still returns its details to the caller.
                LogLicenseInfo(this.qlmContext, isResult, rowLicenseInfo);

                // A revoked (hard-blocked) key ends the call with License_Revoked and out status
                // 2048, before any product or key validation.
                bool isHardBlock = rowLicenseInfo == null ? false : rowLicenseInfo.HardBlock;

                if (isHardBlock)
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Revoked;
                    this.status = StatusValue.ErrorKeyRevoked;
                    this.currentStatusImage = errorImage;
                    this.licenseKeyValidationMessage = String.Format(Strings.MessageKeyRevoked, activationKey);
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 135, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, this.licenseKeyValidationMessage);
                    status = 2048;
                    return false;
                }

                // ValidateProduct must succeed here because the validators and many later messages
                // read qlmProduct.
                if (!ValidateProduct(activationKey, computerKey, computerId))
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;
                    this.currentStatusImage = errorImage;
                    this.licenseKeyValidationMessage = String.Format(ProductMgr.MessageProductNotFound);
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 137, QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, this.licenseKeyValidationMessage);
                    return false;
                }

                // The validator works on the product just resolved; allowGenericKeys is passed
                // through so generic keys can be accepted.
                this.licenseValidator = new LicenseValidator(this.qlmProduct, allowGenericKeys);

                // Starts true so that, without a computer key, the first pass is skipped and the
                // activation-key pass alone decides validity.
                this.licenseKeyValid = true;

                if (!String.IsNullOrEmpty(computerKey))
                {
                    // First pass checks the computer key together with the activation key and
                    // computer id, writing its message and status straight into the fields and the
                    // out parameter.
                    this.licenseKeyValid = this.licenseValidator.Validate(
                        activationKey,
                        computerKey,
                        computerId,
                        true,
                        true,
                        ref activationStatus,
                        ref this.licenseKeyValidationMessage,
                        ref status);

                    // Taken from the key just validated; overwritten again by the second pass and
                    // possibly by the server's MaxLicenses.
                    this.numberOfLicenses = QlmLicenseExtensions.GetNumLicenses(this.licenseValidator.license);

                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 110, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsValidatedActivationKeyOnServer, computerKey, computerId, this.licenseKeyValid, this.licenseKeyValidationMessage));
                }

                // The second pass runs only when an activation key exists and the first pass, if
                // any, succeeded; anything else falls into the invalid-key branch below.
                if (!String.IsNullOrEmpty(activationKey) && this.licenseKeyValid)
                {
                    if (!String.IsNullOrEmpty(computerKey))
                    {
                        // The product is looked up again by activation key because qlmProduct may
                        // have come from the computer key, and the activation key must be checked
                        // against its own product.
                        QlmLicense licenserootinfo = QlmLicenseExtensions.Create(false, String.Empty, String.Empty, String.Empty, false);
                        QlmProduct qlmproduct = null;
                        qlmproduct = this.qlmProductMgr.GetProduct(this.qlmContext, activationKey, computerId, licenserootinfo);
                        if (qlmproduct == null)
                        {
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 130, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsActivationLicenseCannotBeFoundUsingComputerKey, activationKey));
                            this.status = StatusValue.ErrorProductNotFound;
                            this.currentStatusImage = errorImage;
                            this.licenseKeyValidationMessage = ProductMgr.MessageProductNotFound;
                            serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;
                            return false;
                        }

                        this.licenseValidator2 = new LicenseValidator(qlmproduct, allowGenericKeys);
                    }
                    else
                    {
                        QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 175, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, Strings.DetailsActivatingAnonymously);
                        // With no computer key, qlmProduct already came from the activation key,
                        // so the first validator is reused.
                        this.licenseValidator2 = this.licenseValidator;
                    }

                    // The second pass keeps its own message and status so it does not overwrite
                    // the computer-key results unless they are needed.
                    string keyValidationMessage = string.Empty;
                    int keyStatus = 8;
                    // Validates the activation key with empty computer fields; the result is
                    // combined with AND, so both passes must succeed.
                    this.licenseKeyValid &= this.licenseValidator2.Validate(
                        activationKey,
                        String.Empty,
                        String.Empty,
                        true,
                        false,
                        ref activationStatus,
                        ref keyValidationMessage,
                        ref keyStatus);

                    this.numberOfLicenses = QlmLicenseExtensions.GetNumLicenses(this.licenseValidator2.license);

                    // With a computer key the out status from the first pass is kept; only an
                    // anonymous validation reports the second pass's status.
                    if (String.IsNullOrEmpty(computerKey))
                    {
                        status = keyStatus;
                    }

                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 115, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsValidatedActivationKeyAnonymously, activationKey, this.numberOfLicenses, this.licenseKeyValidationMessage, this.licenseKeyValid, keyStatus));

                    // The first pass's message wins unless it is empty or validation failed, in
                    // which case the activation-key message explains the result.
                    if (String.IsNullOrEmpty(this.licenseKeyValidationMessage) || !this.licenseKeyValid)
                    {
                        this.licenseKeyValidationMessage = keyValidationMessage;
                    }
                }
                else
                {
                    // The two log entries separate the case where validity is still true (no
                    // activation key was supplied) from a key that failed validation; both end
                    // with License_NotValid and out status 8.
                    if (this.licenseKeyValid)
                    {
                        QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 140, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsActivatingProductFailedBecauseKeyInvalid));
                    }
                    else
                    {
                        QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 141, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, this.licenseKeyValidationMessage);
                    }
                    this.licenseKeyValid = false;
                    this.status = StatusValue.ErrorLicenseKeyInvalid;
                    this.currentStatusImage = errorImage;
                    status = 8;
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotValid;
                    return false;
                }

                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 55, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsPassedActivationKeyValidation, activationKey, computerKey, computerId, QlmLicenseExtensions.GetNumLicenses(this.licenseValidator.license), this.licenseKeyValidationMessage, this.licenseKeyValid));

                // The AND with the second pass can still clear validity here, which ends the call
                // with the error image.
                if (this.licenseKeyValid)
                {
                    this.currentStatusImage = successImage;
                    bStatus = true;
                }
                else
                {
                    this.currentStatusImage = errorImage;
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 20, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsActivationKeyValidationFailedComputer, activationKey, computerKey, computerId, QlmLicenseExtensions.GetNumLicenses(this.licenseValidator.license), this.licenseKeyValidationMessage, this.licenseKeyValid));
                    return false;
                }

                // Supplies a default message only when the validators left none: one license or
                // fewer (including 0) uses the single wording, for example 5 uses the multiple
                // wording.
                if (this.licenseKeyValidationMessage.Length == 0)
                {
                    if (this.NumberOfLicenses <= 1)
                    {
                        this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyLicenseSingleActivationUser, this.NumberOfLicenses, this.ProductName);
                    }
                    else
                    {
                        this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyLicenseMultipleActivationUsers, this.NumberOfLicenses, this.ProductName);
                    }
                }

                // A demo license replaces the message: a positive duration gives the "N days"
                // wording, otherwise the embedded demo expiry date is shown.
                if (this.IsDemoLicense)
                {
                    this.currentStatusImage = successImage;
                    if (this.DemoDuration > 0)
                    {
                        this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyDemoLicenseDays, this.DemoDuration, this.ProductName);
                    }
                    else
                    {
                        this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyLicensedUntil, this.DemoExpiryDate.ToShortDateString(), this.ProductName);
                    }
                }

                // Permanent generic and trial keys skip computer registration and limit checks, so
                // reaching this branch leaves the call successful.
                if (QlmLicenseExtensions.GetLicenseType(this.licenseValidator.license) == ELicenseType.PermanentGeneric || QlmLicenseExtensions.GetLicenseType(this.licenseValidator.license) == ELicenseType.Trial)
                {
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 180, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsValidatedDeploymentKey, QlmLicenseExtensions.GetLicenseType(this.licenseValidator.license)));
                }
                else
                {
                    // These stay -1 when no license-key row is read; for example 0 installed
                    // computers against maxLicenses -1 still counts as exceeding the limit below.
                    int activationId = -1;
                    int availableLicenses = -1;
                    int maxLicenses = -1;
                    bool computerKeyMismatch = false;

                    // A false result means neither the computers table nor the license-keys table
                    // had a match, which is handled as a computer not activated on the server.
                    if (GetRegisteredComputers(ref activationKey, computerKey, ref this.registeredComputersDataSet, ref activationId, ref availableLicenses, ref maxLicenses))
                    {
                        this.numCopiesInstalled = GetNumRegisteredComputers(this.registeredComputersDataSet);

                        // When either the computer id or computer key is missing, no per-computer
                        // lookup is possible and the computer is treated as found.
                        if (String.IsNullOrEmpty(computerId) || String.IsNullOrEmpty(computerKey))
                        {
                            computerStatus = true;
                        }
                        else
                        {
                            // Passing false for forceActivation searches the Activations table
                            // first and then the ActivationsAll table.
                            computerStatus = FindComputerId(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out computerKeyMismatch);
                        }

                        if (!computerStatus)
                        {
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 30, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsCheckingComputerKey, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                            // Auto activate computer in database
                            if (this.forceActivation)
                            {
                                // Auto-activation needs an activation key, a free slot and
                                // autoActivate; for example 2 installed of 3 allowed triggers it,
                                // while 3 of 3 does not.
                                if (!String.IsNullOrEmpty(activationKey) && this.numCopiesInstalled < maxLicenses && autoActivate)
                                {
                                    // Registers the computer through the web service and refreshes
                                    // the registered-computer data set, count and limit values
                                    // through the ref arguments.
                                    ActivateComputer(
                                        ref activationKey,
                                        computerKey,
                                        computerId,
                                        computerName,
                                        qlmVersion,
                                        computerType,
                                        ref activationId,
                                        ref availableLicenses,
                                        ref maxLicenses);

                                    // Check computer key
                                    computerStatus = FindComputerId(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out computerKeyMismatch);
                                }
                            }

                            if (!computerStatus)
                            {
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 40, QlmLicenseLib.QlmEventType.Warning, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsComputerKeyStillNotFound, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                                // Adds a placeholder row so the caller's list shows the
                                // unactivated computer; the count rises too, so 3 installed of 3
                                // allowed becomes 4 and falls into the exceeded branch below.
                                if (this.registeredComputersDataSet != null && this.registeredComputersDataSet.Tables.Count > 0)
                                {
                                    DataTable tableComputers = this.registeredComputersDataSet.Tables[0];
                                    DataRow rowComputer = tableComputers.NewRow();
                                    rowComputer[Strings.ColComputerName] = computerId + Strings.ComputerNotActivatedSuffix;
                                    tableComputers.Rows.Add(rowComputer);
                                    this.numCopiesInstalled++;
                                }
                                bStatus = false;
                            }
                            else
                            {
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 45, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsFoundComputerKey, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));
                            }
                        }

                        // The limit is exceeded when more computers are counted than allowed or
                        // when the stored available count has gone negative.
                        if (this.numCopiesInstalled > maxLicenses || availableLicenses < 0)
                        {
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 46, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsTimesLeftToActivate, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                            string comment = String.Format(Strings.CommentExceededActivations, maxLicenses, this.numCopiesInstalled);
                            // The event is recorded against the activation with a comment built
                            // from the limit and the current count.
                            LogActivationEvent(activationId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller, comment, computerType, clientVersion);
                            this.currentStatusImage = errorImage;
                            bStatus = false;

                            // Picks the error code: cloud models and user computer keys get
                            // NoMoreActivations; otherwise a blank max-activations-type property
                            // or a product without a license policy gives Illegal, and
                            // ReduceActivationOnUninstall (default true) decides between
                            // NoMoreActivations and Illegal.
                            if (QlmLicenseExtensions.IsCloudLicenseModel(eLicenseModel) || QlmLicenseExtensions.IsUserComputerKey(computerKey))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations;
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 215, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, $"{Strings.DetailsErrorServer}{serverErrorCode}");
                            }
                            else if (String.IsNullOrWhiteSpace(qlmServerPropertyMgr.GetServerProperty(string.Empty, Strings.PropertyCategoryLicenseSettings, Strings.PropertyNameMaxActivationsType, string.Empty)))
                            {
                                serverErrorCode =  QlmLicenseLib.EServerErrorCode.License_Illegal; 
                                
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 220,QlmLicenseLib.QlmEventType.Information,Strings.ValidateLicenseKey,this.caller,$"{Strings.DetailsErrorIllegal}{serverErrorCode}");
                            }
                            else if (String.IsNullOrEmpty(this.qlmProduct.LicensePolicy))
                            {
                                serverErrorCode =  QlmLicenseLib.EServerErrorCode.License_Illegal; 
                                
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 225,QlmLicenseLib.QlmEventType.Information,Strings.ValidateLicenseKey,this.caller,$"{Strings.DetailsErrorIllegalPolicy}{serverErrorCode}");
                            }                            
                            else if (qlmServerPropertyMgr.GetServerPropertyBool(string.Empty, Strings.PropertyCategoryLicenseSettings,  Strings.PropertyNameReduceActivationOnUninstall, true))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations; 
                                
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 230,QlmLicenseLib.QlmEventType.Information,Strings.ValidateLicenseKey,this.caller,$"{Strings.DetailsErrorNoMoreActivations}{serverErrorCode}");
                            }
                            else
                            {
                                serverErrorCode =  QlmLicenseLib.EServerErrorCode.License_Illegal; 
                                
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 235,QlmLicenseLib.QlmEventType.Information,Strings.ValidateLicenseKey,this.caller,$"{Strings.DetailsErrorIllegalDefault}{serverErrorCode}");
                            }

                            // The message wording depends on the allowed count, with 1 or fewer
                            // using the single form; the call continues but returns false.
                            if (maxLicenses <= 1)
                            {
                                this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyActiveSingleActivations, maxLicenses, this.qlmProduct.Name, this.numCopiesInstalled);
                            }
                            else
                            {
                                this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyActiveMultipleActivations, maxLicenses, this.qlmProduct.Name, this.numCopiesInstalled);
                            }
                        }
                        else
                        {
                            // Within the limit but still not registered, for example when
                            // auto-activation was off or failed, the call ends with
                            // License_NotActivatedOnServer.
                            if (!computerStatus)
                            {
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 47, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsComputerNotActivated, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                                LogActivationEvent(activationId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller, Strings.RevokingClientAccessNotEnoughInstallations, computerType, clientVersion);
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
                                this.currentStatusImage = errorImage;
                                this.licenseKeyValidationMessage = Strings.MessageKeyNotActivatedOnServer;
                                bStatus = false;
                                return bStatus;
                            }

                            // A mismatch can only be reported when requireComputerKeyMatch was
                            // set, since FindComputerId compares stored and supplied keys only
                            // then.
                            if (computerKeyMismatch)
                            {
                                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 150, QlmLicenseLib.QlmEventType.Error, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsErrorComputerKeyMismatch, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                                LogActivationEvent(activationId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller, Strings.RevokingClientAccessNotEnoughInstallations, computerType, clientVersion);
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch;
                                this.currentStatusImage = errorImage;
                                this.licenseKeyValidationMessage = Strings.MessageKeyNotActivatedOnComputer;
                                bStatus = false;
                                return bStatus;
                            }

                            // Replaces any earlier message, including the demo message, with one
                            // based on the server's allowed count.
                            if (maxLicenses <= 1)
                            {
                                this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyLicenseSingleActivationUser, maxLicenses, this.ProductName);
                            }
                            else
                            {
                                this.licenseKeyValidationMessage = String.Format(Strings.ActivationKeyLicenseMultipleActivationUsers, maxLicenses, this.ProductName);
                            }

                            DateTime licenseExpiryDate;
                            DateTime maintenanceExpiryDate;
                            string serverFeatures;
                            int serverNumLicenses;
                            int serverMaxLicenses;

                            // Reads the server's license-key row so its dates, features and counts
                            // can be compared with what the key itself carries.
                            CalneLio.LicenseKeysDs.LicenseKeysRow rowLicenseKeys = GetLicenseKey(
                                activationKey, 
                                out licenseExpiryDate, 
                                out maintenanceExpiryDate, 
                                out serverFeatures, 
                                out serverNumLicenses, 
                                out serverMaxLicenses);

                            // Only a row that was actually read contributes the license model and
                            // maintenance end date to isResult.
                            if (rowLicenseKeys != null)
                            {
                                if (isResult != null)
                                {
                                    if (!rowLicenseKeys.IsLicenseModelNull())
                                    {
                                        ELicenseModel licenseModel = (ELicenseModel)rowLicenseKeys.LicenseModel;
                                        isResult.Add(Strings.StatusLicenseModel, licenseModel.ToString());
                                    }
                                    if (!rowLicenseKeys.IsMaintenancePlanExpiryDateNull())
                                    {
                                        isResult.Add(Strings.StatusMaintenanceEndDate, rowLicenseKeys.MaintenancePlanExpiryDate.ToString(Strings.DateFormatResult, CultureInfo.InvariantCulture));
                                    }
                                }
                            }

                            // A positive server maximum replaces the count from the key; the -1
                            // default for a null column leaves it unchanged.
                            if (serverMaxLicenses > 0)
                            {
                                this.numberOfLicenses = serverMaxLicenses;
                            }

                            // A server expiry date appends a "licensed until" clause to the
                            // message, separated by the message separator.
                            if (licenseExpiryDate != DateTimeUtil.NullDate)
                            {
                                this.licenseKeyValidationMessage = String.Concat(this.licenseKeyValidationMessage, Strings.MessageSeparator, String.Format(Strings.ActivationKeyLicensedUntil, licenseExpiryDate.ToShortDateString()));

                                // The end date is reported only when the server and key dates
                                // differ by a full day or more; for example 36 hours apart is
                                // reported, 12 hours apart is not.
                                TimeSpan expiryDifference = licenseExpiryDate - QlmLicenseExtensions.GetDemoExpiryDate(this.licenseValidator.license);
                                if (Math.Abs(expiryDifference.TotalHours) >= 24d)
                                {
                                    if (isResult != null)
                                    {
                                        isResult.Set(Strings.StatusLicenseEndDate, licenseExpiryDate.ToString(Strings.DateFormatResult));
                                    }
                                }

                                // The license counts as expired only once its end date is more
                                // than one day before the current UTC time; the call then returns
                                // false with out status 64 but still runs the remaining reporting
                                // steps.
                                if (licenseExpiryDate < DateTime.UtcNow.AddDays(-1d))
                                {
                                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Expired;
                                    this.licenseKeyValidationMessage = String.Format(Strings.MessageLicenseExpired, licenseExpiryDate.ToShortDateString());
                                    bStatus = false;
                                    this.licenseKeyValid = false;
                                    this.status = StatusValue.ErrorLicenseExpired;
                                    this.currentStatusImage = errorImage;
                                    status = 64;
                                }
                            }

                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 48, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsCurrentLicenseEndDateUtc, licenseExpiryDate.ToString(Strings.TimeFormatUtc), QlmLicenseExtensions.GetDemoExpiryDate(this.licenseValidator.license).ToString(Strings.TimeFormatUtc), this.numberOfLicenses));

                            // Maintenance end is appended only when a date was read and the
                            // license has not just been marked expired.
                            if (maintenanceExpiryDate != DateTime.MinValue && serverErrorCode != QlmLicenseLib.EServerErrorCode.License_Expired)
                            {
                                this.licenseKeyValidationMessage = String.Concat(this.licenseKeyValidationMessage, Strings.MessageSeparator, String.Format(Strings.ActivationKeyMaintenanceUntil, maintenanceExpiryDate.ToShortDateString()));
                            }

                            // The server's feature string is reported when it differs from the
                            // key's; an empty server value is sent as the no-features marker so
                            // the client can tell it apart from a missing entry.
                            string licenseFeatures = QlmLicenseExtensions.GetFeaturesStr(this.licenseValidator.license);
                            if (licenseFeatures != serverFeatures)
                            {
                                if (isResult != null)
                                {
                                    if (String.IsNullOrEmpty(serverFeatures))
                                    {
                                        serverFeatures = Strings.NoFeatures;
                                    }
                                    isResult.Set(Strings.StatusFeatures, serverFeatures);
                                }
                            }
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 49, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsCurrentFeatures, serverFeatures, licenseFeatures));

                            // Differing license counts are reported, except that a key carrying 1
                            // against a server value of 0 is treated as equal.
                            int licenseNumLicenses = QlmLicenseExtensions.GetNumLicenses(this.licenseValidator.license);
                            if (licenseNumLicenses != serverNumLicenses)
                            {
                                if (licenseNumLicenses == 1 && serverNumLicenses == 0)
                                {
                                    // A single license is stored on the server as 0
                                }
                                else
                                {
                                    if (isResult != null)
                                    {
                                        isResult.Set(Strings.StatusLicenseCount, serverNumLicenses.ToString());
                                    }                        
                                }
                            }
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 51, QlmLicenseLib.QlmEventType.Information, Strings.ValidateLicenseKey, this.caller, String.Format(Strings.DetailsCurrentNumLicenses, serverNumLicenses, licenseNumLicenses));
                        }
                    }
                    else
                    {
                        // No registration data at all for the key: the event is logged and the
                        // call returns false with License_NotActivatedOnServer.
                        LogActivationEvent(activationId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller, Strings.RevokingClientAccessNotEnoughInstallations, computerType, clientVersion);

                        this.currentStatusImage = errorImage;
                        serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
                        bStatus = false;
                        this.licenseKeyValidationMessage = Strings.MessageKeyNotActivatedOnServer;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends validation with the error image and the exception text as the
                // message; status and the out parameters keep their last values.
                this.currentStatusImage = this.errorImage;

                this.licenseKeyValidationMessage = ex.Message;
                
                bStatus = false;

                QlmLogWriter.WriteLogEntry(this.qlmContext, 
                    Strings.PathQlmFraudDetection,
                    this.loggingLevel,
                    50,
                    QlmLicenseLib.QlmEventType.Error,
                    Strings.ValidateLicenseKey,
                    this.caller,
                    String.Format(Strings.DetailsErrorValidating,
                        ex.Message, activationKey, computerKey));
            }
            return(bStatus);
        }

        /// <summary>
        /// Copies every non-null column of the license-info row into isResult with Add, formatting
        /// numbers with ToString and dates with invariant-culture formats; nothing happens when
        /// either the row or isResult is null, and an exception is logged and swallowed.
        /// </summary>
        private void LogLicenseInfo(QlmContext qlmContext, Brilanor.IsResult isResult, CalneLio.LicenseInfoDs.qryLicenseInfoRow rowLicenseInfo)
        {
            try
            {
                if (rowLicenseInfo != null && isResult != null)
                {
                    if (!rowLicenseInfo.IsProductNameNull())
                    {
                        isResult.Add(Strings.StatusProductName, rowLicenseInfo.ProductName);
                    }
                    if (!rowLicenseInfo.IsFeaturesNull())
                    {
                        isResult.Add(Strings.StatusLicenseFeatures, rowLicenseInfo.Features);
                    }
                    if (!rowLicenseInfo.IsFullNameNull())
                    {
                        isResult.Add(Strings.StatusFullName, rowLicenseInfo.FullName);
                    }
                    if (!rowLicenseInfo.IsEmailNull())
                    {
                        isResult.Add(Strings.StatusEmail, rowLicenseInfo.Email);
                    }
                    if (!rowLicenseInfo.IsProductIDNull())
                    {
                        isResult.Add(Strings.StatusProductId, rowLicenseInfo.ProductID.ToString());
                    }
                    if (!rowLicenseInfo.IsCompanyNull())
                    {
                        isResult.Add(Strings.StatusCompany, rowLicenseInfo.Company);
                    }
                    if (!rowLicenseInfo.IsUserData1Null())
                    {
                        isResult.Add(Strings.StatusUserData1, rowLicenseInfo.UserData1);
                    }
                    if (!rowLicenseInfo.IsUserData2Null())
                    {
                        isResult.Add(Strings.StatusUserData2, rowLicenseInfo.UserData2);
                    }
                    if (!rowLicenseInfo.IsUserData3Null())
                    {
                        isResult.Add(Strings.StatusUserData3, rowLicenseInfo.UserData3);
                    }
                    if (!rowLicenseInfo.IsMajorVersionNull())
                    {
                        isResult.Add(Strings.StatusMajorVersion, rowLicenseInfo.MajorVersion.ToString());
                    }
                    if (!rowLicenseInfo.IsMinorVersionNull())
                    {
                        isResult.Add(Strings.StatusMinorVersion, rowLicenseInfo.MinorVersion.ToString());
                    }
                    if (!rowLicenseInfo.IsNumLicensesNull())
                    {
                        isResult.Add(Strings.StatusNumLicenses, rowLicenseInfo.NumLicenses.ToString());
                    }
                    if (!rowLicenseInfo.IsAvailableLicensesNull())
                    {
                        isResult.Add(Strings.StatusAvailableLicenses, rowLicenseInfo.AvailableLicenses.ToString());
                    }
                    if (!rowLicenseInfo.IsOrderIDNull())
                    {
                        isResult.Add(Strings.StatusOrderId, rowLicenseInfo.OrderID);
                    }
                    if (!rowLicenseInfo.IsAffiliateIDNull())
                    {
                        isResult.Add(Strings.StatusAffiliateId, rowLicenseInfo.AffiliateID);
                    }
                    if (!rowLicenseInfo.IsProductEditionNull())
                    {
                        isResult.Add(Strings.StatusProductEdition, rowLicenseInfo.ProductEdition);
                    }
                    if (!rowLicenseInfo.IsCustomerReferenceNull())
                    {
                        isResult.Add(Strings.StatusCustomerReference, rowLicenseInfo.CustomerReference);
                    }
                    if (!rowLicenseInfo.IsLicenseTypeNull())
                    {
                        isResult.Add(Strings.StatusLicenseType, rowLicenseInfo.LicenseType);
                    }
                    if (!rowLicenseInfo.IsCommentsNull())
                    {
                        isResult.Add(Strings.StatusComments, rowLicenseInfo.Comments);
                    }
                    if (!rowLicenseInfo.IsIsDemoNull())
                    {
                        // Booleans are sent in lower case, so a true flag appears as "true".
                        isResult.Add(Strings.StatusDemo, rowLicenseInfo.IsDemo.ToString().ToLower());
                    }
                    if (!rowLicenseInfo.IsHardBlockNull())
                    {
                        isResult.Add(Strings.StatusRevoked, rowLicenseInfo.HardBlock.ToString().ToLower());
                    }
                    if (!rowLicenseInfo.IsSubscriptionPlanNull())
                    {
                        isResult.Add(Strings.StatusSubscriptionPlan, rowLicenseInfo.SubscriptionPlan);
                    }
                    if (!rowLicenseInfo.IsProductVersionNull())
                    {
                        isResult.Add(Strings.StatusProductVersion, rowLicenseInfo.ProductVersion);
                    }
                    if (!rowLicenseInfo.IsCountryNull())
                    {
                        isResult.Add(Strings.StatusCountry, rowLicenseInfo.Country);
                    }
                    if (!rowLicenseInfo.IsCreationDateNull())
                    {
                        // Only the creation date uses the date-and-time format; the other dates
                        // use the date-only format.
                        isResult.Add(Strings.StatusCreationDate, rowLicenseInfo.CreationDate.ToString(Strings.DateTimeFormatIso, CultureInfo.InvariantCulture));
                    }
                    if (!rowLicenseInfo.IsExpiryDateNull())
                    {
                        isResult.Add(Strings.StatusExpiryDate, rowLicenseInfo.ExpiryDate.ToString(Strings.DateFormatIso, CultureInfo.InvariantCulture));
                    }
                    if (!rowLicenseInfo.IsMaintenancePlanExpiryDateNull())
                    {
                        isResult.Add(Strings.StatusMaintenancePlanExpiryDate, rowLicenseInfo.MaintenancePlanExpiryDate.ToString(Strings.DateFormatIso, CultureInfo.InvariantCulture));
                    }
                    if (!rowLicenseInfo.IsLastAccessedDateNull())
                    {
                        isResult.Add(Strings.StatusLastAccessedDate, rowLicenseInfo.LastAccessedDate.ToString(Strings.DateFormatIso, CultureInfo.InvariantCulture));
                    }
                    if (!rowLicenseInfo.IsModelNull())
                    {
                        isResult.Add(Strings.StatusModel, rowLicenseInfo.Model);
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, Strings.LicenseInfo, String.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Reads the first license-key row for the activation key and returns it, or null when none
        /// matches or the query fails. Out values keep their defaults (MinValue dates, empty
        /// features, -1 counts) for every null column, so callers can check them without testing
        /// the row.
        /// </summary>
        private CalneLio.LicenseKeysDs.LicenseKeysRow GetLicenseKey(string activationKey, out DateTime licenseExpiryDate, out DateTime maintenanceExpiryDate, out string features, out int numLicenses, out int maxLicenses)
        {
            licenseExpiryDate = DateTime.MinValue;
            maintenanceExpiryDate = DateTime.MinValue;
            features = String.Empty;
            numLicenses = -1;
            maxLicenses = -1;

            CalneLio.LicenseKeysDs.LicenseKeysRow rowLicenseKeys = null;

            try
            {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter daLicenseKeys = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                daLicenseKeys.Connection.ConnectionString = this.qlmContext.ConnectionString;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable tableLicenseKeys = null;
                tableLicenseKeys = daLicenseKeys.GetDataByActivationKey(activationKey);
                if (tableLicenseKeys != null)
                {
                    if (tableLicenseKeys.Rows.Count > 0)
                    {
                        rowLicenseKeys = (CalneLio.LicenseKeysDs.LicenseKeysRow)tableLicenseKeys.Rows[0];

                        // The expiry date is read inside its own try so a value that cannot be
                        // read leaves MinValue while the remaining columns are still read.
                        try
                        {
                            if (!rowLicenseKeys.IsExpiryDateNull())
                            {
                                licenseExpiryDate = rowLicenseKeys.ExpiryDate;
                            }
                        }
                        catch
                        {
                        }
                        if (!rowLicenseKeys.IsMaintenancePlanExpiryDateNull())
                        {
                            maintenanceExpiryDate = rowLicenseKeys.MaintenancePlanExpiryDate;
                        }
                        if (!rowLicenseKeys.IsFeaturesNull())
                        {
                            features = rowLicenseKeys.Features;
                        }
                        if (!rowLicenseKeys.IsNumLicensesNull())
                        {
                            numLicenses = rowLicenseKeys.NumLicenses;
                        }
                        if (!rowLicenseKeys.IsMaxLicensesNull())
                        {
                            maxLicenses = rowLicenseKeys.MaxLicenses;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the row read so far, possibly null, is returned.
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, Strings.GetLicenseKey, this.caller, String.Format(Strings.DetailsGetLicenseKey, activationKey, ex.Message));
            }

            return (rowLicenseKeys);
        }

        /// <summary>
        /// Records an activation event through ComputerMetadatas.LogInfo stamped with the current
        /// UTC time.
        /// </summary>
        private void LogActivationEvent(int activationId, string activationKey, string computerKey, string computerId, string computerName, string qlmVersion, string source, string comment, EComputerType computerType, string clientVersion)
        {
            // Without an activation key, FindComputerId is asked to recover it from the
            // computer-activation tables; the recovered key is used only for this log entry
            // because the parameter is not passed by reference.
            if (String.IsNullOrEmpty(activationKey))
            {
                bool computerKeyMismatch;
                FindComputerId(ref activationKey, computerId, computerKey, true, true, out computerKeyMismatch);
            }

            ComputerMetadatas.LogInfo(qlmContext, 
                activationId, 
                activationKey, 
                computerKey, 
                computerId, 
                computerName, 
                DateTime.UtcNow, 
                qlmVersion, 
                source, 
                comment, 
                computerType, 
                clientVersion);
        }

        /// <summary>
        /// Chooses how computer ids are matched: when the connection string names either listed
        /// provider the raw id is compared, otherwise FindComputerId uses the normalized id from
        /// StringUtil.NormalizeComputerId.
        /// </summary>
        private bool UseDirectComputerIdMatch()
        {
            if (this.DbConnection.ConnectionString.IndexOf(Strings.DBProviderName1, 0) != -1 || this.DbConnection.ConnectionString.IndexOf(Strings.DBProviderName2, 0) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when a row for the computer id, and the activation key if given, exists in
        /// the primary table or else in the alternate table. A hit in the alternate table fills an
        /// empty activationKey from that row, and with requireComputerKeyMatch the stored computer
        /// key is compared case-sensitively to set computerKeyMismatch. A missing computer id or
        /// connection, or any exception, gives false.
        /// </summary>
        private bool FindComputerId(ref string activationKey, string computerId, string computerKey, bool forceActivation, bool requireComputerKeyMatch, out bool computerKeyMismatch)
        {
            string tableName = String.Empty;
            string alternateTableName = String.Empty;
            bool found = false;
            computerKeyMismatch = false;

            try
            {
                if (String.IsNullOrEmpty(computerId))
                {
                    return false;
                }

                if (this.DbConnection == null)
                {
                    return false;
                }

                string whereClause = string.Empty;

                // The activation-key condition is added only when a key exists, so a call without
                // one matches the computer id alone.
                if (!String.IsNullOrEmpty(activationKey))
                {
                    whereClause = whereClause + String.Format(Strings.DBWhereComputer1, EscapeSqlValue(activationKey));
                }

                if (!String.IsNullOrEmpty(computerId))
                {
                    // The AND connector is inserted only when a preceding condition exists,
                    // keeping the clause valid when only one part is present.
                    if (whereClause.Length > 0)
                    {
                        whereClause = whereClause + Strings.DBAnd;
                    }

                    if (UseDirectComputerIdMatch())
                    {
                        whereClause = whereClause + String.Format(Strings.DBWhereComputer2, EscapeSqlValue(computerId));
                    }
                    else
                    {
                        whereClause = whereClause + String.Format(Strings.DBWhereComputer3, EscapeSqlValue(StringUtil.NormalizeComputerId(computerId)));
                    }
                }

                // The WHERE keyword is prefixed last, after the conditions have been joined.
                whereClause = Strings.DBWhere + whereClause;

                tableName = Strings.DBTableActivations;
                alternateTableName = Strings.DBTableActivationsAll;
                // A forced lookup searches the computer-activations table first; the alternate
                // table stays the same either way.
                if (forceActivation)
                {
                    tableName = Strings.DBTableComputerActivations;
                }

                DataSet dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, tableName, whereClause);
                found = HasRows(dsComputers);
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 75, QlmLicenseLib.QlmEventType.Verbose, Strings.FindComputerId, this.caller, String.Format(Strings.DetailsFindComputerIdQuery, tableName, whereClause, found, this.DbConnection.Database));

                if (!found)
                {
                    dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, alternateTableName, whereClause);
                    found = HasRows(dsComputers);
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 80, QlmLicenseLib.QlmEventType.Verbose, Strings.FindComputerId, this.caller, String.Format(Strings.DetailsFindComputerIdQuery, alternateTableName, whereClause, found, this.DbConnection.Database));

                    // Only this alternate-table path recovers the activation key; a hit in the
                    // primary table leaves an empty key empty.
                    if (found)
                    {
                        DataRow rowComputer = dsComputers.Tables[0].Rows[0];
                        if (String.IsNullOrEmpty(activationKey))
                        {
                            activationKey = Convert.ToString(rowComputer[Strings.ColActivationKey]);
                        }

                        // The first row's stored computer key is compared with the supplied one;
                        // any difference, including a null stored key against a non-empty one,
                        // sets the mismatch flag.
                        if (requireComputerKeyMatch)
                        {
                            string storedComputerKey = Convert.ToString(rowComputer[Strings.ColComputerKey]);
                            computerKeyMismatch = String.Compare(computerKey, storedComputerKey) != 0;
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 165, QlmLicenseLib.QlmEventType.Information, Strings.FindComputerId, this.caller, String.Format(Strings.DetailsComputerKeyMatch, computerKey, storedComputerKey, computerKeyMismatch));
                        }
                    }
                }
                else if (requireComputerKeyMatch)
                {
                    // Same comparison for a hit in the primary table, using its first row.
                    string storedComputerKey = Convert.ToString(dsComputers.Tables[0].Rows[0][Strings.ColComputerKey]);
                    computerKeyMismatch = String.Compare(computerKey, storedComputerKey) != 0;
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 160, QlmLicenseLib.QlmEventType.Information, Strings.FindComputerId, this.caller, String.Format(Strings.DetailsComputerKeyMatch, computerKey, storedComputerKey, computerKeyMismatch));
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 155, QlmLicenseLib.QlmEventType.Error, Strings.FindComputerId, this.caller, String.Format(Strings.DetailsErrorFindComputerId, activationKey, computerId, ex.Message));
            }
            return (found);
        }

        /// <summary>
        /// Counts rows of the first table whose computer column is non-empty; for example 3 rows
        /// with one blank name give 2. A null or empty data set gives 0, and an error is logged
        /// while returning the count reached so far.
        /// </summary>
        private int GetNumRegisteredComputers(DataSet registeredComputersDataSet)
        {
            int ret = 0;

            try
            {
                if (registeredComputersDataSet != null)
                {
                    if (registeredComputersDataSet.Tables.Count != 0)
                    {
                        if (registeredComputersDataSet.Tables[0].Rows.Count != 0)
                        {
                            // Count only the rows with a computer name
                            System.Data.DataRowCollection rowCollection = registeredComputersDataSet.Tables[0].Rows;
                            foreach (System.Data.DataRow row in rowCollection)
                            {
                                if (!String.IsNullOrEmpty(Convert.ToString(row[Strings.ComputerCol])))
                                {
                                    ret++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 95, QlmLicenseLib.QlmEventType.Error, Strings.GetNumRegisteredComputers, this.caller, String.Format(Strings.DetailsErrorGetNumRegisteredComputers, ex.Message));
            }

            return (ret);
        }

        /// <summary>
        /// Loads the computers registered to a key into dsComputers and reads the activation id,
        /// available count and allowed count from the license-keys table. Searching by activation
        /// key comes first; a computer key alone is first resolved to its activation key and then
        /// handled by a recursive call. Returns false when nothing matches, no connection exists,
        /// both keys are empty, or an error occurs.
        /// </summary>
        private bool GetRegisteredComputers(ref string activationKey, string computerKey, ref DataSet dsComputers, ref int activationId, ref int availableLicenses, ref int maxLicenses)
        {
            string tableName = String.Empty;
            bool ret = false;

            try
            {
                if (this.DbConnection == null)
                {
                    return false;
                }

                // Needs at least one key; both empty means there is nothing to search by.
                if (String.IsNullOrEmpty(activationKey) && String.IsNullOrEmpty(computerKey))
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(activationKey))
                {
                    // The same clause is reused for the license-keys table, so both tables are
                    // filtered on the activation-key column and ordered the same way.
                    string whereClause = String.Format(Strings.DBWhereActivationKey, EscapeSqlValue(activationKey));
                    whereClause = whereClause + Strings.DBOrderBy;
                    whereClause = Strings.DBWhere + whereClause;
                    tableName = Strings.DBTableComputers;
                    dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, tableName, whereClause);

                    if (!HasRows(dsComputers))
                    {
                        // No computers registered, so the license-key row itself is read to obtain
                        // the counts.
                        tableName = Strings.DBTableLicenseKeys;
                        dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, tableName, whereClause);
                        if (HasRows(dsComputers))
                        {
                            ret = true;
                            try
                            {
                                // The int casts throw if a column holds DBNull; the empty catch
                                // then leaves the remaining -1 defaults in place while ret stays
                                // true.
                                DataRow rowKey = dsComputers.Tables[0].Rows[0];
                                activationId = (int)rowKey[Strings.ColActivationId];
                                availableLicenses = (int)rowKey[Strings.ColAvailableLicenses];
                                maxLicenses = (int)rowKey[Strings.ColNumLicenses];

                                // A license-key row with no computer key represents no registered
                                // computer, so the data set is dropped and the caller counts 0
                                // installed copies.
                                if (rowKey.IsNull(Strings.ColComputerKey))
                                {
                                    dsComputers = null;
                                }
                                else if (String.IsNullOrEmpty(Convert.ToString(rowKey[Strings.ColComputerKey])))
                                {
                                    dsComputers = null;
                                }
                                ret = true;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Registered computers exist, so success is reported even if the
                        // license-key row that supplies the counts is missing.
                        ret = true;
                        DataSet dsLicenseKey = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, Strings.DBTableLicenseKeys, whereClause);
                        if (HasRows(dsLicenseKey))
                        {
                            try
                            {
                                DataRow rowKey = dsLicenseKey.Tables[0].Rows[0];
                                activationId = (int)rowKey[Strings.ColActivationId];
                                availableLicenses = (int)rowKey[Strings.ColAvailableLicenses];
                                maxLicenses = (int)rowKey[Strings.ColNumLicenses];
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(computerKey))
                {
                    // Searches by computer key in the computers table first and the license-keys
                    // table second.
                    string whereClause = String.Format(Strings.DBWhereComputerKey, EscapeSqlValue(computerKey));
                    whereClause = whereClause + Strings.DBOrderBy;
                    whereClause = Strings.DBWhere + whereClause;
                    tableName = Strings.DBTableComputers;
                    dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, tableName, whereClause);

                    if (!HasRows(dsComputers))
                    {
                        tableName = Strings.DBTableLicenseKeys;
                        dsComputers = DatabaseHelper.GetDataSet(this.qlmContext, this.DbConnection, tableName, whereClause);
                    }

                    if (HasRows(dsComputers))
                    {
                        try
                        {
                            // The found activation key is written back through the ref parameter,
                            // so ValidateLicense continues with it; the recursive call takes the
                            // activation-key branch because the key is now non-empty.
                            activationKey = Convert.ToString(dsComputers.Tables[0].Rows[0][Strings.ColActivationKey]);
                            if (!String.IsNullOrEmpty(activationKey))
                            {
                                ret = GetRegisteredComputers(ref activationKey, computerKey, ref dsComputers, ref activationId, ref availableLicenses, ref maxLicenses);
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
                // This method writes its errors through WriteError rather than WriteLogEntry, so
                // they carry no event id or caller.
                QlmLogWriter.WriteError(ex.Message);
            }

            return (ret);
        }

        /// <summary>
        /// Builds a license for the product with the instance's communication key so it can talk to
        /// the web service; product must not be null.
        /// </summary>
        private QlmLicense CreateLicense(QlmProduct product)
        {
            QlmLicense license = QlmLicenseExtensions.Create(false, String.Empty, String.Empty, String.Empty, false);
            license.CommunicationEncryptionKey = this.CommunicationEncryptionKey;
            license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.Guid);
            return license;
        }

        /// <summary>
        /// Activates the computer through the web service and, if the response parses, reloads the
        /// registered computers so the ref counters, the data set and numCopiesInstalled reflect
        /// the new activation. Web or parse failures are only logged, so callers re-check the
        /// computer afterwards, as ValidateLicense does.
        /// </summary>
        private bool ActivateComputer(ref string activationKey, string computerKey, string computerId, string computerName, string qlmVersion, EComputerType computerType, ref int activationId, ref int availableLicenses, ref int maxLicenses)
        {
            bool ret = false;

            try
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 35, QlmLicenseLib.QlmEventType.Information, Strings.ActivateComputer, this.caller, String.Format(Strings.DetailsActivatingComputer, computerId, activationKey, computerKey, this.numCopiesInstalled, maxLicenses));

                QlmLicense license = CreateLicense(this.qlmProduct);
                string response = String.Empty;
                license.ActivateLicense(this.WebServiceUrl, activationKey, String.Empty, computerId, computerName, qlmVersion, String.Empty, String.Empty, computerType, true, out response);

                // When the connection string names this provider, the thread waits 5000
                // milliseconds before reading back so the new activation can be seen by the
                // following query.
                if (this.DbConnection.ConnectionString.IndexOf(Strings.DBProviderDelayedRead, 0) != -1)
                {
                    Thread.Sleep(5000);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = String.Empty;

                // Only a successfully parsed response triggers the reload; otherwise the parser's
                // message is logged.
                if (license.ParseResults(response, ref licenseInfo, ref message))
                {
                    GetRegisteredComputers(ref activationKey, computerKey, ref this.registeredComputersDataSet, ref activationId, ref availableLicenses, ref maxLicenses);

                    if (this.registeredComputersDataSet != null)
                    {
                        if (this.registeredComputersDataSet.Tables.Count > 0)
                        {
                            this.numCopiesInstalled = GetNumRegisteredComputers(this.registeredComputersDataSet);
                        }
                    }

                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 85, QlmLicenseLib.QlmEventType.Information, Strings.ActivateComputer, this.caller, String.Format(Strings.DetailsComputerActivated, this.numCopiesInstalled));
                }
                else
                {
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 90, QlmLicenseLib.QlmEventType.Error, Strings.ActivateComputer, this.caller, String.Format(Strings.DetailsComputerActivationFailed, message));
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 65, QlmLicenseLib.QlmEventType.Error, Strings.ActivateComputer, this.caller, String.Format(Strings.DetailsErrorActivatingComputer, ex.Message, activationKey, computerKey, computerId));
            }

            return (ret);
        }

        /// <summary>
        /// True only when the data set has a first table with at least one row; null input gives
        /// false.
        /// </summary>
        private bool HasRows(DataSet dataSet)
        {
            DataTable table = null;
            bool ret = false;

            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    table = dataSet.Tables[0];
                    if (table != null)
                    {
                        ret = table.Rows.Count > 0;
                    }
                }
            }

            return (ret);
        }

        /// <summary>
        /// Returns true when every bit of flag is present in value, and also when value has no bits
        /// outside flag; for example with flag 4, value 5 or 4 gives true and value 8 gives false.
        /// </summary>
        private bool IsFlagSet(int value, int flag)
        {
            if ((value & flag) == value || (value & flag) == flag)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a boolean flag for an activation key with a raw query on DbConnection, which must
        /// already be open. An empty key or no matching row sets notFound; a value that is not a
        /// boolean reads as false, and any query error returns false with notFound left false.
        /// </summary>
        private bool GetFlag(string activationKey, out bool notFound)
        {
            bool ret = false;
            notFound = false;

            if (String.IsNullOrEmpty(activationKey))
            {
                notFound = true;
                return ret;
            }

            try
            {
                DbCommand command = this.DbConnection.CreateCommand();
                string sql = String.Format(Strings.DBSelectFlag, EscapeSqlValue(activationKey));
                command.CommandText = sql;
                DbDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    try
                    {
                        ret = (bool)reader[Strings.ColFlag];
                    }
                    catch
                    {
                        ret = false;
                    }
                }
                else
                {
                    notFound = true;
                }
            }
            catch
            {
            }

            return (ret);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example ab'c
        /// becomes ab''c, and null is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when the caller's IP resolves to a country listed in the server
        /// property named by the caller. Nothing is blocked for an empty IP, a local IPv4 or IPv6
        /// address, an empty current-user-country setting, a failed lookup or an empty list; errors
        /// are logged and also yield false. message is filled only when the country is blocked.
        /// </summary>
        public bool IsCountryBlocked(string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
        {
            message = string.Empty;
            try
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 185,QlmLicenseLib.QlmEventType.Verbose,Strings.CountryIdExists,string.Empty,String.Format(Strings.DetailJLMBlockedCountryUserIP, userIP));

                if (String.IsNullOrEmpty(userIP))
                {
                    return false;
                }

                // This setting is required and is passed to the MaxMind lookup together with the
                // IP; when it is empty the check ends without a lookup.
                string countryCode2Letter = qlmServerPropertyMgr.GetServerProperty(string.Empty, Strings.PropertyCategoryProductJLM, Strings.PropertyNameCurrentUserCountry, string.Empty);
                if (String.IsNullOrEmpty(countryCode2Letter))
                {
                    return false;
                }

                // This list from the JLM category is only passed to the lookup; the codes actually
                // compared below come from the caller's category and property name.
                string blockedCountryCodes = qlmServerPropertyMgr.GetServerProperty(string.Empty, Strings.PropertyCategoryProductJLM, Strings.PropertyNameBlockedCountryCodes, string.Empty);
                if (userIP != Strings.LocalHostIPv4 && userIP != Strings.LocalHostIPv6)
                {
                    string countryDetails;
                    string userCountryCode2Letter = QlmMaxmindDbServicesLib.MaxmindDbService.GetCountryCodeFromIPAddress(QlmLicenseExtensions.Create(), countryCode2Letter, userIP, blockedCountryCodes, out countryDetails);

                    if (!String.IsNullOrEmpty(userCountryCode2Letter))
                    {
                        string jlmBlockedCountryCodes = qlmServerPropertyMgr.GetServerProperty(String.Empty, serverPropertyCategory, serverPropertyName, String.Empty);

                        if (!String.IsNullOrEmpty(jlmBlockedCountryCodes))
                        {
                            // The list accepts semicolons and commas and ignores empty entries;
                            // for example "AA;bb,,CC" gives AA, bb and CC, and a user code of "BB"
                            // matches bb because the comparison ignores case.
                            char[] sep = { ';', ',' };

                            string[] arrBlockedCountryCodes = jlmBlockedCountryCodes.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection, this.loggingLevel, 190, QlmLicenseLib.QlmEventType.Verbose, Strings.CountryIdExists, string.Empty, String.Format(Strings.DetailsBlockedCountryCodes, jlmBlockedCountryCodes.Length, jlmBlockedCountryCodes, userCountryCode2Letter));

                            for (int i = 0; i < arrBlockedCountryCodes.Length; i++)
                            {
                                if (String.Compare(arrBlockedCountryCodes[i], userCountryCode2Letter, true) == 0)
                                {
                                    message = string.Format(Strings.DetailJLMBlockedCountryCode, 7);

                                    return true;
                                }
                            }
                        }
                        else
                        {
                            QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 195,QlmLicenseLib.QlmEventType.Verbose, Strings.CountryIdExists,string.Empty,Strings.DetailJLMBlockedCountrySkipped);
                        }
                    }
                }
                else
                {
                    QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 200,QlmLicenseLib.QlmEventType.Verbose, Strings.CountryIdExists,string.Empty,String.Format(Strings.DetailJLMBlockedCountryLocalIP, userIP));
                }
            }
            catch (Exception ex)
            {
                QlmLogWriter.WriteLogEntry(this.qlmContext, Strings.PathQlmFraudDetection,this.loggingLevel, 205,QlmLicenseLib.QlmEventType.Error, Strings.CountryIdExists,string.Empty,ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Outcome codes kept in the status field; NotSet is the value before any failure has been
        /// recorded.
        /// </summary>
        public enum StatusValue : int
        {
            NotSet = 0,
            ErrorMissingArguments = 1,
            ErrorProductNotFound = 2,
            ErrorLicenseKeyInvalid = 3,
            SuccessLicenseKeyValid = 4,
            ErrorKeyRevoked = 5,
            ErrorKeyNotFound = 6,
            ErrorLicenseExpired = 7,
        }
    }
}
