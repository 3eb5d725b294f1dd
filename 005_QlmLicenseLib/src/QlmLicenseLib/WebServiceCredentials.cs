/*
 * Holds a user name, password, domain and authentication kind for a web service, exposed to COM
 * under a fixed GUID and ProgId. The copy constructor duplicates another instance field by field.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
	[ComVisible(true)]
	[ProgId("Bratelor.WebServiceCredentials")]
	public class WebServiceCredentials : IWebServiceCredentials
	{
		private string user;

		private string password;

		private string domain;

		/// <summary>
		/// Stays EForms unless set through Authentication or copied from another instance.
		/// </summary>
		private EWebAuthentication authenticationType = EWebAuthentication.EForms;

		public WebServiceCredentials()
		{
		}

		/// <summary>
		/// A null source leaves the strings null and the authentication at EForms instead of
		/// throwing.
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

		public string User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		public string Domain
		{
			get
			{
				return domain;
			}
			set
			{
				domain = value;
			}
		}

		public EWebAuthentication Authentication
		{
			get
			{
				return authenticationType;
			}
			set
			{
				authenticationType = value;
			}
		}
	}
}
