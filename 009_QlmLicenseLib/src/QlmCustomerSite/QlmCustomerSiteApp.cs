using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Data;
using System.IO;
using System.Threading;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

using Newtonsoft.Json;

using IsUtils;

using ZallaTra;

using CalneLio;
using System.Security.Cryptography;

using QlmLicenseLib;

using QlmServerHelper;
using QlmServerUtils;

using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices.ComTypes;

namespace QlmCustomerSite
{
    public class QlmCustomerSiteApp
    {
        private const string qlmAppName = "QlmCustomerSiteApp";
        static int loggingLevel = 3;
        static QlmServerPropertyMgr qlmServerPropertyMgr = null;
        static QlmContext qlmContext = null;
        static string _connectionString = string.Empty;

        private static readonly string[] SupportedClientThemes = { "purple", "blue", "green", "grey", "maroon" };

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public static string ConnectionString
        {
            get
            {
                // if empty, then load it from config, if not, set it
                if (string.IsNullOrEmpty(_connectionString))
                {
                    _connectionString = GetConnectionString();
                }

                return _connectionString;
            }
            set
            {
                // update local prop
                _connectionString = value;

                // update qlmContext, and qlmPropMgr
                if (qlmContext != null)
                {
                    // The shared context has to be kept in step with the new connection string,
                    // because logging and property lookups read it from the context.
                    qlmContext.ConnectionString = value;
                }

                if (qlmServerPropertyMgr != null)
                {
                    // The property manager is rebuilt only if one already exists, so it picks up
                    // the new connection string through qlmContext. If it is still null, it is
                    // created lazily later on.
                    qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                }
            }
        }

        public static int LoggingLevel
        {
            get { return QlmCustomerSiteApp.loggingLevel; }
            set { QlmCustomerSiteApp.loggingLevel = value; }
        }

        /// <summary>
        /// init the app.
        /// </summary>
        private static void InitializeServerProperties()
        {
            qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);

            string strError = string.Empty;
            qlmServerPropertyMgr.InitServerProperties(true, out strError);
        }

