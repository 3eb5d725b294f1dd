/*
 * Holds one e-commerce provider's settings and a set of static helpers that turn an HTTP license
 * request into a Hashtable of typed arguments. ParseUrl first parses a compact "user_text" string
 * with ParseQueryString. ParseHttpQuery then fills only the keys still missing, reading each from
 * the query string or the form, so earlier sources win. Field lookups go through
 * RequestQueryStringEx and RequestForm, which return empty strings instead of throwing, and
 * ParseSpecialCharacters may split an extra "key=value" pair off a value after a "?".
 * ExtractArgument and ExtractArguments read the table back into typed values, and
 * ParseProductProperties with ParseItem turn "||"-separated items into serialized product
 * properties.
 */
#region Using Directives

using System;
using System.Text;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Globalization;
using Brilanor;
using QlmServerHelper;

#endregion

namespace QlmServerUtils
{
    /// <summary>
    /// Instances carry the provider configuration, and InitSettings copies it onto an
    /// ECommerceProvider. The static members touch no instance state and are called without an
    /// instance.
    /// </summary>
    public class QlmProvider
    {
        private const string strClassName = "QlmProvider";

        #region Fields

        /// <summary>
        /// The twelve configuration fields start as empty strings or false, but the constructor
        /// overwrites all of them, so a null constructor argument leaves its field null rather than
        /// empty.
        /// </summary>
        private string m_strProviderName = string.Empty;
        private string m_strProviderClass = string.Empty;
        private string m_strProviderDll = string.Empty;
        private string m_strUser = string.Empty;
        private string m_strPassword = string.Empty;
        private bool m_pwdEncrypted = false;
        private bool m_bEnabled = false;
        private string m_strURL = string.Empty;
        private string m_strAPIKey = string.Empty;
        private string m_strSharedKey = string.Empty;
        private string m_strQlmActivationKey = string.Empty;
        private string m_strQlmComputerKey = string.Empty;
        /// <summary>
        /// Unlike the other fields this one starts as null. The constructor does not set it and
        /// Equals does not compare it, so it is only reached through the Diff property.
        /// </summary>
        private string m_strDiff;

        public QlmProvidersMgr providersMgr = null;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Plain accessor for m_strDiff. Neither Equals nor InitSettings reads this value.
        /// </summary>
        public string Diff
        {
            get { return m_strDiff; }
            set { m_strDiff = value; }
        }

        #endregion // Properties


        #region Construction
        /// <summary>
        /// Each string argument is trimmed only when it is non-null and non-empty, so null stays
        /// null and "  acme " is stored as "acme". The two booleans are copied unchanged, and Diff
        /// and providersMgr keep their defaults.
        /// </summary>
        public QlmProvider(string providerName,
                           string providerClass, string providerDll,
                           string user, string pwd, bool pwdEncrypted,
                           bool enabled,
                           string url,
                           string apiKey, string sharedKey,
                           string qlmActivationKey, string qlmComputerKey)
        {
            // The IsNullOrEmpty test before each Trim is what keeps a null argument from throwing
            // a NullReferenceException; the same guard repeats for every string below.
            m_strProviderClass = providerClass;
            if (!string.IsNullOrEmpty(m_strProviderClass))
            {
                m_strProviderClass = m_strProviderClass.Trim();
            }

            m_strProviderDll = providerDll;
            if (!string.IsNullOrEmpty(m_strProviderDll))
            {
                m_strProviderDll = m_strProviderDll.Trim();
            }

            m_strProviderName = providerName;
            if (!string.IsNullOrEmpty(m_strProviderName))
            {
                m_strProviderName = m_strProviderName.Trim();
            }

            m_strUser = user;
            if (!string.IsNullOrEmpty(m_strUser))
            {
                m_strUser = m_strUser.Trim();
            }

            m_strPassword = pwd;
            if (!string.IsNullOrEmpty(m_strPassword))
            {
                m_strPassword = m_strPassword.Trim();
            }

            m_pwdEncrypted = pwdEncrypted;

            m_bEnabled = enabled;

            m_strURL = url;
            if (!string.IsNullOrEmpty(m_strURL))
            {
                m_strURL = m_strURL.Trim();
            }

            m_strAPIKey = apiKey;
            if (!string.IsNullOrEmpty(m_strAPIKey))
            {
                m_strAPIKey = m_strAPIKey.Trim();
            }

            m_strSharedKey = sharedKey;
            if (!string.IsNullOrEmpty(m_strSharedKey))
            {
                m_strSharedKey = m_strSharedKey.Trim();
            }

            m_strQlmActivationKey = qlmActivationKey;
            if (!string.IsNullOrEmpty(m_strQlmActivationKey))
            {
                m_strQlmActivationKey = m_strQlmActivationKey.Trim();
            }

            m_strQlmComputerKey = qlmComputerKey;
            if (!string.IsNullOrEmpty(m_strQlmComputerKey))
            {
                m_strQlmComputerKey = m_strQlmComputerKey.Trim();
            }
        } //QlmProvider  
        #endregion


        #region Overrides

        /// <summary>
        /// Return the provider name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the stored name as is, which is null when the constructor received null.
            return ProviderName;
        }


        /// <summary>
        /// Initialize the ECommerce Provider
        /// </summary>
        public void InitSettings(Brilanor.ECommerceProvider ep)
        {
            // ep must not be null, because this first assignment already dereferences it.
            // PwdEncrypted and Enabled are not passed on, so the password goes over exactly as
            // stored, whatever the PwdEncrypted flag says.
            ep.ProviderUrl = Url;
            ep.ProviderApiKey = ApiKey;
            ep.ProviderSharedKey = m_strSharedKey;
            ep.QlmActivationKey = m_strQlmActivationKey;
            ep.QlmComputerKey = m_strQlmComputerKey;

            ep.ValidUser = User;
            ep.ValidPassword = Password;
        }

        /// <summary>
        /// Check if two providers are equal.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a QlmProvider, including null, compares unequal.
            QlmProvider another = obj as QlmProvider;
            if (another == null)
            {
                return false;
            }

            // The twelve configured values are compared with string ==, which is ordinal and
            // case-sensitive. "Acme" and "acme" therefore differ, and a null value differs from an
            // empty one. Diff and providersMgr play no part in the comparison.
            return
                ((ProviderName == another.ProviderName) &&
                 (ProviderClass == another.ProviderClass) &&
                 (ProviderDll == another.ProviderDll) &&
                 (User == another.User) &&
                 (Password == another.Password) &&
                 (PwdEncrypted == another.PwdEncrypted) &&
                 (Enabled == another.Enabled) &&
                 (Url == another.Url) &&
                 (ApiKey == another.ApiKey) &&
                 (SharedKey == another.SharedKey) &&
                 (QlmActivationKey == another.QlmActivationKey) &&
                 (QlmComputerKey == another.QlmComputerKey)
				);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Provider Name property.
        /// </summary>
        public string ProviderName
        {
            get { return m_strProviderName; }
            // Unlike the constructor, every setter in this region stores the value untrimmed. A
            // value set here with surrounding spaces makes Equals report a difference against a
            // provider built with the trimmed text.
            set { m_strProviderName = value; }
        }

        /// <summary>
        /// Provider Class property.
        /// </summary>
        public string ProviderClass
        {
            get { return m_strProviderClass; }
            set { m_strProviderClass = value; }
        }


        /// <summary>
        /// Dll name property.
        /// </summary>
        public string ProviderDll
        {
            get { return m_strProviderDll; }
            set { m_strProviderDll = value; }
        }

        /// <summary>
        /// Username property.
        /// </summary>
        public string User
        {
            get { return m_strUser; }
            set { m_strUser = value; }
        }

