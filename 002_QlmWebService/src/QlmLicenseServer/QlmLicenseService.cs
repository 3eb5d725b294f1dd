/*
 * Exposes static entry points for license operations: issuing activation keys, creating a key from
 * URL arguments, updating a customer, turning off maintenance-plan notifications, validating keys,
 * signing license XML and renewing subscriptions. Most operations start a Brilanor.IsResult
 * element, check feature switches and the caller's credentials, and hand the real work to
 * QlmRestService.QlmLicenseServiceRest. They then close the element and return its text through an
 * out string, usually from a finally block so that early returns still produce output. The
 * IssueActivationKey overloads form a chain in which each one fills a default for one more
 * argument and calls the next, ending in IssueActivationKeyEx5. The class keeps no per-request
 * state of its own; everything flows through the QlmContext argument.
 */
using System;
using System.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Google.Apis.Discovery;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using QlmServerUtils;
using System.Text.Json;
using QlmServerHelper;
using QlmLicenseLib;
using IsUtils;

namespace QlmLicenseServer
{
    // Core service for issuing new activation keys
    public partial class QlmLicenseService
    {
        private const string ServiceName = "QlmLicenseService";

        private const string DataSourcePrefix = "Data Source=";

        // Validate credentials against ASP.NET Core Identity
        public static async Task<bool> ValidateUserAsync(
            UserManager<QlmIdentityUser> userManager,
            string username,
            string password)
        {
            // FindByNameAsync yields null for an unknown name, so the password is only checked
            // against a user that exists.
            QlmIdentityUser? user = await userManager.FindByNameAsync(username);

            // An unknown user and a wrong password both give false, so a caller cannot tell the
            // two cases apart from the result.
            if (user == null)
            {
                return false;
            }

            return await userManager.CheckPasswordAsync(user, password);
        }

        /// <summary>
        /// Every log call in this class goes through here and is forwarded unchanged to the REST
        /// service's logger, so the event IDs below share one numbering with it.
        /// </summary>
        public static void LogEvent(QlmContext qlmContext, string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            QlmRestService.QlmLicenseServiceRest.LogEvent(qlmContext, source, eventID, type, category, user, details);
        }

