/*
 * Turns Shopify order data into the license server's e-commerce provider flow. An incoming order
 * webhook is checked against an HMAC-SHA256 signature and parsed as XML. It is dropped if its
 * order number is already stored; otherwise it becomes a list of actions: one customer update plus
 * one key request for each line item whose resolved settings name a product id. Per-item settings
 * come from custom server properties keyed by product id, SKU or variant id, read through one
 * shared property manager. The getters fall back from cached fields to the current request, and
 * the Write methods collect keys and choose what reaches the response by API version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Xml;
using QlmLicenseLib;
using CalneLio.LicenseKeysDsTableAdapters;
using IsUtils;
using System.Collections;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using QlmServerHelper;
using QlmServerUtils;

namespace Brilanor
{
    /// <summary>
    /// Shopify webstore provider class
    /// </summary>
    public class Shopify : ECommerceProvider
    {
        /// <summary>
        /// Property manager shared by the Shopify lookups below; created in Init, and recreated by
        /// WebHookHandler if it is null.
        /// </summary>
        QlmServerPropertyMgr m_spm;

        public Shopify(QlmContext qlmContext) : base(qlmContext)
        {
            // Both constructors run the same Init, so the defaults and property manager exist
            // whether or not an HTTP context is supplied.
            Init(qlmContext);
        }
        public Shopify(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context)
        {
            Init(qlmContext);
        }

        /// <summary>
        /// Sets the provider's default product and version values and creates the property manager
        /// that the server-property lookups depend on.
        /// </summary>
        void Init(QlmContext qlmContext)
        {
            // default values
            QlmProductID = 25;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "ArOafo9PHbpCPQ==";
            QlmRequiresLicense = true;

            m_spm = new QlmServerUtils.QlmServerPropertyMgr(qlmContext);
        }
        /// <summary>
        /// Copies the posted "referrer" form field into the "is_avkey" argument, but only when the
        /// arguments don't already hold a "referrer" entry and the posted value is non-empty. Any
        /// exception is reported through errorMessage rather than thrown.
        /// </summary>
        public override void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (hashArguments.Contains("referrer") == false)
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        /// <summary>
        /// The base class applies the common arguments first, so "orderNumber" and
        /// "subscriptionReference" then overwrite the order and receipt ids. Any exception is
        /// swallowed, so a bad entry leaves the fields set so far in place.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                if (hashArguments.Contains("orderNumber"))
                {
                    orderID = hashArguments["orderNumber"].ToString();
                }
                if (hashArguments.Contains("subscriptionReference"))
                {
                    receiptID = hashArguments["subscriptionReference"].ToString();
                }
            }
            catch { }
        }

        /// <summary>
        /// Left empty on purpose, so no key header is written before the keys arrive through
        /// WriteKey.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // When the call comes from Shopify, we must not write any activation keys.
        }

        /// <summary>
        /// Joins keys with ";" in the order they arrive: writing "A" then "B" leaves m_strKeys as
        /// "A;B".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + ";" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        /// <summary>
        /// Returns the joined keys and writes them to the response only when an HTTP context
        /// exists; without a context the result is an empty string.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string retVal = string.Empty;

            // Under API version 2.0, an upgrade returns nothing here, so the upgrade result is
            // left to the other response methods.
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
            {
                return string.Empty;
            }

            if (this.m_context != null)
            {
                retVal = m_strKeys;
                WriteTheResponse(m_strKeys);
            }

            return retVal;
        }

        public override void WriteEnd()
        {
            // Version 1.0 writes the result only when it holds errors; any other version writes it
            // whenever the WriteEndResponse flag is set.
            if (HttpApiVersion == "1.0")
            {
                if (this.isResult != null && isResult.HasErrors == true)
                {
                    this.WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                if (this.isResult != null && WriteEndResponse)
                {
                    this.WriteTheResponse(isResult.GetResult());
                }
            }
        }

        /// <summary>
        /// Writes the message whatever the activation key is.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Always write the message
            this.WriteTheResponse(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Only version 1.0 passes the upgrade response on to the base class; other versions
            // write nothing here, matching the early return in WriteKeyEnd.
            if (HttpApiVersion == "1.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Looks up the custom server property "shopify_" plus the item's product-id, e.g.
        /// "shopify_123". A missing product-id node throws inside the try and yields an empty
        /// string.
        /// </summary>
        private string GetServerPropertyFromProductId(XmlNode nd, StringBuilder sbLog)
        {
            string retVal = string.Empty;
            try
            {
                string productID = nd.SelectSingleNode("product-id").InnerText;
                retVal = m_spm.GetServerProperty(m_context, "custom", "shopify_" + productID, "");
                if (string.IsNullOrEmpty(retVal) == false)
                {
                    sbLog.AppendFormat("Found server property for product {0}: {1}", productID, retVal);
                    sbLog.AppendLine();
                }
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Same lookup as above, keyed "shopify_variant_" plus variant-id. An empty or missing
        /// variant id yields an empty string, and only a real lookup is logged as found or not
        /// found.
        /// </summary>
        private string GetServerPropertyFromVariantId(XmlNode nd, StringBuilder sbLog)
        {
            string retVal = string.Empty;
            try
            {
                string variantID = nd.SelectSingleNode("variant-id").InnerText;

                if (!string.IsNullOrEmpty(variantID))
                {
                    retVal = m_spm.GetServerProperty(m_context, "custom", "shopify_variant_" + variantID, "");
                    if (string.IsNullOrEmpty(retVal) == false)
                    {
                        sbLog.AppendFormat("Found server property for variant {0}: {1}", variantID, retVal);
                        sbLog.AppendLine();
                    }
                    else
                    {
                        sbLog.AppendFormat("Did not find server property for variant {0}", variantID);
                        sbLog.AppendLine();

                    }
                }
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Validates the signature, parses the order, stops on a duplicate order number, then adds
        /// a customer update action followed by one GetActivationKey action per qualifying line
        /// item. Problems go to errorMessage and trace lines to logMessage; the finally block fills
        /// both even on the early returns.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string xml, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            StringBuilder sb = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            List<WebHookAction> actions = new List<WebHookAction>();

            if (m_spm == null)
            {
                m_spm = new QlmServerPropertyMgr(qlmContext);
            }
            // Server properties are loaded before any item lookups below.
            m_spm.InitServerProperties();

            XmlDocument doc = new XmlDocument();

            try
            {
                // The signature is checked on the raw text before it is parsed, so a rejected
                // payload is never loaded.
                if (ValidateHash(m_context, xml, ref sbLog) == false)
                {
                    sb.AppendLine("Failed to validate the payload's signature.");
                    return actions;
                }

                // With a null resolver, external resources referenced by the XML are not fetched
                // while loading.
                XmlResolver xmlResolver = null;
                doc.XmlResolver = xmlResolver;
                doc.LoadXml(xml);
                sbLog.AppendFormat("Loaded XML document.");
                sbLog.AppendLine();

                string orderId = string.Empty;
                // Order details
                XmlNode ond = doc.SelectSingleNode("order").SelectSingleNode("order-number");
                if (ond != null)
                {
                    orderId = ond.InnerXml;
                    sbLog.AppendFormat("Found Order Number: {0}.", orderId);
                    sbLog.AppendLine();

                    // An order number that already has rows in the license key table means this
                    // order was handled before, so no actions are returned.
                    LicenseKeysTableAdapter adapter = new LicenseKeysTableAdapter();
                    adapter.Connection.ConnectionString = this.QlmContext.ConnectionString;
                    if (adapter.GetDataByOrderID(orderId).Count > 0)
                    {
                        sbLog.AppendFormat("Order Number: {0} already exists. Exiting.", orderId);
                        sbLog.AppendLine();
                        return actions;
                    }
                }
                else
                {
                    sb.AppendFormat("No Order Number found.");
                    sbLog.AppendLine();
                }

                // get customer information
                XmlNode nd = doc.SelectSingleNode("order/customer");
                // The customer update is added before any key actions, so the caller sees the user
                // information first.
                if (nd != null)
                {
                    WebHookAction updateAction = GetUpdateUserWebHookAction(nd, sb, sbLog);
                    actions.Add(updateAction);
                }

                // get line items
                foreach (XmlNode node in doc.SelectNodes("order/line-items/line-item"))
                {
                    sbLog.AppendFormat("Processing first item.");
                    sbLog.AppendLine();

                    // First attempt to extract the is_productid from a product level server property
                    string urlArgs = GetServerPropertyFromProductId(node, sbLog);
                    if (string.IsNullOrEmpty(urlArgs))
                    {
                        urlArgs = node.SelectSingleNode("sku").InnerText;
                        if (urlArgs.StartsWith("&") || urlArgs.StartsWith("?"))
                        {
                            urlArgs = urlArgs.Substring(1);
                        }
                        else
                        {
                            // Check if it is a server property name
                            string spValue = m_spm.GetServerProperty(m_context, "custom", urlArgs, "");
                            if (!string.IsNullOrEmpty(spValue))
                            {
                                urlArgs = spValue;
                                if (urlArgs.StartsWith("&") || urlArgs.StartsWith("?"))
                                {
                                    urlArgs = urlArgs.Substring(1);
                                }
                            }
                        }
                    }

                    // Only items whose arguments mention "is_productid" (any case) get a key
                    // action; other line items are skipped silently.
                    if (!string.IsNullOrEmpty(urlArgs) && urlArgs.ToLowerInvariant().Contains("is_productid"))
                    {
                        // Check variant level server properties and append those
                        // settings onto our custom urlArgs.
                        string varProps = GetServerPropertyFromVariantId(node, sbLog);
                        // Variant settings are appended with a "&" separator unless they already
                        // start with one: "is_productid=5" plus "is_features=1" gives
                        // "is_productid=5&is_features=1".
                        if (!string.IsNullOrEmpty(varProps))
                        {
                            if (!varProps.StartsWith("&"))
                            {
                                urlArgs += "&";
                            }
                            urlArgs += varProps;
                        }

                        NameValueCollection nvc = IsMiscPT.ConvertQueryStringToNvc(urlArgs);
                        sbLog.AppendFormat("Parsed Url Args: {0}. Got {1} args.", urlArgs, nvc.Count);
                        sbLog.AppendLine();

                        // Throws if the item has no quantity node, which ends processing through
                        // the outer catch.
                        string quantity = node.SelectSingleNode("quantity").InnerText;
                        sbLog.AppendFormat("Parsed quantity: {0}.", quantity);
                        sbLog.AppendLine();

                        NameValueCollection arg = new NameValueCollection();
                        WebHookAction action = new WebHookAction();
                        action.name = "GetActivationKey";
                        action.urlArgs = urlArgs;

                        try
                        {
                            if (string.IsNullOrEmpty(action.emailTemplate) == true)
                            {
                                // The NameValueCollection indexer returns null when
                                // "is_emailtemplate" is absent, leaving the template unset.
                                action.emailTemplate = nvc["is_emailtemplate"];
                            }
                        }
                        catch { }

                        // Order number and quantity go in first, then the parsed arguments;
                        // NameValueCollection.Add joins values for a repeated key with a comma, so
                        // arguments that also set quantity produce a combined value.
                        arg.Add("orderNumber", orderId);
                        arg.Add("quantity", quantity);
                        arg.Add(nvc);
                        action.nvc = arg;
                        // Key actions send mail, unlike the customer update action, which has
                        // sendMail false.
                        action.sendMail = true;
                        actions.Add(action);
                    }
                }
            }
            catch (Exception ex)
            {
                sb.AppendFormat("Exception in Shopify WebHookHandler: {0}.", ex.Message);
            }
            finally
            {
                errorMessage = sb.ToString();
                logMessage = sbLog.ToString();
            }
            return actions;
        }

        /// <summary>
        /// Builds an UpdateUserInformation action from the customer node and its default-address
        /// child. It also stores the email in customerEmail, so the CustomerEmail getter returns it
        /// afterwards.
        /// </summary>
        WebHookAction GetUpdateUserWebHookAction(XmlNode nd, StringBuilder sb, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction();
            action.name = "UpdateUserInformation";

            string firstName = GetInnerXml(nd, "first-name");
            string lastName = GetInnerXml(nd, "last-name");

            string name = string.Empty;
            // The name is joined with one space only when both parts exist: "Ann" and "Lee" give
            // "Ann Lee", and a last name alone gives "Lee".
            if (!string.IsNullOrEmpty(firstName))
            {
                name = firstName;
            }

            if (!string.IsNullOrEmpty(lastName))
            {
                if (!string.IsNullOrEmpty(name))
                {
                    name += " ";
                }
                name += lastName;
            }

            string emailAddress = AddToNvc(nvc, nd, "email");
            this.customerEmail = emailAddress;
            nvc.Add("name", name);

            // Address fields are added only when a default-address node exists; without one the
            // action carries just email and name.
            XmlNode addressNode = nd.SelectSingleNode("default-address");
            if (addressNode != null)
            {
                AddToNvc(nvc, addressNode, "company");
                AddToNvc(nvc, addressNode, "phone");
                AddToNvc(nvc, addressNode, "address1");
                AddToNvc(nvc, addressNode, "address2");
                AddToNvc(nvc, addressNode, "city");
                AddToNvc(nvc, addressNode, "province");
                AddToNvc(nvc, addressNode, "zip");
                AddToNvc(nvc, addressNode, "country");
            }

            action.nvc = nvc;
            action.sendMail = false;
            return action;
        }

        /// <summary>
        /// With no shared key configured, the check is skipped and returns true. Otherwise the
        /// signature is read from the X-Shopify-Hmac-Sha256 header; with no HTTP context to read it
        /// from, the result is false.
        /// </summary>
        public bool ValidateHash(Microsoft.AspNetCore.Http.HttpContext context, string message, ref StringBuilder sbLog)
        {
            if (string.IsNullOrEmpty(ProviderSharedKey))
            {
                return true;
            }

            if (context != null)
            {
                string signature = (string)context.Request.Headers["X-Shopify-Hmac-Sha256"];
                return ValidateHash(signature, message, ref sbLog);
            }

            return false;
        }

        /// <summary>
        /// Computes HMAC-SHA256 over the UTF-8 message bytes, keyed by the UTF-8 bytes of
        /// ProviderSharedKey, and compares its Base64 text exactly with the given signature. Both
        /// values are logged either way, and an exception logs its message and returns false.
        /// </summary>
        public bool ValidateHash(string signature, string message, ref StringBuilder sbLog)
        {
            bool success = false;
            try
            {
                if (string.IsNullOrEmpty(ProviderSharedKey))
                {
                    return true;
                }

                HMACSHA256 encoder =
                    new HMACSHA256(System.Text.Encoding.UTF8.GetBytes(ProviderSharedKey));
                string base64HashOfBody =
                    Convert.ToBase64String(encoder.ComputeHash(Encoding.UTF8.GetBytes(message)));

                if (base64HashOfBody == signature)
                {
                    sbLog.AppendFormat("MATCH: Signature: {0}, CalculatedSignature: {1}", signature, base64HashOfBody);
                    return true;
                }
                else
                {
                    sbLog.AppendFormat("NO_MATCH: Signature: {0}, CalculatedSignature: {1}", signature, base64HashOfBody);
                }
            }
            catch (Exception webHookExc)
            {
                sbLog.AppendFormat("Exception: {0}", webHookExc.Message);
            }

            return success;
        }

        /// <summary>
        /// Returns the cached order id; otherwise reads "orderNumber" from the query string and
        /// caches it.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (string.IsNullOrWhiteSpace(orderID) == false)
                {
                    return orderID;
                }

                if (this.m_context != null)
                {
                    orderID = this.RequestQueryString(m_context.Request, "orderNumber");
                }

                return orderID;
            }
        }

        public override string ReceiptID
        {
            // A cached receipt id wins; otherwise "subscriptionReference" is tried, then
            // "subscription", and the result is cached.
            get
            {
                if (string.IsNullOrEmpty(receiptID) == false)
                {
                    return receiptID;
                }

                if (this.m_context != null)
                {
                    receiptID = this.RequestQueryString(m_context.Request, "subscriptionReference");
                    if (string.IsNullOrEmpty(receiptID) == true)
                    {
                        receiptID = this.RequestQueryString(m_context.Request, "subscription");
                    }
                }

                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            // A cached email wins, including one set from the webhook; otherwise "email" is tried,
            // then "CustomerEmail", and the result is cached.
            get
            {
                if (string.IsNullOrEmpty(customerEmail) == false)
                {
                    return customerEmail;
                }

                if (this.m_context != null)
                {
                    customerEmail = this.RequestQueryString(m_context.Request, "email");

                    if (string.IsNullOrEmpty(customerEmail) == true)
                    {
                        customerEmail = this.RequestQueryString(m_context.Request, "CustomerEmail");
                    }
                }

                return customerEmail;
            }
        }

        public override string CustomerName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerName) == false)
                {
                    return customerName;
                }

                // The name from the request is returned without being cached. When "name" is empty
                // it is built from first and last names, so two empty parts give a single space.
                if (this.m_context != null)
                {
                    string name = this.RequestQueryString(m_context.Request, "name");

                    if (string.IsNullOrEmpty(name) == true)
                    {
                        string firstName = this.RequestQueryString(m_context.Request, "CustomerFirstName");
                        string lastName = this.RequestQueryString(m_context.Request, "CustomerLastName");
                        name = firstName + " " + lastName;
                    }
                    return name;
                }

                return customerName;
            }
        }

        public override string CustomerCompany
        {
            // This getter and the address, city, state, zip, country and phone getters below share
            // one pattern: a non-blank field wins, otherwise the named query value is returned
            // without being cached.
            get
            {
                if (string.IsNullOrWhiteSpace(customerCompany) == false)
                {
                    return customerCompany;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "company");
                }

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerAddress1) == false)
                {
                    return customerAddress1;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "address1");
                }

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerAddress2) == false)
                {
                    return customerAddress2;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "address2");
                }

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerCity) == false)
                {
                    return customerCity;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "city");
                }

                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerState) == false)
                {
                    return customerState;
                }

                if (this.m_context != null)
                {
                    // The state is read from the "province" query value.
                    return this.RequestQueryString(m_context.Request, "province");
                }

                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerZip) == false)
                {
                    return customerZip;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "zip");
                }

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerCountry) == false)
                {
                    return customerCountry;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "country");
                }

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerPhone) == false)
                {
                    return customerPhone;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(m_context.Request, "phone");
                }

                return customerPhone;
            }
        }

        /// <summary>
        /// The IP address is not taken from the request here, so this is always empty.
        /// </summary>
        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The notes are not taken from the request here, so this is always empty.
        /// </summary>
        public override string CustomerNotes
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Treats -1 from RawQuantity as 1 and stores the raw value back in the field.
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
        /// -1 means not yet read. The posted "quantity" form field is tried first, then the query
        /// string; a missing or non-numeric value keeps -1. The result is cached whenever a context
        /// exists.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }

                if (this.m_context != null)
                {
                    int newQuantity = quantity;
                    string value = string.Empty;

                    try
                    {
                        value = this.RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            value = this.RequestQueryString(m_context.Request, "quantity");
                        }

                        if (string.IsNullOrEmpty(value) == false)
                        {
                            newQuantity = Convert.ToInt32(value);
                        }
                    }
                    catch
                    {
                    }

                    quantity = newQuantity;
                    return quantity;
                }

                return quantity;
            }
        }

        /// <summary>
        /// When "tagValues" is present, it is split on "=" and read as alternating name and value
        /// parts, compared without case: "a=1=b=2" gives "2" for "b", and an unmatched name gives
        /// an empty string. Only when "tagValues" is absent is the name read from the query string
        /// directly.
        /// </summary>
        private string GetValueIndividualized(string name)
        {
            if (this.m_context != null)
            {
                string value = this.RequestForm(m_context.Request, "tagValues");

                if (string.IsNullOrEmpty(value) == true)
                {
                    value = this.RequestQueryString(m_context.Request, "tagValues");
                }

                if (string.IsNullOrEmpty(value) == false)
                {
                    char[] sep = { '=' };
                    string[] parts = value.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i + 1 < parts.Length; i += 2)
                    {
                        if (string.Compare(parts[i], name, true) == 0)
                        {
                            return parts[i + 1];
                        }
                    }
                }
                else
                {
                    value = this.RequestQueryString(m_context.Request, name);
                    return value;
                }
            }

            return string.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                // Reads "is_maintenance_plan" through GetValueIndividualized; empty or non-numeric
                // values become 0. Without a context the stored value is returned unchanged.
                if (this.m_context != null)
                {
                    string value = this.GetValueIndividualized("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(value);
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
    }
}
