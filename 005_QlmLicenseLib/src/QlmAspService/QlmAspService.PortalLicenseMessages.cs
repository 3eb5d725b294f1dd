namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNumberOfPortalCALs", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetNumberOfPortalCALsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eRequestor;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public int numberOfPortalCALs;
        
        public GetNumberOfPortalCALsRequest() {
        }
        
        public GetNumberOfPortalCALsRequest(QlmSoapHeader QlmSoapHeader, string eRequestor, int numberOfPortalCALs) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequestor = eRequestor;
            this.numberOfPortalCALs = numberOfPortalCALs;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNumberOfPortalCALsResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetNumberOfPortalCALsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public int numberOfPortalCALs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetNumberOfPortalCALsResponse() {
        }
        
        public GetNumberOfPortalCALsResponse(int numberOfPortalCALs, string result) {
            this.numberOfPortalCALs = numberOfPortalCALs;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateExtensionLicense", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ActivateExtensionLicenseRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string extensionName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateExtensionLicenseResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ActivateExtensionLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ActivateExtensionLicenseResponse() {
        }
        
        public ActivateExtensionLicenseResponse(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateExtensionLicense", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ValidateExtensionLicenseRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eLicenseKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string extensionName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateExtensionLicenseResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ValidateExtensionLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ValidateExtensionLicenseResponse() {
        }
        
        public ValidateExtensionLicenseResponse(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivatePortalLicenseKey", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ActivatePortalLicenseKeyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string ePortalLicenseKey;
        
        public ActivatePortalLicenseKeyRequest() {
        }
        
        public ActivatePortalLicenseKeyRequest(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePortalLicenseKey = ePortalLicenseKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivatePortalLicenseKeyResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ActivatePortalLicenseKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ActivatePortalLicenseKeyResponse() {
        }
        
        public ActivatePortalLicenseKeyResponse(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleasePortalLicenseKey", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ReleasePortalLicenseKeyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string ePortalLicenseKey;
        
        public ReleasePortalLicenseKeyRequest() {
        }
        
        public ReleasePortalLicenseKeyRequest(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePortalLicenseKey = ePortalLicenseKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleasePortalLicenseKeyResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class ReleasePortalLicenseKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ReleasePortalLicenseKeyResponse() {
        }
        
        public ReleasePortalLicenseKeyResponse(string result) {
            this.result = result;
        }
    }
}