        /// <summary>
        /// Craete an activation key using url args
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eArgs"></param>
        /// <param name="response"></param>
        public static void CreateActivationKeyFromArgs(QlmContext qlmContext, string eArgs, out string response)
        {
            // Receives the value that ValidateRequest yields from eArgs once the request passes
            // validation.
            string args = string.Empty;
            string errorMessage = string.Empty;
            Brilanor.IsResult result = new();
            QlmLicenseLib.EServerErrorCode errorCode;

            response = string.Empty;

            // The element is only closed and returned on the failure path; on success the response
            // comes from the REST call instead of from this result.
            result.WriteStartElement("CreateActivationKeyFromArgs");

            // verify that this is a genuine request
            if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eArgs, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "authkey", ref args, ref errorMessage, out errorCode))
            {
                // GetActivationKeyWithExpiryDate takes no arguments besides the context and a
                // flag, so it depends on this call having put the validated args into the
                // request's query values first.
                QlmRestService.QlmLicenseServiceRest.TransferUrlArgsToQueryString(qlmContext, args);
                response = QlmRestService.QlmLicenseServiceRest.GetActivationKeyWithExpiryDate(qlmContext, false);
            }
            else
            {
                // The error code enum is written as its integer value so the client can act on it.
                result.WriteError(errorMessage, (int)errorCode);
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Issue an activation key dirctly without a webstore order
        /// </summary>
        public static void IssueActivationKey(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string results)
        {
            // Issues a single key with quantity as the seat count and no floating seats. It passes
            // an empty order ID and orderStatus -1, which IssueActivationKeyEx5 treats as "leave
            // the order fields unset".
            IssueActivationKeyEx(qlmContext, eEmail, productId, majorVersion, minorVersion, 1, quantity, 0, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, out results);
        }

        public static void IssueActivationKeyEx(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string results)
        {
            // Adds an empty comment and moves on down the chain.
            IssueActivationKeyEx2(qlmContext, eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, string.Empty, out results);
        }

        public static void IssueActivationKeyEx2(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, out string results)
        {
            // Event 1650 is logged on every call through this overload, including calls that come
            // from the shorter overloads above.
            LogEvent(qlmContext, "QlmLic", 1650, QlmEventType.Information, "IssueActivationKey", string.Empty, "The IssueActivationKey method has been called. All parameters must be URL encoded.");

            // Passes licenseModel -1 as the default.
            IssueActivationKeyEx3(qlmContext, eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, -1, out results);
        }

        public static void IssueActivationKeyEx3(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, out string results)
        {
            // Logs event 1651, then supplies an empty productProperties string.
            LogEvent(qlmContext, "QlmLic", 1651, QlmEventType.Information, "IssueActivationKeyEx", string.Empty, "The IssueActivationKeyEx method has been called");

            IssueActivationKeyEx4(qlmContext, eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, string.Empty, out results);
        }

        public static void IssueActivationKeyEx4(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, out string results)
        {
            // DateTime.MinValue stands for "no maintenance plan expiry date" when it reaches the
            // REST IssueActivationKey call.
            IssueActivationKeyEx5(qlmContext, eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, DateTime.MinValue, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, productProperties, out results);
        }

        /// <summary>
        /// All the IssueActivationKey overloads end here. The steps run in this order: feature
        /// switches, license check, request validation, provider setup, then key creation. Any
        /// failure writes an error into the result and stops.
        /// </summary>
        public static void IssueActivationKeyEx5(QlmContext qlmContext, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, out string results)
        {
            LogEvent(qlmContext, "QlmLic", 2610, QlmEventType.Information, "IssueActivationKey", string.Empty, "The IssueActivationKeyEx5 method has been called");

            // Stays null until validation succeeds, which lets the finally block tell whether
            // WriteEnd has a matching WriteStart to close.
            Brilanor.ECommerceProvider? eCommerceProvider = null;
            Brilanor.IsResult result = new();
            string email;
            
            results = string.Empty;
            
            HttpContext context = qlmContext.HttpContext;

            // The finally block closes the element and fills results, so the early returns below
            // still hand a complete document back to the caller.
            try
            {
                result.WriteStartElement("produceActivationKey");

                // The global "enabled/CreateActivationKey" switch, which falls back to the
                // application setting, turns off all key issuing when it reads 0. The caller then
                // gets error code 7.
                if (Convert.ToInt32(QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "enabled/CreateActivationKey", QlmWebService.Properties.Settings.Default.enableCreateActivationKey)) == 0)
                {
                    result.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_IssueLicenseKey_Unavailable"), 7);
                    return;
                }

                // Non-generic keys also need the "enabled/NceActivationKey" switch. It defaults to
                // true, which Convert.ToInt32 turns into 1, so the switch is on unless it is set
                // explicitly.
                if (!generic)
                {
                    if (Convert.ToInt32(QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "enabled/NceActivationKey", true)) == 0)
                    {
                        result.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_IssueNceActivationKey_Unavailable"), 7);
                        return;
                    }
                }

                LogEvent(qlmContext, "QlmLic", 1655, QlmEventType.Information, "IssueActivationKey", string.Empty, "Begin login");

                // verify that the sign in cookie or auth keu is valid
                string error = string.Empty;
                // CheckLicense writes to the same result and reports a failure text through error.
                // That text is added to the output before returning.
                if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(result, out error))
                {
                    result.WriteError(error);
                    return;
                }

                // ValidateRequest fills this with the customer email it derives from eEmail. Only
                // that value reaches the provider, never eEmail itself.
                email = string.Empty;

                // check that the request actually came from us
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;

                LogEvent(qlmContext, "QlmLic", 1660, QlmEventType.Information, "IssueActivationKey", string.Empty, "Load the specified product");

