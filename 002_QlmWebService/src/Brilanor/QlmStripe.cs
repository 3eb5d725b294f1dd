/*
 * Turns Stripe webhook payloads into lists of WebHookAction records and answers the base
 * provider's order, customer and quantity questions from the current HTTP request. WebHookHandler
 * classifies each event with ParseOrderType and then takes one of two paths: a one-off checkout
 * goes through ParseRegularProduct and ProcessItem, and a subscription invoice or deletion goes
 * through ParseSubscriptionID, ParseSubscription and the ProcessSubscription* helpers. On both
 * paths, product metadata fetched from the Stripe API is copied into the action's form values. The
 * static StripeConfiguration.ApiKey must be set before any Stripe service call. The pic field, set
 * while a checkout session is parsed, is the payment intent that later key and renewal writers
 * stamp with their results.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmServerHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Stripe;

namespace Brilanor
{
    /// <summary>
    /// Stripe implementation of ECommerceProvider; both constructors run Init, so product identity
    /// and version are the same however the instance is created.
    /// </summary>
    public class QlmStripe : ECommerceProvider
    {
        /// <summary>
        /// Payment intent ID of the last checkout session handled by ParseRegularProduct; it starts
        /// empty and is the target of every SetPaymentIntent metadata write, so those writes only
        /// reach Stripe after a checkout session has been parsed on this instance.
        /// </summary>
        string pic = string.Empty;
        /// <summary>
        /// Passed as the subscription ID to SubscriptionService.Update in the upgrade and renewal
        /// response writers; it starts empty.
        /// </summary>
        string pie = string.Empty;

        /// <summary>
        /// Constructor without an HttpContext; getters below read request values only when
        /// m_context is non-null.
        /// </summary>
        public QlmStripe(QlmContext qlmContext)
            :
            base(qlmContext)
        {
            Init();
        }

        /// <summary>
        /// Constructor with an HttpContext, which lets WriteKeyEnd write the response directly and
        /// lets the property getters fall back to form and query string values.
        /// </summary>
        public QlmStripe(QlmContext qlmContext, HttpContext m_context)
            :
            base(qlmContext, m_context)
        {
            Init();
        }

        /// <summary>
        /// Result of ParseOrderType that routes WebHookHandler: Ignored makes it return null,
        /// Unknown sends the payload down the checkout-session path, and the other three go to
        /// ParseSubscription.
        /// </summary>
        enum OrderType
        {
            Ignored,
            Unknown,
            SubscriptionCreated,
            SubscriptionRenewed,
            SubscriptionDeleted
        }

        /// <summary>
        /// Assigns fixed product identity, public key string, license requirement and version 20.0
        /// to base properties; the key string is used exactly as written.
        /// </summary>
        void Init()
        {
            QlmProductID = 19;
            QlmPublicKey = "A861A28886FD9292B264D3EEE2BC501BF95B68481EDF4F7324B2BCB6D1C164BECE96F6ED6EF08D339C7E478F2E787C0DB274965E78BCEF111719F614F8DB3E1A1475B1620976617EA2F243BE780BC184434E1D46AC7B523BB39CD5535A167F98AB13ED56FEDB94C287ECEB14749BECE84B4911C206E59359888273F38729F08EE035DD9FB26B344316A8B276312DA84651F9174AEAB12A69ED9B7F25CA1D3AFBDB74DBCB612E3D3A3F54307ABDFDC566AC20719C1761FC4E13FCB7CBB18FB73FB129E9C7AB840CC1D34903B4C02C33A4CC454BA0273685F13BA60A24D82AC9F2A773FCC49835A1D19B5A0194BDF38B682DBC56A6FDD1F70F3CF9FD7BD";
            QlmRequiresLicense = true;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
        }

        /// <summary>
        /// Copies the form field "referrer" into hashArguments under "is_avkey", but only when the
        /// table has no "referrer" entry and the form value is non-empty; failures are reported
        /// through errorMessage instead of thrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string argsVal = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(argsVal))
                    {
                        hashArguments["is_avkey"] = argsVal;
                    }
                }
            }
            catch (Exception exc)
            {
                errorMessage = "Error extracting referrer. " + exc.Message;
            }
        }

        /// <summary>
        /// A null table is ignored without calling the base; otherwise the base fills the common
        /// properties first and then order_id and receipt_id, when present, overwrite orderID and
        /// receiptID.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if(hashArguments == null)
            {
                return;
            }

            // Exceptions are swallowed, so a failure partway leaves whatever properties were
            // already set.
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                // Set the order id and receipt id if present

                if (hashArguments.ContainsKey("order_id"))
                    orderID = QlmServerHelper.Utilities.ToString(hashArguments["order_id"]);

                if (hashArguments.ContainsKey("receipt_id"))
                    receiptID = QlmServerHelper.Utilities.ToString(hashArguments["receipt_id"]);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes nothing; keys are accumulated by WriteKey and emitted by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Builds a semicolon-separated key list; after WriteKey("A") and WriteKey("B") m_strKeys
        /// is "A;B".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (!String.IsNullOrEmpty(m_strKeys))
            {
                m_strKeys = m_strKeys + ";" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }

            // Each call rewrites the "qlm3_license_return_value" metadata on the pic payment
            // intent with the whole list so far, so after the last call it holds every key.
            SetPaymentIntent("qlm3_license_return_value", m_strKeys);
        }

        /// <summary>
        /// Returns the accumulated keys and writes them to the HTTP response when a context exists;
        /// without a context it returns an empty string.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strWriteResult = string.Empty;

            // If we are parsing an upgrade license and the Api Version is 1 then return immediately as the comma delimited list response format is not compatible
            if (HttpApiVersion == "1" && WriteType == EWriteType.UpgradeLicense)
            {
                // Nothing is written or returned in this case, even if keys were accumulated.
                return string.Empty;
            }

            // If we are using HttpContext then write the actual response here else the client (QlmConsole) will call the Value getter method later on to get the value
            if (m_context != null)
            {
                strWriteResult = m_strKeys;
                WriteTheResponse(m_strKeys);
            }

            return strWriteResult;
        }

        /// <summary>
        /// With API version "1" the result is written only when it has errors; with any other
        /// version it is written whenever WriteEndResponse is set; a null isResult writes nothing
        /// in either case.
        /// </summary>
        public override void WriteEnd()
        {

            if (HttpApiVersion == "1")
            {
                if ((isResult != null) && (isResult.HasErrors))
                {
                    WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                if ((isResult != null) && WriteEndResponse)
                {
                    WriteTheResponse(isResult.GetResult());
                }
            }
        }

        /// <summary>
        /// Sets the Stripe key and then always throws, so any caller receives the exception instead
        /// of a payment call.
        /// </summary>
        void SendPayment(string orderID)
        {
            StripeConfiguration.ApiKey = ProviderApiKey;
            throw new Exception("Stripe is no longer using WebHook payloads in response to the WriteEnd() method. QlmConsole should call the result property.");
        }

        /// <summary>
        /// Builds an "orders" action holding the customer's contact and address fields with mail
        /// sending off; the caller must add it to the action list.
        /// </summary>
        private WebHookAction ProcessCustomer(Stripe.Customer cus, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            NameValueCollection formValues = new NameValueCollection();
            WebHookAction WHActionCustomer = new WebHookAction();
            WHActionCustomer.name = "orders";

            formValues["CustomerEmail"] = cus.Email;
            formValues["CustomerName"] = cus.Name;
            formValues["CustomerPhone"] = cus.Phone;

            // Address fields are set only when Stripe returned an address, so the keys are absent
            // otherwise.
            if (cus.Address != null)
            {
                formValues["CustomerAddress1"] = cus.Address.Line1;
                formValues["CustomerAddress2"] = cus.Address.Line2;
                formValues["CustomerCity"] = cus.Address.City;
                formValues["CustomerState"] = cus.Address.State;
                formValues["CustomerZip"] = cus.Address.PostalCode;
                formValues["CustomerCountry"] = cus.Address.Country;
            }

            WHActionCustomer.nvc = formValues;
            WHActionCustomer.sendMail = false;
            return WHActionCustomer;
        }

        // add a merchant WebHookAction action for each display item obtained from the payment link we created from the Stripe website.
        // Each item has the SKU, Quantity and Description of the item being sold.
        public WebHookAction ProcessItem(StripeProject.Model.CheckoutSession rawData, StripeProject.Model.DisplayItem item, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            // The action is created outside the try so a failed item still returns a non-null but
            // empty action; only items that complete are added to actions.
            NameValueCollection formValues;
            string ProductId;
            WebHookAction WHActionMerchant = new WebHookAction();
            try
            {
                sbLog.AppendFormat("Processing item.");
                sbLog.AppendLine();

                formValues = new NameValueCollection();

                // this is the product ID you can update on the Stripe website to sell a specific QLM product.
                // You can use the SKU property to hold any ID you need for your integration.
                ProductId = item.sku.ProductId;

                // Calls the Stripe API with the static key set by the caller; each product
                // metadata entry becomes a form value, so the product's metadata decides what
                // license fields reach the action.
                var product = new ProductService().Get(ProductId);

                sbLog.AppendFormat("Metadata:");
                sbLog.AppendLine();

                foreach (KeyValuePair<string, string> metaData in product.Metadata)
                {
                    sbLog.AppendFormat("Key: {0}, Value: {1}", metaData.Key, metaData.Value);
                    sbLog.AppendLine();
                    formValues[metaData.Key] = metaData.Value;
                }

                WHActionMerchant.name = "merchant";

                // Set after the metadata loop, so these values overwrite any metadata entry with
                // the same key.
                formValues["stripe_payment_intent"] = rawData.payment_intent;

                formValues["Quantity"] = item.quantity.ToString();
                // Mail defaults to on; an AutoSendKey metadata value of "true" or "false" (any
                // case) overrides it, and an unparsable value such as "yes" leaves it on.
                WHActionMerchant.sendMail = true;
                if (formValues["AutoSendKey"] != null)
                {
                    try
                    {
                        WHActionMerchant.sendMail = Convert.ToBoolean(formValues["AutoSendKey"]);
                    }
                    catch
                    {
                    }
                }

                WHActionMerchant.nvc = formValues;
                // Reached only when every step above succeeded.
                actions.Add(WHActionMerchant);
            }
            catch (Exception exc)
            {
                // The item is logged and skipped; processing of the remaining items continues in
                // the caller.
                sbError.AppendFormat("Exception processing payment link product ID {0}.  Error: {1}", Utilities.ToString(item), exc.Message);
                sbError.AppendLine();
            }
            return WHActionMerchant;
        }

        // For charge items
        public WebHookAction ProcessItem(StripeProject.Model.CheckoutSession rawData, Stripe.LineItem item, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            NameValueCollection formValues;
            string ProductId;
            // Same flow as the display-item overload, but the product comes from the line item's
            // price.
            WebHookAction WHActionMerchant = new WebHookAction();
            try
            {
                sbLog.AppendFormat("Processing item.");
                sbLog.AppendLine();

                formValues = new NameValueCollection();

                // this is the product ID you can update on the Stripe website to sell a specific QLM product.
                ProductId = item.Price.ProductId;

                // If the line item has no Price, the exception lands in the catch below and this
                // item adds no action.
                var product = new ProductService().Get(ProductId);

                sbLog.AppendFormat("Metadata:");
                sbLog.AppendLine();

                foreach (KeyValuePair<string, string> metaData in product.Metadata)
                {
                    sbLog.AppendFormat("Key: {0}, Value: {1}", metaData.Key, metaData.Value);
                    sbLog.AppendLine();
                    formValues[metaData.Key] = metaData.Value;
                }

                WHActionMerchant.name = "merchant";

                formValues["stripe_payment_intent"] = rawData.payment_intent;

                // Quantity comes from the line item, after metadata, so a "Quantity" metadata key
                // cannot override it.
                formValues["Quantity"] = item.Quantity.ToString();
                WHActionMerchant.sendMail = true;
                if (formValues["AutoSendKey"] != null)
                {
                    try
                    {
                        // Same AutoSendKey rule: only "true" or "false" in any case change the
                        // default of sending mail.
                        WHActionMerchant.sendMail = Convert.ToBoolean(formValues["AutoSendKey"]);
                    }
                    catch
                    {
                    }
                }

                WHActionMerchant.nvc = formValues;
                actions.Add(WHActionMerchant);
            }
            catch (Exception exc)
            {
                sbError.AppendFormat("Exception processing payment link product ID {0}.  Error: {1}", Utilities.ToString(item), exc.Message);
                sbError.AppendLine();
            }
            return WHActionMerchant;
        }

        public WebHookAction ProcessSubscriptionItem(string subscriptionID, Stripe.Invoice rawData, Stripe.Subscription subscription, Stripe.SubscriptionItem item, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            // Builds a "subscription" action for a newly created subscription; there is no try
            // here, so a failing product lookup propagates to ParseSubscription and stops the
            // remaining items.
            WebHookAction WHActionMerchant = new WebHookAction();
            string ProductId;

            NameValueCollection formValues = new NameValueCollection();
            ProductId = item.Plan.ProductId;

            // Product metadata is copied first so the fixed keys set below take precedence over
            // same-named metadata.
            var product = new ProductService().Get(ProductId);

            foreach (KeyValuePair<string, string> metaData in product.Metadata)
            {
                formValues[metaData.Key] = metaData.Value;
            }

            WHActionMerchant.name = "subscription";

            // The invoice's subscription ID is preferred; otherwise the invoice's own ID is used,
            // so the key is always set.
            if (!String.IsNullOrEmpty(rawData.SubscriptionId))
            {
                formValues["stripe_payment_intent"] = rawData.SubscriptionId;
            }
            else
            {
                formValues["stripe_payment_intent"] = rawData.Id;
            }

            formValues["Quantity"] = item.Quantity.ToString();

            formValues["subscription_id"] = subscriptionID;

            // DateTime.MinValue marks an unset item period end, in which case the invoice period
            // end is used; in this format "/" is the current culture's date separator.
            if (item.CurrentPeriodEnd != DateTime.MinValue)
            {
                formValues["NextRenewalDate"] = item.CurrentPeriodEnd.ToString("yyyy/MM/dd");
            }
            else
            {
                formValues["NextRenewalDate"] = rawData.PeriodEnd.ToString("yyyy/MM/dd");
            }

            WHActionMerchant.nvc = formValues;

            // Mail defaults to on and only a parsable AutoSendKey metadata value turns it off.
            WHActionMerchant.sendMail = true;

            if (formValues["AutoSendKey"] != null)
            {
                try
                {
                    WHActionMerchant.sendMail = Convert.ToBoolean(formValues["AutoSendKey"]);
                }
                catch
                {
                }
            }

            actions.Add(WHActionMerchant);
            return WHActionMerchant;
        }

        /// <summary>
        /// Builds a "subscription" action for a renewal; unlike the create path, it sets no
        /// subscription_id key.
        /// </summary>
        public WebHookAction ProcessSubscriptionRenewalItem(Stripe.Invoice rawData, Stripe.Subscription subscription, Stripe.SubscriptionItem item, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            WebHookAction WHActionMerchant = new WebHookAction();
            string ProductId;
            NameValueCollection formValues = new NameValueCollection();
            ProductId = item.Plan.ProductId;

            var product = new ProductService().Get(ProductId);

            foreach (KeyValuePair<string, string> metaData in product.Metadata)
            {
                formValues[metaData.Key] = metaData.Value;
            }

            WHActionMerchant.name = "subscription";

            string stripe_payment_intent = string.Empty;

            try
            {
                // Uses the invoice's parent subscription ID, falling back to the fetched
                // subscription's ID; if both are empty the key is left unset.
                stripe_payment_intent = rawData.Parent?.SubscriptionDetails?.SubscriptionId;
                if (!String.IsNullOrEmpty(stripe_payment_intent))
                {
                    formValues["stripe_payment_intent"] = stripe_payment_intent;
                }
                else if (!String.IsNullOrEmpty(subscription.Id))
                {
                    formValues["stripe_payment_intent"] = subscription.Id;
                }
            }
            catch (Exception exc)
            {
                sbError.AppendFormat("Exception in QlmStripe.ProcessSubscriptionItem. Failed to get stripe_payment_intent originally stored in subscription meta data. Error:{0}", exc.Message);
            }

            formValues["Quantity"] = item.Quantity.ToString();

            // Same next-renewal-date rule as for creation: item period end unless unset, else
            // invoice period end.
            if (item.CurrentPeriodEnd != DateTime.MinValue)
            {
                formValues["NextRenewalDate"] = item.CurrentPeriodEnd.ToString("yyyy/MM/dd");
            }
            else
            {
                formValues["NextRenewalDate"] = rawData.PeriodEnd.ToString("yyyy/MM/dd");
            }

            // An AutoRenewal metadata value names the email template to use for this renewal.
            if (formValues["AutoRenewal"] != null)
            {
                WHActionMerchant.emailTemplate = formValues["AutoRenewal"];
            }

            WHActionMerchant.sendMail = true;

            // Mail stays on unless AutoSendKey parses to false.
            if (formValues["AutoSendKey"] != null)
            {
                try
                {
                    WHActionMerchant.sendMail = Convert.ToBoolean(formValues["AutoSendKey"]);
                }
                catch
                {
                }
            }

            WHActionMerchant.nvc = formValues;

            actions.Add(WHActionMerchant);
            return WHActionMerchant;
        }

        public WebHookAction ProcessSubscriptionCancelItem(string subscriptionID, Stripe.Invoice rawData, Stripe.SubscriptionItem item, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            // Builds a minimal "subscription" action carrying only the subscription ID and a
            // canceled status; no product metadata is copied.
            WebHookAction WHActionMerchant = new WebHookAction();
            string ProductId;
            NameValueCollection formValues = new NameValueCollection();
            ProductId = item.Plan.ProductId;

            new ProductService().Get(ProductId);
            WHActionMerchant.name = "subscription";

            // Uses the ID passed in rather than the item's own subscription, so every item of one
            // subscription produces the same form values.
            formValues["subscription_id"] = subscriptionID;

            // tell qlmconsole to update the subscription and purge the activation key.
            formValues["subscription_status"] = "canceled";

            WHActionMerchant.sendMail = true;
            WHActionMerchant.nvc = formValues;
            actions.Add(WHActionMerchant);

            return WHActionMerchant;
        }

        /// <summary>
        /// Returns the subscription ID from the raw JSON, or from the typed invoice as a fallback;
        /// returns null when neither source has one.
        /// </summary>
        string ParseSubscriptionID(string json, Stripe.Invoice raw, System.Text.StringBuilder sbError)
        {

            string subscriptionID = null;

            try
            {
                JObject root = JObject.Parse(json);

                // First choice: the subscription recorded on the first invoice line's parent
                // details.
                subscriptionID = (root["data"]?["object"]?["lines"]?["data"]?[0]?["parent"]?["subscription_item_details"]?["subscription"])?.ToString();
                if (string.IsNullOrEmpty(subscriptionID))
                {
                    // Second choice: the invoice's top-level subscription field.
                    subscriptionID = (root["data"]?["object"]?["subscription"])?.ToString();
                }
                // Third choice: when the event object is itself a subscription, as in a deletion
                // event, its own id is the subscription ID.
                if (string.IsNullOrEmpty(subscriptionID) && string.Equals((root["data"]?["object"]?["object"])?.ToString(), "subscription", StringComparison.OrdinalIgnoreCase))
                {
                    subscriptionID = (root["data"]?["object"]?["id"])?.ToString();
                }
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(subscriptionID))
            {
                if (raw != null)
                {
                    try
                    {
                        subscriptionID = (raw.Parent?.SubscriptionDetails?.SubscriptionId);

                        // True when the ID is still empty; the first invoice line's parent
                        // subscription is then tried.
                        if (!string.IsNullOrEmpty(subscriptionID) == false)
                        {
                            subscriptionID = raw.Lines?.Data?.FirstOrDefault()?.Parent?.SubscriptionItemDetails?.Subscription; // for recurring accounts
                        }
                    }
                    catch
                    {
                        sbError.AppendFormat("Error parsing the subscription ID from the Stripe object. {0}", "");
                    }
                }
            }

            return subscriptionID;
        }

        /// <summary>
        /// Fetches the subscription and dispatches each of its items to the create, renewal or
        /// cancel builder by order type; any exception is appended to sbError and the method still
        /// returns true.
        /// </summary>
        bool ParseSubscription(string subscriptionID, string key, OrderType orderType, Stripe.Invoice raw, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            Stripe.Customer cus = null;
            try
            {
                // Only the create path also adds an "orders" customer action, and it adds it
                // before the item actions.
                if ((int)orderType == (int)OrderType.SubscriptionCreated)
                {
                    sbLog.AppendFormat("Subscription ID: {0}", subscriptionID);

                    cus = new CustomerService().Get(raw.CustomerId);
                    if (cus != null)
                    {
                        var WHActionMerchant = ProcessCustomer(cus, sbError, sbLog);
                        actions.Add(WHActionMerchant);

                        sbLog.AppendFormat("Added customer action for {0}.", cus.Name);
                    }

                    // Use the top-level subscription object and its items property.
                    var subscriptionService = new SubscriptionService();
                    // Items come from a fresh Stripe lookup of the subscription, not from the
                    // invoice lines, so every current item produces an action.
                    var subscription = subscriptionService.Get(subscriptionID); // also has the top-level subscription.items property.

                    foreach (Stripe.SubscriptionItem item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing subscription ID: {1}, Subscripion item ID {0}", item.Id, subscriptionID);
                        ProcessSubscriptionItem(subscriptionID, raw, subscription, item, actions, sbError, sbLog);
                    }
                }
                else if ((int)orderType == (int)OrderType.SubscriptionRenewed)
                {
                    sbLog.AppendFormat("Subscription ID: {0}", subscriptionID);

                    var subscriptionService = new SubscriptionService();
                    var subscription = subscriptionService.Get(subscriptionID); // also has the top-level subscription.items property.

                    foreach (Stripe.SubscriptionItem item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing subscription ID: {1}, Subscripion item ID {0}", item.Id, subscriptionID);
                        ProcessSubscriptionRenewalItem(raw, subscription, item, actions, sbError, sbLog);
                    }
                }
                else if ((int)orderType == (int)OrderType.SubscriptionDeleted)
                {
                    // if the subscription ID was not found in the payload, take it from the invoice.
                    if (string.IsNullOrEmpty(subscriptionID))
                    {
                        subscriptionID = raw.SubscriptionId;
                    }

                    sbLog.AppendFormat("Subscription ID: {0}", subscriptionID);

                    var subscriptionService = new SubscriptionService();
                    var subscription = subscriptionService.Get(subscriptionID); // also has the top-level subscription.items property.

                    // Every item in the fetched subscription gets a cancel action.
                    foreach (Stripe.SubscriptionItem item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing subscription ID: {1}, Subscripion item ID {0}", item.Id, subscriptionID);
                        ProcessSubscriptionCancelItem(subscriptionID, raw, item, actions, sbError, sbLog);
                    }
                }
            }
            catch (Exception exc)
            {
                sbError.AppendFormat("ParseSubscription has thrown an exception. {0}", exc.Message);
                sbError.AppendLine();
                return true;
            }
            return true;
        }

        /// <summary>
        /// Pulls the event's data object as a JToken; if it is missing or not a JToken, an error is
        /// logged, no actions are added and true is returned.
        /// </summary>
        public bool ParseRegularProduct(string key, Stripe.Event sevent, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            // loads custom dto and handles orders
            JToken rawObject = sevent?.Data?.Object as JToken;

            if (rawObject == null)
            {
                sbError.AppendFormat("The web hook payload could not be parsed. {0}", "");
                sbError.AppendLine();
                return true;
            }

            return ParseRegularProduct(key, rawObject, actions, sbError, sbLog);
        }

        /// <summary>
        /// Sets the Stripe key, resolves a customer for the checkout session, then adds one
        /// customer action and one merchant action per purchased item; errors are written to
        /// sbError and the result is always true.
        /// </summary>
        public bool ParseRegularProduct(string key, JToken rawObject, List<WebHookAction> actions, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            try
            {
                StripeConfiguration.ApiKey = key;

                // Use the custom StripeProject.Model.CheckoutSession to bypass DateTime parsing errors that interfere with our deserialization process

                StripeProject.Model.CheckoutSession checkoutSession = JsonConvert.DeserializeObject<StripeProject.Model.CheckoutSession>(rawObject.ToString());

                CustomerService cs = new CustomerService();

                Stripe.Customer cus = null;

                // First choice: look up the customer by the ID recorded on the session.
                if (checkoutSession.customer != null)
                {
                    cus = cs.Get(checkoutSession.customer);
                }

                if (checkoutSession.customer_details != null)
                {
                    sbLog.AppendFormat("Customer email in json customer_details: {0}", checkoutSession.customer_details.email);
                    sbLog.AppendLine();
                }

                // Fallback when there was no customer ID: search Stripe by the payload email and
                // take the first match.
                if (cus == null)
                {
                    // obtain the customer email from the payload, then search the customers by email.
                    if (checkoutSession.customer_details != null && !String.IsNullOrEmpty(checkoutSession.customer_details.email))
                    {
                        sbLog.AppendFormat("Could not retrieve customer. Searching for customer by email: {0}", checkoutSession.customer_details.email);
                        sbLog.AppendLine();

                        var options = new CustomerSearchOptions
                        {
                            Query = String.Format("email:'{0}'", checkoutSession.customer_details.email)
                        };

                        var result = cs.Search(options);

                        // Count and First each enumerate the search result; only the first match
                        // is used when several customers share the email.
                        if (System.Linq.Enumerable.Count(result) > 0)
                        {
                            cus = System.Linq.Enumerable.First(result);
                        }

                        if (cus == null)
                        {
                            sbLog.AppendFormat("Could not find customer by email {0}. Creating customer from payload data.", checkoutSession.customer_details.email);
                            sbLog.AppendLine();
                            // Last resort: a local Customer built from the payload, never saved to
                            // Stripe, so its Id stays empty in the log below.
                            cus = new Stripe.Customer();
                            cus.Email = checkoutSession.customer_details.email;
                            cus.Name= checkoutSession.customer_details.name;
                            cus.Phone= checkoutSession.customer_details.phone;
                            cus.Address = new Stripe.Address();
                            // These reads assume the payload has an address; if it is null the
                            // exception reaches the outer catch and no items are processed.
                            cus.Address.Line1 = checkoutSession.customer_details.address.line1;
                            cus.Address.Line2 = checkoutSession.customer_details.address.line2;
                            cus.Address.Country = checkoutSession.customer_details.address.country;
                            cus.Address.City = checkoutSession.customer_details.address.city;
                            cus.Address.PostalCode = checkoutSession.customer_details.address.postal_code;
                            cus.Address.State = checkoutSession.customer_details.address.state;
                        }
                    }
                    else
                    {
                        sbLog.AppendFormat("Customer information not found.", "");
                        sbLog.AppendLine();
                    }
                }

                if (cus != null)
                {
                    // Fills only the customer's empty fields from the session, so stored Stripe
                    // values win over payload values.
                    UpdateCustomerFromCheckoutSession(cus, checkoutSession);

                    sbLog.AppendFormat("Retrieved customer {0}: Name: {1}, Address: {2}", cus.Id, cus.Name, cus.Address);
                    sbLog.AppendLine();

                    sbLog.AppendFormat("Adding customer action...");
                    sbLog.AppendLine();
                    WebHookAction WHActionMerchantCustomer = ProcessCustomer(cus, sbError, sbLog);
                    actions.Add(WHActionMerchantCustomer);

                    sbLog.AppendFormat("Added customer action...");
                    sbLog.AppendLine();
                }
                else
                {
                    // Without a customer no "orders" action is added, but the items are still
                    // processed below.
                    sbError.AppendFormat("Error retrieving customer {0}.", checkoutSession.customer);
                    sbError.AppendLine();
                }

                // Stored before the items are processed so later SetPaymentIntent calls update
                // this session's payment intent.
                pic = checkoutSession.payment_intent;
                // When the payload has no display_items, the line items are fetched from Stripe
                // for this session ID.
                if (checkoutSession.display_items == null) // stripe separated out the display items only lines by adding a line items hyperlink, which is a list of objects far tedious to parse while they present a typed object to use with display_items. 
                {
                    foreach (Stripe.LineItem item in new Stripe.Checkout.SessionService().ListLineItems(checkoutSession.id))
                    {
                        // A per-item try means one bad item is logged and skipped without stopping
                        // the others.
                        try
                        {
                            ProcessItem(checkoutSession, item, actions, sbError, sbLog);
                        }
                        catch (Exception exc)
                        {
                            sbError.AppendFormat("Exception parsing payload item. Error: {0}", exc.Message);
                            sbError.AppendLine();
                        }
                    }
                }
                else if (checkoutSession.display_items != null)
                {
                    // Older payloads carry typed display items, which go to the DisplayItem
                    // overload.
                    foreach (StripeProject.Model.DisplayItem item in checkoutSession.display_items)
                    {
                        try
                        {
                            ProcessItem(checkoutSession, item, actions, sbError, sbLog);
                        }
                        catch (Exception exc)
                        {
                            sbError.AppendFormat("Exception parsing payload item. Error: {0}", exc.Message);
                            sbError.AppendLine();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                sbError.AppendFormat("Exception parsing payload. Error: {0}", exc.Message);
                sbError.AppendLine();
            }

            return true;
        }

        /// <summary>
        /// Fills missing phone and address fields on the customer from the session's
        /// customer_details, leaving non-empty fields alone; for example a customer with a City but
        /// no PostalCode keeps the City and gets the payload's postal code.
        /// </summary>
        private void UpdateCustomerFromCheckoutSession(Stripe.Customer c, StripeProject.Model.CheckoutSession rawData)
        {
            if (rawData.customer_details == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(c.Phone))
            {
                c.Phone = rawData.customer_details.phone;
            }

            if (c.Address == null)
            {
                // Creates an address so the field assignments below have an object to write to.
                c.Address = new Stripe.Address();
            }

            if (String.IsNullOrEmpty(c.Address?.Line1))
            {
                // Assumes customer_details.address is non-null; a null address throws to the
                // caller's catch.
                c.Address.Line1 = rawData.customer_details.address.line1;
            }

            if (String.IsNullOrEmpty(c.Address?.Line2))
            {
                c.Address.Line2 = rawData.customer_details.address.line2;
            }

            if (String.IsNullOrEmpty(c.Address?.Country))
            {
                c.Address.Country = rawData.customer_details.address.country;
            }

            if (String.IsNullOrEmpty(c.Address?.City))
            {
                c.Address.City = rawData.customer_details.address.city;
            }

            if (String.IsNullOrEmpty(c.Address?.PostalCode))
            {
                c.Address.PostalCode = rawData.customer_details.address.postal_code;
            }

            if (String.IsNullOrEmpty(c.Address?.State))
            {
                c.Address.State = rawData.customer_details.address.state;
            }
            // Repeats the phone check above; by now the phone has already been filled if the
            // payload had one.
            if (String.IsNullOrEmpty(c.Phone))
            {
                c.Phone = rawData.customer_details.phone;
            }
        }

        /// <summary>
        /// Classifies the event: a subscription deletion, an invoice whose billing reason marks a
        /// subscription creation or renewal, a checkout of a subscription to ignore, or Unknown,
        /// which means a regular product checkout.
        /// </summary>
        private OrderType ParseOrderType(JObject jRoot, System.Text.StringBuilder sbError, System.Text.StringBuilder sbLog)
        {
            string eventType = jRoot?["type"]?.ToString();
            JToken jObject = jRoot?["data"]?["object"];
            // Checked first, so a deletion event is classified by its type alone whatever its data
            // object is.
            if (String.Equals(eventType, "customer.subscription.deleted", StringComparison.OrdinalIgnoreCase))
            {
                return OrderType.SubscriptionDeleted;
            }
            else if (jObject != null)
            {
                if (String.Equals(jObject["object"]?.ToString(), "invoice", StringComparison.OrdinalIgnoreCase))
                {
                    // The invoice is deserialized only to read BillingReason here; WebHookHandler
                    // deserializes it again for processing.
                    Stripe.Invoice invoice = JsonConvert.DeserializeObject<Stripe.Invoice>(jObject.ToString());
                    if (invoice != null)
                    {
                        if (!string.IsNullOrEmpty(invoice.BillingReason))
                        {
                            sbLog.AppendFormat("Stripe WebhookHandler - ParseOrderType - Billing Reason: {0}", invoice.BillingReason);
                            sbLog.AppendLine();

                            // "subscription_create" maps to creation; "subscription_cycle" and
                            // "subscription_update" map to renewal; any other reason falls through
                            // to Unknown.
                            if (invoice.BillingReason == "subscription_create")
                            {
                                return OrderType.SubscriptionCreated;
                            }
                            else if (invoice.BillingReason == "subscription_cycle" || invoice.BillingReason == "subscription_update")
                            {
                                return OrderType.SubscriptionRenewed;
                            }
                        }
                        else
                        {
                            if (!String.Equals(eventType, "customer.subscription.deleted", StringComparison.OrdinalIgnoreCase))
                            {
                                sbError.AppendFormat("Stripe WebhookHandler - ParseOrderType - No billing reason specified. Event Type: {0}", eventType);
                                sbLog.AppendLine();
                            }
                        }
                    }
                    else
                    {
                        sbError.Append("Stripe WebhookHandler - ParseOrderType - Invoice data is null.");
                        sbLog.AppendLine();
                    }
                }
                else if (String.Equals(eventType, "checkout.session.completed", StringComparison.OrdinalIgnoreCase))
                {
                    // A completed checkout that carries a subscription is skipped because the
                    // invoice event for the same subscription drives processing; a checkout
                    // without one falls through to Unknown.
                    if (!String.IsNullOrEmpty(jObject["subscription"]?.ToString()))
                    {
                        sbLog.AppendFormat("Stripe WebhookHandler - ParseOrderType - ignore this request, listening to invoice.payment_succeeded instead. Event Type: {0}", eventType);
                        sbLog.AppendLine();
                        return OrderType.Ignored;
                    }
                }
            }
            else
            {
                // No data.object at all: an error is recorded and Unknown is returned.
                sbError.Append("Stripe WebhookHandler - ParseOrderType - Could not parse order type");
                sbLog.AppendLine();
            }
            return OrderType.Unknown;
        }

        /// <summary>
        /// Entry point for a raw webhook body; returns null for ignored events and otherwise a list
        /// of actions, which is empty when nothing could be parsed.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            var actions = new List<WebHookAction>();
            var sbError = new System.Text.StringBuilder();
            var sbLog = new System.Text.StringBuilder();
            sbLog.AppendFormat("Parsing payload...");
            sbLog.AppendLine();

            try
            {
                JObject jRoot = JObject.Parse(json);
                JToken jObject = jRoot?["data"]?["object"];
                string objType = (jObject?["object"])?.ToString();
                // Classification runs before the key is set; only the invoice JSON parse inside it
                // runs here, with no API call.
                OrderType orderType = ParseOrderType(jRoot, sbError, sbLog);
                if ((int)orderType == (int)OrderType.Ignored)
                {
                    // Null, not an empty list, signals that the event was deliberately skipped.
                    return null;
                }
                else if (orderType == OrderType.Unknown)
                {
                    sbLog.AppendFormat("Processing new.");
                    sbLog.AppendLine();
                    if (jObject != null)
                    {
                        // Unknown events are treated as checkout sessions; ParseRegularProduct
                        // sets the Stripe key itself.
                        ParseRegularProduct(ProviderApiKey, jObject, actions, sbError, sbLog);
                    }
                    else
                    {
                        sbError.AppendFormat("Parsing new item returned empty object.");
                        sbError.AppendLine();
                    }
                }
                else
                {
                    string _subscriptionID;
                    Stripe.Invoice invoice = null;
                    // Set here because ParseSubscription and its helpers call Stripe without
                    // setting the key.
                    StripeConfiguration.ApiKey = ProviderApiKey;
                    // Only invoice objects are deserialized; for a subscription deletion the
                    // object is a subscription, invoice stays null, and the ID must come from the
                    // JSON.
                    if (jObject != null && string.Equals(objType, "invoice", StringComparison.OrdinalIgnoreCase))
                    {
                        invoice = JsonConvert.DeserializeObject<Stripe.Invoice>(jObject.ToString());
                    }
                    else
                    {
                        sbLog.AppendFormat("Could not parse subscription ID: {0}", objType);
                        sbLog.AppendLine();
                    }

                    _subscriptionID = ParseSubscriptionID(json, invoice, sbError);

                    sbLog.AppendFormat("(Pre)Parsing subscription.");
                    ParseSubscription(_subscriptionID, ProviderApiKey, orderType, invoice, actions, sbError, sbLog);
                }

                // The collected actions are serialized into the log for tracing.
                sbLog.AppendFormat("Actions: {0}", JsonConvert.SerializeObject(actions));
            }
            catch (Exception exc)
            {
                sbError.AppendFormat("Exception parsing request payload. Error: {0}", exc.Message);
                sbError.AppendLine();
            }
            finally
            {
                logMessage = Utilities.ToString(sbLog);
                errorMessage = string.Concat(errorMessage, Utilities.ToString(sbError));
            }
            return actions;
        }

        /// <summary>
        /// Returns the cached order ID, otherwise reads "order_id" from the query string and caches
        /// it; an empty result is re-read on the next call.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!string.IsNullOrEmpty(orderID))
                    return orderID;

                if (m_context != null)
                    // Read the order id from a query string parameter
                    orderID = RequestQueryString(m_context.Request, "order_id");

                return orderID;
            }
        }

        /// <summary>
        /// Same caching rule as OrderID, using the "receipt_id" query parameter.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if(!String.IsNullOrEmpty(receiptID))
                {
                    return receiptID;
                }

                if(m_context != null)
                {
                    // Read the receipt id from a query string parameter
                    receiptID = RequestQueryString(m_context.Request, "receipt_id");
                }

                return receiptID;
            }
        }

        /// <summary>
        /// Cached value first; otherwise "PayerEmail" from the query string, then "Email"; the
        /// result is cached.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }

                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "PayerEmail");

                    if(String.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = RequestQueryString(m_context.Request, "Email");
                    }
                }

                return customerEmail;
            }
        }

        /// <summary>
        /// Cached value first; otherwise "FirstName", or when that is empty "txt_name" plus a space
        /// plus "txt_additionalname"; for "Ann" and an empty last name it returns "Ann ". The
        /// request value is not cached.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrEmpty(customerName))
                {
                    return customerName;
                }

                if (m_context != null)
                {
                    string FirstName = RequestQueryString(m_context.Request, "FirstName");

                    if (String.IsNullOrEmpty(FirstName))
                    {
                        FirstName = RequestQueryString(m_context.Request, "txt_name");

                        string LastName = RequestQueryString(m_context.Request, "txt_additionalname");
                        FirstName = FirstName + " " + LastName;
                    }

                    return FirstName;
                }

                return customerName;
            }
        }

        /// <summary>
        /// Cached value first, else the "CompanyName" query parameter, not cached; the address
        /// getters below follow the same pattern with their own parameter names.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCompany))
                {
                    return customerCompany;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "CompanyName");
                }

                return customerCompany;
            }
        }

        /// <summary>
        /// Reads "AddressStreet" when no value is cached.
        /// </summary>
        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress1))
                {
                    return customerAddress1;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressStreet");
                }

                return customerAddress1;
            }
        }

        /// <summary>
        /// Reads "AddressStreet2" when no value is cached.
        /// </summary>
        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress2))
                {
                    return customerAddress2;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressStreet2");
                }

                return customerAddress2;
            }
        }

        /// <summary>
        /// Reads "AddressCity" when no value is cached.
        /// </summary>
        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCity))
                {
                    return customerCity;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressCity");
                }

                return customerCity;
            }
        }

        /// <summary>
        /// Reads "AddressState" when no value is cached.
        /// </summary>
        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrEmpty(customerState))
                {
                    return customerState;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressState");
                }

                return customerState;
            }
        }

        /// <summary>
        /// Reads "AddressZip" when no value is cached.
        /// </summary>
        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrEmpty(customerZip))
                {
                    return customerZip;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressZip");
                }

                return customerZip;
            }
        }

        /// <summary>
        /// Reads "AddressCountry" when no value is cached.
        /// </summary>
        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCountry))
                {
                    return customerCountry;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "AddressCountry");
                }

                return customerCountry;
            }
        }

        /// <summary>
        /// Reads "ContactPhone" when no value is cached.
        /// </summary>
        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrEmpty(customerPhone))
                {
                    return customerPhone;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "ContactPhone");
                }

                return customerPhone;
            }
        }

        /// <summary>
        /// This provider never supplies an IP address or notes.
        /// </summary>
        public override string CustomerIP
        {
            get { return ""; }
        }

        public override string CustomerNotes
        {
            get { return ""; }
        }

        /// <summary>
        /// Maps the -1 "unknown" sentinel from RawQuantity to 1 and stores it, so after the first
        /// call RawQuantity also returns 1 instead of re-reading the request.
        /// </summary>
        public override int Quantity
        {
            get
            {
                this.quantity = this.RawQuantity;

                // We must always have a positive quantity for any purchase processed
                if (this.quantity == -1)
                {
                    this.quantity = 1;
                }

                return this.quantity;
            }
        }

        /// <summary>
        /// Returns the cached quantity unless it is the -1 sentinel; otherwise reads "Quantity"
        /// from the form, then the query string, and caches the parsed value.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                // Return any valid cached quantity
                if (this.quantity != -1)
                {
                    return this.quantity;
                }

                // Read the actual quantity here

                if (m_context != null)
                {
                    // Starts from the sentinel, so a missing or unparsable value such as "abc"
                    // leaves -1, while "3" gives 3 and "0" is cached as 0.
                    int nQuantity = this.quantity;

                    string strQuantity = string.Empty;

                    try
                    {
                        strQuantity = RequestForm(m_context.Request, "Quantity");
                    }
                    catch
                    {
                    }

                    try
                    {
                        // Check the form. If the value is empty check the query string.
                        if (String.IsNullOrEmpty(strQuantity))
                        {
                            strQuantity = RequestQueryString(m_context.Request, "Quantity");
                        }

                        // If the value is not empty then parse it to an integer
                        if (!String.IsNullOrEmpty(strQuantity))
                        {
                            nQuantity = Convert.ToInt32(strQuantity);
                        }
                    }
                    catch
                    {
                    }

                    // Without a context nothing is read and the sentinel stays, for Quantity to
                    // turn into 1.
                    this.quantity = nQuantity;
                }

                return this.quantity;
            }
        }

        /// <summary>
        /// Looks up a property in the "custom" form or query value, or falls back to a query
        /// parameter of the same name when there is no custom value; returns empty if nothing
        /// matches.
        /// </summary>
        string CheckForCustomProperty(string property)
        {
            if (m_context != null)
            {
                // Get the custom parameters
                string customParams = RequestForm(m_context.Request, "custom");
                if (String.IsNullOrEmpty(customParams))
                {
                    customParams = RequestQueryString(m_context.Request, "custom");
                }

                if (String.IsNullOrEmpty(customParams) == false)
                {
                    // Split the custom parameters into name/value pairs
                    string[] arrParams = customParams.Split(new Char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    bool bFoundProperty = false;
                    for (int i = 0; i <= arrParams.Length - 1; i = i + 2)
                    {
                        if (String.Equals(arrParams[i], property, StringComparison.OrdinalIgnoreCase))
                        {
                            bFoundProperty = true;
                        }
                        // Returns the token after the first matching name; if the name is the last
                        // token, no value follows and the loop ends.
                        if (bFoundProperty && i + 1 < arrParams.Length)
                        {
                            return arrParams[i + 1];
                        }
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
        /// With a context, the custom "MaintenancePlan" value is parsed into maintenancePlan, with
        /// empty or non-numeric text giving 0; without a context the stored field is returned
        /// unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string strMaintenancePlan = CheckForCustomProperty("MaintenancePlan");

                    try
                    {
                        if (String.IsNullOrEmpty(strMaintenancePlan))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(strMaintenancePlan);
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

        #region Response Writers

        /// <summary>
        /// API version "1" also writes the base response; every version then adds a timestamped
        /// metadata entry with the message to the subscription. Any failure, including the Stripe
        /// call, is swallowed.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            try
            {
                if (HttpApiVersion == "1")
                {
                    base.WriteUpgradeLicenseResponse(activationKey, msg, success);
                }

                // update the Stripe subscription metadata
                var service = new SubscriptionService();
                var options = new SubscriptionUpdateOptions
                {
                    Metadata = new Dictionary<string, string>
                    {
                        { "UpgradeLicenseResult_at_" + DateTime.Now.ToString("yyyy/MM/dd_HH:mm:ss"), msg }
                    }
                };
                var subscription = service.Update(pie, options);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always writes the base response, then records the message on the subscription under a
        /// timestamped metadata key; failures are swallowed.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            try
            {
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);

                var service = new SubscriptionService();
                var options = new SubscriptionUpdateOptions
                {
                    Metadata = new Dictionary<string, string>
                    {
                        { "SubscriptionRenewalResult_at_" + DateTime.Now.ToString("yyyy/MM/dd_hh:mm:ss"), msg }
                    }
                };

                var subscription = service.Update(pie, options);
            }
            catch
            {
            }
        }

        public override void WriteReleaseLicenseResponse(string msg)
        {
            // No Stripe-specific handling; only the base response is written.
            base.WriteReleaseLicenseResponse(msg);
        }

        // write the result and store it in the payment intent metadata so that it is available to the system that initiated the payment.
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // The response is written first, so a Stripe failure, which SetPaymentIntent swallows,
            // cannot prevent it.
            WriteTheResponse(msg);
            // store the result in the payment intent metadata.
            SetPaymentIntent("maintenance_renewal_result", msg);
        }

        /// <summary>
        /// Writes one metadata entry on the payment intent held in pic; any Stripe error, including
        /// an empty pic, is swallowed and the update is skipped.
        /// </summary>
        void SetPaymentIntent(string field, string value)
        {
            try
            {
                // get the payment intent service
                var paymentIntentService = new PaymentIntentService();

                // fetch the existing payment intent
                paymentIntentService.Get(pic);

                // create the options for the update operation
                PaymentIntentUpdateOptions updateIntentOptions = new PaymentIntentUpdateOptions();

                // add the metadata to the options
                updateIntentOptions.Metadata = new Dictionary<string, string>();
                // Stripe merges metadata on update, so only this key changes and other entries on
                // the payment intent are kept.
                updateIntentOptions.Metadata.Add(field, value);

                // update the payment intent
                paymentIntentService.Update(pic, updateIntentOptions);
            }
            catch (Exception)
            {
            }
        }


        #endregion

    }
}
