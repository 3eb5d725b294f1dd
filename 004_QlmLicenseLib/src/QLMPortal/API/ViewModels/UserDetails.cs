/*
 * Holds a customer's ID, name and email, with the previous email kept beside the current one.
 */
using QlmLicenseLib;

namespace QLMPortal.API.ViewModels
{
    public class UserDetails
    {
        public string CustomerID { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string PreviousEmail { get; set; }        
    }
}
