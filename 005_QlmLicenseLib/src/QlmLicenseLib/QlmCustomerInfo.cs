/*
 * Holds one customer record as plain fields behind IQlmCustomerInfo properties, and fills it from
 * explicit values, from a database DataRow, or by copying another IQlmCustomerInfo. The
 * organization ID is not a field of its own; it is stored on an IQlmOrganizationInfo object that
 * every constructor reads and writes through. ParseResults reads an XML reply that contains a
 * UserInfo element and turns its Message and other child nodes into a success flag and a message
 * text. LoadDataSet is a static entry point that builds a customer from a row and returns any
 * failure as text instead of throwing. The type is marked Serializable and exposed to COM under a
 * fixed GUID.
 */
using System.Xml.Serialization;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.ComponentModel;
using System;
using System.Xml;
using System.Data.OleDb;
using System.ServiceModel;
using System.Runtime.InteropServices.ComTypes;
using System.Text.Json.Serialization;
namespace QlmLicenseLib
{
    [Serializable]
    [GuidAttribute("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ProgId("Bratelor.QlmCustomerInfo")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmCustomerInfo : IQlmCustomerInfo
    {
        /// <summary>
        /// Backing fields for the interface properties; string fields that no constructor sets stay
        /// null, and DateTime fields stay DateTime.MinValue.
        /// </summary>
        private string fullName;
        private string email;
        private string phone;
        private string fax;
        private string mobile;
        private string company;
        private string address1;
        private string address2;
        private string state;
        private string country;
        private string ipAddress;
        private string zip;
        private string city;
        private string notes;
        private string createdByAffiliate;
        private string customerID;
        private bool includeInMailList;
        private bool privacyConsent;
        private DateTime privacyConsentLastUpdate;
        private DateTime creationDate;
        private DateTime modifiedDate;
        private string loginName;
        /// <summary>
        /// Only the DataRow constructor and the property setter assign this; the value and copy
        /// constructors leave it null.
        /// </summary>
        private string transientData;
        private string userData1;
        private string externalID;
        private string emailDistributionList;
        /// <summary>
        /// No constructor sets this; it changes only through the CustomerEvent property.
        /// </summary>
        private ECustomerEvent customerEvent;
        /// <summary>
        /// Field initializers run before any constructor body, so each constructor can write
        /// OrganizationID into this object straight away.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = CreateOrganizationInfo();
        public QlmCustomerInfo()
        {
        }

        /// <summary>
        /// Every argument is stored as given except email and organizationID, and the creation,
        /// modification and privacy-consent dates stay at DateTime.MinValue.
        /// </summary>
        public QlmCustomerInfo(string fullName,
                                string email,
                                string phone,
                                string fax,
                                string mobile,
                                string company,
                                string address1,
                                string address2,
                                string state,
                                string country,
                                string ipAddress,
                                string zip,
                                string city,
                                string notes,
                                string createdByAffiliate,
                                string customerID,
                                bool includeInMailList,
                                bool privacyConsent,
                                int organizationID,
                                string loginName,
                                string userData1,
                                string externalID,
                                string emailDistributionList
                                )
        {
            this.fullName = fullName;
            // Email is stored only when StringHelper.IsValid accepts it and is then passed through
            // FormatEmail; otherwise the field stays null.
            if (StringHelper.IsValid(email))
                this.email = StringHelper.FormatEmail(email);
            this.phone = phone;
            this.fax = fax;
            this.mobile = mobile;
            this.company = company;
            this.address1 = address1;
            this.address2 = address2;
            this.state = state;
            this.country = country;
            this.ipAddress = ipAddress;
            this.zip = zip;
            this.city = city;
            this.notes = notes;
            this.createdByAffiliate = createdByAffiliate;
            this.customerID = customerID;
            this.includeInMailList = includeInMailList;
            this.privacyConsent = privacyConsent;
            // The ID goes into the organization object created by the field initializer, not into
            // a field of this class.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Each column is copied only when CanConvert accepts it, so a failed check leaves that
        /// field null or default rather than throwing; IncludeInMailList and PrivacyConsent are not
        /// read here and stay false.
        /// </summary>
        public QlmCustomerInfo(DataRow dr)
        {
            if (CanConvert(dr, CustomerFieldNames.FullName))
                this.fullName = StringHelper.AvoidNull(dr[CustomerFieldNames.FullName]);

            if (CanConvert(dr, CustomerFieldNames.Email))
                this.email = StringHelper.AvoidNull(dr[CustomerFieldNames.Email]);

            if (CanConvert(dr, CustomerFieldNames.Phone))
                this.phone = StringHelper.AvoidNull(dr[CustomerFieldNames.Phone]);

            if (CanConvert(dr, CustomerFieldNames.Fax))
                this.fax = StringHelper.AvoidNull(dr[CustomerFieldNames.Fax]);

            if (CanConvert(dr, CustomerFieldNames.Mobile))
                this.mobile = StringHelper.AvoidNull(dr[CustomerFieldNames.Mobile]);

            if (CanConvert(dr, CustomerFieldNames.Company))
                this.company = StringHelper.AvoidNull(dr[CustomerFieldNames.Company]);

            if (CanConvert(dr, CustomerFieldNames.Address1))
                this.address1 = StringHelper.AvoidNull(dr[CustomerFieldNames.Address1]);

            if (CanConvert(dr, CustomerFieldNames.Address2))
                this.address2 = StringHelper.AvoidNull(dr[CustomerFieldNames.Address2]);

            if (CanConvert(dr, CustomerFieldNames.State))
                this.state = StringHelper.AvoidNull(dr[CustomerFieldNames.State]);

            if (CanConvert(dr, CustomerFieldNames.Country))
                this.country = StringHelper.AvoidNull(dr[CustomerFieldNames.Country]);

            if (CanConvert(dr, CustomerFieldNames.Zip))
                this.zip = StringHelper.AvoidNull(dr[CustomerFieldNames.Zip]);

            if (CanConvert(dr, CustomerFieldNames.City))
                this.city = StringHelper.AvoidNull(dr[CustomerFieldNames.City]);

            if (CanConvert(dr, CustomerFieldNames.Notes))
                this.notes = StringHelper.AvoidNull(dr[CustomerFieldNames.Notes]);

            if (CanConvert(dr, CustomerFieldNames.CreatedByAffiliate))
                this.createdByAffiliate = StringHelper.AvoidNull(dr[CustomerFieldNames.CreatedByAffiliate]);

            if (CanConvert(dr, CustomerFieldNames.CustomerID))
                this.customerID = StringHelper.AvoidNull(dr[CustomerFieldNames.CustomerID]);

            if (CanConvert(dr, CustomerFieldNames.IpAddress))
                this.ipAddress = StringHelper.AvoidNull(dr[CustomerFieldNames.IpAddress]);

            if (CanConvert(dr, CustomerFieldNames.OrganizationID))
            {
                // This is an unboxing cast, so the stored value must be a boxed Int32; a value of
                // another numeric type such as Int64 throws InvalidCastException here.
                this.organizationInfo.OrganizationID = (int)dr[CustomerFieldNames.OrganizationID];
            }
            if (CanConvert(dr, CustomerFieldNames.LoginName))
                this.loginName = StringHelper.AvoidNull(dr[CustomerFieldNames.LoginName]);

            // Writing through the interface cast runs the property setter, which assigns the
            // transientData field just as the lines above assign their fields.
            if (CanConvert(dr, CustomerFieldNames.TransientData))
                ((IQlmCustomerInfo)this).TransientData = StringHelper.AvoidNull(dr[CustomerFieldNames.TransientData]);

            if (CanConvert(dr, CustomerFieldNames.UserData1))
                this.userData1 = StringHelper.AvoidNull(dr[CustomerFieldNames.UserData1]);

            // GetValue returns an empty string rather than null when the column fails CanConvert
            // or reading it throws, so ExternalID and EmailDistributionList are never null after
            // this constructor.
            this.externalID = GetValue(dr, CustomerFieldNames.ExternalID);

            if (CanConvert(dr, CustomerFieldNames.PrivacyConsentLastUpdate))
                ((IQlmCustomerInfo)this).PrivacyConsentLastUpdate = (DateTime)dr[CustomerFieldNames.PrivacyConsentLastUpdate];

            // The column collection's name indexer returns null for a missing column, so rows from
            // tables without the date columns are skipped before CanConvert runs; the cast then
            // needs a boxed DateTime.
            if (dr.Table.Columns[CustomerFieldNames.CreationDate] != null)
                if (CanConvert(dr, CustomerFieldNames.CreationDate))
                    ((IQlmCustomerInfo)this).CreationDate = (DateTime)dr[CustomerFieldNames.CreationDate];

            if (dr.Table.Columns[CustomerFieldNames.ModifiedDate] != null)
                if (CanConvert(dr, CustomerFieldNames.ModifiedDate))
                    ((IQlmCustomerInfo)this).ModifiedDate = (DateTime)dr[CustomerFieldNames.ModifiedDate];

            // This column is named by a string literal rather than through CustomerFieldNames, so
            // a rename of that column needs this literal changed as well.
            this.emailDistributionList = GetValue(dr, "EmailDistributionList");
        }

        /// <summary>
        /// Reads one column as text: starts from string.Empty, replaces it only when CanConvert
        /// passes, and discards any exception, so a failing read also yields the empty string.
        /// </summary>
        string GetValue(DataRow r, string column)
        {
            var result = string.Empty;
            try
            {
                if (CanConvert(r, column))
                {
                    result = StringHelper.AvoidNull(r[column]);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Copies each interface property except TransientData and CustomerEvent; a null ci throws
        /// NullReferenceException on the first read.
        /// </summary>
        public QlmCustomerInfo(IQlmCustomerInfo ci)
        {
            fullName = ci.FullName;
            email = ci.Email;
            phone = ci.Phone;
            fax = ci.Fax;
            mobile = ci.Mobile;
            company = ci.Company;
            address1 = ci.Address1;
            address2 = ci.Address2;
            state = ci.State;
            country = ci.Country;
            ipAddress = ci.IpAddress;
            zip = ci.Zip;
            city = ci.City;
            notes = ci.Notes;
            createdByAffiliate = ci.CreatedByAffiliate;
            customerID = ci.CustomerID;
            includeInMailList = ci.IncludeInMailList;
            privacyConsent = ci.PrivacyConsent;
            privacyConsentLastUpdate = ci.PrivacyConsentLastUpdate;
            // Only the ID is copied into this instance's own organization object, so the two
            // customers do not share an IQlmOrganizationInfo.
            organizationInfo.OrganizationID = ci.OrganizationID;
            creationDate = ci.CreationDate;
            modifiedDate = ci.ModifiedDate;
            loginName = ci.LoginName;
            userData1 = ci.UserData1;
            externalID = ci.ExternalID;
            emailDistributionList = ci.EmailDistributionList;
        }
        /// <summary>
        /// Returns true unless the input is empty or invalid, the XML fails to load, or the reply
        /// carries the node named by resource 59607. Example:
        /// "&lt;UserInfo&gt;&lt;Message&gt;ok&lt;/Message&gt;&lt;/UserInfo&gt;" gives message "ok"
        /// and true; a reply with no UserInfo element gives true with an empty message.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            XmlNode ndUserInfo;
            bool bUserInfoValid = false;
            XmlNode ndMessage = null;

            bool result = true;
            message = string.Empty;

            //Load the results in a new document
            try
            {
                // Invalid input returns false without touching message, so the caller gets an
                // empty string and no reason.
                if (!StringHelper.IsValid(results))
                {
                    result = false;
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing XmlResolver stops LoadXml from fetching external DTDs or entities
                    // that the reply refers to.
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
  
                    // The // path finds the first UserInfo element at any depth, not only at the
                    // root.
                    ndUserInfo = doc.SelectSingleNode("//UserInfo");
                    bUserInfoValid = ndUserInfo != null;

                    if (bUserInfoValid)
                    {
                        ndMessage = ndUserInfo.SelectSingleNode("Message");

                        if (ndMessage != null)
                        {
                            // The text goes both to ResultMessageSetter on this object and to the
                            // caller's message.
                            ResultMessageSetter.Set(this, ndMessage.InnerText);
                            message = ndMessage.InnerText;
                        }

                        // Error text is appended after any Message text, joined by the resource
                        // 59613 string, and it is the only branch inside the XML that makes the
                        // method return false.
                        XmlNode ndError = ndUserInfo.SelectSingleNode(StringResourceLookup.GetString(59607));
                        if (ndError != null)
                        {
                            message += StringResourceLookup.GetString(59613);
                            message += ndError.InnerText;
                            result = false;
                        }

                        // An info node is passed to ResultMessageSetter after the Message node, so
                        // its call always comes second; it never changes the caller's message or
                        // the result.
                        XmlNode ndInfo = ndUserInfo.SelectSingleNode(StringResourceLookup.GetString(59615));
                        if (ndInfo != null)
                        {
                            ResultMessageSetter.Set(this, ndInfo.InnerText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               // Parse failures, such as malformed XML from LoadXml, append the exception text and
               // the raw reply to whatever message already holds, and force a false result.
               message += $"{CoreResStrings.lCorruptedResponse}\n\n Exception: {ExceptionHelper.GetDisplayMessage(ex)} \n\nResults: {results}";
               result = false;
            }

            return result;
        }

        /// <summary>
        /// Callers must check for a null return: ci stays null when FillUserInfoCustomer throws,
        /// and message then holds the reason; on success message is empty.
        /// </summary>
        public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
        {
            message = string.Empty;

            IQlmCustomerInfo ci = null;

            try
            {
                //Load customer info
                ci = FillUserInfoCustomer(dr);
            }

            catch (Exception ex)
            {
                // The exception is turned into text for message; it is not rethrown.
                message += CoreResStrings.lErrorReadingCustomer + "\n" + ExceptionHelper.GetDisplayMessage(ex);
            }

            return ci;
        }
        #region IQlmCustomerInfo Members

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }

        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        public string Address1
        {
            get { return address1; }
            set { address1 = value; }
        }

        public string Address2
        {
            get { return address2; }
            set { address2 = value; }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public string Zip
        {
            get { return zip; }
            set { zip = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        public string CreatedByAffiliate
        {
            get { return createdByAffiliate; }
            set { createdByAffiliate = value; }
        }

        public string CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }

        public bool IncludeInMailList
        {
            get { return includeInMailList; }
            set { includeInMailList = value; }
        }

        public bool PrivacyConsent
        {
            get { return privacyConsent; }
            set { privacyConsent = value; }
        }

        public DateTime PrivacyConsentLastUpdate
        {
            get { return privacyConsentLastUpdate; }
            set { privacyConsentLastUpdate = value; }
        }

        public ECustomerEvent CustomerEvent
        {
            get { return customerEvent; }
            set { customerEvent = value; }
        }

        /// <summary>
        /// Left out of XML and System.Text.Json output; the OrganizationID property carries the
        /// organization ID in serialized form instead.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo
        {
            get { return organizationInfo; }
            set { organizationInfo = value; }
        }

        /// <summary>
        /// Reads and writes through whatever object OrganizationInfo currently holds, so assigning
        /// a new OrganizationInfo changes this value, and assigning null makes both accessors throw
        /// NullReferenceException.
        /// </summary>
        public int OrganizationID
        {
            get { return organizationInfo.OrganizationID; }
            set { organizationInfo.OrganizationID = value; }
        }

        /// <summary>
        /// Set by the DataRow and copy constructors; the value constructor leaves it at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }

        public string LoginName
        {
            get { return loginName; }
            set { loginName = value; }
        }

        public string TransientData
        {
            get { return transientData; }
            set { transientData = value; }
        }

        public string UserData1
        {
            get { return userData1; }
            set { userData1 = value; }
        }

        /// <summary>
        /// Plain pass-through accessors; unlike the DataRow constructor, these setters accept null.
        /// </summary>
        public string ExternalID{get{return externalID;} set{externalID = value;}}
        public string EmailDistributionList{get{return emailDistributionList;} set{emailDistributionList = value;}}
        #endregion IQlmCustomerInfo Members
    }

}
