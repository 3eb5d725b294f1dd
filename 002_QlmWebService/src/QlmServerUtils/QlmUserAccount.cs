/*
 * Holds one user account's values as a plain data object that can be exposed through COM and read
 * from or written to XML. Each public property maps to one private field with no checks or side
 * effects. Every property is marked as an XML attribute, so a serialized account is a single
 * element with all its values in attributes. The parameterless constructor leaves every field at
 * its default, which XmlSerializer needs so it can create the object before setting properties.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QlmServerUtils
{
    [Serializable]
    [Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
    [ProgId("Bratelor.QlmUserAccount")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmUserAccount : IQlmUserAccount
    {
        private string userName;
        private string password;
        private string email;
        private string mobile;
        private string securityQuestion;
        private string securityAnswer;
        private string vendorID;
        private string affiliateID;
        /// <summary>
        /// These two fields sit beside the current user name and password. Nothing in this class
        /// fills them, so they stay null unless a caller sets them through their properties.
        /// </summary>
        private string previousUserName;
        private string previousPassword;
        private EUserType userType;
        private bool accountDeleted;
        private bool isLocked;

        public QlmUserAccount()
        {
        }

        /// <summary>
        /// Fills nine of the thirteen fields. PreviousUserName and PreviousPassword stay null, and
        /// AccountDeleted and IsLocked stay false. The parameter order puts affiliateID before
        /// vendorID and mobile last, unlike the field order, so callers must match it.
        /// </summary>
        public QlmUserAccount(string userName, string password, string email, string securityQuestion, string securityAnswer, 
            string affiliateID, string vendorID, EUserType userType, string mobile)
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

        [XmlAttribute]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        [XmlAttribute]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        [XmlAttribute]
        public string PreviousUserName
        {
            get { return previousUserName; }
            set { previousUserName = value; }
        }

        [XmlAttribute]
        public string PreviousPassword
        {
            get { return previousPassword; }
            set { previousPassword = value; }
        }

        [XmlAttribute]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        [XmlAttribute]
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        [XmlAttribute]
        public string SecurityQuestion
        {
            get { return securityQuestion; }
            set { securityQuestion = value; }
        }

        [XmlAttribute]
        public string SecurityAnswer
        {
            get { return securityAnswer; }
            set { securityAnswer = value; }
        }

        [XmlAttribute]
        public string VendorID
        {
            get { return vendorID; }
            set { vendorID = value; }
        }

        [XmlAttribute]
        public string AffiliateID
        {
            get { return affiliateID; }
            set { affiliateID = value; }
        }

        [XmlAttribute]
        public bool AccountDeleted
        {
            get { return accountDeleted; }
            set { accountDeleted = value; }
        }

        [XmlAttribute]
        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }
  
        /// <summary>
        /// As an XML attribute, the enum is written by member name, for example Reseller rather
        /// than 1.
        /// </summary>
        [XmlAttribute]
        public EUserType UserType
        {
            get { return userType; }
            set { userType = value; }
        }

        /// <summary>
        /// The explicit values pin the numbers at 0 to 2, so any stored or COM-passed number keeps
        /// its meaning if the members are reordered.
        /// </summary>
        public enum EUserType
        {
            Vendor = 0,
            Reseller = 1,
            Customer = 2
        }
    }
}
