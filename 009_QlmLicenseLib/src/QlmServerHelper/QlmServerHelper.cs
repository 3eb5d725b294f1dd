/*
 * Gathers per-request state for the QLM server code and reads parts of an ASP.NET Core request. A
 * QlmContext holds a connection string. When it is built with an HttpContext, it resolves the
 * calling user (the identity name, or else the remote IP) and reads the X-QLM-* headers into
 * RequestContext, applying their culture to the current thread. The static HttpContext* readers
 * take the request directly, catch any exception and fall back to an empty string or null.
 * QlmHardwareServer names the server from the request URL when that URL contains
 * azurewebsites.net, and from the machine name otherwise.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System;
using System.Linq;
using System.Web;


namespace QlmServerHelper
{
    public class QlmContext
    {
        private string _connectionString;
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Null or empty is returned as it is. Example: "Provider=SQLOLEDB;Data Source=db1;" loses
        /// "Provider=SQLOLEDB;" and becomes "Data Source=db1;".
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_connectionString))
                    return _connectionString;

                // Removes every "Provider=...;" pair in any letter case, including the spaces
                // after its semicolon, and a last Provider pair with no trailing semicolon.
                return System.Text.RegularExpressions.Regex.Replace(
                    _connectionString,
                    @"(?i)Provider\s*=\s*[^;]+(;\s*|$)",
                    string.Empty
                    );
            }
        }

        public int LoggingLevel { get; set; } = 3;
        private HttpContext _httpContext;
        public HttpContext HttpContext
        {
            get { return _httpContext; }
            set { _httpContext = value; }
        }

        /// <summary>
        /// Only the four-argument constructor sets Source; every other construction leaves it at
        /// the first member, WebMethod.
        /// </summary>
        public enum RequestSource { WebMethod, HttpMethod_Create, HttpMethod_Update, HttpMethod_Get }
        private RequestSource _source;
        public RequestSource Source
        {
            get { return _source; }
            set { _source = value; }
        }
        private string _remoteUser;
        public string RemoteUser
        {
            get { return _remoteUser; }
            set { _remoteUser = value; }
        }

        private string _remoteIpAddress;
        public string RemoteIpAddress
        {
            get { return _remoteIpAddress; }
            set { _remoteIpAddress = value; }
        }

        private QlmRequestContext _requestContext;
        /// <summary>
        /// Gets or sets the culture and authentication information extracted from QLM-* HTTP headers.
        /// Populated by <see cref="InitHttpHeaders"/> when an HttpContext is available.
        /// </summary>
        public QlmRequestContext RequestContext
        {
            get { return _requestContext; }
            set { _requestContext = value; }
        }

        /// <summary>
        /// Without an HttpContext, RemoteUser and RequestContext stay null until they are assigned.
        /// </summary>
        public QlmContext()
        {
        }

        public QlmContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// HttpContext is assigned before getCallingUser and InitHttpHeaders because both read it;
        /// in the other order the user would come back empty and the headers would be skipped.
        /// </summary>
        public QlmContext(string connectionString, HttpContext httpContext)
        {
            _connectionString = connectionString;
            _httpContext = httpContext;
            _remoteUser = getCallingUser();
            InitHttpHeaders();
        }

        /// <summary>
        /// Same order as the two-argument constructor, with Source also recorded.
        /// </summary>
        public QlmContext(string connectionString, HttpContext httpContext, RequestSource source)
        {
            _connectionString = connectionString;
            _httpContext = httpContext;
            _source = source;
            _remoteUser = getCallingUser();
            InitHttpHeaders();
        }


        /// <summary>
        /// Extracts culture and authentication information from QLM-* HTTP headers
        /// and populates the <see cref="RequestContext"/> property.
        ///
        /// Headers recognised:
        ///   X-QLM-Culture        — CultureName  (e.g. fi-FI, de-DE, en-US)
        ///   X-QLM-User           — Username for portal authentication
        ///   X-QLM-Password       — Password for portal authentication
        ///   X-QLM-UtcOffset      — UTC offset in minutes
        ///   X-QLM-Client-Version — Client/API version string
        ///   X-QLM-EncKeyHint     — Encryption key hint
        /// </summary>
        public void InitHttpHeaders()
        {
            // With no HttpContext, RequestContext keeps whatever value it already had.
            if (HttpContext == null)
                return;

            RequestContext = QlmRequestContext.FromHttpContext(HttpContext);
            // ApplyCulture changes the current thread's culture, so later date and number
            // formatting in this request follows the X-QLM-Culture header; an empty or invalid
            // name leaves the culture unchanged.
            RequestContext.ApplyCulture();
        }

        public void AddToRequestQuery(string key, string value)
        {
            // Each call adds this pair to the "MergedQueryParameters" item, creating the collection
            // when it is missing. Earlier pairs are kept. A missing HttpContext is
            // swallowed.
            try {
                // If the stored item is not a NameValueCollection, the "as" cast yields null, and
                // a new collection replaces the item.
                var merged = (HttpContext.Items.TryGetValue("MergedQueryParameters", out var existing) ? existing as System.Collections.Specialized.NameValueCollection : null)
                    ?? new System.Collections.Specialized.NameValueCollection();
                // NameValueCollection keeps repeated keys, so adding "a"="1" and then "a"="2"
                // makes merged["a"] return "1,2".
                merged.Add(key, value);
                // Writing the collection back is what stores it the first time, when it was just
                // created.
                HttpContext.Items["MergedQueryParameters"] = merged;
            } catch { }
        }

        public static string GetCallingUser(QlmContext qlmContext)
        {
            string remoteUser = string.Empty;

            if ((qlmContext == null) || (qlmContext.HttpContext == null))
                return string.Empty;

            HttpContext wc = qlmContext.HttpContext;
            if (wc is not null) {
                if(wc.User != null && wc.User.Identity != null)
                    remoteUser = wc.User.Identity.Name;

                // An unauthenticated identity has a null Name, and this check sends it to the IP
                // fallback.
                if (string.IsNullOrEmpty(remoteUser)) {
                    remoteUser = GetRemoteIpAddress(qlmContext);
                }
            }
            return remoteUser;
        }

        private string getCallingUser()
        {
            string remoteUser = string.Empty;
            // Returns the identity name, or the remote IP address when there is no name.
            remoteUser = QlmContext.GetCallingUser(this);
            return remoteUser;
        }

        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if ((qlmContext == null) || (qlmContext.HttpContext == null))
                return string.Empty;
            
            try {
                // The null-conditional makes this return null, not empty, when the connection has
                // no remote address.
                return qlmContext.HttpContext.Connection.RemoteIpAddress?.ToString();
            }
            catch {}

            return string.Empty;
        }

        /// <summary>
        /// Expects a non-null qlmContext, since it is dereferenced without a check.
        /// </summary>
        public static HttpContext GetCurrentContext(QlmContext qlmContext)
        {
            return qlmContext.HttpContext;
        }

        public static string HttpContextGetAbsoluteUri(HttpContext context)
        {
            try{
                if ((context != null) && (context.Request != null)) {
                var req = context.Request;
                return $"{req.Scheme}://{req.Host}{req.PathBase}{req.Path}{req.QueryString}";
                }
            }
            catch {}

            return string.Empty;
        }

        public static string HttpContextGetUrl(HttpContext context)
        {
            try{
                if ((context != null) && (context.Request != null)) {
                var req = context.Request;
                return HttpUtility.UrlDecode($"{req.Scheme}://{req.Host}{req.PathBase}{req.Path}{req.QueryString}");
                }
            }
            catch {}

            return string.Empty;
        }

        /// <summary>
        /// key is a zero-based index into the header names; an index out of range throws inside
        /// ElementAt, and the method returns null.
        /// </summary>
        public static string HttpContextGetKeys(HttpContext context, int key)
        {
            try{
                if ((context != null) && (context.Request != null))
                    return context.Request.Headers.Keys.ElementAt(key);
            }
            catch{}
            return null;

        }

        /// <summary>
        /// Returns the form field names of the request.
        /// </summary>
        public static string[] HttpContextGetFormKeys(HttpContext context)
        {
            // Reading Request.Form on a request whose content type is not a form throws, so such
            // requests get null.
            try{
                if ((context != null) && (context.Request != null))
                    return context.Request.Form.Keys.ToArray();
            }
            catch{}
            return null;

        }

        /// <summary>
        /// The result is null only when an exception was caught; a request with no query gives an
        /// empty array.
        /// </summary>
        public static string[] HttpContextGetQueryKeys(HttpContext context)
        {
            try{
                if ((context != null) && (context.Request != null))
                    return context.Request.Query.Keys.ToArray();
            }
            catch{}
            return null;

        }

        public static string HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            try{
                if ((context != null) && (context.Request != null)) {
                    // A missing key gives an empty string, and repeated keys are joined with
                    // commas: "?a=1&a=2" gives "1,2".
                    var requestFormValues = context.Request.Query[qkey];
                    return requestFormValues.ToString();
                }
            }
            catch{}
            return string.Empty;

        }

        /// <summary>
        /// Same lookup as the HttpContext overload, for a caller that already holds the request.
        /// </summary>
        public static string HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            try{
                if (request != null) {
                    var requestFormValues = request.Query[qkey];
                    return requestFormValues.ToString();
                }
            }
            catch{}
            return string.Empty;

        }

        public static System.Collections.Specialized.NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try{
                if ((context != null) && (context.Request != null)) {
                    var qs = context.Request.QueryString;
                    // ParseQueryString skips the leading "?" and URL-decodes names and values.
                    return HttpUtility.ParseQueryString(qs.Value);
                }

            }
            catch{}
            return null;

        }

        /// <summary>
        /// Returns the header value at a zero-based index, with multiple values joined by commas;
        /// unlike HttpContextGetKeys, an index out of range gives an empty string.
        /// </summary>
        public static string HttpContextGet(HttpContext context, int key)
        {
            try{
                if ((context != null) && (context.Request != null)) {
                    var kvp = context.Request.Headers.ElementAt(key);
                    return kvp.Value.ToString();
                }
            }catch{ }
            return string.Empty;
        }

        public static Uri HttpContextUrlReferrer(HttpContext context)
        {
            try {
                if (context != null) {
                    // A missing header becomes "", and "" or a relative value makes the Uri
                    // constructor throw, so those requests get null.
                    var referer = context.Request.Headers["Referer"];
                    return new Uri(referer.ToString());
                }
            }
            catch { }
            return null;
        }
    }

    public class QlmHardwareServer
    {
        public static string GetLicenseServerName(HttpContext context)
        {
            string server = string.Empty;

            string azureName = GetAzureAppServiceName(context); 
            if (string.IsNullOrEmpty(azureName)) {
                server = System.Environment.MachineName;
            } else {
                server = azureName;
            }

            return server;
        }

        public static bool IsRunningOnAzure(HttpContext context)
        {            
            if (context != null)
            {
		        var request = context.Request;
                if (request != null) {
                    try {
                        string url = request.GetEncodedUrl();
                        // Lowercasing makes the host check case-insensitive; any exception while
                        // building the URL counts as not running on Azure.
                        if ((url != null) && url.ToLower().Contains("azurewebsites.net")) 
                            return true;
                    }
                    catch { }
                }
            }

		    return false;
        }

        public static string GetAzureAppServiceName(HttpContext context)
        {            
            if (context != null)
            {
		        var request = context.Request;
                if (request != null) {
                    // This call has no try/catch, so an exception here reaches
                    // GetLicenseServerName, unlike in IsRunningOnAzure.
                    string url = request.GetEncodedUrl();
                    if ((url != null) && url.ToLower().Contains("azurewebsites.net")) {
                        return url.ToLower();
                    }
                }
            }

		    return string.Empty;
        }
    }
}
