/*
 * Holds one customer's contact, consent, organization and audit values, and fills them from one of
 * four sources: separate arguments, a database DataRow, another IQlmCustomerInfo, or, for the
 * message text only, an XML reply from the license server. Most properties just get and set a
 * private field. OrganizationID instead reads and writes the organizationInfo object that every
 * instance creates when it is constructed. LoadDataSet wraps the DataRow constructor and turns any
 * exception into a null result plus a message. ParseResults does not touch the contact fields; it
 * only sets TransientData and the outgoing message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Bratelor.QlmWebServices;
using ustring = System.String;

namespace QlmLicenseLib
{
    /// <summary>
    /// The class is exposed to COM under the fixed ProgId and Guid below, so COM clients bind to
    /// those identifiers. It is also marked Serializable for runtime serialization.
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmCustomerInfo")]
    [Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerInfo : IQlmCustomerInfo
    {
        #region private variables

        private ustring fullName;
        private ustring email;
        private ustring phone;
        private ustring fax;
        private ustring mobile;
        private ustring company;
        private ustring address1;
        private ustring address2;
        private ustring state;
        private ustring country;
        private ustring ipAddress;
        private ustring zip;
        private ustring city;
        private ustring notes;
        private ustring createdByAffiliate;
        private ustring customerID;
        private bool includeInMailList;
        private bool privacyConsent;
        /// <summary>
        /// When no source supplies this date, it stays default(DateTime), which is
        /// DateTime.MinValue. The argument constructor never sets it, and neither does the DataRow
        /// constructor when the column is DBNull.
        /// </summary>
        private DateTime privacyConsentLastUpdate;
        /// <summary>
        /// The object is created by the field initializer, so it exists before any constructor body
        /// runs. That lets each constructor and the OrganizationID accessor write OrganizationID
        /// without a null check.
        /// </summary>
        private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();
        /// <summary>
        /// Like modifiedDate below, this keeps DateTime.MinValue unless the copy constructor, the
        /// setter, or a present, non-null DataRow column assigns it.
        /// </summary>
        private DateTime creationDate;
        private DateTime modifiedDate;
        private ustring loginName;
        /// <summary>
        /// No constructor fills this field, not even the copy constructor. Only ParseResults and
        /// the TransientData setter write it.
        /// </summary>
        private ustring transientData;
        private ustring userData1;
        private ustring externalID;
        private ustring emailDistributionList;
        /// <summary>
        /// No constructor sets or copies this field, so it keeps its enum default until the
        /// CustomerEvent setter is used.
        /// </summary>
        private ECustomerEvent customerEvent;

        #endregion

        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public QlmCustomerInfo()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="fax"></param>
        /// <param name="mobile"></param>
        /// <param name="company"></param>
        /// <param name="address1"></param>
        /// <param name="address2"></param>
        /// <param name="state"></param>
        /// <param name="country"></param>
        /// <param name="ipAddress"></param>
        /// <param name="zip"></param>
        /// <param name="city"></param>
        /// <param name="notes"></param>
        /// <param name="createdByAffiliate"></param>
        /// <param name="customerID"></param>
        /// <param name="includeInMailList"></param>
        /// <param name="privacyConsent"></param>
        /// <param name="organizationID"></param>
        /// <param name="loginName"></param>
        /// <param name="userData1"></param>
        /// <param name="externalID"></param>
        /// <param name="emailDistributionList"></param>
        public QlmCustomerInfo(ustring fullName, ustring email, ustring phone, ustring fax,
            ustring mobile, ustring company, ustring address1, ustring address2, ustring state, ustring country,
            ustring ipAddress, ustring zip, ustring city, ustring notes, ustring createdByAffiliate, ustring customerID,
            bool includeInMailList, bool privacyConsent, int organizationID, ustring loginName, ustring userData1, ustring externalID, ustring emailDistributionList)
        {
            this.fullName = fullName;
            // The email is cleaned with RemoveSpaces only when it is non-empty. An empty or null
            // argument leaves the field null, so "" is stored as null here, while every other
            // string argument is stored exactly as given.
            if (String.IsNullOrEmpty(email) == false)
                this.email = StringUtil.RemoveSpaces(email);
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
            // No int field holds the organization ID. The value goes straight into the
            // organizationInfo object created by the field initializer.
            this.organizationInfo.OrganizationID = organizationID;
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="dr"></param>
        public QlmCustomerInfo(DataRow dr)
        {
            // Each column is read only when it is not DBNull, and string values pass through
            // RemoveSpaceQuotes. DataRow.IsNull with a column name throws ArgumentException if the
            // table lacks that column, so every column checked this way is required and a missing
            // one aborts the constructor. includeInMailList and privacyConsent are never read from
            // the row, so they stay false.
            if (dr.IsNull(QlmDefaults.FullNameDatabaseField) == false) this.fullName =
                StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.FullNameDatabaseField]);
            if (!dr.IsNull(QlmDefaults.EmailDatabaseField))
                this.email = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.EmailDatabaseField]);
            if (!dr.IsNull(QlmDefaults.PhoneDatabaseField))
                this.phone = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.PhoneDatabaseField]);
            if (!dr.IsNull(QlmDefaults.FaxDatabaseField))
                this.fax = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.FaxDatabaseField]);
            if (!dr.IsNull(QlmDefaults.MobileDatabaseField))
                this.mobile = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.MobileDatabaseField]);
            if (!dr.IsNull(QlmDefaults.CompanyDatabaseField))
                this.company = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.CompanyDatabaseField]);
            if (!dr.IsNull(QlmDefaults.Address1DatabaseField))
                this.address1 = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.Address1DatabaseField]);
            if (!dr.IsNull(QlmDefaults.Address2DatabaseField))
                this.address2 = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.Address2DatabaseField]);
            if (!dr.IsNull(QlmDefaults.StateDatabaseField))
                this.state = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.StateDatabaseField]);
            if (!dr.IsNull(QlmDefaults.CountryDatabaseField))
                this.country = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.CountryDatabaseField]);
            if (!dr.IsNull(QlmDefaults.ZipDatabaseField))
                this.zip = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.ZipDatabaseField]);
            if (!dr.IsNull(QlmDefaults.CityDatabaseField))
                this.city = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.CityDatabaseField]);
            if (!dr.IsNull(QlmDefaults.NotesDatabaseField))
                this.notes = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.NotesDatabaseField]);
            if (!dr.IsNull(QlmDefaults.CreatedByAffiliateDatabaseField))
                this.createdByAffiliate = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.CreatedByAffiliateDatabaseField]);
            if (!dr.IsNull(QlmDefaults.CustomerIDDatabaseField))
                this.customerID = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.CustomerIDDatabaseField]);
            // This column is named by a literal rather than a QlmDefaults constant. Like the
            // others checked with IsNull, it must exist in the table.
            if (!dr.IsNull("IpAddress"))
                this.ipAddress = StringUtil.RemoveSpaceQuotes(dr["IpAddress"]);
            if (!dr.IsNull(QlmDefaults.OrganizationIDDatabaseField))
                this.organizationInfo.OrganizationID = (int)dr[QlmDefaults.OrganizationIDDatabaseField];
            if (!dr.IsNull(QlmDefaults.LoginNameDatabaseField))
                this.loginName = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.LoginNameDatabaseField]);
            if (!dr.IsNull(QlmDefaults.LoginNameDatabaseField))
                this.LoginName = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.LoginNameDatabaseField]);
            if (!dr.IsNull(QlmDefaults.UserData1DatabaseField))
                this.userData1 = StringUtil.RemoveSpaceQuotes(dr[QlmDefaults.UserData1DatabaseField]);
            // These two columns may exists in the general license view (December 2015)
            this.externalID = this.GetColumnString(dr, QlmDefaults.ExternalIDDatabaseField);
            // GetColumnString catches the exception for a missing column, so these two fields
            // become string.Empty when the column is absent or DBNull. The other string fields
            // stay null in that case.
            this.emailDistributionList = this.GetColumnString(dr, QlmDefaults.EmailDistributionGroupDatabaseField);

            // This column is checked with IsNull alone, so it is required. The creation and
            // modified dates below are optional because they are guarded by Columns.Contains.
            if (!dr.IsNull(QlmDefaults.PrivacyConsentLastUpdateDatabaseField))
                this.privacyConsentLastUpdate = (DateTime)dr[QlmDefaults.PrivacyConsentLastUpdateDatabaseField];

            // These two columns may eventually not exist.
            bool exists = dr.Table.Columns.Contains(QlmDefaults.CreationDateDatabaseField);
            // Testing Contains before IsNull keeps a table without this column from throwing. The
            // date simply stays DateTime.MinValue.
            if (exists)
            {
                if (!dr.IsNull(QlmDefaults.CreationDateDatabaseField))
                    this.creationDate = (DateTime)dr[QlmDefaults.CreationDateDatabaseField];
            }
            exists = dr.Table.Columns.Contains(QlmDefaults.ModifiedDateDatabaseField);
            if (exists)
            {
                if (!dr.IsNull(QlmDefaults.ModifiedDateDatabaseField))
                    this.modifiedDate = (DateTime)dr[QlmDefaults.ModifiedDateDatabaseField];
            }
        }

        /// <summary>
        /// Returns string.Empty when the column is missing, holds DBNull, or RemoveSpaceQuotes
        /// throws, because the catch swallows every exception. Otherwise it returns the cleaned
        /// value. Example: the table has no such column, IsNull throws ArgumentException, and the
        /// caught exception yields "".
        /// </summary>
        string GetColumnString(DataRow row, string columnName)
        {
            string value = string.Empty;
            try
            {
                if (row.IsNull(columnName) == false)
                {
                    value = StringUtil.RemoveSpaceQuotes(row[columnName]);
                }
            }
            catch
            {

            }
            return value;
        }
        #endregion

        #region IQlmCustomerInfo implementation

        /// <summary>
        /// Initialize the customer info object from a customer info object: IQlmCustomerInfo
        /// </summary>
        /// <param name="ci">Object that supports IQlmCustomerInfo</param>
        public QlmCustomerInfo(IQlmCustomerInfo ci)
        {
            // Copies through the interface properties, so a null ci throws NullReferenceException.
            // TransientData and CustomerEvent are not copied.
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
            // Only the ID is copied into this instance's own organization object; ci's
            // organization object is not shared. Later changes to either object's organization
            // data therefore do not reach the other.
            this.organizationInfo.OrganizationID = ci.OrganizationID;
            this.creationDate = ci.CreationDate;
            this.modifiedDate = ci.ModifiedDate;
            this.loginName = ci.LoginName;
            this.userData1 = ci.UserData1;
            this.externalID = ci.ExternalID;
            this.emailDistributionList = ci.EmailDistributionList;
        }

        /// <summary>
        /// Interpret web service xml results
        /// </summary>
        /// <param name="results">Xml result from Qlm License Server</param>
        /// <param name="message">ClientMessage from server</param>
        /// <returns>True if parsing succeeded, else false</returns>
        public bool ParseResults(ustring results, ref ustring message)
        {
            // The result turns false only on empty input, on an external message node, or on an
            // exception. A reply with no root node or no message node still returns true and
            // leaves message empty.
            bool retValue = true;
            // The caller's previous message is discarded before anything else, even on the early
            // return for empty input.
            message = String.Empty;
            if (String.IsNullOrEmpty(results))
            {
                retValue = false;
                return retValue;
            }
            try
            {
                XmlDocument doc = XmlUtil.CreateDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // reply refers to.
                doc.XmlResolver = null;
                doc.LoadXml(results);
                // If the root path is not found, nothing is extracted and the method returns true.
                XmlNode nodeRoot = XmlUtil.SelectSingleNode(doc, QlmDefaults.RootNodeShortXmlPath);
                if (nodeRoot != null)
                {
                    XmlNode nodeMessage = XmlUtil.SelectSingleNode(nodeRoot, QlmDefaults.MessageNodeName);
                    // The same unwrapped text goes to both TransientData and message. Either form,
                    // CDATA or plain text, comes out as its inner text.
                    if (nodeMessage != null)
                    {
                        // Sometimes the message is "CDATA Wrapped", sometimes it is simply inclosed between the proper message tags.
                        this.TransientData = QlmDefaults.AttributeRemoveCDataWrapper(nodeMessage);

                        // Get the message
                        message = QlmDefaults.AttributeRemoveCDataWrapper(nodeMessage);
                    }
                    XmlNode nodeExternalMessage = XmlUtil.SelectSingleNode(nodeRoot, QlmDefaults.ExternalMessageNodeName);
                    if (nodeExternalMessage != null)
                    {
                        // The external text is appended after ". " and marks the result as failed.
                        // Example: message "A" and external "B" give "A. B"; with no message node
                        // the result is ". B".
                        message += ". " + QlmDefaults.AttributeRemoveCDataWrapper(nodeExternalMessage);
                        retValue = false;
                    }
                    // If an external error is detected, lets extract the source with the source tag.
                    XmlNode nodeExternalMessageSource = XmlUtil.SelectSingleNode(nodeRoot, QlmDefaults.ExternalMessageSourceNodeName);
                    // This runs after the message node, so when a source node exists its text
                    // overwrites the TransientData set above. Having a source node alone does not
                    // make the result false.
                    if (nodeExternalMessageSource != null)
                    {
                        this.TransientData = QlmDefaults.AttributeRemoveCDataWrapper(nodeExternalMessageSource);
                    }
                }


            }
            catch (Exception ex)
            {
                // The error prefix, the exception text and the whole raw reply are appended to any
                // message already built. TransientData may already hold text set before the
                // failure.
                message += QlmDefaults.ErrorExtractingCustomerInfo + ex.Message + results;
                retValue = false;
            }

            return retValue;// There was nothing found that was critical.
        }

        /// <summary>
        /// Load a CustomerInfo object from a database row, DataRow
        /// </summary>
        /// <param name="dr">DataRow from database</param>
        /// <param name="message"></param>
        /// <returns>IQlmCustomerInfo</returns>
        public static IQlmCustomerInfo LoadDataSet(DataRow dr, out ustring message)
        {
            // On success message is empty and the new object is returned. If the DataRow
            // constructor throws, the result is null and message explains why; a null row, a
            // missing required column and a bad cast all end up here. Callers must check for null.
            message = string.Empty;
            IQlmCustomerInfo ci = null;
            try
            {
                // The constructor reads every column with IsNull, so a bad row fails before any
                // object is returned.
                ci = new QlmCustomerInfo(dr);
            }
            catch (Exception ex)
            {
                message += "QlmCustomerInfo.LoadDataSet: " + ex.Message;
            }
            return ci;
        }
        /// <summary>
        /// Accessor for fullName
        /// </summary>
        public ustring FullName
        {
            // Plain field access with no cleaning; the same holds for the string setters below.
            set { fullName = value; }
            get { return fullName; }
        }

        /// <summary>
        /// Accessor for email
        /// </summary>
        public ustring Email
        {
            // Unlike the argument constructor, this setter stores the email without removing
            // spaces.
            set { email = value; }
            get { return email; }
        }

        /// <summary>
        /// Accessor for phone
        /// </summary>
        public ustring Phone
        {
            set { phone = value; }
            get { return phone; }
        }

        /// <summary>
        /// Accessor for fax
        /// </summary>
        public ustring Fax
        {
            set { fax = value; }
            get { return fax; }
        }

        /// <summary>
        /// Accessor for mobile
        /// </summary>
        public ustring Mobile
        {
            set { mobile = value; }
            get { return mobile; }
        }

        /// <summary>
        /// Accessor for company
        /// </summary>
        public ustring Company
        {
            set { company = value; }
            get { return company; }
        }

        /// <summary>
        /// Accessor for address1
        /// </summary>
        public ustring Address1
        {
            set { address1 = value; }
            get { return address1; }
        }

        /// <summary>
        /// Accessor for address2
        /// </summary>
        public ustring Address2
        {
            set { address2 = value; }
            get { return address2; }
        }

        /// <summary>
        /// Accessor for state
        /// </summary>
        public ustring State
        {
            set { state = value; }
            get { return state; }
        }

        /// <summary>
        /// Accessor for country
        /// </summary>
        public ustring Country
        {
            set { country = value; }
            get { return country; }
        }

        /// <summary>
        /// Accessor for ipAddress
        /// </summary>
        public ustring IpAddress
        {
            // The DataRow constructor fills this field from the literal "IpAddress" column. The
            // copy constructor takes it from ci.IpAddress.
            set { ipAddress = value; }
            get { return ipAddress; }
        }

        /// <summary>
        /// Accessor for zip
        /// </summary>
        public ustring Zip
        {
            set { zip = value; }
            get { return zip; }
        }

        /// <summary>
        /// Accessor for city
        /// </summary>
        public ustring City
        {
            set { city = value; }
            get { return city; }
        }

        /// <summary>
        /// Accessor for notes
        /// </summary>
        public ustring Notes
        {
            set { notes = value; }
            get { return notes; }
        }

        /// <summary>
        /// Accessor for createdByAffiliate
        /// </summary>
        public ustring CreatedByAffiliate
        {
            set { createdByAffiliate = value; }
            get { return createdByAffiliate; }
        }

        /// <summary>
        /// Accessor for customerID
        /// </summary>
        public ustring CustomerID
        {
            // The DataRow constructor reads this field from the CustomerIDDatabaseField column and
            // cleans it with RemoveSpaceQuotes.
            set { customerID = value; }
            get { return customerID; }
        }

        /// <summary>
        /// Accessor for includeInMailList
        /// </summary>
        public bool IncludeInMailList
        {
            // No DataRow column feeds this value. It is set only by the argument constructor, the
            // copy constructor, or this setter.
            set { includeInMailList = value; }
            get { return includeInMailList; }
        }

        /// <summary>
        /// Accessor for privacyConsent
        /// </summary>
        public bool PrivacyConsent
        {
            // Like IncludeInMailList, this is never read from a DataRow, so rows always load as
            // false.
            set { privacyConsent = value; }
            get { return privacyConsent; }
        }

        /// <summary>
        /// Accessor for privacyConsentLastUpdate
        /// </summary>
        public DateTime PrivacyConsentLastUpdate
        {
            set { privacyConsentLastUpdate = value; }
            get { return privacyConsentLastUpdate; }
        }

        /// <summary>
        /// Accessor for customerEvent
        /// </summary>
        public ECustomerEvent CustomerEvent
        {
            // This is the only way customerEvent is written; no constructor copies it.
            set { this.customerEvent = value; }
            get { return customerEvent; }
        }

        /// <summary>
        /// Accessor for organizationInfo object.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IQlmOrganizationInfo OrganizationInfo
        {
            // Replacing this object also changes what OrganizationID reads and writes, and setting
            // it to null makes OrganizationID throw. Because the property is excluded from XML and
            // JSON serialization while OrganizationID is not, only the ID goes through those
            // serializers.
            set { organizationInfo = value; }
            get { return organizationInfo; }
        }

        /// <summary>
        /// Accessor for organization ID
        /// </summary>
        public int OrganizationID
        {
            set
            {
                // The ID is stored on the organization object, not on this class.
                this.organizationInfo.OrganizationID = value;
            }
            get { return organizationInfo.OrganizationID; }
        }

        /// <summary>
        /// Accessor for creationDate
        /// </summary>
        public DateTime CreationDate
        {
            // Rows whose table lacks the creation date column leave this at DateTime.MinValue.
            set { creationDate = value; }
            get { return creationDate; }
        }

        /// <summary>
        /// Accessor for modifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            set { modifiedDate = value; }
            get { return modifiedDate; }
        }


        /// <summary>
        /// Accessor for loginName
        /// </summary>
        public ustring LoginName
        {
            // The DataRow constructor fills this field from LoginNameDatabaseField, both directly
            // and through this setter.
            set { loginName = value; }
            get { return loginName; }
        }

        /// <summary>
        /// Accessor for TransientData
        /// </summary>
        public ustring TransientData
        {
            // ParseResults writes the server's message text here, or the external source text when
            // a source node is present.
            set { transientData = value; }
            get { return transientData; }
        }

        /// <summary>
        /// Accessor for userData1
        /// </summary>
        public ustring UserData1
        {
            set { userData1 = value; }
            get { return userData1; }
        }

        /// <summary>
        /// Accessor for externalID
        /// </summary>
        public ustring ExternalID
        {
            // When loaded from a DataRow, this is string.Empty rather than null if the column is
            // absent, because GetColumnString returns string.Empty.
            set { externalID = value; }
            get { return externalID; }
        }

        /// <summary>
        /// Accessor for emailDistributionList
        /// </summary>
        public ustring EmailDistributionList
        {
            // Filled from EmailDistributionGroupDatabaseField through GetColumnString. The
            // argument and copy constructors store the value as given.
            set { emailDistributionList = value; }
            get { return emailDistributionList; }
        }
        #endregion
    }
}
