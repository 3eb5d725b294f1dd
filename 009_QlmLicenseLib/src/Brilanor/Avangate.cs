using System;
using System.Collections.Specialized;
using System.Text;
using System.Security.Cryptography;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;

using CalneLio;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using Newtonsoft.Json;
using CalneLio.EventLogDsTableAdapters;
using Microsoft.AspNetCore.Mvc;
using System.Runtime.CompilerServices;

namespace Brilanor
{
    #region Avangate Class
    /// <summary>
    /// Implementation of ECommerce Provider for Avangate.
    /// </summary> 
    public class Avangate : ECommerceProvider
    {
        /// <summary>
        /// This is the length-prefixed product ID, product name and timestamp of the last processed
        /// order. ComputeAndWriteEPAYMENT appends a second length-prefixed date to it, so an order
        /// must be processed before that method runs.
        /// </summary>
        private string baseString;
        private QlmServerPropertyMgr qlmPropertyMgr;
        private readonly string restApiUrl = "https://api.2checkout.com/rest/6.0";

        #region Constructors
        /// <summary>
        /// This constructor is used when the application is reading an Command Line argument file.
        /// </summary>
        public Avangate(QlmContext qlmContext) : base(qlmContext)
        {
            //
            // Set ECommerce constants.
            //
            QlmProductID = 20;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "Z1Ggv7wQ8mEe2A==";
            QlmRequiresLicense = true;
            WriteEndResponse = false;
            // The property manager supplies the per-product "pid_<id>" URL arguments that
            // ParseAndGenKeys and ParseInstantDeliveryAndGenKeys read. WebHookHandler initializes
            // it before any order is parsed.
            qlmPropertyMgr = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Constructor for Avangate version. Initializes the provider internals.
        /// </summary>
        /// <param name="qlmContext">An instance of the QlmContext class.</param>
        public Avangate(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            //
            // Set ECommerce constants.
            //
            QlmProductID = 20;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "Z1Ggv7wQ8mEe2A==";
            QlmRequiresLicense = true;
            WriteEndResponse = false;
            // This is the same setup as the other constructor. Keep the two in step, because
            // either one can create the provider.
            qlmPropertyMgr = new QlmServerPropertyMgr(qlmContext);
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Sets provider properties from a hashtable for web service calls.
        /// </summary>
        /// <param name="hashArguments">Hashtable from which the properties are set.</param>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            // With a null table, nothing is passed to the base class either.
            if (hashArguments == null)
                return;
            try
            {
                // The base properties are set first, so the REFNO and LICENSE_REF values below
                // override anything the base class assigned to orderID or receiptID.
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments == null)
                    return;
                // Any failure here, such as a null value behind a present key, is swallowed by the
                // empty catch, and the fields keep their earlier values.
                if (hashArguments.Contains("REFNO"))
                { orderID = hashArguments["REFNO"].ToString(); }
                if (hashArguments.Contains("LICENSE_REF"))
                { receiptID = hashArguments["LICENSE_REF"].ToString(); }
            }
            catch { }
        }

