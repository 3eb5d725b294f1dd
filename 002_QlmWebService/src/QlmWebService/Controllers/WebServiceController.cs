/*
 * SOAP 1.1 web service controller that accepts anonymous callers. The constructor publishes the
 * injected settings and configuration to static holders and builds a per-request QlmContext from
 * the helper's connection string. It also creates an identity user manager from the injected user
 * manager, sign-in manager and service provider. EnsureContextInitialized rebuilds or completes
 * that context before use and refreshes its headers.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using SOAP.Mvc;
using SOAP.Mvc.Filters;
using CalneLio;
using QlmServerUtils;
using QlmServerHelper;
using System.Xml.Serialization;
using System.Xml.Schema;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;

namespace QlmWebService.Controllers
{
    [SOAPController(global::SOAP.Model.SOAPVersion.v1_1)]
    [AllowAnonymous]

    public partial class WebServiceController : SOAPControllerBase
    {
        public bool licenseValid;
        public ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable;
        public QlmServerPropertyMgr serverPropertyMgr;
        /// <summary>
        /// Static, so these lock objects are shared by every controller instance rather than one
        /// per request.
        /// </summary>
        public static Object lockUpdateRecord;
        public static Object lockActivation;
        public string licenseMessage = string.Empty;
        public int loggingLevel = 3;
        public bool refreshLoggingLevel = true;
        public bool refreshServerProperties = true;
        public bool refreshExtensions = true;
        public Hashtable activationsInProgress = new Hashtable();
        /// <summary>
        /// Formats returned dates on a 24-hour clock, to minute precision, with no seconds.
        /// </summary>
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";

        private const string notSetValue = "<NotSet>";
        /// <summary>
        /// .NET ticks are 100 nanoseconds, so one second is ten million ticks.
        /// </summary>
        private const long ticksPerSecond = 10000000;

        internal static string SharedLicenseText;

        public const string wsExtension = ".asmx";
        public const string wcfWsExtension = ".svc";

        private static string[] extensionNames;

        private static object extensionsLock;

        private const string ControllerName = "WebServiceController";

        public Microsoft.AspNetCore.Http.HttpContext CurrentContext;
        public QlmContext qlmContext;
        private QlmIdentityUserManager identityUserManager;

        private readonly UserManager<QlmIdentityUser> _userManager;

        public WebServiceController(IOptions<QlmWebServiceSettings> config, UserManager<QlmIdentityUser> userManager, SignInManager<QlmIdentityUser> signInManager, IConfiguration configuration, QlmIdentityDbContext dbContext, IServiceProvider serviceProvider, IWebHostEnvironment env): base(config, env)
        {
            // These are static assignments, so each new controller overwrites the settings that
            // the helper and Settings read process-wide.
            QlmWebServiceHelper._config = config;
            global::QlmWebService.Properties.Settings._config = configuration;
            qlmContext = new QlmContext(QlmWebServiceHelper.GetConnectionString(), HttpContext);

            if (identityUserManager == null)
            {
                identityUserManager = new QlmIdentityUserManager(userManager, signInManager, serviceProvider);
                this._userManager = userManager;
            }
        }

        /// <summary>
        /// Requires an XML body, as either application/xml or text/xml.
        /// </summary>
        [Consumes("application/xml", "text/xml")]
        [PayloadRequired]
        public IActionResult GetOperationSelector()
        {
            string x = Request.QueryString.Value;
            return Ok();
        }

        /// <summary>
        /// Call before using qlmContext, since the context may be missing or may have been built
        /// without an HTTP context.
        /// </summary>
        private void EnsureContextInitialized()
        {
            if (qlmContext == null)
                qlmContext = new QlmContext(QlmWebServiceHelper.GetConnectionString());

            if (qlmContext.HttpContext == null)
            {
                qlmContext.HttpContext = HttpContext;
            }
            // Runs on every call, even when the context already existed, so the headers reflect
            // the current request.
            qlmContext.InitHttpHeaders();
        }
    }
}
