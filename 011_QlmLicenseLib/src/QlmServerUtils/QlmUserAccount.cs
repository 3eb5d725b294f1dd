/*
 * Holds one user account record: login name and password, contact details, security question,
 * vendor and affiliate links, account type and status flags. Every property is a plain get/set
 * over its own field and is marked as an XML attribute, so an XmlSerializer writes the whole
 * account as attributes of a single element. The class is also exposed to COM under a fixed GUID
 * and ProgId.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace QlmServerUtils;

[Serializable]
[Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
[ComVisible(true)]
[ProgId("Bratelor.QlmUserAccount")]
[ToolboxItem(false)]
public class QlmUserAccount : IQlmUserAccount
{
	/// <summary>
	/// Vendor is the first member and so the default value, which means an account made with the
	/// parameterless constructor reads as Vendor until UserType is set.
	/// </summary>
	public enum EUserType
	{
		Vendor,
		Reseller,
		Customer
	}

	private string userName;

	private string password;

	private string email;

	private string mobile;

	private string securityQuestion;

	private string securityAnswer;

	private string vendorID;

	private string affiliateID;

	/// <summary>
	/// The previous name and password are set only through their properties; neither constructor
	/// touches them, so they start as null.
	/// </summary>
	private string previousUserName;

	private string previousPassword;

	private EUserType userType;

	/// <summary>
	/// Both flags start as false and are changed only through their properties.
	/// </summary>
	private bool accountDeleted;

	private bool isLocked;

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

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor to create the object before it
	/// fills the properties from attributes.
	/// </summary>
	public QlmUserAccount()
	{
	}

	/// <summary>
	/// The parameters run affiliateID before vendorID, with mobile last, so positional callers must
	/// follow this order.
	/// </summary>
	public QlmUserAccount(string userName, string password, string email, string securityQuestion, string securityAnswer, string affiliateID, string vendorID, EUserType userType, string mobile)
	{
		this.userName = userName;
		this.password = password;
		this.email = email;
		this.securityQuestion = securityQuestion;
		this.securityAnswer = securityAnswer;
		this.vendorID = vendorID;
		this.affiliateID = affiliateID;
		this.userType = userType;
		this.mobile = mobile;
	}
}
