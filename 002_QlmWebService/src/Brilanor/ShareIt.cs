/*
 * Adapts the base e-commerce provider to one order source: order and customer details come from
 * values set through a hashtable when present, otherwise from named fields of the current HTTP
 * request, and key and response output is shaped to match. Webhook payloads are flattened from
 * JSON into name/value pairs and turned into one or two WebHookAction objects whose collections
 * carry order id, purchase status, key counts, dates and customer data. Both constructors run Init
 * first, which creates the property manager that the webhook code reads event mappings and date
 * formats from. Output depends on HttpApiVersion: under "v1.3" keys and upgrade results go
 * straight to the response, otherwise keys are only returned and upgrade results are not written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using IsUtils;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;

namespace Brilanor
{
    /// <summary>
    /// Each getter below prefers a value already stored in the base field and only falls back to a
    /// request field when that stored value is empty.
    /// </summary>
    public class ShareIt : ECommerceProvider
    {
        /// <summary>
        /// Created in Init and used only by the webhook code to read server properties;
        /// InitServerProperties is called on it before each lookup pass.
        /// </summary>
        private QlmServerPropertyMgr m_propertyMgr;

        /// <summary>
        /// Both constructors end in Init, so the instance has the same product settings and
        /// property manager whichever one is used.
        /// </summary>
        public ShareIt(QlmContext qlmContext) : base(qlmContext)
        {
            this.Init();
        }

        public ShareIt(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            this.Init();
        }

        /// <summary>
        /// Assigns fixed product id, major and minor version, public key and the license
        /// requirement to the base properties, then builds the property manager from the base
        /// context.
        /// </summary>
        private void Init()
        {
            base.QlmProductID = 24;
            base.QlmMajorVersion = 20;
            base.QlmMinorVersion = 0;
            base.QlmPublicKey = "e7ddc3443bb015756e9544e0bc7e8f6866a62f5e22d2d49f1d0d924c840bad190e6af6159206298dd2e29e072d01a151b532a6b357c7c0605bf005bc8f53ffa5cb71b7e3b3f03aa75fb1caf27863ebaa0846513b21d55791ebf111c8cbaaa33b153c165fa3035b68167ab95489c72b8c52bec496021e17a89e31fe04f26468dbd3ba5ea95d38b9387c74c211d8a3bdc1424451524c1500ca13cf3b085b052f3c0169f6e123d238af7bd515cb2e79fe6e0b34c18508fe78271c552add33e892e149867ed9a8ae141d9d707cbf085331612cdd2713f351d6f1e111edd16aba42126cfe074d67c076c428ab8f3ce63dc266385f2d1412bc93f5c31f51fdb4fb";
            this.m_propertyMgr = new QlmServerPropertyMgr(base.qlmContext);
            base.QlmRequiresLicense = true;
        }

        /// <summary>
        /// A null table leaves every property unchanged. The base assignments run first, so
        /// "orderid" and "receiptid" found here overwrite whatever the base set. Any exception is
        /// swallowed, so assignments made before the failure stay in place.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
            {
                return;
            }
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.ContainsKey("orderid"))
                {
                    this.orderID = Convert.ToString(hashArguments["orderid"]);
                }
                if (hashArguments.ContainsKey("receiptid"))
                {
                    this.receiptID = Convert.ToString(hashArguments["receiptid"]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Under "v1.3" the stored flag is ignored: the result is true only when isResult exists
        /// and reports errors. Under any other version the value last stored by the setter is
        /// returned.
        /// </summary>
        protected override bool WriteEndResponse
        {
            get
            {
                return !(this.HttpApiVersion == "v1.3") ? this.writeEndResponse : ((this.isResult != null && this.isResult.HasErrors) ? true : false);
            }
            set
            {
                this.writeEndResponse = value;
            }
        }

        /// <summary>
        /// Left empty, so nothing is written before the first key.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Appends keys into one string with ",&lt;br/&gt;" between them: writing "A" then "B"
        /// leaves "A,&lt;br/&gt;B". The first key replaces the empty string with no separator.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (this.m_strKeys.Length > 0)
            {
                this.m_strKeys = this.m_strKeys + ",<br/>" + strKey;
                return;
            }
            this.m_strKeys = strKey;
        }

        /// <summary>
        /// The accumulated keys are always returned; only under "v1.3" are they also sent to the
        /// client as text/html.
        /// </summary>
        public override string WriteKeyEnd()
        {
            if (this.HttpApiVersion == "v1.3")
            {
                this.WriteResponseContentType("text/html");
                this.WriteTheResponse(this.m_strKeys);
            }
            return this.m_strKeys;
        }

        /// <summary>
        /// Under any version other than "v1.3" no upgrade response is written at all.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (this.HttpApiVersion == "v1.3")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Only the message reaches the response; the activation key is not written.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            this.WriteTheResponse(msg);
        }

        /// <summary>
        /// A stored order id wins; when it is empty the request form field "id" is read on every
        /// call and not cached.
        /// </summary>
        public override string OrderID
        {
            get
            {
                return (this.orderID.Length <= 0) ? this.RequestForm(this.m_context.Request, "id") : this.orderID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                return (this.customerEmail.Length <= 0) ? this.RequestForm(this.m_context.Request, "email") : this.customerEmail;
            }
        }

        /// <summary>
        /// Joins billing first and last names with one space, so "Ann" and "Lee" give "Ann Lee",
        /// and only "Lee" gives "Lee". When both are empty the single combined
        /// "customer[billing_address][name]" field is used instead.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (this.customerName.Length > 0)
                {
                    return this.customerName;
                }
                string result = "";
                string str2 = this.RequestForm(this.m_context.Request, "billing_address[first_name]");
                string str3 = this.RequestForm(this.m_context.Request, "billing_address[last_name]");
                if (string.IsNullOrEmpty(str2))
                {
                    result = str3;
                }
                else
                {
                    result = str2;
                    if (!string.IsNullOrEmpty(str3))
                    {
                        result = result + " " + str3;
                    }
                }
                if (string.IsNullOrEmpty(result))
                {
                    result = this.RequestForm(this.m_context.Request, "customer[billing_address][name]");
                }
                return result;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                return (this.customerCompany.Length <= 0) ? this.RequestForm(this.m_context.Request, "billing_address[company]") : this.customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                return (this.customerAddress1.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_address_1") : this.customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                return (this.customerAddress2.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_address_2") : this.customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                return (this.customerCity.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_city") : this.customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                return (this.customerState.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_state") : this.customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                return (this.customerZip.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_zip") : this.customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                return (this.customerCountry.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_country") : this.customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                return (this.customerPhone.Length <= 0) ? this.RequestForm(this.m_context.Request, "customer_phone_number") : this.customerPhone;
            }
        }

        /// <summary>
        /// Always empty here.
        /// </summary>
        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Always empty here.
        /// </summary>
        public override string CustomerNotes
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Uses -1 as the not-yet-read marker. The form value "quantity" is converted once and
        /// cached, so a form value of 3 is read on the first call and returned from the field
        /// afterwards. If conversion throws, num keeps -1 and the quantity becomes 1.
        /// </summary>
        public override int Quantity
        {
            get
            {
                // A value stored earlier (for example through the base setters) skips the form
                // lookup entirely.
                if (this.quantity == -1)
                {
                    int num = this.quantity;
                    try
                    {
                        num = Convert.ToInt32(this.RequestForm(this.m_context.Request, "quantity"));
                    }
                    catch
                    {
                    }
                    this.quantity = num;
                    if (this.quantity == -1)
                    {
                        this.quantity = 1;
                    }
                }
                return this.quantity;
            }
        }

        /// <summary>
        /// Recomputed on each call with no caching. The form field is tried first and the query
        /// string only when the form gives nothing; a value that fails Convert.ToInt32, such as
        /// "abc", yields 0, as does an empty value in both places.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                int num = 0;
                string str = string.Empty;
                try
                {
                    str = this.RequestForm(this.m_context.Request, "customer_maintenance_plan");
                }
                catch
                {
                }
                try
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        str = this.RequestQueryString(this.m_context.Request, "customer_maintenance_plan");
                    }
                    if (!string.IsNullOrEmpty(str))
                    {
                        num = Convert.ToInt32(str);
                    }
                }
                catch
                {
                    num = 0;
                }
                return num;
            }
        }

        /// <summary>
        /// Falls back to the query string "transaction" only when no receipt id is stored and an
        /// HTTP context exists, and caches what it finds so later calls skip the lookup.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (string.IsNullOrEmpty(this.receiptID) && (this.m_context != null))
                {
                    this.receiptID = this.RequestQueryString(this.m_context.Request, "transaction");
                }
                return this.receiptID;
            }
        }

        /// <summary>
        /// The JSON body is flattened to name/value pairs once and both builders read from it.
        /// logMessage is assigned in the finally block, so it is set even when an exception stops
        /// processing; the exception text goes into errorMessage and the list built so far is still
        /// returned.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            StringBuilder logSb = new StringBuilder();
            StringBuilder errorSb = new StringBuilder();
            errorMessage = string.Empty;
            List<WebHookAction> webHookActionList = new List<WebHookAction>();
            try
            {
                NameValueCollection cVals = json.ToNameValueCollection();
                // With no "topic" field the payload takes the second, live path first; its action
                // is added only when it returned non-null, that is when an "id" was present.
                if (string.IsNullOrEmpty(this.RequestForm(cVals, "topic")))
                {
                    WebHookAction item = this.PopulateWebHookActionV2(cVals, ref logSb);
                    if (item != null)
                    {
                        webHookActionList.Add(item);
                    }
                }
                // This builder runs for every payload, topic or not, and always returns an action
                // object, so the list ends up with one or two entries.
                WebHookAction action2 = this.PopulateWebHookAction(cVals, ref logSb);
                if (action2 != null)
                {
                    webHookActionList.Add(action2);
                }
                logSb.AppendLine("Finished Webhook Handler.");
                logSb.EndLine();
            }
            catch (Exception exception)
            {
                errorSb.AppendLine(exception.ToString());
            }
            finally
            {
                logMessage = logSb.ToString();
                errorMessage = errorMessage + errorSb.ToString();
            }
            return webHookActionList;
        }

        /// <summary>
        /// Builds the main action from order fields and a server-side event mapping. A payload with
        /// "checkout_id" becomes a "phase0" action whose purchase value is the checkout id; any
        /// other payload gets a status of "success" or "invalid" depending on whether
        /// "financial_status" is present. On an exception the partly filled action is still
        /// returned, and nvc stays unset if the failure came before it is assigned.
        /// </summary>
        private WebHookAction PopulateWebHookAction(NameValueCollection coll, ref StringBuilder sbLog)
        {
            WebHookAction action = new WebHookAction();
            NameValueCollection urlParameters = new NameValueCollection();
            try
            {
                sbLog.AppendLine("Start PopulateWebHookAction.");
                this.m_propertyMgr.InitServerProperties();
                sbLog.AppendLine("Server properties initialized.");
                string orderId = this.RequestForm(coll, "id");
                string orderTopic = this.RequestForm(coll, "topic");
                string keysText = this.RequestForm(coll, "createdatkeynum");
                sbLog.AppendFormat("ProcessPayload: coll = {0}, {1}\r\n", orderId, orderTopic);
                // int.TryParse overwrites this default with 0 when "createdatkeynum" is missing or
                // not a number, so in that case no "blankkeys" entry is added further down.
                int keysToGenerate = 1;
                int.TryParse(keysText, out keysToGenerate);
                sbLog.AppendFormat("Blank keys to generate: {0}\r\n", keysToGenerate);
                string financialStatus = this.RequestForm(coll, "financial_status");
                string checkoutId = this.RequestForm(coll, "checkout_id");
                bool isCheckout = !string.IsNullOrEmpty(checkoutId);
                // The mapping is stored under the key "event:" plus the topic and is read as a
                // query string; for example "emailtemplate=welcome" turns on mail with template
                // "welcome" in either branch.
                string str10 = this.m_propertyMgr.GetServerProperty(this.m_context, "ecommerce.shopify.events.mapping", "event:" + orderTopic, "");
                sbLog.AppendFormat("EventMappings: {0} = {1}\r\n", orderTopic, str10);
                sbLog.EndLine();
                NameValueCollection eventMappings = IsMiscPT.ConvertQueryStringToNvc(str10);
                if (isCheckout)
                {
                    sbLog.AppendLine("OrderTopic: checkouts/create (ShopifyNew)");
                    action.name = "phase0";
                    QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "purchase", checkoutId);
                    try
                    {
                        if (string.IsNullOrEmpty(action.emailTemplate))
                        {
                            action.emailTemplate = this.RequestForm(eventMappings, "emailtemplate");
                            if (!string.IsNullOrEmpty(action.emailTemplate))
                            {
                                action.sendMail = true;
                                sbLog.AppendFormat("Setting sendEmail to true. emailTemplate = {0}\r\n", action.emailTemplate);
                                sbLog.EndLine();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A missing financial status still produces an action; only its "status" value
                    // changes, and no "purchase" entry is added.
                    if (string.IsNullOrEmpty(financialStatus))
                    {
                        sbLog.AppendLine("Webhook is invalid!");
                        QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "status", "invalid");
                    }
                    else
                    {
                        sbLog.AppendLine("Webhook is valid.");
                        QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "status", "success");
                        QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "purchase", orderId);
                    }
                    // The raw mapping string is kept as urlArgs only in this branch; checkout
                    // actions do not carry it.
                    action.urlArgs = str10;
                    action.name = "ShopifyNew";
                    if (keysToGenerate > 0)
                    {
                        QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "blankkeys", keysToGenerate.ToString());
                    }
                    QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "orderid", orderId);
                    try
                    {
                        if (string.IsNullOrEmpty(action.emailTemplate))
                        {
                            action.emailTemplate = this.RequestForm(eventMappings, "emailtemplate");
                            if (!string.IsNullOrEmpty(action.emailTemplate))
                            {
                                action.sendMail = true;
                                sbLog.AppendFormat("Setting sendEmail to true. emailTemplate = {0}\r\n", action.emailTemplate);
                                sbLog.EndLine();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // The order date is added only when "created_at" is present; it is parsed with the
                // fixed pattern and invariant culture, then formatted with a pattern taken from a
                // server property.
                string createdAt = this.RequestForm(coll, "created_at");
                if (!string.IsNullOrEmpty(createdAt))
                {
                    string createdAtFormat = "yyyy-MM-ddThh:mm:ss";
                    DateTime createdDate = DateTime.ParseExact(createdAt, createdAtFormat, CultureInfo.InvariantCulture);
                    string dateFormat = this.m_propertyMgr.GetServerProperty(this.m_context, "lastemail.sent.time", "ShopifyNew.actionName", "");
                    QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "orderdate", createdDate.ToString(dateFormat, CultureInfo.InvariantCulture));
                    sbLog.AppendFormat("Order date: {0}\r\n", createdDate.ToString(dateFormat, CultureInfo.InvariantCulture));
                    sbLog.EndLine();
                }
                // The product id is passed on only when the payload has one; otherwise nvc has no
                // "productid" entry.
                string productId = this.RequestForm(coll, "productid");
                if (!string.IsNullOrEmpty(productId))
                {
                    QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "productid", productId);
                }
                action.nvc = urlParameters;
            }
            catch (Exception exception)
            {
                sbLog.AppendLine(exception.ToString());
            }
            return action;
        }

        private WebHookAction UpdateOrder(NameValueCollection coll, string subscriptionID, ref StringBuilder sbLog)
        {
            NameValueCollection urlParameters = new NameValueCollection();
            WebHookAction action = new WebHookAction();
            try
            {
                action.name = "ShopifyNew";
                this.receiptID = subscriptionID;
                this.orderID = subscriptionID;
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "orderid", this.orderID);
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "subscriptionstatus", this.receiptID);
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "actionItemCanUpdate", "true");
                action.nvc = urlParameters;
                sbLog.AppendFormat("Update Order Webhook Handler, subscriptionId: {0}.\r\n", subscriptionID);
            }
            catch (Exception exception)
            {
                sbLog.AppendLine(exception.ToString());
            }
            return action;
        }

        /// <summary>
        /// Same lookup as RequestForm below; both return the collection's value for the key through
        /// the GetItem extension.
        /// </summary>
        private string GetFromJson(NameValueCollection coll, string key)
        {
            return coll.GetItem<string>(key);
        }

        private string RequestForm(NameValueCollection coll, string key)
        {
            return coll.GetItem<string>(key);
        }

        /// <summary>
        /// Returns null as soon as "id" is empty, which tells the handler to skip this action.
        /// Otherwise it copies customer, order, receipt, product, quantity and country fields into
        /// an action named "ShopifyNewLive", building the customer name with the same
        /// first/last/combined fallback as CustomerName.
        /// </summary>
        private WebHookAction PopulateWebHookActionV2(NameValueCollection coll, ref StringBuilder sbLog)
        {
            NameValueCollection urlParameters = new NameValueCollection();
            WebHookAction action = new WebHookAction();
            try
            {
                string orderId = this.GetFromJson(coll, "id");
                if (string.IsNullOrEmpty(orderId))
                {
                    return null;
                }
                action.name = "ShopifyNewLive";
                string firstName = this.GetFromJson(coll, "billing_address[first_name]");
                string lastName = this.GetFromJson(coll, "billing_address[last_name]");
                string customerName = string.Empty;
                if (string.IsNullOrEmpty(firstName))
                {
                    customerName = lastName;
                }
                else
                {
                    customerName = firstName;
                    if (!string.IsNullOrEmpty(lastName))
                    {
                        customerName = customerName + " " + lastName;
                    }
                }
                if (string.IsNullOrEmpty(customerName))
                {
                    customerName = this.GetFromJson(coll, "customer[billing_address][name]");
                }
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "customername", customerName);
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "orderid", orderId);
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "customeremail", this.GetFromJson(coll, "email"));
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "customerphone", this.GetFromJson(coll, "phone"));
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "customercompany", this.GetFromJson(coll, "company"));
                // The receipt id comes from the payload's "checkout_id" field, not from any
                // receipt field.
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "receiptid", this.GetFromJson(coll, "checkout_id"));
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "productid", this.GetFromJson(coll, "product_id"));
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "quantity", this.GetFromJson(coll, "quantity"));
                QlmLicenseLib.QlmLicense.AddNameValue(urlParameters, "customercountry", this.GetFromJson(coll, "billing_address[country]"));
                action.nvc = urlParameters;
            }
            catch (Exception exception)
            {
                sbLog.AppendLine(exception.ToString());
            }
            return action;
        }

        private bool ValidateHash(HttpContext context, string message, ref StringBuilder sbLog)
        {
            bool flag = false;
            try
            {
                string str = (string) context.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"];
                string str2 = ECommerceProvider.CalcHMACSHA256Hash(message, this.ProviderSharedKey);
                sbLog.AppendFormat("Signature: {0}, CalculatedSignature: {1}", str, str2);
                if (str2 == str)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                sbLog.AppendFormat("Exception: {0}", exception.Message);
            }
            return flag;
        }
    }
}
