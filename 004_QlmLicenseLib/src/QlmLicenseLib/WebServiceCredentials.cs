using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// WebServiceCredentials used for setting license server username and password.
    /// </summary>
    [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    [ProgId("Bratelor.WebServiceCredentials")]
    [ComVisible(true)]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        public WebServiceCredentials()
        {
        }

        /// <summary>
        /// A null src leaves the defaults: null strings and EForms. Every field is copied,
        /// including the password.
        /// </summary>
        public WebServiceCredentials(WebServiceCredentials src)
        {
            if (src != null)
            {
                user = src.User;
                password = src.Password;
                domain = src.Domain;
                authenticationType = src.authenticationType;
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Domain, used for Windows Authentication.
        /// </summary>
        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        /// <summary>
        /// Authentication type: FormAuthentication (default) or Windows Authentication
        /// </summary>
        public EWebAuthentication Authentication
        {
            get { return authenticationType; }
            set { authenticationType = value; }
        }

        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Forms authentication unless set otherwise.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

    }
}
