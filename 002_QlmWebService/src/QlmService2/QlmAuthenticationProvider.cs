/*
 * Adapts an e-commerce provider to a licence authentication reply: order and customer values are
 * read on demand from the current request's query string or form, and the reply is built as XML
 * text in three string buffers. A caller is expected to call WriteStart first, then any mix of
 * WriteKeyStart, WriteKey, WriteKeyEnd, WriteMessage and WriteError (or the Write...Response
 * helpers that route to them), and WriteEnd last. WriteEnd emits either the buffers joined as
 * keys, messages, debug messages, or the content held by isResult, depending on HttpApiVersion and
 * on what was written. Messages and errors also go to isResult as raw text when it is set, so
 * either output path carries them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmLicenseLib.ECommerce;
using QlmServerHelper;
using QlmWebService;
using QlmWebService.Model;
using QlmWebService.Model.REST;
using QlmWebService.Model.SOAP;
using System.Xml.Serialization;

namespace QlmService2
{
    public class QlmAuthenticationProvider : ECommerceProvider
    {
        /// <summary>
        /// WriteStart puts this declaration at the head of m_sKeys, so it leads any reply built
        /// from the buffers.
        /// </summary>
        private const string s_kXmlIntro = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        /// <summary>
        /// First part of the buffered reply: the XML declaration followed by the
        /// c_sQuickLicenseStart constant.
        /// </summary>
        private string m_sKeys = string.Empty;
        /// <summary>
        /// Middle part of the reply: key results from WriteKey plus messages and errors. In
        /// WriteEnd's V4 branch its emptiness decides whether isResult or the buffers are written.
        /// </summary>
        private string m_sMessages = string.Empty;
        /// <summary>
        /// Last part of the reply: receives c_sQuickLicenseEnd from WriteKeyEnd and, in WriteEnd,
        /// the c_sXmlErrorOrOverride constant.
        /// </summary>
        private string m_sDebugMessages = string.Empty;

        public QlmAuthenticationProvider(QlmContext qlmContext) : base(qlmContext)
        {
        }

        public QlmAuthenticationProvider(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
        }

        /// <summary>
        /// Runs only when hashArguments has no "referrer" entry; a non-empty form field "referrer"
        /// is then stored under the key "is_avkey". Any exception is reported through errorMessage
        /// instead of being thrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    string referralOrg = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referralOrg))
                    {
                        hashArguments["is_avkey"] = referralOrg;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        public override void WriteStart(EWriteType writeType)
        {
            // Initialize runs before WriteType is set; m_sKeys is restarted here, while
            // m_sMessages and m_sDebugMessages are not touched by this method.
            Initialize();

            WriteType = writeType;
            m_sKeys = s_kXmlIntro;
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // The product and version arguments are not used; each call appends another
            // c_sQuickLicenseStart to m_sKeys.
            m_sKeys = strx.ConcatEnvNewline(m_sKeys, Constants.c_sQuickLicenseStart);
        }

        /// <summary>
        /// An empty or null key writes nothing. A key is wrapped in the auth-result start,
        /// licence-key and auth-result end constants and goes into m_sMessages, not m_sKeys, so any
        /// written key also stops WriteEnd's V4 branch from choosing isResult.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (!string.IsNullOrEmpty(strKey))
            {
                string sAuthResult = Constants.c_sAuthResultStart;

                sAuthResult = strx.ConcatEnvNewline(sAuthResult, string.Format(Constants.c_sLicenseKeyStart, strKey));
                sAuthResult = strx.ConcatEnvNewline(sAuthResult, Constants.c_sAuthResultEnd);
                m_sMessages = strx.ConcatEnvNewline(m_sMessages, sAuthResult);
            }
        }

        public override string WriteKeyEnd()
        {
            string keys = string.Empty;

            // The closing constant goes into m_sDebugMessages, which WriteEnd concatenates last,
            // so it follows every key and message. The method returns an empty string.
            m_sDebugMessages = strx.ConcatEnvNewline(m_sDebugMessages, Constants.c_sQuickLicenseEnd);
            return keys;
        }

        public override void WriteMessage(string msg)
        {
            // The text is formatted into c_sMessageStart and kept in m_sMessages; it is also
            // written raw to isResult so the reply carries it whichever output path WriteEnd
            // picks.
            string sMessageResult = string.Format(Constants.c_sMessageStart, msg);
            m_sMessages = strx.ConcatEnvNewline(m_sMessages, sMessageResult);

            if (isResult != null)
            {
                isResult.WriteRaw(sMessageResult);
            }
        }

        public override void WriteError(string msg)
        {
            // Same flow as WriteMessage but formatted with c_sErrorStart.
            string sMessageResult = string.Format(Constants.c_sErrorStart, msg);
            m_sMessages = strx.ConcatEnvNewline(m_sMessages, sMessageResult);

            if (isResult != null)
            {
                isResult.WriteRaw(sMessageResult);
            }
        }

        public override void WriteError(string msg, int errorCode)
        {
            string sMessageResult;

            // The element is built by hand with msg inside the code attribute and errorCode as the
            // content, without escaping: msg "x" and code 5 give    <Message code="x">5</Message>.
            sMessageResult = string.Concat("    <Message code=\"", msg, "\">", errorCode, "</Message>");

            m_sMessages = strx.ConcatEnvNewline(m_sMessages, sMessageResult);

            if (isResult != null)
            {
                isResult.WriteRaw(sMessageResult);
            }
        }

        public override void WriteEnd()
        {
            // V4 replies use isResult only when no message was written. Other versions use it
            // whenever its ZenvoTor node holds content.
            if (string.Equals(HttpApiVersion, Constants.kHttpApiVersionV4, StringComparison.OrdinalIgnoreCase))
            {
                // ReSharper disable once SenselessComparisonWithNull
                if (isResult != null)
                {
                    if (string.IsNullOrEmpty(m_sMessages))
                    {
                        // We have an ISResult, so let it handle it.
                        WriteTheResponse(isResult.GetResult());
                        return;
                    }
                }

                // Before the buffers are written, c_sXmlErrorOrOverride is added to the debug
                // buffer unless either buffer already holds it, so it appears there at most once.
                if (m_sMessages.IndexOf(Constants.c_sXmlErrorOrOverride) < 0)
                {
                    if (m_sDebugMessages.IndexOf(Constants.c_sXmlErrorOrOverride) < 0)
                    {
                        m_sDebugMessages = strx.ConcatEnvNewline(m_sDebugMessages, Constants.c_sXmlErrorOrOverride);
                    }
                }

                WriteTheResponse(strx.Concat(m_sKeys, m_sMessages, m_sDebugMessages));
                return;
            }

            // ReSharper disable once SenselessComparisonWithNull
            if (isResult != null)
            {
                // Outside V4, isResult wins whenever IsZenvoTorNodeEmpty reports content, even if
                // the buffers also hold messages.
                if (!IsZenvoTorNodeEmpty(isResult.GetResult()))
                {
                    // We have an ISResult, so let it handle it.
                    WriteTheResponse(isResult.GetResult());
                    return;
                }
            }

            // Same closing step as the V4 branch: the buffers are written in the order keys,
            // messages, debug messages.
            if (m_sMessages.IndexOf(Constants.c_sXmlErrorOrOverride) < 0)
            {
                if (m_sDebugMessages.IndexOf(Constants.c_sXmlErrorOrOverride) < 0)
                {
                    m_sDebugMessages = strx.ConcatEnvNewline(m_sDebugMessages, Constants.c_sXmlErrorOrOverride);
                }
            }

            WriteTheResponse(strx.Concat(m_sKeys, m_sMessages, m_sDebugMessages));
        }

        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            // Nothing is added to the list; errorMessage and logMessage are set from the builders
            // in the finally block, so both are assigned even if an exception is caught.
            List<WebHookAction> lstWebHookActions = new List<WebHookAction>();
            StringBuilder sbErrorMessage = new StringBuilder();
            StringBuilder sbLogMessage = new StringBuilder();

            errorMessage = string.Empty;
            logMessage = string.Empty;
            try
            {
            }
            catch (Exception e)
            {
                sbErrorMessage.Append("Caught error processing web hooks. " + DebugLogger.BuildExceptionString(e));
            }
            finally
            {
                logMessage = DebugLogger.CloseBuilder(sbLogMessage);
                errorMessage += DebugLogger.CloseBuilder(sbErrorMessage);
            }

            return lstWebHookActions;
        }

        public override string OrderID
        {
            get
            {
                // The first non-empty value from kArgOrderID, then kArgQOrderID, is cached in
                // orderID, so later reads skip the request. An empty result is not cached and is
                // looked up again on the next read.
                if (string.IsNullOrEmpty(orderID))
                {
                    if (m_context != null)
                    {
                        orderID = RequestQueryString(m_context.Request, Constants.kArgOrderID);
                        if (string.IsNullOrEmpty(orderID))
                        {
                            orderID = RequestQueryString(m_context.Request, Constants.kArgQOrderID);
                        }
                    }
                }
                return orderID;
            }
        }
        public override string ReceiptID
        {
            get
            {
                // Same two-key lookup and caching as OrderID, using kArgReceiptID then
                // kArgQReceiptID.
                if (string.IsNullOrEmpty(receiptID))
                {
                    if (m_context != null)
                    {
                        receiptID = RequestQueryString(m_context.Request, Constants.kArgReceiptID);
                        if (string.IsNullOrEmpty(receiptID))
                        {
                            receiptID = RequestQueryString(m_context.Request, Constants.kArgQReceiptID);
                        }
                    }
                }
                return receiptID;
            }
        }
        public override string CustomerEmail
        {
            get
            {
                // Tries three keys in turn, kArgEmail, kArgQEmail and kArgQPEmail, and caches the
                // first non-empty one in customerEmail.
                if (string.IsNullOrEmpty(customerEmail))
                {
                    if (m_context != null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, Constants.kArgEmail);
                        if (string.IsNullOrEmpty(customerEmail))
                        {
                            customerEmail = RequestQueryString(m_context.Request, Constants.kArgQEmail);
                            if (string.IsNullOrEmpty(customerEmail))
                            {
                                customerEmail = RequestQueryString(m_context.Request, Constants.kArgQPEmail);
                            }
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
                if (string.IsNullOrEmpty(customerName))
                {
                    if (m_context != null)
                    {
                        // The value is returned without being stored in customerName. A non-empty
                        // last name is returned alone; otherwise first and middle names are joined
                        // with a space, so first "Ann" and no middle name give "Ann ".
                        string sLastName = RequestQueryString(m_context.Request, Constants.kArgLastName);
                        if (string.IsNullOrEmpty(sLastName))
                        {
                            string sFirstName = RequestQueryString(m_context.Request, Constants.kArgFirstName);
                            string sMiddleName = RequestQueryString(m_context.Request, Constants.kArgMiddleName);
                            sLastName = sFirstName + " " + sMiddleName;
                        }
                        return sLastName;
                    }
                }
                return customerName;
            }
        }
        public override string CustomerCompany
        {
            get
            {
                // This and the address, city, state, zip, country, phone and notes getters below
                // use the stored field when it is set and otherwise read one query argument on
                // every call without caching it.
                if (string.IsNullOrEmpty(customerCompany))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgCompany);
                    }
                }
                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress1))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgAddress1);
                    }
                }
                return customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (string.IsNullOrEmpty(customerAddress2))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgAddress2);
                    }
                }
                return customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (string.IsNullOrEmpty(customerCity))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgCity);
                    }
                }
                return customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (string.IsNullOrEmpty(customerState))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgState);
                    }
                }
                return customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (string.IsNullOrEmpty(customerZip))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgZip);
                    }
                }
                return customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (string.IsNullOrEmpty(customerCountry))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgCountry);
                    }
                }
                return customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (string.IsNullOrEmpty(customerPhone))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgPhone);
                    }
                }
                return customerPhone;
            }
        }
        /// <summary>
        /// The customer IP is reported as an empty string and is not read from the request.
        /// </summary>
        public override string CustomerIP => "";
        public override string CustomerNotes
        {
            get
            {
                if (string.IsNullOrEmpty(customerNotes))
                {
                    if (m_context != null)
                    {
                        return RequestQueryString(m_context.Request, Constants.kArgCustomerNotes);
                    }
                }
                return customerNotes;
            }
        }
        public override int Quantity
        {
            get
            {
                // The default of 1 is kept in a local, so RawQuantity still reports -1 when no
                // quantity was given.
                int q = RawQuantity;
                // -1 becomes 1; any other value, including 0, is returned unchanged.
                if (q == -1)
                {
                    // Always return a quantity of at least one.
                    q = 1;
                }
                return q;
            }
        }
        public override int RawQuantity
        {
            get
            {
                // -1 is the unset marker. The value comes from kArgQuantity, or kArgQQty when that
                // is empty, and is cached in quantity.
                if (quantity == -1)   // Hasn't been initialized yet.
                {
                    if (m_context != null)
                    {
                        int tempQuantity = quantity;
                        string sQuantity = string.Empty;

                        try
                        {
                            sQuantity = RequestQueryString(m_context.Request, Constants.kArgQuantity);
                            if (string.IsNullOrEmpty(sQuantity))
                            {
                                sQuantity = RequestQueryString(m_context.Request, Constants.kArgQQty);
                            }
                            if (!string.IsNullOrEmpty(sQuantity))
                            {
                                // A value such as "abc" makes Convert.ToInt32 throw; tempQuantity
                                // then keeps -1, so quantity stays unset and the request is read
                                // again on the next access.
                                tempQuantity = Convert.ToInt32(sQuantity);
                            }
                        }
                        catch
                        {
                            // Don't treat as an error and keep the current value instead.
                        }
                        quantity = tempQuantity;
                        return quantity;
                    }
                }
                return quantity;
            }
        }

        // ReSharper disable once CognitiveComplexity
        private string ParseOrderParam(string property)
        {
            // Reads kArgCustomParameters from the form, falling back to the query string, and
            // treats it as name=value pairs split on '='. For "maint=12", pieces are
            // ["maint","12"] and looking up "maint" returns "12".
            string clearedParam = String.Empty;
            if (m_context != null)
            {
                string sValue = RequestForm(m_context.Request, Constants.kArgCustomParameters);
                if (string.IsNullOrEmpty(sValue))
                {
                    sValue = RequestQueryString(m_context.Request, Constants.kArgCustomParameters);
                }
                if (!string.IsNullOrEmpty(sValue))
                {
                    char[] delimiters = { '=' };
                    // RemoveEmptyEntries drops empty pieces before pairing, so names sit at even
                    // indexes only when no piece is empty: "a==maint=5" gives ["a","maint","5"]
                    // and "maint" is never at an even index.
                    string[] customParameters = sValue.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < customParameters.Length; i += 2)
                    {
                        // Names match case-insensitively; a name that is the last piece has no
                        // value and is skipped.
                        if (string.Compare(customParameters[i], property, StringComparison.OrdinalIgnoreCase) == 0 && i + 1 < customParameters.Length)
                        {
                            return customParameters[i + 1];
                        }
                    }
                }
                else
                {
                    // The direct query argument named by property is used only when no custom
                    // parameters were sent at all; if they were sent but lack the name, the result
                    // is empty.
                    return RequestQueryString(m_context.Request, property);
                }

            }
            return String.Empty;
        }

        public override int MaintenancePlan
        {
            get
            {
                // With a request, the value is parsed again on every read and stored in
                // maintenancePlan; an empty or unparsable value gives 0. Without a request, the
                // stored field is returned as is.
                if (m_context != null)
                {
                    string result = ParseOrderParam(Constants.kArgMaintenancePlan);
                    try
                    {
                        maintenancePlan = string.IsNullOrEmpty(result) ? 0 : Convert.ToInt32(result);
                    }
                    catch
                    {
                        // The maintenance plan will be zero.
                        maintenancePlan = 0;
                    };

                }
                return maintenancePlan;
            }
        }

        public override void WriteReleaseLicenseResponse(string msg)
        {
            // A success message replaces all buffered content, including the XML declaration, so
            // WriteEnd's buffer path writes just msg plus the c_sXmlErrorOrOverride constant. It
            // is not written to isResult.
            if (msg.StartsWith(Constants.kReleaseSuccessful))
            {
                m_sKeys = string.Empty;
                m_sMessages = string.Empty;
                m_sDebugMessages = string.Empty;
                m_sMessages = msg;
                return;
            }

            // Any other release message, including a failure, is written through WriteMessage
            // rather than WriteError.
            WriteMessage(msg);
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // The message is written as a plain message whatever its outcome.
            WriteMessage(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Success is written as a message and failure through WriteError(string), which uses
            // the c_sErrorStart format.
            if (success)
            {
                WriteMessage(msg);
                return;
            }

            WriteError(msg);
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Same split as WriteUpgradeLicenseResponse: message on success, error otherwise.
            if (success)
            {
                WriteMessage(msg);
                return;
            }

            WriteError(msg);
        }
    }
}
