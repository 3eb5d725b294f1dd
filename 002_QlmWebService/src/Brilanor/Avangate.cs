/*
 * Verifies order notifications from a payment provider, turns them into licensing actions, writes
 * text replies to the current HTTP response, and posts order data to a remote form endpoint. A
 * notification enters WebHookHandler and is parsed by ParseQueryStringPreservingOrder into an
 * ordered NameValueCollection. ValidateIPNHash then checks it against an HMAC-SHA256 of its
 * length-prefixed values, and only after that does HandleNewImprintProducts build customer,
 * per-product and group WebHookAction objects and write a signed acknowledgement from
 * GenerateSigResponse. SendResponse runs a separate outgoing path in which PostOrderDataAsync
 * signs selected fields in a similar length-prefixed way and posts them; ProviderSharedKey is the
 * secret behind every signature in the class. The customer, order and quantity properties read
 * from the request's query string or form and cache into base-class fields, while the Write
 * overrides frame keys and messages with fixed text pieces.
 */
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerUtils;
using QlmServerHelper;
using CalneLio.EventLogDsTableAdapters;
using QlmWebService.Model.SOAP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Brilanor
{
    /// <summary>
    /// The class that handles Avangate payments
    /// </summary>
    public class Avangate : ECommerceProvider
    {
        /// <summary>
        /// Holds the text built at the end of HandleNewImprintProducts from the first product code,
        /// the first line value and the reference field, each preceded by its length; inside this
        /// class it is only read back into the log.
        /// </summary>
        private string url = "";
        /// <summary>
        /// Created in Init, so it exists on both constructor paths before WebHookHandler reloads
        /// server properties and HandleYearlyPurchase looks up a product's command.
        /// </summary>
        private QlmServerPropertyMgr qlmServerPropertyMgr;
        /// <summary>
        /// The field is readonly, yet the HttpContext constructor assigns it again; that is allowed
        /// inside a constructor and replaces this initializer value on that path only.
        /// </summary>
        readonly string stApiEndpoint = StringTable.GetResourceString(49448);

        public Avangate(QlmContext qlmContext) : base(qlmContext)
        {
            // Keeps the endpoint from the string table; Init then sets the licensing values that
            // both constructors share.
            Init();
        }

        public Avangate(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            // Only this constructor replaces the endpoint, and it does so before Init, which never
            // reads it.
            stApiEndpoint = "https://api.2checkout.com/rest/6.0";
            Init();
        }

        private void Init()
        {
            // Init sets the same product, version and public key values on every instance,
            // whichever constructor ran.
            QlmProductID = 20;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
            QlmPublicKey = StringTable.GetResourceString(51140);
            QlmRequiresLicense = true;
            // While this is false, WriteEnd's branch for other API versions writes nothing, unless
            // something sets the flag to true later.
            WriteEndResponse = false;
        }

        /// <summary>
        /// Sets the member variables using a HashTable of commandline params.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            // A null table returns before the base call, so the base class receives nothing
            // either.
            if (null == hashArguments)
            {
                return;
            }

            try
            {
                // The base class fills its fields first; the two lookups below set only the order
                // ID and receipt ID on top of that.
                base.SetPropertiesFromHashtable(hashArguments);

                if (null == hashArguments)
                {
                    return;
                }

                // Each key is checked before it is read. If a key is present with a null value,
                // ToString throws, the empty catch swallows the exception, and any field not yet
                // assigned keeps its previous value.
                if (hashArguments.ContainsKey(StringTable.GetResourceString(50764)))
                {
                    orderID = hashArguments[StringTable.GetResourceString(50764)].ToString();
                }
                if (hashArguments.ContainsKey(StringTable.GetResourceString(50758)))
                {
                    receiptID = hashArguments[StringTable.GetResourceString(50758)].ToString();
                }
            }
            catch
            {
            }
        }

        public override void WriteStart(EWriteType writeType)
        {
            // The requested output kind is recorded on the instance before anything is written.
            WriteType = writeType;
            // The content type and the opening text go out only when there is a live HTTP context,
            // but the full-log line below is appended in every case.
            if (null != m_context)
            {
                m_context.Response.ContentType = StringTable.GetResourceString(50746);
                HttpContextWrite(StringTable.GetResourceString(50711));
            }
            SbFullLog.AppendFormat(StringTable.GetResourceString(52776));
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            if (null != m_context)
            {
                // With a context, one fixed opening marker is written before the key.
                HttpContextWrite(StringTable.GetResourceString(52950));
            }
        }

        public override void WriteMessage(string msg)
        {
            if (null != m_context)
            {
                // The message sits between two fixed strings, so the reply carries it inside an
                // opening and a closing marker; without a context nothing is written.
                HttpContextWrite(StringTable.GetResourceString(52914));
                HttpContextWrite(msg);
                HttpContextWrite(StringTable.GetResourceString(52875));
            }
        }

        /// <summary>
        /// Generate a signature response for 2checkout IPN validation.
        /// This response is used to acknowledge receipt of the IPN.
        /// </summary>
        /// <param name="request">The HTTP request containing the IPN data</param>
        /// <param name="nvc">The NameValueCollection containing the parsed IPN parameters</param>
        /// <param name="secretKey">The secret key for HMAC generation</param>
        /// <returns>The complete signature response string to return to 2Checkout</returns>
        public static string GenerateSigResponse(HttpRequest request, NameValueCollection nvc, string secretKey)
        {
            try
            {
                // Extract the required fields from the IPN message (new field format)
                char[] delimiters = new char[] { ',' };
                // NameValueCollection's indexer joins the repeated values of one key with commas,
                // so splitting on ',' and taking [0] keeps the first product's ID and name when an
                // order has several lines. A missing key gives null, and the resulting exception
                // is rethrown by the catch below.
                string iPN_PID = nvc["IPN_PID[]"].Split(delimiters, StringSplitOptions.RemoveEmptyEntries)[0];
                string iPN_PNAME = nvc["IPN_PNAME[]"].Split(delimiters, StringSplitOptions.RemoveEmptyEntries)[0];
                string iPN_DATE = nvc["IPN_DATE"];

                // Validate required fields are present
                if (string.IsNullOrEmpty(iPN_PID) || string.IsNullOrEmpty(iPN_PNAME) || string.IsNullOrEmpty(iPN_DATE))
                {
                    throw new Exception("Missing required IPN fields");
                }

                // Generate the signature response with timestamp
                string date = DateTime.UtcNow.ToString("yyyyMMddHHmmss");

                // Concatenate according to 2Checkout format: "length(IPN_PID)" + "IPN_PID" + "length(IPN_PNAME)" + "IPN_PNAME" + "length(IPN_DATE)" + "IPN_DATE" + "length(DATE)" + "DATE"
                string concatenatedParams = Encoding.UTF8.GetByteCount(iPN_PID).ToString() + iPN_PID +
                                      Encoding.UTF8.GetByteCount(iPN_PNAME).ToString() + iPN_PNAME +
                                      Encoding.UTF8.GetByteCount(iPN_DATE).ToString() + iPN_DATE +
                                      date.Length.ToString() + date;

                // Generate HMAC-SHA256 hash
                string hash;
                // Worked example: IPN_PID "5", IPN_PNAME "Pro", a 14-digit IPN_DATE and the
                // current stamp produce "15" + "3Pro" + "14" + the date + "14" + the stamp. That
                // text is hashed with the shared secret, taken as UTF-8 bytes, as the key.
                using (var sha256 = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
                {
                    byte[] computedHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(concatenatedParams));

                    // Convert to hex string
                    var sb = new StringBuilder();
                    // Each byte becomes two lowercase hex digits, so the 32-byte digest yields 64
                    // characters inside the sig element.
                    for (int i = 0; i < computedHash.Length; i++)
                    {
                        sb.Append(computedHash[i].ToString("x2"));
                    }
                    hash = sb.ToString();
                }

                // Return the signature response
                return $@"<sig algo=""sha256"" date=""{date}"">{hash}</sig>";
            }
            catch (Exception ex)
            {
                // Any failure, including a missing field, reaches the caller as a plain Exception
                // that carries only the inner message, behind a fixed prefix.
                throw new Exception("Error generating signature response: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the signed text from every field except the signature, in the collection's key
        /// order, and compares its HMAC with the signature the payload carries. A false result
        /// means WebHookHandler builds no actions.
        /// </summary>
        private bool ValidateIPNHash(HttpContext context, NameValueCollection parameters, StringBuilder sbLog)
        {
            // Without a secret no HMAC can be formed, so the notification is rejected rather than
            // passed through unverified.
            if (string.IsNullOrEmpty(ProviderSharedKey))
            {
                sbLog.AppendLine("Provider shared key is not configured; IPN signature cannot be verified.");
                return false;
            }

            StringBuilder concatenatedParamsBuilder = new StringBuilder();
            // AllKeys lists keys in the order they were first added by
            // ParseQueryStringPreservingOrder, and GetValues returns every value of a repeated key
            // together. So "A=x&B=y&A=z" is hashed as "1x1z" for A followed by "1y" for B.
            foreach (string key in parameters.AllKeys)
            {
                if (key != "SIGNATURE_SHA2_256")
                {
                    string[] values = parameters.GetValues(key);
                    if (null != values)
                    {
                        foreach (string value in values)
                        {
                            if (string.IsNullOrEmpty(value))
                            {
                                // An empty value contributes only "0", its length, with no text
                                // after it; so "a=&b=hi" gives "02hi".
                                concatenatedParamsBuilder.Append("0");
                            }
                            else
                            {
                                // The length counts UTF-8 bytes, not UTF-16 chars, so a value with
                                // non-ASCII letters gets a prefix equal to its byte count.
                                concatenatedParamsBuilder.Append(Encoding.UTF8.GetByteCount(value));
                                concatenatedParamsBuilder.Append(value);
                            }
                        }
                    }
                }
            }

            string concatenatedParams = concatenatedParamsBuilder.ToString();
            sbLog.AppendLine("concatenatedParams:" + concatenatedParams);

            // The string == comparison below is ordinal and case-sensitive, so the payload's
            // signature matches only if it is spelled exactly like the computed lowercase hex.
            string computedHash = ComputeHashHmacSha256(concatenatedParams, ProviderSharedKey);
            string payloadHash = parameters["SIGNATURE_SHA2_256"];
            sbLog.AppendLine("Computed Hash:" + computedHash);
            sbLog.AppendLine("Payload Hash:" + payloadHash);
            return computedHash == payloadHash;
        }

        /// <summary>
        /// Computes the same HMAC-SHA256 as ComputeHashHmacSha256, but the key is always
        /// ProviderSharedKey. BitConverter.ToString gives uppercase hex pairs joined by hyphens;
        /// Replace removes a string-table text from that result before it is lowercased.
        /// </summary>
        public string ComputeHash(string concatenatedParams)
        {
            string hash = string.Empty;
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ProviderSharedKey)))
            {
                hash = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(concatenatedParams))).Replace(StringTable.GetResourceString(63097), "").ToLower();
            }
            return hash;
        }

        /// <summary>
        /// Computes the hash using HMAC-SHA256 and returns the Lowercase Hex representation of the hash.
        /// </summary>
        /// <param name="data">The string data you want to hash.</param>
        /// <param name="key">Your secret key.</param>
        /// <returns>The Hex representation of the Hash.</returns>
        public string ComputeHashHmacSha256(string data, string key)
        {
            // Both the key and the data are taken as UTF-8 bytes. The result feeds
            // ValidateIPNHash's comparison and the hash that PostOrderDataAsync posts.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace(StringTable.GetResourceString(63037), "").ToLower();
            }
        }

        public override void WriteKey(string strKey)
        {
            if (null != m_context)
            {
                // The key is framed by two fixed strings on the HTTP reply, and base.WriteKey runs
                // afterward even when there is no context.
                HttpContextWrite(StringTable.GetResourceString(62989) + strKey + StringTable.GetResourceString(63214));
            }
            base.WriteKey(strKey);
        }

        public override string WriteKeyEnd()
        {
            // Returns the closing text it wrote, so a caller gets an empty string exactly when no
            // context is present.
            string key = string.Empty;
            if (null != m_context)
            {
                key = StringTable.GetResourceString(63159);
                HttpContextWrite(key);
            }
            return key;
        }

        public override void WriteEnd()
        {
            // When the API version equals a string-table value, a result is written only if it has
            // errors. For any other version it is written only while WriteEndResponse is true. A
            // null isResult writes nothing in either branch.
            if (HttpApiVersion == StringTable.GetResourceString(63104))
            {
                if (null != isResult)
                {
                    if (isResult.HasErrors)
                    {
                        WriteTheResponse(isResult.GetResult());
                        return;
                    }
                }
            }
            else
            {
                if (null != isResult)
                {
                    if (WriteEndResponse)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Writes an opening piece, the message, the activation key and a closing piece, in
            // that order; the message and the key are placed through string-table format strings.
            HttpContextWrite(StringTable.GetResourceString(62469));
            HttpContextWrite(string.Format(StringTable.GetResourceString(62701), msg));
            HttpContextWrite(string.Format(StringTable.GetResourceString(62655), activationKey));
            HttpContextWrite(StringTable.GetResourceString(62670));
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Uses the same four-part layout as WriteMaintenanceRenewalResponse, drawn from its
            // own string-table entries.
            HttpContextWrite(StringTable.GetResourceString(64373));
            HttpContextWrite(string.Format(StringTable.GetResourceString(64265), msg));
            HttpContextWrite(string.Format(StringTable.GetResourceString(64090), activationKey));
            HttpContextWrite(StringTable.GetResourceString(64105));
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Uses the same four-part layout again, with the renewal reply's own opening, format
            // and closing strings.
            HttpContextWrite(StringTable.GetResourceString(64054));
            HttpContextWrite(string.Format(StringTable.GetResourceString(64026), msg));
            HttpContextWrite(string.Format(StringTable.GetResourceString(64041), activationKey));
            HttpContextWrite(StringTable.GetResourceString(64251));
        }

        public override string OrderID
        {
            get
            {
                // The query string is read only while the field is empty, so a value set by
                // SetPropertiesFromHashtable wins and the first non-empty read is kept.
                if (string.IsNullOrEmpty(orderID))
                {
                    if (null != m_context)
                    {
                        orderID = RequestQueryString(m_context.Request, StringTable.GetResourceString(64209));
                    }
                }
                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                // Unlike OrderID, this reads the query string again on every access whenever a
                // context exists, so it replaces any receipt ID set from the hashtable.
                if (null != m_context)
                {
                    receiptID = RequestQueryString(m_context.Request, StringTable.GetResourceString(64203));
                }
                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                // Reads lazily and caches, as OrderID does; the company and address properties
                // below follow the same pattern, each with its own query key.
                if (string.IsNullOrEmpty(customerEmail))
                {
                    if (null != m_context)
                    {
                        customerEmail = RequestQueryString(m_context.Request, StringTable.GetResourceString(64153));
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
                    string fname = String.Empty;
                    string lname = String.Empty;
                    if (null != m_context)
                    {
                        fname = RequestQueryString(m_context.Request, StringTable.GetResourceString(63859));
                        lname = RequestQueryString(m_context.Request, StringTable.GetResourceString(63822));
                        // The first and last names are joined with a string-table separator. If
                        // both are missing, the result is the separator alone, which is not empty
                        // and so stays cached.
                        customerName = fname + StringTable.GetResourceString(64666) + lname;
                    }
                }
                return customerName;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (string.IsNullOrEmpty(customerCompany))
                {
                    if (null != m_context)
                    {
                        customerCompany = RequestQueryString(m_context.Request, StringTable.GetResourceString(57693));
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
                    if (null != m_context)
                    {
                        customerAddress1 = RequestQueryString(m_context.Request, StringTable.GetResourceString(60688));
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
                    if (null != m_context)
                    {
                        customerAddress2 = RequestQueryString(m_context.Request, StringTable.GetResourceString(60896));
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
                    if (null != m_context)
                    {
                        customerCity = RequestQueryString(m_context.Request, StringTable.GetResourceString(60878));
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
                    if (null != m_context)
                    {
                        customerState = RequestQueryString(m_context.Request, StringTable.GetResourceString(60866));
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
                    if (null != m_context)
                    {
                        customerZip = RequestQueryString(m_context.Request, StringTable.GetResourceString(60844));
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
                    if (null != m_context)
                    {
                        customerCountry = RequestQueryString(m_context.Request, StringTable.GetResourceString(6490));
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
                    if (null != m_context)
                    {
                        customerPhone = RequestQueryString(m_context.Request, StringTable.GetResourceString(6482));
                    }
                }
                return customerPhone;
            }
        }

        public override string CustomerIP
        {
            get
            {
                // This property and CustomerNotes always return empty strings, whatever the
                // request holds.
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

        public string ProductID
        {
            get
            {
                // Not cached: each access reads the query string again, and without a context the
                // value is empty.
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, StringTable.GetResourceString(6560));
                }
                return string.Empty;
            }
        }

        public override int Quantity
        {
            get
            {
                // Turns RawQuantity's -1 sentinel into 1, so callers of Quantity never see -1; a
                // resolved 0 or any other value passes through unchanged.
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    quantity = 1;
                }
                return quantity;
            }
        }

        public override int RawQuantity
        {
            get
            {
                // -1 means unresolved. Any other value is returned at once, so the lookups and
                // event-log writes below run only until a value is resolved.
                if (quantity != -1)
                {
                    return quantity;
                }

                // Each stage below records an event through a table adapter pointed at the
                // context's connection string, each with a different number in its second
                // argument.
                var ds = new EventLogTableAdapter();
                ds.Connection.ConnectionString = qlmContext.ConnectionString;
                if (null != m_context)
                {
                    string prodCode = ProductID;

                    ds.AddEvent(StringTable.GetResourceString(7999), 5, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(7877), prodCode));
                    if (!string.IsNullOrEmpty(prodCode))
                    {
                        // The product code is placed into a string-table format to form the query
                        // key whose value is read next.
                        var query = string.Format(StringTable.GetResourceString(7837), prodCode);
                        string quantityStr;
                        ds.AddEvent(StringTable.GetResourceString(7999), 10, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(3861), query));
                        quantityStr = RequestQueryString(m_context.Request, query);
                        ds.AddEvent(StringTable.GetResourceString(7999), 15, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(4065), quantityStr));
                        // The value read is split on '='. With RemoveEmptyEntries, "x=3" gives
                        // ["x","3"] and 3 is parsed, while a bare "3" gives one part and drops to
                        // the fallback below.
                        var parts = quantityStr.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 1)
                        {
                            ds.AddEvent(StringTable.GetResourceString(7999), 20, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(3786), parts[1]));
                            // If this parse fails, quantity is set back to -1, so the steps below
                            // still treat it as unresolved.
                            if (int.TryParse(parts[1], out quantity))
                            {
                                ds.AddEvent(StringTable.GetResourceString(7999), 25, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(3748), quantity));
                                return quantity;
                            }
                            quantity = -1;
                            ds.AddEvent(StringTable.GetResourceString(7999), 30, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(7877), prodCode));
                        }
                    }
                    else
                    {
                        ds.AddEvent(StringTable.GetResourceString(7999), 35, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, string.Format(StringTable.GetResourceString(3334)));
                    }

                    ds.AddEvent(StringTable.GetResourceString(7999), 40, 4, DateTime.Now, StringTable.GetResourceString(7980), string.Empty, StringTable.GetResourceString(14610));

                    // Fallback: starts from the current quantity, still -1 if nothing resolved,
                    // and reads another field, first from the form and then from the query string.
                    int sheetQuantity = quantity;
                    string sheetQuantityStr = string.Empty;

                    try
                    {
                        sheetQuantityStr = RequestForm(m_context.Request, StringTable.GetResourceString(10208));
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (string.IsNullOrEmpty(sheetQuantityStr))
                        {
                            sheetQuantityStr = RequestQueryString(m_context.Request, StringTable.GetResourceString(10208));
                        }

                        if (!string.IsNullOrEmpty(sheetQuantityStr))
                        {
                            // int.Parse throws on text such as "2.5". The empty catch then keeps
                            // sheetQuantity at its earlier value, so the result can still be -1.
                            sheetQuantity = int.Parse(sheetQuantityStr);
                        }
                    }
                    catch
                    {
                    }
                    quantity = sheetQuantity;
                    return quantity;
                }
                // Without a context no lookup happens, and the field is returned as it stands.
                return quantity;
            }
        }

        public override string ExpiryDate
        {
            get
            {
                string custom = string.Empty;
                if (null != m_context)
                {
                    // The form value is tried first and the query string second.
                    custom = RequestForm(m_context.Request, StringTable.GetResourceString(11231));
                    if (string.IsNullOrEmpty(custom))
                    {
                        custom = RequestQueryString(m_context.Request, StringTable.GetResourceString(11231));
                    }
                    var licensingPrefix = RequestQueryString(m_context.Request, StringTable.GetResourceString(11189));
                    // The comparison ignores case. Only when the prefix equals the string-table
                    // value is the stored expiryDate kept, for example one given to the setter;
                    // otherwise the form or query value replaces it, even when that value is
                    // empty.
                    if (String.IsNullOrEmpty(licensingPrefix) || String.Compare(licensingPrefix, StringTable.GetResourceString(11596), true) != 0)
                    {
                        expiryDate = custom;
                    }
                }
                return expiryDate;
            }
            set { expiryDate = value; }
        }

        /// <summary>
        /// Converts a Byte array to string
        /// </summary>
        public static String ByteToString(Byte[] buff)
        {
            // Each byte is formatted with a string-table format string and appended in array
            // order; an empty array yields "".
            string sbinary = "";
            for (int i = 0; i < buff.Length; i++)
            {
                sbinary += buff[i].ToString(StringTable.GetResourceString(11538));
            }
            return sbinary;
        }

        /// <summary>
        /// Splits on '&amp;' and then on '=': "a=1&amp;b&amp;c=x=y" yields a:"1" and b:"", while
        /// the three-part c entry is skipped. Decoding happens after the split, so an encoded %3D
        /// inside a value does not affect it, and '+' decodes to a space. A repeated key gains
        /// another value instead of being replaced.
        /// </summary>
        public static NameValueCollection ParseQueryStringPreservingOrder(string query)
        {
            var result = new NameValueCollection();
            string[] pairs = query.Split('&');
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] pair = pairs[i].Split('=');
                if (pair.Length == 2)
                {
                    result.Add(WebUtility.UrlDecode(pair[0]), WebUtility.UrlDecode(pair[1]));
                }
                else if (pair.Length == 1)
                {
                    result.Add(WebUtility.UrlDecode(pair[0]), string.Empty);
                }
            }
            return result;
        }

        public override List<WebHookAction> WebHookHandler(string payload, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            // The two out strings start empty, so every return path leaves them defined.
            errorMessage = string.Empty;
            logMessage = string.Empty;
            var sbError = new StringBuilder();
            var sbLog = new StringBuilder();
            if (String.IsNullOrEmpty(payload))
            {
                // An empty payload returns null before the try block, so neither this note nor any
                // error reaches the out strings.
                sbLog.AppendFormat(StringTable.GetResourceString(11720));
                sbLog.AppendLine();
                return null;
            }

            List<WebHookAction> actions = new();

            string providerKey;
            // Server properties are loaded before HandleYearlyPurchase reads per-product commands
            // from the same manager.
            qlmServerPropertyMgr.InitServerProperties(false, out providerKey);
            NameValueCollection parameters = null;
            try
            {
                // Note: order of operations here is important. We MUST validate the IPN hash before acting on the request
                try
                {
                    // Parse the name-value pairs from the provided "application/x-www-form-urlencoded" string. (Query String)
                    parameters = ParseQueryStringPreservingOrder(payload);
                }
                // Error parsing the payload
                catch (Exception)
                {
                    sbError.AppendFormat(StringTable.GetResourceString(11691), payload);
                    return null;
                }

                // If the signature check fails, no action is built and no acknowledgement is
                // written.
                if (!ValidateIPNHash(m_context, parameters, sbLog))
                {
                    sbError.AppendFormat(StringTable.GetResourceString(11391));
                    return null;
                }
                else
                {
                    sbLog.AppendFormat(StringTable.GetResourceString(11346));
                    sbLog.AppendLine(string.Empty);
                }

                // Only a notification that carries a non-empty value under this key is processed;
                // any other notification returns an empty list.
                if (!string.IsNullOrEmpty(parameters[StringTable.GetResourceString(11279)]))
                {
                    HandleNewImprintProducts(parameters, qlmLicense, actions, sbError, sbLog);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from order handling land here, such as an expiry date in the wrong
                // format or a quantity list shorter than the product list. Actions added before
                // the exception stay in the returned list.
                sbError.AppendFormat(StringTable.GetResourceString(11460), ex.Message);
            }
            finally
            {
                // Also runs on the early returns inside try, so the error and log texts reach the
                // caller in those cases too.
                errorMessage += sbError.ToString();
                logMessage = sbLog.ToString();
            }

            return actions;
        }

        /// <summary>
        /// Turns one verified order into actions. The order is: status check, duplicate check,
        /// customer record, then one action per product line. The signed acknowledgement is written
        /// last, or before an early return.
        /// </summary>
        private void HandleNewImprintProducts(NameValueCollection nvc, QlmLicense qlmLicense, List<WebHookAction> actions, StringBuilder sbError, StringBuilder sbLog)
        {
            string referenceField = nvc[StringTable.GetResourceString(105004)];
            string orderStatus = nvc[StringTable.GetResourceString(105215)];
            // The status is lowercased and compared with two string-table values. An empty or
            // different status is reported and still answered with a signed acknowledgement, and
            // then the method returns without any actions.
            if (string.IsNullOrEmpty(orderStatus)
                || (orderStatus.ToLower() != StringTable.GetResourceString(105203) && orderStatus.ToLower() != StringTable.GetResourceString(105174)))
            {
                sbError.AppendFormat(StringTable.GetResourceString(105155) + orderStatus);
                if (null != qlmContext.HttpContext)
                {
                    HttpContextWrite(GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey));
                }
                return;
            }

            string orderNumber = nvc[StringTable.GetResourceString(105103)];
            // If CheckIfDuplicateOrder reports the order number as already seen, the order is
            // reported and acknowledged the same way, and no actions are added.
            bool isDuplicate = CheckIfDuplicateOrder(qlmLicense, orderNumber, out string duplicateLogInfo);
            if (isDuplicate)
            {
                sbError.AppendFormat(StringTable.GetResourceString(104804) + orderNumber + StringTable.GetResourceString(104459) + duplicateLogInfo);
                if (null != qlmContext.HttpContext)
                {
                    HttpContextWrite(GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey));
                }
                return;
            }

            sbLog.AppendFormat(duplicateLogInfo);
            sbLog.AppendLine();

            string email = nvc[StringTable.GetResourceString(104595)];
            if (!string.IsNullOrEmpty(email))
            {
                // When an email is present, the customer action goes into the list before any
                // product action.
                WebHookAction customerAction = HandleBuyerCustomerInfo(nvc, sbError, sbLog);
                actions.Add(customerAction);
            }

            WebHookAction groupAction = new WebHookAction();
            char[] delimiters = new char[] { ',' };
            // Each list is split on ',' because the indexer joins repeated values; empty entries
            // are dropped. Quantities and license types are indexed directly, so each must have at
            // least as many entries as product codes, while missing expiry dates and subscription
            // IDs default to empty.
            string[] subscriptionIDs = nvc[StringTable.GetResourceString(100417)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            string[] licenseTypes = nvc[StringTable.GetResourceString(98546)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            string[] productCodes = nvc[StringTable.GetResourceString(98500)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            string[] expiryDates = nvc[StringTable.GetResourceString(100351)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            // The product code list sets the number of lines. For example, codes "A,B" with
            // quantities "1,3" produce two per-product actions with quantities "1" and "3".
            int itemCount = productCodes.Length;
            string[] quantities = nvc[StringTable.GetResourceString(98490)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            sbLog.AppendFormat(StringTable.GetResourceString(100333), itemCount);
            sbLog.AppendLine();

            for (int index = 0; index < itemCount; index++)
            {
                sbLog.AppendFormat(StringTable.GetResourceString(100283), productCodes[index]);
                sbLog.AppendLine();
                string expiryDate = string.Empty;
                string subscriptionID = string.Empty;
                if (expiryDates.Length > index)
                {
                    expiryDate = expiryDates[index];
                }
                if (subscriptionIDs.Length > index)
                {
                    subscriptionID = subscriptionIDs[index];
                }

                WebHookAction action = HandleYearlyPurchase(nvc, orderNumber, subscriptionID, email, productCodes[index], quantities[index], licenseTypes[index], expiryDate, sbError, sbLog);
                actions.Add(action);
                if (index == 0)
                {
                    // The first line always mails, overriding HandleYearlyPurchase's choice, and
                    // if it got no template it takes one from the notification itself.
                    action.sendMail = true;
                    try
                    {
                        if (string.IsNullOrEmpty(action.emailTemplate))
                        {
                            action.emailTemplate = nvc[StringTable.GetResourceString(111020)];
                        }
                    }
                    catch
                    {
                    }
                }

                // Lines whose action parameters hold a particular string-table value are also
                // gathered under groupAction. They stay in the list individually as well, and the
                // group is appended after all lines only if it has members.
                if (action.nvc[StringTable.GetResourceString(110988)] == StringTable.GetResourceString(113570))
                {
                    sbLog.AppendLine(StringTable.GetResourceString(113268) + productCodes[index] + StringTable.GetResourceString(113230));
                    groupAction.name = StringTable.GetResourceString(113228);
                    groupAction.relatedActions.Add(action);
                }
                else
                {
                    sbLog.AppendLine(StringTable.GetResourceString(113215) + productCodes[index] + StringTable.GetResourceString(113230));
                }
            }

            if (groupAction.relatedActions.Count > 0)
            {
                actions.Add(groupAction);
            }

            string[] lineValues = nvc[StringTable.GetResourceString(113159)].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            // Example: code "A1", line value "9" and reference "R77" put 2, "A1", 1, "9", 3, "R77"
            // into the format, in that order; the lengths here are string.Length.
            url = string.Format(StringTable.GetResourceString(107122),
                productCodes[0].Length, productCodes[0],
                lineValues[0].Length, lineValues[0],
                referenceField.Length, referenceField);

            if (null != qlmContext.HttpContext)
            {
                // The signed acknowledgement is written once, after all actions are built, and
                // both the url and the reply are copied into the log.
                string sigResponse = GenerateSigResponse(qlmContext.HttpContext.Request, nvc, ProviderSharedKey);
                HttpContextWrite(sigResponse);
                sbLog.AppendFormat(StringTable.GetResourceString(107097) + referenceField + StringTable.GetResourceString(107082) + url);
                sbLog.AppendFormat(StringTable.GetResourceString(107045) + sigResponse);
            }
        }

        public override bool SendResponse(string payload, out string errorMessage)
        {
            // Succeeded is false by default, so any exception below makes the method return false.
            ProviderResult sendResult = new ProviderResult();
            try
            {
                // Parse the name-value pairs from the provided "application/x-www-form-urlencoded" string. (Query String)
                var nvc = ParseQueryStringPreservingOrder(payload);
                // Runs PostOrderDataAsync on a pool thread, and reading task.Result blocks the
                // caller until the post finishes.
                var task = Task.Run(async () =>
                {
                    return await PostOrderDataAsync(nvc);
                });
                sendResult = task.Result;
                // On success this holds the full request log, not an error.
                errorMessage = sendResult.ErrorMessage;
            }
            catch (Exception ex)
            {
                // PostOrderDataAsync catches its own exceptions, so this mainly sees failures
                // before the post, for example parsing a null payload.
                errorMessage = StringTable.GetResourceString(106685) + ex.Message;
            }

            return sendResult.Succeeded;
        }

        private WebHookAction HandleYearlyPurchase(NameValueCollection nvc, string orderNumber, string subscriptionID, string email, string productCode, string quantity, string licenseType, string expiryDate, StringBuilder sbError, StringBuilder sbLog)
        {
            // Starts from the per-product command stored in server properties, under a key made of
            // a string-table prefix plus the product code. It decodes that command's URL arguments
            // and adds the order, quantity, email, expiry and subscription values on top.
            var nvc2 = new NameValueCollection();
            WebHookAction action = new WebHookAction();
            // With no stored command, the lookup falls back to its default "", which is then
            // decoded and kept as the action's urlArgs.
            string licGenCmd = qlmServerPropertyMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(108299), StringTable.GetResourceString(108525) + productCode, "");
            nvc2 = DecodeUrlArgs(licGenCmd);
            action.urlArgs = licGenCmd;
            sbLog.AppendFormat(StringTable.GetResourceString(108140) + licGenCmd
                + StringTable.GetResourceString(108101) + nvc2.Count
                + StringTable.GetResourceString(108091) + email
                + StringTable.GetResourceString(108281) + quantity
                + StringTable.GetResourceString(108231), licGenCmd, nvc2.Count);
            sbLog.AppendLine();
            nvc2.Add(StringTable.GetResourceString(108311), orderNumber);
            // The same quantity is added under two different keys.
            nvc2.Add(StringTable.GetResourceString(108366), quantity);
            nvc2.Add(StringTable.GetResourceString(108390), quantity);
            nvc2.Add(StringTable.GetResourceString(119546), email);
            if (!string.IsNullOrEmpty(expiryDate))
            {
                // ParseExact throws FormatException for any expiry that does not match the
                // string-table format. Nothing here catches it, so it reaches WebHookHandler's
                // catch and stops the remaining lines; a valid date is rewritten in a second
                // format.
                var d = DateTime.ParseExact(expiryDate, StringTable.GetResourceString(119134), CultureInfo.InvariantCulture);
                nvc2.Add(StringTable.GetResourceString(119114), d.ToString(StringTable.GetResourceString(119087)));
            }

            // The license type picks the action name and which decoded argument supplies the email
            // template. A missing argument gives a null template, which HandleNewImprintProducts
            // fills only for the first line.
            if (licenseType == StringTable.GetResourceString(119076))
            {
                action.name = StringTable.GetResourceString(119068);
                action.emailTemplate = nvc2[StringTable.GetResourceString(120689)];
            }
            else
            {
                action.name = StringTable.GetResourceString(120265);
                action.emailTemplate = nvc2[StringTable.GetResourceString(120211)];
            }
            if (!String.IsNullOrEmpty(subscriptionID))
            {
                nvc2.Add(StringTable.GetResourceString(119845), subscriptionID);
            }

            // Mail is on by default and is turned off when the decoded command sets one argument
            // to a specific string-table value.
            action.sendMail = true;
            try
            {
                if (nvc2[StringTable.GetResourceString(119833)] == StringTable.GetResourceString(119821))
                {
                    action.sendMail = false;
                }
            }
            catch
            {
            }
            action.nvc = nvc2;
            return action;
        }

        private WebHookAction HandleBuyerCustomerInfo(NameValueCollection nvc, StringBuilder sbError, StringBuilder sbLog)
        {
            var nvc2 = new NameValueCollection();
            // Copies ten buyer fields into a new collection under new names; the second entry
            // joins two source fields with a separator. Missing source fields are added as null,
            // and this action never sends mail.
            WebHookAction action = new WebHookAction() { name = StringTable.GetResourceString(127000) };
            nvc2.Add(StringTable.GetResourceString(126978), nvc[StringTable.GetResourceString(127198)]);
            nvc2.Add(StringTable.GetResourceString(128861), nvc[StringTable.GetResourceString(130012)] + StringTable.GetResourceString(129984) + nvc[StringTable.GetResourceString(129932)]);
            nvc2.Add(StringTable.GetResourceString(129612), nvc[StringTable.GetResourceString(129604)]);
            nvc2.Add(StringTable.GetResourceString(129594), nvc[StringTable.GetResourceString(129585)]);
            nvc2.Add(StringTable.GetResourceString(129784), nvc[StringTable.GetResourceString(130092)]);
            nvc2.Add(StringTable.GetResourceString(130050), nvc[StringTable.GetResourceString(130301)]);
            nvc2.Add(StringTable.GetResourceString(126757), nvc[StringTable.GetResourceString(126751)]);
            nvc2.Add(StringTable.GetResourceString(126743), nvc[StringTable.GetResourceString(126735)]);
            nvc2.Add(StringTable.GetResourceString(70332), nvc[StringTable.GetResourceString(70307)]);
            nvc2.Add(StringTable.GetResourceString(70297), nvc[StringTable.GetResourceString(70291)]);

            action.nvc = nvc2;
            action.sendMail = false;

            return action;
        }

        public override int GetQuantity(int cmdLineQuantity)
        {
            // A positive command-line quantity wins; zero or a negative value falls back to
            // Quantity, which turns an unresolved -1 into 1.
            if (cmdLineQuantity > 0)
                return cmdLineQuantity;

            return Quantity;
        }

        public decimal ComputeOrderAmount(NameValueCollection parameters)
        {
            // Adds up every parseable value of each key that contains a string-table substring.
            // For example, values "10.50" and "2" give 12.50, while "abc" is skipped.
            // NumberStyles.Any with the invariant culture reads "1,000" as 1000, and no matching
            // keys yield 0.
            var orderTotal = 0M;
            foreach (string amountQtyField in parameters.AllKeys)
            {
                if (amountQtyField != null && amountQtyField.Contains(StringTable.GetResourceString(69920)))
                {
                    var qtys = parameters.GetValues(amountQtyField);
                    if (qtys != null)
                    {
                        foreach (string qty in qtys)
                        {
                            if (decimal.TryParse(qty, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal qtyValue))
                            {
                                orderTotal += qtyValue;
                            }
                        }
                    }
                }
            }

            return orderTotal;
        }

        private async Task<ProviderResult> PostOrderDataAsync(NameValueCollection nvc)
        {
            // Collects four notification fields and a local-time timestamp, signs them as
            // length-prefixed text with HMAC-SHA256 under the shared secret, and posts them,
            // together with the hash and a fixed field, as a URL-encoded form.
            StringBuilder sbLog = new StringBuilder();
            ProviderResult result = new ProviderResult();
            result.Succeeded = false;
            result.ErrorMessage = string.Empty;
            try
            {
                string firstParam = nvc[StringTable.GetResourceString(69754)];
                string secretKey = ProviderSharedKey;
                string secondParam = nvc[StringTable.GetResourceString(69719)];
                // The amount is the sum from ComputeOrderAmount, formatted with the invariant
                // culture by ToString().
                decimal orderAmount = ComputeOrderAmount(nvc);
                // Decimal keeps the scale of its inputs, so the 12.50 sum from the example becomes
                // "12.50", not "12.5".
                string amount = orderAmount.ToString(CultureInfo.InvariantCulture);
                if (string.IsNullOrEmpty(amount))
                {
                    amount = nvc[StringTable.GetResourceString(71598)];
                }
                string fourthParam = nvc[StringTable.GetResourceString(71583)];

                DateTime now = DateTime.Now;
                // Local time is formatted with a string-table pattern. The same text is both
                // signed and posted, so both must come from this one value.
                string timestamp = now.ToString(StringTable.GetResourceString(71819));
                string fixedParam = StringTable.GetResourceString(71898);

                sbLog.AppendLine(StringTable.GetResourceString(71866));
                sbLog.AppendLine(StringTable.GetResourceString(73504) + DateTime.Now.ToString(StringTable.GetResourceString(71819)));
                sbLog.AppendLine();
                sbLog.AppendLine(StringTable.GetResourceString(71891));
                sbLog.AppendLine(StringTable.GetResourceString(71734) + firstParam);
                sbLog.AppendLine(StringTable.GetResourceString(73489) + secondParam);
                sbLog.AppendLine(StringTable.GetResourceString(71693) + amount);
                sbLog.AppendLine(StringTable.GetResourceString(71915) + fourthParam);
                sbLog.AppendLine(StringTable.GetResourceString(71745) + timestamp);
                sbLog.AppendLine(StringTable.GetResourceString(71718) + fixedParam);
                // The secret itself is never logged: it appears as asterisks of the same length,
                // or as a string-table text when it is empty.
                sbLog.AppendLine(StringTable.GetResourceString(68469)
                    + (string.IsNullOrEmpty(secretKey) ? StringTable.GetResourceString(67706) : new string('*', secretKey.Length)));
                sbLog.AppendLine();

                // These prefixes use string.Length, which counts UTF-16 units, whereas
                // ValidateIPNHash counts UTF-8 bytes; the two agree for ASCII. "AB", "C" and
                // "12.5" start the text as "2AB1C412.5". A null field throws here and goes to the
                // catch.
                string concatenatedParams = $"{firstParam.Length}{firstParam}{secondParam.Length}{secondParam}{amount.Length}{amount}{fourthParam.Length}{fourthParam}{timestamp.Length}{timestamp}";
                sbLog.AppendLine(StringTable.GetResourceString(67595));
                sbLog.AppendLine(StringTable.GetResourceString(79692));
                sbLog.AppendLine(StringTable.GetResourceString(67630) + firstParam.Length + firstParam);
                sbLog.AppendLine(StringTable.GetResourceString(67617) + secondParam.Length + secondParam);
                sbLog.AppendLine(StringTable.GetResourceString(67698) + amount.Length + amount);
                sbLog.AppendLine(StringTable.GetResourceString(67662) + fourthParam.Length + fourthParam);
                sbLog.AppendLine(StringTable.GetResourceString(67643) + timestamp.Length + timestamp);
                sbLog.AppendLine();
                sbLog.AppendLine(StringTable.GetResourceString(67687) + concatenatedParams);
                sbLog.AppendLine();

                string hash = ComputeHashHmacSha256(concatenatedParams, ProviderSharedKey);
                sbLog.AppendLine(StringTable.GetResourceString(79634) + hash);
                sbLog.AppendLine();

                // Dictionary.Add throws on a duplicate key, so the seven string-table names must
                // all differ.
                Dictionary<string, string> formFields = new Dictionary<string, string>();
                formFields.Add(StringTable.GetResourceString(67801), firstParam);
                formFields.Add(StringTable.GetResourceString(67792), secondParam);
                formFields.Add(StringTable.GetResourceString(67782), amount);
                formFields.Add(StringTable.GetResourceString(78514), fourthParam);
                formFields.Add(StringTable.GetResourceString(78061), timestamp);
                formFields.Add(StringTable.GetResourceString(78041), hash);
                formFields.Add(StringTable.GetResourceString(78030), fixedParam);

                sbLog.AppendLine(StringTable.GetResourceString(79860));
                foreach (KeyValuePair<string, string> field in formFields)
                {
                    sbLog.AppendLine(StringTable.GetResourceString(79842) + field.Key + StringTable.GetResourceString(79823) + field.Value);
                }
                sbLog.AppendLine();
                sbLog.AppendLine(StringTable.GetResourceString(79791));
                sbLog.AppendLine(StringTable.GetResourceString(75581));
                sbLog.AppendLine(StringTable.GetResourceString(75696));
                sbLog.AppendLine(StringTable.GetResourceString(75323));
                sbLog.AppendLine();

                // Send the data to the external web service
                using (var httpClient = new HttpClient())
                {
                    // A new HttpClient is made for each call and disposed with the using block.
                    // The content type set from the string table replaces the one
                    // FormUrlEncodedContent chose.
                    var formData = new FormUrlEncodedContent(formFields);
                    formData.Headers.ContentType = new MediaTypeHeaderValue(StringTable.GetResourceString(75499));
                    HttpResponseMessage response = await httpClient.PostAsync(StringTable.GetResourceString(74780), formData);
                    sbLog.AppendLine(StringTable.GetResourceString(74939));
                    sbLog.AppendLine(StringTable.GetResourceString(76647) + (int)response.StatusCode
                        + StringTable.GetResourceString(76628) + response.StatusCode
                        + StringTable.GetResourceString(76619));
                    sbLog.AppendLine(StringTable.GetResourceString(74955) + response.ReasonPhrase);
                    sbLog.AppendLine();
                    string responseContent = await response.Content.ReadAsStringAsync();
                    sbLog.AppendLine(StringTable.GetResourceString(76613));
                    sbLog.AppendLine(responseContent);
                    sbLog.AppendLine();
                    // Any 2xx status counts as success. In both outcomes ErrorMessage carries the
                    // whole log, including the response body.
                    if (response.IsSuccessStatusCode)
                    {
                        sbLog.AppendLine(StringTable.GetResourceString(76590));
                        result.Succeeded = true;
                        result.ErrorMessage = sbLog.ToString();
                        return result;
                    }
                    sbLog.AppendLine(StringTable.GetResourceString(76708));

                    result.Succeeded = false;
                    result.ErrorMessage = sbLog.ToString();
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Logs the type, message and stack trace, plus one level of inner exception, and
                // returns a failed result instead of throwing.
                sbLog.AppendLine();
                sbLog.AppendLine(StringTable.GetResourceString(77463));
                sbLog.AppendLine(StringTable.GetResourceString(77164) + ex.GetType().FullName);
                sbLog.AppendLine(StringTable.GetResourceString(77145) + ex.Message);
                sbLog.AppendLine(StringTable.GetResourceString(77089) + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    sbLog.AppendLine();
                    sbLog.AppendLine(StringTable.GetResourceString(88902));
                    sbLog.AppendLine(StringTable.GetResourceString(89086) + ex.InnerException.GetType().FullName);
                    sbLog.AppendLine(StringTable.GetResourceString(89072) + ex.InnerException.Message);
                }
                result.Succeeded = false;
                result.ErrorMessage = sbLog.ToString();
                return result;
            }
        }

        /// <summary>
        /// Result of PostOrderDataAsync. Succeeded is false unless set, and ErrorMessage holds the
        /// log text in every outcome.
        /// </summary>
        internal class ProviderResult
        {
            public bool Succeeded { get; set; }

            public string ErrorMessage { get; set; }
        }
    }
}
