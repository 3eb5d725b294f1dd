/*
 * Carries per-request state for the license server: a connection string, the HttpContext, the kind
 * of request, caller details, a logging level and the parsed X-QLM headers. The constructors that
 * take an HttpContext record the caller's address and then call InitHttpHeaders, which parses
 * those headers and switches the current culture as a side effect of construction. The static
 * helpers read URL parts, headers, query values, form keys and the referrer from an HttpContext.
 * Most of them catch every exception and return an empty string or null instead, so callers must
 * check both.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.Extensions.Primitives;
using QlmLicenseLib;

namespace QlmServerHelper
{
    public class QlmContext
    {
        private string _connectionString;
        private HttpContext _httpContext;
        private QlmContext.RequestSource _source;
        private string _remoteUser;
        private string _remoteIpAddress;
        /// <summary>
        /// Contexts built with the parameterless or connection-string-only constructor keep this
        /// initial value; the constructors that take an HttpContext replace it with 3.
        /// </summary>
        private int _loggingLevel = BlobArrayReader.GetInt32(7);
        private QlmRequestContext _requestContext;

        public QlmRequestContext RequestContext
        {
            get => this._requestContext;
            set => this._requestContext = value;
        }

        public string ConnectionString
        {
            get => this._connectionString;
            set => this._connectionString = value;
        }

        public string SqlConnectionString
        {
            get
            {
                // A null or empty string passes through unchanged; otherwise every match of a
                // pattern loaded from resources is removed, so the result can differ from
                // ConnectionString.
                return string.IsNullOrEmpty(this._connectionString)
                    ? this._connectionString
                    : Regex.Replace(this._connectionString, ResourceStrings.GetString(464588), string.Empty);
            }
        }

        public HttpContext HttpContext
        {
            get => this._httpContext;
            set => this._httpContext = value;
        }

        public QlmContext.RequestSource Source
        {
            get => this._source;
            set => this._source = value;
        }

        public string RemoteUser
        {
            get => this._remoteUser;
            set => this._remoteUser = value;
        }

        public string RemoteIpAddress
        {
            get => this._remoteIpAddress;
            set => this._remoteIpAddress = value;
        }

        public int LoggingLevel
        {
            get => this._loggingLevel;
            set => this._loggingLevel = value;
        }

        public QlmContext()
        {
        }

        public QlmContext(string connectionString) => this._connectionString = connectionString;

        /// <summary>
        /// The HttpContext must be stored before GetCallerIPAddress and InitHttpHeaders read it.
        /// RemoteUser receives the caller's IP address here, while RemoteIpAddress stays unset.
        /// </summary>
        public QlmContext(string connectionString, HttpContext httpContext)
        {
            this._loggingLevel = 3;
            this._connectionString = connectionString;
            this._httpContext = httpContext;
            this._remoteUser = GetCallerIPAddress();
            InitHttpHeaders();
        }

        /// <summary>
        /// Same steps as the two-argument constructor, plus recording which kind of request created
        /// the context.
        /// </summary>
        public QlmContext(string connectionString, HttpContext httpContext, QlmContext.RequestSource source)
        {
            this._loggingLevel = 3;
            this._connectionString = connectionString;
            this._httpContext = httpContext;
            this._source = source;
            this._remoteUser = GetCallerIPAddress();
            InitHttpHeaders();
        }

        /// <summary>
        /// Without an HttpContext this does nothing and RequestContext stays null. Otherwise it
        /// parses the X-QLM headers and applies the requested culture, which changes the culture
        /// seen by code that runs afterwards.
        /// </summary>
        public void InitHttpHeaders()
        {
            if (this._httpContext is null)
                return;
            this.RequestContext = QlmRequestContext.FromHttpContext(this._httpContext);
            this.RequestContext.ApplyCulture();
        }

        /// <summary>
        /// Adds a name/value pair to a collection stored in the request items.
        /// </summary>
        public void AddToRequestQuery(string key, string value)
        {
            try
            {
                // Reuses the collection already stored under the resource key, or starts a new
                // one, and writes it back before adding, so later calls accumulate.
                // NameValueCollection keeps repeated keys: adding "a" with "1" and then "2" makes
                // Get("a") return "1,2". Any failure, including a null HttpContext, is swallowed
                // and nothing is added.
                var dict = HttpContext.Items.TryGetValue(ResourceStrings.GetString(464439), out var existing) && existing is NameValueCollection current ? current : new NameValueCollection();
                HttpContext.Items[ResourceStrings.GetString(464439)] = dict;
                dict.Add(key, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prefers the authenticated identity name and falls back to the remote IP address when
        /// that name is null or empty. Returns an empty string when the context or its HttpContext
        /// is missing.
        /// </summary>
        public static string GetCallingUser(QlmContext qlmContext)
        {
            var callingUser = string.Empty;
            if (qlmContext == null || qlmContext.HttpContext == null)
                return string.Empty;
            var httpContext1 = qlmContext.HttpContext;
            if (httpContext1 != null)
            {
                if (httpContext1.User != null && httpContext1.User.Identity != null)
                    callingUser = httpContext1.User.Identity.Name;
                if (string.IsNullOrEmpty(callingUser))
                    callingUser = GetRemoteIpAddress(qlmContext);
            }

            return callingUser;
        }

        private string GetCallerIPAddress()
        {
            var requestAddress = string.Empty;
            requestAddress = GetRemoteIpAddress(this);
            return requestAddress;
        }

        /// <summary>
        /// Returns null, not an empty string, when the connection has no remote address. Returns an
        /// empty string when the context is missing or reading the address throws.
        /// </summary>
        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if (qlmContext == null || qlmContext.HttpContext == null)
                return string.Empty;

            string remoteIpAddress;
            try
            {
                var address = qlmContext.HttpContext.Connection.RemoteIpAddress;
                remoteIpAddress = address == null ? null : address.ToString();
            }
            catch
            {
                return string.Empty;
            }

            return remoteIpAddress;
        }

        /// <summary>Full request URI including scheme and query.</summary>
        public static string HttpContextGetAbsoluteUri(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var req = context.Request;
                    // Joins scheme, host, path base, path and query in that order, with :// after
                    // the scheme. The query string carries its own leading question mark, so no
                    // separator is added.
                    return $"{req.Scheme}://{req.Host}{req.PathBase}{req.Path}{req.QueryString}";
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>Decoded full request URL.</summary>
        public static string HttpContextGetUrl(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var req = context.Request;
                    // Builds the same URL as HttpContextGetAbsoluteUri and then decodes it: %20
                    // and + both become spaces, so the result may no longer be a valid encoded
                    // URL.
                    return HttpUtility.UrlDecode((string)$"{req.Scheme}://{req.Host}{req.PathBase}{req.Path}{req.QueryString}");
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>Header name at index (not the value).</summary>
        public static string HttpContextGetKeys(HttpContext context, int key)
        {
            try
            {
                // The position follows the header dictionary's enumeration order. An index outside
                // the header count throws inside ElementAt, and the method then returns null.
                if (context != null && context.Request != null)
                    return context.Request.Headers.Keys.ElementAt<string>(key);
            }
            catch
            {
            }

            return null;
        }

        public static string[] HttpContextGetFormKeys(HttpContext context)
        {
            try
            {
                // Reading Form throws when the body does not have a form content type. That
                // exception, like a missing context, gives null rather than an empty array.
                if (context != null && context.Request != null)
                    return context.Request.Form.Keys.ToArray<string>();
            }
            catch
            {
                return null!;
            }

            return null!;
        }

        public static string[] HttpContextGetQueryKeys(HttpContext context)
        {
            try
            {
                // Returns null, not an empty array, when the context is missing or any error
                // occurs.
                if (context != null && context.Request != null)
                    return context.Request.Query.Keys.ToArray<string>();
            }
            catch
            {
            }

            return null!;
        }

        public static string HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            try
            {
                if (context != null)
                {
                    var request = context.Request;
                    if (request != null)
                    {
                        // A missing key gives an empty string. A repeated key such as ?a=1&a=2
                        // gives the values joined with a comma, "1,2".
                        var values = request.Query[qkey];
                        return values.ToString();
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the same lookup as the HttpContext overload, for callers that already hold the
        /// request.
        /// </summary>
        public static string HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            try
            {
                if (request != null)
                {
                    var values = request.Query[qkey];
                    return values.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public static NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var queryString = context.Request.QueryString;
                    // ParseQueryString drops the leading question mark and decodes names and
                    // values; any exception leads to null.
                    return HttpUtility.ParseQueryString(queryString.Value);
                }
            }
            catch
            {
            }

            return null!;
        }

        /// <summary>Header value at index (not the name).</summary>
        public static string HttpContextGet(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // Indexes the same enumeration as HttpContextGetKeys, so equal indexes pair a
                    // name with its value. Multiple values come back comma-joined, and an
                    // out-of-range index gives an empty string rather than null.
                    var en = context.Request.Headers.ElementAt<KeyValuePair<string, StringValues>>(key);
                    var values = en.Value;
                    return values.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public static Uri HttpContextUrlReferrer(HttpContext context)
        {
            try
            {
                if (context != null)
                {
                    // A missing, empty or relative Referer header makes the Uri constructor throw,
                    // which is caught and turned into null.
                    var values = context.Request.Headers["Referer"];
                    return new Uri(values.ToString());
                }
            }
            catch
            {
            }

            return null!;
        }

        /// <summary>
        /// Has no null check, so a null qlmContext throws NullReferenceException to the caller.
        /// </summary>
        public static HttpContext GetCurrentContext(QlmContext qlmContext) => qlmContext.HttpContext;

        /// <summary>
        /// Set only by the three-argument constructor or the Source property; every other
        /// constructor leaves the default, WebMethod.
        /// </summary>
        public enum RequestSource
        {
            WebMethod,
            HttpMethod_Create,
            HttpMethod_Update,
            HttpMethod_Get,
        }
    }
}