        /// <summary>
        /// Writes the start of HTML output.
        /// </summary>
        /// <param name="writeType">The type of data to be written.</param>
        public override void WriteStart(EWriteType writeType)
        {
            WriteType = writeType;
            if (m_context != null)
            {
                // The acknowledgement written later is XML, so the content type and the
                // declaration must go out before any other output.
                m_context.Response.ContentType = "text/xml";
                HttpContextWrite("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            }

            SbFullLog.AppendFormat("WriteStart", 0);
        }

        /// <summary>
        /// Writes the start of a Key
        /// </summary>
        /// <param name="nProductID">The product ID.</param>
        /// <param name="nMajorVersion">The product major version</param>
        /// <param name="nMinorVersion">The product minor version</param>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            if (m_context != null)
            { HttpContextWrite("<data>"); }
        }

        /// <summary>
        /// Writes a generic message to the client.
        /// </summary>
        /// <param name="msg">The message to be written.</param>
        public override void WriteMessage(string msg)
        {
            if (m_context != null)
            {
                HttpContextWrite("<data>");
                HttpContextWrite(msg);
                HttpContextWrite("</data>");
            }
        }

        /// <summary>
        /// Builds a string by concatenating the length of each parameter followed by the parameter itself. If the parameter is empty, a 0/
        /// is concatenated and no parameter is added.
        /// </summary>
        /// <param name="a">The string to be processed</param>
        /// <returns>A processed string.</returns>
        private string PadIt(string a)
        {
            // An empty or null value contributes exactly "0" and no text, so "" gives "0" and
            // "abc" gives "3abc". The hash on the other side is built the same way, so changing
            // this changes every computed signature.
            if (string.IsNullOrEmpty(a))
            { return "0"; }
            return $"{a.Length}{a}";
        }

        /// <summary>
        /// Processes the form an builds an encoded string.
        /// </summary>
        /// <param name="a">An http context.</param>
        /// <returns>A string with encoded parameters.</returns>
        private string ConstructMessage(HttpContext a)
        {
            // The form fields are concatenated in the order the request presents them. The
            // signature depends on that order, so the keys must not be sorted or reordered.
            string dataParts = string.Empty;
            if (a.Request.Form != null && a.Request.Form.Keys != null)
            {
                foreach (string key in a.Request.Form.Keys)
                {
                    if (string.IsNullOrEmpty(key))
                        continue;
                    // HASH is the signature itself, so it is left out of the data it signs.
                    if (key == "HASH")
                        continue;
                    string s = a.Request.Form[key].ToString();
                    dataParts += PadIt(s);
                }
            }
            return dataParts;
        }

        /// <summary>
        /// Validates a 2checkout request.
        /// </summary>
        /// <param name="a">An http context.</param>
        private void VerifySignature(HttpContext a)
        {
            // This throws instead of returning false, so callers must expect an exception on both
            // a missing key and a mismatch.
            if (string.IsNullOrEmpty(ProviderSharedKey))
                throw new Exception("Error validating hash for 2checkout request. No shared key is configured.");
            string message = ConstructMessage(a);
            SbFullLog.AppendLine($"Message:{message}");
            string hash = ComputeHash(ProviderSharedKey, message);

            // The expected hash is read through RequestQueryString, not from the form fields that
            // ConstructMessage walks.
            string requestHash = RequestQueryString(a.Request, "HASH");
            SbFullLog.AppendLine($"Request Hash:{requestHash}");
            SbFullLog.AppendLine($"Computed Hash:{hash}");
            //
            // If the received hash is different than the computed hash, there is a problem with the responses from 2co.
            //
            if (String.Compare(requestHash, hash, true) != 0)
                throw new Exception(string.Format("Error validating hash for 2checkout request. Message: {0}\r\nExpected Hash: {1}\r\nComputed Hash: {2}", message, requestHash, hash));
        }

        /// <summary>
        /// Builds the signed response that acknowledges an IPN request from 2co.
        /// </summary>
        /// <param name="request">The http request.</param>
        /// <param name="nvc">The IPN parameters.</param>
        /// <param name="secretKey">The shared secret key.</param>
        /// <returns>The signature response.</returns>
        public static string GenerateSigResponse(HttpRequest request, NameValueCollection nvc, string secretKey)
        {
            try
            {
                char[] delimiterChars = { ',' };
                // The NameValueCollection indexer joins repeated keys with commas. For example,
                // two IPN_PID[] entries of 12 and 34 come back as "12,34", so splitting and taking
                // element 0 selects the first product. A missing key makes the indexer return
                // null, and the exception raised is rewrapped below.
                string productID = nvc["IPN_PID[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0];
                string productName = nvc["IPN_PNAME[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0];
                string ipnDate = nvc["IPN_DATE"];
                if (string.IsNullOrEmpty(productID) || string.IsNullOrEmpty(productName) || string.IsNullOrEmpty(ipnDate))
                    throw new Exception("Missing required IPN fields");

                // This is UTC in yyyyMMddHHmmss form, always 14 characters. The same string
                // appears both in the signed source and in the date attribute, so the receiver can
                // rebuild the source.
                string responseDate = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                // Each field is prefixed by its length in UTF-8 bytes. For example, product ID "12", name "Pro",
                // an IPN_DATE of 14 characters and the response date give "212" + "3Pro" + "14<ipn
                // date>" + "14<response date>". The field order is fixed by the receiving side.
                string source = Encoding.UTF8.GetByteCount(productID).ToString() + productID + Encoding.UTF8.GetByteCount(productName).ToString() + productName + Encoding.UTF8.GetByteCount(ipnDate).ToString() + ipnDate + responseDate.Length.ToString() + responseDate;
                string signature;
                using (var hmacSha256 = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
                {
                    byte[] hashBytes = hmacSha256.ComputeHash(Encoding.UTF8.GetBytes(source));
                    var sb = new StringBuilder();
                    for (int i = 0; i < hashBytes.Length; i++)
                        sb.Append(hashBytes[i].ToString("x2"));
                    signature = sb.ToString();
                }
                return $"<sig algo=\"sha256\" date=\"{responseDate}\">{signature}</sig>";
            }
            catch (Exception exc)
            {
                // Only the message is kept, so the original exception type and stack trace are
                // lost to callers.
                throw new Exception("Error generating signature response: " + exc.Message);
            }
        }

        /// <summary>
        /// Checks the SIGNATURE_SHA2_256 field of a parsed webhook payload. It returns false
        /// instead of throwing, and writes its diagnostics into message.
        /// </summary>
        private bool VerifySIG2(HttpContext a, NameValueCollection payload, StringBuilder message)
        {
            if (string.IsNullOrEmpty(ProviderSharedKey))
            {
                message.AppendLine("No shared key is configured, the request cannot be validated.");
                return false;
            }
            StringBuilder dataParts = new StringBuilder();
            // AllKeys keeps insertion order, which is why the payload is parsed with
            // ParseQueryStringPreservingOrder rather than a parser that may reorder keys.
            foreach (string key in payload.AllKeys)
            {
                if (key == "SIGNATURE_SHA2_256")
                    continue;
                string[] _values = payload.GetValues(key);
                if (_values != null)
                {
                    // Every value of a repeated key is encoded separately, so the values "ab", ""
                    // and "xyz" yield "2ab03xyz". This matches the PadIt rule used for form posts.
                    foreach (string value in _values)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            dataParts.Append("0");
                        }
                        else
                        {
                            // Length is the UTF-8 byte count of the decoded value. Decoding
                            // happens in ParseQueryStringPreservingOrder, before this point.
                            dataParts.Append(Encoding.UTF8.GetByteCount(value));
                            dataParts.Append(value);
                        }
                    }
                }
            }
            string concatenatedParams = dataParts.ToString();
            message.AppendLine($"concatenatedParams:{concatenatedParams}");
            // The data comes first and the key second here. This is the reverse argument order of
            // the private ComputeHash(shared_key, message).
            string computedHash = ComputeHashHmacSha256(concatenatedParams, ProviderSharedKey);
            string hashInPayload = payload["SIGNATURE_SHA2_256"];
            message.AppendLine($"Computed Hash:{computedHash}");
            message.AppendLine($"Payload Hash:{hashInPayload}");
            // If the received hash is different than the computed hash, there is a problem with the responses from 2co.
            return (computedHash == hashInPayload) ? true : false;
        }

        // Function to compute HMAC-SHA256 hash using the shared key
        public string ComputeHash(string concatenatedParams)
        {
            string generatedHash = string.Empty;

            // ProviderSharedKey must be non-null here, because GetBytes on null throws.
            using (var hmacSha256 = new HMACSHA256(Encoding.UTF8.GetBytes(ProviderSharedKey)))
            {
                // BitConverter gives "AB-CD-..." form. Removing the dashes and lowercasing it
                // yields the same text as the "x2" loops elsewhere.
                generatedHash = BitConverter.ToString(hmacSha256.ComputeHash(Encoding.UTF8.GetBytes(concatenatedParams))).Replace("-", "").ToLower();
            }

            return generatedHash;
        }

        // Function to compute HMAC-SHA256 hash using the shared key
        public string ComputeHashHmacSha256(string data, string key)
        {
            // Both the key and the data are encoded as UTF-8, so non-ASCII values hash by their
            // UTF-8 bytes.
            using (var hmacSha256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return BitConverter.ToString(hmacSha256.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Computes the HMAC-SHA256 of a string using the Avangate shared key.
        /// </summary>
        /// <param name="shared_key">The shared key.</param>
        /// <param name="message">The message to be hashed.</param>
        /// <returns></returns>
        private string ComputeHash(string shared_key, string message)
        {
            // The HMAC instance is not disposed here, unlike in the other two hash helpers.
            System.Security.Cryptography.HMACSHA256 hash1 = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(shared_key));
            byte[] ret = System.Text.Encoding.UTF8.GetBytes(message);
            var hash3 = hash1.ComputeHash(ret);
            var sb = new StringBuilder();
            foreach (var b in hash3)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        ///<summary>
        /// Writes the end of a key
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_context != null)
            { HttpContextWrite("<code>" + strKey + "</code>"); }
            // The base class still records the key after the XML element is written.
            base.WriteKey(strKey);
        }

        /// <summary>
        /// Writes the end of the key and ends the output stream, generally return to client.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strRet = string.Empty;
            if (m_context != null)
            {
                strRet = "</data>";
                HttpContextWrite(strRet);
            }
            return strRet;
        }

        /// <summary>
        /// Writes the end response to the user.
        /// </summary>
        public override void WriteEnd()
        {
            // Under HTTP API version 1.0, a response is written only when the result has errors.
            // Under other versions it depends on WriteEndResponse, which both constructors set to
            // false.
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors == true)
                {
                    WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                if (isResult != null && WriteEndResponse == true)
                {
                    WriteTheResponse(isResult.GetResult());
                }
            }
        }

        /// <summary>
        /// Computes hash information and writes it the the output.
        /// </summary>
        private void ComputeAndWriteEPAYMENT()
        {
            // This uses local time, while GenerateSigResponse uses UTC. The date written in the
            // element is the one that was hashed, so the receiver reads it from the output.
            string dt = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // This appends the length-prefixed date to baseString. For example, the 14-character
            // date gives "...14<date>".
            string srcString = string.Format("{0}{1}{2}", this.baseString, dt.Length, dt);
            // The output has the form <EPAYMENT>date|uppercase-hex-HMAC-MD5</EPAYMENT>.
            string hash = string.Format("<EPAYMENT>{0}|{1}</EPAYMENT>", dt, ComputeHmacMd5(srcString, ProviderSharedKey));
            if (m_context != null)
            { HttpContextWrite(hash); }
            SbFullLog.AppendFormat("HMAC source: {0}, Hash: {1}", srcString, hash);
        }

        /// <summary>
        /// Accepts the response and writes response to ServerSetup.aspx page.
        /// </summary>
        /// <param name="activationKey">The response re the maintenance renewal.</param>
        /// <param name="msg">Any message returned.</param>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            HttpContextWrite("<data><code>");
            HttpContextWrite(string.Format("<description>{0}</description>", msg));
            HttpContextWrite(string.Format("<key>{0}</key>", activationKey));
            HttpContextWrite("</code></data>");
        }

