/*
 * Adapts an order source that reports through HTTP requests and JSON webhooks to the
 * ECommerceProvider pipeline of the license server. Order and customer details come from values
 * already cached in base-class fields, or else from the request query string or form when an HTTP
 * context exists. WebHookHandler turns each notification into a list of WebHookAction items: a
 * "SEE_PlaceOrders" action built by generateWorkOrder, then one "SEE_LastChange" action per
 * entity. Generated keys are gathered by WriteKey and sent by WriteKeyEnd, so keys must be written
 * before WriteKeyEnd is called. Upgrade and renewal responses are written only when HttpApiVersion
 * is "bulk".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using QlmLicenseLib;
using QlmWebService.Model.SOAP;
using QlmServerHelper;

using QlmMail;
using QlmWebServiceProvider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using QlmServerUtils;
using Microsoft.AspNetCore.Http;
using QlmCommon;
using QlmSettings;

namespace Brilanor
{
    public class FenriVex : ECommerceProvider
    {
        /// <summary>
        /// Built from the same context by both constructors; WebHookHandler uses it to load server
        /// properties and to read "oAuthSettings" values as the URL arguments of each action.
        /// </summary>
        private QlmServerPropertyMgr propertyMgr;
		public FenriVex(QlmContext qlmContext) : base(qlmContext) { this.propertyMgr = new QlmServerPropertyMgr(qlmContext); }
		public FenriVex(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context) { this.propertyMgr = new QlmServerPropertyMgr(qlmContext); }

        /// <summary>
        /// Copies the "referrer" form field into hashArguments under "is_avkey". This happens only
        /// when the caller has not already set a "referrer" entry and the form value is non-empty.
        /// A failing form read is reported through errorMessage instead of being thrown, and the
        /// table is left unchanged.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    String referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex) { errorMessage = "Error extracting referrer. " + ex.Message; }
        }

        /// <summary>
        /// Does nothing here; keys are collected only by WriteKey and sent by WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Keys are separated by a blank line, so writing "A" then "B" leaves m_strKeys as
        /// "A\r\n\r\nB".
        /// </summary>
        public override void WriteKey(String strKey)
        {
            //Append in case there is more than one license key
            if (!string.IsNullOrEmpty(m_strKeys))
                m_strKeys = String.Concat(m_strKeys, "\r\n\r\n", strKey);
            else
                m_strKeys = strKey;
        }

        /// <summary>
        /// Without an HTTP context nothing is sent and an empty string is returned, while m_strKeys
        /// keeps its collected keys.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string returnResult = string.Empty;
            if (null != m_context) //only send a reply back if this request is running with an HTTP context
            {
                returnResult = m_strKeys;
                WriteTheResponse(m_strKeys);
            }

            return returnResult;
        }

        public override void WriteEnd()
        {
            // The comparison ignores case, so "Bulk" also selects bulk mode. In bulk mode the
            // result is written only when it has errors; otherwise it is written when
            // WriteEndResponse is set.
            if (String.Compare(HttpApiVersion, "bulk", true) == 0)
            {
                if (null != isResult)
                    if (isResult.HasErrors)
                        //Since one response for the entire group
                        WriteTheResponse(isResult.GetResult());
            }
            else if (null != isResult && WriteEndResponse)
                WriteTheResponse(isResult.GetResult());
        }

        /// <summary>
        /// Writes msg whatever HttpApiVersion is; activationKey is not used.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Outside bulk mode nothing is written, so this call produces no response.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (String.Compare(HttpApiVersion, "bulk", true) == 0)
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Works the same way as the upgrade response: only bulk mode passes the call to the base
        /// class.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (String.Compare(HttpApiVersion, "bulk", true) == 0)
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Returns an empty string when the key is missing, the value is null, or ToString throws,
        /// so callers can treat every absent field the same way.
        /// </summary>
        private string getPayloadItemValue(Dictionary<string, object> item, string property)
        {
            try
            {
                if (item.ContainsKey(property) && item[property] != null)
                    return item[property].ToString();
            }
            catch { }
            return String.Empty;
        }

        /// <summary>
        /// Expects a JSON object whose property values are arrays. Only the first element of each
        /// array is read; it needs "name" and "realmId", and for matching names an "entities"
        /// array. An exception stops the remaining properties, goes into errorMessage, and still
        /// returns the actions gathered so far. Both out strings are set in the finally block, so
        /// they are filled on every path.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string jsonString, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append("Processing webhook notification.");
            sbLog.AppendLine();

            List<WebHookAction> wai = new List<WebHookAction>();

            string merchantid;

            // Loads the server properties and yields the merchant id, which is only logged.
            propertyMgr.InitServerProperties(false, out merchantid);
            sbLog.AppendFormat("Merchant: {0}", merchantid);
            sbLog.AppendLine();

            string mkey, fkey;

            try
            {
                JObject jo = JsonConvert.DeserializeObject<JObject>(jsonString);

                foreach (KeyValuePair<string, JToken> item in jo)
                {
                    prepLogItem(item.Key.ToString());
                    // A property value that is not a JSON array makes this cast throw, and
                    // processing ends in the catch below.
                    JArray ja = (JArray)item.Value;
                    if (ja != null)
                    {
                        // An empty array throws here. A missing or null "name" or "realmId" throws
                        // at the next two lookups.
                        Dictionary<string, object> ejo = ja[0].ToObject<Dictionary<string, object>>();
                        mkey = ejo["name"].ToString();

                        fkey = ejo["realmId"].ToString();

                        sbLog.AppendFormat("Key: {0}, {1}", fkey, mkey);
                        sbLog.AppendLine();
                        // The match ignores case, so "subscription" and "offerrule" also qualify;
                        // any other name is only logged.
                        if (String.Compare(mkey, "Subscription", true) == 0 || String.Compare(mkey, "OfferRule", true) == 0)
                        {
                            // The place-order action is added before the entity actions, so within
                            // each array it comes first in the returned list.
                            WebHookAction bla = generateWorkOrder(ejo, sbError, sbLog);
                            if (null != bla)
                                wai.Add(bla);

                            // A missing "entities" key, or a value that is not an array, throws
                            // and stops the handler.
                            var ero = (JArray)ejo["entities"];
                            foreach (var oRule in ero)
                            {
                                Dictionary<string, object> rejo = oRule.ToObject<Dictionary<string, object>>();
                                getPayloadItemValue(rejo, "realmId");
                                string oreo = getPayloadItemValue(rejo, "name");
                                string obid = getPayloadItemValue(rejo, "id");
                                // The id is parsed as a long and written back as an int string, so
                                // "42" stays "42". A missing id becomes "0", and a non-numeric id
                                // throws FormatException and ends processing.
                                if (!String.IsNullOrEmpty(obid))
                                {
                                    int idValue = (int)long.Parse(obid);
                                    obid = idValue.ToString();
                                }
                                else
                                {
                                    obid = "0";
                                }
                                // When "operation" is absent, the entity name stands in. The
                                // chosen value is both the log label and the key looked up in
                                // "oAuthSettings".
                                string ologi = getPayloadItemValue(rejo, "operation");
                                if (!String.IsNullOrEmpty(ologi))
                                {
                                    sbLog.AppendFormat("Operation: {0}", ologi);
                                    sbLog.AppendLine();
                                }
                                else
                                {
                                    ologi = oreo;
                                    sbLog.AppendFormat("Name: {0}", ologi);
                                    sbLog.AppendLine();
                                }
                                string ostat = getPayloadItemValue(rejo, "status");
                                sbLog.AppendFormat("Status: {0}", ostat);
                                sbLog.AppendLine();
                                string oedat = getPayloadItemValue(rejo, "lastUpdated");
                                if (!String.IsNullOrEmpty(oedat))
                                {
                                    // The value is normalized by QlmHTTP.QlmDateParser before it
                                    // is stored as the action timestamp.
                                    oedat = QlmCommon.QlmHTTP.QlmDateParser(oedat);
                                    sbLog.AppendFormat("LastUpdated: {0}", oedat);
                                    sbLog.AppendLine();
                                }

                                // Ordinal, case-sensitive comparison: only an exact "INSERT" with
                                // a non-empty status takes this branch, and "insert" goes to the
                                // else branch. The status itself is logged but not added to the
                                // action.
                                if (!String.IsNullOrEmpty(ostat) && String.Compare(ologi, "INSERT") == 0)
                                {
                                    sbLog.Append("Queueing status change.");
                                    sbLog.AppendLine();
                                    NameValueCollection oDEE = new NameValueCollection();
                                    WebHookAction oSEE = new WebHookAction();
                                    oSEE.name = "SEE_LastChange";
                                    // Reads the "oAuthSettings" property named by the operation,
                                    // defaulting to an empty string.
                                    oSEE.urlArgs = propertyMgr.GetServerProperty(m_context, "oAuthSettings", ologi, "");
                                    sbLog.AppendFormat("Args: {0}", oSEE.urlArgs);
                                    sbLog.AppendLine();
                                    oDEE["qbo_id"] = fkey;
                                    oDEE["type"] = obid;
                                    oDEE["timestamp"] = oedat;
                                    oSEE.nvc = oDEE;
                                    // Status-change actions never request mail.
                                    oSEE.sendMail = false;
                                    wai.Add(oSEE);
                                }
                                else
                                {
                                    // Unlike the insert branch, this action carries no timestamp,
                                    // and its mail flag can be turned off by the request.
                                    sbLog.Append("Queueing change.");
                                    sbLog.AppendLine();
                                    NameValueCollection oDEE10 = new NameValueCollection();
                                    WebHookAction oSEE = new WebHookAction();
                                    oSEE.name = "SEE_LastChange";
                                    oSEE.urlArgs = propertyMgr.GetServerProperty(m_context, "oAuthSettings", ologi, "");
                                    sbLog.AppendFormat("Args: {0}", oSEE.urlArgs);
                                    sbLog.AppendLine();
                                    oDEE10["qbo_id"] = fkey;
                                    oDEE10["type"] = obid;
                                    oSEE.nvc = oDEE10;
                                    bool sendMail = true;

                                    if (null != m_context)
                                    {
                                        // Mail defaults to on and is overridden only by a parsable
                                        // "active_email" value: "false" turns it off, while "no"
                                        // fails TryParse and leaves it on.
                                        string autoEmail = RequestQueryString(m_context.Request, "active_email");
                                        if ((!String.IsNullOrEmpty(autoEmail)) && bool.TryParse(autoEmail, out bool emailBool))
                                            sendMail = emailBool;
                                    }

                                    oSEE.sendMail = sendMail;
                                    wai.Add(oSEE);
                                }
                            }
                        }
                        else
                        {
                            sbLog.AppendFormat("Ignored: {0}", mkey);
                            sbLog.AppendLine();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Goes to sbError, unlike generateWorkOrder failures, which go only to the log.
                sbError.Append($"WebHookHandler: found errors {ExceptionFormatter.GetExceptionText(ex)}");
            }
            finally
            {
                logMessage = sbLog.ToString();
                errorMessage = sbError.ToString();
            }
            return wai;
        }

        /// <summary>
        /// When "Name" is present it becomes org_name, and company_name comes from the "org_name"
        /// key or else the "company_name" key. For example {"Name":"Acme"} gives org_name=Acme and
        /// sets company_name only if a "company_name" key exists. Without "Name", both keys are
        /// copied as they are.
        /// </summary>
        private void addCommonAddresses(Dictionary<string, object> billingAddress, NameValueCollection nvc)
        {
            var addS = getDictionaryKeyValue(billingAddress, "Name");
            if (!String.IsNullOrEmpty(addS))
            {
                nvc["org_name"] = addS;
                addS = getDictionaryKeyValue(billingAddress, "org_name");
                if (!String.IsNullOrEmpty(addS))
                    nvc["company_name"] = addS;
                else
                    AddToNvc(nvc, billingAddress, "company_name");
            }
            else
            {
                AddToNvc(nvc, billingAddress, "company_name");
                AddToNvc(nvc, billingAddress, "org_name");
            }
        }

        /// <summary>
        /// Builds the "SEE_PlaceOrders" action from the "customer" object with mail off. A missing
        /// "customer" key, or a value that is not a JSON object, throws. That error is logged to
        /// sbLog, and the action is returned without the fields set here.
        /// </summary>
        private WebHookAction generateWorkOrder(Dictionary<string, object> qb_orders, StringBuilder sbError, StringBuilder sbLog)
        {

            var nvc = new NameValueCollection();
            WebHookAction wai = new WebHookAction();
            wai.name = "SEE_PlaceOrders";

            try
            {
                var vvm = qb_orders["customer"];

                if (null != vvm)
                {
                    Dictionary<string, object> ova = ((JObject)vvm).ToObject<Dictionary<string, object>>();

                    // With no primary address, the Email field falls back to the given and family
                    // names. "Ann" and "Lee" give "Ann Lee", and only "Lee" gives "Lee".
                    var emailA = getDictionaryKeyValue(ova, "PrimaryEmailAddr");
                    if (String.IsNullOrEmpty(emailA))
                    {
                        var fn = getDictionaryKeyValue(ova, "GivenName");
                        var ln = getDictionaryKeyValue(ova, "FamilyName");
                        if (!String.IsNullOrEmpty(fn))
                            emailA = fn;
                        if (!String.IsNullOrEmpty(ln))
                        {
                            if (!String.IsNullOrEmpty(emailA))
                                emailA = String.Concat(emailA, " ");
                            emailA = String.Concat(emailA, ln);
                        }
                    }
                    // Also caches the "email" value in customerEmail, so the CustomerEmail
                    // property returns it ahead of the request. A missing value caches an empty
                    // string, which the property treats as unset.
                    var emailReply = AddToNvc(nvc, ova, "email");
                    customerEmail = emailReply;
                    // A default NameValueCollection compares keys case-insensitively, so this
                    // replaces any value stored under "email" just above. The "email" value then
                    // survives only in customerEmail.
                    nvc["Email"] = emailA;
                    AddToNvc(nvc, ova, "CompanyName");
                    AddToNvc(nvc, ova, "Mobile");

                    AddToNvc(nvc, ova, "GivenName");
                    AddToNvc(nvc, ova, "FamilyName");
                    AddToNvc(nvc, ova, "id");
                    AddToNvc(nvc, ova, "DisplayName");

                    addCommonAddresses(ova, nvc);
                    wai.nvc = nvc;
                    wai.sendMail = false;
                }
            }
            catch (Exception errx)
            {
                sbLog.Append($"generateWorkOrder: found errors {ExceptionFormatter.GetExceptionText(errx)}");
            }

            return wai;
        }

        /// <summary>
        /// Indexes directly, so a missing key throws KeyNotFoundException, which the empty catch
        /// turns into an empty string, the same as a null value.
        /// </summary>
        private string getDictionaryKeyValue(Dictionary<string, object> dict, string property)
        {
            try
            {
                if (dict[property] != null)
                    return dict[property].ToString();
            }
            catch { }
            return String.Empty;
        }

        /// <summary>
        /// Writes only non-empty values, so an existing entry is never overwritten by a blank.
        /// Returns the looked-up value even when it is empty.
        /// </summary>
        private string AddToNvc(NameValueCollection nvc, Dictionary<string, object> billingAddress, string tag)
        {
            var addS = getDictionaryKeyValue(billingAddress, tag);
            if (!String.IsNullOrEmpty(addS))
                nvc[tag] = addS;
            return addS;
        }

        /// <summary>
        /// A non-empty id is cached after the first lookup. An empty result is looked up again on
        /// the next read.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!String.IsNullOrEmpty(orderID))
                    return orderID;

                if (null != m_context)
                    orderID = RequestQueryString(m_context.Request, "orderID");

                return orderID;
            }
        }

        /// <summary>
        /// Tries "custom", then "CustomReceiptNumber", then "receiptID"; the first non-empty value
        /// wins and is cached.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrEmpty(receiptID))
                    return receiptID;

                if (null != m_context)
                {
                    receiptID = RequestQueryString(m_context.Request, "custom");
                    if (String.IsNullOrEmpty(receiptID))
                        receiptID = RequestQueryString(m_context.Request, "CustomReceiptNumber");
                    if (String.IsNullOrEmpty(receiptID))
                        receiptID = RequestQueryString(m_context.Request, "receiptID");
                }

                return receiptID;
            }
        }

        /// <summary>
        /// customerEmail may already have been set by generateWorkOrder during webhook handling, in
        /// which case the request is not consulted.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                    return customerEmail;

                if (null != m_context)
                    customerEmail = RequestQueryString(m_context.Request, "email");
                return customerEmail;
            }
        }

        /// <summary>
        /// Uses first_name when present. Otherwise it joins last_name and name with a space, so two
        /// empty values give " ". The result read from the request is not cached.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrEmpty(customerName))
                    return customerName;

                if (null != m_context)
                {
                    var firstName = RequestQueryString(m_context.Request, "first_name");
                    if (String.IsNullOrEmpty(firstName))
                    {
                        var lastName = RequestQueryString(m_context.Request, "last_name");
                        var fullName = RequestQueryString(m_context.Request, "name");
                        firstName = String.Concat(lastName, " ", fullName);
                    }
                    return firstName;
                }

                return customerName;
            }
        }

        /// <summary>
        /// This getter and the address and phone getters below do not cache request values, so each
        /// read queries the request again.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCompany))
                    return customerCompany;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "company");

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress1))
                    return customerAddress1;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "address1");

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress2))
                    return customerAddress2;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "address2");

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCity))
                    return customerCity;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "city");

                return customerCity;
            }
        }

        /// <summary>
        /// State, zip and country read "billing_"-prefixed keys, while the other address fields use
        /// plain names.
        /// </summary>
        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrEmpty(customerState))
                    return customerState;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "billing_state");

                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrEmpty(customerZip))
                    return customerZip;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "billing_zip");

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCountry))
                    return customerCountry;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "billing_country");

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrEmpty(customerPhone))
                    return customerPhone;

                if (null != m_context)
                    return RequestQueryString(m_context.Request, "telephone");

                return customerPhone;
            }
        }

        /// <summary>
        /// Always empty, whatever the request holds.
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
        /// A RawQuantity of -1 means no quantity was found and becomes 1. Because the 1 is stored
        /// back in the field, later RawQuantity reads return 1 without consulting the request.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                    quantity = 1;
                return quantity;
            }

        }

        /// <summary>
        /// -1 marks an unset quantity. A cached value other than -1 is returned at once; otherwise
        /// the form "qty" is tried first, then the query string "qty".
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;
                if (null != m_context)
                {
                    Int32 test_Quantity = quantity;
                    string quantityString = string.Empty;
                    // A failing form read is ignored so that the query string can still supply the
                    // value.
                    try { quantityString = RequestForm(m_context.Request, "qty"); } catch { }
                    try
                    {
                        if (String.IsNullOrEmpty(quantityString))
                            quantityString = RequestQueryString(m_context.Request, "qty");
                        // An unparsable value leaves -1 in place. So "3" gives 3, while "abc"
                        // keeps -1 and Quantity reports 1.
                        if (!String.IsNullOrEmpty(quantityString))
                            test_Quantity = Convert.ToInt32(quantityString);
                    }
                    catch { }
                    quantity = test_Quantity;
                    return quantity;
                }
                return quantity;
            }
        }

        /// <summary>
        /// Splits the "option" value on '=' and reads alternate entries as name/value pairs. The
        /// name match ignores case, so "MaintenancePlans=12" returns "12" for "maintenanceplans".
        /// RemoveEmptyEntries drops empty pieces, which can shift the pairing. Without an option
        /// value, the property is read straight from the query string.
        /// </summary>
        private string getOptionValue(string property)
        {
            if (null != m_context)
            {
                string values = RequestForm(m_context.Request, "option");
                if (String.IsNullOrEmpty(values))
                    values = RequestQueryString(m_context.Request, "option");

                if (!String.IsNullOrEmpty(values))
                {
                    string[] keyValue = values.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int n_index = 0; n_index + 1 < keyValue.Length; n_index += 2)
                    {
                        if (String.Compare(keyValue[n_index], property, true) == 0)
                            return keyValue[n_index + 1];
                    }
                }
                else
                    return RequestQueryString(m_context.Request, property);
            }
            return String.Empty;
        }
        /// <summary>
        /// Recomputed on each read when a context exists. An empty or non-numeric option gives 0;
        /// for example "MaintenancePlans=abc" yields 0. Without a context the current field value
        /// is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (null != m_context)
                {
                    var va = getOptionValue("MaintenancePlans");
                    try
                    {
                        if (String.IsNullOrEmpty(va))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(va);
                    }
                    catch { maintenancePlan = 0; }
                }
                return maintenancePlan;
            }
        }
    }
}
