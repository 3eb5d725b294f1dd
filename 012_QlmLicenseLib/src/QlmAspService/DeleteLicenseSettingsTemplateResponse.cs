namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseSettingsTemplateResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class DeleteLicenseSettingsTemplateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public DeleteLicenseSettingsTemplateResponse() {
        }
        
        public DeleteLicenseSettingsTemplateResponse(string response) {
            this.response = response;
        }
    }
}
