/*
 * Holds one e-commerce provider's settings and provides static helpers that turn an ASP.NET Core
 * request into a Hashtable of typed license and order arguments. The constructor passes each
 * non-empty string setting through CommonUtils.Base64Decode, and InitSettings copies the decoded
 * credentials onto a provider object. On the request side, ParseUrl first splits one combined
 * parameters field with ParseQueryString and then lets ParseHttpQuery fill every field still
 * missing, one field at a time. Each field is read through RequestQueryStringEx and then
 * RequestForm. ExtractArguments and the ExtractArgument overloads then read the Hashtable back
 * into typed variables.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Text;
using System.Globalization;

using Microsoft.AspNetCore.Http;

using QlmLicenseLib;
using Brilanor;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// Pairs per-instance provider configuration with stateless static request-parsing helpers; the
    /// static members never touch the instance fields, so they can be called without constructing a
    /// provider.
    /// </summary>
    public class QlmProvider
    {
        #region Private Constants

        private const string ClassName = "QlmProvider";

        #endregion

        #region Private Fields

        /// <summary>
        /// These string fields hold the values after the constructor has run them through
        /// CommonUtils.Base64Decode. An argument that was null or empty is stored exactly as
        /// passed, so any of them can be null.
        /// </summary>
        private string _providerName;
        private string _providerClass;
        private string _providerDll;
        private string _user;
        private string _pwd;
        private bool _pwdEncrypted;
        private bool _enabled;
        private string _url;
        private string _apiKey;
        private string _sharedKey;
        /// <summary>
        /// The empty-string initializers never survive construction, because the constructor always
        /// assigns the argument in their place, even a null one.
        /// </summary>
        private string _qlmActivationKey = string.Empty;
        private string _qlmComputerKey = string.Empty;
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Backing store for Diff; no other member of this class reads or writes it, so its content
        /// is whatever callers put there.
        /// </summary>
        private string _diff;
        public string Diff
        {
            get { return _diff; }
            set { _diff = value; }
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Public and null by default; no member of this class assigns or reads it, so whoever
        /// creates the provider must set it if it is needed.
        /// </summary>
        public QlmProvidersMgr providersMgr = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Every string argument follows the same two steps: copy it into its field, then replace
        /// it with the Base64Decode result only when CommonUtils.IsNullOrEmpty says it has content.
        /// For example, url = null leaves _url null, and url = "" leaves it empty. Only non-empty
        /// input reaches the decoder, and any exception that the decoder raises on malformed input
        /// is not caught here and escapes the constructor.
        /// </summary>
        public QlmProvider(string providerName, string providerClass, string providerDll, string user, string pwd, bool pwdEncrypted, bool enabled, string url, string apiKey, string sharedKey, string qlmActivationKey, string qlmComputerKey)
        {
            _providerClass = providerClass;
            if (!CommonUtils.IsNullOrEmpty(_providerClass))
            {
                _providerClass = CommonUtils.Base64Decode(_providerClass);
            }
            _providerDll = providerDll;
            if (!CommonUtils.IsNullOrEmpty(_providerDll))
            {
                _providerDll = CommonUtils.Base64Decode(_providerDll);
            }
            _providerName = providerName;
            if (!CommonUtils.IsNullOrEmpty(_providerName))
            {
                _providerName = CommonUtils.Base64Decode(_providerName);
            }
            _user = user;
            if (!CommonUtils.IsNullOrEmpty(_user))
            {
                _user = CommonUtils.Base64Decode(_user);
            }
            _pwd = pwd;
            if (!CommonUtils.IsNullOrEmpty(_pwd))
            {
                _pwd = CommonUtils.Base64Decode(_pwd);
            }
            // The two flags are the only arguments stored without decoding; pwdEncrypted only
            // records a state and does not change how _pwd is stored.
            _pwdEncrypted = pwdEncrypted;
            _enabled = enabled;
            _url = url;
            if (!CommonUtils.IsNullOrEmpty(_url))
            {
                _url = CommonUtils.Base64Decode(_url);
            }
            _apiKey = apiKey;
            if (!CommonUtils.IsNullOrEmpty(_apiKey))
            {
                _apiKey = CommonUtils.Base64Decode(_apiKey);
            }
            _sharedKey = sharedKey;
            if (!CommonUtils.IsNullOrEmpty(_sharedKey))
            {
                _sharedKey = CommonUtils.Base64Decode(_sharedKey);
            }
            _qlmActivationKey = qlmActivationKey;
            if (!CommonUtils.IsNullOrEmpty(_qlmActivationKey))
            {
                _qlmActivationKey = CommonUtils.Base64Decode(_qlmActivationKey);
            }
            _qlmComputerKey = qlmComputerKey;
            if (!CommonUtils.IsNullOrEmpty(_qlmComputerKey))
            {
                _qlmComputerKey = CommonUtils.Base64Decode(_qlmComputerKey);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the decoded provider name, so lists or combo boxes that display the object show
        /// that name; it returns null when the name argument was null.
        /// </summary>
        public override string ToString()
        {
            return _providerName;
        }

        /// <summary>
        /// Pushes the seven decoded credential and endpoint values onto ep. Name, class, DLL,
        /// Enabled and PwdEncrypted are not copied, and the password goes across exactly as held,
        /// whatever PwdEncrypted says.
        /// </summary>
        public void InitSettings(Brilanor.ECommerceProvider ep)
        {
            ep.Password = _pwd;
            ep.ApiKey = _apiKey;
            ep.SharedKey = _sharedKey;
            ep.QlmActivationKey = _qlmActivationKey;
            ep.QlmComputerKey = _qlmComputerKey;
            ep.Url = _url;
            ep.User = _user;
        }

        /// <summary>
        /// Two providers are equal only when all twelve settings match, the ten strings by
        /// case-sensitive ordinal string.Equals and the two flags by value. Diff and providersMgr
        /// play no part. Each string property of this instance must be non-null, because Equals is
        /// called on it directly.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as-cast yields null both for a null argument and for an object of another type,
            // and either case falls through to return false.
            QlmProvider qlmProvider = obj as QlmProvider;
            if (qlmProvider != null)
            {
                if (ProviderName.Equals(qlmProvider.ProviderName))
                {
                    if (ProviderClass.Equals(qlmProvider.ProviderClass))
                    {
                        if (ProviderDll.Equals(qlmProvider.ProviderDll))
                        {
                            if (Url.Equals(qlmProvider.Url))
                            {
                                if (User.Equals(qlmProvider.User))
                                {
                                    if (Password.Equals(qlmProvider.Password))
                                    {
                                        if (PwdEncrypted == qlmProvider.PwdEncrypted)
                                        {
                                            if (Enabled == qlmProvider.Enabled)
                                            {
                                                if (ApiKey.Equals(qlmProvider.ApiKey))
                                                {
                                                    if (SharedKey.Equals(qlmProvider.SharedKey))
                                                    {
                                                        if (QlmActivationKey.Equals(qlmProvider.QlmActivationKey))
                                                        {
                                                            if (QlmComputerKey.Equals(qlmProvider.QlmComputerKey))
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
            return false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setters store exactly what they are given, with no Base64 step, so values set here
        /// replace the decoded values the constructor produced.
        /// </summary>
        public string ProviderName
        {
            get { return _providerName; }
            set { _providerName = value; }
        }
        public string ProviderClass
        {
            get { return _providerClass; }
            set { _providerClass = value; }
        }
        public string ProviderDll
        {
            get { return _providerDll; }
            set { _providerDll = value; }
        }
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        public string Password
        {
            get { return _pwd; }
            set { _pwd = value; }
        }
        public bool PwdEncrypted
        {
            get { return _pwdEncrypted; }
            set { _pwdEncrypted = value; }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        public string ApiKey
        {
            get { return _apiKey; }
            set { _apiKey = value; }
        }
        public string SharedKey
        {
            get { return _sharedKey; }
            set { _sharedKey = value; }
        }

        public string QlmActivationKey
        {
            get { return _qlmActivationKey; }
            set { _qlmActivationKey = value; }
        }
        public string QlmComputerKey
        {
            get { return _qlmComputerKey; }
            set { _qlmComputerKey = value; }
        }

        #endregion

        #region Utils Methods

        /// <summary>
        /// Builds the argument table in two passes. The combined parameters field is looked up in
        /// the query sources and then in the form, and ParseQueryString splits it. ParseHttpQuery
        /// then reads each field individually, skipping any key already present, so values from the
        /// combined field win. When context is null, ParseHttpQuery returns at once and
        /// errorMessage keeps the value the caller passed in.
        /// </summary>
        public static Hashtable ParseUrl(HttpContext context, string dateTimeFormat, ref string errorMessage)
        {
            Hashtable hashArguments = new Hashtable();
            if (context != null)
            {
                if (context.Request != null)
                {
                    // RequestQueryStringEx and RequestForm both return an empty string rather than
                    // null when nothing is found, so the Length test below cannot fail on null.
                    string strParams = RequestQueryStringEx(context.Request, QlmAuthConstants.ParametersField);
                    if (CommonUtils.IsNullOrEmpty(strParams))
                    {
                        strParams = RequestForm(context.Request, QlmAuthConstants.ParametersField);
                    }
                    if (strParams.Length > 0)
                    {
                        ParseQueryString(hashArguments, strParams, dateTimeFormat);
                    }
                }
            }
            ParseHttpQuery(context, hashArguments, dateTimeFormat, ref errorMessage);
            return hashArguments;
        }

        /// <summary>
        /// Splits "name=value&amp;name=value" text and stores only the recognized names, converting
        /// each to its stored type: Int32, string, int[] features, IsBool or DateTime. Unrecognized
        /// names are ignored, and a repeated name overwrites the earlier one. One try covers the
        /// whole loop, so the first bad pair stops parsing: with a valid product-ID pair followed
        /// by a major-version pair whose value is "x", the ID is kept, Convert.ToInt32("x") throws,
        /// and no later pair is read.
        /// </summary>
        protected static void ParseQueryString(Hashtable hashArguments, string queryString, string dateTimeFormat)
        {
            try
            {
                string[] args = queryString.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < args.Length; i++)
                {
                    // RemoveEmptyEntries shapes the result: "k==v" gives ["k","v"], "k=a=b" keeps
                    // only "a" as the value, and "k=" gives a single item, so items[1] throws and
                    // parsing ends. A pair that is only "=" gives an empty array, so items[0]
                    // throws.
                    string[] items = args[i].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (0 == items[0].CompareTo(QlmAuthConstants.ProductIDField))
                    {
                        Int32 n = Convert.ToInt32(items[1]);
                        hashArguments[QlmAuthConstants.ProductIDField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.MajorVersionField))
                    {
                        Int32 n = Convert.ToInt32(items[1]);
                        hashArguments[QlmAuthConstants.MajorVersionField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.MinorVersionField))
                    {
                        Int32 n = Convert.ToInt32(items[1]);
                        hashArguments[QlmAuthConstants.MinorVersionField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.VendorField))
                    {
                        string n = items[1];
                        hashArguments[QlmAuthConstants.VendorField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.QlmVersionField))
                    {
                        string n = items[1];
                        hashArguments[QlmAuthConstants.QlmVersionField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.FeaturesField))
                    {
                        int[] n = CommonUtils.ParseFeatures(items[1]);
                        hashArguments[QlmAuthConstants.FeaturesField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.UserData1Field))
                    {
                        string n = items[1];
                        hashArguments[QlmAuthConstants.UserData1Field] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.AffiliateIDField))
                    {
                        string n = items[1];
                        hashArguments[QlmAuthConstants.AffiliateIDField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.UseMultipleActivationsKeyField))
                    {
                        IsUtils.IsBool n = CommonUtils.ParseIsBool(items[1]);
                        hashArguments[QlmAuthConstants.UseMultipleActivationsKeyField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.ExpiryDurationField))
                    {
                        Int32 n = Convert.ToInt32(items[1]);
                        hashArguments[QlmAuthConstants.ExpiryDurationField] = n;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.ExpiryDateField))
                    {
                        DateTime dtExpiryDate = QlmDateTime.ParseDateTime(items[1], dateTimeFormat);
                        hashArguments[QlmAuthConstants.ExpiryDateField] = dtExpiryDate;
                    }
                    else if (0 == items[0].CompareTo(QlmAuthConstants.RevokeField) ||
                             0 == items[0].CompareTo(QlmAuthConstants.PackageRevokeField))
                    {
                        IsUtils.IsBool n = CommonUtils.ParseIsBool(items[1]);
                        hashArguments[QlmAuthConstants.RevokeField] = n;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads roughly thirty named fields from the request into hashArguments, each in its own
        /// try block so that one malformed field does not stop the rest. A failure appends "Label:
        /// message" plus a newline to the builder and leaves that key absent. Keys already present
        /// are skipped. ParseSpecialCharacters can also add a key while handling an earlier field,
        /// and that key then makes its own block skip. When the method runs to the end,
        /// errorMessage is replaced with the collected text, which is empty when every field
        /// succeeded.
        /// </summary>
        protected static void ParseHttpQuery(HttpContext context,
                                             Hashtable hashArguments,
                                             string dateTimeFormat,
                                             ref string errorMessage)
        {
            // Collects one line per failed field; it becomes errorMessage only at the end of the
            // method.
            StringBuilder sb = new StringBuilder();
            // Leaves errorMessage untouched on this path; only a full run overwrites it.
            if (null == context || null == context.Request)
            {
                return;
            }
            try
            {
                // Username is the first field because any "?name=value" tail stripped off its
                // value is added to the table before the later fields check for their keys.
                if (!hashArguments.ContainsKey(QlmAuthConstants.UsernameField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.UsernameField);
                    // IsNullOrEmpty and the Length == 0 tests used in other blocks behave the same
                    // here, because both request readers return an empty string rather than null.
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.UsernameField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        hashArguments[QlmAuthConstants.UsernameField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Username: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Features are parsed by CommonUtils.ParseFeatures into an int array;
                // ExtractArguments later casts the stored value back to Int32[].
                if (!hashArguments.ContainsKey(QlmAuthConstants.FeaturesField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.FeaturesField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.FeaturesField);
                    }
                    if (value.Length != 0)
                    {
                        // A features string that fails to parse is passed on to the outer catch,
                        // which adds it to errorMessage.
                        try
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            int[] features = CommonUtils.ParseFeatures(value);
                            hashArguments[QlmAuthConstants.FeaturesField] = features;
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Features: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // The password follows the plain string pattern: read, drop any "?name=value" tail
                // into the table, and store only when non-empty.
                if (!hashArguments.ContainsKey(QlmAuthConstants.PwdField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.PwdField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.PwdField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        hashArguments[QlmAuthConstants.PwdField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Pwd: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.ApiKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ApiKeyField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ApiKeyField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        hashArguments[QlmAuthConstants.ApiKeyField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ApiKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.SharedKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.SharedKeyField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.SharedKeyField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        hashArguments[QlmAuthConstants.SharedKeyField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("SharedKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Unlike the other string fields, this block has no length check, so after a
                // normal run the activation-key entry is present even when the request did not
                // supply it, holding an empty string.
                if (!hashArguments.ContainsKey(QlmAuthConstants.QlmActivationKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.QlmActivationKeyField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.QlmActivationKeyField);
                    }
                    ParseSpecialCharacters(hashArguments, ref value);
                    hashArguments[QlmAuthConstants.QlmActivationKeyField] = value;
                }
            }
            catch (Exception ex)
            {
                sb.Append("QlmActivationKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Convert.ToInt32 throws on text such as "12a" or on values beyond the Int32
                // range; the catch records "ProductID: ..." and the key stays absent, so
                // ExtractArguments keeps the caller's default.
                if (!hashArguments.ContainsKey(QlmAuthConstants.ProductIDField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ProductIDField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ProductIDField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.ProductIDField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ProductID: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.MajorVersionField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.MajorVersionField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.MajorVersionField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.MajorVersionField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("MajorVersion: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.MinorVersionField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.MinorVersionField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.MinorVersionField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.MinorVersionField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("MinorVersion: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Looks for the revoke value under four sources in order: RevokeField in the query
                // sources, then in the form, then PackageRevokeField in the query sources and in
                // the form. The first non-empty value is used.
                if (!hashArguments.ContainsKey(QlmAuthConstants.RevokeField) &&
                    !hashArguments.ContainsKey(QlmAuthConstants.PackageRevokeField))
                {
                    IsUtils.IsBool value = IsUtils.IsBool.IsNotSet;
                    string strValue = RequestQueryStringEx(context.Request, QlmAuthConstants.RevokeField);
                    if (strValue.Length == 0)
                    {
                        strValue = RequestForm(context.Request, QlmAuthConstants.RevokeField);
                    }
                    if (strValue.Length == 0)
                    {
                        strValue = RequestQueryStringEx(context.Request, QlmAuthConstants.PackageRevokeField);
                        if (strValue.Length == 0)
                        {
                            strValue = RequestForm(context.Request, QlmAuthConstants.PackageRevokeField);
                        }
                    }
                    if (strValue.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strValue);
                        // A value that CommonUtils.ParseIsBool rejects is stored as IsNotSet
                        // instead of being reported, so the revoke key is present whenever some
                        // text was found.
                        try
                        {
                            value = CommonUtils.ParseIsBool(strValue);
                        }
                        catch
                        {
                            value = IsUtils.IsBool.IsNotSet;
                        }
                        hashArguments[QlmAuthConstants.RevokeField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Revoke: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // The inner catch wraps the error, so the line added to the builder starts with
                // the "Vendor: " label followed by the formatted wrapper, whose message begins
                // "Reading Vendor: ". The same two-level pattern repeats for UserData1, the buyer
                // names, AffiliateID and QlmVersion.
                if (!hashArguments.ContainsKey(QlmAuthConstants.VendorField))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.VendorField);
                        if (value.Length == 0)
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.VendorField);
                        }
                        if (value.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.VendorField] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading Vendor: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Vendor: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.UserData1Field))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.UserData1Field);
                        if (value.Length == 0)
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.UserData1Field);
                        }
                        if (value.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.UserData1Field] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading UserData1: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("UserData1: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Buyer first and last names are not read in ParseQueryString, so they can only
                // come from these individual fields.
                if (!hashArguments.ContainsKey(QlmAuthConstants.BuyerFirstNameField))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.BuyerFirstNameField);
                        if (CommonUtils.IsNullOrEmpty(value))
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.BuyerFirstNameField);
                        }
                        if (!CommonUtils.IsNullOrEmpty(value))
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.BuyerFirstNameField] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading BuyerFirstName: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("BuyerFirstName: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.BuyerLastNameField))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.BuyerLastNameField);
                        if (CommonUtils.IsNullOrEmpty(value))
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.BuyerLastNameField);
                        }
                        if (!CommonUtils.IsNullOrEmpty(value))
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.BuyerLastNameField] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading BuyerLastName: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("BuyerLastName: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.AffiliateIDField))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.AffiliateIDField);
                        if (CommonUtils.IsNullOrEmpty(value))
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.AffiliateIDField);
                        }
                        if (!CommonUtils.IsNullOrEmpty(value))
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.AffiliateIDField] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading AffiliateID: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("AffiliateID: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.QlmVersionField))
                {
                    try
                    {
                        string value = RequestQueryStringEx(context.Request, QlmAuthConstants.QlmVersionField);
                        if (CommonUtils.IsNullOrEmpty(value))
                        {
                            value = RequestForm(context.Request, QlmAuthConstants.QlmVersionField);
                        }
                        if (!CommonUtils.IsNullOrEmpty(value))
                        {
                            ParseSpecialCharacters(hashArguments, ref value);
                            hashArguments[QlmAuthConstants.QlmVersionField] = value;
                        }
                    }
                    catch (Exception inner)
                    {
                        throw new Exception("Reading QlmVersion: " + CommonUtils.FormatExceptionMessage(inner));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("QlmVersion: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // The expiry duration is an Int32 taken as-is; this method does not check it for
                // sign or range.
                if (!hashArguments.ContainsKey(QlmAuthConstants.ExpiryDurationField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ExpiryDurationField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ExpiryDurationField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.ExpiryDurationField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ExpiryDuration: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Dates are parsed with the caller's dateTimeFormat through
                // QlmDateTime.ParseDateTime, and a parse failure is reported like any other field.
                if (!hashArguments.ContainsKey(QlmAuthConstants.ExpiryDateField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ExpiryDateField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ExpiryDateField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        System.DateTime dtExpiryDate = QlmDateTime.ParseDateTime(value, dateTimeFormat);
                        hashArguments[QlmAuthConstants.ExpiryDateField] = dtExpiryDate;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ExpiryDate: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.NumberOfActivationsPerKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.NumberOfActivationsPerKeyField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.NumberOfActivationsPerKeyField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.NumberOfActivationsPerKeyField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("NumberOfActivationsPerKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.OrderDateField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.OrderDateField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.OrderDateField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        System.DateTime dtOrderDate = QlmDateTime.ParseDateTime(value, dateTimeFormat);
                        hashArguments[QlmAuthConstants.OrderDateField] = dtOrderDate;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("OrderDate: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Quantity is searched for under QuantityField in the query sources and then the
                // form, and after that under LicenseMetricField in the same order.
                // AdditionalQuantityField is read only through RequestQueryStringEx, never the
                // form, and is added on top. For example, a quantity of 3 with an additional
                // quantity of 2 stores 5 under QuantityField. A non-numeric additional value
                // throws, and quantity is then left absent.
                if (!hashArguments.ContainsKey(QlmAuthConstants.QuantityField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.QuantityField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.QuantityField);
                        if (CommonUtils.IsNullOrEmpty(value))
                        {
                            value = RequestQueryStringEx(context.Request, QlmAuthConstants.LicenseMetricField);
                            if (CommonUtils.IsNullOrEmpty(value))
                            {
                                value = RequestForm(context.Request, QlmAuthConstants.LicenseMetricField);
                            }
                        }
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 quantity = Convert.ToInt32(value);
                        string additionalQuantity = RequestQueryStringEx(context.Request, QlmAuthConstants.AdditionalQuantityField);
                        if (!CommonUtils.IsNullOrEmpty(additionalQuantity))
                        {
                            quantity += Convert.ToInt32(additionalQuantity);
                        }
                        hashArguments[QlmAuthConstants.QuantityField] = quantity;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Quantity: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.FloatingField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.FloatingField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.FloatingField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        bool bValue = CommonUtils.IsTrue(value);
                        hashArguments[QlmAuthConstants.FloatingField] = bValue;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Floating: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.CommercialKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.CommercialKeyField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.CommercialKeyField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        // Accepts a number or a boolean word. Numeric text is stored as that
                        // Int32. Text that does not convert, and the value "-1" itself, both leave
                        // n at -1 and are mapped through CommonUtils.IsTrue to 1 or 0. For
                        // example, "7" stores 7 and "true" stores whatever 1 or 0 IsTrue gives.
                        Int32 n = -1;
                        try
                        {
                            n = Convert.ToInt32(value);
                        }
                        catch
                        {
                        }
                        if (n == -1)
                        {
                            hashArguments[QlmAuthConstants.CommercialKeyField] = CommonUtils.IsTrue(value) ? 1 : 0;
                        }
                        else
                        {
                            hashArguments[QlmAuthConstants.CommercialKeyField] = n;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("CommercialKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.MaintenancePlanDurationField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.MaintenancePlanDurationField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.MaintenancePlanDurationField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.MaintenancePlanDurationField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("MaintenancePlanDuration: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.LicenseModelField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.LicenseModelField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.LicenseModelField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        // Here CleanupField is used instead of ParseSpecialCharacters. Enum.Parse
                        // is case-sensitive and accepts either a member name or numeric text, and
                        // numeric text need not match a defined member. The model is stored as its
                        // Int32 value.
                        value = CommonUtils.CleanupField(value);
                        Int32 n = (Int32)Enum.Parse(typeof(ELicenseModel), value);
                        hashArguments[QlmAuthConstants.LicenseModelField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("LicenseModel: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.UseMultipleActivationsKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.UseMultipleActivationsKeyField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.UseMultipleActivationsKeyField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        bool bValue = CommonUtils.IsTrue(value);
                        hashArguments[QlmAuthConstants.UseMultipleActivationsKeyField] = bValue;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("UseMultipleActivationsKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.OrderStatusField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.OrderStatusField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.OrderStatusField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        // The status is stored as an EOrderStatus value, not an Int32, and
                        // ExtractArguments unboxes it with a direct cast; the text is parsed as
                        // received, without CleanupField or ParseSpecialCharacters.
                        EOrderStatus orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), value);
                        hashArguments[QlmAuthConstants.OrderStatusField] = orderStatus;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("OrderStatus: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // The activation key is stored exactly as read, with no ParseSpecialCharacters
                // step, so any "?name=value" text remains part of the key.
                if (!hashArguments.ContainsKey(QlmAuthConstants.ActivationKeyField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ActivationKeyField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ActivationKeyField);
                    }
                    if (value.Length > 0)
                    {
                        hashArguments[QlmAuthConstants.ActivationKeyField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ActivationKey: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.OrderCurrencyCodeField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.OrderCurrencyCodeField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.OrderCurrencyCodeField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        hashArguments[QlmAuthConstants.OrderCurrencyCodeField] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("OrderCurrencyCode: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.SendMailField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.SendMailField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.SendMailField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        bool bValue = CommonUtils.IsTrue(value);
                        hashArguments[QlmAuthConstants.SendMailField] = bValue;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("SendMail: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.UserCountField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.UserCountField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.UserCountField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.UserCountField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("UserCount: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                if (!hashArguments.ContainsKey(QlmAuthConstants.ActivationCountField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.ActivationCountField);
                    if (value.Length == 0)
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.ActivationCountField);
                    }
                    if (value.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        Int32 n = Convert.ToInt32(value);
                        hashArguments[QlmAuthConstants.ActivationCountField] = n;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ActivationCount: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            try
            {
                // Trial is parsed with CommonUtils.IsTrue like the other boolean fields; a failure
                // is recorded in the builder under the label written in the Append below.
                if (!hashArguments.ContainsKey(QlmAuthConstants.TrialField))
                {
                    string value = RequestQueryStringEx(context.Request, QlmAuthConstants.TrialField);
                    if (CommonUtils.IsNullOrEmpty(value))
                    {
                        value = RequestForm(context.Request, QlmAuthConstants.TrialField);
                    }
                    if (!CommonUtils.IsNullOrEmpty(value))
                    {
                        ParseSpecialCharacters(hashArguments, ref value);
                        bool bValue = CommonUtils.IsTrue(value);
                        hashArguments[QlmAuthConstants.TrialField] = bValue;
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("Floating: " + CommonUtils.FormatExceptionMessage(ex));
                sb.AppendLine();
            }
            // The text is empty when no block failed; otherwise it holds one labelled line for
            // each field that failed.
            errorMessage = sb.ToString();
        }

        /// <summary>
        /// Looks up a field in three places. First it checks a NameValueCollection stored in
        /// HttpContext.Items under ProductInfoField, and a non-empty entry there wins. Next it
        /// reads the query string. When both are empty and the name does not already contain "Pwd",
        /// it retries once with "Pwd" prepended, and that retry again checks both places. For
        /// example, an empty field X leads to a lookup of PwdX; if that is also empty, the result
        /// is the empty string. RequestForm has no such prefix retry.
        /// </summary>
        protected static string RequestQueryStringEx(HttpRequest request, string strField)
        {
            object param = null;
            string value = string.Empty;
            try
            {
                HttpContext context = request.HttpContext;
                if (null != context &&
                    null != context.Items &&
                    context.Items.TryGetValue(QlmAuthConstants.ProductInfoField, out param))
                {
                    // The as-cast skips the Items shortcut when the stored object is not a
                    // NameValueCollection, and reading then falls through to the query string.
                    NameValueCollection productInfo = param as NameValueCollection;
                    if (null != productInfo)
                    {
                        value = productInfo.Get(strField);
                        if (!CommonUtils.IsNullOrEmpty(value))
                        {
                            return value;
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                // For a repeated query key, StringValues.ToString joins the values with commas, so
                // "a=1&a=2" gives "1,2", which the numeric fields then fail to convert.
                value = request.Query[strField].ToString();
            }
            catch
            {
            }
            if (value == null)
            {
                value = string.Empty;
            }
            if (value.Length == 0)
            {
                // This check is what ends the recursion: the prefixed name always contains "Pwd",
                // so each call recurses at most once.
                if (strField.IndexOf("Pwd") != -1)
                {
                    return value;
                }
                strField = "Pwd" + strField;
                return RequestQueryStringEx(request, strField);
            }
            return value;
        }

        /// <summary>
        /// Moves an embedded "name=value" tail into the table. When value contains '=', it is split
        /// on '?': the first part replaces value, and the second part is split on '=' into a key
        /// and its text. For example, "abc?x=1" leaves value "abc", adds x = "1" and returns true.
        /// Keys added here hold strings, not typed values.
        /// </summary>
        protected static bool ParseSpecialCharacters(Hashtable hashArguments, ref string value)
        {
            bool found = false;
            try
            {
                if (!(CommonUtils.IsNullOrEmpty(value)))
                {
                    // Edge cases of this step: "x=1" with no '?' keeps value "x=1" and then throws
                    // on items[1], "?x=1" turns value into "x=1" and throws the same way, and
                    // "abc?x=" sets value to "abc" and throws before anything is added. Each
                    // exception is swallowed, and any that occurs after this line still returns
                    // true. Parts after a second '?' are ignored.
                    if (-1 != value.IndexOf('='))
                    {
                        found = true;
                        char[] delimiter = new char[] { '?' };
                        string[] items = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                        value = items[0];
                        char[] delimiter1 = new char[] { '=' };
                        string[] items1 = items[1].Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);
                        // An existing key is never overwritten, but value has already been cut
                        // back to the text before '?' by this point.
                        if (hashArguments.ContainsKey(items1[0]))
                        {
                            return found;
                        }
                        if (items1[1].Length > 0)
                        {
                            hashArguments[items1[0]] = items1[1];
                        }
                    }
                }
            }
            catch
            {
            }
            return found;
        }

        #endregion

        #region Coding Standards Methods

        /// <summary>
        /// Applies CommonUtils.CleanupField to the key name before the lookup, which the other two
        /// overloads do not do. The stored value must be a boxed Int32; a string or other type
        /// makes the cast throw InvalidCastException to the caller.
        /// </summary>
        public static int ExtractArgument(Hashtable hashArguments, string argumentName, int defaultValue)
        {
            argumentName = CommonUtils.CleanupField(argumentName);
            if (hashArguments.ContainsKey(argumentName))
            {
                return (Int32)hashArguments[argumentName];
            }
            return defaultValue;
        }
        
        /// <summary>
        /// The stored value must be a boxed bool, as written for Floating, Trial, SendMail and
        /// UseMultipleActivationsKey; any other type makes the cast throw.
        /// </summary>
        public static bool ExtractArgument(Hashtable hashArguments, string argumentName, bool defaultValue)
        {
            if (hashArguments.ContainsKey(argumentName))
            {
                return (bool)hashArguments[argumentName];
            }
            return defaultValue;
        }
        
        /// <summary>
        /// Convert.ToString turns a stored null into an empty string, so the only way to tell a
        /// missing key apart from a null or empty value is to call ContainsKey.
        /// </summary>
        public static string ExtractArgument(Hashtable hashArguments, string argumentName)
        {
            if (hashArguments.ContainsKey(argumentName))
            {
                return Convert.ToString(hashArguments[argumentName]);
            }
            return string.Empty;
        }


        /// <summary>
        /// Copies table entries into the ref variables, changing a variable only when its key is
        /// present. Whatever the caller passed in therefore serves as the default. A conversion
        /// that fails inside a try also leaves the caller's value unchanged. Numbers go through
        /// Convert.ToInt32, so they work whether the entry holds an Int32 or a string added by
        /// ParseSpecialCharacters or TransferNvcToHashtable. Fields such as Username, the order
        /// date and the counts are not read here.
        /// </summary>
        public static void ExtractArguments(Hashtable hashArguments,
                                            string dateTimeFormat,
                                            ref Int32 productID,
                                            ref Int32 majorVersion,
                                            ref Int32 minorVersion,
                                            ref string vendor,
                                            ref string qlmVersion,
                                            ref Int32[] features,
                                            ref string userData1,
                                            ref string affiliateID,
                                            ref bool useMultipleActivationsKey,
                                            ref string activationKey,
                                            ref Int32 expiryDuration,
                                            ref DateTime expiryDate,
                                            ref bool floating,
                                            ref Int32 quantity,
                                            ref Int32 numberOfActivationsPerKey,
                                            ref Int32 licenseModel,
                                            ref IsUtils.IsBool revoke,
                                            ref EOrderStatus orderStatus)
        {
            if (hashArguments.ContainsKey(QlmAuthConstants.QlmVersionField))
            {
                qlmVersion = Convert.ToString(hashArguments[QlmAuthConstants.QlmVersionField]);
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.FeaturesField))
            {
                // The normal case holds the int[] that the parsers stored; when the entry is text
                // instead, it is parsed again with CommonUtils.ParseFeatures, and a second failure
                // keeps the caller's array.
                try
                {
                    features = (Int32[])hashArguments[QlmAuthConstants.FeaturesField];
                }
                catch (Exception)
                {
                    try
                    {
                        features = CommonUtils.ParseFeatures(Convert.ToString(hashArguments[QlmAuthConstants.FeaturesField]));
                    }
                    catch
                    {
                    }
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.UserData1Field))
            {
                userData1 = Convert.ToString(hashArguments[QlmAuthConstants.UserData1Field]);
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.AffiliateIDField))
            {
                affiliateID = Convert.ToString(hashArguments[QlmAuthConstants.AffiliateIDField]);
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.VendorField))
            {
                vendor = Convert.ToString(hashArguments[QlmAuthConstants.VendorField]);
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.ProductIDField))
            {
                try
                {
                    productID = Convert.ToInt32(hashArguments[QlmAuthConstants.ProductIDField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.MajorVersionField))
            {
                try
                {
                    majorVersion = Convert.ToInt32(hashArguments[QlmAuthConstants.MajorVersionField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.MinorVersionField))
            {
                try
                {
                    minorVersion = Convert.ToInt32(hashArguments[QlmAuthConstants.MinorVersionField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.UseMultipleActivationsKeyField))
            {
                try
                {
                    useMultipleActivationsKey = CommonUtils.IsTrue(Convert.ToString(hashArguments[QlmAuthConstants.UseMultipleActivationsKeyField]));
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.CommercialKeyField))
            {
                try
                {
                    useMultipleActivationsKey = CommonUtils.IsTrue(Convert.ToString(hashArguments[QlmAuthConstants.CommercialKeyField]));
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.ActivationKeyField))
            {
                activationKey = Convert.ToString(hashArguments[QlmAuthConstants.ActivationKeyField]);
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.ExpiryDurationField))
            {
                try
                {
                    expiryDuration = Convert.ToInt32(hashArguments[QlmAuthConstants.ExpiryDurationField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.ExpiryDateField))
            {
                // A stored DateTime is unboxed directly; otherwise the text is parsed with
                // dateTimeFormat. That fallback has no catch, so a bad date string throws out of
                // this method and the remaining ref variables are not assigned.
                try
                {
                    expiryDate = (System.DateTime)hashArguments[QlmAuthConstants.ExpiryDateField];
                }
                catch (Exception)
                {
                    expiryDate = QlmDateTime.ParseDateTime(Convert.ToString(hashArguments[QlmAuthConstants.ExpiryDateField]), dateTimeFormat);
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.FloatingField))
            {
                try
                {
                    floating = CommonUtils.IsTrue(Convert.ToString(hashArguments[QlmAuthConstants.FloatingField]));
                }
                catch
                {
                }
            }
            // QuantityField wins; LicenseMetricField is read only when no quantity key exists.
            // ParseHttpQuery already stores a metric value under QuantityField, so this branch
            // matters for tables filled by other means.
            if (hashArguments.ContainsKey(QlmAuthConstants.QuantityField))
            {
                try
                {
                    quantity = Convert.ToInt32(hashArguments[QlmAuthConstants.QuantityField]);
                }
                catch
                {
                }
            }
            else if (hashArguments.ContainsKey(QlmAuthConstants.LicenseMetricField))
            {
                try
                {
                    quantity = Convert.ToInt32(hashArguments[QlmAuthConstants.LicenseMetricField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.NumberOfActivationsPerKeyField))
            {
                try
                {
                    numberOfActivationsPerKey = Convert.ToInt32(hashArguments[QlmAuthConstants.NumberOfActivationsPerKeyField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.LicenseModelField))
            {
                try
                {
                    licenseModel = Convert.ToInt32(hashArguments[QlmAuthConstants.LicenseModelField]);
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.RevokeField))
            {
                try
                {
                    // The stored IsBool or text is turned into a string, then a bool through
                    // CommonUtils.IsTrue, then back into an IsBool through the bool overload of
                    // ParseIsBool.
                    revoke = CommonUtils.ParseIsBool(CommonUtils.IsTrue(Convert.ToString(hashArguments[QlmAuthConstants.RevokeField])));
                }
                catch
                {
                }
            }
            if (hashArguments.ContainsKey(QlmAuthConstants.OrderStatusField))
            {
                try
                {
                    // A direct unboxing cast; an entry holding text rather than an EOrderStatus
                    // fails, and the caller's status is kept.
                    orderStatus = (EOrderStatus)hashArguments[QlmAuthConstants.OrderStatusField];
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns true once a product with at least one defined property is found and the argument
        /// list has been serialized. A productID of -1, an empty argument, an unknown product, a
        /// product with no properties, or any exception returns false with serializeProperties left
        /// empty.
        /// </summary>
        public static bool ParseProductProperties(QlmContext qlmContext,
                                                  Int32 productID,
                                                  Int32 majorVersion,
                                                  Int32 minorVersion,
                                                  string argument,
                                                  EProductPropertyEnforce enforce,
                                                  out string serializeProperties)
        {
            bool found = false;
            serializeProperties = string.Empty;
            if (productID != -1)
            {
                try
                {
                    IQlmProductProperties productProperties = null;
                    IQlmProductProperty productProperty;

                    if (!(CommonUtils.IsNullOrEmpty(argument)))
                    {
                        QlmProduct product = qlmContext.FindProduct(productID, majorVersion, minorVersion);
                        if (null != product && qlmContext.GetProductPropertiesCount(product.ProductCode) > 0)
                        {
                            string[] delimiter = { "<item>" };
                            // Each "<item>"-separated piece goes to
                            // qlmContext.ValidateProductProperty with the product code and enforce
                            // mode; pieces that yield null are dropped. found is still set to true
                            // when every piece is dropped, in which case an empty collection is
                            // serialized.
                            string[] items = argument.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                            productProperties = new QlmProductProperties();
                            for (int i = 0; i < items.Length; i++)
                            {
                                productProperty = qlmContext.ValidateProductProperty(items[i], product.ProductCode, enforce);
                                if (null != productProperty)
                                {
                                    productProperties.Add(productProperty);
                                }
                            }
                            serializeProperties = qlmContext.SerializeProductProperties(productProperties);
                            found = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return found;
        }

        /// <summary>
        /// Parses one "&lt;data&gt;"-separated item with two or three parts. The first part must
        /// split on "&lt;value&gt;" into exactly two strings, which are passed to
        /// productProperties.GetProperty. The second part becomes the property value, and the
        /// optional third part is an expiry date. Returns null when the shape does not match or
        /// GetProperty finds nothing. Otherwise it returns the property, updated in place on the
        /// instance that GetProperty returned.
        /// </summary>
        public static IQlmProductProperty ParseItem(string item,
                                                    QlmProductProperties productProperties,
                                                    EProductPropertyEnforce enforce)
        {
            string[] delimiterDataItems = { "<data>" };
            string[] delimiterDataValue = { "<value>" };
            string[] dataValues;
            string[] dataItems;
            IQlmProductProperty property = null;

            dataItems = item.Split(delimiterDataItems, StringSplitOptions.RemoveEmptyEntries);
            // Items with four or more parts still pass this check, but the expiry date is set only
            // when there are exactly three.
            if (dataItems.Length >= 2)
            {
                dataValues = dataItems[0].Split(delimiterDataValue, StringSplitOptions.RemoveEmptyEntries);
                if (dataValues.Length == 2)
                {
                    property = productProperties.GetProperty(dataValues[0], dataValues[1]);
                    if (null != property)
                    {
                        try
                        {
                            string value = dataItems[1];
                            // For a property whose PropertyType is "Numeric", a leading sign is
                            // turned into an operation and removed. For example, "+5" sets
                            // Increment with value "5", "-2" sets Decrement with "2", and "7"
                            // leaves Operation as it was. value[0] cannot fail here, because
                            // RemoveEmptyEntries never returns an empty second part.
                            if (string.Equals(property.PropertyType, "Numeric"))
                            {
                                if (value[0] == '+')
                                {
                                    property.Operation = EProductPropertyOperation.Increment;
                                    value = value.Substring(1);
                                }
                                else if (value[0] == '-')
                                {
                                    property.Operation = EProductPropertyOperation.Decrement;
                                    value = value.Substring(1);
                                }
                            }
                            property.Value = value;
                            if (dataItems.Length == 3)
                            {
                                // The full timestamp format "yyyy-MM-dd HH:mm:ss" is tried first
                                // and then the date-only "yyyy-MM-dd", both with the invariant
                                // culture. When both fail, the outer catch swallows the error:
                                // Value is already set, but the expiry date is unchanged and
                                // enforce is not applied.
                                try
                                {
                                    property.ExpiryDate = DateTime.ParseExact(dataItems[2], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    property.ExpiryDate = DateTime.ParseExact(dataItems[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                                }
                            }
                            // The enforce mode is copied onto the property only when it is
                            // something other than ProductPropertyEnforce_None.
                            if (enforce != EProductPropertyEnforce.ProductPropertyEnforce_None)
                            {
                                QlmContext.SetProductPropertyEnforce(property, enforce);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return property;
        }

        #endregion

        /// <summary>
        /// Reads one form field and never returns null. Touching request.Form on a request whose
        /// body is not form-encoded throws, and that case becomes an empty string. A missing field
        /// converts to null and is also turned into an empty string. Repeated fields arrive joined
        /// with commas.
        /// </summary>
        public static string RequestForm(HttpRequest request, string strField)
        {
            string value = string.Empty;
            try
            {
                value = request.Form[strField];
            }
            catch (Exception)
            {
                value = string.Empty;
            }
            if (value == null)
            {
                value = string.Empty;
            }
            else
            {
                // Replaces the literal text "%0d%0a" with a line break surrounded by a quote and
                // plus sign on each side. Only that exact lowercase sequence is matched; "%0D%0A"
                // is left as it is.
                value = value.Replace("%0d%0a", "'+\r\n+'");
            }
            return value;
        }

        /// <summary>
        /// Query sources first, including the Items collection and the "Pwd" retry, then the form.
        /// This is the same order that ParseHttpQuery uses for each field.
        /// </summary>
        public static string RequestGetFieldValue(HttpRequest request, string strField)
        { 
            string value = RequestQueryStringEx(request, strField);
            if (CommonUtils.IsNullOrEmpty(value))
            {
                value = RequestForm(request, strField);
            }
            return value;
        }

        /// <summary>
        /// Returns defaultValue when the field is absent or empty, or when CommonUtils.IsTrue
        /// throws; otherwise it returns the IsTrue result.
        /// </summary>
        public static bool RequestGetFieldValue(HttpRequest request, string strField, bool defaultValue)
        {
            bool bRetValue = defaultValue;
            string value = RequestGetFieldValue(request, strField);
            if (!CommonUtils.IsNullOrEmpty(value))
            {
                try
                {
                    bRetValue = CommonUtils.IsTrue(value);
                }
                catch
                {
                }
            }
            return bRetValue;
        }

        /// <summary>
        /// Adds each key of nvc that the table does not already hold, so existing entries win. The
        /// value is the indexer result, which joins repeated values with commas. A null key makes
        /// Hashtable.ContainsKey throw, and that key is skipped.
        /// </summary>
        public static void TransferNvcToHashtable(NameValueCollection nvc, Hashtable hashArguments)
        {
            IEnumerator items = nvc.GetEnumerator();
            while (items.MoveNext())
            {
                string key = (string)items.Current;
                try
                {
                    if (!hashArguments.ContainsKey(key))
                    {
                        hashArguments[key] = nvc[key];
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// When either collection is null, the other one is returned as it is (possibly null), not
        /// a copy. Otherwise the result starts as a copy of nvc1 and gains each nvc2 key for which
        /// the copy's indexer returns null. For example, {a=1} merged with {a=2, b=3} gives {a=1,
        /// b=3}. A key that nvc1 holds with a null value also counts as missing and receives nvc2's
        /// value.
        /// </summary>
        public static NameValueCollection MergeNamedValueCollection(NameValueCollection nvc1, NameValueCollection nvc2)
        {
            if (null == nvc1)
            {
                return nvc2;
            }
            if (null == nvc2)
            {
                return nvc1;
            }
            NameValueCollection nvc = new NameValueCollection(nvc1);
            IEnumerator items = nvc2.GetEnumerator();
            while (items.MoveNext())
            {
                string key = (string)items.Current;
                if (null == nvc[key])
                {
                    nvc.Add(key, nvc2[key]);
                }
            }
            return nvc;
        }
    }
}
