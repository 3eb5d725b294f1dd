/*
 * Builds and runs an ASP.NET Core site serving Razor Pages and controllers, with Identity stored
 * in SQL Server and a password policy read from the database once at startup. The configured
 * connection string has any Provider= segment removed before EF Core and the policy reader use it.
 * Requests pass through path base, error handling, framing headers, HTTPS redirection and session,
 * then a middleware that may redirect a page request to a language-suffixed page or back to its
 * base page before routing reaches the endpoints. Session must be registered in the pipeline
 * before that middleware, because it and ResolveLanguage read the session.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmCustomerSite;
using QlmServerUtils;
using QlmWebService;
using QlmWebService.Properties;

public class Program
{
    private static void Main(string[] args)
    {
        WebApplicationBuilder webApplicationBuilder = WebApplication.CreateBuilder(args);
        Settings._config = webApplicationBuilder.Configuration;
        _ = webApplicationBuilder.Services.AddRazorPages(delegate (Microsoft.AspNetCore.Mvc.RazorPages.RazorPagesOptions razorPagesOptions)
        {
            razorPagesOptions.Conventions.AddPageRoute("/Default", "");
        }).AddRazorRuntimeCompilation();
        _ = webApplicationBuilder.Services.AddAntiforgery(delegate (AntiforgeryOptions antiforgeryOptions)
        {
            antiforgeryOptions.SuppressXFrameOptionsHeader = true;
            antiforgeryOptions.Cookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Lax;
            antiforgeryOptions.Cookie.SecurePolicy = Microsoft.AspNetCore.Http.CookieSecurePolicy.SameAsRequest;
        });
        _ = webApplicationBuilder.Services.AddHttpContextAccessor();
        _ = webApplicationBuilder.Services.AddSession(delegate (SessionOptions options)
        {
            options.IdleTimeout = TimeSpan.FromMinutes(30.0);
            options.Cookie.HttpOnly = true;
            options.Cookie.IsEssential = true;
            options.Cookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Lax;
            options.Cookie.SecurePolicy = Microsoft.AspNetCore.Http.CookieSecurePolicy.SameAsRequest;
        });
        string connectionString = webApplicationBuilder.Configuration.GetConnectionString("DefaultConnection");
        // Drops OLE DB style Provider= segments, which SqlClient does not accept, e.g.
        // "Provider=SQLOLEDB;Server=s;Database=d" becomes "Server=s;Database=d".
        if (!string.IsNullOrEmpty(connectionString) && connectionString.Contains("Provider=", StringComparison.OrdinalIgnoreCase))
        {
            string[] array = connectionString.Split(';');
            connectionString = string.Join(";", array.Where((string x) => !x.Trim().StartsWith("Provider=", StringComparison.OrdinalIgnoreCase)));
        }
        _ = webApplicationBuilder.Services.AddDbContext<QlmIdentityDbContext>(delegate (DbContextOptionsBuilder options)
        {
            SqlServerDbContextOptionsExtensions.UseSqlServer(options, connectionString);
        });
        // Read once before the app is built, so policy changes in the database take effect only
        // after a restart.
        PasswordPolicySettings passwordPolicy = PasswordPolicyService.GetPasswordPolicyFromDatabase(connectionString);
        _ = webApplicationBuilder.Services.AddIdentity<QlmIdentityUser, IdentityRole>(delegate (IdentityOptions options)
        {
            options.SignIn.RequireConfirmedAccount = false;
            PasswordPolicyService.ConfigurePasswordOptions(options, passwordPolicy);
        }).AddEntityFrameworkStores<QlmIdentityDbContext>().AddDefaultTokenProviders();
        // Registered after AddIdentity so this hasher is the one resolved, as the last
        // registration of a service wins.
        _ = webApplicationBuilder.Services.AddScoped<IPasswordHasher<QlmIdentityUser>, MembershipPasswordHasher<QlmIdentityUser>>(); // converted membership passwords
        WebApplication webApplication = webApplicationBuilder.Build();
        // Applied first so Request.PathBase is set when the localization middleware builds
        // redirect URLs.
        string text = webApplicationBuilder.Configuration["AppSettings:PathBase"];
        if (!string.IsNullOrEmpty(text))
        {
            _ = webApplication.UsePathBase(text);
        }
        if (!webApplication.Environment.IsDevelopment())
        {
            _ = webApplication.UseExceptionHandler("/Error");
            _ = webApplication.UseHsts();
        }
        // Removes X-Frame-Options and allows framing from any origin, matching
        // SuppressXFrameOptionsHeader on the antiforgery options.
        _ = webApplication.Use(async delegate (HttpContext context, Func<Task> next)
        {
            _ = context.Response.Headers.Remove("X-Frame-Options");
            context.Response.Headers["Content-Security-Policy"] = "frame-ancestors *";
            await next();
        });
        _ = webApplication.UseHttpsRedirection();
        _ = webApplication.UseSession();
        _ = webApplication.Use(async delegate (HttpContext context, Func<Task> next)
        {
            QlmCustomerSiteApp.Initialize(context.Request, context.Session, context);
            bool serverProperty = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCustomPages", Settings.Default.useLocalizedCustomPages);
            IWebHostEnvironment requiredService = context.RequestServices.GetRequiredService<IWebHostEnvironment>();
            string path = Path.Combine(requiredService.ContentRootPath, "Pages");
            PathString value = context.Request.Path;
            // An empty path such as "/" is treated as the Default page, matching the route added
            // for "".
            string text2 = value.Value?.Trim('/');
            if (string.IsNullOrEmpty(text2))
            {
                text2 = "Default";
            }
            // Splits a trailing two-letter suffix, e.g. "Login_de" gives base "Login" and suffix
            // "de"; the suffix counts only if Login.cshtml exists.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text2, "^(.+)_([A-Za-z]{2})$");
            bool flag = match.Success && System.IO.File.Exists(Path.Combine(path, match.Groups[1].Value + ".cshtml"));
            string text3 = (flag ? match.Groups[1].Value : text2);
            // Only top-level pages with no '/' in the name are candidates for localization.
            bool flag2 = !text3.Contains('/') && System.IO.File.Exists(Path.Combine(path, text3 + ".cshtml"));
            string text4 = null;
            // With localized pages on, "/Login" and language "de" goes to "Login_de" if
            // Login_de.cshtml exists, otherwise to "Login". With them off, "/Login_de" is sent
            // back to "Login".
            if (serverProperty && flag2)
            {
                string text5 = text3 + "_" + ResolveLanguage(context);
                text4 = (System.IO.File.Exists(Path.Combine(path, text5 + ".cshtml")) ? text5 : text3);
            }
            else if (flag && (!serverProperty || !System.IO.File.Exists(Path.Combine(path, text2 + ".cshtml"))))
            {
                text4 = text3;
            }
            // Compared case-insensitively so a request already on its target page continues
            // without a redirect loop. A redirect ends the pipeline here but keeps the query
            // string.
            if (text4 != null && !string.Equals(text4, text2, StringComparison.OrdinalIgnoreCase))
            {
                context.Response.Redirect(context.Request.PathBase + "/" + text4 + context.Request.QueryString);
            }
            else
            {
                await next();
            }
        });
        _ = webApplication.UseRouting();
        _ = webApplication.UseAuthorization();
        _ = webApplication.UseStaticFiles();
        _ = webApplication.MapRazorPages().WithStaticAssets();
        _ = webApplication.MapControllers();
        webApplication.Run();
    }

    /// <summary>
    /// Tries the is_language query value, then the QlmLanguage session value, then the primary
    /// subtag of the first Accept-Language entry, and uses the first value made only of letters,
    /// lowercased. For "de-DE,en;q=0.9" it returns "de". If none of them qualify, it returns "en".
    /// </summary>
    internal static string ResolveLanguage(HttpContext context)
    {
        // A missing query key yields an empty string, which fails the letter check.
        string text = context.Request.Query["is_language"].ToString();
        if (IsLetterOnly(text))
        {
            return text.ToLowerInvariant();
        }
        string text2 = context.Session.GetString("QlmLanguage") ?? string.Empty;
        if (IsLetterOnly(text2))
        {
            return text2.ToLowerInvariant();
        }
        string text3 = context.Request.Headers.AcceptLanguage.ToString().Split(',')[0].Trim()
            .Split('-')[0];
        if (IsLetterOnly(text3))
        {
            return text3.ToLowerInvariant();
        }
        return "en";
    }

    internal static bool IsLetterOnly(string value)
    {
        // Null, empty or whitespace input is rejected. char.IsLetter accepts any Unicode letter,
        // not just ASCII.
        return !string.IsNullOrWhiteSpace(value) && value.All(char.IsLetter);
    }
}
