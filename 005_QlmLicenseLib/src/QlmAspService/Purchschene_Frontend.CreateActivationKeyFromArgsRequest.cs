namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateActivationKeyFromArgs", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class CreateActivationKeyFromArgsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public QlmArguments qlmArguments;

        public CreateActivationKeyFromArgsRequest() {
        }
        
        public CreateActivationKeyFromArgsRequest(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.qlmArguments = qlmArguments;
        }
    }
}
