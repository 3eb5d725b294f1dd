#pragma warning disable 1591

namespace QlmAspService {
    
    
    /// <summary>
    /// Sent as a SOAP header that holds a culture name, a user, a password and a UTC offset. The
    /// XmlType namespace must match the service's namespace, or the elements will not bind when
    /// they are serialized.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmSoapHeader {
        
        private string cultureNameField;
        
        private string userField;
        
        private string passwordField;
        
        /// <summary>
        /// This is an int and not nullable, so it is always serialized and defaults to 0.
        /// </summary>
        private int utcOffsetField;
        
        /// <summary>
        /// The Order values 0 to 3 fix the element sequence. XmlSerializer needs them on every
        /// element once any element has one.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CultureName {
            get {
                return this.cultureNameField;
            }
            set {
                this.cultureNameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int UtcOffset {
            get {
                return this.utcOffsetField;
            }
            set {
                this.utcOffsetField = value;
            }
        }
    }
    
    /// <summary>
    /// Organization record with eight ordered elements: an id, a name, notes, two contact ids, a
    /// user group, domains and a flag. It uses the same namespace as QlmSoapHeader.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class QlmOrganizationInfo {
        
        private int organizationIDField;
        
        private string organizationNameField;
        
        private string organizationNotesField;
        
        private int primaryContactIDField;
        
        private int secondaryContactIDField;
        
        /// <summary>
        /// UserGroupID is a string, unlike the int ids of the organization and its contacts, so any
        /// text value goes through serialization unchanged.
        /// </summary>
        private string userGroupIDField;
        
        private string domainsField;
        
        /// <summary>
        /// A bool element defaults to false when the XML leaves it out.
        /// </summary>
        private bool allowOrganizationUsersToAcquireLicensesField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int OrganizationID {
            get {
                return this.organizationIDField;
            }
            set {
                this.organizationIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string OrganizationName {
            get {
                return this.organizationNameField;
            }
            set {
                this.organizationNameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OrganizationNotes {
            get {
                return this.organizationNotesField;
            }
            set {
                this.organizationNotesField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int PrimaryContactID {
            get {
                return this.primaryContactIDField;
            }
            set {
                this.primaryContactIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int SecondaryContactID {
            get {
                return this.secondaryContactIDField;
            }
            set {
                this.secondaryContactIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UserGroupID {
            get {
                return this.userGroupIDField;
            }
            set {
                this.userGroupIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Domains {
            get {
                return this.domainsField;
            }
            set {
                this.domainsField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool AllowOrganizationUsersToAcquireLicenses {
            get {
                return this.allowOrganizationUsersToAcquireLicensesField;
            }
            set {
                this.allowOrganizationUsersToAcquireLicensesField = value;
            }
        }
    }
}

#pragma warning restore 1591
