/*
 * Builds the text response that the licensing server sends back for one request, and reads order
 * and customer details from that request's query string or form. The server calls WriteStart
 * first, then key, message or error writers, then WriteEnd, which sends the result. The writers
 * add to three string buffers, start, body and end, and WriteEnd joins them in that order.
 * Messages and errors also go to isResult when it is set, and WriteEnd decides whether that result
 * or the joined buffers are sent. Each order and customer property checks its backing field first
 * and only then reads the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerHelper;
using Microsoft.Extensions.Primitives;

namespace Brilanor
{
    public class QlmAuthenticationProvider : ECommerceProvider
    {
        #region Constants and Variables

        const string Doctype = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        /// <summary>
        /// Opening part of the response, set to Doctype by WriteStart, then extended with
        /// &lt;SUCCESS&gt; when a key follows.
        /// </summary>
        string m_startDocument = string.Empty;

        /// <summary>
        /// Body of the response: key, message and error fragments, in the order the server writes
        /// them.
        /// </summary>
        string m_messageToEndDocument = string.Empty;
        /// <summary>
        /// Closing tags, joined after the body by WriteEnd.
        /// </summary>
        string m_endDocument = string.Empty;

        #endregion

        #region Constructors

        public QlmAuthenticationProvider(QlmContext qlmContext) : base(qlmContext)
        {
        }

        public QlmAuthenticationProvider(QlmContext qlmContext, HttpContext context) : base(qlmContext, context)
        {
        }

        #endregion

        #region ECommerceProvider Methods

        /// <summary>
        /// Runs only when hashArguments has no "referrer" entry. The form field "referrer" is then
        /// copied to the "is_avkey" entry, and only if it is non-empty. Any exception is reported
        /// through errorMessage and is not thrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string strAccessKey = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(strAccessKey))
                    {
                        hashArguments["is_avkey"] = strAccessKey;
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }

        //Used by the server to always write header before writing any further messages.
        public override void WriteStart(EWriteType writeType)
        {
            // Initialize runs before WriteType is set, so the write type given here is the one
            // that stays in effect.
            Initialize();

            WriteType = writeType;

            //Always write doctype as it is used to identify our responses.
            m_startDocument = Doctype;
        }

        //This method is only called when there is a valid key. If there is no key then the error message will instead
        //be written.
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // This adds to the doctype and does not replace it, so the document begins with the
            // XML declaration followed by <SUCCESS>.
            m_startDocument += "<SUCCESS>";
        }

        public override void WriteKey(string strKey)
        {
            // An empty or null key adds nothing to the body.
            if (!string.IsNullOrEmpty(strKey))
            {
                string strResponse = "<KEY type='application/x-thawte-pay'>";

                strResponse += string.Format("{0}", strKey);
                strResponse += "";

                m_messageToEndDocument += strResponse;
            }
        }

        //This method is only called when there is a valid key. If there is no key then the error message will instead
        //be written.
        public override string WriteKeyEnd()
        {
            var strEndDocument = string.Empty;

            // The closing </KEY> goes into the end buffer and the returned string stays empty.
            // Example: WriteStart, WriteKeyStart, WriteKey("ABC"), WriteKeyEnd, then WriteEnd in
            // v1 with no isResult gives the doctype + "<SUCCESS><KEY
            // type='application/x-thawte-pay'>ABC" + "</KEY></SUCCESS>".
            m_endDocument += "</KEY>";

            return strEndDocument;
        }

        public override void WriteMessage(string msg)
        {
            // The text is buffered and also written to isResult, so the message survives whichever
            // output WriteEnd picks.
            string strMessage = $"<MESSAGE>{msg}</MESSAGE>";

            m_messageToEndDocument += strMessage;
            isResult?.WriteRaw(strMessage);
        }

        public override void WriteError(string msg)
        {
            string strError = $"<ERROR>{msg}</ERROR>";

            m_messageToEndDocument += strError;
            isResult?.WriteRaw(strError);
        }

        public override void WriteError(string msg, int errorCode)
        {
            // The numeric code is nested inside the ERROR element, after the text. Example:
            // ("Expired", 5) gives <ERROR>Expired<CODE>5</CODE></ERROR>.
            string strError = $"<ERROR>{msg}<CODE>{errorCode}</CODE></ERROR>";

            m_messageToEndDocument += strError;
            isResult?.WriteRaw(strError);
        }

        public override void WriteEnd()
        {
            // For v1, the buffered document is used unless isResult exists and nothing was
            // buffered in the body. For other versions, isResult wins whenever its
            // ZenvoTor node is not empty.
            if (HttpApiVersion == "v1")
            {
                if (isResult != null)
                {
                    // An empty body means no key, message or error was buffered, so the result
                    // from isResult is sent in its place.
                    if (string.IsNullOrEmpty(m_messageToEndDocument))
                    {
                        WriteTheResponse(isResult.GetResult());
                        return;
                    }
                }

                //Always use the closing tag if one doesn't already exist
                if (!m_messageToEndDocument.Contains(@"</SUCCESS>"))
                {
                    // </SUCCESS> is added at most once: it is skipped when either the body or the
                    // end buffer already holds it. It is added after any </KEY>, so the key closes
                    // first.
                    if (!m_endDocument.Contains(@"</SUCCESS>"))
                    {
                        m_endDocument += @"</SUCCESS>";
                    }
                }

                WriteTheResponse(m_startDocument + m_messageToEndDocument + m_endDocument);
            }
            else
            {
                if (isResult != null)
                {
                    // Here the decision depends only on the content of isResult and not on the
                    // body buffer. Any non-empty ZenvoTor node causes the buffered document to be
                    // ignored.
                    if (!IsZenvoTorNodeEmpty(isResult.GetResult()))
                    {
                        WriteTheResponse(isResult.GetResult());
                        return;
                    }
                }

                //Always use the closing tag if one doesn't already exist
                if (!m_messageToEndDocument.Contains(@"</SUCCESS>"))
                {
                    if (!m_endDocument.Contains(@"</SUCCESS>"))
                    {
                        m_endDocument += @"</SUCCESS>";
                    }
                }

                WriteTheResponse(m_startDocument + m_messageToEndDocument + m_endDocument);
            }
        }

        /// <summary>
        /// The list of actions is never filled, so the method returns an empty list. The log holds
        /// the raw JSON and "Actions: 0". Text from a caught exception is added to errorMessage,
        /// and the finally block sets both outputs either way.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;

            var result = new List<WebHookAction>();

            logMessage = string.Empty;
            var logSB = new StringBuilder();
            var sb = new StringBuilder();

            try
            {
                logSB.Append($"Root:{json}");
                logSB.AppendLine();

                logSB.AppendFormat("Actions: {0}", result.Count);
                logSB.AppendLine();
            }
            catch (Exception e)
            {
                sb.AppendFormat("JSON Exception \"{0}\"", e.Message);
                sb.AppendLine();
            }
            finally
            {
                logMessage = logSB.ToString();
                errorMessage += sb.ToString();
            }

            return result;
        }

        public override string OrderID
        {
            get
            {
                // Once a non-blank order ID is stored, the request is no longer read. Otherwise
                // "order_no" is tried, then "txn_id", and the result is kept in orderID.
                if (!string.IsNullOrWhiteSpace(orderID))
                {
                    return orderID;
                }

                if (m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, "order_no");
                    if (string.IsNullOrEmpty(orderID))
                    {
                        orderID = RequestQueryString(m_context.Request, "txn_id");
                    }
                }

                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                // The same lookup as OrderID, using "eway_receipt" and then "apsis_receipt". The
                // check here is IsNullOrEmpty, so a whitespace value also counts as cached.
                if (!string.IsNullOrEmpty(receiptID))
                {
                    return receiptID;
                }

                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "eway_receipt");
                    if (string.IsNullOrEmpty(receiptID))
                    {
                        receiptID = RequestQueryString(m_context.Request, "apsis_receipt");
                    }
                }

                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                if (!string.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }

                if (m_context != null)
                {
                    // Three query keys are tried in this order, and the first non-empty one is
                    // kept in customerEmail.
                    customerEmail = RequestQueryString(m_context.Request, "customer_email");
                    if (string.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = RequestQueryString(m_context.Request, "email");
                        if (string.IsNullOrEmpty(customerEmail))
                        {
                            customerEmail = RequestQueryString(m_context.Request, "contact_email");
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
                if (!string.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }

                if (m_context != null)
                {
                    // This value is returned but not stored in customerName, so each call reads
                    // the request again. With no "customer_name", the first and last names are
                    // joined with a space, so "Ann" and "Lee" give "Ann Lee" and two missing parts
                    // give " ".
                    string strValue = RequestQueryString(m_context.Request, "customer_name");
                    if (string.IsNullOrEmpty(strValue))
                    {
                        string strFirstName = RequestQueryString(m_context.Request, "customer_first_name");
                        string strLastName = RequestQueryString(m_context.Request, "customer_last_name");

                        strValue = strFirstName + " " + strLastName;
                    }

                    return strValue;
                }

                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }

                // Like the address, city, state, zip, country, phone and notes properties below,
                // this reads one query key on each call without caching it. The field is used only
                // when it is already non-blank or when there is no request context.
                return m_context != null ? RequestQueryString(m_context.Request, "customer_company") : customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_address1") : customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_address2") : customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_city") : customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_state") : customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_zip") : customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_country") : customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_telephone") : customerPhone;
            }
        }

        public override string CustomerIP =>"";

        public override string CustomerNotes
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerNotes))
                {
                    return customerNotes;
                }

                return m_context != null ? RequestQueryString(m_context.Request, "customer_order_comments") : customerNotes;
            }
        }

        public override int Quantity
        {
            get
            {
                // -1 marks a quantity that is not known. Callers get 1 in that case, while
                // RawQuantity still reports -1.
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    return 1;
                }
                return quantity;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // A quantity other than -1 is returned at once, whether it was parsed earlier or
                // set elsewhere.
                if (quantity != -1)
                {
                    return quantity;
                }

                if (m_context != null)
                {
                    var value = quantity;
                    var strValue = string.Empty;

                    try
                    {
                        // "qty" is tried first, then "total_qty".
                        strValue = RequestQueryString(m_context.Request, "qty");

                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = RequestQueryString(m_context.Request, "total_qty");
                        }

                        if (!string.IsNullOrEmpty(strValue))
                        {
                            // If the text is not an integer, for example "abc", the exception is
                            // swallowed and value stays -1. Quantity then returns 1, and the next
                            // call tries the request again.
                            value = Convert.ToInt32(strValue);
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
        /// Looks up a value in "data_string", taken from the form first and then from the query
        /// string. Its parts separated by '=' are read as name, value, name, value, and names match
        /// without regard to case. Example: "plan=2=seats=5" with property "SEATS" returns "5". A
        /// trailing name with no value is skipped. When there is no data_string, the query
        /// parameter with the property's name is used.
        /// </summary>
        string GetDataSubmit(string property)
        {
            if (m_context != null)
            {
                string strDataValues = RequestForm(m_context.Request, "data_string");
                if (string.IsNullOrEmpty(strDataValues))
                {
                    strDataValues = RequestQueryString(m_context.Request, "data_string");
                }

                if (!string.IsNullOrEmpty(strDataValues))
                {
                    // Empty values keep their place, so "a==b=1" gives a→"" and b→1.
                    string[] arrayValues = strDataValues.Split(new[] { '=' }, StringSplitOptions.None);
                    var index = 0;
                    while (index < arrayValues.Length)
                    {
                        if (index + 1 < arrayValues.Length && string.Compare(arrayValues[index], property, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return arrayValues[index + 1];
                        }
                        // The step of two keeps values from being matched as names, so with
                        // "a=b=b=c" the property "b" gives "c".
                        index += 2;
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, property);
                }
            }

            return string.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    // This is read again on every call while a context exists. A missing or
                    // non-numeric value gives 0 and no exception.
                    string strMaintenancePlan = GetDataSubmit("maintenance_plan");
                    try
                    {
                        maintenancePlan = string.IsNullOrEmpty(strMaintenancePlan) ? 0 : Convert.ToInt32(strMaintenancePlan);
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }

                return maintenancePlan;
            }
        }

        public override void WriteReleaseLicenseResponse(string msg)
        {
            // For this message the start and end buffers are cleared, and the body becomes the
            // plain message with no wrapper and nothing sent to isResult. WriteEnd then still adds
            // </SUCCESS>, so the output is the message followed by </SUCCESS>.
            if (msg.Contains("Your activation key is not valid."))
            {
                m_startDocument = string.Empty;
                m_endDocument = string.Empty;
                m_messageToEndDocument = msg;
            }
            else
            {
                WriteMessage(msg);
            }
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteMessage(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // The success flag only decides whether the text is wrapped as MESSAGE or ERROR. The
            // activation key is not written.
            if (success)
            {
                WriteMessage(msg);
            }
            else
            {
                WriteError(msg);
            }   
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (success)
            {
                WriteMessage(msg);
            }
            else
            {
                WriteError(msg);
            }
        }

        #endregion

        private enum OrderType : int
        {
            kUnknown = 0,
            kThawteParameter = 1,
            kPayPalMerchant = 2,
            kPayPalSubscription = 3,
            kCustom = 4,
        }
    }
}
