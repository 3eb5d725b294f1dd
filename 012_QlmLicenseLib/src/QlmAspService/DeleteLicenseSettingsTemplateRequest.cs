namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseSettingsTemplate", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class DeleteLicenseSettingsTemplateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTemplateName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public int templateID;
        
        public DeleteLicenseSettingsTemplateRequest() {
        }
        
        public DeleteLicenseSettingsTemplateRequest(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTemplateName = eTemplateName;
            this.templateID = templateID;
        }
    }
}
