namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsAddInstall", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eSoftwareVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string osVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public string activationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string computerKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public bool trial;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string productName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=8)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=9)]
        public int minorVersion;
        
        public AnalyticsAddInstallRequest() {
        }
        
        public AnalyticsAddInstallRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eSoftwareVersion = eSoftwareVersion;
            this.osVersion = osVersion;
            this.computerName = computerName;
            this.computerID = computerID;
            this.activationKey = activationKey;
            this.computerKey = computerKey;
            this.trial = trial;
            this.productName = productName;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsAddInstallResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsAddInstallResponse() {
        }
        
        public AnalyticsAddInstallResponse(string response) {
            this.response = response;
        }
    }
}
