/*
 * Adapts the generic e-commerce provider base to FastSpring order callbacks. It checks that
 * requests are authentic, reads order, customer, quantity and tag data from form or query fields,
 * and gathers generated license keys into a response. Key output runs in order: WriteKeyStart,
 * then WriteKey once per key, then WriteKeyEnd, then WriteEnd. With HttpApiVersion "1.0" the
 * joined keys are written as the raw response; with "2.0" they go into isResult. Webhook JSON is
 * checked against an HMAC header and turned into WebHookAction entries that carry name/value
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Dynamic;
using System.Text;
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Microsoft.AspNetCore.Http;


namespace Brilanor
{
    public class FastSpring : ECommerceProvider
    {

        /// <summary>
        /// Form field that carries the received request hash. It is left out of the hashed payload
        /// in ValidateRequest, because a hash cannot be part of its own input.
        /// </summary>
        protected const string FORMKEY_SECURITY_REQUEST_HASH = "security_request_hash";

        public FastSpring(QlmContext qlmContext)
            : base(qlmContext)
        {
            // Both constructors end the same way, so every instance has the same fixed product
            // identity after the base constructor has run.
            this.InitializeProps();
        }
        public FastSpring(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            this.InitializeProps();
        }
        private void InitializeProps()
        {
            // Product, version, key and license flag are set as constants here and are not read
            // from any setting, so changing them affects every instance of this provider.
            QlmProductID = 17;

            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "WkykCRtTPXzQyg==";
            QlmRequiresLicense = true;
        }

        bool HasProperty(ExpandoObject obj, string propertyName)
        {
            // ExpandoObject implements IDictionary<string, object>, so membership can be tested
            // without touching a missing dynamic member. Reading a missing member on an Expando
            // through dynamic throws. A null object gives false.
            return obj != null && ((IDictionary<String, object>)obj).ContainsKey(propertyName);
        }

        /// <summary>
        /// Delegate function that ecommerce resp class can perform to parse the URL
        /// Used when API does not call CommonPurchaseService for checkout for some reason
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            // A form referrer is copied into is_avkey only when the hashtable has no "referrer"
            // entry of its own. An existing "referrer" key leaves is_avkey unset. Any exception
            // while reading the form becomes errorMessage instead of propagating.
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }

                }

            }
            catch(Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
            
        }

        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            // A null hashtable returns before the base runs, so nothing is set from it.
            if (hashArguments == null)
            {
                return;
            }
            // Any exception is swallowed. A failure in the base call therefore also skips the
            // reference mapping below, and nothing is reported.
            try
            {
                // The base runs first, so the two assignments below take precedence over whatever
                // the base assigned to these fields.
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("reference"))
                {
                    // The provider's "reference" maps to orderID. For example, {reference:
                    // "ABC-1"} makes OrderID return "ABC-1" without reading the request.
                    this.orderID = hashArguments["reference"].ToString();
                }

                if (hashArguments.Contains("subscriptionReference"))
                {
                    this.receiptID = hashArguments["subscriptionReference"].ToString();
                }
                
            }
            catch
            {

            }
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // Nothing to do
        }

        /// <summary>
        /// Keys build up as a semicolon-joined list. The first key is stored as it is, and "A"
        /// followed by "B" gives "A;B". Both API versions use the same separator. m_strKeys must
        /// not be null, because its Length is read.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                if (this.HttpApiVersion == "1.0")
                {

                    m_strKeys = m_strKeys + ";" + strKey;
                }
                else // 2.0
                {
                    m_strKeys = m_strKeys + ";" + strKey;
                }
            }
            else
            {                
                m_strKeys = strKey;
            }
        }

        /// <summary>
        /// For "1.0" with a live context, the joined keys are written as the raw response and also
        /// returned. For "2.0" they are stored in isResult under "keys" and an empty string is
        /// returned. Any other version, or "1.0" without a context, writes nothing.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string keys = string.Empty;

            if (this.m_context != null && this.HttpApiVersion == "1.0" )
            {
                keys = this.m_strKeys;
                this.WriteTheResponse(this.m_strKeys);
            }
            else if (this.HttpApiVersion == "2.0")
            {

                this.isResult.WriteResultEx("keys", this.m_strKeys);
            }

            return keys;
        }

        public override void WriteEnd()
        {
            // Under "1.0" a successful run has already written the raw keys in WriteKeyEnd, so the
            // isResult output is written only when it holds errors.
            if (this.HttpApiVersion == "1.0")
            {
                if (this.isResult != null && this.isResult.HasErrors)
                {
                    this.WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                // Other versions write the isResult output only when WriteEndResponse is true,
                // which also requires a non-null qlmContext.
                if (this.isResult != null && this.WriteEndResponse)
                {
                    this.WriteTheResponse(isResult.GetResult());
                }
            }
        }
        protected override bool WriteEndResponse
        {
            get
            {
                // Under "1.0" the stored flag is ignored and the value simply reflects whether
                // isResult has errors.
                if (this.HttpApiVersion == "1.0")
                {
                    if (this.isResult != null && this.isResult.HasErrors)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Other versions return the stored flag, but only when qlmContext is set.
                    // Without it the result is false even if the flag was set.
                    return (this.qlmContext != null && this.writeEndResponse);
                }
            }
            set
            {
                // The setter always stores the flag, even under "1.0", where reads never use it.
                this.writeEndResponse = value;
            }
        }
        
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // The renewal message is written directly as the raw response, whatever the API
            // version, and activationKey is not used.
            WriteTheResponse(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Nothing to do - FastSpring Resp just writes the key
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        protected override bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // Returns true when the check is skipped or the hashes match. It returns false when
            // they differ or when any exception occurs. Failures are described in sbError and the
            // details in sbLog.
            bool passedValidation = true;

            try
            {
                string[] ignoredKeys = { FORMKEY_SECURITY_REQUEST_HASH };
                
                // With no API key set the check cannot run, so the request is accepted and only a
                // log line records it.
                if (String.IsNullOrEmpty(this.ProviderApiKey))
                {
                    sbLog.Append("Fastspring hash validation skipped because the ProviderApiKey was not set.");
                    sbLog.AppendLine();
                    return true;
                }
                string fsReceivedHash = (string)this.m_context.Request.Form[FORMKEY_SECURITY_REQUEST_HASH];
                // A request that carries no hash is accepted as well. Only a hash that is present
                // but does not match leads to rejection.
                if (String.IsNullOrEmpty(fsReceivedHash))
                {
                    sbLog.Append("Fastspring hash validation skipped because the no hash was received from FastSpring.");
                    sbLog.AppendLine();
                    return true; // Fastspring no longer send security_request_hash
                }

                // Ordinal ordering is case-sensitive, so capitalised keys sort first. For example,
                // "Zed" comes before "alpha".
                var sortedKeys = m_context.Request.Form.Keys.Where(a => !ignoredKeys.Contains(a)).OrderBy(a => a, StringComparer.Ordinal).ToArray();
                // The incoming payload argument is discarded and rebuilt from the form fields.
                payload = String.Empty;
                foreach (var key in sortedKeys)
                {
                    var value = m_context.Request.Form[key];

                    // Only values are joined, with no separator and no key names. Fields b="2" and
                    // a="1" with API key "K" give the payload "12K".
                    payload += value;
                }
                payload += this.ProviderApiKey;

                // The trailing API key is cut off before logging so that the secret does not
                // appear in sbLog.
                sbLog.AppendFormat("Payload: {0}", payload.Remove(payload.Length - this.ProviderApiKey.Length));
                sbLog.AppendLine();

                var hash = CalcMD5Hash(payload);

                sbLog.AppendFormat("computedHash: {0}", hash);
                sbLog.AppendLine();
                sbLog.AppendFormat("receivedHash: {0}", fsReceivedHash);
                sbLog.AppendLine();
                // The computed and received hashes must match as exact strings, so any difference
                // in letter case counts as a mismatch.
                if (hash != fsReceivedHash)
                {
                    passedValidation = false;
                    sbError.AppendFormat("computedHash: {0} does not match receivedHash: {1}", hash, fsReceivedHash);
                    sbError.AppendLine();
                }
                else
                {
                    sbLog.AppendFormat("computedHash: {0} matches receivedHash: {1}", hash, fsReceivedHash);
                    sbLog.AppendLine();
                }
            }
            catch (Exception ex)
            {
                passedValidation = false;
                // Any exception is treated as a failed validation, and its message is the only
                // error recorded.
                sbError.Append(ex.Message);
                sbError.AppendLine();
            }
            return passedValidation;
        }

        protected override bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // Returns true without any check when there is no HTTP context or no shared key. It
            // returns false when the signature header is missing or differs from the computed
            // value.
            bool passedValidation = true;

            if (m_context != null)
            {
                if (String.IsNullOrEmpty(ProviderSharedKey))
                {
                    sbLog.Append("Fastspring webhook request hash validation skipped because the ProviderSharedKey was not set.");
                    sbLog.AppendLine();
                    return passedValidation;
                }
                // The signature comes from the x-fs-signature request header, not from the JSON
                // body.
                string fsReceivedHash = IsMiscPT.GetHeaderValue(m_context, "x-fs-signature");
                if (String.IsNullOrEmpty(fsReceivedHash))
                {   

                    passedValidation = false;
                    sbError.Append("Fastspring hash validation failed because x-fs-signature was not set.");
                    sbError.AppendLine();
                    return passedValidation;
                }
                sbLog.AppendFormat("Fastspring received hash in x-fs-signature: {0}", fsReceivedHash);
                sbLog.AppendLine();

                // HMAC-SHA256 of the payload string, keyed with the shared key, is Base64-encoded
                // and compared exactly with the header. The payload must be the body exactly as
                // received, because any re-serialisation changes the hash.
                string computedHash = CalcHMACSHA256HashBase64(payload, ProviderSharedKey);
                if (!String.Equals(computedHash, fsReceivedHash))
                {
                    passedValidation = false;
                    sbError.AppendFormat("Fastspring hash validation failed. Received Has: {0}, ComputedHash: {1}", fsReceivedHash, computedHash);
                    sbError.AppendLine();
                }
                else
                {
                    sbLog.Append("Fastspring hash validation suceeeded.");
                    sbLog.AppendLine();
                }
            }
            return passedValidation;
        }

        public List<WebHookAction> WebHookHandler_v2(string json, out string errorMessage, out string logMessage)
        {
            // Sets both messages to empty and returns an empty list, without reading the json
            // argument.
            errorMessage = String.Empty;
            logMessage = String.Empty;

            List<WebHookAction> lstWebHookActions = new List<WebHookAction>();

            return lstWebHookActions;
        }

        /// <summary>
        /// New format for webhooks
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            // The signature is checked before any parsing. A failed check returns null rather than
            // an empty list, so callers must handle both. The qlmLicense argument is not used
            // here.
            errorMessage = String.Empty;
            logMessage = String.Empty;
            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            if (!ValidateWebhookRequest(json, sbError, sbLog))
            {
                errorMessage = sbError.ToString();
                logMessage = sbLog.ToString();
                return null;
            }
            
            List<WebHookAction> lstWebHookActions = new List<WebHookAction>();

            try
            {
                // ExpandoObjectConverter turns nested objects into ExpandoObjects, which lets them
                // be read as dynamic members and enumerated as key/value pairs. Arrays become
                // lists.
                dynamic deserialized  = JsonConvert.DeserializeObject<ExpandoObject>(json, new ExpandoObjectConverter());
                Console.WriteLine(string.Format("Deserialized JSON into {0}", deserialized.GetType()));

                // A missing "events" member throws, which ends processing through the outer catch
                // with an empty list.
                foreach (dynamic evt in deserialized.events)
                {
                    // Only events of type "order.completed" are handled, compared
                    // case-insensitively. Every other event type is passed over without a log
                    // entry.
                    if (String.Compare((string)evt.type, "order.completed", true) == 0)
                    {
                        string referenceID = evt.data.reference;
                        dynamic customer = evt.data.customer;
                        dynamic address = evt.data.address;
                        // Each item is handled on its own. An item with no "attributes" member
                        // produces no action.
                        foreach (dynamic item in evt.data.items)
                        {
                            string productName = item.product;
                            bool has = HasProperty(item, "attributes");

                            if (has)
                            {
                                // Each item gets one action and one collection. Because action.nvc
                                // holds a reference to nvc, attributes enumerated after
                                // webhook_action are still included in the action.
                                WebHookAction action = new WebHookAction();
                                NameValueCollection nvc = new NameValueCollection();

                                foreach (dynamic obj in item.attributes)
                                {
                                    if (obj.Key == "webhook_action")
                                    {
                                        string webhookAction = obj.Value;
                                        sbLog.AppendFormat("Found attribute webhook_action: {0}", webhookAction); sbLog.AppendLine();
                                        // An unknown action name reaches the default case, whose
                                        // continue moves on to the next attribute. No action is
                                        // added, and the attributes collected so far are not
                                        // passed on.
                                        switch (webhookAction)
                                        {
                                            case "RenewMaintenancePlan":
                                                string subscriptionID = string.Empty;
                                                string quantity = "1";
                                                sbLog.AppendFormat("Getting subscription ID to process webhook action");
                                                sbLog.AppendLine();

                                                try
                                                {
                                                    // A missing "subscription" member throws here. The
                                                    // warning is recorded, subscriptionID stays empty
                                                    // and no quantity is added, but the action is still
                                                    // queued. A missing quantity keeps the subscription
                                                    // ID but adds no quantity.
                                                    subscriptionID = (string)item.subscription;
                                                    sbLog.AppendFormat("Found subscription ID: {0}", subscriptionID); sbLog.AppendLine();
                                                    quantity = item.quantity.ToString();
                                                    nvc.Add("quantity", quantity);
                                                    sbLog.AppendFormat("Found quantity: {0}", quantity); sbLog.AppendLine();
                                                }
                                                catch (Exception ex1)
                                                {
                                                    sbError.AppendFormat("Warning: Could not get subscriptionID from array: {0}", ex1.Message);
                                                }
                                                action.name = webhookAction;
                                                // The order reference comes from the event data and
                                                // is shared by every item of the order.
                                                nvc.Add("reference", referenceID);
                                                nvc.Add("subscriptionReference", subscriptionID);
                                                action.nvc = nvc;
                                                lstWebHookActions.Add(action);
                                                break;
                                            case "UpdateUserInformation":
                                                action.name = webhookAction;

                                                AddToNvc(nvc, customer, "email", "email");

                                                // Try the customer nore complete name information
                                                string customerFirstName = GetDictValue(customer, "first");
                                                // The first and last names are joined with a single
                                                // space only when both are present. "Ana" and "Lee"
                                                // give "Ana Lee", "Lee" alone gives "Lee", and
                                                // neither gives "", which is still added.
                                                string customerLastName = GetDictValue(customer, "last");
                                                string customerName = string.Empty;
                                                if (!string.IsNullOrEmpty(customerFirstName))
                                                {
                                                    customerName = customerFirstName;
                                                }
                                                if (!string.IsNullOrEmpty(customerLastName))
                                                {
                                                    if (!string.IsNullOrEmpty(customerName))
                                                    {
                                                        customerName += " ";
                                                    }
                                                    customerName += customerLastName;
                                                }
                                                nvc.Add("name", customerName);

                                                // The provider's customer and address field names
                                                // are mapped to the key names that the query-string
                                                // getters below also read.
                                                AddToNvc(nvc, customer, "company", "CustomerCompany");
                                                AddToNvc(nvc, customer, "phone", "CustomerPhone");
                                                AddToNvc(nvc, address, "addressLine1", "AddressStreet1");
                                                AddToNvc(nvc, address, "addressLine2", "AddressStreet2");
                                                AddToNvc(nvc, address, "city", "AddressCity");
                                                AddToNvc(nvc, address, "region", "AddressRegion");
                                                AddToNvc(nvc, address, "postalCode", "AddressPostalCode");
                                                AddToNvc(nvc, address, "country", "AddressCountry");

                                                action.nvc = nvc;
                                                lstWebHookActions.Add(action);
                                                break;
                                            default:
                                                continue;
                                        }
                                    }
                                    else
                                    {
                                        // Attributes other than webhook_action are copied as
                                        // strings. A null value would throw at ToString and end
                                        // the processing of the whole payload.
                                        sbLog.AppendFormat("Adding attribute {0} with value: {1}", obj.Key, obj.Value.ToString());
                                        sbLog.AppendLine();
                                        nvc.Add(obj.Key, obj.Value.ToString());
                                    }
                                }
                            }
                        }  
                    }
                }                
            }
            catch (Exception ex)
            {
                // A parsing error keeps the actions gathered before the failure and returns them
                // together with the error text.
                sbError.AppendFormat("Error processing FastSpring payload. Error: {0}", ex.Message); ;
            }
            finally
            {
                // The finally block publishes the logs on both success and failure. errorMessage
                // is appended to, not replaced.
                logMessage = sbLog.ToString();
                errorMessage += sbError.ToString();
            }
            return lstWebHookActions;
        }

        /// <summary>
        /// Old format for webhooks
        /// </summary>
        void GetSubscriptionIDv1(Dictionary<string, object> dict, NameValueCollection nvc, StringBuilder log, StringBuilder errorLog,  out string subscriptionID, out string quantity)
        {

            // Outputs start as an empty ID and quantity "1". Quantity is added to nvc only when
            // both lookups succeed.
            subscriptionID = String.Empty;
            quantity = "1";
            // This lookup sits outside any try, so a dictionary without "subscription" throws to
            // the caller.
            object item = dict["subscription"];
            // "subscription" may be a plain ID string, with quantity beside it in dict, or a
            // nested dictionary holding both values. Any other type, including null, leaves the
            // defaults unchanged.
            if (item is String)
            {
                try
                {
                    subscriptionID = (string)item;
                    log.AppendFormat("Found subscription ID: {0}", subscriptionID);
                    log.AppendLine();

                    quantity = dict["quantity"].ToString();
                    log.AppendFormat("Found Quantity: {0}", quantity);
                    log.AppendLine();

                    nvc.Add("quantity", quantity);
                }
                catch (Exception ex)
                {
                    errorLog.AppendFormat("Error getting subscription ID from string. Error: {0}", ex.Message);
                }
            }
            else
            {
                var items = item as Dictionary<string, object>;

                if (items != null)
                {
                    try
                    {
                        subscriptionID = items["subscription"].ToString();
                        log.AppendFormat("Found subscription ID: {0}", subscriptionID);
                        log.AppendLine();

                        quantity = items["quantity"].ToString();
                        log.AppendFormat("Found Quantity: {0}", quantity);
                        log.AppendLine();

                        nvc.Add("quantity", quantity);
                    }
                    catch (Exception ex)
                    {
                        errorLog.AppendFormat("Warning: Could not get subscriptionID from array: {0}", ex.Message);
                    }
                }
            }
        }
        
        public override String OrderID
        {
            get
            {
                // A stored non-blank value wins. Otherwise the query keys "reference",
                // "OrderReference" and "OrderID" are tried in that order, and the result is stored
                // in orderID. An empty result is looked up again on the next call.
                if (!string.IsNullOrWhiteSpace(orderID))
                {
                    return orderID;
                }

                if (this.m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, "reference");

                    if (string.IsNullOrEmpty(orderID))
                    {
                        orderID = RequestQueryString(m_context.Request, "OrderReference");
                    }
                    if (string.IsNullOrEmpty(orderID))
                    {
                        orderID = RequestQueryString(m_context.Request, "OrderID");
                    }
                }
                return orderID;
            }
        }

        public override String ReceiptID
        {
            get
            {
                // Same pattern as OrderID, using "subscriptionReference" first and then
                // "subscription". The result is stored in receiptID.
                if (!string.IsNullOrWhiteSpace(receiptID))
                {
                    return receiptID;
                }

                if (this.m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "subscriptionReference");

                    if (string.IsNullOrEmpty(receiptID))
                    {
                        receiptID = RequestQueryString(m_context.Request, "subscription");
                    }
                }
                return receiptID;

            }
        }

        public override String CustomerEmail
        {
            get
            {
                // The test uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a stored whitespace-only
                // email is returned as it is. The query keys "email" and then "CustomerEmail" are
                // tried, and the result is stored in customerEmail.
                if (!String.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }
                if (this.m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "email");
                    if (string.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = RequestQueryString(m_context.Request, "CustomerEmail");
                    }
                }
                return customerEmail; ;
            }
        }

        public override String CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }
                if (this.m_context != null)
                {
                    // The result of the lookup is held in a local variable, so it is never stored
                    // in the field and is worked out again on each call.
                    string customerName = RequestQueryString(m_context.Request, "name");
                    // Try the customer nore complete name information
                    if (String.IsNullOrEmpty(customerName))
                    {
                        string customerFirstName = RequestQueryString(m_context.Request, "CustomerFirstName");
                        string customerLastName = RequestQueryString(m_context.Request, "CustomerLastName");
                        // First and last names are joined with a space even when empty. Two
                        // missing names give " ", which is then returned instead of an empty
                        // string.
                        customerName = customerFirstName + " " + customerLastName;                        
                    }
                    return customerName;
                }
                return customerName; ;
            }
        }

        public override String CustomerCompany
        {
            get
            {
                
                // Like the address, phone and notes getters below, this returns a stored non-blank
                // value or reads one query key each time. The looked-up value is not stored.
                if (!string.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }
                if (this.m_context != null)
                {
                    // With a context this returns the query value even when it is empty. The
                    // stored field is reached only when there is no context.
                    return RequestQueryString(m_context.Request, "CustomerCompany");
                }
                return customerCompany;
            }
        }
        public override String CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressStreet1");
                }
                return customerAddress1; ;
            }
        }


        public override String CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressStreet2");
                }
                return customerAddress2; ;
            }
        }

        public override String CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressCity");
                }
                return customerCity; ;
            }
        }

        public override String CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressRegion");
                }
                return customerState; ;
            }
        }

        public override String CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressPostalCode");
                }
                return customerZip; ;
            }
        }

        public override String CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressCountry");
                }
                return customerCountry;
            }
        }

        public override String CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "CustomerPhone");
                }
                return customerPhone;
            }
        }

        public override String CustomerIP
        {
            get
            {
                // Always an empty string. No client address is read from the request.
                return "";
            }
        }

        public override String CustomerNotes
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerNotes))
                {
                    return customerNotes;
                }
                if (this.m_context != null)
                {
                    return RequestQueryString(m_context.Request, "CustomerNotes");
                }
                return customerNotes;
            }
        }

        public override int Quantity
        {
            get
            {
                // A RawQuantity of -1 means no quantity was found, and it is reported as 1. For
                // example, -1 becomes 1 and 5 stays 5.
                int result = RawQuantity;
                if (result == -1)
                {
                    result = 1;
                }

                return result;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // -1 is the "not yet known" marker. Any other stored value, including 0, is
                // returned at once.
                if (quantity != -1)
                {
                    return quantity;
                }
                if (this.m_context != null)
                {
                    int nQuantity = quantity;
                    string quantityString = string.Empty;
                    try
                    {
                        // The form is read first, and a failure to read it is ignored so that the
                        // query string can still be tried.
                        quantityString = RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (string.IsNullOrEmpty(quantityString))
                        {
                            quantityString = RequestQueryString(m_context.Request, "quantity");
                        }
                        if (!string.IsNullOrEmpty(quantityString))
                        {
                            // A value that does not parse throws and is ignored, so nQuantity
                            // stays -1. That -1 is stored, and the next call tries again. "3"
                            // gives 3, and that value is stored and kept.
                            nQuantity = Convert.ToInt32(quantityString);
                        }
                    }
                    catch
                    {
                    }
                    // The value is stored only on this path, which needs a live context. Without
                    // one, the stored -1 is returned unchanged.
                    quantity = nQuantity;
                    return quantity;
                }
                return quantity;
            }
        }
        
        string getTagValue(string tag)
        {
            // Reads a tag from the "tagValues" field, using the form first and then the query
            // string. When neither has it, the query parameter named by the tag itself is returned
            // instead.
            if (this.m_context != null)
            {                
                string tagValues = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(tagValues))
                {
                    tagValues = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(tagValues))
                {
                    char[] separator = new char[] { '=' };
                    // The text is split on '=' and read as alternating name and value. "a=1=b=2"
                    // becomes [a,1,b,2], and tag "B" gives "2" because names are compared
                    // case-insensitively. Empty entries are dropped, which shifts the pairing:
                    // "x==y=2" pairs x with y.
                    string[] values = tagValues.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    // A trailing name with no value is ignored. A tag that is not found gives an
                    // empty string.
                    for( int i = 0; i + 1 < values.Length; i += 2)
                    {
                        if (String.Compare(values[i], tag, true) == 0)
                        {
                            return values[i + 1];
                        }
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, tag);
                }
            }
            return String.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                // With a context, the plan is read again from the tags on every access and stored.
                // An empty or non-numeric value gives 0. Without a context, the stored value is
                // returned.
                if (this.m_context != null)
                {
                    string maintenancePlanString = getTagValue("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(maintenancePlanString))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(maintenancePlanString);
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
