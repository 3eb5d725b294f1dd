namespace QlmAspService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmSoapHeader : object {
        
        private string cultureNameField;

        private string userField;

        private string passwordField;

        private int utcOffsetField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CultureName {
            get {
                return this.cultureNameField;
            }
            set {
                this.cultureNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int UtcOffset {
            get {
                return this.utcOffsetField;
            }
            set {
                this.utcOffsetField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmOrganizationInfo : object {
        
        private int organizationIDField;

        private string organizationNameField;

        private string organizationNotesField;

        private int primaryContactIDField;

        private int secondaryContactIDField;

        private string userGroupIDField;

        private string domainsField;

        private bool allowOrganizationUsersToAcquireLicensesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int OrganizationID {
            get {
                return this.organizationIDField;
            }
            set {
                this.organizationIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string OrganizationName {
            get {
                return this.organizationNameField;
            }
            set {
                this.organizationNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OrganizationNotes {
            get {
                return this.organizationNotesField;
            }
            set {
                this.organizationNotesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int PrimaryContactID {
            get {
                return this.primaryContactIDField;
            }
            set {
                this.primaryContactIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int SecondaryContactID {
            get {
                return this.secondaryContactIDField;
            }
            set {
                this.secondaryContactIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UserGroupID {
            get {
                return this.userGroupIDField;
            }
            set {
                this.userGroupIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Domains {
            get {
                return this.domainsField;
            }
            set {
                this.domainsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool AllowOrganizationUsersToAcquireLicenses {
            get {
                return this.allowOrganizationUsersToAcquireLicensesField;
            }
            set {
                this.allowOrganizationUsersToAcquireLicensesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmArgument : object {
        
        private string nameField;

        private string typeField;

        private string valueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmArguments : object {
        
        private QlmArgument[] argumentListField;

        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public QlmArgument[] ArgumentList {
            get {
                return this.argumentListField;
            }
            set {
                this.argumentListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmCustomerInfo : object {
        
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

        private string customerIDField;

        private bool includeInMailListField;

        private bool privacyConsentField;

        private System.DateTime privacyConsentLastUpdateField;

        private ECustomerEvent customerEventField;

        private int organizationIDField;

        private System.DateTime creationDateField;

        private System.DateTime modifiedDateField;

        private string loginNameField;

        private string transientDataField;

        private string userData1Field;

        private string externalIDField;

        private string emailDistributionListField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FullName {
            get {
                return this.fullNameField;
            }
            set {
                this.fullNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Mobile {
            get {
                return this.mobileField;
            }
            set {
                this.mobileField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string IpAddress {
            get {
                return this.ipAddressField;
            }
            set {
                this.ipAddressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string Zip {
            get {
                return this.zipField;
            }
            set {
                this.zipField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CreatedByAffiliate {
            get {
                return this.createdByAffiliateField;
            }
            set {
                this.createdByAffiliateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string CustomerID {
            get {
                return this.customerIDField;
            }
            set {
                this.customerIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool IncludeInMailList {
            get {
                return this.includeInMailListField;
            }
            set {
                this.includeInMailListField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool PrivacyConsent {
            get {
                return this.privacyConsentField;
            }
            set {
                this.privacyConsentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public System.DateTime PrivacyConsentLastUpdate {
            get {
                return this.privacyConsentLastUpdateField;
            }
            set {
                this.privacyConsentLastUpdateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public ECustomerEvent CustomerEvent {
            get {
                return this.customerEventField;
            }
            set {
                this.customerEventField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int OrganizationID {
            get {
                return this.organizationIDField;
            }
            set {
                this.organizationIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public System.DateTime CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public System.DateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string LoginName {
            get {
                return this.loginNameField;
            }
            set {
                this.loginNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string TransientData {
            get {
                return this.transientDataField;
            }
            set {
                this.transientDataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string UserData1 {
            get {
                return this.userData1Field;
            }
            set {
                this.userData1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string ExternalID {
            get {
                return this.externalIDField;
            }
            set {
                this.externalIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string EmailDistributionList {
            get {
                return this.emailDistributionListField;
            }
            set {
                this.emailDistributionListField = value;
            }
        }
    }
}
