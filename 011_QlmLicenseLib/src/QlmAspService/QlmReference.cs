namespace QlmAspService {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="GetServerInfoEx4Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Response {
        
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
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="GetServerInfoEx5", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Request {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Request() {
        }
        
        public GetServerInfoEx5Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string serverInfoXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.serverInfoXml = serverInfoXml;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="GetServerInfoEx5Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Response {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Response() {
        }
        
        public GetServerInfoEx5Response(string serverInfoXml) {
            this.serverInfoXml = serverInfoXml;
        }
    }

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="GetNumberOfPortalCALs", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetNumberOfPortalCALsRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eRequestor;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public int numberOfPortalCALs;
        
        public GetNumberOfPortalCALsRequest() {
        }
        
        public GetNumberOfPortalCALsRequest(QlmSoapHeader QlmSoapHeader, string eRequestor, int numberOfPortalCALs) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequestor = eRequestor;
            this.numberOfPortalCALs = numberOfPortalCALs;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="GetNumberOfPortalCALsResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetNumberOfPortalCALsResponse {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public int numberOfPortalCALs;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetNumberOfPortalCALsResponse() {
        }
        
        public GetNumberOfPortalCALsResponse(int numberOfPortalCALs, string result) {
            this.numberOfPortalCALs = numberOfPortalCALs;
            this.result = result;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateExtensionLicense", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateExtensionLicenseRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string extensionName;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string publicKey;
        
        public ActivateExtensionLicenseRequest() {
        }
        
        public ActivateExtensionLicenseRequest(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eLicenseKey = eLicenseKey;
            this.extensionName = extensionName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.publicKey = publicKey;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateExtensionLicenseResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateExtensionLicenseResponse {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ActivateExtensionLicenseResponse() {
        }
        
        public ActivateExtensionLicenseResponse(string result) {
            this.result = result;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ValidateExtensionLicense", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class ValidateExtensionLicenseRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string extensionName;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string publicKey;
        
        public ValidateExtensionLicenseRequest() {
        }
        
        public ValidateExtensionLicenseRequest(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eLicenseKey = eLicenseKey;
            this.extensionName = extensionName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.publicKey = publicKey;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ValidateExtensionLicenseResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class ValidateExtensionLicenseResponse {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ValidateExtensionLicenseResponse() {
        }
        
        public ValidateExtensionLicenseResponse(string result) {
            this.result = result;
        }
    }
}
