using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;

namespace QlmAspService {
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyByAuthorizationCodeEx2Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyByAuthorizationCodeEx2Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyByAuthorizationCodeEx2Response() {
        }
        
        public ActivateKeyByAuthorizationCodeEx2Response(string response) {
            this.response = response;
        }
    }
}
