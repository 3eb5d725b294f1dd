namespace QlmAspService {
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx2Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx3", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=8)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx3Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string webServiceVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=7)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx4", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string dbVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string productVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=9)]
        public System.DateTime dateLastCustomersUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=10)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=11)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx4Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dbVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string productVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string webServiceVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string portalLicenseKeys;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=8)]
        public System.DateTime dateLastCustomersUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=9)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=10)]
        public System.DateTime dateLastEmailTemplatesUpdate;
        
        public GetServerInfoEx4Response() {
        }
        
        public GetServerInfoEx4Response(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.DateTime dateLastCustomersUpdate, System.DateTime dateLastOrganizationsUpdate, System.DateTime dateLastEmailTemplatesUpdate) {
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx5", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Request() {
        }
        
        public GetServerInfoEx5Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string serverInfoXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.serverInfoXml = serverInfoXml;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetServerInfoEx5Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Response() {
        }
        
        public GetServerInfoEx5Response(string serverInfoXml) {
            this.serverInfoXml = serverInfoXml;
        }
    }
}
