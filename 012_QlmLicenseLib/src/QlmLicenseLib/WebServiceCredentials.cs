using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Defines the <see cref="WebServiceCredentials" /> COM visible class for connecting 
    /// to web services.
    /// </summary>
    [ComVisible(true), ProgId("Bratelor.WebServiceCredentials"), Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Forms authentication is the default until a caller sets another type.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceCredentials"/> class.
        /// </summary>
        public WebServiceCredentials()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceCredentials"/> class.
        /// </summary>
        /// <param name="src">Credentials to be duplicated.</param>
        public WebServiceCredentials(WebServiceCredentials src)
        {
            // A null source is not an error and leaves a blank set of credentials with the default
            // authentication type. String fields are assigned by reference, which is enough
            // because strings cannot change.
            if (src != null)
            {
                user = src.user;
                password = src.password;
                domain = src.domain;
                authenticationType = src.authenticationType;
            }
        }

        /// <summary>
        /// Gets or sets the user name for membership when logging in.
        /// </summary>
        /// <value><see cref="string" />.</value>
        public string User { get { return user; } set { user = value; } }

        /// <summary>
        /// Gets or sets the user's password for membership when logging in.
        /// </summary>
        /// <value><see cref="string" />.</value>
        public string Password { get { return password; } set { password = value; } }

        /// <summary>
        /// Gets or sets Active Directory domain that is associated with the username when logging in.
        /// </summary>
        /// <value><see cref="string" />.</value>
        public string Domain { get { return domain; } set { domain = value; } }

        /// <summary>
        /// Gets or sets the web authentication type to be used when accessing the web service.
        /// </summary>
        /// <value><see cref="EWebAuthentication" />.</value>
        public EWebAuthentication Authentication { get { return authenticationType; } set { authenticationType = value; } }
    }
}
