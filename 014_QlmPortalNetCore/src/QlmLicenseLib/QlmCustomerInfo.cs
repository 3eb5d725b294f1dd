/*
 * Holds one customer's contact, consent and organization details, filled from constructor
 * arguments, a DataRow, another IQlmCustomerInfo, or an XML reply read by ParseResults.
 * LoadDataSet wraps the DataRow constructor and turns any parsing exception into a null result
 * plus a message. The organization ID has no field of its own; it lives in an owned
 * IQlmOrganizationInfo object that the three non-default constructors write into, so that object
 * must stay non-null for OrganizationID to work. Most other properties are plain accessors over
 * fields that start null, false or DateTime.MinValue.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// The ProgId and fixed Guid let COM clients create this class by name or class ID, so clients
    /// registered against other values will not find it; Serializable lets the runtime serialize
    /// its fields.
    /// </summary>
    [ComVisible(true), ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ToolboxItem(false)]
    [Serializable]
    public class QlmCustomerInfo : QlmLicenseLib.IQlmCustomerInfo
    {
        private string fullName = null;
        private string email = null;
        private string phone = null;
        private string fax = null;
        private string mobile = null;
        private string company = null;
        private string address1 = null;
        private string address2 = null;
        private string state = null;
        private string country = null;
        private string ipAddress = null;
        private string zip = null;
        private string city = null;
        private string notes = null;
        private string createdByAffiliate = null;
        /// <summary>
        /// Held as a string; ParseResults fills it from the reply's result or userID text.
        /// </summary>
        private string customerID = null;
        private bool includeInMailList = false;
        private bool privacyConsent = false;
        /// <summary>
        /// Starts at DateTime.MinValue, as creationDate and modifiedDate do by default, so MinValue
        /// is what remains when no date was loaded.
        /// </summary>
        private DateTime privacyConsentLastUpdate = DateTime.MinValue;
        private DateTime creationDate;
        private DateTime modifiedDate;
        private string loginName = null;
        private string transientData = null;
        private string userData1 = null;
        private string externalID = null;
        private string emailDistributionList = null;
        private ECustomerEvent customerEvent;
        /// <summary>
        /// Created per instance with OrganizationID -1, the QlmOrganizationInfo default, so a
        /// customer built without an organization ID reports -1.
        /// </summary>
        private QlmLicenseLib.IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

        //------------------------------------------------------------------------
        public QlmCustomerInfo()
        {
        }

        //------------------------------------------------------------------------
        public QlmCustomerInfo(
            string fullName,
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
            // Email is trimmed only here; a null or empty email leaves the field null, so passing
            // "" yields null, not "". All other strings are stored untrimmed.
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
            // The ID goes into the owned organization object; creation and modification dates,
            // TransientData and CustomerEvent keep their defaults.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        //------------------------------------------------------------------------
        // QlmCustomerInfo constructor that parses a DataRow to create a new QlmCustomerInfo object
        public QlmCustomerInfo(DataRow dr)
        {
            // Every column read with IsNull must exist in the table, or IsNull throws
            // ArgumentException. Only ExternalID, EmailDistributionList, ModifiedDate,
            // PrivacyConsentLastUpdate, IncludeInMailList and PrivacyConsent may be absent.
            // IncludeInMailList and PrivacyConsent stay false when the column is missing or DBNull.
            if (!dr.IsNull("FullName"))
            {
                // Each non-DBNull value is stored via ToString, so a numeric or date column
                // becomes its text in the current culture.
                fullName = dr["FullName"].ToString();
            }
            if (!dr.IsNull("Email"))
            {
                // Unlike the argument constructor, email read from a row is stored untrimmed.
                email = dr["Email"].ToString();
            }

            if (!dr.IsNull("Phone"))
            {
                phone = dr["Phone"].ToString();
            }
            if (!dr.IsNull("Fax"))
            {
                fax = dr["Fax"].ToString();
            }
            if (!dr.IsNull("Mobile"))
            {
                mobile = dr["Mobile"].ToString();
            }
            if (!dr.IsNull("Company"))
            {
                company = dr["Company"].ToString();
            }
            if (!dr.IsNull("Address1"))
            {
                address1 = dr["Address1"].ToString();
            }
            if (!dr.IsNull("Address2"))
            {
                address2 = dr["Address2"].ToString();
            }
            if (!dr.IsNull("State"))
            {
                state = dr["State"].ToString();
            }
            if (!dr.IsNull("Country"))
            {
                country = dr["Country"].ToString();
            }
            if (!dr.IsNull("Zip"))
            {
                zip = dr["Zip"].ToString();
            }
            if (!dr.IsNull("City"))
            {
                city = dr["City"].ToString();
            }
            if (!dr.IsNull("Notes"))
            {
                notes = dr["Notes"].ToString();
            }
            if (!dr.IsNull("CreatedByAffiliate"))
            {
                createdByAffiliate = dr["CreatedByAffiliate"].ToString();
            }
            if (!dr.IsNull("CustomerID"))
            {
                customerID = dr["CustomerID"].ToString();
            }
            if (!dr.IsNull("CreatedByAffiliate"))
            {
                createdByAffiliate = dr["CreatedByAffiliate"].ToString();
            }
            if (!dr.IsNull("OrganizationID"))
            {
                // The cast requires the column to hold a boxed int; a long or decimal column
                // throws InvalidCastException, which LoadDataSet catches.
                organizationInfo.OrganizationID = (int)dr["OrganizationID"];
            }
            if (!dr.IsNull("LoginName"))
            {
                loginName = dr["LoginName"].ToString();
            }
            if (!dr.IsNull("IPAddress"))
            {
                // Goes through the IpAddress setter, which only assigns the field, so the effect
                // matches the direct assignments around it.
                IpAddress = dr["IPAddress"].ToString();
            }

            if (!dr.IsNull("UserData1"))
            {
                userData1 = dr["UserData1"].ToString();
            }
            if (dr.Table.Columns["IncludeInMailList"] != null && !dr.IsNull("IncludeInMailList"))
            {
                // Convert.ToBoolean accepts bool, numeric values (non-zero is true) and the
                // strings True and False; any other string throws FormatException.
                includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
            }
            if (dr.Table.Columns["PrivacyConsent"] != null && !dr.IsNull("PrivacyConsent"))
            {
                privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);
            }
            // Unlike the IsNull reads, these two never throw: a missing column or DBNull gives an
            // empty string, not null.
            externalID = GetRowValue(dr, "ExternalID");
            emailDistributionList = GetRowValue(dr, "EmailDistributionList");
            if (!dr.IsNull("CreationDate"))
            {
                // The column must hold a DateTime; CreationDate stays DateTime.MinValue when the
                // value is DBNull.
                CreationDate = (DateTime)dr["CreationDate"];
            }
            // Checking the column first lets tables without ModifiedDate load; the date then stays
            // DateTime.MinValue.
            if (dr.Table.Columns["ModifiedDate"] != null)
            {
                if (!dr.IsNull("ModifiedDate"))
                {
                    ModifiedDate = (DateTime)dr["ModifiedDate"];
                }
            }
            if (dr.Table.Columns["PrivacyConsentLastUpdate"] != null)
            {
                if (!dr.IsNull("PrivacyConsentLastUpdate"))
                {
                    // Same check-then-read pattern as ModifiedDate; an absent column or DBNull
                    // value leaves DateTime.MinValue.
                    PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
                }
            }
        }


        //------------------------------------------------------------------------
        // GetRowValue - returns an empty string in case the column is not defined in the dataset
        private string GetRowValue(DataRow dr, string property)
        {
            // Starts empty, so both DBNull and any exception, such as ArgumentException for a
            // column the table lacks, return an empty string; the catch swallows every exception
            // type.
            string v = string.Empty;
            try
            {
                if (!dr.IsNull(property))
                {
                    v = dr[property].ToString();
                }
            }
            catch
            { }
            return v;
        }

        //------------------------------------------------------------------------
        // copy constructor
        public QlmCustomerInfo(QlmLicenseLib.IQlmCustomerInfo ci)
        {
            // Copies field by field from any IQlmCustomerInfo, and a null ci throws
            // NullReferenceException. Only the organization ID is taken from the source's
            // organization, so this instance keeps its own QlmOrganizationInfo, and the
            // organization's name, notes and other details are not copied.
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
            organizationInfo.OrganizationID = ci.OrganizationID;
            // PrivacyConsentLastUpdate, TransientData and CustomerEvent are not copied and keep
            // their defaults.
            creationDate = ci.CreationDate;
            modifiedDate = ci.ModifiedDate;
            loginName = ci.LoginName;
            userData1 = ci.UserData1;
            externalID = ci.ExternalID;
            emailDistributionList = ci.EmailDistributionList;
        }

        //------------------------------------------------------------------------
        // ParseResults()
        public bool ParseResults(string results, ref string message)
        {
            // Returns true unless the input is null or empty, the XML fails to load, or an error
            // element is present. For <ZenvoTor><result>42</result><error>bad</error></ZenvoTor>
            // it sets CustomerID to "42" and message to "42 bad", and returns false.
            bool success = true;
            // The message is cleared first, so callers never see text left from an earlier call.
            message = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    // Empty input returns false with an empty message and leaves every field
                    // unchanged.
                    success = false;
                    return success; // no results to parse
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the reply are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // get result tag
                XmlNode xmlRoot = doc.SelectSingleNode("ZenvoTor");
                // The root element must be ZenvoTor. Any other root returns true with
                // an empty message and changes nothing.
                if (xmlRoot != null)
                {
                    // The path is relative to the root, so only direct children named result,
                    // error and userID are read; if several share a name, the first in document
                    // order is used.
                    XmlNode resultsNode = xmlRoot.SelectSingleNode("result");
                    if (resultsNode != null)
                    {
                        // CustomerID and message both take the result text; a later userID element
                        // replaces CustomerID.
                        customerID = resultsNode.InnerText;
                        message = resultsNode.InnerText;
                    }
                    XmlNode errorNode = xmlRoot.SelectSingleNode("error");
                    if (errorNode != null)
                    {
                        // The space is added even when no result element came first, so an
                        // error-only reply yields a message starting with a space.
                        message += " ";
                        message += errorNode.InnerText;
                        success = false;
                    }
                    // Read last, so userID wins over result for CustomerID.
                    XmlNode userIDNode = xmlRoot.SelectSingleNode("userID");
                    if (userIDNode != null)
                    {
                        customerID = userIDNode.InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                // Malformed XML lands here; "Error parsing results: " plus the exception text is
                // appended to any message already set.
                message += string.Format("Error parsing results: {0}.", e.Message, results);
                success = false;
            }
            return success;
        }

        //------------------------------------------------------------------------
        // LoadDataSet
        public static QlmLicenseLib.IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
        {
            // Returns null with an "Error parsing data" message when the DataRow constructor
            // throws, for example on a missing required column or a wrong column type; on success
            // the message stays empty.
            message = string.Empty;
            QlmLicenseLib.IQlmCustomerInfo ci = null;
            try
            {
                ci = new QlmCustomerInfo(dr);
            }
            catch (Exception e)
            {
                message += string.Format("Error parsing data: {0}.", e.Message);
            }
            return ci;
        }

        //------------------------------------------------------------------------
        public string FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                fullName = value;
            }
        }

        //------------------------------------------------------------------------
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                // Unlike the argument constructor, the setter stores the value untrimmed.
                email = value;
            }
        }

        //------------------------------------------------------------------------
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
            }
        }

        //------------------------------------------------------------------------
        public string Fax
        {
            get
            {
                return fax;
            }
            set
            {
                fax = value;
            }
        }

        //------------------------------------------------------------------------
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

        //------------------------------------------------------------------------
        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }

        //------------------------------------------------------------------------
        public string Address1
        {
            get
            {
                return address1;
            }
            set
            {
                address1 = value;
            }
        }

        //------------------------------------------------------------------------
        public string Address2
        {
            get
            {
                return address2;
            }
            set
            {
                address2 = value;
            }
        }

        //------------------------------------------------------------------------
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        //------------------------------------------------------------------------
        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }

        //------------------------------------------------------------------------
        public string IpAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }

        //------------------------------------------------------------------------
        public string Zip
        {
            get
            {
                return zip;
            }
            set
            {
                zip = value;
            }
        }

        //------------------------------------------------------------------------
        public string City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
            }
        }

        //------------------------------------------------------------------------
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
            }
        }

        //------------------------------------------------------------------------
        public string CreatedByAffiliate
        {
            get
            {
                return createdByAffiliate;
            }
            set
            {
                createdByAffiliate = value;
            }
        }

        //------------------------------------------------------------------------
        public string CustomerID
        {
            get
            {
                return customerID;
            }
            set
            {
                customerID = value;
            }
        }

        //------------------------------------------------------------------------
        public bool IncludeInMailList
        {
            get
            {
                return includeInMailList;
            }
            set
            {
                includeInMailList = value;
            }
        }

        //------------------------------------------------------------------------
        public bool PrivacyConsent
        {
            get
            {
                return privacyConsent;
            }
            set
            {
                privacyConsent = value;
            }
        }

        //------------------------------------------------------------------------
        public DateTime PrivacyConsentLastUpdate
        {
            get
            {
                return privacyConsentLastUpdate;
            }
            set
            {
                privacyConsentLastUpdate = value;
            }
        }


        //------------------------------------------------------------------------
        public ECustomerEvent CustomerEvent
        {
            get
            {
                // No constructor sets this; it holds the default ECustomerEvent value until
                // assigned.
                return customerEvent;
            }
            set
            {
                customerEvent = value;
            }
        }

        //------------------------------------------------------------------------
        [XmlIgnore, JsonIgnore]
        public QlmLicenseLib.IQlmOrganizationInfo OrganizationInfo
        {
            get
            {
                // Excluded from XML and System.Text.Json serialization, so serialized customers
                // carry only OrganizationID, which reads through this object.
                return organizationInfo;
            }
            set
            {
                // Assigning null makes OrganizationID throw NullReferenceException on both get and
                // set; assigning another object shares that reference rather than copying it.
                organizationInfo = value;
            }
        }

        //------------------------------------------------------------------------
        public int OrganizationID
        {
            get
            {
                // Reads the ID from the organization object, -1 by default.
                return organizationInfo.OrganizationID;
            }
            set
            {
                // Writes into the organization object, so any other customer holding the same
                // OrganizationInfo reference sees the change.
                organizationInfo.OrganizationID = value;
            }
        }

        //------------------------------------------------------------------------
        public DateTime CreationDate
        {
            get
            {
                // Set only from a DataRow or a source object; the argument constructor leaves it
                // DateTime.MinValue.
                return creationDate;
            }
            set
            {
                creationDate = value;
            }
        }

        //------------------------------------------------------------------------
        public DateTime ModifiedDate
        {
            get
            {
                return modifiedDate;
            }
            set
            {
                modifiedDate = value;
            }
        }

        //------------------------------------------------------------------------
        public string LoginName
        {
            get
            {
                return loginName;
            }
            set
            {
                loginName = value;
            }
        }

        //------------------------------------------------------------------------
        public string TransientData
        {
            get
            {
                // Not loaded from a DataRow, not copied by the copy constructor and not set by any
                // constructor.
                return transientData;
            }
            set
            {
                transientData = value;
            }
        }

        //------------------------------------------------------------------------
        public string UserData1
        {
            get
            {
                return userData1;
            }
            set
            {
                userData1 = value;
            }
        }

        //------------------------------------------------------------------------
        public string ExternalID
        {
            get
            {
                // Null when built by default or from a null argument, but an empty string after a
                // DataRow load without the value, so absence shows as either null or empty.
                return externalID;
            }
            set
            {
                externalID = value;
            }
        }

        //------------------------------------------------------------------------
        public string EmailDistributionList
        {
            get
            {
                // Behaves like ExternalID: empty rather than null after a DataRow load without the
                // column.
                return emailDistributionList;
            }
            set
            {
                emailDistributionList = value;
            }
        }
    }
}
