/*
 * Holds one provider's connection settings and turns incoming HTTP requests into a Hashtable of
 * typed license arguments. An instance is built with trimmed strings, compared value by value in
 * Equals, and hands its class, DLL, keys and URL to a Brilanor.ECommerceProvider through
 * InitSettings. The static path starts at ParseUrl: ParseQueryString unpacks one packed
 * query-string field, then ParseHttpQuery looks up each known field through RequestGetFieldValue
 * and RequestQueryStringEx and adds converted values to the same table. ExtractArguments and
 * ExtractArgument later read that table back into typed values with defaults.
 * ParseProductProperties and ParseItem turn a property string into serialized product properties.
 */
using System;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.Text;
using Brilanor;
using QlmCrypto;
using QlmServerHelper;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Instance members describe a single provider. The static members do not touch instance state,
    /// so request parsing can run without creating a provider.
    /// </summary>
    public class QlmProvider
    {
        private const string Tag = "QlmProvider";

        private string _providerName = String.Empty;
        private string _providerClass;
        private string _providerDll;
        private string _user;
        private string _password;
        private bool _pwdEncrypted;
        private bool _enabled;
        private string _url;
        private string _apiKey;
        private string _sharedKey;

        #region public functions

        /// <summary>
        /// The constructor does not set this public field, and Equals ignores it. Two providers
        /// with different managers can still compare equal.
        /// </summary>
        public QlmProvidersMgr providersMgr;

        /// <summary>
        /// Each string argument is trimmed only when LibUtils.QlmStringIsNullOrEmpty returns false;
        /// otherwise it is stored exactly as passed. The two booleans are copied unchanged. Only
        /// this constructor trims: the property setters further down store values as given, so text
        /// assigned later can keep surrounding spaces that Equals will then see.
        /// </summary>
        public QlmProvider(string providerName, string providerClass, 
            string providerDll, string user, string pwd, 
            bool pwdEncrypted, bool enabled,
            string url, string apiKey, string sharedKey, string qlmActivationKey, string qlmComputerKey)
        {
            _providerClass = providerClass;
            if (!LibUtils.QlmStringIsNullOrEmpty(_providerClass))
                _providerClass = _providerClass.Trim();

            _providerDll = providerDll;
            if (!LibUtils.QlmStringIsNullOrEmpty(_providerDll))
                _providerDll = _providerDll.Trim();

            _providerName = providerName;
            if (!LibUtils.QlmStringIsNullOrEmpty(_providerName))
                _providerName = _providerName.Trim();

            _user = user;
            if (!LibUtils.QlmStringIsNullOrEmpty(_user))
                _user = _user.Trim();

            _password = pwd;
            if (!LibUtils.QlmStringIsNullOrEmpty(_password))
                _password = _password.Trim();

            _pwdEncrypted = pwdEncrypted;
            _enabled = enabled;
            // The URL is assigned first and trimmed in a separate step, which gives the same
            // result as the other fields: trimmed when non-empty, stored as given otherwise.
            _url = url;

            if (!LibUtils.QlmStringIsNullOrEmpty(_url))
                _url = _url.Trim();

            _apiKey = apiKey;
            if (!LibUtils.QlmStringIsNullOrEmpty(_apiKey))
                _apiKey = _apiKey.Trim();

            _sharedKey = sharedKey;
            if (!LibUtils.QlmStringIsNullOrEmpty(_sharedKey))
                _sharedKey = _sharedKey.Trim();

            // Field initializers run before the constructor body, so the String.Empty defaults of
            // _qlmActivationKey and _qlmComputerKey are always replaced here by the argument, even
            // when that argument is null.
            _qlmActivationKey = qlmActivationKey;
            if (!LibUtils.QlmStringIsNullOrEmpty(_qlmActivationKey))
                _qlmActivationKey = _qlmActivationKey.Trim();

            _qlmComputerKey = qlmComputerKey;
            if (!LibUtils.QlmStringIsNullOrEmpty(_qlmComputerKey))
                _qlmComputerKey = _qlmComputerKey.Trim();
        }

        /// <summary>
        /// Returns the provider name, so a list or log that shows the object prints only its name.
        /// </summary>
        public override string ToString()
        {
            return ProviderName;
        }

        /**
        *   Init provider settings
        */
        public void InitSettings(Brilanor.ECommerceProvider ep)
        {
            // Copies seven values into the supplied provider object: class, DLL, shared key, both
            // Qlm keys, API key and URL. ProviderName, User, Password, PwdEncrypted and Enabled
            // are not passed on. A null ep throws at the first assignment.
            ep.ProviderClass = ProviderClass;
            ep.ProviderDll = ProviderDll;
            ep.SharedKey = SharedKey;
            ep.QlmActivationKey = QlmActivationKey;
            ep.QlmComputerKey = QlmComputerKey;
            ep.ApiKey = ApiKey;
            ep.Url = Url;
        }

        /**
         * Compare two providers field by field
         */
        public override bool Equals(object obj)
        {
            // A non-QlmProvider or null argument fails the "as" cast and falls through to false.
            // Otherwise every one of the twelve settings must match, in the order written: the ten
            // strings are checked by ordinal-free String.Compare and the two booleans with ==.
            // Diff and providersMgr take no part in the comparison.
            QlmProvider other = obj as QlmProvider;
            if (other != null)
            {
                // String.Compare treats two nulls as equal and null as less than any string,
                // including the empty one. A provider whose URL is null therefore does not equal
                // one whose URL is "". The comparison is case-sensitive and culture-aware, so
                // "Shop" and "shop" differ.
                if (String.Compare(ProviderName, other.ProviderName) == 0)
                {
                    if (String.Compare(QlmActivationKey, other.QlmActivationKey) == 0)
                    {
                        if (String.Compare(QlmComputerKey, other.QlmComputerKey) == 0)
                        {
                            if (String.Compare(SharedKey, other.SharedKey) == 0)
                            {
                                if (String.Compare(Url, other.Url) == 0)
                                {
                                    if (String.Compare(ApiKey, other.ApiKey) == 0)
                                    {
                                        if (String.Compare(ProviderClass, other.ProviderClass) == 0)
                                        {
                                            if (String.Compare(ProviderDll, other.ProviderDll) == 0)
                                            {
                                                if (String.Compare(User, other.User) == 0)
                                                {
                                                    if (String.Compare(Password, other.Password) == 0)
                                                    {
                                                        // The two flags are compared last. Two providers
                                                        // that differ only in Enabled still reach this point
                                                        // before returning false.
                                                        if (PwdEncrypted == other.PwdEncrypted)
                                                        {
                                                            if (Enabled == other.Enabled)
                                                            {
                                                                return true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached whenever any nested comparison fails or obj is not a QlmProvider.
            return false;
        }

        /**
         * Return provider name.
         */
        public string ProviderName
        {
            get
            {
                return _providerName;
            }
            set
            {
                // Setters store the value untrimmed and unchecked. Only the constructor normalizes
                // whitespace.
                _providerName = value;
            }
        }

        /**
         * Return provider class.
         */
        public string ProviderClass
        {
            get
            {
                return _providerClass;
            }
            set
            {
                _providerClass = value;
            }
        }

        /**
         * Return provider dll.
         */
        public string ProviderDll
        {
            get
            {
                return _providerDll;
            }
            set
            {
                _providerDll = value;
            }
        }

        /**
         * Return user.
         */
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        /**
         * Return password.
         */
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /**
         * Return password encrypted.
         */
        public bool PwdEncrypted
        {
            get
            {
                return _pwdEncrypted;
            }
            set
            {
                _pwdEncrypted = value;
            }
        }

        /**
         * Return 'true' if provider is enabled.
         */
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /**
         * Return Url.
         */
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /**
         * Return ApiKey.
         */
        public string ApiKey
        {
            get
            {
                return _apiKey;
            }
            set
            {
                _apiKey = value;
            }
        }

        /**
         * Return SharedKey.
         */
        public string SharedKey
        {
            get
            {
                return _sharedKey;
            }
            set
            {
                _sharedKey = value;
            }
        }

        /// <summary>
        /// Declared next to its property rather than with the other fields. The constructor
        /// overwrites this default in every case.
        /// </summary>
        private string _qlmActivationKey = String.Empty;

        /**
         * Return QlmActivationKey.
         */
        public string QlmActivationKey
        {
            get
            {
                return _qlmActivationKey;
            }
            set
            {
                _qlmActivationKey = value;
            }
        }

        private string _qlmComputerKey = String.Empty;

        /**
         * Return QlmComputerKey.
         */
        public string QlmComputerKey
        {
            get
            {
                return _qlmComputerKey;
            }
            set
            {
                _qlmComputerKey = value;
            }
        }

        /// <summary>
        /// Free-form storage exposed through Diff. Nothing in this class reads or sets it apart
        /// from the property itself, and Equals skips it.
        /// </summary>
        private string _diff;

        public string Diff
        {
            get
            {
                return _diff;
            }
            set
            {
                _diff = value;
            }
        }

        #endregion

        #region parse request
        /// <summary>
        /// Parse the Url of a request
        /// </summary>
        /// <param name="context">The HTTP Context</param>
        /// <param name="dateTimeFormat">Date time format</param>
        /// <param name="errorMessage">OUT: The error message</param>
        /// <returns>A hashtable with all the parameters</returns>
        public static Hashtable ParseUrl(HttpContext context, string dateTimeFormat, ref string errorMessage)
        {
            // The table starts empty and is filled by both parsing stages. Entries from the packed
            // query string are added first, so ParseHttpQuery's ContainsKey checks can skip fields
            // the packed string already supplied, where both stages use the same key.
            Hashtable hashArguments = new Hashtable();

            if (context != null)
            {
                if (context.Request != null)
                {
                    // The packed query string is a single request field that itself holds several
                    // name/value pairs. It is looked up directly first, and RequestQueryStringEx
                    // is the fallback when that lookup gives nothing.
                    string strField = QlmRequestField.QUERY_STRING;
                    string strQueryString = ServerTools.GetNameValueField(context.Request, strField);
                    if (LibUtils.QlmStringIsNullOrEmpty(strQueryString))
                    {
                        strQueryString = RequestQueryStringEx(context.Request, strField);
                    }

                    // Only a non-empty packed string is split. An absent field leaves the table
                    // empty for ParseHttpQuery to fill.
                    if (strQueryString.Length > 0)
                    {
                        ParseQueryString(hashArguments, strQueryString, dateTimeFormat);
                    }
                }
            }
            // Runs even when context or its Request is null. In that case ParseHttpQuery only sets
            // errorMessage and returns, and the caller receives an empty table. Exceptions thrown
            // by ParseHttpQuery are not caught here, so they reach the caller of ParseUrl.
            ParseHttpQuery(context, hashArguments, dateTimeFormat, ref errorMessage);

            return hashArguments;
        }

        /// <summary>
        /// Parse a Query string
        /// </summary>
        /// <param name="hashArguments">Output hashtable</param>
        /// <param name="queryString">The query string to parse</param>
        /// <param name="dateTimeFormat">Date time format</param>
        protected static void ParseQueryString(Hashtable hashArguments, string queryString, string dateTimeFormat)
        {
            // Splits the string on QUERY_STRING_SEP, then splits each piece on
            // QUERY_STRING_SEP_NAMEVALUE and maps recognized names to QlmLicense keys with typed
            // values. Unrecognized names are ignored. The single try around the whole loop means
            // the first failure stops parsing: for pairs P1, P2, P3 where P2 has no value, P1 is
            // added, P2 throws IndexOutOfRangeException, and P3 is never read. Entries added
            // before the failure stay in the table.
            try
            {
                string[] separatorArg = { QlmRequestField.QUERY_STRING_SEP };
                // RemoveEmptyEntries drops empty pieces, so doubled separators do not yield blank
                // pairs.
                string[] splitArguments = queryString.Split(separatorArg, StringSplitOptions.RemoveEmptyEntries);

                string[] separatorNameValue = { QlmRequestField.QUERY_STRING_SEP_NAMEVALUE };
                foreach (string keyValue in splitArguments)
                {
                    // Empty parts are removed here too. A piece like "name" followed by the
                    // separator and nothing else gives a one-element array, and the [1] access
                    // below throws, which ends the loop.
                    string[] splitKeyValue = keyValue.Split(separatorNameValue, StringSplitOptions.RemoveEmptyEntries);
                    // Names are matched exactly and case-sensitively, in the order of this chain.
                    // A name that appears twice makes the second Hashtable.Add throw
                    // ArgumentException, which also stops the loop.
                    if (String.Compare(splitKeyValue[0], QlmRequestField.PRODUCT_ID) == 0)
                    {
                        // Convert.ToInt32 throws FormatException on non-numeric text such as "abc"
                        // and OverflowException above int.MaxValue, for example "3000000000".
                        // Either one stops the parsing of any remaining pairs.
                        int productID = Convert.ToInt32(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_PRODUCT_ID, productID);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.MAJOR_VERSION) == 0)
                    {
                        int majorVersion = Convert.ToInt32(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_MAJOR_VERSION, majorVersion);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.MINOR_VERSION) == 0)
                    {
                        int minorVersion = Convert.ToInt32(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_MINOR_VERSION, minorVersion);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.USER_DATA1) == 0)
                    {
                        // User data, affiliate id, vendor and activation key are stored as the raw
                        // text after the separator, with no decoding or filtering at this stage.
                        string value = splitKeyValue[1];
                        hashArguments.Add(QlmLicense.KEY_USER_DATA1, value);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.AFFILIATE_ID) == 0)
                    {
                        string value = splitKeyValue[1];
                        hashArguments.Add(QlmLicense.KEY_AFFILIATE_ID, value);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.FEATURES) == 0)
                    {
                        // Features are stored as an int[] produced by QlmConvert.SplitFeatures.
                        // ExtractArguments first tries to read this key back as exactly that type.
                        int[] features = QlmConvert.SplitFeatures(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_FEATURES, features);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.VENDOR) == 0)
                    {
                        string value = splitKeyValue[1];
                        hashArguments.Add(QlmLicense.KEY_VENDOR, value);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.ACTIVATION_KEY) == 0)
                    {
                        string value = splitKeyValue[1];
                        hashArguments.Add(QlmLicense.KEY_ACTIVATION_KEY, value);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.REVOKE) == 0)
                    {
                        // Stored as an IsUtils.IsBool rather than a bool, so a caller can tell an
                        // explicit value apart from IsNotSet.
                        IsUtils.IsBool revoke = IsUtils.FromString(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_REVOKE, revoke);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.EXPIRY_DURATION) == 0)
                    {
                        int expiryDuration = Convert.ToInt32(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_EXPIRY_DURATION, expiryDuration);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.EXPIRY_DATE) == 0)
                    {
                        DateTime expiryDate = DateTime.MinValue;

                        // The date is parsed with the caller's dateTimeFormat. The MinValue
                        // initializer is always overwritten, and a parse failure throws into the
                        // outer catch like any other bad pair.
                        expiryDate = QlmDateTime.FromFormattedDateString(splitKeyValue[1], dateTimeFormat);
                        hashArguments.Add(QlmLicense.KEY_EXPIRY_DATE, expiryDate);
                    }
                    else if (String.Compare(splitKeyValue[0], QlmRequestField.USE_MULTIPLE_ACTIVATION) == 0
                        || String.Compare(splitKeyValue[0], QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY) == 0)
                    {
                        // Both spellings of the multiple-activation field map to the same table
                        // key. If a request carries both spellings, the second Add throws and ends
                        // the loop.
                        IsUtils.IsBool value = IsUtils.FromString(splitKeyValue[1]);
                        hashArguments.Add(QlmLicense.KEY_USE_MULTIPLE_ACTIVATIONS_KEY, value);
                    }
                }
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Parse the http query
        /// </summary>
        /// <param name="context">HTTP Context</param>
        /// <param name="hashArguments">Output hashtable</param>
        /// <param name="dateTimeFormat">Date time format</param>
        /// <param name="errorMessage"></param>
        protected static void ParseHttpQuery(HttpContext context, Hashtable hashArguments, string dateTimeFormat, ref string errorMessage)
        {
            // Null checks set errorMessage and return without throwing. This is the only way a
            // null context reaches the caller, because ParseUrl calls this method unconditionally.
            if (context == null)
            {
                errorMessage = "context is null";
                return;
            }

            if (context.Request == null)
            {
                errorMessage = "context.Request is null";
                return;
            }

            // Collects the messages from the lenient blocks that follow. Only the order-id block
            // writes the collected text to QlmLog.
            StringBuilder sbDbgInfo = new StringBuilder();

            try
            {
                // The first seven fields, order id through product affiliate id, are lenient: a
                // failure is swallowed and the field is simply left out of the table. They are
                // also skipped entirely when the table already holds their key.
                if (!hashArguments.ContainsKey(QlmRequestField.ORDER_ID))
                {
                    // Each field is looked up twice: through RequestGetFieldValue, then through
                    // RequestQueryStringEx when that gives null or empty.
                    string strOrderId = RequestGetFieldValue(context.Request, QlmRequestField.ORDER_ID);
                    if (LibUtils.QlmStringIsNullOrEmpty(strOrderId))
                        strOrderId = RequestQueryStringEx(context.Request, QlmRequestField.ORDER_ID);

                    if (strOrderId.Length > 0)
                    {
                        // The filter receives the table and the value by reference, so it can
                        // rewrite the value before it is stored. Because it runs before Add, the
                        // table holds the filtered value, not the raw request text.
                        QlmUtils.FilterOrderId(hashArguments, ref strOrderId);
                        hashArguments.Add(QlmRequestField.ORDER_ID, strOrderId);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("orderId => '{0}'\r\n", e.Message));
                // Logged at Debug level under the affiliate log level, using the builder, which at
                // this point holds only the order-id message.
                QlmLog.WriteLogLine(Brilanor.ELogMsgType.Debug, QlmLog.QLM_LOG_LEVEL_AFFILIATE, sbDbgInfo.ToString());
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_ID))
                {
                    string strProductId = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_ID);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductId))
                        strProductId = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_ID);

                    if (strProductId.Length > 0)
                    {
                        // A non-numeric or out-of-range product id throws, is caught below, and
                        // the id is omitted. In that case later code sees no product id rather
                        // than an error.
                        int iProductId = Convert.ToInt32(strProductId);
                        hashArguments.Add(QlmRequestField.PRODUCT_ID, iProductId);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("ProductID => '{0}'\r\n", e.Message));
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_NAME))
                {
                    string strProductName = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_NAME);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductName))
                        strProductName = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_NAME);

                    if (strProductName.Length > 0)
                    {
                        // Name and edition pass through QlmUtils filters that may rewrite them by
                        // reference before they are stored.
                        QlmUtils.FilterProductName(hashArguments, ref strProductName);
                        hashArguments.Add(QlmRequestField.PRODUCT_NAME, strProductName);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("ProductName => '{0}'\r\n", e.Message));
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_EDITION))
                {
                    string strProductEdition = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_EDITION);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductEdition))
                        strProductEdition = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_EDITION);

                    if (strProductEdition.Length > 0)
                    {
                        QlmUtils.FilterProductEdition(hashArguments, ref strProductEdition);
                        hashArguments.Add(QlmRequestField.PRODUCT_EDITION, strProductEdition);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("ProductName => '{0}'\r\n", e.Message));
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_MAJOR_VERSION))
                {
                    string strProductNameExt = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_MAJOR_VERSION);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductNameExt))
                        strProductNameExt = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_MAJOR_VERSION);

                    if (strProductNameExt.Length > 0)
                    {
                        // Major and minor versions are stored as ints. Text like "2.1" fails
                        // Convert.ToInt32 and is silently left out.
                        int iProductNameExt = Convert.ToInt32(strProductNameExt);
                        hashArguments.Add(QlmRequestField.PRODUCT_MAJOR_VERSION, iProductNameExt);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("MajorVersion => '{0}'\r\n", e.Message));
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_MINOR_VERSION))
                {
                    string mives = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_MINOR_VERSION);
                    if (LibUtils.QlmStringIsNullOrEmpty(mives))
                        mives = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_MINOR_VERSION);

                    if (mives.Length > 0)
                    {
                        int iProductNameMinorvers = Convert.ToInt32(mives);
                        hashArguments.Add(QlmRequestField.PRODUCT_MINOR_VERSION, iProductNameMinorvers);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("MinorVersion => '{0}'\r\n", e.Message));
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PRODUCT_AFFILIATE_ID))
                {
                    string strProductAffiliateId = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_AFFILIATE_ID);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductAffiliateId))
                        strProductAffiliateId = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_AFFILIATE_ID);

                    if (strProductAffiliateId.Length > 0)
                    {
                        // This is the product-level affiliate field, filtered by
                        // QlmUtils.FilterAffiliateId. The separate AFFILIATE_ID field further down
                        // is stored without any filter.
                        QlmUtils.FilterAffiliateId(hashArguments, ref strProductAffiliateId);
                        hashArguments.Add(QlmRequestField.PRODUCT_AFFILIATE_ID, strProductAffiliateId);
                    }
                }
            }
            catch (Exception e)
            {
                sbDbgInfo.Append(String.Format("affiliateId => '{0}'\r\n", e.Message));
            }

            try
            {
                // From here on every field is strict: a failure sets errorMessage, records it
                // through QlmLicenseUtils.SetDebugMessage and throws, so every later field is
                // never read. The vendor block also has no ContainsKey guard, so if the key is
                // already in the table, Hashtable.Add throws ArgumentException and the request
                // fails here.
                string strVendor = RequestGetFieldValue(context.Request, QlmRequestField.VENDOR);
                if (LibUtils.QlmStringIsNullOrEmpty(strVendor))
                    strVendor = RequestQueryStringEx(context.Request, QlmRequestField.VENDOR);

                // The vendor is added even when it is empty, unless the filter throws. The key is
                // therefore always present after a successful parse.
                QlmRequestField.FilterVendor(hashArguments, ref strVendor);
                hashArguments.Add(QlmRequestField.VENDOR, strVendor);
            }
            catch (Exception e)
            {
                // The new exception carries only the formatted text from
                // ExceptionUtils.QlmExceptionDetail. The original exception is not attached as an
                // inner exception, so callers see the message alone.
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Vendor':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                // The packed query string is stored as well, after whitespace cleanup, even when
                // it is empty. A later RequestQueryStringEx lookup of this key through
                // HttpContext.Items is a separate path and does not read this entry.
                if (!hashArguments.ContainsKey(QlmRequestField.QUERY_STRING))
                {
                    string strQuery = RequestGetFieldValue(context.Request, QlmRequestField.QUERY_STRING);
                    if (LibUtils.QlmStringIsNullOrEmpty(strQuery))
                        strQuery = RequestQueryStringEx(context.Request, QlmRequestField.QUERY_STRING);

                    //     remove multiple white spaces
                    strQuery = QlmRegex.RegExReplace(strQuery, QlmString.MultipleWhiteSpace, " ");

                    //     trim all white spaces
                    strQuery = strQuery.Trim();

                    hashArguments.Add(QlmRequestField.QUERY_STRING, strQuery);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_QueryString':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.USER_DATA1))
                {
                    string strUserData1 = RequestGetFieldValue(context.Request, QlmRequestField.USER_DATA1);
                    if (LibUtils.QlmStringIsNullOrEmpty(strUserData1))
                        strUserData1 = RequestQueryStringEx(context.Request, QlmRequestField.USER_DATA1);

                    // User data, property and features are added whenever their key is absent,
                    // including as empty strings, after their QlmUtils filter has had a chance to
                    // rewrite them.
                    QlmUtils.FilterUserData1(hashArguments, ref strUserData1);
                    hashArguments.Add(QlmRequestField.USER_DATA1, strUserData1);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_UserData1':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.PROPERTY))
                {
                    string strStructProperty = RequestGetFieldValue(context.Request, QlmRequestField.PROPERTY);
                    if (LibUtils.QlmStringIsNullOrEmpty(strStructProperty))
                        strStructProperty = RequestQueryStringEx(context.Request, QlmRequestField.PROPERTY);

                    QlmUtils.FilterStructProperty(hashArguments, ref strStructProperty);
                    hashArguments.Add(QlmRequestField.PROPERTY, strStructProperty);
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_StructProperty':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                if (!hashArguments.ContainsKey(QlmRequestField.FEATURES))
                {
                    string strProductFeatures = RequestGetFieldValue(context.Request, QlmRequestField.FEATURES);
                    if (LibUtils.QlmStringIsNullOrEmpty(strProductFeatures))
                        strProductFeatures = RequestQueryStringEx(context.Request, QlmRequestField.FEATURES);

                    // Features are kept here as filtered text, not as int[]. ExtractArguments
                    // handles both forms.
                    QlmUtils.FilterProductFeatures(hashArguments, ref strProductFeatures);
                    hashArguments.Add(QlmRequestField.FEATURES, strProductFeatures);
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Features':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strExpiryDate = RequestGetFieldValue(context.Request, QlmRequestField.EXPIRY_DATE);
                if (LibUtils.QlmStringIsNullOrEmpty(strExpiryDate))
                    strExpiryDate = RequestQueryStringEx(context.Request, QlmRequestField.EXPIRY_DATE);

                // Only a non-empty expiry date is URL-decoded and then parsed with dateTimeFormat.
                // An unparsable date makes the whole request fail, unlike ParseQueryString, which
                // only stops its own loop.
                if (strExpiryDate.Length > 0)
                {
                    strExpiryDate = QlmConvert.QlmUrlDecode(strExpiryDate);
                    DateTime expiryDate = QlmDateTime.FromFormattedDateString(strExpiryDate, dateTimeFormat);
                    hashArguments.Add(QlmRequestField.EXPIRY_DATE, expiryDate);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_ExpiryDate':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strExpiryDuration = RequestGetFieldValue(context.Request, QlmRequestField.EXPIRY_DURATION);
                if (LibUtils.QlmStringIsNullOrEmpty(strExpiryDuration))
                    strExpiryDuration = RequestQueryStringEx(context.Request, QlmRequestField.EXPIRY_DURATION);

                if (strExpiryDuration.Length > 0)
                {
                    int iExpiryDuration = Convert.ToInt32(strExpiryDuration);
                    hashArguments.Add(QlmRequestField.EXPIRY_DURATION, iExpiryDuration);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_ExpiryDuration':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                // Starts as IsNotSet so that a present but unreadable value is still recorded
                // rather than dropped.
                IsUtils.IsBool useMultipleActivationsKey = IsUtils.IsBool.IsNotSet;
                
                string strMultipleActivation = RequestGetFieldValue(context.Request, QlmRequestField.USE_MULTIPLE_ACTIVATION);
                if (LibUtils.QlmStringIsNullOrEmpty(strMultipleActivation))
                    strMultipleActivation = RequestQueryStringEx(context.Request, QlmRequestField.USE_MULTIPLE_ACTIVATION);

                // The alternate field name is tried, with the same two lookups, only when the
                // first spelling yields nothing. The first spelling therefore wins when both are
                // sent.
                if (LibUtils.QlmStringIsNullOrEmpty(strMultipleActivation))
                {
                    strMultipleActivation = RequestGetFieldValue(context.Request, QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY);
                    if (LibUtils.QlmStringIsNullOrEmpty(strMultipleActivation))
                        strMultipleActivation = RequestQueryStringEx(context.Request, QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY);
                }

                if (strMultipleActivation.Length > 0)
                {
                    try
                    {
                        // The inner catch turns a parse failure into IsNotSet instead of failing
                        // the request. The table then holds IsNotSet under
                        // USE_MULTIPLE_ACTIVATIONS_KEY, which ExtractArguments cannot convert to a
                        // bool and so leaves its ref unchanged.
                        useMultipleActivationsKey = IsUtils.FromString(strMultipleActivation);
                    }
                    catch (Exception)
                    {
                        useMultipleActivationsKey = IsUtils.IsBool.IsNotSet;
                    }

                    hashArguments.Add(QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY, useMultipleActivationsKey);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_UseMultipleActivationsKey':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strActivationKeys = RequestGetFieldValue(context.Request, QlmRequestField.ACTIVATION_KEY);
                if (LibUtils.QlmStringIsNullOrEmpty(strActivationKeys))
                    strActivationKeys = RequestQueryStringEx(context.Request, QlmRequestField.ACTIVATION_KEY);

                // The activation key is URL-decoded and added even when empty, with no length
                // check and no ContainsKey guard.
                strActivationKeys = QlmConvert.QlmUrlDecode(strActivationKeys);
                hashArguments.Add(QlmRequestField.ACTIVATION_KEY, strActivationKeys);
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_ActivationKeys':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strKey = RequestGetFieldValue(context.Request, QlmRequestField.KEY);
                if (LibUtils.QlmStringIsNullOrEmpty(strKey))
                    strKey = RequestQueryStringEx(context.Request, QlmRequestField.KEY);

                strKey = QlmConvert.QlmUrlDecode(strKey);
                // KEY is handled the same way: decoded and always added.
                hashArguments.Add(QlmRequestField.KEY, strKey);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Key':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            
            try
            {
                string strQuantity = RequestGetFieldValue(context.Request, QlmRequestField.QUANTITY);
                if (LibUtils.QlmStringIsNullOrEmpty(strQuantity))
                    strQuantity = RequestQueryStringEx(context.Request, QlmRequestField.QUANTITY);

                if (strQuantity.Length > 0)
                {
                    // The quantity must be a whole number in int range: "10" is stored as 10,
                    // while "ten" or "3000000000" throws and fails the request.
                    int quantity = Convert.ToInt32(strQuantity);
                    hashArguments.Add(QlmRequestField.QUANTITY, quantity);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Quantity':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strFloating = RequestGetFieldValue(context.Request, QlmRequestField.FLOATING);
                if (LibUtils.QlmStringIsNullOrEmpty(strFloating))
                    strFloating = RequestQueryStringEx(context.Request, QlmRequestField.FLOATING);

                if (strFloating.Length > 0)
                {
                    // When QlmConvert.ToInt32 yields anything other than -1, that int is stored.
                    // When it yields -1, the original text goes to Convert.ToBoolean, which
                    // accepts only "True" or "False" (case-insensitive, surrounding spaces
                    // allowed). So "false" is stored as bool false, while a literal "-1" takes the
                    // boolean path and throws FormatException, failing the request.
                    int strFloatingInt = QlmConvert.ToInt32(strFloating);
                    if (strFloatingInt == -1)
                    {
                        bool floating = Convert.ToBoolean(strFloating);
                        hashArguments.Add(QlmRequestField.FLOATING, floating);
                    }
                    else
                    {
                        // The table can therefore hold either an int or a bool under FLOATING.
                        // Readers must not assume one type.
                        hashArguments.Add(QlmRequestField.FLOATING, strFloatingInt);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Floating':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strLicenseModel = RequestGetFieldValue(context.Request, QlmRequestField.LIC_MODEL);
                if (LibUtils.QlmStringIsNullOrEmpty(strLicenseModel))
                    strLicenseModel = RequestQueryStringEx(context.Request, QlmRequestField.LIC_MODEL);

                if (strLicenseModel.Length > 0)
                {
                    // Cleaned by QlmRequestField.CleanLicenseModelName before Enum.Parse.
                    // Enum.Parse is case-sensitive in this overload, throws ArgumentException for
                    // an unknown name, and also accepts numeric text, including numbers that match
                    // no defined member.
                    strLicenseModel = QlmRequestField.CleanLicenseModelName(strLicenseModel);
                    ELicenseModel licenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), strLicenseModel);

                    hashArguments.Add(QlmRequestField.LIC_MODEL, licenseModel);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_LicenseModel':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strOrderStatus = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_ORDER_STATUS);
                if (LibUtils.QlmStringIsNullOrEmpty(strOrderStatus))
                    strOrderStatus = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_ORDER_STATUS);

                if (strOrderStatus.Length > 0)
                {
                    // The order status is parsed directly with the same Enum.Parse rules, without
                    // any cleaning step, and stored as an EOrderStatus.
                    EOrderStatus orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), strOrderStatus);
                    hashArguments.Add(QlmRequestField.PRODUCT_ORDER_STATUS, orderStatus);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_OrderStatus':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strLicenseMax = RequestGetFieldValue(context.Request, QlmRequestField.LICENSE_MAX);
                if (LibUtils.QlmStringIsNullOrEmpty(strLicenseMax))
                    strLicenseMax = RequestQueryStringEx(context.Request, QlmRequestField.LICENSE_MAX);

                // License max, min and num are stored as the raw request text. No numeric
                // conversion happens at this stage.
                if (strLicenseMax.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.LICENSE_MAX, strLicenseMax);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.licenseMax':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strLicenseMin = RequestGetFieldValue(context.Request, QlmRequestField.LICENSE_MIN);
                if (LibUtils.QlmStringIsNullOrEmpty(strLicenseMin))
                    strLicenseMin = RequestQueryStringEx(context.Request, QlmRequestField.LICENSE_MIN);

                if (strLicenseMin.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.LICENSE_MIN, strLicenseMin);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.licenseMin':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strLicenseNum = RequestGetFieldValue(context.Request, QlmRequestField.LICENSE_NUM);
                if (LibUtils.QlmStringIsNullOrEmpty(strLicenseNum))
                    strLicenseNum = RequestQueryStringEx(context.Request, QlmRequestField.LICENSE_NUM);

                if (strLicenseNum.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.LICENSE_NUM, strLicenseNum);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.licenseNum':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                IsUtils.IsBool revoke = IsUtils.IsBool.IsNotSet;

                string strRevoke = RequestGetFieldValue(context.Request, QlmRequestField.REVOKE);
                if (LibUtils.QlmStringIsNullOrEmpty(strRevoke))
                    strRevoke = RequestQueryStringEx(context.Request, QlmRequestField.REVOKE);

                if (strRevoke.Length > 0)
                {
                    try
                    {
                        // As with multiple activations, a parse failure records IsNotSet instead
                        // of failing the request.
                        revoke = IsUtils.FromString(strRevoke);
                    }
                    catch
                    {
                        revoke = IsUtils.IsBool.IsNotSet;
                    }
                    hashArguments.Add(QlmRequestField.REVOKE, revoke);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.Set_QlmLicense_Revoke':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                // The plain affiliate id is stored as the raw text, with no ContainsKey guard and
                // no filter.
                string strAffiliateId = RequestGetFieldValue(context.Request, QlmRequestField.AFFILIATE_ID);
                if (LibUtils.QlmStringIsNullOrEmpty(strAffiliateId))
                    strAffiliateId = RequestQueryStringEx(context.Request, QlmRequestField.AFFILIATE_ID);

                if (strAffiliateId.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.AFFILIATE_ID, strAffiliateId);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.affiliateId':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                // The Fenmetro key is stored as the raw text when present.
                string strFenmetroKey = RequestGetFieldValue(context.Request, QlmRequestField.FENMETRO_KEY);
                if (LibUtils.QlmStringIsNullOrEmpty(strFenmetroKey))
                    strFenmetroKey = RequestQueryStringEx(context.Request, QlmRequestField.FENMETRO_KEY);

                if (strFenmetroKey.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.FENMETRO_KEY, strFenmetroKey);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.FenmetroKey':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strCcCountry = RequestGetFieldValue(context.Request, QlmRequestField.CC_COUNTRY);
                if (LibUtils.QlmStringIsNullOrEmpty(strCcCountry))
                    strCcCountry = RequestQueryStringEx(context.Request, QlmRequestField.CC_COUNTRY);

                // The filter runs before the length check, so it decides the final text: a value
                // the filter empties is left out, and an empty value the filter fills is kept.
                QlmRequestField.FilterCcCountry(hashArguments, ref strCcCountry);
                if (strCcCountry.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.CC_COUNTRY, strCcCountry);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.QlmCcCountry':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strCcInfo = RequestGetFieldValue(context.Request, QlmRequestField.CC_INFO);
                if (LibUtils.QlmStringIsNullOrEmpty(strCcInfo))
                    strCcInfo = RequestQueryStringEx(context.Request, QlmRequestField.CC_INFO);

                // Card info and product language are stored as raw text when non-empty.
                if (strCcInfo.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.CC_INFO, strCcInfo);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.QlmCcInfo':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strProductLang = RequestGetFieldValue(context.Request, QlmRequestField.PRODUCT_LANG);
                if (LibUtils.QlmStringIsNullOrEmpty(strProductLang))
                    strProductLang = RequestQueryStringEx(context.Request, QlmRequestField.PRODUCT_LANG);

                if (strProductLang.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.PRODUCT_LANG, strProductLang);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.QlmProductLang':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }

            try
            {
                string strBackupDate = RequestGetFieldValue(context.Request, QlmRequestField.BACKUP_DATE);
                if (LibUtils.QlmStringIsNullOrEmpty(strBackupDate))
                    strBackupDate = RequestQueryStringEx(context.Request, QlmRequestField.BACKUP_DATE);

                if (strBackupDate.Length > 0)
                {
                    // Backup and card dates are parsed with dateTimeFormat directly. Unlike the
                    // expiry date, no URL-decoding is done first.
                    DateTime dateTime = QlmDateTime.FromFormattedDateString(strBackupDate, dateTimeFormat);
                    hashArguments.Add(QlmRequestField.BACKUP_DATE, dateTime);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.QlmBackupDate':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string strCcDate = RequestGetFieldValue(context.Request, QlmRequestField.CC_DATE);
                if (LibUtils.QlmStringIsNullOrEmpty(strCcDate))
                    strCcDate = RequestQueryStringEx(context.Request, QlmRequestField.CC_DATE);

                if (strCcDate.Length > 0)
                {
                    DateTime dateTime = QlmDateTime.FromFormattedDateString(strCcDate, dateTimeFormat);
                    hashArguments.Add(QlmRequestField.CC_DATE, dateTime);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.QlmProductName':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string strRetrieveCounter = RequestGetFieldValue(context.Request, QlmRequestField.RETRIEVE_COUNTER);
                if (LibUtils.QlmStringIsNullOrEmpty(strRetrieveCounter))
                    strRetrieveCounter = RequestQueryStringEx(context.Request, QlmRequestField.RETRIEVE_COUNTER);

                if (strRetrieveCounter.Length > 0)
                {
                    // myInt starts at -1 and the conversion's own exception is swallowed. Both "no
                    // number" and a literal -1 therefore take the boolean path through
                    // QlmConvert.ToBoolean, and any other int is stored as is.
                    bool retrieveCounter = false;
                    int myInt = -1;
                    try
                    {
                        myInt = QlmConvert.ToInt32(strRetrieveCounter);
                    }
                    catch
                    {
                    }
                    if (myInt == -1)
                    {
                        retrieveCounter = QlmConvert.ToBoolean(strRetrieveCounter);
                        hashArguments.Add(QlmRequestField.RETRIEVE_COUNTER, retrieveCounter);
                    }
                    else
                    {
                        hashArguments.Add(QlmRequestField.RETRIEVE_COUNTER, myInt);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.RetrieveCounter':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string strLicensesInProduction = RequestGetFieldValue(context.Request, QlmRequestField.LICENSES_IN_PRODUCTION);
                if (LibUtils.QlmStringIsNullOrEmpty(strLicensesInProduction))
                    strLicensesInProduction = RequestQueryStringEx(context.Request, QlmRequestField.LICENSES_IN_PRODUCTION);

                if (strLicensesInProduction.Length > 0)
                {
                    // The text is cleaned like a license model name, resolved with
                    // EnumUtils.FromString against ELicenseModel, and stored as that member's int
                    // value. ExtractArguments uses this entry as the quantity when no explicit
                    // quantity is present.
                    string lic = QlmRequestField.CleanLicenseModelName(strLicensesInProduction);
                    int licensesInProduction = (int)EnumUtils.FromString(typeof(QlmLicenseLib.ELicenseModel), lic);
                    hashArguments.Add(QlmRequestField.LICENSES_IN_PRODUCTION, licensesInProduction);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.licensesInProduction':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string strInfo = RequestGetFieldValue(context.Request, QlmRequestField.INFO);
                if (LibUtils.QlmStringIsNullOrEmpty(strInfo))
                    strInfo = RequestQueryStringEx(context.Request, QlmRequestField.INFO);

                if (strInfo.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.INFO, strInfo);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.info':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                // The debug and info fields are stored as raw text. Only non-empty values are
                // added.
                string strDebug = RequestGetFieldValue(context.Request, QlmRequestField.DEBUG);
                if (LibUtils.QlmStringIsNullOrEmpty(strDebug))
                    strDebug = RequestQueryStringEx(context.Request, QlmRequestField.DEBUG);

                if (strDebug.Length > 0)
                {
                    hashArguments.Add(QlmRequestField.DEBUG, strDebug);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.debug':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string strAssert = RequestGetFieldValue(context.Request, QlmRequestField.ASSERT);
                if (LibUtils.QlmStringIsNullOrEmpty(strAssert))
                    strAssert = RequestQueryStringEx(context.Request, QlmRequestField.ASSERT);

                if (strAssert.Length > 0)
                {
                    // Only the exact text "1" gives true. "true", "yes" or "01" all give false,
                    // but they are still stored.
                    bool assert = strAssert == "1" ? true : false;
                    hashArguments.Add(QlmRequestField.ASSERT, assert);
                }
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Exception in sub 'ParseQlmHttpQuery.debug':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
            try
            {
                string clearCache = RequestGetFieldValue(context.Request, QlmRequestField.CLEAR_CACHE);
                if (LibUtils.QlmStringIsNullOrEmpty(clearCache))
                    clearCache = RequestQueryStringEx(context.Request, QlmRequestField.CLEAR_CACHE);

                if (clearCache.Length > 0)
                {
                    // Conversion is delegated to QlmCryptoTools.StringToBoolean. Any exception it
                    // raises fails the request, like every other strict field.
                    bool vacio = QlmCryptoTools.StringToBoolean(clearCache);
                    hashArguments.Add(QlmRequestField.CLEAR_CACHE, vacio);
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception in sub 'ParseQlmHttpQuery.ClearCache':\r\n{0}", ExceptionUtils.QlmExceptionDetail(e));
                QlmLicenseUtils.SetDebugMessage(errorMessage);
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// A more powerful version of Request.QueryString, which allows catching parameters such as name=value&name=value
        /// </summary>
        /// <param name="request">HTTP Request</param>
        /// <param name="strField">Field name</param>
        /// <returns>The value of the field</returns>
        protected static string RequestQueryStringEx(HttpRequest request, string strField)
        {
            // Looks for a field in three places, in order: a NameValueCollection stored in
            // HttpContext.Items under the QUERY_STRING key, the request's query string, and
            // finally the request under the field name prefixed with QUERY_STRING_SEP. The first
            // non-empty result wins. Failures in the first two lookups are swallowed so that the
            // next one can still run.
            string strValue = String.Empty;

            try
            {
                HttpContext ctx = ServerTools.GetCurrentHttpContext(request);
                if (ctx != null)
                {
                    if (ctx.Items != null)
                    {
                        object itemQuerystring;
                        // TryGetValue avoids throwing for a missing item. A stored object that is
                        // not a NameValueCollection fails the "as" cast and is skipped, and the
                        // method moves on to the query string.
                        Boolean ok = ctx.Items.TryGetValue(QlmRequestField.QUERY_STRING, out itemQuerystring);
                        if (ok == true)
                        {
                            NameValueCollection nvcNameValue = itemQuerystring as NameValueCollection;
                            if (nvcNameValue != null)
                            {
                                // Repeated keys in a NameValueCollection come back joined with
                                // commas, for example "a,b".
                                strValue = nvcNameValue[strField];
                                if (!LibUtils.QlmStringIsNullOrEmpty(strValue))
                                {
                                    return strValue;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Any exception from this lookup, including a null result hitting ToString, leaves
                // strValue at whatever the first step assigned. It may be null, so it is reset to
                // empty just below.
                strValue = ServerTools.GetNameValueField(request.QueryString, strField).ToString();
            }
            catch
            {
            }
            if (strValue == null)
                strValue = String.Empty;

            if (strValue.Length == 0)
            {
                // The prefixed retry runs only when the name does not already contain the
                // separator, so a name is never prefixed twice. For a name N, the second lookup
                // uses QUERY_STRING_SEP followed by N, which catches a field that arrived glued to
                // its separator.
                if (strField.IndexOf(QlmRequestField.QUERY_STRING_SEP) == -1)
                {
                    strField = QlmRequestField.QUERY_STRING_SEP + strField;
                    return ServerTools.GetNameValueField(request, strField);
                }
            }
            return strValue;
        }

        /// <summary>
        /// Handle special characters. Since, the QueryString takes 1 and only 1 '=', we have to filter it, if we want to pass a license Query string.
        /// </summary>
        /// <param name="hashArguments">The output hashtable</param>
        /// <param name="value">Value that is filtered</param>
        /// <returns>True/False</returns>
        protected static bool ParseSpecialCharacters(Hashtable hashArguments, ref string value)
        {
            // Returns true as soon as the value contains QUERY_STRING_SEP_KEY_PAIR, even if the
            // rest then fails. The value is cut at the first '?', and the text after it is split
            // on '=' into a name and a value that are added to the table when the name is new and
            // the value non-empty. For "A1?ed=5", value becomes "A1" and ("ed", "5") is added.
            bool contain = false;
            try
            {
                if (!LibUtils.QlmStringIsNullOrEmpty(value) && value.IndexOf(QlmRequestField.QUERY_STRING_SEP_KEY_PAIR) != -1)
                {
                    contain = true;
                    char[] separator = { '?' };
                    string[] chSa = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    // value is replaced before the second piece is read. For "A1?" the split gives
                    // only ["A1"], value becomes "A1", chSa[1] then throws, the catch swallows it,
                    // and the method returns true with the value truncated and nothing added.
                    value = chSa[0];
                    char[] chSeparatorNameValue = { '=' };
                    string[] chSb = chSa[1].Split(chSeparatorNameValue, StringSplitOptions.RemoveEmptyEntries);
                    // Text after a second '?' or a second '=' is ignored, because only elements
                    // [0] and [1] of each split are read.
                    if (!hashArguments.ContainsKey(chSb[0]) && chSb[1].Length > 0)
                    {
                        hashArguments.Add(chSb[0], chSb[1]);
                    }
                }
            }
            catch
            {
            }
            return contain;
        }
        #endregion

        #region get field hastable

        /// <summary>
        /// Extract an argument from the hashtable
        /// </summary>
        /// <param name="hashArguments">hashtable with the set of arguments</param>
        /// <param name="argumentName">Argument name</param>
        /// <param name="defaultValue">Default's value</param>
        /// <returns>The value</returns>
        public static int ExtractArgument(Hashtable hashArguments, string argumentName, int defaultValue)
        {
            // Only this int overload lowercases the name before the lookup, so keys must be stored
            // in lowercase for it to find them. The bool and string overloads use the name exactly
            // as given.
            argumentName = QlmString.Lowercase(argumentName);
            if (!hashArguments.ContainsKey(argumentName))
                return defaultValue;

            // Unboxing needs a boxed int. A stored string such as "5", or a long, throws
            // InvalidCastException, which is not caught here.
            return (int)hashArguments[argumentName];
        }
        /// <summary>
        /// Extract an argument from the hashtable
        /// </summary>
        /// <param name="hashArguments">hashtable with the set of arguments</param>
        /// <param name="argumentName">Argument name</param>
        /// <param name="defaultValue">Default's value</param>
        /// <returns>The value</returns>
        public static bool ExtractArgument(Hashtable hashArguments, string argumentName, bool defaultValue)
        {
            if (!hashArguments.ContainsKey(argumentName))
                return defaultValue;

            // Requires a boxed bool. ParseHttpQuery can store an int under some keys (for example
            // FLOATING), and reading such a key here throws InvalidCastException.
            return (bool)hashArguments[argumentName];
        }
        /// <summary>
        /// Extract an argument from the hashtable
        /// </summary>
        /// <param name="hashArguments">hashtable with the set of arguments</param>
        /// <param name="argumentName">Argument name</param>
        /// <returns>The value</returns>
        public static string ExtractArgument(Hashtable hashArguments, string argumentName)
        {
            if (!hashArguments.ContainsKey(argumentName))
                return String.Empty;

            // The string overload works for any stored type through ToString: a boxed 5 becomes
            // "5", and a missing key gives an empty string rather than null.
            return hashArguments[argumentName].ToString();
        }

        /// <summary>
        /// Extract/parse all arguments from hashtable
        /// </summary>
        /// <param name="hashArguments">hashtable, input</param>
        /// <param name="dateTimeFormat">Output date/time format</param>
        /// <param name="productID">ProductID (default -1), output</param>
        /// <param name="majorVersion">Product major version (default -1), output</param>
        /// <param name="minorVersion">Product minor version (default -1), output</param>
        /// <param name="vendor">Product vendor (default vendor), output</param>
        /// <param name="qlmVersion">Product version (default no version), output</param>
        /// <param name="features">Product features, output</param>
        /// <param name="userData1">User data field, output</param>
        /// <param name="affiliateID">Product affiliate ID, output</param>
        /// <param name="useMultipleActivationsKey">Flag that indicates if license can be used by multiple computers/activations, output</param>
        /// <param name="activationKey">Product activation key, output</param>
        /// <param name="expiryDuration">Product expiration duration (in days), output</param>
        /// <param name="expiryDate">Product expiration date, output</param>
        /// <param name="floating">Floating flag, output</param>
        /// <param name="quantity">Product quantity, output</param>
        /// <param name="numberOfActivationsPerKey">Numbers of activation per license, output</param>
        /// <param name="licenseModel">License model, output</param>
        /// <param name="revoke">Flag that indicates if a license must be revoke, output</param>
        /// <param name="orderStatus">orderStatus, output</param>
        public static void ExtractArguments(Hashtable hashArguments, string dateTimeFormat,
            ref int productID, ref int majorVersion, ref int minorVersion,
            ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID,
            ref bool useMultipleActivationsKey, ref string activationKey,
            ref int expiryDuration, ref DateTime expiryDate, ref bool floating, 
            ref int quantity, ref int numberOfActivationsPerKey, ref int licenseModel, 
            ref IsUtils.IsBool revoke,
            ref EOrderStatus orderStatus)
        {
            // Each ref output is overwritten only when its key exists and conversion succeeds.
            // Otherwise the caller's value, such as -1 for productID, is left untouched, so
            // callers must set their defaults before calling. Apart from expiryDate, conversion
            // failures are swallowed.
            if (hashArguments.ContainsKey(QlmLicense.KEY_VERSION))
            {
                qlmVersion = hashArguments[QlmLicense.KEY_VERSION].ToString();
            }

            // features
            if (hashArguments.ContainsKey(QlmLicense.KEY_FEATURES))
            {
                try
                {
                    // The direct cast works when features were stored as int[], as
                    // ParseQueryString does. Text fails the cast and is split with
                    // QlmConvert.SplitFeatures instead. If that also fails, features keeps its
                    // previous value.
                    features = (int[])hashArguments[QlmLicense.KEY_FEATURES];
                }
                catch (Exception)
                {
                    try
                    {
                        features = QlmConvert.SplitFeatures(hashArguments[QlmLicense.KEY_FEATURES].ToString());
                    }
                    catch 
                    {
                    }
                }
            }

            // userData1
            if (hashArguments.ContainsKey(QlmLicense.KEY_USER_DATA1))
            {
                userData1 = hashArguments[QlmLicense.KEY_USER_DATA1].ToString();
            }

            // affiliateId
            if (hashArguments.ContainsKey(QlmLicense.KEY_AFFILIATE_ID))
            {
                affiliateID = hashArguments[QlmLicense.KEY_AFFILIATE_ID].ToString();
            }

            // vendor
            if (hashArguments.ContainsKey(QlmLicense.KEY_VENDOR))
            {
                vendor = hashArguments[QlmLicense.KEY_VENDOR].ToString();
            }

            // productId
            if (hashArguments.ContainsKey(QlmLicense.KEY_PRODUCT_ID))
            {
                try
                {
                    // Convert.ToInt32 accepts a boxed int as well as numeric text, so both the
                    // typed and the raw forms of the id are read.
                    productID = Convert.ToInt32(hashArguments[QlmLicense.KEY_PRODUCT_ID]);
                }
                catch
                {
                }
            }

            // majorVersion
            if (hashArguments.ContainsKey(QlmLicense.KEY_MAJOR_VERSION))
            {
                try
                {
                    majorVersion = Convert.ToInt32(hashArguments[QlmLicense.KEY_MAJOR_VERSION]);
                }
                catch
                {
                }
            }

            // minorVersion
            if (hashArguments.ContainsKey(QlmLicense.KEY_MINOR_VERSION))
            {
                try
                {
                    minorVersion = Convert.ToInt32(hashArguments[QlmLicense.KEY_MINOR_VERSION]);
                }
                catch
                {
                }
            }

            // useMultipleActivationsKey
            if (hashArguments.ContainsKey(QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY))
            {
                try
                {
                    // The stored value is an IsUtils.IsBool, and its ToString gives the member
                    // name. Convert.ToBoolean succeeds only for the text "True" or "False", so a
                    // stored IsNotSet throws, is swallowed, and leaves useMultipleActivationsKey
                    // unchanged.
                    useMultipleActivationsKey = Convert.ToBoolean(hashArguments[QlmRequestField.USE_MULTIPLE_ACTIVATIONS_KEY].ToString());
                }
                catch
                {
                }
            }

            // Checked after the request-field key, so when both keys are present and convertible,
            // this one decides the final value.
            if (hashArguments.ContainsKey(QlmLicense.KEY_USE_MULTIPLE_ACTIVATIONS))
            {
                try
                {
                    useMultipleActivationsKey = Convert.ToBoolean(hashArguments[QlmLicense.KEY_USE_MULTIPLE_ACTIVATIONS].ToString());
                }
                catch
                {
                }
            }

            // activationKey
            if (hashArguments.ContainsKey(QlmLicense.KEY_ACTIVATION_KEY))
                activationKey = hashArguments[QlmLicense.KEY_ACTIVATION_KEY].ToString();

            // expiryDuration
            if (hashArguments.ContainsKey(QlmLicense.KEY_EXPIRY_DURATION))
            {
                try
                {
                    expiryDuration = Convert.ToInt32(hashArguments[QlmLicense.KEY_EXPIRY_DURATION]);
                }
                catch
                {
                }
            }

            // expiryDate
            if (hashArguments.ContainsKey(QlmLicense.KEY_EXPIRY_DATE))
            {
                try
                {
                    // The cast succeeds for a stored DateTime. For text, the fallback parses with
                    // dateTimeFormat outside any try, so a bad date string escapes this method as
                    // an exception.
                    expiryDate = (DateTime)hashArguments[QlmLicense.KEY_EXPIRY_DATE];
                }
                catch (Exception)
                {
                    expiryDate = QlmDateTime.FromFormattedDateString(hashArguments[QlmLicense.KEY_EXPIRY_DATE].ToString(), dateTimeFormat);
                }
            }

            // floating
            if (hashArguments.ContainsKey(QlmRequestField.FLOATING) == true)
            {
                try
                {
                    // Works when ParseHttpQuery stored a bool, since "True" converts. When it
                    // stored an int such as 3, Convert.ToBoolean("3") throws FormatException and
                    // floating keeps its previous value.
                    floating = Convert.ToBoolean(hashArguments[QlmRequestField.FLOATING].ToString());
                }
                catch
                {
                }
            }

            // quantity
            if (hashArguments.ContainsKey(QlmLicense.KEY_QUANTITY))
            {
                try
                {
                    quantity = Convert.ToInt32(hashArguments[QlmLicense.KEY_QUANTITY]);
                }
                catch
                {
                }
            }
            else
            {
                // The license-in-production value, stored by ParseHttpQuery as an enum-derived
                // int, is used as the quantity only when no explicit quantity key exists.
                if (hashArguments.ContainsKey(QlmRequestField.LICENSES_IN_PRODUCTION))
                {
                    try
                    {
                        quantity = Convert.ToInt32(hashArguments[QlmRequestField.LICENSES_IN_PRODUCTION]);
                    }
                    catch
                    {
                    }
                }
            }

            // numberOfActivationsPerKey
            if (hashArguments.ContainsKey(QlmLicense.KEY_NUMBER_OF_ACTIVATIONS_PER_KEY))
            {
                try
                {
                    numberOfActivationsPerKey = Convert.ToInt32(hashArguments[QlmLicense.KEY_NUMBER_OF_ACTIVATIONS_PER_KEY]);
                }
                catch
                {
                }
            }

            // licenseModel
            if (hashArguments.ContainsKey(QlmLicense.KEY_LICENSE_MODEL))
            {
                try
                {
                    licenseModel = Convert.ToInt32(hashArguments[QlmLicense.KEY_LICENSE_MODEL]);
                }
                catch
                {
                }
            }

            // revoke
            if (hashArguments.ContainsKey(QlmLicense.KEY_REVOKE))
            {
                try
                {
                    // As with multiple activations, the stored IsBool must print as "True" or
                    // "False". Any other member leaves revoke unchanged. A successful conversion
                    // goes back through IsUtils.FromBool.
                    revoke = IsUtils.FromBool(Convert.ToBoolean(hashArguments[QlmLicense.KEY_REVOKE].ToString()));
                }
                catch
                {
                }
            }

            // orderStatus
            if (hashArguments.ContainsKey(QlmLicense.KEY_ORDER_STATUS))
            {
                try
                {
                    // The unboxing cast needs the stored object to be an EOrderStatus (or its
                    // underlying integer type). A string value fails and leaves orderStatus
                    // unchanged.
                    orderStatus = (EOrderStatus)hashArguments[QlmLicense.KEY_ORDER_STATUS];
                }
                catch
                {
                }
            }
        }
        #endregion


        /// <summary>
        /// Parse a string containing some product properties
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="productID">Associated product</param>
        /// <param name="majorVersion">Product Major version</param>
        /// <param name="minorVersion">Product Minor version</param>
        /// <param name="argument">The string containing the properties</param>
        /// <param name="enforce">Properties enforce</param>
        /// <param name="serializeProperties">OUT: the object serialized to string</param>
        /// <returns>True/False</returns>
        public static bool ParseProductProperties(QlmContext qlmContext, int productID, int majorVersion, int minorVersion, string argument, EProductPropertyEnforce enforce,
            out string serializeProperties)
        {
            QlmProductProperties properties;
            int i;
            IQlmProductProperty prop;

            bool isSet = false;
            serializeProperties = String.Empty;

            // Returns false with an empty serializeProperties when there is no product id or no
            // property text. The out parameter is assigned first, so every path leaves it set.
            if (productID == -1)
                return isSet;

            if (LibUtils.QlmStringIsNullOrEmpty(argument))
                return isSet;

            try
            {
                QlmProduct product = QlmLicenseUtils.GetProduct(qlmContext, productID, majorVersion, minorVersion);
                // Only a product that exists and defines at least one property is parsed.
                // Otherwise the result stays false, and the same happens when GetProduct throws,
                // because the catch swallows it.
                if (product != null && product.Properties.Count > 0)
                {
                    string[] separatorStructProperty = { QlmRequestField.QUERY_STRING_SEP_PROPERTY };
                    // Each item separated by QUERY_STRING_SEP_PROPERTY is parsed on its own. Items
                    // that ParseItem rejects return null and are skipped without failing the rest.
                    string[] splitStructProperty = argument.Split(separatorStructProperty, StringSplitOptions.RemoveEmptyEntries);

                    properties = new QlmLicenseLib.QlmProductProperties();
                    for (i = 0; (i < splitStructProperty.Length); i++)
                    {
                        prop = ParseItem(splitStructProperty[i], product.Properties, enforce);
                        if (prop != null)
                            properties.Add(prop);
                    }

                    // isSet becomes true even when no item parsed, in which case an empty
                    // collection is serialized. true means "the product has properties and the
                    // text was processed", not "at least one property was set".
                    serializeProperties = properties.Serialize();
                    isSet = true;
                }
            }
            catch (Exception)
            {
            }

            return isSet;
        }

        /// <summary>
        /// Parse an item into a product property (object QlmProductProperty)
        /// </summary>
        /// <param name="item">The item to parse</param>
        /// <param name="productProperties">Production properties</param>
        /// <param name="enforce">Property enforce mode</param>
        /// <returns>The property</returns>
        public static QlmLicenseLib.IQlmProductProperty ParseItem(string item, QlmLicenseLib.QlmProductProperties productProperties, QlmLicenseLib.EProductPropertyEnforce enforce)
        {
            // An item has the form of a name=type pair, then a value, then an optional expiry
            // date, all separated by QUERY_STRING_SEP_NAMEVALUE. The name=type pair selects the
            // product property, the value is written into it, and the date sets its expiry.
            // Malformed structure returns null; failures after the property is found return it
            // modified only as far as the failure point.
            string[] splitItem = null, splitProp = null;
            IQlmProductProperty prop = null;
            string value;
            string[] separatorSplitItem = { QlmRequestField.QUERY_STRING_SEP_NAMEVALUE };
            string[] chSeparatorNameValue = { "=" };

            // RemoveEmptyEntries guarantees that splitItem[1], when present, is non-empty, so the
            // value[0] checks below cannot index an empty string.
            splitItem = item.Split(separatorSplitItem, StringSplitOptions.RemoveEmptyEntries);

            if (splitItem.Length < 2)
                return prop;

            splitProp = splitItem[0].Split(chSeparatorNameValue, StringSplitOptions.RemoveEmptyEntries);

            // The first part must split on '=' into exactly two pieces. Text like "a=b=c" or "a"
            // is rejected with null.
            if (splitProp.Length != 2)
                return prop;

            // Looks up the property by the two pieces. Null means no match among the product's
            // properties, and it is returned as is.
            prop = QlmLicenseUtils.GetPropety_Excepted(productProperties, splitProp[0], splitProp[1]);
            if (prop == null)
                return prop;

            try
            {
                value = splitItem[1];

                if (QlmString.Compare(prop.Type, QlmLicense.KEY_INT) == 0)
                {
                    // Only integer-typed properties treat a leading '+' or '-' as an operation:
                    // Increment or Decrement is set on the property, and the value is then reduced
                    // with QlmString.Right(value, 1) before being stored. Other types keep a
                    // leading sign as part of the value.
                    if (value[0] == '+')
                    {
                        ((QlmProductProperty)prop).Operation = EProductPropertyOperation.Increment;
                        value = QlmString.Right(value, 1);
                    }
                    else if (value[0] == '-')
                    {
                        ((QlmProductProperty)prop).Operation = EProductPropertyOperation.Decrement;
                        value = QlmString.Right(value, 1);
                    }
                }

                prop.Value = value;
                // The expiry date is read only when there are exactly three parts. Fourth and
                // later parts are ignored.
                if (splitItem.Length == 3)
                {
                    try
                    {
                        // First tries the full date-time format, then the date-only format, both
                        // with the invariant culture. If both fail, the outer catch swallows the
                        // error, and the property keeps the value set above, but the enforce step
                        // below is skipped.
                        prop.ExpiryDate = DateTime.ParseExact(splitItem[2], QlmDateTime.DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        prop.ExpiryDate = DateTime.ParseExact(splitItem[2], QlmDateTime.DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                }
                // Disabled leaves the property's existing enforce mode alone. Any other mode
                // overrides it. The casts here and above assume the concrete QlmProductProperty
                // type; a different type throws into the catch, and the property is returned
                // partly updated.
                if (enforce != EProductPropertyEnforce.Disabled)
                    ((QlmProductProperty)prop).Enforce = enforce;
            }
            catch
            {
            }

            return prop;
        }

        /// <summary>
        /// Return a request field
        /// </summary>
        /// <param name="request">Http request</param>
        /// <param name="strField">Field's Name</param>
        /// <returns>Field's Value</returns>
        public static string RequestForm(HttpRequest request, string strField)
        {
            // Any failure to read or decode the form field gives an empty string, so callers never
            // receive an exception from this method.
            string stringFormValue = String.Empty;

            try
            {
                // Form values are URL-decoded first. Then each "&amp;" is turned back into "&", so
                // an HTML-escaped ampersand sent by a form arrives as a plain one.
                stringFormValue = QlmString.Urldecode(ServerTools.GetNameValueField(request.Form, strField));
            }
            catch
            {
                stringFormValue = String.Empty;
            }

            // A null lookup result becomes empty before the replacement step, which keeps Replace
            // from being called on null.
            if (stringFormValue == null)
            {
                stringFormValue = String.Empty;
            }
            else
            {
                stringFormValue = stringFormValue.Replace("&amp;", "&");
            }
            return stringFormValue;
        }


        /// <summary>
        /// Return a request field (first check the request, then the query string).
        /// </summary>
        /// <param name="request">Http request</param>
        /// <param name="strField">Field's Name</param>
        /// <returns>Field's Value</returns>
        public static string RequestGetFieldValue(HttpRequest request, string strField)
        {
            // Looks in the request first and falls back to RequestQueryStringEx only when that
            // gives null or empty. A value present in both places is taken from the request.
            string stringRequestValue = ServerTools.GetNameValueField(request, strField);
            if (LibUtils.QlmStringIsNullOrEmpty(stringRequestValue))
                stringRequestValue = RequestQueryStringEx(request, strField);
            return stringRequestValue;
        }

        /// <summary>
        /// Return a field without detecting if we are in "POST Mode" or not
        /// </summary>
        /// <param name="request">Http request</param>
        /// <param name="strField">Field's Name</param>
        /// <param name="defaultValue">The default value of the field. Boolean.</param>
        /// <returns>Field's Value</returns>
        public static bool RequestGetFieldValue(HttpRequest request, string strField, bool defaultValue)
        {
            // The default is returned for a missing field and for any text Convert.ToBoolean
            // rejects. "yes" or "1" both give defaultValue, while " TRUE " gives true.
            bool value = defaultValue;
            string myString = ServerTools.RequestFormOrQuery(request, strField);
            if (!LibUtils.QlmStringIsNullOrEmpty(myString))
            {
                try
                {
                    value = Convert.ToBoolean(myString);
                }
                catch
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Transfer a NameValueCollection to a hash table
        /// </summary>
        /// <param name="nvc">The source NameValueCollection</param>
        /// <param name="hashArguments">The destination hashtable</param>
        public static void TransferNvcToHashtable(NameValueCollection nvc, Hashtable hashArguments)
        {
            // Keys already in the table win. A value from the collection never overwrites one
            // parsed earlier. For a repeated key, nvc[sKey] gives all of its values joined by
            // commas.
            foreach (string sKey in nvc)
            {
                try
                {
                    // A null key in the collection makes ContainsKey throw ArgumentNullException.
                    // The catch skips that entry and continues with the rest.
                    if (!hashArguments.ContainsKey(sKey))
                        hashArguments.Add(sKey, nvc[sKey]);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Merge 2 Namedvaluecollection
        /// </summary>
        /// <param name="nvc1"></param>
        /// <param name="nvc2"></param>
        /// <returns></returns>
        public static NameValueCollection MergeNamedValueCollection(NameValueCollection nvc1, NameValueCollection nvc2)
        {
            // When either collection is null, the other is returned as the same instance, not a
            // copy. Changing the result then changes that argument.
            if (nvc1 == null)
                return nvc2;

            if (nvc2 == null)
                return nvc1;

            // The result starts as a copy of nvc1, so entries from nvc1 win. Merging {a=1} with
            // {a=2, b=3} gives {a=1, b=3}.
            NameValueCollection nvcMerge = new NameValueCollection(nvc1);
            foreach (string sKey in nvc2)
            {
                // The test is on a null value, not on a missing key, so a key that nvc1 holds with
                // a null value is still added again from nvc2.
                if (nvcMerge[sKey] == null)
                    nvcMerge.Add(sKey, nvc2[sKey]);
            }
            return nvcMerge;
        }
    }
}
