namespace QlmAspService {
    
    using System.ServiceModel;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDateHttpResponse",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateHttpResponse {
        
      public AnalyticsUpdateLastAccessedDateHttpResponse() {
        }
   }
}
