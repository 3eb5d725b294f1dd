/*
 * Adapts the shared ECommerceProvider flow to one store's order webhooks and request fields.
 * WebHookHandler takes a JSON body and turns each paid or shipped order into a list of
 * WebHookAction objects: one UpdateUserInformation action from the billing address, then one
 * GetActivationKey or RenewSubscription action per line item. The per-product URL arguments come
 * from server properties, which m_spMgr loads at the start of each handler call. The Write*
 * overrides buffer the generated keys and write them to the HTTP response, depending on
 * HttpApiVersion. The Customer*, OrderID, ReceiptID and quantity getters prefer values already set
 * on the base fields and otherwise read the current request.
 */
using System;
using System.Collections;
using System.Collections.Generic;  // JSON support
using System.Collections.Specialized;
using System.Text;
using System.Web;

using Microsoft.AspNetCore.Http;

using QlmCommon;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Brilanor
{
    /// <summary>
    /// Summary description for FenriVex.
    /// Check the scripting engine FAQ to setup a product with FenriVex
    /// with the correct location for your server.
    /// </summary>
    public class FenriVex : ECommerceProvider
    {
        /// <summary>
        /// Reads per-SKU server properties; WebHookHandler initialises it before each run so the
        /// lookups use current settings.
        /// </summary>
        QlmServerPropertyMgr m_spMgr;

        public FenriVex(QlmContext lordenexContext)
            : base(lordenexContext)
        {
            m_spMgr = new QlmServerPropertyMgr(lordenexContext);
        }

        public FenriVex(QlmContext lordenexContext, HttpContext m_context)
            : base(lordenexContext, m_context)
        {
            m_spMgr = new QlmServerPropertyMgr(lordenexContext);
        }


        /// <summary>
        /// Runs no parsing of its own. When the hashtable has no "referrer" entry, it looks for a
        /// non-empty "referrer" form field and stores that value under the "is_avkey" key. Any
        /// exception is reported through errorMessage and is not rethrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            // for some reason FenriVex doesn't pass along referrer in hashArguments, so get from the form
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                        hashArguments["is_avkey"] = referrer;
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }
         
        /// <summary>
        /// Writes nothing, so key output starts with the first WriteKey call.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // FenriVex doesn't using these strings
        }

        /// <summary>
        /// Appends each key to m_strKeys, separated by semicolons; for example, keys "A" then "B"
        /// give "A;B".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (!String.IsNullOrEmpty(m_strKeys))
                m_strKeys += ";" + strKey;
            else
                m_strKeys = strKey;
        }

        /// <summary>
        /// Writes the joined keys to the response only when an HttpContext exists; without one it
        /// writes nothing and returns an empty string.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strReturn = String.Empty;

            if (m_context != null)
            {
                strReturn = m_strKeys;

                WriteTheResponse(m_strKeys);
            }

            return strReturn;
        }


        /// <summary>
        /// With API 1.0 the result is written only when it has errors; with other versions it is
        /// written whenever WriteEndResponse is set.
        /// </summary>
        public override void WriteEnd()
        {
            // Serial terminates with no additional response needed. License updates might need a response, so keeping that code
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors)
                    WriteTheResponse(isResult.GetResult());
            }
            else
            {
                if (isResult != null && WriteEndResponse)
                    WriteTheResponse(isResult.GetResult());
            }
        }

        /// <summary>
        /// Writes the message text on its own; the activation key is not part of the response.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Delegates to the base response only for API 1.0; other versions write nothing here.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Serial terminates with no additional response needed.
            if (HttpApiVersion == "1.0")
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Delegates to the base response only for API 1.0, in the same way as the upgrade
        /// response.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Serial terminates with no additional response needed.
            if (HttpApiVersion == "1.0")
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }


        /// <summary>
        /// Returns the value's string form, or an empty string when the key is missing or the value
        /// is null, so callers can test with IsNullOrEmpty.
        /// </summary>
        string GetStringValue(Dictionary<string, Object> data, string name)
        {
            try
            {
                if (data.ContainsKey(name) && data[name] != null)
                    return data[name].ToString();
            }
            catch
            { };

            return String.Empty;
        }


        /// <summary>
        /// Produces the actions in order: for each order, the customer update comes first, then one
        /// key action per line item. Orders whose status is neither Shipped nor Paid are skipped.
        /// An exception stops all further parsing, but the actions built up to that point are still
        /// returned.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string jsonString, QlmLicense lordenexLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = String.Empty;
            logMessage = String.Empty;

            // there could be multiple requests, such as RenewSubscription and GetActivationKey
            List<WebHookAction> actions = new List<WebHookAction>();
            StringBuilder errMsg = new StringBuilder();
            StringBuilder bldLogMsg = new StringBuilder();
            bldLogMsg.AppendFormat("Starting json processing.");
            bldLogMsg.AppendLine();

            string result;
            // Reloads server properties without forcing a refresh, and logs the result text so
            // failed lookups later in the run can be traced.
            m_spMgr.InitServerProperties(false, out result);
            bldLogMsg.AppendFormat("InitServerProperties result: {0}. ", result);
            bldLogMsg.AppendLine();

            
            try
            {
                // Each top-level property of the JSON object is treated as a collection of orders.
                JObject jo = JsonConvert.DeserializeObject<JObject>(jsonString);
                foreach (var item in jo)
                {
                    Console.WriteLine(item.Key.ToString());
                    // A top-level value that is not an array makes this cast throw, and the outer
                    // catch then ends the whole run. Only the first order in each array is read.
                    JArray orders = (JArray)item.Value;
                    if (orders != null)
                    {
                        // single hub
                        Dictionary<string, Object> order = orders[0].ToObject<Dictionary<string, Object>>();
                        // OrderStatus and OrderNumber must be present, because indexing a missing
                        // key throws and aborts the run.
                        string orderStatus = order["OrderStatus"].ToString();
                        string orderNumber = order["OrderNumber"].ToString();
                        bldLogMsg.AppendFormat("Found order {0}. Order Status: {1}", orderNumber, orderStatus);
                        bldLogMsg.AppendLine();

                        // Matching is case-insensitive, so "paid" and "SHIPPED" are both accepted;
                        // any other status skips the whole order.
                        if (String.Compare(orderStatus, "Shipped", true) != 0 && String.Compare(orderStatus, "Paid", true) != 0)
                        {
                            bldLogMsg.AppendFormat(@"Skipping request, order status: {0}", orderStatus);          // shipped = fully paid, paid = partially paid. FenriVex prices include tax, which the user cannot modify.
                            bldLogMsg.AppendLine();
                            continue;
                        }

                        // Customer
                        WebHookAction updateUserInfo = WebHookParseCustomer(order, errMsg, bldLogMsg);
                        // WebHookParseCustomer always returns an action object, so a customer
                        // update is queued ahead of the order's items.
                        if (updateUserInfo != null)
                            actions.Add(updateUserInfo);

                        // items
                        JArray items = (JArray)order["OrderDetails"];
                        // OrderDetails must be an array of line items; each item becomes exactly
                        // one action.
                        foreach (var it in items)
                        {
                            Dictionary<string, Object> lineItem = it.ToObject<Dictionary<string, Object>>();

                            string product = GetStringValue(lineItem, "Product");
                            string item_name = GetStringValue(lineItem, "Name");
                            string quantity = GetStringValue(lineItem, "Quantity");
                            // Parses with the invariant culture and truncates toward zero; for
                            // example, "2.00" gives 2 and "2.7" gives 2. A missing quantity
                            // defaults to "1".
                            if (!String.IsNullOrEmpty(quantity))
                                quantity = ((int)Convert.ToDouble(lineItem["Quantity"], System.Globalization.CultureInfo.InvariantCulture)).ToString();    // assumes number coming as a string is ##.00, so convert to double and round down assuming they won't sell a fraction of a license, just in case some catch is supported in the default currency. This doesn't catch Yen which can use decimal places
                            else
                                quantity = "1";
                            string item_sku = GetStringValue(lineItem, "Sku");
                            if (!String.IsNullOrEmpty(item_sku))
                            {
                                bldLogMsg.AppendFormat("Found sku {0}.", item_sku);
                                bldLogMsg.AppendLine();
                            }
                            else
                            {
                                // When the item has no Sku, its Name is used instead, so the
                                // server property lookup is keyed by the product name.
                                item_sku = item_name;
                                bldLogMsg.AppendFormat("Set sku to {0}.", item_sku);
                                bldLogMsg.AppendLine();
                            }


                            string subscriptionID = GetStringValue(lineItem, "SubscriptionID");               
                            bldLogMsg.AppendFormat("Found SubscriptionID {0}.", subscriptionID);
                            bldLogMsg.AppendLine();
                            
                               
                            string subscriptionType = GetStringValue(lineItem, "SubscriptionType");          // FenriVex doesn't return this value for non-subscription items
                            if (!String.IsNullOrEmpty(subscriptionType))
                            {
                                // The value is lowercased so the comparison below matches
                                // "Renewal" as well as "renewal".
                                subscriptionType = subscriptionType.ToLower();
                                bldLogMsg.AppendFormat("Found subscriptionType {0}.", subscriptionType);
                                bldLogMsg.AppendLine();
                            }

                            // A renewal needs both a non-empty SubscriptionID and the type
                            // "renewal". For example, ID "S1" with type "Renewal" renews, while ID
                            // "S1" with no type issues a new key.
                            if (String.IsNullOrEmpty(subscriptionID) || String.Compare(subscriptionType, "renewal") != 0)            // sometimes the API doesn't validate subscriptionType= renewal
                            {
                                // GetActivationKey new license
                                bldLogMsg.AppendFormat("Adding GetActivationKey action. ");
                                bldLogMsg.AppendLine();

                                NameValueCollection collection = new NameValueCollection();
                                WebHookAction gakAction = new WebHookAction();
                                gakAction.name = "GetActivationKey";
                                // URL arguments come from the "custom" server property for this
                                // SKU, or an empty string if none is set.
                                gakAction.urlArgs = m_spMgr.GetServerProperty(m_context, "custom", item_sku, String.Empty);
                                bldLogMsg.AppendFormat("Set URL Args to {0}.", gakAction.urlArgs);
                                bldLogMsg.AppendLine();

                                collection.Add("orderNumber", orderNumber);
                                collection.Add("quantity", quantity);

                                gakAction.nvc = collection;

                                // is_sendmail might be set to false to disable the LORDENEX email with keys
                                bool isSendMail = true;
                                if (m_context != null)
                                {
                                    // The query-string flag can only turn email off: a missing or
                                    // unparsable value keeps the default of true.
                                    string isSendmail = RequestQueryString(m_context.Request, "is_sendmail");
                                    bool isValue;
                                    if (!string.IsNullOrEmpty(isSendmail) && Boolean.TryParse(isSendmail, out isValue))
                                        isSendMail = isValue;
                                }

                                gakAction.sendMail = isSendMail;
                                actions.Add(gakAction);
                            }
                            else
                            {
                                // renewal item, call RenewSubscription
                                bldLogMsg.AppendFormat("Adding UpdateLicense action. ");
                                bldLogMsg.AppendLine();

                                NameValueCollection nvcRenew = new NameValueCollection();
                                WebHookAction upAction = new WebHookAction();
                                upAction.name = "RenewSubscription";
                                // Renewal actions use the same SKU-based URL arguments as new
                                // keys, but they also carry the subscription ID and never send
                                // email.
                                upAction.urlArgs = m_spMgr.GetServerProperty(m_context, "custom", item_sku, String.Empty);
                                bldLogMsg.AppendFormat("Set URL Args to {0}.", upAction.urlArgs);
                                bldLogMsg.AppendLine();

                                nvcRenew.Add("orderNumber", orderNumber);
                                nvcRenew.Add("quantity", quantity);
                                nvcRenew.Add("subscriptionID", subscriptionID);

                                upAction.nvc = nvcRenew;
                                upAction.sendMail = false;
                                actions.Add(upAction);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is recorded; the actions collected before the failure are kept.
                errMsg.AppendFormat("Exception in FenriVex WebHookHandler: {0}", ex.Message);
            }
            finally
            {
                // Runs on both the success and the exception path, so the caller always receives
                // the log and error text.
                logMessage = bldLogMsg.ToString();
                errorMessage = errMsg.ToString();
            }


            return actions;   // always return a valid (possibly empty) list of WebHookActions
        }


        /// <summary>
        /// When Address3 is set, it is stored as Address2 and the source Address2 moves to
        /// Address1. For example, Address3 "Main St" with Address2 "Northfield" gives Address2
        /// "Main St" and Address1 "Northfield". When Address2 is empty, Address1 is copied instead.
        /// Without Address3, Address1 and Address2 are copied unchanged.
        /// </summary>
        void WebHookParseAddress(Dictionary<string, Object> billingAddress, NameValueCollection addr)
        {
            // streetName is Address3 is FenriVex, but could be Address2, so have to check other fields.
            string streetName = GetValue(billingAddress, "Address3");  // streetName
            if (String.IsNullOrEmpty(streetName))
            {
                AddToNvc(addr, billingAddress, "Address1");
                AddToNvc(addr, billingAddress, "Address2");
            }
            else
            {
                addr.Add("Address2", streetName);
                string villageName = GetValue(billingAddress, "Address2");
                if (!String.IsNullOrEmpty(villageName))
                {
                    addr.Add("Address1", villageName);
                }
                else
                    AddToNvc(addr, billingAddress, "Address1");
            }
        }


        /// <summary>
        /// Builds the UpdateUserInformation action from BillingAddress. If the address is null, or
        /// reading it throws (for example when the key is missing), nvc and sendMail are left unset
        /// and only a log entry is written.
        /// </summary>
        WebHookAction WebHookParseCustomer(Dictionary<string, Object> order, StringBuilder errMsg, StringBuilder bldLogMsg)
        {
            NameValueCollection collection = new NameValueCollection();
            WebHookAction userAction = new WebHookAction();
            userAction.name = "UpdateUserInformation";

            try
            {
                // Customer
                object billingAddress = order["BillingAddress"];
                if (billingAddress != null)
                {
                    // The billing address must be a JSON object; any other type makes this cast
                    // throw, which the catch below logs.
                    Dictionary<string, Object> addr = ((JObject)billingAddress).ToObject<Dictionary<string, Object>>();
                    string fullName = GetValue(addr, "FullName");
                    // Falls back to first and last name, adding a space only when both exist. For
                    // example, "Ann" and "Lee" give "Ann Lee", and "Lee" alone gives "Lee".
                    if (String.IsNullOrEmpty(fullName))
                    {
                        string firstName = GetValue(addr, "FirstName");
                        string lastName = GetValue(addr, "LastName");
                        if (!String.IsNullOrEmpty(firstName))
                            fullName = firstName;
                        if (!String.IsNullOrEmpty(lastName))
                        {
                            if (!String.IsNullOrEmpty(fullName))
                                fullName += " ";
                            fullName += lastName;
                        }
                    }
                    string emailAddress = AddToNvc(collection, addr, "Email");
                    // Stores the email on the base field, so a later CustomerEmail read returns it
                    // without going to the request.
                    customerEmail = emailAddress;
                    // The name is added even when empty, unlike the other fields, which AddToNvc
                    // skips when blank.
                    collection.Add("name", fullName);
                    AddToNvc(collection, addr, "Company");
                    AddToNvc(collection, addr, "PhoneNumber");
                    AddToNvc(collection, addr, "City");
                    AddToNvc(collection, addr, "RegionName");
                    AddToNvc(collection, addr, "PostalCode");
                    AddToNvc(collection, addr, "CountryName");

                    WebHookParseAddress(addr, collection);

                    userAction.nvc = collection;
                    userAction.sendMail = false;
                }
            }
            catch (Exception ex)
            {
                bldLogMsg.Append($"Excetion in ParseCustomer: {ex.Message}");
            }
            return userAction;
        }


        /// <summary>
        /// Unlike GetStringValue, a missing key is handled by the catch for the lookup exception;
        /// both return an empty string in that case.
        /// </summary>
        string GetValue(Dictionary<string, Object> data, string name)
        {
            try
            {
                if (data[name] != null)
                    return data[name].ToString();
            }
            catch
            { };

            return String.Empty;
        }

        /// <summary>
        /// Adds the tag only when it has a value, but returns the value either way, so callers can
        /// use it even when nothing was added.
        /// </summary>
        string AddToNvc(NameValueCollection nvc, Dictionary<string, Object> billingAddress, string tag)
        {
            string value = GetValue(billingAddress, tag);
            if (!String.IsNullOrEmpty(value))
                nvc.Add(tag, value);
            return value;
        }

        /// <summary>
        /// Caches the "orderNumber" query value on the first call where the field is blank.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(orderID))
                    return orderID;

                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, "orderNumber");

                return orderID;
            }
        }


        /// <summary>
        /// Tries "is_subscriptionid", then "subscription_id", then "subscriptionID", keeping the
        /// first non-empty value and caching it.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrEmpty(receiptID))
                    return receiptID;

                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "is_subscriptionid");
                    if (String.IsNullOrEmpty(receiptID))
                        receiptID = RequestQueryString(m_context.Request, "subscription_id");     // not doc'ed, but is_subscriptionid
                    if (String.IsNullOrEmpty(receiptID))
                        receiptID = RequestQueryString(m_context.Request, "subscriptionID");        // true value, same case as my base code for renewals
                }

                return receiptID;
            }
        } 

        /// <summary>
        /// Caches the "Email" query value when no email is set yet, for example by
        /// WebHookParseCustomer.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                    return customerEmail;

                if (m_context != null)
                    customerEmail = RequestQueryString(m_context.Request, "Email");

                return customerEmail;
            }
        } 

        /// <summary>
        /// The request value is not cached. When the "name" query value is empty, first and last
        /// names are joined with a space, so two missing parts give a single space.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                    return customerName;

                if (m_context != null)
                {
                    string name = RequestQueryString(m_context.Request, "name");
                    if (String.IsNullOrEmpty(name))
                    {
                        string fn = RequestQueryString(m_context.Request, "FirstName");
                        string ln = RequestQueryString(m_context.Request, "LastName");
                        name = fn + " " + ln;
                    }
                    return name;
                }
                else
                    return customerName;
            }
        } 

        /// <summary>
        /// The remaining address getters follow one pattern: a non-blank field wins, otherwise the
        /// matching query value is returned without being cached.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "Company");
                else
                    return customerCompany;
            }
        } 

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "Address1");
                else
                    return customerAddress1;
            }
        } 

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "Address2");
                else
                    return customerAddress2;
            }
        } 

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCity))
                    return customerCity;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "City");
                else
                    return customerCity;
            }
        } 

        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerState))
                    return customerState;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "RegionName");
                else
                    return customerState;
            }
        } 

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerZip))
                    return customerZip;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "PostalCode");
                else
                    return customerZip;
            }
        } 

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "CountryName");
                else
                    return customerCountry;
            }
        } 

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "PhoneNumber");
                else
                    return customerPhone;
            }
        } 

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
        /// Stores whatever RawQuantity finds, but reports 1 for the -1 sentinel without storing it,
        /// so a later call reads the request again.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                    return 1; // default

                return quantity;
            }
        }

        /// <summary>
        /// -1 marks a quantity not yet read. The form value is tried first, then the query string;
        /// a value that is missing or not an integer leaves -1 in place.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int qty = quantity;
                    string strQty = String.Empty;

                    try
                    {
                        // A failure while reading the form leaves strQty empty, so the query
                        // string is still tried.
                        strQty = RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {};

                    try
                    {
                        if (String.IsNullOrEmpty(strQty))
                            strQty = RequestQueryString(m_context.Request, "quantity");

                        if (!String.IsNullOrEmpty(strQty))
                            qty = Convert.ToInt32(strQty);
                    }
                    catch
                    {};

                    quantity = qty;
                    return quantity;
                }
                else
                    return quantity;
            }
        }


        /// <summary>
        /// Reads "tagValues" from the form, then from the query string, and splits it on '=' into
        /// name/value pairs. For example, "is_maintenance_plan=3" gives "3". Without tagValues, the
        /// tag is read directly from the query string; with tagValues but no matching name, the
        /// result is empty.
        /// </summary>
        string GetTagValue(string tag)
        {
            if (m_context != null)
            {
                string sDataExtFields = RequestForm(m_context.Request, "tagValues");
                if (String.IsNullOrEmpty(sDataExtFields))
                    sDataExtFields = RequestQueryString(m_context.Request, "tagValues");

                if (!String.IsNullOrEmpty(sDataExtFields))
                {
                    char[] delimiterChars = { '=' };
                    string[] tokens = sDataExtFields.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    // Steps in pairs and stops before an unpaired trailing token, so an odd token
                    // count never reads past the array.
                    for (int i = 0; i + 1 < tokens.Length; i+=2)
                    {
                        if(String.Compare(tokens[i], tag, StringComparison.OrdinalIgnoreCase) == 0)
                            return tokens[i + 1];
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, tag);
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// With a context, the plan is recomputed on every read and stored in the field; a missing
        /// or non-numeric value gives 0. Without a context, the stored field is returned.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string sis_maintenance_plan = GetTagValue("is_maintenance_plan");
                    try
                    {
                        if(String.IsNullOrEmpty(sis_maintenance_plan))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(sis_maintenance_plan);
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    };
                }

                return maintenancePlan;
            }
        }


    }
}
