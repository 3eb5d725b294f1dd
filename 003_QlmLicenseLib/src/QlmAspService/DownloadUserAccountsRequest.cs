namespace QlmAspService {
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadUserAccounts", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DownloadUserAccountsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eDataSet;
        
        public DownloadUserAccountsRequest() {
        }
        
        public DownloadUserAccountsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eDataSet = eDataSet;
        }
    }
}
