namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadUserAccounts", WrapperNamespace="http://www.interactive-studios.net/qlmweb", 
        IsWrapped=true)]
    public class DownloadUserAccountsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eDataSet;
        
        public DownloadUserAccountsRequest() {
        }
        
        public DownloadUserAccountsRequest(QlmSoapHeader QlmSoapHeader, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eDataSet = eDataSet;
        }
    }
}
