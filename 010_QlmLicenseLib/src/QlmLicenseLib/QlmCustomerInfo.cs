namespace QlmLicenseLib
{
    /// <summary>
    /// Holds one customer's contact, consent, organization and audit values, filled from explicit
    /// arguments, a DataRow or another IQlmCustomerInfo. The organization ID has no field of its
    /// own; it lives in the organization info object made with each instance, and the constructors
    /// and OrganizationID reach it through OrganizationSetter and OrganizationIdReader.
    /// ParseResults turns an XML reply into a success flag and a message and passes node text to
    /// MessageAppender. LoadDataSet wraps row-based creation so that a failure comes back as null
    /// plus a message. The attributes expose the type to COM under a fixed ProgId and GUID.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmCustomerInfo")]
    [System.Runtime.InteropServices.Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class QlmCustomerInfo : global::QlmLicenseLib.IQlmCustomerInfo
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
        private global::System.DateTime privacyConsentLastUpdate;
        private global::System.DateTime creationDate;
        private global::System.DateTime modifiedDate;
        private string loginName;
        private string transientData;
        private string userData1;
        private string externalID;
        private string emailDistributionList;
        private global::QlmLicenseLib.ECustomerEvent customerEvent;
        /// <summary>
        /// Initialized here because field initializers run before any constructor body, so
        /// OrganizationInfoFactory.Create has already run when a constructor passes
        /// organizationInfo to OrganizationSetter.
        /// </summary>
        private global::QlmLicenseLib.IQlmOrganizationInfo organizationInfo = OrganizationInfoFactory.Create();

        /// <summary>
        /// COM creation through the ProgId and XmlSerializer both need a public parameterless
        /// constructor. Every field except organizationInfo starts at its default: null strings,
        /// false flags and default(DateTime) dates.
        /// </summary>
        public QlmCustomerInfo()
        {
        }

        /// <summary>
        /// privacyConsentLastUpdate, creationDate, modifiedDate, transientData and customerEvent
        /// have no parameter and keep their defaults. organizationID is written into the
        /// organization info object rather than a field.
        /// </summary>
        public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile, string company, string address1, string address2, string state, string country, string ipAddress, string zip, string city, string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent, int organizationID, string loginName, string userData1, string externalID, string emailDistributionList)
        {
            this.fullName = fullName;
            // If StringEmptyChecker counts the email as empty, the field stays null; any other
            // value is stored in its EmailNormalizer form.
            if (!StringEmptyChecker.IsEmpty(email))
            {
                this.email = EmailNormalizer.Normalize(email);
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
            OrganizationSetter.SetOrganizationId(this.organizationInfo, organizationID);
            this.loginName = loginName;
            this.userData1 = userData1;
            this.externalID = externalID;
            this.emailDistributionList = emailDistributionList;
        }

        /// <summary>
        /// Column names come from StringResources. Most columns are read only when
        /// ColumnChecker.IsNull reports them non-null, so a null column leaves its field at the
        /// default. This constructor has no try/catch, so a failed read or cast goes straight to
        /// the caller.
        /// </summary>
        public QlmCustomerInfo(global::System.Data.DataRow dr)
        {
            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23940)))
            {
                fullName = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23940)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23973)))
            {
                email = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23973)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23880)))
            {
                phone = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23880)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23934)))
            {
                fax = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23934)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23835)))
            {
                mobile = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23835)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23823)))
            {
                company = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23823)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23767)))
            {
                address1 = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23767)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23744)))
            {
                address2 = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23744)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23709)))
            {
                state = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23709)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23739)))
            {
                country = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23739)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23731)))
            {
                zip = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23731)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23670)))
            {
                city = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23670)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23659)))
            {
                notes = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23659)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23649)))
            {
                createdByAffiliate = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23649)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23587)))
            {
                customerID = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23587)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(23649)))
            {
                createdByAffiliate = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(23649)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(21926)))
            {
                OrganizationSetter.SetOrganizationId(organizationInfo, (int)DataRowReader.GetValue(dr, StringResources.GetString(21926)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(21831)))
            {
                loginName = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(21831)));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(19945)))
            {
                // This column's text goes to CustomerLoginWriter.Write together with this
                // instance, instead of being assigned to a field here.
                CustomerLoginWriter.Write(this, StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(19945))));
            }

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(19356)))
            {
                userData1 = StringConverter.Convert(DataRowReader.GetValue(dr, StringResources.GetString(19356)));
            }

            // Unlike the reads above, these two go through CustomerStringReader.Read with no
            // ColumnChecker guard here, and its result is stored as returned.
            externalID = CustomerStringReader.Read(this, dr, StringResources.GetString(19373));
            emailDistributionList = CustomerStringReader.Read(this, dr, StringResources.GetString(17902));

            if (!ColumnChecker.IsNull(dr, StringResources.GetString(17692)))
            {
                CustomerCreationWriter.Write(this, (global::System.DateTime)DataRowReader.GetValue(dr, StringResources.GetString(17692)));
            }

            // These two columns are first looked up among the columns of the row's table. When
            // ColumnFactory.Find returns null, the read and write are skipped rather than
            // attempted. The earlier columns get no such lookup.
            if (ColumnFactory.Find(ColumnNameReader.GetColumns(RowTableResolver.GetTable(dr)), StringResources.GetString(17673)) != null)
            {
                if (!ColumnChecker.IsNull(dr, StringResources.GetString(17673)))
                {
                    CustomerCreationDateWriter.Write(this, (global::System.DateTime)DataRowReader.GetValue(dr, StringResources.GetString(17673)));
                }
            }

            if (ColumnFactory.Find(ColumnNameReader.GetColumns(RowTableResolver.GetTable(dr)), StringResources.GetString(17670)) != null)
            {
                if (!ColumnChecker.IsNull(dr, StringResources.GetString(17670)))
                {
                    CustomerModifiedDateWriter.Write(this, (global::System.DateTime)DataRowReader.GetValue(dr, StringResources.GetString(17670)));
                }
            }
        }

        /// <summary>
        /// Returns string.Empty when ColumnChecker.IsNull reports the column null, or when anything
        /// in the read throws, because the empty catch swallows every exception; otherwise returns
        /// the converted text.
        /// </summary>
        private string ReadColumnString(global::System.Data.DataRow row, string columnName)
        {
            string value = string.Empty;
            try
            {
                if (!ColumnChecker.IsNull(row, columnName))
                {
                    value = StringConverter.Convert(DataRowReader.GetValue(row, columnName));
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Builds a new instance from ci with one static reader call per field.
        /// privacyConsentLastUpdate, transientData and customerEvent are not copied and keep their
        /// defaults. The organization ID is written into this instance's own organization info
        /// object; ci's object is not shared.
        /// </summary>
        public QlmCustomerInfo(global::QlmLicenseLib.IQlmCustomerInfo ci)
        {
            fullName = CustomerFieldReaderName.Read(ci);
            email = CustomerInfoConverter.Read(ci);
            phone = CustomerFieldReaderAddress1.Read(ci);
            fax = CustomerFieldReaderAddress2.Read(ci);
            mobile = CustomerFieldReaderCity.Read(ci);
            company = CompanyReader.Read(ci);
            address1 = Address1Reader.Read(ci);
            address2 = Address2Reader.Read(ci);
            state = CustomerFieldReaderNotes.Read(ci);
            country = CountryReader.Read(ci);
            ipAddress = CustomerFieldReaderFax.Read(ci);
            zip = CustomerFieldReaderEmail.Read(ci);
            city = CityReader.Read(ci);
            notes = CustomerFieldReaderMobile.Read(ci);
            createdByAffiliate = CreatedByAffiliateReader.Read(ci);
            customerID = CustomerIdReader.Read(ci);
            includeInMailList = CustomerFieldReaderCompany.Read(ci);
            privacyConsent = CustomerInfoSerializer.Read(ci);
            OrganizationSetter.SetOrganizationId(organizationInfo, OrganizationIdWriter.Read(ci));
            creationDate = CreationDateReader.Read(ci);
            modifiedDate = ModifiedDateReader.Read(ci);
            loginName = LoginNameReader.Read(ci);
            userData1 = UserData1Reader.Read(ci);
            externalID = ExternalIdReader.Read(ci);
            emailDistributionList = EmailDistributionListReader.Read(ci);
        }

        /// <summary>
        /// Returns true unless results is empty, the reply has an error node, or a step throws.
        /// Whatever message held on entry is discarded, because it is reset to empty and then
        /// rebuilt from the reply. Example: a root holding a message node and an error node gives a
        /// message made of the message text, then the separator resource, then the error text, and
        /// returns false.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool result = true;
            message = string.Empty;
            try
            {
                if (StringEmptyChecker.IsEmpty(results))
                {
                    result = false;
                    return result;
                }

                global::System.Xml.XmlDocument document = XmlDocumentFactory.Create();
                // Any exception from these setup and load calls is caught below and makes the
                // result false.
                XmlDeclarationWriter.Write(document, null);
                XmlContentWriter.Load(document, results);
                global::System.Xml.XmlNode root = XmlNodeSelector.SelectSingle(document, StringResources.GetString(16781));
                // If the root node is not found, nothing is read and the call returns true with an
                // empty message.
                if (root != null)
                {
                    global::System.Xml.XmlNode messageNode = XmlNodeSelector.SelectSingle(root, StringResources.GetString(16727));
                    if (messageNode != null)
                    {
                        // The message node's text goes both to MessageAppender for this instance
                        // and into message; MessageAppender is called again for the data node
                        // below.
                        MessageAppender.Append(this, XmlNodeTextReader.GetText(messageNode));
                        message = XmlNodeTextReader.GetText(messageNode);
                    }

                    global::System.Xml.XmlNode errorNode = XmlNodeSelector.SelectSingle(root, StringResources.GetString(16742));
                    if (errorNode != null)
                    {
                        // The separator resource is joined in before the error text, so the error
                        // follows any message text already collected.
                        message = MessageJoiner.Join(message, StringResources.GetString(16668));
                        message = MessageJoiner.Join(message, XmlNodeTextReader.GetText(errorNode));
                        result = false;
                    }

                    global::System.Xml.XmlNode dataNode = XmlNodeSelector.SelectSingle(root, StringResources.GetString(16670));
                    if (dataNode != null)
                    {
                        MessageAppender.Append(this, XmlNodeTextReader.GetText(dataNode));
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                // On an exception, message gets the formatted exception plus the raw results
                // string, so the failing input can be seen from the message alone.
                message = MessageJoiner.Join(message, ErrorMessageFormatter.Format(StringResources.GetString(16661), ExceptionFormatter.Format(ex), results));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the customer built by CustomerFromDataRowFactory.Create, with message left
        /// empty. If creation throws, it returns null and message holds the formatted exception.
        /// </summary>
        public static global::QlmLicenseLib.IQlmCustomerInfo LoadDataSet(global::System.Data.DataRow dr, out string message)
        {
            message = string.Empty;
            global::QlmLicenseLib.IQlmCustomerInfo qlmCustomerInfo = null;
            try
            {
                qlmCustomerInfo = CustomerFromDataRowFactory.Create(dr);
            }
            catch (global::System.Exception ex)
            {
                message = MessageJoiner.Join(message, StringFormatter.Format(StringResources.GetString(16689), ExceptionFormatter.Format(ex)));
            }

            return qlmCustomerInfo;
        }

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        /// <summary>
        /// Setting Email stores the value exactly as given; only the argument constructor applies
        /// EmailNormalizer.
        /// </summary>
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

        /// <summary>
        /// No constructor sets this, so it keeps default(DateTime) until assigned here.
        /// </summary>
        public global::System.DateTime PrivacyConsentLastUpdate
        {
            get { return privacyConsentLastUpdate; }
            set { privacyConsentLastUpdate = value; }
        }

        /// <summary>
        /// No constructor sets this either; it keeps the enum's default value until assigned.
        /// </summary>
        public global::QlmLicenseLib.ECustomerEvent CustomerEvent
        {
            get { return customerEvent; }
            set { customerEvent = value; }
        }

        /// <summary>
        /// XmlIgnore makes XmlSerializer skip this object. The organization ID still takes part in
        /// XML serialization through the public read/write OrganizationID property below.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public global::QlmLicenseLib.IQlmOrganizationInfo OrganizationInfo
        {
            get { return organizationInfo; }
            set { organizationInfo = value; }
        }

        /// <summary>
        /// Has no backing field; both accessors go through the object held in organizationInfo.
        /// Assigning OrganizationInfo therefore changes what this returns, and setting this changes
        /// that object.
        /// </summary>
        public int OrganizationID
        {
            get { return OrganizationIdReader.GetOrganizationId(organizationInfo); }
            set { OrganizationSetter.SetOrganizationId(organizationInfo, value); }
        }

        public global::System.DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public global::System.DateTime ModifiedDate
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
        /// No constructor fills this, not even the copy constructor; it holds only what callers
        /// assign through this property.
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
