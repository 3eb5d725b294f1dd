/*
 * Turns Stripe webhook events and plain HTTP requests into the order, customer and license data
 * that the ECommerceProvider base works with. WebHookHandler parses the event JSON and
 * ParseOrderType sorts it into a kind. Checkout sessions go through ParseRegularProduct and
 * ProcessItem. Subscription invoices and deletions go through getSubscriptionIDFromPayload,
 * ParseSubscription and one per-item method for each subscription item. Each path appends
 * WebHookAction records whose name-value collections carry product metadata, order number,
 * quantity and expiry. The payment intent id kept in orderId during checkout parsing is later the
 * target of the metadata updates made by WriteKey and WriteMaintenanceRenewalResponse. The
 * property getters fall back to the current request's query string or form when no stored value
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO.Compression;
using System.Collections.Specialized;
using QlmServerHelper;
using QlmLicenseLib;
using QlmCommon;
using Newtonsoft.Json;
using Stripe;
using Microsoft.AspNetCore.Http;
using System.Linq;
using StripeProject.Model;
using Newtonsoft.Json.Linq;

namespace Brilanor
{
    /// <summary>
    /// Stripe provider: the overrides below supply how order and customer fields are read, how
    /// activation keys are written out, and how a webhook body becomes a list of actions for the
    /// caller to run.
    /// </summary>
    public class QlmStripe : ECommerceProvider
    {
        /// <summary>
        /// Payment intent id of the checkout session last parsed by ParseRegularProduct.
        /// UpdatePaymentIntentMetadata uses it to pick the payment intent it writes to. It is a
        /// separate field from the inherited orderID that OrderID returns.
        /// </summary>
        string orderId = string.Empty;
        /// <summary>
        /// Id of the subscription whose metadata WriteUpgradeLicenseResponse and
        /// WriteRenewSubscriptionResponse update. The local variable with the same name in
        /// ProcessSubscriptionRenewalItem does not assign this field.
        /// </summary>
        string subscriptionId = string.Empty;

        /// <summary>
        /// Constructor without a request context. With no HttpContext, every getter that would read
        /// the request skips that step and returns only stored values.
        /// </summary>
        public QlmStripe(QlmContext qlmContext)
            : base(qlmContext)
        {
            // Runs after the base constructor, so these assignments are the values the provider
            // ends up with.
            setPropsInternal();
        }
        /// <summary>
        /// Constructor for request-driven use. The getters below read query and form values from
        /// m_context when their stored field is empty.
        /// </summary>
        public QlmStripe(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            setPropsInternal();
        }
        /// <summary>
        /// Assigns the fixed product id, version, public key and license requirement. Both
        /// constructors call it, so every instance carries the same identity however it was built.
        /// </summary>
        private void setPropsInternal()
        {
            QlmProductID = 19;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = @"N29Y6rgdrggLZA==";
            QlmRequiresLicense = true;
        }
        /// <summary>
        /// Copies the form field "referrer" into hashArguments under the key "is_avkey". This
        /// happens only when the hashtable has no "referrer" entry and the form value is non-empty.
        /// Any exception is reported through errorMessage instead of being thrown, and
        /// hashArguments is then left as it was.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string strReferrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(strReferrer))
                        hashArguments["is_avkey"] = strReferrer;
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }
        /// <summary>
        /// Lets the base apply its keys first, then maps "orderNumber" to orderID and
        /// "subscriptionID" to receiptID. OrderID and ReceiptID return these before looking at the
        /// request. A failure is swallowed, so the assignments made before it stay in place.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("orderNumber"))
                    this.orderID = hashArguments["orderNumber"].ToString();
                if (hashArguments.Contains("subscriptionID"))
                    this.receiptID = hashArguments["subscriptionID"].ToString();
            }
            catch { }
        }


        /// <summary>
        /// Does nothing. Keys are collected by WriteKey and sent out by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }
        /// <summary>
        /// Appends each key to m_strKeys with ';' between them; for example, writing "A" and then
        /// "B" gives "A;B".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (!string.IsNullOrEmpty(m_strKeys))
                m_strKeys = m_strKeys + ";" + strKey;
            else
                m_strKeys = strKey;

            // Sends the whole list built so far, not just the new key, so after the last call the
            // ActivationKey metadata on the payment intent holds every key.
            UpdatePaymentIntentMetadata("ActivationKey", m_strKeys);
        }
        /// <summary>
        /// Returns the keys collected by WriteKey and writes them to the HTTP response when a
        /// request context exists. Without a context it returns an empty string and writes nothing.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strKeys = string.Empty;
            // For API version 2.0 license upgrades the keys are neither written nor returned.
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
                return string.Empty;
            if (m_context != null)
            {
                strKeys = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return strKeys;
        }
        /// <summary>
        /// API version 1.0 writes the result only when it has errors. Every other version writes it
        /// only when WriteEndResponse is true. In both cases nothing is written when isResult is
        /// null.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors)
                    WriteTheResponse(isResult.GetResult());
            }
            else
            {
                if (isResult != null && WriteEndResponse == true)
                    WriteTheResponse(isResult.GetResult());
            }
        }

        /// <summary>
        /// Sets the global Stripe key and then always throws NotSupportedException, so a caller of
        /// this method must expect that exception.
        /// </summary>
        void JsonOld(string payload)
        {
            Stripe.StripeConfiguration.ApiKey = ProviderApiKey;

            throw new System.NotSupportedException("The Stripe Orders API is no longer supported by Stripe.net.");
        }

        /// <summary>
        /// Builds an UpdateUserInformation action from a Stripe customer. The keys match the query
        /// names that CustomerPhone, CustomerAddress1 and the other getters read. Address keys are
        /// added only when the customer has an address. Mail is turned off for this action.
        /// </summary>
        private WebHookAction ParseCustomerInformation(Customer rawData, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction { name = "UpdateUserInformation" };
            nvc.Add("name", rawData.Name);
            nvc.Add("email", rawData.Email);
            nvc.Add("CustomerPhone", rawData.Phone);
            if (rawData.Address != null)
            {
                nvc.Add("AddressStreet1", rawData.Address.Line1);
                nvc.Add("AddressStreet2", rawData.Address.Line2);
                nvc.Add("AddressCity", rawData.Address.City);
                nvc.Add("AddressRegion", rawData.Address.State);
                nvc.Add("AddressPostalCode", rawData.Address.PostalCode);
                nvc.Add("AddressCountry", rawData.Address.Country);
            }
            action.nvc = nvc;
            action.sendMail = false;
            return action;
        }

        /// <summary>
        /// Builds a GetActivationKey action for one display item of a checkout session. It fetches
        /// the Stripe product named by the item's SKU and copies its metadata as trimmed key/value
        /// pairs, then adds the payment intent id as orderNumber and the item quantity. The action
        /// is appended to actions only if every step succeeds. On an exception, the error is logged
        /// and an empty action is returned without being added.
        /// </summary>
        public WebHookAction ProcessItem(CheckoutSession rawData, DisplayItem item, 
            List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            WebHookAction action = new WebHookAction();

            try
            {
                sbLog.AppendFormat("Processing regular product.");
                sbLog.AppendLine();
                NameValueCollection nvc = new NameValueCollection();

                string productId = item.sku.ProductId;
                ProductService productService = new ProductService();
                Product product = productService.Get(productId);

                sbLog.AppendFormat("Retrieved product information.");
                sbLog.AppendLine();
                foreach (var meta in product.Metadata)
                {
                    sbLog.AppendFormat("Reading metadata: {0} = {1}", meta.Key, meta.Value);
                    sbLog.AppendLine();
                    // NameValueCollection.Add joins a repeated key's values with a comma, so
                    // duplicate trimmed keys end up as one comma-separated value.
                    nvc.Add(meta.Key.Trim(), meta.Value.Trim());
                }

                action.name = "GetActivationKey";
                // Added after the metadata, so a product metadata key named orderNumber or
                // quantity would be joined with these values, for example "5,2" for quantity.
                nvc.Add("orderNumber", rawData.payment_intent);
                nvc.Add("quantity", item.quantity.ToString());
                action.nvc = nvc;
                // Mail defaults to on. Product metadata "is_send_mail" can switch it off with a
                // value Convert.ToBoolean accepts, such as "false" or "False". A value like "no"
                // throws inside the inner try and leaves the default true.
                action.sendMail = true;
                string sendMail = nvc["is_send_mail"];
                if (sendMail != null)
                {
                    try
                    {
                        action.sendMail = Convert.ToBoolean(sendMail);
                    }
                    catch { }
                }

                actions.Add(action);
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Exception processing item: {0}. Exception: {1}", item.ToString(), ex.Message);
                sbError.AppendLine();
            }

            return action;
        }

        /// <summary>
        /// Same as the display-item version, but reads the product id from the line item's price
        /// and the quantity from LineItem.Quantity. ParseRegularProduct uses it when the session
        /// has no display_items.
        /// </summary>
        public WebHookAction ProcessItem(CheckoutSession rawData, LineItem item,
            List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            WebHookAction action = new WebHookAction();

            try
            {
                sbLog.AppendFormat("Processing regular product.");
                sbLog.AppendLine();

                NameValueCollection nvc = new NameValueCollection();

                string productId = item.Price.ProductId;
                ProductService productService = new ProductService();
                Product product = productService.Get(productId);

                sbLog.AppendFormat("Retrieved product information.");
                sbLog.AppendLine();
                foreach (var meta in product.Metadata)
                {
                    sbLog.AppendFormat("Reading metadata: {0} = {1}", meta.Key, meta.Value);
                    sbLog.AppendLine();
                    nvc.Add(meta.Key.Trim(), meta.Value.Trim());
                }

                action.name = "GetActivationKey";

                nvc.Add("orderNumber", rawData.payment_intent);
                nvc.Add("quantity", item.Quantity.ToString());
                action.nvc = nvc;
                action.sendMail = true;
                string sendMail = nvc["is_send_mail"];
                if (sendMail != null)
                {
                    try
                    {
                        action.sendMail = Convert.ToBoolean(sendMail);
                    }
                    catch { }
                }

                actions.Add(action);
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Exception processing item: {0}. Exception: {1}", item.ToString(), ex.Message);
                sbError.AppendLine();
            }

            return action;
        }
        
        /// <summary>
        /// Builds a GetActivationKey action for one item of a new subscription, carrying product
        /// metadata, order number, subscription id, quantity and expiry date. There is no try/catch
        /// here, so an exception rises to ParseSubscription and stops the loop over the remaining
        /// items.
        /// </summary>
        public WebHookAction ProcessSubscriptionItem(string subscriptionID, Invoice rawData, Subscription subscription, SubscriptionItem item,
            List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction();

            string productId = item.Plan.ProductId;
            ProductService productService = new ProductService();
            Product product = productService.Get(productId);

            foreach (var meta in product.Metadata)
            {
                nvc.Add(meta.Key.Trim(), meta.Value.Trim());
            }

            action.name = "GetActivationKey";
            // The invoice Id is used as the order number, with the invoice Number as fallback when
            // the Id is empty.
            string orderNumber = string.IsNullOrEmpty(rawData.Id) ? rawData.Number : rawData.Id;
            nvc.Add("orderNumber", orderNumber);
            nvc.Add("subscriptionID", subscriptionID);
            nvc.Add("quantity", item.Quantity.ToString());
            // A CurrentPeriodEnd equal to DateTime.MinValue is treated as unset, and the invoice's
            // PeriodEnd is used instead. Either way the value is formatted as yyyy-MM-dd.
            if (item.CurrentPeriodEnd > DateTime.MinValue)
                nvc.Add("is_expdate", item.CurrentPeriodEnd.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            else
                nvc.Add("is_expdate", rawData.PeriodEnd.ToString("yyyy-MM-dd"));
            action.nvc = nvc;
            action.sendMail = true;
            string sendMail = nvc["is_send_mail"];
            if (sendMail != null)
            {
                try
                {
                    action.sendMail = Convert.ToBoolean(sendMail);
                }
                catch { }
            }

            actions.Add(action);

            return action;
        }

        /// <summary>
        /// Builds a RenewSubscription action for one item of a renewed subscription. It carries
        /// product metadata, subscription id, quantity and the new expiry date. Product metadata
        /// can also pick the renewal email template and whether renewal mail is sent.
        /// </summary>
        public WebHookAction ProcessSubscriptionRenewalItem(Invoice rawData, Subscription subscription, SubscriptionItem item,
            List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction();

            string productId = item.Plan.ProductId;
            ProductService productService = new ProductService();
            Product product = productService.Get(productId);
            foreach (var meta in product.Metadata)
            {
                nvc.Add(meta.Key.Trim(), meta.Value.Trim());
            }

            action.name = "RenewSubscription";
            try
            {
                // Current invoice shape: invoice.parent (for subscription_cycle)
                string subscriptionId = rawData.Parent?.SubscriptionDetails?.SubscriptionId;
                if (!string.IsNullOrWhiteSpace(subscriptionId))
                {
                    nvc.Add("subscriptionID", subscriptionId);
                }
                else if (!string.IsNullOrWhiteSpace(subscription.Id))
                {
                    nvc.Add("subscriptionID", subscription.Id);
                }
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Error retrieving subscription ID: {0}", ex.Message);
            }

            nvc.Add("quantity", item.Quantity.ToString());
            if (item.CurrentPeriodEnd > DateTime.MinValue)
                nvc.Add("is_expdate", item.CurrentPeriodEnd.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            else
                nvc.Add("is_expdate", rawData.PeriodEnd.ToString("yyyy-MM-dd"));

            // Metadata "is_renewal_emailtemplate" sets the template; when it is absent,
            // emailTemplate keeps its default.
            string renewalEmailTemplate = nvc["is_renewal_emailtemplate"];
            if (renewalEmailTemplate != null)
            {
                action.emailTemplate = renewalEmailTemplate;
            }

            action.sendMail = true;
            // Renewal mail uses its own metadata key, "is_send_renewal_mail", separate from
            // "is_send_mail". As elsewhere, only a value Convert.ToBoolean accepts changes the
            // default of true.
            string sendMail = nvc["is_send_renewal_mail"];
            if (sendMail != null)
            {
                try
                {
                    action.sendMail = Convert.ToBoolean(sendMail);
                }
                catch { }
            }

            action.nvc = nvc;
            actions.Add(action);

            return action;
        }

        /// <summary>
        /// Builds a RevokeLicense action for one item of a deleted subscription, with only the
        /// subscription id and is_revoke=true. Unlike the other item handlers, it copies no product
        /// metadata, quantity or expiry, and mail is always on.
        /// </summary>
        public WebHookAction ProcessSubscriptionCancelItem(string subscriptionID, Invoice rawData, SubscriptionItem item,
            List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction action = new WebHookAction();

            string productId = item.Plan.ProductId;
            ProductService productService = new ProductService();
            Product product = productService.Get(productId);

            action.name = "RevokeLicense";

            nvc.Add("subscriptionID", subscriptionID);
            nvc.Add("is_revoke", "true");
            action.nvc = nvc;
            action.sendMail = true;

            actions.Add(action);

            return action;
        }

        /// <summary>
        /// Finds the subscription id by trying sources in order. First the invoice line path, then
        /// a top-level "subscription" field, then the object's own id when the object is a
        /// subscription, and last the typed invoice fields. It returns null when every source is
        /// empty.
        /// </summary>
        string getSubscriptionIDFromPayload(string payload, Invoice rawData, StringBuilder sbError)
        {
            string subscriptionID = null;

            try
            {
                JObject json = JObject.Parse(payload);

                // Invoice shape:
                // data.object.lines.data[0].parent.subscription_item_details.subscription
                subscriptionID = json["data"]?["object"]?["lines"]?["data"]?[0]?["parent"]?["subscription_item_details"]?["subscription"]?.ToString();

                // Fallback if Stripe includes a top-level subscription on this invoice payload.
                if (string.IsNullOrEmpty(subscriptionID))
                {
                    subscriptionID = json["data"]?["object"]?["subscription"]?.ToString();
                }

                // Defensive fallback: if the object itself is a subscription, capture its id.
                if (string.IsNullOrEmpty(subscriptionID))
                {
                    // This branch handles customer.subscription.deleted events, whose data.object
                    // is the subscription itself, so its "id" is the subscription id.
                    string objectType = json["data"]?["object"]?["object"]?.ToString();
                    if (string.Equals(objectType, "subscription", StringComparison.OrdinalIgnoreCase))
                    {
                        subscriptionID = json["data"]?["object"]?["id"]?.ToString();
                    }
                }
            }
            catch
            {
                // Handled by parsed-object fallback below.
            }

            // The typed fallback runs only for an invoice. WebHookHandler leaves rawData null for
            // any other object type, so for a deleted subscription only the JSON paths above can
            // supply the id.
            if (string.IsNullOrEmpty(subscriptionID) && rawData != null)
            {
                try
                {
                    subscriptionID = rawData.Parent?.SubscriptionDetails?.SubscriptionId
                                     ?? rawData.Lines?.Data?.FirstOrDefault()?.Parent?.SubscriptionItemDetails?.Subscription;
                }
                catch
                {
                    sbError.AppendFormat("Error retrieving subscription ID from payload.");
                }
            }

            return subscriptionID;
        }

        /// <summary>
        /// Dispatches on the order type. A new subscription adds a customer action and then one
        /// GetActivationKey action per subscription item. A renewal adds one RenewSubscription
        /// action per item, and a cancellation one RevokeLicense action per item. Stripe services
        /// use the global StripeConfiguration.ApiKey, which WebHookHandler sets before calling this
        /// method. It always returns true, and an exception stops the remaining items but keeps the
        /// actions already added.
        /// </summary>
        private bool ParseSubscription(string subscriptionId, string key, OrderType orderType, Invoice rawData, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            try
            {
                if (orderType == OrderType.NewSubscription)
                {
                    sbLog.AppendFormat("Processing new subscription {0}", subscriptionId);
                    CustomerService customerService = new CustomerService();
                    // rawData is the invoice here: ParseOrderType returns NewSubscription only
                    // when data.object is an invoice, and WebHookHandler deserializes invoices.
                    Customer customer = customerService.Get(rawData.CustomerId);
                    if (customer != null)
                    {
                        // The customer action is added before the item actions, so the user data
                        // comes first in the list.
                        WebHookAction action = ParseCustomerInformation(customer, sbError, sbLog);
                        actions.Add(action);
                        sbLog.AppendFormat("Added customer action for customer {0}", customer.Email);
                    }

                    SubscriptionService subscriptionService = new SubscriptionService();
                    Subscription subscription = subscriptionService.Get(subscriptionId);
                    foreach (var item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing item {0} in subscription {1}", item.Id, subscriptionId);
                        ProcessSubscriptionItem(subscriptionId, rawData, subscription, item, actions, sbError, sbLog);
                    }
                }
                else if (orderType == OrderType.SubscriptionRenewal)
                {
                    sbLog.AppendFormat("Processing subscription renewal {0}", subscriptionId);
                    SubscriptionService subscriptionService = new SubscriptionService();
                    Subscription subscription = subscriptionService.Get(subscriptionId);
                    foreach (var item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing item {0} in  subscription {1}", item.Id, subscriptionId);
                        ProcessSubscriptionRenewalItem(rawData, subscription, item, actions, sbError, sbLog);
                    }
                }
                else if (orderType == OrderType.SubscriptionCancellation)
                {
                    //  customer.subscription.deleted event contains the actual subscription id.
                    if (string.IsNullOrEmpty(subscriptionId))
                        subscriptionId = rawData.Id;

                    sbLog.AppendFormat("Processing subscription cancelation {0}", subscriptionId);
                    SubscriptionService subscriptionService = new SubscriptionService();
                    Subscription subscription = subscriptionService.Get(subscriptionId);
                    foreach (var item in subscription.Items)
                    {
                        sbLog.AppendFormat("Processing item {0} in  subscription {1}", item.Id, subscriptionId);
                        ProcessSubscriptionCancelItem(subscriptionId, rawData, item, actions, sbError, sbLog);
                    }
                }
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Error parsing subscription: {0}", ex.Message);
                sbError.AppendLine();
            }

            return true;
        }

        /// <summary>
        /// Takes the event's raw data object as a JToken and passes it to the JToken overload. It
        /// returns true even when the payload is null, reporting that case only through sbError.
        /// </summary>
        public bool ParseRegularProduct(string key, Event sevent, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            JToken jObject = sevent?.Data?.RawObject as JToken;
            if (jObject == null)
            {
                sbError.AppendFormat("Exception parsing payload. Error: Event payload object is null.");
                sbError.AppendLine();
                return true;
            }

            return ParseRegularProduct(key, jObject, actions, sbError, sbLog);
        }

        /// <summary>
        /// Handles a completed checkout session. It sets the Stripe key, deserializes the session
        /// and resolves a customer. Then it records the payment intent id in orderId and adds one
        /// GetActivationKey action per purchased item. It always returns true, and failures appear
        /// only in sbError.
        /// </summary>
        public bool ParseRegularProduct(string key, JToken rawObject, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            try
            {
                Stripe.StripeConfiguration.ApiKey = key;
                CheckoutSession session = JsonConvert.DeserializeObject<CheckoutSession>(rawObject.ToString());
                CustomerService customerService = new CustomerService();
                Customer customer = null;
                // The session's customer id is tried first. When it is null, customer stays null
                // and the email lookup below is tried.
                if(session.customer != null)
                {
                    customer = customerService.Get(session.customer);
                }
                if (session.customer_details != null)
                {
                    sbLog.AppendFormat("Customer email in json customer_details: {0}", session.customer_details.email);
                    sbLog.AppendLine();
                }
                if (customer == null)
                {
                    if (session.customer_details != null && !string.IsNullOrEmpty(session.customer_details.email))
                    {
                        sbLog.AppendFormat("Could not retrieve customer. Searching for customer by email: {0}", session.customer_details.email);
                        sbLog.AppendLine();
                        // Escapes backslashes before quotes so the backslash added for a quote is
                        // not doubled. For example, the value a'b becomes a\'b, giving the search
                        // query email:'a\'b'.
                        string escapedEmail = session.customer_details.email.Replace("\\", "\\\\").Replace("'", "\\'");
                        var searchOptions = new CustomerSearchOptions
                        {
                            Query = string.Format("email:'{0}'", escapedEmail)
                        };
                        var searchResult = customerService.Search(searchOptions);
                        // The first search match is used when several customers share the email.
                        if (searchResult.Count() > 0)
                        {
                            customer = searchResult.First();
                        }
                        if (customer == null)
                        {
                            // If the customer doesn't yet exist, a new record will be created.
                            sbLog.AppendFormat("Could not find customer by email {0}. Creating customer from payload data.", 
                                session.customer_details.email);
                            sbLog.AppendLine();
                            // This Customer exists only in memory and has no Id. Nothing in this
                            // method sends it to Stripe. It only feeds the UpdateUserInformation
                            // action.
                            customer = new Customer();
                            customer.Email = session.customer_details.email;
                            customer.Name = session.customer_details.name;
                            customer.Phone = session.customer_details.phone;
                            customer.Address = new Stripe.Address();
                            customer.Address.Line1 = session.customer_details.address.line1;
                            customer.Address.Line2 = session.customer_details.address.line2;
                            customer.Address.Country = session.customer_details.address.country;
                            customer.Address.City = session.customer_details.address.city;
                            customer.Address.PostalCode = session.customer_details.address.postal_code;
                            customer.Address.State = session.customer_details.address.state;
                        }
                    }
                    else
                    {
                        sbLog.AppendFormat("Customer information not found.");
                        sbLog.AppendLine();
                    }
                }
                // Filling the gaps runs before ParseCustomerInformation, so the action carries
                // session phone and address values wherever the stored customer lacked them.
                if (customer != null)
                {
                    // Fill in missing pieces with checkout session customer_details, in case customer object is not up to date.
                    // Customer object may or may not have address and phone information, depending on if the user checked out previously or not.
                    FillWithLatestCustomerDetails(customer, session);

                    sbLog.AppendFormat("Retrieved customer {0}: Name: {1}, Address: {2}", customer.Id, customer.Name, customer.Address);
                    sbLog.AppendLine();
                    sbLog.AppendFormat("Adding customer action...");
                    sbLog.AppendLine();
                    WebHookAction action = ParseCustomerInformation(customer, sbError, sbLog);
                    actions.Add(action);
                    sbLog.AppendFormat("Added customer action...");
                    sbLog.AppendLine();
                }
                else
                {
                    sbError.AppendFormat("Error retrieving customer {0}.", session.customer);
                    sbError.AppendLine();
                }

                // Set before the items are processed, so the later WriteKey calls update this
                // session's payment intent.
                this.orderId = session.payment_intent;

                // When the session has no display_items, its line items are fetched from the
                // Stripe API instead. The method returns after that loop, so display_items is
                // never also read.
                if (session.display_items == null)
                {
                    try
                    {
                        var sesservice = new Stripe.Checkout.SessionService();
                        var lineItems = sesservice.ListLineItems(session.id);
                        foreach (var lineItem in lineItems)
                        {
                            // Each item has its own try, so one failed item does not stop the
                            // others.
                            try
                            {
                                ProcessItem(session, lineItem, actions, sbError, sbLog);
                            }
                            catch (Exception ex)
                            {
                                sbError.AppendFormat("Exception parsing payload item. Error: {0}", ex.Message);
                                sbError.AppendLine();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sbError.AppendFormat("Exception parsing payload. Error: {0}", ex.Message);
                        sbError.AppendLine();
                    }
                    return true;
                }

                foreach (var item in session.display_items)
                {
                    try
                    {
                        ProcessItem(session, item, actions, sbError, sbLog);
                    }
                    catch (Exception ex)
                    {
                        sbError.AppendFormat("Exception parsing payload item. Error: {0}", ex.Message);
                        sbError.AppendLine();
                    }
                }
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Exception parsing payload. Error: {0}", ex.Message);
                sbError.AppendLine();
            }

            return true;
        }
        /// <summary>
        /// Copies phone and address parts from the checkout session's customer_details into the
        /// customer, but only into fields that are empty; existing values are never overwritten. It
        /// creates an empty Address when the customer has none, and does nothing when the session
        /// has no customer_details.
        /// </summary>
        private void FillWithLatestCustomerDetails(Customer customer, CheckoutSession checkoutSession)
        {
            if (checkoutSession.customer_details == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(customer.Phone))
            {
                customer.Phone = checkoutSession.customer_details.phone;
            }

            if (customer.Address == null)
            {
                customer.Address = new Stripe.Address();
            }

            if (string.IsNullOrEmpty(customer.Address.Line1))
            {
                customer.Address.Line1 = checkoutSession.customer_details.address.line1;
            }

            if (string.IsNullOrEmpty(customer.Address.Line2))
            {
                customer.Address.Line2 = checkoutSession.customer_details.address.line2;
            }

            if (string.IsNullOrEmpty(customer.Address.Country))
            {
                customer.Address.Country = checkoutSession.customer_details.address.country;
            }

            if (string.IsNullOrEmpty(customer.Address.City))
            {
                customer.Address.City = checkoutSession.customer_details.address.city;
            }

            if (string.IsNullOrEmpty(customer.Address.PostalCode))
            {
                customer.Address.PostalCode = checkoutSession.customer_details.address.postal_code;
            }

            if (string.IsNullOrEmpty(customer.Address.State))
            {
                customer.Address.State = checkoutSession.customer_details.address.state;
            }

            if (string.IsNullOrEmpty(customer.Phone))
            {
                customer.Phone = checkoutSession.customer_details.phone;
            }

        }
        /// <summary>
        /// Sorts an event into a kind. customer.subscription.deleted is a cancellation. For an
        /// invoice, billing reason "subscription_create" means a new subscription, and
        /// "subscription_cycle" or "subscription_update" means a renewal. A
        /// checkout.session.completed that carries a subscription id is ignored. For example, an
        /// invoice event with billing reason subscription_cycle returns SubscriptionRenewal.
        /// </summary>
        private OrderType ParseOrderType(JObject eventObject, StringBuilder sbError, StringBuilder sbLog)
        {
            string eventType = eventObject?["type"]?.ToString();
            JToken data = eventObject?["data"]?["object"];
            // Checked first, before data.object is inspected, so a deletion is classified by event
            // type alone.
            if (string.Equals(eventType, "customer.subscription.deleted", StringComparison.OrdinalIgnoreCase))
            {
                return OrderType.SubscriptionCancellation;
            }

            if (data != null)
            {
                string objectType = data?["object"]?.ToString();
                if (string.Equals(objectType, "invoice", StringComparison.OrdinalIgnoreCase))
                {
                    Invoice invoice = JsonConvert.DeserializeObject<Invoice>(data.ToString());
                    if (invoice != null)
                    {
                        if (!string.IsNullOrEmpty(invoice.BillingReason))
                        {
                            sbLog.AppendFormat("Stripe WebhookHandler - ParseOrderType - Billing Reason: {0}", invoice.BillingReason);
                            sbLog.AppendLine();
                            if (invoice.BillingReason == "subscription_create")
                            {
                                return OrderType.NewSubscription;
                            }
                            else if (invoice.BillingReason == "subscription_cycle" || invoice.BillingReason == "subscription_update")
                            {
                                return OrderType.SubscriptionRenewal;
                            }
                        }
                        else if (!string.Equals(eventType, "customer.subscription.deleted", StringComparison.OrdinalIgnoreCase))
                        {
                            sbError.AppendFormat("Stripe WebhookHandler - ParseOrderType - No billing reason specified. Event Type: {0}", eventType);
                            sbLog.AppendLine();
                        }
                    }
                    else
                    {
                        sbError.Append("Stripe WebhookHandler - ParseOrderType - Invoice data is null.");
                        sbLog.AppendLine();
                    }
                }
                else if (string.Equals(eventType, "checkout.session.completed", StringComparison.OrdinalIgnoreCase))
                {
                    // If data.object has a subscription_id, this session is part of subscription activation
                    string subscriptionId = data?["subscription"]?.ToString();
                    // A checkout session that belongs to a subscription is skipped, because its
                    // license comes from the subscription invoice event instead.
                    if (!string.IsNullOrEmpty(subscriptionId))
                    {
                        sbLog.AppendFormat("Stripe WebhookHandler - ParseOrderType - ignore this request, listening to invoice.payment_succeeded instead. Event Type: {0}", eventType);
                        sbLog.AppendLine();
                        return OrderType.IgnoredEvent;
                    }
                }
            }
            else
            {
                sbError.Append("Stripe WebhookHandler - ParseOrderType - Could not parse order type");
                sbLog.AppendLine();
            }

            // Every event not matched above is treated as a regular order, including invoices
            // whose billing reason is empty or any other value.
            return OrderType.RegularOrder;
        }

        /// <summary>
        /// Entry point for a Stripe webhook body. It returns null for ignored events and otherwise
        /// a list of actions, which can be empty. Errors never escape. They go to sbError, and the
        /// finally block copies the log and error text into the out parameters on every exit,
        /// including the early return of null.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            List<WebHookAction> actions = new List<WebHookAction>();
            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            try
            {
                sbLog.Append("Stripe WebhookHandler - Start1");
                sbLog.AppendLine();
                JObject eventObject = JObject.Parse(json);
                JToken data = eventObject?["data"]?["object"];
                string rawObjectType = data?["object"]?.ToString();

                OrderType orderType = ParseOrderType(eventObject, sbError, sbLog);
                if (orderType == OrderType.IgnoredEvent)
                {
                    // Callers must handle null here as distinct from an empty list.
                    return null;
                }

                if (orderType == OrderType.RegularOrder)
                {
                    sbLog.Append("Stripe WebhookHandler - Detected regular order");
                    sbLog.AppendLine();

                    if (data != null)
                    {
                        // Regular orders pass the provider key in, and ParseRegularProduct sets it
                        // as the global Stripe key itself.
                        ParseRegularProduct(ProviderApiKey, data, actions, sbError, sbLog);
                    }
                    else
                    {
                        sbError.Append("Stripe WebhookHandler - Missing data.object for regular order.");
                        sbError.AppendLine();
                    }
                }
                else 
                {
                    string subscriptionID = null;
                    Invoice invoice = null;
                    // Set here because ParseSubscription and its item handlers call Stripe
                    // services without setting the key.
                    Stripe.StripeConfiguration.ApiKey = ProviderApiKey;
                    // Only an invoice object is deserialized. For customer.subscription.deleted
                    // the object is a subscription, so invoice stays null and the id must come
                    // from the JSON.
                    if (data != null && string.Equals(rawObjectType, "invoice", StringComparison.OrdinalIgnoreCase))
                    {
                        invoice = JsonConvert.DeserializeObject<Invoice>(data.ToString());
                    }
                    else
                    {
                        sbLog.AppendFormat("Stripe WebhookHandler - Skipping invoice deserialization for object type: {0}", rawObjectType);
                        sbLog.AppendLine();
                    }
                    // The raw JSON string is passed as well as the typed invoice, so the JSON
                    // paths can find an id even when invoice is null.
                    subscriptionID = getSubscriptionIDFromPayload(json, invoice, sbError);
                    sbLog.Append("Stripe WebhookHandler - Detected subscription order");
                    ParseSubscription(subscriptionID, ProviderApiKey, orderType, invoice, actions, sbError, sbLog);
                }

                sbLog.AppendFormat("Stripe WebhookHandler - Created {0} actions", actions.Count);
            }
            catch (Exception ex)
            {
                sbError.AppendFormat("Stripe WebhookHandler - Exception: {0}", ex.Message);
                sbError.AppendLine();
            }
            finally
            {
                logMessage = sbLog.ToString();
                // Appends to errorMessage, which was cleared at the start, so the result holds
                // only this call's errors.
                errorMessage = errorMessage + sbError.ToString();
            }

            return actions;
        }
        /// <summary>
        /// Returns the stored order number, which SetPropertiesFromHashtable can set. A null or
        /// whitespace-only value counts as absent. It then reads "orderNumber" from the query
        /// string and caches it in orderID for later reads.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(orderID))
                    return orderID;

                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, "orderNumber");

                return orderID;
            }
        }
        /// <summary>
        /// Same pattern as OrderID, using "subscriptionID". It tests with IsNullOrEmpty, so a
        /// whitespace-only stored value is returned as it is.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!string.IsNullOrEmpty(receiptID))
                    return receiptID;
                if (m_context != null)
                    receiptID = RequestQueryString(m_context.Request, "subscriptionID");
                return receiptID;
            }
        }
        /// <summary>
        /// Reads "email" first, then "CustomerEmail", and caches whichever is found. With no
        /// context, the stored value is returned even if empty.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                    return customerEmail;
                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "email");

                    if (String.IsNullOrEmpty(customerEmail))
                        customerEmail = RequestQueryString(m_context.Request, "CustomerEmail");
                }
                return customerEmail;
            }
        }
        /// <summary>
        /// Reads "name", else joins "CustomerFirstName" and "CustomerLastName" with a space. For
        /// example, A and B give "A B", and both missing give a single space. The result is not
        /// stored in customerName, so each read queries the request again.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName))
                    return customerName;
                if (m_context != null)
                {
                    string name = RequestQueryString(m_context.Request, "name");
                    if(string.IsNullOrEmpty(name))
                    {
                        string firstName = RequestQueryString(m_context.Request, "CustomerFirstName");
                        string lastName = RequestQueryString(m_context.Request, "CustomerLastName");
                        name = firstName + " " + lastName;
                    }

                    return name;
                }
                return customerName;
            }
        }
        /// <summary>
        /// With a context, the request value is returned even when it is empty; the stored field is
        /// used only without a context.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;
                if (m_context != null)
                {
                    string company = RequestQueryString(m_context.Request, "CustomerCompany");
                    return company;
                }
                return customerCompany;
            }
        }
        /// <summary>
        /// Reads "AddressStreet1", the same key ParseCustomerInformation writes. Like the address
        /// getters below, it does not cache the request value.
        /// </summary>
        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;
                if (m_context != null)
                {
                    // In case this comes from Stripe:
                    string address1 = RequestQueryString(m_context.Request, "AddressStreet1");

                    return address1;
                }
                return customerAddress1;
            }
        }
        /// <summary>
        /// Same pattern using "AddressStreet2".
        /// </summary>
        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;
                if (m_context != null)
                {
                    // In case this comes from Stripe:
                    string address2 = RequestQueryString(m_context.Request, "AddressStreet2");

                    return address2;
                }
                return customerAddress2;
            }
        }
        /// <summary>
        /// Same pattern using "AddressCity".
        /// </summary>
        public override string CustomerCity
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                    return customerCity;
                if (m_context != null)
                {
                    string city = RequestQueryString(m_context.Request, "AddressCity");

                    return city;
                }
                return customerCity;
            }
        }
        /// <summary>
        /// Same pattern using "AddressRegion", the key ParseCustomerInformation fills from the
        /// Stripe address State.
        /// </summary>
        public override string CustomerState
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                    return customerState;
                if (m_context != null)
                {
                    string state = RequestQueryString(m_context.Request, "AddressRegion");

                    return state;
                }
                return customerState;
            }
        }
        /// <summary>
        /// Same pattern using "AddressPostalCode".
        /// </summary>
        public override string CustomerZip
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                    return customerZip;
                if (m_context != null)
                {
                    string zip = RequestQueryString(m_context.Request, "AddressPostalCode");

                    return zip;
                }
                return customerZip;
            }
        }
        /// <summary>
        /// Same pattern using "AddressCountry".
        /// </summary>
        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;
                if (m_context != null)
                {
                    string country = RequestQueryString(m_context.Request, "AddressCountry");

                    return country;
                }
                return customerCountry;
            }
        }
        /// <summary>
        /// Same pattern using "CustomerPhone".
        /// </summary>
        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;
                if (m_context != null)
                {
                    string phone = RequestQueryString(m_context.Request, "CustomerPhone");

                    return phone;
                }
                return customerPhone;
            }
        }
        /// <summary>
        /// Always an empty string for this provider.
        /// </summary>
        public override string CustomerIP
        {
            get { return ""; }
        }
        /// <summary>
        /// Always an empty string for this provider.
        /// </summary>
        public override string CustomerNotes
        {
            get { return ""; }
        }
        /// <summary>
        /// -1 in the quantity field means no quantity is known, and this getter reports 1 for that
        /// case. For example, a request with no quantity field gives RawQuantity -1, so Quantity
        /// returns 1. Assigning RawQuantity back also caches any value it read.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                    return 1;

                return quantity;
            }
        }
        /// <summary>
        /// Returns the cached quantity unless it is -1. Otherwise it reads "quantity" from the
        /// form, then from the query string, and converts it with Convert.ToInt32. For example, "3"
        /// is cached as 3. A missing or non-numeric value such as "abc" leaves -1, so the next read
        /// tries the request again.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int nQty = quantity;
                    string strQty = string.Empty;
                    try
                    {
                        strQty = RequestForm(m_context.Request, "quantity");
                    }
                    catch { }
                    try
                    {
                        if (string.IsNullOrEmpty(strQty))
                            strQty = RequestQueryString(m_context.Request, "quantity");
                        if (!String.IsNullOrEmpty(strQty))
                            nQty = Convert.ToInt32(strQty);
                    }
                    catch { }

                    // nQty started as the current value (-1), so a failed parse stores -1 again.
                    quantity = nQty;
                    return quantity;
                }
                else
                    return quantity;
            }
        }

        /// <summary>
        /// Looks a tag up in the "tagValues" parameter, taken from the form first and then the
        /// query string. The string is split on '=' and the pieces are read as alternating name and
        /// value, with names compared case-insensitively. For example, "a=1=b=2" splits into
        /// a,1,b,2, so tag "b" yields "2".
        /// </summary>
        private string getTagValueQuery(string stag)
        {
            if (m_context != null)
            {
                string strTagValues = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(strTagValues))
                    strTagValues = RequestQueryString(m_context.Request, "tagValues");
                if (!string.IsNullOrEmpty(strTagValues))
                {
                    char[] aSeparators = { '=' };
                    // RemoveEmptyEntries drops empty pieces, so "a==b" becomes a,b and the pairs
                    // shift. Likewise, an odd count leaves the last piece unread by the i + 1
                    // bound.
                    string[] strValuePairs = strTagValues.Split(aSeparators, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < strValuePairs.Length; i = i + 2)
                    {
                        if (String.Compare(strValuePairs[i], stag, true) == 0)
                            return strValuePairs[i + 1];
                    }
                }
                else
                {
                    // The tag is read as its own query parameter only when tagValues is absent.
                    // When tagValues exists but lacks the tag, the result is an empty string.
                    return RequestQueryString(m_context.Request, stag);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// With a context, it is recomputed on every read from the "is_maintenance_plan" tag, and
        /// an empty or non-numeric value gives 0. Without a context, the stored maintenancePlan is
        /// returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string maintenance = getTagValueQuery("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(maintenance))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(maintenance);
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }

                return maintenancePlan;
            }
        }

        /// <summary>
        /// Writes the base response only for API version 1.0. It then records msg as subscription
        /// metadata, and swallows any error from either step.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            try
            {
                if (HttpApiVersion == "1.0")
                    base.WriteUpgradeLicenseResponse(activationKey, msg, success);

                SubscriptionService subscriptionService = new SubscriptionService();
                var options = new SubscriptionUpdateOptions
                {
                    Metadata = new Dictionary<string, string>
                    {
                        { "Renewal Result: " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + ":", msg },
                    }
                };
                subscriptionService.Update(this.subscriptionId, options);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always writes the base response first, then adds a time-stamped renewal result to the
        /// subscription metadata, using the same key scheme as WriteUpgradeLicenseResponse. Any
        /// failure, including one from the base call, is swallowed.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            try
            {
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);

                SubscriptionService subscriptionService = new SubscriptionService();
                var options = new SubscriptionUpdateOptions
                {
                    Metadata = new Dictionary<string, string>
                    {
                        { "Renewal Result: " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + ":", msg },
                    }
                };
                subscriptionService.Update(this.subscriptionId, options);
            }
            catch
            {
            }
        }

        public override void WriteReleaseLicenseResponse(string msg)
        {
            base.WriteReleaseLicenseResponse(msg);
        }

        /// <summary>
        /// Writes msg to the HTTP response, then stores it on the payment intent under the fixed
        /// key "Renewal Result", so a later call replaces the earlier value.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
            UpdatePaymentIntentMetadata("Renewal Result", msg);
        }

        /// <summary>
        /// Sets one metadata key on the payment intent named by orderId. Stripe keeps metadata keys
        /// not named in the update, which is why WriteKey and this renewal write can coexist. Every
        /// exception is swallowed, so a failed write never reaches the caller.
        /// </summary>
        void UpdatePaymentIntentMetadata(string key, string value)
        {
            try
            {
                PaymentIntentService service = new PaymentIntentService();
                var intent = service.Get(this.orderId);
                var options = new PaymentIntentUpdateOptions
                {
                    Metadata = new Dictionary<string, string>
                    {
                        { key, value },
                    }
                };
                service.Update(this.orderId, options);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Result of ParseOrderType. IgnoredEvent makes WebHookHandler return null, RegularOrder
        /// routes to ParseRegularProduct, and the three subscription kinds route to
        /// ParseSubscription.
        /// </summary>
        private enum OrderType
        {
            IgnoredEvent = 0,
            RegularOrder = 1,
            NewSubscription = 2,
            SubscriptionRenewal = 3,
            SubscriptionCancellation = 4,
        }
    }
}
