/*
 * Sends license requests for this product to a remote license server, and holds the settings that
 * control how QlmLicense stores, reads and encodes keys. Most request methods run the same steps
 * in order: they call DisplayNagDialog, then ValidateOnWebService, then encode the email or
 * computer ID through wsUtils, then let UseNetCoreServer choose a transport. A URL that resolves
 * to the DefaultNetCoreWebServiceURL resource is served by a method on this class named after the
 * server operation, which returns the reply string. Any other URL gets a new SOAP client, and the
 * caller waits on its async operation synchronously. The reply comes back through an out
 * parameter; when a WebException is caught, that parameter holds an error string built by
 * ConstructErrorResponse instead. The requests read shared instance state: ProductID,
 * MajorVersion, MinorVersion, GUID, wsUtils, encryptionEncoding and enableSoapExtension.
 */
using System;
using System.Net;
using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;
using System.Resources;
using System.Xml.Serialization;
using QlmWebService.Model;
using MelleVio;
using Newtonsoft.Json;
using Brilanor;
using QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// This is the main class used for managing node-locked licenses and activations
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// This property and most of the properties after it each read and write one private field
        /// of this partial class with no checks, conversion or side effects, so an assigned value
        /// has an effect only when other members of the class read that field.
        /// </summary>
        public bool FavorMachineLevelLicenseKey
        {
            get { return favorMachineLevelLicenseKey; }
            set { favorMachineLevelLicenseKey = value; }
        }

        public bool ReadPreviousVersionKeys
        {
            get { return readPreviousVersionKeys; }
            set { readPreviousVersionKeys = value; }
        }

        public bool ReadIsLicensePathFromRegistry
        {
            get { return readIsLicensePathFromRegistry; }
            set { readIsLicensePathFromRegistry = value; }
        }

        /// <summary>
        /// StoreKeysLocation and StoreKeysOptions are backed by storeKeysTo and storeKeysOption;
        /// the property names differ from the field names, so search for the field names when
        /// tracing where these values are used.
        /// </summary>
        public EStoreKeysTo StoreKeysLocation
        {
            get { return storeKeysTo; }
            set { storeKeysTo = value; }
        }

        public EStoreKeysOptions StoreKeysOptions
        {
            get { return storeKeysOption; }
            set { storeKeysOption = value; }
        }

        public bool DebugMode
        {
            get { return debugMode; }
            set { debugMode = value; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can replace wsUtils. Every request method below
        /// reads AdminEncryptionKey or CommunicationEncryptionKey from it and calls its
        /// EncodeRequestData, so swapping the object changes how request data is encoded.
        /// </summary>
        internal QlmWebServiceUtils WebServiceUtils
        {
            get { return wsUtils; }
            set { wsUtils = value; }
        }

        public bool Write32bitRegistryEntries
        {
            get { return write32bitRegistryEntries; }
            set { write32bitRegistryEntries = value; }
        }

        /// <summary>
        /// Stored exactly as given; the setter does not check the pattern, so a malformed format
        /// string is accepted here.
        /// </summary>
        public string PingDateFormat
        {
            get { return pingDateFormat; }
            set { pingDateFormat = value; }
        }

        public string OverrideKeyStoreRegistry
        {
            get { return overrideKeyStoreRegistry; }
            set { overrideKeyStoreRegistry = value; }
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            get { return encryptionAlgorithm; }
            set { encryptionAlgorithm = value; }
        }

        /// <summary>
        /// Any int is accepted, including zero and negative numbers; no range is enforced by the
        /// setter.
        /// </summary>
        public int ExeWrapperShowWizardBeforeExpiry
        {
            get { return exeWrapperShowWizardBeforeExpiry; }
            set { exeWrapperShowWizardBeforeExpiry = value; }
        }

        /// <summary>
        /// Read each time a SOAP client is built: every SOAP branch below passes
        /// enableSoapExtension to CreateWebServiceClient. A change therefore applies from the next
        /// request onward.
        /// </summary>
        public bool EnableSoapExtension
        {
            get { return enableSoapExtension; }
            set { enableSoapExtension = value; }
        }

        /// <summary>
        /// The getter returns false whatever was assigned, and the setter discards its value, so
        /// setting it has no effect. RegistrationFreeAssembly and FavorLoadDllFromMemory below
        /// behave the same way.
        /// </summary>
        public bool LoadDllFromMemory
        {
            get { return false; }
            set { }
        }

        public bool RegistrationFreeAssembly
        {
            get { return false; }
            set { }
        }

        public bool FavorLoadDllFromMemory
        {
            get { return false; }
            set { }
        }

        public bool EnableFastPing
        {
            get { return enableFastPing; }
            set { enableFastPing = value; }
        }

        /// <summary>
        /// The value lives on netLicenseMgr rather than in a field of this class, so reading it
        /// returns whatever that object currently holds.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get { return netLicenseMgr.SimulatedDateTime; }
            set
            {
                // Any value other than DateTime.MinValue first triggers ValidateOnWebService with
                // an empty URL; assigning MinValue skips the call. Because the call comes before
                // the assignment, an exception from it leaves the previous simulated time in
                // place.
                if (value != DateTime.MinValue)
                    ValidateOnWebService(string.Empty);
                netLicenseMgr.SimulatedDateTime = value;
            }
        }

        /// <summary>
        /// Creates a floating license key by delegating to CreateActivationKeyWithExpiryDateEx3
        /// with most arguments fixed; the server reply, or an error string for a caught
        /// WebException, comes back in results.
        /// </summary>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            // DisplayNagDialog runs here and again inside Ex3. VerifyOnWebService is called here,
            // while Ex3 itself calls ValidateOnWebService, so this path goes through both checks
            // before anything is encoded.
            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            // The fixed values, in order, are: one key to create, numSeats as the seat count, zero
            // floating seats, multiple activations enabled, an empty vendor, an empty affiliate
            // ID, and maintenance and generic license both false. For example, numSeats 10 asks
            // the server for a single key carrying 10 seats and no floating seats; expiryDate and
            // expiryDuration pass through unchanged.
            CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        /// <summary>
        /// Asks the license server for an activation key for this product and version, with
        /// features given as an integer array and no expiry; the reply text, or an error string
        /// built from a WebException, is returned in response.
        /// </summary>
        public void CreateActivationKeyEx(string webServiceUrl,
                                          string email,
                                          int[] features,
                                          int numSeats,
                                          bool useMultipleActivationsKey,
                                          string qlmVersion,
                                          string vendor,
                                          string userData1,
                                          string affiliateID,
                                          out string response)
        {
            // C# requires an out parameter to be assigned before the method returns; every later
            // path that returns normally overwrites this empty value.
            response = string.Empty;

            DisplayNagDialog();
            // In every method of this file, ValidateOnWebService is called before the try, so a
            // WebException it raises is not turned into an error string by the catch below and
            // reaches the caller instead.
            ValidateOnWebService(webServiceUrl);

            // The email is encoded with the admin encryption key and the shared encryptionEncoding
            // setting before it is sent. In this method the call and the .NET Core branch both lie
            // outside the try, so their exceptions, including a WebException, go straight to the
            // caller.
            string encryptedEmail = wsUtils.EncodeRequestData(email,
                                            wsUtils.AdminEncryptionKey,
                                               encryptionEncoding);
            // UseNetCoreServer chooses the branch on each call, so the same instance can talk to
            // either server type depending on the URL passed in.
            if (UseNetCoreServer(webServiceUrl))
            {
                // The .NET Core call receives the URL resolved by GetWebServiceUrl, whereas the
                // SOAP branch hands the raw webServiceUrl to CreateWebServiceClient. The product
                // identity comes from the ProductID, MajorVersion and MinorVersion properties, not
                // from parameters.
                response = this.CreateActivationKey(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                           ProductID,
                                           MajorVersion,
                                           MinorVersion,
                                           features,
                                           numSeats,
                                           useMultipleActivationsKey,
                                           qlmVersion,
                                           vendor,
                                           userData1,
                                           affiliateID);
                // Without this return the SOAP request would also be sent, and its reply would
                // overwrite response.
                return;
            }

            try
            {
                // A new client is built on every call from the raw URL, the GUID property and the
                // current enableSoapExtension value; no client is kept between calls.
                QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                // GetAwaiter().GetResult() blocks the calling thread until the reply arrives. On
                // failure it rethrows the task's exception itself rather than an
                // AggregateException, which is what lets the catch clause below match a
                // WebException. The key text is read from the result's response member.
                response = service.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension,
                                           encryptedEmail,
                                           ProductID,
                                           MajorVersion,
                                           MinorVersion,
                                           features,
                                           numSeats,
                                           useMultipleActivationsKey,
                                           qlmVersion,
                                           vendor,
                                           userData1,
                                           affiliateID).GetAwaiter().GetResult().response;
            }
            catch (WebException wex)
            {
                // Only WebException is caught. ConstructErrorResponse combines the localized
                // message, the exception and the URL into the string returned in response, so
                // callers must inspect that string to tell success from failure. Any other
                // exception type propagates.
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Sends the same request as CreateActivationKeyEx plus an expiry date and an expiry
        /// duration, both forwarded unchanged to the matching server operation. Neither value is
        /// checked here, so DateTime.MinValue or a zero or negative duration reaches the server as
        /// given.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl,
                                                   string email,
                                                   int[] features,
                                                   int numSeats,
                                                   bool useMultipleActivationsKey,
                                                   string qlmVersion,
                                                   string vendor,
                                                   string userData1,
                                                   string affiliateID,
                                                   DateTime expiryDate,
                                                   int expiryDuration,
                                                   out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            // From this method on, the encoding and both transports share one try block, so a
            // WebException from the .NET Core branch is also converted into an error string, not
            // only one from the SOAP call.
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // UseNetCoreServer already calls GetWebServiceUrl, and the branch calls it again
                // to build the argument, so the URL is resolved twice per request; both calls must
                // return the same value for the transport choice and the target to agree.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateActivationKeyWithExpiryDate(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 features,
                                                                 numSeats,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 vendor,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The email argument is the encoded string, not the caller's plain email;
                    // every other argument is passed through as received.
                    response = service.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 features,
                                                                 numSeats,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 vendor,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                // This replaces whatever response held, which is still the empty string set at the
                // start, because the assignment inside the try never completed.
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Variant of CreateActivationKeyWithExpiryDateEx whose features argument is a string
        /// instead of an int array. The string is forwarded untouched to the Ex2 operation on
        /// either transport, so its format is not checked here.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl,
                                           string email,
                                           string features,
                                           int numSeats,
                                           bool useMultipleActivationsKey,
                                           string qlmVersion,
                                           string vendor,
                                           string userData1,
                                           string affiliateID,
                                           DateTime expiryDate,
                                           int expiryDuration,
                                           out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // The method called here shares this method's name but takes no out parameter and
                // returns a string, so overload resolution selects a different member rather than
                // recursing into this one; the same holds for the other same-named calls in this
                // file.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateActivationKeyWithExpiryDateEx2(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     features,
                                                                     numSeats,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     vendor,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The calling thread waits for the whole round trip to the SOAP server before
                    // response is set.
                    response = service.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 features,
                                                                 numSeats,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 vendor,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Extends the Ex2 request with the number of keys to create, a floating-seat count, and
        /// maintenance and generic-license flags; CreateFloatingLicenseKey above reaches the server
        /// through this method.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl,
                                   string email,
                                   string features,
                                   int numKeysToCreate,
                                   int numSeats,
                                   int numFloatingSeats,
                                   bool useMultipleActivationsKey,
                                   string qlmVersion,
                                   string vendor,
                                   string userData1,
                                   string affiliateID,
                                   DateTime expiryDate,
                                   int expiryDuration,
                                   bool maintenance,
                                   bool genericLicense,
                                   out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // numKeysToCreate, numSeats and numFloatingSeats are all int and are passed by
                // position, so swapping two of them still compiles but changes the request. Keep
                // the order features, numKeysToCreate, numSeats, numFloatingSeats,
                // useMultipleActivationsKey that both branches use.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateActivationKeyWithExpiryDateEx3(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     features,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     vendor,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     maintenance,
                                                                     genericLicense);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // Same argument list as the .NET Core branch, prefixed by
                    // QlmWebServiceUtils.soapExtension, which every SOAP call in this file passes
                    // as its first argument.
                    response = service.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 features,
                                                                 numKeysToCreate,
                                                                 numSeats,
                                                                 numFloatingSeats,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 vendor,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration,
                                                                 maintenance,
                                                                 genericLicense).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Adds a license model to the Ex3 request; the enum is cast to its integer value for both
        /// transports.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl,
                                   string email,
                                   string features,
                                   int numKeysToCreate,
                                   int numSeats,
                                   int numFloatingSeats,
                                   bool useMultipleActivationsKey,
                                   string qlmVersion,
                                   string vendor,
                                   string userData1,
                                   string affiliateID,
                                   DateTime expiryDate,
                                   int expiryDuration,
                                   bool maintenance,
                                   bool genericLicense,
                                   ELicenseModel licenseModel,
                                   out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // (int)licenseModel sends the enum member's underlying number, so renumbering
                // ELicenseModel members would change what the server receives even though this
                // code still compiles.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateActivationKeyWithExpiryDateEx4(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     features,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     vendor,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     maintenance,
                                                                     genericLicense,
                                                                     (int)licenseModel);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 features,
                                                                 numKeysToCreate,
                                                                 numSeats,
                                                                 numFloatingSeats,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 vendor,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration,
                                                                 maintenance,
                                                                 genericLicense,
                                                                 (int)licenseModel).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Switches features back to an int array, adds a free-text comment, and sends the request
        /// to the IssueActivationKeyEx3 operation. The vendor parameter is accepted but appears in
        /// neither call, and the order ID and order status are fixed to string.Empty and -1.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl,
                                   string email,
                                   int[] features,
                                   int numKeysToCreate,
                                   int numSeats,
                                   int numFloatingSeats,
                                   bool useMultipleActivationsKey,
                                   string qlmVersion,
                                   string vendor,
                                   string userData1,
                                   string affiliateID,
                                   DateTime expiryDate,
                                   int expiryDuration,
                                   bool maintenance,
                                   bool genericLicense,
                                   ELicenseModel licenseModel,
                                   string comment,
                                   out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // IssueActivationKeyEx3 takes its arguments in a different order from the
                // CreateActivationKey operations above: the counts and the maintenance,
                // generic-license and multiple-activation flags come before qlmVersion and
                // features. Argument lists therefore cannot be copied across from the earlier
                // calls.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.IssueActivationKeyEx3(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenance,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     string.Empty,
                                                                     -1,
                                                                     comment,
                                                                     (int)licenseModel);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The IssueActivationKey result objects expose the reply as results rather
                    // than response, so changing which operation is called here also means
                    // changing the member that is read.
                    response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 numKeysToCreate,
                                                                 numSeats,
                                                                 numFloatingSeats,
                                                                 maintenance,
                                                                 genericLicense,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 features,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration,
                                                                 string.Empty,
                                                                 -1,
                                                                 comment,
                                                                 (int)licenseModel).GetAwaiter().GetResult().results;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Identical to CreateActivationKeyWithExpiryDateEx5 except that the caller's order status
        /// is sent, cast to int, in place of the fixed -1; the order ID is still sent as an empty
        /// string.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl,
                                           string email,
                                           int[] features,
                                           int numKeysToCreate,
                                           int numSeats,
                                           int numFloatingSeats,
                                           bool useMultipleActivationsKey,
                                           string qlmVersion,
                                           string vendor,
                                           string userData1,
                                           string affiliateID,
                                           DateTime expiryDate,
                                           int expiryDuration,
                                           bool maintenance,
                                           bool genericLicense,
                                           ELicenseModel licenseModel,
                                           string comment,
                                           EOrderStatus orderStatus,
                                           out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // The cast sends EOrderStatus's underlying number in the slot where Ex5 sends -1.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.IssueActivationKeyEx3(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenance,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     string.Empty,
                                                                     (int)orderStatus,
                                                                     comment,
                                                                     (int)licenseModel);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // Both branches send string.Empty for the order ID; a caller that needs to
                    // pass an order ID must use CreateActivationKeyWithExpiryDateEx8 or Ex9.
                    response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedEmail,
                                                                 ProductID,
                                                                 MajorVersion,
                                                                 MinorVersion,
                                                                 numKeysToCreate,
                                                                 numSeats,
                                                                 numFloatingSeats,
                                                                 maintenance,
                                                                 genericLicense,
                                                                 useMultipleActivationsKey,
                                                                 qlmVersion,
                                                                 features,
                                                                 userData1,
                                                                 affiliateID,
                                                                 expiryDate,
                                                                 expiryDuration,
                                                                 string.Empty,
                                                                 (int)orderStatus,
                                                                 comment,
                                                                 (int)licenseModel).GetAwaiter().GetResult().results;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Adds product properties to the Ex6 request and forwards everything to
        /// CreateActivationKeyWithExpiryDateEx8 with an empty order ID, so the nag dialog,
        /// validation, encoding and transport choice all happen there.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl,
                                       string email,
                                       int[] features,
                                       int numKeysToCreate,
                                       int numSeats,
                                       int numFloatingSeats,
                                       bool useMultipleActivationsKey,
                                       string qlmVersion,
                                       string vendor,
                                       string userData1,
                                       string affiliateID,
                                       DateTime expiryDate,
                                       int expiryDuration,
                                       bool maintenance,
                                       bool genericLicense,
                                       ELicenseModel licenseModel,
                                       string comment,
                                       EOrderStatus orderStatus,
                                       string productProperties,
                                       out string response)
        {
            // The out parameter is passed straight through, so whatever Ex8 assigns, a reply or an
            // error string, is what the caller of this method receives.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
        }

        /// <summary>
        /// Chooses the transport: returns true only when the URL returned by GetWebServiceUrl
        /// equals the DefaultNetCoreWebServiceURL resource exactly.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            // The ordinal comparison is case-sensitive and exact. A resolved URL that differs from
            // the resource string only in letter case, or by an extra trailing slash, yields false
            // and the request goes over SOAP. Because Equals is called on the resolved URL, a null
            // result from GetWebServiceUrl would throw here.
            return GetWebServiceUrl(webServiceUrl).Equals(Resources.DefaultNetCoreWebServiceURL, StringComparison.Ordinal);
        }

        /// <summary>
        /// The fullest request that takes a bool maintenance flag: it sends the order ID and the
        /// product properties through the IssueActivationKeyEx4 operation. Ex7 calls this method
        /// with an empty order ID.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl,
                                   string email,
                                   int[] features,
                                   int numKeysToCreate,
                                   int numSeats,
                                   int numFloatingSeats,
                                   bool useMultipleActivationsKey,
                                   string qlmVersion,
                                   string vendor,
                                   string userData1,
                                   string affiliateID,
                                   DateTime expiryDate,
                                   int expiryDuration,
                                   bool maintenance,
                                   bool genericLicense,
                                   ELicenseModel licenseModel,
                                   string comment,
                                   EOrderStatus orderStatus,
                                   string productProperties,
                                   string orderID,
                                   out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // orderID takes the position where Ex5 and Ex6 pass string.Empty, and
                // productProperties is appended last, after the integer license model.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.IssueActivationKeyEx4(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenance,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     orderID,
                                                                     (int)orderStatus,
                                                                     comment,
                                                                     (int)licenseModel,
                                                                     productProperties);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // As with the other IssueActivationKey calls, the vendor parameter has no slot
                    // here and the reply is read from results.
                    response = service.IssueActivationKeyEx4Async(QlmWebServiceUtils.soapExtension,
                                                                     encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenance,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     orderID,
                                                                     (int)orderStatus,
                                                                     comment,
                                                                     (int)licenseModel,
                                                                     productProperties).GetAwaiter().GetResult().results;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Same as Ex8 except that maintenance is a date, maintenancePlanExpiryDate, instead of a
        /// bool, and the request goes to the IssueActivationKeyEx5 operation.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl,
                                       string email,
                                       int[] features,
                                       int numKeysToCreate,
                                       int numSeats,
                                       int numFloatingSeats,
                                       bool useMultipleActivationsKey,
                                       string qlmVersion,
                                       string vendor,
                                       string userData1,
                                       string affiliateID,
                                       DateTime expiryDate,
                                       int expiryDuration,
                                       DateTime maintenancePlanExpiryDate,
                                       bool genericLicense,
                                       ELicenseModel licenseModel,
                                       string comment,
                                       EOrderStatus orderStatus,
                                       string productProperties,
                                       string orderID,
                                       out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // The maintenance date sits where Ex8 passes the maintenance flag, between
                // numFloatingSeats and genericLicense. It is forwarded without any check, so
                // DateTime.MinValue is sent as is.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.IssueActivationKeyEx5(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenancePlanExpiryDate,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     orderID,
                                                                     (int)orderStatus,
                                                                     comment,
                                                                     (int)licenseModel,
                                                                     productProperties);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.IssueActivationKeyEx5Async(QlmWebServiceUtils.soapExtension,
                                                                     encryptedEmail,
                                                                     ProductID,
                                                                     MajorVersion,
                                                                     MinorVersion,
                                                                     numKeysToCreate,
                                                                     numSeats,
                                                                     numFloatingSeats,
                                                                     maintenancePlanExpiryDate,
                                                                     genericLicense,
                                                                     useMultipleActivationsKey,
                                                                     qlmVersion,
                                                                     features,
                                                                     userData1,
                                                                     affiliateID,
                                                                     expiryDate,
                                                                     expiryDuration,
                                                                     orderID,
                                                                     (int)orderStatus,
                                                                     comment,
                                                                     (int)licenseModel,
                                                                     productProperties).GetAwaiter().GetResult().results;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Sends a whole QlmArguments object instead of individual parameters, so which values
        /// reach the server depends on what the caller set in arguments; only the email is taken
        /// separately and encoded.
        /// </summary>
        public void CreateActivationKeyFromArgs(string webServiceUrl,
                                       string email,
                                       QlmArguments arguments,
                                       out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);

                // The .NET Core method receives the caller's QlmArguments as is; conversion is
                // needed only for the SOAP proxy.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateActivationKeyFromArgs(GetWebServiceUrl(webServiceUrl), encryptedEmail, arguments);
                else
                {

                    // ConvertQlmArguments maps the library's QlmArguments to the proxy type
                    // QlmAspService.QlmArguments that the SOAP operation expects. It runs inside
                    // the try, but only a WebException from it would be caught.
                    QlmAspService.QlmArguments args = ConvertQlmArguments(arguments);
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension,
                                                                    encryptedEmail,
                                                                    args).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Records an order on the server through the CreateOrder operation, sending an order ID
        /// and an order status. Unlike Ex6 onward, orderStatus is a plain int here, so any integer
        /// is forwarded without going through EOrderStatus.
        /// </summary>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion,
            string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID,
            int orderStatus, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedEmail = null;
            try
            {
                encryptedEmail = wsUtils.EncodeRequestData(email,
                                                wsUtils.AdminEncryptionKey,
                                                   encryptionEncoding);
                // The argument order matches CreateActivationKeyWithExpiryDateEx, with orderID and
                // orderStatus appended after expiryDuration.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateOrder(GetWebServiceUrl(webServiceUrl), encryptedEmail,
                                               ProductID,
                                               MajorVersion,
                                               MinorVersion,
                                               features,
                                               numSeats,
                                               useMultipleActivationsKey,
                                               qlmVersion,
                                               vendor,
                                               userData1,
                                               affiliateID,
                                               expiryDate,
                                               expiryDuration,
                                               orderID,
                                               orderStatus);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateOrderAsync(QlmWebServiceUtils.soapExtension,
                                               encryptedEmail,
                                               ProductID,
                                               MajorVersion,
                                               MinorVersion,
                                               features,
                                               numSeats,
                                               useMultipleActivationsKey,
                                               qlmVersion,
                                               vendor,
                                               userData1,
                                               affiliateID,
                                               expiryDate,
                                               expiryDuration,
                                               orderID,
                                               orderStatus).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Requests a trial key bound to one computer and returns the computer key parsed from the
        /// reply, while response keeps the raw reply or error string; a caller that needs only the
        /// key can test the return value for empty.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            // ret stays empty unless ParseResults succeeds, so an empty return covers a failed
            // request as well as a reply that could not be parsed.
            string ret = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            string encryptedComputerID = null;
            try
            {
                // The computer ID is encoded with the communication encryption key, not the admin
                // key used by the key-creation methods above. It is the only encoded field: email,
                // computer name, features and the rest go as plain strings.
                encryptedComputerID = wsUtils.EncodeRequestData(computerID,
                                                wsUtils.CommunicationEncryptionKey,
                                                   encryptionEncoding);
                // Both branches call the Ex form of the operation and pass this instance's Version
                // property as the last argument, a value the other methods in this file do not
                // send.
                if (UseNetCoreServer(webServiceUrl))
                    response = this.CreateComputerBoundTrialKeyEx(GetWebServiceUrl(webServiceUrl), encryptedComputerID,
                                                               computerName,
                                                               ProductID,
                                                               MajorVersion,
                                                               MinorVersion,
                                                               email,
                                                               features,
                                                               affiliateID,
                                                               userData1,
                                                               Version);
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension,
                                                               encryptedComputerID,
                                                               computerName,
                                                               ProductID,
                                                               MajorVersion,
                                                               MinorVersion,
                                                               email,
                                                               features,
                                                               affiliateID,
                                                               userData1,
                                                               Version).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException wex)
            {
                // There is no return here, unlike in the other methods: the error string falls
                // through to the parsing step below, and ParseResults decides whether anything can
                // be read from it.
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
            }

            try
            {
                // info starts as a fresh LicenseInfo and, like errMsg, is passed by ref, so
                // ParseResults may fill it or replace it; errMsg is not read after the call.
                ILicenseInfo info = new LicenseInfo();
                string errMsg = string.Empty;
                // Only a true result copies ComputerKey into ret; on false, ret stays empty while
                // response still holds the full server text for the caller to inspect.
                if (ParseResults(response, ref info, ref errMsg))
                {
                    ret = info.ComputerKey;
                }
            }
            catch (WebException wex)
            {
                // Handles a WebException from the parsing step: response is replaced by an error
                // string and ret is returned. Since the ComputerKey assignment is the last
                // statement of the try, ret is always still empty when this catch runs.
                response = ConstructErrorResponse(Resources.LocalizedString28, wex, webServiceUrl);
                return ret;
            }
            return ret;
        }
    }
}
