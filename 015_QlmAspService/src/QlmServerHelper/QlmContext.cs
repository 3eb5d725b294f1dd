using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using QlmAspService;



namespace QlmServerHelper
{
    /// <summary>
    /// Container to hold context data for execution context for a service call.
    /// </summary>
    public class QlmContext
    {

        public QlmContext()
        {
        }


        public QlmContext(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 20.1.20.8: Added to access request header information such as User-Agent.
        /// </summary>

        public QlmContext(string connectionString, HttpContext httpContext)
        {
            this.connectionString = connectionString;
            this.httpContext = httpContext;
            // At this point remoteUser is still null, so when the request has no authenticated
            // identity name the fallback in GetCallingUser yields null rather than an empty
            // string.
            this.remoteUser = GetCallingUser(this);
            InitHttpHeaders();
        }

        public QlmContext(string connectionString, HttpContext httpContext, RequestSource source)
        {
            this.connectionString = connectionString;
            this.httpContext = httpContext;
            this.source = source;
            // Same as the two-argument constructor: the fallback reads remoteUser before it is
            // ever set, so an anonymous request leaves RemoteUser null.
            this.remoteUser = GetCallingUser(this);
            InitHttpHeaders();
        }

        /// <summary>
        /// 20.1.21.4 - set named header strings that are provided by the client, mostly for custom logging.
        /// </summary>

        public void InitHttpHeaders()
        {
            // Without an HttpContext, RequestContext stays null, so callers must check it before
            // use.
            if (this.httpContext != null)
            {
                this.RequestContext = new QlmRequestContext(this.httpContext);
                this.RequestContext.InitHttpHeaders();
            }
        }

        /// <summary>
        /// 20.1.21.4 - This allows us to internally store name/value pairs in a namevaluecollection that is consistent with that of a queryless request.
        ///             Use it for adding request-limited runtime values or debug values that are unattainable from the web request generally.
        /// </summary>

        public void AddToRequestQuery(string key, string value)
        {
            try
            {
                // Pairs are added to the collection already stored for this request, which is
                // created on first use.
                string k = ResourceStrings.GetMessage(363349);
                NameValueCollection a = this.HttpContext.Items.TryGetValue(k, out object existing) ? existing as NameValueCollection : null;
                if (a == null)
                {
                    a = new NameValueCollection();
                }
                a.Add(key, value);
                // Any failure, including a null HttpContext, is swallowed and the value is
                // silently not stored.
                this.HttpContext.Items[k] = a;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the identity or remote user who is accessing the web method.
        /// </summary>

        public static string GetCallingUser(QlmContext qlmContext)
        {
            string a = string.Empty;
            // A null context or a context without an HttpContext gives an empty string; otherwise
            // the result may be null.
            if (qlmContext == null || qlmContext.HttpContext == null)
            {
                return string.Empty;
            }

            HttpContext b = qlmContext.HttpContext;
            if (b != null)
            {
                if (b.User != null && b.User.Identity != null)
                {
                    a = b.User.Identity.Name;
                }

                // Fallback to a user name set earlier on this context; a null or empty identity
                // name is treated the same way.
                if (string.IsNullOrEmpty(a))
                {
                    a = qlmContext.RemoteUser;
                }
            }

            return a;
        }


        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if (qlmContext == null || qlmContext.HttpContext == null)
            {
                return string.Empty;
            }

            try
            {
                System.Net.IPAddress e = qlmContext.HttpContext.Connection.RemoteIpAddress;
                // Returns null, not an empty string, when the connection has no remote address, so
                // callers must handle both.
                return e == null ? null : e.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// From the current http request context, get us the Absolute URI off of the specified context.
        /// </summary>

        public static string HttpContextGetAbsoluteUri(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    HttpRequest a = context.Request;
                    // The query string part already carries its leading '?' when non-empty, and is
                    // empty otherwise.
                    return $"{a.Scheme}{ResourceStrings.GetMessage(373923)}{a.Host}{a.PathBase}{a.Path}{a.QueryString}";
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// From the current http request context, get us the URL off of the specified context.
        /// </summary>

        public static string HttpContextGetUrl(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    HttpRequest a = context.Request;
                    // Unlike HttpContextGetAbsoluteUri, the whole string is unescaped, so encoded
                    // characters such as %20 or %26 in the query come back decoded.
                    return Uri.UnescapeDataString($"{a.Scheme}{ResourceStrings.GetMessage(374006)}{a.Host}{a.PathBase}{a.Path}{a.QueryString}");
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// From the current http request context, get us the requested key from the key index.
        /// </summary>

        public static string HttpContextGetKeys(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // Indexes the header keys in enumeration order; an index out of range throws
                    // inside the try and yields null.
                    return Enumerable.ElementAt<string>(context.Request.Headers.Keys, key);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// From the current http request context, get us the list of keys from the form collection
        /// </summary>

        public static string[] HttpContextGetFormKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // Null is returned when there is no request.
                    return Enumerable.ToArray<string>(context.Request.Form.Keys);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// From the current http request context, get us the query keys, i.e., team, app, user, etc.
        /// </summary>

        public static string[] HttpContextGetQueryKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return Enumerable.ToArray<string>(context.Request.Query.Keys);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// From the current http request context, get us the query key given the qkey name.
        /// </summary>

        public static string HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    StringValues a = context.Request.Query[qkey];
                    // A missing key gives an empty string; repeated keys are joined with commas,
                    // e.g. ?a=1&a=2 gives "1,2".
                    return a.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// From the given http request context, get us the query key given the qkey name.
        /// </summary>

        public static string HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            try
            {
                if (request != null)
                {
                    StringValues a = request.Query[qkey];
                    return a.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// From the current http request context, get us the entire query string.
        /// </summary>

        public static NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    QueryString a = context.Request.QueryString;
                    // The value carries a leading '?' when present; an empty query string yields
                    // an empty collection rather than null.
                    return System.Web.HttpUtility.ParseQueryString(a.Value);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// From the current http request context, get us the requested key from the key index.
        /// </summary>

        public static string HttpContextGet(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // Position-based lookup over all headers; a negative or too-large index yields
                    // an empty string, while a header with several values is joined by ToString
                    // with commas.
                    KeyValuePair<string, StringValues> a = Enumerable.ElementAt<KeyValuePair<string, StringValues>>(context.Request.Headers, key);
                    StringValues b = a.Value;
                    return b.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// From the context, gets us the referring URL (where did THIS request come from?)
        /// </summary>

        public static System.Uri HttpContextUrlReferrer(HttpContext context)
        {
            try
            {
                if (context != null)
                {
                    StringValues a = context.Request.Headers[ResourceStrings.GetMessage(374456)];
                    // A missing header gives an empty string, which the Uri constructor rejects,
                    // so the result is null; a relative or malformed value also gives null.
                    return new Uri(a.ToString());
                }
            }
            catch
            {
            }

            return null;
        }

        public static HttpContext GetCurrentContext(QlmContext qlmContext)
        {
            // Throws if qlmContext is null, unlike the other static helpers, which tolerate null.
            return qlmContext.HttpContext;
        }

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            set
            {
                this.connectionString = value;
            }
        }

        /// <summary>
        /// Gets the SqlConnectionString property by removing a setting not used by the database providers
        /// </summary>

        public string SqlConnectionString
        {
            get
            {
                // Null or empty is returned unchanged so Replace is never called on null.
                if (string.IsNullOrEmpty(this.connectionString))
                {
                    return this.connectionString;
                }

                // Removes every occurrence of the setting text; matching is exact and
                // case-sensitive.
                return this.connectionString.Replace(ResourceStrings.GetMessage(363285), string.Empty);
            }
        }

        public HttpContext HttpContext
        {
            get
            {
                return this.httpContext;
            }

            set
            {
                this.httpContext = value;
            }
        }

        public RequestSource Source
        {
            get
            {
                return this.source;
            }

            set
            {
                this.source = value;
            }
        }

        public string RemoteUser
        {
            get
            {
                return this.remoteUser;
            }

            set
            {
                this.remoteUser = value;
            }
        }

        public string RemoteIpAddress
        {
            get
            {
                return this.remoteIpAddress;
            }

            set
            {
                this.remoteIpAddress = value;
            }
        }


        public QlmRequestContext RequestContext
        {
            get
            {
                return this.requestContext;
            }

            set
            {
                this.requestContext = value;
            }
        }

        private string connectionString;
        /// <summary>
        /// Default logging level for every context until LoggingLevel is set.
        /// </summary>
        private int loggingLevel = 3;

        private HttpContext httpContext;
        private RequestSource source;
        private string remoteUser;
        private string remoteIpAddress;
        private QlmRequestContext requestContext;

        /// <summary>
        /// Gets or sets an integer containing the logging level for this request.
        /// </summary>
        public int LoggingLevel
        {
            get
            {
                return this.loggingLevel;
            }
            set
            {
                this.loggingLevel = value;
            }
        }

        /// <summary>
        /// Numeric values are fixed explicitly, so they stay stable if members are reordered; the
        /// default, WebMethod, is used when no source is passed.
        /// </summary>
        public enum RequestSource
        {
            WebMethod = 0,
            HttpMethod_Create = 1,
            HttpMethod_Update = 2,
            HttpMethod_Get = 3,
        }

    }
}
