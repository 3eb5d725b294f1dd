namespace QlmAspService {
    using System.ServiceModel;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsUpdateInstallHttp", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallHttpRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
      public AnalyticsUpdateInstallHttpRequest() {
        }
        
        public AnalyticsUpdateInstallHttpRequest(QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsUpdateInstallHttpResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallHttpResponse {
        
        public AnalyticsUpdateInstallHttpResponse() {
      }
   }
}
