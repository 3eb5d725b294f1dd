namespace QlmAspService
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyByBasicAuthenticationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyByBasicAuthenticationResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyByBasicAuthenticationResponse()
        {
        }
        
        public ActivateKeyByBasicAuthenticationResponse(string response)
        {
            this.response = response;
        }
    }
}
