namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstallHttp", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallHttpRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        public AnalyticsRemoveInstallHttpRequest() {
        }
        
        public AnalyticsRemoveInstallHttpRequest(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstallHttpResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallHttpResponse {
        
        public AnalyticsRemoveInstallHttpResponse() {
        }
    }
}
