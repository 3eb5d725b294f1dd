/*
 * Holds the user name, password, domain and authentication type for web service calls as a
 * COM-visible class with a fixed ProgId and GUID that implements IWebServiceCredentials; the
 * properties store values without checks.
 */
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgIdAttribute(ProgId = "Bratelor.WebServiceCredentials")]
    [GuidAttribute("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    [ComVisibleAttribute(true)]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Forms authentication is the default until Authentication is set or copied from another
        /// instance.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

        public WebServiceCredentials()
        {        
        }

        public WebServiceCredentials(WebServiceCredentials src)
        {
            // A null source is allowed and leaves the defaults: null user, password and domain,
            // and forms authentication.
            if (src != null)
            {
                user = src.User;
                password = src.Password;
                domain = src.Domain;
                authenticationType = src.authenticationType;
            }            
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        public EWebAuthentication Authentication
        {
            get { return authenticationType; }
            set { authenticationType = value; }
        }
    }
}
