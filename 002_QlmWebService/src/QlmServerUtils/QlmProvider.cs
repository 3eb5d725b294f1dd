/*
 * Holds the settings for one e-commerce provider and turns an incoming HTTP request into a
 * Hashtable of typed license arguments. The constructor decrypts each non-empty string setting,
 * and InitSettings copies the decrypted values onto an ECommerceProvider. ParseUrl drives request
 * parsing. It first expands a packed user_text value through ParseQueryString. ParseHttpQuery then
 * fills in each argument not yet in the table, reading it from merged query data, the query string
 * or the form through RequestQueryStringEx and RequestForm. ExtractArgument and ExtractArguments
 * read typed values back out, and ParseProductProperties with ParseItem turns a packed property
 * string into serialized product properties.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Text;
using QlmLicenseLib;
using QlmServerHelper;
using QlmDataLib;
using IsUtils;
using Brilanor;

namespace QlmServerUtils
{
    public class QlmProvider
    {
        private const string className = "QlmProvider";
        private string _providerName = string.Empty;
        private string _providerClass = string.Empty;
        private string _providerDll = string.Empty;
        private string _user = string.Empty;
        private string _password = string.Empty;
        /// <summary>
        /// The flag is only stored and compared; the constructor decrypts the password whenever it
        /// is non-empty, whatever this flag says.
        /// </summary>
        private bool _pwdEncrypted = false;
        private bool _enabled = false;
        private string _url = string.Empty;
        private string _apiKey = string.Empty;
        private string _sharedKey = string.Empty;
        private string _qlmActivationKey = string.Empty;
        private string _qlmComputerKey = string.Empty;
        /// <summary>
        /// Public and never assigned inside this class, so it stays null unless a caller sets it.
        /// </summary>
        public QlmProvidersMgr providersMgr = null;
        private string _diff = string.Empty;
        public string Diff { get => _diff; set => _diff = value; }

        /// <summary>
        /// Constructor. Initializes e-commerce provider
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="providerClass"></param>
        /// <param name="providerDll"></param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        public QlmProvider(string providerName, string providerClass, string providerDll,
            string user, string pwd, bool pwdEncrypted, bool enabled, string url, string apiKey, string sharedKey, string qlmActivationKey, string qlmComputerKey)
        {
            // Each string argument follows the same two steps: it is stored, then replaced by its
            // decrypted form when IsStr.IsNull reports a value. Inputs that IsStr.IsNull treats as
            // null are kept exactly as passed.
            _providerClass = providerClass;
            if (!IsUtils.IsStr.IsNull(_providerClass))
            {
                _providerClass = ApplicationEncrytion.Decrypt(_providerClass);
            }

            _providerDll = providerDll;
            if (!IsUtils.IsStr.IsNull(_providerDll))
            {
                _providerDll = ApplicationEncrytion.Decrypt(_providerDll);
            }

            _providerName = providerName;
            if (!IsUtils.IsStr.IsNull(_providerName))
            {
                _providerName = ApplicationEncrytion.Decrypt(_providerName);
            }

            _user = user;
            if (!IsUtils.IsStr.IsNull(_user))
            {
                _user = ApplicationEncrytion.Decrypt(_user);
            }

            // The password is decrypted on the same rule as the other strings; pwdEncrypted plays
            // no part in this decision.
            _password = pwd;
            if (!IsUtils.IsStr.IsNull(_password))
            {
                _password = ApplicationEncrytion.Decrypt(_password);
            }

            // Stored as given; the password decryption above doesn't consult it.
            _pwdEncrypted = pwdEncrypted;

            _url = url;
            if (!IsUtils.IsStr.IsNull(_url))
            {
                _url = ApplicationEncrytion.Decrypt(_url);
            }

            // Copied as given, like pwdEncrypted; only string settings pass through decryption.
            _enabled = enabled;

            _apiKey = apiKey;
            if (!IsUtils.IsStr.IsNull(_apiKey))
            {
                _apiKey = ApplicationEncrytion.Decrypt(_apiKey);
            }

            _sharedKey = sharedKey;
            if (!IsUtils.IsStr.IsNull(_sharedKey))
            {
                _sharedKey = ApplicationEncrytion.Decrypt(_sharedKey);
            }

            // These two keys are set through their properties rather than the fields. The setters
            // only assign, so the effect matches the field assignments above.
            QlmActivationKey = qlmActivationKey;
            if (!IsUtils.IsStr.IsNull(QlmActivationKey))
            {
                QlmActivationKey = ApplicationEncrytion.Decrypt(QlmActivationKey);
            }

            QlmComputerKey = qlmComputerKey;
            if (!IsUtils.IsStr.IsNull(QlmComputerKey))
            {
                QlmComputerKey = ApplicationEncrytion.Decrypt(QlmComputerKey);
            }
        }

        /// <summary>
        /// ToString overload
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the decrypted name, or whatever was passed if IsStr.IsNull treated the
            // argument as null.
            return ProviderName;
        }

        /// <summary>
        /// Initiailize an e-commerce class settings library
        /// </summary>
        /// <param name="ep"></param>
        public void InitSettings(Brilanor.ECommerceProvider ep)
        {
            // Copies the connection settings onto ep. The constructor already decrypted them, so
            // ep receives the decrypted values. The provider name, class, DLL and Enabled flag are
            // not copied.
            ep.ProviderUrl = Url;
            ep.ValidUser = User;
            ep.ValidPassword = Password;
            ep.ProviderApiKey = ApiKey;
            ep.ProviderSharedKey = _sharedKey;
            ep.QlmActivationKey = QlmActivationKey;
            ep.QlmComputerKey = QlmComputerKey;
        }

        /// <summary>
        /// Compares two QlmProvider classes
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A null or non-QlmProvider argument compares unequal.
            QlmProvider provider = obj as QlmProvider;
            if (provider == null)
            {
                return false;
            }
            else if (!String.Equals(ProviderName, provider.ProviderName))
            {
                return false;
            }
            else if (!String.Equals(ProviderClass, provider.ProviderClass))
            {
                return false;
            }
            else if (!String.Equals(ProviderDll, provider.ProviderDll))
            {
                return false;
            }
            else if (!String.Equals(User, provider.User) ||
                !String.Equals(Password, provider.Password) ||
                PwdEncrypted != provider.PwdEncrypted ||
                Enabled != provider.Enabled ||
                !String.Equals(Url, provider.Url) ||
                !String.Equals(ApiKey, provider.ApiKey) ||
                !String.Equals(SharedKey, provider.SharedKey) ||
                !String.Equals(QlmActivationKey, provider.QlmActivationKey) ||
                !String.Equals(QlmComputerKey, provider.QlmComputerKey))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The property setters store the value as given. Only constructor arguments are decrypted,
        /// so a value assigned later must already be in its final, decrypted form.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return _providerName;
            }
            set
            {
                _providerName = value;
            }
        }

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

        public static Hashtable ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, string dateTimeFormat, ref string errorMessage)
        {
            // The table is created with the default comparer, so later lookups by key are
            // case-sensitive.
            Hashtable urlArguments = new Hashtable();

            if (context != null && context.Request != null)
            {
                // The packed user_text value is looked up on the query side first (merged data,
                // then the raw query) and in the form second. Neither helper returns null, so the
                // Length test below cannot throw.
                string query = QlmProvider.RequestQueryStringEx(context.Request, "user_text");
                if (String.IsNullOrEmpty(query))
                {
                    query = QlmProvider.RequestForm(context.Request, "user_text");
                }

                // An absent user_text skips the packed pass entirely; ParseHttpQuery still runs.
                if (query.Length > 0)
                {
                    ParseQueryString(urlArguments, query, dateTimeFormat);
                }
            }

            // Runs even when context is null. ParseHttpQuery then returns at once, and
            // errorMessage keeps whatever value the caller passed in.
            ParseHttpQuery(context, urlArguments, dateTimeFormat, ref errorMessage);
            return urlArguments;
        }

        protected static void ParseQueryString(Hashtable hashArguments, string queryString, string dateTimeFormat)
        {
            string[] separators = null;
            string[] items = null;
            string[] pair = null;
            int index = 0;
            try
            {
                // The item separator, the pair separator and every recognized name come from the
                // string table, so matching depends entirely on those resources. Because
                // RemoveEmptyEntries is used, doubled separators produce no empty items.
                separators = new string[] { StringTable.GetResourceString(232028) };

                items = queryString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                for (index = 0; index < items.Length; ++index)
                {
                    // An item without a value splits into a one-element pair, so reading pair[1]
                    // throws and only that item is skipped. A non-numeric value for an integer
                    // field, such as "x" where Convert.ToInt32 is called, is skipped the same way.
                    try
                    {
                    separators = null;
                    separators = new string[] { StringTable.GetResourceString(232351) };
                    pair = items[index].Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    // Each recognized name maps to a storage key and a type. Integers go through
                    // Convert.ToInt32, features through QlmProduct.GetSelectedFeatures, flags
                    // become IsBool, and dates go through IsDate.ParseDate with dateTimeFormat.
                    // Unrecognized names are ignored. A name repeated later in the string
                    // overwrites the earlier value, because the indexer assigns rather than adds.
                    if (String.Equals(pair[0], StringTable.GetResourceString(231999)))
                    {
                        int myInt = System.Convert.ToInt32(pair[1]);
                        hashArguments[StringTable.GetResourceString(231973)] = myInt;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(231947)))
                    {
                        int majorVersion = System.Convert.ToInt32(pair[1]);
                        hashArguments[StringTable.GetResourceString(231944)] = majorVersion;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(232184)))
                    {
                        int minorVersion = System.Convert.ToInt32(pair[1]);
                        hashArguments[StringTable.GetResourceString(245071)] = minorVersion;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(250908)))
                    {
                        string vendor = pair[1];
                        hashArguments[StringTable.GetResourceString(252749)] = vendor;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(252691)))
                    {
                        string qlmVersion = pair[1];
                        hashArguments[StringTable.GetResourceString(252676)] = qlmVersion;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(252905)))
                    {
                        int[] features = QlmProduct.GetSelectedFeatures(pair[1]);
                        hashArguments[StringTable.GetResourceString(246685)] = features;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(246367)))
                    {
                        string userData1 = pair[1];
                        hashArguments[StringTable.GetResourceString(248953)] = userData1;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(249001)))
                    {
                        string affiliateID = pair[1];
                        hashArguments[StringTable.GetResourceString(248981)] = affiliateID;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(258612)))
                    {
                        IsUtils.IsBool floating = IsUtils.IsBool.ConvertToIsBool(pair[1]);
                        hashArguments[StringTable.GetResourceString(258609)] = floating;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(259580)))
                    {
                        int expDay = System.Convert.ToInt32(pair[1]);
                        hashArguments[StringTable.GetResourceString(259463)] = expDay;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(259169)))
                    {
                        DateTime maintDate = IsUtils.IsDate.ParseDate(pair[1], dateTimeFormat);
                        hashArguments[StringTable.GetResourceString(261246)] = maintDate;
                    }
                    else if (String.Equals(pair[0], StringTable.GetResourceString(255252)) || String.Equals(pair[0], StringTable.GetResourceString(255395)))
                    {
                        IsUtils.IsBool avkeyMultipleUsers = IsUtils.IsBool.ConvertToIsBool(pair[1]);
                        hashArguments[StringTable.GetResourceString(255094)] = avkeyMultipleUsers;
                    }
                    }
                    catch
                    {
                        // skip only this item
                    }
                }
            }
            catch
            {
            }
        }

        protected static void ParseHttpQuery(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, string dateTimeFormat, ref string errorMessage)
        {
            // These locals only carry converted values into the table. Each is overwritten before
            // it is stored, so its starting value never reaches the table by itself.
            int productID = -1;
            int majorVersion = -1;
            int minorVersion = -1;
            int expiryDuration = -1;
            int quantity = -1;
            DateTime expiryDate = DateTime.MinValue;
            int numberOfActivationsPerKey = 1;
            int licenseModel = 0;
            QlmAspService.EOrderStatus orderStatus = QlmAspService.EOrderStatus.ENone;
            string legacyKey = string.Empty;
            string deactivationCode = string.Empty;
            int maxReleaseCount = -3;
            int maxReleasePeriod = -3;


            // Collects one line for each field whose extraction threw, and becomes errorMessage at
            // the end. An empty result means no block reported a failure. Some blocks swallow
            // their own failures, so a missing key doesn't always produce a line.
            StringBuilder sb = new StringBuilder();

            // Returns before errorMessage is assigned, so the caller's value stays as it was.
            if (context == null ||
                context.Request == null)
            {
                return;
            }

            // Every block below runs in its own try, so one bad field doesn't stop the others.
            // Each block skips a key already in the table and reads the query side first, then the
            // form. It then passes the text through ParseSpecialCharacters, converts it and stores
            // it under the same lowercase name.
            try
            {
                // Because each block skips keys already present, a value from the user_text pass,
                // or one added by an earlier ParseSpecialCharacters call, takes precedence over
                // the request field.
                if (hashArguments.Contains("is_qlmversion") == false)
                {
                    string myInt = QlmProvider.RequestQueryStringEx(context.Request, "is_qlmversion");
                    if (String.IsNullOrEmpty(myInt))
                    {
                        myInt = QlmProvider.RequestForm(context.Request, "is_qlmversion");
                    }

                    if (myInt.Length > 0)
                    {
                        // ParseSpecialCharacters may shorten this value and add a different key to
                        // the table. A later block then finds that key present and skips it, so
                        // the order of the blocks matters.
                        ParseSpecialCharacters(hashArguments, ref myInt);
                        hashArguments["is_qlmversion"] = myInt;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_qlmversion. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_features") == false)
                {
                    string features = QlmProvider.RequestQueryStringEx(context.Request, "is_features");
                    if (features.Length == 0)
                    {
                        features = QlmProvider.RequestForm(context.Request, "is_features");
                    }

                    if (features.Length > 0)
                    {
                        // Failures from feature parsing are swallowed here. They leave is_features
                        // unset without adding a line to the error message.
                        try
                        {
                            ParseSpecialCharacters(hashArguments, ref features);
                            int[] myFeatures = QlmProduct.GetSelectedFeatures(features);
                            hashArguments["is_features"] = myFeatures;
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_features. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // user data, e.g. customer id
                if (hashArguments.Contains("is_userdata1") == false)
                {
                    string userData = QlmProvider.RequestQueryStringEx(context.Request, "is_userdata1");
                    if (userData.Length == 0)
                    {
                        userData = QlmProvider.RequestForm(context.Request, "is_userdata1");
                    }

                    if (userData.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref userData);
                        hashArguments["is_userdata1"] = userData;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_userdata1. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // A text field stored as read after ParseSpecialCharacters; no conversion step can
                // fail here.
                if (hashArguments.Contains("is_externaluserid") == false)
                {
                    string extUserID = QlmProvider.RequestQueryStringEx(context.Request, "is_externaluserid");
                    if (extUserID.Length == 0)
                    {
                        extUserID = QlmProvider.RequestForm(context.Request, "is_externaluserid");
                    }

                    if (extUserID.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref extUserID);
                        hashArguments["is_externaluserid"] = extUserID;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_externalUserID. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Stored as a string, like the user data; empty values are not stored.
                if (hashArguments.Contains("is_affiliateid") == false)
                {
                    string affiliateID = QlmProvider.RequestQueryStringEx(context.Request, "is_affiliateid");
                    if (affiliateID.Length == 0)
                    {
                        affiliateID = QlmProvider.RequestForm(context.Request, "is_affiliateid");
                    }

                    if (affiliateID.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref affiliateID);
                        hashArguments["is_affiliateid"] = affiliateID;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_affiliateid. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_vendor") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_vendor");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_vendor");
                    }

                    // Unlike the other text fields, this block has no length test. Whenever
                    // is_vendor is missing from the table it is stored, even as an empty string.
                    ParseSpecialCharacters(hashArguments, ref myStr);
                    hashArguments["is_vendor"] = myStr;
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_vendor. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // The first integer field. Its value is converted before storing, so the table
                // holds a boxed int and not the request text.
                if (hashArguments.Contains("is_productid") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_productid");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_productid");
                    }

                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        // Convert.ToInt32 throws for non-numeric or out-of-range input such as
                        // "3000000000". The catch records the message, and is_productid stays
                        // unset.
                        productID = System.Convert.ToInt32(myStr);
                        hashArguments["is_productid"] = productID;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_productid. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Same integer handling as the product ID. For example, "7" stores the int 7, and
                // "7.1" throws FormatException, which is recorded.
                if (hashArguments.Contains("is_majorversion") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_majorversion");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_majorversion");
                    }
                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        majorVersion = System.Convert.ToInt32(myStr);
                        hashArguments["is_majorversion"] = majorVersion;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_majorversion. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Mirrors the major version block, storing under is_minorversion.
                if (hashArguments.Contains("is_minorversion") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_minorversion");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_minorversion");
                    }

                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        minorVersion = System.Convert.ToInt32(myStr);
                        hashArguments["is_minorversion"] = minorVersion;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_minorversion. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // The two input names share one slot. If either key is already present, neither is
                // read. A value found under either name is stored only under
                // is_usemultipleactivationskey, and the multiple-key name is tried on both sides
                // before the single-key name.
                if (!(hashArguments.Contains("is_usemultipleactivationskey") ||
                hashArguments.Contains("is_usesingleactivationkey")))
                {
                    IsUtils.IsBool isBool = IsUtils.IsBool.IsNotSet;
                    string str1 = QlmProvider.RequestQueryStringEx(context.Request, "is_usemultipleactivationskey");
                    if (str1.Length == 0)
                    {
                        str1 = QlmProvider.RequestForm(context.Request, "is_usemultipleactivationskey");
                    }

                    if (str1.Length == 0)
                    {
                        str1 = QlmProvider.RequestQueryStringEx(context.Request, "is_usesingleactivationkey");
                        if (str1.Length == 0)
                        {
                            str1 = QlmProvider.RequestForm(context.Request, "is_usesingleactivationkey");
                        }
                    }

                    if (str1.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref str1);
                        // A value that ConvertToIsBool rejects is stored as IsNotSet rather than
                        // skipped, so the key is present even then.
                        try
                        {
                            isBool = IsUtils.IsBool.ConvertToIsBool(str1);
                        }
                        catch
                        {
                            isBool = IsUtils.IsBool.IsNotSet;
                        }

                        hashArguments["is_usemultipleactivationskey"] = isBool;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_usemultipleactivationskey. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // The inner catch rethrows with a prefix, so a failure shows up as "Error
                // extracting is_avkey. Exception setting is_avkey." followed by the original
                // message. The computer key, computer ID, computer name, email and auth code
                // blocks nest the same way.
                if (hashArguments.Contains("is_avkey") == false)
                {
                    try
                    {
                        string activationKey = QlmProvider.RequestQueryStringEx(context.Request, "is_avkey");
                        if (activationKey.Length == 0)
                        {
                            activationKey = QlmProvider.RequestForm(context.Request, "is_avkey");
                        }

                        if (activationKey.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref activationKey);
                            hashArguments["is_avkey"] = activationKey;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_avkey. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_avkey. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Stored as a string. An empty value is not stored, so the key stays absent.
                if (hashArguments.Contains("is_pckey") == false)
                {
                    try
                    {
                        string computerKey = QlmProvider.RequestQueryStringEx(context.Request, "is_pckey");
                        if (computerKey.Length == 0)
                        {
                            computerKey = QlmProvider.RequestForm(context.Request, "is_pckey");
                        }

                        if (computerKey.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref computerKey);
                            hashArguments["is_pckey"] = computerKey;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_pckey. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_pckey. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_pcid") == false)
                {
                    try
                    {
                        string computerID = QlmProvider.RequestQueryStringEx(context.Request, "is_pcid");
                        // This block and the next three test with IsNullOrEmpty rather than
                        // Length. Both tests behave alike here, because the helpers never return
                        // null.
                        if (String.IsNullOrEmpty(computerID))
                        {
                            computerID = QlmProvider.RequestForm(context.Request, "is_pcid");
                        }

                        if (!String.IsNullOrEmpty(computerID))
                        {
                            ParseSpecialCharacters(hashArguments, ref computerID);
                            hashArguments["is_pcid"] = computerID;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_pcid. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_pcid. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // A computer name is stored as read after ParseSpecialCharacters, under
                // is_computer_name.
                if (hashArguments.Contains("is_computer_name") == false)
                {
                    try
                    {
                        string computerName = QlmProvider.RequestQueryStringEx(context.Request, "is_computer_name");
                        if (String.IsNullOrEmpty(computerName))
                        {
                            computerName = QlmProvider.RequestForm(context.Request, "is_computer_name");
                        }

                        if (!String.IsNullOrEmpty(computerName))
                        {
                            ParseSpecialCharacters(hashArguments, ref computerName);
                            hashArguments["is_computer_name"] = computerName;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_computer_name. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_computer_name. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // The email text is not validated here; any non-empty value is stored.
                if (hashArguments.Contains("is_email") == false)
                {
                    try
                    {
                        string email = QlmProvider.RequestQueryStringEx(context.Request, "is_email");
                        if (String.IsNullOrEmpty(email))
                        {
                            email = QlmProvider.RequestForm(context.Request, "is_email");
                        }

                        if (!String.IsNullOrEmpty(email))
                        {
                            ParseSpecialCharacters(hashArguments, ref email);
                            hashArguments["is_email"] = email;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_email. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_email. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Stored as a string, with the same nested rethrow as the other key fields.
                if (hashArguments.Contains("is_authcode") == false)
                {
                    try
                    {
                        string authCode = QlmProvider.RequestQueryStringEx(context.Request, "is_authcode");
                        if (String.IsNullOrEmpty(authCode))
                        {
                            authCode = QlmProvider.RequestForm(context.Request, "is_authcode");
                        }

                        if (!String.IsNullOrEmpty(authCode))
                        {
                            ParseSpecialCharacters(hashArguments, ref authCode);
                            hashArguments["is_authcode"] = authCode;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Exception setting is_authcode. " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_authcode. " + e.Message);
                sb.AppendLine();
            }


            try
            {
                // The duration is stored as an int. For example, "30" stores 30, and a blank field
                // stores nothing.
                if (hashArguments.Contains("is_expduration") == false)
                {
                    string expDay = QlmProvider.RequestQueryStringEx(context.Request, "is_expduration");
                    if (expDay.Length == 0)
                    {
                        expDay = QlmProvider.RequestForm(context.Request, "is_expduration");
                    }

                    if (expDay.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref expDay);
                        expiryDuration = System.Convert.ToInt32(expDay);
                        hashArguments["is_expduration"] = expiryDuration;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_expduration. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_expdate") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_expdate");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_expdate");
                    }

                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        // Parsed with the caller's dateTimeFormat, so a value in another layout
                        // makes IsDate.ParseDate fail. That failure is recorded only if ParseDate
                        // throws.
                        expiryDate = IsUtils.IsDate.ParseDate(myStr, dateTimeFormat);
                        hashArguments["is_expdate"] = expiryDate;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_expdate. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Stored as an int, like the expiry duration.
                if (hashArguments.Contains("is_maintduration") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_maintduration");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_maintduration");
                    }

                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        int maintDuration = System.Convert.ToInt32(myStr);
                        hashArguments["is_maintduration"] = maintDuration;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_maintduration. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_maintdate") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_maintdate");
                    if (myStr.Length == 0)
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_maintdate");
                    }

                    if (myStr.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        // Uses the same dateTimeFormat as the expiry date, so both dates must
                        // share one layout.
                        DateTime maintDate = IsUtils.IsDate.ParseDate(myStr, dateTimeFormat);
                        hashArguments["is_maintdate"] = maintDate;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_maintdate. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_quantity") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_quantity");
                    // Falls back through four sources in order: is_quantity in the query,
                    // is_quantity in the form, then plain quantity in the query, then in the form.
                    if (string.IsNullOrEmpty(myStr))
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_quantity");
                        if (string.IsNullOrEmpty(myStr))
                        {
                            myStr = QlmProvider.RequestQueryStringEx(context.Request, "quantity");
                            if (string.IsNullOrEmpty(myStr))
                            {
                                myStr = QlmProvider.RequestForm(context.Request, "quantity");
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(myStr))
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        quantity = System.Convert.ToInt32(myStr);
                        // Additional activations are read only from the query side, not the form,
                        // and are added on top. For example, quantity 5 with
                        // is_additionalactivations=2 stores 7. If the addition is non-numeric or
                        // the sum overflows, is_quantity is left unset.
                        var addActivations = QlmProvider.RequestQueryStringEx(context.Request, "is_additionalactivations");
                        if (!string.IsNullOrEmpty(addActivations))
                        {
                            int numAddActivations = System.Convert.ToInt32(addActivations);
                            quantity += numAddActivations;
                        }

                        hashArguments["is_quantity"] = quantity;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_quantity. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_floating") == false)
                {
                    string myBool = QlmProvider.RequestQueryStringEx(context.Request, "is_floating");
                    if (string.IsNullOrEmpty(myBool))
                    {
                        myBool = QlmProvider.RequestForm(context.Request, "is_floating");
                    }

                    if (!string.IsNullOrEmpty(myBool))
                    {
                        ParseSpecialCharacters(hashArguments, ref myBool);
                        // Convert.ToBoolean accepts only "true" or "false", in any case and with
                        // surrounding whitespace. A value like "1" or "yes" throws, and the error
                        // is recorded.
                        bool floating = System.Convert.ToBoolean(myBool);
                        hashArguments["is_floating"] = floating;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_floating. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_maintenance_plan") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_maintenance_plan");
                    if (string.IsNullOrEmpty(myStr))
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_maintenance_plan");
                    }

                    if (!string.IsNullOrEmpty(myStr))
                    {
                        ParseSpecialCharacters(hashArguments, ref myStr);
                        // The value is tried as an integer first, with -1 marking "not an
                        // integer". When that fails, the value is read as a boolean and stored as
                        // 1 for true or 0 for false. For example, "3" stores 3 and "true" stores
                        // 1. "abc" makes ToBoolean throw, and so does "-1", because it converts to
                        // the marker value.
                        int maintPlanID = -1;

                        try
                        {
                            maintPlanID = System.Convert.ToInt32(myStr);
                        }
                        catch
                        {
                        }

                        if (maintPlanID == -1)
                        {
                            hashArguments["is_maintenance_plan"] = System.Convert.ToBoolean(myStr) ? 1 : 0;
                        }
                        else
                        {
                            hashArguments["is_maintenance_plan"] = maintPlanID;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_maintenance_plan. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Stored as an int when present. When the field is absent nothing is stored, and
                // the local default of 1 is not written to the table.
                if (hashArguments.Contains("is_numberofactivationsperkey") == false)
                {
                    string numKey = QlmProvider.RequestQueryStringEx(context.Request, "is_numberofactivationsperkey");
                    if (numKey.Length == 0)
                    {
                        numKey = QlmProvider.RequestForm(context.Request, "is_numberofactivationsperkey");
                    }

                    if (numKey.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref numKey);
                        numberOfActivationsPerKey = System.Convert.ToInt32(numKey);
                        hashArguments["is_numberofactivationsperkey"] = numberOfActivationsPerKey;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_numberofactivationsperkey. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_licensemodel") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_licensemodel");
                    if (string.IsNullOrEmpty(myStr))
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_licensemodel");
                    }

                    if (!string.IsNullOrEmpty(myStr))
                    {
                        // The text is lowercased and then passed to the case-sensitive Enum.Parse,
                        // so it matches only ELicenseModel member names that are written in
                        // lowercase. Numeric strings are also accepted by Enum.Parse. The enum is
                        // stored as an int. This block doesn't call ParseSpecialCharacters.
                        myStr = myStr.ToLower();
                        licenseModel = (int)Enum.Parse(typeof(QlmAspService.ELicenseModel), myStr);
                        hashArguments["is_licensemodel"] = licenseModel;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_licensemodel. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Same boolean rule as is_floating: only "true" or "false" convert.
                if (hashArguments.Contains("is_revoke") == false)
                {
                    string myBool = QlmProvider.RequestQueryStringEx(context.Request, "is_revoke");
                    if (string.IsNullOrEmpty(myBool))
                    {
                        myBool = QlmProvider.RequestForm(context.Request, "is_revoke");
                    }

                    if (!string.IsNullOrEmpty(myBool))
                    {
                        ParseSpecialCharacters(hashArguments, ref myBool);
                        bool autoRevoke = System.Convert.ToBoolean(myBool);
                        hashArguments["is_revoke"] = autoRevoke;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_revoke. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_orderstatus") == false)
                {
                    string myStr = QlmProvider.RequestQueryStringEx(context.Request, "is_orderstatus");
                    if (string.IsNullOrEmpty(myStr))
                    {
                        myStr = QlmProvider.RequestForm(context.Request, "is_orderstatus");
                    }

                    if (!string.IsNullOrEmpty(myStr))
                    {
                        // Parsed without lowercasing, so the text must match an EOrderStatus name
                        // exactly or be a number. The enum value itself is stored, not an int as
                        // for the license model, and ParseSpecialCharacters is not applied.
                        orderStatus = (QlmAspService.EOrderStatus)Enum.Parse(typeof(QlmAspService.EOrderStatus), myStr);
                        hashArguments["is_orderstatus"] = orderStatus;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_orderstatus. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_legacykey") == false)
                {
                    // The legacy key is stored exactly as read; ParseSpecialCharacters is not
                    // applied to it.
                    legacyKey = QlmProvider.RequestQueryStringEx(context.Request, "is_legacykey");
                    if (legacyKey.Length == 0)
                    {
                        legacyKey = QlmProvider.RequestForm(context.Request, "is_legacykey");
                    }
                    if (legacyKey.Length > 0)
                    {
                        hashArguments["is_legacykey"] = legacyKey;
                    }
                }
            }
            catch (Exception e)
            {

                sb.Append("Error extracting is_legacykey. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Unlike the legacy key, this value goes through ParseSpecialCharacters before
                // being stored.
                if (hashArguments.Contains("is_deactivation_code") == false)
                {
                    deactivationCode = QlmProvider.RequestQueryStringEx(context.Request, "is_deactivation_code");
                    if (deactivationCode.Length == 0)
                    {
                        deactivationCode = QlmProvider.RequestForm(context.Request, "is_deactivation_code");
                    }
                    if (deactivationCode.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref deactivationCode);
                        hashArguments["is_deactivation_code"] = deactivationCode;
                    }
                }
            }
            catch (Exception e)
            {

                sb.Append("Error extracting is_deactivation_code. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Another true/false flag, stored as a bool.
                if (hashArguments.Contains("is_logrelease") == false)
                {
                    string myBool = QlmProvider.RequestQueryStringEx(context.Request, "is_logrelease");
                    if (string.IsNullOrEmpty(myBool))
                    {
                        myBool = QlmProvider.RequestForm(context.Request, "is_logrelease");
                    }

                    if (!string.IsNullOrEmpty(myBool))
                    {
                        ParseSpecialCharacters(hashArguments, ref myBool);
                        bool logRelease = System.Convert.ToBoolean(myBool);
                        hashArguments["is_logrelease"] = logRelease;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_logrelease. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                if (hashArguments.Contains("is_maxreleasecount") == false)
                {
                    string maxReleaseCountString = QlmProvider.RequestQueryStringEx(context.Request, "is_maxreleasecount");
                    if (maxReleaseCountString.Length == 0)
                    {
                        maxReleaseCountString = QlmProvider.RequestForm(context.Request, "is_maxreleasecount");
                    }
                    if (maxReleaseCountString.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref maxReleaseCountString);
                        // Stored as an int. The local's starting value of -3 is only a
                        // placeholder, overwritten before storing.
                        maxReleaseCount = System.Convert.ToInt32(maxReleaseCountString);
                        hashArguments["is_maxreleasecount"] = maxReleaseCount;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_maxreleasecount. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Same handling as the release count, stored under is_maxreleaseperiod.
                if (hashArguments.Contains("is_maxreleaseperiod") == false)
                {
                    string maxReleasePeriodString = QlmProvider.RequestQueryStringEx(context.Request, "is_maxreleaseperiod");
                    if (maxReleasePeriodString.Length == 0)
                    {
                        maxReleasePeriodString = QlmProvider.RequestForm(context.Request, "is_maxreleaseperiod");
                    }
                    if (maxReleasePeriodString.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref maxReleasePeriodString);
                        maxReleasePeriod = System.Convert.ToInt32(maxReleasePeriodString);
                        hashArguments["is_maxreleaseperiod"] = maxReleasePeriod;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_maxreleaseperiod. " + e.Message);
                sb.AppendLine();
            }

            try
            {
                // Same true/false rule as the other flags; "0" or "no" throws and is recorded.
                if (hashArguments.Contains("is_allow_quantity_mismatch") == false)
                {
                    string myBool = QlmProvider.RequestQueryStringEx(context.Request, "is_allow_quantity_mismatch");
                    if (string.IsNullOrEmpty(myBool))
                    {
                        myBool = QlmProvider.RequestForm(context.Request, "is_allow_quantity_mismatch");
                    }

                    if (!string.IsNullOrEmpty(myBool))
                    {
                        ParseSpecialCharacters(hashArguments, ref myBool);
                        bool allowQtyMismatch = System.Convert.ToBoolean(myBool);
                        hashArguments["is_allow_quantity_mismatch"] = allowQtyMismatch;
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append("Error extracting is_allow_quantity_mismatch. " + e.Message);
                sb.AppendLine();
            }

            // Assigned even when sb is empty, so a successful parse clears any message the caller
            // passed in.
            errorMessage = sb.ToString();
        }

        /// <summary>
        /// This helper function allows getting a query field from merged data
        /// </summary>
        /// <param name="request"></param>
        /// <param name="strField"></param>
        /// <returns></returns>
        protected static string RequestQueryStringEx(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
        {
            string returnValue = string.Empty;
            try
            {
                // Try reading if from the request context so HttpQueryParser value is the one used first
                var context = request.HttpContext;
                // Any failure while reading the merged data is swallowed. A missing,
                // non-collection or empty merged value falls through to the raw query.
                if (context?.Items != null && context.Items.TryGetValue("MergedQueryParameters", out var merged))
                {
                    if (merged is NameValueCollection merged2)
                    {
                        returnValue = merged2[strField];
                        if (!string.IsNullOrEmpty(returnValue))
                        {
                            return returnValue;
                        }
                    }
                }
            }
            catch { }
            try
            {
                // For a missing key, Query yields an empty StringValues, whose ToString is an
                // empty string. Several values for one key are joined with commas.
                returnValue = request.Query[strField].ToString();
            }
            catch
            {
                // do nothing
            }

            // Normalizes to an empty string, so this method never returns null on any path.
            if (returnValue == null)
            {
                returnValue = string.Empty;
            }

            // if for some reason the previous fields are not found
            // try checking if the query variables follow the new
            // specification in such a way that the ampersand "&"
            // became "&amp;". If so, repeat the function search
            if (returnValue.Length == 0 && strField.IndexOf("amp;") == -1)
            {
                // The retry runs at most once, because the prefixed name already contains "amp;".
                // For example, is_email is retried as amp;is_email, merged data included. If that
                // is also empty, the empty string is returned.
                strField = "amp;" + strField;
                return QlmProvider.RequestQueryStringEx(request, strField);
            }

            return returnValue;
        }

        /// <summary>
        /// This helper function allows parsing special characters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static bool ParseSpecialCharacters(Hashtable hashArguments, ref string value)
        {
            bool found = false;
            try
            {
                // Only values containing the marker string from the string table are changed. The
                // value is split at '?', and the part before it replaces value. The first
                // name=value pair after the '?' is added to the table when that name is new and
                // the value is non-empty. For example, with the marker present, "12?is_vendor=abc"
                // becomes "12", and is_vendor is stored as "abc" if it was not yet set.
                if ((IsUtils.IsStr.IsNull(value) == false) && value.IndexOf(StringTable.GetResourceString(256821)) != -1)
                {
                    found = true;
                    // With RemoveEmptyEntries, a value starting with '?' loses its first part.
                    // Reading questions[1] can then throw, which is swallowed after value has
                    // already been shortened, and the method still returns true.
                    string[] questions = value.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
                    value = questions[0];
                    string[] equalSigns = questions[1].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if ((hashArguments.Contains(equalSigns[0]) == false) &&
                        IsUtils.IsStr.Length(equalSigns[1]) > 0)
                    {
                        // The added value stays a string. Later readers may therefore find a
                        // string under a key that ParseHttpQuery would otherwise store as an int
                        // or bool, and the later block for that key skips it.
                        hashArguments[equalSigns[0]] = equalSigns[1];
                    }
                }
            }
            catch
            {
            }

            // True whenever the marker was found, even if no pair was added.
            return found;
        }

        /// <summary>
        /// Helper function to extract an argument from a hashtable
        /// </summary>
        /// <param name="hashArguments"></param>
        /// <param name="argumentName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int ExtractArgument(Hashtable hashArguments, string argumentName, int defaultValue)
        {
            // Only this overload lowercases the name, through IsStr.SafeLower; the bool and string
            // overloads look the name up exactly as given. The stored object is unboxed directly,
            // so it must be a boxed int. A string stored under the key throws InvalidCastException
            // here.
            argumentName = IsStr.SafeLower(argumentName);
            if (hashArguments.Contains(argumentName))
            {
                return (int)hashArguments[argumentName];
            }

            return defaultValue;
        }

        /// <summary>
        /// Helper function to extract an argument from a hashtable
        /// </summary>
        /// <param name="hashArguments"></param>
        /// <param name="argumentName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool ExtractArgument(Hashtable hashArguments, string argumentName, bool defaultValue)
        {
            if (hashArguments.Contains(argumentName))
            {
                // The stored object must be a boxed bool. The IsBool values that ParseHttpQuery
                // stores for the activation-key flag are a different type.
                return (bool)hashArguments[argumentName];
            }

            return defaultValue;
        }

        /// <summary>
        /// Helper function to extract an argument from a hashtable
        /// </summary>
        /// <param name="hashArguments"></param>
        /// <param name="argumentName"></param>
        /// <returns></returns>
        public static string ExtractArgument(Hashtable hashArguments, string argumentName)
        {
            if (hashArguments.Contains(argumentName))
            {
                // An absent key yields an empty string. A present one is passed through
                // IsStr.ValidString, whatever its stored type.
                return IsUtils.IsStr.ValidString(hashArguments[argumentName]);
            }

            return string.Empty;
        }

        /// <summary>
        /// Helper function to extract parameters from the arguments hashtable
        /// NOTE: this is a helper function, it doesn't check whether or not value is null
        /// </summary>
        /// <param name="hashArguments"></param>
        /// <param name="dateTimeFormat"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        public static void ExtractArguments(Hashtable hashArguments, string dateTimeFormat,
            ref int productID, ref int majorVersion, ref int minorVersion,
            ref string vendor, ref string qlmVersion, ref int[] features,
            ref string userData1, ref string affiliateID,
            ref bool useMultipleActivationsKey, ref string activationKey, ref int expiryDuration,
            ref DateTime expiryDate, ref bool floating, ref int quantity,
            ref int numberOfActivationsPerKey, ref int licenseModel, ref IsUtils.IsBool revoke, ref QlmAspService.EOrderStatus orderStatus)
        {
            // Every output is ref and changes only when its key is present and its conversion
            // succeeds, so callers should preload defaults. All key names come from the string
            // table.
            if (hashArguments.Contains(StringTable.GetResourceString(256992)))
            {
                qlmVersion = IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(256992)]);
            }

            if (hashArguments.Contains(StringTable.GetResourceString(256937)))
            {
                try
                {
                    // Features may be stored either as an int[] or as text. The direct cast is
                    // tried first, then the text is parsed. If both fail, features keeps its
                    // incoming value.
                    features = (int[])hashArguments[StringTable.GetResourceString(256937)];
                }
                catch (Exception)
                {
                    try
                    {
                        features = QlmProduct.GetSelectedFeatures(IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(256937)]));
                    }
                    catch
                    {
                        // do nothing
                    }
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201332)))
            {
                userData1 = IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(201332)]);
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201313)))
            {
                affiliateID = IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(201313)]);
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201274)))
            {
                vendor = IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(201274)]);
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201264)))
            {
                try
                {
                    productID = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(201264)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201251)))
            {
                try
                {
                    majorVersion = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(201251)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201235)))
            {
                try
                {
                    minorVersion = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(201235)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(201219)))
            {
                try
                {
                    useMultipleActivationsKey = IsUtils.IsBool.ConvertToBool(
                        IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(201219)]));
                }
                catch
                {
                    // do nothing
                }
            }

            // Both keys write the same output. When both are present, this second one decides the
            // result.
            if (hashArguments.Contains(StringTable.GetResourceString(196750)))
            {
                try
                {
                    useMultipleActivationsKey = IsUtils.IsBool.ConvertToBool(
                        IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(196750)]));
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(197795)))
            {
                activationKey = IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(197795)]);
            }

            if (hashArguments.Contains(StringTable.GetResourceString(210605)))
            {
                try
                {
                    expiryDuration = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(210605)]);
                }
                catch
                {
                    // do nothing
                }
            }

            // Unlike the other fields, a failure in the string fallback below isn't caught in this
            // method and reaches the caller.
            if (hashArguments.Contains(StringTable.GetResourceString(210590)))
            {
                try
                {
                    // if it was passed using ECI syntax then should be of type System.DateTime
                    expiryDate = (DateTime)hashArguments[StringTable.GetResourceString(210590)];
                }
                catch (Exception)
                {
                    // if it was passed as part of a URL then it should be a string
                    expiryDate = IsUtils.IsDate.ParseDate(IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(210590)]), dateTimeFormat);
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(210579)))
            {
                try
                {
                    floating = IsUtils.IsBool.ConvertToBool(
                        IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(210579)]));
                }
                catch
                {
                    // do nothing
                }
            }

            // The first key is preferred. The second is read only when the first is absent, not
            // when the first fails to convert.
            if (hashArguments.Contains(StringTable.GetResourceString(210263)))
            {
                try
                {
                    quantity = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(210263)]);
                }
                catch
                {
                    // do nothing
                }
            }
            else if (hashArguments.Contains(StringTable.GetResourceString(210251)))
            {
                try
                {
                    quantity = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(210251)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(212846)))
            {
                try
                {
                    numberOfActivationsPerKey = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(212846)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(212942)))
            {
                try
                {
                    licenseModel = IsUtils.IsInt.ConvertToInt(hashArguments[StringTable.GetResourceString(212942)]);
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(212534)))
            {
                try
                {
                    // The boolean reading is turned into 0 or 1 with Convert.ToInt32, and that
                    // number is cast to IsBool.
                    revoke = (IsUtils.IsBool)Convert.ToInt32(IsUtils.IsBool.ConvertToBool(
                        IsUtils.IsStr.ValidString(hashArguments[StringTable.GetResourceString(212534)])));
                }
                catch
                {
                    // do nothing
                }
            }

            if (hashArguments.Contains(StringTable.GetResourceString(212491)))
            {
                try
                {
                    // The stored object must be a boxed EOrderStatus. Otherwise the cast fails,
                    // and orderStatus keeps its incoming value.
                    orderStatus = (QlmAspService.EOrderStatus)hashArguments[StringTable.GetResourceString(212491)];
                }
                catch
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Will return true if it finds the product and the properties are parsed
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="argument"></param>
        /// <param name="enforce"></param>
        /// <param name="serializeProperties"></param>
        /// <returns></returns>
        /// This function will parse product properties such as capacity or usage. So usage can be in the format decrement = -1, increment = 2.
        /// The arg property = Thread%decrement=-1%yyyy-MM-dd
        public static bool ParseProductProperties(QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion,
            int minorVersion, string argument, QlmLicenseLib.EProductPropertyEnforce enforce, out string serializeProperties)
        {
            QlmLicenseLib.IQlmProductProperties newItems = null;
            string[] items = null;
            int index = 0;
            QlmLicenseLib.IQlmProductProperty item = null;

            // by default initialize with empty string so that if something goes wrong
            // the caller won't get a strange value to deserialize
            bool returnValue = false;
            serializeProperties = string.Empty;
            // An empty argument or a productID of -1 skips all work and returns false with an
            // empty string.
            if (string.IsNullOrEmpty(argument) == false &&
                productID != -1)
            {
                try
                {
                    // The product must exist and define at least one property. Otherwise nothing
                    // is parsed and false is returned.
                    QlmProduct product = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
                    if (product != null && product.ProductProperties.Count > 0)
                    {
                        string[] separators = new string[] { StringTable.GetResourceString(205663) };
                        // Items are split on a separator from the string table, and empty items
                        // are dropped.
                        string[] myItems = argument.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                        newItems = new QlmLicenseLib.QlmProductProperties();
                        items = myItems;
                        for (index = 0; index < items.Length; index++)
                        {
                            // ParseItem returns null for items that don't name a defined property,
                            // and those items are left out.
                            item = ParseItem(items[index], product.ProductProperties, enforce);
                            if (item != null)
                            {
                                newItems.Properties.Add(item);
                            }
                        }

                        // True is returned once serialization succeeds, even if no item matched
                        // and the collection is empty. Any exception before this point leaves
                        // serializeProperties empty and returns false.
                        serializeProperties = newItems.Serialize();
                        returnValue = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Will parse properties of the format: Thread%decrement=-1%yyyy-MM-dd
        /// and return the IQlmProductProperty object
        /// </summary>
        /// <param name="item"></param>
        /// <param name="productProperties"></param>
        /// <returns></returns>
        public static QlmLicenseLib.IQlmProductProperty ParseItem(string item, QlmLicenseLib.QlmProductProperties productProperties, QlmLicenseLib.EProductPropertyEnforce enforce)
        {
            string[] separators = null;
            QlmLicenseLib.IQlmProductProperty property = null;

            // format of string is:  item%value%date
            // e.g. Thread%decrement=-1%yyyy-MM-dd
            separators = new string[] { StringTable.GetResourceString(205026) };
            // RemoveEmptyEntries drops empty parts. A trailing separator with no date still leaves
            // two parts, and prop[1] is never empty, so propValue[0] below always has a character
            // to read.
            string[] prop = item.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (prop.Length >= 2)
            {
                separators = new string[] { StringTable.GetResourceString(205004) };
                string[] propName = prop[0].Split(separators, StringSplitOptions.RemoveEmptyEntries);
                // The first part must split into exactly two pieces, which GetProperty uses to
                // find the defined property. More or fewer pieces return null.
                if (propName.Length == 2)
                {
                    // A null result from GetProperty is returned unchanged, and the caller drops
                    // it.
                    property = productProperties.GetProperty(propName[0], propName[1]);

                    // parse potential , cases:
                    // Thread%9%yyyy-MM-dd or Thread%+1% or Thread%-10% or Thread%decrement=-1% or Thread%increment=-1%yyyy-MM-dd
                    if (property != null)
                    {
                        try
                        {
                            string propValue = prop[1];
                            // currently we only parse count or capacity properties
                            if (string.Equals(property.Type, StringTable.GetResourceString(206546)))
                            {
                                if (propValue[0] == '+')
                                {
                                    property.Operation = QlmLicenseLib.EProductPropertyOperation.Increment;
                                    propValue = propValue.Substring(1);
                                }
                                else if (propValue[0] == '-')
                                {
                                    property.Operation = QlmLicenseLib.EProductPropertyOperation.Decrement;
                                    propValue = propValue.Substring(1);
                                }
                            }

                            property.PropValue = propValue;
                            // A date is read only when there are exactly three parts. It is tried
                            // against one format and then a second, both with the invariant
                            // culture. If both fail, the outer catch ends parsing. PropValue and
                            // Operation are already set, so the property is still returned,
                            // without a date or an enforce value.
                            if (prop.Length == 3)
                            {
                                try
                                {
                                    property.ExpiryDate = DateTime.ParseExact(prop[2], StringTable.GetResourceString(206531), System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    property.ExpiryDate = DateTime.ParseExact(prop[2], StringTable.GetResourceString(206520), System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            // Passing NotParsed keeps the property's existing Enforce value.
                            if (enforce != QlmLicenseLib.EProductPropertyEnforce.NotParsed)
                            {
                                property.Enforce = enforce;
                            }
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                }
            }

            return property;
        }

        /// <summary>
        /// This helper function allows getting a form field
        /// </summary>
        /// <param name="request"></param>
        /// <param name="strField"></param>
        /// <returns></returns>
        public static string RequestForm(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
        {
            string returnValue = string.Empty;
            try
            {
                // Reading Form throws when the request body isn't form data. Any such exception
                // yields an empty string.
                returnValue = (string)request.Form[strField];
            }
            catch
            {
                returnValue = string.Empty;
            }

            if (returnValue == null)
            {
                returnValue = string.Empty;
            }
            else
            {
                // Apostrophes are replaced by spaces, so "a'b" comes back as "a b". Values read
                // through RequestQueryStringEx are not changed this way.
                returnValue = returnValue.Replace("'", " ");
            }

            return returnValue;
        }

        /// <summary>
        /// This function will check the query string first, then it will proceed to read the form variables
        /// </summary>
        /// <param name="request"></param>
        /// <param name="strField"></param>
        /// <returns></returns>
        public static string RequestGetFieldValue(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
        {
            // The form is consulted only when the query side, including merged data and the "amp;"
            // retry, gives an empty string.
            string returnValue = QlmProvider.RequestQueryStringEx(request, strField);
            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = QlmProvider.RequestForm(request, strField);
            }

            return returnValue;
        }

        /// <summary>
        /// This function will check the query string first, then it will proceed to read the form variables
        /// </summary>
        /// <param name="request"></param>
        /// <param name="strField"></param>
        /// <returns></returns>
        public static bool RequestGetFieldValue(Microsoft.AspNetCore.Http.HttpRequest request, string strField, bool defaultValue)
        {
            bool returnValue = defaultValue;
            string retVal = RequestGetFieldValue(request, strField);
            if (!string.IsNullOrEmpty(retVal))
            {
                try
                {
                    // The default is returned when the field is empty or isn't "true" or "false".
                    returnValue = Convert.ToBoolean(retVal);
                }
                catch
                {
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Transfer a NameValueCollection to a hashtable
        /// </summary>
        /// <param name="nvc"></param>
        /// <param name="hashArguments"></param>
        public static void TransferNvcToHashtable(NameValueCollection nvc, Hashtable hashArguments)
        {
            // Entries already in the table win. Each new name receives the collection's value for
            // that name, which joins several values with commas.
            foreach (string name in nvc)
            {
                try
                {
                    if (hashArguments.Contains(name) == false)
                    {
                        hashArguments[name] = nvc[name];
                    }
                }
                catch
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Merges two NameValueCollections together
        /// </summary>
        /// <param name="nvc1"></param>
        /// <param name="nvc2"></param>
        public static NameValueCollection MergeNamedValueCollection(
          NameValueCollection nvc1,
          NameValueCollection nvc2)
        {
            // When one side is null, the other instance itself is returned rather than a copy.
            if (nvc1 == null)
            {
                return nvc2;
            }
            if (nvc2 == null)
            {
                return nvc1;
            }

            // Starts from a copy of nvc1, so nvc1's values win. A name from nvc2 is added only
            // when merged[s] is null. For example, nvc1 {a=1} and nvc2 {a=2, b=3} give {a=1, b=3}.
            NameValueCollection merged = new NameValueCollection(nvc1);
            foreach (string s in nvc2)
            {
                if (merged[s] == null)
                {
                    merged.Add(s, nvc2[s]);
                }
            }
            return merged;
        }
    }
}
