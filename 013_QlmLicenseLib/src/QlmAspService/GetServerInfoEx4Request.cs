namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx4", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Request
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=9)]
        public System.DateTime dateLastCustomersUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=10)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=11)]
        public System.DateTime dateLastEmailTemplatesUpdate;
        
        public GetServerInfoEx4Request()
        {
        }
        
        public GetServerInfoEx4Request(
                    QlmSoapHeader QlmSoapHeader, 
                    string eClientLicenseKey, 
                    string dbVersion, 
                    string productVersion, 
                    System.DateTime dateLastProductUpdate, 
                    System.DateTime dateLastAffiliatesUpdate, 
                    string serverLicenseKey, 
                    string portalLicenseKey, 
                    string webServiceVersion, 
                    string portalLicenseKeys, 
                    System.DateTime dateLastCustomersUpdate, 
                    System.DateTime dateLastOrganizationsUpdate, 
                    System.DateTime dateLastEmailTemplatesUpdate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
            this.portalLicenseKeys = portalLicenseKeys;
            this.dateLastCustomersUpdate = dateLastCustomersUpdate;
            this.dateLastOrganizationsUpdate = dateLastOrganizationsUpdate;
            this.dateLastEmailTemplatesUpdate = dateLastEmailTemplatesUpdate;
        }
    }
}
