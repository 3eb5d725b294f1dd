/*
 * Turns the shopping cart's order notifications and request arguments into license-generation
 * input for the generic e-commerce provider base. The constructors fix the product identity and
 * create a server property manager, which the lookup helpers use to map line items to license
 * query strings. WebHookHandler checks the HMAC signature of the posted body and skips orders that
 * already have keys. It then turns the product node and each qualifying line item into
 * WebHookAction entries whose name/value collections carry the activation key, quantity and
 * license arguments. Generated keys are gathered by WriteKey and written by WriteKeyEnd. The
 * customer and order properties read request arguments when their fields are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Xml;
using QlmLicenseLib;
using CalneLio;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Model;
using System.Xml.Serialization;

using Microsoft.AspNetCore.Http;

namespace Brilanor
{
    /// <summary>
    /// Provides special processing for the Shopify shopping cart.
    /// </summary>
    public class Shopify : ECommerceProvider
    {
        /// <summary>
        /// Reads server configuration properties. It is created in InitShopify and recreated by
        /// WebHookHandler if null, and FindOrderProperty, FindJsonOrderProperty and the fixed-title
        /// lookup all use it.
        /// </summary>
        QlmServerPropertyMgr m_qlmServerPropertyMgr;

        /// <summary>
        /// Override so we can initialize specific settings for this ECommerce provider.
        /// </summary>
        public Shopify(QlmContext qlmContext) : base(qlmContext)
        {
            InitShopify(qlmContext);
        }

        /// <summary>
        /// Override so we can initialize specific settings for this ECommerce provider.
        /// </summary>
        public Shopify(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            InitShopify(qlmContext);
        }

        /// <summary>
        /// Both constructors call this after the base constructor, so these product settings
        /// replace any the base assigned, and the property manager is bound to the same context.
        /// </summary>
        void InitShopify(QlmContext qlmContext)
        {
            QlmProductID = 25;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "QLM_PUBLIC_KEY_PLACEHOLDER";
            QlmRequiresLicense = true;
            m_qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Reads the referrer from the posted form when it was not passed as an argument.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // Acts only when the caller did not supply a referrer; the form value is stored
                // under the key is_avkey, and nothing is stored when the form field is empty.
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through errorMessage instead of being thrown, so callers
                // must check it.
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
            {
                // A null table returns at once without calling the base, so no base properties are
                // set either.
                return;
            }
            try
            {
                // The base runs first so that order_name and kb_transaction_id override any
                // orderID or receiptID the base assigned.
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.ContainsKey("order_name"))
                {
                    orderID = Convert.ToString(hashArguments["order_name"]);
                }
                if (hashArguments.ContainsKey("kb_transaction_id"))
                {
                    receiptID = Convert.ToString(hashArguments["kb_transaction_id"]);
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes nothing; keys are gathered by WriteKey and written only by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        public override void WriteKey(string strKey)
        {
            // Keys are joined with " / ", e.g. "A" then "B" gives "A / B"; m_strKeys must be
            // non-null before the first call because its Length is read.
            if (this.m_strKeys.Length > 0)
            {
                this.m_strKeys = this.m_strKeys + " / " + strKey;
            }
            else
            {
                this.m_strKeys = strKey;
            }
        }

        public override string WriteKeyEnd()
        {
            string strReturn = string.Empty;
            // For API version "2" upgrades nothing is written here and an empty string is
            // returned; that response goes through WriteUpgradeLicenseResponse instead.
            if ((HttpApiVersion == "2") && (WriteType == EWriteType.UpgradeLicense))
            {
                return string.Empty;
            }
            // Without an HTTP context nothing is written and an empty string is returned, even if
            // keys were gathered.
            if (this.m_context != null)
            {
                strReturn = this.m_strKeys;
                WriteTheResponse(this.m_strKeys);
            }
            return strReturn;
        }

        public override void WriteEnd()
        {
            // Version "2" writes the result only when it holds errors; other versions write it
            // only when WriteEndResponse is set. A null result writes nothing in either case.
            if (HttpApiVersion == "2")
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
            else
            {
                if (isResult != null)
                {
                    if (this.WriteEndResponse)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Only the message is written; the activation key is not included in the response.
            WriteTheResponse(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Only version "2" writes an upgrade response; for other versions the call writes
            // nothing.
            if (HttpApiVersion == "2")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }
        
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        private string FindOrderProperty(System.Xml.XmlNode node, StringBuilder sbLog)
        {
            string propVal = string.Empty;
            try
            {
                // Looks up ORDER_CONFIG_NAME plus the node's "name" value in ORDER_CONFIG_DOMAIN,
                // e.g. name "Pro" looks up ORDER_CONFIG_NAME + "Pro". It returns empty when
                // nothing is found or on any exception, and logs only hits.
                string key = GetValueString(GetNode(node, "name"));
                propVal = m_qlmServerPropertyMgr.GetServerProperty(m_context, ORDER_CONFIG_DOMAIN, ORDER_CONFIG_NAME + key, "");
                if (!String.IsNullOrEmpty(propVal))
                {
                    WriteLogLine(sbLog, "   Server property '{0}' found: {1}.", key, propVal);
                    WriteLog(sbLog);
                }
            }
            catch { }
            return propVal;
        }

        /// <summary>
        /// Same lookup as FindOrderProperty, but it skips an empty name and also logs misses; any
        /// exception yields an empty string.
        /// </summary>
        private string FindJsonOrderProperty(System.Xml.XmlNode node, StringBuilder sbLog)
        {
            string propVal = string.Empty;
            try
            {
                string key = GetValueString(GetNode(node, "name"));
                if (!String.IsNullOrEmpty(key))
                {
                    propVal = m_qlmServerPropertyMgr.GetServerProperty(m_context, ORDER_CONFIG_DOMAIN, ORDER_CONFIG_NAME + key, "");
                    if (!String.IsNullOrEmpty(propVal))
                    {
                        WriteLogLine(sbLog, "   key: {0}, propVal: {1}.", key, propVal);
                        WriteLog(sbLog);
                    }
                    else
                    {
                        WriteLogLine(sbLog, "   Server property '{0}' was not found.", key);
                        WriteLog(sbLog);
                    }
                }
            }
            catch { }
            return propVal;
        }


        /// <summary>
        /// Returns the actions to perform for one notification body; errorMessage and logMessage
        /// are always filled in the finally block, even on early return.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string xml, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            List<WebHookAction> listRet = new List<WebHookAction>();


            // Server properties are reinitialised on every call so the lookups below see current
            // configuration.
            if (m_qlmServerPropertyMgr == null)
            {
                m_qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
            }
            m_qlmServerPropertyMgr.InitServerProperties();

            XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                // The signature is checked against the raw body string before parsing; on failure
                // an empty list is returned and the reason appears in errorMessage.
                if (!ValidateHash(this.m_context, xml, ref sbLog))
                {
                    WriteLineTop2(sbError, "Unable to validate hash. Check configuration.");
                    return listRet;
                }
                // A null resolver stops the parser from fetching external DTDs or entities named
                // in the body.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                WriteLogLine(sbLog, "   Processing order.");
                WriteLog(sbLog);

                string transaction_id = String.Empty;
                System.Xml.XmlNode node = GetNode(GetNode(doc, "order"), "customer");

                if (node != null)
                {
                    // The transaction ID taken from the customer node becomes the order ID for the
                    // duplicate check and the activation key of every line item.
                    transaction_id = GetTransactionID(node);
                    WriteLogLine(sbLog, "   Transaction ID: {0}", transaction_id);
                    WriteLog(sbLog);


                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ta = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    ta.Connection.ConnectionString = QlmContext.ConnectionString;
                    // If any license keys are already stored under this order ID, an empty list is
                    // returned, so repeated deliveries of the same order create no new keys.
                    if (ta.GetDataByOrderID(transaction_id).Count > 0)
                    {
                        WriteLogLine(sbLog, "   Error: Keys already exist for this order: {0}, ignoring Web Hook call.", transaction_id);
                        WriteLog(sbLog);
                        return listRet;
                    }
                }
                else
                {
                    WriteLogLine(sbError, "   Error: No 'customer:id'.");
                    WriteLog(sbLog);
                }

                // A product node adds one "Product" action ahead of the line items.
                System.Xml.XmlNode productNode = GetNode(doc, "product");
                if (productNode != null)
                {
                    WebHookAction action = HandleProductNode(productNode, sbError, sbLog);
                    listRet.Add(action);
                }


                // Every element named line_items anywhere in the document is processed in document
                // order.
                foreach (System.Xml.XmlNode lineItem in doc.GetElementsByTagName("line_items"))
                {
                    WriteLogLine(sbLog, "   Line Item:");
                    WriteLog(sbLog);

                    // The arguments come from the order property for the item's name; otherwise
                    // from the title. A title starting with & or ? is used directly with that
                    // character dropped, e.g. "?is_productid=5" gives "is_productid=5"; any other
                    // title is looked up in FIXED_CONFIG_DOMAIN.
                    string propVal = FindOrderProperty(lineItem, sbLog);
                    
                    if (String.IsNullOrEmpty(propVal))
                    {
                        propVal = GetValueString(GetNode(lineItem, "title"));
                        if (propVal.StartsWith("&") || propVal.StartsWith("?"))
                        {
                            propVal = propVal.Substring(1);
                        }
                        else
                        {
                            string fixedVal = m_qlmServerPropertyMgr.GetServerProperty(m_context, FIXED_CONFIG_DOMAIN, propVal, "");
                            if (!String.IsNullOrEmpty(fixedVal))
                            {
                                propVal = fixedVal;
                                if (propVal.StartsWith("&") || propVal.StartsWith("?"))
                                {
                                    propVal = propVal.Substring(1);
                                }
                            }
                        }
                    }

                    // Only items whose arguments contain is_productid, compared
                    // case-insensitively, produce an action; all other items are skipped without a
                    // log entry.
                    if (String.IsNullOrEmpty(propVal) || !propVal.ToLower().Contains("is_productid"))
                    {
                        continue;
                    }

                    string subProd = FindJsonOrderProperty(lineItem, sbLog);
                    // Both lookups use the same key, so subProd is appended only when it differs.
                    // They are joined with & unless subProd already starts with one, e.g.
                    // "is_productid=5" and "is_features=1" give "is_productid=5&is_features=1".
                    if (!String.IsNullOrEmpty(subProd) && subProd != propVal)
                    {
                        if (!subProd.StartsWith("&"))
                        {
                            propVal = propVal + "&";
                        }
                        propVal = propVal + subProd;
                    }
                    


                    string fixedArgs = propVal;

                    // The joined string is parsed into name/value pairs; the count logged helps
                    // spot an argument string that parsed to nothing.
                    NameValueCollection fixedNvc = IsUtils.IsMiscPT.ConvertQueryStringToNvc(fixedArgs);
                    WriteLogLine(sbLog, "     urlArgs: {0}, arguments: {1}.", fixedArgs, fixedNvc.Count);
                    WriteLog(sbLog);
                    string quantity = GetValueString(GetNode(lineItem, "quantity"));
                    WriteLogLine(sbLog, "     quantity: {0}.", quantity);
                    WriteLog(sbLog);

                    NameValueCollection nvc = new NameValueCollection();
                    WebHookAction lineAction = new WebHookAction();
                    lineAction.name = "LineItem";
                    lineAction.urlArgs = fixedArgs;
                    try
                    {
                        // The e-mail template is taken from the avemail_template argument when not
                        // already set; it stays null if that argument is absent.
                        if (String.IsNullOrEmpty(lineAction.emailTemplate))
                        {
                            lineAction.emailTemplate = fixedNvc["avemail_template"];
                        }
                    }
                    catch { }

                    // The collection holds the activation key (the transaction ID), the quantity
                    // string, then all parsed arguments. NameValueCollection.Add merges duplicate
                    // names, so a repeated name reads back as comma-separated values.
                    nvc.Add(QlmLicenseKeys.QLM_ACTIVATION_KEY, transaction_id);
                    nvc.Add("quantity", quantity);
                    nvc.Add(fixedNvc);

                    lineAction.nvc = nvc;
                    // Line items request mail, while the product action built by HandleProductNode
                    // does not.
                    lineAction.sendMail = true;

                    listRet.Add(lineAction);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception ends the loop; actions added before it are still returned
                // alongside the error text.
                WriteLogLine(sbError, "Error processing web hook: {0}", ex.ToString());
            }
            finally
            {
                errorMessage = Convert.ToString(sbError);
                logMessage = Convert.ToString(sbLog);
            }
            return listRet;
        }

        /// <summary>
        /// Builds an action from the node passed in, which is the document's product node; the
        /// activation key comes from its id and transaction children.
        /// </summary>
        WebHookAction HandleProductNode(System.Xml.XmlNode customerNode, StringBuilder sbError, StringBuilder sbLog)
        {
            WebHookAction action = new WebHookAction();
            action.name = "Product";

            NameValueCollection nvc = new NameValueCollection();
            string customer_id = GetInnerXml(customerNode, "id");
            string transaction_id = GetInnerXml(customerNode, "transaction");
            string activationKey = string.Empty;
            // id "42" and transaction "7" give "42_7"; when only one is present it is used alone,
            // and when neither is present the key is empty.
            if (!String.IsNullOrEmpty(customer_id))
            {
                activationKey = customer_id;
            }
            if (!String.IsNullOrEmpty(transaction_id))
            {
                if (!String.IsNullOrEmpty(activationKey))
                {
                    activationKey = activationKey + "_";
                }
                activationKey = activationKey + transaction_id;
            }

            string value = AddToNvc(nvc, customerNode, "email");
            // Storing the e-mail in customerEmail makes the CustomerEmail getter return it without
            // reading the request.
            customerEmail = value;

            // Add query arguments so emails can be processed properly.
            nvc.Add(QlmLicenseKeys.QLM_ACTIVATION_KEY, activationKey);

            // Add extra info.
            System.Xml.XmlNode ignoredNode = GetNode(customerNode, "billing-address");
            // The billing-address child is optional; when present, each listed field is read from
            // it through AddToNvc.
            if (ignoredNode != null)
            {
                AddToNvc(nvc, ignoredNode, "company");
                AddToNvc(nvc, ignoredNode, "address1");
                AddToNvc(nvc, ignoredNode, "address2");
                AddToNvc(nvc, ignoredNode, "city");
                AddToNvc(nvc, ignoredNode, "province");
                AddToNvc(nvc, ignoredNode, "zip");
                AddToNvc(nvc, ignoredNode, "country");
                AddToNvc(nvc, ignoredNode, "phone");
            }
            action.nvc = nvc;
            action.sendMail = false;
            return action;
        }

        /// <summary>
        /// Validates the HMAC-SHA256 signature sent in the X-Shopify-Hmac-Sha256 header against the shared secret.
        /// </summary>
        public bool ValidateHash(HttpContext context, string message, ref StringBuilder sbLog)
        {
            // With no shared key configured, validation is skipped and every body is accepted.
            if (String.IsNullOrEmpty(ProviderSharedKey))
            {
                return true;
            }

            if (context != null)
            {
                // A missing header gives a null signature, which never equals the computed hash,
                // so validation fails.
                string signature = (string)context.Request.Headers["X-Shopify-Hmac-Sha256"];
                return ValidateHash(signature, message, ref sbLog);
            }
            // A shared key with no HTTP context to read the header from always fails validation.
            return false;
        }

        public bool ValidateHash(string signature, string message, ref StringBuilder sbLog)
        {
            bool retVal = false;
            try
            {
                if (!String.IsNullOrEmpty(ProviderSharedKey))
                {
                    // Computes HMAC-SHA256 keyed with the UTF-8 bytes of the shared key over the
                    // UTF-8 bytes of the body, as Base64. The body must be the exact text
                    // received, since any re-encoding changes the hash.
                    UTF8Encoding encoding = new UTF8Encoding();
                    HMACSHA256 sha256 = new HMACSHA256(encoding.GetBytes(ProviderSharedKey));
                    string final = Convert.ToBase64String(sha256.ComputeHash(encoding.GetBytes(message)));
                    // The comparison is exact and case-sensitive, and on a mismatch both values
                    // are logged.
                    if (final == signature)
                    {
                        WriteLogLine(sbLog, "   Hash validated, signature: {0}, hash: {1}.", signature, final);
                        return true;
                    }

                    WriteLogLine(sbLog, "   signature: {0}, hash: {1}.", signature, final);
                }
                else
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // A failure while computing the hash is logged and reported as invalid.
                WriteLogLine(sbLog, "Unable to validate hash. {0}", ex.ToString());
            }
            return retVal;
        }


        public override string OrderID
        {
            get
            {
                // When no order ID was set, it is read once from the arg_sender_id query argument
                // and cached; an empty result is retried on the next read.
                if (String.IsNullOrEmpty(orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, "arg_sender_id");
                    }
                }
                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                // arg_visitor_id is tried first, then arg_client_data_checkout, and the result is
                // cached in receiptID.
                if (String.IsNullOrEmpty(receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "arg_visitor_id");
                        if (String.IsNullOrEmpty(receiptID))
                        {
                            receiptID = RequestQueryString(m_context.Request, "arg_client_data_checkout");
                        }
                    }
                }
                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                // An e-mail set from the product node wins; otherwise arg_email is read, then
                // arg_email_address, and the result is cached.
                if (String.IsNullOrEmpty(customerEmail))
                {
                    if (m_context != null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, "arg_email");
                        if (String.IsNullOrEmpty(customerEmail))
                        {
                            customerEmail = RequestQueryString(m_context.Request, "arg_email_address");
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
                        // The request value is returned without being stored, so every read
                        // repeats the lookup. With no name arguments at all the result is a single
                        // space from joining two empty parts.
                        string userName = RequestQueryString(m_context.Request, "arg_ship_name");
                        if (String.IsNullOrEmpty(userName))
                        {
                            string firstName = RequestQueryString(m_context.Request, "arg_ship_firstname");
                            string lastName = RequestQueryString(m_context.Request, "arg_ship_lastname");
                            userName = firstName + " " + lastName;
                        }
                        return userName;
                    }
                }
                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (String.IsNullOrEmpty(customerCompany))
                {
                    if (m_context != null)
                    {
                        // This getter and the address, city, state, zip, country and phone getters
                        // below return the query argument directly without caching it in their
                        // fields.
                        return RequestQueryString(m_context.Request, "arg_ship_company");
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
                        return RequestQueryString(m_context.Request, "arg_ship_address_1");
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
                        return RequestQueryString(m_context.Request, "arg_ship_address_2");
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
                        return RequestQueryString(m_context.Request, "arg_ship_city");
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
                        return RequestQueryString(m_context.Request, "arg_ship_state");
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
                        return RequestQueryString(m_context.Request, "arg_ship_zip");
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
                        return RequestQueryString(m_context.Request, "arg_ship_country");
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
                        return RequestQueryString(m_context.Request, "arg_phone");
                    }
                }
                return customerPhone;
            }
        }
        
        public override string CustomerIP
        {
            get
            {
                // Always empty; no IP address is read from the request.
                return "";
            }
        }

        public override string CustomerNotes
        {
            get
            {
                // Always empty; no notes are read from the request.
                return "";
            }
        }

        public override int Quantity
        {
            get
            {
                // -1 means the quantity has not been read. When RawQuantity still yields -1, it
                // defaults to 1 and that 1 is stored, so later RawQuantity reads also return 1.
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
                // Once a value other than -1 is stored it is returned without reading the request
                // again.
                if (quantity != -1)
                {
                    return quantity;
                }
                if (m_context != null)
                {
                    int retValue = quantity;
                    string qty = string.Empty;
                    try
                    {
                        // The form is tried first and any exception reading it is ignored, then
                        // the query string.
                        qty = RequestForm(m_context.Request, "arg_product_quantity");
                    }
                    catch { }
                    try
                    {
                        if (String.IsNullOrEmpty(qty))
                        {
                            qty = RequestQueryString(m_context.Request, "arg_product_quantity");
                        }
                        if (!String.IsNullOrEmpty(qty))
                        {
                            // A non-numeric value throws and is ignored, leaving -1, so the next
                            // read retries the request.
                            retValue = Convert.ToInt32(qty);
                        }
                    }
                    catch { }
                    quantity = retValue;
                    return quantity;
                }
                return quantity;
            }
        }

        string GetProductProperty(string property)
        {
            if (m_context != null)
            {
                string properties = RequestForm(m_context.Request, "product_properties");
                if (String.IsNullOrEmpty(properties))
                {
                    properties = RequestQueryString(m_context.Request, "product_properties");
                }
                if (!String.IsNullOrEmpty(properties))
                {
                    // product_properties is split on '=' into alternating names and values, e.g.
                    // "avmaint=12" gives ["avmaint","12"] and returns "12". Names match
                    // case-insensitively, a trailing unpaired element is ignored, and empty
                    // segments are dropped before pairing.
                    string[] arr = properties.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < arr.Length; i += 2)
                    {
                        if (String.Compare(arr[i], property, true) == 0)
                        {
                            return arr[i + 1];
                        }
                    }
                }
                else
                {
                    // Without a product_properties argument, the query argument with the
                    // property's own name is used instead.
                    return RequestQueryString(m_context.Request, property);
                }
            }
            return string.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    // With a context the plan is recomputed on every read: a missing value gives 0
                    // and a non-integer value also gives 0. Without a context the stored field is
                    // returned unchanged.
                    string mp = GetProductProperty("avmaint");
                    try
                    {
                        if (String.IsNullOrEmpty(mp))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(mp);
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
