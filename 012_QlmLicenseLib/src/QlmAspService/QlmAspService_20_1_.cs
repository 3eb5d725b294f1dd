namespace QlmAspService {
    using System.ServiceModel;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteOrganization", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class DeleteOrganizationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public QlmAspService.QlmOrganizationInfo organizationInfo;
        
        public DeleteOrganizationRequest() {
        }
        
        public DeleteOrganizationRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationInfo = organizationInfo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteOrganizationResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class DeleteOrganizationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public DeleteOrganizationResponse() {
        }
        
        public DeleteOrganizationResponse(string response) {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganization", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public int organizationID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string organizationName;
        
        public GetOrganizationRequest() {
        }
        
        public GetOrganizationRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, int organizationID, string organizationName) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationID = organizationID;
            this.organizationName = organizationName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganizationResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public QlmAspService.QlmOrganizationInfo organizationInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string response;
        
        public GetOrganizationResponse() {
        }
        
        public GetOrganizationResponse(QlmAspService.QlmOrganizationInfo organizationInfo, string response) {
            this.organizationInfo = organizationInfo;
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsent", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpdatePrivacyConsentRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eCustomerEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public bool consent;
        
        public UpdatePrivacyConsentRequest() {
        }
        
        public UpdatePrivacyConsentRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomerEmail = eCustomerEmail;
            this.consent = consent;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpdatePrivacyConsentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string result;
        
        public UpdatePrivacyConsentResponse() {
        }
        
        public UpdatePrivacyConsentResponse(string result) {
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentHttp", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpdatePrivacyConsentHttpRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        public UpdatePrivacyConsentHttpRequest() {
        }
        
        public UpdatePrivacyConsentHttpRequest(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentHttpResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpdatePrivacyConsentHttpResponse {
        
        public UpdatePrivacyConsentHttpResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeLicenseEx", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpgradeLicenseExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=4)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=5)]
        public int[] features;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=6)]
        public System.DateTime dtExpiry;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=7)]
        public int expiryDuration;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=8)]
        public string comment;
        
        public UpgradeLicenseExRequest() {
        }
        
        public UpgradeLicenseExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.qlmVersion = qlmVersion;
            this.features = features;
            this.dtExpiry = dtExpiry;
            this.expiryDuration = expiryDuration;
            this.comment = comment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeLicenseExResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class UpgradeLicenseExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public UpgradeLicenseExResponse() {
        }
        
        public UpgradeLicenseExResponse(string response) {
            this.response = response;
        }
    }
}
