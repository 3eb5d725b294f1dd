using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using QlmServerHelper;
using QlmLicenseLib;
using System.Security;
using System.Text.Unicode;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;

namespace Brilanor
{
    /// <summary>
    /// This class handles the eComerce events for a given server add-on.
    /// </summary>
    public class QlmAuthenticationProvider : ECommerceProvider
    {
        /// <summary>
        /// Stage values are fixed integers starting at zero, so anything that stores or compares a
        /// stage as an int depends on this numbering staying as it is.
        /// </summary>
        private enum ProgressStage : int
        {
            Stage0 = 0,
            Stage1 = 1,
            Stage2 = 2,
            Stage3 = 3,
            Stage4 = 4
        };

        /// <summary>
        /// Declaration text for a UTF-8 XML document. Each response part below is concatenated as
        /// raw text, so any encoding declaration has to come first in the reply.
        /// </summary>
        const string strXMLHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        /// <summary>
        /// The three response parts are concatenated in this order by WriteEnd: start, then
        /// messages, then key text. They start empty, so concatenating before any Write call yields
        /// an empty string, not null.
        /// </summary>
        private string strPlaceOrderStart = string.Empty;
        private string strPlaceOrderMessages = string.Empty;
        private string strPlaceOrderKey = string.Empty;

        /// <summary>
        /// Class constructor to create a provider instance.
        /// </summary>
        /// <param name="qlmContext">The QlmContext for the provider. Do not cache or use this object after the WriteEnd event occurs.</param>
        /// <returns>An instance of an eCommerce provider.</returns>
        public QlmAuthenticationProvider(QlmContext qlmContext) : base(qlmContext) { }

        /// <summary>
        /// Class constructor to create a provider instance that uses an HttpContext for parsing eCommerce notifications.
        /// </summary>
        /// <param name="qlmContext">The QlmContext for the provider. Do not cache or use this object after the WriteEnd event occurs.</param>
        /// <param name="m_context">The HttpContext object received by the eCommerce endpoint.</param>
        /// <returns>An instance of an eCommerce provider.</returns>
        public QlmAuthenticationProvider(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context) { }

        /// <summary>
        /// Custom URL parser to decrypt sensitive data passed in from eCommerce systems.
        /// </summary>
        /// <param name="context">The HttpContext object for the eCommerce endpoint URL.</param>
        /// <param name="hashArguments">Hashtable that contains key/value pairs of the query parameters in the URL.</param>
        /// <param name="errorMessage">A string that will contain any error message that must be returned from this call.</param>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            // Stays empty unless decryption returns something. An empty result leaves
            // hashArguments unchanged.
            string password = string.Empty;

            // Any failure here is reported through errorMessage instead of being thrown, so the
            // caller decides whether parsing failed.
            try
            {
                //
                // For encrypted payloads, we will decrypt the "password" field into the "pwd" field, THEN whoever
                // needs the data will find it the same name it else all other payloads.
                //
                if (hashArguments.ContainsKey("password") == false)
                {
                    // Only a non-empty result is stored under "pwd". A missing or undecryptable
                    // value leaves any existing "pwd" entry in place.
                    password = Decrypt(context.Request, "password");
                    if (string.IsNullOrEmpty(password) == false)
                        hashArguments["pwd"] = password;
                }
            }
            catch (Exception ex)
            {
                // Only the message of the exception is kept; the exception type and stack are not
                // passed on.
                errorMessage = string.Concat("Error in ParseUrl: ", ex.Message);
            }
        }

        /// <summary>
        /// Initializes the place order response.
        /// </summary>
        /// <param name="writeType">Specifies the reason for calling this method.</param>
        public override void WriteStart(EWriteType writeType)
        {
            // Runs before the base start so that decrypted values are in place by the time the
            // base class begins the response.
            Decrypt(this);

            // Base start runs before the start text is reset below. This assignment replaces
            // whatever the start part held, so a reused instance begins each response from the
            // version attribute.
            base.WriteStart(writeType);

            // WriteKeyStart appends the closing of this opening tag. The start part is incomplete
            // until at least one key has been started.
            this.strPlaceOrderStart = QlmConstants.strVersionAttribute;
        }

