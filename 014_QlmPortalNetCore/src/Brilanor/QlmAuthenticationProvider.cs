namespace Brilanor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.AspNetCore.Http;
    using QlmLicenseLib;
    using QlmServerHelper;
    using QlmUtils;

    /// <summary>
    /// The Custom Authentication Provider class that inherits core methods from the <see cref="ECommerceProvider"/> 
    /// class and can be modified / customized for your WebHook implementation.
    /// </summary>
    public class QlmAuthenticationProvider : ECommerceProvider
    {
        /// <summary>
        /// A <see cref="string"/> containing the XML declaration.
        /// </summary>
        private const string XmlHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        /// <summary>
        /// A <see cref="string"/> that holds a header result in XML format.
        /// </summary>
        private string headerString = string.Empty;

        /// <summary>
        /// A <see cref="string"/> that holds a body result in XML format.
        /// </summary>
        private string bodyString = string.Empty;

        /// <summary>
        /// A <see cref="string"/> that holds a footer result in XML format.
        /// </summary>
        private string footerString = string.Empty;

        #region constructors

        /// <summary>
        /// Instantiates a new instance of the <see cref="QlmAuthenticationProvider"/> class using the 
        /// specified <see cref="QlmContext"/> object.
        /// </summary>
        /// <param name="qlmContext">The <see cref="QlmContext"/> object.</param>
        public QlmAuthenticationProvider(QlmContext qlmContext)
            : base(qlmContext)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="QlmAuthenticationProvider"/> class using the 
        /// specified <see cref="QlmContext"/> and <see cref="HttpContext"/> objects.
        /// </summary>
        /// <param name="qlmContext">The <see cref="QlmContext"/> object.</param>
        /// <param name="m_context">The <see cref="HttpContext"/> object.</param>
        public QlmAuthenticationProvider(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
        }

        #endregion constructors

        #region core methods

        /// <summary>
        /// Overloaded method called to parse the current context sent from QLM
        /// </summary>
        /// <param name="context">Inbound <see cref="HttpContext"/> from QLM User Portal or QLM Web Client</param>
        /// <param name="hashArguments">A <see cref="Hashtable"/> containing the arguments sent</param>
        /// <param name="errorMessage">The <see cref="string"/> containing the error message returned 
        /// to the calling application.</param>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // An explicit referrer argument takes precedence. The form is read only when it is
                // absent, and its value is stored under is_avkey. An empty form value leaves the
                // table unchanged.
                if (!hashArguments.Contains("referrer"))
                {
                    // get the referring key activation key as a FORM argument
                    string referringKey = this.RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referringKey))
                    {
                        hashArguments["is_avkey"] = referringKey;
                    }
                }
            }
            catch (Exception ex)
            {
                // This assigns rather than appends, so any earlier text in errorMessage is
                // replaced.
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        /// <summary>
        /// Call this method to write any header to the output stream that must precede 
        /// others that will be written anywhere from the initial processing of the <see cref="ResultDataMgr"/> 
        /// through the call to <see cref="WriteEnd"/>
        /// </summary>
        /// <param name="writeType">The <see cref="EWriteType"/> that is specified by the 
        /// 'result' querystring parameter.</param>
        public override void WriteStart(EWriteType writeType)
        {
            this.Initialize();

            // Assigned, not appended, so a repeated WriteStart discards the previous header. This
            // line resets only the header.
            this.headerString = $"<{QlmSettings.QlmSqlServerProcedureWrapper}>";
            WriteType = writeType;
        }

        /// <summary>
        /// Call this method to write any header for the new activation key
        /// </summary>
        /// <param name="nProductID">The product ID for this activation key</param>
        /// <param name="nMajorVersion">The major version of the product</param>
        /// <param name="nMinorVersion">The minor version of the product</param>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            this.headerString += XmlHeader;
        }

        /// <summary>
        /// Call this method to write the key that was activated
        /// </summary>
        /// <param name="strKey">The actual new activation key</param>
        public override void WriteKey(string strKey)
        {
            // A null or empty key writes nothing, so no empty key node appears in the body.
            if (!string.IsNullOrEmpty(strKey))
            {
                string results = $"<{Literals.KeyNodeName}>";
                // The doubled braces survive interpolation as a literal {0}, which string.Format
                // then fills with strKey. The key is passed as an argument, so braces inside it
                // are not treated as format items.
                results += string.Format($"<{Literals.KeyValue}>{{0}}</{Literals.KeyValue}>", strKey);
                results += $"</{Literals.KeyNodeName}>";

                // add in the body string
                this.bodyString += results;
            }
        }

        /// <summary>
        /// Call this method to write any footer  that must succeed 
        /// others that will be written anywhere from the initial processing of the <see cref="ResultDataMgr"/> 
        /// through the call to <see cref="WriteEnd"/>
        /// </summary>
        /// <returns>The result string.</returns>
        public override string WriteKeyEnd()
        {
            string resultString = string.Empty;
            // The closing wrapper goes into the footer, and WriteEnd checks for it before adding
            // another. The returned string is always empty.
            this.footerString += $"</{QlmSettings.QlmSqlServerProcedureWrapper}>";
            return resultString;

        }

        /// <summary>
        /// A method to write a message to the output stream.
        /// </summary>
        /// <param name="msg">The message</param>
        public override void WriteMessage(string msg)
        {
            var resultString = $"<{Literals.MessageNodeName}>{msg}</{Literals.MessageNodeName}>";
            this.bodyString += resultString;

            // Each message is kept in the body and also mirrored to isResult when present, so
            // whichever output WriteEnd chooses carries it.
            if (this.isResult != null)
            {
                this.isResult.WriteRaw(resultString);
            }
        }

        /// <summary>
        /// A method to write an error message to the response.
        /// </summary>
        /// <param name="msg">The message</param>
        public override void WriteError(string msg)
        {
            // Same pattern as WriteMessage, but under the error node name.
            var resultString = $"<{Literals.ErrorNodeName}>{msg}</{Literals.ErrorNodeName}>";
            this.bodyString += resultString;

            if (this.isResult != null)
            {
                this.isResult.WriteRaw(resultString);
            }
        }

        /// <summary>
        /// A method to write an error message to the response.
        /// </summary>
        /// <param name="msg">The message</param>
        /// <param name="errorCode">The error code to append (such as a SQL procedure has returned)</param>
        public override void WriteError(string msg, int errorCode)
        {
            string resultString;
            if (this.isResult != null)
            {
                // The SQL error code node is written before the error node. Both paths build the
                // same string and differ only in mirroring it to isResult.
                resultString = $"<{Literals.SqlErrorCodeNodeName}>{errorCode}</{Literals.SqlErrorCodeNodeName}><{Literals.ErrorNodeName}>{msg}</{Literals.ErrorNodeName}>";
                this.bodyString += resultString;
                this.isResult.WriteRaw(resultString);
                return;
            }

            resultString = $"<{Literals.SqlErrorCodeNodeName}>{errorCode}</{Literals.SqlErrorCodeNodeName}><{Literals.ErrorNodeName}>{msg}</{Literals.ErrorNodeName}>";
            this.bodyString += resultString;
        }

        /// <summary>
        /// Call this method to write the footer XML to the output stream, generally called at the very end of the 
        /// processing.
        /// </summary>
        /// <seealso cref="WriteKeyEnd"/>
        public override void WriteEnd()
        {
            if (this.HttpApiVersion == "V2")
            {
                if (this.isResult != null)
                {
                    // In V2 the accumulated isResult output is sent only when nothing was written
                    // to the body. Otherwise the header, body and footer strings are sent, even
                    // though messages and errors were also mirrored into isResult.
                    if (string.IsNullOrEmpty(this.bodyString))
                    {
                        this.WriteTheResponse(this.isResult.GetResult());
                        return;
                    }
                }

                // The closing wrapper tag is added only if neither the body nor the footer already
                // holds it, so a footer written by WriteKeyEnd, or a body replaced by
                // WriteReleaseLicenseResponse, is not closed twice.
                if (!bodyString.Contains($"</{QlmSettings.QlmSqlServerProcedureWrapper}>"))
                {
                    if (!this.footerString.Contains($"</{QlmSettings.QlmSqlServerProcedureWrapper}>"))
                    {
                        this.footerString += $"</{QlmSettings.QlmSqlServerProcedureWrapper}>";
                    }
                }
                this.WriteTheResponse(this.headerString + bodyString + this.footerString);
                return;
            }

            // Outside V2 the isResult output wins whenever its ZenvoTor node has
            // content. The string buffers are used only as a fallback.
            if (this.isResult != null)
            {
                if (!this.IsZenvoTorNodeEmpty(this.isResult.GetResult()))
                {
                    this.WriteTheResponse(this.isResult.GetResult());
                    return;
                }
            }

            if (!this.bodyString.Contains($"</{QlmSettings.QlmSqlServerProcedureWrapper}>"))
            {
                if (!this.footerString.Contains($"</{QlmSettings.QlmSqlServerProcedureWrapper}>"))
                {
                    this.footerString += $"</{QlmSettings.QlmSqlServerProcedureWrapper}>";
                }
            }
            this.WriteTheResponse(this.headerString + this.bodyString + this.footerString);
        }

        /// <summary>
        /// Process a WebHook notification from a software vendor's store using a QLM Authentication Provider
        /// </summary>
        /// <param name="json">The json string in the WebHook message</param>
        /// <param name="qlmLicense">The <see cref="QlmLicense"/> object initialized from cache</param>
        /// <param name="errorMessage">Error message to write to the log and/or return to the calling service</param>
        /// <param name="logMessage">Log message to write to the log, separate from the errorMessage</param>
        /// <returns>A <see cref="List{T}" /> of <see cref="WebHookAction" /> implemented by your server</returns>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            List<WebHookAction> actions = null;
            StringBuilder errors = null;
            errorMessage = string.Empty;
            logMessage = string.Empty;

            errors = new StringBuilder();

            actions = new List<WebHookAction>();

            StringBuilder logs = new StringBuilder();
            // The finally block copies the log and error text to the out parameters even if
            // building the log throws. errorMessage was just set empty, so the += leaves it
            // holding only this call's errors.
            try
            {
                logs.Append("WebHookHandler: ");
                // The count is taken from the list as it stands at this point.
                logs.AppendFormat("{0} action(s)", actions.Count);
                logs.AppendLine();
            }
            catch (Exception e)
            {
                errors.AppendFormat("Error - WebHookHandler: {0}", e.Message);
                errors.AppendLine();
            }
            finally
            {
                logMessage = logs.ToString();
                errorMessage += errors.ToString();
            }

            return actions;
        }

        #endregion core methods

        #region accessors

        /// <summary>
        /// Overloaded method to get the order ID from the context of the request.
        /// </summary>
        /// <returns>The order ID.</returns>
        public override string OrderID
        {
            get
            {
                // Whitespace-only values count as absent here and are re-read. ReceiptID and
                // CustomerEmail treat only null or empty that way.
                if (!string.IsNullOrWhiteSpace(this.orderID))
                {
                    return this.orderID;
                }

                if (this.m_context != null)
                {
                    // orderid is tried first, and order_number only when it is missing or empty.
                    // The result is stored, so later reads skip the request once a non-blank value
                    // is found.
                    this.orderID = this.RequestQueryString(this.m_context.Request, "orderid");
                    if (string.IsNullOrEmpty(this.orderID))
                    {
                        this.orderID = this.RequestQueryString(this.m_context.Request, "order_number");
                    }
                }

                return this.orderID;
            }
        }

        /// <summary>
        /// Overloaded method to get the Receipt ID from the context of the request.
        /// </summary>
        /// <returns>The receipt ID.</returns>
        public override string ReceiptID
        {
            get
            {
                if (!string.IsNullOrEmpty(this.receiptID))
                {
                    return this.receiptID;
                }

                if (this.m_context != null)
                {
                    // receiptid wins over receiptnumber, and the value found is cached in the
                    // field.
                    this.receiptID = this.RequestQueryString(this.m_context.Request, "receiptid");
                    if (string.IsNullOrEmpty(this.receiptID))
                    {
                        this.receiptID = this.RequestQueryString(this.m_context.Request, "receiptnumber");
                    }
                }

                return this.receiptID;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's E-Mail address from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's E-Mail address.</returns>
        public override string CustomerEmail
        {
            get
            {
                if (!string.IsNullOrEmpty(this.customerEmail))
                {
                    return this.customerEmail;
                }

                if (this.m_context != null)
                {
                    // The fallback order is customeremail, then email, then CUST_MAIL. The first
                    // non-empty value is cached.
                    this.customerEmail = this.RequestQueryString(this.m_context.Request, "customeremail");
                    if (string.IsNullOrEmpty(this.customerEmail))
                    {
                        this.customerEmail = this.RequestQueryString(this.m_context.Request, "email");
                        if (string.IsNullOrEmpty(this.customerEmail))
                        {
                            this.customerEmail = this.RequestQueryString(this.m_context.Request, "CUST_MAIL");
                        }
                    }
                }

                return this.customerEmail;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's full name from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's full name.</returns>
        public override string CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerName))
                {
                    return this.customerName;
                }

                if (this.m_context != null)
                {
                    // customername takes precedence over the CUST_FIRST and CUST_LAST pair. The
                    // result is returned without being stored in customerName, so each read
                    // queries the request again.
                    string name = this.RequestQueryString(this.m_context.Request, "customername");
                    if (string.IsNullOrEmpty(name))
                    {
                        string firstname = this.RequestQueryString(this.m_context.Request, "CUST_FIRST");
                        string lastname = this.RequestQueryString(this.m_context.Request, "CUST_LAST");
                        name = firstname + " " + lastname;
                    }

                    return name;
                }

                return this.customerName;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's Company from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's Company.</returns>
        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerCompany))
                {
                    return this.customerCompany;
                }

                if (this.m_context != null)
                {
                    // A non-blank preset in customerCompany wins. Otherwise the request value is
                    // returned without being stored, so each read queries the request again. The
                    // other CUST_ properties below follow the same pattern.
                    return this.RequestQueryString(this.m_context.Request, "CUST_COMPANY");
                }

                return this.customerCompany;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's first address line from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's first address line.</returns>
        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerAddress1))
                {
                    return this.customerAddress1;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_ADDRESS1");
                }

                return this.customerAddress1;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's second address line from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's second address line.</returns>
        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerAddress2))
                {
                    return this.customerAddress2;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_ADDRESS2");
                }

                return this.customerAddress2;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's city from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's city.</returns>
        public override string CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerCity))
                {
                    return this.customerCity;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_CITY");
                }

                return this.customerCity;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's state / province from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's state / province.</returns>
        public override string CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerState))
                {
                    return this.customerState;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_STATE");
                }

                return this.customerState;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's postal code from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's postal code.</returns>
        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerZip))
                {
                    return this.customerZip;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_ZIP");
                }

                return this.customerZip;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's country from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's country.</returns>
        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerCountry))
                {
                    return this.customerCountry;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_COUNTRY");
                }

                return this.customerCountry;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's phone from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's phone.</returns>
        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerPhone))
                {
                    return this.customerPhone;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_PHONE");
                }

                return this.customerPhone;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's IP from the context of the request. 
        /// </summary>
        /// <returns>The customer's IP.</returns>
        public override string CustomerIP
        {
            get
            {
                // Always empty; no request value is consulted for the IP.
                return string.Empty;
            }
        }

        /// <summary>
        /// Overloaded method to get the customer's notes from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The customer's notes.</returns>
        public override string CustomerNotes
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.customerNotes))
                {
                    return this.customerNotes;
                }

                if (this.m_context != null)
                {
                    return this.RequestQueryString(this.m_context.Request, "CUST_NOTES");
                }

                return this.customerNotes;
            }
        }

        /// <summary>
        /// Overloaded method to get the quantity of activation keys being ordered from the context of the request.
        /// </summary>
        /// <returns>The quantity.</returns>
        /// <seealso cref="ECommerceProvider.Quantity"/>
        public override int Quantity
        {
            get
            {
                // The value -1 means "not supplied" and becomes 1. The defaulted 1 is not written
                // back into the field, so a later RawQuantity read still returns -1.
                int q = this.RawQuantity;
                if (q == -1)
                {
                    q = 1;
                }

                return q;
            }
        }

        /// <summary>
        /// Overloaded method to get the quantity of activation keys being ordered from the context of the request. If not in the querystring, returns -1.
        /// </summary>
        /// <returns>The quantity.</returns>
        public override int RawQuantity
        {
            get
            {
                // Any value other than -1 is treated as already parsed and is returned without
                // touching the request.
                if (this.quantity != -1)
                {
                    return this.quantity;
                }

                if (this.m_context != null)
                {
                    // Starting from the current field keeps -1 when neither argument is present or
                    // the text is not a valid integer, such as "abc" or "2.5". The empty catch
                    // swallows the conversion exception. Since the field then stays -1, the
                    // request is read again on the next call.
                    int val = this.quantity;
                    try
                    {
                        string argument = this.RequestQueryString(this.m_context.Request, "qty");

                        if (string.IsNullOrEmpty(argument))
                        {
                            argument = this.RequestQueryString(this.m_context.Request, Literals.StrQuantity);
                        }

                        if (!string.IsNullOrEmpty(argument))
                        {
                            val = Convert.ToInt32(argument);
                        }
                    }
                    catch
                    {
                    }

                    this.quantity = val;
                    return this.quantity;
                }

                return this.quantity;
            }
        }

        /// <summary>
        /// This is the helper method for the <see cref="MaintenancePlan"/> property which 
        /// parses the FORM or QueryString variables for the given <paramref name="property"/>. The 
        /// strings are case insensitive.
        /// </summary>
        /// <param name="property">The <see cref="String"/> property to search for.</param>
        /// <returns>The URL string.</returns>
        private string Parse(string property)
        {
            if (this.m_context != null)
            {
                // custom_param is looked up in the form first and then in the query string.
                string url = this.RequestForm(this.m_context.Request, "custom_param");
                if (string.IsNullOrEmpty(url))
                {
                    url = this.RequestQueryString(this.m_context.Request, "custom_param");
                }

                if (!string.IsNullOrEmpty(url))
                {
                    char[] ampersand = { '&' };
                    string[] segments = url.Split(ampersand, StringSplitOptions.RemoveEmptyEntries);

                    // The custom_param value is read as alternating name and value segments, not
                    // as name=value pairs. For "maintplanid&5&region&eu", segment 0 matches and
                    // "5" is returned. Names are compared case-insensitively and only even
                    // positions are tested. A trailing name without a following value is ignored,
                    // and RemoveEmptyEntries means "a&&b" counts as two segments.
                    for (int i = 0; i + 1 < segments.Length; i += 2)
                    {
                        if (string.Compare(segments[i], property, true) == 0)
                        {
                            // and return  with the desired argument
                            return segments[i + 1];
                        }
                    }

                    // Once custom_param is present the query string is not consulted for the
                    // property itself, so a name that is not found yields an empty string.
                    return string.Empty;
                }

                // Without custom_param, the property is read directly from the query string under
                // its own name.
                return this.RequestQueryString(this.m_context.Request, property);
            }

            return string.Empty;
        }

        /// <summary>
        /// Overloaded method to get the maintenance plan ID from the context of the request. 
        /// The developer needs to double check that the information on the QLM website makes 
        /// it this far. HINT: perform test transactions.
        /// </summary>
        /// <returns>The maintenance plan ID.</returns>
        public override int MaintenancePlan
        {
            get
            {
                // Re-parsed on every read while a context exists. An empty or non-numeric value
                // yields 0, and without a context the last stored value is returned.
                if (this.m_context != null)
                {
                    string str = this.Parse("maintplanid");
                    try
                    {
                        if (string.IsNullOrEmpty(str))
                        {
                            this.maintenancePlan = 0;
                        }
                        else
                        {
                            this.maintenancePlan = Convert.ToInt32(str);
                        }
                    }
                    catch
                    {
                        this.maintenancePlan = 0;
                    }
                }

                return this.maintenancePlan;
            }
        }

        #endregion accessors

        #region license management overrides

        /// <summary>
        /// Call this method to write a response to the client indicating whether the seat was 
        /// successfully freed or not.
        /// </summary>
        /// <param name="msg">An <see cref="System.String"/> indicated the success of the released 
        /// seat query.</param>
        public override void WriteReleaseLicenseResponse(string msg)
        {
            // msg must not be null, because Contains is called on it directly.
            if (msg.Contains(Literals.QlmLicenseServerInvalidAction))
            {
                // When the message carries the invalid-action literal it replaces the whole reply,
                // dropping the opening wrapper and anything already in the body. WriteEnd still
                // appends the closing wrapper tag unless msg itself contains it.
                this.headerString = string.Empty;
                this.bodyString = msg;
                this.footerString = string.Empty;
            }
            else
            {
                this.WriteMessage(msg);
            }
        }

        /// <summary>
        /// Client application calls this method when trying to renew a product's maintenance
        /// plan.
        /// </summary>
        /// <param name="activationKey">Actual activation key that needs renewed.</param>
        /// <param name="msg">Status message.</param>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Only the message is written; the activation key is not included in the reply.
            this.WriteMessage(msg);
        }

        /// <summary>
        /// Call this method to write the response of a license upgrade.
        /// </summary>
        /// <param name="activationKey">A <see cref="System.String"/> indicated the valid activation key.</param>
        /// <param name="msg">A <see cref="System.String"/> indicated the success of the response.</param>
        /// <param name="success">A <see cref="System.Boolean"/> indicated the success of the response .</param>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // success selects between the message node and the error node. activationKey is not
            // written.
            if (success)
            {
                this.WriteMessage(msg);
            }
            else
            {
                this.WriteError(msg);
            }
        }

        /// <summary>
        /// Call this method to write the response of a subscription license renewal.
        /// </summary>
        /// <param name="activationKey">A <see cref="System.String"/> indicated the valid activation key.</param>
        /// <param name="msg">A <see cref="System.String"/> indicated the success of the response.</param>
        /// <param name="success">A <see cref="System.Boolean"/> indicated the success of the response .</param>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // As with upgrades, success chooses the node and activationKey is not written.
            if (success)
            {
                this.WriteMessage(msg);
            }
            else
            {
                this.WriteError(msg);
            }
        }
        #endregion license management overrides
    }
}
