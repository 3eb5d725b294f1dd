namespace QlmAspService
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyByAuthorizationCodeEx2Response", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyByAuthorizationCodeEx2Response
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyByAuthorizationCodeEx2Response()
        {
        }
        
        public ActivateKeyByAuthorizationCodeEx2Response(string response)
        {
            this.response = response;
        }
    }
}
