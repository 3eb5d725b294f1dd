namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDateHttp", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateHttpRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        public AnalyticsUpdateLastAccessedDateHttpRequest() {
        }
        
        public AnalyticsUpdateLastAccessedDateHttpRequest(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDateHttpResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateHttpResponse {
        
        public AnalyticsUpdateLastAccessedDateHttpResponse() {
        }
    }
}
