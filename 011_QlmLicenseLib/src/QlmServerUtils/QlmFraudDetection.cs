/*
 * Decides, for one server request, whether a license key and an optional computer key are valid
 * for the calling computer, and can activate that computer when seats remain. ValidateLicense
 * drives the flow: it reads the key's info row, copies product settings into isResult, resolves
 * the product, runs LicenseValidator checks on the computer key and the activation key, then
 * queries the registered computers to count seats and find this computer. On a successful match it
 * compares the stored key row with the decoded license and sends differing values back through
 * isResult. Results are left in instance fields that the public properties read, so after a call
 * they describe the latest validation. IsCountryBlocked is a separate check that maps a client IP
 * to a country and looks it up in a configured list.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;

using QlmLicenseLib;
using Brilanor;
using CalneLio;

namespace QlmServerUtils
{
    /// <summary>
    /// Summary description for QlmFraudDetection
    /// </summary>
    public class QlmFraudDetection
    {
        /// <summary>
        /// Passed as the module name to every QlmLog call in this class.
        /// </summary>
        private const string MODULE = "QlmFraudDetection";

        /// <summary>
        /// Used by FindComputer, GetLicenseKeyComputers and AddComputerToDatabase; when it is null,
        /// FindComputer and GetLicenseKeyComputers return false without querying. The typed table
        /// adapters in GetLicenseInfoRow and GetLicenseKeyInfo take their connection string from
        /// qlmContext instead.
        /// </summary>
        private DbConnection dbConnection = null;

        // member variables
        private QlmProduct product = null;
        /// <summary>
        /// Read only by AddComputerToDatabase, which activates through this URL before re-reading
        /// the registered computers.
        /// </summary>
        private string authorizationWebService = string.Empty;
        /// <summary>
        /// Applied to each license object built by CreateLicense for the activation call.
        /// </summary>
        private string communicationEncryptionKey = string.Empty;
        /// <summary>
        /// Cleared at the start of each ValidateLicense call, passed by ref into the computer-key
        /// validator, and then replaced or extended by later steps.
        /// </summary>
        private string licenseKeyValidationMsg = string.Empty;
        /// <summary>
        /// The three image paths are set by the caller; currentStatusImage is copied from one of
        /// them depending on the outcome: warning for missing arguments or an unknown key, error
        /// for failures, success for a valid key.
        /// </summary>
        private string sImageFile = string.Empty;
        private string eImageFile = string.Empty;
        private string wImageFile = string.Empty;
        private string currentStatusImage = string.Empty;
        /// <summary>
        /// Set to true once a validator exists and then narrowed by each check; IsDemoLicense and
        /// the success path depend on it.
        /// </summary>
        private bool licenseKeyValid = false;
        /// <summary>
        /// The enum outcome exposed by Status, separate from the int status out-parameter of
        /// ValidateLicense; not every failure path assigns it.
        /// </summary>
        private StatusValue status = StatusValue.NotSet;
        /// <summary>
        /// Taken first from the validator's license and later replaced by the key row's
        /// MaxActivations value when that value is positive.
        /// </summary>
        private int numberOfLicenses = 0;
        /// <summary>
        /// Number of registered rows with a non-empty computer column, plus one when a rejected
        /// computer is appended to the dataset.
        /// </summary>
        private int numCopiesInstalled = 0;
        /// <summary>
        /// Filled by GetLicenseKeyComputers, possibly set to null when the key has no computer yet;
        /// exposed as RegisteredComputersDataSet.
        /// </summary>
        private DataSet dsRegisteredComputers = null;
        /// <summary>
        /// Built from the product resolved by ValidateProduct; the demo, type, status and expiry
        /// properties read its license.
        /// </summary>
        private LicenseValidator currentValidator = null;
        /// <summary>
        /// Validates the activation key on its own; either a validator built from the key's product
        /// or the same object as currentValidator.
        /// </summary>
        private LicenseValidator lastValidator = null;
        /// <summary>
        /// Gates automatic activation of an unknown computer; defaults to true.
        /// </summary>
        private bool bForceActivation = true;
        private QlmProductMgr productMgr = null;
        private QlmServerPropertyMgr spMgr = null;
        private QlmServerHelper.QlmContext qlmContext = null;
        /// <summary>
        /// Default log level, replaced by the constructor argument.
        /// </summary>
        int loggingLevel = 3;
        /// <summary>
        /// Caller label written with each log entry.
        /// </summary>
        string caller = string.Empty;

        /// <summary>
        /// A ststus value that indicates to the calling code what has occurred during the use of the License Activation Wizard.
        /// </summary>
        public enum StatusValue
        {
            /// <summary>
            /// A value indicating that the no operation has been performed yet.
            /// </summary>
            NotSet = 0,
            /// <summary>
            /// A value that indicates that a required argument was not set.
            /// </summary>
            ErrorMissingArguments = 1,
            /// <summary>
            /// A value indicating that the product could not be located on the server.
            /// </summary>
            ErrorProductNotFound = 2,
            /// <summary>
            /// A value indicating that the license key is not valid for the given product.
            /// </summary>
            ErrorLicenseKeyInvalid = 3,
            /// <summary>
            /// A value indicating that the license key is valid.
            /// </summary>
            SuccessLicenseKeyValid = 4,
            /// <summary>
            /// A value indicating that the license key is revoked.
            /// </summary>
            ErrorKeyRevoked = 5,
            /// <summary>
            /// A value indicating that the license key could not be found.
            /// </summary>
            ErrorKeyNotFound = 6,
            /// <summary>
            /// Value indicating that the license has expired
            /// </summary>
            ErrorLicenseExpired = 7
        }

        /// <summary>
        /// QlmFraudDetection constructor
        /// </summary>
        /// <param name="webServiceUrl">The Url of the QLM Authorization Web Service. i.e. http://server_name/QlmWebSvc/BrilaNor.asmx</param>
        /// <param name="communicationEncryptionKey">The key used to encrypt/decrypt Web Service data</param>
        public QlmFraudDetection(QlmServerHelper.QlmContext qlmContext, string webServiceUrl, string communicationEncryptionKey, DbConnection dbConnection, 
            QlmProductMgr productMgr, QlmServerPropertyMgr spMgr, int loggingLevel, string caller)
        {
            // Only stores the collaborators; no query runs and nothing is validated until
            // ValidateLicense is called, so product stays null and ProductName returns an empty
            // string until ValidateProduct succeeds.
            this.dbConnection = dbConnection;
            this.authorizationWebService = webServiceUrl;
            this.communicationEncryptionKey = communicationEncryptionKey;
            this.productMgr = productMgr;
            this.spMgr = spMgr;
            this.loggingLevel = loggingLevel;
            this.caller = caller;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// A property that returns the status of the License Validation process
        /// </summary>
        public StatusValue Status { get { return this.status; } }


        /// <summary>
        /// A string that represents an image file that represents a success indication.
        /// </summary>
        public string SuccessImage { get { return this.sImageFile; } set { this.sImageFile = value; } }

        /// <summary>
        /// A string that represents an image file that represents an error indication.
        /// </summary>
        public string ErrorImage { get { return this.eImageFile; } set { this.eImageFile = value; } }

        /// <summary>
        /// A string that represents an image file that represents a warning indication.
        /// </summary>
        public string WarningImage { get { return this.wImageFile; } set { this.wImageFile = value; } }

        /// <summary>
        /// A string that represents the image file that represents the current status indication.
        /// </summary>
        public string CurrentStatusImage { get { return this.currentStatusImage; } }

        /// <summary>
        /// A boolean value that indicates if the license key is valid.
        /// </summary>
        public bool LicenseKeyValid { get { return this.licenseKeyValid; } }


        /// <summary>
        /// A string that represents text that was supplied by the license validation process.
        /// </summary>
        public string LicenseKeyValidationMessage { get { return this.licenseKeyValidationMsg; } }

        /// <summary>
        /// A number that indicates to the calling code the number of licensed activations there are.  This value is available after successful 
        /// license key validation.
        /// </summary>
        public int NumberOfLicenses { get { return this.numberOfLicenses; } }

        /// <summary>
        /// A string that represents the product name.  This value is available after successful license key validation.
        /// </summary>
        public string ProductName { get { return this.product != null ? QlmLicenseLibGeneral.Product_Name(this.product) : string.Empty; } }

        /// <summary>
        /// A QlmProduct object that represents the Qlm product that is being licensed.  This value is available after successful license key validation.
        /// </summary>
        public QlmProduct Product { get { return this.product; } }

        /// <summary>
        /// A DataSet object that contains information about the registered computers which are using the given license key.  This value
        /// is available after successful license key validation.
        /// </summary>
        public DataSet RegisteredComputersDataSet { get { return this.dsRegisteredComputers; } }


        /// <summary>
        /// A property that returns true if linked to a Demo Key
        /// </summary>
        public bool IsDemoLicense
        {
            // Reads the current validator's license status and tests it against mask 4 with
            // FlagsMatch; false when no validator or license exists yet.
            get
            {
                if ((currentValidator != null) && (currentValidator.license != null))
                {
                    QlmLicenseLib.ELicenseStatus licenseStatus = QlmLicenseLibGeneral.License_Status(currentValidator.license);
                    // FlagsMatch is true when the status has bit 4 set, e.g. 12 & 4 == 4, and also
                    // when the status is 0, since 0 & 4 == 0 equals the tested value.
                    return FlagsMatch((int)licenseStatus, 4);
                }
                return false;
            }
        }


        /// <summary>
        /// Returns the Type of License
        /// </summary>
        public QlmLicenseLib.ELicenseType LicenseType
        {
            // Falls back to Activation before a validator exists, so reading it before
            // ValidateLicense gives that value rather than an error.
            get
            {
                if ((currentValidator != null) && (currentValidator.license != null))
                    return QlmLicenseLibGeneral.License_LicenseType(currentValidator.license);

                return QlmLicenseLib.ELicenseType.Activation;
            }
        }

        /// <summary>
        /// Returns the licensing status of the copy
        /// </summary>
        public int LicenseStatus
        {
            // Falls back to 8, the same value ValidateLicense starts its status out-parameter
            // with.
            get
            {
                if ((currentValidator != null) && (currentValidator.license != null))
                    return (int)QlmLicenseLibGeneral.License_Status(currentValidator.license);

                return 8;
            }
        }

        /// <summary>
        /// Returns Demo Duration (days)
        /// </summary>
        public int DemoDuration
        {
            // Falls back to 0; ValidateLicense uses a value above 0 to pick the days-left message
            // over the expiry-date message.
            get
            {
                if (currentValidator != null && currentValidator.license != null)
                    return QlmLicenseLibGeneral.License_DemoDuration(this.currentValidator.license);

                return 0;
            }
        }

        /// <summary>
        /// Returns Demo Expiry Date
        /// </summary>
        public DateTime DemoExpiryDate
        {
            // Falls back to DateTime.MinValue when no validator or license exists.
            get
            {
                if (currentValidator != null && currentValidator.license != null)
                    return QlmLicenseLibGeneral.License_ExpiryDate(this.currentValidator.license);

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// A number that represents the current number of activation and registration copies on this machine
        /// </summary>
        public int NumCopiesInstalled { get { return this.numCopiesInstalled; } }

        /// <summary>
        /// A boolean value that indicates if the license is forced to validate. i.e. the call to the QLM web service should force the license
        /// to be contacted.
        /// </summary>
        public bool ForceActivation { get { return this.bForceActivation; } set { this.bForceActivation = value; } }

        /// <summary>
        /// Validates an activation key and/or computer key for the given computer and, if allowed, activates the computer.
        /// </summary>
        public bool ValidateLicense(string activationKey, string computerKey, string computerId, string computerName, string qlmVersion, bool autoActivate,
            QlmLicenseLib.EComputerType computerType, string clientVersion, bool requireComputerKeyMatch, bool allowGenericKeys, Brilanor.IsResult isResult,
            out int status, out QlmLicenseLib.EServerErrorCode serverErrorCode)
        {
            // Shared by ref across both validator calls so each can update it.
            bool needsActivation = false;
            // Becomes true only after both validator checks pass; the seat, mismatch and expiry
            // branches can set it back to false.
            bool returnValue = false;
            this.licenseKeyValidationMsg = string.Empty;
            // Starting value of the out status; later replaced by the computer-key validator, by
            // the key-only status when no computer key is given, by 2048 for a revoked key or by
            // 64 for an expired one.
            status = 8;
            serverErrorCode = QlmLicenseLib.EServerErrorCode.UnknownError;

            // Any exception thrown by the lookups below lands in the catch, which returns false
            // with the exception text as the message.
            try
            {
                // Tag used for the log entries written by this method.
                string methodName = StringDecryptor.Lookup(246189);

                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 170, QlmLicenseLib.QlmEventType.Information, methodName, caller, StringDecryptor.Lookup(246153));

                // At least one key is required; with both empty the call stops with
                // ErrorMissingArguments and the warning image, before any database access.
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotProvided;
                    this.status = StatusValue.ErrorMissingArguments;
                    this.currentStatusImage = this.wImageFile;
                    this.licenseKeyValidationMsg = QlmServerMessages.GetMissingArgumentsMessage();
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                        string.Format(StringDecryptor.Lookup(246175)));
                    return false;
                }

                // The info row is looked up by activationKey alone, so a call that passes only a
                // computer key reaches this lookup with an empty key; a null row ends the call as
                // ErrorKeyNotFound.
                CalneLio.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow = GetLicenseInfoRow(qlmContext, activationKey);
                if (licenseInfoRow == null)
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotFound;
                    this.status = StatusValue.ErrorKeyNotFound;
                    this.currentStatusImage = this.wImageFile;
                    this.licenseKeyValidationMsg = string.Format(QlmServerMessages.GetKeyNotFoundMessage(), activationKey);
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 16, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                        StringDecryptor.Lookup(245817) + activationKey + StringDecryptor.Lookup(238563));
                    return false;
                }

                // Starts as none and stays none when the column is null or Enum.Parse rejects the
                // text, since the parse failure is swallowed; the value is only read later for the
                // cloud-license test in the seat-limit branch.
                QlmLicenseLib.ELicenseModel licenseModel = QlmLicenseLib.ELicenseModel.none;
                if (!licenseInfoRow.IsLicensingModelNull())
                {
                    try
                    {
                        licenseModel = (QlmLicenseLib.ELicenseModel)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), licenseInfoRow.LicensingModel);
                    }
                    catch
                    {
                    }
                }

                // Runs before the revoked test, so even a revoked key still gets the product
                // settings, including the revoked flag, copied into isResult.
                PopulateProductRow(qlmContext, isResult, licenseInfoRow);

                // A revoked key stops the call before the product is resolved, with status 2048,
                // ErrorKeyRevoked and the error image.
                if (licenseInfoRow.Revoked)
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Revoked;
                    this.status = StatusValue.ErrorKeyRevoked;
                    this.currentStatusImage = this.eImageFile;
                    this.licenseKeyValidationMsg = string.Format(QlmServerMessages.GetKeyRevokedMessage(), activationKey);
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 135, QlmLicenseLib.QlmEventType.Error, methodName, caller, this.licenseKeyValidationMsg);
                    status = 2048;
                    return false;
                }

                // ValidateProduct sets this.product, which every later step needs; on a not-found
                // result it also sets ErrorProductNotFound and the message.
                if (!ValidateProduct(activationKey, computerKey, computerId))
                {
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;
                    this.currentStatusImage = this.eImageFile;
                    this.licenseKeyValidationMsg = string.Format(QlmServerMessages.GetProductNotFoundMessage());
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 137, QlmLicenseLib.QlmEventType.Error, methodName, caller, this.licenseKeyValidationMsg);
                    return false;
                }

                // The validator is built from the resolved product; licenseKeyValid starts as true
                // so a call with only an activation key can go straight to the key check.
                this.currentValidator = new LicenseValidator(this.product, allowGenericKeys);
                this.licenseKeyValid = true;

                // With a computer key, the validator checks it against the activation key and
                // computer id and writes its message and status straight into the field and the
                // out-parameter.
                if (!string.IsNullOrEmpty(computerKey))
                {
                    this.licenseKeyValid = this.currentValidator.ValidateLicense(activationKey, computerKey, computerId, true, true, ref needsActivation,
                        ref this.licenseKeyValidationMsg, ref status);
                    this.numberOfLicenses = QlmLicenseLibGeneral.License_NumberOfLicenses(this.currentValidator.license);
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 110, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                        string.Format(StringDecryptor.Lookup(238483), computerKey, computerId, this.licenseKeyValid.ToString(), this.licenseKeyValidationMsg));
                }

                // The key-only check runs only when an activation key exists and the computer-key
                // check, if any, passed; any other case falls to the else branch, which rejects
                // the call.
                if (!string.IsNullOrEmpty(activationKey) && this.licenseKeyValid)
                {
                    // When a computer key was given, ValidateProduct may have resolved the product
                    // from that key, so the activation key's own product is fetched into a fresh
                    // license object and given its own validator.
                    if (!string.IsNullOrEmpty(computerKey))
                    {
                        QlmLicenseLib.QlmLicense keyLicense = QlmLicenseLibGeneral.License_CreateObject(false, string.Empty, string.Empty, string.Empty, false);
                        QlmProduct keyProduct = QlmServerProduct.GetProduct(this.qlmContext, this.productMgr, activationKey, computerId, keyLicense);
                        // The activation key names no known product, so the call ends with
                        // ErrorProductNotFound even though the computer key passed.
                        if (keyProduct == null)
                        {
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 130, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                                string.Format(StringDecryptor.Lookup(238124), activationKey));
                            this.status = StatusValue.ErrorProductNotFound;
                            this.currentStatusImage = this.eImageFile;
                            this.licenseKeyValidationMsg = QlmServerMessages.GetProductNotFoundMessage();
                            serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ProductNotFound;
                            return false;
                        }
                        this.lastValidator = new LicenseValidator(keyProduct, allowGenericKeys);
                    }
                    else
                    {
                        QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 175, QlmLicenseLib.QlmEventType.Information, methodName, caller, StringDecryptor.Lookup(238316));
                        // Without a computer key the product was already resolved from the
                        // activation key, so the same validator is reused.
                        this.lastValidator = this.currentValidator;
                    }

                    string keyMessage = string.Empty;
                    int keyStatus = 8;
                    // The &= makes both checks count: a passed computer-key check combined with a
                    // failed key check leaves licenseKeyValid false. Empty computer key and id
                    // make this a check of the activation key by itself, and keyMessage keeps the
                    // computer-key message from being overwritten.
                    this.licenseKeyValid &= this.lastValidator.ValidateLicense(activationKey, string.Empty, string.Empty, true, false, ref needsActivation,
                        ref keyMessage, ref keyStatus);
                    // The license count now comes from the key validator, replacing the value read
                    // after the computer-key check.
                    this.numberOfLicenses = QlmLicenseLibGeneral.License_NumberOfLicenses(this.lastValidator.license);
                    // The key-only status is returned only when there is no computer key;
                    // otherwise the out status stays as set by the computer-key check.
                    if (string.IsNullOrEmpty(computerKey))
                        status = keyStatus;

                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 115, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                        string.Format(StringDecryptor.Lookup(238267), activationKey, this.numberOfLicenses, this.licenseKeyValidationMsg,
                            this.licenseKeyValid.ToString(), keyStatus.ToString()));

                    // The key message wins when the computer-key check left no message or the
                    // combined result is invalid. Example: computer key passes with an empty
                    // message and the key check fails with message X, so X is kept.
                    if (string.IsNullOrEmpty(this.licenseKeyValidationMsg) || !this.licenseKeyValid)
                        this.licenseKeyValidationMsg = keyMessage;
                }
                else
                {
                    // Reached when the activation key is empty or the computer-key check failed;
                    // log entry 140 marks a missing activation key and 141 carries the validator's
                    // message.
                    if (this.licenseKeyValid)
                        QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 140, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                            string.Format(StringDecryptor.Lookup(238869)));
                    else
                        QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 141, QlmLicenseLib.QlmEventType.Error, methodName, caller, this.licenseKeyValidationMsg);

                    // Forces the invalid outcome with License_NotValid and resets the out status
                    // to 8, discarding any status the validator wrote.
                    this.licenseKeyValid = false;
                    this.status = StatusValue.ErrorLicenseKeyInvalid;
                    this.currentStatusImage = this.eImageFile;
                    status = 8;
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotValid;
                    return false;
                }

                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 55, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                    string.Format(StringDecryptor.Lookup(239088), activationKey, computerKey, computerId,
                        QlmLicenseLibGeneral.License_NumberOfLicenses(this.currentValidator.license).ToString(), this.licenseKeyValidationMsg, this.licenseKeyValid.ToString()));

                // The combined checks failed: error image and false, with the validator's message
                // kept as the reason.
                if (!this.licenseKeyValid)
                {
                    this.currentStatusImage = this.eImageFile;
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 20, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                        string.Format(StringDecryptor.Lookup(238714), activationKey, computerKey, computerId,
                            QlmLicenseLibGeneral.License_NumberOfLicenses(this.currentValidator.license).ToString(), this.licenseKeyValidationMsg, this.licenseKeyValid.ToString()));
                    return false;
                }

                // From here the key is valid; the success image and true result stand unless a
                // seat, mismatch or expiry branch below changes them.
                this.currentStatusImage = this.sImageFile;
                returnValue = true;

                // Default message when neither validator gave one; the singular form is used for 0
                // or 1 licenses and the plural for 2 or more.
                if (this.licenseKeyValidationMsg.Length == 0)
                {
                    if (this.NumberOfLicenses <= 1)
                        this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NumberOfActivationMessage(), this.NumberOfLicenses, this.ProductName);
                    else
                        this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NumberOfActivationsMessage(), this.NumberOfLicenses, this.ProductName);
                }

                // A demo license replaces the message with days left when DemoDuration is above 0,
                // otherwise with the demo expiry date.
                if (this.IsDemoLicense)
                {
                    this.currentStatusImage = this.sImageFile;
                    if (this.DemoDuration > 0)
                        this.licenseKeyValidationMsg = string.Format(QlmServerMessages.DemoDaysLeftMessage(), this.DemoDuration, this.ProductName);
                    else
                        this.licenseKeyValidationMsg = string.Format(QlmServerMessages.ExpiryDateMessage(), this.DemoExpiryDate.ToString(), this.ProductName);
                }

                // PermanentGeneric and Trial licenses skip seat accounting entirely, so the call
                // returns true without touching the registered-computer tables.
                if ((QlmLicenseLibGeneral.License_LicenseType(this.currentValidator.license) == QlmLicenseLib.ELicenseType.PermanentGeneric) ||
                    (QlmLicenseLibGeneral.License_LicenseType(this.currentValidator.license) == QlmLicenseLib.ELicenseType.Trial))
                {
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 180, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                        string.Format(StringDecryptor.Lookup(238728), QlmLicenseLibGeneral.License_LicenseType(this.currentValidator.license)));
                }
                else
                {
                    // The -1 starting values survive when GetLicenseKeyComputers cannot read the
                    // key row; licenseCount of -1 then sends the call into the limit branch
                    // through the licenseCount < 0 test.
                    bool found = false;
                    int licenseKeyId = -1;
                    int licenseCount = -1;
                    int maxActivations = -1;
                    bool keyMismatch = false;

                    // May replace activationKey with the key found from the computer key and fills
                    // dsRegisteredComputers plus the key id and counts by ref.
                    if (GetLicenseKeyComputers(ref activationKey, computerKey, ref this.dsRegisteredComputers, ref licenseKeyId, ref licenseCount, ref maxActivations))
                    {
                        this.numCopiesInstalled = CountActivatedComputers(this.dsRegisteredComputers);

                        // The computer is searched for only when both its id and computer key are
                        // known; otherwise it counts as found and only the seat limit is checked.
                        if (!string.IsNullOrEmpty(computerId) && !string.IsNullOrEmpty(computerKey))
                            found = FindComputer(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out keyMismatch);
                        else
                            found = true;

                        if (!found)
                        {
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 30, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                string.Format(StringDecryptor.Lookup(237417), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                            // Automatic activation needs the force flag, an activation key, a free
                            // seat and autoActivate. Example: 2 installed with 3 allowed attempts
                            // activation; 3 of 3 does not.
                            if (this.bForceActivation)
                            {
                                if (!string.IsNullOrEmpty(activationKey) && (this.numCopiesInstalled < maxActivations) && autoActivate)
                                {
                                    // AddComputerToDatabase activates through the web service and
                                    // refreshes the dataset and count; its return value is not
                                    // used, and FindComputer decides whether the computer now
                                    // exists.
                                    AddComputerToDatabase(ref activationKey, computerKey, computerId, computerName, qlmVersion, computerType,
                                        ref licenseKeyId, ref licenseCount, ref maxActivations);
                                    found = FindComputer(ref activationKey, computerId, computerKey, false, requireComputerKeyMatch, out keyMismatch);
                                }
                            }

                            if (!found)
                            {
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 40, QlmLicenseLib.QlmEventType.Warning, methodName, caller,
                                    string.Format(StringDecryptor.Lookup(237539), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                                // The rejected computer is appended to the first table as a row
                                // holding its id plus a looked-up suffix, and the count is raised.
                                // Example: 3 of 3 installed and not found gives 4 > 3, which
                                // selects the limit branch below.
                                if ((this.dsRegisteredComputers != null) && (this.dsRegisteredComputers.Tables.Count > 0))
                                {
                                    DataTable computersTable = this.dsRegisteredComputers.Tables[0];
                                    DataRow computerRow = computersTable.NewRow();
                                    computerRow[StringDecryptor.Lookup(237163)] = computerId + StringDecryptor.Lookup(237092);
                                    computersTable.Rows.Add(computerRow);
                                    this.numCopiesInstalled++;
                                }
                                returnValue = false;
                            }
                            else
                            {
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 45, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    string.Format(StringDecryptor.Lookup(233774), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));
                            }
                        }

                        // Checked before the not-found and mismatch branches, so a computer
                        // refused for lack of seats gets the limit error rather than the
                        // not-activated error. Either an overfull count or a negative licenseCount
                        // triggers it.
                        if ((this.numCopiesInstalled > maxActivations) || (licenseCount < 0))
                        {
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 46, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                                string.Format(StringDecryptor.Lookup(233865), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                            // The failure message records the allowed maximum and the current
                            // count, and RecordActivationFailure logs the attempt with it.
                            string failureMessage = string.Format(QlmServerMessages.ActivationLimitReachedMessage(), maxActivations, this.numCopiesInstalled);
                            RecordActivationFailure(licenseKeyId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller, failureMessage,
                                computerType, clientVersion);
                            this.currentStatusImage = this.eImageFile;
                            returnValue = false;

                            // The error code is picked by the first test that holds: cloud model
                            // or cloud key gives NoMoreActivations; a server property that reads
                            // true gives Illegal; a product with no activation URL gives Illegal;
                            // a second property, true by default, gives NoMoreActivations;
                            // otherwise Illegal.
                            if (CloudLicenseRule.IsCloudLicense(licenseModel) || CloudLicenseKeyChecker.IsCloudKey(computerKey))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations;
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 215, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    StringDecryptor.Lookup(233529) + serverErrorCode);
                            }
                            else if (QlmConvert.ToBool(QlmServerProperty.GetCategoryProperty(this.spMgr, string.Empty, StringDecryptor.Lookup(233721),
                                StringDecryptor.Lookup(233643), string.Empty)))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 220, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    StringDecryptor.Lookup(234944) + serverErrorCode);
                            }
                            else if (string.IsNullOrEmpty(QlmLicenseLibGeneral.Product_ActivationUrl(this.product)))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 225, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    StringDecryptor.Lookup(234565) + serverErrorCode);
                            }
                            else if (QlmServerProperty.GetCategoryPropertyBool(this.spMgr, string.Empty, StringDecryptor.Lookup(233721),
                                StringDecryptor.Lookup(231428), true))
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NoMoreActivations;
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 230, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    StringDecryptor.Lookup(231567) + serverErrorCode);
                            }
                            else
                            {
                                serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Illegal;
                                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 235, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                    StringDecryptor.Lookup(232432) + serverErrorCode);
                            }

                            // Singular message when at most one activation is allowed, plural
                            // otherwise; both report the maximum, the product name and the current
                            // count.
                            if (maxActivations <= 1)
                                this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NoMoreActivationMessage(), maxActivations,
                                    QlmLicenseLibGeneral.Product_Name(this.product), this.numCopiesInstalled);
                            else
                                this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NoMoreActivationsMessage(), maxActivations,
                                    QlmLicenseLibGeneral.Product_Name(this.product), this.numCopiesInstalled);
                        }
                        else if (!found)
                        {
                            // The computer was not found but seats remain, for example when
                            // auto-activation was off or the activation did not create a row.
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 47, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                                string.Format(StringDecryptor.Lookup(231945), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                            RecordActivationFailure(licenseKeyId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller,
                                QlmServerMessages.ActivationFailedMessage(), computerType, clientVersion);
                            serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
                            this.currentStatusImage = this.eImageFile;
                            this.licenseKeyValidationMsg = QlmServerMessages.NotActivatedOnServerMessage();
                            returnValue = false;
                        }
                        else if (keyMismatch)
                        {
                            // The computer was found but its stored computer key differs from the
                            // one sent, which FindComputer reports only when
                            // requireComputerKeyMatch is set.
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 150, QlmLicenseLib.QlmEventType.Error, methodName, caller,
                                string.Format(StringDecryptor.Lookup(232939), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                            RecordActivationFailure(licenseKeyId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller,
                                QlmServerMessages.ActivationFailedMessage(), computerType, clientVersion);
                            serverErrorCode = QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch;
                            this.currentStatusImage = this.eImageFile;
                            this.licenseKeyValidationMsg = QlmServerMessages.ComputerKeyMismatchMessage();
                            returnValue = false;
                        }
                        else
                        {
                            // Success message built from maxActivations, the seat limit from the
                            // database, rather than from NumberOfLicenses.
                            if (maxActivations <= 1)
                                this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NumberOfActivationMessage(), maxActivations, this.ProductName);
                            else
                                this.licenseKeyValidationMsg = string.Format(QlmServerMessages.NumberOfActivationsMessage(), maxActivations, this.ProductName);

                            // The key row is read again through a typed adapter to compare its
                            // stored values with what the license itself carries.
                            CalneLio.LicenseKeysDs.LicenseKeysRow keyRow = GetLicenseKeyInfo(activationKey, out DateTime expiryDate, out DateTime maintenanceExpiryDate,
                                out string features, out int keyLicenseCount, out int keyNumberOfLicenses);

                            // Sends the stored license model, kept as a number and cast to the
                            // enum, and the maintenance expiry date formatted with the invariant
                            // culture.
                            if ((keyRow != null) && (isResult != null))
                            {
                                if (!keyRow.IsLicenseModelNull())
                                {
                                    QlmLicenseLib.ELicenseModel keyLicenseModel = (QlmLicenseLib.ELicenseModel)keyRow.LicenseModel;
                                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(232574), keyLicenseModel.ToString());
                                }
                                if (!keyRow.IsMaintenancePlanExpiryDateNull())
                                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(231027),
                                        keyRow.MaintenancePlanExpiryDate.ToString(StringDecryptor.Lookup(292178), CultureInfo.InvariantCulture));
                            }

                            // A positive MaxActivations value on the key row replaces the license
                            // count reported to the caller.
                            if (keyNumberOfLicenses > 0)
                                this.numberOfLicenses = keyNumberOfLicenses;

                            if (expiryDate != QlmConvert.GetNullDate())
                            {
                                this.licenseKeyValidationMsg = this.licenseKeyValidationMsg + StringDecryptor.Lookup(292691) +
                                    string.Format(QlmServerMessages.ExpiryDateMessage(), expiryDate.ToString());

                                // A difference of at least 24 hours in either direction between
                                // the stored expiry and the license's own expiry sends the stored
                                // date back. Example: nine days apart gives 216 hours and is sent;
                                // 12 hours apart is not.
                                TimeSpan difference = expiryDate - QlmLicenseLibGeneral.License_ExpiryDate(this.currentValidator.license);
                                if (Math.Abs(difference.TotalHours) >= 24d)
                                {
                                    if (isResult != null)
                                        QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(292661), expiryDate.ToString(StringDecryptor.Lookup(292178)));
                                }

                                // Expiry allows one day of slack: a date 30 hours past fails with
                                // License_Expired, status 64 and ErrorLicenseExpired, while a date
                                // 20 hours past still passes.
                                if (expiryDate < DateTime.Now.AddDays(-1d))
                                {
                                    serverErrorCode = QlmLicenseLib.EServerErrorCode.License_Expired;
                                    this.licenseKeyValidationMsg = string.Format(QlmServerMessages.LicenseExpiredMessage(), expiryDate.ToString());
                                    returnValue = false;
                                    this.licenseKeyValid = false;
                                    this.status = StatusValue.ErrorLicenseExpired;
                                    this.currentStatusImage = this.eImageFile;
                                    status = 64;
                                }
                            }

                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 48, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                string.Format(StringDecryptor.Lookup(292381), expiryDate.ToString(StringDecryptor.Lookup(289273)),
                                    QlmLicenseLibGeneral.License_ExpiryDate(this.currentValidator.license).ToString(StringDecryptor.Lookup(289273)), this.numberOfLicenses));

                            // The maintenance plan date is appended only when one is stored and
                            // the license has not just been marked expired.
                            if ((maintenanceExpiryDate != DateTime.MinValue) && (serverErrorCode != QlmLicenseLib.EServerErrorCode.License_Expired))
                                this.licenseKeyValidationMsg = this.licenseKeyValidationMsg + StringDecryptor.Lookup(292691) +
                                    string.Format(QlmServerMessages.MaintenancePlanExpiryMessage(), maintenanceExpiryDate.ToString());

                            // Differing feature text sends the stored features back, replacing an
                            // empty value with a looked-up one before it is set.
                            string licenseFeatures = QlmLicenseLibGeneral.License_Features(this.currentValidator.license);
                            if (licenseFeatures != features)
                            {
                                if (isResult != null)
                                {
                                    if (string.IsNullOrEmpty(features))
                                        features = StringDecryptor.Lookup(289232);
                                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(289821), features);
                                }
                            }
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 49, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                string.Format(StringDecryptor.Lookup(285424), features, licenseFeatures));

                            // A differing license count sends the stored count back, except when
                            // the license says 1 and the row says 0. Example: 1 and 0 sends
                            // nothing; 1 and 5 sends 5.
                            int licenseNumberOfLicenses = QlmLicenseLibGeneral.License_NumberOfLicenses(this.currentValidator.license);
                            if (licenseNumberOfLicenses != keyLicenseCount)
                            {
                                if (!((licenseNumberOfLicenses == 1) && (keyLicenseCount == 0)) && (isResult != null))
                                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(286036), keyLicenseCount.ToString());
                            }
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 51, QlmLicenseLib.QlmEventType.Information, methodName, caller,
                                string.Format(StringDecryptor.Lookup(286170), keyLicenseCount, licenseNumberOfLicenses));
                        }
                    }
                    else
                    {
                        // No registered data could be read for the key, so the attempt is logged
                        // as a failed activation and the call fails with
                        // License_NotActivatedOnServer.
                        RecordActivationFailure(licenseKeyId, activationKey, computerKey, computerId, computerName, qlmVersion, this.caller,
                            QlmServerMessages.ActivationFailedMessage(), computerType, clientVersion);
                        this.currentStatusImage = this.eImageFile;
                        serverErrorCode = QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
                        returnValue = false;
                        this.licenseKeyValidationMsg = QlmServerMessages.NotActivatedOnServerMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a false result with its text as the message and the error
                // image; status values set before the throw are left as they were.
                this.currentStatusImage = this.eImageFile;
                this.licenseKeyValidationMsg = ex.Message;
                returnValue = false;
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 50, QlmLicenseLib.QlmEventType.Error, StringDecryptor.Lookup(246189), caller,
                    string.Format(StringDecryptor.Lookup(282635), ex.Message, activationKey, computerKey));
            }
            return returnValue;
        }

        #region  private functions

        //*****************************************************************************************************
        //  ValidateProduct()
        //  Looks up the product of the given activation key or computer key
        //*****************************************************************************************************
        private bool ValidateProduct(string activationKey, string computerKey, string computerId)
        {
            // Resolves this.product for ValidateLicense, preferring the computer key when one is
            // given and falling back to the activation key.
            bool returnValue = false;

            try
            {
                // A fresh empty license object is handed to each GetProduct call.
                QlmLicenseLib.QlmLicense license = QlmLicenseLibGeneral.License_CreateObject(false, string.Empty, string.Empty, string.Empty, false);

                // use the activation key if there is no computer key, otherwise try the computer key first
                if (string.IsNullOrEmpty(computerKey))
                {
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 105, QlmLicenseLib.QlmEventType.Information, "ValidateProduct", caller, "Product Code = " + activationKey);
                    this.product = QlmServerProduct.GetProduct(this.qlmContext, this.productMgr, activationKey, computerId, license);
                }
                else
                {
                    this.product = QlmServerProduct.GetProduct(this.qlmContext, this.productMgr, computerKey, computerId, license);
                    if (this.product == null)
                    {
                        QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 125, QlmLicenseLib.QlmEventType.Information, "ValidateProduct", caller,
                            "ProductName = " + computerKey + " Product Category = " + computerId);

                        this.product = QlmServerProduct.GetProduct(this.qlmContext, this.productMgr, activationKey, computerId, license);
                    }
                }
                // When no product was found under either key, the status, error image and message
                // are set here; ValidateLicense then overwrites the message with the same text.
                if (this.product == null)
                {
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 10, QlmLicenseLib.QlmEventType.Error, "ValidateProduct", caller, "Product not found: " + activationKey);

                    this.status = StatusValue.ErrorProductNotFound;
                    this.currentStatusImage = this.eImageFile;
                    this.licenseKeyValidationMsg = QlmServerMessages.GetProductNotFoundMessage();
                }
                else
                    returnValue = true;
            }
            catch (Exception ex)
            {
                // An exception is logged and false is returned.
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 60, QlmLicenseLib.QlmEventType.Error, "ValidateProduct", caller,
                    "Exception has occurred for code/name/category: " + activationKey + "/" + computerKey + "/" + computerId + "  :" + ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the license info view for the activation key through its own adapter using
        /// qlmContext's connection string. Only the first row is used, and null is returned when
        /// there is none. Exceptions are not caught here and reach ValidateLicense's catch.
        /// </summary>
        private CalneLio.LicenseInfoDs.qryLicenseInfoRow GetLicenseInfoRow(QlmServerHelper.QlmContext qlmContext, string activationKey)
        {
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dataTable = adapter.GetData(activationKey);
            CalneLio.LicenseInfoDs.qryLicenseInfoRow tableRow = null;

            if ((dataTable != null) && (dataTable.Rows.Count > 0))
                tableRow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)dataTable.Rows[0];

            return tableRow;
        }

        /// <summary>
        /// Copies each non-null column of the info row into isResult under a looked-up name; null
        /// columns are left out. The revoked and server-check flags are lowercased, and dates use
        /// the invariant culture so their format does not depend on the server locale.
        /// </summary>
        private void PopulateProductRow(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult isResult, CalneLio.LicenseInfoDs.qryLicenseInfoRow tableRow)
        {
            try
            {
                // Without a row or a result object there is nothing to copy.
                if ((tableRow == null) || (isResult == null))
                    return;

                if (!tableRow.IsLogProductRegistrationNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(274313), tableRow.LogProductRegistration);
                if (!tableRow.IsMaximumVerificationRetriesNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(274039), tableRow.MaximumVerificationRetries);
                if (!tableRow.IsStampReportsNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(273986), tableRow.StampReports);
                if (!tableRow.IsStampUserNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(274013), tableRow.StampUser);
                if (!tableRow.IsNoOfRollbackDaysWhenDateTamperingIsDetectedNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(268527), tableRow.NoOfRollbackDaysWhenDateTamperingIsDetected.ToString());
                if (!tableRow.IsStampDateAndTimeNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(269302), tableRow.StampDateAndTime);
                if (!tableRow.IsVerifyComputerIDNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325909), tableRow.VerifyComputerID);
                if (!tableRow.IsVerifyComputerNameNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325912), tableRow.VerifyComputerName);
                if (!tableRow.IsVerifyUserAgreementAcceptNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326123), tableRow.VerifyUserAgreementAccept);
                if (!tableRow.IsReminderDaysNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326130), tableRow.ReminderDays.ToString());
                if (!tableRow.IsMaximumRegisteredCopiesNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326137), tableRow.MaximumRegisteredCopies.ToString());
                if (!tableRow.IsMaximumTrialCopiesNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325839), tableRow.MaximumTrialCopies.ToString());
                if (!tableRow.IsGRACEPeriodTagNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325843), tableRow.GRACEPeriodTag.ToString());
                if (!tableRow.IsVerifyUsernameNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325793), tableRow.VerifyUsername);
                if (!tableRow.IsVerifyComputerIPAddressNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325803), tableRow.VerifyComputerIPAddress);
                if (!tableRow.IsVerifyEmailAddressNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325810), tableRow.VerifyEmailAddress);
                if (!tableRow.IsVerifyPhoneNumberNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325760), tableRow.VerifyPhoneNumber);
                if (!tableRow.IsVerifyCompanyNameNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325768), tableRow.VerifyCompanyName);
                if (!tableRow.IsOnlyThisComputerIDWillBeAcceptedWhenActivatingNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(325788), tableRow.OnlyThisComputerIDWillBeAcceptedWhenActivating);
                if (!tableRow.IsDisableCheckActivationsOnServerNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326500), tableRow.DisableCheckActivationsOnServer.ToString().ToLower());
                if (!tableRow.IsRevokedNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326517), tableRow.Revoked.ToString().ToLower());
                if (!tableRow.IsQlmBannerInfoNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326520), tableRow.QlmBannerInfo);
                if (!tableRow.IsQlmBannerInfoTelNrNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326472), tableRow.QlmBannerInfoTelNr);
                if (!tableRow.IsQlmBannerInfoURLNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326492), tableRow.QlmBannerInfoURL);
                if (!tableRow.IsInstallationDateNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326434),
                        tableRow.InstallationDate.ToString(StringDecryptor.Lookup(326459), CultureInfo.InvariantCulture));
                if (!tableRow.IsExpectedActivationDateNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326629),
                        tableRow.ExpectedActivationDate.ToString(StringDecryptor.Lookup(326634), CultureInfo.InvariantCulture));
                if (!tableRow.IsRevokedActivationDateNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326649),
                        tableRow.RevokedActivationDate.ToString(StringDecryptor.Lookup(326634), CultureInfo.InvariantCulture));
                if (!tableRow.IsDemoExpiryDayNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326614),
                        tableRow.DemoExpiryDay.ToString(StringDecryptor.Lookup(326634), CultureInfo.InvariantCulture));
                if (!tableRow.IsLicensingModelNull())
                    QlmLicenseLibGeneral.IsResult_SetValue(isResult, StringDecryptor.Lookup(326562), tableRow.LicensingModel);
            }
            catch (Exception ex)
            {
                // An exception stops the copying, and values already set stay in isResult.
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, "PopulateProductRow", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Reads the first LicenseKeys row for the key and returns it, or null when there is none
        /// or the read fails. The out values default to MinValue for dates, empty features and -1
        /// for both counts, and each is replaced only when its column is non-null.
        /// </summary>
        private CalneLio.LicenseKeysDs.LicenseKeysRow GetLicenseKeyInfo(string activationKey, out DateTime expiryDate, out DateTime maintenanceExpiryDate,
            out string features, out int licenseCount, out int numberOfLicensesInKey)
        {
            expiryDate = DateTime.MinValue;
            maintenanceExpiryDate = DateTime.MinValue;
            features = string.Empty;
            licenseCount = -1;
            numberOfLicensesInKey = -1;

            CalneLio.LicenseKeysDs.LicenseKeysRow tableRow = null;
            try
            {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable dataTable = null;

                dataTable = adapter.GetData(activationKey);
                if ((dataTable != null) && (dataTable.Rows.Count > 0))
                {
                    tableRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)dataTable.Rows[0];

                    // The expiry read has its own try so a failure there still lets the
                    // maintenance date, features and counts be read.
                    try
                    {
                        if (!tableRow.IsExpiryDateNull())
                            expiryDate = tableRow.ExpiryDate;
                    }
                    catch
                    {
                    }
                    if (!tableRow.IsMaintenancePlanExpiryDateNull())
                        maintenanceExpiryDate = tableRow.MaintenancePlanExpiryDate;
                    if (!tableRow.IsFeaturesNull())
                        features = tableRow.Features;
                    if (!tableRow.IsNumLicensesNull())
                        licenseCount = tableRow.NumLicenses;
                    if (!tableRow.IsMaxActivationsNull())
                        numberOfLicensesInKey = tableRow.MaxActivations;
                }
            }
            catch (Exception ex)
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 145, QlmLicenseLib.QlmEventType.Error, StringDecryptor.Lookup(327677), caller,
                    string.Format(StringDecryptor.Lookup(321721), activationKey, ex.Message));
            }
            return tableRow;
        }

        /// <summary>
        /// Logs a failed activation attempt with the current local time. When no activation key is
        /// known, FindComputer's alternate query is used to recover one from the computer's
        /// registration first, and the mismatch result of that lookup is discarded.
        /// </summary>
        private void RecordActivationFailure(int licenseKeyId, string activationKey, string computerKey, string computerId, string computerName,
            string qlmVersion, string userName, string message, QlmLicenseLib.EComputerType computerType, string clientVersion)
        {
            // the activation key may be looked up from the computer
            if (string.IsNullOrEmpty(activationKey))
                FindComputer(ref activationKey, computerId, computerKey, true, true, out bool keyMismatch);

            QlmServerHelper.LogActivationAttempt(this.qlmContext, licenseKeyId, activationKey, computerKey, computerId, computerName, DateTime.Now,
                qlmVersion, userName, message, computerType, clientVersion);
        }

        /// <summary>
        /// True when the connection string contains either of two looked-up fragments; FindComputer
        /// uses this to choose between filtering on the plain computer id and on its encrypted
        /// form.
        /// </summary>
        private bool IsConnectionStringMatch()
        {
            if ((this.dbConnection.ConnectionString.IndexOf(StringDecryptor.Lookup(322276), 0) != -1) ||
                (this.dbConnection.ConnectionString.IndexOf(StringDecryptor.Lookup(322710), 0) != -1))
                return true;
            return false;
        }

        // Note: activationKey may be modified
        private bool FindComputer(ref string activationKey, string computerId, string computerKey, bool useAlternateQuery, bool requireComputerKeyMatch,
            out bool keyMismatch)
        {
            // Looks for a registration of this computer with two queries sharing one filter: the
            // computer query, or the alternate one when asked, then the key query as a fallback.
            // Returns false when computerId is empty, the connection is null or a query throws.
            bool found = false;
            keyMismatch = false;

            try
            {
                if (string.IsNullOrEmpty(computerId))
                    return false;

                if (this.dbConnection == null)
                    return false;

                string where = string.Empty;
                // Single quotes in the key and the plain computer id are doubled because the
                // values are spliced into the filter text.
                if (!string.IsNullOrEmpty(activationKey))
                    where = where + string.Format(StringDecryptor.Lookup(323513), activationKey.Replace("'", "''"));
                if (!string.IsNullOrEmpty(computerId))
                {
                    if (where.Length > 0)
                        where = where + StringDecryptor.Lookup(323171);
                    if (IsConnectionStringMatch())
                        where = where + string.Format(StringDecryptor.Lookup(323181), computerId.Replace("'", "''"));
                    else
                        where = where + string.Format(StringDecryptor.Lookup(323196), QlmServerProperty.Encrypt(computerId));
                }
                where = StringDecryptor.Lookup(323133) + where;

                string computerQuery = StringDecryptor.Lookup(323287);
                string keyQuery = StringDecryptor.Lookup(323102);
                if (useAlternateQuery)
                    computerQuery = StringDecryptor.Lookup(323291);

                DataSet ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, computerQuery, where);
                found = HasRows(ds);
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 75, QlmLicenseLib.QlmEventType.Verbose, StringDecryptor.Lookup(323206), caller,
                    string.Format(StringDecryptor.Lookup(319842), computerQuery, where, found.ToString(), this.dbConnection.Database));

                // The fallback key query can fill in a missing activation key from the first row,
                // which is why activationKey is passed by ref.
                if (!found)
                {
                    ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, keyQuery, where);
                    found = HasRows(ds);
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 80, QlmLicenseLib.QlmEventType.Verbose, StringDecryptor.Lookup(323206), caller,
                        string.Format(StringDecryptor.Lookup(319842), keyQuery, where, found.ToString(), this.dbConnection.Database));

                    if (found)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        if (string.IsNullOrEmpty(activationKey))
                            activationKey = Convert.ToString(dr[StringDecryptor.Lookup(319757)]);

                        // The stored computer key is compared ordinally, so a difference only in
                        // letter case still counts as a mismatch.
                        if (requireComputerKeyMatch)
                        {
                            string storedComputerKey = Convert.ToString(dr[StringDecryptor.Lookup(320544)]);
                            keyMismatch = string.CompareOrdinal(computerKey, storedComputerKey) != 0;
                            QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 165, QlmLicenseLib.QlmEventType.Information, StringDecryptor.Lookup(323206), caller,
                                string.Format(StringDecryptor.Lookup(320564), computerKey, storedComputerKey, keyMismatch));
                        }
                    }
                }
                else if (requireComputerKeyMatch)
                {
                    // Same mismatch test as above, but on the first row of the computer query's
                    // result.
                    string storedComputerKey = Convert.ToString(ds.Tables[0].Rows[0][StringDecryptor.Lookup(320544)]);
                    keyMismatch = string.CompareOrdinal(computerKey, storedComputerKey) != 0;
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 160, QlmLicenseLib.QlmEventType.Information, StringDecryptor.Lookup(323206), caller,
                        string.Format(StringDecryptor.Lookup(320564), computerKey, storedComputerKey, keyMismatch));
                }
            }
            catch (Exception ex)
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 155, QlmLicenseLib.QlmEventType.Error, StringDecryptor.Lookup(323206), caller,
                    string.Format(StringDecryptor.Lookup(320677), activationKey, computerId, ex.Message));
            }
            return found;
        }

        /// <summary>
        /// Counts rows of the first table whose looked-up column is non-empty; Convert.ToString
        /// turns DBNull into an empty string, so null entries are not counted. Example: 3 rows with
        /// one null gives 2. Returns 0 for a null or empty dataset or on an exception.
        /// </summary>
        private int CountActivatedComputers(DataSet ds)
        {
            int numOfActivations = 0;

            try
            {
                if ((ds == null) || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                    return 0;

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(dr[StringDecryptor.Lookup(321213)])))
                        numOfActivations++;
                }
            }
            catch (Exception ex)
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 95, QlmLicenseLib.QlmEventType.Error,
                    "GetNumberOfComputersAlreadyActivatedByAppendingToListAndRemovingGuids", caller, "Exception has occurred: " + ex.Message);
            }
            return numOfActivations;
        }

        // Note: activationKey may be modified
        private bool GetLicenseKeyComputers(ref string activationKey, string computerKey, ref DataSet ds, ref int licenseKeyId, ref int licenseCount,
            ref int maxActivations)
        {
            // Fills ds with the registered computers and the key id, license count and maximum
            // activations by ref. Returns true once the key has been found, even when no computer
            // is registered yet. Exceptions are written to the console and give false.
            bool bReturnValue = false;

            try
            {
                if (this.dbConnection == null)
                    return false;

                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                    return false;

                // With an activation key, the per-computer query is tried first; when it returns
                // nothing, the key-level query supplies the counts instead.
                if (!string.IsNullOrEmpty(activationKey))
                {
                    string where = string.Format(StringDecryptor.Lookup(316177), activationKey.Replace("'", "''"));
                    where = where + StringDecryptor.Lookup(312946);
                    where = StringDecryptor.Lookup(312938) + where;
                    string query = StringDecryptor.Lookup(313228);
                    ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, query, where);

                    if (!HasRows(ds))
                    {
                        query = StringDecryptor.Lookup(312916);
                        ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, query, where);
                        if (HasRows(ds))
                        {
                            bReturnValue = true;
                            try
                            {
                                DataRow dr = ds.Tables[0].Rows[0];
                                // The (int) casts throw on a null column; the empty catch then
                                // leaves the caller's values, -1 in ValidateLicense, in place.
                                licenseKeyId = (int)dr[StringDecryptor.Lookup(312846)];
                                licenseCount = (int)dr[StringDecryptor.Lookup(309535)];
                                maxActivations = (int)dr[StringDecryptor.Lookup(312920)];

                                // no computer registered yet
                                if (dr.IsNull(StringDecryptor.Lookup(312876)) || string.IsNullOrEmpty(Convert.ToString(dr[StringDecryptor.Lookup(312876)])))
                                    ds = null;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Computers were found, so the key-level query runs only to read the id
                        // and counts, and ds keeps the computer rows.
                        bReturnValue = true;
                        DataSet keyDs = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, StringDecryptor.Lookup(312916), where);
                        if (HasRows(keyDs))
                        {
                            try
                            {
                                DataRow dr = keyDs.Tables[0].Rows[0];
                                licenseKeyId = (int)dr[StringDecryptor.Lookup(312846)];
                                licenseCount = (int)dr[StringDecryptor.Lookup(309535)];
                                maxActivations = (int)dr[StringDecryptor.Lookup(312920)];
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(computerKey))
                {
                    // With only a computer key, the same two queries filter on that key, and the
                    // activation key is read from the first row found.
                    string where = string.Format(StringDecryptor.Lookup(309741), computerKey.Replace("'", "''"));
                    where = where + StringDecryptor.Lookup(312946);
                    where = StringDecryptor.Lookup(312938) + where;
                    string query = StringDecryptor.Lookup(313228);
                    ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, query, where);
                    if (!HasRows(ds))
                    {
                        query = StringDecryptor.Lookup(312916);
                        ds = QlmServerHelper.ExecuteGetDataSet(qlmContext, dbConnection, query, where);
                    }

                    if (HasRows(ds))
                    {
                        try
                        {
                            activationKey = Convert.ToString(ds.Tables[0].Rows[0][StringDecryptor.Lookup(309670)]);
                            // The recursive call now has an activation key and so takes the first
                            // branch, which limits the recursion to one level.
                            if (!string.IsNullOrEmpty(activationKey))
                                bReturnValue = GetLicenseKeyComputers(ref activationKey, computerKey, ref ds, ref licenseKeyId, ref licenseCount, ref maxActivations);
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
            return bReturnValue;
        }

        /// <summary>
        /// Builds an empty license, sets the communication key and defines it with the product's
        /// id, name, major and minor version, encryption key and guid, ready for the activation
        /// call.
        /// </summary>
        private QlmLicenseLib.QlmLicense CreateLicense(QlmProduct product)
        {
            QlmLicenseLib.QlmLicense license = QlmLicenseLibGeneral.License_CreateObject(false, string.Empty, string.Empty, string.Empty, false);
            QlmLicenseLibGeneral.License_SetCommunicationEncryptionKey(license, this.communicationEncryptionKey);
            QlmLicenseLibGeneral.License_DefineProduct(license, QlmLicenseLibGeneral.Product_ProductId(product), QlmLicenseLibGeneral.Product_Name(product),
                QlmLicenseLibGeneral.Product_MajorVersion(product), QlmLicenseLibGeneral.Product_MinorVersion(product),
                QlmLicenseLibGeneral.Product_EncryptionKey(product), QlmLicenseLibGeneral.Product_Guid(product));
            return license;
        }

        // Note: activationKey may be modified
        private bool AddComputerToDatabase(ref string activationKey, string computerKey, string computerId, string computerName, string qlmVersion,
            QlmLicenseLib.EComputerType computerType, ref int licenseKeyId, ref int licenseCount, ref int maxActivations)
        {
            // Activates the computer through the web service and, when the response parses,
            // re-reads the registered computers, which updates dsRegisteredComputers,
            // numCopiesInstalled and the key counts passed by ref.
            bool bReturnValue = false;

            try
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 35, QlmLicenseLib.QlmEventType.Information, "AddComputerToDatabase", caller,
                    string.Format(StringDecryptor.Lookup(309078), computerId, activationKey, computerKey, this.numCopiesInstalled, maxActivations));

                QlmLicenseLib.QlmLicense license = CreateLicense(this.product);
                string response = string.Empty;
                QlmLicenseLibGeneral.License_ActivateLicense(license, this.authorizationWebService, activationKey, string.Empty, computerId, computerName,
                    qlmVersion, string.Empty, string.Empty, computerType, true, ref response);

                // Waits five seconds before parsing the response when the connection string
                // contains a looked-up fragment.
                if (this.dbConnection.ConnectionString.IndexOf(StringDecryptor.Lookup(309203), 0) != -1)
                    Thread.Sleep(5000);

                QlmLicenseLib.ILicenseInfo licInfo = QlmLicenseLibGeneral.LicenseInfo_Create();
                string message = string.Empty;
                // Only a parsed response triggers the refresh; otherwise the parse message is
                // logged and the old dataset and count stay as they were.
                if (QlmLicenseLibGeneral.License_ParseResults(license, response, ref licInfo, ref message))
                {
                    GetLicenseKeyComputers(ref activationKey, computerKey, ref this.dsRegisteredComputers, ref licenseKeyId, ref licenseCount, ref maxActivations);
                    if ((this.dsRegisteredComputers != null) && (this.dsRegisteredComputers.Tables.Count > 0))
                        this.numCopiesInstalled = CountActivatedComputers(this.dsRegisteredComputers);

                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 85, QlmLicenseLib.QlmEventType.Information, "AddComputerToDatabase", caller,
                        string.Format(StringDecryptor.Lookup(309177), this.numCopiesInstalled));
                }
                else
                {
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 90, QlmLicenseLib.QlmEventType.Error, "AddComputerToDatabase", caller,
                        string.Format(StringDecryptor.Lookup(308857), message));
                }
            }
            catch (Exception ex)
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 65, QlmLicenseLib.QlmEventType.Error, "AddComputerToDatabase", caller,
                    string.Format(StringDecryptor.Lookup(305454), ex.Message, activationKey, computerKey, computerId));
            }
            return bReturnValue;
        }

        /// <summary>
        /// True only when the dataset has a non-null first table with at least one row; any further
        /// tables are ignored.
        /// </summary>
        private bool HasRows(DataSet ds)
        {
            bool bReturnValue = false;

            if ((ds != null) && (ds.Tables.Count > 0))
            {
                DataTable table = ds.Tables[0];
                if (table != null)
                    bReturnValue = table.Rows.Count > 0;
            }
            return bReturnValue;
        }

        // utility private functions
        private bool FlagsMatch(int testVariable, int comparisionVariable)
        {
            // True when one value's bits contain all of the other's. Example with
            // comparisionVariable 4: 4 and 12 match through the second test, 0 matches through the
            // first since 0 & 4 == 0, and 8 matches neither.
            if ((testVariable & comparisionVariable) == testVariable || (testVariable & comparisionVariable) == comparisionVariable)
                return true;
            else
                return false;
        }

        #endregion

        /// <summary>
        /// A funcation to determine if the current country IP is blocked by BlackList Setting
        /// </summary>
        /// <param name="userIP">string Ip address of the user/client</param>
        /// <param name="serverPropertyCategory">string category of server property</param>
        /// <param name="serverPropertyName">string name of server property</param>
        /// <param name="message">output error message</param>
        /// <returns>bool true/false</returns>
        public bool IsCountryBlocked(string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
        {
            // Returns true only when the IP maps to a country found in the configured list; a
            // missing IP, unset lookup key, unknown country, empty list or exception all give
            // false.
            message = string.Empty;
            try
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 185, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty, "User IP " + userIP);
                if (string.IsNullOrEmpty(userIP))
                    return false;

                // An empty key property turns the check off before any lookup.
                string dbKey = QlmServerProperty.GetCategoryProperty(spMgr, string.Empty, StringDecryptor.Lookup(357129), StringDecryptor.Lookup(357263), string.Empty);
                if (string.IsNullOrEmpty(dbKey))
                    return false;

                string apiKey = QlmServerProperty.GetCategoryProperty(spMgr, string.Empty, StringDecryptor.Lookup(357129), StringDecryptor.Lookup(356881), string.Empty);
                // Two looked-up IP values skip the country lookup and fall through to the final
                // log entry and false.
                if ((userIP != StringDecryptor.Lookup(357062)) && (userIP != StringDecryptor.Lookup(357729)))
                {
                    string error = string.Empty;
                    string countryName = QlmServerHelper.GetCountryName(HardwareDetector.GetInstance(), dbKey, userIP, apiKey, ref error);
                    if (string.IsNullOrEmpty(countryName))
                        return false;

                    string blockedCountries = QlmServerProperty.GetCategoryProperty(spMgr, string.Empty, serverPropertyCategory, serverPropertyName, string.Empty);
                    if (!string.IsNullOrEmpty(blockedCountries))
                    {
                        // The list may use semicolons or commas, and empty entries are dropped;
                        // each entry is compared with the country name ignoring case.
                        string[] countries = blockedCountries.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 190, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
                            string.Format(StringDecryptor.Lookup(357759), blockedCountries.Length, blockedCountries, countryName));

                        for (int i = 0; i < countries.Length; i++)
                        {
                            if (string.Compare(countries[i], countryName, true) == 0)
                            {
                                // A match sets the message by formatting a looked-up text with 7
                                // and reports the IP as blocked.
                                message = string.Format(StringDecryptor.Lookup(357641), 7);
                                return true;
                            }
                        }
                        return false;
                    }

                    // No list is configured for this category and name, so nothing is blocked.
                    QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 195, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
                        StringDecryptor.Lookup(357838));
                    return false;
                }

                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 200, QlmLicenseLib.QlmEventType.Verbose, "IsCountryBlocked", string.Empty,
                    string.Format(StringDecryptor.Lookup(357774), userIP));
            }
            catch (Exception ex)
            {
                QlmServerHelper.QlmLog(qlmContext, MODULE, loggingLevel, 205, QlmLicenseLib.QlmEventType.Error, "IsCountryBlocked", string.Empty, ex.Message);
            }
            return false;
        }
    }
}
