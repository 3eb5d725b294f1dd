/*
 * Exposes anonymous login endpoints that turn a username and password, or an external provider
 * token, into a bearer token, plus one endpoint that reads customer branding. The constructor
 * builds one AuthenticationHelper from the injected identity managers and a JWT key read from
 * configuration, and one ExternalTokenValidator. Each login action hands the credential check to
 * the helper and maps its result (Success, Token, UserName, Logo, SiteTitle, ErrorMessage) to an
 * anonymous JSON object. Token accepts form or raw url-encoded bodies under three routes and
 * answers failures with 400, while Login and ExternalLogin take JSON and report failures inside a
 * 200 response. Unhandled exceptions in the login actions become a 500 carrying the exception
 * message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Identity;
using QLMPortal.API.Helpers;
using QLMPortal.API.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace QLMPortal.API.Controllers {
    /// <summary>
    /// Class-level AllowAnonymous lets callers reach every action here without a token, which they
    /// must do in order to obtain one.
    /// </summary>
    [AllowAnonymous]
    [ApiController]
    [Route("api/[controller]")]
    public class AccountController : ControllerBase {
        private readonly AuthenticationHelper _authHelper;
        private readonly UserManager<IdentityUser> _userManager;
        private readonly SignInManager<IdentityUser> _signInManager;
        private readonly ExternalTokenValidator _externalTokenValidator;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userManager">用户管理器</param>
        /// <param name="signInManager">登录管理器</param>
        public AccountController(
            UserManager<IdentityUser> userManager,
            SignInManager<IdentityUser> signInManager,
            IConfiguration configuration) {
            _userManager = userManager;
            _signInManager = signInManager;
            _externalTokenValidator = new ExternalTokenValidator(configuration);

            // The signing key is resolved once per controller instance and passed to the helper
            // together with the same identity managers.
            string jwtSecretKey = StartupExtensions.ResolveJwtSecretKey(configuration);
            _authHelper = new AuthenticationHelper(jwtSecretKey, userManager, signInManager);
        }

        /// <summary>获取客户站点Logo和应用名称</summary>
        [HttpGet("GetCustomerLogo")]
        public IActionResult GetCustomerLogo() {
            var logo = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", @"assets\images\logo.png");
            var siteTitle = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitle", "Customer Portal");
            // Always answers 200 with code "Success"; only an exception from the property reads
            // would change that.
            return Ok(new { code = "Success", logo, siteTitle });
        }

        /// <summary>登录接口（别名路由）</summary>
        [HttpPost("/token")]
        [HttpPost("/api/token")]
        [HttpPost("token")]
        public async Task<IActionResult> Token() {
            try {
                string username = null, password = null;
                // Form posts are read through the form API; any other content type is read as a
                // raw body of url-encoded pairs, e.g. "username=a&password=b" gives username "a"
                // and password "b".
                if (Request.HasFormContentType) {
                    var form = await Request.ReadFormAsync();
                    username = form["username"].FirstOrDefault();
                    password = form["password"].FirstOrDefault();
                } else {
                    // Buffering, leaveOpen and the reset to position 0 keep the body readable for
                    // later pipeline stages; without them the stream would be consumed or disposed
                    // here.
                    Request.EnableBuffering();
                    using (var reader = new StreamReader(Request.Body, leaveOpen: true)) {
                        var body = await reader.ReadToEndAsync();
                        Request.Body.Position = 0;
                        if (!string.IsNullOrEmpty(body)) {
                            var parsed = HttpUtility.ParseQueryString(body);
                            username = parsed["username"];
                            password = parsed["password"];
                        }
                    }
                }

                // Only the username is checked here; a missing password becomes an empty string so
                // the helper gets a non-null value.
                if (string.IsNullOrEmpty(username)) {
                    return BadRequest(new { code = "Error", message = "Username is required." });
                }

                var authenticationResult = await _authHelper.AuthenticateAsync(username, password ?? string.Empty);
                if (authenticationResult.Success) {
                    // expiresIn is 864000 seconds, i.e. 10 × 86400, matching expires at now plus
                    // 10 days; both timestamps are computed here in the "R" (RFC 1123) format.
                    return Ok(new {
                        token = authenticationResult.Token,
                        tokenType = "bearer",
                        expiresIn = 864000,
                        userName = authenticationResult.UserName,
                        logo = authenticationResult.Logo,
                        siteTitle = authenticationResult.SiteTitle,
                        issued = DateTime.UtcNow.ToString("R"),
                        expires = DateTime.UtcNow.AddDays(10).ToString("R")
                    });
                }

                // Unlike Login and ExternalLogin, a failed check on this route returns HTTP 400
                // rather than 200 with code "Error".
                return BadRequest(new { code = "Error", message = authenticationResult.ErrorMessage });
            }
            catch (Exception ex) {
                return StatusCode(500, new { code = "Error", message = ex.Message });
            }
        }

        /// <summary>External Login</summary>
        [HttpPost("ExternalLogin")]
        public async Task<IActionResult> ExternalLogin([FromBody] ExternalLoginModel model) {
            try {
                // A null body, empty provider or empty token is rejected with 400 before the
                // validator is used.
                if (model == null || string.IsNullOrEmpty(model.Provider) || string.IsNullOrEmpty(model.Token)) {
                    return BadRequest(new { code = "Error", message = "Provider and token are required." });
                }

                // The validator created in the constructor is passed in so the helper can check
                // the provider's token.
                var authenticationResult = await _authHelper.AuthenticateExternalAsync(_externalTokenValidator, model.Provider, model.Token);

                if (authenticationResult.Success) {
                    return Ok(new { code = "Success", token = authenticationResult.Token, type = "bearer", username = authenticationResult.UserName, logo = authenticationResult.Logo, siteTitle = authenticationResult.SiteTitle });
                } else {
                    // Failure comes back as HTTP 200, so clients must read code to tell success
                    // from failure.
                    return Ok(new { code = "Error", message = authenticationResult.ErrorMessage });
                }
            } catch (Exception ex) {
                return StatusCode(500, new { code = "Error", message = ex.Message });
            }
        }

        /// <summary>Login</summary>
        [HttpPost("Login")]
        public async Task<IActionResult> Login([FromBody] LoginModel model) {
            try {
                // Same result shape as ExternalLogin; a null password is sent to the helper as an
                // empty string.
                if (model == null || string.IsNullOrEmpty(model.UserName)) {
                    return BadRequest(new { code = "Error", message = "Username is required." });
                }

                var authenticationResult = await _authHelper.AuthenticateAsync(model.UserName, model.Password ?? string.Empty);
                if (authenticationResult.Success) {
                    return Ok(new { code = "Success", token = authenticationResult.Token, type = "bearer", username = authenticationResult.UserName, logo = authenticationResult.Logo, siteTitle = authenticationResult.SiteTitle });
                } else {
                    return Ok(new { code = "Error", message = authenticationResult.ErrorMessage });
                }
            } catch (Exception ex) {
                return StatusCode(500, new { code = "Error", message = ex.Message });
            }
        }
    }
}