        /// <summary>
        /// Starts a single license encoding. You must call WriteKeyEnd for each key you start.
        /// </summary>
        /// <param name="nProductID">The product ID of the license key being encoded.</param>
        /// <param name="nMajorVersion">The major version of the product being released. This value will always be '0' for DemoMaker products.</param>
        /// <param name="nMinorVersion">The minor version of the product being released. This value will always be '0' for DemoMaker products.</param>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            //
            // We must indicate this is a signed response!!
            //
            this.strPlaceOrderStart = String.Concat(this.strPlaceOrderStart, " signed=\"true\">");
        }

        /// <summary>
        /// Writes a license key response to the eCommerce notification.
        /// </summary>
        /// <param name="strKey">The full text of the license key.</param>
        public override void WriteKey(string strKey)
        {
            // Null or empty keys add nothing, so an order with no key leaves the message part
            // unchanged.
            if (string.IsNullOrEmpty(strKey) == false)
            {
                // The key tag is built from three constants: the result start, the key inserted
                // into the name attribute format, then the result end. With key "ABC" the middle
                // piece is releaseKeyNameAttr formatted with "ABC".
                string strKeyTag = QlmConstants.releaseKeyResultStart;

                strKeyTag = String.Concat(strKeyTag, String.Format(QlmConstants.releaseKeyNameAttr, strKey));
                strKeyTag = String.Concat(strKeyTag, QlmConstants.releaseKeyResultEnd);

                // Keys are appended to the message part, not the key part, so they appear in the
                // reply in the same sequence as messages and errors.
                strPlaceOrderMessages = String.Concat(strPlaceOrderMessages, strKeyTag);
            }
        }

        /// <summary>
        /// Returns the place order response for one license; one call to this method will be made for each license in an order.
        /// </summary>
        /// <returns>The place order response with license key. If an empty string is returned, the default response is return by the framework.</returns>
        public override string WriteKeyEnd()
        {
            // Always returns empty. Per the contract above, an empty return means the framework
            // falls back to its default response for this license.
            string strKeyText = string.Empty;

            // 
            // Output the end tag for this product.
            //
            this.strPlaceOrderKey = String.Concat(this.strPlaceOrderKey, QlmConstants.releaseKeyEnd);

            // The end tag appended above accumulates in the key part and is only sent out by
            // WriteEnd.
            return strKeyText;
        }

        /// <summary>
        /// Used by a provider to add a status message to a place order response.
        /// </summary>
        /// <param name="msg">The message to add to this response object.</param>
        public override void WriteMessage(string msg)
        {
            // 
            // Format the messages.
            //
            string strResponse = String.Format(QlmConstants.strMessageResult, msg);
            // Messages accumulate in call order. Each call appends one formatted result, with no
            // separator added between results.
            this.strPlaceOrderMessages = String.Concat(this.strPlaceOrderMessages, strResponse);
            // The log stream is optional. When it is null the message still goes into the response
            // but is not logged.
            if (this.isResult != null)
            {
                // The logged text is the same formatted string placed in the response, not the raw
                // message.
                QlmLogHelper.Log(this.isResult, strResponse);
            }
        }

        /// <summary>
        /// Writes an error to the place order response from the add-on.
        /// <param name="msg">The message to add to this response object.</param>
        /// </summary>
        public override void WriteError(string msg)
        {
            // 
            // Format the error messages. Each add-on decides what format the messages are in.
            //
            string strResponse = String.Format(QlmConstants.strErrorResult, msg);
            // Errors share the message part with messages and keys, so their order in the reply
            // follows the order of the calls.
            this.strPlaceOrderMessages = String.Concat(this.strPlaceOrderMessages, strResponse);
            // Logging only happens when a result stream exists; the response part is updated
            // either way.
            if (this.isResult != null)
            {
                QlmLogHelper.Log(this.isResult, strResponse);
            }
        }

        /// <summary>
        /// Writes an error to the place order response from the add-on, using one of the QLM error codes defined in the Errors enum.
        /// </summary>
        /// <param name="msg">The message to add to this response object.</param>
        /// <param name="errorCode">The integer value of the error code to write.</param>
        public override void WriteError(string msg, int errorCode)
        {
            // The format takes two arguments: {0} is the message and {1} is the numeric code, for
            // example ("Bad key", 5).
            string strError = string.Format(QlmConstants.strErrorCodeResult, msg, errorCode);

            // Same accumulation rule as the single-argument WriteError: append only, never
            // replace.
            this.strPlaceOrderMessages = String.Concat(this.strPlaceOrderMessages, strError);
            // Logging is skipped when there is no result stream.
            if (this.isResult != null)
            {
                QlmLogHelper.Log(this.isResult, strError);
            }
        }

        /// <summary>
        /// Ends a place order response.
        /// </summary>
        public override void WriteEnd()
        {
            // If there was an error in WriteStart, just reply with what we have...
            if (this.strPlaceOrderStart.Contains(QlmConstants.strStartErrorResult))
            {
                // When the start failed and nothing has been written yet, the logged stream
                // contents become the whole reply.
                if (this.isResult != null)
                {
                    // An empty message part is the sign that nothing was written after the failed
                    // start.
                    if (string.IsNullOrEmpty(this.strPlaceOrderMessages))
                    {
                        // The early return skips assembling the three parts, so the start error
                        // text is not repeated in the reply.
                        this.WriteReply(QlmLogHelper.SteamContents(this.isResult));
                        return;
                    }
                }
                // A default message result is added to the key part only when neither the messages
                // nor the key part already starts with one, so it is never added twice.
                if (this.strPlaceOrderMessages.StartsWith(QlmConstants.strMessageResult) == false)
                {
                    if (this.strPlaceOrderKey.StartsWith(QlmConstants.strMessageResult) == false)
                    {
                        this.strPlaceOrderKey = String.Concat(this.strPlaceOrderKey, QlmConstants.strMessageResult);
                    }
                }
                // Parts are sent in the order start, messages, key. Changing the order changes the
                // structure of the reply.
                this.WriteReply(string.Concat(this.strPlaceOrderStart, this.strPlaceOrderMessages, this.strPlaceOrderKey));
                // Return here so the normal path below cannot write a second reply.
                return;
            }
            // With no start error, a non-empty log stream takes precedence over the assembled
            // parts.
            if (this.isResult != null)
            {
                // 
                // Ensure that runtime logging messages that may have been in the stream are added.
                //
                if (this.IsEmptyResponse(QlmLogHelper.SteamContents(this.isResult)) == false)
                {
                    // This reply replaces the assembled parts entirely. Keys and messages
                    // collected above are not sent on this path.
                    this.WriteReply(QlmLogHelper.SteamContents(this.isResult));
                    return;
                }
            }

            //
            // If the response is still empty, make sure to set something here.
            //
            if (this.strPlaceOrderMessages.StartsWith(QlmConstants.strMessageResult) == false)
            {
                // Same duplicate guard as in the error branch: at most one default message result
                // is added.
                if (this.strPlaceOrderKey.StartsWith(QlmConstants.strMessageResult) == false)
                {
                    this.strPlaceOrderKey = String.Concat(this.strPlaceOrderKey, QlmConstants.strMessageResult);
                }
            }

            // 
            // Combine the full response and return it to the client system.
            //
            this.WriteReply(string.Concat(this.strPlaceOrderStart, this.strPlaceOrderMessages, this.strPlaceOrderKey));
        }

        /// <summary>
        /// Fires when a webhook is received which references the runtime callback action named "WebHook-Notification".
        /// This runtime callback action can be added automatically by selecing the "Include runtime hooks for advanced
        /// license management" when installing the ActiveX POST eCommerce add-on with the "Install Add-On..." menu item in the
        /// web control panel.
        /// </summary>
        /// <param name="json">The header data posted to the endpoint by the webhook</param>
        /// <param name="qlmLicense">A QLM license object that can be used to query information about the license.
        /// If the WebHook was initiated from a QLM command line file, the license object need not contain the activation key.
        /// This object may be null if the activation key supplied in the webhook json object was invalid. If the webhook
        /// was initiated by a runtime hook from one of the options list below, the license key will always be valid.
        /// - Deactivate License (on default HTTP port)
        /// - Renew License (on default HTTP port)
        /// - Notify Server Before Expiration (set the RenewSubscriptionHook property of license for this to fire)
        /// - Notify Server After Expiration (set the CancelSubscriptionHook property of license for this to fire)
        /// </param>
        /// <param name="errorMessage">String to contain an error message, if one occurs.</param>
        /// <param name="logMessage">String to contain log information about handling the webhook.</param>
        /// <returns>A populated WebHookAction object with details about actions to take upon the
        /// license key.</returns>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            // The list starts empty and is returned even when an exception occurs, so callers
            // never receive null.
            List<WebHookAction> actions;
            StringBuilder strBuilder;
            StringBuilder strLogBuilder;

            // Both out parameters are assigned before the try block, so they hold a value even if
            // logging throws.
            errorMessage = string.Empty;
            logMessage = string.Empty;
            strBuilder = new StringBuilder();
            actions = new List<WebHookAction>();
            strLogBuilder = new StringBuilder();
            // Exceptions are not rethrown; their text goes into errorMessage and the method still
            // returns the list.
            try
            {
                strLogBuilder.Append("QlmWebHook: Received webhook: \r\n");
                // The received json is written into the log through a format string, so its
                // content becomes part of logMessage.
                strLogBuilder.AppendFormat(QlmConstants.webHookLogReceived, json);

                // The count is logged before the loop, and each action is then logged on its own
                // line.
                strLogBuilder.AppendFormat(QlmConstants.webHookLogComplete, actions.Count);
                foreach (WebHookAction action in actions)
                {
                    strLogBuilder.Append(action.ToString());
                    strLogBuilder.Append("\r\n");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is captured, using the parse error format.
                strBuilder.AppendFormat(QlmConstants.webHookErrorParse, ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the log collected before an exception is
                // still returned.
                logMessage = strLogBuilder.ToString();
                // Appended to the empty string set at the start. On success errorMessage remains
                // empty.
                errorMessage = string.Concat(errorMessage, strBuilder.ToString());
            }

            return actions;
        }

        /// <summary>
        /// This property returns the order ID associated with this order.
        /// </summary>
        public override string OrderID
        {
            // A non-empty cached value is returned without reading the request again. An empty
            // cached value triggers a new lookup.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(orderID) == false)
                { return orderID; }

                // Return the value if set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload. Fields will include:
                // nPropQty, licname0, caption0, pwd0, email0, address0, name0, xxPhone, company0, nTransCode
                if (m_context != null)
                {
                    // The primary name is tried first. The secondary name is consulted only when
                    // the primary gives null or empty.
                    orderID = GetString(m_context.Request, QlmConstants.RequestVar_OrderID);
                    if (string.IsNullOrEmpty(orderID))
                    {
                        // If it is a payload, you need to modify the ParseUrl function to pick up the
                        // values included in the payload. Fields will include:
                        // nPropQty, licname0, caption0, pwd0, email0, address0, name0, xxPhone, company0, nTransCode
                        orderID = GetString(m_context.Request, QlmConstants.RequestVar_OrderIDSec1);
                    }
                }
                // Returns null or empty when no context exists and nothing was cached.
                return orderID;
            }
        }

        /// <summary>
        /// This property returns the order receipt ID for this order.
        /// </summary>
        public override string ReceiptID
        {
            // Same lookup order as OrderID: cache, then primary name, then secondary name.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(receiptID) == false)
                { return receiptID; }

                // Return the value if set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    // The result is cached here, so later reads skip the request once a non-empty
                    // value is found.
                    receiptID = GetString(m_context.Request, QlmConstants.RequestVar_OrderReceiptID);
                    if (string.IsNullOrEmpty(receiptID))
                    {
                        receiptID = GetString(m_context.Request, QlmConstants.RequestVar_OrderReceiptIDSec1);
                    }
                }
                // May be null or empty if neither name is present in the request.
                return receiptID;
            }
        }

        /// <summary>
        /// This property returns the customer email address associated with this order.
        /// </summary>
        /// <returns>The the customer email address.</returns>
        public override string CustomerEmail
        {
            // Three names are tried in turn, each only if the previous one gave null or empty.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerEmail) == false)
                { return customerEmail; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    // The first non-empty value wins and is cached for later calls.
                    customerEmail = GetString(m_context.Request, QlmConstants.RequestVar_BuyerEmail);
                    if (string.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = GetString(m_context.Request, QlmConstants.RequestVar_BuyerEmailSec1);
                    }
                    if (string.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = GetString(m_context.Request, QlmConstants.RequestVar_BuyerEmailSec2);
                    }
                }
                // Null or empty when none of the three names is found.
                return customerEmail;
            }
        }

        /// <summary>
        /// This property returns the customer name, as passed to the add-on.
        /// </summary>
        public override string CustomerName
        {
            // A non-empty cached value is returned without reading the request.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerName) == false)
                { return customerName; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    // A full name field takes priority over first and last name.
                    string buyerName = GetString(m_context.Request, QlmConstants.RequestVar_BuyerName);
                    if (string.IsNullOrEmpty(buyerName))
                    {
                        // Either part may be empty. With first "Ann" and an empty last name, the
                        // result is "Ann " with a trailing space.
                        string firstName = GetString(m_context.Request, QlmConstants.RequestVar_BuyerFirstName);
                        string lastName = GetString(m_context.Request, QlmConstants.RequestVar_BuyerLastName);

                        // The result always contains a space, so it is never empty even when both
                        // parts are missing.
                        buyerName = firstName + " " + lastName;
                    }
                    // The value read here is returned directly and is not stored in customerName.
                    return buyerName;
                }
                return customerName;
            }
        }

        /// <summary>
        /// This property returns the customer company, as passed to the add-on.
        /// </summary>
        public override string CustomerCompany
        {
            // Same pattern as the other customer properties: cached value first, then a single
            // request lookup.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerCompany) == false)
                { return customerCompany; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    // A value read from the request is returned but not cached, so each call reads
                    // the request again.
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerCompany);
                }
                return customerCompany;
            }
        }

        /// <summary>
        /// This property returns the customer address1, as passed to the add-on.
        /// </summary>
        public override string CustomerAddress1
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerAddress1) == false)
                { return customerAddress1; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    // Not cached; repeated reads query the request each time.
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerAddress1);
                }
                return customerAddress1;
            }
        }

        /// <summary>
        /// This property returns the customer address2, as passed to the add-on.
        /// </summary>
        public override string CustomerAddress2
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerAddress2) == false)
                { return customerAddress2; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerAddress2);
                }
                return customerAddress2;
            }
        }

        /// <summary>
        /// This property returns the customer city, as passed to the add-on.
        /// </summary>
        public override string CustomerCity
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerCity) == false)
                { return customerCity; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerCity);
                }
                return customerCity;
            }
        }

        /// <summary>
        /// This property returns the customer state, as passed to the add-on.
        /// </summary>
        public override string CustomerState
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerState) == false)
                { return customerState; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerState);
                }
                return customerState;
            }
        }

        /// <summary>
        /// This property returns the customer zip, as passed to the add-on.
        /// </summary>
        public override string CustomerZip
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerZip) == false)
                { return customerZip; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerZip);
                }
                return customerZip;
            }
        }

        /// <summary>
        /// This property returns the customer country, as passed to the add-on.
        /// </summary>
        public override string CustomerCountry
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerCountry) == false)
                { return customerCountry; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerCountry);
                }
                return customerCountry;
            }
        }

        /// <summary>
        /// This property returns the customer phone, as passed to the add-on.
        /// </summary>
        public override string CustomerPhone
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerPhone) == false)
                { return customerPhone; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerPhone);
                }
                return customerPhone;
            }
        }

        /// <summary>
        /// This property returns the customer IP, as passed to the add-on.
        /// </summary>
        public override string CustomerIP
        {
            // Always returns an empty string, whatever the request contains.
            get
            {
                // Not used by this add-on.
                return "";
            }
        }

        /// <summary>
        /// This property returns the customer notes, as passed to the add-on.
        /// </summary>
        public override string CustomerNotes
        {
            // Returns the cached value if set. Otherwise the request is read on every call.
            get
            {
                // Return a cached value if we have one.
                if (string.IsNullOrEmpty(customerNotes) == false)
                { return customerNotes; }

                // Return the value as it was set by the query string.
                // If it is a payload, you need to modify the ParseUrl function to pick up the
                // values included in the payload.
                if (m_context != null)
                {
                    return GetString(m_context.Request, QlmConstants.RequestVar_BuyerNotes);
                }
                return customerNotes;
            }
        }

        /// <summary>
        /// The quantity being purchased. This value is always one for demo package releases.
        /// </summary>
        public override int Quantity
        {
            // Recomputed on every read; the shared quantity field that RawQuantity caches is left
            // alone.
            get
            {
                // If we have not yet read the value, check the query string to
                // see if the value is overridden there.
                int q = GetQtyFromURL();
                // -1 means no value was found. It is mapped to 1, so Quantity never returns -1.
                if (q == -1)
                {
                    q = 1;
                }
                return q;
            }
        }

        /// <summary>
        /// The quantity being purchased, as passed to the add-on from the store, not as overridden in the URL.
        /// </summary>
        public override int RawQuantity
        {
            // -1 is the "not read yet" marker. Any other value, including 0, counts as cached.
            get
            {
                // Return a cached value if we have one.
                if (quantity != -1) { return quantity; }

                // If we don't have it cached, try to read it from the request.
                if (m_context != null)
                {
                    // Starts from the current field, so a failed or missing parse leaves the value
                    // at -1.
                    int value = quantity;
                    string qty = string.Empty;
                    try
                    {
                        // Return the value as it was set by the query string. (Check both possible spellings.)
                        qty = GetString(m_context.Request, QlmConstants.RequestVar_Qty);
                        // The alternate name is tried only when the primary one gives null or
                        // empty.
                        if (string.IsNullOrEmpty(qty))
                        {
                            qty = GetString(m_context.Request, QlmConstants.RequestVar_QtyAlt);
                        }

                        // Return the value representing the quantity of this item in the order.
                        // If it is a payload, you need to modify the ParseUrl function to pick up the
                        // values included in the payload.
                        if (string.IsNullOrEmpty(qty) == false)
                        {
                            // A non-numeric or out-of-range value throws here. The empty catch
                            // below then keeps the prior value.
                            value = Int32.Parse(qty);
                        }
                    }
                    catch { }
                    // The result is stored even if it is still -1, so a later call will try the
                    // request again.
                    quantity = value;
                    return quantity;
                }
                return quantity;
            }
        }

        /// <summary>
        /// Reads a named value from the payload of the request, which holds name/value pairs
        /// separated by '='. If there is no payload, the value is read from the request directly.
        /// </summary>
        /// <param name="name">The name of the value to read.</param>
        /// <returns>The value, or an empty string if it was not found.</returns>
        private string GetPayloadValue(string name)
        {
            // Without a request context, the method returns an empty string.
            if (m_context != null)
            {
                // The decrypted payload is preferred. The plain field is read only when decryption
                // gives nothing.
                string payload = Decrypt(m_context.Request, QlmConstants.RequestVar_Payload);
                if (string.IsNullOrEmpty(payload))
                {
                    payload = GetString(m_context.Request, QlmConstants.RequestVar_Payload);
                }

                if (string.IsNullOrEmpty(payload) == false)
                {
                    char[] separators = new char[] { '=' };
                    // Splitting on '=' alone makes names and values alternate, so "a=1=b=2" gives
                    // [a,1,b,2]. RemoveEmptyEntries drops empty pieces, which can shift that
                    // pairing.
                    string[] parts = payload.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    // The step of two and the i + 1 bound stop an unpaired trailing name from
                    // being read past the end.
                    for (int i = 0; i + 1 < parts.Length; i += 2)
                    {
                        // The name match ignores case. The first match wins, so duplicate names
                        // resolve to the earliest one.
                        if (string.Compare(parts[i], name, true) == 0)
                        {
                            // When a payload exists but has no match, the loop ends and the empty
                            // string below is returned; the request itself is not consulted.
                            return parts[i + 1];
                        }
                    }
                }
                else
                {
                    // The request is read directly only when there is no payload at all.
                    return GetString(m_context.Request, name);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the maintenance plan as an integer, as passed to the add-on. If it is excluded, zero is returned.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                // With no context, the stored field is returned unchanged.
                if (m_context != null)
                {
                    string mp = GetPayloadValue(QlmConstants.RequestVar_MaintenancePlan);
                    try
                    {
                        // A missing value and an unparseable one both give 0. The property never
                        // throws on bad input.
                        if (string.IsNullOrEmpty(mp))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Int32.Parse(mp);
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

        /// <summary>
        /// Writes the reply to a RequestReleaseLicense call. If the text starts with '{', it is
        /// kept as the response messages; otherwise it is written as the reply directly.
        /// </summary>
        /// <param name="msg">Text of the response to be sent back to QLM Server.</param>
        public override void WriteReleaseLicenseResponse(string msg)
        {
            // A reply beginning with '{' replaces all three parts. WriteEnd then sends it as the
            // whole response, since the start and key parts are empty.
            if (msg.StartsWith("{"))
            {
                this.strPlaceOrderStart = string.Empty;
                this.strPlaceOrderMessages = msg;
                this.strPlaceOrderKey = string.Empty;
            }
            else
            {
                // Any other text is written immediately, and the accumulated parts are left
                // untouched.
                WriteReply(msg);
            }
        }

        /// <summary>
        /// Writes the reply to a RequestMaintenanceRenewal call.
        /// </summary>
        /// <param name="activationKey">Activation key being enabled.</param>
        /// <param name="msg">Text of the response to be sent back to QLM Server.</param>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // The activation key is not used. The message is the whole reply.
            WriteReply(msg);
        }

        /// <summary>
        /// Writes the reply to a QlmLicenseObj.UpgradeLicense
        /// </summary>
        /// <param name="activationKey">Activation key being enabled.</param>
        /// <param name="msg">Text of the response to be sent back to QLM Server.</param>
        /// <param name="success">True if the upgrade was a success, false if it failed.</param>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Success sends the text as the reply. Failure routes it through WriteError, so it is
            // added to the accumulated response instead.
            if (success)
            {
                WriteReply(msg);
            }
            else
            {
                WriteError(msg);
            }
        }

        /// <summary>
        /// Writes the reply to a QlmLicenseObj.RenewSubscription call.
        /// </summary>
        /// <param name="activationKey">Activation key being enabled.</param>
        /// <param name="msg">Text of the response to be sent back to QLM Server.</param>
        /// <param name="success">True if the upgrade was a success, false if it failed.</param>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Same split as the upgrade response: the reply on success, an accumulated error on
            // failure.
            if (success)
                WriteReply(msg);
            else
                WriteError(msg);
        }
    }
}
