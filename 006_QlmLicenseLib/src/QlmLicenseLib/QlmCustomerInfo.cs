/*
 * Holds one customer's contact, consent and account details and fills them from four sources:
 * separate arguments, a database row, another customer object, or an XML reply read by
 * ParseResults. LoadDataSet wraps the row constructor and turns a thrown exception into a message
 * and a null result. The organization lives in a separate IQlmOrganizationInfo object that every
 * instance creates when it is constructed, and OrganizationID reads and writes through it, so
 * OrganizationInfo must stay non-null while OrganizationID is used. The class is exposed to COM
 * under a fixed GUID and ProgId, and OrganizationInfo is left out of XML and JSON serialization
 * while OrganizationID is not.
 */
using System;
using System.Runtime.InteropServices;
using System.Data ;
using System.ComponentModel ;
using System.Xml;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    [Serializable]
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmCustomerInfo : IQlmCustomerInfo
    {
        #region Implementation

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
        /// Set only through TransientData; none of the constructors or ParseResults fill it, and
        /// the copy constructor does not carry it over.
        /// </summary>
        private string transientData;
        private string userData1;
        private string externalID;
        private string emailDistributionList;
        /// <summary>
        /// Like transientData, this is never set by a constructor and keeps the enum's zero value
        /// until CustomerEvent is assigned.
        /// </summary>
        private ECustomerEvent customerEvent;

        /// <summary>
        /// Created for each instance so every constructor can set OrganizationID without a null
        /// check. The copy constructor writes the id into this fresh object instead of taking the
        /// source's object.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

        #endregion

        #region Constructors

        public QlmCustomerInfo()
        {
        }

        /// <summary>
        /// Email is the only argument that is trimmed, and a null or empty email leaves the field
        /// null rather than empty. The dates, TransientData and CustomerEvent are not parameters
        /// and keep their defaults, for example DateTime.MinValue for CreationDate.
        /// </summary>
        public QlmCustomerInfo(String fullName, String email, String phone, String fax, String mobile, String company,
            String address1, String address2, String state, String country, String ipAddress, String zip,
            String city, String notes, String createdByAffiliate, String customerID, bool includeInMailList, bool privacyConsent,
            int organizationID, String loginName, string userData1, string externalID, string emailDistributionList)
        {
            this.fullName = fullName;
            if (!String.IsNullOrEmpty(email)) this.email = email.Trim();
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
            // Stored in the organization object created by the field initializer, not in a field
            // of this class.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Each column passed to dr.IsNull by name must exist in the row's table, or DataRow throws
        /// ArgumentException, so those columns form the required schema. A null value is skipped
        /// and leaves the field at its default. The integer and date columns are cast directly, so
        /// a column of another type throws InvalidCastException, which LoadDataSet reports as a
        /// message.
        /// </summary>
        public QlmCustomerInfo(DataRow dr)
        {
            if (!dr.IsNull("FullName"))
                fullName = dr["FullName"].ToString();
            if (!dr.IsNull("Email"))
                email = dr["Email"].ToString();
            if (!dr.IsNull("Phone"))
                phone = dr["Phone"].ToString();
            if (!dr.IsNull("Fax"))
                fax = dr["Fax"].ToString();
            if (!dr.IsNull("Mobile"))
                mobile = dr["Mobile"].ToString();
            if (!dr.IsNull("Company"))
                company = dr["Company"].ToString();
            if (!dr.IsNull("Address1"))
                address1 = dr["Address1"].ToString();
            if (!dr.IsNull("Address2"))
                address2 = dr["Address2"].ToString();
            if (!dr.IsNull("State"))
                state = dr["State"].ToString();
            if (!dr.IsNull("Country"))
                country = dr["Country"].ToString();
            if (!dr.IsNull("Zip"))
                zip = dr["Zip"].ToString();
            if (!dr.IsNull("City"))
                city = dr["City"].ToString();
            if (!dr.IsNull("Notes"))
                notes = dr["Notes"].ToString();
            if (!dr.IsNull("CreatedByAffiliate"))
                createdByAffiliate = dr["CreatedByAffiliate"].ToString();
            if (!dr.IsNull("CustomerID"))
                customerID = dr["CustomerID"].ToString();
            if(!dr.IsNull("CreatedByAffiliate"))
                createdByAffiliate = dr["CreatedByAffiliate"].ToString ();
            if (!dr.IsNull("OrganizationID"))
                organizationInfo.OrganizationID = (int)dr["OrganizationID"];
            if (!dr.IsNull("LoginName"))
                loginName = dr["LoginName"].ToString();
            if (!dr.IsNull("IPAddress"))
                IpAddress = dr["IPAddress"].ToString();

            if (!dr.IsNull("UserData1"))
                userData1 = dr["UserData1"].ToString();

            // These two columns may be missing from the table. TryGetColumnString then returns an
            // empty string instead of throwing, so these fields end up empty, not null, when the
            // column is absent or null.
            externalID = TryGetColumnString(dr, "ExternalID");
            emailDistributionList = TryGetColumnString(dr, "EmailDistributionList");


            if (!dr.IsNull("CreationDate"))
                CreationDate = (DateTime)dr["CreationDate"];

            // The column is checked for existence first because dr.IsNull throws for a column the
            // table lacks; tables without ModifiedDate still load and leave the date at
            // DateTime.MinValue.
            if (dr.Table.Columns["ModifiedDate"] != null)
            {
                if (!dr.IsNull("ModifiedDate"))
                    ModifiedDate = (DateTime)dr["ModifiedDate"];
            }

            // IncludeInMailList, PrivacyConsent and PrivacyConsentLastUpdate are optional for the
            // same reason.
            if (dr.Table.Columns["IncludeInMailList"] != null && !dr.IsNull("IncludeInMailList"))
                includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
            // Convert.ToBoolean accepts a numeric value as well as a bool, so a bit column holding
            // 1 gives true and 0 gives false.
            if (dr.Table.Columns["PrivacyConsent"] != null && !dr.IsNull("PrivacyConsent"))
                privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);

            if (dr.Table.Columns["PrivacyConsentLastUpdate"] != null)
            {
                if (!dr.IsNull("PrivacyConsentLastUpdate"))
                    PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
            }
        }

        /// <summary>
        /// Returns String.Empty when the column is null or missing. The catch also absorbs the
        /// ArgumentException that DataRow raises for an unknown column name, so this never throws
        /// for a bad name.
        /// </summary>
        private string TryGetColumnString(DataRow dr, string column)
        {
            String res = String.Empty;
            try
            {
                if (!dr.IsNull(column))
                    res = dr[column].ToString();
            }
            catch
            {
                //ignore
            }
            return res;
        }

        /// <summary>
        /// Copies the organization id only, not the caller's organization object, so the two
        /// instances do not share organization data. TransientData and CustomerEvent are not
        /// copied and keep their defaults.
        /// </summary>
        public QlmCustomerInfo(IQlmCustomerInfo ci)
        {
            // ci must not be null, since every value is read from it without a check.
            this.fullName = ci.FullName;
            this.email = ci.Email;
            this.phone = ci.Phone;
            this.fax = ci.Fax;
            this.mobile = ci.Mobile;
            this.company = ci.Company;
            this.address1 = ci.Address1;
            this.address2 = ci.Address2;
            this.state = ci.State;
            this.country = ci.Country;
            this.ipAddress = ci.IpAddress;
            this.zip = ci.Zip;
            this.city = ci.City;
            this.notes = ci.Notes;
            this.createdByAffiliate = ci.CreatedByAffiliate;
            this.customerID = ci.CustomerID;
            this.includeInMailList = ci.IncludeInMailList;
            this.privacyConsent = ci.PrivacyConsent;
            this.privacyConsentLastUpdate = ci.PrivacyConsentLastUpdate;
            this.organizationInfo.OrganizationID = ci.OrganizationID;
            this.creationDate = ci.CreationDate;
            this.modifiedDate = ci.ModifiedDate;
            this.loginName = ci.LoginName;
            this.userData1 = ci.UserData1;
            this.externalID = ci.ExternalID;
            this.emailDistributionList = ci.EmailDistributionList;
        }

        /// <summary>
        /// Reads a ZenvoTor reply. Returns false for empty input, when an error element
        /// is present, or when the XML does not parse. A reply without that root element returns
        /// true, leaves the message empty and leaves CustomerID unchanged.
        /// </summary>
        public bool ParseResults(String results, ref String message)
        {
            bool res = true;
            message = String.Empty;

            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    res = false;
                    return res;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // reply refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(results);
                // A bare name in SelectSingleNode matches only a root element of that name. Any
                // other root skips every branch below, so res stays true.
                XmlNode node = xmlDoc.SelectSingleNode("ZenvoTor");
                if (node != null)
                {
                    XmlNode result = node.SelectSingleNode("result");
                    if (result != null)
                    {
                        // The result text becomes both the customer id and the message. If a
                        // userID element is also present, it overwrites the id further down
                        // because it is assigned later.
                        this.CustomerID = result.InnerText;
                        message = result.InnerText;
                    }
                    XmlNode error = node.SelectSingleNode("error");
                    if (error != null)
                    {
                        // Error text is appended after a space, so result "R" with error "E" gives
                        // the message "R E". With no result element the message begins with the
                        // space.
                        message += " ";
                        message += error.InnerText;
                        res = false;
                    }
                    XmlNode userID = node.SelectSingleNode("userID");
                    if (userID != null)
                    {
                        this.CustomerID = userID.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches a parse failure from LoadXml or a failure in the XPath calls, and
                // appends the exception text to whatever message was already built.
                message += String.Format("Error parsing results: {0}.", ex.Message, results);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Parses records from a database 
        /// </summary>		
        public static IQlmCustomerInfo LoadDataSet(DataRow dr, out String message)
        {
            message = String.Empty;
            // Stays null when the row constructor throws, so callers have to check the return
            // value and read message for the cause.
            IQlmCustomerInfo ci = null;
            try
            {
                ci = new QlmCustomerInfo(dr);
            }
            catch (Exception ex)
            {
                message += String.Format("Error parsing data: {0}.", ex.Message);
            }
            return ci;
        }

        #endregion

        #region Properties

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
        /// Left out of XML and JSON output. Only the id travels through OrganizationID, so an
        /// instance rebuilt by XmlSerializer or System.Text.Json gets a fresh organization object
        /// that carries just that id.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.Text.Json.Serialization.JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo
        {
            get { return organizationInfo; }
            set { organizationInfo = value; }
        }

        /// <summary>
        /// Delegates to the organization object, so it throws NullReferenceException if
        /// OrganizationInfo has been set to null.
        /// </summary>
        public int OrganizationID
        {
            get { return organizationInfo.OrganizationID; }
            set { organizationInfo.OrganizationID = value; }
        }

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

        public string ExternalID
        {
            get { return externalID; }
            set { externalID = value; }
        }

        public string EmailDistributionList
        {
            get { return emailDistributionList; }
            set { emailDistributionList = value; }
        }

        #endregion
    }
}
