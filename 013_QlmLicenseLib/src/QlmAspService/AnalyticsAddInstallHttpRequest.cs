namespace QlmAspService {
    using System.ServiceModel;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsAddInstallHttp", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallHttpRequest {
        
      [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
      public AnalyticsAddInstallHttpRequest() {
        }
        
        public AnalyticsAddInstallHttpRequest(QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsAddInstallHttpResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallHttpResponse {
        
      public AnalyticsAddInstallHttpResponse() {
        }
      }
   }
