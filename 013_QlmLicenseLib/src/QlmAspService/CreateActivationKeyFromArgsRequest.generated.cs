namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateActivationKeyFromArgs", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class CreateActivationKeyFromArgsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public QlmAspService.QlmArguments qlmArguments;
        
        public CreateActivationKeyFromArgsRequest() {
        }
        
        public CreateActivationKeyFromArgsRequest(
                    QlmAspService.QlmSoapHeader QlmSoapHeader, 
                    string eEmail, 
                    QlmAspService.QlmArguments qlmArguments) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.qlmArguments = qlmArguments;
        }
    }
}
