namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddLicenseSettingsTemplateResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AddLicenseSettingsTemplateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public AddLicenseSettingsTemplateResponse() {
        }
        
        public AddLicenseSettingsTemplateResponse(string response) {
            this.response = response;
        }
    }
}
