namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddLicenseSettingsTemplate", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AddLicenseSettingsTemplateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTemplateName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string templateCategory;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string licenseInfoXml;
        
        public AddLicenseSettingsTemplateRequest() {
        }
        
        public AddLicenseSettingsTemplateRequest(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTemplateName = eTemplateName;
            this.templateCategory = templateCategory;
            this.licenseInfoXml = licenseInfoXml;
        }
    }
}
