using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmServerUtils
{
    /// <summary>
    /// Contains User account information including their user name, password, email,
    /// password security answer and vendor/reseller code
    /// </summary>
    [Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
    [ProgId("Bratelor.QlmUserAccount")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [Serializable]
    public class QlmUserAccount : IQlmUserAccount
    {
        #region Enums

        /// <summary>
        /// Contains the user type the account belongs too
        /// </summary>
        public enum EUserType
        {
            /// <summary>
            /// The XML attribute holds the member name, so renaming a member breaks stored or
            /// exchanged records; the field defaults to Vendor, the first member.
            /// </summary>
            Vendor,
            Reseller,
            Customer
        }

        #endregion

        #region Fields

        private string userName;
        private string password;
        private string email;
        private string mobile;
        private string securityQuestion;
        private string securityAnswer;

        /// <summary>
        /// VendorID and AffiliateID are separate fields: the constructor takes affiliateID before
        /// vendorID, so swapping these two string arguments compiles but stores each link in the
        /// other's field.
        /// </summary>
        private string vendorID;
        private string affiliateID;

        /// <summary>
        /// Neither constructor sets the previous name or password, so both stay null until assigned
        /// through their properties.
        /// </summary>
        private string previousUserName;
        private string previousPassword;
        private EUserType userType;
        /// <summary>
        /// Both flags default to false, and no constructor sets them, so a new account is neither
        /// deleted nor locked until a caller says so.
        /// </summary>
        private bool accountDeleted;
        private bool isLocked;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a blank user account information object
        /// </summary>
        public QlmUserAccount()
        {
        }

        /// <summary>
        /// Creats a user account information object
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="password">Password</param>
        /// <param name="email">Email</param>
        /// <param name="securityQuestion">Password Security Question</param>
        /// <param name="securityAnswer">Password Security Answer</param>
        /// <param name="affiliateID">Affiliate or Vendor that this user is associated to</param>
        /// <param name="vendorID">Vendor this user belongs to</param>
        /// <param name="userType">Reseller, Customer or Vendor.</param>
        public QlmUserAccount(string userName, string password, string email,
                              string securityQuestion, string securityAnswer, string affiliateID, string vendorID, EUserType userType, string mobile)
        {
            // Each argument is stored as given, with no check for null, empty or duplicate values;
            // the mobile number is the last parameter, though it is assigned last among the
            // contact fields here.
            this.userName = userName;
            this.password = password;
            this.email = email;
            this.securityQuestion = securityQuestion;
            this.securityAnswer = securityAnswer;
            this.affiliateID = affiliateID;
            this.vendorID = vendorID;
            // An integer cast outside the three named members is kept as given, since no range
            // check is made.
            this.userType = userType;
            this.mobile = mobile;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string UserName
        {
            // Every property is a plain pass-through with an XML attribute, so null means the
            // attribute is left out on serialization and a property missing from the XML keeps its
            // default on load.
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Gets or sets the password
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string Password
        {
            // The password is held and serialized as given, in an XML attribute, like the other
            // fields; anything that writes this record out writes the password too.
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Gets or sets the previous user name
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string PreviousUserName
        {
            get { return previousUserName; }
            set { previousUserName = value; }
        }

        /// <summary>
        /// Gets or sets the previous password
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string PreviousPassword
        {
            get { return previousPassword; }
            set { previousPassword = value; }
        }

        /// <summary>
        /// Gets or sets the email address
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// Gets or sets the mobile number
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        /// <summary>
        /// Gets or sets the security question
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string SecurityQuestion
        {
            get { return securityQuestion; }
            set { securityQuestion = value; }
        }

        /// <summary>
        /// Gets or sets the security answer
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string SecurityAnswer
        {
            // The security answer is stored and serialized as given, the same as the password.
            get { return securityAnswer; }
            set { securityAnswer = value; }
        }

        /// <summary>
        /// Gets or sets the Vendor ID
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string VendorID
        {
            get { return vendorID; }
            set { vendorID = value; }
        }

        /// <summary>
        /// Gets or sets the affiliate ID
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string AffiliateID
        {
            get { return affiliateID; }
            set { affiliateID = value; }
        }

        /// <summary>
        /// Gets or sets if the user account has been deleted
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool AccountDeleted
        {
            get { return accountDeleted; }
            set { accountDeleted = value; }
        }

        /// <summary>
        /// Indicates if the account has been locked
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        /// <summary>
        /// Gets or sets the type of account (Vendor, Reseller or Customer)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public EUserType UserType
        {
            // A value outside the enum members cannot be written by the XML serializer and raises
            // an error when the record is serialized.
            get { return userType; }
            set { userType = value; }
        }

        #endregion
    }

}
