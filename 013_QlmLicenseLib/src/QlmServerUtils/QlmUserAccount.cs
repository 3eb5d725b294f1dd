/*
 * Holds one user account as a plain data object, reachable through COM under the given ProgId and
 * Guid, and written to and read from XML with every public property as an attribute. Each property
 * reads and writes its backing field directly with no checks, so any rule on these values must be
 * kept by the callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ComponentModel;


namespace QlmServerUtils;

[ProgId("Bratelor.QlmUserAccount")]
[Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
[ComVisible(true)]
[ToolboxItem(false)]
[Serializable]
public class QlmUserAccount : IQlmUserAccount
{
    /// <summary>
    /// XmlSerializer builds the object through this public parameterless constructor and then sets
    /// the properties. An object made here keeps the field defaults: userType Vendor, both flags
    /// false, and every string null.
    /// </summary>
    public QlmUserAccount()
    { }


    /// <summary>
    /// The parameters list affiliateID before vendorID, so positional callers must pass them in
    /// that order even though the body assigns vendorID first. PreviousUserName, PreviousPassword,
    /// AccountDeleted and IsLocked are not set here and keep their defaults of null and false.
    /// </summary>
    public QlmUserAccount(string userName, string password, string email, string securityQuestion, string securityAnswer,
        string affiliateID, string vendorID, EUserType userType, string mobile)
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

    private string userName;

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

    private string password;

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

    private string previousUserName;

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

    private string previousPassword;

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

    private string email;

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

    private string mobile;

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

    private string securityQuestion;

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

    private string securityAnswer;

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

    private string vendorID;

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

    private string affiliateID;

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

    /// <summary>
    /// The values are fixed explicitly, so an integer cast such as (EUserType)2 gives Customer.
    /// XmlSerializer writes the member name by default, as in UserType="Reseller".
    /// </summary>
    public enum EUserType
    {
        Vendor = 0,
        Reseller = 1,
        Customer = 2
    }


    private bool accountDeleted = false;

    [XmlAttribute]
    public bool AccountDeleted
    {
        get { return accountDeleted; }
        set { accountDeleted = value; }
    }

    private bool isLocked = false;

    [XmlAttribute]
    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    /// <summary>
    /// Vendor has the value 0, which is also the enum's zero default, so a zeroed value and a new
    /// account agree.
    /// </summary>
    private EUserType userType = EUserType.Vendor;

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
}
