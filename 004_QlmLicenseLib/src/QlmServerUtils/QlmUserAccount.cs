/*
 * Holds one user account as a serializable, COM-visible record: name and password, contact
 * details, security question and answer, owning vendor and affiliate IDs, a role, and deleted and
 * locked flags. Every property is a plain get/set over a private field with no validation, and
 * each is marked XmlAttribute, so XmlSerializer writes it as an attribute of the account element.
 * The parameterless constructor lets XmlSerializer and COM create instances, leaving strings null,
 * the role at Vendor and both flags false.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace QlmServerUtils
{
    /// <summary>
    /// ProgId and Guid fix the identity COM clients register against, so changing either breaks
    /// existing COM callers.
    /// </summary>
    [ProgId("Bratelor.QlmUserAccount")]
    [Guid("B6B501C4-661D-49D0-A374-D91C2C6F527C")]
    [ToolboxItem(false)]
    [ComVisible(true)]
    [Serializable()]
    public class QlmUserAccount : IQlmUserAccount
    {
        /// <summary>
        /// Vendor is the zero value, so an account built with the parameterless constructor, or
        /// deserialized without a UserType attribute, counts as a Vendor.
        /// </summary>
        public enum EUserType
        {
            Vendor,
            Reseller,
            Customer
        }

        #region Private Member Fields

        private string userName;
        private string password;
        private string email;
        private string mobile;
        private string securityQuestion;
        private string securityAnswer;
        private string vendorID;
        private string affiliateID;
        /// <summary>
        /// Nothing in this class copies the current name or password into these two fields; only
        /// callers set them.
        /// </summary>
        private string previousUserName;
        private string previousPassword;
        private EUserType userType;
        private bool accountDeleted;
        private bool isLocked;

        #endregion

        public QlmUserAccount()
        {
        }

        /// <summary>
        /// Fills nine of the thirteen fields, leaving the previous name and password null and both
        /// flags false. Note the parameter order: affiliateID comes before vendorID, both strings,
        /// so swapped arguments compile silently.
        /// </summary>
        public QlmUserAccount(string userName, string password, string email, string securityQuestion, string securityAnswer, string affiliateID, string vendorID, EUserType userType, string mobile)
        {
            this.userName = userName;
            this.password = password;
            this.email = email;
            this.securityQuestion = securityQuestion;
            this.securityAnswer = securityAnswer;
            this.vendorID = vendorID;
            this.userType = userType;
            this.affiliateID = affiliateID;
            // Goes through the property setter, which stores into the same field as direct
            // assignment would.
            this.Mobile = mobile;
        }

        #region Properties 

        [XmlAttribute]
        public string UserName
        {
            get
            {
                return (userName);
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
                return (password);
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
                return (previousUserName);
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
                return (previousPassword);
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
                return (email);
            }

            set
            {
                email = value;
            }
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
            get
            {
                return (securityQuestion);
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
                return (securityAnswer);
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
                return (vendorID);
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
                return (affiliateID);
            }

            set
            {
                affiliateID = value;
            }
        }

       
        /// <summary>
        /// Both flags are only stored here; nothing in this class stops a deleted or locked account
        /// from being read or changed.
        /// </summary>
        [XmlAttribute]
        public bool AccountDeleted
        {
            get
            {
                return (accountDeleted);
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
                return (isLocked);
            }

            set
            {
                isLocked = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes the enum member name, for example UserType="Customer", so renaming
        /// a member breaks existing XML.
        /// </summary>
        [XmlAttribute]
        public EUserType UserType
        {
            get
            {
                return (userType);
            }

            set
            {
                userType = value;
            }
        }

        #endregion
    }
}