                // The "IssueActivationKey" name passed here ties the validation to this operation.
                // A token produced for a different operation name is not expected to pass.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eEmail, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "IssueActivationKey", ref email, ref errorMessage, out errorCode))
                {
                    eCommerceProvider = new Brilanor.ECommerceProvider(qlmContext, result);
                    eCommerceProvider.SetResultWriter(result);
                    eCommerceProvider.WriteStart(Brilanor.ECommerceProvider.EWriteType.CreateKey);
                    // The provider's Quantity holds the seat count, not the number of keys to
                    // issue (set after WriteStart, which resets it).
                    eCommerceProvider.Quantity = numSeats;
                    // The boolean maintenance flag is stored as 1 or 0 on the provider.
                    eCommerceProvider.MaintenancePlan = maintenance ? 1 : 0;
                    eCommerceProvider.FloatingSeats = numFloatingSeats;
                    eCommerceProvider.CustomerEmail = email;
                    // An empty orderID leaves the provider's order ID as WriteStart left it. A
                    // null orderID throws here, and the catch block below reports it as an error.
                    if (orderID.Length > 0)
                        eCommerceProvider.OrderID = orderID;
                    // orderStatus -1 is the sentinel for "not supplied"; any other value, 0
                    // included, is copied to the provider.
                    if (orderStatus != -1)
                        eCommerceProvider.OrderStatus = orderStatus;
                }
                else
                {
                    result.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // The provider is always non-null at this point, because the failed-validation
                // branch returns. numKeysToIssue is passed separately from the seat count held in
                // the provider's Quantity.
                QlmRestService.QlmLicenseServiceRest.IssueActivationKey(qlmContext, eCommerceProvider, productId, majorVersion, minorVersion, generic, multipleActivationsKey, numFloatingSeats, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, numKeysToIssue, null, comment, maintenance, maintenancePlanExpiryDate, 1, licenseModel, productProperties);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log under event 165, and the same exception
                // is also written into the result for the caller.
                LogEvent(qlmContext, "QlmLic", 165, QlmEventType.Error, "IssueActivationKey", string.Empty, ex.ToString());
                result.WriteError(ex, "IssueActivationKey");
            }
            finally
            {
                // WriteEnd is only called on a provider that was created, which means validation
                // passed.
                if (eCommerceProvider != null)
                    eCommerceProvider.WriteEnd();

                // This runs last, after the provider has written its closing data, so the root
                // element wraps everything the provider wrote.
                result.WriteFullEndElement();
                results = result.GetResult();
            }
        }

        /// <summary>
        /// Update user info
        /// </summary>
        public static void UpdateUser(QlmContext qlmContext, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            // Forwards to UpdateUserEx with an empty string for its extra trailing argument.
            // ePreviousEmail identifies the customer record and customerEmail is its new value.
            QlmRestService.QlmLicenseServiceRest.UpdateUserEx(qlmContext, ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
        }

        /// <summary>
        /// Disable the maintenance plan notification flag
        /// </summary>
        public static void DisableMaintenancePlanNotificationHttp(QlmContext qlmContext)
        {
            // Writes a plain HTTP response, not an IsResult document. On success the message goes
            // straight to the response.
            HttpContext context = qlmContext.HttpContext;
            string result = string.Empty;
            string args = string.Empty;
            
            try
            {
                LogEvent(qlmContext, "QlmLicWebService", 630, QlmEventType.Information, "DisableMaintenancePlanNotificationHttp", string.Empty, "ASP.NET DisableMaintenancePlanNotification method has been called.");

                // The request context is logged before anything is read from it, so failed calls
                // can still be traced.
                QlmRestService.QlmLicenseServiceRest.LogContextData(qlmContext);

                // get the key
                args = QlmRestService.QlmLicenseServiceRest.RequestQueryString(context.Request, "activationKey");

                // Dashes are removed before the lookup, so "ABCD-EFGH" and "ABCDEFGH" match the
                // same stored key.
                args = args.Replace("-", "");

                // The check comes after dash removal, so a key made only of dashes counts as
                // missing. In that case only a warning is logged and nothing is written to the
                // response.
                if (string.IsNullOrEmpty(args))
                {
                    LogEvent(qlmContext, "QlmLicWebService", 105, QlmEventType.Warning, "DisableMaintenancePlanNotificationHttp", string.Empty, QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_DisableMaintenancePlanNotificationHttp_MissingKey"));
                    return;
                }

                // The adapter gets the context's connection string before the update, so the
                // update runs against that context's database.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // count is the number of rows the update changed. Exactly 1 means success; 0, or
                // more than one, produces the error message.
                int count = licenseKeysTableAdapter.UpdateMaintenancePlanNotification(false, args);
                string message;
                // The key is HTML-encoded because it is echoed back into the response text.
                string displayKey = System.Net.WebUtility.HtmlEncode(args);
                if (count == 1)
                {
                    message = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_DisableMaintenancePlanNotificationHttp_Success"), displayKey);
                }
                else
                {
                    message = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_DisableMaintenancePlanNotificationHttp_Error"), displayKey);
                }

                // output response
                QlmRestService.QlmLicenseServiceRest.HttpContextWrite(context, message);
            }
            catch (Exception ex)
            {
                // On an exception, the formatted message is only logged; nothing is written to the
                // HTTP response from this path.
                result = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_QlmLicenseServiceGeneralExceptionHttp"), args, ex.ToString());
                LogEvent(qlmContext, "QlmLicWebService", 225, QlmEventType.Error, "DisableMaintenancePlanNotificationHttp", string.Empty, result + ex.ToString());
            }
            finally
            {
                // The exit event 635 is logged on every path, including the early return for a
                // missing key.
                LogEvent(qlmContext, "QlmLicWebService", 635, QlmEventType.Information, "DisableMaintenancePlanNotificationHttp", string.Empty, "ASP.NET DisableMaintenancePlanNotification method is exiting.");
            }
        }

        /// <summary>
        /// Validate license
        /// </summary>
        public static void ValidateLicenseKey(QlmContext qlmContext, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, out string response)
        {
            // Uses -1 for the product ID and both version numbers, turns on OAEP and signing, and
            // uses no specific computer type.
            ValidateLicenseKeyEx(qlmContext, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, -1, -1, -1, true, true, EComputerType.None, out response);
        }

        public static void ValidateLicenseKeyEx(QlmContext qlmContext, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, EComputerType computerType, out string response)
        {
            // activateIfNeeded defaults to true on this path.
            ValidateLicenseKeyEx2(qlmContext, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign, true, computerType, out response);
        }

        /// <summary>
        /// There is no catch block, so an exception from ValidateLicenseKey2 reaches the caller,
        /// although response is still set in the finally block first.
        /// </summary>
        public static void ValidateLicenseKeyEx2(QlmContext qlmContext, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, bool activateIfNeeded, EComputerType computerType, out string response)
        {
            HttpContext context = qlmContext.HttpContext;
            Brilanor.IsResult result = new();
            
            response = string.Empty;
            
            try
            {
                // "ZenvoTor" is the root element name the client-side parser reads, the same one
                // used by RenewSubscription.
                result.WriteStartElement("ZenvoTor");

                // result is passed by ref, so ValidateLicenseKey2 may replace the instance.
                // GetResult below reads whatever result refers to after the call. The BOM setting
                // comes from the application settings.
                QlmRestService.QlmLicenseServiceRest.ValidateLicenseKey2(qlmContext, ref result, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, oaep, sign, productID, majorVersion, minorVersion, activateIfNeeded, QlmWebService.Properties.Settings.Default.writeBOM, computerType);
            }
            finally
            {
                // The root element is only closed here when sign is false. With signing on, the
                // document is left as ValidateLicenseKey2 left it.
                if (!sign)
                    result.WriteFullEndElement();

                response = result.GetResult();
            }
        }

        /// <summary>
        /// Signs the props XML with the product's MobilePrivateKey and returns true only when a
        /// non-empty signed string comes back. On every failure signedXml stays empty.
        /// </summary>
        private static bool TrySignLicenseXml(QlmContext qlmContext, QlmProduct product, string props, bool writeBOM, out string signedXml)
        {
            bool result = false;
            
            signedXml = string.Empty;

            LogEvent(qlmContext, "QlmLicWebService", 5115, QlmEventType.Information, "ValidateLicenseHttp", string.Empty, "SignActivationProperties() method has been called");
            
            // Missing product data, a missing private key, or empty props all return false at
            // once, without trying to sign.
            if ((product == null) || string.IsNullOrEmpty(product.MobilePrivateKey) || string.IsNullOrEmpty(props))
            {
                LogEvent(qlmContext, "QlmLicWebService", 5120, QlmEventType.Warning, "ValidateLicenseHttp", string.Empty, "No product found in database or signing is disabled");
                return false;
            }

            try
            {
                // The RSA key size is read from the private key itself, so keys of different sizes
                // need no separate setting.
                int bitStrength = IsRSACrypt.GetBitStrengthFromPrivateKey(product.MobilePrivateKey);
                
                IsRSACrypt rsaCrypt = new IsRSACrypt(string.Empty, bitStrength);
                rsaCrypt.PrivateKey = product.MobilePrivateKey;

                LogEvent(qlmContext, "QlmLicWebService", 5125, QlmEventType.Verbose, "ValidateLicenseHttp", string.Empty, "SignActivationProperties();\r\nThe private key has been loaded");

                // The signature algorithm comes from the "app/SignatureAlgorithm" server property,
                // converted to an integer and cast to the enum.
                IsRSACrypt.ESignatureAlgorithm signatureAlgorithm = (IsRSACrypt.ESignatureAlgorithm)Convert.ToInt32(QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "app/SignatureAlgorithm", "SHA256", 1));

                // sign using private key
                signedXml = rsaCrypt.SignXml(props, writeBOM, signatureAlgorithm);
                // An empty signed string counts as a failure even though no exception was thrown.
                result = !string.IsNullOrEmpty(signedXml);

                // The full signed XML is logged at Verbose level.
                LogEvent(qlmContext, "QlmLicWebService", 5130, QlmEventType.Verbose, "ValidateLicenseHttp", string.Empty, signedXml);
            }
            catch (Exception ex)
            {
                // Exceptions are logged along with their type name and are not rethrown, so the
                // caller only sees false.
                LogEvent(qlmContext, "QlmLicWebService", 5135, QlmEventType.Error, "ValidateLicenseHttp", string.Empty, ex.ToString() + ex.GetType().ToString());
            }
            finally
            {
                // The exit event 5140 is logged on every path after the input check, whether
                // signing succeeded or failed.
                LogEvent(qlmContext, "QlmLicWebService", 5140, QlmEventType.Information, "ValidateLicenseHttp", string.Empty, "SignActivationProperties() method is exiting");
            }

            return result;
        }

        public static void ValidateLicense(QlmContext qlmContext)
        {
            // The REST method reads its inputs from the request in qlmContext and produces the
            // response itself.
            QlmRestService.QlmLicenseServiceRest.ValidateLicenseHttp(qlmContext);
        }

        /// <summary>
        /// Renews the subscription of an existing key. The steps run in this order: license check,
        /// request validation, key normalisation, then renewal. Failures and exceptions are all
        /// reported inside the same "ZenvoTor" document.
        /// </summary>
        public static void RenewSubscription(QlmContext qlmContext, string eActivationKey, DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion, out string response)
        {
            string args = string.Empty;
            Brilanor.IsResult result = new();
            
            response = string.Empty;

            try
            {
                LogEvent(qlmContext, "QlmLicWebService", 5060, QlmEventType.Information, "RenewSubscription", string.Empty, "RenewSubscription method is called");
                
                result.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // verify that the sign in cookie or auth keu is valid
                string error = string.Empty;
                // CheckLicense runs before the request is validated, so a failed license check
                // returns without ever looking at eActivationKey.
                if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(result, out error))
                {
                    result.WriteError(error);
                    return;
                }

                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;
                
                // check that the request actually came from us
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "RenewSubscription", ref args, ref errorMessage, out errorCode))
                {
                    result.WriteError(errorMessage, (int)errorCode);
                    return;
                }
                
                // Dashes are removed before normalisation, so keys typed with or without
                // separators lead to the same lookup.
                args = args.Replace("-", "");
                args = KeyNormalizer.Normalize(args);

                string renewMessage = string.Empty;
                
                // renewMessage carries text both ways: it is written as the result on success and
                // as the error text on failure.
                if (QlmRestService.QlmLicenseServiceRest.RenewLicenseSubscription(qlmContext, args, expDate, quantity, floating, productProperties, qlmVersion, ref renewMessage))
                {
                    result.WriteResult(renewMessage);
                }
                else
                {
                    // A failed renewal is reported with error code 200, which keeps it apart from
                    // the 3000 used for exceptions.
                    result.WriteError(renewMessage, 200);
                }
            }
            catch (Exception ex)
            {
                // If the exception happens before validation, args is still empty in this message.
                string message = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ResourceID_QlmLicenseServiceGeneralException"), args, ex.ToString());
                
                LogEvent(qlmContext, "QlmLicWebService", 1385, QlmEventType.Error, "RenewSubscription", string.Empty, message);
                
                // The same formatted message is logged and returned to the caller with code 3000.
                result.WriteError(message, 3000);
            }
            finally
            {
                // Closing in finally means the early returns after a failed license check or
                // validation still return a well-formed "ZenvoTor" document.
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }
    }
}
