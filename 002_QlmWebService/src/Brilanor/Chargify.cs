/*
 * Turns Chargify webhook calls into license actions for the license server, and answers the order
 * and customer questions the e-commerce base class asks. WebHookHandler first checks the body's
 * HMAC-SHA256 signature. It then parses the form-encoded body into a name/value collection and
 * builds a list of WebHookAction records: an UpgradeLicense action for entitlement events, or else
 * an activation-log action followed by an UpdateLicense or CreateLicense action. The handlers
 * write the inherited orderID and receiptID fields, which the OrderID and ReceiptID getters later
 * return. Those getters, the customer getters and the quantity getters fall back to reading the
 * current HttpContext request when the field is empty. Keys passed to WriteKey are joined and sent
 * in WriteKeyEnd, and whether output is written depends on whether HttpApiVersion contains "v2".
 */
using System;
using System.Text;
using System.Collections;
using System.Net;
using System.Data.OleDb;
using System.Globalization;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Collections.Specialized;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmLicenseLib;
using QlmServerHelper;

using ChargifyNET;
using System.Security.Cryptography;
using QlmServerUtils;


namespace Brilanor
{
    /// <summary>
    /// Most state used here is inherited from ECommerceProvider: orderID, receiptID, quantity,
    /// maintenancePlan, the customer fields, m_context and m_strKeys. The overrides below only
    /// decide how those fields are filled from Chargify data.
    /// </summary>
    public class Chargify : ECommerceProvider
    {

        /// <summary>
        /// Created in init. HandleCatalogWebHook refreshes it before reading the date format and
        /// the per-product url arguments. GetLicenseInfo reads feature names from its "custom"
        /// section.
        /// </summary>
        QlmServerPropertyMgr objSP;

        /// <summary>
        /// Without an HttpContext, every getter below that tests m_context returns its stored field
        /// instead of reading a request.
        /// </summary>
        public Chargify(QlmContext qlmContext) : base(qlmContext)
        {
            this.init();
        }

        /// <summary>
        /// This overload supplies the request that ParseUrl, the customer getters, RawQuantity and
        /// MaintenancePlan read from.
        /// </summary>
        public Chargify(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            this.init();
        }

        /// <summary>
        /// Both constructors call this after the base constructor has run, so qlmContext is
        /// available when the property manager is built. The fixed product and version values are
        /// used as they stand by the base licensing code.
        /// </summary>
        private void init()
        {
            QlmProductID = 22;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = QlmLicenseLib.QlmLicense.GetPublicKey();
            QlmRequiresLicense = true;

            objSP = new QlmServerPropertyMgr(qlmContext);

        }

