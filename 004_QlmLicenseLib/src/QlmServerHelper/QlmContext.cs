using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using QlmLicenseLib;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace QlmServerHelper
{
    /// <summary>
    /// Per-request state: connection string, caller identity, address, request source and the
    /// request context read from headers.
    /// </summary>
    public class QlmContext
    {
        public enum RequestSource
        {
            WebMethod,
            HttpMethod_Create,
            HttpMethod_Update,
            HttpMethod_Get
        }
        private string _connectionString;
        private HttpContext _httpContext;
        private RequestSource _requestSource;
        private string _remoteUser;
        private string _remoteIpAddress;
        /// <summary>
        /// Starts at 3 unless a caller changes it.
        /// </summary>
        private int _loggingLevel = 3;
        private QlmRequestContext _requestContext;

        public QlmRequestContext RequestContext { get => _requestContext; set => _requestContext = value; }

        public QlmContext(){}

        public QlmContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// The order matters: the HttpContext must be set before GetCallingUser and InitHttpHeaders
        /// run, or both see null and leave their values empty.
        /// </summary>
        public QlmContext(String connectionString, HttpContext httpContext)
        {
            _connectionString = connectionString;
            _httpContext = httpContext;
            // This returns an empty string, so RemoteUser stays empty until someone sets it.
            _remoteUser = GetCallingUser();
            InitHttpHeaders();

        }

        public QlmContext(String connectionString, HttpContext httpContext, RequestSource source)
        {
            _connectionString = connectionString;
            _httpContext = httpContext;
            _requestSource = source;
            _remoteUser = GetCallingUser();
            InitHttpHeaders();
        }

        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
            }
        }
        /// <summary>
        /// Strips every "Provider=...;" segment, which OLE DB strings carry and SQL client strings
        /// reject. For example, "Provider=SQLOLEDB;Data Source=x;" becomes "Data Source=x;". A
        /// segment with no trailing semicolon is left in place.
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                if (!string.IsNullOrEmpty(this._connectionString))
                {
                    return System.Text.RegularExpressions.Regex.Replace(this._connectionString, "(Provider=.*?;)", string.Empty);
                }
                return this._connectionString;
            }
        }

        public HttpContext HttpContext
        {
            get
            {
                return _httpContext;
            }
            set
            {
                _httpContext = value;
            }
        }
        public RequestSource Source
        {
            get
            {
                return _requestSource;
            }
            set
            {
                _requestSource = value;
            }
        }

        public string RemoteUser
        {
            get
            {
                return _remoteUser;
            }
            set
            {
                _remoteUser = value;
            }
        }

        public string RemoteIpAddress
        {
            get
            {
                return _remoteIpAddress;
            }
            set
            {
                _remoteIpAddress = value;
            }
        }

        public int LoggingLevel
        {
            get
            {
                return _loggingLevel;
            }
            set
            {
                _loggingLevel = value;
            }
        }

        /// <summary>
        /// Builds the RequestContext from HTTP headers and applies the culture.
        /// </summary>
        public void InitHttpHeaders()
        {
            if (_httpContext != null)
            {
                _requestContext = QlmRequestContext.FromHttpContext(_httpContext);
                _requestContext.ApplyCulture();
            }
        }
        /// <summary>
        /// Adds a key value to the request query
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddToRequestQuery(String key, String value)
        {
            try
            {
                // add the value to the query    
                HttpContext.Items.TryGetValue("QlmQuery", out object existingQuery);
                NameValueCollection updatedQueryString = existingQuery as NameValueCollection;
                if (updatedQueryString == null)
                {
                    updatedQueryString = new NameValueCollection();
                    HttpContext.Items["QlmQuery"] = updatedQueryString;
                }
                updatedQueryString.Add(key, value);
            }
            catch { }
        }

        /// <summary>
        /// Returns the current user calling this services or the IP Address if Anonymous
        /// </summary>
        /// <returns></returns>
        public static string GetCallingUser(QlmContext qlmContext)
        {
            string remoteUser = string.Empty;
            if (qlmContext == null || qlmContext.HttpContext == null)
                return string.Empty;

            HttpContext httpContext = qlmContext.HttpContext;
            if (httpContext != null)
            {
                if (httpContext.User != null)
                {
                    if (httpContext.User.Identity != null)
                    {
                        remoteUser = httpContext.User.Identity.Name;
                    }
                }

                if (string.IsNullOrEmpty(remoteUser))
                {
                    //if the username is empty, then log the IP address instead
                    remoteUser = GetRemoteIpAddress(qlmContext);
                }
            }

            return remoteUser;
        }

        /// <summary>
        /// Returns the current user calling this services or the IP Address if Anonymous
        /// </summary>
        /// <returns></returns>
        private string GetCallingUser()
        {
            string remoteUser = string.Empty;

            //Get the ip address of the requester
            string reqIp = QlmContext.GetRemoteIpAddress(this);
            return remoteUser;
        }

        /// <summary>
        /// Returns the IP Address of the user calling services
        /// </summary>
        /// <returns></returns>
        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if (qlmContext == null || qlmContext.HttpContext == null)
                return string.Empty;

            try
            {
                // RemoteIpAddress can be null, for example under test hosts, and then this returns
                // null rather than an empty string.
                return qlmContext.HttpContext.Connection.RemoteIpAddress?.ToString();
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Returns the full server URL the requester request Absolute URL
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string HttpContextGetAbsoluteUri(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var request = context.Request;

                    // Get the base components of the URL
                    string scheme = request.Scheme; // http or https
                    string host = request.Host.ToString(); // example.com or example.com:port
                    string pathBase = request.PathBase.ToString(); // Any PathBase if set
                    string path = request.Path.ToString(); // The path of the request
                    string queryString = request.QueryString.ToString(); // Query string
                    return $"{scheme}://{host}{pathBase}{path}{queryString}";
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Returns the full server URL the requester request URL
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string HttpContextGetUrl(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var request = context.Request;

                    // Get the base components of the URL
                    string scheme = request.Scheme; // http or https
                    string host = request.Host.ToString(); // example.com or example.com:port
                    string pathBase = request.PathBase.ToString(); // Any PathBase if set
                    string path = request.Path.ToString(); // The path of the request
                    string queryString = request.QueryString.ToString(); // Query string
                    return HttpUtility.UrlDecode($"{scheme}://{host}{pathBase}{path}{queryString}");
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Returns a specific Http Context header value key for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HttpContextGetKeys(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Headers.Keys.ElementAt(key);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Returns the Http Context form keys for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string[] HttpContextGetFormKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Form.Keys.ToArray();
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Returns the Http Context query string keys for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string[] HttpContextGetQueryKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Query.Keys.ToArray();
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Returns a specific Http Context header query string values for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <param name="qkey"></param>
        /// <returns></returns>
        public static string HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // A missing key gives an empty string, and repeated keys come back joined with
                    // commas.
                    return context.Request.Query[qkey].ToString();
                }
            }
            catch { }

            return string.Empty;
        }
        /// <summary>
        /// Returns a specific Http Context header query string values for the requester
        /// </summary>
        /// <param name="request"></param>
        /// <param name="qkey"></param>
        /// <returns></returns>
        public static string HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            try
            {
                if (request != null)
                {
                    return request.Query[qkey].ToString();
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Returns the Http Context query string values for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // A missing query string is parsed as empty. A leading "?" is skipped when
                    // parsing.
                    return HttpUtility.ParseQueryString(context.Request.QueryString.Value);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Returns a specific Http Context header key for the requester
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HttpContextGet(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Headers.ElementAt(key).Value.ToString();
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Returns the URL referrer as a URI from the Http Context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static Uri HttpContextUrlReferrer(HttpContext context)
        {
            try
            {
                if (context != null)
                {
                    return new Uri(context.Request.Headers["Referer"].ToString());
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Throws when qlmContext is null, unlike the other static helpers.
        /// </summary>
        public static HttpContext GetCurrentContext(QlmContext qlmContext)
        {
            return qlmContext.HttpContext;
        }

    }
}
