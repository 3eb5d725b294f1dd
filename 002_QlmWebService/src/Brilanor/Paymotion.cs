/*
 * Turns Paymotion purchase notifications into license actions for the QLM server, and answers that
 * server's key and response calls over HTTP. WebHookHandler checks a signature, loads the XML
 * event and dispatches on its event_name attribute. The builders emit a customer action followed
 * by one order-item action per product. Per-product URL arguments come from server properties
 * keyed by the first '/'-separated segment of product_id, with "_subscription" appended for
 * subscription events. The key-writing overrides collect keys in m_strKeys and write them to the
 * HTTP context. The property getters fall back to fields of the current request when the
 * base-class fields are empty.
 */
using Brilanor;
using QlmServerHelper;
using QlmServerUtils;
using QlmshLib;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml;
using System.Data.SqlClient;
using System.Web;
using Microsoft.AspNetCore.Http;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;



namespace Brilanor
    // Paymotion webhook implementation
{
    /// <summary>
    /// Paymotion provider that plugs into ECommerceProvider; most of its state lives in base-class
    /// fields such as orderID, customerEmail, quantity and isResult, and m_context may be null when
    /// built without an HttpContext.
    /// </summary>
    public class Paymotion : ECommerceProvider
    {
        /// <summary>
        /// Reads per-product argument strings from server properties; WebHookHandler calls
        /// InitServerProperties on it before any product lookup.
        /// </summary>
        private QlmServerPropertyMgr m_qlmServerPropertyMgr;

        /// <summary>
        /// Constructor for use without a request, so m_context stays as the base leaves it and the
        /// request-based fallbacks in the getters are skipped.
        /// </summary>
        public Paymotion(QlmContext qlmContext) : base(qlmContext)
        {
            m_qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Constructor bound to a live request, which enables signature checking and the
        /// query-string fallbacks that depend on m_context.
        /// </summary>
        public Paymotion(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            m_qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
        }

        // Add the referrer value to the hashArguments being returned from the parsed ActivationKey.
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // An existing referrer entry is left untouched; only when it is absent is the form
                // field consulted.
                if (!hashArguments.Contains("referrer"))
                {
                    // The form value is stored under "is_avkey", not under "referrer", and only
                    // when it is non-empty.
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are reported through errorMessage rather than thrown, so the caller
                // must check that string.
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }

        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            // A null table is ignored, leaving every property at its current value.
            if (hashArguments == null)
            {
                return;
            }

            try
            {
                // Base properties are set first so the order_id and receipt_id handling below
                // overrides whatever the base assigned for those keys.
                base.SetPropertiesFromHashtable(hashArguments);

                // The double negation reduces to ContainsKey being true, so orderID is assigned
                // only when the key is present.
                if (!hashArguments.ContainsKey("order_id") == false)
                {
                    orderID = Convert.ToString(hashArguments["order_id"]);
                }

                if (!hashArguments.ContainsKey("receipt_id") == false)
                {
                    // Any exception in this method, including one from the base call, is swallowed
                    // by the empty catch, leaving the properties partly set.
                    receiptID = Convert.ToString(hashArguments["receipt_id"]);
                }
            }
            catch
            {
            }
        }

        //------------------------------------------------------------------------------------------------------------------------
        // Key Creation

        // Start key generation including the product id, and the desired product major and minor version.
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        // Write a key.
        public override void WriteKey(string strKey)
        {
            // Keys are joined with Constants.CR_LF, so writing "A" then "B" leaves m_strKeys as
            // "A", CR_LF, "B"; the first key is stored without a leading separator.
            if (m_strKeys.Length > 0)
            {
                m_strKeys += Constants.CR_LF + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        // Write a key.
        public override string WriteKeyEnd()
        {
            string strKeys = string.Empty;
            // Under API 2.0 an upgrade writes no keys here; WriteUpgradeLicenseResponse produces
            // that response instead.
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
            {
                return string.Empty;
            }

            // Without an HTTP context nothing is written and an empty string is returned, even if
            // keys were collected.
            if (m_context != null)
            {
                strKeys = m_strKeys;
                HttpContextWrite(m_strKeys);
            }
            return strKeys;
        }

        // End of key creation; finalize output.
        public override void WriteEnd()
        {
            // API 2.0 writes the result object only when it holds errors; API 1 writes it whenever
            // WriteEndResponse is set, whether or not it holds errors.
            if (HttpApiVersion == "2.0")
            {
                // API 2 returns an object
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                    {
                        HttpContextWrite(isResult.GetResult());
                    }
                }
            }
            else
            {
                // API 1 returns an error message
                if (isResult != null)
                {
                    if (WriteEndResponse)
                    {
                        HttpContextWrite(isResult.GetResult());
                    }
                }
            }
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // The message goes straight to the response; activationKey is not used.
            HttpContextWrite(msg);
        }

        //------------------------------------------------------------------------------------------------------------------------
        // Webhook implementation

        public override List<WebHookAction> WebHookHandler(string xml, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            List<WebHookAction> actions = new List<WebHookAction>();
            logMessage = string.Empty;
            // Server properties are loaded on every call so the product argument lookups below see
            // current settings.
            m_qlmServerPropertyMgr.InitServerProperties();
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // payload.
            doc.XmlResolver = null;
            try
            {
                // When validation fails, nothing is parsed and an empty action list is returned
                // with the reason in errorMessage.
                if (ValidateWebhookRequest(xml, sbError, sbLog))
                {
                    doc.LoadXml(xml);
                    // A missing /event element or event_name attribute throws a
                    // NullReferenceException, which the catch below records as an error.
                    string eventType = doc.SelectSingleNode("/event").Attributes["event_name"].Value;
                    // Only these two event names produce actions; any other event_name returns an
                    // empty list with no error.
                    if (eventType == "order.created.fixed_price")
                    {
                        GetWebHookAction_OrderCreated(doc, actions, sbError, sbLog);
                    }
                    else if (eventType == "order.created.subscription")
                    {
                        GetWebHookAction_SubscriptionCreated(doc, actions, sbError, sbLog);
                    }
                }
            }
            catch(Exception e)
            {
                sbError.AppendFormat("ERROR. {0}", TextHelpers.MachineFormattedText(e));
            }
            finally
            {
                // The finally block ensures errors and log text gathered before an exception still
                // reach the caller through the out parameters.
                errorMessage += sbError.ToString();
                logMessage = sbLog.ToString();
            }
            return actions;
        }

        private string GetDocumentContents(HttpRequest Request)
        {
            string documentContents = string.Empty;

            // Disposing the readers also disposes Request.Body, and reading starts at the stream's
            // current position, so this can run only once per request.
            using (Stream receiveStream = Request.Body)
            {
                // The true argument lets StreamReader pick the encoding from a byte-order mark,
                // defaulting to UTF-8.
                using (StreamReader readStream = new StreamReader(receiveStream, true))
                {
                    documentContents = readStream.ReadToEnd();
                }
            }
            return documentContents;
        }

        /// <summary>
        /// Returns true, without any check, when there is no HTTP context or no ProviderApiKey is
        /// configured.
        /// </summary>
        protected override bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // API Key Validation
            if (m_context != null)
            {
                if (!String.IsNullOrWhiteSpace(ProviderApiKey))
                {
                    // actual_signature is computed from the payload argument and only logged; the
                    // decision below uses the value computed from the request body.
                    string actual_signature = CalculateSha512Base64(payload, ProviderApiKey);
                    // The raw request body is reread here, so the signature is computed over the
                    // exact bytes the sender posted.
                    string xml = GetDocumentContents(m_context.Request);
                    string calculated_signature = CalculateSha512Base64(xml, ProviderApiKey);
                    string signatureString = m_context.Request.Headers["signature"];
                    sbLog.AppendFormat("Request body: {0}", xml);
                    sbLog.AppendLine();
                    sbLog.AppendFormat("calculated_signature: {0}, actual_signature: {1}, signature: {2}", 
                        calculated_signature, actual_signature, signatureString);
                    sbLog.AppendLine();
                    // The comparison is case-sensitive, so a signature header that differs from
                    // the computed Base64 text even in letter case is rejected.
                    if (String.Compare(calculated_signature, signatureString, false) != 0)
                    {
                        sbError.AppendFormat("Webhook request not valid: Signatures do not match");
                        sbError.AppendLine();
                        return false;
                    }
                    else
                    {
                        sbLog.AppendFormat("Webhook request valid");
                        sbLog.AppendLine();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the actions for a fixed-price order: first the customer action from /event/data,
        /// if present, then one order-item action per order_item element.
        /// </summary>
        private void GetWebHookAction_OrderCreated(XmlDocument doc, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            string orderID = string.Empty;
            XmlNode eventNode = doc.SelectSingleNode("/event");
            string subscriptionID = eventNode.Attributes["event_hash"].Value;
            string eventID = eventNode.Attributes["event_id"].Value;
            // The order ID joins event_id and event_hash, so event_id "42" with event_hash "abc"
            // gives "42-abc"; that value is shared by every item of the event.
            orderID = String.Format("{0}-{1}", eventID, subscriptionID);
            XmlNode data = doc.SelectSingleNode("/event/data");
            if (data != null)
            {
                // Only get the action if the data was valid; otherwise ignore the order.
                WebHookAction action = GetActionParameters_OrderCreated(data, sbError, sbLog);
                // This is the first action to run for this order, so update args; the remainder will just pass along the identifier.
                actions.Add(action);
            }

            // The "//order_item" path matches order_item elements at any depth in the document,
            // not only under data.
            XmlNodeList nodesOrderItem = doc.SelectNodes("//order_item");
            char[] paramSplitChar = { '/' };
            foreach(XmlNode node in nodesOrderItem)
            {
                sbLog.AppendFormat("Processing order item");
                sbLog.AppendLine();
                string productKey = string.Empty;
                string urlArgs = string.Empty;
                NameValueCollection productArgs = new NameValueCollection();
                // Only the first non-empty segment is kept, so product_id "1234/extra" gives the
                // key "1234"; a missing product_id attribute throws.
                string[] productParts = node.Attributes["product_id"].Value.Split(paramSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (productParts.Length > 0)
                {
                    productKey = productParts[0];
                    // An empty default means a product with no configured property gets empty
                    // urlArgs and an empty productArgs.
                    string serverProperty = m_qlmServerPropertyMgr.GetServerProperty(m_context, KEY_PAYMOTION_PRODUCT_ARGS, productKey, "");
                    if (!String.IsNullOrWhiteSpace(serverProperty))
                    {
                        urlArgs = serverProperty;
                        // Strip the leading separator of a set of arguments.
                        if (urlArgs.StartsWith("?") || urlArgs.StartsWith("&"))
                        {
                            urlArgs = urlArgs.Substring(1);
                        }
                        // ParseQueryString URL-decodes the values, while urlArgs keeps the raw
                        // encoded string for the action.
                        productArgs = HttpUtility.ParseQueryString(urlArgs);
                    }
                }

                string productName = node.Attributes["product_name"].Value;
                sbLog.AppendFormat("Product: {0}", productName);
                sbLog.AppendLine();
                NameValueCollection nvcQlm = new NameValueCollection();

                WebHookAction actionOrderItem = new WebHookAction();
                actionOrderItem.name = ECPStrings.KEY_ORDER_ITEM;
                actionOrderItem.urlArgs = urlArgs;
                try
                {
                    String.IsNullOrWhiteSpace(actionOrderItem.emailTemplate);
                } catch(Exception)
                {
                    // Just in case getting the action's Email Template results in an error.
                }
                // Each item carries the shared order ID and its own product name, plus
                // subscription fields when the item has expires_at.
                WebHookAction.AddOrUpdateNvcParameter(nvcQlm, ECPStrings.KEY_WEBHOOK_ORDER_ID, orderID);
                WebHookAction.AddOrUpdateNvcParameter(nvcQlm, "product_name", productName);
                AddSubscriptionDataToNvc(node, nvcQlm, subscriptionID);
                // The email template is overridden only when the configured arguments name one;
                // otherwise the action keeps its default.
                if (productArgs.Get("emailTemplate") != null)
                {
                    actionOrderItem.emailTemplate = productArgs.Get("emailTemplate");
                }

                actionOrderItem.nvc = nvcQlm;
                // Order-item actions request mail, whereas the customer action built by
                // GetActionParameters_OrderCreated does not.
                actionOrderItem.sendMail = true;

                actions.Add(actionOrderItem);
            }
        }

        private void AddSubscriptionDataToNvc(XmlNode node, NameValueCollection nvc, string subscriptionID)
        {
            // Items without an expires_at attribute get no subscription fields.
            if (node.SelectSingleNode("@expires_at") != null)
            {
                // The attribute must match "yyyy-MM-dd HH:mm:ss" exactly; any other form throws
                // FormatException, which ends the whole webhook call through its catch.
                DateTime expiryDate = DateTime.ParseExact(node.Attributes["expires_at"].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                WebHookAction.AddOrUpdateNvcParameter(nvc, "SubscriptionID", subscriptionID);
                // Only the date part is kept, reformatted as "yyyy-MM-dd".
                WebHookAction.AddOrUpdateNvcParameter(nvc, "Subscription_End_Date", expiryDate.ToString("yyyy-MM-dd"));
            }
        }

        /// <summary>
        /// Builds the actions for a subscription order in the same way as fixed-price orders,
        /// except that it adds no customer action and looks products up under a "_subscription"
        /// key.
        /// </summary>
        private void GetWebHookAction_SubscriptionCreated(XmlDocument doc, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            string orderID = string.Empty;
            XmlNode eventNode = doc.SelectSingleNode("/event");
            string subscriptionID = eventNode.Attributes["event_hash"].Value;
            string eventID = eventNode.Attributes["event_id"].Value;
            orderID = String.Format("{0}-{1}", eventID, subscriptionID);
            XmlNodeList nodesOrderItem = doc.SelectNodes("//order_item");
            char[] paramSplitChar = { '/' };
            foreach(XmlNode nodeOrderItem in nodesOrderItem)
            {
                sbLog.AppendFormat("Processing subscription item");
                sbLog.AppendLine();
                NameValueCollection productArgs = new NameValueCollection();
                string productKey = string.Empty;
                string urlArgs = string.Empty;
                string[] productParts = nodeOrderItem.Attributes["product_id"].Value.Split(paramSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (productParts.Length > 0)
                {
                    // The suffix keeps subscription arguments apart from fixed-price ones, so
                    // product_id "1234/x" looks up "1234_subscription".
                    productKey = productParts[0] + "_subscription";
                    string serverProperty = m_qlmServerPropertyMgr.GetServerProperty(m_context, KEY_PAYMOTION_PRODUCT_ARGS, productKey, "");
                    if (!String.IsNullOrWhiteSpace(serverProperty))
                    {
                        urlArgs = serverProperty;
                        // Strip the leading separator of a set of arguments.
                        if (urlArgs.StartsWith("?") || urlArgs.StartsWith("&"))
                        {
                            urlArgs = urlArgs.Substring(1);
                        }
                        productArgs = HttpUtility.ParseQueryString(urlArgs);
                    }
                }

                string productName = nodeOrderItem.Attributes["product_name"].Value;
                sbLog.AppendFormat("Product: {0}", productName);
                sbLog.AppendLine();
                NameValueCollection nvc = new NameValueCollection();

                WebHookAction actionOrderItem = new WebHookAction();
                actionOrderItem.name = ECPStrings.KEY_ORDER_ITEM;
                actionOrderItem.urlArgs = urlArgs;
                try
                {
                    String.IsNullOrWhiteSpace(actionOrderItem.emailTemplate);
                } catch(Exception)
                {
                    // Just in case getting the action's Email Template results in an error.
                }
                WebHookAction.AddOrUpdateNvcParameter(nvc, ECPStrings.KEY_WEBHOOK_ORDER_ID, orderID);
                WebHookAction.AddOrUpdateNvcParameter(nvc, "product_name", productName);
                AddSubscriptionDataToNvc(nodeOrderItem, nvc, subscriptionID);
                if (productArgs.Get("emailTemplate") != null)
                {
                    actionOrderItem.emailTemplate = productArgs.Get("emailTemplate");
                }

                actionOrderItem.nvc = nvc;
                actionOrderItem.sendMail = true;

                actions.Add(actionOrderItem);
            }
        }

        /// <summary>
        /// Builds the customer action from the data node, with sendMail false; it is added before
        /// any order item so the customer fields come first.
        /// </summary>
        private WebHookAction GetActionParameters_OrderCreated(XmlNode customerNode, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction();
            action.name = ECPStrings.KEY_CUSTOMER;

            // Fields to pass along to QLM (Email template, FormResponse)
            string fullName = GetParameter(customerNode, "name");
            string email = AddToNvc(nvc, customerNode, "email");
            // Storing the email in the base field means the CustomerEmail getter returns it
            // without going to the request.
            customerEmail = email;

            // The name is added even when empty, unlike the optional fields that AddToNvc skips.
            WebHookAction.AddOrUpdateNvcParameter(nvc, "name", fullName);
            // The address element only gates these fields; each one is read as a direct child of
            // the data node, not of address.
            if (customerNode.SelectSingleNode("address") != null)
            {
                AddToNvc(nvc, customerNode, "organization");
                AddToNvc(nvc, customerNode, "address_street");
                AddToNvc(nvc, customerNode, "address_street2");
                AddToNvc(nvc, customerNode, "address_state");
                AddToNvc(nvc, customerNode, "address_country");
                AddToNvc(nvc, customerNode, "address_city");
                AddToNvc(nvc, customerNode, "address_zip_code");
                AddToNvc(nvc, customerNode, "phone");
            }

            action.nvc = nvc;
            action.sendMail = false;

            return action;
        }
        private string GetParameter(XmlNode node, string tag)
        {
            // The tag is a relative XPath, so only direct children of node named tag are matched,
            // and the first match wins.
            XmlNode tagNode = node.SelectSingleNode(tag);
            if (tagNode != null)
            {
                return tagNode.InnerText;
            }
            return string.Empty;
        }

        // Add any parameters to an NameValueCollection
        private string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string value = GetParameter(node, tag);
            // Blank values are not added, but they are still returned, so callers such as the
            // email lookup can get an empty string.
            if (!String.IsNullOrWhiteSpace(value))
            {
                WebHookAction.AddOrUpdateNvcParameter(nvc, tag, value);
            }

            return value;
        }

        //------------------------------------------------------------------------------------------------------------------------

        // Order properties
        public override string OrderID
        {
            get
            {
                // The value is read from the query string at most once while it is non-empty, and
                // then cached in orderID.
                if (String.IsNullOrEmpty(orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, "order_id");
                    }
                }
                return orderID;
            }
        }
        public override string ReceiptID
        {
            get
            {
                if (String.IsNullOrEmpty(receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "receipt_id");
                    }
                }
                return receiptID;
            }
        }
        public override string CustomerEmail
        {
            get
            {
                if (String.IsNullOrWhiteSpace(customerEmail))
                {
                    if (m_context != null)
                    {
                        // billing_email takes precedence, and customer_email is tried only when
                        // billing_email is blank.
                        customerEmail = RequestQueryString(m_context.Request, "billing_email");

                        if (String.IsNullOrWhiteSpace(customerEmail))
                        {
                            customerEmail = RequestQueryString(m_context.Request, "customer_email");
                        }
                    }
                }
                return customerEmail;
            }
        }
        public override string CustomerName
        {
            get
            {
                if (String.IsNullOrEmpty(customerName))
                {
                    if (m_context != null)
                    {
                        // Try billing first
                        string name = RequestQueryString(m_context.Request, "billing_first_name");
                        // When billing_first_name is blank, first and last name are joined with a
                        // space, so "Ann" and "Lee" give "Ann Lee", and two missing parts give "
                        // ".
                        if (String.IsNullOrWhiteSpace(name))
                        {
                            string customerFirstName = RequestQueryString(m_context.Request, "customer_first_name");
                            string customerLastName = RequestQueryString(m_context.Request, "customer_last_name");
                            name = customerFirstName + " " + customerLastName;
                        }
                        // The request-derived name is returned without being stored, so
                        // customerName stays empty and the next call reads the request again.
                        return name;
                    }
                }
                return customerName;
            }
        }
        public override string CustomerCompany
        {
            get
            {
                // This getter and the address getters below follow one pattern: a set field wins,
                // otherwise a single query field is returned without caching, and with no context
                // the empty field is returned.
                if (String.IsNullOrEmpty(customerCompany))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "company");
                    }
                }
                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (String.IsNullOrEmpty(customerAddress1))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "billing_address");
                    }
                }
                return customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (String.IsNullOrEmpty(customerAddress2))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "address2");
                    }
                }
                return customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (String.IsNullOrEmpty(customerCity))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "billing_city");
                    }
                }
                return customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (String.IsNullOrEmpty(customerState))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "billing_state");
                    }
                }
                return customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (String.IsNullOrEmpty(customerZip))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "billing_zip");
                    }
                }
                return customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (String.IsNullOrEmpty(customerCountry))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "billing_country");
                    }
                }
                return customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (String.IsNullOrEmpty(customerPhone))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer_phone");
                    }
                }
                return customerPhone;
            }
        }
        public override string CustomerIP
        {
            get
            {
                // Always empty; Paymotion supplies no customer IP to this provider.
                return "";
            }
        }
        public override string CustomerNotes
        {
            get
            {
                // Always empty; no notes are taken from the request.
                return "";
            }
        }
        public override int Quantity
        {
            get
            {
                // RawQuantity uses -1 for "not found", which is mapped here to a default of one
                // license.
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    quantity = 1;
                }

                return quantity;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // The request is consulted only while quantity is still -1, and the parsed value
                // is cached in the field.
                if (quantity == -1)
                {
                    if (m_context != null)
                    {
                        int nqty = quantity;
                        string qty = "";
                        // Attempt to parse from a form or post.
                        try
                        {
                            // The form value is tried first, and its errors are ignored so the
                            // query string can still be read.
                            qty = RequestForm(m_context.Request, "maximum_licences_number");
                        } catch
                        {
                        }

                        try
                        { 
                            if (String.IsNullOrWhiteSpace(qty))
                            {
                                qty = RequestQueryString(m_context.Request, "maximum_licences_number");
                            }

                            if (!String.IsNullOrWhiteSpace(qty))
                            {
                                // A value that Val cannot parse throws into the empty catch,
                                // leaving nqty at -1.
                                nqty = Val(qty);
                            }
                        } catch
                        {
                        }

                        // When neither source has a value, quantity stays -1, so the lookup runs
                        // again on the next read.
                        quantity = nqty;
                    }
                }

                return quantity;
            }
        }

        //------------------------------------------------------------------------------------------------------------------------

        private string ParseCustomArg(string property)
        {
            if (m_context != null)
            {
                // The "custom" field is read from the form first and then from the query string.
                string value = RequestForm(m_context.Request, "custom");
                if (String.IsNullOrWhiteSpace(value))
                {
                    value = RequestQueryString(m_context.Request, "custom");
                }

                if (String.IsNullOrWhiteSpace(value))
                {
                    // Without a custom field, the property is read as an ordinary query parameter
                    // of the same name.
                    return RequestQueryString(m_context.Request, property); // Exact match. Quick way to match 1-1.
                }

                // The text is split on '=' and read as name/value pairs, so "plan=3" yields
                // ["plan", "3"], and a name without a following value is skipped by the bounds
                // check.
                string[] values = value.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < values.Length; i += 2)
                {
                    // Names are matched case-insensitively, and the first matching pair wins.
                    if (String.Compare(values[i], property, true) == 0 && i + 1 < values.Length)
                    {
                        return values[i + 1];
                    }
                }
            }

            return String.Empty;
        }
        //------------------------------------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------------------------------------

        // Maintenance properties
        public override int MaintenancePlan
        {
            get
            {
                // With a context the plan is recomputed on each read; without one the last stored
                // value is returned.
                if (m_context != null)
                {
                    string maintenancePlanString = ParseCustomArg(KEY_PAYMOTION_MAINTENANCE_PLAN);
                    try
                    {
                        if (String.IsNullOrWhiteSpace(maintenancePlanString))
                        {
                            // A missing plan argument maps to NotAPlan, and so does a value that
                            // Val cannot parse, through the catch below.
                            maintenancePlan = (int)ECommerceProvider.EMaintenancePlan.NotAPlan;
                        } else
                        {
                            maintenancePlan = Val(maintenancePlanString);
                        }
                    }
                    catch (Exception)
                    {
                        maintenancePlan = (int)ECommerceProvider.EMaintenancePlan.NotAPlan;
                    }
                }

                return maintenancePlan;
            }
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Responses to upgrades are written only under API 2.0; under other versions this
            // method writes nothing.
            if (HttpApiVersion == "2.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
                if (isResult != null)
                {
                    isResult.WriteResult(msg);
                }
            }
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Unlike upgrades, renewal responses are written whatever the API version, and the
            // message is also recorded in isResult when one exists.
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
            if (isResult != null)
            {
                isResult.WriteResult(msg);
            }
        }
    }
}