        /// <summary>
        /// Initializes the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        public static void Initialize(HttpRequest request, ISession session, HttpContext context)
        {
            try
            {
                // The adapters' db engine, as GetConnection selects it (the process-wide default, OleDb, runs on Windows only).
                ZallaTraFactory.Initialize(QlmWebService.Properties.Settings.Default.dbEngine);

                // The context and the property manager are static, so every call re-creates them
                // and replaces what earlier requests set up.
                qlmContext = new QlmContext(GetConnectionString(), context);

                // The server properties must be loaded before the logging level is read from them
                // below.
                InitializeServerProperties();

                // first we bet on QlmLanguage session variable
                InitializeCulture(request, session);

                // The logging level is read only after the culture has been set up, so the culture
                // log events above are still filtered by the previous level.
                loggingLevel = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLoggingLevel",
                    QlmWebService.Properties.Settings.Default.loggingLevel);
            }
            catch (Exception)
            {
                // eat up the exception - this should help out with cached info
                // the application will definetly not work, but at least it won't blow up
            }
        }

        private static IHttpContextAccessor? _httpContextAccessor;

        /// <summary>
        /// Configure the HTTP context accessor. This should be called once during app startup.
        /// </summary>
        public static void ConfigureHttpContextAccessor(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// This returns null until ConfigureHttpContextAccessor has been called, or when there is
        /// no current request.
        /// </summary>
        internal static HttpContext? CurrentHttpContext()
        {
            return _httpContextAccessor?.HttpContext;
        }

        /// <summary>
        /// Gets the qlm context.
        /// Used to pass it to method that expect qlm context.
        /// Use with care (because db connection).
        /// </summary>
        /// <returns></returns>
        public static QlmContext GetContext()
        {
            if (qlmContext == null)
            {
                // The context is created lazily on first use and shared by every caller from then
                // on.
                qlmContext = new QlmContext(QlmCustomerSiteApp.GetConnectionString(), CurrentHttpContext());
            }

            return qlmContext;
        }

        /// <summary>
        /// Initialize the culture for the site.
        /// </summary>
        /// <param name="request"></param>
        public static void InitializeCulture(HttpRequest request, ISession session)
        {
            string language = string.Empty;

            if (request == null)
            {
                return;
            }

            // first we bet on QlmLanguage session variable
            if (session != null)
            {
                byte[] SessionLanguageBytes;
                // A language stored in the session takes priority over the is_language parameter
                // and over browser detection.
                if (session.TryGetValue("QlmLanguage", out SessionLanguageBytes))
                {
                    language = System.Text.Encoding.UTF8.GetString(SessionLanguageBytes);
                }
            }

            if (string.IsNullOrEmpty(language))
            {
                // language by parameter
                language = QueryString(request, "is_language");
                // A comma-separated value such as "de-DE,en" is reduced to its first entry,
                // "de-DE".
                string[] arLanguages = language.Split(',');
                if (arLanguages.Length > 1)
                {
                    language = arLanguages[0];
                }
            }

            if (!string.IsNullOrEmpty(language))
            {
                // An unknown culture name throws CultureNotFoundException here. The exception is
                // not caught in this method, so it reaches the caller; Initialize swallows it.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);

                if (session != null)
                {
                    // The chosen language is stored in the session, so later requests skip the
                    // parameter and browser detection.
                    session.Set("QlmLanguage", System.Text.Encoding.UTF8.GetBytes(language));
                }

                // qlmContext is dereferenced here, so this method expects Initialize or GetContext
                // to have created the context first.
                LogEvent(QlmCustomerSiteApp.qlmAppName, 5, QlmApp.EventType.Verbose, "InitializeCulture",
                    CallingUser(QlmCustomerSiteApp.qlmContext.HttpContext), String.Format("Setting culture to {0}", language));

                return;
            }

            // Browser-based detection runs only when no session or parameter language was found
            // and the detectLanguage setting is on.
            if (QlmWebService.Properties.Settings.Default.detectLanguage)
            {
                LogEvent(QlmCustomerSiteApp.qlmAppName, 9, QlmApp.EventType.Verbose, "InitializeCulture",
                    CallingUser(QlmCustomerSiteApp.qlmContext.HttpContext), String.Format("Setting language based on request."));

                SetLanguageBasedOnClient(request, session);
            }
        }

        //
        // HELPER METHODS - all methods should be in QlmContext
        //

        /// <summary>
        /// Querystring the specified request, will try to find it in rquest.QueryString and request.Form
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns></returns>
        public static String QueryString(HttpRequest request, string attribute)
        {
            string strAttribVal;

            // first look in query string
            strAttribVal = (string)request.Query[attribute];
            
            // A query value made only of whitespace counts as missing, so the form value is tried
            // next.
            if (string.IsNullOrWhiteSpace(strAttribVal))
            {
                // look in form
                strAttribVal = RequestForm(request, attribute);
            }

            if (strAttribVal == null)
            {
                strAttribVal = string.Empty;
            }

            // The result is never null: a missing attribute gives an empty string, and surrounding
            // whitespace is trimmed.
            return strAttribVal.Trim();
        }

        /// <summary>
        /// Querybool: will try to convert the attribute to a bool
        /// </summary>
        public static bool QueryString(HttpRequest request, string attribute, bool defaultValue)
        {
            bool res = defaultValue;

            string strAttribVal = (string)request.Query[attribute];
            if (string.IsNullOrEmpty(strAttribVal))
            {
                strAttribVal = RequestForm(request, attribute);
            }

            if (!string.IsNullOrEmpty(strAttribVal))
            {
                try
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any case. Values such as
                    // "1" or "yes" throw, and the default is kept.
                    res = Convert.ToBoolean(strAttribVal);
                }
                catch
                {}
            }

            return res;
        }

        /// <summary>
        /// Querystring with NameValueCollection below it, you can access the values in NameValueCollection
        /// </summary>
        public static string QueryString(HttpRequest request, NameValueCollection nvc, string attribute)
        {
            string strAttribVal;

            // first look in query string
            strAttribVal = request.Query[attribute].ToString();

            if (string.IsNullOrEmpty(strAttribVal))
            {
                // look in form
                strAttribVal = RequestForm(request, attribute);
            }

            if (string.IsNullOrEmpty(strAttribVal) &&
                (nvc != null))
            {
                strAttribVal = nvc[attribute];
            }

            if (strAttribVal == null)
            {
                strAttribVal = string.Empty;
            }

            return strAttribVal.Trim();
        }

        /// <summary>
        /// Attemts to get the attribute strField from request.Form
        /// </summary>
        public static string RequestForm(HttpRequest request, string strField)
        {
            string strAttribVal = string.Empty;

            try
            {
                // Reading Form on a request without a form content type throws, so that case is
                // treated as an empty value.
                strAttribVal = (string)request.Form[strField];
            }
            catch
            {
                // no field found
                strAttribVal = string.Empty;
            }

            if (strAttribVal == null)
            {
                strAttribVal = string.Empty;
            }

            return strAttribVal.Trim();
        }

        /// <summary>
        /// Queryint: Will return the querystring value, as integer, if not defined or not convertable to integer,
        /// will return the <c>defaultValue</c>
        /// </summary>
        public static int QueryInt(HttpRequest request, string attribute, int defaultValue)
        {
            int returnValue = defaultValue;

            // Only the query string is consulted, not the form. A non-numeric or out-of-range
            // value such as "abc" or "99999999999" leaves defaultValue in place.
            string strAttribVal = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(strAttribVal))
            {
                try
                {
                    returnValue = Convert.ToInt32(strAttribVal);
                }
                catch 
                {
                }
            }

            return returnValue;
        }

        /// <summary>
        /// same as querystring except that it tries to resolve the entries also from the
        /// NameValuCollection.
        /// </summary>
        public static int QueryInt(HttpRequest request, NameValueCollection nvc, string attribute, int defaultValue)
        {
            int returnValue = defaultValue;

            string strAttribVal = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(strAttribVal))
            {
                try
                {
                    returnValue = Convert.ToInt32(strAttribVal);
                }
                catch
                {
                }
            }
            else if (nvc != null)
            {
                try
                {
                    strAttribVal = nvc[attribute];
                    if (!string.IsNullOrEmpty(strAttribVal))
                    {
                        returnValue = Convert.ToInt32(strAttribVal);
                    }
                }
                catch
                {
                }
            }    

            return returnValue;
        }

        /// <summary>
        /// Querybool: will try to convert the attribute to a bool
        /// </summary>
        public static bool QueryBool_Old(HttpRequest request, string attribute, bool defaultValue)
        {
            bool res = defaultValue;

            string strAttribVal = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(strAttribVal))
            {
                try
                {
                    res = Convert.ToBoolean(strAttribVal);
                }
                catch
                { }
            }

            return res;
        }

        public static bool QueryBool(HttpRequest request, string attribute, bool defaultValue)
        {
            bool res = defaultValue;

            // check query
            if (request.Query.ContainsKey(attribute))
            {
                var values = request.Query[attribute];
                foreach (var v in values)
                {
                    if (!string.IsNullOrEmpty(v))
                    {
                        try
                        {
                            // convert the first found value
                            res = Convert.ToBoolean(v);
                            break;
                        }
                        catch
                        { }
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Querybool: will try to convert the attribute to a bool
        /// </summary>
        public static bool QueryBool(HttpRequest request, NameValueCollection nvc, string attribute, bool defaultValue)
        {
            bool res = defaultValue;

            string strAttribVal = (string)request.Query[attribute];
            if (!string.IsNullOrEmpty(strAttribVal))
            {
                try
                {
                    res = Convert.ToBoolean(strAttribVal);
                }
                catch
                { }
            }
            else if (nvc != null)
            {
                strAttribVal = nvc[attribute];
                if (!string.IsNullOrEmpty(strAttribVal))
                {
                    try
                    {
                        res = Convert.ToBoolean(strAttribVal);
                    }
                    catch
                    { }
                }
            }

            return res;
        }

        /// <summary>
        /// Compares given flags, if n2 is subset of n1 then true, otherwise false
        /// </summary>
        public static bool CompareFlag(int n1, int n2)
        {
            // A zero flag is only a match for another zero. Without this check, 0 would count as a
            // subset of every mask, because n1 & 0 == 0.
            if ((n1 == 0) || (n2 == 0))
            {
                return (n1 == n2);
            }

            // The match works in both directions: it is true when either mask contains all the
            // bits of the other. For example, (6, 2) and (2, 6) are both true, while (6, 1) is
            // false.
            if (((n1 & n2) == n2) || ((n1 & n2) == n1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the logged on user name, or the remote IP address when there is none
        /// </summary>
        /// <returns></returns>
        public static string CallingUser(HttpContext context)
        {
            String strUser = string.Empty;

            if (context != null)
            {
                strUser = context.User?.Identity?.Name ?? string.Empty;

                if (string.IsNullOrEmpty(strUser))
                {
                    // When no user is signed in, the remote IP address is used instead. The result
                    // is empty only when neither is available.
                    strUser = context.Connection.RemoteIpAddress?.ToString() ?? string.Empty;
                }
            }

            return strUser;
        }

        public static string GetCaller()
        {
            string strUser = string.Empty;

            try
            {
                HttpContext context = CurrentHttpContext();
                if (context != null)
                {
                    strUser = context.User?.Identity?.Name ?? string.Empty;

                    if (string.IsNullOrEmpty(strUser))
                    {
                        strUser = context.Connection.RemoteIpAddress?.ToString() ?? string.Empty;
                    }
                }
            }
            catch
            {
            }

            return strUser;
         }

        public static bool IsTrue(int nVal1, int nVal2)
        {
            // This is the same two-way subset test as CompareFlag, but without the zero guard, so
            // any value paired with 0 returns true.
            if (((nVal1 & nVal2) == nVal1) ||
                ((nVal1 & nVal2) == nVal2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes an event to the event log table when the logging level includes the event type
        /// </summary>
        public static void LogEvent(String source, int eventID, QlmApp.EventType type, String category, string user, String details)
        {
            try
            {
                int nVal = (int)type;
                // LoggingLevel is treated as a bit mask. An event is written only when every bit
                // of its type value is set in the level. For example, level 3 lets through types 1
                // and 2, but not type 4.
                if ((LoggingLevel & nVal) == nVal)
                {
                    // Any failure while writing the log is swallowed, so logging can never break
                    // the caller.
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                    // also set the proper connection string
                    QlmContext context = QlmCustomerSiteApp.GetContext();
                    if (!string.IsNullOrEmpty(context.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = context.ConnectionString;
                    }

                    // The event time is stored in UTC, and the details text is trimmed. A null
                    // details value would throw and be swallowed, so that event would not be
                    // logged.
                    adapter.AddEvent(source, eventID, (short)((int)type), DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a db connection based on the values in config file
        /// </summary>
        /// <returns></returns>
        public static DbConnection GetConnection()
        {
            System.Configuration.ConnectionStringSettings settings = System.Configuration.ConfigurationManager.ConnectionStrings["QlmASPLicenseInfo.Properties.Settings.qlmConnectionString"];
            string providerName = string.Empty;
            if (settings != null)
            {
                providerName = settings.ProviderName;
            }

            // use the configured provider, or the default db engine
            if (providerName.Length > 0)
            {
                ZallaTraFactory.Initialize(providerName);
            }
            else
            {
                ZallaTraFactory.Initialize(QlmWebService.Properties.Settings.Default.dbEngine);
            }

            ZallaTraFactory.InitializeSyntax(QlmWebService.Properties.Settings.Default.sqlSyntax);

            DbConnection conn = ZallaTraFactory.CreateConnection(QlmCustomerSiteApp.GetConnectionString());
            // The connection is returned already open, and the caller owns it and must dispose it.
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Gets the db connection string. First, it checks the local member variable
        /// then it tries to access it from config file
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString()
        {
            // return to connection string passed in
            if (!string.IsNullOrEmpty(_connectionString))
            {
                return _connectionString;
            }

            string connStr = QlmWebService.Properties.Settings.Default.qlmConnectionString;

            // Fallback order: the qlmConnectionString setting, then the named
            // "qlmConnectionString" entry in the config, then a local default when no entry
            // with that name exists.
            if (connStr.Length == 0)
            {
                ConnectionStringSettingsCollection settingsCollection = System.Configuration.ConfigurationManager.ConnectionStrings;
                if (settingsCollection.Count == 0 || settingsCollection["qlmConnectionString"] == null)
                {
                    // local db !
                    connStr = @"Provider=MSOLEDBSQL; Data Source=localhost; Initial Catalog=qlm_db; User Id=qlm_user; Password=YOUR_PASSWORD; TrustServerCertificate=true;";
                }
                else
                {
                    // return the named connection string
                    connStr = settingsCollection["qlmConnectionString"].ConnectionString;
                }			
            }

            // The resolved value is cached, so later configuration changes are not seen until
            // ConnectionString is set again.
            _connectionString = connStr;

            return connStr;
        }

        public static QlmServerPropertyMgr GetServerPropertyMgr()
        {
            if (qlmServerPropertyMgr == null)
            {
                InitializeServerProperties();
            }

            return qlmServerPropertyMgr;
        }

        /// <summary>
        /// Gets the server property.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public static string GetServerProperty(String category, String property, string configValue)
        {
            if (qlmServerPropertyMgr == null)
            {
                InitializeServerProperties();
            }

            // Each overload lazily creates the shared property manager. configValue is passed
            // through as the value to use for the property.
            return qlmServerPropertyMgr.GetServerPropertyNow(CurrentHttpContext(), category, property, configValue);
        }

        public static bool GetServerProperty(String category, String property, bool configValue)
        {
            if (qlmServerPropertyMgr == null)
            {
                InitializeServerProperties();
            }

            return qlmServerPropertyMgr.GetServerPropertyNow(CurrentHttpContext(), category, property, configValue);
        }

        public static int GetServerProperty(String category, String property, int configValue)
        {
            if (qlmServerPropertyMgr == null)
            {
                InitializeServerProperties();
            }

            return qlmServerPropertyMgr.GetServerPropertyNow(CurrentHttpContext(), category, property, configValue);
        }

        public static DateTime ConvertToDateTime(string strdate)
        {
            string dateFormat = GetServerProperty("regional", "dateFormat", "yyyy-MM-dd");
            DateTime dt = DateTime.MinValue;

            try
            {
                // If the date cannot be parsed, DateTime.MinValue is returned, so callers should
                // check for that value rather than catch an exception.
                dt = IsDate.ParseDate(strdate, dateFormat);
            }
            catch
            {
            }

            return dt;
        }

        /// <summary>
        /// Logs all the context info, the query string, form, and other fields
        /// </summary>
        /// <param name="context"></param>
        public static void LogContextData(HttpContext context)
        {
            LogEvent(QlmCustomerSiteApp.qlmAppName, 999, QlmApp.EventType.Verbose, "LogContextData", CallingUser(CurrentHttpContext()), "****** Start Context Data");

            if (context != null)
            {
                string strKey;
                string strVal;

                if (context.Request.HasFormContentType)
                {
                    foreach (string key in context.Request.Form.Keys)
                    {
                        strKey = key;
                        strVal = string.Format("{0}={1}", strKey, context.Request.Form[key].ToString());
                        LogEvent(QlmCustomerSiteApp.qlmAppName, 999, QlmApp.EventType.Verbose, "ContextData.Form", CallingUser(context), strVal);
                    }
                }

                foreach (string key in context.Request.Query.Keys)
                {
                    strKey = key;
                    strVal = string.Format("{0}={1}", strKey, context.Request.Query[key].ToString());
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 999, QlmApp.EventType.Verbose, "ContextData.QueryString", CallingUser(context), strVal);
                }

                string strUrl = UriHelper.GetDisplayUrl(context.Request);
                if (!string.IsNullOrEmpty(strUrl))
                {
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 998, QlmApp.EventType.Verbose, "ContextData.Url", CallingUser(context), strUrl);
                }

                if (context.Request.Headers.ContainsKey("Referer"))
                {
                    string urlReferrer = context.Request.Headers["Referer"].ToString();
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 998, QlmApp.EventType.Verbose, "ContextData.UrlReferrer", CallingUser(context), urlReferrer);
                }

                if (context.Request.Headers.ContainsKey("User-Agent"))
                {
                    string userAgent = context.Request.Headers["User-Agent"].ToString();
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 998, QlmApp.EventType.Verbose, "ContextData.UserAgent", CallingUser(context), userAgent);
                }
            }

            LogEvent(QlmCustomerSiteApp.qlmAppName, 999, QlmApp.EventType.Verbose, "LogContextData", CallingUser(context), "****** End Context Data ***");
        }

        /// <summary>
        /// Gets the license info from the AK, it parses the information and returns the parsed ILicenseInfo object
        /// </summary>
        public static ILicenseInfo GetLicenseInfo(string ak)
        {
            ILicenseInfo li = new LicenseInfo();
            string strAK = string.Empty;

            try
            {
                QlmLicense ql = QlmCustomerSiteApp.GetLicenseObject();

                // Dashes are removed before the lookup. For example, "ABCD-EFGH" is looked up as
                // "ABCDEFGH".
                strAK = ak.Replace("-", "");
                string strErr;
                string strMessage;

                li = ql.GetLicenseInfo("", strAK, false, out strErr, out strMessage);

                if (li == null)
                {
                    string _message;
                    // When the key is not found, it is tried as a legacy key. Note that the
                    // original key, with its dashes, is passed here, not the stripped one.
                    string ak_new = ql.GetActivationKeyFromLegacyKey(String.Empty, ak, out _message);

                    //if the legacy key is not found in the keygen it is a new key
                    if (!string.IsNullOrEmpty(ak_new))
                    {
                        li = ql.GetLicenseInfo("", ak_new, false, out strErr, out strMessage);
                    }
                    else
                    {
                        // A key that is unknown both directly and as a legacy key still returns an
                        // info object, with only ActivationKey set.
                        li = new LicenseInfo();
                        li.ActivationKey = strAK;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(QlmCustomerSiteApp.qlmAppName, 105, QlmApp.EventType.Error, "GetLicenseInfo", QlmCustomerSiteApp.CallingUser(CurrentHttpContext()), ex.Message);
                // This method never returns null after an exception: errors are logged and a stub
                // carrying the stripped key is returned.
                li = new LicenseInfo();
                li.ActivationKey = strAK;
            }

            return li;
        }

        /// <summary>
        /// moved here to be able to log into this app's log file
        /// </summary>
        public static ILicenseInfo DownloadLicenseFile(QlmLicense license, ILicenseInfo li, string computerID, string computerName, string userData, string aloguserData, out string licenseFileXml, out string resultMessage)
        {
            licenseFileXml = string.Empty;
            resultMessage = string.Empty;
            // If the server call or the parsing fails, the returned info is empty and
            // licenseFileXml stays empty. Only a parse failure fills resultMessage.
            ILicenseInfo ili = new LicenseInfo();

            LogEvent(QlmCustomerSiteApp.qlmAppName, 115, QlmApp.EventType.Information, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()),
                String.Format("Calling ValidateAndActivateLicenseOnServer."));

            string strResponse;
            if (license.ValidateAndActivateLicenseOnServer(license.DefaultWebServiceUrl, li.ActivationKey,
                string.Empty, string.Empty,
                computerID, computerName, license.Version, userData, string.Empty, EComputerType.None, out strResponse))
            {
                ILicenseInfo liNew = new LicenseInfo();
                string strMsg = string.Empty;

                if (license.ParseResults(strResponse, ref liNew, ref strMsg))
                {
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 125, QlmApp.EventType.Information, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()),
                        String.Format("ValidateAndActivateLicenseOnServer suceeded."));
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 130, QlmApp.EventType.Verbose, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()), strResponse);

                    // update the latest server response into the license info
                    licenseFileXml = strResponse;

                    LogEvent(QlmCustomerSiteApp.qlmAppName, 135, QlmApp.EventType.Information, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()), "Loading response...");

                    // The raw server response is loaded into the returned info for the given
                    // computer. liNew is used only to confirm that the response parses.
                    ili.LoadLicenseXml(strResponse, computerID);

                    LogEvent(QlmCustomerSiteApp.qlmAppName, 140, QlmApp.EventType.Information, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()), "ActivateLicense is done.");
                }
                else
                {
                    LogEvent(QlmCustomerSiteApp.qlmAppName, 25, QlmApp.EventType.Error, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()),
                        String.Format("The license key {0} was not activated. Result: {1}.", li.ActivationKey, strMsg));
                    resultMessage = strMsg;
                }
            }
            else
            {
                LogEvent(QlmCustomerSiteApp.qlmAppName, 120, QlmApp.EventType.Error, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()),
                    String.Format("ValidateAndActivateLicenseOnServer failed."));
            }

            return ili;
        }

        public static QlmLicense GetLicenseObject()
        {
            QlmLicense ql = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            ql.CommunicationEncryptionKey = QlmWebService.Properties.Settings.Default.communicationEncryptionKey;
            ql.AdminEncryptionKey = QlmWebService.Properties.Settings.Default.adminEncryptionKey;
            ql.DefaultWebServiceUrl = QlmWebService.Properties.Settings.Default.webServiceUrl;

            // get this from serverproperty
            ql.Version = GetServerProperty("options", "defaultQlmVersion", "6.0.00");

            return ql;
        }

        /// <summary>
        /// Initializes the license object, sets version, etc
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="activationKey"></param>
        public static QlmLicense GetLicenseObject(QlmContext qlmContext, string activationKey,
            int productID, int majorVersion, int minorVersion, string selectedProductValue, out string responseMessage)
        {
            responseMessage = string.Empty;

            QlmLicense ql = GetLicenseObject();
            QlmProduct product = null;

            // When an explicit product, major and minor version are all given, a missing product
            // is a hard failure, with no fallback to the activation key.
            if ((productID != -1) &&
                (majorVersion != -1) &&
                (minorVersion != -1))
            {
                product = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
                if (product != null)
                {
                    ql.DefineProduct(productID, product.Name, majorVersion, minorVersion, product.EncryptionKey, product.GUID);

                    ql.PublicKey = product.PublicKey;

                    QlmKeysManager _keyManager = new QlmKeysManager();
                    _keyManager.PreviousEccKeys = product.PreviousEncryptionKeys;
                    _keyManager.PreviousRSAKeys = product.PreviousMEncryptionKeys;
                    ql.PreviousPublicKeys = _keyManager.SerializePreviousEncryptionKeys(false, false, false);
                    ql.PreviousRsaPublicKeys = _keyManager.SerializePreviousMEncryptionKeys(false, false, false);
                }
                else
                {
                    string strError = string.Format("Did not find product that matches activation key {0}.", activationKey);
                    QlmCustomerSiteApp.LogEvent(QlmCustomerSiteApp.qlmAppName, 60, QlmApp.EventType.Error, "ActivateLicense", IsMiscPT.CallingUser(CurrentHttpContext()), strError);
                    
                    responseMessage = strError;
                    
                    return null;
                }
            }
            else
            {
                // first look in selected product value
                if (!string.IsNullOrEmpty(selectedProductValue) && (string.Compare(selectedProductValue, "99..") != 0))
                {
                    // parse product, major, minor...
                    try
                    {
                        char[] divider = { '.' };
                        // A value with fewer than three parts throws IndexOutOfRangeException
                        // here. It is logged below, and the lookup then falls back to the
                        // activation key.
                        string[] arValue = selectedProductValue.Split(divider, StringSplitOptions.RemoveEmptyEntries);

                        Int32.TryParse(arValue[0], out productID);
                        Int32.TryParse(arValue[1], out majorVersion);
                        Int32.TryParse(arValue[2], out minorVersion);

                        // find it in product list
                        QlmProductMgr prodMgr = new QlmProductMgr();
                        string err;

                        QlmDbUtils.LoadProductsFromDB(qlmContext, prodMgr, out err);

                        product = prodMgr.FindProduct(productID, majorVersion, minorVersion);
                        if (product != null)
                        {
                            ql.DefineProduct(productID, product.Name, majorVersion, minorVersion, product.EncryptionKey, product.GUID);
                            
                            ql.PublicKey = product.PublicKey;

                            QlmKeysManager _keyManager = new QlmKeysManager();
                            _keyManager.PreviousEccKeys = product.PreviousEncryptionKeys;
                            _keyManager.PreviousRSAKeys = product.PreviousMEncryptionKeys;
                            ql.PreviousPublicKeys = _keyManager.SerializePreviousEncryptionKeys(false, false, false);
                            ql.PreviousRsaPublicKeys = _keyManager.SerializePreviousMEncryptionKeys(false, false, false);
                        }
                    }
                    catch(Exception ex)
                    {
                        QlmCustomerSiteApp.LogEvent(QlmCustomerSiteApp.qlmAppName, 75, QlmApp.EventType.Error, "GetLicenseObject", 
                            IsMiscPT.CallingUser(CurrentHttpContext()),
                            string.Format("Exception parsing the selected product, AK: {0}, Error: {1}", activationKey, ex.Message));
                    }
                }

                // try AK
                if (product == null)
                {
                    // When no product is found through the selected value, it is looked up from
                    // the activation key, which is passed the license object.
                    product = QlmDbUtils.FindProduct(qlmContext, activationKey, string.Empty, ql);
                }
            }

            // If the product is still null, the key lookup is tried once more. A product found
            // this way is not logged as found here, and null is returned only when that lookup
            // also fails.
            if (product == null)
            {
                product = QlmDbUtils.FindProduct(qlmContext, activationKey, string.Empty, ql);
                if (product == null)
                {
                    QlmCustomerSiteApp.LogEvent(QlmCustomerSiteApp.qlmAppName, 80, QlmApp.EventType.Error, "GetLicenseObject", IsMiscPT.CallingUser(CurrentHttpContext()),
                        String.Format("Did not find product that matches activation key {0}. ", activationKey));
                    return null;
                }
            }
            else
            {
                QlmCustomerSiteApp.LogEvent(QlmCustomerSiteApp.qlmAppName, 10, QlmApp.EventType.Information, "GetLicenseObject", IsMiscPT.CallingUser(CurrentHttpContext()),
                    String.Format("Found product {0}", product.FullName));
            }

            return ql;
        }

        /// <summary>
        /// Formats the license key with some desirable white spaces, based on the server properties.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static string FormatLicenseKey(string licenseKey)
        {
            string formatLicenseKey = licenseKey;

            int nFormatGroupSize = GetServerProperty("options", "licenseKeyFormatGroupSize", 5);
            int nMaxFormatGroupSize = GetServerProperty("options", "licenseKeyFormatMaxGroupSize", 5);

            if (!string.IsNullOrEmpty(licenseKey))
            {
                // Whitespace is trimmed before grouping. A null or empty key is returned
                // unchanged.
                formatLicenseKey = QlmLicense.FormatLicenseKey(licenseKey.Trim(), nFormatGroupSize, nMaxFormatGroupSize);
            }

            return formatLicenseKey;
        }

        /// <summary>
        /// Returns the content as a downloadable file result.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="filename">The filename.</param>
        public static IActionResult DownloadToFile(string content, string filename)
        {
            LogEvent(QlmCustomerSiteApp.qlmAppName, 105, QlmApp.EventType.Information, "DownloadToFile",
                IsMiscPT.CallingUser(CurrentHttpContext()), "Download to file: creating file result.");

            // The content is sent as UTF-8 bytes with a generic binary content type, so browsers
            // download it instead of displaying it.
            byte[] fileContents = Encoding.UTF8.GetBytes(content);

            LogEvent(QlmCustomerSiteApp.qlmAppName, 110, QlmApp.EventType.Information, "DownloadToFile",
                IsMiscPT.CallingUser(CurrentHttpContext()), "Download to file: done.");

            // Using FileContentResult for binary download
            return new FileContentResult(fileContents, "application/octet-stream")
            {
                FileDownloadName = filename
            };
        }

        /// <summary>
        /// Sets the language based on client language info.
        /// </summary>
        public static void SetLanguageBasedOnClient(HttpRequest request, ISession session)
        {
            if (request.Headers.ContainsKey("Accept-Language"))
            {
                try
                {
                    string strLanguages = request.Headers["Accept-Language"].ToString();
                    string[] arClientLanguages = strLanguages.Split(',');

                    if (arClientLanguages.Length > 0)
                    {
                        string strLanguageID = arClientLanguages[0].Trim();

                        // cut the '-' or ';' and anything after if found
                        int n = strLanguageID.IndexOf('-');
                        int m = strLanguageID.IndexOf(';');
                        if (n > 0)
                        {
                            strLanguageID = strLanguageID.Substring(0, n);
                        }
                        else if (m > 0)
                        {
                            strLanguageID = strLanguageID.Substring(0, m);
                        }

                        // The value is cut to its first two letters, so three-letter codes such as
                        // "haw" become "ha". Entries shorter than two characters, and the "*"
                        // wildcard, are ignored.
                        if (strLanguageID.Length >= 2)
                        {
                            strLanguageID = strLanguageID.Substring(0, 2);

                            // An invalid language code throws here, and the exception is
                            // swallowed, which leaves the thread culture unchanged.
                            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(strLanguageID);
                            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLanguageID);

                            if (session != null)
                            {
                                session.Set("QlmLanguage", System.Text.Encoding.UTF8.GetBytes(strLanguageID));
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public static int GetRemainingDeactivations(QlmContext qlmContext, DataRow dr)
        {
            string activationKey = dr["ActivationKey"].ToString();
            string computerId = dr["ComputerID"].ToString();

            // The shared property manager is passed as it stands, and it may still be null if no
            // server property has been read yet.
            return QlmDbUtils.GetRemainingDeactivations(qlmContext, qlmServerPropertyMgr, activationKey, computerId);
        }

        /// <summary>
        /// Computes a full web path for the given relative image path.
        ///
        /// Rules:
        /// - Prepends the configured Path Base so URLs work when the app is under a subfolder
        ///   (e.g., http://host/customersite).
        /// - If the input is null or empty, returns an empty string.
        /// - If the input already starts with the base path, it is returned as is.
        /// </summary>
        /// <param name="relativePath">An image path similar to "/Images/foo.png" or "/themes/bar.png".</param>
        /// <returns>The web-resolved path including any AppSettings:PathBase prefix.</returns>
        public static string GetImagePath(string relativePath)
        {
            try
            {
                // keep backward compatibility
                if (!string.IsNullOrEmpty(relativePath) &&
                    relativePath.StartsWith("~/"))
                {
                    // Paths written with "~/" are rewritten to "/" before the path base is added.
                    // For example, "~/Images/a.png" becomes "/Images/a.png".
                    relativePath = relativePath.Replace("~/", "/");
                }

                // read the configured path base
                string pathtocustomersite = string.Empty;

                if (QlmWebService.Properties.Settings._config != null)
                {
                    pathtocustomersite = QlmWebService.Properties.Settings._config.GetValue<string>("AppSettings:PathBase") ?? "";
                }

                // The path base is prepended only once. For example, with PathBase
                // "/customersite", "/Images/a.png" becomes "/customersite/Images/a.png", while
                // "/customersite/Images/a.png" is returned unchanged.
                if (!string.IsNullOrEmpty(pathtocustomersite) && !string.IsNullOrEmpty(relativePath) && !relativePath.StartsWith(pathtocustomersite))
                {
                    return pathtocustomersite + relativePath;
                }

                return relativePath ?? string.Empty;
            }
            catch
            {
                return relativePath ?? string.Empty;
            }
        }

        /// <summary>
        /// Determines the effective client theme name. Blank or "white" maps to default (purple).
        /// </summary>
        /// <param name="themeServerProperty">Raw server property value, may be empty or "white".</param>
        /// <returns>Theme name suitable for filenames, or empty when purple is implied.</returns>
        public static string NormalizeThemeName(string themeServerProperty)
        {
            if (string.IsNullOrWhiteSpace(themeServerProperty) ||
                string.Equals(themeServerProperty, "white", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            // Other values are passed through unchanged, including case and surrounding spaces, so
            // callers must validate them against the supported list.
            return themeServerProperty;
        }

        /// <summary>
        /// Resolves the theme stylesheet URL using default theme rules (purple, blue, green, grey, maroon).
        /// </summary>
        /// <param name="themeServerProperty">Raw server property value.</param>
        /// <param name="defaultTheme">Theme to use when server property is empty or invalid.</param>
        /// <returns>URL to theme CSS file, e.g. "/themes/theme-purple.css".</returns>
        public static string GetThemeCssUrl(string themeServerProperty, string defaultTheme = "purple")
        {
            try
            {
                string effective = NormalizeThemeName(themeServerProperty);

                if (string.IsNullOrEmpty(effective) ||
                    !Array.Exists(SupportedClientThemes, themeName => string.Equals(themeName, effective, StringComparison.Ordinal)))
                {
                    // When the requested theme is blank, "white" or not in the supported list, the
                    // default theme is used, and if the default is not supported either, "purple"
                    // is used. For example, a property of "Blue" with the default "purple" gives
                    // "purple", because the list is compared case-sensitively.
                    effective = Array.Exists(SupportedClientThemes, themeName => string.Equals(themeName, defaultTheme, StringComparison.Ordinal))
                        ? defaultTheme
                        : "purple";
                }

                return GetImagePath($"/themes/theme-{effective}.css");
            }
            catch
            {
                return GetImagePath("/themes/theme-purple.css");
            }
        }

        /// <summary>
        /// Resolves the per-theme icon URL (e.g. btn_print_{color}.png) with blue fallback.
        /// </summary>
        /// <param name="themeServerProperty">Raw server property value.</param>
        /// <param name="iconBaseName">Base name without .png, e.g. "btn_print".</param>
        /// <returns>Full URL to appropriate icon.</returns>
        public static string GetActionIconUrl(string themeServerProperty, string iconBaseName)
        {
            try
            {
                string effective = NormalizeThemeName(themeServerProperty);
                // The icon suffix does not always match the theme name: "grey" maps to the
                // "orange" icon set, and a blank, "white" or unknown theme falls back to "blue".
                // This means the icon fallback (blue) differs from the stylesheet fallback
                // (purple).
                string suffix = effective switch
                {
                    "blue" => "blue",
                    "green" => "green",
                    "grey" => "orange",
                    "maroon" => "maroon",
                    "purple" => "purple",
                    _ => "blue" // default when blank or white
                };
                return GetImagePath($"/Images/{iconBaseName}_{suffix}.png");
            }
            catch
            {
                return GetImagePath($"/Images/{iconBaseName}_blue.png");
            }
        }

        /// <summary>
        /// Gets the default theme logo file name for the given theme (qlm_logo_blue.png, qlm_logo_orange.png for grey, qlm_logo.png when no theme matches, etc.).
        /// </summary>
        public static string GetDefaultLogoForTheme(string themeServerProperty)
        {
            string theme = NormalizeThemeName(themeServerProperty);
            // "grey" maps to the "_orange" logo, and any theme not listed gives the plain
            // "qlm_logo.png". The match is case-sensitive, so "Blue" gets the plain logo.
            string suffix = theme switch
            {
                "blue" => "_blue",
                "purple" => "_purple",
                "maroon" => "_maroon",
                "green" => "_green",
                "grey" => "_orange",
                _ => string.Empty
            };
            return $"/Images/qlm_logo{suffix}.png";
        }

        /// <summary>
        /// Resolves the logo path: the logo server property if set, otherwise the default path.
        /// Absolute http(s) URLs are returned as is; other paths go through GetImagePath so they work in subfolders.
        /// </summary>
        public static string GetLogoUrl(string logoServerProperty, string defaultPath = "/Images/logo.png")
        {
            try
            {
                string logoSite = logoServerProperty;
                if (string.IsNullOrEmpty(logoSite))
                {
                    // An empty logo property falls back to defaultPath, and any exception leads to
                    // the same result.
                    return GetImagePath(defaultPath);
                }

                if (logoSite.StartsWith("~/"))
                {
                    logoSite = logoSite.Replace("~/", "/");
                }

                // Absolute http and https URLs skip the path base. Any other value is treated as a
                // path relative to the site.
                if (logoSite.StartsWith("http://") || logoSite.StartsWith("https://"))
                {
                    return logoSite;
                }

                return GetImagePath(logoSite);
            }
            catch
            {
                return GetImagePath(defaultPath);
            }
        }
    }
}
