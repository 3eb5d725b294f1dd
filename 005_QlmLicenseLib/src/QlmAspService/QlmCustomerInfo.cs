namespace QlmAspService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
    public class QlmCustomerInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FullName {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Email {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Phone {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Fax {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Mobile {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Company {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Address1 {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Address2 {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string State {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Country {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string IpAddress {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string Zip {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string City {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string Notes {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CreatedByAffiliate {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string CustomerID {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool IncludeInMailList {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool PrivacyConsent {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public System.DateTime PrivacyConsentLastUpdate {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public ECustomerEvent CustomerEvent {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int OrganizationID {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public System.DateTime CreationDate {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public System.DateTime ModifiedDate {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string LoginName {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string TransientData {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string UserData1 {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string ExternalID {
            set;
            get;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string EmailDistributionList {
            set;
            get;
        }

        public QlmCustomerInfo() {
        }
    }
}
