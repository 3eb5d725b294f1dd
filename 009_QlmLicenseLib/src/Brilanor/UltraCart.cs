/*
 * Adapts the shared e-commerce provider to XML order notifications. When payload validation is on,
 * AuthenticateUser parses the request body into an XmlDocument and compares an MD5 digest of the
 * password and the upper-cased order id with the document's md5Secret element. The order,
 * customer, quantity and maintenance-plan properties read fields under activationCodeRequest in
 * that same document, unless a value was already set from a hashtable or no request was captured.
 * ExtractArguments takes the product id, versions and features from named option entries. The
 * Write* overrides build an activationCodeResponse element around the generated keys, and how it
 * is closed depends on HttpApiVersion.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;

using System.Security.Cryptography;

using Microsoft.AspNetCore.Http;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using QlmServerHelper;

namespace Brilanor
{
    /// <summary>
    /// The XML-backed properties return early while m_request is null. m_request is assigned only
    /// in AuthenticateUser, after m_odoc has been created, so the document exists whenever those
    /// properties query it.
    /// </summary>
    public class UltraCart : ECommerceProvider
    {
        private string m_strItemID = string.Empty;
        private string m_strOrderID = string.Empty;

        /// <summary>
        /// Parsed request body. It stays null until AuthenticateUser runs with validation on, and
        /// it has no root element if the body was blank.
        /// </summary>
        private XmlDocument m_odoc = null;
        private HttpRequest m_request = null;

        /// <summary>
        /// Collects result XML through m_xmlResult into m_memoryStream. SetResultWriter hands it to
        /// the base class so that errors and results are buffered instead of being written straight
        /// away.
        /// </summary>
        protected IsResult misResult;
        private MemoryStream m_memoryStream;
        XmlTextWriter m_xmlResult;
        /// <summary>
        /// Set by WriteStart so that WriteEnd, outside API 1.0, knows the opening
        /// activationCodeResponse tag has already been written.
        /// </summary>
        private bool m_fstart = false;

        public UltraCart(QlmContext qlmContext)
            : base(qlmContext)
        {
            m_memoryStream = new MemoryStream();

            // UTF8Encoding(false) leaves out the byte-order mark, so the buffered XML begins
            // directly with markup.
            System.Text.Encoding u8 = new UTF8Encoding(false);
            m_xmlResult = new XmlTextWriter(m_memoryStream, u8);
            misResult = new IsResult(m_xmlResult, m_memoryStream);
            // Validation is off unless a caller enables it, so by default the body is neither
            // parsed nor checked against the MD5 digest.
            ValidatePayload = false;
        }

        public UltraCart(QlmContext qlmContext, HttpContext context)
            : base(qlmContext, context)
        {
            // Same buffered-writer setup as the other constructor; the HTTP context goes to the
            // base class.
            m_memoryStream = new MemoryStream();

            System.Text.Encoding u8 = new UTF8Encoding(false);
            m_xmlResult = new XmlTextWriter(m_memoryStream, u8);
            misResult = new IsResult(m_xmlResult, m_memoryStream);
            ValidatePayload = false;
        }


        /// <summary>
        /// The keys here are case-sensitive (orderId, subscriptionID), and the base class fills the
        /// shared fields first. Any exception, such as ToString on a null entry, is swallowed, and
        /// fields assigned before it keep their values.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			if(hashArguments == null)
				return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                if (hashArguments.Contains("orderId"))
                    orderID = hashArguments["orderId"].ToString();
                if(hashArguments.Contains("subscriptionID"))
				    this.receiptID = hashArguments["subscriptionID"].ToString();

            }
            catch
            {
            }
		}

		/// <summary>
		/// The base check must pass first. With validation on, a body that cannot be parsed or a
		/// digest that does not match returns false, puts a short message in strResponse and logs
		/// an event. With validation off, the base result alone decides.
		/// </summary>
		public override bool AuthenticateUser(bool validatePayload, ref string strResponse)
		{
			strResponse = string.Empty;
			if(base.AuthenticateUser(validatePayload, ref strResponse) == false)
				return false;

			if(validatePayload)				// false by default for UltraCart
			{
				EventLogTableAdapter logEvent = new EventLogTableAdapter();
				logEvent.Connection.ConnectionString = this.QlmContext.ConnectionString;

                // A new document is created on each call. If the body is empty, LoadXml is skipped
                // and every later lookup finds nothing.
                m_odoc = new XmlDocument();

                // Buffered output must be wired before anything can be written, including the
                // errors raised by later steps.
                SetResultWriter(misResult);

                try
                {
                    if (m_context != null)
                        this.m_request = m_context.Request;

                    string strXmlRequest = ReadBodyFromRequest(m_context.Request);
                    
                    if (!string.IsNullOrEmpty(strXmlRequest))
                    {
                        // A null resolver keeps LoadXml from fetching external DTDs or entities
                        // that the body refers to.
                        m_odoc.XmlResolver = null;
                        m_odoc.LoadXml(strXmlRequest);
                    }
                }
                catch (System.Exception ex)
                {
                    // A parse failure is logged together with the exception message, and the
                    // caller receives only a generic response.
                    string text = string.Format("AuthenticateUser: error loading document, Exception: {0}", ex.Message);
                    logEvent.AddEvent("UltraCart", 5, 8, System.DateTime.UtcNow, "AuthenticateUser", string.Empty, text);

                    strResponse = "XML cannot be loaded";
                    return false;
                }

				try
				{
					// The digest input is password, upper-cased order id, then password again. For
					// example, password P and order ab12 give the string PAB12P. The order id
					// comes from the hashtable, or else from the orderId element just loaded.
					string strOrderID = this.OrderID.ToUpper();
					string strKey = this.ValidPassword + strOrderID + this.ValidPassword;

                    string strHasherText = GetMD5Hash(strKey);


                    // The comparison ignores case, so an upper-case hex md5Secret still matches
                    // the lower-case output of GetMD5Hash. A missing md5Secret element yields an
                    // empty string, which never matches a 32-character digest.
                    if (CompareBytes(MD5Secret, strHasherText))
						return true;

					// The log entry holds both digests and the order id, so a mismatch can be
					// traced.
					string text = string.Format("MD5 did not match. Order: {0}, Computed MD5: {1}, Expected MD5: {2}", strOrderID, strHasherText, this.MD5Secret);
					logEvent.AddEvent("UltraCart", 50, 8, System.DateTime.UtcNow, "AuthenticateUser", string.Empty, text);	
						
					strResponse = "MD5Secret is not correct";
					return false;
				}
				catch(Exception ex)
				{
					string text = string.Format("Exception verifying MD5: {0}, ", ex.Message);
					logEvent.AddEvent("UltraCart", 55, 8, System.DateTime.UtcNow, "AuthenticateUser", string.Empty, text);	

					strResponse = "MD5Secret could not be validated.";
					return false;
				}
			}
			else
				return true;
		}

		/// <summary>
		/// Only productID, the major and minor versions, and features are assigned; the other ref
		/// parameters keep the caller's values. Each value comes from an option entry and stays
		/// unchanged when that option is absent or empty.
		/// </summary>
		public override void ExtractArguments(HttpContext context, string dateTimeFormat, ref
			int productID, ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, 
			ref string affiliateID, ref bool useSingleActivationKey)
		{
            EventLogTableAdapter logEvent = new EventLogTableAdapter();
            logEvent.Connection.ConnectionString = this.QlmContext.ConnectionString;

            // Under API 1.0, WriteError output goes into the buffered XML so that WriteEnd can
            // place it inside the response.
            if (this.HttpApiVersion == "1.0")
            {
                SetResultWriter(misResult);
            }

            try
            {
                // Convert.ToInt32 throws on non-numeric text. Values parsed before the failure
                // keep their new values, and the rest are left unchanged.
                string strTemp = this.RequestOption("is_productid");
                if (!string.IsNullOrEmpty(strTemp))
                    productID = Convert.ToInt32(strTemp);

                strTemp = this.RequestOption("is_majorversion");
                if (!string.IsNullOrEmpty(strTemp))
                    majorVersion = Convert.ToInt32(strTemp);

                strTemp = this.RequestOption("is_minorversion");
                if (!string.IsNullOrEmpty(strTemp))
                    minorVersion = Convert.ToInt32(strTemp);

                strTemp = this.RequestOption("is_features");
                if (!string.IsNullOrEmpty(strTemp))
                    features = GetSelectedFeatures(strTemp);
            }
            catch
            {
                // The caller sees only a generic message; the log records the values parsed so
                // far.
                string errorMessage = string.Format("Product not properly defined. Contact the vendor.");
                string eventText = string.Format("ExtractArguments: Product not properly defined. product id: {0} majorversion: {1} minorversion: {2} features: {3}", productID, majorVersion, minorVersion, features);
                logEvent.AddEvent("UltraCart", 20, 8, System.DateTime.UtcNow, "ExtractArguments", string.Empty, eventText);

                WriteError(errorMessage);
            }    
		}


		private string CreateErrorResult(string errorMessage)
		{
			return "<activationCodeResponse><error>" + errorMessage + "</error></activationCodeResponse>";
		}

      /// <summary>
      /// Resets the base state, records the write type and opens the root element. m_fstart then
      /// stops WriteEnd from opening the root again.
      /// </summary>
      public override void WriteStart(EWriteType writeType)
		{
            Initialize();

            WriteType = writeType;
            m_fstart = true;
            this.WriteTheResponse("<activationCodeResponse>");
		}

		/// <summary>
		/// The product id and version arguments are ignored; only the code element is opened.
		/// </summary>
		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
			this.WriteTheResponse("<code>");
		}

		/// <summary>
		/// Keys build up as CRLF-terminated lines, for example "Registration Code:
		/// K1\r\nRegistration Code: K2\r\n". Nothing is written until WriteKeyEnd.
		/// </summary>
		public override void WriteKey(string strKey)
		{
			if(this.m_strKeys.Length > 0)
				this.m_strKeys = this.m_strKeys + "Registration Code: " + strKey + "\r\n";
			else
				this.m_strKeys = "Registration Code: " + strKey + "\r\n";
		}

		/// <summary>
		/// The keys are written and code is closed only when an HTTP context exists. Without a
		/// context, nothing is written and an empty string is returned, even if keys were
		/// collected.
		/// </summary>
		public override string WriteKeyEnd()
		{
			string strKeys = string.Empty;

			if(m_context != null)
			{
				strKeys = this.m_strKeys;
				WriteTheResponse(this.m_strKeys);
				WriteTheResponse("</code>");
			}

			return strKeys;
		}

		public override void WriteEnd()
		{
            // Under API 1.0, any buffered errors are written first and then the root is closed.
            if (this.HttpApiVersion == "1.0")
            {
                if (this.isResult != null && isResult.HasErrors)
                    WriteTheResponse(this.isResult.GetResult());

                WriteTheResponse("</activationCodeResponse>");
                return;
            }
            else
            {
                // Outside API 1.0, nothing at all is written when isResult is null.
                if (this.isResult != null)
                {
                    if (WriteEndResponse == true) 
                    {
                        // Opens the root only if WriteStart has not already done so.
                        string strXmlRequest = this.m_fstart == true ? "" : "<activationCodeResponse>";

                        // Only the children of a ZenvoTor root in the buffered result are kept. A
                        // null returned for unparsable XML acts as an empty string in the
                        // concatenation below.
                        string strResponseXML = ExtractXmlContent(isResult.GetResult());

                        strXmlRequest = strXmlRequest + strResponseXML + " </activationCodeResponse>";

                        WriteTheResponse(strXmlRequest);

                        // Cleared so that a later response that skips WriteStart writes its own
                        // opening tag.
                        m_fstart = false;
                    }
                    else
                        WriteTheResponse("</activationCodeResponse>");
                }
            }
        }

		/// <summary>
		/// Outside API 1.0, no upgrade response is written.
		/// </summary>
		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			if(this.HttpApiVersion != "1.0")
				return;

			base.WriteUpgradeLicenseResponse(activationKey, msg, success);
		}

		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			base.WriteRenewSubscriptionResponse(activationKey, msg, success);
		}


        /// <summary>
        /// Returns the child nodes of a ZenvoTor root joined by newlines. For example,
        /// &lt;ZenvoTor&gt;&lt;a/&gt;&lt;b/&gt;&lt;/ZenvoTor&gt; gives "&lt;a /&gt;" and "&lt;b
        /// /&gt;" on separate lines. A root with another name gives an empty string, and unparsable
        /// input gives null after a console message.
        /// </summary>
        static string ExtractXmlContent(string xmlString)
        {
            try
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Parse(xmlString);
                System.Xml.Linq.XElement? zenvoTorElement = doc.Element("ZenvoTor");

                if (zenvoTorElement != null)
                {
                    // Concatenate the inner XML of the <ZenvoTor> tag
                    return string.Join(Environment.NewLine, zenvoTorElement.Nodes());
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (System.Xml.XmlException ex)
            {
                System.Console.WriteLine("An error occurred while parsing the XML: " + ex.Message);
                return null;
            }
        }




        /// <summary>
        /// The message is written as it is, and the activation key is ignored.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			WriteTheResponse(msg);
		}

		/// <summary>
		/// Text of activationCodeRequest/md5Secret. It is empty when the element is missing or the
		/// document was never loaded, because the null-reference exception is caught.
		/// </summary>
		private string MD5Secret
		{
			get
			{
				string md5secret = string.Empty;

                try
                {
                    XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
                    XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/md5Secret");
                    if (oldChild != null)
                        md5secret = oldChild.InnerText;
                }
                catch
				{
					md5secret = string.Empty;
				}

				return md5secret;
			}
		}

        /// <summary>
        /// Returns the cached item id when there is one, or an empty one when no request was
        /// captured. Otherwise it reads itemId from the document on every call.
        /// </summary>
        private string ItemID
        {
            get
            {
                if (m_strItemID.Length > 0 || (m_request == null))
                    return m_strItemID;

                string itemValue = string.Empty;

                try
                {
                    XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
                    XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/itemId");
                    if (oldChild != null)
                        itemValue = oldChild.InnerText;
                }
                catch
                {
                    itemValue = string.Empty;
                }

                return itemValue;

            }
        }

		/// <summary>
		/// A value set from the hashtable takes precedence. Otherwise orderId is read from the
		/// document on every call, and the result is not cached.
		/// </summary>
		public override string OrderID
		{
			get
			{
				if(orderID.Length > 0 || (m_request == null))
					return orderID;

				string orderValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
                    XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/orderId");
					if(oldChild != null)
						orderValue = oldChild.InnerText;
				}
				catch
				{
					orderValue = string.Empty;
				}

				return orderValue;
			}
		}

		public override string CustomerEmail
		{
			get
			{
				// Like the other customer properties, a non-empty field wins; otherwise the
				// element is read fresh from the document on each call.
				if(this.customerEmail.Length > 0 || (m_request == null))
					return this.customerEmail;

				string emailValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/email");
					if(oldChild != null)
						emailValue = oldChild.InnerText;
				}
				catch
				{
					emailValue = string.Empty;
				}
				
				return emailValue;
			}
		}

		/// <summary>
		/// First and last name are joined with a space. A missing part leaves a leading or trailing
		/// space, and if both are missing the result is a single space.
		/// </summary>
		public override string CustomerName
		{
			get
			{
				if(this.customerName.Length > 0 || (m_request == null))
					return this.customerName;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild1 = m_odoc.SelectSingleNode("activationCodeRequest/firstName");
					XmlNode oldChild2 = m_odoc.SelectSingleNode("activationCodeRequest/lastName");
					string strValue1 = string.Empty;
					string strValue2 = string.Empty;
					if(oldChild2 != null)
						strValue2 = oldChild2.InnerText;
					if(oldChild1 != null)
                        strValue1 = oldChild1.InnerText;

                    strValue = strValue1 + " " + strValue2;
                }
                catch
				{
					strValue = string.Empty;
				}
				
				return strValue;

			}
		}

		/// <summary>
		/// Filled from the merchantId element.
		/// </summary>
		public override string CustomerCompany
		{
			get
			{
				if(this.customerCompany.Length > 0 || (m_request == null))
					return this.customerCompany;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
                    XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/merchantId");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;

			}
		}

		public override string CustomerAddress1
		{
			get
			{
				if(this.customerAddress1.Length > 0 || (m_request == null))
					return this.customerAddress1;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/address1");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;
			}
		}

		public override string CustomerAddress2
		{
			get
			{
				if(this.customerAddress2.Length > 0 || (m_request == null))
					return this.customerAddress2;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/address2");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;
			}
		}

		public override string CustomerCity
		{
			get
			{
				if(this.customerCity.Length > 0 || (m_request == null))
					return this.customerCity;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/city");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;

			}
		}

		public override string CustomerState
		{
			get
			{
				if(this.customerState.Length > 0 || (m_request == null))
					return this.customerState;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/state");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;

			}
		}

		public override string CustomerZip
		{
			get
			{
				if(this.customerZip.Length > 0 || (m_request == null))
					return this.customerZip;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/postalCode");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}
				
				return strValue;

			}
		}

		public override string CustomerCountry
		{
			get
			{
				if(this.customerCountry.Length > 0 || (m_request == null))
					return this.customerCountry;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/country");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}

				return strValue;

			}
		}

		/// <summary>
		/// Filled from the dayPhone element.
		/// </summary>
		public override string CustomerPhone
		{
			get
			{
				if(this.customerPhone.Length > 0 || (m_request == null))
					return this.customerPhone;

				string strValue = string.Empty;

				try
				{
					XmlElement oldRoot = m_odoc.DocumentElement;	// activationCodeRequest
					XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/dayPhone");
					if(oldChild != null)
						strValue = oldChild.InnerText;
				}
				catch
				{
					strValue = string.Empty;
				}

				return strValue;

			}
		}

		/// <summary>
		/// This provider reads no IP or notes from the request, so both properties are always
		/// empty.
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
		/// Treats -1, the marker for "not yet read", as 1.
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
        /// The first call caches its result in quantity, and later calls return it even if m_odoc
        /// is loaded afterwards. The default is 1 when the document, the element or a numeric value
        /// is missing: &lt;quantity&gt;3&lt;/quantity&gt; gives 3, and
        /// &lt;quantity&gt;abc&lt;/quantity&gt; gives 1.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                quantity = 1;

                if (m_odoc != null && m_odoc.DocumentElement != null)
                {
                    XmlElement oldRoot = m_odoc.DocumentElement;    // activationCodeRequest

                    int nquantity = 1;
                    try
                    {
                        XmlNode oldChild = m_odoc.SelectSingleNode("activationCodeRequest/quantity");
                        if (oldChild != null)
                            nquantity = Convert.ToInt32(oldChild.InnerText);                            
                    }
                    catch
                    {
                        nquantity = 1;
                    }
                    quantity = nquantity;
                }

                return quantity;
            }
        }

		public override int MaintenancePlan
		{
			get
			{
				EventLogTableAdapter logEvent = new EventLogTableAdapter();
				logEvent.Connection.ConnectionString = this.QlmContext.ConnectionString;

				int nMaintenancePlan = 0;

				// Without a captured request, the plan is 0 regardless of the base value.
				if(this.m_request == null)
					return 0;		// API web service

				// A non-zero plan from the base class takes precedence over the XML options.
				nMaintenancePlan = base.MaintenancePlan;
				if(nMaintenancePlan != 0)
					return nMaintenancePlan;

				try
				{
					//-----------------------------------------------
					// activationCodeRequest/options/option
					//-----------------------------------------------
					XmlNodeList optionNodes = m_odoc.SelectNodes("activationCodeRequest/options/option");
					// Every evaluation logs the number of option nodes found.
					logEvent.AddEvent("UltraCart", 25, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty, optionNodes.Count.ToString());	

					foreach(XmlNode optionNode in optionNodes)
					{
						XmlNode nameNode = optionNode.SelectSingleNode("name");
						XmlNode valueNode = optionNode.SelectSingleNode("value");
						string strName = nameNode.InnerText;
						string strValue = valueNode.InnerText;

						// The option name is matched without regard to case. yes or 1 gives 1, no
						// or 0 gives 0, and any other value leaves 0.
						if(strName.ToLowerInvariant().CompareTo("maintenance_plan") == 0)
						{
							if(strValue.ToLower().CompareTo("yes") == 0)
								nMaintenancePlan = 1;
							else if(strValue.ToLower().CompareTo("no") == 0)
								nMaintenancePlan = 0;
							else if(strValue.ToLower().CompareTo("1") == 0)
								nMaintenancePlan = 1;
							else if(strValue.ToLower().CompareTo("0") == 0)
								nMaintenancePlan = 0;
							// Stops at the first maintenance_plan option, even when its value was
							// not recognised.
							break;
						}
					}
			
				}
                catch (System.Xml.XPath.XPathException ex)
                {
                    nMaintenancePlan = 0;
                    logEvent.AddEvent("UltraCart", 30, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty, ex.Message);
                    logEvent.AddEvent("UltraCart", 35, 8, System.DateTime.UtcNow, "MaintenancePlan", string.Empty, m_odoc.OuterXml);
				}

				return nMaintenancePlan;
			}
		}

        /// <summary>
        /// Finds an option by lower-cased name and returns its value, or an empty string when no
        /// request was captured, no option matches or XPath fails. The name may carry its value
        /// after "=". For example, a name of IS_PRODUCTID=12 matches is_productid and yields "12"
        /// ahead of any value element.
        /// </summary>
        string RequestOption(string fieldName)
        {
            EventLogTableAdapter logEvent = new EventLogTableAdapter();
            logEvent.Connection.ConnectionString = this.QlmContext.ConnectionString;

            string strValue = string.Empty;

            if (this.m_request == null)
                return "";		// API web service

            try
            {
                XmlNodeList optionNodes = m_odoc.SelectNodes("activationCodeRequest/options/option");

                foreach (XmlNode optionNode in optionNodes)
                {
                    XmlNode nameNode = optionNode.SelectSingleNode("name");
                    string strName = nameNode.InnerText.ToLowerInvariant();

                    // Only the text between the first and second "=" becomes the value, and it is
                    // already lower-cased along with the name.
                    char[] delimiter = { '=' };
                    string[] words = strName.Split(delimiter);
                    if (words.Length > 0)
                        strName = words[0];

                    //	e.g. <code>is_productid</code>

                    if (strName.CompareTo(fieldName) == 0)
                    {
                        XmlNode valueNode = optionNode.SelectSingleNode("value");
                        // Without an "=" in the name, the value element's text is used, or an
                        // empty string if that element is missing.
                        strValue = words.Length > 1 ? words[1] : (valueNode != null ? valueNode.InnerText : string.Empty);
                        break;
                    }
                }
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                logEvent.AddEvent("UltraCart", 40, 8, System.DateTime.UtcNow, "Option", string.Empty, ex.Message);
                logEvent.AddEvent("UltraCart", 45, 8, System.DateTime.UtcNow, "Option", string.Empty, m_odoc.OuterXml);
                strValue = "";  // not defined
            }

            return strValue;
        }


        /// <summary>
        /// Hashes the Encoding.Default bytes of the input and writes each of the 16 digest bytes as
        /// two lower-case hex digits, 32 characters in total.
        /// </summary>
        string GetMD5Hash(string input)
		{
            byte[] data = MD5.Create().ComputeHash(Encoding.Default.GetBytes(input));
			StringBuilder sb = new StringBuilder();
			for(int i = 0;i < data.Length; i++)
			{
				sb.Append(data[i].ToString("x2"));
			}

			return sb.ToString();
        }

		/// <summary>
		/// Ordinal string equality that ignores case; the strings are compared as hex text.
		/// </summary>
		bool CompareBytes(string md5secret, string strHasherText)
		{
            var comparer = StringComparer.OrdinalIgnoreCase;

			if(comparer.Compare(md5secret, strHasherText) == 0)
				return true;

			return false;

		}

        /// <summary>
        /// Parses "index:value" groups, separated by "," or ";", into a four-element array; "|"
        /// also separates index from value. Values that share an index are ORed together, so
        /// "0:1,0:4;2|8" gives [5,0,8,0].
        /// </summary>
        public static int[] GetSelectedFeatures(string featureList)
        {
            // Fill int array of features from form
            // We are implementing an int array of features, up to an array of 4 bit fields (values 0 to 64)
            int[] pSelectedFeatures = new int[4];       // default field

            if (!string.IsNullOrEmpty(featureList))
            {
                // Multiple bit groups can be defined
                char[] delimiter1 = new char[] { ',', ';' };    // delimit bit groups
                char[] delimiter2 = new char[] { ':', '|' };    // delimit data from arrayindex
                string[] words = featureList.Split(delimiter1, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string wordValue in words)
                {
                    try
                    {
                        // A group with a bad number, a missing part or an index outside 0–3 throws
                        // and is skipped, and the earlier groups are kept.
                        string[] pairs = wordValue.Split(delimiter2, System.StringSplitOptions.RemoveEmptyEntries);
                        int nArrayIndex = Convert.ToInt32(pairs[0]);
                        int nValue = Convert.ToInt32(pairs[1]);

                        // Handle overlap deliberately
                        pSelectedFeatures[nArrayIndex] = (pSelectedFeatures[nArrayIndex] | nValue);
                    }
                    catch
                    {
                        // ignore errant entries
                    }
                }
            }

            return pSelectedFeatures;
        }

    }
}
