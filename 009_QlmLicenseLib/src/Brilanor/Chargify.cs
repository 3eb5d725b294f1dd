/*
 * Turns Chargify webhook posts into license-server actions and serves the ECommerceProvider hooks
 * for the HTTP request. WebHookHandler first checks the HMAC-SHA256 signature of the raw body. It
 * then parses the body as form-encoded pairs with keys such as payload[subscription][state] and
 * builds a list of WebHookAction objects. A canceled subscription yields one revoke action. Any
 * other event yields a user-information update, if an email is present, followed by a license
 * issue or update. The builders write the shared orderID and receiptID fields, which the OrderID
 * and ReceiptID getters return before falling back to the request's query string.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Resources;
using System.Text;
using System.Web;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;

namespace Brilanor
{
    /// <summary>
    /// Provider for Chargify subscriptions; product identity and key are fixed in Init, and shop
    /// credentials (ProviderUrl, ProviderApiKey, ProviderSharedKey) come from the base class.
    /// </summary>
    public class Chargify : ECommerceProvider
    {
        /// <summary>
        /// Reads server properties: the regional output date format and "custom" entries keyed
        /// "pid_&lt;product id&gt;" (URL arguments for a product) or "cid_&lt;component id&gt;" (a
        /// feature id for an add-on component).
        /// </summary>
        private QlmServerPropertyMgr serverProperties;

        public Chargify(QlmContext qlmContext) : base(qlmContext)
        {
            // Both constructors run Init, so the product identity and the property manager are set
            // whichever one is used.
            Init();
		}

        public Chargify(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            Init();
        }

        /// <summary>
        /// Sets the fixed product id, version and public key this provider reports, and creates the
        /// property manager that the webhook builders rely on.
        /// </summary>
        private void Init()
        {
            QlmProductID = 22;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "GjaN3yU3odiaIw==";
            QlmRequiresLicense = true;
            serverProperties = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Copies the posted "referrer" form field into hashArguments under "is_avkey", but only
        /// when the table has no "referrer" entry yet and the form value is non-empty. Any
        /// exception is reported through errorMessage instead of being thrown, and hashArguments is
        /// then left unchanged.
        /// </summary>
        public override void ParseUrl(HttpContext context, System.Collections.Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // Parse referrer.
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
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
        /// A null table is ignored. The base class sets the common properties first, then "orderid"
        /// and "subscriptionid" override orderID and receiptID. Any exception, such as a null value
        /// under one of these keys, is swallowed, and the properties set before it remain.
        /// </summary>
        public override void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments)
        {
            if (hashArguments == null)
            {
                return;
            }
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                // Retrieve Chargify order id
                if (hashArguments.Contains("orderid"))
                {
                    orderID = hashArguments["orderid"].ToString();
                }

                // Retrieve Chargify subscription id
                if (hashArguments.Contains("subscriptionid"))
                {
                    receiptID = hashArguments["subscriptionid"].ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing is written at the start; keys are collected by WriteKey and written as one block
        /// by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Joins keys with CRLF, so writing "A" and then "B" leaves "A\r\nB"; the first key is
        /// stored without a separator.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0) m_strKeys += "\r\n" + strKey;
            else m_strKeys = strKey;
        }

        /// <summary>
        /// For HTTP API 2.0 upgrade-license writes nothing is sent and an empty string is returned.
        /// Otherwise the keys are written and returned only when an HTTP context exists; without
        /// one the result is empty.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strKeys = string.Empty;
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense) return string.Empty;
            if ((m_context != null))
            {
                strKeys = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return strKeys;
        }

        /// <summary>
        /// Under API 1.0 the result is written only if it has errors; under any other version it is
        /// written whenever WriteEndResponse is set.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors) WriteTheResponse(isResult.GetResult());
            }
            else
            {
                if (isResult != null && WriteEndResponse) WriteTheResponse(isResult.GetResult());
            }
        }

        /// <summary>
        /// Only the message is written; the activation key is not part of the response.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Only API 1.0 writes an upgrade response; other versions send nothing from here.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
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
        /// Helper method to retrieve a value from the NameValueCollection. The collection contains parameters
        /// that are passed to the webhook. Note that arrays are modeled by Chargify this way.
        /// </summary>
        /// <param name="arguments">The collection of arguments.</param>
        /// <param name="container">The container of the argument.</param>
        /// <param name="key">The property of the argument.</param>
        /// <returns>The argument.</returns>
        private string GetKeyValue(System.Collections.Specialized.NameValueCollection arguments, string container, string key)
        {
            // Reads a customer field nested in a container, e.g. container "subscription" and key
            // "email" give payload[subscription][customer][email]; a missing key gives null.
            return arguments[string.Format("payload[{0}][customer][{1}]", container, key)];
        }
        /// <summary>
        /// Reads a field directly under the container, e.g.
        /// payload[subscription][current_period_ends_at].
        /// </summary>
        private string GetKeyValue2(System.Collections.Specialized.NameValueCollection arguments, string container, string parameter)
        {
            string sKey = string.Format("payload[{0}][{1}]", container, parameter);
            string str = arguments[sKey];
            return str;
        }
        /// <summary>
        /// Reads a component field, e.g. key "kind" gives payload[component][kind].
        /// </summary>
        private string GetComponentValue(System.Collections.Specialized.NameValueCollection arguments, string key)
        {
            return arguments[string.Format("payload[component][{0}]", key)];
        }
        /// <summary>
        /// Reads a transaction field, e.g. key "id" gives payload[transaction][id].
        /// </summary>
        private string GetTransactionValue(System.Collections.Specialized.NameValueCollection arguments, string key)
        {
            return arguments[string.Format("payload[transaction][{0}]", key)];
        }
        /// <summary>
        /// Reads a product field under the container, e.g. payload[subscription][product][id].
        /// </summary>
        private string GetSubscriptionValue(System.Collections.Specialized.NameValueCollection arguments, string container, string key)
        {
            return arguments[string.Format("payload[{0}][product][{1}]", container, key)];
        }

        /// <summary>
        /// Creates a webhook action from an incoming webhook message for updating user information.
        /// </summary>
        /// <param name="arguments">The arguments from Chargify.</param>
        /// <param name="container">The container for the data, e.g. 'customer' or 'subscription'.</param>
        /// <param name="log">The logging stringbuilder.</param>
        /// <returns></returns>
        private WebHookAction CreateUpdateUserInformationWebHookAction(System.Collections.Specialized.NameValueCollection arguments, string container, ref StringBuilder log)
        {
            WebHookAction webHookAction = new WebHookAction();
            NameValueCollection nvc = new NameValueCollection();
            try
            {
                string email = GetKeyValue(arguments, container, "email");
                // Without an email no user update is made; null tells WebHookHandler to skip this
                // action.
                if (string.IsNullOrEmpty(email))
                {
                    return null;
                }

                webHookAction.name = "UpdateUserInformation";
                string firstName = GetKeyValue(arguments, container, "first_name");
                string lastName = GetKeyValue(arguments, container, "last_name");
                // Builds the full name from its parts: "Ann" and "Lee" give "Ann Lee", an empty
                // first name gives just "Lee", and an empty last name gives just "Ann".
                string fullName = String.Empty;
                if (string.IsNullOrEmpty(firstName))
                {
                    fullName = lastName;
                }
                else
                {
                    fullName = firstName;
                    if (!string.IsNullOrEmpty(lastName)) fullName = fullName + " " + lastName;
                }

                // Each field is added even when Chargify did not send it, in which case its value
                // is null.
                nvc.Add("FullName", fullName);
                nvc.Add("Email", email);
                nvc.Add("Company", GetKeyValue(arguments, container, "organization"));
                nvc.Add("Phone", GetKeyValue(arguments, container, "phone"));
                nvc.Add("Address1", GetKeyValue(arguments, container, "address"));
                nvc.Add("Address2", GetKeyValue(arguments, container, "address_2"));
                nvc.Add("City", GetKeyValue(arguments, container, "city"));
                nvc.Add("State", GetKeyValue(arguments, container, "state"));
                nvc.Add("Zip", GetKeyValue(arguments, container, "zip"));
                nvc.Add("Country", GetKeyValue(arguments, container, "country"));
                webHookAction.nvc = nvc;
            }
            catch (Exception e)
            {
                // On an exception the message is logged and the action is still returned, possibly
                // without a name or values.
                log.Append(e.Message);
            }
            return webHookAction;
        }

        /// <summary>
        /// Creates a webhook action from an incoming webhook message for issuing a license.
        /// <a href="http://docs.chargify.com/webhooks#!subscription-state-change">Chargify documentation</a>
        /// </summary>
        /// <param name="arguments">The arguments from Chargify.</param>
        /// <param name="container">The container for the data, e.g. 'customer' or 'subscription'.</param>
        /// <param name="log">The logging stringbuilder.</param>
        /// <returns></returns>
        private WebHookAction CreateGetActivationKeyWebHookAction(System.Collections.Specialized.NameValueCollection arguments, string container, ref StringBuilder log)
        {
            WebHookAction webHookAction = new WebHookAction();
            NameValueCollection nvc = new NameValueCollection();
            try
            {
                // Refreshes the server properties before the date format and the custom pid_/cid_
                // entries are read below.
                serverProperties.InitServerProperties();
                // A missing subscription id converts to 0; a non-numeric one throws, which ends
                // the method through the outer catch and returns an action with no name.
                int receiptId = Convert.ToInt32(arguments["payload[subscription][id]"]);
                int quantity = 1;
                string addonIds = string.Empty;
                string pid = string.Empty;

            Boolean withQty = false;
				// Two payload shapes are handled. A quantity-based component allocation takes its
				// quantity from new_allocation, its product from payload[product][id] and its
				// order id from the event id. Any other event is treated as a subscription: its
				// components are queried through the API, and the order id is the transaction id.
				if (GetComponentValue(arguments, "kind") == "quantity_based_component")
                {
                    try
                    {
                        // If new_allocation is missing or not a number, quantity stays 1 and
                        // withQty stays false, so the event later follows the new-license path.
                        string numAllocated = arguments["payload[new_allocation]"];
                        if (!string.IsNullOrEmpty(numAllocated))
                        {
                            quantity = Convert.ToInt32(numAllocated);
                            withQty = true;
                        }
                    }
                    catch { }
                    // Product ids are prefixed "pid_", e.g. product 123 gives "pid_123", which is
                    // also the key of the custom server property read below.
                    pid = "pid_" + arguments["payload[product][id]"];
                    orderID = arguments["payload[event_id]"];
                    ReceiptID = receiptId.ToString();

                    log.AppendFormat("Found quantity_based_component. Pid: {0}", pid);
                    log.AppendLine();

                }
                else
                {
                    // Fills quantity and the semicolon-separated add-on feature ids from the
                    // subscription's components.
                    GetFeaturesForSubscription(arguments, container, ref quantity, ref addonIds, ref log);
                    pid = "pid_" + arguments["payload[subscription][product][id]"];
                    orderID = GetTransactionValue(arguments, "id");
                    ReceiptID = receiptId.ToString();

                    log.AppendFormat("Found basic subscription. Pid: {0}", pid);
                    log.AppendLine();
                }

                // An allocation of zero or less leaves out is_quantity altogether.
                if (quantity > 0)
                {
                    nvc.Add("is_quantity", quantity.ToString());
                }

                nvc.Add("orderid", orderID);
                nvc.Add("subscriptionid", receiptID);

                if (!string.IsNullOrEmpty(addonIds))
                {
                    nvc.Add("is_features", addonIds);
                }

                // Only the "trialing" state gives a trial license; every other state, including a
                // missing one, gives the subscription model.
                string subscriptionState = arguments["payload[subscription][state]"];
                if (subscriptionState == "trialing")
                {
                    nvc.Add("is_licensemodel", "trial");
                }
                else
                {
                    nvc.Add("is_licensemodel", "subscription");
                }

                // The period end is parsed in the fixed invariant form "yyyy-MM-dd HH:mm:ss zzz",
                // with an offset such as +02:00, so it is adjusted to the server's local time. It
                // is then written in the server's regional dateFormat, which defaults to
                // yyyy-MM-dd. A value in any other form throws and ends the method through the
                // outer catch.
                string expirationDate = GetKeyValue2(arguments, container, "current_period_ends_at");
                if (!string.IsNullOrEmpty(expirationDate))
                {
                    string dateDormat = "yyyy-MM-dd HH:mm:ss zzz";
                    DateTime dtExpiration = DateTime.ParseExact(expirationDate, dateDormat, System.Globalization.CultureInfo.InvariantCulture);
                    string outDateFormat = this.serverProperties.GetServerProperty(this.m_context, "regional", "dateFormat", "yyyy-MM-dd");
                    nvc.Add("is_expdate", dtExpiration.ToString(outDateFormat, System.Globalization.CultureInfo.InvariantCulture));
                    log.AppendFormat("Added expiry date: {0}", dtExpiration.ToString(outDateFormat));
                    log.AppendLine();
                }
                webHookAction.nvc = nvc;

                // The product's custom property (empty if none) is passed on as extra URL
                // arguments and may also name an email template.
                string serverProperty = this.serverProperties.GetServerProperty(m_context, "custom", pid, "");
                log.AppendFormat("Found server property for product {0}: {1}", pid, serverProperty);
                log.AppendLine();
                webHookAction.urlArgs = serverProperty;

                // Existing licenses are looked up by subscription id; a configured
                // ConnectionString replaces the adapter's default connection.
                var licenses = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    licenses.Connection.ConnectionString = ConnectionString;
                }
                var id = licenses.GetDataByReceiptID(receiptId.ToString());
                // A license already exists for this subscription, so the action updates it. A move
                // from canceled back to active also clears the revoked flag.
                if (id.Count > 0)
                {
                    webHookAction.name = "UpdateLicense";
                    log.Append("Found existing subscription: " + receiptId.ToString());
                    string previousState = arguments["payload[subscription][previous_state]"];
                    if (previousState != null)
                    {
                        if (previousState == "canceled" && subscriptionState == "active")
                        {
                            nvc.Add("is_revoked", "false");
                        }
                    }
                }
                else
                {
                    // An allocation change for a subscription with no license on the server gives
                    // null, so no action is added for it.
                    if (withQty)
                    {
                        log.AppendFormat("Attempt to update existing subscription {0} failed because it was not found on the license server.", receiptId);
                        log.AppendLine();
                        return null;
                    }

                    // No license exists yet, so a new key is requested. If the product's URL
                    // arguments contain is_emailtemplate, that template is used and mail is sent.
                    // A parse failure there is ignored.
                    webHookAction.name = "GetActivationKey";

                    // Also try to find whether an email template has been configured.
                    try
                    {
                        NameValueCollection queryParams = HttpUtility.ParseQueryString(serverProperty);
                        if (string.IsNullOrEmpty(webHookAction.emailTemplate))
                        {
                            webHookAction.emailTemplate = queryParams["is_emailtemplate"];
                            if (!string.IsNullOrEmpty(webHookAction.emailTemplate))
                            {
                                webHookAction.sendMail = true;
                                log.AppendFormat("Configured to send email using email template {0}.", webHookAction.emailTemplate);
                                log.AppendLine();
                            }
                        }

                    }
                    catch { }

                    webHookAction.nvc = nvc;
                }
            }
            catch (Exception e)
            {
                log.Append(e.Message);
            }
            return webHookAction;
        }

        /// <summary>
        /// Verify the webhooksecret.
        /// </summary>
        /// <param name="arguments">The arguments from Chargify.</param>
        /// <param name="log">The logging stringbuilder.</param>
        /// <returns></returns>
        private bool VerifyPayloadSignature(HttpContext context, string arguments, ref StringBuilder log)
        {
            bool signatureOk = false;
            try
            {
                // The HMAC is computed over the raw body exactly as received, so this check must
                // run on the unparsed string before any decoding. Exceptions are logged and the
                // result is false.
                String signature = (String)context.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"];
                string newSignature = ECommerceProvider.CalcHMACSHA256Hash(arguments, ProviderSharedKey);
                log.AppendFormat("Signature: {0}, CalculatedSignature: {1}",
                    signature, newSignature);
                // The hex case is not compared (the built base writes upper case, the header lower
                // case). A missing header gives null and always fails.
                if (string.Equals(newSignature, signature, StringComparison.OrdinalIgnoreCase)) return true;
            }
            catch(Exception ex)
            {
                log.AppendFormat("Exception: {0}", ex.Message);
            }
            return signatureOk;
        }

        /// <summary>
        /// Analyses the features of the subscription. Sets the quantity attribute. The name of the features of the
        /// subscription are returned in an array separated by a semi-colon.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <param name="container">The container for the subscription information.</param>
        /// <param name="quantity">The out parameter quantity.</param>
        /// <param name="features">The out parameter for features.</param>
        /// <param name="log">The out paramter log.</param>
        private void GetFeaturesForSubscription(System.Collections.Specialized.NameValueCollection arguments, string container, ref int quantity, ref string features, ref StringBuilder log)
        {
            // Outputs are reset first, so a failed API call still leaves quantity 1 and no
            // features.
            features = string.Empty;
            quantity = 1;

            try
            {
                // Builds the API client from the provider URL and API key, with "X" as the
                // password, forces TLS 1.2 and passes the shared key.
                ChargifyNET.ChargifyConnect chargify = new ChargifyNET.ChargifyConnect(this.ProviderUrl, this.ProviderApiKey, "X");
                chargify.ProtocolType = SecurityProtocolType.Tls12;
                chargify.SharedKey = this.ProviderSharedKey;

                int subscriptionID = Convert.ToInt32(arguments["payload[subscription][id]"]);
                var components = chargify.GetComponentsForSubscription(subscriptionID);
                foreach (KeyValuePair<int, ChargifyNET.IComponentAttributes> component in components)
                {
                    int key = component.Value.ComponentID;
                    // A quantity-based component with a positive allocation sets the quantity, and
                    // the last such component wins. An enabled on/off component whose "cid_<id>"
                    // property names a feature adds that feature. For example, components mapped
                    // to "f1" and "f2" give "f1;f2;".
                    if (component.Value.Kind == "quantity_based_component")
                    {
                        if (component.Value.AllocatedQuantity > 0)
                            quantity = (int)component.Value.AllocatedQuantity;
                    }
                    else if (component.Value.Kind == "on_off_component" && component.Value.Enabled)
                    {
                        string pfId = "cid_" + key.ToString();
                        string addOnId = this.serverProperties.GetServerProperty(m_context, "custom", pfId, "");
                        if (!string.IsNullOrEmpty(addOnId))
                        {
                            features = features + addOnId + ";";
                        }

                    }
                    log.AppendFormat("Component Info: Key={0}, Kind={1}, Name={2}, Quantity={3}, Enabled={4};QlmFeatures: {5}",
                        component.Key, component.Value.Kind, component.Value.Name, component.Value.AllocatedQuantity,
                        component.Value.Enabled, features);
                    log.AppendLine();
                }
            }
            catch (Exception e)
            {
                // An exception is logged and the values gathered so far are kept.
                log.Append(e.Message);
            }
        }

        /// <summary>
        /// Creates a webhook action from an incoming webhook message for revoking a license. Note that the arguments are not
        /// specified at all for canceled subscriptions.
        /// </summary>
        /// <param name="arguments">The arguments from Chargify.</param>
        /// <param name="log">The logging stringbuilder.</param>
        /// <returns></returns>
        private WebHookAction CreateRevokeLicenseWebHookAction(System.Collections.Specialized.NameValueCollection arguments, string subscriptionId, ref StringBuilder log)
        {
            WebHookAction webHookAction = new WebHookAction();
            try
            {
                webHookAction.name = "RevokeLicense";
                NameValueCollection nvc = new NameValueCollection();
                // Both the order and receipt ids are set to the subscription id, which is null
                // when the payload has none, so the revoke targets the license by that id.
                receiptID = subscriptionId;
                orderID = subscriptionId;
                nvc.Add("orderid", orderID);
                nvc.Add("subscriptionid", receiptID);
                nvc.Add("is_revoke", "true");
                webHookAction.nvc = nvc;
                log.AppendFormat("Revoke request: subscriptionID: {0}", subscriptionId);
            }
            catch (Exception e)
            {
                log.Append(e.Message);
            }
            return webHookAction;
        }

        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            // Create the errorlog and message log components for debugging.
            StringBuilder errorLog = new StringBuilder();
            StringBuilder log = new StringBuilder();

            // The signature is checked before anything else; on failure null is returned with
            // errorMessage set and logMessage left empty.
            if (!VerifyPayloadSignature(this.m_context, json, ref log))
            {
                errorMessage = "The signature of the payload could not be verified.";
                return null;
            }

            var whActions = new List<WebHookAction>();
            try
            {
                // The body is URL-encoded form data whose keys are bracketed paths such as
                // payload[subscription][id].
                NameValueCollection arguments = HttpUtility.ParseQueryString(json);
                // The arguments come in three format based upon the webhook.
                // subscription_state_change has <container>[subscription][field]
                string container = "subscription";
                var subscriptionId = arguments["payload[subscription][id]"];
                // A missing subscription id is only logged; processing continues.
                if (String.IsNullOrEmpty(subscriptionId))
                {
                    log.Append("No subscription ID  found.");
                    log.AppendLine();
                }

                try
                {
                    // http://docs.chargify.com/webhooks#!subscription-state-change
                    if (arguments["payload[subscription][state]"] == "canceled")
                    {
                        WebHookAction action = CreateRevokeLicenseWebHookAction(arguments, subscriptionId, ref log);
                        if (action != null)
                        {
                            whActions.Add(action);
                        }
                        return whActions;
                    }

                    string paymentStatus = arguments["payload[transaction][success]"];
                    string transactionId = arguments["payload[transaction][id]"];

                    // The user update is built before the key action, so customer data is in place
                    // when the license is issued or updated; null builders are skipped.
                    WebHookAction whAction1 = this.CreateUpdateUserInformationWebHookAction(arguments, container, ref log);
                    if (whAction1 != null)
                    {
                        whActions.Add(whAction1);
                    }

                    WebHookAction whAction2 = this.CreateGetActivationKeyWebHookAction(arguments, container, ref log);
                    if (whAction2 != null)
                    {
                        whActions.Add(whAction2);
                    }
                    log.AppendFormat("Created {0} webhook actions.", whActions.Count);
                    log.AppendLine();
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            finally 
            {
                // Runs on every exit from the try, so the log is returned even when building the
                // actions failed.
                logMessage = log.ToString();
                errorMessage = errorMessage + errorLog.ToString();
            }
            return whActions;
        }

        public override string OrderID
        {
            get
            {
                // A value set earlier (from a webhook or the argument table) wins; otherwise the
                // "orderid" query parameter is read and cached.
                if (!string.IsNullOrWhiteSpace(orderID)) return orderID;
                if (m_context != null) orderID = RequestQueryString(m_context.Request, "orderid");
                return orderID;
            }
        }
        public override string ReceiptID
        {
            get
            {
                // Same as OrderID, but falls back to the "subscriptionid" query parameter.
                if (!string.IsNullOrWhiteSpace(receiptID)) return receiptID;
                if (m_context != null) receiptID = RequestQueryString(m_context.Request, "subscriptionid");
                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                // Uses IsNullOrEmpty, unlike the other getters, so a whitespace-only email is
                // kept; the query value is cached.
                if (!string.IsNullOrEmpty(customerEmail)) return customerEmail;
                if (m_context != null) customerEmail = RequestQueryString(m_context.Request, "Email");
                return customerEmail;
            }
        }

        public override string CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName)) return customerName;
                // The query-string value is returned but not stored, so it is read again on each
                // call; the same holds for the customer getters below.
                if (m_context != null) return RequestQueryString(m_context.Request, "FullName");
                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany)) return customerCompany;
                if (m_context != null) return RequestQueryString(m_context.Request, "Company");
                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1)) return customerAddress1;
                if (m_context != null) return RequestQueryString(m_context.Request, "Address1");
                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2)) return customerAddress2;
                if (m_context != null) return RequestQueryString(m_context.Request, "Address2");
                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity)) return customerCity;
                if (m_context != null) return RequestQueryString(m_context.Request, "City");
                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState)) return customerState;
                if (m_context != null) return RequestQueryString(m_context.Request, "State");
                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip)) return customerZip;
                if (m_context != null) return RequestQueryString(m_context.Request, "Zip");
                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry)) return customerCountry;
                if (m_context != null) return RequestQueryString(m_context.Request, "Country");
                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone)) return customerPhone;
                if (m_context != null) return RequestQueryString(m_context.Request, "Phone");
                return customerPhone;
            }
        }

        public override string CustomerIP
        {
            // This provider reports no customer IP or notes.
            get { return "";  }
        }

        public override string CustomerNotes
        {
            get { return ""; }
        }

        public override int Quantity
        {
            get
            {
                // Replaces the unset marker -1 with 1, so callers always get a usable quantity.
                quantity = RawQuantity;
                if (quantity == -1) quantity = 1;
                return quantity;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // -1 means "not read yet". The form field is tried first, then the query string. A
                // missing or non-numeric value leaves -1, which is cached and read again on the
                // next call. Without an HTTP context -1 is returned.
                if (quantity != -1) return quantity;
                if (m_context != null)
                {
                    int qty = quantity;

                    string qtyStr = string.Empty;
                    try
                    {
                        qtyStr = RequestForm(m_context.Request, "quantity");
                    }
                    catch { }

                    try
                    {
                        if (string.IsNullOrEmpty(qtyStr))
                        {
                            qtyStr = RequestQueryString(m_context.Request, "quantity");
                        }
                        if (!string.IsNullOrEmpty(qtyStr))
                        {
                            qty = Convert.ToInt32(qtyStr);
                        }
                    }
                    catch { }

                    quantity = qty;
                    return quantity;
                }
                return quantity;
            }
        }

        private string ParseTags(string tagName)
        {
            if (m_context != null)
            {
                // tagValues comes from the form, or else from the query string; e.g.
                // "is_maintenance_plan=3" splits into ["is_maintenance_plan","3"] and returns "3",
                // with names matched case-insensitively.
                string tagValues = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(tagValues))
                {
                    tagValues = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(tagValues))
                {
                    char[] delimiter = new char[] { '=' };
                    var splitted = tagValues.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    // tagValues is split on '=' only, so it is read as alternating name/value
                    // tokens. A last name with no value is passed over.
                    for (int i = 0; i + 1 < splitted.Length; i += 2)
                    {
                        if (string.Compare(splitted[i], tagName, true) == 0)
                        {
                            return splitted[i + 1];
                        }
                    }
                }
                else
                {
                    // Without tagValues the tag is read as its own query parameter. No context or
                    // no match gives an empty string.
                    return RequestQueryString(m_context.Request, tagName);
                }
            }
            return string.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                // An empty or non-numeric plan gives 0. Without an HTTP context the stored value
                // is returned unchanged.
                if (m_context != null)
                {
                    string planText = ParseTags("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(planText))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(planText);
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
