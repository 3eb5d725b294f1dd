using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Identity;
using QlmServerHelper.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Text.Encodings;
using Microsoft.Extensions.Logging;

namespace QlmPortalNetCore.Middleware
{
    /// <summary>
    /// Middleware that validates the current session matches the SessionToken stored in QlmProfile.
    /// If the token doesn't match, the user is logged out and redirected to the login page.
    /// </summary>
    public class SessionTokenValidationMiddleware
    {
        private const string sRESX = "SessionTokenValidationMiddleware";
        private readonly RequestDelegate _next;
        private readonly string _pathBase;

        public SessionTokenValidationMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            _next = next;
            // "/base" or empty: the redirects below were "/{base}/...", which gave "//Account/Login" (another host) at the root
            // (and the token cookie's path and clean address "//base").
            _pathBase = (configuration.GetValue<string>("AppSettings:PathBase") ?? string.Empty).Trim('/');
            _pathBase = _pathBase.Length == 0 ? string.Empty : "/" + _pathBase;
        }

        public async Task InvokeAsync(
            HttpContext context,
            UserManager<ApplicationUser> userManager,
            SignInManager<ApplicationUser> signInManager,
            ApplicationDbContext dbContext,
            QlmPortalNetCore.Services.ConcurrentSessionService sessions)
        {
            try
            {
                string? requestedUrl = null;
                if (context.Request.Query.TryGetValue("RequestedUrl", out var _req))
                {
                    requestedUrl = _req.ToString();
                }
                // Add a RequestedUrl taken from the Referer header when none is present (to a page's GET: the browser
                // follows the redirect as a GET, so a posted form's answer would be lost)
                if (HttpMethods.IsGet(context.Request.Method) && !TryPeekRequestedUrl(context, out var peekedPath))
                {
                    // Either no RequestedUrl or it's malformed. Try to find the caller name by
                    // using the Referer header. 
                    autoReferral(context);
                }

                // Handle special query string pattern: login?ReturnUrl=%2FAccount%2FLogin&Message=...
                if (TryPeekRequestedUrl(context, out var path2) &&
                    path2.Contains("login", StringComparison.OrdinalIgnoreCase))
                {
                    // The page asked for goes on without RequestedUrl parameter (its endpoint is already chosen: a path set
                    // to the log-in page only sent the page's forms there); its other parameters stay (the whole query went: the
                    // second sign-in step lost its return address and "remember me"). It is checked below as any page (it went
                    // on unchecked: a session taken over still showed the pages a browser reached from the log-in page).
                    context.Request.QueryString = QueryString.Create(context.Request.Query.Where(q => !q.Key.Equals("RequestedUrl", StringComparison.OrdinalIgnoreCase)));
                }

                // Skip validation for pages that are public
                var path3 = context.Request.Path.Value ?? string.Empty;
                if (path3.Contains("login", StringComparison.OrdinalIgnoreCase) 
                    || path3.Contains("register", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("forgot", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("reset", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("resend", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("callback", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("QlmLogger", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("connectionTest", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("securitycode", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("resendemail", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("changepassword", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("profile", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("account", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("signalr", StringComparison.OrdinalIgnoreCase)
                    || path3.Contains("connect", StringComparison.OrdinalIgnoreCase))
                {
                    // A sign-in's token handed on to such a page (a log-on back to the change-password page) is kept as below (the
                    // cookie's first, the address's may be stale): the next page found no cookie and signed the user out. Of the address's,
                    // the last: the log-on adds its own to a return address that held an earlier one (both, joined, signed the user out).
                    if (signInManager.IsSignedIn(context.User) && context.Request.Query.TryGetValue("QlmSessionToken", out var signInToken))
                        context.Response.Cookies.Append("QlmSessionToken", context.Request.Cookies["QlmSessionToken"] ?? signInToken[^1], new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, Path = "/" + _pathBase.TrimStart('/') });
                    await _next(context);
                    return;
                }

                // Only validate if user is authenticated and has a session token
                if (!signInManager.IsSignedIn(context.User))
                {
                    await _next(context);
                    return;
                }

                // Get the user's email from the claim
                var email = context.User?.FindFirst(System.Security.Claims.ClaimTypes.Email)?.Value;
                
                if (string.IsNullOrEmpty(email))
                {
                    await _next(context);
                    return;
                }

                // Get the user from the database
                var user = await userManager.FindByEmailAsync(email);
                
                if (user == null)
                {
                    // User not found, sign out
                    sessions.UnregisterSession(context.User?.FindFirst("SessionToken")?.Value);
                    await signInManager.SignOutAsync();
                    context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = "/" + _pathBase.TrimStart('/') });
                    context.Response.Redirect($"{_pathBase}/Account/Login");
                    return;
                }

                // Get the QlmProfile with.Customer and SessionToken - direct query
                var qlmProfile = await dbContext.Set<QlmServerHelper.Data.QlmProfile>()
                    .FromSqlRaw(
                        "SELECT prf.* FROM dbo.Profiles AS prf INNER JOIN dbo.Customers cst ON prf.CustomerID = cst.Id WHERE prf.UserId = {0}",
                        user.Id)
                    .FirstOrDefaultAsync();

                if (qlmProfile == null)
                {
                    // No profile found, sign out
                    sessions.UnregisterSession(context.User?.FindFirst("SessionToken")?.Value);
                    await signInManager.SignOutAsync();
                    context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = "/" + _pathBase.TrimStart('/') });
                    context.Response.Redirect($"{_pathBase}/Account/Login?RequestedUrl={System.Web.HttpUtility.UrlEncode($"{_pathBase}/Account/Login?Message=")}");
                    return;
                }

                // Get the current session token
                var currentSessionToken = qlmProfile.SessionToken;

                if (string.IsNullOrEmpty(currentSessionToken))
                {
                	// Log and redirect if profile or customer is missing
                    if (user != null)
                    {
                        _ = user.CreateLog(UserAuditActionDefs.ACT_Redirect,
		                    new
		                    {
			                    Message = "",
			                    Path = context.Request.Path,
			                    RequestedUrl = requestedUrl,
                                Detail = "qlmProfile.Customer was null. Redirect to Login page"
		                    });
                    }
                    await signInManager.SignOutAsync();

                    context.Response.Redirect($"{_pathBase}/Account/Login?RequestedUrl={System.Web.HttpUtility.UrlEncode(requestedUrl)}&Message=");

                    return;
                }
                // Get the session token from cookies
                string? qlmSessionToken = null;
                
                if (context.Request.Cookies.TryGetValue("QlmSessionToken", out var tokenCookie))
                {
                    qlmSessionToken = tokenCookie;
                }
                
                // If cookie doesn't have it, try the query string
                if (string.IsNullOrEmpty(qlmSessionToken) && context.Request.Query.TryGetValue("QlmSessionToken", out var tokenValue))
                {
                    qlmSessionToken = tokenValue[^1];
                }

                if (string.IsNullOrEmpty(qlmSessionToken))
                {
                	// No token found — log and sign the user out to avoid inconsistent session
                    if (user != null)
                    {
                        _ = user.CreateLog(UserAuditActionDefs.ACT_Redirect,
		                    new
		                    {
			                    Message = "",
			                    Path = context.Request.Path,
			                    RequestedUrl = requestedUrl,
                                Detail = "Session could not be validated. Redirect to Login page"
						    });
                    }
                    sessions.UnregisterSession(context.User?.FindFirst("SessionToken")?.Value);
                    await signInManager.SignOutAsync();

                    // The page asked for, under the name the log-in page returns to after the log-on (RequestedUrl, read by nothing,
                    // held the Referer's page, the log-in page in an address kept after a log-on, or nothing: the log-on went to /Home).
                    context.Response.Redirect($"{_pathBase}/Account/Login?ReturnUrl={System.Web.HttpUtility.UrlEncode($"{_pathBase}{context.Request.Path}{context.Request.QueryString}")}&Message=");
                    return;
                }

                // Compare tokens
                if (!string.Equals(qlmSessionToken, currentSessionToken, StringComparison.Ordinal))
                {
                	// Token mismatch — log, sign out and redirect to login
                    if (user != null)
                    {
                        _ = user.CreateLog(UserAuditActionDefs.ACT_Redirect,
		                    new
		                    {
			                    Message = "",
			                    Path = context.Request.Path,
			                    RequestedUrl = requestedUrl,
                                Detail = "Session token mismatch. Redirect to Login page"
                        });
                    }

                    // Log the mismatch
                    Console.WriteLine($"Token mismatch for {email}.");

                    // Sign out the user; the session of the sign-in ends (a damaged token cookie left it live: each log-on held as concurrent)
                    sessions.UnregisterSession(context.User?.FindFirst("SessionToken")?.Value);
                    await signInManager.SignOutAsync();
                    context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = "/" + _pathBase.TrimStart('/') });

                    // Redirect to login preserving original path using standard encoding
                    context.Response.Redirect(user == null
                        ? $"{_pathBase}/Account/Login"
                        : $"{_pathBase}/Account/Login?RequestedUrl={System.Web.HttpUtility.UrlEncode(requestedUrl)}&Message=");
                    return;
                }

                // If we got the token from the query string, store it in the cookie and redirect to clean URL
                if (context.Request.Query.TryGetValue("QlmSessionToken", out var tokenFromQuery))
                {
                    // Set the cookie to the token checked above (the cookie's, if the browser had one: the address's own may be stale)
                    context.Response.Cookies.Append("QlmSessionToken", qlmSessionToken, new CookieOptions
                    {
                        HttpOnly = true,
                        Secure = false,
                        SameSite = SameSiteMode.Lax,
                        Path = "/" + _pathBase.TrimStart('/')
                    });

                    // Remove the token from query string and redirect to clean URL
                    var hasOtherQueryParams = context.Request.Query.Keys.Any(k => !k.Equals("QlmSessionToken", StringComparison.OrdinalIgnoreCase));
                    var cleanPath = context.Request.Path.Value?.StartsWith($"{_pathBase}/") == true 
                        ? context.Request.Path.Value 
                        : $"{_pathBase}{context.Request.Path.Value}";
                    
                    if (hasOtherQueryParams)
                    {
                        // Rebuild query string without QlmSessionToken
                        var queryParams = context.Request.Query
                            .Where(q => !q.Key.Equals("QlmSessionToken", StringComparison.OrdinalIgnoreCase))
                            .Select(q => $"{q.Key}={Uri.EscapeDataString(q.Value.ToString())}");
                        cleanPath += "?" + string.Join("&", queryParams);
                    }
                    
                    context.Response.Redirect(cleanPath);
                    return;
                }

                // Token matches, continue with request
                await _next(context);
            }
            catch (Exception ex)
            {
	            var logger = context.RequestServices.GetService(typeof(ILoggerFactory)) as ILoggerFactory;
	            var l = logger?.CreateLogger("SessionTokenValidationMiddleware");
                string? requestedUrl = null;
                if (context.Request.Query.TryGetValue("RequestedUrl", out var _req))
                {
                    requestedUrl = _req.ToString();
                }

                // On error, sign out user for security
                l?.LogError(ex, sRESX);
                sessions.UnregisterSession(context.User?.FindFirst("SessionToken")?.Value);
                await signInManager.SignOutAsync();
                context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = "/" + _pathBase.TrimStart('/') });
	            context.Response.Redirect($"{_pathBase}/Account/Login?RequestedUrl={System.Web.HttpUtility.UrlEncode(requestedUrl)}&Message=");
            }
        }
        static void autoReferral(HttpContext context)
        {
	        var query = context.Request.Query;
            //
            // Add a RequestedUrl entry to the query string collection for the particular old versions that expect this without being told.  
            //
            if (query == null || !query.ContainsKey("RequestedUrl"))
            {
                var url = context.Request.Headers.Referer;
                if (!string.IsNullOrEmpty(url))
                {
                    // Parse the original query string and add RequestedUrl
                    var queryDict = System.Web.HttpUtility.ParseQueryString(context.Request.QueryString.Value?.TrimStart('?') ?? "");
                    queryDict["RequestedUrl"] = url;
                    
                    // Rebuild the query string properly with escaping
                    var newQueryString = "?" + string.Join("&", 
                        queryDict.AllKeys.Select(key => $"{key}={System.Web.HttpUtility.UrlEncode(queryDict[key])}"));
                    
                    context.Response.Redirect(newQueryString);
                    return;
                }
            }

        }

        /// <summary>
        /// Attempts to read the RequestedUrl value from the current request's query string.
        /// </summary>
        static bool TryPeekRequestedUrl(HttpContext context, out string path)
        {
            path = "";
            // standard query collection access; if the key is absent TryGetValue returns false.
            if (context.Request.Query.TryGetValue("RequestedUrl", out var requestUrlValues))
            {
                path =  requestUrlValues.ToString();
                return true;
            }
            return false;
        }
    }    

    /// <summary>
    /// Extension method to add SessionTokenValidationMiddleware to the pipeline
    /// </summary>
    public static class SessionTokenValidationMiddlewareExtensions
    {
        public static IApplicationBuilder UseSessionTokenValidation(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<SessionTokenValidationMiddleware>();
        }
    }


}
