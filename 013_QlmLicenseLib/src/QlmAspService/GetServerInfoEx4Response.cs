namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx4Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Response
    {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string webServiceVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string portalLicenseKeys;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=8)]
        public System.DateTime dateLastCustomersUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=9)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=10)]
        public System.DateTime dateLastEmailTemplatesUpdate;
        
        public GetServerInfoEx4Response()
        {
        }
        
        public GetServerInfoEx4Response(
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
