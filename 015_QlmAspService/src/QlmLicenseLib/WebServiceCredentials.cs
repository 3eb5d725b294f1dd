/*
 * Holds the user, password, domain and authentication mode for calling a web service, as a
 * COM-visible IWebServiceCredentials; the copy constructor duplicates all four values.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.WebServiceCredentials")]
    [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    [ComVisible(true)]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Forms authentication is the default for new instances and for copies made from null.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

        public WebServiceCredentials() { }

        public WebServiceCredentials(WebServiceCredentials src)
        {
            // A null source is allowed and gives the same state as the parameterless constructor:
            // null strings and EForms.
            if (src != null)
            {
                user = src.User;
                password = src.Password;
                domain = src.Domain;
                authenticationType = src.authenticationType;
            }
        }

        public string User { get => user; set => user = value; }
        public string Password { get => password; set => password = value; }
        public string Domain { get => domain; set => domain = value; }
        public EWebAuthentication Authentication { get => authenticationType; set => authenticationType = value; }
    }
}
