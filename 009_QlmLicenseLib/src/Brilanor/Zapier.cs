/*
 * Adapts Zapier order traffic to the license server in two ways. Per-request getters read order
 * and customer values from the query string or form when the matching field is blank.
 * WebHookHandler turns a posted JSON order into a list of WebHookAction entries. OrderID,
 * ReceiptID, CustomerEmail and MaintenancePlan store what they read in the base fields, while the
 * other customer getters read the request on every call. WriteKey adds each key to m_strKeys on
 * its own line until WriteKeyEnd sends them, and WriteKeyStart does nothing. MaintenancePlan gets
 * its flag through GetTagValue, which parses a tagValues string of name=value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.OleDb;

using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

using Brilanor;
using QlmServerHelper;
using QlmLicenseLib;

namespace Brilanor {
    public class Zapier : ECommerceProvider {

        #region Constructor
        public Zapier(QlmContext qlmContext) : base(qlmContext) { }
        public Zapier(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context) { }
        #endregion Constructor

        #region ParseUrl
        /// <summary>
        /// The form's referrer value is copied in only when hashArguments has no referrer entry,
        /// and it is stored under the is_avkey key. A failure, such as a null context or a null
        /// table, is reported through errorMessage instead of being thrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage) {

            try {
                if (!hashArguments.Contains("referrer")) {
                    string s_referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(s_referrer))
                        hashArguments["is_avkey"] = s_referrer;
                }
            }
            catch (Exception ex) {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }
        #endregion ParseUrl

        #region WriteKeyHeader
        override public void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion) {
            //do nothing - not required for Zapier
        }
        #endregion WriteKeyHeader

        #region WriteKey
        override public void WriteKey(string strKey) {
            // Separates keys with CRLF, so "A" and then "B" give "A\r\nB", with each key on its
            // own line.
            if (m_strKeys.Length > 0) {
                m_strKeys = m_strKeys + "\r\n" + strKey;
            }
            else
                m_strKeys = strKey;
        }
        #endregion WriteKey

        #region WriteKeyEnd
        override public string WriteKeyEnd() {
            string strReturnValue = string.Empty;
            // Under API 2.0 an upgrade writes no keys and returns an empty string. Without an HTTP
            // context nothing is written and the empty string is returned.
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
                return string.Empty;

            if (m_context != null) {
                strReturnValue = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return strReturnValue;
        }
        #endregion WriteKeyEnd

        #region WriteEnd
        override public void WriteEnd() {

            // Version 1.0 writes the result only when it has errors. Other versions write it
            // whenever WriteEndResponse is set.
            if (HttpApiVersion == "1.0") {
                if (isResult != null && isResult.HasErrors)
                    WriteTheResponse(isResult.GetResult());
            }
            else {
                if (isResult != null && this.WriteEndResponse)
                    WriteTheResponse(isResult.GetResult());
            }
        }
        #endregion WriteEnd

        override public void WriteMaintenanceRenewalResponse(string activationKey, string msg) {
            WriteTheResponse(msg);
        }

        override public void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success) {
            // Only API 1.0 writes an upgrade reply; for other versions this method writes nothing.
            if (HttpApiVersion == "1.0") {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        override public void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success) {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        #region WebHookHandler
        /// <summary>
        /// Never throws. Any parse or cast failure stops processing and returns the actions
        /// gathered so far, with errorMessage and logMessage left empty. A payload with no
        /// order.completed events gives an empty list.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage) {

            errorMessage = string.Empty;
            logMessage = string.Empty;
            List<WebHookAction> webhooks = new List<WebHookAction>();


            try {
                var deserializedJson = JsonConvert.DeserializeObject<dynamic>(json);

                // Each top-level entry is treated as an array whose first element is the event
                // dictionary. An entry of any other shape throws, which ends the whole loop.
                foreach (KeyValuePair<string, object> pair in deserializedJson) {
                    Console.WriteLine(pair.Key.ToString());

                    //Workaround for Zapier issue.
                    //Zapier inserts an array in the deserialized dictionary
                    //so that we can send the same key multiple times per Zapier docs.
                    //However the way they do it does not leave the original structure intact
                    //and when deserialized by Newtonsoft JSON.net parser, it is in a different 
                    //place than expected. This workaround isolates the expected dictionary 
                    //and uses it going forward rather than the normal [key]-[value] paradigm.
                    Dictionary<string, object> keyvalue = (Dictionary<string, object>)((object[])pair.Value)[0];


                    // The type match ignores case, so "Order.Completed" also counts. Other event
                    // types are skipped.
                    if (string.Compare(keyvalue["type"].ToString(), "order.completed", true) == 0) {

                        Dictionary<string, object> data = (Dictionary<string, object>)keyvalue["data"];

                        //Get the Order ID
                        string orderID = data["reference"].ToString();

                        //Extract the customer and address info
                        Dictionary<string, object> customer = null;
                        Dictionary<string, object> address = null;
                        // Customer and address are optional. A missing key or a wrong type leaves
                        // them null, and the UpdateUserInformation branch then passes that null on
                        // to the helpers.
                        try {
                            customer = (Dictionary<string, object>)data["customer"];
                        }
                        catch {
                            //Do nothing
                        }
                        try {
                            address = (Dictionary<string, object>)data["address"];
                        }
                        catch {
                            //Do nothing
                        }

                        //Loop through the items in the order
                        foreach (Dictionary<string, object> item in (object[])data["items"]) {
                            // Each item in the order's items array is handled on its own, so one
                            // order can yield several actions, one per item whose attributes name
                            // a known webhook_action.
                            string strProductSku = item["product"].ToString();

                            if (item.ContainsKey("attributes")) {

                                Dictionary<string, object> attributes = (Dictionary<string, object>)item["attributes"];
                                // Items without attributes, or without webhook_action, produce no
                                // action.
                                if (attributes != null && attributes.ContainsKey("webhook_action")) {
                                    string webhook_action = attributes["webhook_action"].ToString();

                                    switch (webhook_action) {
                                        // Renewal needs subscription and quantity on the item; if
                                        // either is missing, the throw ends the whole handler. The
                                        // action carries the order reference, the subscription
                                        // reference and the quantity, all as strings.
                                        case "RenewMaintenancePlan": {
                                                string subscriptionReference = string.Empty;
                                                string quantity = "1";
                                                subscriptionReference = item["subscription"].ToString();
                                                quantity = item["quantity"].ToString();

                                                WebHookAction webHook = new WebHookAction();
                                                webHook.name = webhook_action;
                                                NameValueCollection nvc = new NameValueCollection();
                                                nvc.Add("reference", orderID);
                                                nvc.Add("subscriptionReference", subscriptionReference);
                                                nvc.Add("quantity", quantity);
                                                webHook.nvc = nvc;

                                                webhooks.Add(webHook);
                                            }
                                            break;

                                        case "UpdateUserInformation": {
                                                WebHookAction webHook = new WebHookAction();
                                                webHook.name = webhook_action;
                                                NameValueCollection nvc = new NameValueCollection();
                                                AddToNvc(nvc, customer, "email", "email");

                                                // First and last are joined with a space only when
                                                // both are present. Ann and Lee give "Ann Lee", only
                                                // Lee gives "Lee", and neither gives an empty name.
                                                string first = GetDictValue(customer, "first");
                                                string last = GetDictValue(customer, "last");
                                                string name = string.Empty;

                                                if (!string.IsNullOrEmpty(first))
                                                    name = first;
                                                if (!string.IsNullOrEmpty(last)) {
                                                    if (!string.IsNullOrEmpty(name))
                                                        name += " ";
                                                    name += last;
                                                }

                                                nvc.Add("name", name);

                                                // The remaining customer and address fields are
                                                // paired with the names the action carries, for
                                                // example addressLine1 with AddressStreet1 and
                                                // region with AddressRegion.
                                                AddToNvc(nvc, customer, "company", "CustomerCompany");
                                                AddToNvc(nvc, customer, "phone", "CustomerPhone");
                                                AddToNvc(nvc, address, "addressLine1", "AddressStreet1");
                                                AddToNvc(nvc, address, "addressLine2", "AddressStreet2");
                                                AddToNvc(nvc, address, "city", "AddressCity");
                                                AddToNvc(nvc, address, "region", "AddressRegion");
                                                AddToNvc(nvc, address, "postalCode", "AddressPostalCode");
                                                AddToNvc(nvc, address, "country", "AddressCountry");

                                                webHook.nvc = nvc;
                                                webhooks.Add(webHook);
                                            }
                                            break;
                                        // Action names other than the two above are ignored.
                                        default: break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) {
            }
            return webhooks;
        }
        #endregion WebHookHandler


        #region OrderID
        /// <summary>
        /// Reads orderid from the query string and keeps it in orderID, so later calls skip the
        /// request unless the value came back blank.
        /// </summary>
        public override string OrderID {
            get {
                if (!string.IsNullOrWhiteSpace(orderID))
                    return orderID;
                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, "orderid");
                return orderID;
            }
        }
        #endregion OrderID

        /// <summary>
        /// Uses IsNullOrEmpty, unlike the blank checks elsewhere, so a whitespace-only receiptID is
        /// returned as it is. Otherwise subscriptionID is read from the query string and cached.
        /// </summary>
        public override string ReceiptID {
            get {
                if (!string.IsNullOrEmpty(receiptID))
                    return receiptID;
                else {
                    if (m_context != null)
                        receiptID = RequestQueryString(m_context.Request, "subscriptionID");
                    return receiptID;
                }
            }
        }

        #region CustomerEmail
        /// <summary>
        /// Cached in customerEmail like OrderID, but there is no null-to-empty step, so whatever
        /// the query read returns is passed through.
        /// </summary>
        public override string CustomerEmail {
            get {
                if (!string.IsNullOrEmpty(customerEmail))
                    return customerEmail;
                if (m_context != null) {
                    customerEmail = RequestQueryString(m_context.Request, "email");
                }
                return customerEmail;
            }
        }
        #endregion CustomerEmail

        #region CustomerName
        /// <summary>
        /// Reads only the name parameter, with no fname or lname fallback, and does not cache it.
        /// </summary>
        public override string CustomerName {
            get {
                if (!string.IsNullOrWhiteSpace(customerName))
                    return customerName;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "name");

                return customerName;
            }
        }
        #endregion CustomerName

        #region CustomerCompany
        public override string CustomerCompany {
            get {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "company");
                return customerCompany;
            }
        }
        #endregion CustomerCompany

        #region CustomerAddress1
        public override string CustomerAddress1 {
            get {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "address1");

                return customerAddress1;
            }
        }
        #endregion CustomerAddress1

        #region CustomerAddress2
        public override string CustomerAddress2 {
            get {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "address2");

                return customerAddress2;
            }
        }
        #endregion CustomerAddress2

        #region CustomerCity

        public override string CustomerCity {
            get {
                if (!string.IsNullOrWhiteSpace(customerCity))
                    return customerCity;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "city");

                return customerCity;
            }
        }
        #endregion CustomerCity

        #region CustomerState
        /// <summary>
        /// The state comes from the region query parameter, not from state.
        /// </summary>
        public override string CustomerState {
            get {
                if (!string.IsNullOrWhiteSpace(customerState))
                    return customerState;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "region");

                return customerState;
            }
        }
        #endregion CustomerState

        #region CustomerZip
        /// <summary>
        /// The zip code comes from the postalcode query parameter.
        /// </summary>
        public override string CustomerZip {
            get {
                if (!string.IsNullOrWhiteSpace(customerZip))
                    return customerZip;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "postalcode");
                return customerZip;
            }
        }
        #endregion CustomerZip

        #region CustomerCountry
        public override string CustomerCountry {
            get {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "country");
                return customerCountry;
            }
        }
        #endregion CustomerCountry

        public override string CustomerPhone {
            get {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "phone");
                return customerPhone;
            }
        }

        #region CustomerIP
        public override string CustomerIP {
            get {
                return "";
            }
        }

        #endregion CustomerIP


        #region CustomerNotes
        public override string CustomerNotes {
            get {
                return "";
            }
        }
        #endregion CustomerNotes


        #region Quantity
        /// <summary>
        /// The -1 default becomes 1 only in a local variable, so the quantity field keeps the value
        /// RawQuantity left there.
        /// </summary>
        public override int Quantity {
            get {
                int nQuantity = RawQuantity;
                if (nQuantity == -1)
                    nQuantity = 1;
                return nQuantity;
            }
        }
        #endregion Quantity

        #region RawQuantity
        /// <summary>
        /// -1 means the quantity has not been read yet. The form wins over the query string. An
        /// unparsable or out-of-range value keeps -1, so the request is read again next time, while
        /// a value such as "4" is cached.
        /// </summary>
        public override int RawQuantity {
            get {

                if (quantity != -1)
                    return quantity;


                if (m_context != null) {
                    int nReturnValue = quantity;
                    string strQuantity = string.Empty;

                    try {
                        strQuantity = RequestForm(m_context.Request, "quantity");
                    }
                    catch {
                        //do nothing
                    }
                    try {
                        if (string.IsNullOrEmpty(strQuantity))
                            strQuantity = RequestQueryString(m_context.Request, "quantity");

                        if (!string.IsNullOrEmpty(strQuantity))
                            nReturnValue = System.Convert.ToInt32(strQuantity);
                    }
                    catch {
                        //do nothing
                    }
                    quantity = nReturnValue;
                    return quantity;
                }
                return quantity;
            }
        }
        #endregion RawQuantity


        /// <summary>
        /// Looks tagName up in a tagValues string taken from the form, or from the query string if
        /// the form has none. The string is split on '=' only and read as alternating name and
        /// value, compared case-insensitively. "is_maintenance_plan=1" gives "1", and "a=1=b=2"
        /// pairs a with 1 and b with 2. Empty pieces are dropped, so "a==1" still pairs a with 1.
        /// If tagValues exists but lacks the name, an empty string is returned. Only a missing
        /// tagValues falls back to the query parameter named tagName.
        /// </summary>
        private string GetTagValue(string tagName) {
            if (m_context != null) {
                string s_tags = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(s_tags)) {
                    //Try to look the tags up from the request querytring
                    s_tags = RequestQueryString(m_context.Request, "tagValues");
                }

                if (!string.IsNullOrEmpty(s_tags)) {
                    char[] del = new char[] { '=' };
                    string[] sa_tags = s_tags.Split(del, StringSplitOptions.RemoveEmptyEntries);
                    // The i + 1 bound skips a trailing name that has no value, as in "a=1=b".
                    for (int i = 0; i + 1 < sa_tags.Length; i += 2) {
                        if (string.Compare(sa_tags[i], tagName, true) == 0)
                            return sa_tags[i + 1];
                    }
                }
                else {
                    return RequestQueryString(m_context.Request, tagName);
                }
            }
            return string.Empty;
        }


        #region MaintenancePlan
        /// <summary>
        /// With a context, the value is recomputed and stored on each call: an empty or non-numeric
        /// tag gives 0, and "2" gives 2. Without a context the last stored value is returned.
        /// </summary>
        public override int MaintenancePlan {

            get {

                if (m_context != null) {

                    string tagValue = GetTagValue("is_maintenance_plan");

                    try {

                        if (string.IsNullOrEmpty(tagValue))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = System.Convert.ToInt32(tagValue);
                    }
                    catch {
                        maintenancePlan = 0;
                    }
                }
                return maintenancePlan;
            }
        }
        #endregion MaintenancePlan
    }
}
