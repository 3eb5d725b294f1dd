/*
 * Request bodies for activating or deactivating a license on a computer, and for signing in with a
 * user name and password or with an external provider token.
 */
namespace QLMPortal.API.ViewModels
{
    public class ActivateLicense
    {
        public string ActivationKey { get; set; }
        public string ComputerName { get; set; }
        public string ComputerID { get; set; }
        public string ComputerKey { get; set; }
        public string Product { get; set; }
        public bool DownloadFile { get; set; }
    }

    public class DeActivateLicense
    {

        public string ActivationKey { get; set; }
        public string ComputerName { get; set; }
        public string ComputerID { get; set; }
        public string ComputerKey { get; set; }
        /// <summary>
        /// Only the deactivation request carries this code, in addition to the key and computer
        /// fields.
        /// </summary>
        public string VerificationCode { get; set; }

    }

    public class ExternalLoginModel
    {
        public string Provider { get; set; }
        public string Token { get; set; }
    }

    public class LoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
