/*
 * Defines XML-serializable data classes: a header with culture, user, password and a UTC offset,
 * organization and customer records, and a list of named arguments. Each class is a set of private
 * fields behind plain get/set properties with no logic. XmlSerializer maps each property to a
 * child element whose place in the sequence comes from its Order value, inside the XML namespace
 * given by XmlType. Value-type properties are always written, using 0, false or DateTime.MinValue
 * when unset, while string and array properties left null are left out of the XML.
 */
namespace QlmAspService
{
    /// <summary>
    /// Carries per-call context as four ordered elements; when reading XML that lacks an element,
    /// the matching string stays null and UtcOffset stays 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmSoapHeader
    {

        private string cultureNameField;

        private string userField;

        private string passwordField;

        /// <summary>
        /// Plain int with no range check, so any value, including a negative one, is stored and
        /// sent unchanged.
        /// </summary>
        private int utcOffsetField;

        /// <summary>
        /// Order values 0 to 3 fix the element sequence; XmlSerializer requires that once one
        /// serialized member of a class uses Order, every serialized member of that class does too,
        /// so a property added later needs an Order as well.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string CultureName
        {
            get
            {
                return this.cultureNameField;
            }
            set
            {
                this.cultureNameField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string User
        {
            get
            {
                return this.userField;
            }
            set
            {
                this.userField = value;
            }
        }

        /// <summary>
        /// Stored and serialized as an ordinary string element, exactly like User; nothing in this
        /// class transforms it.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public int UtcOffset
        {
            get
            {
                return this.utcOffsetField;
            }
            set
            {
                this.utcOffsetField = value;
            }
        }
    }

    /// <summary>
    /// Organization record of eight ordered elements; its int and bool members are always present
    /// in the XML, while the four string members vanish when null.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmOrganizationInfo
    {

        private int organizationIDField;

        private string organizationNameField;

        private string organizationNotesField;

        /// <summary>
        /// An unset contact serializes as 0 instead of being omitted, so a reader sees 0 for both
        /// "no contact" and a contact whose ID really is 0.
        /// </summary>
        private int primaryContactIDField;

        private int secondaryContactIDField;

        /// <summary>
        /// Unlike the int IDs around it this ID is text, so when it is null it is dropped from the
        /// XML rather than defaulting to 0.
        /// </summary>
        private string userGroupIDField;

        /// <summary>
        /// All domains travel in one string element; this class neither splits nor validates the
        /// text.
        /// </summary>
        private string domainsField;

        /// <summary>
        /// Defaults to false and that false is written even when never set, so the receiver cannot
        /// tell an unset flag from a deliberate false.
        /// </summary>
        private bool allowOrganizationUsersToAcquireLicensesField;

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public int OrganizationID
        {
            get
            {
                return this.organizationIDField;
            }
            set
            {
                this.organizationIDField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string OrganizationName
        {
            get
            {
                return this.organizationNameField;
            }
            set
            {
                this.organizationNameField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string OrganizationNotes
        {
            get
            {
                return this.organizationNotesField;
            }
            set
            {
                this.organizationNotesField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public int PrimaryContactID
        {
            get
            {
                return this.primaryContactIDField;
            }
            set
            {
                this.primaryContactIDField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public int SecondaryContactID
        {
            get
            {
                return this.secondaryContactIDField;
            }
            set
            {
                this.secondaryContactIDField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public string UserGroupID
        {
            get
            {
                return this.userGroupIDField;
            }
            set
            {
                this.userGroupIDField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public string Domains
        {
            get
            {
                return this.domainsField;
            }
            set
            {
                this.domainsField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get
            {
                return this.allowOrganizationUsersToAcquireLicensesField;
            }
            set
            {
                this.allowOrganizationUsersToAcquireLicensesField = value;
            }
        }
    }

    /// <summary>
    /// One name, type and value triple, all held as strings; nothing here checks that Value fits
    /// Type, so any conversion happens wherever the argument is read.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmArgument
    {

        private string nameField;

        private string typeField;

        private string valueField;

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Wraps the argument array so that it serializes as a single ArgumentList element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmArguments
    {

        private QlmArgument[] argumentListField;

        /// <summary>
        /// XmlArray writes an ArgumentList wrapper holding one QlmArgument child per item, in array
        /// order; a null array omits the wrapper, while an empty array writes an empty one, and the
        /// two read back as null and as a zero-length array. Two entries with the same Name are
        /// both kept.
        /// </summary>
        [global::System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
        public QlmArgument[] ArgumentList
        {
            get
            {
                return this.argumentListField;
            }
            set
            {
                this.argumentListField = value;
            }
        }
    }

    /// <summary>
    /// Customer record serialized as 28 elements with Order 0 to 27; the Order follows declaration
    /// order, so for example Zip (11) sits between IpAddress (10) and City (12) rather than next to
    /// the other address fields.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmCustomerInfo
    {

        private string fullNameField;

        private string emailField;

        private string phoneField;

        private string faxField;

        private string mobileField;

        private string companyField;

        private string address1Field;

        private string address2Field;

        private string stateField;

        private string countryField;

        private string ipAddressField;

        private string zipField;

        private string cityField;

        private string notesField;

        private string createdByAffiliateField;

        /// <summary>
        /// The customer's own ID is a string while OrganizationID is an int, so a customer with no
        /// organization still sends 0 there, whereas a null CustomerID is simply omitted.
        /// </summary>
        private string customerIDField;

        /// <summary>
        /// Both consent-style flags default to false and are always written, so leaving them unset
        /// sends an explicit false.
        /// </summary>
        private bool includeInMailListField;

        private bool privacyConsentField;

        /// <summary>
        /// Holds DateTime.MinValue until set and, being a value type, is written even when no
        /// consent date was ever recorded.
        /// </summary>
        private System.DateTime privacyConsentLastUpdateField;

        /// <summary>
        /// XmlSerializer writes an enum by its member name, so renaming an ECustomerEvent member
        /// changes the XML text; an unset field holds the enum's zero value.
        /// </summary>
        private ECustomerEvent customerEventField;

        private int organizationIDField;

        /// <summary>
        /// CreationDate and ModifiedDate are plain DateTime values; their Kind decides the
        /// serialized form, with Utc written with a Z suffix, Local with an offset and Unspecified
        /// with none.
        /// </summary>
        private System.DateTime creationDateField;

        private System.DateTime modifiedDateField;

        private string loginNameField;

        private string transientDataField;

        private string userData1Field;

        private string externalIDField;

        private string emailDistributionListField;

        /// <summary>
        /// Setters store values as given, with no trimming or format check, so an empty string is
        /// sent as an empty element while null is omitted; for example Email = "" yields an empty
        /// Email element and Email = null yields none.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string FullName
        {
            get
            {
                return this.fullNameField;
            }
            set
            {
                this.fullNameField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Phone
        {
            get
            {
                return this.phoneField;
            }
            set
            {
                this.phoneField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string Fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public string Mobile
        {
            get
            {
                return this.mobileField;
            }
            set
            {
                this.mobileField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public string Company
        {
            get
            {
                return this.companyField;
            }
            set
            {
                this.companyField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public string Address1
        {
            get
            {
                return this.address1Field;
            }
            set
            {
                this.address1Field = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public string Address2
        {
            get
            {
                return this.address2Field;
            }
            set
            {
                this.address2Field = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 8)]
        public string State
        {
            get
            {
                return this.stateField;
            }
            set
            {
                this.stateField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        /// <summary>
        /// Kept as text and never parsed, so IPv4, IPv6 or any other string is accepted and sent
        /// unchanged.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 10)]
        public string IpAddress
        {
            get
            {
                return this.ipAddressField;
            }
            set
            {
                this.ipAddressField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 11)]
        public string Zip
        {
            get
            {
                return this.zipField;
            }
            set
            {
                this.zipField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 12)]
        public string City
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 13)]
        public string Notes
        {
            get
            {
                return this.notesField;
            }
            set
            {
                this.notesField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 14)]
        public string CreatedByAffiliate
        {
            get
            {
                return this.createdByAffiliateField;
            }
            set
            {
                this.createdByAffiliateField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 15)]
        public string CustomerID
        {
            get
            {
                return this.customerIDField;
            }
            set
            {
                this.customerIDField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 16)]
        public bool IncludeInMailList
        {
            get
            {
                return this.includeInMailListField;
            }
            set
            {
                this.includeInMailListField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 17)]
        public bool PrivacyConsent
        {
            get
            {
                return this.privacyConsentField;
            }
            set
            {
                this.privacyConsentField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 18)]
        public System.DateTime PrivacyConsentLastUpdate
        {
            get
            {
                return this.privacyConsentLastUpdateField;
            }
            set
            {
                this.privacyConsentLastUpdateField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 19)]
        public ECustomerEvent CustomerEvent
        {
            get
            {
                return this.customerEventField;
            }
            set
            {
                this.customerEventField = value;
            }
        }

        /// <summary>
        /// Same int type as QlmOrganizationInfo.OrganizationID, but nothing in these classes checks
        /// that a customer's value matches an existing organization.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 20)]
        public int OrganizationID
        {
            get
            {
                return this.organizationIDField;
            }
            set
            {
                this.organizationIDField = value;
            }
        }

        /// <summary>
        /// The setter keeps whatever is passed, so these dates are not stamped or updated
        /// automatically when other fields change.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 21)]
        public System.DateTime CreationDate
        {
            get
            {
                return this.creationDateField;
            }
            set
            {
                this.creationDateField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 22)]
        public System.DateTime ModifiedDate
        {
            get
            {
                return this.modifiedDateField;
            }
            set
            {
                this.modifiedDateField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 23)]
        public string LoginName
        {
            get
            {
                return this.loginNameField;
            }
            set
            {
                this.loginNameField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 24)]
        public string TransientData
        {
            get
            {
                return this.transientDataField;
            }
            set
            {
                this.transientDataField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 25)]
        public string UserData1
        {
            get
            {
                return this.userData1Field;
            }
            set
            {
                this.userData1Field = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order = 26)]
        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }

        /// <summary>
        /// Any list is carried as a single string element; this class does not split or check it.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order = 27)]
        public string EmailDistributionList
        {
            get
            {
                return this.emailDistributionListField;
            }
            set
            {
                this.emailDistributionListField = value;
            }
        }
    }
}
