namespace QlmAspService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateLicenseKeyFromArgs", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class ActivateLicenseKeyFromArgsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public QlmArguments qlmArguments;
        
        public ActivateLicenseKeyFromArgsRequest() {
        }
        
        public ActivateLicenseKeyFromArgsRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.qlmArguments = qlmArguments;
        }
    }
}
