/*
 * Carries per-request state for the server: a connection string, the HTTP context, the caller's
 * identity and the request source, plus static helpers that read URL, header, form and query
 * values from an HttpContext. The constructors that take an HttpContext store it first, then
 * resolve the calling user from it, then build a QlmRequestContext from the headers, which also
 * switches the current culture. Every HttpContext* helper catches all exceptions and returns an
 * empty string or null instead, so callers must check results rather than expect a throw.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
namespace QlmServerHelper {
    public partial class QlmContext
    {
        private string ConnectionStringVar = "";
        /// <summary>
        /// Starts at 3 until LoggingLevel is set.
        /// </summary>
        private int LoggingLevelVar = 3;

        public QlmRequestContext RequestContext { get; set; }
        public string ConnectionString
        {
            get
            {
                return this.ConnectionStringVar;
            }

            set
            {
                this.ConnectionStringVar = value;
            }
        }

        /// <summary>
        /// The connection string with any "Provider=Microsoft.ACE.OLEDB.12.0;" clause removed, with
        /// any spacing around '=' and before ';', and a last such clause with no ';'. A null or empty
        /// value is returned unchanged.
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                if (StringChecks.IsNullOrEmpty(ConnectionStringVar))
                {
                    return ConnectionStringVar;
                }
                else
                {
                    return Regex.Replace(ConnectionStringVar, "Provider\\s*=\\s*Microsoft.ACE.OLEDB.12.0\\s*(;|$)", string.Empty);
                }
            }
        }

        public HttpContext HttpContext { get; set; }
        /// <summary>
        /// Defaults to WebMethod (0) when a constructor without a source is used.
        /// </summary>
        public RequestSource Source { get; set; }

        public enum RequestSource
        {
            WebMethod = 0,
            HttpMethod_Create = 1,
            HttpMethod_Update = 2,
            HttpMethod_Get = 3
        }

        private string RemoteUserVar;
        private string RemoteIpAddressVar;

        public string RemoteUser
        {
            get
            {
                return this.RemoteUserVar;
            }

            set
            {
                this.RemoteUserVar = value;
            }
        }

        public string RemoteIpAddress
        {
            get
            {
                return this.RemoteIpAddressVar;
            }

            set
            {
                this.RemoteIpAddressVar = value;
            }
        }


        public int LoggingLevel
        {
            get
            {
                return this.LoggingLevelVar;
            }
            set
            {
                this.LoggingLevelVar = value;
            }
        }

        /// <summary>
        /// Leaves HttpContext, RequestContext and RemoteUser null; a caller that needs them must
        /// set HttpContext and call InitHttpHeaders itself.
        /// </summary>
        public QlmContext()
        {
        }

        public QlmContext(string connectionString)
        {
            this.ConnectionStringVar = connectionString;
        }

        /// <summary>
        /// HttpContext must be assigned before GetCallingUserFromContext and InitHttpHeaders run,
        /// because both read it; with a null context RemoteUser becomes "" and RequestContext stays
        /// null.
        /// </summary>
        public QlmContext(string connectionString, HttpContext httpContext)
        {
            this.ConnectionStringVar = connectionString;
            this.HttpContext = httpContext;
            // GetCallingUserFromContext returns the identity name, else the remote IP, else "".
            this.RemoteUserVar = GetCallingUserFromContext();
            InitHttpHeaders();
        }

        public QlmContext(string connectionString, HttpContext httpContext, RequestSource source)
        {
            this.ConnectionStringVar = connectionString;
            this.HttpContext = httpContext;
            this.Source = source;
            this.RemoteUserVar = GetCallingUserFromContext();
            InitHttpHeaders();
        }

        /// <summary>
        /// Public so it can be rerun after HttpContext is set later; each call replaces
        /// RequestContext and changes the current thread's culture if the culture header names a
        /// known culture.
        /// </summary>
        public void InitHttpHeaders()
        {
            if (this.HttpContext != null)
            {
                this.RequestContext = QlmRequestContext.FromHttpContext(this.HttpContext);
                this.RequestContext.ApplyCulture();
            }
        }

        /// <summary>
        /// Adds the pair to the collection already in HttpContext.Items, or to a new one stored
        /// there, so earlier calls' pairs are kept. Any failure, such as a null HttpContext, is
        /// swallowed.
        /// </summary>
        public void AddToRequestQuery(string key, string value)
        {
            try
            {
                this.HttpContext.Items.TryGetValue(StringTable.GetResourceString(127369), out object items);
                // An item under that key that is not a NameValueCollection is dropped and replaced
                // by a new collection.
                var qsCol = items as NameValueCollection ?? new NameValueCollection();
                // Setting through the indexer replaces any earlier values for the key rather than
                // appending, so the last call for a key wins.
                qsCol[key] = value;
                this.HttpContext.Items[StringTable.GetResourceString(127369)] = qsCol;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Identity.Name may be null for an anonymous user; the empty check then falls back to the
        /// remote IP, which can itself be null, so this method may return null.
        /// </summary>
        public static string GetCallingUser(QlmContext qlmContext)
        {
            string rc = string.Empty;

            if (qlmContext is null || qlmContext.HttpContext is null)
            {
                return string.Empty;
            }

            HttpContext context = qlmContext.HttpContext;
            if (context is not null)
            {
                if (context.User is not null)
                {
                    if (context.User.Identity is not null)
                    {
                        rc = context.User.Identity.Name;
                    }
                }
                if (StringChecks.IsNullOrEmpty(rc))
                {
                    rc = GetRemoteIpAddress(qlmContext);
                }
            }

            return rc;
        }

        private string GetCallingUserFromContext()
        {
            string callingUser = string.Empty;

            // Coalescing to "" makes RemoteUser non-null even when the IP lookup yields null.
            callingUser = GetCallingUser(this) ?? string.Empty;

            return callingUser;
        }

        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            if (qlmContext is null || qlmContext.HttpContext is null)
            {
                return string.Empty;
            }

            try
            {
                var ip = qlmContext.HttpContext.Connection.RemoteIpAddress;
                // A connection without a known remote address gives null here, not an empty
                // string.
                return ip?.ToString();
            }
            catch
            {
            }

            return string.Empty;
        }

        public static String HttpContextGetAbsoluteUri(HttpContext context)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    HttpRequest request = context.Request;
                    // The parts keep their encoded form; for example a query of ?q=a%20b stays as
                    // is.
                    return $"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}{request.QueryString}";
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        public static String HttpContextGetUrl(HttpContext context)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    HttpRequest request = context.Request;
                    // Unlike HttpContextGetAbsoluteUri, the whole URL is URL-decoded, so ?q=a%20b
                    // becomes ?q=a b and the result may no longer parse as a URL.
                    return System.Web.HttpUtility.UrlDecode($"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}{request.QueryString}");
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        public static String HttpContextGetKeys(HttpContext context, int key)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    // An index past the last header throws inside ElementAt, which the catch turns
                    // into null.
                    return context.Request.Headers.Keys.ElementAt(key);
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// It returns null when there is no request.
        /// </summary>
        public static String[] HttpContextGetFormKeys(HttpContext context)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    // Reading Form throws when the request body is not form content; the catch
                    // then gives null.
                    return context.Request.Form.Keys.ToArray();
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public static String[] HttpContextGetQueryKeys(HttpContext context)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    return context.Request.Query.Keys.ToArray();
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public static String HttpContextGetQueryKey(HttpContext context, string qkey)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    // A missing key yields empty StringValues, so ToString returns ""; repeated
                    // keys are comma-joined, as ?a=1&a=2 gives "1,2".
                    var qValues = context.Request.Query[qkey];
                    return qValues.ToString();
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        public static String HttpContextGetQueryKey(HttpRequest request, string qkey)
        {
            try
            {
                if (request is not null)
                {
                    var qValues = request.Query[qkey];
                    return qValues.ToString();
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        public static NameValueCollection HttpContextGetQueryString(HttpContext context)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    var q = context.Request.QueryString.Value;
                    // QueryString.Value keeps its leading '?', which HttpUtility.ParseQueryString
                    // skips before splitting the pairs.
                    return System.Web.HttpUtility.ParseQueryString(q);
                }
            }
            catch (Exception ex)
            {

            }

            return null;
        }

        public static String HttpContextGet(HttpContext context, int key)
        {
            try
            {
                if (context is not null && context.Request is not null)
                {
                    // Headers are addressed by position; an index past the end gives "" here,
                    // where HttpContextGetKeys gives null.
                    var pair = context.Request.Headers.ElementAt(key);
                    var vals = pair.Value;
                    return vals.ToString();
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        public static Uri HttpContextUrlReferrer(HttpContext context)
        {
            try
            {
                if (context is not null)
                {
                    var referrer = context.Request.Headers["Referer"];
                    // A missing Referer header gives an empty string, and the Uri constructor
                    // throws on it, as on a relative value, so such requests return null.
                    return new Uri(referrer.ToString());
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Needs a non-null qlmContext; its HttpContext is returned as it stands and may be null.
        /// </summary>
        public static HttpContext GetCurrentContext(QlmContext qlmContext)
        {
            return qlmContext.HttpContext;
        }

    }
}
