/*
 * Adapts a generic e-commerce provider base class to requests from Zapier, a public automation
 * service. It reads order and customer fields from the current HTTP request and writes generated
 * keys and results back through the base class's response writer. It also turns a webhook JSON
 * body into a list of named actions, each carrying its values in a NameValueCollection. Most order
 * and customer getters read the request lazily, and some cache the value in a base-class field.
 * The key methods follow a start/write/end sequence. WriteKey appends to a shared key buffer that
 * WriteKeyEnd later sends as one response.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;

using Microsoft.AspNetCore.Http;

using QlmLicenseLib;
using Newtonsoft.Json;

namespace Brilanor
{
    public class Zapier : ECommerceProvider
    {
        /// <summary>
        /// Builds a provider with no HTTP context, so the request-backed getters below fall back to
        /// their stored field values.
        /// </summary>
        public Zapier(QlmServerHelper.QlmContext qlmContext)
               : base(qlmContext)
        {
        }
        /// <summary>
        /// Builds a provider bound to a live request, which the getters and response writers read
        /// through the base m_context.
        /// </summary>
        public Zapier(QlmServerHelper.QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context)
            : base(qlmContext, m_context)
        {

        }
        /// <summary>
        /// When the arguments do not already hold "referrer", copies a non-empty posted "referrer"
        /// form value into the "is_avkey" entry; any failure is reported through errorMessage
        /// rather than thrown.
        /// </summary>
        public override void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer))
                        hashArguments["is_avkey"] = referrer;
                }
            }
            catch (Exception e)
            {
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }
        /// <summary>
        /// Intentionally empty: keys need no header, because WriteKey builds the whole payload in
        /// m_strKeys.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {

        }
        /// <summary>
        /// Joins keys with "||" so several keys go back as one string, for example "A" then "B"
        /// gives "A||B"; m_strKeys must be non-null before the first call because its Length is
        /// read.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys += "||" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }
        /// <summary>
        /// Sends the accumulated keys as the response only when a request context exists, and
        /// returns the same string so callers can use it without a context.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string result = String.Empty;
            // With API version "4.7", upgrade-license writes return nothing and write no response.
            if (HttpApiVersion == "4.7" && WriteType == ECommerceProvider.EWriteType.UpgradeLicense)
                return String.Empty;
            if (m_context != null)
            {
                result = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return result;
        }
        /// <summary>
        /// Decides whether the final result is written: with version "4.6" only a result with
        /// errors is sent; with any other version the result is sent when WriteEndResponse is set.
        /// Nothing is written when isResult is null.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion == "4.6")
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                        WriteTheResponse(isResult.GetResult());

                }
            }
            else
            {

                if (isResult != null)
                {
                    if (WriteEndResponse)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
        }
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }
        /// <summary>
        /// Only API version "4.8" forwards upgrade responses to the base implementation; with other
        /// versions this call writes nothing.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (HttpApiVersion == "4.8")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }
        /// <summary>
        /// Walks each top-level entry of the webhook JSON, keeps hooks whose looked-up field
        /// matches the expected value ignoring case, and scans each hook's event_context timeline.
        /// Each timeline entry whose details carry log_type "new_object" or "new_request" adds one
        /// action. Any exception ends the scan and returns the actions collected so far, with
        /// errorMessage and logMessage left empty.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            List<WebHookAction> actions = new List<WebHookAction>();
            try
            {
                var obj = JsonConvert.DeserializeObject<dynamic>(json);
                foreach (KeyValuePair<string, object> item in obj)
                {
                    Console.WriteLine(item.Key.ToString());
                    // Each top-level value is expected to be an array, and only its first element
                    // is read as the hook dictionary.
                    Dictionary<string, object> hook = (Dictionary<string, object>)((object[])item.Value)[0];
                    if (String.Compare(hook[StringResourceLookup.GetResourceString(368511)].ToString(), StringResourceLookup.GetResourceString(368401), true) != 0)
                        continue;

                    Dictionary<string, object> event_context = (Dictionary<string, object>)hook["event_context"];
                    string firedEvent = event_context["event_id"].ToString();

                    // Start as null so that, when new_object or previous_object is absent and the
                    // lookup throws, the empty catch below leaves them null and processing
                    // continues.
                    Dictionary<string, object> objectFromHook = null;
                    Dictionary<string, object> previousObjectFromHook =
                        null;
                    try
                    {
                        // If new_object is present but previous_object is missing, objectFromHook
                        // is already assigned and only previousObjectFromHook stays null.
                        objectFromHook = (Dictionary<string, object>)event_context["new_object"];
                        previousObjectFromHook = (Dictionary<string, object>)event_context["previous_object"];
                    }
                    catch
                    {

                    }


                    object[] events = (object[])event_context["timeline"];

                    // Entries without details, with null details or with no log_type are skipped
                    // silently.
                    foreach (Dictionary<string, object> evt in events)
                    {
                        string type = evt["type"].ToString();
                        if (evt.ContainsKey("details"))
                        {
                            Dictionary<string, object> details = (Dictionary<string, object>)evt["details"];
                            if (details != null)
                            {
                                if (details.ContainsKey("log_type"))
                                {
                                    string log_type = details["log_type"].ToString();

                                    // A "new_object" entry yields an action whose row holds the
                                    // hook's event_id, an entity name, and a record value taken
                                    // from the timeline entry itself rather than from the event's
                                    // objects.
                                    if (log_type == "new_object")
                                    {
                                        string name = evt[StringResourceLookup.GetResourceString(368318)].ToString();
                                        string recordValue = evt[StringResourceLookup.GetResourceString(368329)].ToString();

                                        WebHookAction action = new WebHookAction();
                                        action.name = log_type;

                                        NameValueCollection row = new NameValueCollection();

                                        row.Add("event_id", firedEvent);
                                        row.Add("entityName", name);
                                        row.Add(StringResourceLookup.GetResourceString(368329), recordValue);

                                        action.nvc = row;
                                        actions.Add(action);
                                    }
                                    else if (log_type == "new_request")
                                    {
                                        WebHookAction requestAction = new WebHookAction();
                                        requestAction.name = log_type;

                                        NameValueCollection requestRow = new NameValueCollection();
                                        AddToNvc(requestRow, objectFromHook, StringResourceLookup.GetResourceString(368278), StringResourceLookup.GetResourceString(368278));

                                        string firstName = GetDictValue(objectFromHook, StringResourceLookup.GetResourceString(368272));
                                        string lastName = GetDictValue(objectFromHook, StringResourceLookup.GetResourceString(368283));
                                        // Builds the full name from whichever parts are non-empty,
                                        // with the separator only when both exist. For example,
                                        // first "Ann" and last "Lee" gives "Ann" + separator +
                                        // "Lee", and an empty first name with last "Lee" gives
                                        // just "Lee".
                                        string fullName = string.Empty;
                                        if (!String.IsNullOrEmpty(firstName))
                                            fullName = firstName;
                                        if (!String.IsNullOrEmpty(lastName))
                                        {
                                            if (!String.IsNullOrEmpty(fullName))
                                                fullName += StringResourceLookup.GetResourceString(368266);
                                            fullName += lastName;
                                        }
                                        requestRow.Add(StringResourceLookup.GetResourceString(368264), fullName);

                                        AddToNvc(requestRow, objectFromHook, StringResourceLookup.GetResourceString(373039), StringResourceLookup.GetResourceString(373031));
                                        AddToNvc(requestRow, objectFromHook, StringResourceLookup.GetResourceString(361374), StringResourceLookup.GetResourceString(361354));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(361430), StringResourceLookup.GetResourceString(361417));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(361402), StringResourceLookup.GetResourceString(361389));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(361447), StringResourceLookup.GetResourceString(361442));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(373238), StringResourceLookup.GetResourceString(373231));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(361220), StringResourceLookup.GetResourceString(361465));
                                        AddToNvc(requestRow, previousObjectFromHook, StringResourceLookup.GetResourceString(373062), StringResourceLookup.GetResourceString(373054));

                                        requestAction.nvc = requestRow;
                                        actions.Add(requestAction);
                                    }

                                }

                            }


                        }
                    }

                }

            }
            catch (Exception)
            {
            }
            return actions;
        }
        /// <summary>
        /// Reads the order ID from the query string once and caches it in orderID. Later reads
        /// return the cached value unless it is empty, in which case the query string is read
        /// again.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!String.IsNullOrEmpty(orderID))
                    return orderID;
                // Without a request context the stored field is returned unchanged.
                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, QlmLicense.OrderID);
                return orderID;
            }
        }
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrEmpty(receiptID))
                    return receiptID;
                if (m_context != null)
                    receiptID = RequestQueryString(m_context.Request, QlmLicense.ReceiptID);
                return receiptID;
            }
        }
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                    return customerEmail;
                if (m_context != null)
                    customerEmail = RequestQueryString(m_context.Request, QlmLicense.CustomerEmail);
                return customerEmail;
            }
        }
        /// <summary>
        /// Unlike the order, receipt and email getters, this and the following customer getters
        /// return the query-string value without storing it. While the field is empty, each read
        /// consults the request again.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrEmpty(customerName))
                    return customerName;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerName);
                return customerName;
            }
        }
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCompany))
                    return customerCompany;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerCompany);
                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress1))
                    return customerAddress1;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerAddress1);
                return customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrEmpty(customerAddress2))
                    return customerAddress2;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerAddress2);
                return customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCity))
                    return customerCity;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerCity);
                return customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrEmpty(customerState))
                    return customerState;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerState);
                return customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrEmpty(customerZip))
                    return customerZip;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerZip);
                return customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrEmpty(customerCountry))
                    return customerCountry;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerCountry);
                return customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrEmpty(customerPhone))
                    return customerPhone;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, QlmLicense.CustomerPhone);
                return customerPhone;
            }
        }
        /// <summary>
        /// Always empty: this provider takes neither a customer IP nor notes from the request.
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
        /// Maps the -1 "not supplied" marker from RawQuantity to a default of 1. For example, no
        /// quantity in the request gives 1, and "3" gives 3.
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
        /// Uses -1 as the "not yet read" marker. It tries the posted form first and then the query
        /// string, and stores the parsed number in quantity.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;
                if (m_context != null)
                {

                    // Starts from the current -1, so a missing or non-numeric value such as "abc"
                    // leaves quantity at -1 and the next read tries again.
                    int temp = quantity;
                    string qtyString = string.Empty;
                    try
                    {
                        qtyString = RequestForm(m_context.Request, QlmLicense.Quantity);
                    }
                    catch
                    {
                    }
                    //try QueryString
                    try
                    {
                        if (String.IsNullOrEmpty(qtyString))
                            qtyString = RequestQueryString(m_context.Request, QlmLicense.Quantity);

                        if (!String.IsNullOrEmpty(qtyString))
                            temp = Int32.Parse(qtyString);
                    }
                    catch
                    {
                    }
                    quantity = temp;
                    return quantity;
                }


                return quantity;
            }
        }
        /// <summary>
        /// Looks up a named value inside the pass-through parameter, read from the form and then
        /// the query string. The parameter is split on '=' and read as alternating name/value
        /// chunks, with names matched ignoring case. For example, "maint=12" with property "maint"
        /// returns "12".
        /// </summary>
        private string GetPassThruParam(string property)
        {
            if (m_context != null)
            {


                HttpRequest request = m_context.Request;


                string passThruParam = RequestForm(request, QlmLicense.PassThrough);
                //look in query string if not found


                if (String.IsNullOrEmpty(passThruParam))
                    passThruParam = RequestQueryString(request, QlmLicense.PassThrough);

                if (!String.IsNullOrEmpty(passThruParam))
                {
                    char[] delimitorChars = { '=' };
                    // RemoveEmptyEntries drops empty chunks, so "a==1" splits into "a" and "1" and
                    // still pairs them.
                    string[] chunks = passThruParam.Split(delimitorChars, StringSplitOptions.RemoveEmptyEntries);
                    int i = 0;
                    while (i < chunks.Length)
                    {
                        // The i + 1 bound check stops a trailing name with no value from indexing
                        // past the array, so "a=1=b" with property "b" returns empty.
                        if (i + 1 < chunks.Length && String.Compare(chunks[i], property, true) == 0)
                        {
                            return chunks[i + 1];
                        }
                        i += 2;
                    }
                }
                else
                {
                    // With no pass-through parameter at all, the property is read directly as its
                    // own query-string field.
                    return RequestQueryString(request, property);
                }

            }
            return String.Empty;
        }
        /// <summary>
        /// Parses the maintenance plan from the pass-through parameter. An empty or non-numeric
        /// value sets 0, and without a request context the existing maintenancePlan field is
        /// returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string maintenanceString = GetPassThruParam(QlmLicense.Maintenance);
                    try
                    {
                        if (String.IsNullOrEmpty(maintenanceString))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Int32.Parse(maintenanceString);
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
