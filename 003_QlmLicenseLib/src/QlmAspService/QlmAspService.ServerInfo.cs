namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System;
    using QlmLicenseLib;
    
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoExResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoExResponse {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        public GetServerInfoExResponse() {
        }
        
        public GetServerInfoExResponse(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate) {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoEx2", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx2Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        public GetServerInfoEx2Request() {
        }
        
        public GetServerInfoEx2Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoEx2Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx2Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string webServiceVersion;
        
        public GetServerInfoEx2Response() {
        }
        
        public GetServerInfoEx2Response(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion) {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoEx3", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        public GetServerInfoEx3Request() {
        }
        
        public GetServerInfoEx3Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys) {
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
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoEx3Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string webServiceVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string portalLicenseKeys;
        
        public GetServerInfoEx3Response() {
        }
        
        public GetServerInfoEx3Response(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys) {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
            this.portalLicenseKeys = portalLicenseKeys;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetServerInfoEx4", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public System.DateTime dateLastCustomersUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public System.DateTime dateLastEmailTemplatesUpdate;
        
        public GetServerInfoEx4Request() {
        }
        
        public GetServerInfoEx4Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.DateTime dateLastCustomersUpdate, System.DateTime dateLastOrganizationsUpdate, System.DateTime dateLastEmailTemplatesUpdate) {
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
