/*
 * Runs the follow-up hooks of the license REST service and the license checks they depend on.
 * Customer and license events are each turned into a payload and posted to a webhook URL read from
 * server properties, but only when webhooks are enabled and a URL is set for that event name.
 * After the customer webhook, the customer's transient data may create a contact with the TorbeRel
 * provider. That first requires the provider's own license to pass ValidateProviderLicense, which
 * identifies this server through GetServerComputerID and stores a new computer key when validation
 * returns a different one. Smaller helpers build the service base URL, a QlmLicense from settings,
 * a ping response and masked keys for logs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;
using System.Xml.Serialization;
using System.IO;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

using QLM.Internal;
using QlmLicenseLib;
using Brilanor;
using CalneLio;

using Asp.Versioning;

using Asp.Versioning.Conventions;

namespace QlmRestService
{   
    /// <summary>
    /// Implementation of the API layer. 
    /// </summary>
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Handles a customer event in two stages: the optional webhook, then the transient-data
        /// step that may create a contact with an external provider. Webhook results are not
        /// reported here. Only an error message from UpdateCustomerTransientData reaches result,
        /// and only when result is not null.
        /// </summary>
        private static void PostCustomerOperationHooks(QlmServerHelper.QlmContext qlmContext, IQlmCustomerInfo customerInfo,  ECustomerEvent customerEvent, string webhookEventName, IsResult result)
        {
            // Webhooks stay on unless the webHooksEnabled server property turns them off, because
            // the default passed is true.
            if (GetServerProperty(qlmContext, "webHooksEnabled", true))
            {
                // webhookEventName is the name of a server property that holds the URL for this
                // event. An unset property yields an empty string, which skips the call below.
                string webhookUrl = GetServerProperty(qlmContext, webhookEventName, "");

                if (!String.IsNullOrEmpty(webhookUrl))
                {
                    InvokeCustomerWebhook(qlmContext, webhookUrl, customerEvent, customerInfo);
                }
            }
            // This block must run before UpdateCustomerTransientData: it overwrites any
            // TransientData the caller set, so the later step sees Provider "TorbeRel" and creates
            // the contact.
            bool createTorbeRelCustomer = GetServerProperty(qlmContext, "torberel", "createQlmCustomerInTorberel", false);
            if (createTorbeRelCustomer)
            {
                // A fresh transient-data object carries only the provider name, so any other
                // fields the caller had serialized are dropped.
                QlmServerUtils.QlmCustomerTransientData transientData = new QlmServerUtils.QlmCustomerTransientData();
                transientData.Provider = "TorbeRel";
                customerInfo.TransientData = transientData.Serialize();
            }

            // Runs whether or not webhooks are enabled. With no transient data it only logs a
            // verbose event and leaves errorMessage empty.
            UpdateCustomerTransientData(qlmContext, customerInfo, out string errorMessage);
            if (!String.IsNullOrEmpty(errorMessage) && result != null)
            {
                // Code 1902 marks a failure in the transient-data step; the webhook above has no
                // part in it.
                result.WriteError(errorMessage, 1902);
            }
        }

        /// <summary>
        /// Post license events.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="licenseEvent">The license event</param>
        /// <param name="webhookEventName">The webhook event name</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="subscriptionDuration">The subscription duration</param>
        /// <param name="subscriptionExpiryDate">The subscription expiry date</param>
        /// <param name="maintenanceRenewalDate">The maintenance renewal date</param>
        /// <param name="features">The features</param>
        /// <param name="licenseModel">The license model</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <param name="orderID">The order ID</param>
        /// <param name="productID">The product ID</param>
        /// <param name="subscriptionID">The subscription ID</param>
        /// <param name="affiliateID">The affiliate ID</param>
        /// <param name="numLicenses">The num licenses</param>
        /// <param name="floatingSeats">The floating seats</param>
        /// <param name="userData">The user data</param>
        /// <param name="productName">The product name</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="availableLicenses">The available licenses</param>
        /// <param name="activationCount">The activation count</param>
        /// <param name="productProperties">The product properties</param>
        /// <param name="fullname">The fullname</param>
        /// <param name="email">The email</param>
        /// <param name="company">The company</param>
        /// <param name="orderDate">The order Date</param>
        /// <param name="result">The result</param>
        internal static void PostLicenseOperationHooks(QlmServerHelper.QlmContext qlmContext, ELicenseEvent licenseEvent, string webhookEventName, string activationKey, int subscriptionDuration, DateTime subscriptionExpiryDate, DateTime? maintenanceRenewalDate, string features, ELicenseModel licenseModel, int majorVersion, int minorVersion, string orderID, int productID, string subscriptionID, string affiliateID, int numLicenses, int floatingSeats, string userData, string productName, string computerID, string computerKey, string computerName, int availableLicenses, int activationCount, string productProperties, string fullname, string email, string company, DateTime orderDate, IsResult result)
        {
            // Gated by a server property whose name comes from the string table. When the property
            // is absent, the default is enabled.
            if (GetServerProperty(qlmContext, StringTable.GetResourceString(124366), true))
            {
                string webhookUrl = GetServerProperty(qlmContext, webhookEventName, "");

                if (!String.IsNullOrEmpty(webhookUrl))
                {
                    // The payload is built from the individual arguments rather than from a stored
                    // row. The order date is not among the values passed here, so it is set on the
                    // next line.
                    ILicenseInfo licenseInfo = InitLicenseInfo(qlmContext, licenseEvent, activationKey, subscriptionDuration, subscriptionExpiryDate, maintenanceRenewalDate, features, licenseModel, majorVersion, minorVersion, orderID, productID, subscriptionID, affiliateID, numLicenses, floatingSeats, userData, productName, computerID, computerKey, computerName, availableLicenses, activationCount, productProperties, fullname, email, company);
                    licenseInfo.OrderDate = orderDate;
                    InvokeLicenseWebhook(qlmContext, webhookUrl, licenseEvent, licenseInfo);
                }
            }
        }

        /// <summary>
        /// Posts the license event.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="licenseEvent">The license event</param>
        /// <param name="webhookEventName">The webhook event name</param>
        /// <param name="drow">The drow</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <param name="userData">The user data</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="fullname">The fullname</param>
        /// <param name="email">The email</param>
        /// <param name="company">The company</param>
        /// <param name="result">The result</param>
        internal static void PostLicenseRowHooks(QlmServerHelper.QlmContext qlmContext, ELicenseEvent licenseEvent, string webhookEventName, DataRow drow, int majorVersion, int minorVersion, string userData, string computerID, string computerKey, string computerName, string fullname, string email, string company, IsResult result)
        {
            // Same gating as PostLicenseOperationHooks, with its own string-table property name
            // and a default of enabled.
            if (GetServerProperty(qlmContext, StringTable.GetResourceString(124333), true))
            {
                string webhookUrl = GetServerProperty(qlmContext, webhookEventName, "");

                if (!String.IsNullOrEmpty(webhookUrl))
                {
                    // Starts from the stored license row and then overlays the caller's values.
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    licenseInfo.Initialize(drow);
                    // The version and computer fields always replace the row values, even when the
                    // caller passes null or empty strings.
                    licenseInfo.MajorVersion = majorVersion;
                    licenseInfo.MinorVersion = minorVersion;
                    // User data, full name, email and company replace row values only when
                    // non-empty. For example, an empty email argument leaves the row's email in
                    // the payload.
                    if (!String.IsNullOrEmpty(userData))
                    {
                        licenseInfo.UserData = userData;
                    }
                    licenseInfo.ComputerID = computerID;
                    licenseInfo.ComputerKey = computerKey;
                    licenseInfo.ComputerName = computerName;
                    if (!String.IsNullOrEmpty(fullname))
                    {
                        licenseInfo.FullName = fullname;
                    }
                    if (!String.IsNullOrEmpty(email))
                    {
                        licenseInfo.Email = email;
                    }
                    if (!String.IsNullOrEmpty(company))
                    {
                        licenseInfo.Company = company;
                    }
                    InvokeLicenseWebhook(qlmContext, webhookUrl, licenseEvent, licenseInfo);
                }
            }
        }

        /// <summary>
        /// Posts the license event.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="licenseEvent">The license event</param>
        /// <param name="webhookEventName">The webhook event name</param>
        /// <param name="drow">The drow</param>
        /// <param name="result">The result</param>
        internal static void PostLicenseRowEventHooks(QlmServerHelper.QlmContext qlmContext, ELicenseEvent licenseEvent, string webhookEventName, DataRow drow, IsResult result)
        {
            if (GetServerProperty(qlmContext, StringTable.GetResourceString(123963), true))
            {
                string webhookUrl = GetServerProperty(qlmContext, webhookEventName, "");

                if (!String.IsNullOrEmpty(webhookUrl))
                {
                    // Sends the license row exactly as stored, with no caller overrides.
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    licenseInfo.Initialize(drow);

                    InvokeLicenseWebhook(qlmContext, webhookUrl, licenseEvent, licenseInfo);
                }
            }
        }

        /// <summary>
        /// Gets the server computer identifier.
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="lv">The lv</param>
        /// <returns>The server computer id is returned.</returns>
        public static string GetServerComputerID(HttpContext context, LicenseCheck lv)
        {
            // Only when the azureService setting is on is the identifier derived from the request
            // URL below; otherwise the license server name is used.
            if (!QlmWebService.Properties.Settings.Default.azureService)
            {
                return QlmServerHelper.QlmHardwareServer.GetLicenseServerName(context);
            }

            // With no request to read, the machine name is the fallback.
            if (context is null || context.Request is null)
            {
                return Environment.MachineName;
            }

            string text = QlmServerHelper.QlmContext.HttpContextGetAbsoluteUri(context);
            // Lowercasing gives the same identifier whatever casing a client used in the URL.
            text = text.ToLower();
            try
            {
                Uri uri = new Uri(text);
                string text2 = uri.AbsolutePath;
                int num = text2.LastIndexOf('/');
                if (num > 0)
                {
                    text2 = text2.Substring(0, num);
                }

                var urib = new UriBuilder(uri);
                urib.Path = text2;
                urib.Query = string.Empty;
                return urib.Uri.ToString().TrimEnd('/').ToLower();
            }
            catch
            {
                // If the URL cannot be parsed, the whole lowercased URL serves as the identifier.
                return text;
            }
        }

        /// <summary>
        /// Reads provider instructions from the customer's serialized transient data and, for the
        /// TorbeRel provider, adds the customer as a contact there. errorMessage is filled only
        /// when adding the contact fails or an exception is thrown. Every other outcome, including
        /// a provider license that fails to validate, is only logged.
        /// </summary>
        private static void UpdateCustomerTransientData(QlmServerHelper.QlmContext qlmContext, IQlmCustomerInfo customerInfo, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (customerInfo != null && !string.IsNullOrEmpty(customerInfo.TransientData))
                {
                    string text = customerInfo.TransientData;
                    QlmServerUtils.QlmCustomerTransientData qlmCustomerTransientData = QlmServerUtils.QlmCustomerTransientData.Deserialize(text);
                    // The raw transient data is logged before it is interpreted, so it is on
                    // record even when deserialization returns null.
                    LogEvent(qlmContext, "QlmRestApi", 9770, QlmEventType.Information, nameof(UpdateCustomerTransientData), string.Empty, text);
                    if (qlmCustomerTransientData != null)
                    {
                        // Only "TorbeRel" is handled. Any other provider is logged as unsupported
                        // and produces no errorMessage.
                        if (qlmCustomerTransientData.Provider == "TorbeRel")
                        {
                            QlmServerUtils.QlmProviderCreator providerCreator = new QlmServerUtils.QlmProviderCreator();
                            // The provider settings, including its API key, come from the provider
                            // creator. The API version is set on the provider before it is used.
                            ECommerceProvider context = providerCreator.GetECommerceProvider(qlmContext, null, "TorbeRel", true);
                            context.HttpApiVersion = GetHttpApiVersion(qlmContext);
                            LicenseCheck lv = new LicenseCheck(false, false, false);
                            string text2;
                            // The provider's own license must validate first. On failure the step
                            // ends here and errorMessage is still empty.
                            if (!ValidateProviderLicense(qlmContext, context, qlmCustomerTransientData.Provider, out text2))
                            {
                                LogEvent(qlmContext, "QlmRestApi", 9771, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, text2);
                                return;
                            }

                            if (!string.IsNullOrEmpty(context.ProviderApiKey))
                            {
                                QlmTorbeRel.QlmTorbeRel qlmTorbeRel = new QlmTorbeRel.QlmTorbeRel(context.ProviderApiKey);

                                QlmTorbeRel.QlmTorbeRelContactData cdata = new QlmTorbeRel.QlmTorbeRelContactData();
                                // Lead status and lifecycle stage come from torberel server
                                // properties and are empty strings when unset.
                                cdata.leadStatus = GetServerProperty(qlmContext, "torberel", "defaultLeadStatus", "");
                                cdata.lifecycleState = GetServerProperty(qlmContext, "torberel", "defaultLifecycleStage", "");

                                // AddUser writes its error straight into the out parameter, so the
                                // caller receives it and reports code 1902.
                                if (!qlmTorbeRel.AddUser(customerInfo, cdata, out errorMessage))
                                {
                                    LogEvent(qlmContext, "QlmRestApi", 9775, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, errorMessage);
                                }
                            }
                            else
                            {
                                LogEvent(qlmContext, "QlmRestApi", 9776, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, "The API key was not set.");
                            }
                        }
                        else
                        {
                            LogEvent(qlmContext, "QlmRestApi", 9772, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, "The provider is not supported: " + qlmCustomerTransientData.Provider);
                        }
                    }
                    else
                    {
                        LogEvent(qlmContext, "QlmRestApi", 9777, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, "The transient data could not be deserialized.");
                    }
                }
                else
                {
                    LogEvent(qlmContext, "QlmRestApi", 9780, QlmEventType.Verbose, nameof(UpdateCustomerTransientData), string.Empty, "No transient data.");
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(qlmContext, "QlmRestApi", 9773, QlmEventType.Error, nameof(UpdateCustomerTransientData), string.Empty, ex.Message);
            }
        }

        private static string GetServiceBaseUrl(QlmServerHelper.QlmContext qlmContext)
        {
            if (qlmContext is null || qlmContext.HttpContext is null)
            {
                return string.Empty;
            }
            string str = string.Empty;
            try
            {
                // If the constructor throws, the empty string is returned. A later failure returns
                // whatever was built so far.
                Uri uri = new Uri(HttpContextGetUrl(qlmContext));
                str = uri.GetLeftPart(UriPartial.Path);
                if (str.EndsWith(StringTable.GetResourceString(126954), StringComparison.OrdinalIgnoreCase))
                {
                    return str;
                }

                int num = str.LastIndexOf('/');
                if (num != -1)
                {
                    str = str.Substring(0, num);
                }
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// Gets the QLM license.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <returns>A QlmLicense.</returns>
        public static QlmLicense GetQlmLicense(QlmServerHelper.QlmContext qlmContext)
        {
            // Each call builds a new license object from the request URL and the encryption keys
            // in the application settings; nothing is cached.
            QlmLicense qlmLicense = new QlmLicense();
            qlmLicense.DefaultWebServiceUrl = GetServiceBaseUrl(qlmContext);
            qlmLicense.AdminEncryptionKey = QlmWebService.Properties.Settings.Default.adminEncryptionKey;
            qlmLicense.CommunicationEncryptionKey = QlmWebService.Properties.Settings.Default.communicationEncryptionKey;
            return qlmLicense;
        }

        /// <summary>
        /// Pings the HTTP.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <returns>A string.</returns>
        public static string PingHttp(QlmServerHelper.QlmContext qlmContext)
        {
            var context = qlmContext.HttpContext;
            string response = String.Empty;
            try
            {
                // Exceptions from Ping are swallowed. The finally block still writes response, so
                // the client gets a body even when Ping throws.
                Ping(qlmContext, out response);
            }
            catch
            {
            }
            finally
            {
                HttpContextWrite(context, response);
            }
            return response;
        }

        /// <summary>
        /// Renews the subscription HTTP.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="writeResponse">The write response</param>
        /// <param name="message">The message</param>
        /// <returns>A bool.</returns>
        public static bool RenewSubscriptionHttp(QlmServerHelper.QlmContext qlmContext, bool writeResponse, out string message)
        {
            // Convenience overload that passes no e-commerce provider.
            return RenewSubscriptionHttp(qlmContext, null, writeResponse, out message);
        }

        /// <summary>
        /// Renews the subscription HTTP.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="ep">The e-commerce provider</param>
        /// <param name="writeResponse">The write response</param>
        /// <param name="message">The message</param>
        /// <returns>A bool.</returns>
        public static bool RenewSubscriptionHttp(QlmServerHelper.QlmContext qlmContext, ECommerceProvider ep, bool writeResponse, out string message)
        {
            // Passes null for the extra argument of the fuller overload.
            return RenewSubscriptionHttp(qlmContext, ep, null, writeResponse, out message);
        }

        /// <summary>
        /// Validateds the qlm extension license in HTTP method.
        /// </summary>
        /// <param name="qlmContext">The qlm context</param>
        /// <param name="ep">The e-commerce provider</param>
        /// <param name="context">The context</param>
        /// <param name="vendor">The vendor</param>
        /// <param name="msg">The msg</param>
        /// <returns>A bool.</returns>
        public static bool ValidateQlmExtensionLicenseInHttpMethod(QlmServerHelper.QlmContext qlmContext, ECommerceProvider ep, HttpContext context, string vendor, out string msg)
        {
            msg = string.Empty;
            // The demo-server setting, an already valid provider license or test-suite mode each
            // return true without any further check.
            if (QlmWebService.Properties.Settings.Default.demoLicenseServer || ep.LicenseValid || QlmWebService.Properties.Settings.Default.testSuiteMode)
            {
                return true;
            }

            try
            {
                DbInfoDs.DbInfoRow dbInfo = GetDbInfo(qlmContext);
                if (dbInfo != null && !dbInfo.IsDbVersionHistoryNull() && !string.IsNullOrEmpty(dbInfo.DbVersionHistory))
                {
                    string str = dbInfo.DbVersionHistory;
                    List<Version> history = str.Split(';').Where(v => v.Contains('.')).Select(v => new Version(v)).ToList();
                    history.Sort();
                    if (history[0] < new Version("18.0.0.0"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
                // A parse failure is logged here, and the full provider validation below still
                // runs.
                LogEvent(qlmContext, "QlmRestApi", 11075, QlmEventType.Error, nameof(ValidateQlmExtensionLicenseInHttpMethod), string.Empty, e1.Message);
            }

            return ValidateProviderLicense(qlmContext, ep, vendor, out msg);
        }

        /// <summary>
        /// Validates the provider's license against this server's identifier from
        /// GetServerComputerID. On failure it writes an error through the provider and logs it with
        /// the keys masked; on success it may store a new computer key. Returns false when
        /// validation fails or throws. It stays true if validation passed but storing the new key
        /// threw.
        /// </summary>
        private static bool ValidateProviderLicense(QlmServerHelper.QlmContext qlmContext, ECommerceProvider ep, string vendor, out string msg)
        {
            msg = string.Empty;
            bool flag = false;

            try
            {
                LicenseCheck lc = new LicenseCheck(false, false, false);
                QlmLicenseLib.ILicenseInfo licenseInfo = null;
                string text = GetServerComputerID(QlmServerHelper.QlmContext.GetCurrentContext(qlmContext), lc);
                flag = ep.ValidateLicense(text, out licenseInfo, out QlmLicense qlmLicense);
                if (!flag)
                {
                    // Prefers the message returned by validation. Without license info, it falls
                    // back to a string-table message formatted with the vendor name.
                    msg = (licenseInfo != null) ? licenseInfo.ErrorMessage : MessageFormatter.FormatSingle(GetResource(StringTable.GetResourceString(126889)), vendor);
                    string invokerParameters = ep.ConstructErrorResponse(StringTable.GetResourceString(71604), StringTable.GetResourceString(71604), msg);
                    ep.WriteError(msg, 200);

                    string text2 = StringTable.GetResourceString(126028);
                    // Both keys pass through MaskLicenseKey, so only their last four characters
                    // reach the log.
                    object[] args = new object[]
                    {
                        vendor,
                        MaskLicenseKey(ep.QlmActivationKey),
                        MaskLicenseKey(ep.QlmComputerKey),
                        text,
                        msg
                    };
                    string text3 = string.Format(text2, args);
                    LogEvent(qlmContext, StringTable.GetResourceString(126388), 11070, QlmEventType.Error, StringTable.GetResourceString(126343), string.Empty, text3);
                }
                else if (licenseInfo != null && !String.IsNullOrEmpty(licenseInfo.ComputerKey) && !QlmLicense.AreLicenseKeysEqual(ep.QlmComputerKey, licenseInfo.ComputerKey))
                {
                    QlmServerUtils.QlmProvidersMgr qlmProvidersMgr = new QlmServerUtils.QlmProvidersMgr(GetConnectionString());
                    CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter commerceProvidersTableAdapter = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    commerceProvidersTableAdapter.Connection.ConnectionString = GetConnectionString();
                    // Saves the new activation and computer keys for this vendor, then updates the
                    // in-memory provider so later uses of ep see the new key.
                    commerceProvidersTableAdapter.UpdateQlmLicenseKeys(licenseInfo.ActivationKey, licenseInfo.ComputerKey, vendor);
                    ep.QlmComputerKey = licenseInfo.ComputerKey;
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(126388), 11076, QlmEventType.Error, StringTable.GetResourceString(126343), string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            return flag;
        }

        /// <summary>
        /// Hides all but the last four characters, so ABCDEFGH becomes ****EFGH. Keys of four
        /// characters or fewer are fully masked, so ABC becomes ***. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string MaskLicenseKey(string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                return key;
            }
            if (key.Length <= 4)
            {
                return new string('*', key.Length);
            }
            return new string('*', key.Length - 4) + key.Substring(key.Length - 4);
        }
    }
}
