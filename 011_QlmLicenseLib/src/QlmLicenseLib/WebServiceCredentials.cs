/*
 * COM-visible holder for a web service user, password, domain and authentication type, with a copy
 * constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.WebServiceCredentials")]
    [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
    [ComVisible(true)]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        public WebServiceCredentials()
        {
        }

        /// <summary>
        /// A null source keeps the defaults of null strings and EForms; otherwise the three strings
        /// are copied through their properties and authentication straight from the field.
        /// </summary>
        public WebServiceCredentials(WebServiceCredentials src)
        {
            bool hasSource = src != null;
            if (hasSource)
            {
                user = src.User;
                domain = src.Domain;
                password = src.Password;
                authenticationType = src.authenticationType;
            }
        }

        private string user;
        private string password;
        private string domain;
        /// <summary>
        /// Default kept by both constructors unless a non-null source overrides it.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;

        public string User { get { string r = user; return r; } set => user = value; }
        public string Password { get { string r = password; return r; } set => password = value; }
        public string Domain { get { string r = domain; return r; } set => domain = value; }
        public EWebAuthentication Authentication { get { EWebAuthentication r = authenticationType;  return r; } set => authenticationType = value; }
    }
}
