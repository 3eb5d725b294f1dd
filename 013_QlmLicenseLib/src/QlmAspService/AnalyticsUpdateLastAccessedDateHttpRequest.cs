namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDateHttp",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateHttpRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        public AnalyticsUpdateLastAccessedDateHttpRequest() {
        }
        
        public AnalyticsUpdateLastAccessedDateHttpRequest(QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
      }
   }
