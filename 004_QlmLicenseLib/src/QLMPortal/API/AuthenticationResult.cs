/*
 * Plain data holding the outcome of a sign-in attempt: success flag, token, user and site
 * branding, or an error message.
 */
namespace QLMPortal.API
{
    // token response
    public class AuthenticationResult
    {
        public bool Success { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public string Logo { get; set; }
        public string SiteTitle { get; set; }
        public string ErrorMessage { get; set; }
    }
}
