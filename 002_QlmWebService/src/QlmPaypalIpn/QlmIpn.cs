/*
 * Handles one PayPal Instant Payment Notification per ProcessTransaction call. It reads the posted
 * form, turns each purchased item into a QLM argument string and posts the body back to PayPal
 * prefixed with cmd=_notify-validate. It acts on the order only when the reply is VERIFIED and, if
 * a vendor email is configured, the receiver or business matches it. For completed payments and
 * subscription events each item goes through ProcessItem, which creates, renews or revokes
 * activation keys through QlmLicenseLib; refunds can revoke the keys of the parent transaction,
 * and customers are mailed from DB templates whose %ItemTemplate% block repeats per item.
 * SetConfiguration must run before any instance is used, because the connection string and
 * encryption keys are static; each instance keeps the current HttpContext, property manager and
 * log level, while a static lock serializes item processing and the process-wide TLS setting is
 * widened around license-server and SMTP calls, then reset.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Security.Cryptography;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Globalization;
using System.Xml;
using System.Data;

using System.Text;
using System.Collections;
using System.Collections.Generic;


namespace QlmPaypalIpn
{
    /// <summary>
    /// this class creates a QLM activation key for a Paypal transaction
    /// </summary>
    public class QlmIpn
    {
        #region enums
        /// <summary>
        /// Each value is a distinct bit so a log level can combine several; logApplicationEvent
        /// writes an event only when its bit is set in logginLevel. For example, the default level
        /// 3 (Error|Warning) drops Information (4) and Verbose (8).
        /// </summary>
        public enum EventType : int
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8
        };
        #endregion
        //
        #region constants
        private const string CompName = "QlmPaypalIpn";
        #endregion
        //
        #region private data

        private string paypalUrl;
        /// <summary>
        /// Base URL of the license server. InitializeSettings replaces the constructor value with
        /// the paypal/qlmWebServiceUrl property, and CreateLicenseLibLicense, GetDataSetEx and
        /// UpdateLicenseInfo use it directly.
        /// </summary>
        private string qlmWebUrl;
        private string companyName;
        /// <summary>
        /// When not blank, ValidateMerchantIdentity rejects verified notifications whose
        /// receiver_email and business both differ from it. It is also quoted in the failure mails
        /// sent to the payer.
        /// </summary>
        private string vendorCompanyEmail;
        /// <summary>
        /// Sent to the license server as is_qlmversion at the front of the query string built in
        /// SendToQlmWebService.
        /// </summary>
        private string qlmVersion;
        /// <summary>
        /// Marker that opens and closes the per-item block of an email template. ParseTemplate
        /// leaves one copy in the body as a placeholder, and ParseAndReplaceEmail later replaces it
        /// with the expanded items.
        /// </summary>
        private const string itemTemplate = "%ItemTemplate%";
        /// <summary>
        /// Bitmask of EventType values. It starts at Error|Warning (3) and is replaced by
        /// paypal/paypalLoggingLevel in InitializeSettings, so events logged before that call,
        /// including those from the constructor, are filtered with 3. A value of 15 logs every
        /// type.
        /// </summary>
        private int logginLevel = (int)(EventType.Error | EventType.Warning);
        public static bool refreshServerProperties = true;
        /// <summary>
        /// Static, so ProcessItem calls are serialized across every QlmIpn instance in the process,
        /// not only within one notification.
        /// </summary>
        static private object provLock = new object();
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        /// <summary>
        /// Server property manager, created on the first InitContext call of this instance. Every
        /// setting lookup goes through it, so ProcessTransaction must call InitContext before any
        /// method that reads settings.
        /// </summary>
        private QlmServerUtils.QlmServerPropertyMgr pmgr = null;
        /// <summary>
        /// Static keys filled by SetConfiguration. Every QlmLicense from CreateLicenseLibLicense
        /// carries both, and commEncKey is also passed to the property manager and the
        /// email-template manager.
        /// </summary>
        private static string commEncKey = string.Empty;
        private static string adminEncKey = string.Empty;
        /// <summary>
        /// Static connection string from SetConfiguration, passed to each QlmContext created in
        /// InitContext; the DB adapters use it through that context.
        /// </summary>
        private static string connectionString;
        /// <summary>
        /// Chooses the key separator in the response parsers (lineBreakHtml or a newline) and the
        /// format of the failure mails. ApplyEmailTemplate starts from this value, but LoadTemplate
        /// decides the final format of customer mail.
        /// </summary>
        private bool sendHtmlEmail = true;
        private string lineBreakHtml;
        private string lineBreakPlain;
        /// <summary>
        /// Name of a form field, taken from the resource table, whose value GetProductArgument
        /// tries first as an item argument. When empty, that lookup is skipped.
        /// </summary>
        private string productNameField;
        /// <summary>
        /// Argument string from the resource table, used for a single-item order when the request
        /// yields no argument. Newlines are removed before use.
        /// </summary>
        private string defaultProductArgument;
        private bool mergeCustomerOrders = false;
        /// <summary>
        /// Field names whose %name% placeholders ReplaceItemVariables fills for each item.
        /// ReplacePaypalVariables also falls back to this list when paypal/paypalFields is empty.
        /// </summary>
        private StringCollection paypalVariables;

        private static IConfiguration configuration = null;
        /// <summary>
        /// Set at the start of ProcessTransaction. Methods without a context parameter (the license
        /// lookups and updates) use it to toggle TLS.
        /// </summary>
        private HttpContext currentContext;

        // ASP.NET Core: Replace the old static 'current' with an instance field
        private QlmServerHelper.QlmContext qlmServerHelperContext;

        private static bool logConfigFromServerProperties = false;

        /// <summary>
        /// Must be called before instances handle requests. It fills the static configuration, the
        /// connection string and both encryption keys, which every instance shares; a later call
        /// replaces them for all instances.
        /// </summary>
        public static void SetConfiguration(IConfiguration _configuration, string _connectionString)
        {
            configuration = _configuration;
            connectionString = _connectionString;
            commEncKey = configuration["AppSettings:CommunicationEncryptionKey"];
            adminEncKey = configuration["AppSettings:AdminEncryptionKey"];
        }

        // Helper property to access HttpContext from ASP.NET Core
        private HttpContext CurrentHttpContext
        {
            get { return currentContext; }
        }
        #endregion
        //
        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public QlmIpn()
        {
            // Defaults only: InitializeSettings overwrites the URLs, company name, vendor email
            // and version from server properties on each ProcessTransaction call.
            paypalUrl = "https://ipnpb.paypal.com/cgi-bin/webscr";
            qlmWebUrl = "https://licensing.example/qlmdemo/QlmLicenseServer/api/v1";
            companyName = "";
            vendorCompanyEmail = "";
            qlmVersion = "6.0.00";
            lineBreakHtml = "<br/>";
            lineBreakPlain = "\n";
            // Both values come from the resource table. An empty productNameField disables the
            // first lookup in GetProductArgument, and an empty defaultProductArgument disables the
            // single-item fallback.
            productNameField = StringTable.GetResourceString(151441);
            defaultProductArgument = StringTable.GetResourceString(151430);

            // The 25 names are four option fields, quantity, and quantity1 through quantity20.
            // ReplaceItemVariables also tries each name with the item index appended.
            StringCollection myStringCollection = new StringCollection();
            myStringCollection.Add("option_name1");
            myStringCollection.Add("option_name2");
            myStringCollection.Add("option_selection1");
            myStringCollection.Add("option_selection2");
            myStringCollection.Add("quantity");
            myStringCollection.Add("quantity1");
            myStringCollection.Add("quantity2");
            myStringCollection.Add("quantity3");
            myStringCollection.Add("quantity4");
            myStringCollection.Add("quantity5");
            myStringCollection.Add("quantity6");
            myStringCollection.Add("quantity7");
            myStringCollection.Add("quantity8");
            myStringCollection.Add("quantity9");
            myStringCollection.Add("quantity10");
            myStringCollection.Add("quantity11");
            myStringCollection.Add("quantity12");
            myStringCollection.Add("quantity13");
            myStringCollection.Add("quantity14");
            myStringCollection.Add("quantity15");
            myStringCollection.Add("quantity16");
            myStringCollection.Add("quantity17");
            myStringCollection.Add("quantity18");
            myStringCollection.Add("quantity19");
            myStringCollection.Add("quantity20");
            paypalVariables = myStringCollection;

            // At construction there is no context or QlmContext yet. The method's Information
            // event is dropped by the default level 3, so only the TLS setting takes effect.
            EnablePaypalSecurityProtocol(CurrentHttpContext);
        }

        // ASP.NET Core: Non-static method to initialize qlmServerHelperContext with HttpContext
        private void InitContext(HttpContext context)
        {
            // Initialize the context for the current instance
            qlmServerHelperContext = new QlmServerHelper.QlmContext(connectionString, context);

            // pmgr is created only once per instance, with the QlmContext of the first call. Later
            // calls replace qlmServerHelperContext but keep that manager.
            if (pmgr == null)
            {
                pmgr = new QlmServerUtils.QlmServerPropertyMgr(qlmServerHelperContext, commEncKey);
            }
        }

        #endregion
        //
        #region public/protected methods

        /// <summary>
        /// Validates the license of the license server.
        /// </summary>
        /// <returns>true if the license is valid</returns>
        private bool validateQlmLicense()
        {
            // Asks the e-commerce provider to validate this license server's own license, using
            // the server name derived from the request context, and logs the outcome. It returns
            // the provider's result unchanged.
            bool success = false;

            // The provider also supplies the activation and computer keys that appear in both log
            // entries.
            Brilanor.ECommerceProvider provSvc = new QlmServerUtils.QlmProviderCreator().GetECommerceProvider(qlmServerHelperContext, CurrentHttpContext, "validateQlmLicense", true);
            new QLM.Internal.LicenseCheck();
            // Check the license of the license server.
            string licenseServerName = QlmServerHelper.QlmHardwareServer.GetLicenseServerName(CurrentHttpContext);
            logApplicationEvent("QlmPaypalIpn", 776, EventType.Information, "validateQlmLicense", string.Empty,
                string.Format(StringTable.GetResourceString(236588), provSvc.QlmActivationKey, provSvc.QlmComputerKey));
            QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
            QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            // licenseInfo and license are replaced by the out values; the instances created above
            // only give the variables a value before the call.
            success = provSvc.ValidateLicense(licenseServerName, out licenseInfo, out license);

            if (!success)
            {
                // Formatting the failure details reads many licenseInfo members. Any exception
                // while doing so is logged as its own error instead of escaping, and false is
                // still returned.
                try
                {
                    bool revoked = (licenseInfo.ServerErrorCode == QlmLicenseLib.EServerErrorCode.License_Revoked);
                    logApplicationEvent("QlmPaypalIpn", 775, EventType.Error, "validateQlmLicense", string.Empty,
                        "validateQlmLicense: activationKey: " + licenseInfo.ActivationKey +
                        " licenseKey: " + licenseInfo.ComputerKey + " server: " + licenseServerName +
                        " errorMsg: " + licenseInfo.ErrorMessage + " status: " + licenseInfo.Status +
                        " infoMsg: " + licenseInfo.InfoMessage +
                        StringTable.GetResourceString(230217) + licenseInfo.WarningMessage +
                        " machineKeyRevoked: " + revoked +
                        " serverErrorCode: " + licenseInfo.ServerErrorCode);
                }
                catch (Exception ex)
                {
                    logApplicationEvent("QlmPaypalIpn", 777, EventType.Error, "validateQlmLicense", string.Empty,
                        ExceptionFormatter.GetExceptionText(ex));
                }
            }
            else
            {
                logApplicationEvent("QlmPaypalIpn", 778, EventType.Information, "validateQlmLicense", string.Empty,
                    string.Format(StringTable.GetResourceString(230047), provSvc.QlmActivationKey, provSvc.QlmComputerKey, licenseInfo.InfoMessage));
            }
            return success;
        }

        /// <summary>
        /// searches the process queryString for a "transaction" argument, and handles it.
        /// </summary>
        /// <param name="context">input</param>
        public void ProcessTransaction(HttpContext context)
        {
            // A null context ends processing at once with nothing logged, because logging,
            // settings and form reads all depend on it.
            if (context == null)
                return;

            // Stored first because the license lookups and updates, which have no context
            // parameter, read currentContext.
            this.currentContext = context;

            EnablePaypalSecurityProtocol(context);

            // ASP.NET Core: Initialize the context instance
            InitContext(context);

            // The identity name or remote IP; it labels every log entry of this request.
            string callingUser = CallingUser(context);

            try
            {
                // Loads the log level, URLs and vendor data from server properties. Everything
                // logged before this call is filtered with the default level 3.
                InitializeSettings(context);
                logApplicationEvent(CompName, 10, EventType.Information, "ProcessTransaction", callingUser, "Start");
                LogContextData(context, callingUser);
                OrderInfo orderInfo = new OrderInfo();
                orderInfo.CallingUser = callingUser;
                string productName = string.Empty;
                string productNameSingle = string.Empty;
                string productArgument = string.Empty;
                // One entry per QLM item. An empty list after parsing ends the request before
                // PayPal is contacted.
                List<ItemData> activationKeys = new List<ItemData>();

                orderInfo.PaymentStatus = RequestValue(context, "payment_status");
                orderInfo.PayerEmail = RequestValue(context, "payer_email");
                orderInfo.Business = RequestValue(context, "business");

                orderInfo.TransactionType = RequestValue(context, "txn_type");
                orderInfo.TransactionID = RequestValue(context, "txn_id");
                orderInfo.SubscriptionID = RequestValue(context, "subscr_id");
                // Expiry notices are logged and ignored before any verification with PayPal.
                if (orderInfo.TransactionType == "subscr_eot")
                {
                    string subscrId = RequestValue(context, "subscr_id");
                    logApplicationEvent(CompName, 615, EventType.Information, "ProcessTransaction",
                        callingUser, string.Format("Received notification that subscription {0} expired. No action will be taken.", subscrId));
                    return;
                }

                string quantity = string.Empty;
                string urlArgs = string.Empty;
                string itemName = string.Empty;
                // An item_number1 field marks a cart notification with numbered fields. Otherwise
                // the request is treated as a single-item purchase, whose item gets index 0.
                if (string.IsNullOrEmpty(RequestValue(context, "item_number1")))
                {
                    logApplicationEvent(CompName, 155, EventType.Information, "ProcessTransaction", callingUser, "Parse Single Item");
                    urlArgs = GetProductArgument(context);
                    quantity = RequestValue(context, "quantity");
                    itemName = RequestValue(context, "item_name");
                    // Quantity falls back from quantity to quantity1 and then to 1. For example, a
                    // form with only quantity1=3 yields 3.
                    if (string.IsNullOrEmpty(quantity))
                    {
                        quantity = RequestValue(context, "quantity1");
                        if (string.IsNullOrEmpty(quantity))
                        {
                            quantity = "1";
                        }
                    }

                    // Used only for single-item orders; newlines inside the configured argument
                    // are removed so it stays a single query string.
                    if (string.IsNullOrEmpty(urlArgs) && !string.IsNullOrEmpty(this.defaultProductArgument))
                    {
                        urlArgs = this.defaultProductArgument.Trim();
                        urlArgs = urlArgs.Replace(Environment.NewLine, "");
                    }

                    // is_quantity is added only when the argument text does not already contain it
                    // (a substring test). For example, is_majorversion=2 with quantity 2 becomes
                    // is_majorversion=2&is_quantity=2.
                    if (!string.IsNullOrEmpty(urlArgs))
                    {
                        if (!urlArgs.Contains("is_quantity"))
                        {
                            urlArgs = urlArgs + "&is_quantity=" + quantity;
                        }
                        activationKeys.Add(new ItemData(urlArgs, 0, itemName));
                    }
                }
                else
                {
                    logApplicationEvent(CompName, 160, EventType.Information, "ProcessTransaction", callingUser, "Parse multi-item");
                    // Scans item_name1, item_name2 and so on, and stops at the first missing name,
                    // so a gap in the numbering ends the loop. If item_name1 and item_name3 are
                    // present but item_name2 is missing, only item 1 is considered.
                    for (int i = 1; ; i++)
                    {
                        urlArgs = GetProductArgument(context, i);
                        string itemArgName = "item_name" + i.ToString();
                        itemName = RequestValue(context, itemArgName);
                        logApplicationEvent(CompName, 445, EventType.Verbose, "ProcessTransaction", callingUser, string.Format("Processing item {0}={1}, CustomArgs={2}", itemArgName, itemName, urlArgs));

                        if (string.IsNullOrEmpty(itemName))
                        {
                            logApplicationEvent(CompName, 165, EventType.Information, "ProcessTransaction", callingUser, string.Format("No data found for item {0}. We're done.", itemArgName));
                            break;
                        }
                        // An item with a name but no argument is skipped, and scanning continues
                        // with the next index.
                        if (string.IsNullOrEmpty(urlArgs))
                        {
                            logApplicationEvent(CompName, 446, EventType.Verbose, "ProcessTransaction", callingUser, string.Format("Skipping item {0}={1} because customArgs is empty.", itemArgName, itemName));
                            continue;
                        }

                        string quantityArgName = "quantity" + i.ToString();
                        quantity = RequestValue(context, quantityArgName);
                        // A missing quantityN is logged as an error, but the item still goes ahead
                        // with quantity 1.
                        if (string.IsNullOrEmpty(quantity))
                        {
                            logApplicationEvent(CompName, 450, EventType.Error, "ProcessTransaction", callingUser, string.Format("Did not find argument {0}, setting quanity to 1.", quantityArgName));
                            quantity = "1";
                        }
                        else
                        {
                            logApplicationEvent(CompName, 455, EventType.Information, "ProcessTransaction", callingUser, string.Format("Found {0}={1}", quantityArgName, quantity));
                        }

                        if (!string.IsNullOrEmpty(urlArgs))
                        {
                            if (!urlArgs.Contains("is_quantity"))
                            {
                                urlArgs = urlArgs + "&is_quantity=" + quantity;
                            }
                            activationKeys.Add(new ItemData(urlArgs, i, itemName));
                        }
                    }
                }

                // Returning here means no PayPal post-back, no license work and no mail for
                // notifications without QLM items.
                if (activationKeys.Count == 0)
                {
                    logApplicationEvent(CompName, 720, EventType.Information, "ProcessTransaction", callingUser, 
                        string.Format("Request did not contain any QLM items. Skipping."));
                    return;
                }

                string response = string.Empty;
                // A failure reaching PayPal is written to the response and logged, and leaves
                // response empty. That empty reply falls into the default branch of the switch
                // below, so the order is not processed.
                try
                {
                    response = SendToPaypal(context);
                }
                catch (Exception ex1)
                {
                    ReportException(context, ex1);
                    logApplicationEvent(CompName, 130, EventType.Error, "ProcessTransaction", callingUser, "Exception sending response to Paypal: " + ex1.Message);
                }

                if (string.IsNullOrEmpty(response))
                {
                    logApplicationEvent(CompName, 25, EventType.Error, "ProcessTransaction", callingUser, string.Format("Empty response."));
                }
                else
                {
                    logApplicationEvent(CompName, 30, EventType.Information, "ProcessTransaction", callingUser, "Paypal response:" + response);
                }

                // The comparison is exact and case-sensitive, so only the two literal replies act.
                // Anything else, including an empty reply or one with extra whitespace, is only
                // logged under the default case.
                switch (response)
                {
                    case "INVALID":
                        // The business address is both sender and recipient, so the failure notice
                        // goes only to the merchant.
                        SendMail(context, orderInfo.Business, orderInfo.Business,
                            string.Format("Incomplete paypal order {0}", orderInfo.TransactionID),
                            string.Format("Order {0} failed. Payment status: {1}. Paypal Response: {2}",
                            orderInfo.TransactionID, orderInfo.PaymentStatus, response), sendHtmlEmail);

                        logApplicationEvent(CompName, 740, EventType.Error, "ProcessTransaction", callingUser, "Paypal response:" + response);
                        break;

                    case "VERIFIED":
                        // Both flags are ORed over all items, so a single item that needs mail, or
                        // that counts as a renewal, sets the outcome for the whole order's email.
                        bool sendCustMail = false;
                        bool isRenewal = false;
                        string validationMessage;
                        // Runs only after PayPal verified the message. A mismatch sends the
                        // rejection reason to the business address and skips all items.
                        if (!ValidateMerchantIdentity(context, orderInfo, out validationMessage))
                        {
                            SendMail(context, orderInfo.Business, orderInfo.Business,
                                string.Format("PayPal order {0} failed", orderInfo.TransactionID),
                                validationMessage, sendHtmlEmail);
                            break;
                        }

                        try
                        {
                            logApplicationEvent(CompName, 35, EventType.Information, "ProcessTransaction", callingUser, "Payment Status: " + orderInfo.PaymentStatus);
                            logApplicationEvent(CompName, 36, EventType.Information, "ProcessTransaction", callingUser, "Transaction Type: " + orderInfo.TransactionType);

                            // Completed payments and the subscription signup and cancel events are
                            // processed per item. A refunded status, compared ignoring case,
                            // revokes keys and returns without customer mail; any other status
                            // only notifies the business.
                            if (orderInfo.PaymentStatus == "Completed" ||
                                orderInfo.TransactionType == "subscr_signup" ||
                                orderInfo.TransactionType == "subscr_cancel")
                            {
                                foreach (ItemData act in activationKeys)
                                {
                                    bool sendMail = false;
                                    bool isSubscriptionRenewal = false;
                                    // Serializes key creation, renewal and revocation across all
                                    // instances through the static provLock.
                                    lock (provLock)
                                    {
                                        ProcessItem(context, orderInfo, act, out sendMail, out isSubscriptionRenewal);
                                    }

                                    sendCustMail = sendCustMail || sendMail;
                                    isRenewal = isRenewal || isSubscriptionRenewal;
                                }
                            }
                            else if (string.Compare(orderInfo.PaymentStatus, "refunded", true) == 0)
                            {
                                // Returning skips the customer mail block below.
                                RefundOrder(context, orderInfo);
                                return;
                            }
                            else
                            {
                                logApplicationEvent(CompName, 40, EventType.Error, "ProcessTransaction", callingUser, "Order is not complete.");
                                SendMail(context, orderInfo.Business, orderInfo.Business,
                                    string.Format("Incomplete paypal order {0}", orderInfo.TransactionID),
                                    string.Format("Order {0} is not complete. Payment status: {1} ",
                                    orderInfo.TransactionID, orderInfo.PaymentStatus), sendHtmlEmail);
                            }
                        }

                        catch (WebException ex)
                        {
                            // Only WebException is handled here. Any other exception from item
                            // processing reaches the outer catch, which writes the message and
                            // stack trace to the HTTP response.
                            logApplicationEvent(CompName, 765, EventType.Error, "ProcessTransaction", callingUser, ex.Message);
                            SendMail(context, orderInfo.Business, orderInfo.PayerEmail, "Your purchase with " + CompanyName, "Cannot retrieve your license key. Please contact " + CompanyName + " at " + VendorCompanyEmail + ".", sendHtmlEmail);
                            ReportException(context, ex);
                            return;
                        }

                        // The cancellation mail is chosen from the order's transaction type, not
                        // per item. A failure while mailing is reported on the response and ends
                        // the request.
                        if (sendCustMail)
                        {
                            try
                            {
                                if (orderInfo.TransactionType == "subscr_cancel")
                                {
                                    SendCustomerCancellation(context, activationKeys);
                                }
                                else
                                {
                                    SendCustomerActivationKey(context, activationKeys, isRenewal);
                                }
                            }
                            catch (Exception ex)
                            {
                                ReportException(context, ex);
                                logApplicationEvent(CompName, 50, EventType.Error, "ProcessTransaction", callingUser, "Exception: " + ex.Message);
                                return;
                            }
                        }
                        break;
                    default:
                        logApplicationEvent(CompName, 745, EventType.Error, "ProcessTransaction", callingUser, "Paypal response:" + response);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The last resort for the whole request: the exception text and stack trace go to
                // the HTTP response, and the error is logged.
                context.Response.WriteAsync(ex.Message + ex.StackTrace).Wait();
                logApplicationEvent(CompName, 140, EventType.Error, "ProcessTransaction", callingUser, "Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Re-reads the settings on every request after InitServerProperties, each with a built-in
        /// default. On an exception, the values already set (constructor defaults or earlier reads)
        /// stay in place.
        /// </summary>
        private void InitializeSettings(HttpContext context)
        {
            try
            {
                logApplicationEvent(CompName, 119, EventType.Information, "InitializeSettings", CallingUser(context), "Initialize server properties.");
                pmgr.InitServerProperties();
                this.logginLevel = pmgr.GetServerPropertyNow(context, "paypal", "paypalLoggingLevel", (int)(EventType.Error | EventType.Warning));
                this.paypalUrl = pmgr.GetServerPropertyNow(context, "paypal", "paypalUrl", "https://ipnpb.paypal.com/cgi-bin/webscr");
                this.qlmWebUrl = pmgr.GetServerPropertyNow(context, "paypal", "qlmWebServiceUrl", "https://licensing.example/qlmdemo/QlmLicenseServerMetCore/api/v1/QlmApi");
                this.companyName = pmgr.GetServerPropertyNow(context, "paypal", "vendorCompanyName", "");
                this.vendorCompanyEmail = pmgr.GetServerPropertyNow(context, "paypal", "vendorCompanyEmail", "");
                this.qlmVersion = pmgr.GetServerPropertyNow(context, "paypal", "qlmVersion", "6.0.00");
                logApplicationEvent(CompName, 120, EventType.Information, "InitializeSettings", CallingUser(context), 
                    string.Format("paypalUrl: {0}, qlmUrl: {1}", paypalUrl, qlmWebUrl));
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 400, EventType.Error, "InitializeSettings", CallingUser(context),
                    string.Format("Error initializing settings. Exception: {0}", ex.Message));
            }
        }

        private void SendMail(HttpContext context, string from, string to, string subject, string body, bool htmlFormat)
        {
            string csCn = CallingUser(context);
            string fromDisplayName = string.Empty;
            logApplicationEvent(CompName, 75, EventType.Information, "SendMail", csCn, "Start");
            try
            {
                string smtpUsername = pmgr.GetServerPropertyNow(context, "smtp", "smtpUser", "");

                // With paypalUseSmtpFrom set, the configured smtpFrom replaces the given sender,
                // and the display name defaults to that address when smtpFromDisplayName is not
                // set.
                if (pmgr.GetServerProperty(context, "paypal", "paypalUseSmtpFrom", false))
                {
                    from = pmgr.GetServerPropertyNow(context, "smtp", "smtpFrom", from);
                    fromDisplayName = pmgr.GetServerProperty(context, "smtp", "smtpFromDisplayName", from);
                }
                // An empty sender, such as a notification without a business field, is filled from
                // smtp/smtpFrom even when paypalUseSmtpFrom is off.
                if (string.IsNullOrEmpty(from))
                {
                    from = pmgr.GetServerPropertyNow(context, "smtp", "smtpFrom", string.Empty);
                    fromDisplayName = pmgr.GetServerPropertyNow(context, "smtp", "smtpFromDisplayName", from);
                }

                // The port defaults to 587 and SSL to true when those properties are missing.
                IsUtils.SmtpMailer smtpSender = new IsUtils.SmtpMailer(fromDisplayName, from, pmgr.GetServerPropertyNow(context, "smtp", "smtpServer", ""),
                pmgr.GetServerPropertyNow(context, "smtp", "smtpPort", 587), pmgr.GetServerPropertyNow(context, "smtp", "smtpEnableSSL", true),
                smtpUsername, pmgr.GetServerPropertyNow(context, "smtp", "smtpPassword", ""), true);

                // The protocol list is widened for the SMTP connection; the finally block narrows
                // it again.
                EnableAllSecurityProtocols(context);

                string info = string.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}",
                    to, from, smtpSender.SmtpServer,
                     smtpSender.LogonUser);
                logApplicationEvent(CompName, 70, EventType.Information, "SendMail", csCn, info);

                // CC defaults to the sender, so unless options/sendMailCc is set, the merchant
                // gets a copy of each customer mail.
                string cc = pmgr.GetServerPropertyNow(context, "options", "sendMailCc", from);
                string bcc = pmgr.GetServerPropertyNow(context, "options", "sendMailBcc", "");
                string qlmLog = string.Empty;
                string qlmErr = string.Empty;

                // The mailer reports failure through its return value and two out texts, which are
                // logged as two separate errors.
                if (!smtpSender.SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlFormat, null, out qlmErr, out qlmLog))
                {
                    logApplicationEvent(CompName, 714, EventType.Error, "SendMail", CallingUser(context), qlmErr);
                    logApplicationEvent(CompName, 715, EventType.Error, "SendMail", CallingUser(context), qlmLog);
                }
                else
                {
                    info = string.Format("Sending mail succeeded.");
                    logApplicationEvent(CompName, 71, EventType.Information, "SendMail", csCn, info);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 65, EventType.Error, "SendMail", csCn, ex.Message);
                ReportException(context, ex);
            }
            finally
            {
                EnablePaypalSecurityProtocol(context);
            }
        }

        /// <summary>
        /// Alternative to SendMail that builds a System.Net.Mail message directly: no display name
        /// or bcc, the sender is always copied on CC, and the message is plain text unless
        /// htmlFormat is set. It uses SendMail's event IDs and the same TLS widen-and-restore
        /// pattern.
        /// </summary>
        private void SendMail_Old(HttpContext context, string from, string to, string subject, string body, bool htmlFormat)
        {
            string cn = CallingUser(context);
            logApplicationEvent(CompName, 75, EventType.Information, "SendMail", cn, "Start");
            try
            {
                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                client.Host = pmgr.GetServerPropertyNow(context, "smtp", "smtpServer", "");
                client.Port = pmgr.GetServerPropertyNow(context, "smtp", "smtpPort", 587);
                if (pmgr.GetServerPropertyNow(context, "smtp", "smtpEnableSSL", true))
                {
                    client.EnableSsl = true;
                }

                string smtpUsername = pmgr.GetServerPropertyNow(context, "smtp", "smtpUser", "");

                NetworkCredential loginInfo = new NetworkCredential(smtpUsername, pmgr.GetServerPropertyNow(context, "smtp", "smtpPassword", ""));
                client.UseDefaultCredentials = false;
                client.Credentials = loginInfo;

                System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();

                if (htmlFormat)
                {
                    message.IsBodyHtml = true;
                }
                if (pmgr.GetServerPropertyNow(context, "paypal", "paypalUseSmtpFrom", false))
                {
                    from = pmgr.GetServerPropertyNow(context, "smtp", "smtpFrom", from);
                }
                // An empty or malformed sender makes MailAddress throw; the catch below logs it
                // and nothing is sent.
                System.Net.Mail.MailAddress dispFrom = new System.Net.Mail.MailAddress(from);

                message.From = dispFrom;
                char[] sep = { ';', ',' };
                // Recipients may be separated by ';' or ','. Empty pieces from doubled or trailing
                // separators are dropped.
                string[] msgTo = to.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                foreach (string address in msgTo)
                {
                    message.To.Add(address);
                }

                message.CC.Add(dispFrom);
                message.Subject = subject;
                message.Body = body;

                string info = string.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}",
                    to, from, client.Host, smtpUsername);

                logApplicationEvent(CompName, 70, EventType.Information, "SendMail", cn, info);

                EnableAllSecurityProtocols(context);

                client.Send(message);

                info = string.Format("Sending mail succeeded.");
                logApplicationEvent(CompName, 71, EventType.Information, "SendMail", cn, info);
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 65, EventType.Error, "SendMail", cn, ex.Message);
                ReportException(context, ex);
            }
            finally
            {
                EnablePaypalSecurityProtocol(context);
            }
        }

        /// <summary>
        /// Sets the process-wide ServicePointManager protocol list, so the change also affects
        /// other requests running at the same time. Every caller in this class pairs it with
        /// EnablePaypalSecurityProtocol in a finally block.
        /// </summary>
        private void EnableAllSecurityProtocols(HttpContext context)
        {
            try
            {
                logApplicationEvent(CompName, 420, EventType.Information, "AllowPaypalSecurityProtocol", CallingUser(context), "Enabling all security protocols");
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 |
                    System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 425, EventType.Error, "SendMail", CallingUser(context), string.Format("Failed to enable all security protocols. Exception: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Narrows the same process-wide setting to TLS 1.2 and 1.3. It runs before the PayPal
        /// post-back and as the reset after every widened call.
        /// </summary>
        private void EnablePaypalSecurityProtocol(HttpContext context)
        {
            try
            {
                logApplicationEvent(CompName, 410, EventType.Information, "AllowPaypalSecurityProtocol", CallingUser(context), "Enabling Tls12");
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 415, EventType.Error, "SendMail", CallingUser(context), string.Format("Failed to enable Tls12. Exception: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Output exception.
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <param name="ex">Exception to output.</param>
        private void ReportException(HttpContext context, Exception ex)
        {
            // Appends the message to the HTTP response body and blocks until it is written.
            // Several failures in one request produce several lines.
            context.Response.WriteAsync(ex.Message + "\r\n").Wait();
        }

        private string UrlEncode(string oldValue)
        {
            // Replaces one resource-table string with another before WebUtility.UrlEncode, and a
            // second pair afterwards, adjusting the encoded text. SendToQlmWebService uses it for
            // each form value.
            string newValue = oldValue.Replace(StringTable.GetResourceString(230581), StringTable.GetResourceString(230569));
            newValue = System.Net.WebUtility.UrlEncode(newValue);
            newValue = newValue.Replace(StringTable.GetResourceString(233339), StringTable.GetResourceString(233335));
            return newValue;
        }

        /// <summary>
        /// Splits on '&amp;' and '|', then splits each piece on '=', keeping the first two
        /// non-empty parts, trimmed. For example, 'is_renew=true|is_ignore = false' gives
        /// is_renew→true and is_ignore→false; 'a=' and bare words are skipped, and in 'a=b=c' only
        /// b is kept. A repeated name makes Hashtable.Add throw, so parsing stops, the table keeps
        /// the earlier entries, and false is returned.
        /// </summary>
        private bool ParseQueryString(HttpContext context, string UrlArgs, out Hashtable argsTable)
        {
            argsTable = new Hashtable();
            bool retVal = false;
            try
            {
                logApplicationEvent(CompName, 115, EventType.Information, "ParseQueryString", CallingUser(context),
                    "Start parsing: " + UrlArgs);
                string[] sep1 = { "&", "|" };
                string[] args = UrlArgs.Split(sep1, StringSplitOptions.RemoveEmptyEntries);
                foreach (string arg in args)
                {
                    string[] sep2 = { "=" };
                    string[] nameValue = arg.Split(sep2, StringSplitOptions.RemoveEmptyEntries);
                    if (nameValue.Length > 1)
                    {
                        string name = nameValue[0].Trim();
                        string value = nameValue[1].Trim();
                        argsTable.Add(name, value);
                        // Values whose name contains pwd are masked in the log.
                        if (name.Contains("pwd"))
                        {
                            logApplicationEvent(CompName, 770, EventType.Information, "ParseQueryString", CallingUser(context), "Added entry: " + name + "=***");
                        }
                        else
                        {
                            logApplicationEvent(CompName, 770, EventType.Information, "ParseQueryString", CallingUser(context), "Added entry: " + name + "=" + value);
                        }
                    }
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 105, EventType.Error, "ParseQueryString", CallingUser(context), "Error parsing query string: " + UrlArgs + ". Exception: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// True only when the form contains test_ipn with the exact value 1. A non-form request or
        /// any exception gives false.
        /// </summary>
        private bool IsTestIPN(HttpContext context)
        {
            var request = context.Request;
            try
            {
                if (request.HasFormContentType)
                {
                    foreach (string k in request.Form.Keys)
                    {
                        if (k == "test_ipn" && RequestValue(context, k) == "1")
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 730, EventType.Error, "IsTestIPN", CallingUser(context), ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Performs the IPN post-back: the raw request body is resent to PaypalUrl prefixed with
        /// cmd=_notify-validate&amp;, and PayPal's reply text is returned for ProcessTransaction to
        /// match. Network errors are not caught here; they reach the try around the call in
        /// ProcessTransaction.
        /// </summary>
        private string SendToPaypal(HttpContext context)
        {
            var request = context.Request;
            // Buffering makes the body seekable, so it can be rewound to position 0 and read
            // whole. The second rewind returns it to the start for any later reader.
            request.EnableBuffering();
            request.Body.Position = 0; // Rewind to beginning

            string paypalPost;
            using (var reader = new StreamReader(request.Body, Encoding.UTF8, detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true))
            {
                string formParams = reader.ReadToEndAsync().Result;
                request.Body.Position = 0; // Rewind again for further use if needed

                // The received fields keep their text and order. For example, the body
                // txn_id=7&payment_status=Completed is sent as
                // cmd=_notify-validate&txn_id=7&payment_status=Completed.
                paypalPost = "cmd=_notify-validate&" + formParams;
            }

            logApplicationEvent(CompName, 80, EventType.Information, "SendToPaypal", CallingUser(context), PaypalUrl + "-Data:" + paypalPost);

            // Determine encoding
            Encoding c = Encoding.UTF8;
            // The form's charset field selects the encoding of the bytes sent and of the reply. An
            // unknown name makes GetEncoding throw and leaves UTF-8; the body itself was read as
            // UTF-8 above.
            string charset = request.HasFormContentType ? request.Form["charset"].ToString() : string.Empty;
            if (!string.IsNullOrEmpty(charset))
            {
                try
                {
                    c = Encoding.GetEncoding(charset);
                    logApplicationEvent(CompName, 435, EventType.Information, "SendToPaypal", CallingUser(context),
                        "Using encoding: " + charset);
                }
                catch
                {
                    logApplicationEvent(CompName, 436, EventType.Warning, "SendToPaypal", CallingUser(context),
                        "Failed to get encoding: " + charset + ", using UTF-8");
                }
            }

            WebClient client = new WebClient();
            client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            byte[] bytes = c.GetBytes(paypalPost);

            // Set right before the call because the setting is process-wide and other methods
            // change it.
            EnablePaypalSecurityProtocol(context);
            byte[] responseBuffer = client.UploadData(PaypalUrl, "POST", bytes);

            // The reply is decoded with the same encoding that was used to send.
            string response = c.GetString(responseBuffer);
            logApplicationEvent(CompName, 85, EventType.Information, "SendToPaypal", CallingUser(context), response);

            return response;
        }

        /// <summary>
        /// Returns the table value as text, or defaultValue when the name is absent. Any exception
        /// also yields the default.
        /// </summary>
        private string GetArg(Hashtable argsTable, string argName, string defaultValue)
        {
            string retVal = defaultValue;
            try
            {
                if (argsTable.ContainsKey(argName))
                {
                    retVal = argsTable[argName].ToString();
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only true or false, in any letter case. So is_renew=1 or
        /// is_renew=yes throws internally and yields defaultValue.
        /// </summary>
        private bool GetBoolArg(Hashtable argsTable, string argName, bool defaultValue)
        {
            bool retVal = defaultValue;
            try
            {
                if (argsTable.ContainsKey(argName))
                {
                    retVal = Convert.ToBoolean(argsTable[argName].ToString());
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Looks up keys by parent_txn_id and subscr_id from the notification and revokes each
        /// through RefundLicenseKey, unless paypal/revokeLicenseOnRefund (default true) is off. The
        /// per-key results are not checked, and nothing is mailed to the customer.
        /// </summary>
        private void RefundOrder(HttpContext context, OrderInfo orderInfo)
        {
            string txnId = RequestValue(context, "parent_txn_id");
            string subscrId = RequestValue(context, "subscr_id");

            if (pmgr.GetServerPropertyNow(context, "paypal", "revokeLicenseOnRefund", true))
            {
                List<string> keys;
                string message;
                if (RetrieveExistingLicenseKeys(txnId, subscrId, out keys, out message))
                {
                    foreach (string key in keys)
                    {
                        string refundResponse;
                        RefundLicenseKey(key, out refundResponse);
                    }
                }
            }
            else
            {
                logApplicationEvent(CompName, 520, EventType.Information, "RefundOrder", orderInfo.CallingUser,
                    "Skipping revoke license due to revokeLicenseOnRefund setting.");
            }
        }

        /// <summary>
        /// Handles one item under provLock and reports through the out parameters whether customer
        /// mail is needed and whether the item counts as a renewal. It parses the item arguments
        /// and looks up an existing key by subscription ID. It then branches on transaction type:
        /// signup creates a key or extends an existing one, cancel revokes, a renewal or repeated
        /// subscription payment renews, and anything else creates a new key. Paths that reach the
        /// end store the keys parsed from the reply in itemData.ActivationKeys for the email.
        /// </summary>
        private void ProcessItem(HttpContext context, OrderInfo orderInfo, ItemData itemData, out bool sendMail, out bool isSubscriptionRenewal)
        {
            sendMail = false;
            isSubscriptionRenewal = false;

            Hashtable argsTable;
            // ArgsTable is set even when parsing stops part-way, so later template lookups see
            // whatever entries were read.
            ParseQueryString(context, itemData.UrlArgs, out argsTable);
            itemData.ArgsTable = argsTable;

            // An item marked is_ignore=true is dropped here, with both out flags left false, so it
            // neither triggers mail nor reaches the license server.
            if (GetBoolArg(itemData.ArgsTable, "is_ignore", false))
            {
                logApplicationEvent(CompName, 710, EventType.Information, "ProcessItem", orderInfo.CallingUser,
                    string.Format("Ignoring item {0}", itemData.itemName));
                return;
            }

            bool isRenewal = GetBoolArg(itemData.ArgsTable, "is_renew", false);
            string response = string.Empty;
            // The subscription ID from the notification wins; subscr_id in the item arguments is
            // used only when the form has none.
            string subscriptionId = RequestValue(context, "subscr_id");
            if (string.IsNullOrEmpty(subscriptionId))
            {
                subscriptionId = GetArg(itemData.ArgsTable, "subscr_id", string.Empty);
            }

            string activationKey;
            DateTime orderDate;
            DateTime subscrExpiryDate;
            // True means the license server returned a row with an activation key for this
            // subscription ID. orderDate and subscrExpiryDate come from that row and stay
            // DateTime.MinValue otherwise.
            bool keyAlreadyCreated = RetrieveExistingActivationKey(subscriptionId, out activationKey, out orderDate, out subscrExpiryDate, out response);
            if (keyAlreadyCreated)
            {
                itemData.ActivationKeys = activationKey;
            }

            string period3 = RequestValue(context, "period3");
            // Converts period3 to days, for example '1 M' → 30 and '1 Y' → 365; it is -1 when
            // period3 is missing or unreadable.
            var subscriptionDuration = GetSubscriptionDuration(period3);

            itemData.SubscriptionDuration = subscriptionDuration;
            itemData.SubscriptionExpiryDate = subscrExpiryDate;
            if (orderInfo.TransactionType == "subscr_signup" && !string.IsNullOrEmpty(subscriptionId))
            {
                logApplicationEvent(CompName, 250, EventType.Information, "ProcessItem", orderInfo.CallingUser, "New Subscriber: " + subscriptionId);

                DateTime subscrDate = DateTime.Now;
                // A signup without a readable subscr_date is stopped here: the payer gets the
                // failure mail and no key is created.
                if (!ParseDateTime(RequestValue(context, "subscr_date"), out subscrDate))
                {
                    SendMail(context, orderInfo.Business, orderInfo.PayerEmail, "Your purchase with " + CompanyName, "Cannot retrieve your license key. Please contact " + CompanyName + " at " + VendorCompanyEmail + ".", sendHtmlEmail);
                    logApplicationEvent(CompName, 255, EventType.Error, "ProcessItem", orderInfo.CallingUser, "Exception: Subscription date not found.");
                    return;
                }

                logApplicationEvent(CompName, 260, EventType.Information, "ProcessItem", orderInfo.CallingUser, 
                    string.Format("Paypal duration (period3): {0} - Subscription duration: {1}", period3, subscriptionDuration));
                // A repeated signup for a subscription that already has a key only updates that
                // key's duration and sends no mail.
                if (keyAlreadyCreated)
                {
                    UpdateSubscriptionLength(activationKey, subscriptionDuration, out response);
                    sendMail = false;
                    return;
                }
                else
                {
                    // For example, subscription S-1 with period3 '1 Y' appends
                    // &is_subscr_id=S-1&is_expduration=365 before the key is created.
                    itemData.UrlArgs = itemData.UrlArgs + "&is_subscr_id=" + subscriptionId + "&is_expduration=" + subscriptionDuration.ToString();
                    response = SendToQlmWebService(context, orderInfo, itemData, "paypal", itemData.UrlArgs, false);
                    sendMail = true;
                }
            }
            else if (orderInfo.TransactionType == "subscr_cancel" && !string.IsNullOrEmpty(subscriptionId))
            {
                // Revocation follows paypal/revokeLicenseWhenSubscriptionCanceled (default true);
                // the cancellation mail is requested either way.
                if (pmgr.GetServerPropertyNow(context, "paypal", "revokeLicenseWhenSubscriptionCanceled", true))
                {
                    RefundLicenseKey(activationKey, out response);
                }
                sendMail = true;
                return;
            }
            else
            {
                logApplicationEvent(CompName, 370, EventType.Information, "ProcessItem", orderInfo.CallingUser, "Payment Status: " + orderInfo.PaymentStatus);
                // An item marked is_renew=true always renews and mails, using the renewal template
                // unless the item names its own.
                if (isRenewal)
                {
                    isSubscriptionRenewal = true;
                    sendMail = true;
                    itemData.UrlArgs = itemData.UrlArgs + "&is_subscr_id=" + subscriptionId;
                    if (!itemData.ArgsTable.ContainsKey("is_emailtemplate"))
                    {
                        itemData.ArgsTable["is_emailtemplate"] = "Paypal.RenewSubscription.html";
                    }
                }
                else
                {
                    if (orderInfo.TransactionType == "subscr_payment" && !string.IsNullOrEmpty(subscriptionId))
                    {
                        logApplicationEvent(CompName, 375, EventType.Information, "ProcessItem", orderInfo.CallingUser, 
                            string.Format("Subscriber Payment: {0}, KeyAlreadyCreated: {1}, subscriptionDuration: {2}",subscriptionId, keyAlreadyCreated, subscriptionDuration));

                        // A subscription payment with no existing key and no period3 is skipped
                        // without mail.
                        if (keyAlreadyCreated == false && subscriptionDuration <= 0)
                        {
                            logApplicationEvent(CompName, 376, EventType.Information, "ProcessItem", orderInfo.CallingUser,
                                string.Format("Skipping transaction with subscr_id={0} because no subscription period was specified.", subscriptionId));
                            sendMail = false;
                            return;
                        }

                        itemData.UrlArgs = itemData.UrlArgs + "&is_subscr_id=" + subscriptionId;
                        isSubscriptionRenewal = keyAlreadyCreated ? true : false;
                        // orderDate is treated as UTC. A key ordered 45 minutes ago gives 45 > 20,
                        // so this payment renews it and mails the customer; one ordered 5 minutes
                        // ago is skipped. A missing order date (MinValue) counts as older.
                        TimeSpan ts = DateTime.UtcNow - orderDate;
                        int minutes = 20;
                        if (keyAlreadyCreated)
                        {
                            if (ts.TotalMinutes > 20)
                            {
                                sendMail = true;
                                if (!itemData.ArgsTable.ContainsKey("is_emailtemplate"))
                                {
                                    itemData.ArgsTable["is_emailtemplate"] = "Paypal.RenewSubscription.html";
                                }

                                logApplicationEvent(CompName, 325, EventType.Information, "ProcessItem", orderInfo.CallingUser, 
                                    string.Format("Renew subscription - key created more than {0} minutes ago.", minutes));
                            }
                            else
                            {
                                logApplicationEvent(CompName, 330, EventType.Information, "ProcessItem", orderInfo.CallingUser,
                                    string.Format("Renew subscription - key created less than {0} minutes ago. Skipping request.", minutes));
                                return;
                            }
                        }
                        else
                        {
                            sendMail = true;
                            logApplicationEvent(CompName, 335, EventType.Information, "ProcessItem", orderInfo.CallingUser, 
                                string.Format("Renew subscription - key not created."));
                        }
                    }
                    else
                    {
                        // A plain one-off purchase: a new key is created and mailed.
                        sendMail = true;
                    }
                }

                // isSubscriptionRenewal selects RenewSubscription over key creation inside
                // SendToQlmWebService.
                response = SendToQlmWebService(context, orderInfo, itemData, "paypal", itemData.UrlArgs, isSubscriptionRenewal);
            }

            // Turns the license server reply into the key text stored on the item; a failed parse
            // mails the payer from inside the parser.
            ParseCreateKeyResponseNetCore(context, orderInfo, itemData, response);
        }

        /// <summary>
        /// Same contract as ParseCreateKeyResponseNetCore, but it looks only for Key and then
        /// GetActivationKey elements. It returns false without a warning when neither is present.
        /// </summary>
        private bool ParseCreateKeyResponse(HttpContext context, OrderInfo orderInfo, ItemData itemData, string response)
        {
            string activationKeys = string.Empty;
            XmlDocument document = new XmlDocument();
            string separator;

            bool ret = false;
            if (sendHtmlEmail)
            {
                separator = lineBreakHtml;
            }
            else
            {
                separator = "\n";
            }

            try
            {
                // With no resolver, LoadXml does not fetch external resources referenced by the
                // reply.
                document.XmlResolver = null;
                document.LoadXml(response);
                XmlNodeList errorList = document.GetElementsByTagName("error");
                if (errorList != null && errorList.Count > 0)
                {
                    throw new System.Exception(errorList[0].InnerXml);
                }

                XmlNodeList keys = document.GetElementsByTagName("Key");

                // The text of each element is followed by the separator, so the result ends with
                // one.
                if (keys.Count != 0)
                {
                    foreach (XmlNode node in keys)
                    {
                        activationKeys = activationKeys + node.InnerText + separator;
                    }

                    logApplicationEvent(CompName, 360, EventType.Information, "ParseCreateKeyResponse", orderInfo.CallingUser, string.Format("Parsing response. Found keys: {0}", activationKeys));
                    ret = true;
                }
                else
                {
                    keys = document.GetElementsByTagName("GetActivationKey");

                    if (keys.Count != 0)
                    {
                        foreach (XmlNode node in keys)
                        {
                            activationKeys = activationKeys + node.InnerText + separator;
                        }

                        logApplicationEvent(CompName, 365, EventType.Information, "ParseCreateKeyResponse", orderInfo.CallingUser, string.Format("Parsing response. Found keys: {0}", activationKeys));
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportException(context, ex);
                logApplicationEvent(CompName, 45, EventType.Error, "ParseCreateKeyResponse", orderInfo.CallingUser, "Exception: " + ex.Message);
                logApplicationEvent(CompName, 46, EventType.Error, "ParseCreateKeyResponse", orderInfo.CallingUser, response);
                SendMail(context, orderInfo.Business, orderInfo.PayerEmail, "Your purchase with " + CompanyName, "Cannot retrieve your license key. Please contact " + CompanyName + " at " + VendorCompanyEmail + ".", sendHtmlEmail);
                return false;
            }

            itemData.ActivationKeys = activationKeys;
            return ret;
        }

        // Parses the key creation response. Supports the <keys> element as well as
        // the legacy <Key> and <GetActivationKey> elements.
        private bool ParseCreateKeyResponseNetCore(HttpContext context, OrderInfo orderInfo, ItemData itemData, string response)
        {
            // Tag names are tried in the order keys, Key, GetActivationKey, and only the first one
            // present is used. Every matching element's text is concatenated, each followed by the
            // separator; two Key elements A and B in HTML mail give 'A<br/>B<br/>'. An error
            // element, invalid XML or an empty reply sends the payer a failure mail and returns
            // false. Valid XML without keys returns false with only a warning and sets
            // ActivationKeys to empty.
            string activationKeys = string.Empty;
            XmlDocument document = new XmlDocument();
            string separator;
            bool ret = false;
            if (sendHtmlEmail)
            {
                separator = lineBreakHtml;
            }
            else
            {
                separator = "\n";
            }

            try
            {
                document.XmlResolver = null;
                document.LoadXml(response);
                XmlNodeList errorList = document.GetElementsByTagName("error");
                if (errorList != null && errorList.Count > 0)
                {
                    throw new System.Exception(errorList[0].InnerXml);
                }

                // Try both field name formats for backward compatibility
                // New format: <keys>
                // Legacy format: <Key> or <GetActivationKey>
                XmlNodeList keys = document.GetElementsByTagName("keys");
                // Element lookup is by exact, case-sensitive tag name anywhere in the document.
                if (keys.Count != 0)
                {
                    foreach (XmlNode node in keys)
                    {
                        activationKeys = activationKeys + node.InnerText + separator;
                    }
                    logApplicationEvent(CompName, 780, EventType.Information, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser,
                        string.Format("Parsing response. Found keys: {0}", activationKeys));
                    ret = true;
                }
                else
                {
                    // Try legacy format
                    keys = document.GetElementsByTagName("Key");
                    if (keys.Count != 0)
                    {
                        foreach (XmlNode node in keys)
                        {
                            activationKeys = activationKeys + node.InnerText + separator;
                        }
                        logApplicationEvent(CompName, 781, EventType.Information, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser,
                            string.Format("Parsing response (legacy Key format). Found keys: {0}", activationKeys));
                        ret = true;
                    }
                    else
                    {
                        keys = document.GetElementsByTagName("GetActivationKey");
                        if (keys.Count != 0)
                        {
                            foreach (XmlNode node in keys)
                            {
                                activationKeys = activationKeys + node.InnerText + separator;
                            }
                            logApplicationEvent(CompName, 782, EventType.Information, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser,
                                string.Format("Parsing response (legacy GetActivationKey format). Found keys: {0}", activationKeys));
                            ret = true;
                        }
                    }
                }

                // If we didn't find any keys in either format, log a warning
                if (!ret)
                {
                    logApplicationEvent(CompName, 783, EventType.Warning, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser,
                        string.Format("No keys found in response: {0}", response));
                }
            }
            catch (Exception ex)
            {
                ReportException(context, ex);
                logApplicationEvent(CompName, 784, EventType.Error, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser, "Exception: " + ex.Message);
                logApplicationEvent(CompName, 785, EventType.Error, "ParseCreateKeyResponseNetCore", orderInfo.CallingUser, response);
                SendMail(context, orderInfo.Business, orderInfo.PayerEmail, "Your purchase with " + CompanyName,
                    "Cannot retrieve your license key. Please contact " + CompanyName + " at " + VendorCompanyEmail + ".",
                    sendHtmlEmail);
                return false;
            }

            itemData.ActivationKeys = activationKeys;
            return ret;
        }

        /// <summary>
        /// Either renews the subscription of itemData.ActivationKeys through QlmLicenseLib, or
        /// creates a new key with CreateLicenseKey and returns its reply text. The descriptive URL
        /// and the form data are built for the log entries. Exceptions are logged with the URL and
        /// arguments, and TLS is reset in the finally block.
        /// </summary>
        private string SendToQlmWebService(HttpContext context, OrderInfo orderInfo, ItemData itemData,
            string vendor, string urlArgs, bool renewSubscription)
        {
            string ret = string.Empty;
            string url = string.Empty;
            try
            {
                var request = context.Request;
                string txnType = RequestValue(context, "txn_type");
                string post = string.Empty;

                // Every form field is URL-encoded into post, which is then written to the log
                // below.
                if (request.HasFormContentType)
                {
                    foreach (string k in request.Form.Keys)
                    {
                        string val = UrlEncode(RequestValue(context, k));
                        post += string.Format("&{0}={1}", k, val);
                    }
                }

                // '|' separators become '&', so both styles reach the license library as one query
                // string.
                urlArgs = urlArgs.Replace('|', '&');

                string subscriptionId = RequestValue(context, "subscr_id");

                // The vendor and version arguments go first, ahead of the item's own arguments.
                urlArgs = "?is_vendor=paypal&is_qlmversion=" + qlmVersion + urlArgs;

                if (renewSubscription)
                {
                    url = GetHttpWebServiceUrl() + "/RenewSubscriptionHttp" + urlArgs;
                    logApplicationEvent(CompName, 101, EventType.Information, "SendToQlmWeb.RenewSubscriptionHttp", CallingUser(context), url);
                }
                else
                {
                    url = GetHttpWebServiceUrl() + "/GetActivationKeyWithExpiryDate" + urlArgs;
                    logApplicationEvent(CompName, 102, EventType.Information, "SendToQlmWeb.GetActivationKeyWithExpiryDate", CallingUser(context), url);
                }

                // When merging is enabled, the credentials stored for the Paypal commerce provider
                // are appended as is_user and is_pwd. They are not appended if the URL already
                // carries an is_user argument, checked ignoring case.
                if (mergeCustomerOrders)
                {
                    string user, pwd;
                    if (GetPaypalCommerceProviderCredentials(context, out user, out pwd))
                    {
                        if (url.ToLower().Contains("is_user") || urlArgs.ToLower().Contains("is_user"))
                        {
                            logApplicationEvent(CompName, 635, EventType.Information, "SendToQlmWeb.GetActivationKeyWithExpiryDate", CallingUser(context),
                                "Paypal credentials were found in the DB but were not applied because they are already specified on the command line.");
                        }
                        else
                        {
                            urlArgs = urlArgs + string.Format("&is_user={0}&is_pwd={1}", user, pwd);
                            logApplicationEvent(CompName, 625, EventType.Information, "SendToQlmWeb.GetActivationKeyWithExpiryDate", CallingUser(context),
                                string.Format("Updated URL with credentials found in the DB for Paypal commerce provider."));
                        }
                    }
                    else
                    {
                        logApplicationEvent(CompName, 639, EventType.Information, "SendToQlmWeb.GetActivationKeyWithExpiryDate", CallingUser(context),
                            "No credentials specified for paypal commerce provider.");
                    }
                }

                logApplicationEvent(CompName, 102, EventType.Information, "SendToQlmWeb", CallingUser(context), "Form Post Data: " + post);
                logApplicationEvent(CompName, 103, EventType.Information, "SendToQlmWeb", CallingUser(context), "URL Args: " + urlArgs);
                logApplicationEvent(CompName, 104, EventType.Information, "SendToQlmWeb", CallingUser(context), "URL Args: " + url);

                if (renewSubscription)
                {
                    QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();
                    // The new expiry is the stored subscription expiry plus the item's duration in
                    // days; with period3 '1 M' it moves 30 days past the current expiry.
                    DateTime subscrExpiryDate = itemData.SubscriptionExpiryDate.AddDays(itemData.SubscriptionDuration);
                    string retVal;
                    license.RenewSubscription(string.Empty, itemData.ActivationKeys, subscrExpiryDate, out retVal);
                    logApplicationEvent(CompName, 685, EventType.Information, "SendToQlmWeb", CallingUser(context), retVal);
                }
                else
                {
                    ret = CreateLicenseKey(context, orderInfo, itemData, urlArgs);
                    logApplicationEvent(CompName, 690, EventType.Information, "SendToQlmWeb", CallingUser(context), ret);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 665, EventType.Error, "SendToQlmWeb.GetActivationKeyWithExpiryDate", CallingUser(context), 
                    string.Format("Error when creating an activation key. Url: {0}, UrlArgs: {1}, Error: {2}", url, urlArgs, ex.Message));
            }
            finally
            {
                EnablePaypalSecurityProtocol(context);
            }
            return ret;
        }

        /// <summary>
        /// TransferUrlArgsToQueryString - Not supported in ASP.NET Core
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <param name="urlArgs">C format url arguments</param>
        private void TransferUrlArgsToQueryString(HttpContext context, string urlArgs)
        {
            // Only logs; urlArgs is not applied anywhere.
            logApplicationEvent(CompName, 10, EventType.Information, "TransferUrlArgsToQueryString", string.Empty,
                "TransferUrlArgsToQueryString is not supported in ASP.NET Core");
        }

        /// <summary>
        /// Registers or updates the payer as a customer, then creates an activation key from the
        /// item's query string. The name is first_name and last_name joined by a space, and the
        /// address comes from the PayPal address fields. The key-creation reply text is returned.
        /// </summary>
        private string CreateLicenseKey(HttpContext context, OrderInfo orderInfo, ItemData itemData, string urlArgs)
        {
            string ret = string.Empty;
            try
            {
                var request = context.Request;
                string txnType = RequestValue(context, "txn_type");
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                string lastName = RequestValue(context, "last_name");
                string firstName = RequestValue(context, "first_name");
                string userName = firstName + " " + lastName;
                string email = RequestValue(context, "payer_email");
                // Whether an existing customer record is overwritten follows
                // options/updateExistingUserInformation (default false). A failed customer step is
                // logged, but key creation still goes ahead.
                license.AddUserEx(string.Empty, userName, email, RequestValue(context, "cust_phone"),
                    string.Empty, string.Empty, RequestValue(context, "payer_business_name"),
                    RequestValue(context, "address_street"), RequestValue(context, "cust_address2"),
                    RequestValue(context, "address_city"), RequestValue(context, "address_state"),
                    RequestValue(context, "address_zip"), RequestValue(context, "address_country_code"),
                    string.Empty, string.Empty, true, string.Empty,
                    pmgr.GetServerPropertyNow(context, "options", "updateExistingUserInformation", false), out ret);

                QlmLicenseLib.IQlmCustomerInfo userInfo = new QlmLicenseLib.QlmCustomerInfo();
                var results = string.Empty;
                if (userInfo.ParseResults(ret, ref results))
                {
                    logApplicationEvent(CompName, 671, EventType.Information, "CreateLicenseKey", CallingUser(context),
                        string.Format("Created customer {0}", email));
                }
                else
                {
                    logApplicationEvent(CompName, 670, EventType.Error, "CreateLicenseKey", CallingUser(context), results);
                }

                // is_email is always added, and is_orderid and is_subscriptionid only when the
                // notification carries them. They are added alongside anything already parsed from
                // urlArgs.
                var args = new QlmLicenseLib.QlmArguments();
                args.DeserializeQueryString(urlArgs);
                args.ArgumentList.Add(new QlmLicenseLib.QlmArgument("is_email", email, "string"));
                if (!string.IsNullOrEmpty(orderInfo.TransactionID))
                {
                    args.ArgumentList.Add(new QlmLicenseLib.QlmArgument("is_orderid", orderInfo.TransactionID, "string"));
                }
                if (!string.IsNullOrEmpty(orderInfo.SubscriptionID))
                {
                    args.ArgumentList.Add(new QlmLicenseLib.QlmArgument("is_subscriptionid", orderInfo.SubscriptionID, "string"));
                }

                logApplicationEvent(CompName, 675, EventType.Information, "CreateLicenseKey", CallingUser(context), 
                    string.Format("Calling CreateActivationKeyFromArgs with args: {0}", urlArgs));
                // ret is overwritten with the key-creation reply, which ProcessItem then parses.
                license.CreateActivationKeyFromArgs(string.Empty, email, args, out ret);
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 681, EventType.Error, "CreateLicenseKey", CallingUser(context), 
                    string.Format("Error when creating an activation key. UrlArgs: {0}, Error: {1}", urlArgs, ex.Message));
            }

            return ret;
        }

        private DateTime GetDate(System.Collections.Specialized.NameValueCollection nvc, string property)
        {
            DateTime retVal = DateTime.MinValue;
            return retVal;
        }

        /// <summary>
        /// Unparsable text falls back to defValue through the swallowed exception.
        /// </summary>
        private int GetInt(System.Collections.Specialized.NameValueCollection nvc, string property, int defValue)
        {
            int retVal = defValue;
            try
            {
                retVal = Convert.ToInt32(nvc[property]);
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern for booleans: text other than true or false, in any case, yields defValue.
        /// </summary>
        private bool GetBool(System.Collections.Specialized.NameValueCollection nvc, string property, bool defValue)
        {
            bool retVal = defValue;
            try
            {
                retVal = Convert.ToBoolean(nvc[property]);
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Returns the collection value; defValue survives only if the indexer throws.
        /// </summary>
        private string GetString(System.Collections.Specialized.NameValueCollection nvc, string property, string defValue)
        {
            string retVal = defValue;
            try
            {
                retVal = nvc[property];
            }
            catch
            {
            }

            return retVal;
        }

        #endregion
        //
        #region private methods
        private void LogContextData(HttpContext context, string callingUser)
        {
            // Writes every form field and its value at Verbose level, so nothing appears unless
            // bit 8 is set in logginLevel.
            logApplicationEvent(CompName, 995, EventType.Verbose, "Paypal.ContextData.Form", callingUser, "Start LogContextData");

            if (context != null)
            {
                try
                {
                    if (context.Request.HasFormContentType)
                    {
                        logApplicationEvent(CompName, 996, EventType.Verbose, "Paypal.ContextData.Form", callingUser, 
                            string.Format("Context data, found {0} settings.", context.Request.Form.Keys.Count));
                        foreach (string key in context.Request.Form.Keys)
                        {
                            string information = string.Format("{0}={1}", key, context.Request.Form[key].ToString());
                            logApplicationEvent(CompName, 999, EventType.Verbose, "Paypal.ContextData.Form", callingUser, information);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logApplicationEvent(CompName, 997, EventType.Error, "Paypal.ContextData.Form", callingUser, ex.Message);
                }
            }
            else
            {
                logApplicationEvent(CompName, 998, EventType.Verbose, "Paypal.ContextData.Form", callingUser,
                    "Could not log context data, context is null.");
            }
        }

        /// <summary>
        /// Reads a form field as text. A missing field gives an empty string, and a repeated field
        /// gives its values joined by commas (StringValues.ToString). Non-form requests give an
        /// empty string, and read errors are logged at Information and also give an empty string.
        /// </summary>
        private string RequestValue(HttpContext context, string field)
        {
            string ret = string.Empty;
            try
            {
                if (context.Request.HasFormContentType)
                {
                    ret = context.Request.Form[field].ToString();
                }
                if (ret == null && ret == null)
                {
                    ret = string.Empty;
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 60, EventType.Information, "RequestValue", CallingUser(context), ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Passes when either receiver_email or the business field equals vendorCompanyEmail,
        /// ignoring letter case and surrounding spaces. With no vendor email configured, every
        /// notification passes with a warning. On rejection, message holds the reason text, which
        /// ProcessTransaction mails to the business.
        /// </summary>
        private bool ValidateMerchantIdentity(HttpContext context, OrderInfo orderInfo, out string message)
        {
            string callingUser = CallingUser(context);
            message = string.Empty;

            if (string.IsNullOrWhiteSpace(vendorCompanyEmail))
            {
                logApplicationEvent(CompName, 780, EventType.Warning, "ValidateMerchantIdentity", callingUser,
                    "The server property paypal/vendorCompanyEmail is not configured. For security reasons, " +
                    "it is strongly recommended to set this property to your PayPal account email.");
                return true;
            }

            string actualReceiverEmail = RequestValue(context, "receiver_email");
            string actualBusiness = orderInfo != null ? orderInfo.Business : RequestValue(context, "business");

            bool receiverMatches = !string.IsNullOrEmpty(actualReceiverEmail) &&
                string.Compare(actualReceiverEmail.Trim(), vendorCompanyEmail.Trim(), StringComparison.OrdinalIgnoreCase) == 0;
            bool businessMatches = !string.IsNullOrEmpty(actualBusiness) &&
                string.Compare(actualBusiness.Trim(), vendorCompanyEmail.Trim(), StringComparison.OrdinalIgnoreCase) == 0;

            // Both values must differ for rejection; one match is enough.
            if (!receiverMatches && !businessMatches)
            {
                string template = "Rejecting IPN: receiver/business '{0}'/'{1}' does not match configured vendorCompanyEmail '{2}'. " +
                    "Transaction: {3}";
                message = string.Format(template, actualReceiverEmail, actualBusiness, vendorCompanyEmail,
                    orderInfo != null ? orderInfo.TransactionID : string.Empty);
                logApplicationEvent(CompName, 781, EventType.Error, "ValidateMerchantIdentity", callingUser, message);
                return false;
            }

            logApplicationEvent(CompName, 782, EventType.Information, "ValidateMerchantIdentity", callingUser,
                string.Format("IPN bound to merchant '{0}'. Transaction: {1}",
                vendorCompanyEmail, orderInfo != null ? orderInfo.TransactionID : string.Empty));
            return true;
        }

        /// <summary>
        /// Returns the body of the first row found for the template name, or an empty string when
        /// there is no row, the body is empty, or an error occurs. The subject is set only together
        /// with a non-empty body. Errors are logged at Verbose, so they are hidden at the default
        /// level.
        /// </summary>
        private string GetEmailTemplateFromDB(HttpContext context, string emailTemplate, out string emailSubject)
        {
            string content = string.Empty;
            emailSubject = string.Empty;
            string callingUser = CallingUser(context);

            try
            {
                CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter adapter =
                    new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();

                // The adapter's built-in connection string is replaced with the request's one
                // whenever that is set; the other adapters in this class follow the same pattern.
                if (!string.IsNullOrEmpty(qlmServerHelperContext.ConnectionString))
                {
                    adapter.Connection.ConnectionString = qlmServerHelperContext.ConnectionString;
                }

                CalneLio.EmailTemplatesDs.EmailTemplatesDataTable dataTable =
                    adapter.GetEmailTemplate(emailTemplate);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    CalneLio.EmailTemplatesDs.EmailTemplatesRow row =
                        (CalneLio.EmailTemplatesDs.EmailTemplatesRow)dataTable.Rows[0];
                    content = row.EmailBody;
                    if (!string.IsNullOrEmpty(content))
                    {
                        emailSubject = row.EmailSubject;
                        logApplicationEvent(CompName, 570, EventType.Verbose, "LoadTemplate", callingUser, 
                            string.Format("Loaded template {0} from DB", emailTemplate));
                    }
                    else
                    {
                        logApplicationEvent(CompName, 571, EventType.Error, "LoadTemplate", callingUser,
                            string.Format("Found template {0} in DB but template was empty.", emailTemplate));
                    }
                }
                else
                {
                    logApplicationEvent(CompName, 572, EventType.Verbose, "LoadTemplate", callingUser, 
                        string.Format("Did not find template {0} in DB.", emailTemplate));
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName,572, EventType.Verbose, "LoadTemplate", callingUser, 
                    string.Format("Exception loading template {0} from DB. Error: {1}", emailTemplate, ex.Message));
            }

            return content;
        }

        /// <summary>
        /// Resolves a template name to DB content and decides its format. A name without a .html
        /// extension is first tried with .html appended, which marks the mail as HTML when found:
        /// 'Paypal.NewOrder' tries 'Paypal.NewOrder.html', then 'Paypal.NewOrder' as plain text. A
        /// name already ending in .html, in any case, is treated as HTML without a check. Returns
        /// an empty string when nothing is found.
        /// </summary>
        private string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string content = string.Empty;
            htmlFormat = false;
            emailSubject = string.Empty;
            try
            {
                if (string.Compare(Path.GetExtension(emailTemplate), ".html", true) != 0)
                {
                    string htmlTemplate = emailTemplate + ".html";
                    content = GetEmailTemplateFromDB(context, htmlTemplate, out emailSubject);
                    if (!string.IsNullOrEmpty(content))
                    {
                        htmlFormat = true;
                    }
                }
                else
                {
                    htmlFormat = true;
                }

                if (string.IsNullOrEmpty(content))
                {
                    // The subject from this second lookup replaces any from the first.
                    content = GetEmailTemplateFromDB(context, emailTemplate, out emailSubject);
                }
                else
                {
                    logApplicationEvent(CompName, 580, EventType.Verbose, "LoadTemplate", CallingUser(context),
                        content);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 105, EventType.Error, "LoadTemplate", CallingUser(context), ex.Message);
            }

            return content;
        }

        /// <summary>
        /// Cuts the text between the first two %ItemTemplate% markers out into ItemTemplate and
        /// leaves one marker in its place. 'Hi
        /// %ItemTemplate%&lt;p&gt;%keys%&lt;/p&gt;%ItemTemplate% Bye' gives ItemTemplate
        /// '&lt;p&gt;%keys%&lt;/p&gt;' and returns 'Hi %ItemTemplate% Bye'. With fewer than two
        /// markers, the text is returned unchanged and ItemTemplate stays empty. Marker matching is
        /// case-sensitive.
        /// </summary>
        private string ParseTemplate(HttpContext context, string template, out string ItemTemplate)
        {
            ItemTemplate = string.Empty;
            string retVal = string.Empty;
            try
            {
                using (StringReader reader = new StringReader(template))
                {
                    string fullText = reader.ReadToEnd();
                    int indx1 = fullText.IndexOf(itemTemplate, 0);
                    int indx2 = (-1);
                    if (indx1 != (-1))
                    {
                        logApplicationEvent(CompName, 600, EventType.Verbose, "ParseTemplate", CallingUser(context), "Found item template.");
                        indx2 = fullText.IndexOf(itemTemplate, indx1 + itemTemplate.Length);
                        if (indx2 != (-1))
                        {
                            logApplicationEvent(CompName, 601, EventType.Verbose, "ParseTemplate", CallingUser(context), "Found end item template.");
                            // In the example, the markers sit at 3 and 30 and the marker is 14
                            // characters long, so the block starts at 17 with length 30 − 3 − 14 =
                            // 13.
                            ItemTemplate = fullText.Substring(indx1 + itemTemplate.Length, indx2 - indx1 - itemTemplate.Length);
                            // Text after the second marker is kept, including any further markers,
                            // which are not processed.
                            retVal = fullText.Substring(0, indx1) + itemTemplate + fullText.Substring(indx2 + itemTemplate.Length);
                        }
                        else
                        {
                            retVal = fullText;
                            logApplicationEvent(CompName, 602, EventType.Warning, "ParseTemplate", CallingUser(context), "Missing end item template.");
                        }
                    }
                    else
                    {
                        retVal = fullText;
                        logApplicationEvent(CompName, 603, EventType.Warning, "ParseTemplate", CallingUser(context), "Missing start item template.");
                    }
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 105, EventType.Error, "ParseTemplate", CallingUser(context), ex.Message);
            }

            logApplicationEvent(CompName, 605, EventType.Verbose, "ParseTemplate", CallingUser(context), 
                string.Format("Item template: {0}", ItemTemplate));
            return retVal;
        }

        /// <summary>
        /// Line-based form that counts only lines consisting exactly of the marker. The first
        /// marker line stays in the output; the lines up to the next marker line go to
        /// ItemTemplate, and that closing line is dropped. Every kept line gets a trailing newline.
        /// Without a closing marker, all remaining lines end up in ItemTemplate.
        /// </summary>
        private string ParseTemplate_Old(HttpContext context, string template, out string ItemTemplate)
        {
            ItemTemplate = string.Empty;
            string retVal = string.Empty;
            bool isItemTemplate = false;
            try
            {
                using (StringReader reader = new StringReader(template))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A marker line toggles between body and item collection.
                        if (line == itemTemplate)
                        {
                            if (isItemTemplate)
                            {
                                isItemTemplate = false;
                            }
                            else
                            {
                                isItemTemplate = true;
                                retVal = retVal + line + "\n";
                            }
                        }
                        else
                        {
                            if (isItemTemplate)
                            {
                                ItemTemplate = ItemTemplate + line + "\n";
                            }
                            else
                            {
                                retVal = retVal + line + "\n";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 105, EventType.Error, "ParseTemplate", CallingUser(context), ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Replaces %field% with the field's form value, ignoring case, for each name in
        /// paypal/paypalFields (comma-separated) or, when that is empty, in paypalVariables; then
        /// it replaces %CompanyName%. Missing fields are replaced with empty text, so %quantity%
        /// disappears when the form has no quantity. On error, the text processed so far is
        /// returned. It is applied to both the mail body and the subject.
        /// </summary>
        private string ReplacePaypalVariables(HttpContext context, string content)
        {
            string ret = content;
            try
            {
                string paypalFields = pmgr.GetServerPropertyNow(context, "paypal", "paypalFields", "");
                StringCollection paypalFieldsCol = new StringCollection();
                if (!string.IsNullOrEmpty(paypalFields))
                {
                    paypalFieldsCol.AddRange(paypalFields.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    paypalFieldsCol = paypalVariables;
                }

                foreach (string s in paypalFieldsCol)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        string var = "%" + s + "%";
                        // Each placeholder is replaced with the bare field, without any item
                        // index.
                        ret = ReplaceString(ret, var, RequestValue(context, s), StringComparison.OrdinalIgnoreCase);
                    }
                }

                ret = ReplaceString(ret, "%CompanyName%", companyName, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 610, EventType.Error, "ReplacePaypalVariables", CallingUser(context), ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Expands the item template once per item and joins the results, each followed by the HTML
        /// or plain line break. For each item it fills the paypalVariables placeholders, then
        /// %keys% with the item's keys. It then fills either the columns of the license row found
        /// for the item's key (through QlmEmailTemplatesMgr) or, when there is no row,
        /// %ProductName%, %MajorVersion% and %MinorVersion% from the item name and arguments.
        /// </summary>
        private string ReplaceItemVariables(HttpContext context,
            string ItemTemplate, List<ItemData> Items, bool htmlFormat)
        {
            string cn = CallingUser(context);
            string replacedItemContent = string.Empty;

            try
            {
                string dateFormat = pmgr.GetServerPropertyNow(context, "regional", "emailDateFormat", "d");
                QlmServerUtils.QlmEmailTemplatesMgr emailTemplatesMgr = new QlmServerUtils.QlmEmailTemplatesMgr(qlmServerHelperContext, commEncKey, dateFormat);

                foreach (ItemData itemData in Items)
                {
                    logApplicationEvent(CompName, 540, EventType.Verbose, "ReplaceItemVariables", cn, 
                        string.Format("Starting to process item template for item {0}: {1}", itemData.ItemIndex, ItemTemplate));

                    string replacedItemTemplate = ItemTemplate;
                    foreach (string s in paypalVariables)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            string var = "%" + s + "%";
                            // Lookup order for a placeholder is name+index, then name_index, then
                            // the bare name. For item 2, option_selection1 tries
                            // option_selection12, option_selection1_2, then option_selection1; a
                            // single-item order uses index 0.
                            string itemKey = s + itemData.ItemIndex;
                            string itemValue = RequestValue(context, itemKey);
                            if (string.IsNullOrEmpty(itemValue))
                            {
                                string underscoreItemKey = s + "_" + itemData.ItemIndex;
                                itemKey = underscoreItemKey;
                                itemValue = RequestValue(context, underscoreItemKey);
                                if (string.IsNullOrEmpty(itemValue))
                                {
                                    itemKey = s;
                                    itemValue = RequestValue(context, itemKey);
                                    if (!string.IsNullOrEmpty(itemValue))
                                    {
                                        logApplicationEvent(CompName, 545, EventType.Verbose, "ReplaceItemVariables", cn, 
                                            string.Format("Found value for: {0}. Replacing {1} with {2}", itemKey, var, itemValue));
                                    }
                                }
                                else
                                {
                                    logApplicationEvent(CompName, 550, EventType.Verbose, "ReplaceItemVariables", cn,
                                     string.Format("Found value for: {0}. Replacing {1} with {2}", itemKey, var, itemValue));
                                }
                            }
                            else
                            {
                                logApplicationEvent(CompName, 555, EventType.Verbose, "ReplaceItemVariables", cn, 
                                  string.Format("Found value for: {0}. Replacing {1} with {2}", itemKey, var, itemValue));
                            }

                            if (!string.IsNullOrEmpty(itemValue))
                            {
                                replacedItemTemplate = ReplaceString(replacedItemTemplate, var, itemValue, StringComparison.OrdinalIgnoreCase);
                            }
                            else if (s.Contains("quantity"))
                            {
                                replacedItemTemplate = ReplaceString(replacedItemTemplate, var, "1", StringComparison.OrdinalIgnoreCase);
                                logApplicationEvent(CompName, 560, EventType.Verbose, "ReplaceItemVariables", cn,
                                    string.Format("Did not find any value for quantity field. Defaulting to 1."));
                            }
                            else
                            {
                                logApplicationEvent(CompName, 565, EventType.Verbose, "ReplaceItemVariables", cn,
                                    string.Format("No value found for: {0}.", var));
                            }
                        }
                    }

                    logApplicationEvent(CompName, 590, EventType.Verbose, "ReplaceItemVariables", cn, 
                                    string.Format("Finished replacing paypal variables in {0}", replacedItemTemplate));

                    // %keys% is filled before the DB lookup, so the key text is present even when
                    // no license row is found.
                    replacedItemTemplate = ReplaceString(replacedItemTemplate, "%keys%", itemData.ActivationKeys, StringComparison.CurrentCultureIgnoreCase);

                    logApplicationEvent(CompName, 595, EventType.Verbose, "ReplaceItemVariables", cn,
                                    string.Format("Finished replacing keys variables in {0}", replacedItemTemplate));

                    // item_name wins; is_productname from the arguments is the fallback.
                    string productName = itemData.itemName;
                    if (string.IsNullOrEmpty(productName))
                    {
                        productName = GetArg(itemData.ArgsTable, "is_productname", string.Empty);
                    }

                    string activationKeys = itemData.ActivationKeys;
                    if (!string.IsNullOrEmpty(activationKeys))
                    {
                        // Only the first key in the list is examined, because every branch below
                        // ends the loop with break.
                        char[] sep = { ';', '\n', ',' };
                        string[] keys = activationKeys.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string key in keys)
                        {
                            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter =
                            new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();

                            if (!string.IsNullOrEmpty(qlmServerHelperContext.ConnectionString))
                            {
                                adapter.Connection.ConnectionString = qlmServerHelperContext.ConnectionString;
                            }

                            // Dashes, literal backslash-n text and <br/> are stripped from the key
                            // before the DB lookup.
                            string licKeyNoDash = key.Replace("-", "");
                            licKeyNoDash = licKeyNoDash.Replace("\\n", "");
                            licKeyNoDash = licKeyNoDash.Replace("<br/>", "");

                            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dataTable =
                                adapter.GetLicenseInfo(licKeyNoDash);

                            logApplicationEvent(CompName, 700, EventType.Verbose, "ReplaceItemVariables", cn,
                                    string.Format("Querying DB for activation key {0}.", licKeyNoDash));

                            if (dataTable != null && dataTable.Rows.Count > 0)
                            {
                                CalneLio.LicenseInfoDs.qryLicenseInfoRow row =
                                    (CalneLio.LicenseInfoDs.qryLicenseInfoRow)dataTable.Rows[0];

                                logApplicationEvent(CompName, 705, EventType.Verbose, "ReplaceItemVariables", cn,
                                    string.Format("Replacing values from database record with {0} columns for item: {1}.",
                                    (int)row.Table.Columns.Count, replacedItemTemplate));

                                // The first matching row's columns fill the remaining placeholders
                                // through the template manager, which formats dates with
                                // regional/emailDateFormat.
                                replacedItemTemplate = emailTemplatesMgr.ReplaceVariables(context, row, row.Table.Columns, replacedItemTemplate);
                                break;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(productName))
                                {
                                    string major = GetArg(itemData.ArgsTable, "is_majorversion", string.Empty);
                                    string minor = GetArg(itemData.ArgsTable, "is_minorversion", string.Empty);
                                    logApplicationEvent(CompName, 585, EventType.Verbose, "ReplaceItemVariables", cn,
                                        string.Format("Replacing product info {0} {1}.{2} in {3}", productName, major, minor, replacedItemTemplate));

                                    replacedItemTemplate = ReplaceString(replacedItemTemplate, "%ProductName%", productName, StringComparison.CurrentCultureIgnoreCase);
                                    replacedItemTemplate = ReplaceString(replacedItemTemplate, "%MajorVersion%", major, StringComparison.CurrentCultureIgnoreCase);
                                    replacedItemTemplate = ReplaceString(replacedItemTemplate, "%MinorVersion%", minor, StringComparison.CurrentCultureIgnoreCase);
                                    break;
                                }
                                else
                                {
                                    logApplicationEvent(CompName, 145, EventType.Error, "ReplaceItemVariables", cn, "Product name was not specified in item_name nor item_name1.");
                                    break;
                                }
                            }
                        }
                    }

                    // The separator follows the format chosen by LoadTemplate, not sendHtmlEmail.
                    if (htmlFormat)
                    {
                        replacedItemContent = replacedItemContent + replacedItemTemplate + lineBreakHtml;
                    }
                    else
                    {
                        replacedItemContent = replacedItemContent + replacedItemTemplate + lineBreakPlain;
                    }
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 611, EventType.Error, "ReplaceItemVariables", CallingUser(context), ex.Message);
            }

            return replacedItemContent;
        }

        /// <summary>
        /// Reads the user and password of the 'Paypal' row in the commerce provider table. It
        /// returns true whenever that row exists, even when user or password are null (they stay
        /// empty), and false when there is no row or on error. A password flagged as encrypted is
        /// passed through QlmLicenseLib.IsLangResource.SetResource with Unicode encoding before
        /// use.
        /// </summary>
        private bool GetPaypalCommerceProviderCredentials(HttpContext context, out string user, out string pwd)
        {
            bool ret = false;
            string cn = CallingUser(context);

            user = string.Empty;
            pwd = string.Empty;

            try
            {
                CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter adapter =
                    new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();

                if (!string.IsNullOrEmpty(qlmServerHelperContext.ConnectionString))
                {
                    adapter.Connection.ConnectionString = qlmServerHelperContext.ConnectionString;
                }

                CalneLio.CommerceProvidersDs.CommerceProvidersDataTable table = adapter.GetProvider("Paypal");
                if (table != null && table.Rows != null && table.Rows.Count > 0)
                {
                    CalneLio.CommerceProvidersDs.CommerceProvidersRow row =
                        (CalneLio.CommerceProvidersDs.CommerceProvidersRow)table.Rows[0];

                    if (!row.IsUserNull())
                    {
                        user = row.User;
                    }
                    else
                    {
                        logApplicationEvent(CompName, 645, EventType.Information,
                            "GetPaypalCommerceProviderCredentials", cn, "Paypal credentials: user is null.");
                    }

                    bool isEncrypted = false;
                    if (!row.IsPwdEncryptedNull())
                    {
                        // A null flag is treated as not encrypted, so the stored password is used
                        // as it is.
                        isEncrypted = Convert.ToBoolean(row.PwdEncrypted);
                    }
                    else
                    {
                        logApplicationEvent(CompName, 650, EventType.Information,
                            "GetPaypalCommerceProviderCredentials", cn, "Paypal credentials: pwdencrypted is null.");
                    }

                    string dbPwd = string.Empty;
                    if (!row.IsPwdNull())
                    {
                        dbPwd = row.Pwd;
                    }
                    else
                    {
                        logApplicationEvent(CompName, 655, EventType.Information,
                            "GetPaypalCommerceProviderCredentials", cn, "Paypal credentials: pwd is null.");
                    }

                    if (!string.IsNullOrEmpty(dbPwd))
                    {
                        if (isEncrypted)
                        {
                            pwd = QlmLicenseLib.IsLangResource.SetResource(dbPwd, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()), Encoding.Unicode);
                        }
                        else
                        {
                            pwd = dbPwd;
                        }
                    }
                    else
                    {
                        logApplicationEvent(CompName, 660, EventType.Information,
                            "GetPaypalCommerceProviderCredentials", cn, "Paypal credentials: dbpwd is null.");
                    }

                    // Reaching this point counts as success even if both values are empty.
                    ret = true;
                }
                else
                {
                    logApplicationEvent(CompName, 640, EventType.Error,
                        "GetPaypalCommerceProviderCredentials", cn, "Did not find paypal in DB.");
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 620, EventType.Error,
                    "GetPaypalCommerceProviderCredentials", cn, ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Order matters. Order-level placeholders are filled in the body first, while it still
        /// holds the single %ItemTemplate% marker, and only then is the marker replaced by the
        /// expanded items, so the item text never passes through ReplacePaypalVariables.
        /// </summary>
        private string ParseAndReplaceEmail(HttpContext context, string emailContent, string ItemTemplate,
            List<ItemData> Items, bool htmlFormat)
        {
            string retVal = emailContent;
            string cn = CallingUser(context);

            try
            {
                var request = context.Request;
                retVal = ReplacePaypalVariables(context, retVal);
                string itemContent = ReplaceItemVariables(context, ItemTemplate, Items, htmlFormat);
                retVal = ReplaceString(retVal, "%ItemTemplate%", itemContent, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 125, EventType.Error, "ParseAndReplaceEmail", cn, ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Chains LoadTemplate, ParseTemplate and ParseAndReplaceEmail. The format logged first is
        /// the configured default; LoadTemplate then sets the real format through the out
        /// parameter. A template that is not found gives empty content, so the mail body is empty.
        /// </summary>
        private string ApplyEmailTemplate(HttpContext context, string emailTemplate,
            List<ItemData> Items, out bool isHtmlFormat, out string emailSubject)
        {
            isHtmlFormat = sendHtmlEmail;

            logApplicationEvent(CompName, 575, EventType.Information, "ApplyEmailTemplate", CallingUser(context),
                string.Format("Mail format HTML: {0}", isHtmlFormat.ToString()));

            string content = LoadTemplate(context, emailTemplate, out isHtmlFormat, out emailSubject);
            string ItemTemplate = string.Empty;
            string coreContent = ParseTemplate(context, content, out ItemTemplate);

            return ParseAndReplaceEmail(context, coreContent, ItemTemplate, Items, isHtmlFormat);
        }

        /// <summary>
        /// Mails the keys of all items to payer_email, sent from receiver_email. Template choice
        /// for renewals is the first item with is_emailtemplate_renew; otherwise, or if none has
        /// it, the first item with is_emailtemplate; else Paypal.NewOrder.html.
        /// paypal/sendMailForSubscriptionRenewal and paypal/sendMailForInitialOrder, both default
        /// true, can suppress the mail.
        /// </summary>
        private void SendCustomerActivationKey(HttpContext context, List<ItemData> Items, bool isSubscriptionRenewal)
        {
            var request = context.Request;
            string payerEmail = RequestValue(context, "payer_email");
            string receiverEmail = RequestValue(context, "receiver_email");
            bool htmlFormat = false;
            string emailTemplate = string.Empty;
            string emailSubject;

            if (isSubscriptionRenewal)
            {
                bool sendMailForSubscriptionRenewal = pmgr.GetServerProperty(context, "paypal", "sendMailForSubscriptionRenewal", true);
                if (sendMailForSubscriptionRenewal == false)
                {
                    logApplicationEvent(CompName, 755, EventType.Information, "SendCustomerActivationKey", CallingUser(context),
                        string.Format("Skipping sending subscription renewal email because sendMailForSubscriptionRenewal is {0}", sendMailForSubscriptionRenewal));
                    return;
                }

                // ArgsTable was filled by ProcessItem, which may already have set is_emailtemplate
                // to Paypal.RenewSubscription.html for renewals without a template of their own.
                foreach (ItemData act in Items)
                {
                    if (act.ArgsTable.ContainsKey("is_emailtemplate_renew"))
                    {
                        emailTemplate = act.ArgsTable["is_emailtemplate_renew"].ToString();
                        break;
                    }
                }
            }
            else
            {
                bool sendMailForInitialOrder = pmgr.GetServerProperty(context, "paypal", "sendMailForInitialOrder", true);
                if (sendMailForInitialOrder == false)
                {
                    logApplicationEvent(CompName, 760, EventType.Information, "SendCustomerActivationKey", CallingUser(context),
                        string.Format("Skipping sending new order email because sendMailForInitialOrder is {0}", sendMailForInitialOrder));
                    return;
                }
            }

            // For renewals this is reached when no item named a renewal template.
            if (string.IsNullOrEmpty(emailTemplate))
            {
                foreach (ItemData act in Items)
                {
                    if (act.ArgsTable.ContainsKey("is_emailtemplate"))
                    {
                        emailTemplate = act.ArgsTable["is_emailtemplate"].ToString();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(emailTemplate))
            {
                emailTemplate = "Paypal.NewOrder.html";
            }

            string emailContent = ApplyEmailTemplate(context, emailTemplate, Items, out htmlFormat, out emailSubject);

            // A template without a subject gets a default; %CompanyName% and the other
            // placeholders in it are filled on the next line.
            if (string.IsNullOrEmpty(emailSubject))
            {
                emailSubject = "Your purchase with %CompanyName%";
            }
            emailSubject = ReplacePaypalVariables(context, emailSubject);
            SendMail(context, receiverEmail, payerEmail, emailSubject, emailContent, htmlFormat);
        }

        /// <summary>
        /// Works like SendCustomerActivationKey with Paypal.CancelSubscription.html as the default
        /// template and no property to suppress the mail.
        /// </summary>
        private void SendCustomerCancellation(HttpContext context, List<ItemData> Items)
        {
            var request = context.Request;
            string payerEmail = RequestValue(context, "payer_email");
            string receiverEmail = RequestValue(context, "receiver_email");
            bool htmlFormat = false;
            string emailTemplate = "Paypal.CancelSubscription.html";
            string emailSubject;

            // There is no break, so the last item with is_emailcancel decides the template.
            foreach (ItemData act in Items)
            {
                if (act.ArgsTable.ContainsKey("is_emailcancel"))
                {
                    emailTemplate = act.ArgsTable["is_emailcancel"].ToString();
                }
            }

            string emailContent = ApplyEmailTemplate(context, emailTemplate, Items, out htmlFormat, out emailSubject);

            if (string.IsNullOrEmpty(emailSubject))
            {
                emailSubject = "Order Cancellation from %CompanyName%";
            }

            emailSubject = ReplacePaypalVariables(context, emailSubject);
            SendMail(context, receiverEmail, payerEmail, emailSubject, emailContent, htmlFormat);
        }

        /// <summary>
        /// Writes one row to the DB event log when the event type's bit is set in logginLevel:
        /// Warning (2) passes at level 3, Verbose (8) does not. Every exception is swallowed,
        /// including a missing QlmContext before InitContext or a DB failure, so logging never
        /// interrupts processing. The timestamp is local time.
        /// </summary>
        private void logApplicationEvent(string source, int eventID, EventType a, string category,string user, string details)
        {
            try
            {
                int type = (int)a;
                if ((logginLevel & type) == type)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter =
                        new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                    if (!string.IsNullOrEmpty(qlmServerHelperContext.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = qlmServerHelperContext.ConnectionString;
                    }

                    adapter.AddEvent(source, eventID, (short)type, DateTime.Now,
                        category, user, details.Trim());
                }
            }

            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Replaces every occurrence of oldValue using the given comparison, scanning left to right
        /// without overlap. For s 'a%X%b%x%', oldValue '%X%', ignore case and newValue '1': the
        /// match at 1 appends 'a' and '1', the search resumes at 4 and matches at 5, appending 'b'
        /// and '1', then nothing is found from 8 and the empty tail is appended, giving 'a1b1'. A
        /// null s gives null, an empty oldValue returns s, and a null newValue replaces with
        /// nothing.
        /// </summary>
        private string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            int lastIndex, currentIndex;
            int index;
            System.Text.StringBuilder newS;
            string ret;

            try
            {
                if (s == null)
                    return null;

                if (string.IsNullOrEmpty(oldValue))
                    return s;

                index = oldValue.Length;
                currentIndex = 0;
                lastIndex = 0;
                newS = new System.Text.StringBuilder();

                do
                {
                    currentIndex = s.IndexOf(oldValue, currentIndex, comparisonType);
                    if (currentIndex < 0)
                    {
                        newS.Append(s, lastIndex, s.Length - lastIndex);
                    }
                    else
                    {
                        newS.Append(s, lastIndex, currentIndex - lastIndex);
                        newS.Append(newValue);
                        // Resuming after the match means inserted text is never rescanned, so a
                        // newValue that contains oldValue cannot loop forever.
                        currentIndex = currentIndex + index;
                        lastIndex = currentIndex;
                    }
                }
                while (currentIndex >= 0);
                ret = newS.ToString();
            }
            catch (Exception ex)
            {
                // On any error, the original string is returned unchanged.
                logApplicationEvent("QlmPaypalIpn", 150, EventType.Information, "logApplicationEvent", string.Empty, ExceptionFormatter.GetExceptionText(ex));
                return s;
            }

            return ret;
        }



        /// <summary>
        /// Returns the identity name when there is one, else the remote IP address, else an empty
        /// string; a null context also gives an empty string.
        /// </summary>
        private string CallingUser(HttpContext context)
        {
            string ret = string.Empty;
            if (context != null)
            {
                ret = context.User.Identity.Name;
                if (string.IsNullOrEmpty(ret))
                {
                    try
                    {
                        ret = context.Connection.RemoteIpAddress?.ToString() ?? string.Empty;
                    }
                    catch
                    {
                    }
                }
            }
            return ret;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Builds the argument string for a single-item notification. It concatenates, with no
        /// separator, the productNameField value and the custom field (unless
        /// paypal/ignoreCustomArgument is set), each only if it passes validateProductArgument.
        /// When both give nothing, item_number is tried and then item_name, each through
        /// GetCustomArg. A valid custom value alone gives just that value.
        /// </summary>
        private string GetProductArgument(HttpContext context)
        {
            string ret = string.Empty;
            string callingUser = CallingUser(context);
            if (!string.IsNullOrEmpty(productNameField))
            {
                string productNameValue = RequestValue(context, productNameField);
                if (!string.IsNullOrEmpty(productNameValue) && validateProductArgument(productNameValue))
                {
                    ret = ret + productNameValue;
                }
            }

            // The custom field is skipped entirely when paypal/ignoreCustomArgument is true.
            if (!pmgr.GetServerPropertyNow(context, "paypal", "ignoreCustomArgument", false))
            {
                string productNameValue = RequestValue(context, "custom");
                if (!string.IsNullOrEmpty(productNameValue) && validateProductArgument(productNameValue))
                {
                    ret = ret + productNameValue;
                }
            }

            // The item_number and item_name fallbacks run only while nothing has been found.
            if (string.IsNullOrEmpty(ret))
            {
                ret = ret + GetCustomArg(context, 0, "item_number");
            }

            if (string.IsNullOrEmpty(ret))
            {
                ret = ret + GetCustomArg(context, 0, "item_name");
            }

            if (!string.IsNullOrEmpty(ret))
            {
                ret = ret.Trim();
            }
            logApplicationEvent(CompName, 725, EventType.Verbose, "GetProductArgument", callingUser, 
                        string.Format("Found argument for paypal item: {0}", ret));
            return ret.Trim();
        }

        /// <summary>
        /// Cart variant. The item_number argument for this index is appended even when the shared
        /// fields already produced text, unless paypal/ignoreItemNumberArgument is set, and
        /// item_name is tried only when everything else is empty. The productNameField and custom
        /// values are order-wide, so every item in the cart receives them.
        /// </summary>
        private string GetProductArgument(HttpContext context, int index)
        {
            string ret = string.Empty;
            string callingUser = CallingUser(context);
            if (!string.IsNullOrEmpty(productNameField))
            {
                string productNameValue = RequestValue(context, productNameField);
                if (!string.IsNullOrEmpty(productNameValue) && validateProductArgument(productNameValue))
                {
                    logApplicationEvent(CompName, 525, EventType.Verbose, "GetProductArgument", callingUser, 
                        string.Format("Found argument for item {0}: {1}", index, productNameValue));
                    ret = ret + productNameValue;
                }
            }

            if (!pmgr.GetServerPropertyNow(context, "paypal", "ignoreCustomArgument", false))
            {
                string productNameValue = RequestValue(context, "custom");
                if (!string.IsNullOrEmpty(productNameValue) && validateProductArgument(productNameValue))
                {
                    logApplicationEvent(CompName, 530, EventType.Verbose, "GetProductArgument", callingUser, 
                        string.Format("Found argument for item {0}: {1}", index, productNameValue));
                    ret = ret + productNameValue;
                }
            }

            // Appended without a separator after any custom text.
            if (!pmgr.GetServerPropertyNow(context, "paypal", "ignoreItemNumberArgument", false))
            {
                ret = ret + GetCustomArg(context, index, "item_number");
            }

            if (string.IsNullOrEmpty(ret))
            {
                ret = ret + GetCustomArg(context, index, "item_name");
            }

            if (!string.IsNullOrEmpty(ret))
            {
                ret = ret.Trim();
            }

            return ret;
        }

        /// <summary>
        /// For index 2 and up, reads name+index; for index 0 or 1, reads the bare name and falls
        /// back to name1. The value is then looked up as a server property name: a stored value
        /// wins; otherwise the raw value is kept only if it passes validateProductArgument.
        /// item_number2=X returns the property named X if one is set, else X itself when valid,
        /// else an empty string.
        /// </summary>
        private string GetCustomArg(HttpContext context, int index, string payPalVariableName)
        {
            string ret = string.Empty;

            if (index > 1)
            {
                string s1 = RequestValue(context, payPalVariableName + index.ToString());
                string s2 = GetItemIDArgument(context, s1);
                if (string.IsNullOrEmpty(s2))
                {
                    if (validateProductArgument(s1))
                    {
                        ret = ret + s1;
                    }
                }
                else
                {
                    ret = ret + s2;
                }
            }
            else
            {
                string s1 = RequestValue(context, payPalVariableName);
                if (string.IsNullOrEmpty(s1))
                {
                    s1 = RequestValue(context, payPalVariableName + "1");
                }
                string s2 = GetItemIDArgument(context, s1);
                if (string.IsNullOrEmpty(s2))
                {
                    if (validateProductArgument(s1))
                    {
                        ret = ret + s1;
                    }
                }
                else
                {
                    ret = ret + s2;
                }

                logApplicationEvent(CompName, 535, EventType.Verbose, "GetProductArgument", CallingUser(context), 
                    string.Format("Found argument for item {0}: {1}, DbArg: {2}, CustomArg={3}", index, s1, s2, ret));
            }

            return ret;
        }

        /// <summary>
        /// Looks up a server property named by the item ID with an empty category; empty when there
        /// is none.
        /// </summary>
        private string GetItemIDArgument(HttpContext context, string itemID)
        {
            return pmgr.GetServerPropertyNow(context, string.Empty, itemID, string.Empty);
        }

        /// <summary>
        /// Validates the product argument.
        /// </summary>
        /// <param name="arg">The custom arg to validate.</param>
        /// <returns>true if valid</returns>
        private bool validateProductArgument(string arg)
        {

            // Accepts only non-empty text whose lowercase form contains a marker from the resource
            // table; anything else is not used as a product argument.
            if (string.IsNullOrEmpty(arg))
            {
                return false;
            }

            return arg.ToLower().Contains(StringTable.GetResourceString(232807));
        }

        public string PaypalUrl
        {
            get { return paypalUrl; }
            set { paypalUrl = value; }
        }

        /// <summary>
        /// GetHttpWebServiceUrl - Returns the URL used for HTTP calls to the web service
        /// </summary>
        /// <returns>HTTP web service URL</returns>
        public string GetHttpWebServiceUrl()
        {
            // URLs recognized by IsAspNet are returned unchanged; others get one resource-table
            // substring replaced by another.
            if (IsAspNet(qlmWebUrl))
            {
                return qlmWebUrl;
            }
            return qlmWebUrl.Replace(StringTable.GetResourceString(243377), StringTable.GetResourceString(243355));
        }

        public string QlmWebUrl
        {
            get { return qlmWebUrl; }
            set { qlmWebUrl = value; }
        }

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string VendorCompanyEmail
        {
            get { return vendorCompanyEmail; }
            set { vendorCompanyEmail = value; }
        }

        public string QlmVersion
        {
            get { return qlmVersion; }
            set { qlmVersion = value; }
        }

        /// <summary>
        /// Convert Paypal datatype to .net
        /// </summary>
        private bool ParseDateTime(string paypalDatetime, out DateTime retValue)
        {
            // Parses PayPal's time text against six fixed formats in the invariant culture: hour
            // with or without a leading zero, month abbreviation with or without a dot, and a PST
            // or PDT suffix. Failure gives MinValue and false. A parsed value is shifted by eight
            // hours for both suffixes and then converted with the machine's current time zone.
            DateTime datetime;
            TimeZone tz;
            string[] formats = { 
                                   "HH:mm:ss MMM. dd, yyyy PST",
                                   "HH:mm:ss MMM. dd, yyyy PDT",
                                   "H:mm:ss MMM. dd, yyyy PST",
                                   "H:mm:ss MMM. dd, yyyy PDT",
                                   "H:mm:ss MMM dd, yyyy PST",
                                   "H:mm:ss MMM dd, yyyy PDT"
                               };

            if (!(DateTime.TryParseExact(paypalDatetime, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime)))
            {
                retValue = DateTime.MinValue;
                return false;
            }

            DateTime newDatetime = datetime.AddHours(8);
            tz = System.TimeZone.CurrentTimeZone;
            retValue = tz.ToLocalTime(newDatetime);
            return true;
        }

        /// <summary>
        /// Paypal duration strings are formatted by number + unit of time.
        ///  Day = D
        ///  Week = W
        ///  Month = M
        ///  Year = Y
        /// </summary>
        private int GetSubscriptionDuration(string duration)
        {
            // Turns period3 text into days: the last character is the unit and the rest is the
            // count, with a month as 30 days and a year as 365. '7 D' → 7, '2 W' → 14, '3 M' → 90,
            // '1 Y' → 365. Empty text, an unknown unit such as '5 X', or a non-numeric count gives
            // -1; lowercase units are accepted as well.
            int retVal;

            if (string.IsNullOrEmpty(duration))
                return -1;

            try
            {
                duration = duration.Trim();
                // A one-character value such as 'M' leaves an empty count, which makes
                // Convert.ToInt32 throw; the error is logged and -1 returned.
                string timeFormat = duration.Substring(duration.Length - 1, 1);
                duration = duration.Substring(0, duration.Length - 1);
                retVal = Convert.ToInt32(duration);

                switch (timeFormat.ToUpper())
                {
                    case "D":
                        return retVal;
                    case "W":
                        return retVal * 7;
                    case "M":
                        return retVal * 30;
                    case "Y":
                        return retVal * 365;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 735, EventType.Error, "GetSubscriptionDuration", string.Empty, 
                    string.Format("Cannot get subscription duration {0}, ex:{1}", duration, ExceptionFormatter.GetExceptionText(ex)));
            }

            return -1;
        }

        /// <summary>
        /// Adds a duration to a date and returns it as a sortable datetime string.
        /// </summary>
        /// <param name="start">Start date</param>
        /// <param name="duration">Subscription duration in days.</param>
        /// <returns>Sortable datetime string.</returns>
        private string GetQlmDateTimeString(DateTime start, int duration)
        {
            // Returns start plus duration days in the sortable 's' pattern (yyyy-MM-ddTHH:mm:ss);
            // a negative duration moves the date back.
            DateTime subscrExpiryDate = start.AddDays(duration);
            return subscrExpiryDate.ToString("s");
        }

        /// <summary>
        /// Retrieves license from database, if one is found.
        /// </summary>
        /// <param name="subscr_id">Subscription id to check.</param>
        /// <param name="activationKey">license found.</param>
        /// <param name="orderDate">Date that the license was created, in UTC time.</param>
        /// <param name="subscriptionExpiryDate">Expiry date of the subscription that bought this license.</param>
        /// <param name="message">errorMessage.</param>
        /// <returns>true if a license was found.</returns>
        private bool RetrieveExistingActivationKey(string subscr_id,
            out string activationKey, out DateTime orderDate, out DateTime subscriptionExpiryDate, out string message)
        {
            // Queries the license server with qryLicenseInfoFromSubscrId and the argument
            // is_subscr_id=<id>, and reads only the first row returned. It returns true only when
            // that row has an activation key; the order and expiry dates are read independently
            // and default to MinValue. Parse or network failures are logged and return false.
            bool treatAsNewOrder = false;
            string argName;

            activationKey = string.Empty;
            orderDate = DateTime.MinValue;
            subscriptionExpiryDate = DateTime.MinValue;
            message = string.Empty;

            try
            {
                // An empty ID returns false without a call; the finally block still resets TLS.
                if (string.IsNullOrEmpty(subscr_id))
                    return false;

                argName = "is_subscr_id=" + subscr_id;
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                logApplicationEvent(CompName, 265, EventType.Information, "RetrieveExistingActivationKey", string.Empty,
                    string.Format("Looking for license with query: {0} and argument: {1}", subscr_id, argName));

                string responseDataSchema = string.Empty;
                string responseDataXml = string.Empty;
                // Widened for the license server call and narrowed again in finally.
                EnableAllSecurityProtocols(this.currentContext);
                license.GetDataSetEx(qlmWebUrl, "qryLicenseInfoFromSubscrId", argName, ref responseDataSchema, out responseDataXml);

                logApplicationEvent(CompName, 340, EventType.Information, "RetrieveExistingActivationKey", string.Empty,
                    string.Format("Response: {0}, schema: {1}", responseDataXml, responseDataSchema));

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                message = string.Empty;

                if (license.ParseResults(responseDataXml, ref licenseInfo, ref message))
                {
                    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(responseDataSchema);
                    if (ds != null)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = ds.Tables[0].Rows[0];
                            // Column names come from Brilanor.ColumnNames; a null value in any of
                            // them is logged and leaves the default.
                            if (row.IsNull(Brilanor.ColumnNames.ActivationKey) == false)
                            {
                                activationKey = Convert.ToString(row[Brilanor.ColumnNames.ActivationKey]);
                                logApplicationEvent(CompName, 345, EventType.Information, "RetrieveExistingActivationKey", string.Empty, "activationKey: " + activationKey);
                                treatAsNewOrder = true;
                            }
                            else
                            {
                                logApplicationEvent(CompName, 270, EventType.Error, "RetrieveExistingActivationKey", string.Empty,
                                    string.Format("Existing subscription did not have activationKey, data: {0}", subscr_id));
                            }

                            if (row.IsNull(Brilanor.ColumnNames.OrderDate) == false)
                            {
                                orderDate = (DateTime)row[Brilanor.ColumnNames.OrderDate];
                                logApplicationEvent(CompName, 355, EventType.Information, "RetrieveExistingActivationKey", string.Empty,
                                    string.Format("orderDate: {0}", orderDate.ToUniversalTime()));
                            }
                            else
                            {
                                orderDate = DateTime.MinValue;
                                logApplicationEvent(CompName, 350, EventType.Error, "RetrieveExistingActivationKey", string.Empty,
                                    string.Format("Existing subscription did not have orderDate."));
                            }

                            if (row.IsNull(Brilanor.ColumnNames.SubscriptionExpiryDate) == false)
                            {
                                subscriptionExpiryDate = (DateTime)row[Brilanor.ColumnNames.SubscriptionExpiryDate];
                                logApplicationEvent(CompName, 356, EventType.Information, "RetrieveExistingActivationKey", string.Empty,
                                    string.Format("subscriptionExpiryDate: {0}", subscriptionExpiryDate.ToUniversalTime()));
                            }
                            else
                            {
                                subscriptionExpiryDate = DateTime.MinValue;
                                logApplicationEvent(CompName, 351, EventType.Error, "RetrieveExistingActivationKey", string.Empty,
                                    string.Format("Existing subscription did not have subscriptionExpiryDate."));
                            }
                        }
                        else
                        {
                            logApplicationEvent(CompName, 285, EventType.Information, "RetrieveExistingActivationKey", string.Empty,
                                string.Format("Subscription {0} exist.", subscr_id));
                        }
                    }
                    else
                    {
                        logApplicationEvent(CompName, 290, EventType.Error, "RetrieveExistingActivationKey", string.Empty,
                            string.Format("Could not parse schema for existing subscription {0}.", subscr_id));
                    }
                }
                else
                {
                    logApplicationEvent(CompName, 275, EventType.Error, "RetrieveExistingActivationKey", string.Empty, message);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 280, EventType.Error, "RetrieveExistingActivationKey", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                EnablePaypalSecurityProtocol(CurrentHttpContext);
            }
            return treatAsNewOrder;
        }

        /// <summary>
        /// Retrieves license from database, if one is found.
        /// </summary>
        /// <param name="order_id">Order id to check existing license for.</param>
        /// <param name="subscr_id">Subscription id to check existing license for.</param>
        /// <param name="activationKeys">Activation keys found.</param>
        /// <param name="message">error message, if applicable.</param>
        /// <returns>true if at least one license was found.</returns>
        private bool RetrieveExistingLicenseKeys(string order_id, string subscr_id,
            out List<string> activationKeys, out string message)
        {
            // Collects the activation keys of every row matching the order and/or subscription ID
            // through qryLicenseInfoFromOrderId; rows without a key value are logged and skipped.
            // Returns true when at least one key was added. Order T1 with subscription S1 gives
            // the argument is_orderid=T1&is_subscr_id=S1, and only S1 gives is_subscr_id=S1.
            bool result = false;
            activationKeys = new List<string>();
            message = string.Empty;

            try
            {
                string argName = string.Empty;
                // With neither ID, the query runs with an empty argument.
                if (!string.IsNullOrEmpty(order_id))
                {
                    argName = argName + string.Format("is_orderid={0}", order_id);
                }
                if (!string.IsNullOrEmpty(subscr_id))
                {
                    if (!string.IsNullOrEmpty(argName))
                    {
                        argName = argName + "&";
                    }
                    argName = argName + string.Format("is_subscr_id={0}", subscr_id);
                }
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                logApplicationEvent(CompName, 460, EventType.Information, "RetrieveExistingLicenseKeys", string.Empty, 
                    string.Format("Looking for license with query: {0} and argument: {2}", order_id, subscr_id, argName));

                string responseDataSchema = string.Empty;
                string responseDataXml = string.Empty;

                EnableAllSecurityProtocols(this.currentContext);
                license.GetDataSetEx(qlmWebUrl, "qryLicenseInfoFromOrderId", argName, ref responseDataSchema, out responseDataXml);

                logApplicationEvent(CompName, 465, EventType.Information, "RetrieveExistingLicenseKeys", string.Empty,
                    string.Format("Response: {0}, schema: {1}", responseDataSchema, responseDataXml));

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                message = string.Empty;

                if (license.ParseResults(responseDataXml, ref licenseInfo, ref message))
                {
                    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(responseDataSchema);
                    if (ds != null)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                if (row.IsNull(StringTable.GetResourceString(252723)) == false)
                                {
                                    string activationKey = Convert.ToString(row[StringTable.GetResourceString(252723)]);
                                    logApplicationEvent(CompName, 470, EventType.Information, "RetrieveExistingLicenseKeys", string.Empty, "activationKey: " + activationKey);
                                    result = true;
                                    activationKeys.Add(activationKey);
                                }
                                else
                                {
                                    logApplicationEvent(CompName, 475, EventType.Error, "RetrieveExistingLicenseKeys", string.Empty,
                                        string.Format("Existing subscription did not have activationKey, data: {0}", subscr_id));
                                }
                            }
                        }
                        else
                        {
                            logApplicationEvent(CompName, 480, EventType.Information, "RetrieveExistingLicenseKeys", string.Empty,
                                string.Format(StringTable.GetResourceString(246811), subscr_id));
                        }
                    }
                    else
                    {
                        logApplicationEvent(CompName, 485, EventType.Error, "RetrieveExistingLicenseKeys", string.Empty,
                            string.Format(StringTable.GetResourceString(246984), subscr_id));
                    }
                }
                else
                {
                    logApplicationEvent(CompName, 490, EventType.Error, "RetrieveExistingLicenseKeys", string.Empty, message);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 495, EventType.Error, "RetrieveExistingLicenseKeys", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                EnablePaypalSecurityProtocol(CurrentHttpContext);
            }

            return result;
        }

        /// <summary>
        /// Sends Expduration=&lt;days&gt; for the key through UpdateLicenseInfo, so 365 becomes
        /// 'Expduration=365', and logs the server message as a success or an error.
        /// </summary>
        private bool UpdateSubscriptionLength(string activationKey, int duration, out string message)
        {
            bool result = false;
            message = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                logApplicationEvent(CompName, 300, EventType.Information, "UpdateSubscriptionLength", string.Empty,
                    string.Format("Renew Subscription, activationKey: {0}", activationKey));

                // The duration is in days, as produced by GetSubscriptionDuration.
                string changes = string.Format("Expduration={0}", Convert.ToString(duration));
                EnableAllSecurityProtocols(this.currentContext);
                if (license.UpdateLicenseInfo(qlmWebUrl, activationKey, changes, out message))
                {
                    logApplicationEvent(CompName, 305, EventType.Information, "UpdateSubscriptionLength", string.Empty,
                        message);
                }
                else
                {
                    logApplicationEvent(CompName, 310, EventType.Error, "UpdateSubscriptionLength", string.Empty,
                        message);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 315, EventType.Error, "UpdateSubscriptionLength", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                EnablePaypalSecurityProtocol(CurrentHttpContext);
            }

            return result;
        }

        /// <summary>
        /// Applies a change string from the resource table to the key through UpdateLicenseInfo.
        /// TLS is widened for the call and reset in finally.
        /// </summary>
        private bool RefundLicenseKey(string activationKey, out string message)
        {
            bool result = false;
            message = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                logApplicationEvent(CompName, 380, EventType.Information, "RefundLicenseKey", string.Empty,
                    string.Format("Refund license, activationKey: {0}", activationKey));

                string changes = string.Format(StringTable.GetResourceString(258296));
                EnableAllSecurityProtocols(this.currentContext);
                if (license.UpdateLicenseInfo(qlmWebUrl, activationKey, changes, out message))
                {
                    // On success, the server message is replaced by a formatted resource text
                    // naming the key.
                    message = string.Format(StringTable.GetResourceString(258248), activationKey);
                    logApplicationEvent(CompName, 385, EventType.Information, "RefundLicenseKey", string.Empty,
                        message);
                }
                else
                {
                    logApplicationEvent(CompName, 390, EventType.Error, "RefundLicenseKey", string.Empty,
                        message);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 395, EventType.Error, "RefundLicenseKey", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                EnablePaypalSecurityProtocol(CurrentHttpContext);
            }

            return result;
        }

        /// <summary>
        /// Same pattern as RefundLicenseKey, with a different change string from the resource table
        /// and no rewrite of the server message.
        /// </summary>
        private bool DeactivateLicenseKey(string activationKey, out string message)
        {
            bool result = false;
            message = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = CreateLicenseLibLicense();

                logApplicationEvent(CompName, 500, EventType.Information, "DeactivateLicenseKey", string.Empty,
                    string.Format("Deactivate license, activationKey: {0}", activationKey));

                string changes = string.Format(StringTable.GetResourceString(259856));
                EnableAllSecurityProtocols(this.currentContext);

                if (license.UpdateLicenseInfo(qlmWebUrl, activationKey, changes, out message))
                {
                    logApplicationEvent(CompName, 505, EventType.Information, "DeactivateLicenseKey", string.Empty,
                        message);
                }
                else
                {
                    logApplicationEvent(CompName, 510, EventType.Error, "DeactivateLicenseKey", string.Empty,
                        message);
                }
            }
            catch (Exception ex)
            {
                logApplicationEvent(CompName, 515, EventType.Error, "DeactivateLicenseKey", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                EnablePaypalSecurityProtocol(CurrentHttpContext);
            }

            return result;
        }

        /// <summary>
        /// Create a Lib Lic
        /// </summary>
        /// <returns></returns>
        private QlmLicenseLib.QlmLicense CreateLicenseLibLicense()
        {
            // Each call builds a fresh QlmLicense bound to the current qlmWebUrl and the static
            // keys from SetConfiguration, so settings read in InitializeSettings apply to every
            // later call.
            QlmLicenseLib.QlmLicense ret = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            ret.DefaultWebServiceUrl = qlmWebUrl;
            ret.CommunicationEncryptionKey = commEncKey;
            ret.AdminEncryptionKey = adminEncKey;

            logApplicationEvent(CompName, 750, EventType.Information, "CreateLicenseLibLicense", string.Empty,
                        string.Format("Created lib license, using URL: {0}, Lib version: {1}", qlmWebUrl, QlmLicenseLib.QlmConstants.AppVersion.ToString()));

            return ret;
        }

        protected bool IsAspNet(string webServiceUrl)
        {
            // Case-insensitive check for a resource-table marker in the URL; a null URL throws.
            bool isAspNet = webServiceUrl.ToLower().Contains(StringTable.GetResourceString(259708));
            return isAspNet;
        }
        #endregion

        /// <summary>
        /// Per-item state carried from parsing through key creation to the email: the argument
        /// string, the form index, the parsed arguments, the resulting key text and the
        /// subscription data.
        /// </summary>
        protected class ItemData
        {
            /// <summary>
            /// Taken from item_name or item_nameN; the constructors turn null into an empty string.
            /// </summary>
            public string itemName;
            /// <summary>
            /// Grows as ProcessItem appends is_quantity, is_subscr_id and is_expduration.
            /// </summary>
            private string urlArgs;
            /// <summary>
            /// 0 for a single-item notification and N for item N of a cart; ReplaceItemVariables
            /// uses it to find numbered form fields.
            /// </summary>
            private int itemIndex;
            private string emailTemplate;
            private int subscriptionDuration;
            private DateTime subscriptionExpiryDate;
            /// <summary>
            /// Either the key text joined with line breaks by the response parser, or the existing
            /// key found for the subscription.
            /// </summary>
            private string activationKeys;
            /// <summary>
            /// Set by ProcessItem from urlArgs before anything else; the template entries it adds,
            /// such as is_emailtemplate, live only here and not in urlArgs.
            /// </summary>
            private Hashtable argsTable;
            public string ActivationKeys
            {
                get
                {
                    return activationKeys;
                }
                set
                {
                    activationKeys = value;
                }
            }
            public Hashtable ArgsTable
            {
                get
                {
                    return argsTable;
                }
                set
                {
                    argsTable = value;
                }
            }
            public string UrlArgs
            {
                get
                {
                    return urlArgs;
                }
                set
                {
                    urlArgs = value;
                }
            }
            public int ItemIndex
            {
                get
                {
                    return itemIndex;
                }
                set
                {
                    itemIndex = value;
                }
            }
            public string EmailTemplate
            {
                get
                {
                    return emailTemplate;
                }
                set
                {
                    emailTemplate = value;
                }
            }

            /// <summary>
            /// Days from period3, or -1 when it is missing or unreadable.
            /// </summary>
            public int SubscriptionDuration
            {
                get { return subscriptionDuration; }
                set { subscriptionDuration = value; }
            }

            /// <summary>
            /// The expiry stored for the existing subscription, used as the base date when
            /// renewing.
            /// </summary>
            public DateTime SubscriptionExpiryDate
            {
                get { return subscriptionExpiryDate; }
                set { subscriptionExpiryDate = value; }
            }

            public ItemData()
            {
            }

            /// <summary>
            /// A null item name is stored as an empty string; the index stays 0.
            /// </summary>
            public ItemData(string args, string _itemName)
            {
                UrlArgs = args;
                if (_itemName == null)
                {
                    _itemName = string.Empty;
                }
                itemName = _itemName;
            }

            public ItemData(string args, int indx, string _itemName)
            {
                UrlArgs = args;
                ItemIndex = indx;
                if (_itemName == null)
                {
                    _itemName = string.Empty;
                }
                itemName = _itemName;
            }
        }

        /// <summary>
        /// Order-level fields copied from the notification at the start of ProcessTransaction;
        /// CallingUser only labels log entries.
        /// </summary>
        protected class OrderInfo
        {
            public string Business;
            public string PayerEmail;
            public string CallingUser;
            public string PaymentStatus;
            public string TransactionType;
            public string TransactionID;
            public string SubscriptionID;

            public OrderInfo()
            {
            }
        }
    }
}
