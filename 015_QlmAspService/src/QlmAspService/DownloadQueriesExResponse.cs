namespace QlmAspService {
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadQueriesExResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", 
        IsWrapped=true)]
    public class DownloadQueriesExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public System.DateTime lastQueriesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string result;
        
        public DownloadQueriesExResponse() {
        }
        
        public DownloadQueriesExResponse(System.DateTime lastQueriesUpdate, string eDataSet, string result) {
            this.lastQueriesUpdate = lastQueriesUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
}
