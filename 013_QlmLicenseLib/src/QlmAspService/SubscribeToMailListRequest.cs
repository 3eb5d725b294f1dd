namespace QlmAspService {
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil",
        "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="SubscribeToMailList",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class SubscribeToMailListRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eCustomerEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public bool includeInMailList;
        
        public SubscribeToMailListRequest() {
        }
        
        public SubscribeToMailListRequest(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomerEmail = eCustomerEmail;
            this.includeInMailList = includeInMailList;
        }
    }
}