        /// <summary>
        /// Password property.
        /// </summary>
        public string Password
        {
            // The password is kept as given. Whether it is encrypted is recorded only by the
            // separate PwdEncrypted flag, and nothing in this class converts it.
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        /// <summary>
        /// Password Encrypted property.
        /// </summary>
        public bool PwdEncrypted
        {
            get { return m_pwdEncrypted; }
            set { m_pwdEncrypted = value; }
        }


        /// <summary>
        /// Enable flag property.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        /// <summary>
        /// URL property.
        /// </summary>
        public string Url
        {
            get { return m_strURL; }
            set { m_strURL = value; }
        }

        /// <summary>
        /// API Key property.
        /// </summary>
        public string ApiKey
        {
            get { return m_strAPIKey; }
            set { m_strAPIKey = value; }
        }

        /// <summary>
        /// Shared Key property.
        /// </summary>
        public string SharedKey
        {
            get { return m_strSharedKey; }
            set { m_strSharedKey = value; }
        }

        /// <summary>
        /// QLM Activation Key property.
        /// </summary>
        public string QlmActivationKey
        {
            get { return m_strQlmActivationKey; }
            set { m_strQlmActivationKey = value; }
        }

        /// <summary>
        /// QLM Computer Key property.
        /// </summary>
        public string QlmComputerKey
        {
            get { return m_strQlmComputerKey; }
            set { m_strQlmComputerKey = value; }
        }

        #endregion

        #region Helper Routines

        public static Hashtable ParseUrl(HttpContext context, string dateTimeFormat, ref string errorMessage)
        {
            // Builds a fresh table on each call. Because ParseHttpQuery only fills keys that are
            // not yet present, pairs from user_text take priority over the is_ fields. For
            // example, user_text "pid=5&mj=2" sent together with is_productid=9 yields
            // is_productid 5.
            Hashtable hashArguments = new Hashtable();

            // When context or its Request is null, no user_text is read. ParseHttpQuery then
            // returns at once without assigning errorMessage, so the caller's incoming text stays
            // as it was.
            if (context != null && context.Request != null)
            {
                string strUserText = RequestQueryStringEx(context.Request, "user_text");
                if (string.IsNullOrEmpty(strUserText))
                {
                    strUserText = RequestForm(context.Request, "user_text");
                }

                // strUserText cannot be null here, because both lookup helpers return string.Empty
                // instead of null.
                if (strUserText.Length > 0)
                {
                    ParseQueryString(hashArguments, strUserText, dateTimeFormat);
                }
            }

            // errorMessage receives one line for each field that was found but failed to convert.
            ParseHttpQuery(context, hashArguments, dateTimeFormat, ref errorMessage);

            return hashArguments;
        }

        /// <summary>
        /// Reads a compact "&amp;"-separated list of short codes and stores each recognized one
        /// under its long is_ key. pid, mj, mn and eu become ints; vn, qv, ud and af stay strings;
        /// fe becomes a feature array; sa and ymp become IsBool values; ed becomes a DateTime.
        /// Unknown codes are ignored, and a repeated code overwrites the earlier value.
        /// </summary>
        protected static void ParseQueryString(Hashtable hashArguments, string queryString, string dateTimeFormat)
        {
            // Each piece has its own try. A piece with no value (queryPieces[1] missing) or a
            // non-numeric number is skipped, and the later pieces are still parsed. Nothing is
            // reported to the caller.
            try
            {
                // Empty entries are dropped, so "pid=5&&mj=2" yields the same two pieces as
                // "pid=5&mj=2".
                string[] queries = queryString.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

                int iProductId = -1;
                int iMajorVersion = -1;
                int iMinorVersion = -1;
                string strVendor = null;
                string strQlmVersion = null;
                int iExpDuration = -1;
                DateTime dtExpDate = DateTime.MinValue;
                
                int[] iFeatures;
                string strUserData1;
                string strAffiliateID;

                foreach (string query in queries)
                {
                    try
                    {
                    // The count of 2 splits at the first "=" only, so "ud=a=b" gives code "ud"
                    // with value "a=b". Empty pieces are removed, so "=5" gives the single piece
                    // "5", which matches no code and is ignored.
                    string[] queryPieces = query.Split(new string[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // Codes are compared case-sensitively, so "PID=5" is not recognized and is
                    // silently skipped.
                    if (queryPieces[0] == "pid")
                    {
                        iProductId = Convert.ToInt32(queryPieces[1]);
                        hashArguments["is_productid"] = iProductId;
                    }
                    else if (queryPieces[0] == "mj")
                    {
                        iMajorVersion = Convert.ToInt32(queryPieces[1]);
                        hashArguments["is_majorversion"] = iMajorVersion;
                    }
                    else if (queryPieces[0] == "mn")
                    {
                        iMinorVersion = Convert.ToInt32(queryPieces[1]);
                        hashArguments["is_minorversion"] = iMinorVersion;
                    }
                    else if (queryPieces[0] == "vn")
                    {
                        strVendor = queryPieces[1];
                        hashArguments["is_vendor"] = strVendor;
                    }
                    else if (queryPieces[0] == "qv")
                    {
                        strQlmVersion = queryPieces[1];
                        hashArguments["is_qlmversion"] = strQlmVersion;
                    }
                    else if (queryPieces[0] == "fe")
                    {
                        // Conversion of the feature text is left to
                        // QlmProduct.GetSelectedFeatures. If that call throws, only this piece is
                        // skipped.
                        iFeatures = QlmProduct.GetSelectedFeatures(queryPieces[1]);
                        hashArguments["is_features"] = iFeatures;
                    }
                    else if (queryPieces[0] == "ud")
                    {
                        strUserData1 = queryPieces[1];
                        hashArguments["is_userdata1"] = strUserData1;
                    }
                    else if (queryPieces[0] == "af")
                    {
                        strAffiliateID = queryPieces[1];
                        hashArguments["is_affiliateid"] = strAffiliateID;
                    }
                    else if (queryPieces[0] == "sa")
                    {
                        // "sa" is stored under is_usemultipleactivationskey. Its presence stops
                        // ParseHttpQuery from reading either activation-key field from the
                        // request.
                        IsUtils.IsBool mak = IsUtils.IsBool.ConvertToIsBool(queryPieces[1]);
                        hashArguments["is_usemultipleactivationskey"] = mak;
                    }
                    else if (queryPieces[0] == "eu")
                    {
                        iExpDuration = Convert.ToInt32(queryPieces[1]);
                        hashArguments["is_expduration"] = iExpDuration;
                    }
                    else if (queryPieces[0] == "ed")
                    {
                        // The expiry date is parsed with the caller's dateTimeFormat. A text that
                        // does not fit drops only this piece.
                        dtExpDate = IsUtils.IsDate.ParseDate(queryPieces[1], dateTimeFormat);
                        hashArguments["is_expdate"] = dtExpDate;
                    }
                    else if (queryPieces[0] == "yearly_maintenance_plan" ||
                             queryPieces[0] == "ymp")
                    {
                        // Both the long name and the short code "ymp" land under
                        // is_yearly_maintenance_plan. ParseHttpQuery never reads that key, so it
                        // can only come from user_text.
                        IsUtils.IsBool ymp = IsUtils.IsBool.ConvertToIsBool(queryPieces[1]);
                        hashArguments["is_yearly_maintenance_plan"] = ymp;
                    }
                    }
                    catch
                    {
                        // skip only this piece
                    }
                }
            }
            catch
            {
            }
        } //ParseQueryString


        /// <summary>
        /// For each known is_ field not already in hashArguments, the value is read from the query
        /// string, with the form as fallback. A found value goes through ParseSpecialCharacters, is
        /// converted and is stored. Each field has its own try, so a bad value only adds "Error
        /// extracting &lt;field&gt;. &lt;message&gt;" and a line break to error, and the later
        /// fields are still read. The fixed order matters because ParseSpecialCharacters can add a
        /// later field's key as a string, after which that field is no longer read from the
        /// request.
        /// </summary>
        protected static void ParseHttpQuery(HttpContext context, Hashtable hashArguments, string dateTimeFormat,
                                                ref string errorMessage)
        {
            // These locals only carry a converted value into the table, and their starting values
            // such as -1 or -3 are never stored. A missing field therefore means a missing key,
            // not a default value.
            int iProductId = -1;
            int iMajorVersion = -1;
            int iMinorVersion = -1;
            int[] iFeatures;
            string strUserData1;
            string strAffiliateID;
            string strVendor;
            string strQlmVersion;
            IsUtils.IsBool useMultipleActivationsKeys = IsUtils.IsBool.IsNotSet;

            int iExpDuration = -1;
            DateTime dtExpDate = DateTime.MinValue;
            int iMaintDuration = -1;
            DateTime dtMaintDate = DateTime.MinValue;
            int iQuantity = -1;
            int iActivationsPerKey = 1;
            int iLicenseModel = 0;
            QlmAspService.EOrderStatus orderStatus = QlmAspService.EOrderStatus.ENone;
            string strLegacyKey = string.Empty;
            string strDeactivationCode = string.Empty;
            int iMaxReleaseCount = -3;
            int iMaxReleasePeriod = -3;

            // Collects one line per failed field. The text is copied to errorMessage at the end.
            StringBuilder error = new StringBuilder();

            // This return happens before errorMessage is assigned, so with a null context or
            // request the caller's value is kept.
            if (context == null || context.Request == null)
            {
                return;
            }


            try
            {
                // is_qlmversion
                if (!hashArguments.Contains("is_qlmversion"))
                {
                    strQlmVersion = RequestQueryStringEx(context.Request, "is_qlmversion");
                    if (string.IsNullOrEmpty(strQlmVersion))
                    {
                        strQlmVersion = RequestForm(context.Request, "is_qlmversion");
                    }
                    // strQlmVersion cannot be null here, because both helpers return an empty
                    // string instead of null.
                    if (strQlmVersion.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strQlmVersion);
                        hashArguments["is_qlmversion"] = strQlmVersion;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_qlmversion. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_features
                if (!hashArguments.Contains("is_features"))
                {
                    string strFeatures = RequestQueryStringEx(context.Request, "is_features");
                    if (strFeatures.Length == 0)
                    {
                        strFeatures = RequestForm(context.Request, "is_features");
                    }
                    if (strFeatures.Length != 0)
                    {
                        // This inner catch swallows feature conversion failures. A bad is_features
                        // value therefore leaves the key absent without adding an error line,
                        // unlike the numeric fields.
                        try
                        {
                            ParseSpecialCharacters(hashArguments, ref strFeatures);
                            iFeatures = QlmProduct.GetSelectedFeatures(strFeatures);
                            hashArguments["is_features"] = iFeatures;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_features. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_userdata1
                if (!hashArguments.Contains("is_userdata1"))
                {
                    strUserData1 = RequestQueryStringEx(context.Request, "is_userdata1");
                    if (strUserData1.Length == 0)
                    {
                        strUserData1 = RequestForm(context.Request, "is_userdata1");
                    }
                    if (strUserData1.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strUserData1);
                        hashArguments["is_userdata1"] = strUserData1;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_userdata1. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_externaluserid
                if (!hashArguments.Contains("is_externaluserid"))
                {
                    string strExternalUserID = RequestQueryStringEx(context.Request, "is_externaluserid");
                    if (strExternalUserID.Length == 0)
                    {
                        strExternalUserID = RequestForm(context.Request, "is_externaluserid");
                    }
                    if (strExternalUserID.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strExternalUserID);
                        hashArguments["is_externaluserid"] = strExternalUserID;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_externalUserID. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_affiliateid
                if (!hashArguments.Contains("is_affiliateid"))
                {
                    strAffiliateID = RequestQueryStringEx(context.Request, "is_affiliateid");
                    if (strAffiliateID.Length == 0)
                    {
                        strAffiliateID = RequestForm(context.Request, "is_affiliateid");
                    }
                    if (strAffiliateID.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strAffiliateID);
                        hashArguments["is_affiliateid"] = strAffiliateID;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_affiliateid. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_vendor
                if (!hashArguments.Contains("is_vendor"))
                {
                    strVendor = RequestQueryStringEx(context.Request, "is_vendor");
                    if (strVendor.Length == 0)
                    {
                        strVendor = RequestForm(context.Request, "is_vendor");
                    }

                    // There is no length check before storing here. is_vendor is written even when
                    // neither the query nor the form holds it, so after this block the key holds
                    // an empty string whenever no earlier step set it.
                    ParseSpecialCharacters(hashArguments, ref strVendor);
                    hashArguments["is_vendor"] = strVendor;
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_vendor. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_productid, is_majorversion and is_minorversion all follow the same steps and
                // use Convert.ToInt32. "12" becomes 12, while "12.0" or "abc" throws, is reported
                // in error and leaves the key absent.
                if (!hashArguments.Contains("is_productid"))
                {
                    string strProductId = RequestQueryStringEx(context.Request, "is_productid");
                    if (strProductId.Length == 0)
                    {
                        strProductId = RequestForm(context.Request, "is_productid");
                    }
                    if (strProductId.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strProductId);
                        // Convert.ToInt32 on a string accepts a leading sign and surrounding white
                        // space. Text beyond the Int32 range throws OverflowException, which is
                        // reported like any other failure.
                        iProductId = Convert.ToInt32(strProductId);
                        hashArguments["is_productid"] = iProductId;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_productid. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_majorversion"))
                {
                    string strMajorVersion = RequestQueryStringEx(context.Request, "is_majorversion");
                    if (strMajorVersion.Length == 0)
                    {
                        strMajorVersion = RequestForm(context.Request, "is_majorversion");
                    }
                    if (strMajorVersion.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMajorVersion);
                        iMajorVersion = Convert.ToInt32(strMajorVersion);
                        hashArguments["is_majorversion"] = iMajorVersion;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_majorversion. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_minorversion"))
                {
                    string strMinorVersion = RequestQueryStringEx(context.Request, "is_minorversion");
                    if (strMinorVersion.Length == 0)
                    {
                        strMinorVersion = RequestForm(context.Request, "is_minorversion");
                    }
                    if (strMinorVersion.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMinorVersion);
                        iMinorVersion = Convert.ToInt32(strMinorVersion);
                        hashArguments["is_minorversion"] = iMinorVersion;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_minorversion. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // The two activation-key names share one slot, so if either key is already present
                // neither is read. The multiple-keys name is tried in the query and then the form,
                // and the single-key name is tried only when both of those are empty. Whichever
                // text is found is stored under is_usemultipleactivationskey, so
                // is_usesingleactivationkey=true ends up stored the same way as
                // is_usemultipleactivationskey=true.
                if (!hashArguments.Contains("is_usemultipleactivationskey") &&
                    !hashArguments.Contains("is_usesingleactivationkey"))
                {
                    useMultipleActivationsKeys = IsUtils.IsBool.IsNotSet;
                    string strUseMak = RequestQueryStringEx(context.Request, "is_usemultipleactivationskey");
                    if (strUseMak.Length == 0)
                    {
                        strUseMak = RequestForm(context.Request, "is_usemultipleactivationskey");
                    }

                    // Check if Single Activation Key
                    if (strUseMak.Length == 0)
                    {
                        strUseMak = RequestQueryStringEx(context.Request, "is_usesingleactivationkey");
                        if (strUseMak.Length == 0)
                        {
                            strUseMak = RequestForm(context.Request, "is_usesingleactivationkey");
                        }
                    }

                    if (strUseMak.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strUseMak);
                        // A text that ConvertToIsBool rejects is stored as IsNotSet instead of
                        // being reported, so the key is still added.
                        try
                        {
                            useMultipleActivationsKeys = IsUtils.IsBool.ConvertToIsBool(strUseMak);
                        }
                        catch
                        {
                            useMultipleActivationsKeys = IsUtils.IsBool.IsNotSet;
                        }
                        hashArguments["is_usemultipleactivationskey"] = useMultipleActivationsKeys;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_usemultipleactivationskey. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_avkey
                if (!hashArguments.Contains("is_avkey"))
                {
                    // The inner catch rethrows with its own prefix, so a failure here reaches
                    // error as "Error extracting is_avkey. Exception setting is_avkey. " followed
                    // by the original message. The same nesting is used for is_pckey, is_pcid,
                    // is_computer_name, is_email and is_authcode.
                    try
                    {
                        string strActivationKey = RequestQueryStringEx(context.Request, "is_avkey");
                        if (strActivationKey.Length == 0)
                        {
                            strActivationKey = RequestForm(context.Request, "is_avkey");
                        }
                        if (strActivationKey.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref strActivationKey);
                            hashArguments["is_avkey"] = strActivationKey;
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
                error.Append("Error extracting is_avkey. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_pckey
                if (!hashArguments.Contains("is_pckey"))
                {
                    try
                    {
                        string strImmutableKey = RequestQueryStringEx(context.Request, "is_pckey");
                        if (strImmutableKey.Length == 0)
                        {
                            strImmutableKey = RequestForm(context.Request, "is_pckey");
                        }
                        if (strImmutableKey.Length > 0)
                        {
                            ParseSpecialCharacters(hashArguments, ref strImmutableKey);
                            hashArguments["is_pckey"] = strImmutableKey;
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
                error.Append("Error extracting is_pckey. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_pcid
                if (!hashArguments.Contains("is_pcid"))
                {
                    try
                    {
                        string strPCID = RequestQueryStringEx(context.Request, "is_pcid");

                        // From is_pcid onward the checks use IsNullOrEmpty instead of Length. Both
                        // forms behave alike, because the lookup helpers never return null.
                        if (string.IsNullOrEmpty(strPCID))
                        {
                            strPCID = RequestForm(context.Request, "is_pcid");
                        }

                        if (!string.IsNullOrEmpty(strPCID))
                        {
                            ParseSpecialCharacters(hashArguments, ref strPCID);
                            hashArguments["is_pcid"] = strPCID;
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
                error.Append("Error extracting is_pcid. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_computer
                if (!hashArguments.Contains("is_computer_name"))
                {
                    try
                    {
                        string strComputer = RequestQueryStringEx(context.Request, "is_computer_name");

                        if (string.IsNullOrEmpty(strComputer))
                        {
                            strComputer = RequestForm(context.Request, "is_computer_name");
                        }

                        if (!string.IsNullOrEmpty(strComputer))
                        {
                            ParseSpecialCharacters(hashArguments, ref strComputer);
                            hashArguments["is_computer_name"] = strComputer;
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
                error.Append("Error extracting is_computer_name. " + e.Message);
                error.AppendLine();
            }

            
            try
            {
                // is_email
                if (!hashArguments.Contains("is_email"))
                {
                    try
                    {
                        string strEmail = RequestQueryStringEx(context.Request, "is_email");

                        if (string.IsNullOrEmpty(strEmail))
                        {
                            strEmail = RequestForm(context.Request, "is_email");
                        }

                        if (!string.IsNullOrEmpty(strEmail))
                        {
                            ParseSpecialCharacters(hashArguments, ref strEmail);
                            hashArguments["is_email"] = strEmail;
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
                error.Append("Error extracting is_email. " + e.Message);
                error.AppendLine();
            }


            try
            {
                if (!hashArguments.Contains("is_authcode"))
                {
                    try
                    {
                        string strAuthCode = RequestQueryStringEx(context.Request, "is_authcode");

                        if (string.IsNullOrEmpty(strAuthCode))
                        {
                            strAuthCode = RequestForm(context.Request, "is_authcode");
                        }

                        if (!string.IsNullOrEmpty(strAuthCode))
                        {
                            ParseSpecialCharacters(hashArguments, ref strAuthCode);
                            hashArguments["is_authcode"] = strAuthCode;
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
                error.Append("Error extracting is_authcode. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_expduration and is_maintduration become ints. is_expdate and is_maintdate
                // become DateTime values parsed with the caller's dateTimeFormat, and a text that
                // does not match is reported and left out.
                if (!hashArguments.Contains("is_expduration"))
                {
                    string strExpDuration = RequestQueryStringEx(context.Request, "is_expduration");
                    if (strExpDuration.Length == 0)
                    {
                        strExpDuration = RequestForm(context.Request, "is_expduration");
                    }
                    if (strExpDuration.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strExpDuration);
                        iExpDuration = Convert.ToInt32(strExpDuration);
                        hashArguments["is_expduration"] = iExpDuration;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_expduration. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_expdate"))
                {
                    string strExpDate = RequestQueryStringEx(context.Request, "is_expdate");
                    if (strExpDate.Length == 0)
                    {
                        strExpDate = RequestForm(context.Request, "is_expdate");
                    }
                    if (strExpDate.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strExpDate);
                        dtExpDate = IsUtils.IsDate.ParseDate(strExpDate, dateTimeFormat);
                        hashArguments["is_expdate"] = dtExpDate;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_expdate. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_maintduration"))
                {
                    string strMaintDuration = RequestQueryStringEx(context.Request, "is_maintduration");
                    if (strMaintDuration.Length == 0)
                    {
                        strMaintDuration = RequestForm(context.Request, "is_maintduration");
                    }
                    if (strMaintDuration.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMaintDuration);
                        iMaintDuration = Convert.ToInt32(strMaintDuration);
                        hashArguments["is_maintduration"] = iMaintDuration;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_maintduration. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_maintdate"))
                {
                    string strMaintDate = RequestQueryStringEx(context.Request, "is_maintdate");
                    if (strMaintDate.Length == 0)
                    {
                        strMaintDate = RequestForm(context.Request, "is_maintdate");
                    }
                    if (strMaintDate.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMaintDate);
                        dtMaintDate = IsUtils.IsDate.ParseDate(strMaintDate, dateTimeFormat);
                        hashArguments["is_maintdate"] = dtMaintDate;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_maintdate. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_quantity has several fallbacks. If it is missing from the query, the form is
                // tried, then the plain name "quantity" in the query, and then "quantity" in the
                // form. The result is always stored under is_quantity.
                if (!hashArguments.Contains("is_quantity"))
                {
                    string strQuantity = RequestQueryStringEx(context.Request, "is_quantity");
                    if (string.IsNullOrEmpty(strQuantity))
                    {
                        strQuantity = RequestForm(context.Request, "is_quantity");
                        if (string.IsNullOrEmpty(strQuantity))
                        {
                            strQuantity = RequestQueryStringEx(context.Request, "quantity");
                        }
                        if (string.IsNullOrEmpty(strQuantity))
                        {
                            strQuantity = RequestForm(context.Request, "quantity");
                        }
                    }
                    if (!string.IsNullOrEmpty(strQuantity))
                    {
                        ParseSpecialCharacters(hashArguments, ref strQuantity);
                        // An is_additionalactivations value is added to the quantity. It is read
                        // from the query only and is not passed through ParseSpecialCharacters.
                        // For example, is_quantity=5 with is_additionalactivations=2 stores 7. If
                        // the extra value is not a number, the exception skips the store, so
                        // is_quantity is left out entirely and an error line is written.
                        iQuantity = Convert.ToInt32(strQuantity);

                        // is_additionalactivations
                        string strQuantityAdditional = RequestQueryStringEx(context.Request, "is_additionalactivations");
                        if (!string.IsNullOrEmpty(strQuantityAdditional))
                        {
                            Int32 iQuantityAdditional = Convert.ToInt32(strQuantityAdditional);
                            iQuantity += iQuantityAdditional;
                        }

                        hashArguments["is_quantity"] = iQuantity;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_quantity. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_floating
                if (!hashArguments.Contains("is_floating"))
                {
                    string strFloating = RequestQueryStringEx(context.Request, "is_floating");
                    if (string.IsNullOrEmpty(strFloating))
                    {
                        strFloating = RequestForm(context.Request, "is_floating");
                    }

                    if (!string.IsNullOrEmpty(strFloating))
                    {
                        ParseSpecialCharacters(hashArguments, ref strFloating);
                        // Convert.ToBoolean accepts only "true" or "false", in any letter case and
                        // with surrounding white space; "1" or "yes" throws and is reported. The
                        // same rule applies to is_revoke, is_logrelease and
                        // is_allow_quantity_mismatch.
                        bool bTempFloating = Convert.ToBoolean(strFloating);
                        hashArguments["is_floating"] = bTempFloating;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_floating. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_maintenance_plan"))
                {
                    string strMaintenance_Plan = RequestQueryStringEx(context.Request, "is_maintenance_plan");
                    if (string.IsNullOrEmpty(strMaintenance_Plan))
                    {
                        strMaintenance_Plan = RequestForm(context.Request, "is_maintenance_plan");
                    }
                    if (!string.IsNullOrEmpty(strMaintenance_Plan))
                    {
                        ParseSpecialCharacters(hashArguments, ref strMaintenance_Plan);
                        // -1 serves as the marker for "not an integer". An integer text is stored
                        // as is, and any other text must be a boolean, stored as 1 or 0. For
                        // example, "3" stores 3, "true" stores 1 and "false" stores 0. The text
                        // "-1" parses to -1, falls into the boolean branch and is reported as an
                        // error.
                        Int32 iTemp = -1;
                        try
                        {
                            iTemp = Convert.ToInt32(strMaintenance_Plan);
                        }
                        catch
                        {
                        }
                        if (iTemp == -1)
                        {
                            hashArguments["is_maintenance_plan"] = Convert.ToBoolean(strMaintenance_Plan) ? 1 : 0;
                        }
                        else
                        {
                            hashArguments["is_maintenance_plan"] = iTemp;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_maintenance_plan. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_numberofactivationsperkey
                if (!hashArguments.Contains("is_numberofactivationsperkey"))
                {
                    string strActivationsPerKey = RequestQueryStringEx(context.Request, "is_numberofactivationsperkey");
                    if (string.IsNullOrEmpty(strActivationsPerKey))
                    {
                        strActivationsPerKey = RequestForm(context.Request, "is_numberofactivationsperkey");
                    }
                    if (!string.IsNullOrEmpty(strActivationsPerKey))
                    {
                        ParseSpecialCharacters(hashArguments, ref strActivationsPerKey);
                        iActivationsPerKey = Convert.ToInt32(strActivationsPerKey);
                        hashArguments["is_numberofactivationsperkey"] = iActivationsPerKey;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_numberofactivationsperkey. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_licensemodel"))
                {
                    string strLicenseModel = RequestQueryStringEx(context.Request, "is_licensemodel");
                    if (string.IsNullOrEmpty(strLicenseModel))
                    {
                        strLicenseModel = RequestForm(context.Request, "is_licensemodel");
                    }
                    if (!string.IsNullOrEmpty(strLicenseModel))
                    {
                        // The text is lowercased but not passed through ParseSpecialCharacters.
                        // Enum.Parse without the ignoreCase argument is case-sensitive, so the
                        // lowercased text must equal a member name exactly as declared, or be a
                        // numeric string, which Enum.Parse also accepts. The result is stored as
                        // its int value.
                        strLicenseModel = strLicenseModel.ToLowerInvariant();
                        iLicenseModel = (int)Enum.Parse(typeof(QlmAspService.ELicenseModel), strLicenseModel);
                        hashArguments["is_licensemodel"] = iLicenseModel;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_licensemodel. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_revoke
                if (!hashArguments.Contains("is_revoke"))
                {
                    string strRevoke = RequestQueryStringEx(context.Request, "is_revoke");
                    if (string.IsNullOrEmpty(strRevoke))
                    {
                        strRevoke = RequestForm(context.Request, "is_revoke");
                    }

                    if (!string.IsNullOrEmpty(strRevoke))
                    {
                        ParseSpecialCharacters(hashArguments, ref strRevoke);
                        bool bTempRevoke = Convert.ToBoolean(strRevoke);
                        hashArguments["is_revoke"] = bTempRevoke;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_revoke. " + e.Message);
                error.AppendLine();
            }


            try
            {
                if (!hashArguments.Contains("is_orderstatus"))
                {
                    string strOrderStatus = RequestQueryStringEx(context.Request, "is_orderstatus");
                    if (string.IsNullOrEmpty(strOrderStatus))
                    {
                        strOrderStatus = RequestForm(context.Request, "is_orderstatus");
                    }

                    // Validate if valid
                    if (!string.IsNullOrEmpty(strOrderStatus))
                    {
                        // The text is used exactly as received, with no lowercasing and no
                        // ParseSpecialCharacters. The enum value itself is stored rather than an
                        // int, and ExtractArguments relies on this when it unboxes the value.
                        orderStatus = (QlmAspService.EOrderStatus)Enum.Parse(typeof(QlmAspService.EOrderStatus),
                                                                             strOrderStatus);
                        hashArguments["is_orderstatus"] = orderStatus;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_orderstatus. " + e.Message);
                error.AppendLine();
            }


            try
            {
                if (!hashArguments.Contains("is_legacykey"))
                {
                    // Stored as received, without ParseSpecialCharacters, so a "?" inside a legacy
                    // key stays part of the value.
                    strLegacyKey = RequestQueryStringEx(context.Request, "is_legacykey");
                    if (strLegacyKey.Length == 0)
                    {
                        strLegacyKey = RequestForm(context.Request, "is_legacykey");
                    }

                    if (strLegacyKey.Length > 0)
                    {
                        hashArguments["is_legacykey"] = strLegacyKey;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_legacykey. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_deactivation_code"))
                {
                    strDeactivationCode = RequestQueryStringEx(context.Request, "is_deactivation_code");
                    if (strDeactivationCode.Length == 0)
                    {
                        strDeactivationCode = RequestForm(context.Request, "is_deactivation_code");
                    }
                    if (strDeactivationCode.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strDeactivationCode);
                        hashArguments["is_deactivation_code"] = strDeactivationCode;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_deactivation_code. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // is_logrelease
                if (!hashArguments.Contains("is_logrelease"))
                {
                    string strLogRelease = RequestQueryStringEx(context.Request, "is_logrelease");
                    if (string.IsNullOrEmpty(strLogRelease))
                    {
                        strLogRelease = RequestForm(context.Request, "is_logrelease");
                    }

                    if (!string.IsNullOrEmpty(strLogRelease))
                    {
                        ParseSpecialCharacters(hashArguments, ref strLogRelease);
                        bool bTempLogRelease = Convert.ToBoolean(strLogRelease);
                        hashArguments["is_logrelease"] = bTempLogRelease;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_logrelease. " + e.Message);
                error.AppendLine();
            }


            try
            {
                // The maximum release count and period are stored as ints. The -3 starting values
                // above never reach the table.
                if (!hashArguments.Contains("is_maxreleasecount"))
                {
                    string strMaxReleaseCount = RequestQueryStringEx(context.Request, "is_maxreleasecount");
                    if (strMaxReleaseCount.Length == 0)
                    {
                        strMaxReleaseCount = RequestForm(context.Request, "is_maxreleasecount");
                    }
                    if (strMaxReleaseCount.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMaxReleaseCount);
                        iMaxReleaseCount = Convert.ToInt32(strMaxReleaseCount);
                        hashArguments["is_maxreleasecount"] = iMaxReleaseCount;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_maxreleasecount. " + e.Message);
                error.AppendLine();
            }

            try
            {
                if (!hashArguments.Contains("is_maxreleaseperiod"))
                {
                    string strMaxReleasePeriod = RequestQueryStringEx(context.Request, "is_maxreleaseperiod");
                    if (strMaxReleasePeriod.Length == 0)
                    {
                        strMaxReleasePeriod = RequestForm(context.Request, "is_maxreleaseperiod");
                    }
                    if (strMaxReleasePeriod.Length > 0)
                    {
                        ParseSpecialCharacters(hashArguments, ref strMaxReleasePeriod);
                        iMaxReleasePeriod = Convert.ToInt32(strMaxReleasePeriod);
                        hashArguments["is_maxreleaseperiod"] = iMaxReleasePeriod;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_maxreleaseperiod. " + e.Message);
                error.AppendLine();
            }

            try
            {
                // is_allow_quantity_mismatch
                if (!hashArguments.Contains("is_allow_quantity_mismatch"))
                {
                    string strQuantityMismatch = RequestQueryStringEx(context.Request, "is_allow_quantity_mismatch");
                    if (string.IsNullOrEmpty(strQuantityMismatch))
                    {
                        strQuantityMismatch = RequestForm(context.Request, "is_allow_quantity_mismatch");
                    }

                    if (!string.IsNullOrEmpty(strQuantityMismatch))
                    {
                        ParseSpecialCharacters(hashArguments, ref strQuantityMismatch);
                        bool bTempQuantityMismatch = Convert.ToBoolean(strQuantityMismatch);
                        hashArguments["is_allow_quantity_mismatch"] = bTempQuantityMismatch;
                    }
                }
            }
            catch (Exception e)
            {
                error.Append("Error extracting is_floating. " + e.Message);
                error.AppendLine();
            }

            // The text is empty when every field present in the request was accepted.
            errorMessage = error.ToString();
        }


        /// <summary>
        /// This function returns the value of request query string 
        /// from server; if failed to get the value, then returns string.Empty. 
        /// 
        /// The purpose of this function is to avoid throwing exception when
        /// failed to return the value.
        /// </summary>
        /// <param name="request">Http Request object</param>
        /// <param name="strField">Http Request query string key</param>
        /// <returns>the value of the http request with specified key, <br/> 
        ///           empty or null, if fail to retrieve</returns>
        protected static string RequestQueryStringEx(HttpRequest request, string strField)
        {
            // Lookup order: first a NameValueCollection kept in HttpContext.Items under
            // "MergedQueryParameters", then request.Query. A non-empty value from the merged
            // collection wins, while an empty one falls through to the query.
            string strTemp = string.Empty;
            try
            {
                // First try the merged query parameters stored in the HTTP context items.
                var httpContext = request?.HttpContext;
                // A missing Items entry, or one that is not a NameValueCollection, goes straight
                // to the query lookup.
                if (httpContext?.Items != null && httpContext.Items.TryGetValue("MergedQueryParameters", out var mergedObj))
                {
                    if (mergedObj is System.Collections.Specialized.NameValueCollection nvc)
                    {
                        strTemp = nvc[strField];
                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            return strTemp;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // StringValues.ToString gives an empty string for a missing key and joins repeated
                // keys with commas, so "is_email=a&is_email=b" yields "a,b". A null request makes
                // this line throw; the catch leaves strTemp as it was.
                strTemp = request.Query[strField].ToString();
            }
            catch
            {
            }
            // The NameValueCollection indexer returns null for a missing key, and that null can
            // still be here if the query lookup threw.
            if (null == strTemp)
            {
                strTemp = string.Empty;
            }
            // When nothing was found and the name has no "amp;" prefix yet, the lookup is retried
            // once as "amp;" plus the name. This catches query strings whose separators arrived
            // HTML-encoded as "&amp;", where the parsed key becomes "amp;is_email" rather than
            // "is_email". The prefixed name already contains "amp;", so the recursion stops after
            // one extra level.
            if (strTemp.Length == 0 && strField.IndexOf("amp;") == -1)
            {
                strField = "amp;" + strField;
                return RequestQueryStringEx(request, strField);
            }
            return strTemp;
        }


        /// <summary>
        /// Check for special characters and parse if necessary. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns>return true if special characters were parsed</returns>
        protected static bool ParseSpecialCharacters(Hashtable hashArguments, ref string value)
        {
            // Handles a value that carries a second parameter after a "?", as when that parameter
            // was appended with "?" instead of "&". For "5?is_vendor=acme", value becomes "5" and
            // is_vendor is set to "acme", unless the table already holds is_vendor. Only the first
            // "?" pair is used, and values added here are always strings. The method returns true
            // whenever a "?" was seen, even if the extra pair was not stored.
            bool bRetValue = false;

            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.IndexOf("?") != -1)
                    {
                        bRetValue = true;
                        char[] delimiterChars = { '?' };

                        // Tokenise the item
                        string[] strToken = value.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                        // value is replaced before the extra pair is examined, so it keeps the new
                        // text even when a later step throws. With "?a=b" the empty first token is
                        // removed and value becomes "a=b". strToken[1] then throws, the exception
                        // is swallowed, and the method returns true.
                        value = strToken[0];

                        char[] delimiterCharsEquals = { '=' };
                        // The split happens at every "=" with empty entries removed. "k==v" gives
                        // key "k" with value "v", and "k=a=b" stores only "a". "k=" gives a single
                        // token, so strTokenEquals[1] throws and nothing is added.
                        string[] strTokenEquals = strToken[1].Split(delimiterCharsEquals, StringSplitOptions.RemoveEmptyEntries);

                        // If hashArguments doesn't have it, then add it
                        if (!hashArguments.Contains(strTokenEquals[0]))
                        {
                            if (strTokenEquals[1].Length > 0)
                            {
                                hashArguments[strTokenEquals[0]] = strTokenEquals[1];
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return bRetValue;
        }

        public static Int32 ExtractArgument(Hashtable hashArguments, string argumentName, int defaultValue)
        {
            // Only this overload lowercases the name; the bool and string overloads compare it as
            // given. Hashtable keys are case-sensitive by default, so "IS_PRODUCTID" finds
            // "is_productid" here but not in the other overloads.
            argumentName = argumentName.ToLower();
            if (hashArguments.Contains(argumentName))
            {
                // The unboxing cast needs a boxed int. ParseHttpQuery stores ints for the numeric
                // fields. A string value, such as one added by ParseSpecialCharacters or
                // TransferNvcToHashtable, makes this line throw InvalidCastException to the
                // caller.
                return (Int32)(hashArguments[argumentName]);
            }
            return defaultValue;
        } //ExtractArgument

        public static bool ExtractArgument(Hashtable hashArguments, string argumentName, bool defaultValue)
        {
            if (hashArguments.Contains(argumentName))
            {
                // This is also an unboxing cast. It works for the boolean fields ParseHttpQuery
                // stores, but a string "true" in the table throws InvalidCastException.
                // is_maintenance_plan is stored as the int 1 or 0, so reading it through this
                // overload throws as well.
                return (bool)(hashArguments[argumentName]);
            }
            return defaultValue;
        } //ExtractArgument

        public static string ExtractArgument(Hashtable hashArguments, string argumentName)
        {
            if (hashArguments.Contains(argumentName))
            {
                // Any stored type is turned into text with ToString. A key holding a null value,
                // which TransferNvcToHashtable can store, throws NullReferenceException here.
                return hashArguments[argumentName].ToString();
            }

            return String.Empty;
        } //ExtractArgument

        /// <summary>
        /// Extract the arguments specified from Hashtable
        /// </summary>
        /// <param name="hashArguments"></param>
        /// <param name="dateTimeFormat"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="vendor"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="features"></param>
        /// <param name="userData1"></param>
        /// <param name="affiliateID"></param>
        /// <param name="useMultipleActivationsKey"></param>
        /// <param name="activationKey"></param>
        /// <param name="expiryDuration"></param>
        /// <param name="expiryDate"></param>
        /// <param name="floating"></param>
        /// <param name="quantity"></param>
        /// <param name="numberOfActivationsPerKey"></param>
        /// <param name="licenseModel"></param>
        /// <param name="revoke"></param>
        /// <param name="orderStatus"></param>
        public static void ExtractArguments(Hashtable hashArguments, string dateTimeFormat,
                                                ref int productID, ref int majorVersion, ref int minorVersion,
                                                ref string vendor,
                                                ref string qlmVersion, ref int[] features, ref string userData1,
                                                ref string affiliateID,
                                                ref bool useMultipleActivationsKey, ref string activationKey,
                                                ref int expiryDuration, ref DateTime expiryDate,
                                                ref bool floating, ref int quantity,
                                                ref int numberOfActivationsPerKey,
                                                ref int licenseModel,
                                                ref IsUtils.IsBool revoke,
                                                ref QlmAspService.EOrderStatus orderStatus
                                               )
        {
            // Each ref parameter is overwritten only when its key is present and its conversion
            // succeeds. Otherwise it keeps the caller's value, so the values passed in act as
            // defaults. Numeric keys go through Convert.ToInt32, which accepts both stored ints
            // and strings, such as those added by ParseSpecialCharacters.
            if (hashArguments.Contains("is_qlmversion"))
            {
                qlmVersion = hashArguments["is_qlmversion"].ToString();
            }
            if (hashArguments.Contains("is_features"))
            {
                try
                {
                    // The array cast succeeds for values stored by ParseQueryString or
                    // ParseHttpQuery. A string value falls back to GetSelectedFeatures, and if
                    // that fails too, features stays unchanged.
                    features = (Int32[])hashArguments["is_features"];
                }
                catch (Exception)
                {
                    try
                    {
                        features = QlmProduct.GetSelectedFeatures(hashArguments["is_features"].ToString());
                    }
                    catch
                    {
                    }
                }
            }
            if (hashArguments.Contains("is_userdata1"))
            {
                userData1 = hashArguments["is_userdata1"].ToString();
            }

            if (hashArguments.Contains("is_affiliateid"))
            {
                affiliateID = hashArguments["is_affiliateid"].ToString();
            }

            if (hashArguments.Contains("is_vendor"))
            {
                vendor = hashArguments["is_vendor"].ToString();
            }

            if (hashArguments.Contains("is_productid"))
            {
                try
                {
                    productID = Convert.ToInt32(hashArguments["is_productid"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_majorversion"))
            {
                try
                {
                    majorVersion = Convert.ToInt32(hashArguments["is_majorversion"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_minorversion"))
            {
                try
                {
                    minorVersion = Convert.ToInt32(hashArguments["is_minorversion"]);
                }
                catch
                {
                }
            }

            // The single-key name is read first and the multiple-keys name second, so when both
            // are present the second one decides. Both are converted through ToString and
            // Convert.ToBoolean, so the stored text must read "true" or "false". Anything else
            // leaves the parameter unchanged.
            if (hashArguments.Contains("is_usesingleactivationkey"))
            {
                try
                {
                    useMultipleActivationsKey = Convert.ToBoolean(hashArguments["is_usesingleactivationkey"].ToString());
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_usemultipleactivationskey"))
            {
                try
                {
                    useMultipleActivationsKey = Convert.ToBoolean(hashArguments["is_usemultipleactivationskey"].ToString());
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_avkey"))
            {
                activationKey = hashArguments["is_avkey"].ToString();
            }

            if (hashArguments.Contains("is_expduration"))
            {
                try
                {
                    expiryDuration = Convert.ToInt32(hashArguments["is_expduration"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_expdate"))
            {
                try
                {
                    // A stored DateTime is unboxed directly. Any other value is reparsed as text
                    // with dateTimeFormat, and that fallback has no catch of its own, so a text
                    // that does not parse throws out of ExtractArguments.
                    expiryDate = (DateTime)hashArguments["is_expdate"];
                }
                catch (Exception)
                {
                    expiryDate = IsUtils.IsDate.ParseDate(hashArguments["is_expdate"].ToString(), dateTimeFormat);
                }
            }

            if (hashArguments.Contains("is_floating"))
            {
                try
                {
                    floating = Convert.ToBoolean(hashArguments["is_floating"].ToString());
                }
                catch
                {
                }
            }

            // is_quantity takes precedence. The plain "quantity" key is read only when is_quantity
            // is missing, as can happen in a table filled by TransferNvcToHashtable.
            if (hashArguments.Contains("is_quantity"))
            {
                try
                {
                    quantity = Convert.ToInt32(hashArguments["is_quantity"]);
                }
                catch
                {
                }
            }
            else if (hashArguments.Contains("quantity"))
            {
                try
                {
                    quantity = Convert.ToInt32(hashArguments["quantity"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_numberofactivationsperkey"))
            {
                try
                {
                    numberOfActivationsPerKey = Convert.ToInt32(hashArguments["is_numberofactivationsperkey"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_licensemodel"))
            {
                try
                {
                    // ParseHttpQuery stores is_licensemodel as an int, so Convert.ToInt32 returns
                    // it unchanged.
                    licenseModel = Convert.ToInt32(hashArguments["is_licensemodel"]);
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_revoke"))
            {
                try
                {
                    // revoke is an IsBool but receives a bool here, so the conversion from bool
                    // that IsBool defines is applied. A text other than "true" or "false" leaves
                    // it unchanged.
                    revoke = Convert.ToBoolean(hashArguments["is_revoke"].ToString());
                }
                catch
                {
                }
            }

            if (hashArguments.Contains("is_orderstatus"))
            {
                try
                {
                    // Unboxing succeeds for the EOrderStatus value that ParseHttpQuery writes. A
                    // string in the table is caught, and orderStatus keeps its incoming value.
                    orderStatus = (QlmAspService.EOrderStatus)hashArguments["is_orderstatus"];
                }
                catch
                {
                }
            }
        } //ExtractArguments


        /// <summary>
        /// Parse QLM Product Properties
        /// 
        /// Argument Formats:
        /// prop_cat.prop
        /// prop_cat.prop::value
        /// prop_cat.prop::value::2009-02-28
        /// 
        /// Duplicate for Sales order form
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="argument"></param>
        /// <param name="serializeProperties"></param>
        /// <returns></returns>
        public static bool ParseProductProperties(QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion, int minorVersion,
                                                       string argument, QlmLicenseLib.EProductPropertyEnforce enforce, out string serializeProperties)
        {
            // The method returns false with an empty serializeProperties when productID is -1, the
            // argument is empty, the product is not found or it defines no properties. Otherwise
            // each "||"-separated item is matched by ParseItem, and unmatched items are dropped.
            // The result is true even when no item matched. "lic.seats::+5||lic.tier::gold"
            // serializes two properties if the product defines both.
            bool valid = false;
            serializeProperties = string.Empty;

            if (productID != -1 && !string.IsNullOrEmpty(argument))
            {
                try
                {
                    QlmProduct qlmProduct = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
                    if (qlmProduct != null &&
                        qlmProduct.ProductProperties.Count > 0)
                    {
                        // Empty items, as from "a||||b", are removed before parsing.
                        string[] propertySplit = argument.Split(new string[] { "||" },
                                                            StringSplitOptions.RemoveEmptyEntries);

                        QlmLicenseLib.IQlmProductProperties qlmProperties = new QlmLicenseLib.QlmProductProperties();

                        foreach (string s in propertySplit)
                        {
                            QlmLicenseLib.IQlmProductProperty qlmProperty = ParseItem(s, qlmProduct.ProductProperties, enforce);
                            if (qlmProperty != null)
                            {
                                qlmProperties.Properties.Add(qlmProperty);
                            }
                        }
                        // If serialization or any earlier step throws, the catch leaves
                        // serializeProperties empty and the method returns false.
                        serializeProperties = qlmProperties.Serialize();

                        valid = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return valid;
        } //ParseProductProperties


        /// <summary>
        /// Parse each single property item
        /// 
        /// Argument Formats:
        /// prop_cat.prop
        /// prop_cat.prop::value
        /// prop_cat.prop::value::2009-02-28
        /// prop_cat.prop::value::2009-02-28 11:15:14   DateTime format
        /// </summary>
        /// <param name="item"></param>
        /// <param name="productProperties"></param>
        public static QlmLicenseLib.IQlmProductProperty ParseItem(string item, QlmLicenseLib.QlmProductProperties productProperties, QlmLicenseLib.EProductPropertyEnforce enforce)
        {
            QlmLicenseLib.IQlmProductProperty qlmProperty = null;

            // Empty parts are removed, so a value is required: "cat.prop" alone returns null. The
            // expiry date is read only when there are exactly three parts, so a fourth part
            // disables it. The key must be exactly "category.name", so a name containing a further
            // "." is rejected.
            string[] propertySplit = item.Split(new string[] { "::" },
                                                              StringSplitOptions.RemoveEmptyEntries);
            if (propertySplit.Length >= 2)
            {
                string[] propKeyCategory = propertySplit[0].Split(new string[] { "." }, 
                                                                    StringSplitOptions.RemoveEmptyEntries);
                if (propKeyCategory.Length == 2)
                {
                    // The object returned here is the one modified below and returned to the
                    // caller. null means the product has no such property, and the item is
                    // dropped.
                    qlmProperty = productProperties.GetProperty(propKeyCategory[0], propKeyCategory[1]);

                    if (qlmProperty != null)
                    {
                        try
                        {
                            string sPropValue = propertySplit[1];

                            // Check for leading increment or decrement
                            if (qlmProperty.Type == "int")
                            {
                                // sPropValue is never empty here, because empty parts were
                                // removed. For an "int" property, "+5" sets Increment with value
                                // "5" and "-2" sets Decrement with value "2". Other types keep the
                                // sign as part of the value.
                                if (sPropValue[0] == '+')
                                {
                                    qlmProperty.Operation = EProductPropertyOperation.Increment;
                                    sPropValue = sPropValue.Substring(1);
                                }
                                else if (sPropValue[0] == '-')
                                {
                                    qlmProperty.Operation = EProductPropertyOperation.Decrement;
                                    sPropValue = sPropValue.Substring(1);
                                }
                            }

                            qlmProperty.PropValue = sPropValue;


                            // Check valid expiration date provide
                            if (propertySplit.Length == 3)
                            {
                                try
                                {
                                    // The date-only format is tried first, then date with 24-hour
                                    // time, both in the invariant culture. If neither matches, the
                                    // outer catch swallows the error. The property is then still
                                    // returned with its new value, but with no expiry set and
                                    // Enforce not applied.
                                    qlmProperty.ExpiryDate = DateTime.ParseExact(propertySplit[2], "yyyy-MM-dd",
                                        CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    qlmProperty.ExpiryDate = DateTime.ParseExact(propertySplit[2], "yyyy-MM-dd HH:mm:ss",
                                        CultureInfo.InvariantCulture);
                                }
                            }

                            // Check for enforce 
                            if (enforce != EProductPropertyEnforce.Ignore)
                            {
                                // Ignore leaves the property's own enforce setting in place; any
                                // other value overrides it.
                                qlmProperty.Enforce = enforce;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return qlmProperty;
        } //ParseItem



        /// <summary>
        /// This function returns the value of request item, stored in Form.
        /// The purpose of this function is to avoid throwing exception when
        /// failed to return the value.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="strField"></param>
        /// <returns>returns empty string if error</returns>
        public static string RequestForm(HttpRequest request, string strField)
        {
            // The explicit conversion of StringValues gives null for a missing field and joins
            // repeated fields with commas. Reading Form on a request without a form content type
            // throws InvalidOperationException, which is caught and becomes an empty string.
            string strTemp = string.Empty;
            try
            {
                strTemp = (string)request.Form[strField];
            }
            catch
            {
                strTemp = string.Empty;
            }
            if (null == strTemp)
            {
                strTemp = string.Empty;
            }
            else
            {
                // Every apostrophe becomes a space, so "it's" is returned as "it s".
                // RequestQueryStringEx does not change values this way, so the same text can come
                // back differently depending on where it arrived.
                strTemp = strTemp.Replace("'", " "); //Hacker protection !
            }
            return strTemp;
        } //RequestForm

        /// <summary>
        /// Get either query string or from FORM
        /// </summary>
        /// <param name="request">HTTP Request</param>
        /// <param name="strField">Query string or form field name</param>
        /// <returns></returns>
        public static string RequestGetFieldValue(HttpRequest request, string strField)
        {
            // Check Query
            string value = RequestQueryStringEx(request, strField);
            // The query side wins, and the form is consulted only when the query value is empty.
            // RequestForm replaces apostrophes, so the result can differ by source.
            if (string.IsNullOrEmpty(value))
            {
                // Check form
                value = RequestForm(request, strField);
            }

            return value;
        } //RequestGetFieldValue


        /// <summary>
        /// Get either query string or from FORM
        /// </summary>
        /// <param name="request">HTTP Request</param>
        /// <param name="strField">Query string or form field name</param>
        /// <returns></returns>
        public static bool RequestGetFieldValue(HttpRequest request, string strField, bool defaultValue)
        {
            // Returns defaultValue when the field is missing or is not "true" or "false" in any
            // case. For example, "1" gives defaultValue.
            bool bValue = defaultValue;

            // Check Query
            string value = RequestGetFieldValue(request, strField);
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    bValue = Convert.ToBoolean(value);
                }
                catch
                {
                }
            }

            return bValue;
        } //RequestGetFieldValue



        public static void TransferNvcToHashtable(NameValueCollection nvc, Hashtable hashArguments)
        {
            // Existing keys are never overwritten, so values already parsed keep their types and
            // the collection only adds new keys as strings. The NameValueCollection indexer joins
            // repeated values with commas. A null key makes Contains throw ArgumentNullException,
            // and only that entry is skipped.
            foreach (string key in nvc)
            {
                try
                {
                    if (!hashArguments.Contains(key))
                    {
                        hashArguments[key] = nvc[key];
                    }
                }
                catch
                {
                }
            } //foreach
        } //TransferNvcToHashtable

        public static NameValueCollection MergeNamedValueCollection(NameValueCollection nvc1, NameValueCollection nvc2)
        {
            // When one side is null, the other is returned itself rather than a copy, so later
            // changes to the result also change that input. When both are null, the result is
            // null.
            if (nvc1 == null)
            {
                return nvc2;
            }
            if (nvc2 == null)
            {
                return nvc1;
            }

            // nvc1 is copied and wins on conflicts; a key from nvc2 is set only where the copy has
            // no value for it. For nvc1 {a=1} and nvc2 {a=2, b=3}, the result is {a=1, b=3}. A key
            // in nvc1 with a null value counts as missing and takes nvc2's value.
            NameValueCollection nvc = new NameValueCollection(nvc1);
            foreach (string item in nvc2)
            {
                if (nvc[item] == null)
                {
                    nvc[item] = nvc2[item];
                }
            }

            return nvc;

        } //MergeNamedValueCollection

        #endregion         // Helper Routines
    }

}
