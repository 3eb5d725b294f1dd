// Written for the build (the account pages inject IEmailSender<ApplicationUser>, and no part holds one): the
// Identity mails of the portal's users (confirmation link, password-reset link or code) go out through the
// licence server's mail path, QlmSendMailUtils.SendMail with the portal's server properties (the mail account
// configured on the server; on this machine it points at a local SMTP host). A failed send is logged and thrown, as
// the security-question page's own sender throws it: the forgot-password page then shows its error.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using QlmServerHelper.Data;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Account
{
    public sealed class IdentityEmailSender : IEmailSender<ApplicationUser>
    {
        private readonly QlmPortalApp portalApp;
        private readonly IHttpContextAccessor httpContextAccessor;

        public IdentityEmailSender(QlmPortalApp portalApp, IHttpContextAccessor httpContextAccessor)
        {
            this.portalApp = portalApp;
            this.httpContextAccessor = httpContextAccessor;
        }

        public Task SendConfirmationLinkAsync(ApplicationUser user, string email, string confirmationLink)
            => SendAsync(email, "Confirm your email", $"Please confirm your account by <a href='{confirmationLink}'>clicking here</a>.");

        public Task SendPasswordResetLinkAsync(ApplicationUser user, string email, string resetLink)
            => SendAsync(email, "Reset your password", $"Please reset your password by <a href='{resetLink}'>clicking here</a>.");

        public Task SendPasswordResetCodeAsync(ApplicationUser user, string email, string resetCode)
            => SendAsync(email, "Reset your password", $"Please reset your password using the following code: {resetCode}");

        private Task SendAsync(string to, string subject, string body)
        {
            HttpContext context = httpContextAccessor.HttpContext;
            var mailUtils = new QlmSendMailUtils(portalApp.GetQlmContext(context));
            var result = mailUtils.SendMail(portalApp.spMgr, context, "", "", to, "", "", subject, body, null);
            if (!result.result)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(nameof(IdentityEmailSender), 1106, QlmPortalApp.EventType.Error, subject, to, result.errorMessage);
                throw new InvalidOperationException(result.errorMessage);
            }
            return Task.CompletedTask;
        }
    }
}
