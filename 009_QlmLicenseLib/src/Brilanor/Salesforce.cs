/*
 * Handles Salesforce outbound-message webhooks and answers them with a SOAP acknowledgement.
 * WebHookHandler reads the order number from the notification's sObject. GetCallResultAsync then
 * fetches that order's details through DataFunction, and ParseResponse turns them into one
 * UpdateUserInformation action followed by one GetActivationKey action per order item. Keys passed
 * to WriteKey or to the upgrade and renewal writers collect in m_strKeys, which
 * GetOutboundMessageResponse embeds in the acknowledgement that WriteEnd writes. The customer and
 * order properties return their stored fields first and fall back to the request's query string or
 * form when those are blank.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using QlcNetCore;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using XmlResolver = System.Xml.XmlResolver;


namespace Brilanor
{
    #region SF order result classes
    /// <summary>
    /// XML-serialization shape of an order, with root element Order and one element per property;
    /// error has no XmlElement attribute, so it is serialized under its member name.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "Order")]
    public class OrderResult
    {

        private string OrderIdField;

        private string OrderNumberField;

        private string CustomerIdField;

        private string CustomerNameField;

        private string CustomerEmailField;

        private string MailingStreetField;

        private string MailingCityField;

        private string MailingStateField;

        private string MailingPostalCodeField;

        private string MailingCountryField;

        private OrderItems[] OrderItemsField;

        private string errorField;
        [System.Xml.Serialization.XmlElement(ElementName = "OrderId")]
        public string OrderId
        {
            get => this.OrderIdField;
            set => this.OrderIdField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber
        {
            get => this.OrderNumberField;
            set => this.OrderNumberField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "CustomerId")]
        public string CustomerId
        {
            get => this.CustomerIdField;
            set => this.CustomerIdField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "CustomerName")]
        public string CustomerName
        {
            get => this.CustomerNameField;
            set => this.CustomerNameField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "CustomerEmail")]
        public string CustomerEmail
        {
            get => this.CustomerEmailField;
            set => this.CustomerEmailField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "MailingStreet")]
        public string MailingStreet
        {
            get => this.MailingStreetField;
            set => this.MailingStreetField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "MailingCity")]
        public string MailingCity
        {
            get => this.MailingCityField;
            set => this.MailingCityField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "MailingState")]
        public string MailingState
        {
            get => this.MailingStateField;
            set => this.MailingStateField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "MailingPostalCode")]
        public string MailingPostalCode
        {
            get => this.MailingPostalCodeField;
            set => this.MailingPostalCodeField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "MailingCountry")]
        public string MailingCountry
        {
            get => this.MailingCountryField;
            set => this.MailingCountryField = value;
        }
        [System.Xml.Serialization.XmlElement(ElementName = "OrderItems")]
        public OrderItems[] OrderItems
        {
            get => this.OrderItemsField;
            set => this.OrderItemsField = value;
        }
        public string error
        {
            get => this.errorField;
            set => this.errorField = value;
        }
    }


    /// <summary>
    /// Element type for OrderResult.OrderItems; it declares no members, so serialized items carry
    /// no child data.
    /// </summary>
    public class OrderItems
    {
    }
    #endregion
    #region SF order request classes
    /// <summary>
    /// Request shape that carries only an order number.
    /// </summary>
    public class orderRequest
    {


        private string orderNumberField;

        public string orderNumber
        {
            get => this.orderNumberField;
            set => this.orderNumberField = value;
        }
    }
    #endregion
    /// <summary>
    /// Provider that turns Salesforce order notifications into webhook actions and reports
    /// generated keys back inside the SOAP acknowledgement.
    /// </summary>
    public class Salesforce : ECommerceProvider
    {
        /// <summary>
        /// Holds the log built by the most recent WebHookHandler call; it is assigned only after
        /// the actions are collected, so a call that throws before then leaves the earlier value.
        /// </summary>
        private StringBuilder sbLog;
        /// <summary>
        /// Reads server properties, such as the product-code to product-id mapping that
        /// ParseResponse uses; WebHookHandler initializes it before parsing.
        /// </summary>
        private QlmServerPropertyMgr qlmPropMgr;

        #region Constructors and Destructors
        /// <summary>
        /// Both constructors turn on WriteResponse and build the property manager from the same QLM
        /// context the base receives.
        /// </summary>
        public Salesforce(QlmContext qlmContext) : base(qlmContext)
        {
            WriteResponse = true;
            qlmPropMgr = new QlmServerPropertyMgr(qlmContext);
        }

        public Salesforce(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            WriteResponse = true;
            qlmPropMgr = new QlmServerPropertyMgr(qlmContext);
        }
        #endregion

        /// <summary>
        /// Runs only when the arguments have no referrer entry; the form's referrer value is then
        /// stored under is_avkey, not under referrer. Empty values are not stored, and any
        /// exception becomes errorMessage instead of propagating.
        /// </summary>
        public override void ParseUrl(HttpContext context, System.Collections.Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = this.RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }
        /// <summary>
        /// The base copies its own properties first; the two keys read here then override orderID
        /// and receiptID.
        /// </summary>
        public override void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;

            base.SetPropertiesFromHashtable(hashArguments);
            // Both reads share one try, so a null orderNumber value throws on ToString, is
            // swallowed, and also skips the subscriptionid read.
            try
            {
                if (hashArguments.Contains("orderNumber"))
                {
                    this.orderID = hashArguments["orderNumber"].ToString();
                }
                if (hashArguments.Contains("subscriptionid"))
                {
                    this.receiptID = hashArguments["subscriptionid"].ToString();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Does nothing; keys are gathered only by WriteKey.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }
        /// <summary>
        /// Joins keys with semicolons, so writing A and then B leaves A;B. m_strKeys must already
        /// be non-null, because Length is read first.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (this.m_strKeys.Length > 0)
            {
                this.m_strKeys = this.m_strKeys + ";" + strKey;
            }
            else
            {
                this.m_strKeys = strKey;
            }
        }
        /// <summary>
        /// Returns the joined keys only when an HttpContext is present; without one the result is
        /// empty even if keys were written.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string result = String.Empty;
            if (m_context != null)
            {
                result = m_strKeys;
            }
            return result;
        }
        /// <summary>
        /// A result object that reports errors has its own text written; in every other case,
        /// including no result object, the SOAP acknowledgement is written.
        /// </summary>
        public override void WriteEnd()
        {
            if (this.isResult != null)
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
        /// Only API version 1.0 uses the base response. Otherwise the activation key replaces any
        /// collected keys so the acknowledgement carries it, and msg and success are not used.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (HttpApiVersion == "1.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
            else
            {
                m_strKeys = activationKey;
            }
        }
        /// <summary>
        /// Same split as the upgrade writer: version 1.0 defers to the base, otherwise m_strKeys
        /// becomes the activation key alone.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (HttpApiVersion == "1.0")
            {
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
            }
            else
            {
                m_strKeys = activationKey;
            }
        }

        /// <summary>
        /// Builds the SOAP envelope whose Body holds a notificationsResponse with Ack true. When
        /// keys exist, a qlm_license_keys element with no namespace follows as a sibling of
        /// notificationsResponse, not inside it.
        /// </summary>
        public string GetOutboundMessageResponse()
        {
            var settings = new System.Xml.XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb, settings))
            {
                // The XML declaration is written explicitly as a processing instruction, so the
                // text states UTF-8 even though it is built in a StringBuilder.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("soapenv", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                writer.WriteStartElement("soapenv", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                writer.WriteStartElement("", "notificationsResponse", "http://soap.sforce.com/2005/09/outbound");
                writer.WriteElementString("Ack", "true");
                writer.WriteEndElement();  // notificationsResponse
                // With no keys, the Body holds only the acknowledgement element.
                if (!string.IsNullOrEmpty(m_strKeys))
                {
                    writer.WriteStartElement("", "qlm_license_keys", "");
                    writer.WriteString(m_strKeys);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();  // Body
                writer.WriteEndElement();  // Envelope
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the message text directly; the activation key is not used.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Parses the SOAP notification, fetches the order, and returns the actions built from it.
        /// Errors and log text are returned through the out strings and are never thrown, so a
        /// failed parse yields an empty or partial list.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string payload, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            // Loads server properties before any parsing, because ParseResponse later looks up
            // product ids through this manager.
            qlmPropMgr.InitServerProperties();
            List<WebHookAction> actions = new List<WebHookAction>();

            try
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                // With no resolver, the document does not fetch external DTDs or entities while
                // loading the payload.
                xml.XmlResolver = null;
                xml.LoadXml(payload);

                System.Xml.XmlNamespaceManager xmlnsManager = new System.Xml.XmlNamespaceManager(xml.NameTable);
                xmlnsManager.AddNamespace("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
                string orderid = string.Empty;
                string status = String.Empty;
                // If the envelope has no Body, node is null and the next dereference throws into
                // the catch below.
                System.Xml.XmlNode node = xml.SelectSingleNode("soapenv:Envelope/soapenv:Body", xmlnsManager);
                System.Xml.XmlNamespaceManager xmlnsManager2 = new System.Xml.XmlNamespaceManager(xml.NameTable);
                xmlnsManager2.AddNamespace("sf", "urn:sobject.enterprise.soap.sforce.com");
                // The indexer returns the first child element named Notification, so only the
                // first notification in a message is processed. With none, orderid stays empty and
                // no actions are created.
                System.Xml.XmlNode rnode = node.FirstChild["Notification"];
                if (rnode != null)
                {
                    // The sObject element is cast without a null check; a Notification lacking
                    // sObject throws, and the catch below records it, returning no actions.
                    System.Xml.XmlElement el = (System.Xml.XmlElement)rnode["sObject"];
                    System.Xml.XmlNode orderNode = el.SelectSingleNode("sf:OrderNumber", xmlnsManager2);
                    if (orderNode != null)
                    {
                        orderid = orderNode.InnerText;
                    }
                    System.Xml.XmlNode statusNode = el.SelectSingleNode("sf:Status", xmlnsManager2);
                    if (statusNode != null)
                    {
                        status = statusNode.InnerText;
                    }
                }
                // Status is read and logged only; it does not affect which actions are created.
                sbLog.AppendFormat("Order ID: {0}, Status: {1}", orderid, status);
                sbLog.AppendLine();
                if (!string.IsNullOrEmpty(orderid))
                {
                    // call GetOrderDetails and get the order information.
                    var result = GetCallResultAsync(orderid, sbError, sbLog);
                    if (result != null)
                    {
                        // Reading Result blocks until the fetch has finished and then copies its
                        // actions into this call's list.
                        foreach(WebHookAction action in result.Result)
                        {
                            actions.Add(action);
                        }
                    }
                }
                sbLog.AppendFormat("Created {0} webhook actions.", actions.Count);
                sbLog.AppendLine();
                // Publishes this call's log on the instance after the actions are collected.
                this.sbLog = sbLog;
                // Logs the acknowledgement as it would be built from whatever m_strKeys holds at
                // this moment.
                sbLog.AppendFormat("Response to SF: {0}", GetOutboundMessageResponse());
            }
            catch (System.Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
                sbLog.AppendLine();
                sbError.AppendFormat("Exception: {0}\n", ex.Message);
            }
            finally
            {
                // The log is returned even when parsing fails, along with anything the catch
                // block recorded.
                logMessage = sbLog.ToString();
                errorMessage = sbError.ToString();
            }
            return actions;
        }

        /// <summary>
        /// Returns the customer action followed by one action per order item. Failures are logged
        /// and added to sbError rather than thrown, so a failed fetch still returns the customer
        /// action with empty values.
        /// </summary>
        public async Task<List<WebHookAction>> GetCallResultAsync(string orderid, StringBuilder sbError, StringBuilder sbLog)
        {
            List<WebHookAction> actions = new List<WebHookAction>(2);
            try
            {
                WebHookAction createCustomerAction = new WebHookAction();
                // Added first, so the customer update always sits at index 0, ahead of the key
                // actions.
                createCustomerAction.name = "UpdateUserInformation";
                createCustomerAction.nvc = new NameValueCollection();
                actions.Add(createCustomerAction);
                // Three of the logged values are replaced by asterisks; only the user name and the
                // provider URL appear in the log.
                sbLog.AppendFormat("Calling Salesforce with {0}, {1}, {2}, {3}, {4}\n",
                    "***", 
                    "***", 
                    User, 
                    "***", 
                    ProviderUrl);
                sbLog.AppendLine();
                // Waiting on the task makes the fetch synchronous, so ParseResponse runs only
                // after the order details have arrived.
                var task = new DataFunction(ProviderApiKey, ProviderSharedKey, User, Password, ProviderUrl, sbError, sbLog).GetOrderDetails(orderid);
                task.Wait();
                CallResponseResult result = task.Result;
                string response = string.Empty;
                if (!string.IsNullOrEmpty(result.responseText))
                {
                    // Drops the first and last character of the response text, so a 12-character
                    // text leaves the 10 inside. A one-character text makes Substring throw, which
                    // the catch below records.
                    response = result.responseText.Substring(1, result.responseText.Length - 2);
                    sbLog.Append(response);
                    sbLog.AppendLine();
                    sbLog.AppendFormat("Parsing response");
                    sbLog.AppendLine();
                    ParseResponse(response, actions, createCustomerAction, orderid, sbLog);
                }
                else
                {
                    sbLog.Append("Got empty response.");
                    sbLog.AppendLine();
                    sbError.Append("Received an empty response from Salesforce.");
                }
            }
            catch(Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}\n", ex.Message);
                sbError.AppendFormat("Exception: {0}\n", ex.Message);
            }
            return actions;
        }

        /// <summary>
        /// Reads the order XML directly by element names, fills the customer action, and appends
        /// one GetActivationKey action per OrderItems/OrderItem element. Missing ProductCode or
        /// Quantity elements, or a quantity that does not convert, throw to the caller.
        /// </summary>
        public void ParseResponse(string response, List<WebHookAction> actions, WebHookAction createCustomerAction, string orderid, StringBuilder sbLog)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(response);
            // The document's first child node is treated as the order element, and every lookup
            // below is relative to it.
            var root = xmlDoc.FirstChild;
            // Starts from the provider's stored email, so key actions still carry an address when
            // the response has none.
            string email = this.customerEmail;
            if (createCustomerAction != null)
            {
                // AddToNvc's returned value is what gets logged; a non-empty CustomerEmail return
                // also becomes the email used for the key actions.
                string s = AddToNvc(createCustomerAction.nvc, root, "CustomerName");
                sbLog.AppendFormat("Parsed customer name: {0}", s);
                s = AddToNvc(createCustomerAction.nvc, root, "CustomerEmail");
                sbLog.AppendFormat("Parsed customer email: {0}", s);
                if (!string.IsNullOrEmpty(s))
                {
                    email = s;
                }
            }
            // With no matching nodes, the loop adds nothing and only the customer action remains.
            var nodes = root.SelectNodes("OrderItems/OrderItem");
            foreach (System.Xml.XmlNode n in nodes)
            {
                WebHookAction action = new WebHookAction();
                action.name = "GetActivationKey";
                action.nvc = new NameValueCollection();
                actions.Add(action);

                string code = n.SelectSingleNode("ProductCode").InnerText;
                // Maps the product code to a product id through the server property
                // salesforce_pid_ plus the code, for example salesforce_pid_ABC for code ABC.
                // Unmapped codes give an empty id.
                string pid = this.qlmPropMgr.GetServerProperty(this.m_context, "custom", "salesforce_pid_" + code, "");
                action.urlArgs = pid;
                
                // The quantity is parsed as a decimal and truncated to an int, so 2.0 and 2.7 both
                // become 2. Convert.ToDecimal uses the current culture, so the decimal separator
                // follows it.
                decimal quantity = Convert.ToDecimal(n.SelectSingleNode("Quantity").InnerText);
                action.nvc.Add("quantity", ((int)quantity).ToString());
                action.nvc.Add("orderNumber", orderid);
                // Each key action asks for mail to be sent to the customer email added below.
                action.sendMail = true;
                // This uses the email just parsed into the customer action, or the customerEmail
                // field when none was parsed.
                action.nvc.Add("is_email", email);
            }
        }


        #region Public Properties
        /// <summary>
        /// A blank orderID is read from the orderNumber query value and stored, so later reads skip
        /// the request.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, "orderNumber");
                    }
                }
                return orderID;
            }
        }

        /// <summary>
        /// Same lazy fill as OrderID, using the subscriptionid query value.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "subscriptionid");
                    }
                }
                return receiptID;
            }
        }

        /// <summary>
        /// Only null or empty counts as missing here, so a whitespace-only email is returned
        /// unchanged; a query value found is stored in the field.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (string.IsNullOrEmpty(customerEmail))
                {
                    if (m_context != null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, "CustomerEmail");
                    }
                }
                return customerEmail;
            }
        }

        /// <summary>
        /// Unlike OrderID and CustomerEmail, this getter and the address getters below return the
        /// query value without storing it, so each read goes back to the request.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerName))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(this.m_context.Request, "CustomerName");
                    }
                }
                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerCompany))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Company");
                    }
                }
                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerAddress1))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Address1");
                    }
                }
                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerAddress2))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Address2");
                    }
                }
                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerCity))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "City");
                    }
                }
                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerState))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "State");
                    }
                }
                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerZip))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Zip");
                    }
                }
                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerCountry))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Country");
                    }
                }
                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.customerPhone))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, "Phone");
                    }
                }
                return customerPhone;
            }
        }

        /// <summary>
        /// Always empty for this provider.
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
        /// Turns a missing quantity into 1. The 1 is also written to the field, so afterwards
        /// RawQuantity returns 1 rather than -1 and no longer reads the request.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    quantity = 1;
                }
                return quantity;
            }
        }
        /// <summary>
        /// The value -1 marks a quantity not yet read. The form value is tried first, then the
        /// query string. A value that does not convert leaves -1, so the request is read again on
        /// the next call.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity == -1)
                {
                    if (m_context != null)
                    {
                        int q = quantity;
                       
                        string qty = String.Empty;
                        try
                        {
                            qty = RequestForm(this.m_context.Request, "quantity");
                        }
                        catch { }
                        try
                        {

                            if (String.IsNullOrEmpty(qty)) {
                                qty = RequestQueryString(this.m_context.Request, "quantity");
                            }
                            if (!String.IsNullOrEmpty(qty))
                            {
                                q = Convert.ToInt32(qty);
                            }
                        }
                        catch { }
                        
                        quantity = q;
                    }
                }
                return quantity;
            }
        }

        /// <summary>
        /// Looks up a named value in the tagValues field, taken from the form or else the query
        /// string. Without tagValues, the name is read from the query string instead; with
        /// tagValues present but no match, the result is empty and no fallback is tried.
        /// </summary>
        private string GetTransactionVariable(string varname)
        {
            if (m_context != null)
            {
                string tagValues = RequestForm(m_context.Request, "tagValues");
                if (String.IsNullOrEmpty(tagValues))
                {
                    tagValues = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(tagValues))
                {
                    string[] split = { "=" };
                    // tagValues is split on "=" only, and entries are taken as name, value pairs,
                    // for example "a=1=b=2" gives a→1 and b→2. Names compare case-insensitively.
                    // Empty pieces are removed, which shifts the pairing, and a trailing name with
                    // no value is ignored.
                    string[] tagValueParts = tagValues.Split(split, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < tagValueParts.Length; i += 2)
                    {
                        if (string.Compare(tagValueParts[i], varname, true) == 0)
                        {
                            return tagValueParts[i + 1];
                        }
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, varname);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Recomputed on every read when a request is present: a missing value or one that does not
        /// convert gives 0. Without an HttpContext, the stored value is returned as it stands.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string maintPlan = GetTransactionVariable("is_maintenance_plan");
                    try
                    {
                        if (String.IsNullOrEmpty(maintPlan))
                        {
                            this.maintenancePlan = 0;
                        }
                        else
                        {
                            this.maintenancePlan = Convert.ToInt32(maintPlan);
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

    }


}
