/*
 * Connects a payment provider to the license server: it reads order and customer details from the
 * HTTP request, checks that requests are authentic, turns webhook JSON into WebHookAction records,
 * and writes generated license keys back to the caller. The order and customer getters return a
 * cached field when it is set; otherwise they read query-string or form values from m_context, so
 * they return request data only when an HttpContext was supplied. ValidateRequest checks an MD5
 * hash of the header values plus an API key. ValidateWebhookRequest checks an HMAC-SHA256 of the
 * body under a shared key. Either check is skipped when its key is empty. WriteKey appends to
 * m_strKeys, and WriteKeyEnd and WriteEnd flush that buffer and isResult according to
 * HttpApiVersion.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QlmLicenseLib;
using QlmServerHelper;

#endregion

namespace Brilanor
{
    /// <summary>
    /// Builds on ECommerceProvider, which supplies the request helpers (RequestForm,
    /// RequestQueryString), the response writer, isResult and the backing fields such as orderID
    /// and quantity that the overrides below read and fill.
    /// </summary>
    public class FastSpring : ECommerceProvider
    {
        protected const string FORMKEY_SECURITY_REQUEST_HASH = "security_request_hash";

        /// <summary>
        /// Use this constructor when there is no HTTP request; every request fallback in the
        /// getters is then skipped and only values set through SetPropertiesFromHashtable are
        /// returned.
        /// </summary>
        public FastSpring(QlmContext qlmContext) : base(qlmContext)
        {
            InitializeProductSettings();
        }

        /// <summary>
        /// Use this constructor for live requests; m_context becomes the source for header
        /// validation, query-string fallbacks and response writing.
        /// </summary>
        public FastSpring(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext,
            m_context)
        {
            InitializeProductSettings();
        }

        /// <summary>
        /// Runs after the base constructor in both overloads, so these fixed product id, version
        /// and public-key values replace whatever the base class set.
        /// </summary>
        private void InitializeProductSettings()
        {
            QlmProductID = 17;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = StringTable.GetResourceString(20257);
            QlmRequiresLicense = true;
        }

        /// <summary>
        /// Returns false for a null object instead of throwing, so the webhook item loop can test
        /// items without checking for null first.
        /// </summary>
        private bool HasProperty(ExpandoObject obj, string propertyName)
        {
            return obj != null && obj.objectHasProperty(propertyName);
        }

        /// <summary>
        /// Copies the posted referrer into the "is_avkey" argument rather than into "referrer". It
        /// does so only when the caller has not already supplied "referrer", so an explicit value
        /// is never overwritten.
        /// </summary>
        public override void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments,
            ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    var referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the form, for example a request without a form body,
                // is reported through errorMessage instead of being thrown.
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }

        /// <summary>
        /// A null table is ignored.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null) return;

            try
            {
                // The base class copies its own properties first, so the orderid and receiptid
                // values below take precedence over whatever the base set for those fields.
                base.SetPropertiesFromHashtable(hashArguments);
                // Exceptions are swallowed. If one occurs partway, the values copied before it
                // stay set and the rest are skipped.
                if (hashArguments.ContainsKey("orderid"))
                {
                    orderID = hashArguments["orderid"].ToString();
                }

                if (hashArguments.ContainsKey("receiptid"))
                {
                    receiptID = hashArguments["receiptid"].ToString();
                }
            }
            catch
            {
            }
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        // write a serialized key
        public override void WriteKey(string strKey)
        {
            // Keys are joined with a separator taken from the string table. The first key is
            // stored bare, so n keys give n-1 separators, e.g. "K1", then "K1"+sep+"K2".
            if (m_strKeys.Length > 0)
            {
                if (HttpApiVersion == "v1")
                {
                    m_strKeys = m_strKeys + StringTable.GetResourceString(29783) + strKey;
                }
                else
                {
                    m_strKeys = m_strKeys + StringTable.GetResourceString(29783) + strKey;
                }
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        // finish writing serialized keys
        public override string WriteKeyEnd()
        {
            // Returns the joined keys only on the direct-response path below. In every other case
            // it returns an empty string, even when keys were written into isResult.
            var result = string.Empty;

            // When a live request exists and the API version matches the string-table value, the
            // keys are written straight to the response as plain text and isResult is bypassed.
            if (m_context != null)
            {
                if (HttpApiVersion == StringTable.GetResourceString(32191))
                {
                    result = m_strKeys;
                    WriteTheResponse(m_strKeys);
                    return result;
                }
            }

            // For "v1" the keys go into the "licenses" entry of isResult and reach the client
            // later, when WriteEnd serializes isResult. Any other version writes them nowhere.
            if (HttpApiVersion == "v1")
            {
                isResult.WriteResultEx("licenses", m_strKeys);
            }

            return result;
        }

        // called when we are about to finish writing the response to the client
        public override void WriteEnd()
        {
            // Under "v1" the result is written here only when it holds errors; on success the
            // response is left to other code.
            if (HttpApiVersion == "v1")
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                        WriteTheResponse(isResult.GetResult());
                }
            }
            else
            {
                if (isResult != null)
                {
                    // For other versions the WriteEndResponse property decides, so the rule for
                    // each API version lives in one place.
                    if (WriteEndResponse) WriteTheResponse(isResult.GetResult());
                }
            }
        }

        /// <summary>
        /// For the API version read from the string table, the response is written only when
        /// isResult has errors, regardless of the stored flag. For all other versions the flag set
        /// through the setter decides, and only while qlmContext is not null.
        /// </summary>
        protected override bool WriteEndResponse
        {
            get
            {
                if (HttpApiVersion == StringTable.GetResourceString(24686))
                {
                    if (isResult != null)
                    {
                        if (isResult.HasErrors)
                            return true;
                    }

                    return false;
                }

                return qlmContext != null && writeEndResponse;
            }
            set => writeEndResponse = value;
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Only the message text is sent; the activation key is not included in the response.
            WriteTheResponse(msg);
        }

        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }

        /// <summary>
        /// The incoming payload argument is not used. The signed text is rebuilt from the request
        /// headers instead.
        /// </summary>
        protected override bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            var validRequest = true;
            const string SIGNATURE_HEADER = "X-Hub-Signature";

            try
            {
                // With no API key configured there is nothing to sign against, so the request is
                // accepted and only a log note is left.
                if (String.IsNullOrEmpty(ProviderApiKey))
                {
                    sbLog.AppendLine("The payment provider API key has not been supplied");
                    sbLog.AppendLine();
                    return true;
                }

                string signatureFromHttpHeader = m_context.Request.Headers[SIGNATURE_HEADER];

                // A missing signature header is a hard failure, unlike a missing key.
                if (String.IsNullOrEmpty(signatureFromHttpHeader))
                {
                    sbError.AppendLine("The signature has not been detected in the HTTP request");
                    sbError.AppendLine();
                    return false;
                }

                var excludedHeaders = new string[] { SIGNATURE_HEADER };

                // The signature header is excluded and the remaining header names are sorted
                // ordinally, so the concatenation order is stable and does not depend on the order
                // the headers arrived in.
                var allWebhookHeaders = m_context.Request.Headers.Keys.Where(x => !excludedHeaders.Contains(x))
                    .OrderBy(x => x, StringComparer.Ordinal).ToArray();

                // Header values are concatenated with no separators, followed by the API key. For
                // example, headers B: "2" and A: "1" with key "k" give "1" + "2" + "k" = "12k",
                // which is then MD5-hashed.
                payload = String.Empty;

                foreach (var webHookHeaderName in allWebhookHeaders)
                {
                    payload += (string)m_context.Request.Headers[webHookHeaderName];
                }

                payload += this.ProviderApiKey;

                var signature = CalcMD5Hash(payload);

                sbLog.Append("Provider signature: ");
                // Trims the appended API key off before logging, so the log shows the signed
                // header text without the secret.
                sbLog.Append(payload.Substring(0, payload.Length - ProviderApiKey.Length));
                sbLog.AppendLine();

                sbLog.Append("signature from the provider: ");
                sbLog.Append(signature);
                sbLog.AppendLine();

                sbLog.Append("signature in HTTP header:   ");
                sbLog.Append(signatureFromHttpHeader);
                sbLog.AppendLine();

                // Plain string inequality is ordinal and case-sensitive, so a signature that
                // differs only in letter case is rejected.
                if (signature != signatureFromHttpHeader)
                {
                    validRequest = false;
                    sbError.AppendFormat(StringTable.GetResourceString(28410), signature, signatureFromHttpHeader);
                    sbError.AppendLine();
                }
                else
                {
                    sbLog.AppendFormat(StringTable.GetResourceString(28359), signature, signatureFromHttpHeader);
                    sbLog.AppendLine();
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failure in the hash helper, makes the request invalid
                // rather than being passed on to the caller.
                validRequest = false;
                sbError.AppendLine(ExceptionFormatter.GetExceptionText(ex));
                sbError.AppendLine();
            }

            return validRequest;
        }

        /// <summary>
        /// Unlike ValidateRequest, this signs the raw payload body. Without an HTTP context no
        /// check is possible and the request counts as valid.
        /// </summary>
        protected override bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            var isValid = true;

            if (m_context != null)
            {
                // An empty shared key skips verification and accepts the request, mirroring the
                // API-key rule in ValidateRequest.
                if (String.IsNullOrEmpty(ProviderSharedKey))
                {
                    sbLog.AppendLine("The payment provider shared key has not been supplied");
                    sbLog.AppendLine();
                    return isValid;
                }

                var x_fs_security_hash = IsUtils.IsMiscPT.GetHeaderValue(m_context, "X-FS-Signature");

                if (String.IsNullOrEmpty(x_fs_security_hash))
                {
                    sbError.AppendLine("The X-FS-Signature HTTP header has not been detected");
                    sbError.AppendLine();
                    return false;
                }

                sbLog.AppendFormat(StringTable.GetResourceString(27807), x_fs_security_hash);
                sbLog.AppendLine();

                // The HMAC-SHA256 of the exact body text under the shared key is Base64-encoded
                // and compared with the header value. Any change to the body text, even
                // re-serializing it, gives a different hash.
                string calculatedHmac = CalcHMACSHA256HashBase64(payload, ProviderSharedKey);

                if (calculatedHmac != x_fs_security_hash)
                {
                    isValid = false;

                    sbError.AppendFormat(StringTable.GetResourceString(102971), x_fs_security_hash, calculatedHmac);
                    sbError.AppendLine();
                }
                else
                {
                    sbLog.AppendLine(
                        "The following HTTP headers have been detected to guarantee the integrity of the webhook request:");
                    sbLog.AppendLine();
                }
            }

            return isValid;
        }

        /// <summary>
        /// Ignores the json and returns an empty list with empty messages, so a caller gets no
        /// actions from this entry point.
        /// </summary>
        public List<WebHookAction> WebHookHandler_v2(string json, out string errorMessage, out string logMessage)
        {
            errorMessage = String.Empty;
            logMessage = string.Empty;

            return new List<WebHookAction>();
        }

        /// <summary>
        /// Returns null when validation fails and a list, possibly empty, when it passes, so
        /// callers can tell a rejected request from one that produced no actions. The qlmLicense
        /// argument is not read here.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = String.Empty;
            logMessage = string.Empty;

            StringBuilder sbError = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();

            // validate
            if (!ValidateWebhookRequest(json, sbError, sbLog))
            {
                errorMessage = sbError.ToString();
                logMessage = sbLog.ToString();
                return null;
            }

            List<WebHookAction> results = new List<WebHookAction>();

            try
            {
                // ExpandoObjectConverter turns JSON objects into ExpandoObjects and arrays into
                // lists, which is what makes the dynamic member access and the IDictionary casts
                // below work.
                dynamic data = JsonConvert.DeserializeObject<ExpandoObject>(json, new ExpandoObjectConverter());

                object dataObject = data;
                // Calls a parameterless method on the parsed object by reflection, using a name
                // from the string table, and writes the formatted result to the console.
                Console.WriteLine(string.Format(StringTable.GetResourceString(102865),
                    dataObject.GetType().GetMethod(StringTable.GetResourceString(102822), Type.EmptyTypes)
                        .Invoke(dataObject, null)));

                // A body without an "events" member makes this dynamic access throw. The outer
                // catch records the error, and an empty list is returned.
                IEnumerable<object> events = (IEnumerable<object>)data.events;

                foreach (dynamic evt in events)
                {
                    IDictionary<string, object> eventValues = evt;
                    string webHookType = (string)eventValues[StringTable.GetResourceString(104781)];

                    // Only events whose type field matches the expected value, compared
                    // case-insensitively, are processed; all other events are skipped.
                    if (string.Compare(webHookType, StringTable.GetResourceString(104776), true) != 0)
                    {
                        continue;
                    }

                    IDictionary<string, object> eventData = evt.data;

                    // The reference, customer and address values are read once per event and
                    // shared by every item of that event. A missing key throws and ends processing
                    // of all remaining events.
                    string referenceValue = (string)eventData[StringTable.GetResourceString(104736)];
                    object customerData = eventData[StringTable.GetResourceString(104721)];
                    object addressData = eventData[StringTable.GetResourceString(104712)];

                    // Each item yields at most one action, because the matching key can occur only
                    // once in the item's property dictionary.
                    foreach (ExpandoObject item in (IEnumerable)eventData["items"])
                    {
                        IDictionary<string, object> itemValues = item;
                        string propertyName = StringTable.GetResourceString(104934);

                        if (!HasProperty(item, propertyName))
                        {
                            continue;
                        }

                        var action = new WebHookAction();
                        // One collection per item holds both the copied pairs and the action's
                        // fields. Because action.nvc is the same reference, pairs copied after the
                        // action key are still visible on the returned action.
                        var nvc = new NameValueCollection();

                        foreach (KeyValuePair<string, object> pair in (IEnumerable<KeyValuePair<string, object>>)itemValues[propertyName])
                        {
                            // Only this key chooses the action. Values other than the two
                            // recognised ones are logged but create no action, although the other
                            // pairs are still collected.
                            if (pair.Key == StringTable.GetResourceString(104913))
                            {
                                string pairValue = (string)pair.Value;

                                sbLog.AppendFormat(StringTable.GetResourceString(104867), pairValue);
                                sbLog.AppendLine();

                                if (pairValue == StringTable.GetResourceString(104892))
                                {
                                    string itemText = string.Empty;
                                    string quantity = StringTable.GetResourceString(100956);

                                    sbLog.AppendFormat(StringTable.GetResourceString(100939));
                                    sbLog.AppendLine();

                                    // A missing item text or quantity is logged as an error but
                                    // does not stop the action. The action is still added, with an
                                    // empty item text and no quantity entry, because the quantity
                                    // is added to nvc only after a successful read.
                                    try
                                    {
                                        itemText = (string)itemValues[StringTable.GetResourceString(101520)];
                                        sbLog.AppendFormat(StringTable.GetResourceString(111447), itemText);
                                        sbLog.AppendLine();

                                        quantity = itemValues[StringTable.GetResourceString(111605)].ToString();
                                        nvc.Add(StringTable.GetResourceString(111605), quantity);
                                        sbLog.AppendFormat(StringTable.GetResourceString(110666), quantity);
                                        sbLog.AppendLine();
                                    }
                                    catch (Exception ex)
                                    {
                                        sbError.AppendFormat(StringTable.GetResourceString(110604),
                                            ExceptionFormatter.GetExceptionText(ex));
                                    }

                                    action.name = pairValue;
                                    nvc.Add(StringTable.GetResourceString(104736), referenceValue);
                                    nvc.Add(StringTable.GetResourceString(110793), itemText);
                                    action.nvc = nvc;
                                    results.Add(action);
                                }
                                else if (pairValue == StringTable.GetResourceString(101260))
                                {
                                    action.name = pairValue;

                                    // Instance, static, public and non-public members are searched
                                    // on the runtime type, so these helpers can be matched
                                    // regardless of their access level.
                                    const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Static |
                                                                      BindingFlags.Public | BindingFlags.NonPublic |
                                                                      BindingFlags.FlattenHierarchy;
                                    MethodInfo addValueMethod =
                                        GetType().GetMethod(StringTable.GetResourceString(110738), MEMBER_FLAGS);
                                    MethodInfo getValueMethod =
                                        GetType().GetMethod(StringTable.GetResourceString(112479), MEMBER_FLAGS);

                                    // The value-adding helper takes the target collection, the
                                    // source object, and two names; it is applied to customer data
                                    // here and to address data below.
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, customerData, StringTable.GetResourceString(112501),
                                        StringTable.GetResourceString(112501)
                                    });

                                    string firstValue = (string)getValueMethod.Invoke(this,
                                        new object[] { customerData, StringTable.GetResourceString(112442) });
                                    string secondValue = (string)getValueMethod.Invoke(this,
                                        new object[] { customerData, StringTable.GetResourceString(111963) });

                                    string combinedValue = string.Empty;

                                    // Joins the two customer values with a separator only when
                                    // both are present. For example, "Ann" and "Lee" give
                                    // "Ann"+sep+"Lee", while "" and "Lee" give just "Lee", and two
                                    // empty values give "".
                                    if (!String.IsNullOrEmpty(firstValue))
                                    {
                                        combinedValue = firstValue;
                                    }

                                    if (!String.IsNullOrEmpty(secondValue))
                                    {
                                        if (!String.IsNullOrEmpty(combinedValue))
                                        {
                                            combinedValue = combinedValue + StringTable.GetResourceString(114616);
                                        }

                                        combinedValue = combinedValue + secondValue;
                                    }

                                    nvc.Add(StringTable.GetResourceString(114614), combinedValue);

                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, customerData, StringTable.GetResourceString(114165),
                                        StringTable.GetResourceString(114073)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, customerData, StringTable.GetResourceString(108076),
                                        StringTable.GetResourceString(108039)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(108268),
                                        StringTable.GetResourceString(108206)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(107857),
                                        StringTable.GetResourceString(107803)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(108031),
                                        StringTable.GetResourceString(108003)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(107935),
                                        StringTable.GetResourceString(107645)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(107608),
                                        StringTable.GetResourceString(107587)
                                    });
                                    addValueMethod.Invoke(this, new object[]
                                    {
                                        nvc, addressData, StringTable.GetResourceString(107554),
                                        StringTable.GetResourceString(107726)
                                    });

                                    action.nvc = nvc;
                                    results.Add(action);
                                }
                            }
                            else
                            {
                                // Any other pair of the property is logged and copied into nvc
                                // under its own key. The value's ToString is used, so a null value
                                // throws and ends the whole webhook run.
                                sbLog.AppendFormat(StringTable.GetResourceString(107667), pair.Key,
                                    pair.Value.ToString());
                                sbLog.AppendLine();

                                nvc.Add(pair.Key, pair.Value.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops all further processing, but the actions collected before it
                // are still returned along with the error text.
                sbError.AppendFormat(StringTable.GetResourceString(109488), ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                logMessage = sbLog.ToString();
                // The error text is appended to the existing message, and runs in finally so both
                // messages are filled even when parsing fails.
                errorMessage = errorMessage + sbError.ToString();
            }

            return results;
        }

        /// <summary>
        /// The first non-blank value found is cached in orderID, so later reads skip the request.
        /// The query keys are tried in order: "order_reference", then "order_id", then "id".
        /// </summary>
        public override string OrderID
        {
            get
            {
                // The blank test uses IsNullOrWhiteSpace, so a whitespace-only value set earlier
                // is replaced from the request.
                if (!String.IsNullOrWhiteSpace(orderID))
                {
                    return orderID;
                }

                if (m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, "order_reference");
                    if (String.IsNullOrEmpty(orderID))
                    {
                        orderID = RequestQueryString(m_context.Request, "order_id");
                    }

                    if (String.IsNullOrEmpty(orderID))
                    {
                        orderID = RequestQueryString(m_context.Request, "id");
                    }
                }

                return orderID;
            }
        }

        /// <summary>
        /// Like OrderID, this caches the first request value found, preferring "receipt_reference"
        /// over "receipt_id".
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(receiptID))
                {
                    return receiptID;
                }

                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "receipt_reference");
                    if (String.IsNullOrEmpty(receiptID))
                    {
                        receiptID = RequestQueryString(m_context.Request, "receipt_id");
                    }
                }

                return receiptID;
            }
        }

        /// <summary>
        /// This getter checks IsNullOrEmpty, so a whitespace-only email that was already stored is
        /// returned as is. The bracketed "customer[email]" form is tried only when "customer_email"
        /// is empty.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }

                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "customer_email");
                    if (String.IsNullOrEmpty(customerEmail))
                    {
                        customerEmail = RequestQueryString(m_context.Request, "customer[email]");
                    }
                }

                return customerEmail;
            }
        }

        /// <summary>
        /// The request value is returned without being cached, so each read with a live context
        /// queries the request again.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }

                if (m_context != null)
                {
                    var strCustomerName = RequestQueryString(m_context.Request, "customer_name");
                    if (String.IsNullOrEmpty(strCustomerName))
                    {
                        var strCustomerFirstName = RequestQueryString(m_context.Request, "customer_first_name");
                        var strCustomerLastName = RequestQueryString(m_context.Request, "customer_last_name");
                        // When "customer_name" is absent, first and last name are joined with a
                        // string-table separator. If both are also absent the result is the
                        // separator alone rather than an empty string.
                        strCustomerName = strCustomerFirstName + StringTable.GetResourceString(128184) +
                                          strCustomerLastName;
                    }

                    return strCustomerName;
                }

                return customerName;
            }
        }

        /// <summary>
        /// This and the following customer getters share one pattern: a stored non-blank field
        /// wins, otherwise the single matching query-string key is returned uncached. With no
        /// context the stored field is returned even when blank.
        /// </summary>
        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_company");
                }

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_address");
                }

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_address2");
                }

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_city");
                }

                return customerCity;
            }
        }

        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_state");
                }

                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_zip");
                }

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_country");
                }

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_phone");
                }

                return customerPhone;
            }
        }

        /// <summary>
        /// The client IP is never taken from the request; this getter always reports an empty
        /// string.
        /// </summary>
        public override string CustomerIP
        {
            get { return string.Empty; }
        }

        public override string CustomerNotes
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerNotes))
                {
                    return customerNotes;
                }

                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "customer_notes");
                }

                return customerNotes;
            }
        }

        /// <summary>
        /// Maps the -1 "not found" result of RawQuantity to 1, so callers always get a usable
        /// count. An explicit 0 from the request passes through unchanged.
        /// </summary>
        public override int Quantity
        {
            get
            {
                var result = RawQuantity;

                if (result == -1)
                {
                    result = 1;
                }

                return result;
            }
        }

        /// <summary>
        /// Any value other than -1 in the quantity field counts as already known and is returned
        /// without touching the request.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }

                if (m_context != null)
                {
                    var strRawQuantity = String.Empty;

                    try
                    {
                        // The form is read first. Reading a form can throw for requests without a
                        // form body, and that exception is swallowed so the query string is still
                        // tried.
                        strRawQuantity = RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (String.IsNullOrEmpty(strRawQuantity))
                            strRawQuantity = RequestQueryString(m_context.Request, "quantity");
                        if (!String.IsNullOrEmpty(strRawQuantity))
                            quantity = int.Parse(strRawQuantity);
                    }
                    catch
                    {
                    }
                }

                return quantity;
            }
        }

        /// <summary>
        /// When ExtraParameters is present, it alone is searched and a missing property gives an
        /// empty string. The plain query string is consulted only when ExtraParameters is absent.
        /// </summary>
        private string GetParameter(string property)
        {
            if (m_context != null)
            {
                var strExtraParameters = RequestForm(m_context.Request, "ExtraParameters");

                if (String.IsNullOrEmpty(strExtraParameters))
                {
                    strExtraParameters = RequestQueryString(m_context.Request, "ExtraParameters");
                }

                if (!String.IsNullOrEmpty(strExtraParameters))
                {
                    const char DELIMITER_1 = '=';

                    // The text is split on '=' only, with empty pieces dropped, and read as
                    // alternating name/value entries. For example, "MaintenancePlan=12" becomes
                    // ["MaintenancePlan","12"], so a lookup of "maintenanceplan" (the name match
                    // ignores case) returns "12".
                    var extraParameters = strExtraParameters.Split(new char[] { DELIMITER_1 },
                        StringSplitOptions.RemoveEmptyEntries);

                    // The i + 1 bound stops a trailing name that has no value from being read past
                    // the end of the array.
                    for (var i = 0; i + 1 < extraParameters.Length; i += 2)
                    {
                        if (string.Compare(extraParameters[i], property, true) == 0)
                        {
                            return extraParameters[i + 1];
                        }
                    }
                }
                else
                {
                    return RequestQueryString(m_context.Request, property);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The value is re-read and re-parsed on every access while a context exists, overwriting
        /// the field. An empty or non-numeric parameter becomes 0. Without a context the stored
        /// field is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    var maintenancePlan = GetParameter("MaintenancePlan");

                    try
                    {
                        if (String.IsNullOrEmpty(maintenancePlan))
                        {
                            this.maintenancePlan = 0;
                        }
                        else
                        {
                            this.maintenancePlan = int.Parse(maintenancePlan);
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
    }
}
