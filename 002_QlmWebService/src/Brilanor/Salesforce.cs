/*
 * Adapts the license server's e-commerce provider to Salesforce outbound messages. WebHookHandler
 * parses the incoming SOAP notification for an order id and name. GetCallResultAsync fetches the
 * order details through DataFunction, and ParseResponse turns them into one customer action plus
 * one order-details action per line item, with product ids looked up from server properties. Keys
 * produced during fulfilment collect in m_strKeys through WriteKey or the upgrade and renew
 * writers, and GetOutboundMessageResponse wraps them in the XML acknowledgement that WriteEnd
 * sends back. Most customer properties read a cached field first and fall back to the request
 * query string when an HTTP context exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using Microsoft.AspNetCore.Http;

using Google;
using QlmCommonLib;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;

namespace Brilanor
{
    /// <summary>
    /// m_strKeys, m_context, isResult and the customer fields are not declared here, so they come
    /// from the base provider that these overrides extend.
    /// </summary>
    public class Salesforce : ECommerceProvider
    {
        /// <summary>
        /// Refers to the same StringBuilder that WebHookHandler logs into, so anything appended to
        /// that builder after the assignment also shows up here.
        /// </summary>
        private StringBuilder webHookLog;

        /// <summary>
        /// Built per instance from the context; WebHookHandler calls InitServerProperties on it
        /// before ParseResponse reads the item-code mappings.
        /// </summary>
        QlmServerPropertyMgr propertyManager;

        public Salesforce(QlmContext qlmContext)
            : base(qlmContext)
        {
            // Both constructors set WriteResponse and build the property manager the same way; the
            // second also hands the HTTP context to the base so the request-reading properties can
            // use it.
            WriteResponse = true;
            propertyManager = new QlmServerPropertyMgr(qlmContext);
        }

        public Salesforce(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            WriteResponse = true;
            propertyManager = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// The referrer form field is stored under the "is_avkey" key, not under "referrer", so the
        /// guard skips the lookup only when the caller already put a "referrer" entry in the table.
        /// Any exception, such as one from reading the form, is reported through errorMessage with
        /// a prefix instead of being thrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (hashArguments.Contains("referrer") == false)
                {
                    // Save the referrer
                    string referrer = RequestForm(context.Request, "referrer");
                    if (string.IsNullOrEmpty(referrer) == false)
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
        /// A null table returns before the base runs. Otherwise the base assignment happens first
        /// and these two keys are applied afterwards, so they take precedence. A null value makes
        /// ToString throw; the empty catch swallows it, and a failure on orderid also skips the
        /// receiptid read.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (null == hashArguments)
            {
                return;
            }

            base.SetPropertiesFromHashtable(hashArguments);

            try
            {
                if (hashArguments.ContainsKey("orderid"))
                {
                    orderID = hashArguments["orderid"].ToString();
                }
                
                if (hashArguments.ContainsKey("receiptid"))
                {
                    receiptID = hashArguments["receiptid"].ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes nothing; keys are instead collected by WriteKey and returned together by
        /// WriteKeyEnd or inside the outbound response.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // we will return a list of license keys back to the storefront
        }

        /// <summary>
        /// The first key is stored as it is, and each later key is appended after a separator from
        /// the resource table; for keys A then B the result is A, separator, B.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = string.Concat(m_strKeys, StringResourceLookup.GetResourceString(118065), strKey);
            }
            else
            {
                // save the main license to return
                m_strKeys = strKey;
            }
        }

        /// <summary>
        /// Returns the collected keys only when an HTTP context is present; with no context the
        /// result is an empty string even if keys were written.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string sResponse = string.Empty;
            if (m_context != null)
            {
                sResponse = m_strKeys;
            }

            return sResponse;
        }

        /// <summary>
        /// A result with errors is sent as its own text; in every other case, including a null
        /// isResult, the Salesforce acknowledgement XML is sent, carrying m_strKeys if any were
        /// collected.
        /// </summary>
        public override void WriteEnd()
        {
            if (isResult != null)
            {
                if (isResult.HasErrors)
                {
                    WriteTheResponse(isResult.GetResult());
                }
                else
                {
                    WriteTheResponse(GetOutboundMessageResponse());
                }
            }
            else
            {
                WriteTheResponse(GetOutboundMessageResponse());
            }
        }

        /// <summary>
        /// Only the API version matched by the resource string gets the base behaviour; for any
        /// other version the activation key replaces whatever m_strKeys holds, so it is what
        /// GetOutboundMessageResponse later embeds. The renew writer below compares against a
        /// different resource string.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (StringResourceLookup.GetResourceString(117846).Equals(HttpApiVersion))
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
            else
            {
                m_strKeys = activationKey;
            }    
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (StringResourceLookup.GetResourceString(129086).Equals(HttpApiVersion))
            {
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
            }
            else
            {
                m_strKeys = activationKey;
            }
        }

        /// <summary>
        /// Builds the acknowledgement returned to Salesforce: a fixed nesting of elements whose
        /// names and namespaces come from the resource table, with the collected keys added as one
        /// extra element when m_strKeys is not empty.
        /// </summary>
        public string GetOutboundMessageResponse()
        {
            StringBuilder sb;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            // Disposing the writer at the end of the using block flushes it into sb and closes the
            // outermost element, which is opened but never explicitly ended, so sb.ToString() must
            // come after the block.
            using (XmlWriter writer = XmlWriter.Create(sb = new StringBuilder(), settings))
            {
                writer.WriteStartElement(StringResourceLookup.GetResourceString(129054), StringResourceLookup.GetResourceString(129268));
                writer.WriteStartElement(StringResourceLookup.GetResourceString(70979), StringResourceLookup.GetResourceString(70971), StringResourceLookup.GetResourceString(73631));
                writer.WriteStartElement(StringResourceLookup.GetResourceString(70979), StringResourceLookup.GetResourceString(73235), StringResourceLookup.GetResourceString(73631));
                writer.WriteStartElement("", StringResourceLookup.GetResourceString(123480), StringResourceLookup.GetResourceString(71022));
                writer.WriteElementString(StringResourceLookup.GetResourceString(67438), StringResourceLookup.GetResourceString(66943));
                // Closes the fourth element once its single fixed child is written; the keys
                // element that follows sits beside it inside the third element, not inside it.
                writer.WriteEndElement();
                if (!string.IsNullOrEmpty(m_strKeys))
                {
                    writer.WriteStartElement("", StringResourceLookup.GetResourceString(66895), "");
                    writer.WriteString(m_strKeys);
                    writer.WriteEndElement();
                }
                // These two calls end the third and second elements; the first is closed when the
                // writer is disposed.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sends the message text at once and ignores the activation key, unlike the upgrade and
        /// renew writers, which store the key.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Runs synchronously: the async detail fetch is waited on through Task.Result.
        /// errorMessage gets the sbError text on success or the exception message on failure, and
        /// logMessage always receives the log builder's text from the finally block, so partial
        /// logs survive a failure. The actions gathered before any exception are still returned.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string payload, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            List<WebHookAction> actions = new List<WebHookAction>();
            StringBuilder sbError = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            // Loads the server properties so that ParseResponse can map item codes to product ids.
            propertyManager.InitServerProperties();
            try
            {

                // load the outbound message sent by Salesforce
                XmlDocument oXmlDoc = new XmlDocument();
                // With no resolver the document does not fetch external DTDs or entities named in
                // the payload.
                oXmlDoc.XmlResolver = null;
                oXmlDoc.Load(new StringReader(payload));

                // Namespace manager is necessary because the field we're looking for has a namespace.
                XmlNamespaceManager namespaceMgrMessage = new XmlNamespaceManager(oXmlDoc.NameTable);
                // Both managers share the document's NameTable; "notify" addresses the
                // outbound-message envelope and "sf" below addresses the object fields inside the
                // notification.
                namespaceMgrMessage.AddNamespace("notify", "http://soap.sforce.com/2005/09/outbound");

                string orderid = string.Empty;
                string receiptid = string.Empty;

                XmlNode message = oXmlDoc.SelectSingleNode(StringResourceLookup.GetResourceString(69058), namespaceMgrMessage);
                XmlNamespaceManager namespaceMgrsObject = new XmlNamespaceManager(oXmlDoc.NameTable);
                namespaceMgrsObject.AddNamespace("sf", "urn:sobject.enterprise.soap.sforce.com");

                // Assumes the outbound message node exists and has a child; if the selection finds
                // nothing, message is null and the resulting exception is caught below and
                // reported through errorMessage, and the caller gets an empty action list with
                // whatever log text was gathered so far.
                XmlNode notification = message.FirstChild[StringResourceLookup.GetResourceString(68707)];
                // A message without this child leaves orderid empty, so no detail call is made and
                // only the log lines are written.
                if (notification != null)
                {
                    // If the notification lacks this child, sfMessage is null and the next
                    // SelectSingleNode throws, which ends in the same reported-exception path.
                    XmlElement sfMessage = notification[StringResourceLookup.GetResourceString(68859)];

                    // Id becomes the order id used for the detail lookup, and Name becomes the
                    // receipt id, which is only logged here.
                    XmlNode id = sfMessage.SelectSingleNode("sf:Id", namespaceMgrsObject);
                    if (id != null)
                    {
                        orderid = XmlUtils.GetXmlNodeText(id);
                    }
                    XmlNode receipt = sfMessage.SelectSingleNode("sf:Name", namespaceMgrsObject);
                    if (receipt != null)
                    {
                        receiptid = XmlUtils.GetXmlNodeText(receipt);
                    }
                }

                sb.AppendFormat("<orderdetails orderid=\"{0}\" receiptid=\"{1}\"/>", orderid, receiptid);
                sb.AppendLine();

                // Without an order id no actions are produced and the pass line reports 0.
                if (string.IsNullOrEmpty(orderid) == false)
                {
                    // GetCallResultAsync catches its own exceptions, so its task completes with a
                    // list; call.Result blocks this thread until then.
                    Task<List<WebHookAction>> call = GetCallResultAsync(orderid, sbError, sb);
                    if (call != null)
                    {
                        foreach (WebHookAction action in call.Result)
                        {
                            actions.Add(action);
                        }
                    }
                }

                // Records actions.Count under the attribute named orderid; for one order with two
                // line items this is 3, the customer action plus two detail actions.
                sb.AppendFormat("<pass orderid=\"{0}\"/>", actions.Count);
                sb.AppendLine();
                webHookLog = sb;

                // Appending after webHookLog was set still reaches it, since both refer to the
                // same builder.
                sb.AppendFormat("<outbound result=\"{0}\"/>", this.GetOutboundMessageResponse());
                errorMessage = sbError.ToString();
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                logMessage = sb.ToString();
            }

            return actions;
        }

        /// <summary>
        /// Always starts the list with a CreateCustomerSforceQLM action whose collection stays
        /// empty until ParseResponse fills it, so even a failed call returns that one action.
        /// DataFunction is given both builders, and errors end up in sbError and sbLog rather than
        /// being thrown.
        /// </summary>
        public async Task<List<WebHookAction>> GetCallResultAsync(string orderid, StringBuilder sbError, StringBuilder sbLog)
        {
            List<WebHookAction> actions = new List<WebHookAction>();

            WebHookAction action = new WebHookAction();

            try
            {
                // The shared key and password slots are written as asterisks, so only the api key,
                // user and URL reach the log.
                sbLog.AppendFormat("\t<Salesforce_QLM_Listener app_key=\"{0}\" app_secret=\"{1}\" username=\"{2}\" password=\"{3}\" server_url=\"{4}\"/>\r\n", ProviderApiKey, "********", User, "********", ProviderUrl);
                sbLog.AppendLine();

                action.name = "CreateCustomerSforceQLM";
                action.nvc = new NameValueCollection();
                actions.Add(action);

                // Make the service call.
                DataFunction df = new DataFunction(ProviderApiKey, ProviderSharedKey, User, Password, ProviderUrl, sbError, sbLog);

                CallResponseResult crr = await df.GetOrderDetails(orderid);

                // An empty response adds an error message from the resource table to sbError and
                // produces no detail actions.
                if (string.IsNullOrEmpty(crr.responseText))
                {
                    sbLog.AppendFormat("\r\n\t<No_Response>Web service call to get order details failed!</No_Response>\r\n");
                    sbLog.AppendLine();
                    sbError.Append(StringResourceLookup.GetResourceString(127691));
                }
                else
                {
                    // Drops the first and last characters of the response text before parsing; a
                    // text of length 10 yields the 8 characters at positions 1 through 8. A
                    // one-character text gives Substring a negative length and throws, which the
                    // catch below logs.
                    string response = crr.responseText.Substring(1, crr.responseText.Length - 2);

                    sbLog.Append(response);
                    sbLog.AppendLine();
                    sbLog.AppendFormat(StringResourceLookup.GetResourceString(127496));
                    sbLog.AppendLine();
                    ParseResponse(response, actions, action, orderid, sbLog);
                }
            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("\t<Exception>{0}</Exception>\r\n", ex.Message);
                sbError.AppendFormat("\t<Exception>{0}</Exception>\r\n", ex.Message);
            }

            return actions;
        }

        /// <summary>
        /// Loads the order XML, fills the customer action's collection from the root node, then
        /// adds one CreateOrderDetailsSforceQLM action per lineItem. Any XML error propagates to
        /// the catch in GetCallResultAsync, leaving whatever actions were added before it.
        /// </summary>
        public void ParseResponse(string response, List<WebHookAction> actions, WebHookAction createCustomerAction, string orderid, StringBuilder sbLog) 
        {
            // Extract information from the order details response.
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.XmlResolver = null;
            oXmlDoc.Load(new StringReader(response));
            XmlNode tempBody = oXmlDoc.FirstChild;

            if (createCustomerAction != null)
            {
                // AddToNvc receives the customer action's collection and the root node; the first
                // and last names it returns are echoed into the log.
                string firstname = AddToNvc(createCustomerAction.nvc, tempBody, "firstName");
                string lastname = AddToNvc(createCustomerAction.nvc, tempBody, "lastName");

                sbLog.AppendFormat("\t<firstname>{0}</firstname>\r\n", firstname);
                sbLog.AppendFormat("\t<lastname>{0}</lastname>\r\n", lastname);
            }

            // The absolute //order/lineItems/lineItem path searches the whole document whatever
            // tempBody is; with no matches only the customer action remains.
            foreach (XmlNode line in tempBody.SelectNodes("//order/lineItems/lineItem"))
            {
                WebHookAction action = new WebHookAction();
                action.name = "CreateOrderDetailsSforceQLM";
                action.nvc = new NameValueCollection();
                // Each action is added to the list before it is filled, so an exception part way
                // through leaves a partly filled entry.
                actions.Add(action);

                string itemCode = XmlUtils.GetXmlNodeText(line.SelectSingleNode("itemCode"));
                // The item code picks a server property in the ecommerce section; item code ABC
                // reads key sforceABC, and a missing key gives an empty string, which becomes
                // urlArgs.
                string productIDs = propertyManager.GetServerProperty(m_context, "ecommerce", string.Format("sforce{0}", itemCode), "");
                action.urlArgs = productIDs;

                string quant = XmlUtils.GetXmlNodeText(line.SelectSingleNode("quantity")).Trim();
                // The trimmed text is converted by ConvertUtils and then written back as a string,
                // so " 3 " is stored as "3".
                int quantity = QlmCommonLib.ConvertUtils.ToInt32(quant);
                action.nvc.Add("quantity", Convert.ToString(quantity));
                action.nvc.Add("orderid", orderid);
                // Reads the customerEmail field, not the CustomerEmail property, so no request
                // lookup happens here; it holds whatever was set earlier.
                action.nvc.Add("customer_email", customerEmail);
                action.sendMail = true;
            }
        }

        /// <summary>
        /// Returns the cached id when it is set; otherwise reads the query string and caches the
        /// result, so later reads skip the request.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (string.IsNullOrEmpty(orderID) == false)
                {
                    return orderID;
                }

                if (m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81848));
                }

                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                if (string.IsNullOrEmpty(receiptID) == false)
                {
                    return receiptID;
                }

                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81793));
                }

                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                if (string.IsNullOrEmpty(customerEmail) == false)
                {
                    return customerEmail;
                }

                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81522));
                }

                return customerEmail;
            }
        }

        /// <summary>
        /// Unlike the order, receipt and email getters above, this getter and the customer getters
        /// after it return the query-string value without storing it, so each read repeats the
        /// lookup while the field stays empty.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (string.IsNullOrEmpty(customerName) == false)
                {
                    return customerName;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81503));
                }

                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (string.IsNullOrEmpty(customerCompany) == false)
                {
                    return customerCompany;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81486));
                }

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress1) == false)
                {
                    return customerAddress1;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(81464));
                }

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress2) == false)
                {
                    return customerAddress2;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(74186));
                }

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrEmpty(customerCity) == false)
                {
                    return customerCity;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76633));
                }

                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrEmpty(customerState) == false)
                {
                    return customerState;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76625));
                }

                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrEmpty(customerZip) == false)
                {
                    return customerZip;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76617));
                }

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrEmpty(customerCountry) == false)
                {
                    return customerCountry;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76598));
                }

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrEmpty(customerPhone) == false)
                {
                    return customerPhone;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76782));
                }

                return customerPhone;
            }
        }

        /// <summary>
        /// Always empty; neither the IP nor the notes are taken from the request.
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
        /// Maps RawQuantity's unset value -1 to 1, so a missing or unparsable quantity counts as 1;
        /// any other value, including 0, is returned as it is.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    return 1;
                }

                return quantity;
            }
        }

        /// <summary>
        /// -1 marks the quantity as not yet read. The form field is tried first and the query
        /// string second; a read failure or non-numeric text leaves value at -1. For example,
        /// quantity=5 caches 5, while quantity=abc stores -1, so the next read tries the request
        /// again.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }

                if (m_context != null)
                {
                    int value = quantity;
                    string text = string.Empty;
                    try
                    {
                        text = RequestForm(m_context.Request, StringResourceLookup.GetResourceString(76737));
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (string.IsNullOrEmpty(text))
                        {
                            text = RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76737));
                        }

                        if (string.IsNullOrEmpty(text) == false)
                        {
                            value = Convert.ToInt32(text);
                        }
                    }
                    catch
                    {
                    }

                    quantity = value;
                    return quantity;
                }

                return quantity;
            }
        }

        /// <summary>
        /// Looks for property inside one packed request value, split on '=' and read as name and
        /// value pairs, comparing names case-insensitively; for plan=3 the parts are plan and 3, so
        /// 3 is returned. When the packed value is absent the property is read directly from the
        /// query string. With no context, or no matching name, the result is empty.
        /// </summary>
        private string GetRequestProperty(string property)
        {
            if (m_context != null)
            {
                string values = RequestForm(m_context.Request, StringResourceLookup.GetResourceString(76354));
                if (string.IsNullOrEmpty(values))
                {
                    values = RequestQueryString(m_context.Request, StringResourceLookup.GetResourceString(76354));
                }

                if (string.IsNullOrEmpty(values) == false)
                {
                    char[] separator = new char[] { '=' };
                    // RemoveEmptyEntries can shift the pairing: x==plan=2 splits into x, plan and
                    // 2, so x pairs with plan and the odd trailing 2 is ignored.
                    string[] parts = values.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    for (int index = 0; index + 1 < parts.Length; index += 2)
                    {
                        if (string.Compare(parts[index], property, true) == 0)
                        {
                            return parts[index + 1];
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
        /// Recomputed on every read when a context exists: empty or non-numeric text gives 0. With
        /// no context the stored maintenancePlan is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string plan = GetRequestProperty(StringResourceLookup.GetResourceString(76444));
                    try
                    {
                        if (string.IsNullOrEmpty(plan))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(plan);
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
