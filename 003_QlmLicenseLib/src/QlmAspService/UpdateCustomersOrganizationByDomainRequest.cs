namespace QlmAspService {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomersOrganizationByDomain", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateCustomersOrganizationByDomainRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eOrganization;
        
        public UpdateCustomersOrganizationByDomainRequest() {
        }
        
        public UpdateCustomersOrganizationByDomainRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrganization = eOrganization;
        }
    }
}
