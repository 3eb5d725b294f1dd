/*
 * Holds one customer record as plain fields behind serializable, COM-visible properties, filled
 * from one of four sources: separate arguments, a DataRow, another IQlmCustomerInfo, or an XML
 * reply read by ParseResults. The organization ID has no field of its own and is delegated to the
 * QlmOrganizationInfo that each instance creates in its field initializer. Every constructor that
 * sets OrganizationID relies on that initializer having already run. LoadDataSet wraps the DataRow
 * constructor so that a bad row yields null and a message instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace QlmLicenseLib
{
    // Used for Returning Customer Information
    [Serializable]
    [ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerInfo : IQlmCustomerInfo
    {
        /// <summary>
        /// Leaves every string null, both flags false and every date at DateTime.MinValue; only
        /// organizationInfo is created, by its field initializer.
        /// </summary>
        public QlmCustomerInfo()
        {
        }

        public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile, string company, string address1, string address2, string state, string country, string ipAddress, string zip, string city, string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent, int organizationID, string loginName, string userData1, string externalID, string emailDistributionList)
        {
            this.fullName = fullName;
            if (!string.IsNullOrEmpty(email))
            {
                this.email = email.Trim();
            }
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
            // Writes through organizationInfo, which the field initializer has already created
            // before this constructor body runs.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Every column named in a bare IsNull check must exist in the row's table, because
        /// DataRow.IsNull(string) throws ArgumentException for an unknown column. Only
        /// IncludeInMailList, PrivacyConsent, DateModified and PrivacyConsentLastUpdate are guarded
        /// by a column lookup first, and ExternalID and EmailDistributionList go through GetValue.
        /// Text fields whose value is DBNull stay null.
        /// </summary>
        public QlmCustomerInfo(DataRow dr)
        {
            if (!dr.IsNull("FullName"))
                this.fullName = dr["FullName"].ToString();

            if (!dr.IsNull("Email"))
                this.email = dr["Email"].ToString();

            if (!dr.IsNull("Phone"))
                this.phone = dr["Phone"].ToString();

            if (!dr.IsNull("Fax"))
                this.fax = dr["Fax"].ToString();

            if (!dr.IsNull("Mobile"))
                this.mobile = dr["Mobile"].ToString();

            if (!dr.IsNull("Company"))
                this.company = dr["Company"].ToString();

            if (!dr.IsNull("Address1"))
                this.address1 = dr["Address1"].ToString();

            if (!dr.IsNull("Address2"))
                this.address2 = dr["Address2"].ToString();

            if (!dr.IsNull("State"))
                this.state = dr["State"].ToString();

            if (!dr.IsNull("Country"))
                this.country = dr["Country"].ToString();

            if (!dr.IsNull("Zip"))
                this.zip = dr["Zip"].ToString();

            if (!dr.IsNull("City"))
                this.city = dr["City"].ToString();

            if (!dr.IsNull("Notes"))
                this.notes = dr["Notes"].ToString();

            if (!dr.IsNull("CreatedByAffiliate"))
                this.createdByAffiliate = dr["CreatedByAffiliate"].ToString();

            if (!dr.IsNull("CustomerID"))
                this.customerID = dr["CustomerID"].ToString();

            if (!dr.IsNull("CreatedByAffiliate"))
                this.createdByAffiliate = dr["CreatedByAffiliate"].ToString();

            if (!dr.IsNull("OrganizationID"))
                this.organizationInfo.OrganizationID = (int)dr["OrganizationID"];

            if (!dr.IsNull("LoginName"))
                this.loginName = dr["LoginName"].ToString();

            if (!dr.IsNull("IpAddress"))
                this.IpAddress = dr["IpAddress"].ToString();

            if (!dr.IsNull("UserData1"))
                this.userData1 = dr["UserData1"].ToString();

            // Convert.ToBoolean accepts a bool, a number (non-zero gives true) or the text
            // "True"/"False"; a string such as "1" throws FormatException.
            if (dr.Table.Columns["IncludeInMailList"] != null && !dr.IsNull("IncludeInMailList"))
                this.includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
            if (dr.Table.Columns["PrivacyConsent"] != null && !dr.IsNull("PrivacyConsent"))
                this.privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);

            // Unlike the text fields above, these two become string.Empty rather than null when
            // the value is DBNull or the column is missing.
            this.externalID = GetValue(dr, "ExternalID");
            this.emailDistributionList = GetValue(dr, "EmailDistributionList");

            // DateCreated must exist as a column and hold a DateTime. DateModified and
            // PrivacyConsentLastUpdate may be absent, and then stay at DateTime.MinValue.
            if (!dr.IsNull("DateCreated"))
                this.CreationDate = (DateTime)dr["DateCreated"];

            if (dr.Table.Columns["DateModified"] != null)
                if (!dr.IsNull("DateModified"))
                    this.ModifiedDate = (DateTime)dr["DateModified"];

            if (dr.Table.Columns["PrivacyConsentLastUpdate"] != null)
                if (!dr.IsNull("PrivacyConsentLastUpdate"))
                    this.PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
        }

        /// <summary>
        /// Returns the column's text, or string.Empty when the value is DBNull or the lookup
        /// throws, so an absent optional column needs no separate check.
        /// </summary>
        private string GetValue(DataRow dr, string property)
        {
            string value = string.Empty;
            try
            {
                if (!dr.IsNull(property))
                    value = dr[property].ToString();
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Copy constructor. TransientData and CustomerEvent are not copied and keep their
        /// defaults.
        /// </summary>
        public QlmCustomerInfo(IQlmCustomerInfo ci)
        {
            // A null ci throws NullReferenceException here before anything is copied; values are
            // taken over as they are, with no trimming of email as in the argument constructor.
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
            // Only the ID is taken from the source's organization. This instance keeps its own
            // QlmOrganizationInfo, so later changes to one object's organization do not reach the
            // other.
            this.organizationInfo.OrganizationID = ci.OrganizationID;
            this.loginName = ci.LoginName;
            this.userData1 = ci.UserData1;
            this.externalID = ci.ExternalID;
            this.emailDistributionList = ci.EmailDistributionList;
            this.creationDate = ci.CreationDate;
            this.modifiedDate = ci.ModifiedDate;
        }

        /// <summary>
        /// Returns true unless the input is null or empty, has a DuplicateFullName node, or fails
        /// to parse. message is reset, receives the CustomerID text, and then gets
        /// "*DUPLICATEFULLNAME*" plus the duplicate's text. Example:
        /// &lt;QlmCustomerInfo&gt;&lt;CustomerID&gt;42&lt;/CustomerID&gt;&lt;DuplicateFullName&gt;x&lt;/DuplicateFullName&gt;&lt;/QlmCustomerInfo&gt;
        /// sets CustomerID to "42" and message to "42*DUPLICATEFULLNAME*x", and returns false. On
        /// an exception, the error and the raw input are appended after any text already gathered.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool returnResult = true;
            message = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlNode root;
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null; // disable resolver for load, ref: xmlXXE
                    doc.LoadXml(results);

                    // Matches only a document element named exactly QlmCustomerInfo; any other
                    // root leaves every field unchanged and still returns true.
                    root = doc.SelectSingleNode("QlmCustomerInfo");
                    if (root != null)
                    {
                        XmlNode nodeCustomerID = root.SelectSingleNode("CustomerID");
                        if (nodeCustomerID != null)
                        {
                            this.CustomerID = nodeCustomerID.InnerText;
                            message = nodeCustomerID.InnerText;
                        }

                        XmlNode nodeDuplicate = root.SelectSingleNode("DuplicateFullName");
                        if (nodeDuplicate != null)
                        {
                            message += "*DUPLICATEFULLNAME*";
                            message += nodeDuplicate.InnerText;
                            returnResult = false;
                        }

                        XmlNode nodeError = root.SelectSingleNode("Error");
                        if (nodeError != null)
                        {
                            // Runs after the CustomerID node is read, so the error text replaces
                            // CustomerID while message keeps the earlier ID or stays empty, and
                            // the result can still be true.
                            this.CustomerID = nodeError.InnerText;
                        }
                    }
                }
                else
                {
                    returnResult = false;
                }
            }
            catch (Exception e)
            {
                message += string.Format("There was a parsing error... {0}\n\nResults:\n{1}", e.Message, results);
                returnResult = false;
            }
            return returnResult;
        }

        /// <summary>
        /// A null row, a missing column or a wrong cast inside the constructor is caught here. The
        /// caller then gets null and the exception text in message instead of an exception.
        /// </summary>
        static public IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
        {
            message = string.Empty;
            IQlmCustomerInfo ci = null;
            try
            {
                ci = new QlmCustomerInfo(dr);
            }
            catch (Exception e)
            {
                message += string.Format("There was a parsing error... {0}.\n\n", e.Message);
            }
            return ci;
        }

        public string FullName { get => fullName; set => fullName = value; }
        public string Email { get => email; set => email = value; }
        public string Phone { get => phone; set => phone = value; }
        public string Fax { get => fax; set => fax = value; }
        public string Mobile { get => mobile; set => mobile = value; }
        public string Company { get => company; set => company = value; }
        public string Address1 { get => address1; set => address1 = value; }
        public string Address2 { get => address2; set => address2 = value; }
        public string State { get => state; set => state = value; }
        public string Country { get => country; set => country = value; }
        public string IpAddress { get => ipAddress; set => ipAddress = value; }
        public string Zip { get => zip; set => zip = value; }
        public string City { get => city; set => city = value; }
        public string Notes { get => notes; set => notes = value; }
        public string CreatedByAffiliate { get => createdByAffiliate; set => createdByAffiliate = value; }
        public string CustomerID { get => customerID; set => customerID = value; }
        public bool IncludeInMailList { get => includeInMailList; set => includeInMailList = value; }
        public bool PrivacyConsent { get => privacyConsent; set => privacyConsent = value; }
        public DateTime PrivacyConsentLastUpdate { get => privacyConsentLastUpdate; set => privacyConsentLastUpdate = value; }
        /// <summary>
        /// Not set by any constructor or by ParseResults, so it holds the enum's default until
        /// assigned.
        /// </summary>
        public ECustomerEvent CustomerEvent { get => customerEvent; set => customerEvent = value; }

        
        /// <summary>
        /// Left out of XML and JSON serialization; OrganizationID below still carries the ID.
        /// Because OrganizationID reads through this object, setting it to null makes
        /// OrganizationID throw NullReferenceException.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo { get => organizationInfo; set => organizationInfo = value; }

        public int OrganizationID { get => organizationInfo.OrganizationID; set => organizationInfo.OrganizationID = value; }
        public DateTime CreationDate { get => creationDate; set => creationDate = value; }
        public DateTime ModifiedDate { get => modifiedDate; set => modifiedDate = value; }
        public string LoginName { get => loginName; set => loginName = value; }
        /// <summary>
        /// Filled by no constructor and not by ParseResults; only this setter changes it.
        /// </summary>
        public string TransientData { get => transientData; set => transientData = value; }
        public string UserData1 { get => userData1; set => userData1 = value; }
        public string ExternalID { get => externalID; set => externalID = value; }
        public string EmailDistributionList { get => emailDistributionList; set => emailDistributionList = value; }


        #region Fields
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
        private string transientData;
        private string userData1;
        private string externalID;
        private string emailDistributionList;
        private ECustomerEvent customerEvent;
        /// <summary>
        /// Created per instance before any constructor body runs, so constructors can write
        /// OrganizationID at once. Replacing it through OrganizationInfo changes what
        /// OrganizationID reads and writes.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();
        #endregion
    }
}
