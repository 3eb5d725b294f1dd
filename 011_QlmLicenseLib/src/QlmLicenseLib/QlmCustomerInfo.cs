/*
 * Holds one customer record for the licensing library and exposes it to COM. An instance is built
 * empty, from separate values, from a database DataRow, or by copying another IQlmCustomerInfo.
 * LoadDataSet wraps the DataRow path and turns any exception into a message and a null result. The
 * organization ID has no field of its own: it lives inside an owned IQlmOrganizationInfo object
 * and is read and written through QlmLicenseHelper. ParseResults reads an XML reply and writes the
 * customer ID it finds back into this same instance.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Xml;
using System.Xml.Serialization;
// ReSharper disable UseObjectOrCollectionInitializer

namespace QlmLicenseLib
{
    /// <summary>
    /// ComVisible with a fixed ProgId and Guid lets COM clients create this class by name. Any
    /// client registered against these identifiers depends on them staying the same.
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerInfo : IQlmCustomerInfo
    {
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
        /// <summary>
        /// These three dates stay at default(DateTime), 0001-01-01, until something assigns them: a
        /// property, the DataRow constructor, the copy constructor or a QlmLicenseHelper setter.
        /// </summary>
        private DateTime privacyConsentLastUpdate;
        private DateTime creationDate;
        private DateTime modifiedDate;
        private string loginName;
        private string transientData;
        private string userData1;
        private string externalID;
        private string emailDistributionList;
        /// <summary>
        /// No constructor here assigns customerEvent, so it holds the enum's default until the
        /// CustomerEvent property is set.
        /// </summary>
        private ECustomerEvent customerEvent;

        /// <summary>
        /// A field initializer runs before any constructor body, so this object already exists when
        /// the constructors call SetOrganizationID or the OrganizationID setter.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

        public QlmCustomerInfo()
        {
        }

        /// <summary>
        /// This constructor leaves transientData, the three dates and customerEvent at their
        /// defaults. It routes organizationID into the owned organization object rather than into a
        /// field.
        /// </summary>
        public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile, string company,
            string address1,
            string address2, string state, string country, string ipAddress, string zip, string city, string notes,
            string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent,
            int organizationID,
            string loginName, string userData1, string externalID, string emailDistributionList)
        {
            this.fullName = fullName;
            // The email is normalized only when StringUtils.IsStringN returns false for it;
            // otherwise email stays null instead of taking the passed value.
            if (!StringUtils.IsStringN(email))
            {
                this.email = StringNormalizer.Normalize(email);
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
            QlmLicenseHelper.SetOrganizationID(organizationInfo, organizationID);
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// The columns checked with dr.IsNull(name) alone must exist in the table, because
        /// DataRow.IsNull throws ArgumentException for an unknown column name. Only the columns
        /// guarded by HasColumn or read through GetSafeString may be absent. Any exception thrown
        /// here reaches the caller; LoadDataSet catches it.
        /// </summary>
        public QlmCustomerInfo(DataRow dr)
        {
            if (!dr.IsNull("FullName"))
            {
                fullName = SQLUtils.ParseString(dr["FullName"]);
            }

            if (!dr.IsNull("Email"))
            {
                email = SQLUtils.ParseString(dr["Email"]);
            }

            if (!dr.IsNull("Phone"))
            {
                phone = SQLUtils.ParseString(dr["Phone"]);
            }

            if (!dr.IsNull("Fax"))
            {
                fax = SQLUtils.ParseString(dr["Fax"]);
            }

            if (!dr.IsNull("Mobile"))
            {
                mobile = SQLUtils.ParseString(dr["Mobile"]);
            }

            if (!dr.IsNull("Company"))
            {
                company = SQLUtils.ParseString(dr["Company"]);
            }

            if (!dr.IsNull("Address1"))
            {
                address1 = SQLUtils.ParseString(dr["Address1"]);
            }

            if (!dr.IsNull("Address2"))
            {
                address2 = SQLUtils.ParseString(dr["Address2"]);
            }

            if (!dr.IsNull("State"))
            {
                state = SQLUtils.ParseString(dr["State"]);
            }

            if (!dr.IsNull("Country"))
            {
                country = SQLUtils.ParseString(dr["Country"]);
            }

            if (!dr.IsNull("Zip"))
            {
                zip = SQLUtils.ParseString(dr["Zip"]);
            }

            if (!dr.IsNull("City"))
            {
                city = SQLUtils.ParseString(dr["City"]);
            }

            if (!dr.IsNull("Notes"))
            {
                notes = SQLUtils.ParseString(dr["Notes"]);
            }

            if (!dr.IsNull("CreatedByAffiliate"))
            {
                createdByAffiliate = SQLUtils.ParseString(dr["CreatedByAffiliate"]);
            }

            if (!dr.IsNull("CustomerID"))
            {
                customerID = SQLUtils.ParseString(dr["CustomerID"]);
            }

            if (!dr.IsNull("IpAddress"))
            {
                ipAddress = SQLUtils.ParseString(dr["IpAddress"]);
            }

            if (!dr.IsNull("OrganizationID"))
            {
                // The unboxing cast succeeds only when the stored value is a boxed int; any other
                // numeric type throws InvalidCastException.
                QlmLicenseHelper.SetOrganizationID(organizationInfo, (int)dr["OrganizationID"]);
            }

            if (!dr.IsNull("LoginName"))
            {
                loginName = SQLUtils.ParseString(dr["LoginName"]);
            }

            if (!dr.IsNull("TransientData"))
            {
                // A DBNull or missing-value column keeps transientData null; the property setter
                // only stores the value.
                TransientData = SQLUtils.ParseString(dr["TransientData"]);
            }

            if (!dr.IsNull("UserData1"))
            {
                userData1 = SQLUtils.ParseString(dr["UserData1"]);
            }

            // Convert.ToBoolean accepts a bool, a number (for example a bit column holding 1 gives
            // true and 0 gives false), or the strings "True" and "False".
            if (dr.HasColumn("IncludeInMailList") && !dr.IsNull("IncludeInMailList"))
            {
                includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
            }

            if (dr.HasColumn("PrivacyConsent") && !dr.IsNull("PrivacyConsent"))
            {
                privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);
            }

            // Unlike the other string columns, these two end up as string.Empty rather than null
            // when the column is null, missing or unreadable.
            ExternalID = GetSafeString(dr, "ExternalID");

            EmailDistributionList = GetSafeString(dr, "EmailDistributionList");

            if (!dr.IsNull("ModifiedDate"))
            {
                // ModifiedDate is set through the helper here but through the property in the copy
                // constructor.
                QlmLicenseHelper.SetModifiedDate(this, (DateTime)dr["ModifiedDate"]);
            }

            if (dr.HasColumn("CreationDate"))
            {
                // Comparing against DBNull.Value does the same job as IsNull: a null creation date
                // leaves the default date in place.
                if (DBNull.Value != dr["CreationDate"])
                {
                    CreationDate = (DateTime)dr["CreationDate"];
                }
            }

            if (dr.HasColumn("PrivacyConsentLastUpdate"))
            {
                if (DBNull.Value != dr["PrivacyConsentLastUpdate"])
                {
                    QlmLicenseHelper.SetPrivacyConsentLastUpdate(this, (DateTime)dr["PrivacyConsentLastUpdate"]);
                }
            }
        }

        /// <summary>
        /// Returns string.Empty whenever the column is absent, null, or throws while being read,
        /// because every exception is swallowed.
        /// </summary>
        private string GetSafeString(DataRow dr, string columnName)
        {
            string value = string.Empty;

            try
            {
                if (!dr.IsNull(columnName))
                {
                    value = SQLUtils.ParseString(dr[columnName]);
                }
            }
            catch
            {
                //Protect against changes in database, so it doesnt break.
            }

            return value;
        }

        /// <summary>
        /// Copies through the properties. The OrganizationID setter writes the ID into this
        /// instance's own organization object, so the source's IQlmOrganizationInfo is not shared.
        /// TransientData and CustomerEvent are not copied. A null ci throws on its first property
        /// read.
        /// </summary>
        public QlmCustomerInfo(IQlmCustomerInfo ci)
        {
            FullName = ci.FullName;
            Email = ci.Email;
            Phone = ci.Phone;
            Fax = ci.Fax;
            Mobile = ci.Mobile;
            Company = ci.Company;
            Address1 = ci.Address1;
            Address2 = ci.Address2;
            State = ci.State;
            Country = ci.Country;
            IpAddress = ci.IpAddress;
            Zip = ci.Zip;
            City = ci.City;
            Notes = ci.Notes;
            CreatedByAffiliate = ci.CreatedByAffiliate;
            CustomerID = ci.CustomerID;
            IncludeInMailList = ci.IncludeInMailList;
            PrivacyConsent = ci.PrivacyConsent;
            PrivacyConsentLastUpdate = ci.PrivacyConsentLastUpdate;
            OrganizationID = ci.OrganizationID;
            CreationDate = ci.CreationDate;
            ModifiedDate = ci.ModifiedDate;
            LoginName = ci.LoginName;
            UserData1 = ci.UserData1;
            ExternalID = ci.ExternalID;
            EmailDistributionList = ci.EmailDistributionList;
        }

        /// <summary>
        /// Returns true unless the reply is empty by StringUtils.IsStringN, carries an
        /// authentication error node, or fails to parse. If the expected root element is missing,
        /// it still returns true and message stays empty.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool success = true;
            message = string.Empty;
            if (StringUtils.IsStringN(results))
            {
                return false;
            }

            try
            {
                XmlDocument xd = new XmlDocument();
                // Setting the resolver to null stops XmlDocument from fetching external DTDs or
                // entities while loading.
                xd.XmlResolver = null;
                xd.LoadXml(results);
                XmlNode xn = xd.SelectSingleNode(QlmConst.CustomerResultElement);

                if (xn != null)
                {
                    XmlNode resultNode = xn.SelectSingleNode("QLM_RESULT");
                    if (resultNode != null)
                    {
                        // For a reply whose result node holds "42", the customer ID becomes "42",
                        // message becomes "42" and the method returns true.
                        QlmLicenseHelper.SetCustomerID(this, resultNode.InnerText);
                        message = resultNode.InnerText;
                    }

                    XmlNode authenticationNode = xn.SelectSingleNode(QlmLicenseHelper.AuthenticationError);
                    if (authenticationNode != null)
                    {
                        // Both pieces go onto any message already taken from the result node, and
                        // success becomes false.
                        message = StringUtils.ClearAdd(message, "Customer is not authenticated: ");
                        message = StringUtils.ClearAdd(message, authenticationNode.InnerText);
                        success = false;
                    }

                    // The response node is read last, so when it and the result node are both
                    // present, its text is the customer ID that remains.
                    XmlNode responseNode = xn.SelectSingleNode(QlmLicenseHelper.ResponseTag);
                    if (responseNode != null)
                    {
                        QlmLicenseHelper.SetCustomerID(this, responseNode.InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any load or XPath exception ends up here. The message then carries the exception
                // description followed by the raw reply text.
                success = false;
                message = StringUtils.ClearAdd(message, "An ERROR occurred while parsing the results of the upload." +
                                                        $"{ex.DescribeExceptionToString()} Results=[{results}]");
            }

            return success;
        }

        /// <summary>
        /// Convenience function that creates a IQlmCustomerInfo object from a DataRow.
        /// Its important to check the message param as sometimes data can be corrupted in the database.
        /// </summary>
        public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
        {
            // Returns null whenever the DataRow constructor throws, for example on a missing
            // required column or a bad cast. In that case message is non-empty, so callers need to
            // test for null before using the result.
            message = string.Empty;
            IQlmCustomerInfo customerInfo = null;

            try
            {
                customerInfo = new QlmCustomerInfo(dr);
            }
            catch (Exception e)
            {
                message = StringUtils.ClearAdd(message,
                    $"An internal error occurred while processing the customer object:{e.DescribeExceptionToString()}");
            }

            return customerInfo;
        }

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
        /// Serializers skip the organization object itself; only the integer OrganizationID, which
        /// reads through it, goes out in XML and JSON.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo
        {
            get { return organizationInfo; }
            set { organizationInfo = value; }
        }

        /// <summary>
        /// Reads and writes the ID inside OrganizationInfo, so replacing that object changes which
        /// ID this property reports.
        /// </summary>
        public int OrganizationID
        {
            get { return QlmLicenseHelper.GetOrganizationID(OrganizationInfo); }
            set { QlmLicenseHelper.SetOrganizationID(OrganizationInfo, value); }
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

        /// <summary>
        /// Filled only by the DataRow constructor or this setter; neither the value constructor nor
        /// the copy constructor sets it.
        /// </summary>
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
        /// When loaded from a DataRow, this and EmailDistributionList hold string.Empty rather than
        /// null when the column has no value.
        /// </summary>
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
    }
}
