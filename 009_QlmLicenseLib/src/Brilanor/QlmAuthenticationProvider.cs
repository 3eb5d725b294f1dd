/*
 * Produces the XML reply for license server requests and reads order, customer and quantity values
 * from the current HTTP request. A reply is built in order: WriteStart opens the ZenvoTor root in
 * sbHeader, and WriteKeyStart adds the licenses opener. WriteKey, WriteMessage and WriteError
 * append to sbResponse, WriteKeyEnd puts the licenses closer in sbFooter, and WriteEnd joins the
 * three buffers and passes them to WriteTheResponse. Message and error writers also mirror their
 * text into isResult when one exists, and WriteEnd decides whether to send that instead. The order
 * and customer properties read query parameters lazily, often trying several names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Web;
using System.Text;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;


namespace Brilanor
{
    public class QlmAuthenticationProvider : ECommerceProvider
    {
        /// <summary>
        /// Prefix of every reply built from the buffers; WriteReleaseLicenseResponse also looks for
        /// it to recognise a message that is already a complete document.
        /// </summary>
        const string XmlHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        /// <summary>
        /// The three buffers hold the opening tags, the body and the closing tags of the reply, and
        /// WriteEnd concatenates them in that order.
        /// </summary>
        string sbHeader = string.Empty;
        string sbResponse = string.Empty;
        string sbFooter = string.Empty;
        #region ** constructors

        public QlmAuthenticationProvider(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
        {
        }

        public QlmAuthenticationProvider(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
        }
        #endregion

        #region ** methods

        // http://localhost:20211/api?method=actvtyreqs&hwid=x&productid=x&requestcode=x&signature=x&activationkey=x&referrer=x
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            // Runs only when the arguments lack a "referrer" entry; a non-empty referrer from the
            // posted form is then stored under "is_avkey", not under "referrer". Any exception is
            // reported through errorMessage rather than thrown.
            try
            {
                // extracting referrer
                if (!hashArguments.Contains("referrer"))
                {
                    string referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        // we add it to QlmWebArguments for Activity Request
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        public override void WriteStart(ECommerceProvider.EWriteType writeType)
        {
            Initialize();

            WriteType = writeType;
            // Replaces sbHeader with the XML prefix and the opening root tag; sbResponse and
            // sbFooter are not touched here.
            sbHeader = XmlHeader + "<ZenvoTor>";
        }

        /// <summary>
        /// Product id and versions are ignored. The licenses opener is appended to the header, so
        /// this must follow WriteStart, which would otherwise overwrite it.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            sbHeader += "<licenses>";
        }

        public override void WriteKey(string strKey)
        {
            // Null or empty keys add nothing; each other key becomes its own license element in
            // sbResponse.
            if (!string.IsNullOrEmpty(strKey))
            {
                string key = "<license>";
                key += string.Format("<activationKey>{0}</activationKey>", strKey);
                key += "</license>";

                sbResponse += key;
            }
        }

        public override string WriteKeyEnd()
        {
            string resp = string.Empty;
                        
            // The closer goes into the footer so it lands after everything in sbResponse, and the
            // method always returns an empty string. When WriteEnd builds from the buffers,
            // WriteStart, WriteKeyStart, WriteKey("ABC"), WriteKeyEnd and WriteEnd give the XML
            // prefix followed by
            // <ZenvoTor><licenses><license><activationKey>ABC</activationKey></license></licenses></ZenvoTor>.
            this.sbFooter += "</licenses>";
            return resp;
        }

        public override void WriteMessage(string msg)
        {
            string message = string.Format("<result>{0}</result>", msg);
            // The message goes into sbResponse and, when isResult exists, raw into it as well, so
            // either output path of WriteEnd carries it.
            sbResponse += message;
            if (isResult != null)
                isResult.WriteRaw(message);
        }

        public override void WriteError(string msg)
        {
            // Mirrored into isResult the same way as WriteMessage.
            string error = string.Format("<error>{0}</error>", msg);
            sbResponse += error;
            if (isResult != null)
                isResult.WriteRaw(error);
        }

        public override void WriteError(string msg, int errorCode)
        {
            // The code follows the message as a sibling element.
            string error = string.Format("<error>{0}</error><errorCode>{1}</errorCode>", msg, errorCode);
            sbResponse += error;
            if (isResult != null)
                isResult.WriteRaw(error);
        }

        public override void WriteEnd()
        {
            // For version "1.0", isResult's text is sent only while nothing has reached
            // sbResponse; once any key, message or error was written, the buffers are sent.
            if (HttpApiVersion == "1.0")
            {
                // if only isResult data exists, ignore other raw data, thereby eliminating the need to know whether sbHeader has been modified in any way elsewhere or not
                if (isResult != null && string.IsNullOrEmpty(sbResponse))
                    WriteTheResponse(isResult.GetResult());
                else
                {
                    // still missing ?
                    if (!sbResponse.Contains("</ZenvoTor>") && !sbFooter.Contains("</ZenvoTor>"))
                        sbFooter += "</ZenvoTor>";

                    // The root closer was appended only if neither sbResponse nor sbFooter already
                    // held it, which covers a full document placed in sbResponse by
                    // WriteReleaseLicenseResponse.
                    string result = sbHeader;
                    result += sbResponse;
                    result += sbFooter;
                    WriteTheResponse(result);
                }
            }
            else
            {
                // if only isResult data exists, ignore other raw data, thereby eliminating the need to know whether sbHeader has been modified in any way elsewhere or not
                if (isResult != null && !IsZenvoTorNodeEmpty(isResult.GetResult()))
                    WriteTheResponse(isResult.GetResult());
                else
                {
                    // still missing ?
                    if (!sbResponse.Contains("</ZenvoTor>") && !sbFooter.Contains("</ZenvoTor>"))
                        sbFooter += "</ZenvoTor>";

                    // In this branch isResult wins whenever IsZenvoTorNodeEmpty reports its
                    // content as not empty, whatever sbResponse holds; otherwise the buffers are
                    // joined as in the "1.0" branch.
                    string result = sbHeader;
                    result += sbResponse;
                    result += sbFooter;
                    WriteTheResponse(result);
                }
            }
        }
        #endregion

        #region ** WebHook handler ---------------------------------------------------------------
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            // No actions are created, so the returned list is always empty and the log reports 0
            // actions; errorMessage gains text only if building the log throws.
            List<WebHookAction> actions = new List<WebHookAction>();

            StringBuilder sb = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();

            try
            {
                sbLog.Append("Stripe WebhookHandler - Start1");
                sbLog.AppendLine();
                sbLog.AppendFormat("Stripe WebhookHandler - Created {0} actions", actions.Count);
            }
            catch (Exception ex)
            {
                sb.AppendFormat("Stripe WebhookHandler - Exception: {0}", ex.Message);
                sb.AppendLine();
            }
            finally
            {
                //
                // set output variables
                //
                logMessage = sbLog.ToString();
                errorMessage += sb.ToString();
            }

            return actions;
        }
        #endregion

        public override string OrderID
        {
            get
            {
                // A value already in orderID is returned as is; otherwise "orderNumber" is read,
                // then "is_orderid", and the result stays in orderID. Without an HTTP context the
                // stored value is returned unchanged.
                if (string.IsNullOrWhiteSpace(orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, "orderNumber");
                        if (string.IsNullOrEmpty(orderID))
                            orderID = RequestQueryString(m_context.Request, "is_orderid");
                    }
                }

                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                // Same lazy pattern as OrderID, trying "subscriptionID" and then
                // "is_subscriptionID".
                if (string.IsNullOrEmpty(receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "subscriptionID");
                        if (string.IsNullOrEmpty(receiptID))
                            receiptID = RequestQueryString(m_context.Request, "is_subscriptionID");
                    }
                }

                return receiptID;
            }
        }

        // ------ customer-related properties for insert methods -------------------------------------
        public override string CustomerEmail
        {
            get
            {
                // Tries "email", then "CustomerEmail", then "is_email"; the result is kept in
                // customerEmail.
                if (string.IsNullOrEmpty(customerEmail))
                {
                    if (m_context != null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, "email");
                        if (string.IsNullOrEmpty(customerEmail))
                        {
                            customerEmail = RequestQueryString(m_context.Request, "CustomerEmail");
                            if (string.IsNullOrEmpty(customerEmail))
                                customerEmail = RequestQueryString(m_context.Request, "is_email");
                        }
                    }
                }

                return customerEmail;
            }
        }


        public override string CustomerName
        {
            get
            {
                // Unlike the properties above, the name read from the request is returned without
                // being stored in customerName, so each access reads the request again. When
                // "name" is empty it is built from first and last name, and with both missing the
                // result is a single space, not empty.
                if (string.IsNullOrWhiteSpace(customerName))
                {
                    if (m_context != null)
                    {
                        string name = RequestQueryString(m_context.Request, "name");
                        if (string.IsNullOrEmpty(name))
                        {
                            string first = RequestQueryString(m_context.Request, "CustomerFirstName");
                            string last = RequestQueryString(m_context.Request, "CustomerLastName");
                            name = first + " " + last;
                        }

                        return name;
                    }
                }

                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                // The address and contact properties from here on share one pattern: with a blank
                // stored field and an HTTP context they return the query parameter directly
                // without keeping it, otherwise the stored field.
                if (string.IsNullOrWhiteSpace(customerCompany))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "CustomerCompany");
                }

                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerAddress1))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressStreet1");
                }

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerAddress2))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressStreet2");
                }

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerCity))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressCity");
                }

                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerState))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressRegion");
                }

                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerZip))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressPostalCode");
                }

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerCountry))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "AddressCountry");
                }

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerPhone))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "CustomerPhone");
                }

                return customerPhone;
            }
        }

        public override string CustomerIP
        {
            // Always empty; nothing is read from the request.
            get { return string.Empty; }
        }

        public override string CustomerNotes
        {
            get
            {
                if (string.IsNullOrWhiteSpace(customerNotes))
                {
                    if (m_context != null)
                        return RequestQueryString(m_context.Request, "CustomerNotes");
                }

                return customerNotes;
            }
        }

        // Should be specified by server at the request of Activity Provider - defaults to 1 arbitrarily
        public override int Quantity
        {
            get
            {
                // The -1 from RawQuantity, meaning no usable value, becomes 1; any other value,
                // including 0 or a negative, passes through.
                int q = RawQuantity;
                if (q == -1)
                    q = 1;
                return q;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // -1 marks a quantity not yet loaded, and "quantity" is read before "is_quantity".
                // A value Convert.ToInt32 rejects, such as "abc", leaves q at -1, so the lookup
                // runs again on the next access; "3" is stored and served from then on.
                if (quantity == -1)
                {
                    if (m_context != null)
                    {
                        int q = quantity;
                        string s = string.Empty;
                        try
                        {
                            s = RequestQueryString(m_context.Request, "quantity");
                            if (string.IsNullOrEmpty(s))
                                s = RequestQueryString(m_context.Request, "is_quantity");
                            if (!string.IsNullOrEmpty(s))
                                q = Convert.ToInt32(s);
                        }
                        catch
                        {
                        }

                        quantity = q;
                        return quantity;
                    }
                }

                return quantity;
            }
        }

        #region ** maintenance properties
        /// <summary>
        /// Looks the key up in a "tagValues" parameter, taken from the form first and the query
        /// string second, ignoring case. Splitting only on '=' makes "a=1=plan=2" yield pairs (a,1)
        /// and (plan,2), so asking for "plan" returns "2". If tagValues is present but lacks the
        /// key the result is empty; only an absent tagValues sends the lookup to the query string.
        /// </summary>
        string ExtractValueForKeyName(string keyName)
        {
            if (m_context != null)
            {
                string tagValues = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(tagValues))
                    tagValues = RequestQueryString(m_context.Request, "tagValues");

                if (!string.IsNullOrEmpty(tagValues))
                {
                    char[] sep = { '=' };
                    // Empty values keep their place so later pairs stay in step, and a trailing
                    // name without a value is skipped.
                    string[] tv = tagValues.Split(sep, StringSplitOptions.None);
                    for (int i = 0; i + 1 < tv.Length; i += 2)
                    {
                        if (string.Compare(tv[i], keyName, true) == 0)
                            return tv[i + 1];
                    }
                }
                else
                    return RequestQueryString(m_context.Request, keyName);
            }

            return string.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    // Read afresh on every access while an HTTP context exists; a missing or
                    // non-numeric value sets 0. Without a context the stored maintenancePlan is
                    // returned.
                    string s = ExtractValueForKeyName("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(s))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(s);
                    }
                    catch
                    {
                        maintenancePlan = 0;  // defaults to no maintenance plan
                    }
                }

                return maintenancePlan;
            }
        }
        #endregion

        #region ** server helpers
        public override void WriteReleaseLicenseResponse(string msg)
        {
            // A message that already contains the XML prefix replaces all three buffers, so
            // WriteEnd sends it as the whole reply; any other message is appended as a result
            // element.
            if (msg.Contains(XmlHeader))
            {
                sbHeader = string.Empty;
                sbResponse = msg;
                sbFooter = string.Empty;
            }
            else
                WriteMessage(msg);
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // activationKey is not used; only the message is written.
            WriteMessage(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Success writes a result element and failure an error element; the activation key is
            // not included.
            if (success)
                WriteMessage(msg);
            else
                WriteError(msg);
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Same split between result and error as WriteUpgradeLicenseResponse.
            if (success)
                WriteMessage(msg);
            else
                WriteError(msg);
        }
        #endregion

        private enum ResponseKind
        {
            Zero = 0,
            One = 1,
            Two = 2,
            Three = 3,
            Four = 4
        }
    }
}
