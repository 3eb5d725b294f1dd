using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Linq;
using System.Web;

namespace QlmServerHelper
{
    public class QlmContext
    {
        public enum RequestSource
        {
            /// <summary>
            /// These numeric values are stated explicitly. Keep them fixed if they are stored or
            /// sent outside this process.
            /// </summary>
            WebMethod = 0,
            HttpMethod_Create = 1,
            HttpMethod_Update = 2,
            HttpMethod_Get = 3
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmContext"/> class.
        /// </summary>
        public QlmContext() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmContext"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public QlmContext(string connectionString)
        {
            // This form has no HttpContext, so RemoteUser and RemoteIpAddress stay null until
            // InitHttpHeaders runs after a context is assigned.
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmContext"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="httpContext">The HTTP context.</param>
        public QlmContext(string connectionString, HttpContext httpContext)
        {
            this.ConnectionString = connectionString;
            this.HttpContext = httpContext;
            // The caller is resolved before InitHttpHeaders, which resolves it again and also
            // fills in RemoteIpAddress.
            this.RemoteUser = QlmContext.GetCallingUser(this);
            this.InitHttpHeaders();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmContext"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="source">The source.</param>
        public QlmContext(string connectionString, HttpContext httpContext, RequestSource source)
        {
            this.ConnectionString = connectionString;
            this.Source = source;
            this.HttpContext = httpContext;
            // Source is set first, but neither lookup reads it, so the order of these assignments
            // does not change the result.
            this.RemoteUser = QlmContext.GetCallingUser(this);
            this.InitHttpHeaders();
        }

        /// <summary>
        /// Initializes the HTTP headers.
        /// </summary>
        public void InitHttpHeaders()
        {
            // Header setup must never stop construction, so any exception is swallowed and the two
            // properties keep their earlier values.
            try
            {
                // Without a context both lookups would return empty strings, so they are skipped
                // and the existing values are kept.
                if (this.HttpContext != null)
                {
                    this.RemoteUser = QlmContext.GetCallingUser(this);
                    this.RemoteIpAddress = QlmContext.GetRemoteIpAddress(this);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds to request query.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void AddToRequestQuery(string key, string value)
        {
            try
            {
                NameValueCollection nvc = (this.HttpContext.Items.TryGetValue("QueryString", out object existing) ? existing as NameValueCollection : null) ?? new NameValueCollection();
                nvc.Add(key, value);
                // Each call adds to the collection stored under the "QueryString" item, so earlier
                // pairs are kept. Any failure, including a null HttpContext, is swallowed.
                this.HttpContext.Items["QueryString"] = nvc;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the name of the calling user.
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <returns>A string.</returns>
        public static string GetCallingUser(QlmContext qlmContext)
        {
            string user = string.Empty;
            // A missing wrapper or a missing HttpContext gives an empty string, never null.
            if (qlmContext == null || QlmContext.GetCurrentContext(qlmContext) == null)
            {
                return string.Empty;
            }

            HttpContext httpContext = QlmContext.GetCurrentContext(qlmContext);
            if (httpContext != null)
            {
                if (httpContext.User != null)
                {
                    if (httpContext.User.Identity != null)
                    {
                        // Identity.Name can be null for an anonymous caller. The whitespace test
                        // below covers that case.
                        user = httpContext.User.Identity.Name;
                    }
                }

                // This runs only when the identity name is null, empty or whitespace.
                if (string.IsNullOrWhiteSpace(user))
                {
                    user = qlmContext.GetCallingUser();
                }
            }

            return user;
        }

        /// <summary>
        /// Gets the calling user.
        /// </summary>
        /// <returns>A string.</returns>
        private string GetCallingUser()
        {
            string result = string.Empty;

            return result;
        }

        /// <summary>
        /// Gets the remote IP address.
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <returns>A string.</returns>
        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if (qlmContext == null || QlmContext.GetCurrentContext(qlmContext) == null)
            {
                return string.Empty;
            }

            HttpContext httpContext = QlmContext.GetCurrentContext(qlmContext);
            try
            {
                IPAddress ipAddress = httpContext.Connection.RemoteIpAddress;

                // An unknown remote address gives null here, while a missing context or an
                // exception gives an empty string. Callers should treat both as "no address".
                return (ipAddress == null) ? null : ipAddress.ToString();
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the absolute URI.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A string.</returns>
        public static string HttpContextGetAbsoluteUri(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    HttpRequest httpRequest = context.Request;
                    return $"{httpRequest.Scheme}://{httpRequest.Host}{httpRequest.PathBase}{httpRequest.Path}{httpRequest.QueryString}";
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A string.</returns>
        public static string HttpContextGetUrl(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    HttpRequest httpRequest = context.Request;
                    // This is the same as the absolute form but without scheme and host, e.g.
                    // "/app/lic?x=1".
                    return $"{httpRequest.PathBase}{httpRequest.Path}{httpRequest.QueryString}";
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the keys from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="key">The key.</param>
        public static string HttpContextGetKeys(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // ElementAt uses the zero-based position in the form's key order. An index out
                    // of range, or a body that is not a form, throws inside the try and yields
                    // null.
                    return context.Request.Form.Keys.ElementAt<string>(key);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the form keys from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        public static string[] HttpContextGetFormKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Form.Keys.ToArray<string>();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the query keys from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A string[].</returns>
        public static string[] HttpContextGetQueryKeys(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    return context.Request.Query.Keys.ToArray<string>();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the query key from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="qkey">The query key name.</param>
        /// <returns>A string.</returns>
        public static string HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            Microsoft.Extensions.Primitives.StringValues query;

            try
            {
                if (context != null && context.Request != null)
                {
                    query = context.Request.Query[qkey];
                    // A missing key gives empty StringValues, which turn into an empty string.
                    // Repeated keys come back comma-joined.
                    return query.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the query key from the HTTP context.
        /// </summary>
        /// <param name="request">The HTTP request.</param>
        /// <param name="qkey">The query key name.</param>
        /// <returns>A string.</returns>
        public static string HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            Microsoft.Extensions.Primitives.StringValues query;

            try
            {
                if (request != null)
                {
                    query = request.Query[qkey];
                    // This behaves like the HttpContext overload but takes the request directly,
                    // for callers that have no context.
                    return query.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the query string from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A NameValueCollection.</returns>
        public static NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    QueryString request = context.Request.QueryString;
                    // The raw query text still has its leading '?'. ParseQueryString drops it, so
                    // "?a=1&b=2" gives a=1 and b=2. Repeated keys are joined with commas on
                    // lookup.
                    NameValueCollection nvc = HttpUtility.ParseQueryString(request.ToString());
                    return nvc;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the request value from the HTTP context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="key">The key.</param>
        /// <returns>A string.</returns>
        public static string HttpContextGet(HttpContext context, int key)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    // This also picks by zero-based position in the form. Several values under one
                    // key are joined by ToString with commas, as in "a,b". A bad index gives an
                    // empty string, not null.
                    var result = context.Request.Form.ElementAt(key);
                    return result.Value.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the URL referrer.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The referrer.</returns>
        public static Uri HttpContextUrlReferrer(HttpContext context)
        {
            try
            {
                if (context != null && context.Request != null)
                {
                    var result = context.Request.Headers["Referer"];
                    // With no Referer header the text is empty and the Uri constructor throws. A
                    // relative value throws too. Both fall through to null.
                    Uri uri = new Uri(result.ToString());

                    return uri;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the current context.
        /// </summary>
        /// <param name="qlmContext">The QLM context.</param>
        /// <returns>A HttpContext.</returns>
        public static HttpContext GetCurrentContext(QlmContext qlmContext)
        {
            // This has no null check on its argument. Every caller here tests qlmContext for null
            // before calling it.
            return qlmContext.HttpContext;
        }

        public QlmRequestContext RequestContext { get; set; }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Gets the SQL connection string.
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ConnectionString))
                {
                    return ConnectionString;
                }
                // Returns the stored text with every occurrence of the looked-up fragment removed.
                // Null, empty or whitespace-only text is returned unchanged, so it never reaches
                // Replace.
                return ConnectionString.Replace(StringTable.Lookup(333555), string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the HTTP context.
        /// </summary>
        /// <value>The HTTP context.</value>
        public HttpContext HttpContext { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public RequestSource Source { get; set; }

        /// <summary>
        /// Gets or sets the remote user.
        /// </summary>
        /// <value>The remote user.</value>
        public string RemoteUser { get; set; }

        /// <summary>
        /// Gets or sets the remote IP address.
        /// </summary>
        /// <value>The remote IP address.</value>
        public string RemoteIpAddress { get; set; }

        /// <summary>
        /// Gets or sets the logging level.
        /// </summary>
        /// <value>The logging level.</value>
        public int LoggingLevel { get; set; } = 3;
    }
}