        /// <summary>
        /// Accepts the response and writes response to ServerSetup.aspx page.
        /// </summary>
        /// <param name="activationKey">The response re the license upgrade.</param>
        /// <param name="msg">Any message returned.</param>
        /// <param name="success">Whether this was successful or not.</param>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            HttpContextWrite("<data><code>");
            HttpContextWrite(string.Format("<description>{0}</description>", msg));
            HttpContextWrite(string.Format("<key>{0}</key>", activationKey));
            HttpContextWrite("</code></data>");
        }

        /// <summary>
        /// Accepts the response and writes response to ServerSetup.aspx page.
        /// </summary>
        /// <param name="activationKey">The response re the license upgrade.</param>
        /// <param name="msg">Any message returned.</param>
        /// <param name="success">Whether this was successful or not.</param>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            HttpContextWrite("<data><code>");
            HttpContextWrite(string.Format("<description>{0}</description>", msg));
            HttpContextWrite(string.Format("<key>{0}</key>", activationKey));
            HttpContextWrite("</code></data>");
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Order ID from the order.
        /// </summary>
        public override string OrderID
        {
            get
            {
                // The first non-blank value wins and is cached. A value set through
                // SetPropertiesFromHashtable takes precedence over the request.
                if (!string.IsNullOrWhiteSpace(orderID))
                    return orderID;
                if (m_context != null)
                    orderID = RequestQueryString(m_context.Request, "REFNO");
                return orderID;
            }
        }