        /// <summary>
        /// Runs only when the arguments lack a "referrer" entry. It reads the "referrer" form field
        /// and stores it under the "is_avkey" key, so the "referrer" check still fails on a later
        /// call and the form is read again. Any exception becomes errorMessage instead of
        /// propagating.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer)) hashArguments["is_avkey"] = referrer;
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        /// <summary>
        /// A null table leaves every field untouched. The base class fills the common fields first,
        /// then "subscription_id" overrides orderID and "referrer" overrides receiptID. Exceptions
        /// are swallowed, so fields assigned before a failure keep their new values.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null) return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                if (hashArguments.ContainsKey("subscription_id")) orderID = Convert.ToString(hashArguments["subscription_id"]);
                if (hashArguments.ContainsKey("referrer")) receiptID = Convert.ToString(hashArguments["referrer"]);
            }
            catch { }
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // Do nothing for now
        }

        /// <summary>
        /// Keys accumulate in call order with "||" between them: writing "A" then "B" leaves
        /// "A||B".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0) m_strKeys = m_strKeys + "||" + strKey;
            else                      m_strKeys = strKey;
        }

        public override string WriteKeyEnd()
        {
            string strKeys = string.Empty;
            if (HttpApiVersion.Contains("v2") && WriteType == EWriteType.UpgradeLicense) return string.Empty; // Don't write keys if v2 is contained (since we'll write a license not keys).
            // Without a request context nothing is written and an empty string is returned, even
            // when keys have accumulated.
            if (m_context != null)
            {
                strKeys = m_strKeys;
                WriteTheResponse(m_strKeys);
            }

            return strKeys;
        }

        /// <summary>
        /// Under a v2 API only a result with errors is written, since successful v2 responses come
        /// from the upgrade path. Otherwise the result is written when WriteEndResponse is set. A
        /// null result writes nothing in either case.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion.Contains("v2"))
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors) WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                if (isResult != null)
                {
                    if (WriteEndResponse) WriteTheResponse(isResult.GetResult());
                }
            }

        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Chargify doesn't need an explicit cryptographic hash
            WriteTheResponse(msg);
            return;
        }

        /// <summary>
        /// Outside v2 no upgrade response is written here. This pairs with WriteKeyEnd, which stays
        /// silent for v2 upgrades.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (HttpApiVersion.Contains("v2")) base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }



        #region Handle Catalog WebHooks

        /// <summary>
        /// Builds the bracketed form key used by component custom fields. For example, licenseType
        /// "actional_license" and key "qlm_version" give
        /// "payload[component][custom_fields][actional_license][inputs][qlm_version]".
        /// </summary>
        private string CatalogNodeValue(NameValueCollection coll, string licenseType, string key)
        {
            string searchKey = "payload[component][custom_fields][" + licenseType + "][inputs][" + key + "]";
            return GetStringValue(coll, searchKey); // Note: should be all lower case
        }

        /// <summary>
        /// Uses a flat key instead of brackets. For example, "actional_license" with "endDate"
        /// looks up "catalog_actional_license_endDate".
        /// </summary>
        private string CatalogValue(NameValueCollection coll, string licenseType, string key)
        {
            string searchKey = "catalog_" + licenseType + "_" + key;
            string str = GetStringValue(coll, searchKey);
            return str;
        }

        /// <summary>
        /// Reads a custom field placed directly under the payload, such as the license type that
        /// HandleCatalogWebHook tests for "sitebased_quantity".
        /// </summary>
        private string CatalogValueCustom(NameValueCollection coll, string key)
        {
            string searchKey = "payload[custom_fields][" + key + "]";
            return GetStringValue(coll, searchKey);
        }

        /// <summary>
        /// Reads a custom field on the subscription's product. HandleCatalogWebHook takes the order
        /// id from here for non-site licenses.
        /// </summary>
        private string CatalogValueCustomChargifyOnOff(NameValueCollection coll, string key)
        {
            string searchKey = "payload[subscription][product][custom_fields][" + key + "]";
            return GetStringValue(coll, searchKey);
        }

        private string CatalogValue2(NameValueCollection coll, string licenseType, string key)
        {
            string searchKey = "payload[subscription][components][" + licenseType + "_inputs][" + key + "]";
            return GetStringValue(coll, searchKey); // Note: should be all lower case
        }


        /// <summary>
        /// Returns null when the payload has no activation key field, so WebHookHandler adds no
        /// action for it. If an exception occurs after the name is set, the action is still
        /// returned with its name but without a collection, and the exception is only logged.
        /// </summary>
        private WebHookAction HandleCatalogWebHookCreateUpdate(NameValueCollection coll, string licenseType, ref StringBuilder sbLog)
        {
            WebHookAction webHookAction = new WebHookAction();
            NameValueCollection nvc = ECommerceHelper.CreateSubscriptionCollection();
            string debug, activation_keys;
            try
            {
                activation_keys = CatalogNodeValue(coll, licenseType, "activationkeynofeatures");
                if (String.IsNullOrEmpty(activation_keys))
                {
                    return null;
                }

                webHookAction.name = "InsertActivationLogTable";

                // Must be a new subscription or an updated subscription
                string first = CatalogNodeValue(coll, licenseType, "client-first-name");
                string last = CatalogNodeValue(coll, licenseType, "client-last-name");

                debug = string.Empty;
                // The debug value joins the names with one space: "Ann" and "Lee" give "Ann Lee".
                // With no first name it is just the last name, and with neither name it is empty.
                if (String.IsNullOrEmpty(first)) debug = last;
                else
                {
                    debug = first;
                    if (!String.IsNullOrEmpty(last)) debug = debug + " " + last;
                }

                nvc.Add("debug", debug);
                // The remaining values are copied as found, so a missing field is added with
                // whatever value GetStringValue returns for an absent key.
                nvc.Add("activationkeynofeatures", activation_keys);

                nvc.Add("versionsupported", CatalogNodeValue(coll, licenseType, "qlm_version"));
                nvc.Add("version_name", CatalogNodeValue(coll, licenseType, "qlm_loginformation"));
                nvc.Add("groupname", CatalogNodeValue(coll, licenseType, "qlm_groupname"));
                nvc.Add("customerCompany", CatalogNodeValue(coll, licenseType, "customerCompany"));
                nvc.Add("customerAddress1", CatalogNodeValue(coll, licenseType, "customerAddress1"));
                nvc.Add("customerCity", CatalogNodeValue(coll, licenseType, "customerCity"));
                nvc.Add("customerState", CatalogNodeValue(coll, licenseType, "customerState"));
                nvc.Add("customerZip", CatalogNodeValue(coll, licenseType, "customerZip"));

                webHookAction.nvc = nvc;
            }
            catch (Exception ex)
            {
                LogStringAppendLine(sbLog, "Exception: [" + ex.Message + "]");
            }

            return webHookAction;
        }


        /// <summary>
        /// Builds the main license action. It chooses site-based or component-based quantity, adds
        /// order, receipt, trial and end-date values, and looks up url arguments by a property key
        /// built from the Chargify handle. It then checks the license table for existing keys with
        /// this receipt to choose UpdateLicense or CreateLicense. It returns null only for a
        /// site-count change with no existing keys. Any exception is logged and the partly filled
        /// action is returned.
        /// </summary>
        private WebHookAction HandleCatalogWebHook(NameValueCollection coll, string licenseType, ref StringBuilder sbLog)
        {
            int receiptNumber, quantity = 1;
            string features = string.Empty, propertyKey = string.Empty, urlArgs;
            bool isSiteCount = false;

            WebHookAction webHookAction = new WebHookAction();
            NameValueCollection nvc = ECommerceHelper.CreateSubscriptionCollection();

            try
            {
                // Refresh our key/value pairs from the server
                objSP.InitServerProperties();

                // The subscription id becomes the receipt number. A value Convert.ToInt32 rejects
                // throws straight to the outer catch, before any action name or collection is set.
                receiptNumber = Convert.ToInt32(GetStringValue(coll, "payload[subscription][id]"));

                //
                // Handle site based licenses...
                //
                if (vlib.isEqual(CatalogValueCustom(coll, "qlm_license_type"), "sitebased_quantity"))
                {
                    try
                    {
                        // The site-based path takes its quantity from the top-level "quantity"
                        // field. isSiteCount turns true only when that field is present and
                        // parses; otherwise quantity stays 1.
                        string strQuantity = GetStringValue(coll, "quantity");
                        if (!string.IsNullOrEmpty(strQuantity))
                        {
                            quantity = Convert.ToInt32(strQuantity);
                            isSiteCount = true;
                        }
                    }
                    catch { }

                    // The property key comes from the product handle. For example, handle "pro"
                    // gives "chargify_pro", which later selects the url arguments.
                    propertyKey = "chargify_" + GetStringValue(coll, "payload[subscription][product][handle]");
                    orderID = GetStringValue(coll, "orderID");
                    ReceiptID = receiptNumber.ToString();
                    sbLog.AppendFormat("Site based license. Property key: {0}", propertyKey);
                    sbLog.AppendLine();
                }
                else
                {
                    // Component licenses ask the Chargify API for quantity and enabled features,
                    // instead of trusting the webhook body.
                    GetLicenseInfo(coll, licenseType, ref quantity, ref features, ref sbLog);

                    // Here the key comes from the component handle rather than the product handle.
                    propertyKey = "chargify_" + GetStringValue(coll, "payload[component][handle]");
                    orderID = CatalogValueCustomChargifyOnOff(coll, "qlm_orderid");
                    ReceiptID = receiptNumber.ToString();
                    sbLog.AppendFormat("Property key: {0}", propertyKey);
                    sbLog.AppendLine();
                }

                // A zero or negative site quantity leaves "qty" out of the collection. The
                // component path always yields at least 1.
                if (quantity > 0) nvc.Add("qty", quantity.ToString());
                nvc.Add("orderID", orderID);
                nvc.Add("receiptid", receiptID);

                if (!string.IsNullOrEmpty(features)) nvc.Add("features", features);

                //
                // Trial subscriptions
                //
                string state = GetStringValue(coll, "payload[subscription][state]");
                // Only the exact "trialing" state sets the trial flag. Every other state,
                // including an empty one, adds "0".
                if (vlib.isEqual(state, "trialing"))
                {
                    nvc.Add("trialLicenseFlag", "1");
                }
                else
                {
                    nvc.Add("trialLicenseFlag", "0");
                }

                //
                // Get license expiration date
                //
                string strEndDate = CatalogValue(coll, licenseType, "endDate");
                // The end date must match yyyy-MM-dd exactly, or ParseExact throws and the outer
                // catch ends processing. It is re-emitted in the server's "options/dateformat"
                // format, which defaults to the same pattern.
                if (!string.IsNullOrEmpty(strEndDate))
                {
                    string inputFormat = "yyyy-MM-dd";
                    DateTime endDate = DateTime.ParseExact(strEndDate, inputFormat, CultureInfo.InvariantCulture);
                    string outputFormat = objSP.GetServerProperty(m_context, "options", "dateformat", "yyyy-MM-dd");
                    nvc.Add("endDate", endDate.ToString(outputFormat, CultureInfo.InvariantCulture));
                    sbLog.AppendFormat("End date: {0}", endDate.ToString(outputFormat));
                    sbLog.AppendLine();
                }

                // The collection is attached before the database lookup, so an UpdateLicense
                // action carries it together with the "disabled" flag added below.
                webHookAction.nvc = nvc;

                // Per-product url arguments are stored in the "chargify" section under the
                // property key. An unknown key yields an empty string.
                urlArgs = objSP.GetServerProperty(m_context, "chargify", propertyKey, "");
                sbLog.AppendFormat("Url arguments for {0}: {1}", propertyKey, urlArgs);
                sbLog.AppendLine();
                webHookAction.urlArgs = urlArgs;

                LicenseKeysTableAdapter licenseKeysAdapter = new LicenseKeysTableAdapter();
                // A configured connection string replaces the adapter's default before the lookup
                // runs.
                if (!string.IsNullOrEmpty(ConnectionString)) licenseKeysAdapter.Connection.ConnectionString = ConnectionString;

                // Any existing key row for this receipt number means the subscription was already
                // licensed, so the action updates instead of creating.
                if (licenseKeysAdapter.GetDataByReceiptID(receiptNumber.ToString()).Count > 0)
                {
                    webHookAction.name = "UpdateLicense";
                    LogStringAppendLine(sbLog, "Found license keys for receipt: " + receiptNumber.ToString());

                    // Only a state-change event into "canceled" disables the license. Other events
                    // on known receipts update it without the flag.
                    string eventName = GetStringValue(coll, "event");
                    if (eventName != null)
                    {
                        if (vlib.isEqual(eventName, "subscription_state_change"))
                        {
                            if (vlib.isEqual(state, "canceled")) nvc.Add("disabled", "1");
                        }
                    }
                }
                else
                {
                    // A site-count change for a receipt with no existing keys produces no action,
                    // so WebHookHandler skips it.
                    if (isSiteCount)
                    {
                        sbLog.AppendFormat("No license keys found for receipt {0}.", receiptNumber);
                        sbLog.AppendLine();
                        return null;
                    }

                    webHookAction.name = "CreateLicense";
                    try
                    {
                        // An email template in the url arguments turns on sendMail for new
                        // licenses only. Parse errors are swallowed and no mail is sent.
                        NameValueCollection args = CollectionHelper.ParseQueryString(urlArgs);
                        if (string.IsNullOrEmpty(webHookAction.emailTemplate))
                        {
                            webHookAction.emailTemplate = GetStringValue(args, "emailTemplate");
                            if (!string.IsNullOrEmpty(webHookAction.emailTemplate))
                            {
                                webHookAction.sendMail = true;
                                sbLog.AppendFormat("Email template: {0}", webHookAction.emailTemplate);
                                sbLog.AppendLine();
                            }
                        }
                    }
                    catch { }

                    webHookAction.nvc = nvc;
                }
            }
            catch (Exception ex)
            {
                LogStringAppendLine(sbLog, "Exception: [" + ex.Message + "]");
            }

            return webHookAction;
        }

        #endregion

        /// <summary>
        /// Computes HMAC-SHA256 of the raw body with ProviderSharedKey and compares it to the
        /// signature header by exact string equality, so letter case must match. A missing header
        /// gives a mismatch, and any exception is logged and yields false.
        /// </summary>
        private bool ValidateHash(HttpContext context, string message, ref StringBuilder sbLog)
        {
            bool bValid = false;

            try
            {
                string strSig = (string)context.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"];

                string strSigCalc = ECommerceProvider.CalcHMACSHA256Hash(message, ProviderSharedKey);

                sbLog.AppendFormat("Signature: {0}, CalculatedSignature: {1}", strSig, strSigCalc);
                if (strSigCalc == strSig) return true;
            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
            }

            return bValid;
        }


        /// <summary>
        /// Resets both outputs and then walks the subscription's components through the Chargify
        /// API over TLS 1.2. A quantity-based component with allocation above zero sets quantity,
        /// and the last such component wins. Each enabled on/off component is mapped through the
        /// "custom" property "cid_&lt;id&gt;" to a feature name ending in ';'. For example, enabled
        /// components 12 and 15 mapped to "Pro" and "Cloud" give "Pro;Cloud;". On an API error the
        /// message is logged and the values gathered so far are kept.
        /// </summary>
        private void GetLicenseInfo(NameValueCollection coll, string licenseType, ref int quantity, ref string features, ref StringBuilder sbLog)
        {
            features = string.Empty;
            quantity = 1;

            try
            {
                ChargifyConnect chargify = new ChargifyConnect(ProviderUrl, ProviderApiKey, "X");
                chargify.ProtocolType = SecurityProtocolType.Tls12;
                chargify.SharedKey = ProviderSharedKey;

                int subscriptionID = Convert.ToInt32(coll["payload[subscription][id]"]);

                foreach (KeyValuePair<int, IComponentAttributes> kvp in chargify.GetComponentsForSubscription(subscriptionID))
                {
                    int id = kvp.Value.ComponentID;
                    if (kvp.Value.Kind == "quantity_based_component")
                    {
                        if (kvp.Value.AllocatedQuantity > 0)
                        {
                            quantity = (int)kvp.Value.AllocatedQuantity;
                        }
                    }
                    else if (kvp.Value.Kind == "on_off_component")
                    {
                        if (kvp.Value.Enabled)
                        {
                            string customkey = "cid_" + id.ToString();
                            // An enabled component with no configured name adds no feature, but it
                            // is still logged.
                            string name = objSP.GetServerProperty(m_context, "custom", customkey, string.Empty);
                            if (!string.IsNullOrEmpty(name)) features = features + name + ";";
                        }
                    }

                    sbLog.AppendFormat("Component Info: Key={0}, Kind={1}, Name={2}, Quantity={3}, Enabled={4};QlmFeatures: {5}",
                                        kvp.Key,
                                        kvp.Value.Kind,
                                        kvp.Value.Name,
                                        kvp.Value.AllocatedQuantity,
                                        kvp.Value.Enabled,
                                        features);
                    sbLog.AppendLine();
                }
            }
            catch (Exception ex)
            {
                sbLog.Append(ex.Message);
            }

            return;
        }


        #region Entitlements

        /// <summary>
        /// Entitlement events use the subscription id as both order and receipt id, and mark the
        /// collection with "entitlements" = "1" for the upgrade path. The fields are set even when
        /// the id is empty.
        /// </summary>
        private WebHookAction HandleEntitlements(NameValueCollection coll, string subscriptionID, ref StringBuilder sbLog)
        {
            WebHookAction webHookAction = new WebHookAction();

            try
            {
                webHookAction.name = "UpgradeLicense";
                NameValueCollection nvc = ECommerceHelper.CreateSubscriptionCollection();
                receiptID = subscriptionID;
                orderID = subscriptionID;

                nvc.Add("orderID", orderID);
                nvc.Add("receiptid", receiptID);
                nvc.Add("entitlements", "1");

                webHookAction.nvc = nvc;
                sbLog.AppendFormat("Entitlements for subscription: {0}", subscriptionID);
            }
            catch (Exception ex)
            {
                LogStringAppendLine(sbLog, "Exception: [" + ex.Message + "]");
            }

            return webHookAction;
        }

        #endregion



        /// <summary>
        /// Signature failure returns null rather than an empty list, with "Invalid hash." as the
        /// error and an empty log. After that, exceptions are swallowed, the actions gathered so
        /// far are returned, and the finally block always copies the log out.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            StringBuilder sbError = new StringBuilder(), sbLog = new StringBuilder();

            errorMessage = string.Empty;
            logMessage = string.Empty;
            
            if (!ValidateHash(m_context, json, ref sbLog))
            {
                errorMessage = "Invalid hash.";
                return null;
            }
            
            
            List<WebHookAction> actions = new List<WebHookAction>();
            try
            {
                NameValueCollection coll = CollectionHelper.ParseQueryString(json);

                // The catalog field lookups all use this fixed license type.
                string licenseType = "actional_license";
                string subscriptionID = GetStringValue(coll, "payload[subscription][id]");
                // A missing subscription id is only logged; the handlers still run and deal with
                // the missing value themselves.
                if (string.IsNullOrEmpty(subscriptionID))
                {
                    LogStringAppendLine(sbLog, "Didn't find the subscription id in the webhook call.");
                    sbLog.AppendLine();
                }

                // Entitlement events return at once, so neither catalog handler runs for them.
                if (vlib.isEqual(GetStringValue(coll, "metadata_entitlement_event"), "true"))
                {
                    // Handle entitlement event
                    //
                    WebHookAction actionEntitlements = HandleEntitlements(coll, subscriptionID, ref sbLog);
                    if (actionEntitlements != null) ECommerceHelper.AddNVC(actions, actionEntitlements);
                    return actions;
                }

                // Handle account created or updated event
                //
                WebHookAction actionCreateorUpdate = HandleCatalogWebHookCreateUpdate(coll, licenseType, ref sbLog);
                // The activation-log action, when present, is added before the license action, so
                // consumers see it first.
                if (actionCreateorUpdate != null) ECommerceHelper.AddNVC(actions, actionCreateorUpdate);

                WebHookAction action = HandleCatalogWebHook(coll, licenseType, ref sbLog);
                if (action != null) ECommerceHelper.AddNVC(actions, action);

                sbLog.AppendFormat("Number of actions: {0}", actions.Count);
                sbLog.AppendLine();
            }
            catch (Exception)
            {
            }
            finally
            {
                logMessage = sbLog.ToString();
                errorMessage = errorMessage + sbError.ToString();
            }

            return actions;
        }


        /// <summary>
        /// The first read of an empty orderID falls back to the subscription id in the query string
        /// and caches it in the field.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (string.IsNullOrEmpty(orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, "payload[subscription][id]");
                    }
                }
                return orderID;
            }
        }


        /// <summary>
        /// The receipt fallback reads "referrer" from the query string, which matches the key
        /// SetPropertiesFromHashtable uses for receiptID.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (string.IsNullOrEmpty(receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "referrer");
                    }
                }
                return receiptID;
            }
        }


        /// <summary>
        /// The email is cached after the first lookup, unlike the getters below.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (string.IsNullOrEmpty(customerEmail))
                {
                    if (m_context != null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, "customer[email]");
                    }
                }
                return customerEmail;
            }
        }


        /// <summary>
        /// Returns the query's first name without storing it, so each read repeats the lookup until
        /// customerName is set. The getters through CustomerPhone follow the same uncached pattern,
        /// each with its own customer[...] key.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (string.IsNullOrEmpty(customerName))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[first_name]");
                    }
                }
                
                return customerName;
            }
        }


        public override string CustomerCompany
        {
            get
            {
                if (string.IsNullOrEmpty(customerCompany))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[organization]");
                    }
                }
                return customerCompany;
            }
        }


        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress1))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[address]");
                    }
                }
                return customerAddress1;
            }
        }


        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress2))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[address_2]");
                    }
                }
                return customerAddress2;
            }
        }


        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrEmpty(customerCity))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[city]");
                    }
                }
                return customerCity;
            }
        }

    
        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrEmpty(customerState))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[state]");
                    }
                }
                return customerState;
            }
        }


        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrEmpty(customerZip))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[zip]");
                    }
                }
                return customerZip;
            }
        }


        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrEmpty(customerCountry))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[country]");
                    }
                }
                return customerCountry;
            }
        }


        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrEmpty(customerPhone))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "customer[phone]");
                    }
                }
                return customerPhone;
            }
        }

        
        /// <summary>
        /// No client address is taken from Chargify data; it is always empty.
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
        /// A RawQuantity of -1 means no quantity was found and is reported as 1. The result is also
        /// written back to the quantity field.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;

                // Make sure quantity is at least 1
                if (quantity == -1)
                {
                    quantity = 1;
                }

                return quantity;
            }
        }


        /// <summary>
        /// -1 marks an unknown quantity. The form value is tried before the query string, and a
        /// missing or non-numeric value leaves -1. Once a real value is read it is cached, and
        /// later calls return it without touching the request.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity == -1)
                {
                    if (m_context != null)
                    {
                        int rawQuantity = quantity;
                        string strQuantity = string.Empty;

                        try
                        {
                            strQuantity = RequestForm(m_context.Request, "quantity");
                        }
                        catch { }
                        try
                        {
                            if (string.IsNullOrEmpty(strQuantity)) strQuantity = RequestQueryString(m_context.Request, "quantity");

                            if (!string.IsNullOrEmpty(strQuantity)) rawQuantity = Convert.ToInt32(strQuantity);
                        }
                        catch { }

                        quantity = rawQuantity;
                    }
                    return quantity;
                }

                return quantity;
            }
        }



        /// <summary>
        /// The meta property is a list split on '='. Even positions are names and odd positions are
        /// values, and names match case-insensitively. For example, "qlm_maintenanceplan=3" splits
        /// into ["qlm_maintenanceplan", "3"] and returns "3". Empty pieces are dropped, so "a==1"
        /// still pairs a with 1, and a trailing unpaired name is ignored. When the meta field is
        /// present but has no match the result is empty. Only when the meta field is absent is the
        /// property read directly from the query string.
        /// </summary>
        private string RequestQLMCustomMetaProperty(string property)
        {
            if (m_context != null)
            {
                string metaProperty = RequestForm(m_context.Request, "qlm_meta_custom_property");
                if (string.IsNullOrEmpty(metaProperty)) metaProperty = RequestQueryString(m_context.Request, "qlm_meta_custom_property");

                if (!string.IsNullOrEmpty(metaProperty))
                {
                    //
                    // Try to parse from the meta
                    //
                    string[] propArray = metaProperty.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < propArray.Length; i += 2)
                    {
                        if ((string.Compare(propArray[i], property, true) == 0)) return propArray[i + 1];
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, property);
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// The plan is recomputed on every read while a request exists, becoming 0 for an empty or
        /// non-numeric value. Without a request the stored maintenancePlan is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string strVal = RequestQLMCustomMetaProperty("qlm_maintenanceplan");

                    try
                    {
                        if (string.IsNullOrEmpty(strVal))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(strVal);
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
