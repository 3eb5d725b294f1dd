/*
 * Reads an e-commerce order and its customer details from one of three sources (an XML post, a
 * hashtable of HTTP arguments, or the live request's form and query string) and writes the license
 * keys produced for that order back as plain text. Backing fields such as orderID, customerEmail
 * and quantity act as caches: values stored by ParseXmlRequest, SetPropertiesFromHashtable or
 * HandleCustomer win, and the property getters fall back to the request in m_context only when the
 * field is unset. WriteKey collects keys in m_strKeys, and WriteKeyEnd sends them, so every
 * WriteKey call must come before WriteKeyEnd. WebHookHandler separately turns an XML web hook into
 * a list of WebHookAction items, one for a customer block and one for each OBJECT element.
 */
using System;
using System.Web;
using System.Xml;
using QlmServerHelper;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using QlmLicenseLib;
using QlmWebService.Model.SOAP;

using QlmTranslation;

namespace QlmService2
{
    /// <summary>
    /// Provider built on ECommerceProvider; most getters here prefer a stored field and only then
    /// read the request held in m_context, which may be null when the object is built without an
    /// HTTP context.
    /// </summary>
    public class Magento : ECommerceProvider
    {
        // ====================================================
        // HttpApi entry points
        // ====================================================
        public Magento(QlmContext qlmContext) : base(qlmContext)
        {
            // RawQuantity goes to the request only while the field still holds -1, and Quantity
            // turns a leftover -1 into 1.
            quantity = -1;  // -1 indicates no quantity has been read yet
        }

        /// <summary>
        /// Same as the other constructor, but the HTTP context is handed to the base, which gives
        /// the getters below a request to fall back on.
        /// </summary>
        public Magento(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context)
        {
            quantity = -1;  // -1 indicates no quantity has been read yet
        }

