/*
 * Holds one user account's login, contact, recovery and role data as a plain property bag that COM
 * clients can create and XmlSerializer can write with every property as an attribute. The full
 * constructor fills the main fields, while the previous credentials and the deleted and locked
 * flags start as null or false and change only through their properties.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmServerUtils
{
	/// <summary>
	/// Summary description for QlmUserAccount.
	/// </summary>
	[ComVisible(true)]
	[Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
	[ProgId("Bratelor.QlmUserAccount")]
	[ToolboxItem(false)]
	[Serializable]
	public class QlmUserAccount : IQlmUserAccount
	{
		/// <summary>
		/// No explicit values are given, so Vendor is 0, Reseller 1 and Customer 2; an account
		/// built with the parameterless constructor reports Vendor until UserType is set.
		/// </summary>
		public enum EUserType 
		{
			Vendor,
			Reseller,
			Customer
		};

		#region Private Attributes
		private string	userName;
		private string	password;
		private string	email;
		private string	mobile;
		private string	securityQuestion;
		private string	securityAnswer;
		private string	vendorID;
		private string	affiliateID;
		/// <summary>
		/// Stored apart from userName and password; nothing in this class copies the current values
		/// into them.
		/// </summary>
		private string  previousUserName;
		private string  previousPassword;
		private EUserType userType;
		private bool    accountDeleted;
		private bool    isLocked;
		#endregion
		#region Constructors and Destructors
		/// <summary>
		/// Needed by XmlSerializer and by COM creation, since both build the object without
		/// arguments.
		/// </summary>
		public QlmUserAccount()
		{
		}

		/// <summary>
		/// The parameter order puts affiliateID before vendorID and mobile last, unlike the field
		/// order above, so positional callers must follow this list.
		/// </summary>
		public QlmUserAccount(string	userName, string	password, string	email,
			string	securityQuestion, string	securityAnswer, string	affiliateID, 
			string	vendorID, EUserType userType, string mobile) 
		{
			this.userName = userName;
			this.password = password;
			this.email = email;
			this.securityQuestion = securityQuestion;
			this.securityAnswer = securityAnswer;
			this.affiliateID = affiliateID;
			this.vendorID = vendorID;
			this.userType = userType;
			this.mobile = mobile;
		}
		#endregion

		#region Public Properties
		[XmlAttribute]
		public string UserName
		{
			get 
			{
				return userName;
			}
			set 
			{
				userName = value;
			}
		}

		[XmlAttribute]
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

		[XmlAttribute]
		public string PreviousUserName
		{
			get 
			{
				return previousUserName;
			}
			set 
			{
				previousUserName = value;
			}
		}

		[XmlAttribute]
		public string PreviousPassword
		{
			get 
			{
				return previousPassword;
			}
			set 
			{
				previousPassword = value;
			}
		}

		[XmlAttribute]
		public string Email
		{
			get 
			{
				return email;
			}
			set 
			{
				email = value;
			}
		}

		[XmlAttribute]
		public string Mobile
		{
			get 
			{
				return mobile;
			}
			set 
			{
				mobile = value;
			}
		}

		[XmlAttribute]
		public string SecurityQuestion
		{
			get 
			{
				return securityQuestion;
			}
			set 
			{
				securityQuestion = value;
			}
		}

		[XmlAttribute]
		public string SecurityAnswer
		{
			get 
			{
				return securityAnswer;
			}
			set 
			{
				securityAnswer = value;
			}
		}

		[XmlAttribute]
		public string VendorID
		{
			get 
			{
				return vendorID;
			}
			set 
			{
				vendorID = value;
			}
		}

		[XmlAttribute]
		public string AffiliateID
		{
			get 
			{
				return affiliateID;
			}
			set 
			{
				affiliateID = value;
			}
		}

		[XmlAttribute]
		public bool AccountDeleted
		{
			get 
			{
				return accountDeleted;
			}
			set 
			{
				accountDeleted = value;
			}
		}

		[XmlAttribute]
		public bool IsLocked
		{
			get 
			{
				return isLocked;
			}
			set 
			{
				isLocked = value;
			}
		}

		/// <summary>
		/// XmlSerializer writes this as the member name, such as Customer, rather than its number.
		/// </summary>
		[XmlAttribute]
		public EUserType UserType
		{
			get 
			{
				return userType;
			}
			set 
			{
				userType = value;
			}
		}
		#endregion
	}
}
