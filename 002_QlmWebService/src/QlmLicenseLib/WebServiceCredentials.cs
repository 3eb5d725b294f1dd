using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using QlmLicenseLib.WebService;

namespace QlmLicenseLib
{
	/// <summary>
	/// Object for setting credentials for 'QlmLicense' class.
	/// </summary>
	[ProgId("Bratelor.WebServiceCredentials"), Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D"), ComVisible(true)]
	public class WebServiceCredentials : IWebServiceCredentials
	{
		private string user;

		private string password;

		private string domain;

		/// <summary>
		/// New credentials use forms authentication unless Authentication is changed.
		/// </summary>
		private EWebAuthentication authenticationType = EWebAuthentication.EForms;

		/// <summary>
		/// Default Blank Constructor.
		/// </summary>
		public WebServiceCredentials()
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="src">Work item to copy.</param>
		public WebServiceCredentials(WebServiceCredentials src)
		{
			// A null source leaves every field null and the authentication at its default.
			if (src != null)
			{
				user = src.User;
				password = src.Password;
				domain = src.Domain;
				// The backing field is read directly here, while the other values go through their
				// properties.
				authenticationType = src.authenticationType;
			}
		}

		/// <summary>
		/// HTTP Authentication: User domain logon account name.
		/// </summary>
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

		/// <summary>
		/// HTTP Authentication: User domain logon account password.
		/// </summary>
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

		/// <summary>
		/// HTTP Authentication: User domain name.
		/// </summary>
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

		/// <summary>
		/// Web service authentication type
		/// </summary>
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
