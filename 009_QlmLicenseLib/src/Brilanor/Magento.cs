using System;
using System.Collections;
using System.Collections.Generic; 
using System.Collections.Specialized;
using System.Xml; 
using Microsoft.AspNetCore.Http;
using System.Text;
using System.Web;

namespace Brilanor
{
    #region Magento

    public class Magento : ECommerceProvider
    {
        /// <summary>
        /// Every constructor sets quantity to -1, the marker RawQuantity and Quantity use to mean
        /// the quantity has not been read yet.
        /// </summary>
        public Magento(QlmServerHelper.QlmContext qlmContext) : base(qlmContext) 
        {
            quantity = -1; 
        }
        public Magento(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context) 
        {
            quantity = -1; 
        }

        public override bool ParseXmlRequest(HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
            bool parsed = false;
            errorMessage = string.Empty;
            logMessage = string.Empty;
            // If the request didn't come in the body of the http request
            // look in the POST for a form variable called "xmlRequest", and
            // store it in the call's xmlRequest variable.
            //
            if (string.IsNullOrEmpty(xmlRequest))
            {
                // v6.3.2 distinguish between processing xmlRequests in request body or as a form variable.
                if (context != null)
                {
                    // A request body takes precedence. The xmlRequest form field is only consulted
                    // when the body was empty.
                    xmlRequest = RequestForm(context.Request, "xmlRequest");
                }
            }

            // If our xml Request was sent in the body of the http request
            // post... or, in a form variable from a post, crack it using
            // Microsoft's XML DOM processor.
            //
            if (!string.IsNullOrEmpty(xmlRequest))
            {
                StringBuilder sbLog = new StringBuilder();
                StringBuilder sbErr = new StringBuilder();
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the DOM from fetching external DTDs or entities named in
                // the incoming XML.
                xmlDoc.XmlResolver = null;
                 
                try
                {
                    xmlDoc.LoadXml(xmlRequest);
                    sbLog.AppendFormat($"Loaded XML document");
                    sbLog.AppendLine();

                    // This code attempts to parse your order Xml syntax to extract the OrderId 
                    // variable. 
                    XmlNode productNode = xmlDoc.SelectSingleNode("ecommerce");

                    OrderID = this.GetPropertyValue(productNode, "OrderId", sbLog, sbErr);
                    ReceiptID = this.GetPropertyValue(productNode, "ReceiptId", sbLog, sbErr);
                    CustomerName = this.GetPropertyValue(productNode, "Customer_Name", sbLog, sbErr);
                    CustomerEmail = this.GetPropertyValue(productNode, "Customer_Email", sbLog, sbErr);
                    CustomerCompany = this.GetPropertyValue(productNode, "Customer_Company", sbLog, sbErr);
                    customerAddress1 = this.GetPropertyValue(productNode, "Customer_Address1", sbLog, sbErr);
                    customerAddress2 = this.GetPropertyValue(productNode, "Customer_Address2", sbLog, sbErr);
                    CustomerCity = this.GetPropertyValue(productNode, "Customer_City", sbLog, sbErr);
                    CustomerState = this.GetPropertyValue(productNode, "Customer_State", sbLog, sbErr);
                    CustomerZip = this.GetPropertyValue(productNode, "Customer_Zip", sbLog, sbErr);
                    CustomerPhone = this.GetPropertyValue(productNode, "Customer_Phone", sbLog, sbErr);

                    // is_quantity is optional. When it is absent or not a valid integer, quantity
                    // keeps its -1 marker and is later looked up from the request or defaulted to
                    // one.
                    string quantityString = this.GetPropertyValue(productNode, "is_quantity", sbLog, sbErr);
                    if (!string.IsNullOrEmpty(quantityString))
                    {
                        try
                        {
                            this.quantity = Convert.ToInt32(quantityString);
                            sbLog.AppendFormat("Set quantity to {0}", quantity);
                            sbLog.AppendLine();
                        }
                        catch { }
                    }

                    // This is set once the document loads and the lookups run. Missing properties
                    // only add to the error text, so a parse can succeed and still return errors.
                    parsed = true; 
                }
                catch (Exception m_ex)
                {
                    sbErr.AppendFormat("Exception in Magento ParseXmlRequest: {0}\n", new object[] { m_ex.Message });
                }
                finally
                {
                    // Both messages are filled on success and failure alike, so callers always get
                    // whatever was logged before an exception.
                    errorMessage = sbErr.ToString();
                    logMessage = sbLog.ToString();
                }
            }
        
            return parsed; 
        }

        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // When the arguments have no referrer, a form referrer is stored under is_avkey
                // rather than under referrer.
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception m_ex)
            {
                errorMessage = "Error extracting referrer. " + m_ex.Message;
            }
        }

        public override void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments)
        {
            if (hashArguments == null)
            {
                return;
            }

            try
            {
                // The base class applies the shared keys first. Afterwards, OrderId and ReceiptId
                // from the table overwrite the fields. Any exception is swallowed, so a partly
                // applied table is left as it is.
                base.SetPropertiesFromHashtable(hashArguments);

                if (hashArguments.Contains("OrderId")) { orderID = hashArguments["OrderId"].ToString(); }
                if (hashArguments.Contains("ReceiptId")) { receiptID = hashArguments["ReceiptId"].ToString(); }
            }
            catch
            {
            }

            return;
        }
        /// <summary>
        /// Returns the inner XML, not the text, so markup inside the element comes back unchanged.
        /// A missing element yields an empty string and an error entry. productNode must not be
        /// null.
        /// </summary>
        private string GetPropertyValue(XmlNode productNode, string name, StringBuilder sbLog, StringBuilder sbErr)
        {
            XmlNode node; 
            node = productNode.SelectSingleNode(name);
            if (null != node) {
                sbLog.AppendFormat("Found {0}: {1}", new string[] { name,node.InnerXml });
                sbLog.AppendLine();
                return node.InnerXml;
            }

            sbErr.AppendFormat("Property {0} not found", name);
            sbLog.AppendLine();

            return string.Empty;
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Keys build up as one string, one per line. For example, writing "A" and then "B" gives
        /// "A\r\nB".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + "\r\n" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        public override string WriteKeyEnd()
        {
            string response = string.Empty;

            // For API 2.0 license upgrades, nothing is written here, because the result object
            // carries the response instead.
            if (this.HttpApiVersion == "2.0" 
                && WriteType == EWriteType.UpgradeLicense)
            {
                // We handle this by just returning a SOAP result from the ISResult object
                return string.Empty; 
            }

            // Keys are written back to the shop only when there is an HTTP context. Without one,
            // the response stays empty.
            if (null != m_context) {
                response = m_strKeys; 
                this.WriteTheResponse(m_strKeys);
            }

            return response; 
        }

        /// <summary>
        /// Under API 1.0, the result is written only when it has errors. Under other versions, it
        /// is written whenever WriteEndResponse is set, whatever its content.
        /// </summary>
        public override void WriteEnd()
        {
            if (this.HttpApiVersion == "1.0")
            {
                if (null != isResult && ( isResult.HasErrors ))
                {
                    this.WriteTheResponse(isResult.GetResult());
                }
            }
            else if (null != isResult && this.WriteEndResponse)
            {
                this.WriteTheResponse(isResult.GetResult());
            }
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            //v7.6: for Magento respond to the caller with explanatory message rather than
            //an html error page.

            WriteTheResponse(msg); 
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (this.HttpApiVersion == "1.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
            else
            {
                // This isn't needed in the 2.0 API case; just write the ECommerce Provider responses. 
            }
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Produces at most one UpdateUserInformation action, followed by one GetActivationKey
        /// action per line-item. If an exception occurs partway through, the actions gathered
        /// so far are still returned, and the message is added to errorMessage.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string xml, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            StringBuilder errBuilder = new StringBuilder();
            StringBuilder logBuilder = new StringBuilder();

            List<WebHookAction> actions = new List<WebHookAction>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            try
            {
                xmlDoc.LoadXml(xml);
                logBuilder.AppendFormat($"Loaded XML document");
                logBuilder.AppendLine();

                string checkoutId = string.Empty;
                //v8.1 Note that /order/id is not the Order ID in the UI. That's a separate order id field. 
                XmlNode ordNode = xmlDoc.SelectSingleNode("order").SelectSingleNode("order-number");
                if (null != ordNode)
                {
                    checkoutId = ordNode.InnerXml;
                    logBuilder.AppendFormat($"Found Order Number: {checkoutId}");
                    logBuilder.AppendLine();
                }
                else
                {
                    errBuilder.AppendFormat($"No Order Number found");
                    logBuilder.AppendLine();
                } // else 

                XmlNode customerNode = xmlDoc.SelectSingleNode("order/customer");
                if (null != customerNode)
                {
                    var action = GetCustomerInfo(customerNode, errBuilder, logBuilder);
                    actions.Add(action);
                }

                // Each line-item yields one action.
                XmlNodeList lineItems = xmlDoc.SelectNodes("order/line-items/line-item");
                foreach (XmlNode lineItem in lineItems)
                {
                    logBuilder.AppendFormat($"Processing first item");
                    logBuilder.AppendLine();

                    string lineString = lineItem.SelectSingleNode("sku").InnerText;
                    // A single leading '&' or '?' is removed so the SKU parses as a query string.
                    // For example, "?pid=5&ver=2" gives pid=5 and ver=2.
                    if (lineString.StartsWith("&") || lineString.StartsWith("?"))
                    {
                        lineString = lineString.Substring(1);
                    }
                    var nvc = HttpUtility.ParseQueryString(lineString);
                    logBuilder.Append($"Parsed Url Args: {lineString}");
                    logBuilder.AppendLine();

                    string quantityString = lineItem.SelectSingleNode("quantity").InnerText; 
                    // Well, we take this in at the end of the URL with calculated value. 
                    logBuilder.AppendFormat($"Parsed quantity: {quantityString}");
                    logBuilder.AppendLine();

                    var activationKeyNvc = new NameValueCollection();
                    var action = new WebHookAction() { name = "GetActivationKey", urlArgs = lineString };

                    // orderNumber and quantity are added before the SKU arguments. A
                    // NameValueCollection appends duplicate keys instead of replacing them, so a
                    // SKU that also holds quantity gives two values under that key.
                    activationKeyNvc.Add("orderNumber", checkoutId);
                    activationKeyNvc.Add("quantity", quantityString); 
                    activationKeyNvc.Add(nvc);
                    action.nvc = activationKeyNvc;
                    actions.Add(action);
                }
            }
            catch (Exception m_ex)
            {
                errBuilder.AppendFormat($"Exception in Magento WebHookHandler: {m_ex.Message}\n");
            }
            finally
            {
                errorMessage = errBuilder.ToString();
                logMessage = logBuilder.ToString();
            }
            return actions;
        }

        /// <summary>
        /// The name is built from first and last names with one space, only when both are present.
        /// For example, "Ann" and "Lee" give "Ann Lee", and "Lee" alone gives "Lee". The email is
        /// also stored on this instance for later use.
        /// </summary>
        private WebHookAction GetCustomerInfo(XmlNode customerNode, StringBuilder errBuilder, StringBuilder logBuilder)
        {
            System.Collections.Specialized.NameValueCollection xmlResponse =
                new System.Collections.Specialized.NameValueCollection();
            WebHookAction action = new WebHookAction() { name = "UpdateUserInformation" };

            string first = GetNodeString(customerNode, "first-name");
            string last = GetNodeString(customerNode, "last-name");
            string name = string.Empty;
            if (!string.IsNullOrEmpty(first)) { name = first; }
            if (!string.IsNullOrEmpty(last))
            {
                if (!string.IsNullOrEmpty(name)) { name += " "; }
                name += last;
            }
            string email = AddToNvc(xmlResponse, customerNode, "email");
            customerEmail = email;
            xmlResponse.Add("name", name);

            // Address fields are added only when a default address exists, and empty fields are
            // left out of the collection.
            XmlNode defAddress = customerNode.SelectSingleNode("default-address");
            if (null != defAddress)
            {
                AddToNvc(xmlResponse, defAddress, "company");
                AddToNvc(xmlResponse, defAddress, "phone");
                AddToNvc(xmlResponse, defAddress, "address1");
                AddToNvc(xmlResponse, defAddress, "address2");
                AddToNvc(xmlResponse, defAddress, "city");
                AddToNvc(xmlResponse, defAddress, "province");
                AddToNvc(xmlResponse, defAddress, "zip");
                AddToNvc(xmlResponse, defAddress, "country");
            }

            action.nvc = xmlResponse;
            return action;
        }

        /// <summary>
        /// Expects the tag to exist; SelectSingleNode returns null for a missing tag.
        /// </summary>
        private string GetNodeString(XmlNode parent, string tag)
        {
            return parent.SelectSingleNode(tag).InnerText;
        }

        /// <summary>
        /// Empty values are not added, but they are still returned, so callers always get a string.
        /// </summary>
        private string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string re = GetNodeString(node, tag);
            if (!string.IsNullOrEmpty(re)) { nvc.Add(tag, re); }
            return re;
        }

        #region Data Retrieval

        #region Eds and Rs between Magento and everybody
        // Regrettably Magento is not consistent vis-a-vis their use
        // of id vs Id vs ID, so it needs special override code.
        public override string OrderID
        {
            get
            {
                // A value already set, from XML or from the table, takes precedence. Otherwise the
                // query string is read and cached.
                if (!String.IsNullOrWhiteSpace(this.orderID))
                {
                    return this.orderID;
                }

                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, "OrderId");
                return orderID;
            }
        }
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(this.receiptID))
                {
                    return this.receiptID;
                }

                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "ReceiptId");
                }

                return receiptID;
            }
        }
        #endregion

        #region customer properties

        /// <summary>
        /// The email set by the webhook is returned here ahead of any request value.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerEmail))
                {
                    return this.customerEmail;
                }

                if (null != m_context)
                {
                    customerEmail = RequestQueryString(m_context.Request, "Customer_Email");
                }
                return customerEmail;
            }
        }
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerName))
                {
                    return this.customerName;
                }

                // A query-string value is returned without being cached. When Customer_Name is
                // empty, first and last names are joined with a space, so two missing parts give "
                // ".
                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 

                    string name = RequestQueryString(m_context.Request, "Customer_Name");

                    if (string.IsNullOrEmpty(name)) // compose from first and last. 
                    {
                        string first = RequestQueryString(m_context.Request, "Customer_FirstName");
                        string last = RequestQueryString(m_context.Request, "Customer_LastName");

                        name = $"{first } {last }"; 
                    }

                    return name; 
                }
                return this.customerName;
            }
        }
        public override string CustomerCompany
        { 
            get
            {
                if (!String.IsNullOrEmpty(this.customerCompany))
                {
                    return this.customerCompany;
                }

                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Company");
                }
                return this.customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerAddress1))
                {
                    return this.customerAddress1;
                }

                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Address1");
                }
                return this.customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerAddress2))
                {
                    return this.customerAddress2;
                }

                if (null != m_context)
                {
                    
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Address2");
                }
                return this.customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerCity))
                {
                    return this.customerCity;
                }

                if (null != m_context)
                {
                    
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_City");
                }
                return this.customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerState))
                {
                    return this.customerState;
                }

                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_State");
                }
                return this.customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerZip))
                {
                    return this.customerZip;
                }

                if (null != m_context)
                {
                    
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Zip");
                }
                return this.customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerCountry))
                {
                    return this.customerCountry;
                }

                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Country");
                }
                return this.customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrEmpty(this.customerPhone))
                {
                    return this.customerPhone;
                }

                if (null != m_context)
                {
                    //v6.3.2 - once again changing from Form to QueryString because now the query string
                    // contains these variables as well in addition to the form. 
                    return RequestQueryString(m_context.Request, "Customer_Phone");
                }
                return this.customerPhone;
            }
        }
        /// <summary>
        /// Always empty for this provider.
        /// </summary>
        public override string CustomerIP
        {
            get
            {
                // Not in Magento, not supported here. 
                return "";
            }
        }
        public override string CustomerNotes
        {
            get
            {
                // Not in Magento, not supported.
                return "";
            }
        }
        #endregion
        #region quantity
        /// <summary>
        /// Maps the -1 "not set" marker to a default of one. Any value already found is kept as is,
        /// so an explicit 0 from the request stays 0. The default is not written back into
        /// quantity, so RawQuantity still returns -1.
        /// </summary>
        public override int Quantity
        {
            get
            {
                int qty = RawQuantity;
                if (qty == -1)
                    qty = 1;
                return qty;
            }
        }

        /// <summary>
        /// Returns -1 when no quantity was parsed from XML or found in the request, so callers can
        /// tell "absent" from a real value. The result is cached in quantity, so the request is
        /// read only on the first call that finds something other than -1.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity; 
                }

                if (null != m_context)
                {
                    // Starts from the current value (-1 here), so when both lookups fail, or the
                    // text is not a valid integer, the -1 marker is kept rather than becoming 0.
                    int quant = quantity;
                    string quantityString = string.Empty; 
                    try
                    {
                        // The form is tried first and the query string only when the form gives
                        // nothing. Form access can throw on requests without a form body, which is
                        // why it has its own try.
                        quantityString = RequestForm(m_context.Request, "quantity");
                    }
                    catch { }
                    try
                    {
                        if (string.IsNullOrEmpty(quantityString))
                        {
                            quantityString = RequestQueryString(m_context.Request, "quantity");
                        }
                        if (!string.IsNullOrEmpty(quantityString))
                        {
                            quant = Convert.ToInt32(quantityString);
                        }
                    }
                    catch
                    {
                    }

                    quantity = quant;
                    return quantity;
                }

                return quantity; 
            }
        }
        #endregion
        #region maintenance

        /// <summary>
        /// This function looks into the query parameters to extract the name parameter.
        /// </summary>
        /// <returns></returns>
        private string ConstructKeyName(string name)
        {
            // This code actually uses the name parameter passed to it, 
            //  Search for arg than plural args

            if (null != m_context)
            {

                // tagValues is read from the form first, then from the query string. When neither
                // has it, the named parameter is looked up directly in the query string.
                string args = RequestForm(m_context.Request, "tagValues");

                if (string.IsNullOrEmpty(args))
                {
                    args = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(args))
                {
                    // The text is split on '=' only, and the pieces are read as alternating name
                    // and value. For example, "is_maintenance_plan=12" gives
                    // ["is_maintenance_plan", "12"], so a match at index 0 returns "12". Empty
                    // pieces are dropped, so "a==5" pairs "a" with "5". The name comparison
                    // ignores case.
                    char[] separator = { '=' };
                    var nvc = args.Split(separator, options: StringSplitOptions.RemoveEmptyEntries);
                    for (int idx = 0; idx + 1 < nvc.Length; idx += 2)
                    {
                        if (string.Compare(nvc[idx], name, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return nvc[idx + 1];
                        }
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, name);
                }
            }

            return string.Empty; 
        }
        /// <summary>
        /// Re-read from the request on every access when there is an HTTP context. A missing or
        /// non-numeric value gives 0. Without a context, the stored value is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (null != m_context)
                {
                    string mp = ConstructKeyName("is_maintenance_plan");
                    // Sometimes this property is based on a cart variable.
                    try
                    {
                        if (string.IsNullOrEmpty(mp))
                        {
                            this.maintenancePlan = 0; 
                        }
                        else {
                            this.maintenancePlan = Convert.ToInt32(mp);
                        }

                    }
                    catch
                    {
                        this.maintenancePlan = 0;
                    }
                }

                return maintenancePlan;
            }
        }
        #endregion

        #endregion

    }

    #endregion
}