        /// <summary>
        /// Copies the form field "referrer" into hashArguments under the key "is_avkey", but only
        /// when the table has no "referrer" key and the form value is non-empty; on success
        /// errorMessage is left as the caller passed it.
        /// </summary>
        public override void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try {
                if(!hashArguments.Contains("referrer")){
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!String.IsNullOrEmpty(referrer)) {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            } catch(Exception e) {
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }
        /// <summary>
        /// A null table is ignored. The base copies its arguments first, then the order and receipt
        /// ids go into the backing fields, so OrderID and ReceiptID return them without reading the
        /// query string. Any exception is swallowed, which can leave the copy half done.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments is null == true)
                return;

            try {
                base.SetPropertiesFromHashtable(hashArguments);

                // Copy other arguments
                if (hashArguments.ContainsKey(HTTPAPI_PARAMETER_ORDER_ID))
                {
                    // Convert.ToString turns a null value into an empty string, which is non-null,
                    // so OrderID then returns "" and never falls back to the query string.
                    orderID = Convert.ToString(hashArguments[HTTPAPI_PARAMETER_ORDER_ID]);
                }
                if (hashArguments.ContainsKey(HTTPAPI_PARAMETER_RECEIP_ID))
                {
                    receiptID = Convert.ToString(hashArguments[HTTPAPI_PARAMETER_RECEIP_ID]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the form field "xmlRequest" when no XML is passed. Returns true once the document
        /// loads and all reads finish without an exception; missing elements do not make it false,
        /// they only add lines to errorMessage. With no XML and no context it returns false with
        /// both messages empty.
        /// </summary>
        public override bool ParseXmlRequest(Microsoft.AspNetCore.Http.HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
            bool bRet = false;
            errorMessage = String.Empty;
            logMessage = String.Empty;

            if (String.IsNullOrEmpty(xmlRequest) && context is not null) {
                xmlRequest = RequestForm(context.Request, "xmlRequest");
            }
            if (!String.IsNullOrEmpty(xmlRequest))
            {
                StringBuilder sbLog = new StringBuilder();
                StringBuilder sbError = new StringBuilder();

                XmlDocument xdReceived = new XmlDocument();
                // A null resolver keeps XmlDocument from fetching external DTDs or entities while
                // loading the posted text.
                xdReceived.XmlResolver = null;

                try
                {
                    xdReceived.LoadXml(xmlRequest);
                    sbLog.AppendFormat("Loaded XML document");
                    sbLog.AppendLine();

                    string property = string.Empty;

                    // Get the xml node
                    XmlNode ecommerceNode = xdReceived.SelectSingleNode("ecommerce");

                    //  OrderID
                    OrderID = GetXmlValue(ecommerceNode, "OrderId", sbLog, sbError);

                    //  ReceiptID
                    ReceiptID = GetXmlValue(ecommerceNode, "ReceiptId", sbLog, sbError);

                    // Customer information
                    CustomerName = GetXmlValue(ecommerceNode, "Customer_Name", sbLog, sbError);
                    CustomerEmail = GetXmlValue(ecommerceNode, "Customer_Email", sbLog, sbError);
                    CustomerCompany = GetXmlValue(ecommerceNode, "Customer_Company", sbLog, sbError);
                    // The address lines go straight into the fields that CustomerAddress1 and
                    // CustomerAddress2 check first.
                    customerAddress1 = GetXmlValue(ecommerceNode, "Customer_Address1", sbLog, sbError);
                    customerAddress2 = GetXmlValue(ecommerceNode, "Customer_Address2", sbLog, sbError);
                    CustomerCity = GetXmlValue(ecommerceNode, "Customer_City", sbLog, sbError);
                    CustomerState = GetXmlValue(ecommerceNode, "Customer_State", sbLog, sbError);
                    CustomerZip = GetXmlValue(ecommerceNode, "Customer_Zip", sbLog, sbError);
                    CustomerPhone = GetXmlValue(ecommerceNode, "Customer_Phone", sbLog, sbError);

                    // Read quantity
                    string sQuantity = GetXmlValue(ecommerceNode, "is_quantity", sbLog, sbError);
                    // "5" sets quantity to 5; a non-numeric value such as "abc" throws inside the
                    // inner try and is ignored, leaving quantity as it was, so Quantity still
                    // reports 1 if nothing was read before.
                    if (!String.IsNullOrEmpty(sQuantity)) {
                        try {
                            quantity = Convert.ToInt32(sQuantity);
                            sbLog.AppendFormat("Set quantity to {0}", (int)quantity);
                            sbLog.AppendLine();
                        } catch {
                        }
                    }

                    // Reached even when some elements were missing; those gaps are reported only
                    // through errorMessage.
                    bRet = true;
                }
                catch(Exception e)
                {
                    sbError.AppendFormat("Exception in Magento ParseXmlRequest: {0}\n", e.Message);
                }
                finally
                {
                    // Runs on both success and failure, so the out strings always carry whatever
                    // was logged up to that point.
                    errorMessage = sbError.ToString();
                    logMessage = sbLog.ToString();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the element's value and logs it, or returns an empty string and records the
        /// missing name in sbError; callers therefore cannot tell a missing element from an empty
        /// one by the return value.
        /// </summary>
        private string GetXmlValue(XmlNode parentNode, string property, StringBuilder sbLog, StringBuilder sbError)
        {
            XmlNode node = parentNode.FindNode(property);
            if (node is not null) {
                
                // Get value
                string val = node.Value();
                sbLog.AppendFormat("Setting property {0} to \'{1}\'", property, val);
                sbLog.AppendLine();
                return val;
            }
            sbError.AppendFormat("Could not find XML parameter '{0}'", property);
            sbError.AppendLine();
            return string.Empty;
        }


        //-----------------------------------------------------------------
        // <start>
        // Write the response buffer start
        //-----------------------------------------------------------------
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        //-----------------------------------------------------------------
        // <Write the keys buffer start>
        //-----------------------------------------------------------------
        public override void WriteKey(string strKey)
        {
            // The first key is stored alone and later ones are prefixed with vbCrLf, so keys "A"
            // then "B" give "A" + vbCrLf + "B".
            if (m_strKeys.Length > 0)
                m_strKeys =m_strKeys + vbCrLf + strKey;
            else
                m_strKeys = strKey;
        }


        //-----------------------------------------------------------------
        // <Write the keys buffer end>
        //-----------------------------------------------------------------
        public override string WriteKeyEnd()
        {
            // Holds what is returned; it stays empty unless there is a context to write to.
            string strKeys = string.Empty;

            // Version 2 of the API does not return license keys after an
            // upgrade desposition has been issued
            if ((HttpApiVersion == HTTPAPI_VERSION2) && (WriteType == EWriteType.UpgradeLicense))
                return string.Empty;

            // Without an HTTP context the collected keys are neither written nor returned, so the
            // result is empty even after WriteKey calls.
            if (m_context is not null) {
                strKeys = m_strKeys;
                WriteTheResponse(m_strKeys);
            } 
            return strKeys;
        }
        //-----------------------------------------------------------------
        // <end>
        // SOAP response
        //-----------------------------------------------------------------
        public override void WriteEnd()
        {
            // Version 2 writes the result only when it has errors, so a successful call sends
            // nothing extra; other versions write it only when WriteEndResponse is set. Nothing is
            // written when isResult is null.
            if (HttpApiVersion == HTTPAPI_VERSION2) {
                // Just a simple Yes or No response
                if (isResult is not null) {
                    if(isResult.HasErrors)
                        WriteTheResponse(isResult.GetResult());
                }
            } else {
                if (isResult is not null) {
                    if (WriteEndResponse)
                        WriteTheResponse(isResult.GetResult());
                }
            }
        }

        //-----------------------------------------------------------------
        // Write Maintenance Renewal response
        //-----------------------------------------------------------------
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Only the message is written; the activation key is not part of the response.
            WriteTheResponse(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Version 2 suppresses the upgrade response, matching WriteKeyEnd, which also returns
            // no keys for upgrades in that version.
            if (HttpApiVersion != HTTPAPI_VERSION2) {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Passes straight to the base with no changes.
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }





        /// <summary>
        /// The customer action, if any, is added first, then one action per OBJECT element in
        /// document order. An exception stops processing, but actions added before it are still
        /// returned, and the error text goes to errorMessage.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string xml, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            List<WebHookAction> webHookList = new List<WebHookAction>();


            errorMessage = String.Empty;
            logMessage = String.Empty;

            XmlDocument xdReceived = new XmlDocument();
            xdReceived.XmlResolver = null;

            try {
                // Load the xml
                xdReceived.LoadXml(xml);
                sbLog.AppendFormat("Parsing web hook request");
                sbLog.AppendLine();

                // Get the object name
                string objectName = string.Empty;
                // The NAME found under "request" becomes item_name on every OBJECT action built
                // below.
                XmlNode ecommerceNode = xdReceived.FindNode("request");
                XmlNode nameNode = ecommerceNode.FindNode("NAME");
                if (nameNode is not null) {
                    objectName = nameNode.Value();
                    sbLog.AppendFormat("Name {0}", objectName);
                    sbLog.AppendLine();
                } else {
                    sbError.AppendFormat("Could not find the object name");
                    sbLog.AppendLine();
                }

                string property = string.Empty;

                // Searched from the whole document, not just under "request"; when absent, no
                // customer action is produced.
                XmlNode customerNode = xdReceived.FindNode("OBJECT_ATTRIBUTES");

                // Check for customer node
                if (customerNode is not null) {
                    WebHookAction webHookAction = HandleCustomer(customerNode, sbError, sbLog);
                    webHookList.Add(webHookAction);
                }

                // Secondary object lists
                XmlNodeList nodeList = xdReceived.FindNodeList("OBJECT");
                foreach (XmlNode objectNode in nodeList) {
                    sbLog.AppendFormat("Secondary object list");
                    sbLog.AppendLine();

                    // Object sections
                    string urlArgs = objectNode.FindNode("OBJECT_SECTION").Value();
                    // For sections starting with either invoice prefix the first character is
                    // dropped before parsing, e.g. "invoices.invoice=5" becomes
                    // "nvoices.invoice=5".
                    if (urlArgs.StartsWith("invoices.invoice") || urlArgs.StartsWith("invoices.fake")) {
                        // Remove the leading character
                        urlArgs = urlArgs.Substring(1);
                    }
                    // ParseQueryString splits on '&' and '=' and URL-decodes, so "a=1&b=2" yields
                    // a=1 and b=2.
                    NameValueCollection queryArgs = HttpUtility.ParseQueryString(urlArgs);
                    sbLog.AppendFormat("URL arguments {0}", urlArgs);
                    sbLog.AppendLine();

                    // Add some extra variables
                    string objectID = objectNode.FindNode("OBJECT_ID").Value();
                    sbLog.AppendFormat("Object ID {0}", objectID);
                    sbLog.AppendLine();

                    // Make a web hook event
                    NameValueCollection nvc = new NameValueCollection();
                    WebHookAction webHookAction = new WebHookAction();
                    webHookAction.name = "callee.created";
                    webHookAction.urlArgs = urlArgs;
                    nvc["item_name"] = objectName;
                    nvc["item_number"] = objectID;
                    // NameValueCollection.Add appends rather than replaces, so a query key that is
                    // also named item_name adds a second value to the one set above.
                    nvc.Add(queryArgs);
                    webHookAction.nvc = nvc;
                    webHookList.Add(webHookAction);
                }
            } catch (Exception e) {
                sbError.AppendFormat("Error {0}", e.Message);
            } finally {
                errorMessage = sbError.ToString();
                logMessage = sbLog.ToString();
            }
           
            return webHookList;
        }

        /// <summary>
        /// Builds the "customerCreated" action. The name is joined from first and last name: "Ann"
        /// and "Lee" give "Ann Lee", only "Lee" gives "Lee", and neither gives "". The email is
        /// also stored in customerEmail, so the CustomerEmail getter returns it.
        /// </summary>
        WebHookAction HandleCustomer(XmlNode customerNode, StringBuilder sbError, StringBuilder sbLog)
        {
            NameValueCollection nvc = new NameValueCollection();
            WebHookAction webHookAction = new WebHookAction();
            webHookAction.name = "customerCreated";

           string firstName = GetNodeValue( customerNode, "STUD_HDR_FIRST_NAME" );
           string lastName = GetNodeValue( customerNode, "STUD_HDR_LAST_NAME" );
           string customerName = string.Empty;
           if(!string.IsNullOrEmpty(firstName)){
                customerName = firstName;
           }
           if(!string.IsNullOrEmpty(lastName)){
              if(!string.IsNullOrEmpty(customerName)){
                   customerName = customerName + " ";
              }
              customerName = customerName + lastName;
           }

           string email = AddToNvc(nvc, customerNode, "EMAIL");
           customerEmail = email;

           // Now add the name to the collection
           nvc["CUSTOMERNAME"] = customerName;

           // The details table is optional; each tag is added only when its value is non-empty,
           // keyed by the tag name exactly as spelled here.
           XmlNode detailsNode = customerNode.FindNode("STUDENT_DETAILS_TABLE");
           if (detailsNode is not null) {
               AddToNvc(nvc, detailsNode, "GUADIAN_ADDR_LINE1");
               AddToNvc(nvc, detailsNode, "GUADIAN_ADDR_LINE2");
               AddToNvc(nvc, detailsNode, "GUADIAN_ADDR_LINE3");
               AddToNvc(nvc, detailsNode, "GUADIAN_ADDR_CITY");
               AddToNvc(nvc, detailsNode, "GUADIAM_ADDR_STATE");
               AddToNvc(nvc, detailsNode, "GUADIAM_ADDR_PIN");
               AddToNvc(nvc, detailsNode, "CONTACT_NUMBERS");
               AddToNvc(nvc, detailsNode, "FIRST_NAME");
           }


           webHookAction.nvc = nvc;
           return webHookAction;
        

        }
        /// <summary>
        /// Reads the child tag's value directly, without the null check and logging done by
        /// GetXmlValue.
        /// </summary>
        string GetNodeValue(XmlNode node, string tag)
        {
            return node.FindNode(tag).Value();
        }

        /// <summary>
        /// Adds the value under the tag name only when it is non-empty, but always returns it, so
        /// HandleCustomer still gets an empty email back.
        /// </summary>
        string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string val = GetNodeValue(node, tag);
            if (!string.IsNullOrEmpty(val))
                nvc[tag] = val;
            return val;
        }

        /// <summary>
        /// Any non-null cached id is returned, even an empty one; otherwise the query string value
        /// is read and cached, so later reads skip the request.
        /// </summary>
        public override string OrderID {
            get {
                if (!(orderID is null)) {
                    // Get it from hashtable
                    return orderID;
                }

                if (m_context is not null) {
                    // Get it from request query string
                    orderID = RequestQueryString(m_context.Request, HTTPAPI_PARAMETER_ORDER_ID);
                }
                return orderID;
            }
        }

        public override string ReceiptID {
            get {
                if (!(receiptID is null)) {
                    // Get it from hashtable
                    return receiptID;
                }

                if (m_context is not null) {
                    // Get it from request query string
                    receiptID = RequestQueryString(m_context.Request, HTTPAPI_PARAMETER_RECEIP_ID);
                }
                return receiptID;
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty instead of a null check, so an empty email is looked up in the query
        /// string again on every read.
        /// </summary>
        public override string CustomerEmail {
            get {
                if (!String.IsNullOrEmpty(customerEmail))
                    return customerEmail;
                else {
                        if (m_context is not null)
                            // Get it from request query string
                            customerEmail = RequestQueryString(m_context.Request, "customer_email");
                }
                return customerEmail;

            }
        }

        /// <summary>
        /// The query value is returned but not stored. When customer_name is empty, first and last
        /// names are joined with a space: "Ann" and "Lee" give "Ann Lee", and when both come back
        /// empty or null the result is a single space, not an empty string.
        /// </summary>
        public override string CustomerName {
            get {
                if (!String.IsNullOrEmpty(customerName))
                    return customerName;

                if (m_context is not null) {
                    // Get it from request query string
                    string name = RequestQueryString(m_context.Request, "customer_name");
                    if (string.IsNullOrEmpty(name)) {
                        string firstName = RequestQueryString(m_context.Request, "customer_firstname");
                        string lastName = RequestQueryString(m_context.Request, "customer_lastname");
                        name = firstName + " " + lastName;
                    }                    
                    return name;
                }
                return customerName;
            }
        }

        /// <summary>
        /// Same pattern as the other customer getters: a non-empty field wins, otherwise the query
        /// string value is returned without caching, and without a context the field itself (null
        /// or empty) is returned.
        /// </summary>
        public override string CustomerCompany {
            get {
                if (!String.IsNullOrEmpty(customerCompany))
                    return customerCompany;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_company");
                }

                return customerCompany;

            }
        }

        public override string CustomerAddress1 {
            get {
                if (!String.IsNullOrEmpty(customerAddress1))
                    return customerAddress1;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_address1");
                }

                return customerAddress1;

            }
        }

        public override string CustomerAddress2 {
            get {
                if (!String.IsNullOrEmpty(customerAddress2))
                    return customerAddress2;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_address2");
                }

                return customerAddress2;

            }
        }

        public override string CustomerCity {
            get {
                if (!String.IsNullOrEmpty(customerCity))
                    return customerCity;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_city");
                }

                return customerCity;
            }
        }

        public override string CustomerState {
            get {
                if (!String.IsNullOrEmpty(customerState))
                    return customerState;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_state");
                }

                return customerState;

            }
        }

        public override string CustomerZip {
            get {
                if (!String.IsNullOrEmpty(customerZip))
                    return customerZip;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_zip");
                }

                return customerZip;

            }
        }

        /// <summary>
        /// Follows the same field-then-query-string pattern, using the key "customer_country".
        /// </summary>
        public override string CustomerCountry {
            get {
                if (!String.IsNullOrEmpty(customerCountry))
                    return customerCountry;

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_country");
                }

                return customerCountry;

            }
        }

        /// <summary>
        /// The query key is "customer_telephone", not "customer_phone".
        /// </summary>
        public override string CustomerPhone {
            get {
                if (!String.IsNullOrEmpty(customerPhone)) {
                    return customerPhone;
                }

                if (m_context is not null) {
                    // Get it from request query string
                    return RequestQueryString(m_context.Request, "customer_telephone");
                }

                return customerPhone;
            }
        }

        public override string CustomerIP {
            // Always an empty string; no IP is read from the request.
            get { return ""; }
        }

        public override string CustomerNotes {
            get {
                return "";
            }
        }

        /// <summary>
        /// Maps the unread marker -1 to 1; any other raw value, including 0 or a negative parsed
        /// number, is returned as is.
        /// </summary>
        public override int Quantity {
            get {
                int qty = RawQuantity;
                if (qty == -1)
                    qty = 1;
                return qty;
            }
        }

        /// <summary>
        /// Once a value other than -1 is cached it is returned with no further request reads.
        /// Otherwise the form field "items_ordered" is tried before the query string, and a failed
        /// parse keeps -1, so the lookup repeats on the next read.
        /// </summary>
        public override int RawQuantity {
            get {
                if (quantity != -1) {
                    return quantity;
                }

                if (m_context is not null) {
                    quantity = -1;
                    string sQuantity = string.Empty;

                    // First try form
                    try {
                        // A failing form read is ignored, leaving sQuantity empty so the query
                        // string is tried next.
                        sQuantity = RequestForm(m_context.Request, "items_ordered");
                    } catch {
                    }

                    // Then query string
                    try {
                        // Look in query string
                        if (String.IsNullOrEmpty(sQuantity))
                            sQuantity = RequestQueryString(m_context.Request, "items_ordered");


                        if (!String.IsNullOrEmpty(sQuantity)) {
                            quantity = Convert.ToInt32(sQuantity);
                        }
                    } catch {
                    }

                    return quantity;
                }

                return quantity;
            }
        }

        /// <summary>
        /// The "product" value is read as alternating name=value fields split on '='. For
        /// "maint=12=qty=3" the fields are maint, 12, qty, 3, and looking up "QTY" returns "3"
        /// because the compare ignores case. A trailing unpaired field is ignored. Only when
        /// "product" is absent is the property read directly from the query string; when it is
        /// present but lacks the property, the result is empty.
        /// </summary>
        string GetProductValue(string property)
        {
            if (m_context is not null) {
                // Try to read form first
                string val = RequestForm(m_context.Request, "product");
                if (String.IsNullOrEmpty(val)) {
                    // Try query string
                    val = RequestQueryString(m_context.Request, "product");
                }

                // Try 'product'
                if (!String.IsNullOrEmpty(val)) {
                    char[] delims = { '=' };
                    // RemoveEmptyEntries drops empty pieces, so "a==1" splits into just a and 1.
                    string[] fields = val.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                    // Search
                    for (var i = 0; i + 1 < fields.Length; i += 2) {
                        if (0 == String.Compare(fields[i], property, true)) {
                            return fields[i + 1];
                        }
                    }

                } else {
                    return RequestQueryString(m_context.Request, property);
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// Recomputed on every read while a context exists, with an empty or non-numeric value
        /// giving 0; without a context the stored field is returned unchanged.
        /// </summary>
        public override int MaintenancePlan {
            get {
                if (m_context is not null) {
                    string sMaintenancePlan = GetProductValue(HTTPAPI_PARAMETER_MAINTENANCE_PLAN);
                    try {
                        if (String.IsNullOrEmpty(sMaintenancePlan))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(sMaintenancePlan);
                    } catch {
                        maintenancePlan = 0;
                    }
                }
                return maintenancePlan;
            }
        }
    }
}
