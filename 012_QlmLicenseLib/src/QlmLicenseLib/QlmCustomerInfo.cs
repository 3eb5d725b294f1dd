/*
 * Holds one customer record (contact, address, consent, organization and date fields) behind plain
 * get/set properties, visible to COM and serializable. An instance can start empty, take explicit
 * arguments, read a DataRow whose column names match the property names, or copy any
 * IQlmCustomerInfo. ParseResults fills an existing instance from an XML query result by passing
 * node text to CustomerInfoXmlReader.Load. LoadDataSet builds a new instance from a row through
 * ASPProductLicensing.CreateCustomerInfo. The organization ID is stored inside an
 * organization-info object that the field initializer creates, so that object exists before any
 * constructor body runs.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Bratelor.QlmKeyAuthority.QlmAdmin;
using System.Text.Json.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// ProgId and Guid fix the identity COM clients use to create this class, and ComVisible
    /// exposes it to them.
    /// </summary>
    [ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [Serializable()]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerInfo : IQlmCustomerInfo
    {
        /// <summary>
        /// Leaves every field at its default except organizationInfo, which its initializer already
        /// created.
        /// </summary>
        public QlmCustomerInfo()
        {
        }

        public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile,
            string company, string address1, string address2, string state, string country, string ipAddress, string zip, string city,
            string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent, int organizationID, string loginName, string userData1, string externalID, string emailDistributionList)
        {
            this.fullName = fullName;
            // Only email turns an empty string into null, so "" becomes null and "a@b" stays as
            // given, while every other string argument is kept as passed, empty included.
            this.email = string.IsNullOrEmpty(email) ? null : email;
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
            // Only the ID is written into the organization object made by the field initializer;
            // that object is not replaced.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Columns checked with IsNull alone must exist in the table, because
        /// DataRow.IsNull(string) throws when the column is missing; the columns that are first
        /// checked with Columns.Contains are optional. A database null leaves the field at its
        /// default, which is null for strings, false for bools and DateTime.MinValue for dates.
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
            if (!dr.IsNull("IpAddress"))
                ipAddress = dr["IpAddress"].ToString();
            if (!dr.IsNull("OrganizationID"))
                OrganizationID = (int)dr["OrganizationID"];
            if (!dr.IsNull("LoginName"))
                loginName = dr["LoginName"].ToString();

            if (!dr.IsNull("TransientData"))
                TransientData = dr["TransientData"].ToString();
            if (!dr.IsNull("UserData1"))
                UserData1 = dr["UserData1"].ToString();
            // Because these two columns go through ReadString, a missing column or a database null
            // gives an empty string, whereas the other string fields stay null in that case.
            externalID = ReadString(dr, "ExternalID");
            emailDistributionList = ReadString(dr, "EmailDistributionList");
            // Convert.ToBoolean accepts a bool, a number (any nonzero value is true) or the
            // strings "True" and "False".
            if (dr.Table.Columns.Contains("IncludeInMailList") && !dr.IsNull("IncludeInMailList"))
                includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
            if (dr.Table.Columns.Contains("PrivacyConsent") && !dr.IsNull("PrivacyConsent"))
                privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);
            // CreationDate is a required column and must hold a boxed DateTime.
            if (!dr.IsNull("CreationDate"))
                CreationDate = (DateTime)dr["CreationDate"];
            if (dr.Table.Columns.Contains("PrivacyConsentLastUpdate") && !dr.IsNull("PrivacyConsentLastUpdate"))
                PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
            if (dr.Table.Columns.Contains("ModifiedDate") && !dr.IsNull("ModifiedDate"))
                ModifiedDate = (DateTime)dr["ModifiedDate"];
        }
        /// <summary>
        /// Returns the column's text, or an empty string when the value is null, when the column is
        /// missing, or when anything else throws, since every exception is swallowed.
        /// </summary>
        private string ReadString(DataRow row, string columnName)
        {
            string value = string.Empty;
            try
            {
                if (!row.IsNull(columnName))
                    value = row[columnName].ToString();
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Copies from any IQlmCustomerInfo. TransientData and CustomerEvent are not copied and
        /// keep their defaults.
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
            // Only the ID is copied from ci; this object keeps its own organization-info instance.
            organizationInfo.OrganizationID = ci.OrganizationID;
            creationDate = ci.CreationDate;
            modifiedDate = ci.ModifiedDate;
            loginName = ci.LoginName;
            userData1 = ci.UserData1;
            externalID = ci.ExternalID;
            emailDistributionList = ci.EmailDistributionList;
        }

        /// <summary>
        /// Returns false when results is empty, when an Exception node is present, or when parsing
        /// throws. It returns true, with an empty message, when the XML has no QueryResult element.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool retval = true;
            message = string.Empty;
            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    retval = false;
                    return retval;
                }
                XmlDocument doc = new ();
                // With no resolver, LoadXml does not fetch external entities or DTDs referenced by
                // the text.
                doc.XmlResolver = null;
                doc.LoadXml(results);
                XmlNode? root = doc.SelectSingleNode("//QueryResult");
                if (root != null)
                {
                    // A path that starts with "//" searches the whole document from its root, not
                    // only beneath root, so these nodes are found anywhere in the XML.
                    XmlNode? result = root.SelectSingleNode(@"//ErrorMessages/Error/ErrorMessage");
                    if (result != null)
                    {
                        message = result.InnerText;
                        // The error text is both reported in message and handed to the XML reader
                        // along with this instance.
                        CustomerInfoXmlReader.Load(this, result.InnerText);
                    }
                    XmlNode? error = root.SelectSingleNode("//Exception");
                    if (error != null)
                    {
                        // With ErrorMessage "x" and Exception "y", message becomes "x; y"; when
                        // there is no ErrorMessage node it becomes "; y".
                        message += "; ";
                        message += error.InnerText;
                        retval = false;
                    }
                    result = root.SelectSingleNode("//BackupData");
                    if (result != null)
                    {
                        // BackupData text is handed to the reader with this instance whether or
                        // not an error was seen, so the instance can be filled even when the
                        // method returns false.
                        CustomerInfoXmlReader.Load(this, result.InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message appends the whole raw results string after the exception text.
                message += string.Format("ParseResults(). Failed. {0}. Results: {1}", ex.Message, results);
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Returns null on failure, with the reason in message; on success message stays empty.
        /// </summary>
        public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
        {
            message = String.Empty;
            IQlmCustomerInfo retVal = null;
            try
            {
                retVal = ASPProductLicensing.CreateCustomerInfo(dr);
            }
            catch (Exception ex)
            {
                message += string.Format("LoadDataSet(). Failed. {0}", ex.Message);
            }
            return retVal;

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
        /// No constructor sets this, so it stays at the enum's default until assigned.
        /// </summary>
        public ECustomerEvent CustomerEvent { get => customerEvent; set => customerEvent = value; }

        /// <summary>
        /// Left out of XML and JSON serialization; the ID still travels through the OrganizationID
        /// property below as a plain int.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo { get => organizationInfo; set => organizationInfo = value; }

        /// <summary>
        /// Reads and writes through organizationInfo, so that object must not be null when this is
        /// used.
        /// </summary>
        public int OrganizationID { get => organizationInfo.OrganizationID; set => organizationInfo.OrganizationID = value; }

        public DateTime CreationDate { get => creationDate; set => creationDate = value; }

        public DateTime ModifiedDate { get => modifiedDate; set => modifiedDate = value; }

        public string LoginName { get => loginName; set => loginName = value; }

        /// <summary>
        /// Filled only by the DataRow constructor and this setter; the explicit-argument and copy
        /// constructors leave it null.
        /// </summary>
        public string TransientData { get => transientData; set => transientData = value; }

        public string UserData1 { get => userData1; set => userData1 = value; }

        public string ExternalID { get => externalID; set => externalID = value; }

        public string EmailDistributionList { get => emailDistributionList; set => emailDistributionList = value; }

        string fullName;
        string email;
        string phone;
        string fax;
        string mobile;
        string company;
        string address1;
        string address2;
        string state;
        string country;
        string ipAddress;
        string zip;
        string city;
        string notes;
        string createdByAffiliate;
        string customerID;
        bool includeInMailList;
        bool privacyConsent;
        DateTime privacyConsentLastUpdate;
        DateTime creationDate;
        DateTime modifiedDate;
        string loginName;
        string transientData;
        string userData1;
        string externalID;
        string emailDistributionList;
        ECustomerEvent customerEvent;
        /// <summary>
        /// Created when the object is constructed, before any constructor body, which is why the
        /// constructors can set OrganizationID without creating this object first.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = ASPProductLicensing.CreateOrgInfo();
    }
}
