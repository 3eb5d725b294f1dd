namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDateResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class CreateActivationKeyWithExpiryDateResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public CreateActivationKeyWithExpiryDateResponse()
        {
        }
        
        public CreateActivationKeyWithExpiryDateResponse(string response)
        {
            this.response = response;
        }
    }
}