        /// <summary>
        /// Gets the Receipt ID from the order.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                // Unlike the other getters, this re-reads the request on every call whenever a
                // context exists. That overwrites a receiptID set from the hashtable.
                if (m_context != null)
                    receiptID = RequestQueryString(m_context.Request, "LICENSE_REF");
                return receiptID;
            }
        }

        /// <summary>
        /// Gets the customer email from the request.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerEmail))
                    return customerEmail;
                if (m_context != null)
                    customerEmail = RequestQueryString(m_context.Request, "EMAIL");
                return customerEmail;
            }
        }

        /// <summary>
        /// Gets the customer name from the request.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName))
                    return customerName;
                if (m_context != null)
                {
                    string first = RequestQueryString(m_context.Request, "FIRSTNAME");
                    string last = RequestQueryString(m_context.Request, "LASTNAME");
                    // When both parts are missing, this still yields " ". That value is
                    // whitespace, so a later call reads the request again.
                    customerName = first + " " + last;
                }
                return customerName;
            }
        }

        /// <summary>
        /// Gets the customer company from the request.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;
                if (m_context != null)
                    customerCompany = RequestQueryString(m_context.Request, "COMPANY");
                return customerCompany;
            }
        }

        /// <summary>
        /// Gets the customer address1 from the request.
        /// </summary>
        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;
                // The lowercase keys addr1, addr2 and state are looked up exactly as written.
                if (m_context != null)
                    customerAddress1 = RequestQueryString(m_context.Request, "addr1");
                return customerAddress1;
            }
        }

        /// <summary>
        /// Gets the customer address2 from the request.
        /// </summary>
        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;
                if (m_context != null)
                    customerAddress2 = RequestQueryString(m_context.Request, "addr2");
                return customerAddress2;
            }
        }

        /// <summary>
        /// Gets the customer City from the request.
        /// </summary>
        public override string CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                    return customerCity;
                if (m_context != null)
                    customerCity = RequestQueryString(m_context.Request, "CITY");
                return customerCity;
            }
        }

        /// <summary>
        /// Gets the customer state from the request.
        /// </summary>
        public override string CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                    return customerState;
                if (m_context != null)
                    customerState = RequestQueryString(m_context.Request, "state");
                return customerState;
            }
        }

        /// <summary>
        /// Gets the customer Zip/Postal code from the request
        /// </summary>
        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                    return customerZip;
                if (m_context != null)
                    customerZip = RequestQueryString(m_context.Request, "ZIPCODE");
                return customerZip;
            }
        }

        /// <summary>
        /// Gets the customer country from the request
        /// </summary>
        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;
                if (m_context != null)
                    customerCountry = RequestQueryString(m_context.Request, "COUNTRY");
                return customerCountry;
            }
        }

        /// <summary>
        /// Gets the customer telephone number from the request
        /// </summary>
        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;
                if (m_context != null)
                    customerPhone = RequestQueryString(m_context.Request, "PHONE");
                return customerPhone;
            }
        }

        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }
        public override string CustomerNotes
        {
            get { return ""; }
        }

        /// <summary>
        /// The ProductID being ordered.
        /// </summary>
        public string ProductID
        {
            get
            {
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "PID");
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the quantity from the request.
        /// </summary>
        public override int Quantity
        {
            get
            {
                // -1 marks "not read yet". When RawQuantity finds nothing in any source, the order
                // counts as a single unit.
                quantity = RawQuantity;
                if (quantity == -1)
                    return 1;
                return quantity;
            }
        }

        /// <summary>
        /// Gets the quantity from the product option of the request or, failing that,
        /// from the QUANTITY field.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                // A value already read is reused, so the request is parsed and logged at most once
                // per instance unless the value stays -1.
                if (quantity != -1)
                    return quantity;

                // Each lookup step is written to the event log with an increasing step number from
                // 5 to 40, so the log shows where the lookup stopped.
                var taEventLog = new EventLogTableAdapter();
                taEventLog.Connection.ConnectionString = qlmContext.ConnectionString;
                if (m_context != null)
                {
                    // Check if this is a multi-install product, it has a Product Option for
                    // Quantity
                    string pid = ProductID;
                    taEventLog.AddEvent("2Checkout", (int?)5, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Found PID={pid}");
                    if (!string.IsNullOrEmpty(pid))
                    {
                        // A product option value is expected to look like "name=value". For
                        // example, "Licenses=5" splits on '=' and gives 5. A value without '='
                        // falls through to the QUANTITY field.
                        string pOption = $"PRODUCT_OPTIONS_{pid}_VALUE[][0]";
                        taEventLog.AddEvent("2Checkout", (int?)10, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Checking request for Product Option: {pOption}");
                        string p = RequestQueryString(m_context.Request, pOption);
                        taEventLog.AddEvent("2Checkout", (int?)15, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Found Product Option={p}");
                        string[] ps = p.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (ps.Length > 1)
                        {
                            taEventLog.AddEvent("2Checkout", (int?)20, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Found value={ps[1]}");
                            // TryParse writes 0 into quantity on failure, so it is set back to
                            // -1 and the fallback below starts from -1.
                            if (int.TryParse(ps[1], out quantity))
                            {
                                taEventLog.AddEvent("2Checkout", (int?)25, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Setting quantity to {quantity}");
                                return quantity;
                            }
                            else
                            {
                                quantity = -1;
                                taEventLog.AddEvent("2Checkout", (int?)30, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Found PID={pid}");
                            }
                        }
                    }
                    else
                    {
                        taEventLog.AddEvent("2Checkout", (int?)35, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"PID is empty.");
                    }
                    

                    // Not a multi-install
                    taEventLog.AddEvent("2Checkout", (int?)40, (short?)4, (DateTime?)System.DateTime.UtcNow, "Quantity", string.Empty, $"Getting quantity from QUANTITY field.");
                    // When neither the form nor the query string has a parsable QUANTITY, the
                    // current value is kept.
                    int last_quantity = quantity;
                    string p3 = string.Empty;
                    try
                    {
                        // The form is read first, and the query string only when the form gives
                        // nothing. Exceptions from either source are ignored.
                        p3 = RequestForm(m_context.Request, "QUANTITY");
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (string.IsNullOrEmpty(p3))
                            p3 = RequestQueryString(m_context.Request, "QUANTITY");
                        if (!string.IsNullOrEmpty(p3))
                            last_quantity = Convert.ToInt32(p3);
                    }
                    catch
                    {
                    }
                    quantity = last_quantity;
                    return quantity;
                }
                return quantity;
            }
        }

        /// <summary>
        /// The date this request expires.
        /// </summary>
        public override string ExpiryDate
        {
            get
            {
                if (m_context != null)
                {
                    string exp_date = string.Empty;
                    // The form takes priority over the query string for LICENSE_EXP.
                    exp_date = RequestForm(m_context.Request, "LICENSE_EXP");
                    if (string.IsNullOrEmpty(exp_date))
                        exp_date = RequestQueryString(m_context.Request, "LICENSE_EXP");

                    // Check the license model, if it is permanent, do not set the ExpiryDate
                    string lModel = RequestQueryString(m_context.Request, "is_licensemodel");
                    // For a permanent license model, the stored expiryDate is returned unchanged,
                    // so a value set through the setter survives and the request's LICENSE_EXP is
                    // ignored.
                    if (!string.IsNullOrEmpty(lModel) && string.Compare(lModel, "permanent", true) == 0)
                    {
                        return expiryDate;
                    }

                    expiryDate = exp_date;
                }
                return expiryDate;
            }
            set
            {
                expiryDate = value;
            }
        }

        private string ComputeHmacMd5(string a, string b)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            HMACMD5 crypt = new HMACMD5(encoding.GetBytes(a));
            byte[] strByte = encoding.GetBytes(b);
            string hmac = ByteToString(crypt.ComputeHash(strByte));
            return hmac;
        }

        /// <summary>
        /// Produces uppercase hex, for example {0x0A, 0xFF} gives "0AFF". The SHA-256 helpers
        /// produce lowercase hex.
        /// </summary>
        public static string ByteToString(byte[] buff)
        {
            string sbinary = "";
            for (int i = 0; i < buff.Length; i++)
            {
                sbinary += buff[i].ToString("X2"); /* hex format */
            }
            return (sbinary);
        }

        /// <summary>
        /// Keeps pairs in their original order and keeps repeated keys. The NameValueCollection
        /// indexer later joins repeats with commas. A bare "b" becomes b with an empty value. A
        /// pair with more than one '=' produces three or more parts and is skipped.
        /// </summary>
        public static NameValueCollection ParseQueryStringPreservingOrder(string query)
        {
            var nvc = new NameValueCollection();
            foreach (var pair in query.Split('&'))
            {
                var keyValue = pair.Split('=');
                if (keyValue.Length == 2)
                {
                    // Each part is URL-decoded after the split, so an encoded '=' or '&' inside a
                    // value does not break the pairing.
                    nvc.Add(HttpUtility.UrlDecode(keyValue[0]), HttpUtility.UrlDecode(keyValue[1]));
                }
                else if (keyValue.Length == 1)
                {
                    nvc.Add(HttpUtility.UrlDecode(keyValue[0]), string.Empty);
                }
            }
            return nvc;
        }

        /// <summary>
        /// Processes WebHook actions from a WebHook request that was previously validated. The function will
        /// parse the payload, check the order state, parse the order and add actions to be taken. Any error
        /// messages are returned using out parameters.
        /// </summary>
        /// <param name="payload">The HTTP POST data from the 2CO WebHook request.</param>
        /// <param name="qlmLicense">An instance of the QlmLicense class that can be used to add/update trial and licensed users.</param>
        /// <param name="errorMessage">Any error messages are returned in this string.</param>
        /// <param name="logMessage">Any log messages are returned in this string.</param>
        /// <returns>A list of WebHookActions that should be taken as a result of the parsed order.</returns>
        public override List<WebHookAction> WebHookHandler(string payload, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            StringBuilder messages = new StringBuilder();
            StringBuilder logMessages = new StringBuilder();
            // An empty payload returns null rather than an empty list, and the log text is not
            // copied to the out parameters.
            if (string.IsNullOrEmpty(payload))
            {
                logMessages.AppendFormat("The payload is empty.");
                logMessages.AppendLine();
                return null;
            }

            List<WebHookAction> whActions = new List<WebHookAction>();
            string initErrorMessage;
            // The server properties must be loaded before ProcessDirectOrder reads the per-product
            // URL arguments. Any initialization error is ignored here.
            qlmPropertyMgr.InitServerProperties(false, out initErrorMessage);
            NameValueCollection nvc = null;

            try
            {
                // Parse the payload
                try
                {
                    nvc = ParseQueryStringPreservingOrder(payload);
                }
                catch (Exception)
                {
                    messages.AppendFormat("The payload is not in the right format: {0}", payload);
                    // An early return still passes through finally, so the messages reach
                    // errorMessage, but the method returns null.
                    return null;
                }

                // Verify the signature of 2CO request
                if (!VerifySIG2(m_context, nvc, logMessages))
                {
                    messages.AppendFormat($"Error validating hash for 2checkout request.");
                    return null;
                }
                logMessages.AppendFormat("Parsed payload.");
                logMessages.AppendLine();

                // Process orders
                if (!string.IsNullOrEmpty(nvc["ORDERSTATUS"]))
                {
                    ProcessDirectOrder(nvc, qlmLicense, whActions, messages, logMessages);
                }
            }
            catch (Exception exc)
            {
                messages.AppendFormat("Exception in 2Checkout WebHookHandler: {0}.", exc.Message);
            }
            finally
            {
                errorMessage = errorMessage + messages.ToString();
                logMessage = logMessages.ToString();

            }
            // On an exception, the actions added before the failure are still returned along with
            // the error message.
            return whActions;
        }

        /// <summary>
        /// Process the instant delivery (License and License Renewal) orders. This is the information request
        /// so we will invoke UpdateUserInformation and GetActivationKey actions on each WebHook request.
        /// This is useful when the main package includes multiple packages. Ideally you would have one
        /// notification URL that is for ORDER_CREATED and this should be used.
        /// </summary>
        /// <param name="nvc">POST received from 2CO.</param>
        /// <param name="qlmLicense">An instance of QlmLicense used to update user information and generate keys.</param>
        /// <param name="whActions">List of WebHookActions that need to be taken as a result of the payload, in this case GetActivationKey</param>
        /// <param name="messages">String builder for messages.</param>
        /// <param name="logMessages">String builder for logging.</param>
        private void ProcessInstantDeliveryOrder(NameValueCollection nvc, QlmLicense qlmLicense, List<WebHookAction> whActions, StringBuilder messages, StringBuilder logMessages)
        {
            // The timestamp is generated here in UTC. The direct-order path uses IPN_DATE from the
            // payload instead.
            string timeStamp = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            string orderNumber = nvc["ORIGINAL_ORDER_REFERENCE"];

            // Check if this is a duplicate order
            string licenseKey;
            // A duplicate order stops all processing, so no user update or key actions are added
            // for it.
            if (CheckIfDuplicateOrder(qlmLicense, orderNumber, out licenseKey))
            {
                messages.AppendFormat("Order " + orderNumber + " exists already. This could be a duplicate request. Error: " + licenseKey);
                return;
            }
            else
            {
                logMessages.AppendFormat(licenseKey);
                logMessages.AppendLine();
            }

            // Add an UpdateUserInformation action
            string customerEmail = nvc["EMAIL"];
            if (!string.IsNullOrEmpty(customerEmail))
            {
                WebHookAction whAction_user = ParseAndUpdateUserInformation(nvc, messages, logMessages);
                whActions.Add(whAction_user);
            }

            // Order was successful, get the relevant fields
            char[] delimiterChars = { ',' };
            string licenseRef = nvc["LICENSE_CODE"];
            string licenseType = nvc["LICENSE_TYPE"];
            string[] productIDs = nvc["IPN_PID[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            string[] expirationDates = nvc["IPN_LICENSE_EXP[]"].Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

            int n = productIDs.Length;
            string[] quantities = nvc["IPN_QTY[]"].Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
            logMessages.AppendFormat($"Found {n} items in the order.");
            logMessages.AppendLine();
            // The quantity and expiration arrays are indexed without length checks. Each IPN_QTY[]
            // and IPN_LICENSE_EXP[] entry must line up with its IPN_PID[] entry.
            for (int i = 0; i < n; i++)
            {
                logMessages.AppendFormat($"Processing product {productIDs[i]}.");
                logMessages.AppendLine();
                WebHookAction whAction = ParseInstantDeliveryAndGenKeys(nvc, orderNumber, licenseRef, customerEmail, productIDs[i], quantities[i], licenseType, expirationDates[i], messages, logMessages);
                whActions.Add(whAction);
                // Only the first item's action sends the mail, and it falls back to the payload's
                // is_emailtemplate when the product has none.
                if (i == 0)
                {
                    whAction.sendMail = true;
                    try
                    {
                        if (string.IsNullOrEmpty(whAction.emailTemplate))
                            whAction.emailTemplate = nvc["is_emailtemplate"];
                    }
                    catch
                    {
                    }
                }
            }

            string[] productNames = nvc["IPN_PNAME[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            // The format must match the length-prefixed layout used by ComputeAndWriteEPAYMENT.
            // For example, product "12", name "Pro" and the 14-character timestamp give
            // "123Pro14<timestamp>".
            baseString = string.Format("{0}{1}{2}{3}{4}{5}", productIDs[0].Length, productIDs[0], productNames[0].Length, productNames[0], timeStamp.Length, timeStamp);
            string hash = GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey);
            if (qlmContext.HttpContext != null)
                HttpContextWrite(hash);
            logMessages.AppendFormat($"Date: {timeStamp}, BASE STRING FOR HASH: {baseString}");
            logMessages.AppendFormat($"SHA2 Response: {hash}");
        }

        /// <summary>
        /// Process the orders. If the order was successful, will add actions to UpdateUserInformation
        /// and GenerateActivationKey with the appropriate parameters.
        /// </summary>
        /// <param name="nvc">POST received from 2CO.</param>
        /// <param name="qlmLicense">An instance of QlmLicense used to update user information and generate keys.</param>
        /// <param name="whActions">List of WebHookActions that need to be taken as a result of the payload, in this case UpdateUserInformation nad GenerateActivationKey.</param>
        /// <param name="messages">String builder for messages.</param>
        /// <param name="logMessages">String builder for logging.</param>
        private void ProcessDirectOrder(NameValueCollection nvc, QlmLicense qlmLicense, List<WebHookAction> whActions, StringBuilder messages, StringBuilder logMessages)
        {
            // Check order result
            string timeStamp = nvc["IPN_DATE"];
            string orderStatus = nvc["ORDERSTATUS"];
            // The status is compared case-insensitively. Only COMPLETE and PAYMENT_AUTHORIZED
            // produce actions, and any other status is reported and stops processing.
            if (string.IsNullOrEmpty(orderStatus) || (orderStatus.ToLowerInvariant() != "complete" && orderStatus.ToLowerInvariant() != "payment_authorized"))
            {
                messages.AppendFormat("The order is not complete yet. OrderStatus: " + orderStatus);
                if (qlmContext.HttpContext != null)
                    HttpContextWrite(GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey));
                return;
            }
            string orderNumber = nvc["REFNO"];

            // Check if this is a duplicate order
            string licenseKey;
            if (CheckIfDuplicateOrder(qlmLicense, orderNumber, out licenseKey))
            {
                messages.AppendFormat("Order " + orderNumber + " exists already. This could be a duplicate request. Error: " + licenseKey);
                if (qlmContext.HttpContext != null)
                    HttpContextWrite(GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey));
                return;
            }
            else
            {
                logMessages.AppendFormat(licenseKey);
                logMessages.AppendLine();
            }


            // Direct orders carry CUSTOMEREMAIL and the *_D address fields, so they use the
            // ParseInstantDeliveryAndUpdateUserInformation mapping.
            string customerEmail = nvc["CUSTOMEREMAIL"];
            // Add an UpdateUserInformation action
            if (!string.IsNullOrEmpty(customerEmail))
            {
                WebHookAction whAction_user = ParseInstantDeliveryAndUpdateUserInformation(nvc, messages, logMessages);
                whActions.Add(whAction_user);
            }

            // A single SendResponse action collects every product action that has
            // is_sendresponse=true. It is added only when at least one product qualifies.
            WebHookAction whAction_resp = new WebHookAction();

            // Order was successful, get the relevant fields
            char[] delimiterChars = { ',' };
            string[] licenseRefs = nvc["IPN_LICENSE_REF[]"].Split(delimiterChars, StringSplitOptions.None);
            string[] licenseTypes = nvc["IPN_LICENSE_TYPE[]"].Split(delimiterChars, StringSplitOptions.None);
            string[] productIDs = nvc["IPN_PID[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            string[] expirationDates = nvc["IPN_LICENSE_EXP[]"].Split(delimiterChars, StringSplitOptions.None);

            int n = productIDs.Length;
            string[] quantities = nvc["IPN_QTY[]"].Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
            logMessages.AppendFormat($"Found {n} items in the order.");
            logMessages.AppendLine();
            for (int i = 0; i < n; i++)
            {
                logMessages.AppendFormat($"Processing product {productIDs[i]}.");
                logMessages.AppendLine();
                string exp = string.Empty;
                string licRef = string.Empty;
                // Expiration dates and license references may be shorter than the product list,
                // and missing entries become empty strings. Quantities and license types are
                // indexed directly.
                if (expirationDates.Length > i)
                    exp = expirationDates[i];
                if (licenseRefs.Length > i)
                    licRef = licenseRefs[i];

                WebHookAction whAction = ParseAndGenKeys(nvc, orderNumber, licRef, customerEmail, productIDs[i], quantities[i], licenseTypes[i], exp, messages, logMessages);
                whActions.Add(whAction);
                if (i == 0)
                {
                    whAction.sendMail = true;
                    try
                    {
                        if (string.IsNullOrEmpty(whAction.emailTemplate))
                            whAction.emailTemplate = nvc["is_emailtemplate"];
                    }
                    catch
                    {
                    }
                }

                // In direct orders, the IDN response may need to be sent out. If cmd line argument /sendresponse:false
                // has been specified , we ignore this and the default is to not send. If this is TRUE, then the IDN
                // response will be sent to 2co.
                if (whAction.nvc["is_sendresponse"] == "true")
                {
                    logMessages.Append($"Send Response is enabled for product {productIDs[i]}.");
                    whAction_resp.name = "SendResponse";
                    whAction_resp.relatedActions.Add(whAction);
                }
                else
                {
                    logMessages.Append($"Send Response is NOT enabled for product {productIDs[i]}.");
                }
            }
            if (whAction_resp.relatedActions.Count > 0)
                whActions.Add(whAction_resp);
            string[] productNames = nvc["IPN_PNAME[]"].Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            // IPN_DATE is used as the timestamp, so a missing IPN_DATE throws here, and
            // WebHookHandler catches it.
            baseString = string.Format("{0}{1}{2}{3}{4}{5}", productIDs[0].Length, productIDs[0], productNames[0].Length, productNames[0], timeStamp.Length, timeStamp);
            // The signed acknowledgement is written only when an HTTP context exists.
            if (qlmContext.HttpContext != null)
            {
                string hash = GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey);
                HttpContextWrite(hash);
                logMessages.AppendFormat($"Date: {timeStamp}, BASE STRING FOR HASH: {baseString}");
                logMessages.AppendFormat($"SHA2 Response: {hash}");
            }
        }

        /// <summary>
        /// Parses a stored payload and posts the IDN confirmation synchronously. Task.Run keeps the
        /// blocking wait off the caller's synchronization context. Failures are returned as false
        /// plus a message, never thrown.
        /// </summary>
        public override bool SendResponse(string payload, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;
            try
            {
                NameValueCollection parameters = ParseQueryStringPreservingOrder(payload);
                var response = Task.Run(() => SendIDNResponseAsync(parameters)).Result;
                success = response.Success;
                errorMessage = response.Message;
            }
            catch (Exception exc)
            { 
                errorMessage = "Error sending IDN response: " + exc.Message;
            }
            return success;
        }

        /// <summary>
        /// Build the action for generating keys from direct orders (new license and new license renewal) or direct renewal request.
        /// </summary>
        /// <param name="requestParams">The response from 2co after the payment has been completed.</param>
        /// <param name="orderNumber">The order number.</param>
        /// <param name="licenseRef">The license reference.</param>
        /// <param name="email">The customer email.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="quantity">The number of licenses ordered.</param>
        /// <param name="licenseType">The type of license.</param>
        /// <param name="expirationDate">The license expiration date.</param>
        /// <returns>The WebHookAction.</returns>
        private WebHookAction ParseAndGenKeys(NameValueCollection requestParams, string orderNumber, string licenseRef, string email, string productID, string quantity, string licenseType, string expirationDate, StringBuilder messages, StringBuilder logMessages)
        {
            NameValueCollection nvc = new NameValueCollection(); ;
            WebHookAction action = new WebHookAction();

            // Build the nvc to be used to generate the key
            string urlArgs = qlmPropertyMgr.GetServerProperty(string.Empty, "custom", "pid_" + productID, "");
            // The per-product arguments form the base. The order values are added after them with
            // Add, so a key that also exists in the stored arguments ends up with both values
            // joined by a comma.
            nvc = HttpUtility.ParseQueryString(urlArgs);
            // While GenerateResponseHelper parses this, we need to send an email so we need this so the params are properly formed.
            action.urlArgs = urlArgs;
            // The trailing arguments have no placeholders in the interpolated string and are
            // ignored.
            logMessages.AppendFormat($"Parsed Url Args for pr: {urlArgs}. Got {nvc.Count} args. Email: {email}, Quantity: {quantity} ", urlArgs, nvc.Count);
            logMessages.AppendLine();

            nvc.Add("orderNumber", orderNumber);
            nvc.Add("quantity", quantity);
            nvc.Add("is_quantity", quantity);
            nvc.Add("Email", email);

            if (!string.IsNullOrEmpty(expirationDate))
            {
                // The exact format "yyyy-MM-dd HH:mm:ss" is required, and anything else throws
                // FormatException. Only the date part is kept, so "2030-01-31 10:00:00" gives
                // is_expdate "2030-01-31".
                DateTime _exp_date = DateTime.ParseExact(expirationDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                nvc.Add("is_expdate", _exp_date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            }
            // Only the exact uppercase value "RENEWAL" renews. Every other license type issues a
            // new activation key.
            if (licenseType == "RENEWAL")
            {
                action.name = "RenewSubscription";
                action.emailTemplate = nvc["is_emailtemplate_renew"];
            }
            else
            {
                action.name = "GetActivationKey";
                action.emailTemplate = nvc["is_emailtemplate"];
            }

            if (!string.IsNullOrEmpty(licenseRef))
            {
                nvc.Add("LICENSE_REF", licenseRef);
            }
            action.sendMail = true;
            try
            {
                // Mail is on by default, and only the literal string "false" in the product
                // arguments disables it.
                if (nvc["is_sendmail"] == "false")
                    action.sendMail = false;
            }
            catch
            {
            }
            action.nvc = nvc;

            return action;
        }

        /// <summary>
        /// Build the action for generating keys for instant delivery license (new license and new license renewal).
        /// </summary>
        /// <param name="requestParams">The response from 2co after the payment has been completed.</param>
        /// <param name="orderNumber">The order number.</param>
        /// <param name="licenseRef">The license reference.</param>
        /// <param name="email">The customer email.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="quantity">The number of licenses ordered.</param>
        /// <param name="licenseType">The type of license.</param>
        /// <param name="expirationDate">The license expiration date.</param>
        /// <returns>The WebHookAction.</returns>
        private WebHookAction ParseInstantDeliveryAndGenKeys(NameValueCollection requestParams, string orderNumber, string licenseRef, string email, string productID, string quantity, string licenseType, string expirationDate, StringBuilder messages, StringBuilder logMessages)
        {
            NameValueCollection nvc = new NameValueCollection(); ;
            WebHookAction action = new WebHookAction();

            // Build the nvc to be used to generate the key
            string urlArgs = qlmPropertyMgr.GetServerProperty(string.Empty, "custom", "pid_" + productID, "");
            nvc = HttpUtility.ParseQueryString(urlArgs);
            // While GenerateResponseHelper parses this, we need to send an email so we need this so the params are properly formed.
            action.urlArgs = urlArgs;
            logMessages.AppendFormat($"Parsed Url Args for pr: {urlArgs}. Got {nvc.Count} args. Email: {email} ", urlArgs, nvc.Count);
            logMessages.AppendLine();

            nvc.Add("orderNumber", orderNumber);
            nvc.Add("quantity", quantity);
            nvc.Add("Email", email);

            if (!string.IsNullOrEmpty(expirationDate))
            {
                DateTime _exp_date = DateTime.ParseExact(expirationDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                nvc.Add("is_expdate", _exp_date.ToString("yyyy-MM-dd"));
            }
            if (licenseType == "RENEWAL")
            {
                action.name = "RenewSubscription";
                action.emailTemplate = nvc["is_emailtemplate_renew"];
            }
            else
            {
                action.name = "GetActivationKey";
                action.emailTemplate = nvc["is_emailtemplate"];
            }

            if (!string.IsNullOrEmpty(licenseRef))
            {
                nvc.Add("LICENSE_REF", licenseRef);
            }
            action.nvc = nvc;
            // Instant-delivery key actions start with mail off. ProcessInstantDeliveryOrder turns
            // it on for the first item only.
            action.sendMail = false;

            return action;
        }


        /// <summary>
        /// Build the action for updating user information.
        /// </summary>
        /// <param name="requestParams">The response from 2co after the payment has been completed.</param>
        /// <param name="messages">String builder for messages.</param>
        /// <param name="logMessages">String builder for logging.</param>
        /// <returns>The WebHookAction.</returns>
        private WebHookAction ParseAndUpdateUserInformation(NameValueCollection requestParams, StringBuilder messages, StringBuilder logMessages)
        {
            NameValueCollection nvc = new NameValueCollection(); ;
            WebHookAction action = new WebHookAction();

            // Build the nvc to be used to generate the key
            action.name = "UpdateUserInformation";
            // This mapping uses the instant-delivery field names EMAIL, FIRST_NAME, ADDRESS and
            // ZIP. No Address2 is added.
            nvc.Add("Email", requestParams["EMAIL"]);
            nvc.Add("Fullname", requestParams["FIRST_NAME"] + " " + requestParams["LAST_NAME"]);
            nvc.Add("Company", requestParams["COMPANY"]);
            nvc.Add("Address1", requestParams["ADDRESS"]);
            nvc.Add("City", requestParams["CITY"]);
            nvc.Add("State", requestParams["STATE"]);
            nvc.Add("Zipcode", requestParams["ZIP"]);
            nvc.Add("Country", requestParams["COUNTRY"]);
            nvc.Add("Phone", requestParams["PHONE"]);

            action.nvc = nvc;
            action.sendMail = false;

            return action;
        }

        /// <summary>
        /// Build the action for updating user information from the customer fields of an order.
        /// </summary>
        /// <param name="requestParams">The response from 2co after the payment has been completed.</param>
        /// <param name="messages">String builder for messages.</param>
        /// <param name="logMessages">String builder for logging.</param>
        /// <returns>The WebHookAction.</returns>
        private WebHookAction ParseInstantDeliveryAndUpdateUserInformation(NameValueCollection requestParams, StringBuilder messages, StringBuilder logMessages)
        {
            NameValueCollection nvc = new NameValueCollection(); ;
            WebHookAction action = new WebHookAction();

            // Build the nvc to be used to generate the key
            action.name = "UpdateUserInformation";
            nvc.Add("Email", requestParams["CUSTOMEREMAIL"]);
            // Missing names still yield " " as the full name.
            nvc.Add("Fullname", requestParams["FIRSTNAME"] + " " + requestParams["LASTNAME"]);
            nvc.Add("Company", requestParams["COMPANY_D"]);
            nvc.Add("Address1", requestParams["ADDRESS1_D"]);
            nvc.Add("Address2", requestParams["ADDRESS2_D"]);
            nvc.Add("City", requestParams["CITY_D"]);
            nvc.Add("State", requestParams["STATE_D"]);
            nvc.Add("Zipcode", requestParams["ZIPCODE_D"]);
            nvc.Add("Country", requestParams["COUNTRY_D"]);
            nvc.Add("Phone", requestParams["PHONE_D"]);

            action.nvc = nvc;
            action.sendMail = false;

            return action;
        }

        public override int GetQuantity(int cmdLineQuantity)
        {
            // A positive command-line quantity overrides the request. Zero or a negative value
            // falls back to Quantity, which is at least 1 when nothing is found.
            if (cmdLineQuantity > 0)
                return cmdLineQuantity;
            return Quantity;
        }

        /// <summary>
        /// Computes the total order amount by summing up all IPN_TOTAL parameters.
        /// </summary>
        /// <param name="parameters">The request parameters containing IPN_TOTAL values</param>
        /// <returns>The total order amount as a decimal</returns>
        public decimal ComputeOrderAmount(NameValueCollection parameters)
        {
            decimal totalAmount = 0;
            
            foreach (string key in parameters.AllKeys)
            {
                // Every key that starts with "IPN_TOTAL[" is summed, including repeated values.
                // For example, 10.50 and 4.50 give 15.00. Unparsable values are skipped, and no
                // totals gives 0.
                if (key != null && key.StartsWith("IPN_TOTAL["))
                {
                    string[] values = parameters.GetValues(key);
                    if (values != null)
                    {
                        foreach (string value in values)
                        {
                            // The invariant culture keeps '.' as the decimal separator whatever
                            // the server locale. NumberStyles.Any also accepts thousands
                            // separators and currency symbols.
                            if (decimal.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal amount))
                            {
                                totalAmount += amount;
                            }
                        }
                    }
                }
            }
            
            return totalAmount;
        }

        /// <summary>
        /// Sends a response back to 2CO confirming IPN was received and processed correctly.
        /// </summary>
        /// <param name="parameters">The IPN request body parameters from 2CO as a NameValueCollection</param>
        /// <returns>The success status and diagnostic information</returns>
        private async Task<IdnResult> SendIDNResponseAsync(NameValueCollection parameters)
        {
            var diagnosticLog = new StringBuilder();
            var result = new IdnResult { Success = false, Message = string.Empty };
            
            try
            {
                // Extract input parameters
                string merchant = parameters["VENDOR_CODE"];
                string secretKey = ProviderSharedKey;
                string orderRef = parameters["REFNO"];
                
                // Compute total order amount from IPN_TOTAL values
                decimal orderAmountDecimal = this.ComputeOrderAmount(parameters);
                // Decimal keeps its scale when formatted, so a sum of 10.50 and 4.50 prints as
                // "15.00".
                string orderAmount = orderAmountDecimal.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // If computed amount is empty, use the payable amount
                if (string.IsNullOrEmpty(orderAmount))
                {
                    orderAmount = parameters["PAYABLE_AMOUNT"];
                }
                string orderCurrency = parameters["CURRENCY"];
                DateTime currentDate = DateTime.UtcNow;
                // The date is UTC and always 19 characters, so it contributes "19<date>" to the
                // source string.
                string idnDate = currentDate.ToString("yyyy-MM-dd HH:mm:ss");
                string signatureAlg = "sha256";
                
                // Log input parameters
                diagnosticLog.AppendLine("=== IDN Response Diagnostic Information ===");
                diagnosticLog.AppendLine($"Timestamp: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}");
                diagnosticLog.AppendLine();
                diagnosticLog.AppendLine("--- Input Parameters ---");
                diagnosticLog.AppendLine($"Merchant Code: {merchant}");
                diagnosticLog.AppendLine($"Order Reference: {orderRef}");
                diagnosticLog.AppendLine($"Order Amount: {orderAmount}");
                diagnosticLog.AppendLine($"Order Currency: {orderCurrency}");
                diagnosticLog.AppendLine($"IDN Date: {idnDate}");
                diagnosticLog.AppendLine($"Signature Algorithm: {signatureAlg}");
                // Only asterisks matching the key's length are logged, never the key itself.
                diagnosticLog.AppendLine($"Secret Key: {(string.IsNullOrEmpty(secretKey) ? "(empty)" : new string('*', secretKey.Length))}");
                diagnosticLog.AppendLine();

                // Build the source string for HMAC calculation
                string sourceString = $"{merchant.Length}{merchant}{orderRef.Length}{orderRef}{orderAmount.Length}{orderAmount}{orderCurrency.Length}{orderCurrency}{idnDate.Length}{idnDate}";
                
                diagnosticLog.AppendLine("--- Hash Calculation ---");
                diagnosticLog.AppendLine("Source String Construction:");
                diagnosticLog.AppendLine($"  Merchant: {merchant.Length}{merchant}");
                diagnosticLog.AppendLine($"  Order Ref: {orderRef.Length}{orderRef}");
                diagnosticLog.AppendLine($"  Amount: {orderAmount.Length}{orderAmount}");
                diagnosticLog.AppendLine($"  Currency: {orderCurrency.Length}{orderCurrency}");
                diagnosticLog.AppendLine($"  IDN Date: {idnDate.Length}{idnDate}");
                diagnosticLog.AppendLine();
                diagnosticLog.AppendLine($"Complete Source String: {sourceString}");
                diagnosticLog.AppendLine();

                // Compute hash authenticity value (HMAC)
                string orderHash = ComputeHashHmacSha256(sourceString, ProviderSharedKey);
                
                diagnosticLog.AppendLine($"Computed Hash (HMAC-SHA256): {orderHash}");
                diagnosticLog.AppendLine();

                // Create POST data
                var values = new Dictionary<string, string>
                {
                    { "MERCHANT", merchant},
                    { "ORDER_REF", orderRef},
                    { "ORDER_AMOUNT", orderAmount},
                    { "ORDER_CURRENCY", orderCurrency},
                    { "IDN_DATE", idnDate},
                    { "ORDER_HASH", orderHash},
                    { "SIGNATURE_ALG", signatureAlg}
                };

                diagnosticLog.AppendLine("--- POST Data ---");
                foreach (var kvp in values)
                {
                    diagnosticLog.AppendLine($"  {kvp.Key} = {kvp.Value}");
                }
                diagnosticLog.AppendLine();

                // Send POST to 2CO (post-only integration URL)
                diagnosticLog.AppendLine("--- HTTP Request ---");
                diagnosticLog.AppendLine("URL: https://secure.2checkout.com/order/idn.php");
                diagnosticLog.AppendLine("Method: POST");
                diagnosticLog.AppendLine("Content-Type: application/x-www-form-urlencoded");
                diagnosticLog.AppendLine();

                // A new HttpClient is created and disposed for each call.
                using (var httpClient = new HttpClient())
                {
                    var content = new FormUrlEncodedContent(values);
                    
                    // Set Content-type header to application/x-www-form-urlencoded
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    
                    // Send POST request to 2CO post-only URL
                    var response = await httpClient.PostAsync("https://secure.2checkout.com/order/idn.php", content);
                    
                    diagnosticLog.AppendLine("--- HTTP Response ---");
                    diagnosticLog.AppendLine($"Status Code: {(int)response.StatusCode} ({response.StatusCode})");
                    diagnosticLog.AppendLine($"Reason Phrase: {response.ReasonPhrase}");
                    diagnosticLog.AppendLine();
                    
                    var responseText = await response.Content.ReadAsStringAsync();
                    
                    diagnosticLog.AppendLine("Response Body:");
                    diagnosticLog.AppendLine(responseText);
                    diagnosticLog.AppendLine();
                    
                    // Check if successful
                    if (response.IsSuccessStatusCode)
                    {
                        diagnosticLog.AppendLine("=== IDN Response Sent Successfully ===");
                        result.Success = true;
                        result.Message = diagnosticLog.ToString();
                        return result;
                    }
                    else
                    {
                        diagnosticLog.AppendLine("!!! IDN Response Failed !!!");
                        result.Success = false;
                        result.Message = diagnosticLog.ToString();
                        return result;
                    }
                }
            }
            catch (Exception exc)
            {
                diagnosticLog.AppendLine();
                diagnosticLog.AppendLine("=== EXCEPTION OCCURRED ===");
                diagnosticLog.AppendLine($"Exception Type: {exc.GetType().Name}");
                diagnosticLog.AppendLine($"Exception Message: {exc.Message}");
                diagnosticLog.AppendLine($"Stack Trace: {exc.StackTrace}");
                
                if (exc.InnerException != null)
                {
                    diagnosticLog.AppendLine();
                    diagnosticLog.AppendLine("Inner Exception:");
                    diagnosticLog.AppendLine($"  Type: {exc.InnerException.GetType().Name}");
                    diagnosticLog.AppendLine($"  Message: {exc.InnerException.Message}");
                }
                
                result.Success = false;
                result.Message = diagnosticLog.ToString();
                // Exceptions are reported through the result rather than rethrown, so SendResponse
                // always gets a message back.
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Result of sending an IDN response.
        /// </summary>
        private class IdnResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }
        }

    }
    #endregion
}
