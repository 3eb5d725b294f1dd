using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Diagnostics;
using System.ComponentModel;

namespace QlmAspService
{
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="ActivateKeyByEmailResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyByEmailResponse
    {
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyByEmailResponse()
        {
        }
        
        public ActivateKeyByEmailResponse(string response)
        {
            this.response = response;
        }
    }
}
