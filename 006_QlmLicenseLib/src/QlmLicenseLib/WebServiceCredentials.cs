/*
 * Carries the user name, password, domain and authentication type for QLM web service calls as one
 * COM-visible object. The copy constructor lets a caller take an independent set of credentials
 * and change it without altering the source.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Web Service Credentials required for the underlying web service call of QLM web services.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.WebServiceCredentials")]
    [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    public class WebServiceCredentials:IWebServiceCredentials
    {
        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Starts as EForms, so a new instance, or a copy made from null, uses forms authentication
        /// until Authentication is set.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

        public WebServiceCredentials()
        {
        }

        public WebServiceCredentials(WebServiceCredentials src)
        {
            // When src is null, no exception is thrown: the strings stay null and the type stays
            // EForms.
            if (src != null)
            {
                user = src.User;
                password = src.Password;
                domain = src.Domain;
                // Reads the field of src directly; this gives the same value as Authentication,
                // whose accessors only pass it through.
                authenticationType = src.authenticationType;
            }
        }

        public string User
        {
            get
            {
                return this.user;
            }
            set
            {
                this.user = value;
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        public string Domain
        {
            get
            {
                return this.domain;
            }
            set
            {
                this.domain = value;
            }
        }

        public EWebAuthentication Authentication
        {
            get
            {
                return this.authenticationType;
            }
            set
            {
                this.authenticationType = value;
            }
        }
    }
}
