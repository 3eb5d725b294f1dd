// Written for the build (the part holds no start): the portal's host. It registers the services that the
// components inject, Identity for the portal's users (ApplicationUser, the Blazor sign-in) and for the licence
// server's users (QlmIdentityUser, the portal's log-in check), the session token middleware and localisation, and
// maps the Razor components, the two controllers and the log-out page.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QlmPortalNetCore.Components;
using QlmPortalNetCore.Components.Account;
using QlmPortalNetCore.Middleware;
using QlmPortalNetCore.Services;
using QlmServerHelper.Data;
using QlmServerUtils;

// The tests set, by their own call, the state the portal's licence check leaves (QlmPortalApp.LicenseValidated).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Qlm.Tests")]

namespace QlmPortalNetCore
{
    public class Program
    {
        public static void Main(string[] args)
        {
            WebApplication app = CreateApp(args);
            app.Run();
        }

        public static WebApplication CreateApp(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            IConfiguration configuration = builder.Configuration;
            string identityConnection = configuration.GetConnectionString("DefaultConnection");
            // The portal's settings (QlmPortalApp reads them through Settings.Default) are the AppSettings section.
            QlmWebService.Properties.Settings._config = configuration.GetSection("AppSettings");
            // The licence database's engine (its setting dbEngine), as the server's and the customer site's starts select it.
            ZallaTra.ZallaTraFactory.Initialize(QlmWebService.Properties.Settings.Default.dbEngine);

            // The page's scripts (014's wwwroot, the framework's blazor.web.js) where the build found them, in every environment
            // (`dotnet run` starts as Production, which serves only a published wwwroot).
            builder.WebHost.UseStaticWebAssets();
            builder.Services.AddRazorComponents().AddInteractiveServerComponents();
            // With views: the App component injects the file version provider (its asset links).
            builder.Services.AddControllersWithViews();
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddDistributedMemoryCache();
            builder.Services.AddSession();
            builder.Services.AddLocalization(options => options.ResourcesPath = "Resources");
            builder.Services.AddCascadingAuthenticationState();

            builder.Services.AddDbContext<ApplicationDbContext>(options => options.UseSqlServer(identityConnection));
            builder.Services.AddDbContext<QlmIdentityDbContext>(options => options.UseSqlServer(identityConnection));
            builder.Services.AddIdentity<ApplicationUser, IdentityRole>()
                .AddEntityFrameworkStores<ApplicationDbContext>()
                .AddDefaultTokenProviders();
            builder.Services.AddIdentityCore<QlmIdentityUser>()
                .AddRoles<IdentityRole>()
                .AddEntityFrameworkStores<QlmIdentityDbContext>()
                .AddSignInManager()
                .AddDefaultTokenProviders();
            // The session middleware's token cookie, on its path: the path base itself, as the sign-in cookie's ("/base/" was not
            // sent to the base's own address "/base", where the middleware then signed the user out).
            string tokenCookiePath = "/" + (configuration.GetValue<string>("AppSettings:PathBase") ?? "").Trim('/');
            builder.Services.ConfigureApplicationCookie(options =>
            {
                options.LoginPath = "/Account/Login";
                // Identity's stamp check signs out a user whose stamp changed (a password change): the session ends with it (it stayed
                // live, and the user's next log-on was held as concurrent) and its token cookie goes (the next log-on was signed out).
                options.Events.OnValidatePrincipal = async context =>
                {
                    string token = context.Principal?.FindFirst("SessionToken")?.Value;
                    await SecurityStampValidator.ValidatePrincipalAsync(context);
                    if (context.Principal != null)
                        return;
                    context.HttpContext.RequestServices.GetRequiredService<ConcurrentSessionService>().UnregisterSession(token);
                    context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = tokenCookiePath });
                };
                // A sign-in ends the browser's sign-in before it (another user's, not logged off), as a log-off does: its session (it stayed
                // live, and its user's log-ons were held as concurrent) and its token cookie (read first, it signed the new one out).
                options.Events.OnSigningIn = context =>
                {
                    context.HttpContext.RequestServices.GetRequiredService<ConcurrentSessionService>().UnregisterSession(context.HttpContext.User.FindFirst("SessionToken")?.Value);
                    context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = tokenCookiePath });
                    return Task.CompletedTask;
                };
            });
            // Identity renews the signed-in principal from the store (every 30 minutes): the claims the sign-ins add (the session
            // token, the affiliate) go on with it, else the session and the log-off lost the token and the session stayed live.
            builder.Services.Configure<SecurityStampValidatorOptions>(options => options.OnRefreshingPrincipal = context =>
            {
                var renewed = (System.Security.Claims.ClaimsIdentity)context.NewPrincipal.Identity;
                renewed.AddClaims(context.CurrentPrincipal.Claims.Where(claim => new[] { "SessionToken", "AffiliateID", "VendorID", "UserType" }.Contains(claim.Type)
                    && !renewed.HasClaim(c => c.Type == claim.Type)).ToList());
                return Task.CompletedTask;
            });
            // The part's password hasher (Identity's hashes, and the old membership hashes that the migration converts and
            // log-on checks), as part 004's start registers it.
            builder.Services.AddScoped<IPasswordHasher<ApplicationUser>, MembershipPasswordHasher<ApplicationUser>>();

            // One per circuit: it keeps the user's group, query, organisation and licence state (the pages' shared one for
            // logging is QlmPortal's static).
            builder.Services.AddScoped(sp => new QlmPortalApp(configuration));
            builder.Services.AddSingleton<ConcurrentSessionService>();
            builder.Services.AddSingleton<TimeZoneService>();
            builder.Services.AddScoped<QlmPortalSession>();
            builder.Services.AddScoped<LicenseInfoService>();
            builder.Services.AddScoped<CustomerService>();
            builder.Services.AddScoped<OrganizationService>();
            builder.Services.AddScoped<GridExportService>();
            builder.Services.AddScoped<ThemeService>();
            builder.Services.AddScoped<AffiliateService>();
            builder.Services.AddScoped<SessionConfigurationService>();
            builder.Services.AddScoped<MFACodeService>();
            // The migration controller's service (MigrationController takes it; nothing registered it).
            builder.Services.AddScoped<MembershipMigrationService>();
            builder.Services.AddScoped<IdentityRedirectManager>();
            builder.Services.AddScoped<IdentityUserAccessor>();
            builder.Services.AddScoped<IEmailSender<ApplicationUser>, IdentityEmailSender>();
            // The new-customer popup (in the create-licence form too) injects an HttpClient.
            builder.Services.AddHttpClient();

            WebApplication app = builder.Build();
            // The portal under its path base (AppSettings:PathBase, under which the session middleware and the log-out page send
            // the browser and keep the token's cookie), as the customer site's start takes it; routing after it.
            string pathBase = configuration.GetValue<string>("AppSettings:PathBase")?.Trim('/');
            if (!string.IsNullOrEmpty(pathBase))
                app.UsePathBase("/" + pathBase);
            app.UseRouting();

            CultureInfo[] cultures = { new CultureInfo("en-US"), new CultureInfo("fr-FR"), new CultureInfo("de-DE"), new CultureInfo("es-ES") };
            app.UseRequestLocalization(new RequestLocalizationOptions
            {
                DefaultRequestCulture = new RequestCulture("en-US"),
                SupportedCultures = cultures,
                SupportedUICultures = cultures,
            });
            app.UseStaticFiles();
            app.UseSession();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseMiddleware<SessionTokenValidationMiddleware>();
            app.UseAntiforgery();
            app.MapControllers();
            // The log-out page that the portal page's log-out and the session timeout send the browser to (no part holds it):
            // the user's session ends (the timeout comes here straight), the user is signed out, the session middleware's
            // token cookie (on its path) dropped, and sent to the log-in page.
            app.MapGet("/Account/Logout", async (HttpContext context, SignInManager<ApplicationUser> signInManager, ConcurrentSessionService sessions) =>
            {
                sessions.UnregisterSession(context.User.FindFirst("SessionToken")?.Value);
                await signInManager.SignOutAsync();
                context.Response.Cookies.Delete("QlmSessionToken", new CookieOptions { Path = tokenCookiePath });
                return Results.LocalRedirect("~/Account/Login");
            });
            app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
            return app;
        }
    }
}
