/*
 * Exposes licensing settings as properties, most of them plain wrappers over private fields, and
 * issues license keys, orders and trial keys by calling a license server. Each remote method shows
 * the nag dialog, checks this library's own license through ValidateLicenseOrThrow, encrypts the
 * email or computer ID with a key held by wsUtils and with encryptionEncoding, and then picks a
 * transport with UseNetCoreServer. The newer-server branch calls QlmLicenseWebServiceExtensions
 * with the URL resolved by GetWebServiceUrl. The other branch builds a SOAP client with
 * CreateServiceClient, passing this.GUID and enableSoapExtension, and waits for the reply by
 * reading Result. A WebException caught in a method is turned into an error string by
 * ConstructErrorResponse and handed back through the out parameter instead of being thrown; both
 * branches send the current ProductID, MajorVersion and MinorVersion.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Xml.Schema;
using QlmLicenseLib.Resources;
using QlmLicenseLib.Configuration;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense: IQlmLicense, IDisposable
    {
        #region IQlmLicense properties
        
        /// <summary>
        /// Pass-through to limitTerminalServerInstances. Like most properties in this region, the
        /// setter stores the value as given with no check, and the value only has an effect where
        /// other code reads the field.
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            get
            {
                return limitTerminalServerInstances;
            }
            set
            {
                limitTerminalServerInstances = value;
            }
        }

        public bool FavorMachineLevelLicenseKey
        {
            get
            {
                return favorMachineLevelLicenseKey;
            }
            set
            {
                favorMachineLevelLicenseKey = value;
            }
        }
        public bool ReadPreviousVersionKeys
        {
            get
            {
                return readPreviousVersionKeys;
            }
            set
            {
                readPreviousVersionKeys = value;
            }
        }
        public bool ReadIsLicensePathFromRegistry
        {
            get
            {
                return readIsLicensePathFromRegistry;
            }
            set
            {
                readIsLicensePathFromRegistry = value;
            }
        }

        /// <summary>
        /// StoreKeysLocation and StoreKeysOptions map onto fields whose names differ from the
        /// properties (storeKeysTo and storeKeysOption), so search by the field names when tracing
        /// where they are used.
        /// </summary>
        public EStoreKeysTo StoreKeysLocation
        {
            get
            {
                return storeKeysTo;
            }
            set
            {
                storeKeysTo = value;
            }
        }

        public EStoreKeysOptions StoreKeysOptions
        {
            get
            {
                return storeKeysOption;
            }
            set
            {
                storeKeysOption = value;
            }
        }

        public bool DebugMode 
        {
            get
            {
                return debugMode;
            }
            set
            {
                debugMode = value;
            }
        }

        /// <summary>
        /// Internal, so only this assembly can swap the helper. Every remote method below reads
        /// wsUtils for AdminEncryptionKey or CommunicationEncryptionKey, so replacing it between
        /// calls changes how emails and computer IDs are encrypted.
        /// </summary>
        internal QlmWebServiceUtils WSUtils
        {
            get
            {
                return wsUtils;
            }
            set
            {
                wsUtils = value;
            }
        }
        public bool Write32bitRegistryEntries
        {
            get
            {
                return write32bitRegistryEntries;
            }
            set
            {
                write32bitRegistryEntries = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks that the string is a usable date format.
        /// </summary>
        public string PingDateFormat
        {
            get
            {
                return pingDateFormat;
            }
            set
            {
                pingDateFormat = value;
            }
        }

        /// <summary>
        /// Stored as given with no check on the text.
        /// </summary>
        public string OverrideKeyStoreRegistry
        {
            get
            {
                return overrideKeyStoreRegistry;
            }
            set
            {
                overrideKeyStoreRegistry = value;
            }
        }

        /// <summary>
        /// Stored only; the EncryptData calls in this file do not pass this value, they pass
        /// encryptionEncoding and a key from wsUtils.
        /// </summary>
        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            get
            {
                return encryptionAlgorithm;
            }
            set
            {
                encryptionAlgorithm = value;
            }
        }

        /// <summary>
        /// Held as an int with no range check, so zero or negative values are stored unchanged.
        /// </summary>
        public int ExeWrapperShowWizardBeforeExpiry
        {
            get
            {
                return exeWrapperShowWizardBeforeExpiry;
            }
            set
            {
                exeWrapperShowWizardBeforeExpiry = value;
            }
        }

        /// <summary>
        /// Read on each legacy-server call and handed to CreateServiceClient, so a change takes
        /// effect on the next request without rebuilding anything.
        /// </summary>
        public bool EnableSoapExtension
        {
            get
            {
                return enableSoapExtension;
            }
            set
            {
                enableSoapExtension = value;
            }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public bool LoadDllFromMemory
        {
            // Always reports false, and the setter below discards whatever is assigned, so callers
            // can set it without any effect.
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// Not supported
        /// </summary>
        public bool RegistrationFreeAssembly
        {
            // Same as LoadDllFromMemory: reads false and ignores assignments.
            get
            {
                return false;
            }
            set
            {

            }
        }
        /// <summary>
        /// Not supported
        /// </summary>
        public bool FavorLoadDllFromMemory
        {
            // Same as LoadDllFromMemory: reads false and ignores assignments.
            get
            {
                return false;
            }
            set
            {

            }
        }

        public bool EnableFastPing
        {
            get
            {
                return enableFastPing;
            }
            set
            {
                enableFastPing = value;
            }
        }

        public DateTime SimulatedDateTime
        {
            get
            {
                // Reads straight from netLicenseMgr; this class keeps no copy of the simulated
                // date.
                return netLicenseMgr.SimulatedDateTime;
            }
            set
            {
                // Setting a real date first requires this library's own license to pass
                // ValidateLicenseOrThrow with no server URL, while assigning DateTime.MinValue
                // skips the check so the simulation can be cleared. If the check throws,
                // netLicenseMgr keeps its old value because the assignment below is never reached.
                if(value != DateTime.MinValue)
                    ValidateLicenseOrThrow(string.Empty);
                netLicenseMgr.SimulatedDateTime = value;
            }
        }

        #endregion IQlmLicense properties

        #region IQlmLicense methods

        #region Remote licensing methods
        //override members from IQlmLicense
        public void CreateFloatingLicenseKey(String webServiceUrl, String email, String features, int numSeats, String qlmVersion, String userData1, DateTime expiryDate, int expiryDuration, out String results)
        {
            // The nag dialog comes before anything else, as in every remote method in this region.
            DisplayNagDialog();
            // For the newer server this becomes a single-key request to
            // CreateActivationKeyWithExpiryDateEx3: one key, numSeats seats, zero floating seats,
            // the multiple-activations flag on, no vendor or affiliate, and maintenance and
            // generic both off. That call runs its own nag dialog, validation and error handling.
            if (UseNetCoreServer(webServiceUrl))
                CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
            else
            {
                // Only the legacy branch validates here, because the newer-server branch relies on
                // the check inside CreateActivationKeyWithExpiryDateEx3.
                ValidateLicenseOrThrow(webServiceUrl);
                // Receives the order ID from CreateFloatingLicenseKeyEx; it is not passed back to
                // the caller.
                String orderID;
                // features must parse as an integer for this call: "3" becomes 3, a non-numeric
                // string throws FormatException, and null gives 0.
                CreateFloatingLicenseKeyEx(webServiceUrl, email, this.GUID, Convert.ToInt32(features), numSeats, qlmVersion, userData1, expiryDate, expiryDuration, out results, out orderID);
            }
        }

        public void CreateActivationKeyEx(String webServiceUrl, String email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, out String response)
        {
            // response gets a value first so the out parameter is assigned on every path,
            // including the early return in the catch.
            response = String.Empty;
            String encryptedEmail;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            // The email is encrypted with the admin key before the branch and outside any try, so
            // an exception from EncryptData leaves the method instead of becoming an error
            // response.
            encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
            // Only the legacy branch below sits inside a try; a WebException from the newer-server
            // call is not converted to an error string by this method.
            if (UseNetCoreServer(webServiceUrl))
                response = QlmLicenseWebServiceExtensions.CreateActivationKey(this,
                    GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
            else
            {
                try
                {
                    // A new SOAP client is built for each call, carrying this.GUID and the
                    // soap-extension flag; nothing is cached between calls.
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // Blocks on the async SOAP call by reading Result and takes the response field
                    // of the reply.
                    response = ws.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID).Result.response;
                }
                catch (WebException ex)
                {
                    // ConstructErrorResponse builds the reply text from the resource message, the
                    // exception and the URL, so the caller gets an error string in response
                    // instead of an exception.
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                    return;

                }
            }
        }

        /// <summary>
        /// Same flow as CreateActivationKeyEx with an expiry date and a duration added, but here
        /// the encryption and both server branches sit inside the try, so a WebException from
        /// either path becomes an error response.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx(String webServiceUrl, String email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDate(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = ws.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }
        /// <summary>
        /// Differs from CreateActivationKeyWithExpiryDateEx only in taking features as one string
        /// instead of an int array; the string is sent unchanged to the matching Ex2 operation on
        /// either server.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(String webServiceUrl, String email, String features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx2(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = ws.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Adds the number of keys to create, floating seats, a maintenance flag and a
        /// generic-license flag. CreateFloatingLicenseKey calls this with one key and zero floating
        /// seats on the newer-server path.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(String webServiceUrl, String email, String features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx3(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                        vendor, userData1, affiliateID,
                        expiryDate, expiryDuration, maintenance, genericLicense);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = ws.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                        vendor, userData1, affiliateID,
                        expiryDate, expiryDuration,
                        maintenance, genericLicense).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Adds the license model, sent as its integer enum value on both paths, so renumbering
        /// ELicenseModel changes what the server receives.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(String webServiceUrl, String email, String features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx4(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                        vendor, userData1, affiliateID,
                        expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = ws.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension,
                    encryptedEmail, ProductID, MajorVersion, MinorVersion,
                    features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID,
                    expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Switches to the IssueActivationKeyEx3 operation, which takes features as an int array
        /// plus a comment and order fields. The argument order differs from the earlier variants:
        /// key and seat counts come right after the version numbers, and features follow
        /// qlmVersion.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(String webServiceUrl, String email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, 
                        numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features,
                        userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    // The legacy path sends an empty order ID and an order status of -1, as the
                    // newer-server path above does. The legacy reply carries its text in results,
                    // not response.
                    response = ws.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                            encryptedEmail, ProductID, MajorVersion, MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                            useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID,
                            expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Same as CreateActivationKeyWithExpiryDateEx5 except that the caller's EOrderStatus is
        /// sent as its integer value instead of -1; the order ID is still empty.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(String webServiceUrl, String email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate,
                        numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features,
                        userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    // As in Ex5, the legacy reply text is read from results.
                    response = ws.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                            encryptedEmail, ProductID, MajorVersion, MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                            useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID,
                            expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel).Result.results;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        public void CreateActivationKeyWithExpiryDateEx7(String webServiceUrl, String email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, out String response)
        {
            // Forwards everything to CreateActivationKeyWithExpiryDateEx8 with an empty order ID,
            // so the nag dialog, validation and error handling all happen there.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, String.Empty, out response); 
        }

        public bool UseNetCoreServer(string webServiceUrl)
        {
            // True for a null or empty URL; otherwise true only when the URL resolved by
            // GetWebServiceUrl contains the marker string that qlmNetCore.GetFromUnicode2 returns
            // for QlmConstants.NetCoreServerStringDefinition. String.Contains compares ordinally
            // and is case-sensitive, so the marker must appear with the same casing. Every remote
            // method uses this to choose between QlmLicenseWebServiceExtensions and the SOAP
            // client.
            if (string.IsNullOrEmpty(webServiceUrl) || GetWebServiceUrl(webServiceUrl).Contains(new Orchid.qlmNetCore().GetFromUnicode2(QlmConstants.NetCoreServerStringDefinition)))
                return true;

            return false;
        }

        /// <summary>
        /// Uses IssueActivationKeyEx4, which adds productProperties and a caller-supplied order ID
        /// to the Ex6 arguments; both are sent unchanged.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(String webServiceUrl, String email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx4(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate,
                        numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features,
                        userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // The legacy reply text is read from results, as for the other
                    // IssueActivationKey operations.
                    response = ws.IssueActivationKeyEx4Async(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                        useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID,
                        expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Replaces the maintenance flag with a maintenance plan expiry date and calls
        /// IssueActivationKeyEx5; the other arguments match Ex8's in the same order.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(String webServiceUrl, String email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out String response)
        {
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx5(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate,
                        numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features,
                        userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = ws.IssueActivationKeyEx5Async(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion,
                        numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense,
                        useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID,
                        expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        public void CreateActivationKeyFromArgs(String webServiceUrl, String email, QlmArguments arguments, out String response)
        {
            // All key settings travel in one QlmArguments object. The newer server takes it as is,
            // while the legacy server needs it converted first.
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyFromArgs(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, arguments);
                else
                {
                    // ConvertQlmArguments maps this library's QlmArguments onto the proxy type
                    // QlmAspService.QlmArguments, which the generated SOAP client expects.
                    QlmAspService.QlmArguments qlmArgs = ConvertQlmArguments(arguments);
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = ws.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, qlmArgs).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }

        public void CreateOrderEx(String webServiceUrl, String email, int[] features, int numSeats, bool useMultipleActivationsKey, String qlmVersion, String vendor, String userData1, String affiliateID, DateTime expiryDate, int expiryDuration, String orderID, int orderStatus, out String response)
        {
            // Creates an order rather than only a key. orderID and orderStatus come from the
            // caller, and orderStatus is a plain int here rather than an EOrderStatus.
            response = String.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateOrder(this,
                        GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features,
                        numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration, orderID, orderStatus);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = ws.CreateOrderAsync(QlmWebServiceUtils.soapExtension,
                        encryptedEmail, ProductID, MajorVersion, MinorVersion, features,
                        numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                        expiryDate, expiryDuration, orderID, orderStatus).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return;
            }
        }
        #endregion Remote licensing methods

        #region Common methods

        // Create the computer bound trial key.
        public String CreateComputerBoundTrialKey(
            string webServiceUrl,
            string computerID,
            String computerName,
            String email,
            String features,
            String affiliateID,
            String userData1,
            out String response)
        {
            // Starts empty and stays empty unless the server reply parses successfully, so an
            // empty return means no key was obtained.
            String computerKey = String.Empty;

            DisplayNagDialog();
            response = String.Empty;

            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // The computer ID is encrypted with the communication key, not the admin key used
                // for emails in the other methods; the email itself is sent unencrypted.
                String encryptedComputerID = wsUtils.EncryptData(computerID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.CreateComputerBoundTrialKeyEx(this,
                        GetWebServiceUrl(webServiceUrl), encryptedComputerID, computerName,
                        ProductID, MajorVersion, MinorVersion, email, features, affiliateID, userData1, Version);
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // Version is sent along with MajorVersion and MinorVersion.
                    response = ws.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension,
                        encryptedComputerID, computerName,
                        ProductID, MajorVersion, MinorVersion, email, features, affiliateID, userData1, Version).Result.response;
                }
            }
            catch (WebException ex)
            {
                // There is no return here, so the error string still goes through ParseResults
                // below.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                // ParseResults reads the reply text into licenseInfo and reports whether it
                // succeeded; ComputerKey is taken only on success.
                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorMsg = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                        computerKey = licenseInfo.ComputerKey;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                return computerKey;
            }
           
            // The computer key is returned while the full server reply stays in response, so
            // callers can inspect the reply when the key comes back empty.
            return computerKey;
        }
        #endregion Common methods

        #endregion
    }
}
