/*
 * Adapts the base e-commerce provider to Paymotion orders. Webhook XML posts are checked against a
 * signature header, parsed, and turned into a list of WebHookAction entries. The overridden
 * properties supply order, customer and quantity data from the argument hashtable or from the
 * request query string and form. WebHookHandler validates the request and then dispatches on the
 * event status code to the approved-payment or recurring-charge handler, which read per-product
 * settings through the QlmServerPropertyMgr field and fill each action's name-value collection.
 * Keys are gathered into m_strKeys by WriteKey and emitted by WriteKeyEnd, and HttpApiVersion
 * together with the shared isResult writer decides what else reaches the response.
 */
using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

namespace Brilanor
{
    /// <summary>
    /// The order, receipt, customer and quantity fields used below are inherited. The getters fill
    /// them lazily from the current request while they are still blank.
    /// </summary>
    public class Paymotion : ECommerceProvider
    {
        /// <summary>
        /// Reads per-product server settings. WebHookHandler calls InitServerProperties on it
        /// before any product lookup is made.
        /// </summary>
        private QlmServerPropertyMgr qspm;

        /// <summary>
        /// Used when there is no HTTP request. The two-argument constructor also passes the request
        /// context to the base class.
        /// </summary>
        public Paymotion(QlmContext qlmContext) : base(qlmContext)
        {
            qspm = new QlmServerPropertyMgr(qlmContext);
        }

        public Paymotion(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context)
        {
            qspm = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Copies the form field referrer into the argument table under the key is_avkey, not under
        /// referrer. This happens only when the table has no referrer entry yet; an empty form
        /// value adds nothing. Any exception is reported through errorMessage instead of being
        /// thrown.
        /// </summary>
        public override void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }

        /// <summary>
        /// Runs the base mapping first. It then copies orderNumber into orderID and subscriptionID
        /// into receiptID; these are the same key names the webhook handlers put into each action's
        /// collection. A null table is ignored, and an exception ends the mapping silently while
        /// keeping whatever was already set.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null) return;
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("orderNumber"))
                {
                    orderID = hashArguments["orderNumber"].ToString();
                }
                if (hashArguments.Contains("subscriptionID"))
                {
                    receiptID = hashArguments["subscriptionID"].ToString();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Writes nothing, so the key output has no opening wrapper. Keys are only collected by
        /// WriteKey and emitted by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Joins keys with CRLF and puts no separator before the first one. For keys K1 then K2 the
        /// buffer becomes K1\r\nK2.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
                m_strKeys = m_strKeys + "\r\n" + strKey;
            else
                m_strKeys = strKey;
        }

