namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsOperationEnabled", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class IsOperationEnabledRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFeature;
        
        public IsOperationEnabledRequest() {
        }
        
        public IsOperationEnabledRequest(QlmSoapHeader QlmSoapHeader, string eFeature) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFeature = eFeature;
        }
    }
}
