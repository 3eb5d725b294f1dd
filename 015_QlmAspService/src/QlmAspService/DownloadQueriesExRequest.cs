namespace QlmAspService {
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadQueriesEx", WrapperNamespace="http://www.interactive-studios.net/qlmweb", 
        IsWrapped=true)]
    public class DownloadQueriesExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public System.DateTime lastQueriesUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadQueriesExRequest() {
        }
        
        public DownloadQueriesExRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastQueriesUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastQueriesUpdate = lastQueriesUpdate;
            this.eDataSet = eDataSet;
        }
    }
}
