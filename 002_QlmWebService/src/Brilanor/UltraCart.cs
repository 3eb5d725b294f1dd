/*
 * Turns an UltraCart order notification into license-server input and formats the reply. When
 * AuthenticateUser is asked to validate the payload, it loads the request body as XML into xxslt,
 * records the request and checks an MD5 value against the order's email node. After that, the
 * customer, order, quantity, maintenance-plan and product-option getters answer from that document
 * through Order/... XPath lookups; a value already set from arguments takes precedence. The Write*
 * overrides then build an UpgradeResponse document, or, for API versions other than "1.0", a
 * comma-separated run of license fragments.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Threading.Channels;
using System.Collections;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Brilanor;
using System.Collections.Generic;
using CalneLio.EventLogDsTableAdapters;
using Microsoft.EntityFrameworkCore;
using QlmWebService;

namespace Brilanor
{
    /// <summary>
    /// Provider for UltraCart orders: it reads order fields from the parsed XML body and writes
    /// UpgradeResponse XML. AuthenticateUser with payload validation must run before the XML-backed
    /// getters. Until then xxslt is null and m_request is unset, so those getters fall back to
    /// their stored fields or defaults.
    /// </summary>
    public class UltraCart : ECommerceProvider
    {
        /// <summary>
        /// Order XML parsed from the request body in AuthenticateUser; each Order/... getter
        /// queries this document.
        /// </summary>
        private XmlDocument xxslt;
        /// <summary>
        /// Set only in AuthenticateUser. While it is null, the customer and order getters return
        /// their stored fields, and MaintenancePlan and GetUltraCartOptionValue return 0 or empty
        /// without touching the XML.
        /// </summary>
        private HttpRequest m_request;
        protected IsResult misResult;
        /// <summary>
        /// Buffer behind xmlTextWriter; misResult writes its XML here.
        /// </summary>
        private MemoryStream xmlStringStream;
        private XmlTextWriter xmlTextWriter;
        /// <summary>
        /// True until the first license fragment is written after WriteStart. WriteEnd uses it so
        /// that only later fragments get a leading comma.
        /// </summary>
        private bool bFirstTime;

        private string notArgument = string.Empty;
        private string transactionId = string.Empty;

        public UltraCart(QlmServerHelper.QlmContext qlmContext)
            : base(qlmContext)
        {
           
            // Both constructors build the same writer chain: misResult writes through
            // xmlTextWriter into xmlStringStream, encoded as UTF-8 with no byte-order mark.
            xmlStringStream = new System.IO.MemoryStream();

            Encoding encoding;
            encoding = new UTF8Encoding(false);

            xmlTextWriter = new XmlTextWriter(xmlStringStream, encoding);

            misResult = new IsResult(xmlTextWriter, xmlStringStream);
            
            // Payload checking is off by default; callers must turn it on for AuthenticateUser to
            // see the order XML.
            ValidatePayload = false;
        }

        public UltraCart(QlmServerHelper.QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {

            // Same writer setup as the single-argument constructor, with the HTTP context also
            // handed to the base class.
            xmlStringStream = new System.IO.MemoryStream();

            Encoding encoding;
            encoding = new UTF8Encoding(false);

            xmlTextWriter = new XmlTextWriter(xmlStringStream, encoding);

            misResult = new IsResult(xmlTextWriter, xmlStringStream);

            ValidatePayload = false;
        }
        /// <summary>
        /// Copies generic arguments through the base class, then lets explicit orderid and
        /// receiptid arguments set those fields. A null table does nothing. Any exception is
        /// swallowed, leaving whichever fields were assigned before it.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                if (HashtableArgExists(hashArguments, "orderid"))
                {
                    orderID = GetArgument(hashArguments, "orderid");
                }

                if (HashtableArgExists(hashArguments, "receiptid"))
                {
                    receiptID = GetArgument(hashArguments, "receiptid");
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs the base authentication first and returns false at once if it fails, keeping the
        /// base's response text. With validatePayload it parses the body and compares a computed
        /// hash of ValidPassword + OrderID + ValidPassword against the Order/email text. Without
        /// it, base success is enough.
        /// </summary>
        public override bool AuthenticateUser(bool validatePayload, ref string strResponse)
        {
            bool bResult = false;

            strResponse = string.Empty;

            if (false == base.AuthenticateUser(validatePayload, ref strResponse))
            {
                return false;
            }

            if (validatePayload)
            {
                // Event-log adapter pointed at this context's database, used for every failure
                // logged below.
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                ((System.Data.Common.DbConnection)adapter.Connection).ConnectionString = QlmContext.ConnectionString;
                xxslt = new XmlDocument();

                // Routes result output into this provider's own XML buffer before any parsing can
                // fail.
                this.SetResultWriter(misResult);

                try
                {
                    if (m_context != null)
                    {
                        this.m_request = m_context.Request;
                    }

                    string requestBody = ReadBodyFromRequest(m_context.Request);

                    // An empty body leaves xxslt as an empty document, so every Order/... lookup
                    // later finds nothing.
                    if (false == string.IsNullOrEmpty(requestBody))
                    {
                        // With a null resolver the loader fetches no external DTDs or entities
                        // named in the posted XML.
                        xxslt.XmlResolver = null;
                        xxslt.LoadXml(requestBody);
                    }
                   
                }
                catch (Exception ex)
                {
                    // A body that is not well-formed XML lands here; the full exception goes to
                    // the log, and the caller only gets a generic message.
                    string strMessage = string.Format("Internal exception. {0}", ex.ToString());
                    adapter.AddEvent("UltraCart", 5, 8, DateTime.UtcNow, "AuthenticateUser", string.Empty, strMessage);
                    bResult = false;
                    strResponse = "Internal server error.";
                    return bResult;
                }

                try
                {
                    // OrderID falls back to Order/uid from the XML just loaded, unless an orderid
                    // argument already set it.
                    string baseXml = this.OrderID;
                    string stringToHash;

                    // The password goes on both sides of the order id. For example, password P and
                    // order 42 hash the string "P42P".
                    stringToHash = ValidPassword + baseXml + ValidPassword;

                    string computedHash = GenerateVerificationHash(stringToHash);

                    // Case-insensitive comparison, so an uppercase hex digest in the payload also
                    // matches the lowercase computed value.
                    if (false == this.HashIsTheSame(notEmailBody, computedHash))
                    {
                        // The log entry records the order id and the value received from the
                        // payload.
                        string msg = string.Format("Password check failed. {0} {1}", baseXml, notEmailBody);
                        adapter.AddEvent("UltraCart", 50, 8, DateTime.UtcNow, "AuthenticateUser", string.Empty, msg);
                        bResult = false;
                        strResponse = "Password check failed.";
                    }
                    else
                    {
                        bResult = true;
                    }
                }
                catch (Exception ex)
                {
                    string strMessage = string.Format("Internal error computing the payload hash. {0}", ex.ToString());
                    adapter.AddEvent("UltraCart", 55, 8, DateTime.UtcNow, "AuthenticateUser", string.Empty, strMessage);

                    strResponse = "Internal error.";
                    bResult = false;
                }
            }
            else
            {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Reads product id, major and minor version and a feature list from cart option attributes
        /// such as "is_productid=12". Options that are missing leave the ref values as the caller
        /// passed them. On any conversion failure, values parsed before the failure stay set, the
        /// details are logged and a generic error is written through WriteError.
        /// </summary>
        public override void ExtractArguments(HttpContext context, string dateTimeFormat, ref int productID, ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID, ref bool useSingleActivationKey)
        { 
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
            ((System.Data.Common.DbConnection)adapter.Connection).ConnectionString = QlmContext.ConnectionString;

            // Only API version "1.0" redirects output to the XML buffer; other versions keep the
            // current result writer.
            if ("1.0" == this.HttpApiVersion)
            {
                this.SetResultWriter(misResult);
            }

            try
            {
                string str = GetUltraCartOptionValue("is_productid");

                if (false == String.IsNullOrEmpty(str))
                {
                    // Convert.ToInt32 throws on non-numeric text, which sends control to the catch
                    // below.
                    productID = Convert.ToInt32(str);
                }

                str = GetUltraCartOptionValue("is_majorversion");

                if (false == String.IsNullOrEmpty(str))
                {
                    majorVersion = Convert.ToInt32(str);
                }

                str = GetUltraCartOptionValue("is_minorversion");

                if (false == String.IsNullOrEmpty(str))
                {
                    minorVersion = Convert.ToInt32(str);
                }

                str = GetUltraCartOptionValue("is_features");

                if (false == String.IsNullOrEmpty(str))
                {
                    // Parsed from the same lowercased option text, such as "0:1,1:2".
                    features = GetSelectedFeatures(str);
                }
            }
            catch
            {
                string msg = String.Format("Product not properly defined. Contact the vendor.");
                string err = String.Format("ExtractArguments: Product not properly defined. product id: {0} majorversion: {1} minorversion: {2} features: {3}",
                    productID, majorVersion, minorVersion, features);
                adapter.AddEvent("UltraCart", 20, 8, DateTime.UtcNow, "ExtractArguments", string.Empty, err);
                WriteError(msg);
            }
        }
        /// <summary>
        /// Builds a failed UpgradeResponse with an empty ActivationKey and the message inserted
        /// as-is between the ErrorMessage tags.
        /// </summary>
        string GenerateErrorResponse(string errorMessage)
        {
            string str;

            string strResultTemplate =
                "<UpgradeResponse>" +
                "<Result>Failure</Result>" +
                "<ErrorMessage>{0}</ErrorMessage>" +
                "<ActivationKey />" +
                "</UpgradeResponse>";

            str = string.Format(strResultTemplate, errorMessage);

            return str;
        }
        /// <summary>
        /// Starts a response: resets base state, records the write type, re-arms the comma logic
        /// and opens the UpgradeResponse root. WriteEnd closes that root on the paths that write
        /// it.
        /// </summary>
        public override void WriteStart(EWriteType writeType)
        {
            Initialize();

            WriteType = writeType;

            bFirstTime = true;

            WriteTheResponse("<UpgradeResponse>");
        }
        /// <summary>
        /// Opens the Keys element; the product and version arguments are not used here.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            WriteTheResponse("<Keys>");
        }
        /// <summary>
        /// Buffers each key as a Key element in m_strKeys. Nothing is written until WriteKeyEnd, so
        /// the keys keep their call order; for example, keys A then B give
        /// "&lt;Key&gt;A&lt;/Key&gt;&lt;Key&gt;B&lt;/Key&gt;".
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length <= 0)
            {
                m_strKeys = string.Format("<Key>{0}</Key>", strKey);
            }
            else
            {
                m_strKeys = String.Format("{0}<Key>{1}</Key>", m_strKeys, strKey);
            }
        }
        /// <summary>
        /// Writes the buffered keys and closes Keys, but only when an HTTP context exists. The
        /// returned string is the buffered key XML, or empty when there is no context.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string writtenKeys = string.Empty;

            if (null != m_context)
            {
                writtenKeys = this.m_strKeys;
                WriteTheResponse(this.m_strKeys);
                WriteTheResponse("</Keys>");
            }
            return writtenKeys;
        }
        /// <summary>
        /// API "1.0" appends any error result, then closes UpgradeResponse. Other versions do this
        /// only when WriteEndResponse is false. When it is true, they write just the
        /// SoftwareLicense contents of the result, with a comma before every fragment after the
        /// first, and leave the root unclosed.
        /// </summary>
        public override void WriteEnd()
        {
            string temp = string.Empty;

            if (string.Equals(this.HttpApiVersion, "1.0"))
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
                WriteTheResponse("</UpgradeResponse>");
            }
            else
            {
                if (null != isResult)
                {
                    if (this.WriteEndResponse)
                    {
                        // For example, two calls after one WriteStart write "X" and then ",Y".
                        string temp2 = (bFirstTime == true) ? "" : ",";
                        temp = ExtractSoftwareLicense(isResult.GetResult());

                        temp2 += temp;

                        WriteTheResponse(temp2);
                        bFirstTime = false;
                    }
                    else
                    {
                        WriteTheResponse("</UpgradeResponse>");
                    }
                }
            }
        }
        /// <summary>
        /// Only API "1.0" writes an upgrade response here; other versions write nothing from this
        /// call.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (String.Equals(this.HttpApiVersion, "1.0"))
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }
        /// <summary>
        /// Pull out just the license node
        /// </summary>
        private string ExtractSoftwareLicense(string xmlString)
        {
            try
            {
                XElement parsedXElement = XElement.Parse(xmlString);
                XElement xSoftwareLicense = parsedXElement.Descendants("SoftwareLicense").FirstOrDefault();

                if (xSoftwareLicense != null)
                {
                    return string.Join("", xSoftwareLicense.Nodes());
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (System.Xml.XmlException xmlException)
            {
                Console.WriteLine("XmlException_ " + xmlException);

                return null;
            }
        }
        /// <summary>
        /// Writes the message text directly; the activation key is not written.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }
        /// <summary>
        /// Text of Order/email from the order XML. AuthenticateUser compares it with the computed
        /// hash, so the payload must carry the digest in that node. Any failure, including no
        /// parsed document yet, yields an empty string.
        /// </summary>
        private string notEmailBody
        {
            get
            {
                var body = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode notXmlNode = xxslt.SelectSingleNode("Order/email");

                    if (notXmlNode != null)
                    {
                        body = notXmlNode.InnerText;
                    }
                }
                catch
                {
                    body = string.Empty;
                }

                return body;
            }
        }
        /// <summary>
        /// Returns notArgument when it is non-empty or when no request has been recorded; otherwise
        /// it returns the Order/access_key text, or empty on any failure.
        /// </summary>
        private string notSignature
        {
            get
            {
                if (notArgument.Length > 0 || this.m_request == null)
                {
                    return notArgument;
                }

                var signature = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode notXmlNode = xxslt.SelectSingleNode("Order/access_key");

                    if (notXmlNode != null)
                    {
                        signature = notXmlNode.InnerText;
                    }
                }
                catch
                {
                    signature = string.Empty;
                }

                return signature;
            }
        }
        /// <summary>
        /// A stored order id wins; otherwise the id comes from Order/uid. With no request recorded,
        /// the stored value is returned even if it is empty.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if ((orderID.Length > 0) || (this.m_request == null))
                {
                    return orderID;
                }

                var orderId = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode orderXmlNode = xxslt.SelectSingleNode("Order/uid");

                    if (orderXmlNode != null)
                    {
                        orderId = orderXmlNode.InnerText;
                    }
                }
                catch
                {
                    orderId = string.Empty;
                }

                return orderId;
            }
        }
        /// <summary>
        /// Same precedence as OrderID, with Order/email as the XML source. That is the same node
        /// AuthenticateUser compares against the hash.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if ((customerEmail.Length > 0) || (this.m_request == null))
                {
                    return customerEmail;
                }

                var customerEmailTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode customerEmailXmlNode = xxslt.SelectSingleNode("Order/email");

                    if (customerEmailXmlNode != null)
                    {
                        customerEmailTemp = customerEmailXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerEmailTemp = string.Empty;
                }

                return customerEmailTemp;
            }
        }
        /// <summary>
        /// Joins Order/b_firstname and Order/b_lastname with one space. A missing node counts as
        /// empty, so an order with neither gives " ", which is non-empty.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if ((customerName.Length > 0) || (this.m_request == null))
                {
                    return customerName;
                }

                var name = string.Empty;
                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode firstNameXmlNode = xxslt.SelectSingleNode("Order/b_firstname");
                    XmlNode lastNameXmlNode = xxslt.SelectSingleNode("Order/b_lastname");

                    string fname = string.Empty;

                    string lname = string.Empty;

                    if (lastNameXmlNode != null)
                    {
                        lname = lastNameXmlNode.InnerText;
                    }

                    if (firstNameXmlNode != null)
                    {
                        fname = firstNameXmlNode.InnerText;
                    }
                    name = String.Format("{0} {1}", fname, lname);
                }
                catch
                {
                    name = string.Empty;
                }

                return name;
            }
        }
        /// <summary>
        /// Stored company, else Order/b_company; empty on failure.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if ((customerCompany.Length > 0) || (this.m_request == null))
                {
                    return customerCompany;
                }

                var customerCompanyTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode customerCompanyXmlNode = xxslt.SelectSingleNode("Order/b_company");

                    if (customerCompanyXmlNode != null)
                    {
                        customerCompanyTemp = customerCompanyXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerCompanyTemp = string.Empty;
                }

                return customerCompanyTemp;
            }
        }
        /// <summary>
        /// Stored first address line, else Order/b_address1; empty on failure.
        /// </summary>
        public override string CustomerAddress1
        {
            get
            {
                if ((customerAddress1.Length > 0) || (this.m_request == null))
                {
                    return customerAddress1;
                }

                var customerAddress1Temp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode address1XmlNode = xxslt.SelectSingleNode("Order/b_address1");

                    if (address1XmlNode != null)
                    {
                        customerAddress1Temp = address1XmlNode.InnerText;
                    }
                }
                catch
                {
                    customerAddress1Temp = string.Empty;
                }

                return customerAddress1Temp;
            }
        }
        /// <summary>
        /// Stored second address line, else Order/b_address2; empty on failure.
        /// </summary>
        public override string CustomerAddress2
        {
            get
            {
                if ((customerAddress2.Length > 0) || (this.m_request == null))
                {
                    return customerAddress2;
                }

                var customerAddress2Temp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode address2XmlNode = xxslt.SelectSingleNode("Order/b_address2");

                    if (address2XmlNode != null)
                    {
                        customerAddress2Temp = address2XmlNode.InnerText;
                    }
                }
                catch
                {
                    customerAddress2Temp = string.Empty;
                }
                return customerAddress2Temp;
            }
        }
        /// <summary>
        /// Stored city, else Order/b_city; empty on failure.
        /// </summary>
        public override string CustomerCity
        {
            get
            {
                if ((customerCity.Length > 0) || (this.m_request == null))
                {
                    return customerCity;
                }

                var customerCityTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode cityXmlNode = xxslt.SelectSingleNode("Order/b_city");

                    if (cityXmlNode != null)
                    {
                        customerCityTemp = cityXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerCityTemp = string.Empty;
                }

                return customerCityTemp;
            }
        }
        /// <summary>
        /// Stored state, else Order/b_state; empty on failure.
        /// </summary>
        public override string CustomerState
        {
            get
            {
                if ((customerState.Length > 0) || (this.m_request == null))
                {
                    return customerState;
                }

                var customerStateTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode stateXmlNode = xxslt.SelectSingleNode("Order/b_state");

                    if (stateXmlNode != null)
                    {
                        customerStateTemp = stateXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerStateTemp = string.Empty;
                }

                return customerStateTemp;
            }
        }
        /// <summary>
        /// Stored postal code, else Order/b_zip; empty on failure.
        /// </summary>
        public override string CustomerZip
        {
            get
            {
                if ((customerZip.Length > 0) || (this.m_request == null))
                {
                    return customerZip;
                }

                var customerZipTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode zipXmlNode = xxslt.SelectSingleNode("Order/b_zip");

                    if (zipXmlNode != null)
                    {
                        customerZipTemp = zipXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerZipTemp = string.Empty;
                }
                return customerZipTemp;
            }
        }
        /// <summary>
        /// Stored country, else Order/b_country; empty on failure.
        /// </summary>
        public override string CustomerCountry
        {
            get
            {
                if ((customerCountry.Length > 0) || (this.m_request == null))
                {
                    return customerCountry;
                }

                var customerCountryTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode countryXmlNode = xxslt.SelectSingleNode("Order/b_country");

                    if (countryXmlNode != null)
                    {
                        customerCountryTemp = countryXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerCountryTemp = string.Empty;
                }

                return customerCountryTemp;
            }
        }
        /// <summary>
        /// Stored phone, else Order/b_phone; empty on failure.
        /// </summary>
        public override string CustomerPhone
        {
            get
            {
                if ((customerPhone.Length > 0) || (this.m_request == null))
                {
                    return customerPhone;
                }

                var customerPhoneTemp = string.Empty;

                try
                {
                    xxslt.SelectSingleNode("Order");

                    XmlNode phoneXmlNode = xxslt.SelectSingleNode("Order/b_phone");

                    if (phoneXmlNode != null)
                    {
                        customerPhoneTemp = phoneXmlNode.InnerText;
                    }
                }
                catch
                {
                    customerPhoneTemp = string.Empty;
                }

                return customerPhoneTemp;
            }
        }
        /// <summary>
        /// UltraCart payloads supply no customer IP or notes here, so both getters return empty
        /// strings.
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
        /// Caches RawQuantity in the quantity field and maps a remaining -1 to 1.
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
        /// The value -1 in quantity means "not yet read". The first call sets 1, then replaces it
        /// with Order/total_qty when an Order element exists. Non-numeric text falls back to 1.
        /// Later calls return the cached value without reparsing.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity == -1)
                {
                    quantity = 1;

                    // With no parsed order, or no Order root, the cached value stays 1.
                    if ((xxslt != null) && (xxslt.SelectSingleNode("Order") != null))
                    {
                        int nQty = 1;

                        try
                        {
                            XmlNode quantityXmlNode = xxslt.SelectSingleNode("Order/total_qty");
                            if (quantityXmlNode != null)
                            {
                                nQty = Convert.ToInt32(quantityXmlNode.InnerText);
                            }
                        }
                        catch
                        {
                            nQty = 1;
                        }
                        quantity = nQty;
                    }
                }
                return quantity;
            }
        }
        /// <summary>
        /// Returns 0 when no request has been recorded. Otherwise a non-zero plan from the base
        /// class wins, and only then are cart entries inspected.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                if (m_request != null)
                {
                    ((System.Data.Common.DbConnection)adapter.Connection).ConnectionString = QlmContext.ConnectionString;
                }
                else
                {
                    return 0;
                }

                int nMaintenancePlan = 0;

                // First check the XPath and see if the maintenance plan is defined

                nMaintenancePlan = base.MaintenancePlan;

                if (nMaintenancePlan != 0)
                {
                    return nMaintenancePlan;
                }

                try
                {
                    // Logs how many cart entries the order holds before scanning them.
                    XmlNodeList xmlNodeList = xxslt.SelectNodes("Order/cart");

                    adapter.AddEvent("UltraCart", 25, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty,
                        xmlNodeList.Count.ToString());

                    // Walks the entries with an explicit enumerator; the finally block disposes it
                    // when it implements IDisposable, even after a break.
                    IEnumerator ienumerator = xmlNodeList.GetEnumerator();
                    try
                    {
                        while (ienumerator.MoveNext())
                        {
                            XmlNode node = (XmlNode)ienumerator.Current;

                            XmlNode attributeXmlNode = node.SelectSingleNode("attribute");
                            XmlNode attribute2XmlNode = node.SelectSingleNode("attribute_2");

                            // Each cart entry is read for both an attribute and an attribute_2
                            // child.
                            string sNode1 = attributeXmlNode.InnerText;
                            string sNode2 = attribute2XmlNode.InnerText;

                            // The lowercased attribute text is compared against the literal here.
                            // When they match, attribute_2 chooses 1 or 0, and the scan ends after
                            // that entry whether or not any plan text matched.
                            if (0 == string.Compare(sNode1.ToLower(), "UCDemo"))
                            {
                                if (0 == string.Compare(sNode2.ToLower(), "Monthly license"))
                                {
                                    nMaintenancePlan = 1;
                                    break;
                                }

                                if (0 == string.Compare(sNode2.ToLower(), "Annual license"))
                                {
                                    nMaintenancePlan = 0;
                                    break;
                                }

                                if (0 == string.Compare(sNode2.ToLower(), "One year maintenance"))
                                {
                                    nMaintenancePlan = 1;
                                    break;
                                }

                                if (0 == string.Compare(sNode2.ToLower(), "Perpetual"))
                                {
                                    nMaintenancePlan = 0;
                                }
                                break;
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = ienumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                catch (System.Xml.XPath.XPathException xpathException)
                {
                    nMaintenancePlan = 0;
                    adapter.AddEvent("UltraCart", 30, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty, xpathException.ToString());
                    adapter.AddEvent("UltraCart", 35, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty, xxslt.OuterXml);
                }
                return nMaintenancePlan;
            }
        }
        /// <summary>
        /// Finds the first cart entry whose attribute, lowercased and split on '=', has a key equal
        /// to optionId, and returns its second piece. For example, "IS_MajorVersion=3" yields "3"
        /// for "is_majorversion". The result is lowercased too, and anything after a second '=' is
        /// dropped.
        /// </summary>
        private string GetUltraCartOptionValue(string optionId)
        {
            string sResult;

            var adapter = new EventLogTableAdapter();
            ((System.Data.Common.DbConnection)adapter.Connection).ConnectionString = QlmContext.ConnectionString;

            sResult = string.Empty;

            // Without a recorded request there is no order XML to search.
            if (m_request == null)
            {
                return string.Empty;
            }

            try
            {
                XmlNodeList xListImages = xxslt.SelectNodes("Order/cart");

                foreach (XmlNode xNode in xListImages)
                {
                    XmlNode xnNode = xNode.SelectSingleNode("attribute");

                    string s = xnNode.InnerText.ToLower();

                    char[] separators = "=".ToCharArray();
                    string[] parts = s.Split(separators);

                    if (parts.Length != 0)
                    {
                        s = parts[0];
                    }

                    // string.Compare here is case-sensitive, so optionId must already be lowercase
                    // to match the lowercased attribute.
                    if (0 == string.Compare(s, optionId))
                    {
                        sResult = parts[1];
                        break;
                    }
                }
            }
            catch (System.Xml.XPath.XPathException xpathException)
            {
                adapter.AddEvent("UltraCart", 40, 8, System.DateTime.UtcNow, "GetUltraCartOptionValue", string.Empty, xpathException.ToString());
                adapter.AddEvent("UltraCart", 45, 8, System.DateTime.UtcNow, "GetUltraCartOptionValue", string.Empty, xxslt.OuterXml);
                sResult = "";
            }

            return sResult;
        }

        /// <summary>
        /// Encodes the input as big-endian UTF-16, hashes it with MD5 and returns the 16 digest
        /// bytes as 32 lowercase hex characters.
        /// </summary>
        private string GenerateVerificationHash(string input)
        {
            StringBuilder builder = null;

            byte[] bytes = System.Text.Encoding.BigEndianUnicode.GetBytes(input);
            byte[] source = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);

            builder = new StringBuilder();
            for (int i = 0; i < source.Length; i++)
            {
                builder.Append(source[i].ToString("x2"));
            }
            return builder.ToString();
        }
        /// <summary>
        /// Uses invariant-culture, case-insensitive comparison, so hex digests differing only in
        /// letter case count as equal.
        /// </summary>
        private bool HashIsTheSame(string serverHash, String payloadHash)
        {
            StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

            if (0 == comparer.Compare(serverHash, payloadHash))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a four-slot feature mask array from "index:value" pairs separated by ',' or ';',
        /// with ':' or '|' inside a pair. Values for the same index are OR'd together. For example,
        /// "0:1,0:4;2|8" gives {5,0,8,0}.
        /// </summary>
        public static int[] GetSelectedFeatures(string featureList)
        {
            int[] features = new int[4];

                if (false == string.IsNullOrEmpty(featureList))
                {
                    // First get the pairs
                    char[] sep1 = new char[] { ',', ';' };
                    char[] sep2 = new char[] { ':', '|' };

                    // Empty pieces from doubled separators are dropped before parsing.
                    var featuresArray = featureList.Split(sep1, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < featuresArray.Length; i++)
                    {
                        string pairs = featuresArray[i];

                        // A pair with non-numeric parts, a missing value or an index outside 0-3
                        // throws and is skipped, leaving the other slots as they are.
                        try
                        {
                            string[] arrayPair = pairs.Split(sep2, StringSplitOptions.RemoveEmptyEntries);

                            int index = Convert.ToInt32(arrayPair[0]);
                            int nFeature = Convert.ToInt32(arrayPair[1]);

                            features[index] |= nFeature;
                        }
                        catch
                        {
                            // Just ignore
                        }
                    }
                }

            return features;
        }
    }
}