        /// <summary>
        /// Outside the upgrade case below, the joined keys are written to the response and returned
        /// only when an HTTP context exists. Without one, nothing is written and an empty string is
        /// returned.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string result = string.Empty;
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
            {
                // AVADMIN-1042
                // Write nothing when API 2.0 is used and WriteType = UpgradeLicense. 
                // WriteUpgradeLicenseResponse handles all response writing in that case.
                return string.Empty;
            }
            if (m_context != null)
            {
                result = m_strKeys;
                HttpContextWrite(m_strKeys);
            }
            return result;
        }

        /// <summary>
        /// With API 1.0 the result document is written only when it holds errors, so a successful
        /// 1.0 call adds nothing here. With any other version the document is written whenever
        /// WriteEndResponse is set.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors)
                {
                    HttpContextWrite(isResult.GetResult());
                }
            }
            else if (isResult != null && WriteEndResponse)
            {
                HttpContextWrite(isResult.GetResult());
            }
        }

        /// <summary>
        /// Writes the message text straight to the response without wrapping it in the result
        /// document.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            HttpContextWrite(msg);
        }

        /// <summary>
        /// Returns the actions in the order they were added. A failed signature check, or an event
        /// status other than SA or RB, yields an empty list. Exceptions such as a missing node or
        /// attribute are caught into errorMessage, and any actions added before the failure are
        /// still returned. The finally block fills errorMessage and logMessage on every path.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string xml, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            StringBuilder sbErrors = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            // Loads the server properties before the handlers call GetServerProperty for each
            // product.
            qspm.InitServerProperties();
            var actions = new List<WebHookAction>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced by
            // the posted XML.
            doc.XmlResolver = null;
            try
            {
                // The signature is checked before the XML is parsed. On failure the error is
                // already in sbErrors and no actions are produced.
                if (ValidateWebhookRequest(xml, sbErrors, sbLog))
                {
                    doc.LoadXml(xml);
                    sbLog.AppendFormat("Loaded XML document");
                    sbLog.AppendLine();

                    XmlNode xnStatus = doc.SelectSingleNode("order/event");
                    // Throws if the event element or its status_code attribute is missing; the
                    // catch below turns that into an error message.
                    string statusCode = xnStatus.Attributes["status_code"].Value;
                    if (statusCode == "SA")
                    {
                        ProcessPaymentApproved(doc, actions, sbErrors, sbLog);
                    }
                    else if (statusCode == "RB")
                    {
                        ProcessRecurringChargeApproved(doc, actions, sbErrors, sbLog);
                    }
                }

            }
            catch (Exception e)
            {
                sbErrors.AppendFormat("Exception in Shopify WebHookHandler: {0}\n", e.Message);
            }
            finally
            {
                errorMessage += sbErrors.ToString();
                logMessage = sbLog.ToString();
            }

            return actions;
        }

        /// <summary>
        /// Reads the whole request body as UTF-8 text. The using blocks dispose both the reader and
        /// the request's body stream when done.
        /// </summary>
        private string getPayload(Microsoft.AspNetCore.Http.HttpRequest request)
        {
            string payload = string.Empty;
            using (Stream stream = request.Body)
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    payload = reader.ReadToEnd();
                }
            }
            return payload;
        }

        // Validate the authenticity of the Webhook request message
        protected override bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // With no HTTP context or an empty ProviderApiKey, no check is made and the method
            // returns true. Otherwise the request body is read again and hashed with the key
            // through CalculateSha512Base64. That hash is then compared with the value of the
            // signature request header.
            if (m_context != null && !String.IsNullOrEmpty(this.ProviderApiKey))
            {
                string payloadHash = CalculateSha512Base64(payload, this.ProviderApiKey);

                string requestPayloadString = getPayload(m_context.Request);
                string webhookHash = CalculateSha512Base64(requestPayloadString, this.ProviderApiKey);

                string requestHash = m_context.Request.Headers["X-Revenuewire-Signature"];
                sbLog.AppendFormat("Payload2: {0}", requestPayloadString);
                sbLog.AppendLine();

                // Compare requestHash with the computed hash
                sbLog.AppendFormat("Payload Hash1: {0}, Payload Hash2: {1}, Request Hash: {2}", webhookHash, payloadHash, requestHash);
                sbLog.AppendLine();
                // FixedTimeEquals does not stop early at the first differing byte. A missing
                // header or hash fails validation outright.
                if (requestHash == null || webhookHash == null ||
                    !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(webhookHash), Encoding.UTF8.GetBytes(requestHash)))
                {
                    sbError.AppendFormat("Paymotion request validation failed.");
                    sbError.AppendLine();
                    return false;
                }
                else
                {
                    sbLog.AppendFormat("Paymotion request validation succeeded.");
                    sbLog.AppendLine();
                }

            }
            return true;
        }
        #region Paymotion handlers

        //
        // ProcessPaymentApproved - Handles new orders by sending 'GetActivationKey'
        private void ProcessPaymentApproved(XmlDocument doc, List<WebHookAction> actions, StringBuilder sbErrors, StringBuilder sbLog)
        {
            string orderNumber = string.Empty;
            XmlNode xnOrder = doc.SelectSingleNode("order");
            string orderID = xnOrder.Attributes["id"].Value;
            string orderRef = xnOrder.Attributes["ref"].Value;
            // The order number joins the order's ref and id attributes with a hyphen, so ref ABC
            // and id 123 give ABC-123. The local orderID shadows the inherited field, which is
            // left unchanged.
            orderNumber = String.Format("{0}-{1}", orderRef, orderID);

            // Process first product; we check for database values specific to this product (SKU)
            XmlNode xnCustomer = doc.SelectSingleNode("order/customer");
            // The customer update action is added before any product action, so it comes first in
            // the returned list. Without a customer element no update action is added.
            if (xnCustomer != null)
            {
                WebHookAction ac = UpdateUserInformation(xnCustomer, sbErrors, sbLog);
                actions.Add(ac);
            }
            XmlNodeList xlProducts = doc.SelectNodes("order/products/item");
            // One GetActivationKey action is built for each item element.
            foreach (XmlNode node in xlProducts)
            {
                sbLog.AppendFormat("Processing first item");
                sbLog.AppendLine();
                string productID = string.Empty;
                string urlArgs = string.Empty;
                NameValueCollection urlArgNvc = new NameValueCollection();
                // Only the part of the sku before the first slash becomes the product id, so
                // PRO/annual gives PRO. An sku made only of slashes leaves productID empty and
                // skips the custom lookup. A missing sku attribute throws and ends the run through
                // the outer catch.
                string[] splitStr = node.Attributes["sku"].Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (splitStr.Length > 0)
                {
                    productID = splitStr[0];
                    // The custom server property for the product holds extra URL arguments, and a
                    // leading & or ? is dropped before parsing. For example,
                    // &is_emailtemplate=Welcome&x=1 becomes is_emailtemplate=Welcome&x=1, which is
                    // also the string stored in the action's urlArgs.
                    string customProductArgs = qspm.GetServerProperty(m_context, "custom", productID, "");
                    if (!String.IsNullOrEmpty(customProductArgs))
                    {
                        urlArgs = customProductArgs;
                        if (urlArgs.StartsWith("&") || urlArgs.StartsWith("?")) urlArgs = urlArgs.Substring(1);
                        urlArgNvc = HttpUtility.ParseQueryString(urlArgs);
                    }
                }
                // Throws when the item has no quantity attribute, which ends the whole webhook run
                // through the outer catch. Items handled earlier keep their actions.
                string quantity = node.Attributes["quantity"].Value;
                sbLog.AppendFormat("Parsed quantity: {0}", quantity);
                sbLog.AppendLine();
                NameValueCollection nvc = new NameValueCollection();
                WebHookAction ac2 = new WebHookAction();
                ac2.name = "GetActivationKey";
                ac2.urlArgs = urlArgs;
                nvc.Add("orderNumber", orderNumber);
                nvc.Add("quantity", quantity);
                AssignMaintenanceInfo(node, nvc, orderID);
                // AVADMIN-1102
                if (urlArgNvc["is_emailtemplate"] != null)
                {
                    ac2.emailTemplate = urlArgNvc["is_emailtemplate"];
                }
                ac2.nvc = nvc;
                // Key actions request mail, unlike the customer update action.
                ac2.sendMail = true;
                actions.Add(ac2);
            }
        }

        /// <summary>
        /// Only items with a recurring child get subscription data. The expiry is read from the
        /// item's own next_expected_date attribute, must match yyyy-MM-dd HH:mm:ss exactly, and is
        /// stored as is_expdate without the time. The order id is also stored as subscriptionID. A
        /// missing or misformatted date throws, and the webhook handler catches it.
        /// </summary>
        private void AssignMaintenanceInfo(XmlNode node, NameValueCollection nvc, string orderID)
        {
            XmlNode xnrecur = node.SelectSingleNode("recurring");
            if (xnrecur != null)
            {
                DateTime expDate = DateTime.ParseExact(node.Attributes["next_expected_date"].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                nvc.Add("subscriptionID", orderID);
                nvc.Add("is_expdate", expDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
        }

        // ProcessRecurringChargeApproved - Handles recurring billing by sending 'RenewSubscription'
        private void ProcessRecurringChargeApproved(XmlDocument doc, List<WebHookAction> actions, StringBuilder sbErrors, StringBuilder sbLog)
        {
            // Builds the same ref-id order number as the payment handler. No customer update
            // action is added for recurring charges.
            string orderNumber = string.Empty;
            XmlNode xnOrder = doc.SelectSingleNode("order");
            string orderID = xnOrder.Attributes["id"].Value;
            string orderRef = xnOrder.Attributes["ref"].Value;
            orderNumber = String.Format("{0}-{1}", orderRef, orderID);

            // Process first product; we check for database values specific to this product (SKU)
            XmlNodeList xlProducts = doc.SelectNodes("order/products/item");
            foreach (XmlNode node in xlProducts)
            {
                sbLog.AppendFormat("Processing first item");
                sbLog.AppendLine();
                NameValueCollection customProductArgNvc = new NameValueCollection();
                string productID = string.Empty;
                string customProductArgs = string.Empty;
                string[] splitStr = node.Attributes["sku"].Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (splitStr.Length > 0)
                {
                    // The custom lookup key is the product id with _renew appended, so sku
                    // PRO/annual reads the PRO_renew property. This lets renewals carry their own
                    // URL arguments and email template.
                    productID = splitStr[0] + "_renew";
                    string customProductArgs2 = qspm.GetServerProperty(m_context, "custom", productID, "");
                    if (!String.IsNullOrEmpty(customProductArgs2))
                    {
                        customProductArgs = customProductArgs2;
                        if (customProductArgs.StartsWith("&") || customProductArgs.StartsWith("?")) customProductArgs = customProductArgs.Substring(1);
                        customProductArgNvc = HttpUtility.ParseQueryString(customProductArgs);
                    }
                }
                string quantity = node.Attributes["quantity"].Value;
                sbLog.AppendFormat("Parsed quantity: {0}", quantity);
                sbLog.AppendLine();


                NameValueCollection nvc = new NameValueCollection();
                WebHookAction ac = new WebHookAction();
                // The collection layout matches GetActivationKey; only the action name and the
                // source of the custom arguments differ.
                ac.name = "RenewSubscription";
                ac.urlArgs = customProductArgs;
                nvc.Add("orderNumber", orderNumber);
                nvc.Add("quantity", quantity);
                AssignMaintenanceInfo(node, nvc, orderID);
                // AVADMIN-1102
                if (customProductArgNvc["is_emailtemplate"] != null)
                {
                    ac.emailTemplate = customProductArgNvc["is_emailtemplate"];
                }
                ac.nvc = nvc;
                ac.sendMail = true;
                actions.Add(ac);
            }
        }

        // AVADMIN-1090
        private WebHookAction UpdateUserInformation(XmlNode node, StringBuilder sbErrors, StringBuilder sbLog)
        {
            // Updating the customer information will AddOrUpdate their information in the database. 
            // If the email address is not found, a new entry is added to the QLM database. Otherwise, the email is updated. 
            NameValueCollection custNvc = new NameValueCollection();
            // The name entry is always added, even when empty, while email and the address fields
            // are added only when they are not empty.
            WebHookAction ac = new WebHookAction();
            ac.name = "UpdateUserInformation";
            string name = GetNodeString(node, "name");
            string email = AddToNvc(custNvc, node, "email");
            // Storing the email in customerEmail makes the CustomerEmail getter return it without
            // looking at the request.
            customerEmail = email;
            custNvc.Add("name", name);
            // The address element only acts as a switch. Company, phone and address values are
            // read as direct children of the customer node, not from inside address.
            if (node.SelectSingleNode("address") != null)
            {
                AddToNvc(custNvc, node, "company");
                AddToNvc(custNvc, node, "phone_number");
                AddToNvc(custNvc, node, "address1");
                AddToNvc(custNvc, node, "address2");
                AddToNvc(custNvc, node, "city");
                AddToNvc(custNvc, node, "region");
                AddToNvc(custNvc, node, "zip_postal");
                AddToNvc(custNvc, node, "country");
            }
            ac.nvc = custNvc;
            // This action only updates user data, so no mail is requested.
            ac.sendMail = false;
            return ac;
        }

        /// <summary>
        /// Returns the inner text of the first matching child, or an empty string when that child
        /// is missing, so callers never get null.
        /// </summary>
        private string GetNodeString(XmlNode node, string tag)
        {
            XmlNode n = node.SelectSingleNode(tag);
            if (n != null)
            {
                return n.InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Skips empty values so missing XML fields leave no key in the collection, but still
        /// returns the value, possibly empty, to the caller.
        /// </summary>
        private string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string value = GetNodeString(node, tag);
            if (!String.IsNullOrEmpty(value))
                nvc.Add(tag, value);
            return value;
        }

        #endregion

        #region Properties

        // AVADMIN-787. This is needed so that WebHook can use the order number as the OrderID value for subsequent logging to 
        // the QLM database.
        public override string OrderID
        {
            get
            {
                // A stored value wins. Otherwise the orderNumber query value is read and cached; a
                // blank result is looked up again on the next call.
                if (!String.IsNullOrWhiteSpace(orderID))
                {
                    return orderID;
                }
                if (m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, "orderNumber");
                }
                return orderID;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern as OrderID, using the subscriptionID query value that
        /// SetPropertiesFromHashtable also maps.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(receiptID))
                {
                    return receiptID;
                }
                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "subscriptionID");
                }
                return receiptID;
            }
        }

        /// <summary>
        /// Prefers the stored email, which the webhook customer update sets, then the email query
        /// value, then CustomerEmail. The value found is cached in the field.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!string.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }
                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "email");
                    if (string.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = RequestQueryString(m_context.Request, "CustomerEmail");
                    }
                }
                return customerEmail;
            }
        }

        /// <summary>
        /// Unlike the getters above, this one returns the request value without caching it. If name
        /// is missing, the first and last names are joined with a space, so with both missing the
        /// result is a single space rather than empty.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }
                if (m_context != null)
                {
                    string name = RequestQueryString(m_context.Request, "name");
                    if (string.IsNullOrEmpty(name))
                    {
                        string CustomerFirstName = RequestQueryString(m_context.Request, "CustomerFirstName");
                        string CustomerLastName = RequestQueryString(m_context.Request, "CustomerLastName");
                        name = CustomerFirstName + " " + CustomerLastName;
                    }
                    return name;
                }
                return customerName;
            }
        }

        /// <summary>
        /// From here the customer getters return the stored field when it is not blank, else the
        /// named query value, without caching it.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Company");
                }
                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Address1");
                }
                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Address2");
                }
                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "City");
                }
                return customerCity;
            }
        }

        /// <summary>
        /// The state is read from the Region query value, matching the region tag used in the
        /// webhook customer data.
        /// </summary>
        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Region");
                }
                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "zip_postal");
                }
                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Country");
                }
                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Phone_Number");
                }
                return customerPhone;
            }
        }

        /// <summary>
        /// IP and notes are always empty for this provider; no request value is consulted.
        /// </summary>
        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }

        public override string CustomerNotes
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// A value of -1 marks an unknown quantity. Quantity returns 1 in that case, while
        /// RawQuantity still reports -1. The raw value is also written back to the field.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    return 1;
                }
                return quantity;
            }
        }

        /// <summary>
        /// Looks in the form first, then in the query string. A missing or non-numeric value leaves
        /// q at -1, so the field stays -1 and the next call looks again; a parsed value is cached
        /// and returned from then on. Without an HTTP context the field is returned as it is.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }
                if (m_context != null)
                {
                    int q = quantity;
                    string quantityStr = string.Empty;
                    try
                    {
                        // A failure while reading the form is ignored, so the query string is
                        // still tried.
                        quantityStr = RequestForm(m_context.Request, "quantity");
                    }
                    catch { }
                    try
                    {
                        if (string.IsNullOrEmpty(quantityStr))
                        {
                            quantityStr = RequestQueryString(m_context.Request, "quantity");
                        }
                        if (!string.IsNullOrEmpty(quantityStr))
                        {
                            q = (Convert.ToInt32(quantityStr));
                        }
                    }
                    catch { }
                    quantity = q;
                    return quantity;
                }
                return quantity;
            }
        }

        /// <summary>
        /// Reads tagValues from the form, then the query string, splits it on every '=' with empty
        /// pieces removed, and matches names case-insensitively. The tokens alternate between name
        /// and value. For tagValues is_maintenance_plan=3, GetArg("is_maintenance_plan") returns 3.
        /// If tagValues is present but lacks the name, the result is empty; the argument is read
        /// directly from the query string only when tagValues is absent.
        /// </summary>
        private string GetArg(string arg)
        {
            if (m_context != null)
            {
                string tagValues = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(tagValues))
                {
                    tagValues = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(tagValues))
                {
                    char[] delim = { '=' };
                    string[] tokens = tagValues.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < tokens.Length; i += 2)
                    {
                        if (String.Compare(tokens[i], arg, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return tokens[i + 1];
                        }
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, arg);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Recomputed on every read while a request is present, with empty or non-numeric values
        /// giving 0. Without a request, the stored maintenancePlan field is returned untouched.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string is_maintenance_plan = GetArg("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(is_maintenance_plan))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(is_maintenance_plan);
                        }
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }
                return maintenancePlan;
            }
        }

        #endregion

        #region Write API Responses

        // AVADMIN-1043
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Only API 1.0 writes anything here: the base response plus the message in the result
            // document. For other versions this override writes nothing.
            if (HttpApiVersion == "1.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
                if (isResult != null)
                {
                    isResult.WriteResult(msg);
                }
            }
        }

        /// <summary>
        /// WriteRenewSubscriptionResponse
        /// Embed response from a RenewSubscription call to an XML document
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="msg"></param>
        /// <param name="success"></param>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Unlike the upgrade response, this runs for every API version.
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
            if (isResult != null)
            {
                isResult.WriteResult(msg);
            }
        }

        #endregion
    }
}
