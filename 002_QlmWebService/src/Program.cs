using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using QlmWebService;
using QlmServerUtils;
using QLMLicenseServer.Filters;
using SOAP.Model;
using SOAP.Mvc.ModelBinding;

/// <summary>
/// Main program class
/// </summary>
var builder = WebApplication.CreateBuilder(args);

// Add services to the container
// Configure SOAP body model binder
builder.Services.AddControllers(options =>
{
    // Insert the custom binder provider at the beginning
    options.ModelBinderProviders.Insert(0, new SoapRequestBodyBinderProvider());
    options.ModelBinderProviders.Insert(0, new SoapRequestEnvelopeModelBinderProvider());
    options.ModelBinderProviders.Insert(0, new SafeEnumModelBinderProvider());
}).AddXmlSerializerFormatters(); // the SOAP envelopes are read and written as XML
builder.Services.AddApiVersioning(a =>
{
    a.DefaultApiVersion = new Asp.Versioning.ApiVersion(1, 0);
    a.AssumeDefaultVersionWhenUnspecified = true;
    a.ReportApiVersions = true;
    a.ApiVersionReader = new Asp.Versioning.MediaTypeApiVersionReader();
});
builder.Services.AddRazorPages();
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddApiVersioning().AddApiExplorer(a =>
{
    a.GroupNameFormat = "'v'V";
    a.SubstituteApiVersionInUrl = true;
});
builder.Services.AddOpenApi(options =>
{
    options.AddDocumentTransformer((document, context, cancellationToken) =>
    {
        document.Info.Title = "QLM License Server API";
        document.Info.Version = "v1";
        document.Info.Description = "Quick License Manager License Server API";
        return Task.CompletedTask;
    });
});
// Clear the fallback authorization policy so unauthenticated licensing REST
// and SOAP requests are allowed; protected endpoints use explicit
// [Authorize] attributes.
builder.Services.Configure<AuthorizationOptions>(options => options.FallbackPolicy = null);

builder.Services.AddDbContext<QlmDbContext.Models.QlmDbContext>((options) =>
{
    options.UseSqlServer(builder.Configuration.GetConnectionString("DefaultConnection"));
});
builder.Services.AddDbContext<QlmIdentityDbContext>((options) =>
{
    options.UseSqlServer(builder.Configuration.GetConnectionString("DefaultConnection"));
});

var passwordSettings = await PasswordPolicyService.LoadSettingsAsync(builder.Configuration);
// The server's own database engine (QlmWebServiceSettings:DbEngine) for the operations that read before they connect
// (the policy load above selects the SQL Server engine for itself).
ZallaTra.ZallaTraFactory.Initialize(builder.Configuration["QlmWebServiceSettings:DbEngine"] ?? string.Empty);

builder.Services.AddDefaultIdentity<QlmIdentityUser>(options =>
{
    options.SignIn.RequireConfirmedAccount = false;
    PasswordPolicyService.ConfigurePasswordOptions(options, passwordSettings);
})
    .AddRoles<IdentityRole>()
    .AddEntityFrameworkStores<QlmIdentityDbContext>();

// Override password validators with dynamic configuration
builder.Services.Configure<IdentityOptions>(options =>
{
    PasswordPolicyService.ConfigurePasswordOptions(options, passwordSettings);
});

// Register PasswordPolicyService
builder.Services.AddScoped<PasswordPolicyService>();
// The membership hasher (as the portal's start): a password the portal's migration converted is checked, not thrown on
builder.Services.AddScoped<IPasswordHasher<QlmIdentityUser>, MembershipPasswordHasher<QlmIdentityUser>>();
#if DEBUG
builder.Services.AddDatabaseDeveloperPageExceptionFilter();
#endif
builder.Services.Configure<IdentityOptions>(options =>
{
    // Default User settings (is Global unique)
    options.User.RequireUniqueEmail = true;

});
// Configure QlmServiceSettings and get ConnectionString
builder.Services.Configure<QlmWebService.QlmWebServiceSettings>(builder.Configuration.GetSection("QlmWebServiceSettings"));
builder.Services.Configure<QlmWebService.QlmWebServiceSettings>((a) =>
{
    // If ConnectionString is null or empty, use default connection string
    if (string.IsNullOrEmpty(a.ConnectionString))
    {
        a.ConnectionString = builder.Configuration.GetConnectionString("DefaultConnection");
    }
}
);

#region CORS Configuration
var allowedOrigins = builder.Configuration.GetSection("AllowedOrigins").Value ?? "*";
var allowedHeaders = builder.Configuration.GetSection("AllowedRequestHeaders").Value ?? "*";
var allowedMethods = builder.Configuration.GetSection("AllowedHttpMethods").Value ?? "*";

static string[] SplitSemicolonList(string? value)
{
    value ??= string.Empty;
    return value.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}

builder.Services.Configure<Microsoft.AspNetCore.Cors.Infrastructure.CorsOptions>(options =>
{
    options.AddPolicy("AllowedOrigins", policy =>
    {
        if (allowedOrigins.Trim() == "*")
            policy.AllowAnyOrigin();
        else
            policy.WithOrigins(SplitSemicolonList(allowedOrigins));

        if (string.IsNullOrWhiteSpace(allowedHeaders) || allowedHeaders.Trim() == "*")
            policy.AllowAnyHeader();
        else
            policy.WithHeaders(SplitSemicolonList(allowedHeaders));

        if (string.IsNullOrWhiteSpace(allowedMethods) || allowedMethods.Trim() == "*")
            policy.AllowAnyMethod();
        else
            policy.WithMethods(SplitSemicolonList(allowedMethods));
    });
});
#endregion

// Register background services
builder.Services.AddAdvancedBackgroundServices();

// Add services to the container.
builder.Services.AddRazorPages();

var app = builder.Build();

// Configure the HTTP request pipeline.
if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
}

app.UseMiddleware<RequestSizeLimitMiddleware>();
app.UseRouting();

app.UseCors("AllowedOrigins");

app.UseAuthentication();
app.UseAuthorization();
app.MapOpenApi();
app.MapControllers();
// The SOAP endpoint: WebServiceController's operation selector answers posts to the service URL (its HTTP routes stand beneath it).
app.MapControllerRoute("soap", "", new { controller = "WebService", action = "OperationSelector" });
app.MapControllerRoute("soap.asmx", "{service}.asmx", new { controller = "WebService", action = "OperationSelector" }); // the clients' service URL (qlmservice.asmx)
app.MapRazorPages();

app.Run();
