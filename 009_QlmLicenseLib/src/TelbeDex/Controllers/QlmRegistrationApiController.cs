using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;

using QlmCustomerSite;
using QlmLicenseLib;
using QlmWebService.Properties;
using System;
using System.Linq;
using System.Text.Json;

namespace TelbeDex.Controllers
{
    /// <summary>
    /// A controller for the QlmRegistration web service that works with newer versions of ASP.NET Core.
    /// </summary>
    [ApiController]
    [Route("QlmRegistration")]
    public class QlmRegistrationApiController : ControllerBase
    {
        /// <summary>
        /// The web host environment.
        /// </summary>
        /// <value>Contains information about the web hosting environment that can be used for deciding application roots.</value>
        private readonly IWebHostEnvironment webHostEnvironment;

        /// <summary>
        /// The http context accessor.
        /// </summary>
        /// <value>Allows control over the HttpContext without having to pass it to every class/controller.</value>
        private readonly IHttpContextAccessor httpContextAccessor;

        /// <summary>
        /// Used both as the event source and as the category name in every log call below.
        /// </summary>
        const string _webServiceName = "QlmRegistration";

        /// <summary>
        /// Initializes the controller with the parameters passed in by Dependency Injection.
        /// </summary>
        /// <param name="webHostEnvironment">Contains information about the web hosting environment that can be used for deciding application roots.</param>
        /// <param name="httpContextAccessor">Allows control over the HttpContext without having to pass it to every class/controller.</param>
        public QlmRegistrationApiController(IWebHostEnvironment webHostEnvironment, IHttpContextAccessor httpContextAccessor)
        {
            this.webHostEnvironment = webHostEnvironment;
            this.httpContextAccessor = httpContextAccessor;
            // Hands the injected accessor to the static app helper on each construction, before
            // Register uses that helper.
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        #region Response Types

        /// <summary>
        /// The response when calling the Register method.
        /// </summary>
        public class RegisterResponse
        {
            /// <summary>
            /// The response message.
            /// </summary>
            public string response { get; set; }

            /// <summary>
            /// The activation key returned by the registration.
            /// </summary>
            public string licenseKey { get; set; }

            /// <summary>
            /// Creates an initialized instance of the RegisterResponse class.
            /// </summary>
            public RegisterResponse()
            {
            }
        }

        #endregion

        #region Web Methods

        /// <summary>
        /// Submits a registration of an evaluation lead.
        /// </summary>
        /// <returns>The custom response, or an empty result when the response was written directly.</returns>
        [HttpPost("Register")]
        [HttpGet("Register")]
        public IActionResult Register()
        {
            // Sent as the reply. When registration fails it holds the error message.
            string response = string.Empty;

            // initialize the application
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // handle web service call
            QlmUserRegistration reg = new QlmUserRegistration(webHostEnvironment);
            // A failure here is logged as event 10 and its message becomes the reply. Execution
            // still falls through, so the caller always gets a reply below.
            try
            {
                // log context data
                QlmCustomerSiteApp.LogContextData(HttpContext);

                // initialize values from the querystring and/or posted form
                reg.InitializeValues(Request, true);

                // check to see if authentication is required
                bool authenticationEnabled = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationMethodRequiresAuthentication", Settings.Default.requireAuthentication);

                // check to see if authentication should be performed                
                if (authenticationEnabled)
                {
                    // Authentication errors are caught here, not by the outer catch. The outer
                    // catch would go on to send a normal reply, so catching here ends the request
                    // without registering.
                    try
                    {
                        // log event
                        QlmCustomerSiteApp.LogEvent(_webServiceName, 50, QlmServerUtils.QlmApp.EventType.Information, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), "Authentication enabled.");
                        string message;
                        bool successAuthenticate = reg.Authenticate(out message);
                        if (!successAuthenticate)
                        {
                            // log event
                            QlmCustomerSiteApp.LogEvent(_webServiceName, 51, QlmServerUtils.QlmApp.EventType.Error, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), "Authentication failed. " + message);
                            // SendResponse writes the body itself. EmptyResult keeps MVC from
                            // writing another.
                            SendResponse(message, "");
                            return new EmptyResult();
                        }
                        else
                        {
                            // log event
                            QlmCustomerSiteApp.LogEvent(_webServiceName, 52, QlmServerUtils.QlmApp.EventType.Information, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), "Authentication successful.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // log event
                        QlmCustomerSiteApp.LogEvent(_webServiceName, 53, QlmServerUtils.QlmApp.EventType.Error, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), "Authentication failed. " + ex.Message);
                        SendResponse(ex.Message, "");
                        return new EmptyResult();
                    }
                }
                else
                {
                    // log event
                    QlmCustomerSiteApp.LogEvent(_webServiceName, 54, QlmServerUtils.QlmApp.EventType.Information, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), "Authentication disabled.");
                }

                // set the default email template if empty
                if (string.IsNullOrEmpty(reg.EmailTemplate))
                {
                    // Applied only when the caller supplied no template.
                    reg.EmailTemplate = "Customer.TrialRequest";
                }

                // perform registration                
                ILicenseInfo license;
                // Fills response with the registration message. The activation key is read from
                // reg afterwards.
                reg.Register(out license, out response);
            }
            catch (Exception ex)
            {
                // log event 
                QlmCustomerSiteApp.LogEvent(_webServiceName, 10, QlmServerUtils.QlmApp.EventType.Error, _webServiceName, QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
                response = ex.Message;
            }

            // return custom response
            string customResponse = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationCustomResponse", Settings.Default.registrationCustomResponse); 
            // An empty custom page means a JSON or XML reply. Otherwise the configured HTML page
            // is returned.
            if (string.IsNullOrEmpty(customResponse))
            {
                SendResponse(response, reg.ActivationKey);
            }
            else
            {
                // The message is encoded before substitution, so "a < b" appears as "a &lt; b"
                // instead of being read as markup. Every placeholder is replaced, and a page
                // without one is sent unchanged.
                string html = customResponse.Replace("%QlmResponse%", System.Net.WebUtility.HtmlEncode(response));
                HttpContext.Response.ContentType = "text/html";
                return Content(html);
            }
            // Reached only on the JSON/XML path, where the body was already written.
            return new EmptyResult();
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Sends the message and activation key.
        /// </summary>
        /// <param name="message">The response message that was returned from the Register method.</param>
        /// <param name="licenseKey">A license key code.</param>
        private void SendResponse(string message, string licenseKey)
        {
            // The format comes only from this setting, not from the request's Accept header.
            if (Settings.Default.jsonResponse)
            {
                HttpContext.Response.ContentType = "application/json; charset=utf-8";
                RegisterResponse registerResponse = new RegisterResponse();
                registerResponse.response = message;
                registerResponse.licenseKey = licenseKey;
                // Default serializer options keep the declared property names, so the JSON has
                // "response" and "licenseKey" as written.
                string responseText = System.Text.Json.JsonSerializer.Serialize(registerResponse);
                HttpContext.Response.WriteAsync(responseText);
            }
            else
            {
                // return the response as xml
                IsXmlArgument arg = new IsXmlArgument();
                // The XML reply carries only the message in a "string" element. The license key is
                // not included.
                arg.AddElement("string", message);
                HttpContext.Response.ContentType = "text/xml";
                HttpContext.Response.WriteAsync(arg.GetStringFragment());
            }
        }

        #endregion

    }
}
