/*
 * Receives anonymous form posts from PayPal's Instant Payment Notification service, logs details
 * of the request, and passes the whole HttpContext to QlmIpn.ProcessTransaction. It also exposes a
 * simple health endpoint. The constructor writes static configuration onto QlmWebServiceHelper and
 * QlmIpn each time the controller is built, so that state is shared by all requests. ReceiveIpn
 * reads the form before logging it and before processing, and it answers 200 OK even when
 * processing throws.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using QlmPaypalIpn;
using System;
using System.Text;
using System.Threading.Tasks;

namespace QlmWebService.Controllers
{
    /// <summary>Handles PayPal Instant Payment Notifications (IPN).</summary>
    [ApiController]
    [Route("api/[controller]")]
    [AllowAnonymous]
    public class PayPalIpnController : ControllerBase
    {
        private readonly ILogger<PayPalIpnController> _logger;
        private readonly IConfiguration _configuration;

        /// <summary>Initializes the controller.</summary>
        public PayPalIpnController(
            ILogger<PayPalIpnController> logger,
            IConfiguration configuration,
            IOptions<QlmWebServiceSettings> config)
        {
            _logger = logger;
            _configuration = configuration;
            // This field is static, so the value assigned here is seen by every request, including
            // requests running at the same time.
            QlmWebServiceHelper._config = config;
            QlmIpn.SetConfiguration(configuration, QlmWebServiceHelper.GetConnectionString());
        }

        /// <summary>Receives PayPal IPN POST notifications.</summary>
        [HttpPost("notify")]
        public async Task<IActionResult> ReceiveIpn()
        {
            try
            {
                _logger.LogInformation(PayPalIpnRes.ipn_notification_received, HttpContext.Connection.RemoteIpAddress);
                // Buffering lets the body be read more than once. ReadFormAsync caches the parsed
                // form, so the synchronous Request.Form read in LogRequestHeadersAndForm returns
                // that cache instead of reading the stream again.
                Request.EnableBuffering();

                if (Request.HasFormContentType)
                {
                    IFormCollection form = await Request.ReadFormAsync();
                    _logger.LogInformation(PayPalIpnRes.ipn_form_fields, form.Count);
                }
                else
                {
                    // A request that is not a form post is still logged and processed; it only
                    // produces this warning.
                    _logger.LogWarning(PayPalIpnRes.ipn_no_form_post_body, Request.ContentType);
                }

                // Logging runs before ProcessTransaction, so the request is recorded even if
                // processing later throws.
                LogRequestHeadersAndForm();
                QlmIpn ipn = new QlmIpn();
                ipn.ProcessTransaction(HttpContext);
                _logger.LogInformation(StringTable.GetResourceString(45807));
                // ProcessTransaction writes the text of an error it reports into the response, which then stands.
                return Response.HasStarted ? new EmptyResult() : Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, PayPalIpnRes.ipn_processing_error);
                // Exceptions are answered with 200 OK rather than an error code, so the failure
                // shows up only in the log.
                return Ok();
            }
        }

        /// <summary>Health check for PayPal IPN configuration.</summary>
        [HttpGet("health")]
        public IActionResult Health() => Ok(new { status = "healthy", timestamp = DateTime.UtcNow });

        /// <summary>Logs request details and form data for debugging.</summary>
        private void LogRequestHeadersAndForm()
        {
            try
            {
                StringBuilder logSb = new StringBuilder();
                logSb.AppendLine(StringTable.GetResourceString(36789));
                logSb.AppendLine(PayPalIpnRes.ipn_url + Request.GetDisplayUrl());
                logSb.AppendLine(StringTable.GetResourceString(36805) + Request.ContentType);
                logSb.AppendLine(StringTable.GetResourceString(36850) + Request.ContentLength);

                if (HttpContext.Request.HasFormContentType)
                {
                    logSb.AppendLine(PayPalIpnRes.ipn_form);
                    IFormCollection form = HttpContext.Request.Form;
                    foreach (var key in form.Keys)
                        if (!key.StartsWith(PayPalIpnRes.user_agent_header, StringComparison.OrdinalIgnoreCase) && !key.StartsWith(PayPalIpnRes.accept_header, StringComparison.OrdinalIgnoreCase))
                            logSb.AppendLine($"{key}: {(StringValues)form[key]}");
                        else
                            logSb.AppendLine($"{key}{StringTable.GetResourceString(36381)}");
                }

                // The message is built on every call but is written only when Debug logging is
                // enabled.
                _logger.LogDebug(logSb.ToString());
            }
            catch (Exception ex)
            {
                // Errors are caught here, so a logging failure cannot stop ReceiveIpn from going
                // on to ProcessTransaction.
                _logger.LogWarning(ex, PayPalIpnRes.ipn_logging_request_error);
            }
        }
    }
}
